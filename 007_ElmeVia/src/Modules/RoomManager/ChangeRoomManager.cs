/*
 * Moves an open room's order and running state onto another room, then updates every record that
 * points at the old room. ChangeTableMessage checks a reloaded copy of the source room and returns
 * false with a message when it is not in a movable state. ChangedUsingSelectTable does not call
 * that check itself. It rewrites the bill, linked rooms, staff time rules, hand records and
 * prestore items to the target, clears and saves the source, and then drives the devices. Closing
 * the source's devices happens right away. Opening the target's devices happens on a new thread
 * after a delay.
 */
using System.Collections.Generic;
using System;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Modules.LogManager;
using GarviTro.Common;
using ElmeVia.Modules.EmployeeManagerMCB;
using System.Threading;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.StaticVariables;
using ElmeVia.Modules.DeviceManager;

namespace ElmeVia.Modules.RoomManager
{
	/// <summary>
	/// Holds no fields; all work goes through the static methods and the shared manager singletons.
	/// </summary>
	public class ChangeRoomManager
	{
		/// <summary>
		/// Returns true with an empty message only when the stored room has status 1 or 2 and op
		/// type other than 1. Each failing check returns false with its own message.
		/// </summary>
		public static bool ChangeTableMessage(base_room_Info roomInfo, out string message)
		{
			message = "";
			if (roomInfo == null)
			{
				message = "转台的房间信息为空!";
				return false;
			}
			// Checks use the stored record looked up by pk rather than the caller's copy. Only the
			// local parameter is rebound, so the caller's object is unchanged.
			roomInfo = RoomInfoManager.Instance.GetRoomInfoModel(roomInfo.pk);
			if (roomInfo == null)
			{
				message = "转台的房间信息为空!";
				return false;
			}
			if (roomInfo.i_status == 0)
			{
				message = "转台的包厢目前没有开台";
				return false;
			}
			// Any status other than 0, 1 or 2 is rejected as locked.
			if (roomInfo.i_status != 1 && roomInfo.i_status != 2)
			{
				message = "转台的包厢目前处于锁定状态";
				return false;
			}
			if (roomInfo.i_op_type == 1)
			{
				message = "转台的包厢目前操作类型是:结算,请先还原";
				return false;
			}
			return true;
		}

		/// <summary>
		/// Expects both rooms to be non-null and the current user to be set, because all three are
		/// dereferenced before any check.
		/// </summary>
		public static void ChangedUsingSelectTable(base_room_Info roomInfo, base_room_Info selectRoomInfo, ChangeTableParam changeTableParam)
		{
			string content = string.Format("转台开始:{0}->{1}", roomInfo.v_no, selectRoomInfo.v_no);
			QuaviNex.Log.LogHelper.WriteInfoLog(typeof(ChangeRoomManager), content);
			// When the target room type's add way is 1, its rule pk is parked in i_jfgz_pk_wait
			// and replaced by -2 with an empty name. This runs before the message and bill are
			// built, so both record that adjusted rule.
			if (selectRoomInfo.i_jfgz_pk > 0)
			{
				base_room_type tyoepk = RoomInfoManager.Instance.GetRoomTypeModel(selectRoomInfo.i_czlx_pk.Value);
				if (tyoepk != null && tyoepk.i_mr_jfgz_add_way == 1)
				{
					selectRoomInfo.i_jfgz_pk_wait = selectRoomInfo.i_jfgz_pk;
					selectRoomInfo.i_jfgz_pk = -2;
					selectRoomInfo.v_jfgz_name = "";
				}
			}
			string message;
			if (!string.IsNullOrEmpty(roomInfo.v_dd_no))
			{
				message = string.Format("操作员:{0}({1}),{5}({2})转台至{4}({3}),订单号:{6}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, roomInfo.v_no, selectRoomInfo.v_no, selectRoomInfo.v_name, roomInfo.v_name, roomInfo.v_dd_no);
			}
			else
			{
				message = string.Format("操作员:{0}({1}),{5}({2})转台至{4}({3})", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, roomInfo.v_no, selectRoomInfo.v_no, selectRoomInfo.v_name, roomInfo.v_name);
			}
			message = message + string.Format(",计费规则:{0}", selectRoomInfo.v_jfgz_name);
			// The bill is found by the source's order number. With no bill, the bill updates are
			// skipped but the room state still moves.
			bill_order_data billOrderData = BillsManager.Instance.GetBillOrderDataModel(roomInfo.v_dd_no);
			if (billOrderData != null)
			{
				// The settlement row is written under the source room's rule and start time,
				// before the bill's room and rule fields are switched to the target.
				if (changeTableParam != null)
				{
					AddChangeTableRoomMoney(billOrderData, roomInfo, changeTableParam);
					message = message + string.Format(",服务费:{0},包厢费:{1}", changeTableParam.serviceMoney, changeTableParam.roomMoney);
				}
				billOrderData.i_room_pk = selectRoomInfo.pk;
				billOrderData.v_room_no = selectRoomInfo.v_no;
				billOrderData.v_room_name = selectRoomInfo.v_name;
				billOrderData.i_accounting_rules_pk = selectRoomInfo.i_jfgz_pk;
				billOrderData.v_accounting_rules_name = selectRoomInfo.v_jfgz_name;
				billOrderData.v_change_room_info = roomInfo.v_no + "转台";
				BillsManager.Instance.UpdateBillOrderData(billOrderData);
			}
			SystemLogger.InsertLoggerToSystem("转台", message, 0);
			// The source is deleted only when it is both temporary and op type 2. The block at 113
			// uses the looser either-or test.
			if (roomInfo.i_temp == 1 && roomInfo.i_op_type == 2)
			{
				RoomInfoManager.Instance.DeleteRoomInfo(roomInfo.pk);
			}
			// Rooms grouped under the source's group number, or under its own number when that is
			// empty, are re-pointed to the target's number.
			if (roomInfo.i_op_status == 1)
			{
				List<base_room_Info> changedTableNoList = null;
				if (string.IsNullOrEmpty(roomInfo.v_gl_no))
				{
					changedTableNoList = RoomInfoManager.Instance.getCzzlLBListByGLNo(roomInfo.v_no);
				}
				else
				{
					changedTableNoList = RoomInfoManager.Instance.getCzzlLBListByGLNo(roomInfo.v_gl_no);
				}
				foreach (base_room_Info changedTable in changedTableNoList)
				{
					changedTable.v_gl_no = selectRoomInfo.v_no;
					RoomInfoManager.Instance.UpdateRoomInfo(changedTable);
				}
			}
			// For a temporary source or op type 2, the target starts with no op state and the room
			// linked by order number loses its op order number. Otherwise op status, op order
			// number and op type move across and are reset on the source.
			if (roomInfo.i_temp == 1 || roomInfo.i_op_type == 2)
			{
				base_room_Info linkedRoomInfo = RoomInfoManager.Instance.getCzzlLbModelByDDNo(roomInfo.v_dd_no);
				if (linkedRoomInfo != null)
				{
					linkedRoomInfo.v_op_dd_no = null;
					RoomInfoManager.Instance.UpdateRoomInfo(linkedRoomInfo);
				}
				selectRoomInfo.v_op_dd_no = null;
				selectRoomInfo.i_op_type = 0;
				selectRoomInfo.i_op_status = 0;
			}
			else
			{
				selectRoomInfo.i_op_status = roomInfo.i_op_status;
				roomInfo.i_op_status = 0;
				selectRoomInfo.v_op_dd_no = roomInfo.v_op_dd_no;
				roomInfo.v_op_dd_no = null;
				selectRoomInfo.i_op_type = roomInfo.i_op_type;
				roomInfo.i_op_type = 0;
			}
			selectRoomInfo.v_gl_no = roomInfo.v_gl_no;
			selectRoomInfo.i_status = roomInfo.i_status;
			selectRoomInfo.i_people = roomInfo.i_people;
			selectRoomInfo.i_tzjfsc = roomInfo.i_tzjfsc;
			if (changeTableParam != null)
			{
				// When room time is restarted, both start and pause times become now and all
				// counters reset. Otherwise the start time, pause time and counters are carried
				// over from the source.
				if (changeTableParam.b_roomTime)
				{
					selectRoomInfo.t_kaitai_time = DateTime.Now;
					selectRoomInfo.t_zanting_time = DateTime.Now;
					selectRoomInfo.i_jfsc = 0;
					selectRoomInfo.i_ztsc = 0;
					selectRoomInfo.i_fwf_ztsc = 0;
					selectRoomInfo.i_ztjf = 0;
				}
				else
				{
					selectRoomInfo.t_kaitai_time = roomInfo.t_kaitai_time;
					selectRoomInfo.t_zanting_time = roomInfo.t_zanting_time;
					selectRoomInfo.i_jfsc = roomInfo.i_jfsc;
					selectRoomInfo.i_ztsc = roomInfo.i_ztsc;
					selectRoomInfo.i_fwf_ztsc = roomInfo.i_fwf_ztsc;
					selectRoomInfo.i_ztjf = roomInfo.i_ztjf;
				}
			}
			else
			{
				// Without a parameter, the start time is kept but every counter restarts at 0, and
				// the target keeps its own pause time.
				selectRoomInfo.t_kaitai_time = roomInfo.t_kaitai_time;
				selectRoomInfo.i_jfsc = 0;
				selectRoomInfo.i_ztsc = 0;
				selectRoomInfo.i_fwf_ztsc = 0;
				selectRoomInfo.i_ztjf = 0;
			}
			selectRoomInfo.v_dd_no = roomInfo.v_dd_no;
			selectRoomInfo.f_sp_money = roomInfo.f_sp_money;
			selectRoomInfo.f_room_money = roomInfo.f_room_money;
			selectRoomInfo.f_fwf_money = roomInfo.f_fwf_money;
			selectRoomInfo.f_dd_money = roomInfo.f_sp_money + roomInfo.f_room_money + roomInfo.f_fwf_money;
			selectRoomInfo.f_yf_money = roomInfo.f_yf_money;
			selectRoomInfo.i_zhuanzhang = roomInfo.i_zhuanzhang;
			selectRoomInfo.i_auto_gbdk = roomInfo.i_auto_gbdk;
			// The source is reset to a closed state: status 0, no order, zero money and counters,
			// lamp status 0.
			roomInfo.i_auto_gbdk = 0;
			roomInfo.v_dd_no = null;
			roomInfo.f_sp_money = 0m;
			roomInfo.f_room_money = 0m;
			roomInfo.i_jfgz_pk = 0;
			roomInfo.v_jfgz_name = null;
			roomInfo.i_jfsc = 0;
			roomInfo.i_ztjf = 0;
			roomInfo.i_ztsc = 0;
			roomInfo.i_fwf_ztsc = 0;
			roomInfo.f_dd_money = 0m;
			roomInfo.f_yf_money = 0m;
			roomInfo.i_zhuanzhang = 0;
			roomInfo.i_jfgz_pk_wait = 0;
			roomInfo.i_people = 0;
			roomInfo.i_status = 0;
			roomInfo.v_gl_no = null;
			roomInfo.i_lamp_status = 0;
			roomInfo.f_kt_room_money = 0m;
			selectRoomInfo.f_kt_room_money = selectRoomInfo.f_mr_kt_room_money;
			selectRoomInfo.f_dd_money = selectRoomInfo.f_dd_money + selectRoomInfo.f_kt_room_money;
			// Both rooms are saved before the bill time is set, because that value is read from
			// the target's updated start time.
			RoomInfoManager.Instance.UpdateRoomInfo(roomInfo);
			RoomInfoManager.Instance.UpdateRoomInfo(selectRoomInfo);
			if (billOrderData != null)
			{
				// When the room time is restarted, the bill's open time becomes now. The .Value
				// read requires the target to have a start time by this point.
				billOrderData.t_open_room_time = selectRoomInfo.t_kaitai_time.Value;
				BillsManager.Instance.UpdateBillOrderData(billOrderData);
				// Staff time rule rows for the order follow the order to the target room.
				List<bill_order_emp_time_rules> billOrderEmpTimeRuleSList = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleSList(billOrderData.v_no);
				if (billOrderEmpTimeRuleSList != null && billOrderEmpTimeRuleSList.Count > 0)
				{
					foreach (bill_order_emp_time_rules current2 in billOrderEmpTimeRuleSList)
					{
						current2.i_room_pk = selectRoomInfo.pk;
						BillOrderEmpTimeRuleManager.Instance.UpdateBillOrderEmpTimeRule(current2);
					}
				}
			}
			// The source's lights and hardware are closed synchronously. The target is opened on
			// the thread below.
			TableInfoManager.IsRoomLightControlDevice(roomInfo, false, false);
			FourHardwareClass.Instance.IsToFourHardware(roomInfo, FourHardwareOperateEnum.CloseTable, 1, 1, 0);
			changeTableDishesOfBills(selectRoomInfo.v_dd_no, selectRoomInfo);
			EmpTechnicianApp.UpdataOrderRoomInfo(billOrderData);
			// The thread is started but not joined, so this method returns without waiting for the
			// 1 or 5 second delay.
			Thread thread = new Thread(OpenTableDeviceThread);
			thread.Start(selectRoomInfo);
			// Each hand record bound to the source is moved to the target, along with its own
			// order and prestore items. billOrderData is reused here for each hand's order.
			List<base_hand_info> roomPkHandInfoModelList = HandManager.Instance.GetRoomPkHandInfoModelList(roomInfo.pk);
			if (roomPkHandInfoModelList != null)
			{
				foreach (base_hand_info current in roomPkHandInfoModelList)
				{
					billOrderData = BillsManager.Instance.GetBillOrderDataModel(current.v_dd_no);
					if (billOrderData != null)
					{
						billOrderData.i_room_pk = selectRoomInfo.pk;
						billOrderData.v_room_no = selectRoomInfo.v_no;
						billOrderData.v_room_name = selectRoomInfo.v_name;
						BillsManager.Instance.UpdateBillOrderData(billOrderData);
					}
					current.i_room_pk = selectRoomInfo.pk;
					current.v_room_name = selectRoomInfo.v_name;
					current.v_room_no = selectRoomInfo.v_no;
					HandManager.Instance.UpdateHandRoomInfo(current.pk, current.i_room_pk.Value, current.v_room_no, current.v_room_name);
					changeTableDishesOfBills(current.v_dd_no, selectRoomInfo);
					EmpTechnicianApp.UpdataOrderRoomInfo(billOrderData);
				}
			}
			// The source number is still readable here because the reset above does not clear
			// v_no.
			content = string.Format("转台完成:{0}->{1}", roomInfo.v_no, selectRoomInfo.v_no);
			QuaviNex.Log.LogHelper.WriteInfoLog(typeof(ChangeRoomManager), content);
		}

		/// <summary>
		/// Writes one room money row carrying the parameter's room and service money, tagged with a
		/// fixed mark. It does nothing when any argument is null. Its .Value reads require the
		/// source rule pk and the bill's i_jfsc to be set.
		/// </summary>
		private static void AddChangeTableRoomMoney(bill_order_data billOrderData, base_room_Info roomInfo, ChangeTableParam changeTableParam)
		{
			if (billOrderData == null || roomInfo == null || changeTableParam == null)
			{
				return;
			}
			bill_data_room_money bill_data_room_money = new bill_data_room_money();
			bill_data_room_money.f_bj_money = changeTableParam.roomMoney;
			bill_data_room_money.f_fwf_money = changeTableParam.serviceMoney;
			bill_data_room_money.i_jfgz_pk = roomInfo.i_jfgz_pk.Value;
			bill_data_room_money.i_jfsc = billOrderData.i_jfsc.Value;
			bill_data_room_money.i_operator_pk = PublicVariables.CurrentUser.pk;
			bill_data_room_money.t_kt_time = roomInfo.t_kaitai_time;
			bill_data_room_money.v_czzl_name = roomInfo.v_name;
			bill_data_room_money.v_czzl_no = roomInfo.v_no;
			bill_data_room_money.v_dd_no = billOrderData.v_no;
			bill_data_room_money.v_jfgz_name = roomInfo.v_jfgz_name;
			bill_data_room_money.v_operator_name = PublicVariables.CurrentUser.v_name;
			bill_data_room_money.v_mark = "换台结算";
			bill_data_room_money.t_create_time = DateTime.Now;
			BillsManager.Instance.AddBillRoomMoney(bill_data_room_money);
		}

		/// <summary>
		/// Waits only when the cloud light control list is non-empty. The wait is 5 seconds when
		/// lamp control is enabled, the manufacturer setting equals 2 and the lamp model is "1",
		/// and 1 second otherwise. After the wait it turns on the target's lights and hardware and
		/// sends the LED start with the target's time rule.
		/// </summary>
		private static void OpenTableDeviceThread(object state)
		{
			List<int> lampControlList = ElmeVia.Modules.CloudServerHelper.CloudServerHelper.GetLighControlList();
			if (lampControlList != null && lampControlList.Count > 0)
			{
				bool longWait = false;
				string enableLampControl = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_lamp_control);
				if (enableLampControl != null && enableLampControl == "1")
				{
					string system = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_lamp_control_manufacturer);
					if (system != null && DataExtensions.ConvertStringToInt(system) == 2)
					{
						string lampModel = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_lamp_model);
						if (lampModel != null && lampModel == "1")
						{
							longWait = true;
						}
					}
				}
				if (longWait)
				{
					Thread.Sleep(5000);
				}
				else
				{
					Thread.Sleep(1000);
				}
			}
			base_room_Info roomInfo = null;
			if (state != null)
			{
				roomInfo = (base_room_Info)state;
			}
			TableInfoManager.IsRoomLightControlDevice(roomInfo, true, false);
			FourHardwareClass.Instance.IsToFourHardware(roomInfo, FourHardwareOperateEnum.OpenTable, 1, 1, 0);
			// Looks up the time rule with the target's pk as set above, which may be -2 after the
			// adjustment at 55.
			base_time_rules time = TimeRulesManager.Instance.GetTimeRulesModel(roomInfo.i_jfgz_pk.Value);
			FourHardwareClass.Instance.KtLEDFourHardware(roomInfo, time, 0);
		}

		/// <summary>
		/// Rewrites the room name, number, area pk as text and i_jfjz on every prestore item of the
		/// order, saving each one. A null or empty list leaves nothing changed.
		/// </summary>
		public static void changeTableDishesOfBills(string ddNo, base_room_Info roomInfo)
		{
			List<bill_prestore_item> itemsDDModel = BillsManager.Instance.GetPrestoreItemsDDModel(ddNo, false);
			if (itemsDDModel != null && itemsDDModel.Count != 0)
			{
				foreach (bill_prestore_item current in itemsDDModel)
				{
					current.v_room_name = roomInfo.v_name;
					current.v_room_no = roomInfo.v_no;
					current.i_czqy_pk = roomInfo.i_czqy_pk.Value.ToString();
					current.i_jfjz = roomInfo.i_jfjz;
					BillsManager.Instance.UpdatePrestoreItem(current);
				}
			}
		}
	}
}
