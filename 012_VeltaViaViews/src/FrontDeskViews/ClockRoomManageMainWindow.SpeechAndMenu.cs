/*
 * Announces queued employees by speech, and handles the window's menu and filter buttons.
 * SpeakEmpStaff starts an announcement. GetEmpSpeakMsg picks the oldest pending record from
 * m_speakInfoList, skips employees that do not qualify and builds the text, and the matching staff
 * entry is selected and highlighted. SpeechSynthesizer_SpeakCompleted repeats the text until
 * m_speakCount reaches i_reportNumberTime, marks the record done and moves on, so the cycle is
 * chained through the synthesizer's completion event. MenuButton_Click switches panels, opens
 * modal tools and reloads settings that the speech cycle reads, and the filter handlers set type
 * and refresh the desk data.
 */
using System;
using System.IO;
using System.Linq;
using System.Media;
using System.Speech.Synthesis;
using System.Windows;
using System.Windows.Markup;
using QuaviNex.Log;
using ElmeVia.Modules.ParameterSetting;
using FenteTia.Controls.Buttons;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.AttendanceShift;
using VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms;
using VeltaVia.Views.FrontDeskViews.AppointmentManage;
using VeltaVia.Views.FrontDeskViews.ClockRoomManager;
using VeltaVia.Views.FrontDeskViews.EmployeeWindow;
namespace VeltaVia.Views.FrontDeskViews
{
	public partial class ClockRoomManageMainWindow : WindowBase
	{
		/// <summary>
		/// Starts an announcement for staffPk. The speech rate comes from the voice speed setting
		/// and is 0 when that setting is missing. The call returns without speaking if the
		/// synthesizer is not Ready, so an announcement already in progress is left alone.
		/// </summary>
		private void SpeakEmpStaff(int staffPk)
		{
			try
			{
				string paramenterString = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_play_voice_speed);
				int rate = 0;
				if (!string.IsNullOrEmpty(paramenterString))
				{
					rate = DataExtensions.ConvertObjectToInt(paramenterString);
				}
				else
				{
					rate = 0;
				}
				if (speechSynthersizer.State != SynthesizerState.Ready)
				{
					return;
				}
				// The counter goes up before the message is checked, so an empty result still
				// leaves it raised. It counts this first utterance toward the repeat limit
				// i_reportNumberTime.
				m_speakCount++;
				speechSynthersizer.Rate = rate;
				speechSynthersizer.Volume = 100;
				// The text belongs to the oldest pending record that GetEmpSpeakMsg selects, while
				// the highlighting below follows the staffPk argument.
				string empSpeakMsg = GetEmpSpeakMsg();
				if (string.IsNullOrEmpty(empSpeakMsg))
				{
					return;
				}
				m_empSpeakMsg = empSpeakMsg;
				if (upEmpStaffInfoList != null && upEmpStaffInfoList.Count > 0)
				{
					// VoiceMsg shows the text with trailing commas removed; the synthesizer still
					// gets the untrimmed text.
					VoiceMsg = m_empSpeakMsg.TrimEnd(',');
					EmpStaffInfo empStaffInfo = upEmpStaffInfoList.Where(info => info.StaffInfo.pk == staffPk).FirstOrDefault();
					if (empStaffInfo != null)
					{
						selectEmpStaffInfoModel = empStaffInfo;
						SelectEmpStaffInfoModel = empStaffInfo;
					}
				}
				if (upEmpStaffList != null && upEmpStaffList.Count > 0)
				{
					// Matching entries get #409C50 and every other entry gets #008DEC.
					// selectEmpStaffItemModel ends on the last match and keeps its old value when
					// no pk matches.
					foreach (EmpStaffItemInfo item in upEmpStaffList)
					{
						if (item.StaffInfoModel.pk == staffPk)
						{
							selectEmpStaffItemModel = item;
							item.StateColor = "#409C50";
						}
						else
						{
							item.StateColor = "#008DEC";
						}
					}
				}
				// i_reportNumberTime comes from the i_broadcast_times setting. At 0 or below nothing is
				// spoken, so SpeakCompleted never fires and the repeat cycle never starts.
				if (i_reportNumberTime > 0)
				{
					speechSynthersizer.SpeakAsync(empSpeakMsg);
				}
			}
			catch (Exception ex)
			{
				// Any failure is logged and, when i_reportNumberTime is above 0, the MsgSound
				// resource is played in place of speech. Errors from the sound player are ignored.
				LogHelper.WriteErrorLog(typeof(ClockRoomManageMainWindow), "当前用户报点失败" + ex.Message, ex);
				try
				{
					if (i_reportNumberTime > 0)
					{
						SoundPlayer soundPlayer = new SoundPlayer((Stream)Properties.Resources.MsgSound);
						soundPlayer.Load();
						soundPlayer.Play();
					}
				}
				catch
				{
				}
			}
		}
		/// <summary>
		/// Drives the repeats. With i_reportNumberTime = 3 the same text is spoken three times: the counter
		/// goes 1, 2, 3. On the third completion the entry is marked played (PlayState 2) and the
		/// next entry starts.
		/// </summary>
		private void SpeechSynthesizer_SpeakCompleted(object sender, SpeakCompletedEventArgs e)
		{
			try
			{
				// The rate is re-read on every completion but is applied only on the repeat path
				// below, so the switch to the next record keeps the synthesizer's current rate.
				string paramenterString = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_play_voice_speed);
				int num = 0;
				if (!string.IsNullOrEmpty(paramenterString))
				{
					num = DataExtensions.ConvertObjectToInt(paramenterString);
				}
				else
				{
					num = 0;
				}
				// With i_reportNumberTime at 1 this branch is taken on every completion, so each
				// record is spoken once before the next one starts.
				if (m_speakCount >= i_reportNumberTime)
				{
					m_speakCount = 0;
					// If the synthesizer is not Ready here, the counter is already 0 and the
					// current record is not marked 2. It stays at PlayState 0, so GetEmpSpeakMsg
					// can pick it again on a later call.
					if (speechSynthersizer.State != SynthesizerState.Ready)
					{
						return;
					}
					if (m_currentStaffRecord != null)
					{
						m_currentStaffRecord.PlayState = 2;
					}
					// The counter is raised before the next text is fetched, so the first
					// utterance of the next record counts as 1, the same as in SpeakEmpStaff.
					m_speakCount++;
					string empSpeakMsg = GetEmpSpeakMsg();
					if (string.IsNullOrEmpty(empSpeakMsg))
					{
						// When no pending record is left, the cycle stops here with the counter at
						// 1.
						return;
					}
					m_empSpeakMsg = empSpeakMsg;
                    if (upEmpStaffInfoList != null && upEmpStaffInfoList.Count > 0)
                        {
                            VoiceMsg = m_empSpeakMsg.TrimEnd(',');
                            // m_currentStaffRecord is non-null here: a non-empty message is only returned
                            // after GetEmpSpeakMsg has assigned it.
                            EmpStaffInfo empStaffInfo = upEmpStaffInfoList.Where(info => info.StaffInfo.pk == m_currentStaffRecord.StaffPk)
                                .FirstOrDefault();
                            if (empStaffInfo != null)
                            {
                                selectEmpStaffInfoModel = empStaffInfo;
                                SelectEmpStaffInfoModel = empStaffInfo;
                            }
                        }
                        if (upEmpStaffList != null && upEmpStaffList.Count > 0)
                        {
                            foreach (EmpStaffItemInfo item in upEmpStaffList)
                            {
                                if (item.StaffInfoModel.pk == m_currentStaffRecord.StaffPk)
                                {
                                    selectEmpStaffItemModel = item;
                                    item.StateColor = "#409C50";
                                }
                                else
                                {
                                    item.StateColor = "#008DEC";
                                }
                            }
                        }
                        // Unlike SpeakEmpStaff, this path does not check i_reportNumberTime before
                        // speaking.
                        speechSynthersizer.SpeakAsync(m_empSpeakMsg);
                        return;
                }
                m_speakCount++;
                speechSynthersizer.Rate = num;
                // An empty m_empSpeakMsg ends the cycle, and nothing more is spoken until
                // SpeakEmpStaff is called again.
                if (!string.IsNullOrEmpty(m_empSpeakMsg))
                {
                    speechSynthersizer.SpeakAsync(m_empSpeakMsg);
                }
            }
            catch
            {
            }
        }
		/// <summary>
		/// Returns the text for the pending record (PlayState 0) with the smallest OrderTime and
		/// leaves that record in m_currentStaffRecord. A record that cannot be announced is removed
		/// or set to PlayState 3, and the method then calls itself again. Each such call takes one
		/// record out of the pending set, so the recursion ends after at most one call per record.
		/// Any exception yields an empty string.
		/// </summary>
		private string GetEmpSpeakMsg()
		{
			try
			{
				// A null or empty list returns before m_currentStaffRecord is touched, so that
				// field keeps the record it held before.
				if (m_speakInfoList == null || m_speakInfoList.Count == 0)
				{
					return "";
				}
				m_currentStaffRecord = (from speakInfo in m_speakInfoList
					where speakInfo.PlayState == 0
					orderby speakInfo.OrderTime
					select speakInfo).FirstOrDefault();
				if (m_currentStaffRecord == null)
				{
					return "";
				}
				int staffPk = m_currentStaffRecord.StaffPk;
				emp_staff_info employeeInfoModel = EmployeeManager.Instance.GetEmployeeInfoModel(staffPk);
				if (employeeInfoModel == null)
				{
					// An employee that cannot be loaded drops its record from the list entirely,
					// rather than marking it.
					m_speakInfoList.Remove(m_currentStaffRecord);
					return GetEmpSpeakMsg();
				}
				// A record stays in the list but is marked 3 if the employee's i_type is not 1,
				// t_alone_time is set, the prestore item key is empty, or the prestore item is not
				// found. The query above then passes over it.
				if (employeeInfoModel.i_type != 1)
				{
					m_currentStaffRecord.PlayState = 3;
					return GetEmpSpeakMsg();
				}
				if (employeeInfoModel.t_alone_time.HasValue)
				{
					m_currentStaffRecord.PlayState = 3;
					return GetEmpSpeakMsg();
				}
				if (string.IsNullOrEmpty(employeeInfoModel.v_prestore_item_key))
				{
					m_currentStaffRecord.PlayState = 3;
					return GetEmpSpeakMsg();
				}
				bill_prestore_item prestoreItemModel = GetPrestoreItemModel(employeeInfoModel.v_prestore_item_key);
				if (prestoreItemModel == null)
				{
					m_currentStaffRecord.PlayState = 3;
					return GetEmpSpeakMsg();
				}
				// The text is built from the employee's v_no and the prestore item.
				string str = CreateBillItemInfo(employeeInfoModel.v_no, prestoreItemModel);
				return str;
			}
			catch
			{
				return "";
			}
		}
		private bill_prestore_item GetPrestoreItemModel(string prestoreItemKey)
		{
			return BillsManager.Instance.GetPrestoreItemModel(prestoreItemKey);
		}
		/// <summary>
		/// A null department list setting leaves the previous m_selectDepartments in place.
		/// </summary>
		private void LoadDepartmentSetting()
		{
			string systemParameterSettingForKey = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.v_select_department_show);
			m_selectDepartmentShow = DataExtensions.ConvertStringToInt(systemParameterSettingForKey);
			string systemParameterSettingForKey2 = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.v_select_department);
			if (systemParameterSettingForKey2 != null)
			{
				// For example, "3,5" gives the two entries "3" and "5"; they are not trimmed or
				// parsed here.
				m_selectDepartments = systemParameterSettingForKey2.Split(',');
			}
		}
		/// <summary>
		/// Dispatches on the clicked control's Name. A sender that is not a ZenrarenButtonEx, or a
		/// name with no case, does nothing, and any exception is swallowed. Most cases first write
		/// a log entry with the current user's name and number.
		/// </summary>
		private void MenuButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				ZenrarenButtonEx button = sender as ZenrarenButtonEx;
				if (button == null)
				{
					return;
				}
				string roomNameShow = "";
				string logMessage = "";
				switch (button.Name)
				{
					case "ButtonName01":
						logMessage = string.Format("LogMessage01 {0} {1}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
						SystemLogger.InsertLoggerToSystem("LogTitle01", logMessage, 0);
						// ButtonName01 and ButtonName02 set the same six panels to opposite
						// visibilities.
						gridClassesInfo.Visibility = Visibility.Visible;
						gridOperation.Visibility = Visibility.Visible;
						gridBtnList.Visibility = Visibility.Visible;
						gridState.Visibility = Visibility.Visible;
						gridEmpList.Visibility = Visibility.Collapsed;
						gridInfo.Visibility = Visibility.Collapsed;
						break;
					case "ButtonName02":
						logMessage = string.Format("LogMessage02 {0} {1}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
						SystemLogger.InsertLoggerToSystem("LogTitle02", logMessage, 0);
						gridClassesInfo.Visibility = Visibility.Collapsed;
						gridOperation.Visibility = Visibility.Collapsed;
						gridBtnList.Visibility = Visibility.Collapsed;
						gridState.Visibility = Visibility.Collapsed;
						gridEmpList.Visibility = Visibility.Visible;
						gridInfo.Visibility = Visibility.Visible;
						break;
					case "ButtonName03":
					{
						logMessage = string.Format("LogMessage03 {0} {1}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
						SystemLogger.InsertLoggerToSystem("LogTitle03", logMessage, 0);
						// Cases 03 to 10 open a modal dialog owned by
						// PublicVariables.CurrentWindow. ShowDialog blocks, so any lines after it
						// run only after the dialog is closed.
						TechnicianInquiryWindow technicianInquiryWindow = new TechnicianInquiryWindow();
						technicianInquiryWindow.Owner = PublicVariables.CurrentWindow;
						technicianInquiryWindow.ShowDialog();
						break;
					}
					case "ButtonName04":
					{
						logMessage = string.Format("LogMessage04 {0} {1}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
						SystemLogger.InsertLoggerToSystem("LogTitle04", logMessage, 0);
						AppointmentManageWindowZY appointmentWindow = new AppointmentManageWindowZY();
						appointmentWindow.Owner = PublicVariables.CurrentWindow;
						// The flag is set before ShowDialog because that call does not return
						// until the dialog closes.
						appointmentWindow.m_RoomTableAppointment = true;
						appointmentWindow.ShowDialog();
						break;
					}
					case "ButtonName05":
					{
						logMessage = string.Format("LogMessage05 {0} {1}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
						SystemLogger.InsertLoggerToSystem("LogTitle05", logMessage, 0);
						EmpStatementReport empStatementReport = new EmpStatementReport();
						empStatementReport.Owner = PublicVariables.CurrentWindow;
						empStatementReport.ShowDialog();
						break;
					}
					case "ButtonName06":
					{
						logMessage = string.Format("LogMessage06 {0} {1}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
						SystemLogger.InsertLoggerToSystem("LogTitle06", logMessage, 0);
						RoomDeskManagerWindow roomDeskManagerWindow = new RoomDeskManagerWindow();
						roomDeskManagerWindow.Owner = PublicVariables.CurrentWindow;
						roomDeskManagerWindow.ShowDialog();
						break;
					}
					case "ButtonName07":
					{
						logMessage = string.Format("LogMessage07 {0} {1}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
						SystemLogger.InsertLoggerToSystem("LogTitle07", logMessage, 0);
						TechnicianSkills technicianSkills = new TechnicianSkills();
						technicianSkills.Owner = PublicVariables.CurrentWindow;
						technicianSkills.ShowDialog();
						break;
					}
					case "ButtonName08":
					{
						logMessage = string.Format("LogMessage08 {0} {1}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
						SystemLogger.InsertLoggerToSystem("LogTitle08", logMessage, 0);
						AttendanceShiftInfo attendanceShiftInfo = new AttendanceShiftInfo();
						attendanceShiftInfo.Owner = PublicVariables.CurrentWindow;
						attendanceShiftInfo.ShowDialog();
						// Rebuilds the desk with the active filter once the attendance dialog has
						// been closed.
						SetDeskDatas(type);
						break;
					}
					case "ButtonName09":
					{
						logMessage = string.Format("LogMessage09 {0} {1}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
						SystemLogger.InsertLoggerToSystem("LogTitle09", logMessage, 0);
						EmpDispatchSequenceWindow dispatchSequenceWindow = new EmpDispatchSequenceWindow();
						dispatchSequenceWindow.Owner = PublicVariables.CurrentWindow;
						dispatchSequenceWindow.ShowDialog();
						break;
					}
					case "ButtonName10":
					{
						logMessage = string.Format("LogMessage10 {0} {1}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
						SystemLogger.InsertLoggerToSystem("LogTitle10", logMessage, 0);
						SystemSettingsWindow systemSettingsWindow = new SystemSettingsWindow();
						systemSettingsWindow.Owner = PublicVariables.CurrentWindow;
						systemSettingsWindow.ShowDialog();
						// Settings are re-read after the dialog closes, and a null value leaves
						// the previous i_reportNumberTime or roomNameAndNoShowStyle unchanged. A
						// new i_reportNumberTime is used at the next comparison in
						// SpeechSynthesizer_SpeakCompleted, even in the middle of a cycle.
						string broadcastTimes = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_broadcast_times);
						if (broadcastTimes != null)
						{
							i_reportNumberTime = DataExtensions.ConvertStringToInt(broadcastTimes);
						}
						roomNameShow = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.v_roomname_show);
						if (roomNameShow != null)
						{
							roomNameAndNoShowStyle = DataExtensions.ConvertStringToInt(roomNameShow);
						}
						string waitForClock = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_waitfor_clock);
						// Only the exact value "Value01" shows the dispatch sequence button; any
						// other value, null included, hides it.
						if (waitForClock == "Value01")
						{
							btnDispatchSequence.Visibility = Visibility.Visible;
						}
						else
						{
							btnDispatchSequence.Visibility = Visibility.Collapsed;
						}
						// Reloads with filter 0 but leaves the type field as it was, unlike
						// ButtonName11.
						SetDeskDatas(0, true);
						break;
					}
					case "ButtonName11":
						roomNameShow = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.v_roomname_show);
						if (roomNameShow != null)
						{
							roomNameAndNoShowStyle = DataExtensions.ConvertStringToInt(roomNameShow);
						}
						// Resets the filter to "all" and clears dic_ListBoxAll together with
						// m_lastSelectedDepartmentPk, so the refreshed list starts from a clean state.
						type = 0;
						SetDeskDatas(0, true);
						m_lastSelectedDepartmentPk = 0;
						dic_ListBoxAll.Clear();
						break;
					case "ButtonName12":
						// The window is hidden rather than closed, so its fields keep their values
						// while the login view is shown and reloaded.
						base.Visibility = Visibility.Collapsed;
						PublicVariables.CurrentClockRoomLoginView.Visibility = Visibility.Visible;
						PublicVariables.CurrentClockRoomLoginView.ReloadView();
						PublicVariables.CurrentClockRoomLoginView.Activate();
						break;
					case "ButtonName13":
						logMessage = string.Format("LogMessage11 {0} {1}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
						SystemLogger.InsertLoggerToSystem("LogTitle11", logMessage, 0);
						// Closes this window, whereas ButtonName12 only hides it.
						base.Close();
						break;
				}
			}
			catch
			{
			}
		}
		private void FilterAll_Click(object sender, RoutedEventArgs e)
		{
			// type is set before ChangeViewBackGround so the buttons reflect the active filter. The
			// same pattern is used in each filter handler below.
			type = 0;
			SetDeskDatas(0, true);
			ChangeViewBackGround(type);
		}
		private void FilterType5_Click(object sender, RoutedEventArgs e)
		{
			type = 5;
			SetDeskDatas(5, true);
			ChangeViewBackGround(type);
		}
		private void FilterType6_Click(object sender, RoutedEventArgs e)
		{
			type = 6;
			SetDeskDatas(6, true);
			ChangeViewBackGround(type);
		}
		private void FilterType7_Click(object sender, RoutedEventArgs e)
		{
			type = 7;
			SetDeskDatas(7, true);
			ChangeViewBackGround(type);
		}
	}
}
