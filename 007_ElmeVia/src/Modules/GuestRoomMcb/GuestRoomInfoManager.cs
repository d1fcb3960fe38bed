/*
 * Prepares a room for opening and builds a matching new order, and reads whether ID card scanning
 * is switched on. getOrderData changes the passed room in place: it clears its timers and money
 * totals, sets its status to 1 and stamps the open time. It then copies that time, the room's
 * name, key and people count, plus the current user and shift, into a fresh order with zero money.
 */
using System;
using System.Data.SqlClient;
using ElmeVia.Modules.StaticVariables;
using GarviTro;
using GarviTro.BLL;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using System.Windows;
using GarviTro.VersionManager;
using QuaviNex.Log;
using ElmeVia.Modules.ParameterSetting;

namespace ElmeVia.Modules.GuestRoomMcb
{
    public class GuestRoomInfoManager
    {
        public static bill_order_data getOrderData(base_room_Info roomInfoModel)
        {
            // The order's open, pay, return and start times all come from this one value, so they
            // are equal.
            roomInfoModel.t_kaitai_time = DateTime.Now;
            roomInfoModel.t_zanting_time = DateTime.Now;
            roomInfoModel.i_ztjf = 0;
            roomInfoModel.i_jfsc = 0;
            roomInfoModel.i_ztsc = 0;
            //在这里将money首先清零
            roomInfoModel.f_zdxf_money = 0;
            roomInfoModel.f_sp_money = 0;
            roomInfoModel.i_fwf_ztsc = 0;
            roomInfoModel.f_room_money = 0;
            roomInfoModel.f_fwf_money = 0;
            roomInfoModel.i_status = 1;
            // The order number comes from the order bill manager and is stored as text.
            String orderNo = Convert.ToString(CheckoutManager.OrderBillManager.createOrderNo());
            bill_order_data orderModel = new bill_order_data();
            orderModel.v_no = orderNo;
            orderModel.t_open_room_time = roomInfoModel.t_kaitai_time.Value;
            orderModel.t_pay_time = orderModel.t_open_room_time;
            orderModel.t_return_back_time = orderModel.t_open_room_time;
            orderModel.t_start_time = orderModel.t_open_room_time;
            orderModel.v_room_name = "";
            orderModel.i_room_pk = 0;
            orderModel.i_people = 0;
            orderModel.v_operator_name = PublicVariables.CurrentUser.v_name;
            orderModel.i_operator_pk = PublicVariables.CurrentUser.pk;
            orderModel.i_status = 0;
            // With no current shift, the order's shift key and name keep their defaults.
            if (PublicVariables.CurrentShiftModel != null)
            {
                orderModel.i_shift_pk = PublicVariables.CurrentShiftModel.pk;
                orderModel.v_shift_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
            }
            orderModel.f_oper_money = 0;
            orderModel.i_wm_type = 0;
            orderModel.i_type = 1;
            orderModel.f_deposit_money = 0;
            orderModel.f_money = 0;
            orderModel.f_payed_money = 0;
            orderModel.i_jfsc = 0;
            // These replace the blank name and zero key and people count set above.
            orderModel.v_room_name = roomInfoModel.v_name;
            orderModel.i_room_pk = roomInfoModel.pk;
            orderModel.i_people = roomInfoModel.i_people;
            orderModel.i_status = 0;
            return orderModel;
        }
        /// <summary>
        /// 是否加载证件扫描功能
        /// </summary>
        /// <returns></returns>
        public static bool getIdentityCardScanFlag()
        {
            int flag = DataExtensions.ConvertStringToInt(GuestRoomManager.Instance.jccsExistDataByKey(GuestRoomParameterSetting.i_enabled_identity_card_scan_function, ""));
            // Only a stored value of exactly 1 enables scanning; any other number, such as 0 or 2,
            // disables it.
            return flag == 1?true:false;
        }
    }
}
