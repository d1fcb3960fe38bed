using System;
using System.Collections.Generic;
using System.Linq;


using GarviTro.BLL.MarketingProgramManagement;
using BD = GarviTro;
using ElmeVia.Models.Model;
using ElmeVia.Modules.StaticVariables;
using ElmeVia.Modules.RoomManager;
using ElmeVia.Modules.ParameterSetting;
using GarviTro;
using Newtonsoft.Json;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ElmeVia.Modules.HandManagers
{
    /// <summary>
    /// 发出手牌的业务逻辑
    /// </summary>
    public partial class HandInfoManager
    {
        /// <summary>
        /// 发出手牌
        /// </summary>
        ///  <param name="ddno">订单编号</param>
        ///  <param name="message">返回消息</param>
        public static void SendOutHand(ZenrarenDataGridModel DataGridModel, string groupNo, out string message, string ddno = null)
        {
            message = "";
            // Without a tag there is nothing to bind the bill to, so the call returns with an
            // empty message and writes nothing.
            if (DataGridModel.HandInfo == null)
            {
                return;
            }

            BD.base_hand_info hand = HandDataOperation.Instance.GetHandInfo(DataGridModel.HandInfo.i_hand_pk);
            // Only a tag with status 0 is issued. A tag already at status 1 only gets its group
            // number refreshed, and any other status returns without a message, so the caller
            // cannot tell that case from success.
            if (hand.i_status != 0)
            {
                if (hand.i_status == 1)//已发出的手牌只更新组号
                {
                    hand.s_group_no = groupNo;
                    HandDataOperation.Instance.UpdateHandInfo(hand);
                }
                return;
            }

            BD.base_server_item_info serverItem = DataGridModel.ServerItemInfo;
            // The spending limit is checked only for the service item path, not for goods,
            // packages, tickets or timed services.
            if (serverItem != null && DataGridModel.Amount > 0)
            {
                BD.base_hand_type ht = HandDataOperation.Instance.GetHandType(hand.i_type);
                if (ht != null)
                {
                    // ht.i_hand_role.Value throws if the tag type has no role set.
                    BD.base_hand_role hr = HandDataOperation.Instance.GetHandRole(ht.i_hand_role.Value);
                    if (hr != null && hr.i_enable_coms_roles == 1 && hr.i_type == 1)
                    {
                        // The limit compares retail price times amount, for example 88 × 2 = 176
                        // against f_amount; equal to the limit passes.
                        decimal totalMoney = (serverItem.f_retail_price * DataGridModel.Amount).Value;
                        if (totalMoney > hr.f_amount)
                        {
                            // With i_lock 0 the over-limit message is only a warning: message is
                            // set but issuing continues, so callers must not treat a non-empty
                            // message as failure.
                            if (hr.i_lock == 0)
                            {
                                message = ResourceStrings.Get(74882);
                            }
                            else if (hr.i_lock == 1)
                            {
                                // With i_lock 1 the tag is not issued at all; nothing has been
                                // written yet because this check runs before the order is created.
                                message = ResourceStrings.Get(74930);
                                return;
                            }
                        }
                    }
                }
            }

            //处理手牌上的订单基本信息
            if (ddno == null)
            {
                ddno = BillNoHelper.GetNewOrderNo();
            }
            BD.bill_order_data order = new BD.bill_order_data();
            order.t_kd_time = SystemTimeHelper.GetDateTimeNow();
            order.t_start_time = order.t_kd_time;
            order.t_return_back_time = order.t_kd_time;
            order.t_business_time = order.t_kd_time;
            order.s_order_no = ddno;
            // The main order number equals the order number, so this bill starts as its own main
            // bill.
            order.s_main_order_no = order.s_order_no;
            order.i_price_type = 0;
            order.i_position_info_pk = DataGridModel.HandInfo.i_position_info_pk;
            order.i_area_pk = DataGridModel.HandInfo.i_area_pk;
            order.i_room_pk = DataGridModel.HandInfo.i_room_pk;
            order.i_people = 1;
            order.s_remark = DataGridModel.Remark;
            order.i_yx_pk = DataGridModel.MarketingPurposePk;
            order.i_customer_type = DataGridModel.CustomerType;
            // Operator fields are filled only when a user is logged in, but later steps read
            // PublicVariables.CurrentUser without a check, so in practice a logged-in user is
            // required.
            if (PublicVariables.CurrentUser != null)
            {
                order.s_operator_name = PublicVariables.CurrentUser.s_operator_name;
                order.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                // Marks the opener as the current user; an explicit OpenOperator below overrides
                // this with kt type 1.
                order.i_kt_type = 0;
                order.s_kt_operator_no = PublicVariables.CurrentUser.s_operator_no;
                order.s_kt_operator_name = PublicVariables.CurrentUser.s_operator_name;
            }
            order.f_oper_money = DataGridModel.OperMoney;
            if (PublicVariables.CurrentShiftModel != null)
            {
                order.i_shift_pk = PublicVariables.CurrentShiftModel.i_shift_pk;
                order.s_shift_name = PublicVariables.CurrentShiftModel.s_shift_name;
            }
            order.i_wm_type = 0;
            order.i_type = 2;
            // Deposit and money fields start at zero so an order without a deposit way still saves
            // complete numbers; the deposit is set below only when a cashier way is chosen.
            order.f_deposit_money = 0;
            order.f_money = 0;
            order.f_payed_money = 0;
            order.i_jfsc = 0;
            order.s_hand_no = DataGridModel.HandInfo.s_hand_no;
            order.i_hand_pk = DataGridModel.HandInfo.i_hand_pk;
            order.s_card_no = DataGridModel.HandInfo.s_card_no;
            order.i_accounting_rules_pk = DataGridModel.HandInfo.i_jfgz_pk;
            order.i_sex = DataGridModel.HandInfo.i_sex;

            BD.base_cashier_way cashierWay = DataGridModel.DepositCashierWay;
            // The deposit amount is recorded on the order only together with a payment way; a
            // DepositMoney without a way is ignored.
            if (cashierWay != null)
            {
                order.f_deposit_money = DataGridModel.DepositMoney;
                order.i_deposit_payment_type = cashierWay.i_payment_type;
            }
            if (DataGridModel.MemberInfo != null)
            {
                order.i_member_pk = DataGridModel.MemberInfo.i_member_pk;
                order.s_member_card_no = DataGridModel.MemberInfo.s_card_no;
                order.s_member_name = DataGridModel.MemberInfo.s_member_name;
                order.s_member_phone = DataGridModel.MemberInfo.s_phone;
            }
            // Runs after the current-user block so a chosen opening operator wins over the
            // logged-in one.
            if (DataGridModel.OpenOperator != null)
            {
                order.i_kt_type = 1;
                order.s_kt_operator_no = DataGridModel.OpenOperator.s_operator_no;
                order.s_kt_operator_name = DataGridModel.OpenOperator.s_operator_name;
            }
            // The order is saved before the deposit, tag and bill lines, which all refer to its
            // order number.
            BillDataOperation.Instance.AddOrder(order);

            // The order is queued for web sync as soon as it exists, with record type 116 and
            // status 0, meaning not yet sent.
            if (SystemInfoHelper.GetWebSyncConfig().IsUpload)
            {
                BD.web_sjscjl orderSyncRecord = new BD.web_sjscjl();
                orderSyncRecord.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                orderSyncRecord.s_operator_name = PublicVariables.CurrentUser.s_operator_name;
                orderSyncRecord.i_status = 0;
                Dictionary<string, object> orderSyncData = new Dictionary<string, object>();
                orderSyncData.Add(ResourceStrings.Get(13398), SystemInfoHelper.GetShopInfo().s_shop_no);
                orderSyncData.Add(ResourceStrings.Get(13436), ResourceStrings.Get(1842));
                orderSyncData.Add(ResourceStrings.Get(13424), order.s_order_no);
                orderSyncRecord.s_content = JsonConvert.SerializeObject(orderSyncData);
                orderSyncRecord.i_type = 116;
                orderSyncRecord.t_create_time = SystemTimeHelper.GetDateTimeNow();
                WebSyncDataOperation.Instance.Add(orderSyncRecord);
            }

            // The deposit row repeats the order's deposit amount so the two stay equal; it is
            // written only when a payment way was chosen.
            if (cashierWay != null)
            {
                BD.bill_deposit_data deposit = new BD.bill_deposit_data();
                deposit.f_deposit_money = order.f_deposit_money;
                deposit.s_order_no = order.s_order_no;
                deposit.i_deposit_payment_type = cashierWay.i_payment_type;
                deposit.s_payment_name = cashierWay.s_way_name;
                deposit.i_cashier_way_pk = cashierWay.i_way_pk;
                deposit.i_operater_pk = PublicVariables.CurrentUser.i_operator_pk;
                deposit.t_create_time = SystemTimeHelper.GetDateTimeNow();
                deposit.s_operater_name = PublicVariables.CurrentUser.s_operator_name;
                if (PublicVariables.CurrentShiftModel != null)
                {
                    deposit.i_shift_pk = PublicVariables.CurrentShiftModel.i_shift_pk;
                    deposit.s_shift_name = PublicVariables.CurrentShiftModel.s_shift_name;
                }
                deposit.i_type = 0;
                BillDataOperation.Instance.AddDeposit(deposit);
            }

            // Resets the tag's running totals and timers to zero for the new stay before marking
            // it issued with status 1.
            hand.i_jfgz_pk = DataGridModel.HandInfo.i_jfgz_pk;
            hand.i_sex = DataGridModel.HandInfo.i_sex;
            hand.f_dd_money = 0;
            hand.s_order_no = order.s_order_no;
            // Status 1 is the issued state that the early check at the top relies on, so calling
            // this again only updates the group.
            hand.i_status = 1;
            hand.t_deal_time = SystemTimeHelper.GetDateTimeNow();
            hand.i_ztjf = 0;
            hand.i_jfsc = 0;
            hand.i_ztsc = 0;
            hand.f_sp_money = 0;
            hand.i_fwf_ztsc = 0;
            hand.f_room_money = 0;
            hand.f_fwf_money = 0;
            hand.s_group_no = groupNo;
            hand.i_room_pk = DataGridModel.HandInfo.i_room_pk;
            hand.i_area_pk = DataGridModel.HandInfo.i_area_pk;
            hand.i_position_info_pk = DataGridModel.HandInfo.i_position_info_pk;
            hand.i_guest_room_pk = DataGridModel.HandInfo.i_guest_room_pk;
            // The tag is updated after the order and deposit exist, so an issued tag always points
            // to a saved order.
            HandDataOperation.Instance.UpdateHandInfo(hand);

            BD.base_room_Info room = null;
            if (DataGridModel.HandInfo.i_room_pk.HasValue)
            {
                room = RoomDataOperation.Instance.GetRoomInfo(DataGridModel.HandInfo.i_room_pk.Value);
            }
            // The room is changed only when it is in status 0; a room in another status keeps its
            // state, but its number and name are still copied onto the bill lines.
            if (room != null && room.i_status == 0)
            {
                TableInfoManager.HandCorrelationRoomModifyInfo(ref room);
                // This second sync record reuses the order payload and type 116, so the order is
                // queued twice when a room applies.
                if (hand.i_room_pk.HasValue && hand.i_room_pk > 0 && SystemInfoHelper.GetWebSyncConfig().IsUpload)
                {
                    string roomSyncLog = ResourceStrings.Get(14308);
                    BD.web_sjscjl roomSyncRecord = new BD.web_sjscjl();
                    roomSyncRecord.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                    roomSyncRecord.s_operator_name = PublicVariables.CurrentUser.s_operator_name;
                    roomSyncRecord.i_status = 0;
                    Dictionary<string, object> roomSyncData = new Dictionary<string, object>();
                    roomSyncData.Add(ResourceStrings.Get(13398), SystemInfoHelper.GetShopInfo().s_shop_no);
                    roomSyncData.Add(ResourceStrings.Get(13436), ResourceStrings.Get(1842));
                    roomSyncData.Add(ResourceStrings.Get(13424), hand.s_order_no);
                    roomSyncRecord.s_content = JsonConvert.SerializeObject(roomSyncData);
                    roomSyncRecord.i_type = 116;
                    roomSyncRecord.t_create_time = SystemTimeHelper.GetDateTimeNow();
                    WebSyncDataOperation.Instance.Add(roomSyncRecord);
                    roomSyncLog = roomSyncLog + ResourceStrings.Get(14338);
                    LogHelper.GetLogger(typeof(HandInfoManager)).Info(ResourceStrings.Get(14350) + roomSyncLog);
                }
            }

            // One operation log entry for the new bill, written even when no bill lines follow.
            string orderLog = string.Format(ResourceStrings.Get(74970), new object[] { PublicVariables.CurrentUser.s_operator_name, PublicVariables.CurrentUser.s_operator_no, order.s_order_no, order.s_hand_no, order.i_room_pk });
            OperationLogHelper.WriteLog(ResourceStrings.Get(14156), orderLog, 0);
            //end 处理手牌上的订单基本信息

            //处理明细基本信息
            bool hasDetail = false;
            // The service item, goods and package branches are exclusive; only the first that is
            // set with a positive amount is booked. Tickets and timed services below are booked in
            // addition.
            if (DataGridModel.ServerItemInfo != null && DataGridModel.Amount > 0)
            {
                BD.base_server_item_info serverItemInfo = DataGridModel.ServerItemInfo;
                List<BD.bill_prestore_item> detailInfoList = new List<BD.bill_prestore_item>();
                BD.bill_prestore_item detailSaleInfo = new BD.bill_prestore_item();
                detailSaleInfo.i_item_classify = 0;
                detailSaleInfo.f_amount = DataGridModel.Amount;
                detailSaleInfo.i_item_pk = serverItemInfo.i_info_pk;
                // i_duration.Value throws if the item has no duration set.
                detailSaleInfo.i_service_duration = Convert.ToInt32(serverItemInfo.i_duration.Value);
                detailSaleInfo.i_kq_dstx = serverItemInfo.i_kq_dstx;
                detailSaleInfo.i_kq_yybb = serverItemInfo.i_kq_yybb;
                detailSaleInfo.i_dstx_time = serverItemInfo.i_dstx_time;
                detailSaleInfo.s_item_name = serverItemInfo.s_info_name;
                detailSaleInfo.s_item_no = serverItemInfo.s_info_no;
                detailSaleInfo.s_goods_type_name = serverItemInfo.s_type_name;
                detailSaleInfo.s_goods_type_no = serverItemInfo.s_type_no;
                detailSaleInfo.f_price = serverItemInfo.f_retail_price;
                detailSaleInfo.f_modify_price = serverItemInfo.f_retail_price;
                // Line total is amount times the price in use, for example 2 × 68 = 136; the
                // discount stays at 100 with no change.
                detailSaleInfo.f_total_money = detailSaleInfo.f_amount * detailSaleInfo.f_modify_price;
                detailSaleInfo.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                detailSaleInfo.s_operator_name = PublicVariables.CurrentUser.s_operator_name;
                detailSaleInfo.i_op_status = 1;
                detailSaleInfo.i_pay_status = 0;
                detailSaleInfo.i_status = 0;
                detailSaleInfo.t_create_time = SystemTimeHelper.GetDateTimeNow();
                detailSaleInfo.t_dc_time = SystemTimeHelper.GetDateTimeNow();
                detailSaleInfo.s_unit = serverItemInfo.s_unit;
                detailSaleInfo.s_spec = serverItemInfo.s_spec;
                detailSaleInfo.s_guid = Guid.NewGuid().ToString();
                detailSaleInfo.s_order_no = order.s_order_no;
                if (room != null)
                {
                    detailSaleInfo.s_room_no = room.s_room_no;
                    detailSaleInfo.s_room_name = room.s_room_name;
                }
                detailSaleInfo.s_hand_no = hand.s_hand_no;
                detailSaleInfo.s_card_no = hand.s_card_no;
                detailSaleInfo.s_remark = "";
                detailSaleInfo.i_salesman_pk = 0;
                detailSaleInfo.t_begin_time = null;
                detailSaleInfo.t_over_time = null;
                detailSaleInfo.f_salesman_money = 0m;
                detailSaleInfo.s_salesman_name = "";
                detailSaleInfo.f_item_integral = 0m;
                detailSaleInfo.i_discount = 100;
                detailSaleInfo.i_ydc = 1;
                detailSaleInfo.s_source_order_no = order.s_order_no;
                detailSaleInfo.t_place_order_time = SystemTimeHelper.GetDateTimeNow();
                BillDataOperation.Instance.AddPrestoreItem(detailSaleInfo);
                detailInfoList.Add(detailSaleInfo);
                hasDetail = true;

                // A separate ticket prints only when this setting equals the same resource value
                // used elsewhere as the "on" flag.
                string strSetting = (string)ParameterSettingHelper.GetParameterValue(FrontOfficeParameterSetting.i_alone_print_ticket);
                if (strSetting == ResourceStrings.Get(1842))
                {
                    Dictionary<string, object> printData = new Dictionary<string, object>();
                    printData.Add(ResourceStrings.Get(14172), detailSaleInfo.s_order_no);
                    printData.Add(ResourceStrings.Get(14184), detailInfoList.ToList());
                    printData.Add(ResourceStrings.Get(14220), true);
                    TicketPrintHelper.PrintTicket(JsonConvert.SerializeObject(printData));
                }
                string detailLog = string.Format(ResourceStrings.Get(75044), new object[] { PublicVariables.CurrentUser.s_operator_name, PublicVariables.CurrentUser.s_operator_no, detailSaleInfo.s_hand_no, detailSaleInfo.s_item_name, detailSaleInfo.f_amount });
                OperationLogHelper.WriteLog(ResourceStrings.Get(14156), detailLog, 0);
            }
            else if (DataGridModel.GoodsInfo != null && DataGridModel.Amount > 0)
            {
                BD.base_goods_info goodsInfo = DataGridModel.GoodsInfo;
                List<BD.bill_prestore_item> detailInfoList = new List<BD.bill_prestore_item>();
                BD.bill_prestore_item detailSaleInfo = new BD.bill_prestore_item();
                // Classify 1 marks goods; 0 is used for service items and 2 for packages.
                detailSaleInfo.i_item_classify = 1;
                detailSaleInfo.f_amount = DataGridModel.Amount;
                detailSaleInfo.i_item_pk = goodsInfo.i_info_pk;
                detailSaleInfo.s_item_name = goodsInfo.s_goods_name;
                detailSaleInfo.s_item_no = goodsInfo.s_goods_no;
                // The type name comes from the goods type table, but the type number comes from
                // the goods record itself, so the two can differ if the type is missing.
                BD.base_goods_type gt = GoodsDataOperation.Instance.GetGoodsType(goodsInfo.i_type_pk);
                if (gt != null)
                {
                    detailSaleInfo.s_goods_type_name = gt.s_type_name;
                }
                detailSaleInfo.s_goods_type_no = goodsInfo.s_type_no;
                detailSaleInfo.f_price = goodsInfo.f_retail_price;
                detailSaleInfo.f_modify_price = goodsInfo.f_retail_price;
                detailSaleInfo.f_total_money = detailSaleInfo.f_amount * detailSaleInfo.f_modify_price;
                detailSaleInfo.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                detailSaleInfo.s_operator_name = PublicVariables.CurrentUser.s_operator_name;
                detailSaleInfo.i_op_status = 1;
                detailSaleInfo.i_pay_status = 0;
                detailSaleInfo.i_status = 0;
                detailSaleInfo.t_create_time = SystemTimeHelper.GetDateTimeNow();
                detailSaleInfo.t_dc_time = SystemTimeHelper.GetDateTimeNow();
                detailSaleInfo.s_unit = goodsInfo.s_unit;
                detailSaleInfo.s_spec = goodsInfo.s_spec;
                detailSaleInfo.s_guid = Guid.NewGuid().ToString();
                detailSaleInfo.s_order_no = order.s_order_no;
                if (room != null)
                {
                    detailSaleInfo.s_room_no = room.s_room_no;
                    detailSaleInfo.s_room_name = room.s_room_name;
                }
                detailSaleInfo.s_hand_no = hand.s_hand_no;
                detailSaleInfo.s_card_no = hand.s_card_no;
                detailSaleInfo.s_remark = "";
                detailSaleInfo.i_salesman_pk = 0;
                detailSaleInfo.t_begin_time = null;
                detailSaleInfo.t_over_time = null;
                detailSaleInfo.f_salesman_money = 0m;
                detailSaleInfo.s_salesman_name = "";
                detailSaleInfo.f_item_integral = 0m;
                detailSaleInfo.i_discount = 100;
                detailSaleInfo.i_ydc = 1;
                detailSaleInfo.s_source_order_no = order.s_order_no;
                detailSaleInfo.t_place_order_time = SystemTimeHelper.GetDateTimeNow();
                BillDataOperation.Instance.AddPrestoreItem(detailSaleInfo);
                detailInfoList.Add(detailSaleInfo);
                hasDetail = true;

                string strSetting = (string)ParameterSettingHelper.GetParameterValue(FrontOfficeParameterSetting.i_alone_print_ticket);
                if (strSetting == ResourceStrings.Get(1842))
                {
                    Dictionary<string, object> printData = new Dictionary<string, object>();
                    printData.Add(ResourceStrings.Get(14172), detailSaleInfo.s_order_no);
                    printData.Add(ResourceStrings.Get(14184), detailInfoList.ToList());
                    printData.Add(ResourceStrings.Get(14220), true);
                    TicketPrintHelper.PrintTicket(JsonConvert.SerializeObject(printData));
                }
                string detailLog = string.Format(ResourceStrings.Get(75044), new object[] { PublicVariables.CurrentUser.s_operator_name, PublicVariables.CurrentUser.s_operator_no, detailSaleInfo.s_hand_no, detailSaleInfo.s_item_name, detailSaleInfo.f_amount });
                OperationLogHelper.WriteLog(ResourceStrings.Get(14156), detailLog, 0);
            }
            else if (DataGridModel.PackageInfo != null && DataGridModel.Amount > 0)
            {
                BD.sale_package_data packageInfo = DataGridModel.PackageInfo;
                List<BD.bill_prestore_item> detailInfoList = new List<BD.bill_prestore_item>();
                BD.bill_prestore_item packageSaleInfo = new BD.bill_prestore_item();
                packageSaleInfo.i_item_classify = 2;
                packageSaleInfo.f_amount = DataGridModel.Amount;
                packageSaleInfo.i_item_pk = packageInfo.i_combination_pk;
                packageSaleInfo.s_item_name = packageInfo.s_combination_name;
                packageSaleInfo.s_item_no = packageInfo.s_combination_no;
                packageSaleInfo.f_price = packageInfo.f_combination_price;
                packageSaleInfo.f_modify_price = packageInfo.f_combination_price;
                packageSaleInfo.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                packageSaleInfo.s_operator_name = PublicVariables.CurrentUser.s_operator_name;
                packageSaleInfo.i_op_status = 1;
                packageSaleInfo.i_pay_status = 0;
                packageSaleInfo.i_status = 0;
                packageSaleInfo.t_create_time = SystemTimeHelper.GetDateTimeNow();
                packageSaleInfo.t_dc_time = SystemTimeHelper.GetDateTimeNow();
                packageSaleInfo.s_spec = packageInfo.s_spec;
                packageSaleInfo.s_guid = Guid.NewGuid().ToString();
                packageSaleInfo.i_ydc = 1;
                packageSaleInfo.s_order_no = order.s_order_no;
                if (room != null)
                {
                    packageSaleInfo.s_room_no = room.s_room_no;
                    packageSaleInfo.s_room_name = room.s_room_name;
                }
                packageSaleInfo.s_hand_no = hand.s_hand_no;
                packageSaleInfo.s_card_no = hand.s_card_no;
                packageSaleInfo.s_remark = "";
                // The package line holds the whole price; its component lines below carry total 0
                // so the bill does not count them twice.
                packageSaleInfo.f_total_money = packageSaleInfo.f_amount * packageSaleInfo.f_modify_price;
                packageSaleInfo.i_salesman_pk = 0;
                packageSaleInfo.t_begin_time = null;
                packageSaleInfo.t_over_time = null;
                packageSaleInfo.f_salesman_money = 0m;
                packageSaleInfo.s_salesman_name = "";
                packageSaleInfo.f_item_integral = 0m;
                packageSaleInfo.i_discount = 100;
                // Uses the package line's own order number, which is the same value as
                // order.s_order_no.
                packageSaleInfo.s_source_order_no = packageSaleInfo.s_order_no;
                packageSaleInfo.t_place_order_time = SystemTimeHelper.GetDateTimeNow();
                detailInfoList.Add(packageSaleInfo);

                List<BD.sale_package_detail> detailList = new MarketingProgramManager().GetPackageDetailModelListByPackageNo(packageSaleInfo.s_item_no);
                // With auto-combination on, a positive count and checkout type 1, only the first
                // count components are booked, for example 3 of 5.
                if (packageInfo.i_enabled_item_auto_combination_combo_flag == 1
                    && packageInfo.i_enabled_item_auto_combination_combo_amount > 0
                    && packageInfo.i_checkout_combination_type == 1
                    && detailList.Count > packageInfo.i_enabled_item_auto_combination_combo_amount)
                {
                    detailList = detailList.Take(packageInfo.i_enabled_item_auto_combination_combo_amount.Value).ToList();
                }

                foreach (BD.sale_package_detail packageDetail in detailList)
                {
                    BD.bill_prestore_item detailSaleInfo = new BD.bill_prestore_item();
                    detailSaleInfo.s_order_no = packageSaleInfo.s_order_no;
                    detailSaleInfo.i_item_classify = packageDetail.i_type;
                    detailSaleInfo.i_item_pk = packageDetail.i_good_pk;
                    detailSaleInfo.s_item_name = packageDetail.s_good_name;
                    // The component number gets a fixed prefix so it is not taken for a standalone
                    // item number.
                    detailSaleInfo.s_item_no = ResourceStrings.Get(14236) + packageDetail.s_good_no;
                    if (packageDetail.i_type == 0)
                    {
                        // i_good_pk.Value and i_good_type_pk.Value throw if a component lacks
                        // them.
                        BD.base_server_item_info goodsInfo = GoodsDataOperation.Instance.GetServerItem(packageDetail.i_good_pk.Value);
                        if (goodsInfo != null)
                        {
                            BD.base_goods_type goodType = GoodsDataOperation.Instance.GetGoodsType(packageDetail.i_good_type_pk.Value);
                            if (goodType != null)
                            {
                                detailSaleInfo.s_goods_type_name = goodType.s_type_name;
                                detailSaleInfo.s_goods_type_no = goodType.s_type_no;
                                // Duration and booking flags are copied only when both the item
                                // and its type are found.
                                detailSaleInfo.i_service_duration = Convert.ToInt32(goodsInfo.i_duration.Value);
                                detailSaleInfo.i_kq_yybb = goodsInfo.i_kq_yybb;
                            }
                        }
                    }
                    else if (packageDetail.i_type == 1)
                    {
                        BD.base_goods_info goodsInfo = GoodsDataOperation.Instance.GetGoodsInfo(packageDetail.i_good_pk.Value);
                        if (goodsInfo != null)
                        {
                            BD.base_goods_type goodType = GoodsDataOperation.Instance.GetGoodsType(packageDetail.i_good_type_pk.Value);
                            if (goodType != null)
                            {
                                detailSaleInfo.s_goods_type_name = goodType.s_type_name;
                                detailSaleInfo.s_goods_type_no = goodType.s_type_no;
                                detailSaleInfo.s_goods_brand = goodsInfo.s_brand;
                                detailSaleInfo.f_cost_price = goodsInfo.f_cost_price;
                                // For goods components, f_modify_price is the retail price, yet
                                // the line total stays 0.
                                detailSaleInfo.f_modify_price = goodsInfo.f_retail_price;
                                detailSaleInfo.f_member_price = goodsInfo.f_mem_price1;
                            }
                        }
                    }
                    detailSaleInfo.i_status = 0;
                    detailSaleInfo.f_price = packageDetail.f_price;
                    // Each component takes the package quantity, so 2 packages book 2 of every
                    // component.
                    detailSaleInfo.f_amount = packageSaleInfo.f_amount;
                    detailSaleInfo.i_discount = 100;
                    detailSaleInfo.t_create_time = SystemTimeHelper.GetDateTimeNow();
                    detailSaleInfo.i_delete = 0;
                    detailSaleInfo.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                    detailSaleInfo.s_operator_name = PublicVariables.CurrentUser.s_operator_name;
                    detailSaleInfo.f_total_money = 0m;
                    detailSaleInfo.s_package_flag = ResourceStrings.Get(1848);
                    detailSaleInfo.i_op_status = packageSaleInfo.i_op_status;
                    detailSaleInfo.i_cpzs_type = packageSaleInfo.i_cpzs_type;
                    detailSaleInfo.s_guid = Guid.NewGuid().ToString();
                    // s_parent_guid links each component back to the package line so they can be
                    // handled as one unit.
                    detailSaleInfo.s_parent_guid = packageSaleInfo.s_guid;
                    detailSaleInfo.i_chuda_type = packageSaleInfo.i_chuda_type;
                    detailSaleInfo.s_room_no = packageSaleInfo.s_room_no;
                    detailSaleInfo.s_room_name = packageSaleInfo.s_room_name;
                    detailSaleInfo.i_pay_status = packageSaleInfo.i_pay_status;
                    detailSaleInfo.s_pay_no = packageSaleInfo.s_pay_no;
                    detailSaleInfo.t_pay_time = packageSaleInfo.t_pay_time;
                    detailSaleInfo.t_dc_time = SystemTimeHelper.GetDateTimeNow();
                    detailSaleInfo.t_tc_time = packageSaleInfo.t_tc_time;
                    detailSaleInfo.s_tcry_name = packageSaleInfo.s_tcry_name;
                    detailSaleInfo.i_tcry_pk = packageSaleInfo.i_tcry_pk;
                    detailSaleInfo.s_package_name = packageSaleInfo.s_package_name;
                    detailSaleInfo.i_package_pk = packageSaleInfo.i_package_pk;
                    detailSaleInfo.s_unit = packageSaleInfo.s_unit;
                    detailSaleInfo.i_jfjz = packageSaleInfo.i_jfjz;
                    detailSaleInfo.i_fkpc = packageSaleInfo.i_fkpc;
                    detailSaleInfo.i_ldpc = packageSaleInfo.i_ldpc;
                    detailSaleInfo.s_spec = packageSaleInfo.s_spec;
                    detailSaleInfo.i_cuicai = packageSaleInfo.i_cuicai;
                    detailSaleInfo.i_ydc = packageSaleInfo.i_ydc;
                    detailSaleInfo.t_place_order_time = packageSaleInfo.t_place_order_time;
                    detailSaleInfo.s_hand_no = packageSaleInfo.s_hand_no;
                    detailSaleInfo.s_card_no = packageSaleInfo.s_card_no;
                    detailSaleInfo.s_cancel_reason = packageSaleInfo.s_cancel_reason;
                    detailInfoList.Add(detailSaleInfo);
                }

                // The package line and its components are saved together only after all are built,
                // package line first.
                for (int itemIndex = 0; itemIndex < detailInfoList.Count; itemIndex++)
                {
                    BillDataOperation.Instance.AddPrestoreItem(detailInfoList[itemIndex]);
                }
                hasDetail = true;

                string strSetting = (string)ParameterSettingHelper.GetParameterValue(FrontOfficeParameterSetting.i_alone_print_ticket);
                if (strSetting == ResourceStrings.Get(1842))
                {
                    Dictionary<string, object> printData = new Dictionary<string, object>();
                    printData.Add(ResourceStrings.Get(14172), packageSaleInfo.s_order_no);
                    printData.Add(ResourceStrings.Get(14184), detailInfoList.ToList());
                    printData.Add(ResourceStrings.Get(14220), true);
                    TicketPrintHelper.PrintTicket(JsonConvert.SerializeObject(printData));
                }
                string detailLog = string.Format(ResourceStrings.Get(75044), new object[] { PublicVariables.CurrentUser.s_operator_name, PublicVariables.CurrentUser.s_operator_no, packageSaleInfo.s_hand_no, packageSaleInfo.s_item_name, packageSaleInfo.f_amount });
                OperationLogHelper.WriteLog(ResourceStrings.Get(14156), detailLog, 0);
            }

            // A ticket is booked independently of the other lines and always with quantity 1.
            if (DataGridModel.TicketRecord != null)
            {
                BD.ticket_record_surface tr = DataGridModel.TicketRecord;
                BD.bill_prestore_item detailSaleInfo = new BD.bill_prestore_item();
                detailSaleInfo.i_item_classify = 0;
                detailSaleInfo.f_amount = 1;
                // i_ticket_info_surface_pk.Value and i_goods_pk.Value throw if they are unset.
                BD.ticket_infor_surface ticketInfo = TicketDataOperation.Instance.GetTicketInfor(tr.i_ticket_info_surface_pk.Value);
                if (ticketInfo != null)
                {
                    BD.base_server_item_info goodsInfo = GoodsDataOperation.Instance.GetServerItem(ticketInfo.i_goods_pk.Value);
                    if (goodsInfo != null)
                    {
                        detailSaleInfo.i_item_pk = goodsInfo.i_info_pk;
                        detailSaleInfo.i_service_duration = Convert.ToInt32(goodsInfo.i_duration.Value);
                        detailSaleInfo.i_kq_dstx = goodsInfo.i_kq_dstx;
                        detailSaleInfo.i_kq_yybb = goodsInfo.i_kq_yybb;
                        detailSaleInfo.i_dstx_time = goodsInfo.i_dstx_time;
                        detailSaleInfo.s_item_name = goodsInfo.s_info_name;
                        detailSaleInfo.s_item_no = goodsInfo.s_info_no;
                        detailSaleInfo.s_goods_type_name = goodsInfo.s_type_name;
                        detailSaleInfo.s_goods_type_no = goodsInfo.s_type_no;
                        detailSaleInfo.f_price = goodsInfo.f_retail_price;
                        // A ticket line keeps the retail price for display but charges 0, so its
                        // total is 1 × 0 = 0.
                        detailSaleInfo.f_modify_price = 0m;
                        detailSaleInfo.s_spec = goodsInfo.s_spec;
                        detailSaleInfo.s_unit = goodsInfo.s_unit;
                    }
                }
                // If the ticket or its service item is not found, the line is still saved without
                // item data.
                detailSaleInfo.f_total_money = detailSaleInfo.f_amount * detailSaleInfo.f_modify_price;
                detailSaleInfo.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                detailSaleInfo.s_operator_name = PublicVariables.CurrentUser.s_operator_name;
                detailSaleInfo.i_op_status = 1;
                detailSaleInfo.i_pay_status = 0;
                detailSaleInfo.i_status = 0;
                detailSaleInfo.t_create_time = SystemTimeHelper.GetDateTimeNow();
                detailSaleInfo.t_dc_time = SystemTimeHelper.GetDateTimeNow();
                detailSaleInfo.s_guid = Guid.NewGuid().ToString();
                detailSaleInfo.s_order_no = order.s_order_no;
                if (room != null)
                {
                    detailSaleInfo.s_room_no = room.s_room_no;
                    detailSaleInfo.s_room_name = room.s_room_name;
                }
                detailSaleInfo.s_hand_no = hand.s_hand_no;
                detailSaleInfo.s_card_no = hand.s_card_no;
                detailSaleInfo.s_remark = "";
                detailSaleInfo.i_salesman_pk = 0;
                detailSaleInfo.t_begin_time = null;
                detailSaleInfo.t_over_time = null;
                detailSaleInfo.f_salesman_money = 0m;
                detailSaleInfo.s_salesman_name = "";
                detailSaleInfo.f_item_integral = 0m;
                detailSaleInfo.i_discount = 100;
                // i_ydc 2 sets ticket lines apart from the value 1 used on the other lines.
                detailSaleInfo.i_ydc = 2;
                detailSaleInfo.s_source_order_no = order.s_order_no;
                detailSaleInfo.t_place_order_time = SystemTimeHelper.GetDateTimeNow();
                BillDataOperation.Instance.AddPrestoreItem(detailSaleInfo);

                // The ticket is marked used (status 1) and tied to this bill and tag so it cannot
                // be redeemed again.
                tr.t_use_time = SystemTimeHelper.GetDateTimeNow();
                tr.s_order_no = detailSaleInfo.s_order_no;
                tr.s_hand_no = hand.s_hand_no;
                tr.i_hand_pk = hand.i_hand_pk;
                tr.i_status = 1;
                TicketDataOperation.Instance.UpdateTicketRecord(tr);
                hasDetail = true;

                string detailLog = string.Format(ResourceStrings.Get(75124), new object[] { PublicVariables.CurrentUser.s_operator_name, PublicVariables.CurrentUser.s_operator_no, detailSaleInfo.s_hand_no, detailSaleInfo.s_item_name, detailSaleInfo.f_amount });
                OperationLogHelper.WriteLog(ResourceStrings.Get(14156), detailLog, 0);
            }

            // The timed service is booked in addition to any earlier line and uses its own
            // ServiceAmount instead of Amount.
            if (DataGridModel.ServiceInfo != null && DataGridModel.ServiceAmount > 0)
            {
                BD.base_server_item_info serviceInfo = DataGridModel.ServiceInfo;
                List<BD.bill_prestore_item> detailInfoList = new List<BD.bill_prestore_item>();
                BD.bill_prestore_item detailSaleInfo = new BD.bill_prestore_item();
                detailSaleInfo.i_item_classify = 0;
                // ServiceAmount is converted to decimal for f_amount, the same type as the other
                // paths.
                detailSaleInfo.f_amount = Convert.ToDecimal(DataGridModel.ServiceAmount);
                detailSaleInfo.i_item_pk = serviceInfo.i_info_pk;
                detailSaleInfo.i_service_duration = Convert.ToInt32(serviceInfo.i_duration.Value);
                detailSaleInfo.i_kq_dstx = serviceInfo.i_kq_dstx;
                detailSaleInfo.i_kq_yybb = serviceInfo.i_kq_yybb;
                detailSaleInfo.i_dstx_time = serviceInfo.i_dstx_time;
                detailSaleInfo.s_item_name = serviceInfo.s_info_name;
                detailSaleInfo.s_item_no = serviceInfo.s_info_no;
                detailSaleInfo.s_goods_type_name = serviceInfo.s_type_name;
                detailSaleInfo.s_goods_type_no = serviceInfo.s_type_no;
                detailSaleInfo.f_price = serviceInfo.f_retail_price;
                detailSaleInfo.f_modify_price = serviceInfo.f_retail_price;
                detailSaleInfo.f_total_money = detailSaleInfo.f_amount * detailSaleInfo.f_modify_price;
                detailSaleInfo.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                detailSaleInfo.s_operator_name = PublicVariables.CurrentUser.s_operator_name;
                detailSaleInfo.i_op_status = 1;
                detailSaleInfo.i_pay_status = 0;
                detailSaleInfo.i_status = 0;
                detailSaleInfo.t_create_time = SystemTimeHelper.GetDateTimeNow();
                detailSaleInfo.t_dc_time = SystemTimeHelper.GetDateTimeNow();
                detailSaleInfo.s_unit = serviceInfo.s_unit;
                detailSaleInfo.s_spec = serviceInfo.s_spec;
                detailSaleInfo.s_guid = Guid.NewGuid().ToString();
                detailSaleInfo.s_order_no = order.s_order_no;
                if (room != null)
                {
                    detailSaleInfo.s_room_no = room.s_room_no;
                    detailSaleInfo.s_room_name = room.s_room_name;
                }
                detailSaleInfo.s_hand_no = hand.s_hand_no;
                detailSaleInfo.s_card_no = hand.s_card_no;
                detailSaleInfo.s_remark = "";
                detailSaleInfo.i_salesman_pk = 0;
                detailSaleInfo.t_begin_time = null;
                detailSaleInfo.t_over_time = null;
                detailSaleInfo.f_salesman_money = 0m;
                detailSaleInfo.s_salesman_name = "";
                detailSaleInfo.f_item_integral = 0m;
                detailSaleInfo.i_discount = 100;
                detailSaleInfo.i_ydc = 1;
                detailSaleInfo.s_source_order_no = order.s_order_no;
                detailSaleInfo.t_place_order_time = SystemTimeHelper.GetDateTimeNow();
                BillDataOperation.Instance.AddPrestoreItem(detailSaleInfo);
                detailInfoList.Add(detailSaleInfo);
                hasDetail = true;

                string strSetting = (string)ParameterSettingHelper.GetParameterValue(FrontOfficeParameterSetting.i_alone_print_ticket);
                if (strSetting == ResourceStrings.Get(1842))
                {
                    Dictionary<string, object> printData = new Dictionary<string, object>();
                    printData.Add(ResourceStrings.Get(14172), detailSaleInfo.s_order_no);
                    printData.Add(ResourceStrings.Get(14184), detailInfoList.ToList());
                    printData.Add(ResourceStrings.Get(14220), true);
                    TicketPrintHelper.PrintTicket(JsonConvert.SerializeObject(printData));
                }
                string detailLog = string.Format(ResourceStrings.Get(75204), new object[] { PublicVariables.CurrentUser.s_operator_name, PublicVariables.CurrentUser.s_operator_no, detailSaleInfo.s_hand_no, detailSaleInfo.s_item_name, detailSaleInfo.f_amount });
                OperationLogHelper.WriteLog(ResourceStrings.Get(14156), detailLog, 0);
            }
            //明细基本信息设置完毕

            if (hasDetail)
            {
                HandStatusNotifier.Instance.SendHandOut(hand);
            }
        }
    }
}
