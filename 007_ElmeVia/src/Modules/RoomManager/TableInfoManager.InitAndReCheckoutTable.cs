/*
 * Handles two sides of a room's life cycle. InitTableInfo closes out a room: it saves a cleaning
 * record, resets the room's billing and status fields, and deletes prestore items for the room's
 * order. It then either deletes the room or saves it and signals the hardware, and finally
 * refreshes the main screen. createReCheckoutTable builds a new room from an existing room and an
 * order, stores it, and points the order at it. The rooms it creates have i_temp set to 1, so a
 * later InitTableInfo call deletes them instead of keeping them.
 */
using System;
using GarviTro;
using ElmeVia.Modules.StaticVariables;
using ElmeVia.Modules.DeviceManager;
using QuaviNex.Log;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;

namespace ElmeVia.Modules.RoomManager
{
    /// <summary>
    /// 包房信息管理
    /// </summary>
    public partial class TableInfoManager
    {
        /// <summary>
        /// 初始化房间资料
        /// </summary>
        public static void InitTableInfo(base_room_Info roomInfo, base_user_account CurrentUser, int jbpk, string v_dd_no = "")
        {
            // A null room returns before any record is written or any state changes.
            if (roomInfo == null)
            {
                return;
            }

            //清扫记录
            emp_clear_record clearModel = new emp_clear_record();
            clearModel.i_room_pk = roomInfo.pk;
            clearModel.v_room_name = roomInfo.v_name;
            clearModel.v_room_no = roomInfo.v_no;
            // With no user passed, the operator fields keep their defaults.
            if (CurrentUser != null)
            {
                clearModel.i_operator_pk = CurrentUser.pk;
                clearModel.v_operator_name = CurrentUser.v_name;
            }
            clearModel.i_staff_pk = 0;
            clearModel.i_type = roomInfo.i_qingsao;
            clearModel.v_memo = "";
            clearModel.v_remark = "";
            clearModel.i_clear_time = 0;
            clearModel.t_check_time = DateTime.Now;
            clearModel.t_create_time = DateTime.Now;

            // The order is looked up by the room's order number, which must be read here before it
            // is cleared further down.
            bill_order_data orderModel = BillsManager.Instance.GetBillOrderDataModel(roomInfo.v_dd_no);
            // When an order exists, its payment time replaces the check time set above, and the
            // clear time starts equal to it.
            if (orderModel != null)
            {
                clearModel.t_check_time = orderModel.t_pay_time;
                clearModel.t_clear_time = clearModel.t_check_time;
            }

            // When i_qingsao is 0, the clear time is the seconds from the check time to now,
            // truncated by the int cast. For example, an order paid 95.7 seconds ago gives 95.
            // With no order, the check time is now, so the result is about 0. A null payment time
            // gives 0.
            if (roomInfo.i_qingsao == 0)
            {
                clearModel.v_remark = "系统记录";
                clearModel.t_create_time = DateTime.Now;
                clearModel.t_clear_time = clearModel.t_check_time;
                double clearSeconds = 0;
                if (clearModel.t_check_time.HasValue)
                {
                    clearSeconds = (DateTime.Now - clearModel.t_check_time.Value).TotalSeconds;
                }
                clearModel.i_clear_time = (int)clearSeconds;
            }

            // The record's pk is sent only while the socket client reports a connection; otherwise
            // no message goes out.
            EmployeeManager.Instance.AddEmpClearRecord(clearModel);
            if (SocketService.SocketClient.Instance.IsConnected)
            {
                SocketService.SocketClient.Instance.SendMessage(clearModel.pk.ToString());
            }

            //清理房间信息
            roomInfo.f_sp_money = 0;
            roomInfo.f_room_money = 0;
            roomInfo.i_jfgz_pk = 0;
            roomInfo.i_jfgz_pk_wait = 0;
            roomInfo.v_kaitai_admin = null;
            roomInfo.i_jfsc = 0;
            roomInfo.i_ztjf = 0;
            roomInfo.i_ztsc = 0;
            roomInfo.i_fwf_ztsc = 0;
            roomInfo.f_dd_money = 0;
            roomInfo.f_yf_money = 0;
            roomInfo.i_people = 0;
            roomInfo.i_zhuanzhang = 0;
            roomInfo.i_status = 0;
            roomInfo.v_card_no = null;
            roomInfo.i_op_type = 0;
            roomInfo.v_remark = null;
            roomInfo.i_op_status = 0;
            roomInfo.f_fwf_money = 0;
            roomInfo.i_tzjfsc = 0;
            roomInfo.i_auto_gbdk = 0;
            // i_status was reset to 0 above and becomes 3 only when i_qingsao is 1.
            if (roomInfo.i_qingsao == 1)
            {
                roomInfo.i_status = 3;
            }
            RoomStatusHelper.ResetRoomStatus(roomInfo);
            roomInfo.f_kt_room_money = 0;
            roomInfo.f_guest_room_money = 0;
            // Prestore items are deleted by order number, so this call must come before v_dd_no is
            // cleared.
            BillsManager.Instance.DeletePrestoreItem(roomInfo.v_dd_no);
            roomInfo.v_dd_no = null;

            // Rooms created by createReCheckoutTable have i_temp 1, so they are removed here. They
            // also skip the light and hardware calls.
            if (roomInfo.i_temp == 1)
            {
                //临时房直接删除
                RoomInfoManager.Instance.DeleteRoomInfo(roomInfo.pk);
            }
            else
            {
                // The light control call is made only when i_qingsao is 0.
                if (roomInfo.i_qingsao == 0)
                {
                    IsRoomLightControlDevice(roomInfo, false, false);
                }
                RoomInfoManager.Instance.UpdateRoomInfo(roomInfo);
                FourHardwareClass.Instance.IsToFourHardware(roomInfo, FourHardwareOperateEnum.CloseTable, 1, 1, 0);
            }

            // The main screen is refreshed for both deleted and updated rooms.
            BellDeviceMsgManager.BellMessageManager.Instance.SendMainScreenInfo(roomInfo.pk);
        }



        /// <summary>
        /// 根据订单创建空的包房
        /// </summary>
        public static void createReCheckoutTable(base_room_Info czzlModel, bill_order_data ddModel, int nOperateType = 1)
        {
            if (czzlModel == null || ddModel == null)
            {
                return;
            }

            string sGive = string.Format("创建包房：{0}，订单：{1}，操作类型：{2}", czzlModel.v_name, ddModel.v_no, nOperateType);
            LogHelper.WriteLog(typeof(TableInfoManager), sGive);

            #region 创建包房
            // Naming and grouping fields come from the source room. Money, rule and opening fields
            // come from the order.
            base_room_Info reModel = new base_room_Info();
            reModel.i_czlx_pk = czzlModel.i_czlx_pk;
            reModel.i_czqy_pk = czzlModel.i_czqy_pk;
            reModel.i_delete = czzlModel.i_delete;
            reModel.i_disable = czzlModel.i_disable;
            reModel.i_number_people = czzlModel.i_number_people;
            reModel.i_op_status = 2;
            reModel.i_op_type = nOperateType;
            // This line needs PublicVariables.CurrentUser to be set, because its pk is read
            // directly.
            reModel.i_operator_pk = StaticVariables.PublicVariables.CurrentUser.pk;
            reModel.i_people = ddModel.i_people;
            reModel.i_status = 1;
            reModel.i_temp = 1;
            reModel.i_ztjf = 1;
            reModel.t_create_time = DateTime.Now;
            reModel.t_kaitai_time = ddModel.t_open_room_time;
            reModel.t_zanting_time = DateTime.Now;
            reModel.v_dd_no = ddModel.v_no;
            reModel.v_no = czzlModel.v_no;
            reModel.v_name = czzlModel.v_name;
            reModel.v_remark = null;
            reModel.f_dd_money = ddModel.f_money;
            reModel.f_yf_money = ddModel.f_payed_money;
            reModel.v_kaitai_admin = ddModel.v_operator_name;
            reModel.i_jfgz_pk = ddModel.i_accounting_rules_pk;
            reModel.i_jfsc = ddModel.i_jfsc;
            reModel.f_room_money = ddModel.f_room_money;
            reModel.f_sp_money = ddModel.f_items_money;
            reModel.f_fwf_money = ddModel.f_fwf_money;
            // The two order amounts are summed; for example, 100 and 20 give 120.
            reModel.f_kt_room_money = ddModel.f_kt_room_money + ddModel.f_jm_kt_room_money;

            // When checkout info exists, its f_guest_room_yh_money is added to the order itself,
            // for example 200 plus 30 gives 230. Both the new room and the order saved below carry
            // that total.
            bill_checkout_info cofModel = BillsManager.Instance.GetBillCheckoutInfoModel(ddModel.v_no);
            if (cofModel != null)
            {
                ddModel.f_guest_room_money += cofModel.f_guest_room_yh_money;
            }
            reModel.f_guest_room_money = ddModel.f_guest_room_money;

            RoomInfoManager.Instance.AddRoomInfo(reModel);
            #endregion

            // The order is linked to the pk read from the new room after it is added, and is then
            // saved.
            ddModel.i_room_pk = reModel.pk;
            BillsManager.Instance.UpdateBillOrderData(ddModel);

            sGive = string.Format("包房已创建：{0}，订单：{1}，操作类型：{2}", czzlModel.v_name, ddModel.v_no, nOperateType);
            LogHelper.WriteLog(typeof(TableInfoManager), sGive);
        }
    }
}
