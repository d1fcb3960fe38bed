/*
 * Cancels the current use of a room. It marks the room's bill order with status -1 and, if uploads
 * are allowed, sends a JSON summary to the web service. A temporary room is then deleted outright.
 * Any other room first frees its linked rooms if needed, then has its billing, timing and order
 * fields reset to zero or null. After saving, it turns off lights and hardware, writes a system
 * log entry and notifies the main screen.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using ElmeVia.Modules.LogManager;
using ElmeVia.Modules.WebManager;
using System.Runtime.CompilerServices;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Modules.StaticVariables;
using ElmeVia.Modules.DeviceManager;
namespace ElmeVia.Modules.RoomManager
{
	public partial class TableInfoManager
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CancelUsingSelectTable(base_room_Info roomInfo)
		{
			// A null room returns before any bill or room record is touched.
			if (roomInfo == null)
			{
				return;
			}
			bill_order_data e = BillsManager.Instance.GetBillOrderDataModel(roomInfo.v_dd_no);
			// The order update and upload run only when an order exists for the room's v_dd_no.
			if (e != null)
			{
				e.i_status = -1;
				BillsManager.Instance.UpdateBillOrderData(e);
				if (WebServiceManager.Instance.isAllowUpload())
				{
					Dictionary<string, object> s = new Dictionary<string, object>();
					s.Add(McbResources.GetString(13398), Environment.MachineName);
					// The shift key is added only when a shift model exists, so the uploaded
					// payload may lack it.
					if (PublicVariables.CurrentShiftModel != null)
					{
						s.Add(McbResources.GetString(13412), PublicVariables.CurrentShiftModel.pk);
					}
					s.Add(McbResources.GetString(13424), roomInfo.v_dd_no);
					s.Add(McbResources.GetString(13436), McbResources.GetString(9648));
					s.Add(McbResources.GetString(13452), McbResources.GetString(9648));
					s.Add(McbResources.GetString(13504), roomInfo.v_no);
					WebServiceManager.Instance.BossUpdateOrderInfo(JsonConvert.SerializeObject(s));
				}
			}
			// When i_temp is 1, the room record and its prestore items are deleted, and the reset,
			// device, log and screen steps are skipped.
			if (roomInfo.i_temp == 1)
			{
				RoomInfoManager.Instance.DeleteRoomInfo(roomInfo.pk);
				BillsManager.Instance.DeletePrestoreItem(roomInfo.v_dd_no);
				return;
			}
			// Op type 3 or 4 with status 1 clears the op fields on every room in the group. The
			// group key is v_gl_no, or the room's own v_no when v_gl_no is empty.
			if ((roomInfo.i_op_type == 4 || roomInfo.i_op_type == 3) && roomInfo.i_op_status == 1)
			{
				List<base_room_Info> list = null;
				if (string.IsNullOrEmpty(roomInfo.v_gl_no))
				{
					list = RoomInfoManager.Instance.getCzzlLBListByGLNo(roomInfo.v_no);
				}
				else
				{
					list = RoomInfoManager.Instance.getCzzlLBListByGLNo(roomInfo.v_gl_no);
				}
				if (list != null)
				{
					foreach (base_room_Info current in list)
					{
						current.i_op_status = 0;
						current.i_op_type = 0;
						RoomInfoManager.Instance.UpdateRoomInfo(current);
					}
				}
			}
			roomInfo.f_sp_money = 0m;
			roomInfo.f_room_money = 0m;
			roomInfo.i_jfgz_pk = 0;
			roomInfo.i_jfgz_pk_wait = 0;
			roomInfo.t_zanting_time = null;
			roomInfo.i_jfsc = 0;
			roomInfo.i_ztjf = 0;
			roomInfo.i_ztsc = 0;
			roomInfo.i_fwf_ztsc = 0;
			roomInfo.i_tzjfsc = 0;
			roomInfo.f_dd_money = 0m;
			roomInfo.f_yf_money = 0m;
			roomInfo.i_people = 0;
			roomInfo.i_zhuanzhang = 0;
			roomInfo.i_auto_gbdk = 0;
			roomInfo.i_status = 0;
			roomInfo.i_op_type = 0;
			roomInfo.i_op_status = 0;
			roomInfo.f_fwf_money = 0m;
			roomInfo.i_jfgz_pk = 0;
			roomInfo.t_zanting_time = null;
			roomInfo.f_kt_room_money = 0m;
			roomInfo.i_lamp_status = 0;
			roomInfo.v_op_dd_no = null;
			// This must run before v_dd_no is cleared on the next line, because the deletion is
			// keyed by that order number.
			BillsManager.Instance.DeletePrestoreItem(roomInfo.v_dd_no);
			roomInfo.v_dd_no = null;
			roomInfo.t_kaitai_time = null;
			RoomInfoManager.Instance.UpdateRoomInfo(roomInfo);
			IsRoomLightControlDevice(roomInfo, false, false);
			FourHardwareClass.Instance.IsToFourHardware(roomInfo, FourHardwareOperateEnum.CloseTable, 1, 1, 0);
			string o = string.Format(McbResources.GetString(16016), new object[]
			{
				PublicVariables.CurrentUser.v_no,
				PublicVariables.CurrentUser.v_name,
				roomInfo.v_no,
				roomInfo.v_name
			});
			SystemLogger.InsertLoggerToSystem(McbResources.GetString(16096), o, 0);
			BellDeviceMsgManager.BellMessageManager.Instance.SendMainScreenInfo(roomInfo.pk);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void LoadRoomMoneyRecords(object e)
		{
			// The argument is cast to base_room_Info, so an object of any other type throws
			// InvalidCastException.
			List<bill_data_room_money> list = BillsManager.Instance.getAllfjfyModelList(((base_room_Info)e).v_dd_no);
			if (list != null)
			{
				foreach (bill_data_room_money current in list)
				{
				}
			}
		}
	}
}
