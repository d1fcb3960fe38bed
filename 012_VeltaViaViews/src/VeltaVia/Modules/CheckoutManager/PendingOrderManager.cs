/*
 * Makes temporary copies of room records while an order is pending, merges them back, resets rooms
 * after use, and posts a room charge to the order's bill. createRoomTableInfo stores a copy of a
 * room flagged with i_temp = 1 through RoomInfoManager. updateRoomTableInfo writes a copy's
 * billing state back onto the real room and then deletes the copy by its pk. InitTableInfo clears
 * a room's order state: a temporary record is deleted, while a real one is saved and has its
 * lights and all-in-one hardware signalled. addFjfy turns a room's charges into a
 * bill_data_room_money row. Each method stamps the operator from PublicVariables.CurrentUser and
 * is reached through the single shared instance.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using VeltaVia.Modules.StaticVariables;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BossManagerment;
using QuaviNex.Common;
using QuaviNex.Log;
using ElmeVia.Modules.WebManager;
using ElmeVia.Modules.RoomManager;
using ElmeVia.Modules.DeviceManager;

namespace VeltaVia.Modules.CheckoutManager
{
    /// <summary>
    /// Holds no instance state, so the one shared object is used only to reach the methods.
    /// </summary>
    public class PendingOrderManager
    {
        /// <summary>
        /// Set once in the static constructor at the end of the class and never replaced.
        /// </summary>
        private static PendingOrderManager instance;
        /// <summary>
        /// Gives callers the shared instance; it is never null after the type is initialised.
        /// </summary>
        public static PendingOrderManager Instance
        {
            get
            {
                return PendingOrderManager.instance;
            }
        }

        /// <summary>
        /// Returns false without writing or logging if either argument is null; otherwise returns
        /// whatever RoomInfoManager.AddRoomInfo reports for the new record.
        /// </summary>
        public bool createRoomTableInfo(base_room_Info czzlModel, bill_order_data ddModel)
        {
            bool isSuccess = false;
            if (czzlModel == null || ddModel == null)
            {
                return isSuccess;
            }
            // Logged before the insert so the room and order numbers are recorded even if
            // AddRoomInfo fails.
            string log = string.Format("创建对单临时房的基础数据，复制房间信息，房间no={0},订单no={1}", czzlModel.v_no, ddModel.v_no);
            QuaviNex.Log.LogHelper.WriteInfoLog(typeof(VeltaVia.Modules.CheckoutManager.PendingOrderManager), log);
            // A new object is built rather than the source being changed, so the real room record
            // keeps its own values while the copy is saved as a separate row.
            base_room_Info model = new base_room_Info();
            model.f_kt_room_money = czzlModel.f_kt_room_money;
            model.f_mr_kt_room_money = czzlModel.f_mr_kt_room_money;
            model.v_mr_jfgz_name = czzlModel.v_mr_jfgz_name;
            model.i_mr_jfgz_pk = czzlModel.i_mr_jfgz_pk;
            model.f_cwf_cz_money = czzlModel.f_cwf_cz_money;
            model.f_cwf_people_money = czzlModel.f_cwf_people_money;
            model.f_dd_money = czzlModel.f_dd_money;
            model.f_fwf_money = czzlModel.f_fwf_money;
            model.f_guest_room_money = czzlModel.f_guest_room_money;
            model.f_mfj_money = czzlModel.f_mfj_money;
            model.f_room_money = czzlModel.f_room_money;
            model.f_sp_money = czzlModel.f_sp_money;
            model.f_yf_money = czzlModel.f_yf_money;
            model.f_zdxf_money = czzlModel.f_zdxf_money;
            model.i_cwf_discount = czzlModel.i_cwf_discount;
            model.i_cwf_type = czzlModel.i_cwf_type;
            model.i_czlx_pk = czzlModel.i_czlx_pk;
            model.i_czqy_pk = czzlModel.i_czqy_pk;
            model.i_delete = czzlModel.i_delete;
            model.i_disable = czzlModel.i_disable;
            model.i_fwf_ztsc = czzlModel.i_fwf_ztsc;
            model.i_jfgz_pk = czzlModel.i_jfgz_pk;
            model.i_jfgz_pk_wait = czzlModel.i_jfgz_pk_wait;
            model.i_jfjz = czzlModel.i_jfjz;
            model.i_jfsc = czzlModel.i_jfsc;
            model.i_ktcd = czzlModel.i_ktcd;
            model.i_ktsp = czzlModel.i_ktsp;
            model.i_kt_fjf_discount = czzlModel.i_kt_fjf_discount;
            model.i_number_people = czzlModel.i_number_people;
            // The copy is credited to the logged-in user, not to whoever operated the source room.
            model.i_operator_pk = new int?(VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk);
            // These two op codes, like i_status 1 further down, are fixed values and are not
            // copied from the source; updateRoomTableInfo later sets both op codes back to 0 on
            // the real room.
            model.i_op_status = new int?(2);
            model.i_op_type = new int?(6);
            // The guest count comes from the order, while i_number_people still comes from the
            // room.
            model.i_people = ddModel.i_people;
            model.i_pxxh = czzlModel.i_pxxh;
            model.i_qingsao = czzlModel.i_qingsao;
            model.i_qingsao_time = czzlModel.i_qingsao_time;
            model.i_status = new int?(1);
            // Marks the record as temporary; InitTableInfo reads this flag to delete the record
            // instead of saving it.
            model.i_temp = new int?(1);
            model.i_tzjfsc = czzlModel.i_tzjfsc;
            model.i_zdxf = czzlModel.i_zdxf;
            model.i_zdxf_free_min = czzlModel.i_zdxf_free_min;
            model.i_zhuanzhang = czzlModel.i_zhuanzhang;
            // Always set to 1 on the copy, whatever the source's own i_ztjf is.
            model.i_ztjf = new int?(1);
            model.i_ztsc = czzlModel.i_ztsc;
            model.t_create_time = new DateTime?(DateTime.Now);
            // The open time comes from the order's t_open_room_time, not from the room's
            // t_kaitai_time.
            model.t_kaitai_time = new DateTime?(ddModel.t_open_room_time);
            model.v_dd_no = czzlModel.v_dd_no;
            model.v_door_lock_floor_code = czzlModel.v_door_lock_floor_code;
            model.v_door_lock_room_no_code = czzlModel.v_door_lock_room_no_code;
            model.v_gl_no = czzlModel.v_gl_no;
            model.v_jfgz_name = czzlModel.v_jfgz_name;
            model.v_lamp_facility_no = czzlModel.v_lamp_facility_no;
            model.v_lamp_switch_no = czzlModel.v_lamp_switch_no;
            model.v_name = czzlModel.v_name;
            model.v_no = czzlModel.v_no;
            model.v_op_dd_no = null;
            // If the source's i_ztjf is 0, the copy's t_zanting_time starts now. If it is 1, or
            // null (a null int? is not equal to 0), the source's existing time is kept.
            if (czzlModel.i_ztjf == 0)
            {
                model.t_zanting_time = new DateTime?(DateTime.Now);
            }
            else
            {
                model.t_zanting_time = czzlModel.t_zanting_time;
            }
            isSuccess = RoomInfoManager.Instance.AddRoomInfo(model);
            log = string.Format("创建对单临时房的基础数据，复制房间信息，房间no={0},订单no={1},isSuccess={2}", czzlModel.v_no, ddModel.v_no, 6);
            QuaviNex.Log.LogHelper.WriteInfoLog(typeof(VeltaVia.Modules.CheckoutManager.PendingOrderManager), log);
            return isSuccess;
        }

        /// <summary>
        /// Returns at once on null; otherwise the record passed in is changed in place.
        /// </summary>
        public void InitTableInfo(base_room_Info roomInfo)
        {
            if (roomInfo == null)
            {
                return;
            }
            // The remote order update is sent before any local field is cleared, because it still
            // needs the room's current v_dd_no.
            if (ElmeVia.Modules.WebManager.WebServiceManager.Instance.isBossAllowUpload())
            {
                Dictionary<string, object> parameter = new Dictionary<string, object>();
                parameter.Add("messageId", BossManager.Instance.getMessageID());
                parameter.Add("shiftID", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentShiftModel.pk);
                parameter.Add("v_dd_no", roomInfo.v_dd_no);
                parameter.Add("roomNo", roomInfo.v_no);
                // Sent as the string "0", not as a number.
                parameter.Add("v_no", "0");
                parameter.Add("ztsc", "0");
                string text = QuaviNex.Common.JsonHelper.ToJson(parameter);
                WebServiceManager.Instance.BossUpdateOrderInfo(text);
            }
            // From here the money, billing rule, pause, people and order fields are cleared.
            // i_status starts at 0 and becomes 3 below only when i_qingsao is 1.
            roomInfo.f_sp_money = new decimal?(default(decimal));
            roomInfo.f_room_money = new decimal?(default(decimal));
            roomInfo.i_jfgz_pk = new int?(0);
            roomInfo.i_jfgz_pk_wait = new int?(0);
            roomInfo.v_jfgz_name = null;
            roomInfo.i_jfsc = new int?(0);
            roomInfo.i_ztjf = new int?(0);
            roomInfo.i_ztsc = new int?(0);
            roomInfo.i_fwf_ztsc = new int?(0);
            roomInfo.f_dd_money = new decimal?(default(decimal));
            roomInfo.f_yf_money = new decimal?(default(decimal));
            roomInfo.i_people = new int?(0);
            roomInfo.i_zhuanzhang = new int?(0);
            roomInfo.i_status = new int?(0);
            roomInfo.v_gl_no = null;
            roomInfo.i_op_type = new int?(0);
            roomInfo.v_op_dd_no = null;
            roomInfo.i_op_status = new int?(0);
            roomInfo.f_fwf_money = new decimal?(default(decimal));
            roomInfo.i_jfgz_pk = new int?(0);
            roomInfo.v_jfgz_name = null;
            roomInfo.i_tzjfsc = new int?(0);
            roomInfo.v_dd_no = null;
            if (roomInfo.i_qingsao == 1)
            {
                roomInfo.i_status = new int?(3);
            }
            roomInfo.f_kt_room_money = new decimal?(default(decimal));
            roomInfo.f_guest_room_money = new decimal?(default(decimal));
            roomInfo.v_dd_no = null;
            // A temporary record is deleted outright, so none of the reset values are saved and no
            // light or hardware call is made for it.
            if (roomInfo.i_temp == 1)
            {
                RoomInfoManager.Instance.DeleteRoomInfo(roomInfo.pk);
                return;
            }
            RoomInfoManager.Instance.UpdateRoomInfo(roomInfo);
            // Lights are switched off only when i_qingsao is 0; with i_qingsao 1 the room keeps
            // status 3 and is left as it is.
            if (roomInfo.i_qingsao == 0)
            {
                TableInfoManager.IsRoomLightControlDevice(roomInfo, false, false);
            }
            // Runs for every non-temporary room, whatever its i_qingsao value.
            FourHardwareClass.Instance.IsToFourHardware(roomInfo, ElmeVia.Modules.DeviceManager.FourHardwareOperateEnum.一体机命令, 1, 1, 0);
        }

        /// <summary>
        /// Returns false if either argument is null and true otherwise; the results of the update
        /// and delete calls are not checked.
        /// </summary>
        public bool updateRoomTableInfo(base_room_Info czzlModel, base_room_Info roomInfoModel)
        {
            if (czzlModel == null || roomInfoModel == null)
            {
                return false;
            }
            // Only billing and order fields are copied. Identity, name, room type, door-lock and
            // lamp codes stay as the real room has them.
            czzlModel.f_kt_room_money = roomInfoModel.f_kt_room_money;
            czzlModel.f_mr_kt_room_money = roomInfoModel.f_mr_kt_room_money;
            czzlModel.v_mr_jfgz_name = roomInfoModel.v_mr_jfgz_name;
            czzlModel.i_mr_jfgz_pk = roomInfoModel.i_mr_jfgz_pk;
            czzlModel.f_cwf_cz_money = roomInfoModel.f_cwf_cz_money;
            czzlModel.f_cwf_people_money = roomInfoModel.f_cwf_people_money;
            czzlModel.f_dd_money = roomInfoModel.f_dd_money;
            czzlModel.f_fwf_money = roomInfoModel.f_fwf_money;
            czzlModel.f_guest_room_money = roomInfoModel.f_guest_room_money;
            czzlModel.f_mfj_money = roomInfoModel.f_mfj_money;
            czzlModel.f_room_money = roomInfoModel.f_room_money;
            czzlModel.f_sp_money = roomInfoModel.f_sp_money;
            czzlModel.f_yf_money = roomInfoModel.f_yf_money;
            czzlModel.f_zdxf_money = roomInfoModel.f_zdxf_money;
            czzlModel.i_cwf_discount = roomInfoModel.i_cwf_discount;
            czzlModel.i_cwf_type = roomInfoModel.i_cwf_type;
            czzlModel.i_delete = roomInfoModel.i_delete;
            czzlModel.i_fwf_ztsc = roomInfoModel.i_fwf_ztsc;
            czzlModel.i_jfgz_pk = roomInfoModel.i_jfgz_pk;
            czzlModel.i_jfgz_pk_wait = roomInfoModel.i_jfgz_pk_wait;
            czzlModel.i_jfjz = roomInfoModel.i_jfjz;
            czzlModel.i_jfsc = roomInfoModel.i_jfsc;
            czzlModel.i_ktcd = roomInfoModel.i_ktcd;
            czzlModel.i_ktsp = roomInfoModel.i_ktsp;
            czzlModel.i_kt_fjf_discount = roomInfoModel.i_kt_fjf_discount;
            czzlModel.i_number_people = roomInfoModel.i_number_people;
            // The op codes set to 0 here clear the values 2 and 6 that createRoomTableInfo puts on
            // the copy, and i_status 1 marks the real room as occupied again.
            czzlModel.i_operator_pk = new int?(VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk);
            czzlModel.i_op_status = new int?(0);
            czzlModel.i_op_type = new int?(0);
            czzlModel.i_people = roomInfoModel.i_people;
            czzlModel.i_status = new int?(1);
            czzlModel.i_tzjfsc = roomInfoModel.i_tzjfsc;
            czzlModel.i_zdxf_free_min = roomInfoModel.i_zdxf_free_min;
            czzlModel.i_zhuanzhang = roomInfoModel.i_zhuanzhang;
            czzlModel.i_ztjf = roomInfoModel.i_ztjf;
            czzlModel.i_ztsc = roomInfoModel.i_ztsc;
            czzlModel.t_kaitai_time = roomInfoModel.t_kaitai_time;
            czzlModel.v_dd_no = roomInfoModel.v_dd_no;
            czzlModel.v_gl_no = roomInfoModel.v_gl_no;
            czzlModel.v_jfgz_name = roomInfoModel.v_jfgz_name;
            czzlModel.t_zanting_time = roomInfoModel.t_zanting_time;
            // The real room is saved before the copy is deleted. If the order were reversed, the
            // copied state would be lost when the update failed.
            RoomInfoManager.Instance.UpdateRoomInfo(czzlModel);
            // Deleted by the copy's pk, so roomInfoModel must be the stored temporary record and
            // not the real room.
            RoomInfoManager.Instance.DeleteRoomInfo(roomInfoModel.pk);
            return true;
        }

        /// <summary>
        /// Returns without writing anything if either argument is null.
        /// </summary>
        public void addFjfy(bill_order_data ddModel, base_room_Info roomInfo)
        {
            if (ddModel == null)
            {
                return;
            }
            if (roomInfo == null)
            {
                return;
            }
            bill_data_room_money billModel = new bill_data_room_money();
            // The room's f_room_money becomes the bill's f_bj_money; the service fee is copied
            // across as it is.
            billModel.f_bj_money = roomInfo.f_room_money;
            billModel.f_fwf_money = roomInfo.f_fwf_money;
            // Value on an empty int? throws InvalidOperationException. Both the room's i_jfgz_pk
            // and the order's i_jfsc must therefore be set before this method is called.
            billModel.i_jfgz_pk = roomInfo.i_jfgz_pk.Value;
            billModel.i_jfsc = ddModel.i_jfsc.Value;
            billModel.i_operator_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
            billModel.t_kt_time = roomInfo.t_kaitai_time;
            billModel.v_czzl_name = roomInfo.v_name;
            billModel.v_czzl_no = roomInfo.v_no;
            // The bill row is tied to the order's number, not to the room's own v_dd_no.
            billModel.v_dd_no = ddModel.v_no;
            billModel.v_jfgz_name = roomInfo.v_jfgz_name;
            billModel.v_operator_name = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
            billModel.t_create_time = new DateTime?(DateTime.Now);
            BillsManager.Instance.AddBillRoomMoney(billModel);
        }

        /// <summary>
        /// The runtime runs the static constructor once, before the first use of the type, so
        /// Instance is set before any caller can read it.
        /// </summary>
        static PendingOrderManager()
        {
            PendingOrderManager.instance = new PendingOrderManager();
        }
    }
}
