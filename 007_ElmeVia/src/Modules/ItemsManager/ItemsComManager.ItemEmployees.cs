/*
 * Reads, rewrites and applies the set of employees serving one prestore bill item. The item has
 * six comma-separated employee-number fields, one per service way, and i_serve_state numbers them
 * 1 to 6 in the order the summary of ItemsPrestoreEmployees lists them. tuiPrestoreEmployee and
 * getPrestoreEmployee turn those fields into employee lists: the first looks each number up
 * through EmployeeManager, the second matches it in a list the caller supplies.
 * ItemsPrestoreEmployees checks typed numbers and writes the six pk, number and name groups back
 * to the item. updateStateEmployees compares an earlier list with a new one by pk, releasing
 * dropped employees and binding added ones, and updates scheduling, serve-item records and the
 * system log for each. The readers and the writer share the same item fields, so an earlier list
 * has to be read before those fields are rewritten.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.LogManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.SchedulingManager;
using ElmeVia.Modules.StaticVariables;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.FrontSettingManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.Common;
using GarviTro.VersionManager;

namespace ElmeVia.Modules.ItemsManager
{
	public partial class ItemsComManager
	{

        #region 确认推酒水的员工信息

        [MethodImpl(MethodImplOptions.NoInlining)]
		public static List<emp_staff_info> tuiPrestoreEmployee(bill_prestore_item SelectedItemsData)
		{
			// A null item gives an empty list. Otherwise entries are appended field by field, so
			// the list is ordered by serve state 1 to 6 and then by position within each field.
			List<emp_staff_info> oldStaffList = new List<emp_staff_info>();
			if (SelectedItemsData == null)
				return oldStaffList;
			emp_staff_info empStaffInfo = null;
			if (SelectedItemsData.v_no_specify_guest_no != null)
			{
				// Numbers are split without trimming, and a number whose lookup returns null is
				// skipped without notice; "12, 15" passes " 15" to the lookup unchanged.
				foreach (string empNo in SelectedItemsData.v_no_specify_guest_no.Split(','))
				{
					empStaffInfo = EmployeeManager.Instance.GetNoEmployeeInfoModel(empNo);
					if (empStaffInfo != null)
					{
						empStaffInfo.i_serve_state = 1;
						oldStaffList.Add(empStaffInfo);
					}
				}
			}
			// Each remaining block repeats this pattern for the next field, tagging states 2 to 6
			// in turn on the objects the lookup returns.
			if (SelectedItemsData.v_specify_guest_no != null)
			{
				foreach (string empNo in SelectedItemsData.v_specify_guest_no.Split(','))
				{
					empStaffInfo = EmployeeManager.Instance.GetNoEmployeeInfoModel(empNo);
					if (empStaffInfo != null)
					{
						empStaffInfo.i_serve_state = 2;
						oldStaffList.Add(empStaffInfo);
					}
				}
			}
			if (SelectedItemsData.v_overtime_no != null)
			{
				foreach (string empNo in SelectedItemsData.v_overtime_no.Split(','))
				{
					empStaffInfo = EmployeeManager.Instance.GetNoEmployeeInfoModel(empNo);
					if (empStaffInfo != null)
					{
						empStaffInfo.i_serve_state = 3;
						oldStaffList.Add(empStaffInfo);
					}
				}
			}
			if (SelectedItemsData.v_call_clock_no != null)
			{
				foreach (string empNo in SelectedItemsData.v_call_clock_no.Split(','))
				{
					empStaffInfo = EmployeeManager.Instance.GetNoEmployeeInfoModel(empNo);
					if (empStaffInfo != null)
					{
						empStaffInfo.i_serve_state = 4;
						oldStaffList.Add(empStaffInfo);
					}
				}
			}
			if (SelectedItemsData.v_select_clock_no != null)
			{
				foreach (string empNo in SelectedItemsData.v_select_clock_no.Split(','))
				{
					empStaffInfo = EmployeeManager.Instance.GetNoEmployeeInfoModel(empNo);
					if (empStaffInfo != null)
					{
						empStaffInfo.i_serve_state = 5;
						oldStaffList.Add(empStaffInfo);
					}
				}
			}
			if (SelectedItemsData.v_addbell_clock_no != null)
			{
				foreach (string empNo in SelectedItemsData.v_addbell_clock_no.Split(','))
				{
					empStaffInfo = EmployeeManager.Instance.GetNoEmployeeInfoModel(empNo);
					if (empStaffInfo != null)
					{
						empStaffInfo.i_serve_state = 6;
						oldStaffList.Add(empStaffInfo);
					}
				}
			}
			return oldStaffList;

		}


		/// <summary>
		/// 指定项目的服务员工：把输入的员工编号（逗号分隔）写入项目的六组员工字段（非指定、指定、
		/// 加班、叫钟、点钟、加钟），返回这些员工，i_serve_state 与 tuiPrestoreEmployee 相同（1 到 6）；
		/// 有编号找不到员工时提示并返回 false，项目不变
		/// </summary>
		public static bool ItemsPrestoreEmployees(bill_prestore_item SelectedItemsData, string noSpecifyGuestNos, string specifyGuestNos, string overTimeNos, string callClockNos, string selectClockNos, string addBellClockNos, out List<emp_staff_info> newStaffList)
		{
			// newStaffList is assigned first, so the out value is an empty list even when a null
			// item makes the method return false.
			newStaffList = new List<emp_staff_info>();
			if (SelectedItemsData == null)
				return false;
			// The array order fixes the serve state: the input at index i gives i_serve_state i +
			// 1, and pks, nos and names at index i are written to the matching field group below.
			string[] inputs = new string[] { noSpecifyGuestNos, specifyGuestNos, overTimeNos, callClockNos, selectClockNos, addBellClockNos };
			string[] pks = new string[6];
			string[] nos = new string[6];
			string[] names = new string[6];
			for (int i = 0; i < inputs.Length; i++)
			{
				List<emp_staff_info> group = new List<emp_staff_info>();
				// A null input counts as empty, and entries are trimmed with blank ones skipped,
				// so " 12, ,15" looks up only "12" and "15".
				foreach (string empNo in (inputs[i] ?? "").Split(','))
				{
					if (empNo.Trim() == "")
						continue;
					emp_staff_info empStaffInfo = EmployeeManager.Instance.GetNoEmployeeInfoModel(empNo.Trim());
					if (empStaffInfo == null)
					{
						// The first unknown number stops the whole call. The out list is reset to
						// empty, and the item is untouched because every field write happens after
						// the loop.
						System.Windows.MessageBox.Show("员工编号" + empNo.Trim() + "不存在！", "提示");
						newStaffList = new List<emp_staff_info>();
						return false;
					}
					empStaffInfo.i_serve_state = i + 1;
					group.Add(empStaffInfo);
				}
				newStaffList.AddRange(group);
				// The stored number and name strings come from the found employee records, not
				// from the typed text. A group with no entries joins to an empty string, not null.
				pks[i] = string.Join(",", group.Select(e => e.pk.ToString()));
				nos[i] = string.Join(",", group.Select(e => e.v_no));
				names[i] = string.Join(",", group.Select(e => e.v_name));
			}
			// Every group is overwritten, so a group left blank in the input clears its previous
			// assignment on the item.
			SelectedItemsData.v_no_specify_guest_pk = pks[0];
			SelectedItemsData.v_no_specify_guest_no = nos[0];
			SelectedItemsData.v_no_specify_guest_name = names[0];
			SelectedItemsData.v_specify_guest_pk = pks[1];
			SelectedItemsData.v_specify_guest_no = nos[1];
			SelectedItemsData.v_specify_guest_name = names[1];
			SelectedItemsData.v_overtime_pk = pks[2];
			SelectedItemsData.v_overtime_no = nos[2];
			SelectedItemsData.v_overtime_name = names[2];
			SelectedItemsData.v_call_clock_pk = pks[3];
			SelectedItemsData.v_call_clock_no = nos[3];
			SelectedItemsData.v_call_clock_name = names[3];
			SelectedItemsData.v_select_clock_pk = pks[4];
			SelectedItemsData.v_select_clock_no = nos[4];
			SelectedItemsData.v_select_clock_name = names[4];
			SelectedItemsData.v_addbell_clock_pk = pks[5];
			SelectedItemsData.v_addbell_clock_no = nos[5];
			SelectedItemsData.v_addbell_clock_name = names[5];
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static List<emp_staff_info> getPrestoreEmployee(bill_prestore_item SelectedItemsData, List<emp_staff_info> empStaffInfoList)
		{
			// Uses the same grouping as tuiPrestoreEmployee, but each number must equal an
			// element's v_no exactly, so an untrimmed or unmatched number is skipped.
			List<emp_staff_info> oldStaffList = new List<emp_staff_info>();
			if (SelectedItemsData == null)
				return oldStaffList;
			emp_staff_info empStaffInfo = null;
			if (SelectedItemsData.v_no_specify_guest_no != null)
			{
				foreach (string empNo in SelectedItemsData.v_no_specify_guest_no.Split(','))
				{
					empStaffInfo = empStaffInfoList.FirstOrDefault(e => e.v_no == empNo);
					if (empStaffInfo != null)
					{
						// The matched element of the caller's list is tagged in place. An employee
						// listed in two groups is added twice and ends with the state of the later
						// group.
						empStaffInfo.i_serve_state = 1;
						oldStaffList.Add(empStaffInfo);
					}
				}
			}
			if (SelectedItemsData.v_specify_guest_no != null)
			{
				foreach (string empNo in SelectedItemsData.v_specify_guest_no.Split(','))
				{
					empStaffInfo = empStaffInfoList.FirstOrDefault(e => e.v_no == empNo);
					if (empStaffInfo != null)
					{
						empStaffInfo.i_serve_state = 2;
						oldStaffList.Add(empStaffInfo);
					}
				}
			}
			if (SelectedItemsData.v_overtime_no != null)
			{
				foreach (string empNo in SelectedItemsData.v_overtime_no.Split(','))
				{
					empStaffInfo = empStaffInfoList.FirstOrDefault(e => e.v_no == empNo);
					if (empStaffInfo != null)
					{
						empStaffInfo.i_serve_state = 3;
						oldStaffList.Add(empStaffInfo);
					}
				}
			}
			if (SelectedItemsData.v_call_clock_no != null)
			{
				foreach (string empNo in SelectedItemsData.v_call_clock_no.Split(','))
				{
					empStaffInfo = empStaffInfoList.FirstOrDefault(e => e.v_no == empNo);
					if (empStaffInfo != null)
					{
						empStaffInfo.i_serve_state = 4;
						oldStaffList.Add(empStaffInfo);
					}
				}
			}
			if (SelectedItemsData.v_select_clock_no != null)
			{
				foreach (string empNo in SelectedItemsData.v_select_clock_no.Split(','))
				{
					empStaffInfo = empStaffInfoList.FirstOrDefault(e => e.v_no == empNo);
					if (empStaffInfo != null)
					{
						empStaffInfo.i_serve_state = 5;
						oldStaffList.Add(empStaffInfo);
					}
				}
			}
			if (SelectedItemsData.v_addbell_clock_no != null)
			{
				foreach (string empNo in SelectedItemsData.v_addbell_clock_no.Split(','))
				{
					empStaffInfo = empStaffInfoList.FirstOrDefault(e => e.v_no == empNo);
					if (empStaffInfo != null)
					{
						empStaffInfo.i_serve_state = 6;
						oldStaffList.Add(empStaffInfo);
					}
				}
			}
			return oldStaffList;

		}
		#endregion

		#region 编辑员工状态

		/// <summary>
		/// Applies a change of an item's serving employees. m_oldStaffList is the prior assignment
		/// and m_selectStaffList the new one; an employee present in both by pk is left untouched.
		/// Each i_serve_state is expected in 1 to 6, since subtracting one turns it into a
		/// clock-way index for the log. An isEmpServe other than 0 skips the work-info edit for
		/// released employees.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void updateStateEmployees(List<emp_staff_info> m_oldStaffList, bill_prestore_item SelectedItemsData, List<emp_staff_info> m_selectStaffList, int isEmpServe = 0)
		{
			base_server_item_info gModel = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModel((int)SelectedItemsData.i_item_pk);

			List<emp_staff_info> tuiXiangEmpList = new List<emp_staff_info>();
			emp_staff_info gModelTemp = null;
			// For these three versions the loaded model is forced to i_item_in_bells = 1, so every
			// later in-bells check in this call takes the binding path. A null model stays null
			// and those checks are skipped.
			if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.MeiTuanArea || PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.No_InteRestock || PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.EmployeeClient)
			{
				if (gModel != null)
				{
					gModel.i_item_in_bells = 1;
				}
			}
			// First pass: employees in the old list whose pk is absent from the new list are
			// released.
			if (m_oldStaffList != null && m_oldStaffList.Count > 0)
			{
				foreach (var m_oldStaffModel in m_oldStaffList)
				{
					if (m_oldStaffModel != null)
					{
						if (m_selectStaffList != null && m_selectStaffList.Count > 0)
						{
							gModelTemp = m_selectStaffList.FirstOrDefault(e => e.pk == m_oldStaffModel.pk);
							if (gModelTemp != null)
							{
								continue;
							}
						}
						// Work info is edited only when the item has i_op_status 1, isEmpServe is
						// 0 and the item is in bells. It is not edited when the no-accumulate
						// parameter is "1" and the item carries i_add_clock_flag 1. The clock type
						// is add when i_status is 1 and close otherwise.
						if (SelectedItemsData.i_op_status == 1 && isEmpServe == 0 && gModel != null)
						{
							if (gModel.i_item_in_bells == 1)
							{
								string state = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_add_Clock_Amount_no_accumulate);
								if (!(state == "1" && SelectedItemsData.i_add_clock_flag == 1))
								{
									bool isGroupEmp = (m_oldStaffModel.v_prestore_item_key == SelectedItemsData.v_dishes_key);
									SchedulingWorkManager.EditWorkInfo(m_oldStaffModel, SelectedItemsData.i_status == 1 ? StaffClockType.addStaffClockType : StaffClockType.closeStaffClockType, false, isGroupEmp);
								}
							}
						}
						int serveState = (int)m_oldStaffModel.i_serve_state;
						string clockWayName = EmpMcbManager.getClockWayName(serveState - 1);
						string logModelValue = string.Format(PromptMessage.ClockEditMsg, PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectedItemsData.v_bills_no, SelectedItemsData.v_item_name, m_oldStaffModel.v_name, m_oldStaffModel.v_no, clockWayName, SelectedItemsData.v_room_no, SelectedItemsData.v_sp_no);
						SystemLogger.InsertLoggerToSystem("员工钟单修改", logModelValue, 0);
						// The key is kept before the reset below clears it, because
						// eliminateTuiXiangEmployeeTime still receives the employee's former key.
						string itemPk = m_oldStaffModel.v_prestore_item_key;
						// Only an employee bound to this dishes key is reset to free and saved.
						// One bound to another item keeps that binding and only loses this item's
						// serve record.
						if (m_oldStaffModel.v_prestore_item_key == SelectedItemsData.v_dishes_key)
						{
							tuiXiangEmpList.Add(m_oldStaffModel);
							m_oldStaffModel.i_type = 0;
							m_oldStaffModel.v_prestore_item_key = null;
							m_oldStaffModel.i_service_time = 0;
							m_oldStaffModel.t_alone_time = null;
							m_oldStaffModel.i_serve_state = 0;
							EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(m_oldStaffModel);
							EmpMcbManager.EmpSystemLoggerMessage(m_oldStaffModel, null, PromptMessage.IsTuiXiangEmpMsg);
						}
						EmpMcbManager.deleteEmpServeItem(SelectedItemsData.v_dishes_key, m_oldStaffModel.pk);
						EmpMcbManager.eliminateTuiXiangEmployeeTime(SelectedItemsData, m_oldStaffModel, itemPk);
						if (gModel != null)
						{
							if (gModel.i_item_in_bells == 1)
							{
								SchedulingWorkManager.AddEmpNoBillNo(m_oldStaffModel, SelectedItemsData.v_bills_no);
							}
						}
					}
				}
			}
			// With clockValue 1, a newly added employee already bound to a different item is not
			// moved onto this one.
			int clockValue = AttendanceShiftManager.Instance.GetJccsValueByKey(WorkParamenterSetting.i_waitfor_clock).ConvertStringToInt();
			var isMaster = 0;
			// Second pass: employees in the new list whose pk is absent from the old list are
			// added.
			if (m_selectStaffList != null && m_selectStaffList.Count() > 0)
			{
				foreach (var m_selectStaffModel in m_selectStaffList)
				{
					if (m_selectStaffModel != null)
					{
						if (m_oldStaffList != null && m_oldStaffList.Count > 0)
						{
							gModelTemp = m_oldStaffList.FirstOrDefault(e => e.pk == m_selectStaffModel.pk);
							if (gModelTemp != null)
							{
								continue;
							}
						}
						int serveState = (int)m_selectStaffModel.i_serve_state;
						string clockWayName = EmpMcbManager.getClockWayName(serveState - 1);
						string logModelValue = string.Format(PromptMessage.ClockAddEmpMsg, PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectedItemsData.v_bills_no, SelectedItemsData.v_item_name, m_selectStaffModel.v_name, m_selectStaffModel.v_no, clockWayName, SelectedItemsData.v_room_no, SelectedItemsData.v_sp_no);
						SystemLogger.InsertLoggerToSystem("员工钟单修改", logModelValue, 0);
						// The flag is reset for each added employee, so after the loop it reflects
						// the last one processed. It is 1 only if that employee was bound
						// elsewhere while waiting is on and the model is missing or in bells.
						SelectedItemsData.i_item_emp_serve = 0;
						// An employee bound to a different dishes key gets no serve item here. For
						// an item not in bells it is skipped outright; otherwise only the item
						// flag is raised.
						if (clockValue == 1 && !String.IsNullOrEmpty(m_selectStaffModel.v_prestore_item_key) && m_selectStaffModel.v_prestore_item_key != SelectedItemsData.v_dishes_key)
						{
							if (gModel != null)
							{
								if (gModel.i_item_in_bells == 0)
								{
									SelectedItemsData.i_item_emp_serve = 0;
									continue;
								}
							}
							SelectedItemsData.i_item_emp_serve = 1;
						}
						else
						{
							m_selectStaffModel.i_type = 1;
							if (gModel != null)
							{
								if (gModel.i_item_in_bells == 1)
								{
									m_selectStaffModel.v_prestore_item_key = SelectedItemsData.v_dishes_key;
									m_selectStaffModel.i_service_time = SelectedItemsData.i_service_duration;
								}
							}
							// An added employee not found among the released ones gets
							// t_alone_time from the rule below, the same rule used when nobody was
							// released.
							if (tuiXiangEmpList != null && tuiXiangEmpList.Count() > 0)
							{
								emp_staff_info isTuiModel = tuiXiangEmpList.FirstOrDefault(e => e.pk == m_selectStaffModel.pk);
								if (isTuiModel == null)
								{
									// t_alone_time is stamped with the current time when
									// i_remind_teams_clock_time is neither "0" nor empty and the
									// item has an order time. A stamped employee is then passed to
									// AddEmpServeItem with isMaster 1.
									var guestFlow = FrontOfficeParameterSettingManager.Instance.GetParameterValueByKey(ParameterKeys.i_remind_teams_clock_time, string.Empty);
									if (guestFlow != "0" && guestFlow != string.Empty && SelectedItemsData.t_place_order_time != null)
									{
										m_selectStaffModel.t_alone_time = DateTime.Now;
									}
									else
									{
										m_selectStaffModel.t_alone_time = null;
									}
								}
							}
							else
							{
								var guestFlow = FrontOfficeParameterSettingManager.Instance.GetParameterValueByKey(ParameterKeys.i_remind_teams_clock_time, string.Empty);
								if (guestFlow != "0" && guestFlow != string.Empty && SelectedItemsData.t_place_order_time != null)
								{
									m_selectStaffModel.t_alone_time = DateTime.Now;
								}
								else
								{
									m_selectStaffModel.t_alone_time = null;
								}
							}
							isMaster = m_selectStaffModel.t_alone_time != null ? 1 : 0;
							if (gModel != null)
							{
								// For an in-bells item, the employee is bound to this dishes key
								// with the item's service duration and its error state cleared,
								// then saved before the serve item is added.
								if (gModel.i_item_in_bells == 1)
								{
									m_selectStaffModel.v_prestore_item_key = SelectedItemsData.v_dishes_key;
									m_selectStaffModel.i_service_time = SelectedItemsData.i_service_duration;
									m_selectStaffModel.i_error_state = 0;
									EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(m_selectStaffModel);

									EmpMcbManager.EmpSystemLoggerMessage(m_selectStaffModel, SelectedItemsData, PromptMessage.GroupServeMsg);
									EmpMcbManager.AddEmpServeItem(m_selectStaffModel, SelectedItemsData, isMaster);
									// Serve state 1, the first field group, also stamps
									// t_pz_clock_time on the employee's server work record and
									// updates its send-clock count.
									if (m_selectStaffModel.i_serve_state == 1)
									{
										var newServerWorkModel = AttendanceShiftManager.Instance.GetEmpPKToServerWorkModel(m_selectStaffModel.pk);
										if (newServerWorkModel != null)
										{
											newServerWorkModel.t_pz_clock_time = DateTime.Now;
											AttendanceShiftManager.Instance.UpdateSendColckNumber(newServerWorkModel);
										}
									}
									// Uses the same op-status and no-accumulate rule as the
									// release pass, but always with the add clock type and the
									// group flag set.
									if (SelectedItemsData.i_op_status == 1 && gModel != null)
									{
										if (gModel.i_item_in_bells == 1)
										{
											string state = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_add_Clock_Amount_no_accumulate);
											if (!(state == "1" && SelectedItemsData.i_add_clock_flag == 1))
											{
												SchedulingWorkManager.EditWorkInfo(m_selectStaffModel, StaffClockType.addStaffClockType, false, true);
											}
										}
									}
									// continue skips the plain AddEmpServeItem below. That call is
									// reached only when the model is missing or not in bells, and
									// then the employee record is not saved.
									continue;
								}
							}
							EmpMcbManager.AddEmpServeItem(m_selectStaffModel, SelectedItemsData, isMaster);
						}
					}
				}
			}
			// When the new list is null or empty, the status records tied to this dishes key are
			// removed.
			if (m_selectStaffList == null || m_selectStaffList.Count() == 0)
			{
				EmpMcbManager.deleteEmpStatusGuid(SelectedItemsData.v_dishes_key);
			}
		}
		#endregion

	}
}
