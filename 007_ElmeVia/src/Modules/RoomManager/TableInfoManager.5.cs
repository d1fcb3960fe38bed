using System.Collections.Generic;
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
		/// <summary>
		/// Cancels a room's pending use: voids its open order bill, removes temporary rooms, and
		/// otherwise resets and saves the room. A null room does nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CancelUsingSelectTable(base_room_Info roomInfo)
		{
			if (roomInfo == null)
			{
				return;
			}
			// The bill is voided before the temporary-room check, so temporary rooms also get
			// their bill voided and synced. With no order bill, nothing is voided or synced.
			bill_order_data e = (bill_order_data)GetOrderBill(GetBillsManager(), GetBillNo(roomInfo));
			if (e != null)
			{
				SetOrderBillState(e, -1);
				UpdateOrderBill(GetBillsManager(), e);
				if (IsSyncEnabled(GetSyncService()))
				{
					Dictionary<string, object> s = new Dictionary<string, object>();
					s.Add((string)GetString(13398), ToText(GetMachineInfo()));
					// The shift entry is added only when a shift is current, so the sync payload
					// may lack that key.
					if (PublicVariables.CurrentShiftModel != null)
					{
						s.Add((string)GetString(13412), (object)GetShiftId(PublicVariables.CurrentShiftModel));
					}
					s.Add((string)GetString(13424), GetBillNo(roomInfo));
					s.Add((string)GetString(13436), GetString(9648));
					s.Add((string)GetString(13452), GetString(9648));
					s.Add((string)GetString(13504), GetRoomNo(roomInfo));
					SendSyncData(GetSyncService(), ToSyncPayload(s));
				}
			}
			// Temporary rooms are deleted with their bill data and return early. They skip the
			// linked-room release, the field resets, the device calls and the log.
			if (roomInfo.i_temp == 1)
			{
				RemoveTemporaryRoom(GetRoomInfoManager(), GetRoomId(roomInfo));
				ClearBillData(GetBillsManager(), GetBillNo(roomInfo));
				return;
			}
			// Only op types 3 or 4 with status 1 have linked rooms to release.
			if ((roomInfo.i_op_type == 4 || roomInfo.i_op_type == 3) && roomInfo.i_op_status == 1)
			{
				List<base_room_Info> list = null;
				// With no linked room number, this room's own number is the group key. Otherwise
				// the linked number selects the group.
				if (IsEmptyText(GetLinkedRoomNo(roomInfo)))
				{
					list = ((RoomInfoManager)GetRoomInfoManager()).getCzzlLBListByGLNo((string)GetRoomNo(roomInfo));
				}
				else
				{
					list = ((RoomInfoManager)GetRoomInfoManager()).getCzzlLBListByGLNo((string)GetLinkedRoomNo(roomInfo));
				}
				if (list != null)
				{
					foreach (base_room_Info current in list)
					{
						current.i_op_status = 0;
						current.i_op_type = 0;
						SetOperateTime(current, null);
						SetOperateRemark(current, null);
						UpdateRoom(GetRoomInfoManager(), current);
					}
				}
			}
			roomInfo.f_sp_money = 0m;
			roomInfo.f_room_money = 0m;
			roomInfo.i_jfgz_pk = 0;
			roomInfo.i_jfgz_pk_wait = 0;
			SetBillingTime(roomInfo, null);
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
			SetOperateRemark(roomInfo, null);
			roomInfo.i_op_type = 0;
			SetOperateTime(roomInfo, null);
			roomInfo.i_op_status = 0;
			roomInfo.f_fwf_money = 0m;
			roomInfo.i_jfgz_pk = 0;
			SetBillingTime(roomInfo, null);
			roomInfo.f_kt_room_money = 0m;
			roomInfo.i_lamp_status = 0;
			ResetRoomExtraInfo(roomInfo);
			ClearBillData(GetBillsManager(), GetBillNo(roomInfo));
			SetOpenTime(roomInfo, null);
			// The room is saved before the device calls and the change notice, so those see the
			// cleared state.
			UpdateRoom(GetRoomInfoManager(), roomInfo);
			IsRoomLightControlDevice(roomInfo, false, false);
			((FourHardwareClass)GetFourHardware()).IsToFourHardware(roomInfo, FourHardwareOperateEnum.CloseTable, 1, 1, 0);
			string o = (string)FormatText(GetString(16016), new object[]
			{
				GetUserNo(PublicVariables.CurrentUser),
				GetUserName(PublicVariables.CurrentUser),
				GetRoomNo(roomInfo),
				GetRoomName(roomInfo)
			});
			WriteOperationLog(GetString(16096), o, 0);
			NotifyRoomChanged(GetRoomNotifier(), GetRoomId(roomInfo));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void LoadRoomMoneyRecords(object e)
		{
			List<bill_data_room_money> list = ((BillsManager)GetBillsManager()).getAllfjfyModelList((string)GetBillNo(e));
			if (list != null)
			{
				foreach (bill_data_room_money current in list)
				{
				}
			}
		}
	}
}
