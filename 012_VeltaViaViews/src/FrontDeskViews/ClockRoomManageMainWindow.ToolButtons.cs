/*
 * Routes clicks from the clock room window's tool buttons by comparing the clicked button's Name
 * against keys fetched from a string lookup. Most branches write a system log entry built from the
 * current user's v_name and v_no, then open a modal dialog owned by PublicVariables.CurrentWindow,
 * usually handing it SelectEmpStaffModel. One branch collapses the button panel instead. Another
 * asks for confirmation, then zeroes eight counters on every entry of
 * SchedulingWorkManager.m_trueWorkList and saves each entry through AttendanceShiftManager. After
 * any branch that completes, and also when no name matches, SetDeskDatas runs last; because every
 * dialog is opened with ShowDialog, that reload happens only after the dialog has closed.
 */
using System.Windows;
using CalneZa.UI;
using FenteTia;
using FenteTia.Template;
using FenteTia.Controls.Buttons;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.SchedulingManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.AttendanceShift;
using VeltaVia.Views.FrontDeskViews.AppointmentManage;
using VeltaVia.Views.FrontDeskViews.ClockRoomManager;

namespace VeltaVia.Views.FrontDeskViews
{
	public partial class ClockRoomManageMainWindow : WindowBase
	{
		private void ToolButton_Click(object sender, RoutedEventArgs e)
		{
			// Any exception thrown by a dialog, the logger or a save is swallowed with no message.
			// It also skips the SetDeskDatas reload below, so the sheet can show stale data
			// after a failure.
			try
			{
				// Senders other than ZenrarenButtonEx are ignored and do not trigger the reload.
				var bt = sender as ZenrarenButtonEx;
				if (bt == null) return;
				// Each branch overwrites log with its own message; the collapse branch leaves it
				// empty and writes no log at all.
				var log = string.Empty;
				// Branches are chosen by plain string equality on Name, so the match is
				// case-sensitive and the first equal key wins; a button whose Name matches no key
				// skips every branch and goes straight to the reload.
				var btn = bt.Name;
				if (btn == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(18728))//上班查询
				{
					// The message is formatted from the current user's name and number; every
					// branch passes 0 as the last argument to InsertLoggerToSystem.
					log = string.Format(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(18138),
						PublicVariables.CurrentUser.v_name,
						PublicVariables.CurrentUser.v_no);
					// The log is written before the dialog opens, so the click is recorded even if
					// the dialog is cancelled or throws.
					SystemLogger.InsertLoggerToSystem(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(18188), log, 0);
					var w1 = new TechnicianInquiryWindow();
					// The owner is whatever window PublicVariables.CurrentWindow holds at click
					// time, not necessarily this instance.
					w1.Owner = PublicVariables.CurrentWindow;
					// The dialog receives the value SelectEmpStaffModel holds at the moment of the
					// click; the other staff dialogs below are given it the same way.
					w1.EmpStaffModel = SelectEmpStaffModel;
					w1.ShowDialog();
				}
				else if (btn == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(18768))
				{
					log = string.Format(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(19682),
						PublicVariables.CurrentUser.v_name,
						PublicVariables.CurrentUser.v_no);
					SystemLogger.InsertLoggerToSystem(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(19732), log, 0);
					var w2 = new ExceptionHandlingWindow();
					w2.Owner = PublicVariables.CurrentWindow;
					w2.EmpStaffModel = SelectEmpStaffModel;
					w2.ShowDialog();
				}
				else if (btn == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(18812))
				{
					log = string.Format(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(19748),
						PublicVariables.CurrentUser.v_name,
						PublicVariables.CurrentUser.v_no);
					SystemLogger.InsertLoggerToSystem(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(19798), log, 0);
					var w3 = new TakeTheLeadWindow();
					w3.Owner = PublicVariables.CurrentWindow;
					w3.EmpStaffModel = SelectEmpStaffModel;
					w3.ShowDialog();
				}
				else if (btn == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(18844))
				{
					log = string.Format(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(19814),
						PublicVariables.CurrentUser.v_name,
						PublicVariables.CurrentUser.v_no);
					SystemLogger.InsertLoggerToSystem(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(19864), log, 0);
					var w4 = new TheLastCardWindow();
					w4.Owner = PublicVariables.CurrentWindow;
					w4.EmpStaffModel = SelectEmpStaffModel;
					w4.ShowDialog();
				}
				else if (btn == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(18876))
				{
					log = string.Format(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(19880),
						PublicVariables.CurrentUser.v_name,
						PublicVariables.CurrentUser.v_no);
					SystemLogger.InsertLoggerToSystem(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(19930), log, 0);
					var w5 = new TechnicianJumpingWindow();
					w5.Owner = PublicVariables.CurrentWindow;
					w5.EmpStaffModel = SelectEmpStaffModel;
					w5.ShowDialog();
				}
				else if (btn == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(18920))
				{
					log = string.Format(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(18204),
						PublicVariables.CurrentUser.v_name,
						PublicVariables.CurrentUser.v_no);
					SystemLogger.InsertLoggerToSystem(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(19946), log, 0);
					// This dialog gets no staff model; instead m_RoomTableAppointment is set to
					// true before ShowDialog, so the flag is already set when the dialog runs.
					var w6 = new AppointmentManageWindow();
					w6.Owner = PublicVariables.CurrentWindow;
					w6.m_RoomTableAppointment = true;
					w6.ShowDialog();
				}
				else if (btn == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(18974))
				{
					log = string.Format(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(19962),
						PublicVariables.CurrentUser.v_name,
						PublicVariables.CurrentUser.v_no);
					SystemLogger.InsertLoggerToSystem(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(18254), log, 0);
					var w7 = new TechnicianListingWindow();
					w7.Owner = PublicVariables.CurrentWindow;
					w7.EmpStaffModel = SelectEmpStaffModel;
					w7.ShowDialog();
				}
				else if (btn == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(19018))
				{
					log = string.Format(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(20012),
						PublicVariables.CurrentUser.v_name,
						PublicVariables.CurrentUser.v_no);
					SystemLogger.InsertLoggerToSystem(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(20062), log, 0);
					var w8 = new TechnicianLosesTheLicenseWindow();
					w8.Owner = PublicVariables.CurrentWindow;
					w8.EmpStaffModel = SelectEmpStaffModel;
					w8.ShowDialog();
				}
				else if (btn == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(19078))
				{
					log = string.Format(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(20078),
						PublicVariables.CurrentUser.v_name,
						PublicVariables.CurrentUser.v_no);
					SystemLogger.InsertLoggerToSystem(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(20128), log, 0);
					var w9 = new TechnicianCircleWindow();
					w9.Owner = PublicVariables.CurrentWindow;
					w9.EmpStaffModel = SelectEmpStaffModel;
					w9.ShowDialog();
				}
				else if (btn == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(19120))
				{
					log = string.Format(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(20144),
						PublicVariables.CurrentUser.v_name,
						PublicVariables.CurrentUser.v_no);
					SystemLogger.InsertLoggerToSystem(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(20194), log, 0);
					var w10 = new CircleCancellationWindow();
					w10.Owner = PublicVariables.CurrentWindow;
					w10.EmpStaffModel = SelectEmpStaffModel;
					w10.ShowDialog();
				}
				else if (btn == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(19264))
				{
					log = string.Format(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(20210),
						PublicVariables.CurrentUser.v_name,
						PublicVariables.CurrentUser.v_no);
					SystemLogger.InsertLoggerToSystem(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(20260), log, 0);
					var w11 = new OvertimeListingWindow();
					w11.Owner = PublicVariables.CurrentWindow;
					w11.EmpStaffModel = SelectEmpStaffModel;
					w11.ShowDialog();
				}
				else if (btn == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(19304))
				{
					log = string.Format(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(20276),
						PublicVariables.CurrentUser.v_name,
						PublicVariables.CurrentUser.v_no);
					SystemLogger.InsertLoggerToSystem(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(20326), log, 0);
					var w12 = new OvertimeCancellationWindow();
					w12.Owner = PublicVariables.CurrentWindow;
					w12.EmpStaffModel = SelectEmpStaffModel;
					w12.ShowDialog();
				}
				else if (btn == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(19354))//请假
				{
					log = string.Format(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(20342),
						PublicVariables.CurrentUser.v_name,
						PublicVariables.CurrentUser.v_no);
					SystemLogger.InsertLoggerToSystem(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(20392), log, 0);
					var w13 = new ReportonLeaveWindow();
					w13.Owner = PublicVariables.CurrentWindow;
					w13.EmpStaffModel = SelectEmpStaffModel;
					w13.ShowDialog();
				}
				else if (btn == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(19390))//销假
				{
					log = string.Format(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(20408),
						PublicVariables.CurrentUser.v_name,
						PublicVariables.CurrentUser.v_no);
					SystemLogger.InsertLoggerToSystem(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(20458), log, 0);
					var w14 = new ReportForLeaveWindow();
					w14.Owner = PublicVariables.CurrentWindow;
					w14.EmpStaffModel = SelectEmpStaffModel;
					w14.ShowDialog();
				}
				else if (btn == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(19428))//班次状态:
				{
					log = string.Format(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(20474),
						PublicVariables.CurrentUser.v_name,
						PublicVariables.CurrentUser.v_no);
					SystemLogger.InsertLoggerToSystem(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(20524), log, 0);
					// Unlike most branches, this dialog is opened without a staff model.
					var w15 = new AllShiftWindow();
					w15.Owner = PublicVariables.CurrentWindow;
					w15.ShowDialog();
				}
				else if (btn == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(19454))//调牌
				{
					log = string.Format(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(20540),
						PublicVariables.CurrentUser.v_name,
						PublicVariables.CurrentUser.v_no);
					SystemLogger.InsertLoggerToSystem(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(20590), log, 0);
					var w16 = new TechnicianTransferWindow();
					w16.Owner = PublicVariables.CurrentWindow;
					w16.EmpStaffModel = SelectEmpStaffModel;
					w16.ShowDialog();
				}
				else if (btn == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(19500))//换牌
				{
					log = string.Format(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(20606),
						PublicVariables.CurrentUser.v_name,
						PublicVariables.CurrentUser.v_no);
					SystemLogger.InsertLoggerToSystem(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(20656), log, 0);
					var w17 = new ExchangeofTabletsWindow();
					w17.Owner = PublicVariables.CurrentWindow;
					w17.EmpStaffModel = SelectEmpStaffModel;
					w17.ShowDialog();
				}
				else if (btn == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(19544))//钟房调整
				{
					log = string.Format(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(20672),
						PublicVariables.CurrentUser.v_name,
						PublicVariables.CurrentUser.v_no);
					SystemLogger.InsertLoggerToSystem(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(20722), log, 0);
					var w18 = new MarkAdjustmentWindow();
					w18.Owner = PublicVariables.CurrentWindow;
					// IsZhongFang is set before ShowDialog so the dialog already sees it when
					// shown; no staff model is passed here.
					w18.IsZhongFang = true;
					w18.ShowDialog();
				}
				else if (btn == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(19582))//收起
				{
					// Collapsing hides the nav button and the button grid and shows btnCollapseNav
					// in their place; nothing is logged, but execution still reaches the reload at
					// the end.
					btnVisibleNav.Visibility = Visibility.Collapsed;
					gridBtnList.Visibility = Visibility.Collapsed;
					btnCollapseNav.Visibility = Visibility.Visible;
				}
				else if (btn == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(19602))//报表
				{
					log = string.Format(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(20738),
						PublicVariables.CurrentUser.v_name,
						PublicVariables.CurrentUser.v_no);
					SystemLogger.InsertLoggerToSystem(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(20788), log, 0);
					// Reads the static m_i_row_clock_mode; mode 4, mode 5 and every other value
					// all open SelectAttendanceInfo with AddStaffAttendanceFlag set to false.
					switch (ElmeVia.Modules.SchedulingManager.SchedulingWorkManager.m_i_row_clock_mode)
					{
						case 4:
						case 5:
							var selectAttendanceInfo = new SelectAttendanceInfo();
							selectAttendanceInfo.Owner = PublicVariables.CurrentWindow;
							selectAttendanceInfo.AddStaffAttendanceFlag = false;
							selectAttendanceInfo.ShowDialog();
							break;
						default:
							var w20 = new SelectAttendanceInfo();
							w20.Owner = PublicVariables.CurrentWindow;
							w20.AddStaffAttendanceFlag = false;
							w20.ShowDialog();
							break;
					}
				}
				else if (btn == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(19636))//刷新
				{
					log = string.Format(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(20804),
						PublicVariables.CurrentUser.v_name,
						PublicVariables.CurrentUser.v_no);
					SystemLogger.InsertLoggerToSystem(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(20788), log, 0);
					// The reset runs only if the user confirms; declining skips it but still falls
					// through to the reload.
					if (MessageBoxHelper.ShowQuestion(
						rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(20854),
						rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(20938)))
					{
						// A null or empty work list skips the loop entirely, so confirming changes
						// no data.
						if (SchedulingWorkManager.m_trueWorkList != null &&
						    SchedulingWorkManager.m_trueWorkList.Count > 0)
						{
							foreach (var vm in SchedulingWorkManager.m_trueWorkList)
							{
								// All eight counters are zeroed in memory first, then the whole
								// item is saved in one UpdateServerWork call.
								vm.ItemData.i_send_colck_number = 0;
								vm.ItemData.i_turn_number = 0;
								vm.ItemData.i_clock_number = 0;
								vm.ItemData.i_oclock_number = 0;
								vm.ItemData.i_select_clock_number = 0;
								vm.ItemData.i_call_clock_number = 0;
								vm.ItemData.i_jia_clock_number = 0;
								vm.ItemData.i_overtime_number = 0;
								// Each entry is saved separately. If the save for the second of
								// three entries throws, the first stays zeroed and saved, the
								// second is zeroed only in memory, and the third is left
								// untouched.
								AttendanceShiftManager.Instance.UpdateServerWork(vm.ItemData);
								// Entries with no empData skip ClockAddEmpTask but are still saved
								// and logged.
								if (vm.empData != null)
								{
									EmpMcbManager.ClockAddEmpTask(vm.empData.v_no);
								}

								// One log line is written per entry, with the employee number as
								// the third argument or an empty string when empData is null; a
								// list of 3 entries therefore gives 3 saves and 3 log lines.
								log = string.Format(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(20950),
									PublicVariables.CurrentUser.v_name,
									PublicVariables.CurrentUser.v_no,
									vm.empData != null ? vm.empData.v_no : string.Empty);
								SystemLogger.InsertLoggerToSystem(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(20788), log, 0);
							}
						}
					}
				}

				// Passes the window's type field and true; since every branch's dialog is modal,
				// this runs only after the user has closed it.
				SetDeskDatas(type, true);
			}
			catch
			{
				// ignored
			}
		}
	}
}
