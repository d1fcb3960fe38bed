/*
 * Opens a bill for a hand tag whose stored status is 0, using the selections held in a
 * ZenrarenDataGridModel. SendOutHand first checks the tag's state and any spending limit of its
 * role. It then writes a new order, an optional deposit row, the updated tag record and possibly a
 * room change. Next it adds prestore lines: at most one of a service item, goods item or package,
 * plus optional ticket-record and child-service lines, all under the same order number. Along the
 * way it queues upload records when WebServiceManager allows upload, writes system log entries,
 * prints separate tickets when the device setting matches, and recalculates the tag's bill money
 * only if at least one line was added.
 */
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
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BossManagerment;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.TicketManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.LogManager;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Modules.WebManager;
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
        public static void SendOutHand(ZenrarenDataGridModel DataGridModel, string groupNo, ref string message, string ddno = null)
        {
            // message is a ref parameter and is the only way the method reports a warning or a
            // refusal, since it returns void. It is cleared first so a caller sees an empty string
            // when nothing was reported.
            message = "";
            // With no tag row in the grid model there is nothing to issue. The method returns with
            // an empty message and writes no record.
            if (DataGridModel.HandInfoData == null)
            {
                return;
            }

            // The tag is reloaded by its key, so the status check below and the final UpdateHand
            // work on this loaded record. The grid row only supplies the values that are copied
            // into it.
            BD.base_hand_info hand = HandManager.Instance.GetHandModel(DataGridModel.HandInfoData.pk);
            // Only status 0 goes on to open an order; any other status returns here. For example,
            // a second call on the same tag finds status 1 (set further down) and only rewrites
            // the group number, so one tag gets one order.
            if (hand.i_status != 0)
            {
                if (hand.i_status == 1)//已发出的手牌只更新组号
                {
                    hand.v_zuhao_no = groupNo;
                    HandManager.Instance.UpdateHand(hand);
                }
                return;
            }

            BD.base_server_item_info serverItem = DataGridModel.ServerItem;
            // The role limit is checked only for a selected service item with a positive amount.
            // Goods, packages, tickets and child items are not checked against it.
            if (serverItem != null && DataGridModel.ServerItemAmount > 0)
            {
                BD.base_hand_type ht = HandManager.Instance.GetHandTypeModel(hand.i_type_pk);
                if (ht != null)
                {
                    // A tag type with no role set finds no role, so no limit applies.
                    BD.base_hand_role hr = HandManager.Instance.GetHandRoleModel(ht.i_hand_role.GetValueOrDefault());
                    // The limit applies only when the role has i_enable_coms_roles equal to 1 and
                    // i_type equal to 1; any other role values skip the check.
                    if (hr != null && hr.i_enable_coms_roles == 1 && hr.i_type == 1)
                    {
                        // The line total is retail price times amount. For example, a price of 88
                        // and an amount of 3 give 264; if the role's f_amount is 200, the limit is
                        // exceeded.
                        decimal totalMoney = (serverItem.f_retail_price * DataGridModel.ServerItemAmount).Value;
                        if (totalMoney > hr.f_amount)
                        {
                            // With i_lock 0, a warning text is placed in message but execution
                            // continues, so the order is still opened and the caller receives the
                            // warning. Any i_lock value other than 0 or 1 sets nothing and also
                            // continues.
                            if (hr.i_lock == 0)
                            {
                                message = ResourceStrings.Get(74882);
                            }
                            else if (hr.i_lock == 1)
                            {
                                // With i_lock 1 this is a refusal: the method returns before any
                                // order, deposit or tag change is written, and message holds the
                                // reason.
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
                // A caller can pass an existing order number to reuse it; only when ddno is null
                // is a new one generated here.
                ddno = OrderBillManager.createOrderNo();
            }
            BD.bill_order_data order = new BD.bill_order_data();
            // All four time fields are set from one DateTime.Now read, so on a new order they are
            // equal.
            order.t_open_room_time = DateTime.Now;
            order.t_start_time = order.t_open_room_time;
            order.t_return_back_time = order.t_open_room_time;
            order.t_pay_time = order.t_open_room_time;
            order.v_no = ddno;
            // The relevance number equals the order number, so this bill starts as its own main
            // bill.
            order.v_relevance_no = order.v_no;
            // The order starts with status 0, one person, and the remark and marketing key and
            // name taken from the grid model.
            order.i_status = 0;
            order.i_room_pk = DataGridModel.HandInfoData.i_room_pk;
            order.v_room_no = DataGridModel.HandInfoData.v_room_no;
            order.v_room_name = DataGridModel.HandInfoData.v_room_name;
            order.i_people = 1;
            order.v_mark = DataGridModel.Remark;
            order.i_yx_pk = DataGridModel.Yxpk;
            order.v_yx_name = DataGridModel.YxName;
            if (PublicVariables.CurrentUser != null)
            {
                order.v_operator_name = PublicVariables.CurrentUser.v_name;
                order.i_operator_pk = PublicVariables.CurrentUser.pk;
                // Marks the opener as the current user; an explicit opening staff below overrides
                // this with kt type 1.
                order.i_kt_type = 0;
                order.v_kt_no = PublicVariables.CurrentUser.v_no;
                order.v_kt_name = PublicVariables.CurrentUser.v_name;
            }
            // The commission money on the order comes straight from the grid model's
            // BillCommissionMoney.
            order.f_oper_money = DataGridModel.BillCommissionMoney;
            // Shift key and name are filled only when a shift is current; otherwise they keep
            // their defaults.
            if (PublicVariables.CurrentShiftModel != null)
            {
                order.i_shift_pk = PublicVariables.CurrentShiftModel.pk;
                order.v_shift_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
            }
            // All money fields start at zero. f_deposit_money is overwritten just below when a
            // cashier way is selected, and the bill total is left to the recalculation at the end.
            order.i_wm_type = 0;
            order.i_type = 2;
            order.f_deposit_money = 0;
            order.f_money = 0;
            order.f_payed_money = 0;
            order.i_jfsc = 0;
            // The order stores the tag's number, name and key, and the tag later stores the order
            // number in v_dd_no, so each record points to the other.
            order.v_hand_no = DataGridModel.HandInfoData.v_no;
            order.v_hand_name = DataGridModel.HandInfoData.v_name;
            order.i_hand_pk = DataGridModel.HandInfoData.pk;
            // The accounting rule key and name are copied from the grid row; the same two values
            // are written onto the tag further down.
            order.i_accounting_rules_pk = DataGridModel.HandInfoData.i_jfgz_pk;
            order.v_accounting_rules_name = DataGridModel.HandInfoData.v_jfgz_name;

            BD.base_cashier_way cashierWay = DataGridModel.CashierWay;
            // The deposit amount is recorded on the order only together with a payment way; a
            // YajinMoney without a way is ignored.
            if (cashierWay != null)
            {
                order.f_deposit_money = DataGridModel.YajinMoney;
                order.i_deposit_payment_type = cashierWay.i_payment_type;
            }
            // Member fields are filled only when a member is selected; otherwise the order has no
            // member.
            if (DataGridModel.MemData != null)
            {
                order.i_member_pk = DataGridModel.MemData.pk;
                order.v_member_no = DataGridModel.MemData.v_no;
                order.v_member_name = DataGridModel.MemData.v_name;
                order.v_member_card = DataGridModel.MemData.v_card_no;
            }
            // Runs after the current-user block so a chosen opening staff member wins over the
            // logged-in one.
            if (DataGridModel.KtEmpModel != null)
            {
                order.i_kt_type = 1;
                order.v_kt_no = DataGridModel.KtEmpModel.v_no;
                order.v_kt_name = DataGridModel.KtEmpModel.v_name;
            }
            // The order is saved before the upload record, the deposit row and the tag update,
            // because all of them carry its number.
            BillsManager.Instance.AddBillOrderData(order);

            // Only a record is stored here, with status 0 and type 116. Its JSON holds a message
            // id from BossManager, a fixed resource value and the order number; nothing is sent
            // from this method.
            if (WebServiceManager.Instance.isBossAllowUpload())
            {
                BD.web_sjscjl orderSyncRecord = new BD.web_sjscjl();
                orderSyncRecord.i_operator_pk = PublicVariables.CurrentUser.pk;
                orderSyncRecord.v_operator_name = PublicVariables.CurrentUser.v_name;
                orderSyncRecord.i_status = 0;
                Dictionary<string, object> orderSyncData = new Dictionary<string, object>();
                orderSyncData.Add(ResourceStrings.Get(13398), BossManager.Instance.getMessageID());
                orderSyncData.Add(ResourceStrings.Get(13436), ResourceStrings.Get(1842));
                orderSyncData.Add(ResourceStrings.Get(13424), order.v_no);
                orderSyncRecord.v_info = JsonHelper.ToJson(orderSyncData);
                orderSyncRecord.i_type = 116;
                orderSyncRecord.t_create_time = DateTime.Now;
                WebUploadRecordManager.Instance.AddWebSjscjl(orderSyncRecord);
            }

            // Uses the same condition as the block that filled f_deposit_money, so a deposit row
            // exists exactly when the order has a deposit amount, and both carry the same amount
            // and payment type.
            if (cashierWay != null)
            {
                BD.bill_deposit_data deposit = new BD.bill_deposit_data();
                deposit.f_deposit_money = order.f_deposit_money;
                deposit.v_dd_no = order.v_no;
                deposit.i_deposit_payment_type = cashierWay.i_payment_type;
                deposit.v_cashier_way_name = cashierWay.v_payment_way;
                deposit.v_cashier_way_no = cashierWay.v_no;
                deposit.i_operater_pk = PublicVariables.CurrentUser.pk;
                deposit.t_create_time = DateTime.Now;
                deposit.v_operater = PublicVariables.CurrentUser.v_name;
                // As on the order, shift fields are set only when a shift is current.
                if (PublicVariables.CurrentShiftModel != null)
                {
                    deposit.i_shift_pk = PublicVariables.CurrentShiftModel.pk;
                    deposit.v_shift_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
                }
                deposit.i_type = 0;
                BillsManager.Instance.AddBillDeposit(deposit);
            }

            // The tag record is reset for the new bill: it is linked to the order through v_dd_no,
            // its money and timing fields are zeroed, and its status becomes 1. Status 1 sends
            // later calls into the group-number-only path near the top.
            hand.i_jfgz_pk = DataGridModel.HandInfoData.i_jfgz_pk;
            hand.v_jfgz_name = DataGridModel.HandInfoData.v_jfgz_name;
            hand.f_dd_money = 0;
            hand.v_dd_no = order.v_no;
            hand.i_status = 1;
            hand.t_deal_time = DateTime.Now;
            hand.i_ztjf = 0;
            hand.i_jfsc = 0;
            hand.i_ztsc = 0;
            hand.f_sp_money = 0;
            hand.i_fwf_ztsc = 0;
            hand.f_room_money = 0;
            hand.f_fwf_money = 0;
            // The group number is written here as well as in the early-return path, so the tag
            // carries groupNo whether or not a new order was opened.
            hand.v_zuhao_no = groupNo;
            // Room and guest-room keys come from the grid row, so the tag is tied to whatever room
            // the row names at this moment.
            hand.i_room_pk = DataGridModel.HandInfoData.i_room_pk;
            hand.v_room_no = DataGridModel.HandInfoData.v_room_no;
            hand.v_room_name = DataGridModel.HandInfoData.v_room_name;
            hand.i_guest_room_pk = DataGridModel.HandInfoData.i_guest_room_pk;
            // The tag is saved after the order, so its v_dd_no points to an order that has already
            // been stored.
            HandManager.Instance.UpdateHand(hand);

            // The room is looked up only when the grid row has a room key. If it stays null, the
            // detail lines below get no room number or name.
            BD.base_room_Info room = null;
            if (DataGridModel.HandInfoData.i_room_pk.HasValue)
            {
                room = RoomInfoManager.Instance.GetRoomInfoModel(DataGridModel.HandInfoData.i_room_pk.Value);
            }
            // Only a room with status 0 is passed to HandCorrelationRoomModifyInfo. The room is
            // passed by ref, so the room variable used for the detail lines afterward is whatever
            // that call leaves in it.
            if (room != null && room.i_status == 0)
            {
                TableInfoManager.HandCorrelationRoomModifyInfo(ref room);
                // A second upload record is queued for the room case, with the same type 116 and
                // the same keys as the order record. Its number is hand.v_dd_no, which equals
                // order.v_no, so when upload is allowed and the tag has a room key above zero, two
                // records differing only in their getMessageID value are stored.
                if (hand.i_room_pk.HasValue && hand.i_room_pk > 0 && WebServiceManager.Instance.isBossAllowUpload())
                {
                    string roomSyncLog = ResourceStrings.Get(14308);
                    BD.web_sjscjl roomSyncRecord = new BD.web_sjscjl();
                    roomSyncRecord.i_operator_pk = PublicVariables.CurrentUser.pk;
                    roomSyncRecord.v_operator_name = PublicVariables.CurrentUser.v_name;
                    roomSyncRecord.i_status = 0;
                    Dictionary<string, object> roomSyncData = new Dictionary<string, object>();
                    roomSyncData.Add(ResourceStrings.Get(13398), BossManager.Instance.getMessageID());
                    roomSyncData.Add(ResourceStrings.Get(13436), ResourceStrings.Get(1842));
                    roomSyncData.Add(ResourceStrings.Get(13424), hand.v_dd_no);
                    roomSyncRecord.v_info = JsonHelper.ToJson(roomSyncData);
                    roomSyncRecord.i_type = 116;
                    roomSyncRecord.t_create_time = DateTime.Now;
                    WebUploadRecordManager.Instance.AddWebSjscjl(roomSyncRecord);
                    // The info log text is built from two resource strings and is written only
                    // after the room record has been queued.
                    roomSyncLog = roomSyncLog + ResourceStrings.Get(14338);
                    LogHelper.WriteInfoLog(typeof(HandInfoManager), ResourceStrings.Get(14350) + roomSyncLog);
                }
            }

            // Logs the operator's name and number, the order number, the tag number and the room
            // key, before any detail line is written.
            string orderLog = string.Format(ResourceStrings.Get(74970), new object[] { PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, order.v_no, order.v_hand_no, order.i_room_pk });
            SystemLogger.InsertLoggerToSystem(ResourceStrings.Get(14156), orderLog, 0);
            //end 处理手牌上的订单基本信息

            //处理明细基本信息
            bool hasDetail = false;
            // The service, goods and package branches form one else-if chain and all use
            // ServerItemAmount as the quantity. If more than one item is set, only the first in
            // the order service, goods, package becomes a line.
            if (DataGridModel.ServerItem != null && DataGridModel.ServerItemAmount > 0)
            {
                BD.base_server_item_info serverItemInfo = DataGridModel.ServerItem;
                List<BD.bill_prestore_item> detailInfoList = new List<BD.bill_prestore_item>();
                BD.bill_prestore_item detailSaleInfo = new BD.bill_prestore_item();
                // The item class is 0 for service lines, 1 for goods and 2 for packages. Package
                // components instead take their class from the package detail's i_type.
                detailSaleInfo.i_item_classify = 0;
                detailSaleInfo.f_amount = DataGridModel.ServerItemAmount;
                detailSaleInfo.i_item_pk = serverItemInfo.pk;
                // The stored duration is converted to int and passed through
                // ItemsComManager.modifyPrestoreItemServerDuration before saving. The package
                // components and the ticket line further down store the unadjusted duration.
                detailSaleInfo.i_service_duration = ItemsComManager.modifyPrestoreItemServerDuration(Convert.ToInt32(serverItemInfo.i_duration.Value));
                detailSaleInfo.i_kq_dstx = serverItemInfo.i_kq_dstx;
                detailSaleInfo.i_kq_yybb = serverItemInfo.i_kq_yybb;
                detailSaleInfo.i_dstx_time = serverItemInfo.i_dstx_time;
                detailSaleInfo.v_item_name = serverItemInfo.v_name;
                detailSaleInfo.v_item_no = serverItemInfo.v_no;
                detailSaleInfo.v_item_type_name = serverItemInfo.v_type_name;
                detailSaleInfo.v_item_type_no = serverItemInfo.v_type_no;
                // Price and modified price both start at retail price and the discount is 100, so
                // the total is amount times retail. For example, 2 × 58 gives 116.
                detailSaleInfo.f_price = serverItemInfo.f_retail_price;
                detailSaleInfo.f_modify_price = serverItemInfo.f_retail_price;
                detailSaleInfo.f_total_money = detailSaleInfo.f_amount * detailSaleInfo.f_modify_price;
                detailSaleInfo.i_operator_pk = PublicVariables.CurrentUser.pk;
                detailSaleInfo.v_operator_name = PublicVariables.CurrentUser.v_name;
                detailSaleInfo.i_op_status = 1;
                detailSaleInfo.i_pay_status = 0;
                detailSaleInfo.i_status = 0;
                detailSaleInfo.t_create_time = DateTime.Now;
                detailSaleInfo.t_dc_time = DateTime.Now;
                detailSaleInfo.v_danwei_name = serverItemInfo.v_unit_name;
                detailSaleInfo.v_specs = serverItemInfo.v_specis;
                // Each line gets a fresh GUID as v_dishes_key, which makes its key unique. The
                // package branch uses this key to link its components to the package line.
                detailSaleInfo.v_dishes_key = Guid.NewGuid().ToString();
                detailSaleInfo.v_bills_no = order.v_no;
                if (room != null)
                {
                    detailSaleInfo.v_room_no = room.v_no;
                    detailSaleInfo.v_room_name = room.v_name;
                }
                detailSaleInfo.v_hand_no = hand.v_no;
                detailSaleInfo.v_mark = "";
                detailSaleInfo.i_salesman_pk = 0;
                detailSaleInfo.f_salesman_money = 0m;
                detailSaleInfo.v_salesman_name = "";
                detailSaleInfo.f_item_integral = 0m;
                detailSaleInfo.i_discount = 100;
                // i_ydc is 1 for the service, goods, package and child lines; the ticket-record
                // line uses 2.
                detailSaleInfo.i_ydc = 1;
                detailSaleInfo.v_order_no = order.v_no;
                detailSaleInfo.t_place_order_time = DateTime.Now;
                // The line is saved before it is added to detailInfoList. In this branch the list
                // only feeds the separate print below.
                BillsManager.Instance.AddPrestoreItem(detailSaleInfo);
                detailInfoList.Add(detailSaleInfo);
                hasDetail = true;

                // A separate ticket prints only when the device setting equals the resource value
                // compared here. The JSON payload holds the bill number, a copy of the line list
                // and a true flag.
                string strSetting = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_alone_print_ticket);
                if (strSetting == ResourceStrings.Get(1842))
                {
                    Dictionary<string, object> printData = new Dictionary<string, object>();
                    printData.Add(ResourceStrings.Get(14172), detailSaleInfo.v_bills_no);
                    printData.Add(ResourceStrings.Get(14184), detailInfoList.ToList());
                    printData.Add(ResourceStrings.Get(14220), true);
                    PrintManager.BeAlonePrint(JsonConvert.SerializeObject(printData));
                }
                // The system log entry names the operator, the tag, the item and the amount of the
                // line just saved.
                string detailLog = string.Format(ResourceStrings.Get(75044), new object[] { PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, detailSaleInfo.v_hand_no, detailSaleInfo.v_item_name, detailSaleInfo.f_amount });
                SystemLogger.InsertLoggerToSystem(ResourceStrings.Get(14156), detailLog, 0);
            }
            else if (DataGridModel.GoodsItem != null && DataGridModel.ServerItemAmount > 0)
            {
                // Reached only when no service item with a positive amount was selected. It builds
                // a goods line like the service line but with item class 1 and no duration or
                // reminder fields.
                BD.base_goods_info goodsInfo = DataGridModel.GoodsItem;
                List<BD.bill_prestore_item> detailInfoList = new List<BD.bill_prestore_item>();
                BD.bill_prestore_item detailSaleInfo = new BD.bill_prestore_item();
                detailSaleInfo.i_item_classify = 1;
                detailSaleInfo.f_amount = DataGridModel.ServerItemAmount;
                detailSaleInfo.i_item_pk = goodsInfo.pk;
                detailSaleInfo.v_item_name = goodsInfo.v_name;
                detailSaleInfo.v_item_no = goodsInfo.v_no;
                // The type number comes from the goods type table, but the type name comes from
                // the goods record itself, so the two can differ if the type is missing.
                BD.base_goods_type gt = GoodsManagement.Instance.GetGoodsTypeModel(goodsInfo.i_type_pk);
                if (gt != null)
                {
                    detailSaleInfo.v_item_type_no = gt.v_no;
                }
                detailSaleInfo.v_item_type_name = goodsInfo.v_type_name;
                // The total is amount times retail price, the same rule as the service line; for
                // example, 4 × 12 gives 48.
                detailSaleInfo.f_price = goodsInfo.f_retail_price;
                detailSaleInfo.f_modify_price = goodsInfo.f_retail_price;
                detailSaleInfo.f_total_money = detailSaleInfo.f_amount * detailSaleInfo.f_modify_price;
                detailSaleInfo.i_operator_pk = PublicVariables.CurrentUser.pk;
                detailSaleInfo.v_operator_name = PublicVariables.CurrentUser.v_name;
                detailSaleInfo.i_op_status = 1;
                detailSaleInfo.i_pay_status = 0;
                detailSaleInfo.i_status = 0;
                detailSaleInfo.t_create_time = DateTime.Now;
                detailSaleInfo.t_dc_time = DateTime.Now;
                detailSaleInfo.v_danwei_name = goodsInfo.v_unit_name;
                detailSaleInfo.v_specs = goodsInfo.v_specis;
                detailSaleInfo.v_dishes_key = Guid.NewGuid().ToString();
                detailSaleInfo.v_bills_no = order.v_no;
                if (room != null)
                {
                    detailSaleInfo.v_room_no = room.v_no;
                    detailSaleInfo.v_room_name = room.v_name;
                }
                detailSaleInfo.v_hand_no = hand.v_no;
                detailSaleInfo.v_mark = "";
                detailSaleInfo.i_salesman_pk = 0;
                detailSaleInfo.f_salesman_money = 0m;
                detailSaleInfo.v_salesman_name = "";
                detailSaleInfo.f_item_integral = 0m;
                detailSaleInfo.i_discount = 100;
                detailSaleInfo.i_ydc = 1;
                detailSaleInfo.v_order_no = order.v_no;
                detailSaleInfo.t_place_order_time = DateTime.Now;
                BillsManager.Instance.AddPrestoreItem(detailSaleInfo);
                detailInfoList.Add(detailSaleInfo);
                hasDetail = true;

                // The print and log steps are the same as in the service branch, applied to the
                // goods line.
                string strSetting = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_alone_print_ticket);
                if (strSetting == ResourceStrings.Get(1842))
                {
                    Dictionary<string, object> printData = new Dictionary<string, object>();
                    printData.Add(ResourceStrings.Get(14172), detailSaleInfo.v_bills_no);
                    printData.Add(ResourceStrings.Get(14184), detailInfoList.ToList());
                    printData.Add(ResourceStrings.Get(14220), true);
                    PrintManager.BeAlonePrint(JsonConvert.SerializeObject(printData));
                }
                string detailLog = string.Format(ResourceStrings.Get(75044), new object[] { PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, detailSaleInfo.v_hand_no, detailSaleInfo.v_item_name, detailSaleInfo.f_amount });
                SystemLogger.InsertLoggerToSystem(ResourceStrings.Get(14156), detailLog, 0);
            }
            else if (DataGridModel.PackageItem != null && DataGridModel.ServerItemAmount > 0)
            {
                // Reached only when neither a service nor a goods item qualified. This branch
                // writes one package line plus one line for each package component kept below.
                BD.sale_package_data packageInfo = DataGridModel.PackageItem;
                List<BD.bill_prestore_item> detailInfoList = new List<BD.bill_prestore_item>();
                BD.bill_prestore_item packageSaleInfo = new BD.bill_prestore_item();
                packageSaleInfo.i_item_classify = 2;
                packageSaleInfo.f_amount = DataGridModel.ServerItemAmount;
                packageSaleInfo.i_item_pk = packageInfo.pk;
                packageSaleInfo.v_item_name = packageInfo.v_name;
                packageSaleInfo.v_item_no = packageInfo.v_no;
                // The package line is priced from the package's f_price. Its total at
                // f_total_money is amount times that price; for example, 2 × 300 gives 600.
                packageSaleInfo.f_price = packageInfo.f_price;
                packageSaleInfo.f_modify_price = packageInfo.f_price;
                packageSaleInfo.i_operator_pk = PublicVariables.CurrentUser.pk;
                packageSaleInfo.v_operator_name = PublicVariables.CurrentUser.v_name;
                packageSaleInfo.i_op_status = 1;
                packageSaleInfo.i_pay_status = 0;
                packageSaleInfo.i_status = 0;
                packageSaleInfo.t_create_time = DateTime.Now;
                packageSaleInfo.t_dc_time = DateTime.Now;
                packageSaleInfo.v_dishes_key = Guid.NewGuid().ToString();
                packageSaleInfo.i_ydc = 1;
                packageSaleInfo.v_bills_no = order.v_no;
                if (room != null)
                {
                    packageSaleInfo.v_room_no = room.v_no;
                    packageSaleInfo.v_room_name = room.v_name;
                }
                packageSaleInfo.v_hand_no = hand.v_no;
                packageSaleInfo.v_mark = "";
                packageSaleInfo.f_total_money = packageSaleInfo.f_amount * packageSaleInfo.f_modify_price;
                packageSaleInfo.i_salesman_pk = 0;
                packageSaleInfo.f_salesman_money = 0m;
                packageSaleInfo.v_salesman_name = "";
                packageSaleInfo.f_item_integral = 0m;
                packageSaleInfo.i_discount = 100;
                // Uses the package line's own order number, which is the same value as
                // order.v_no.
                packageSaleInfo.v_order_no = packageSaleInfo.v_bills_no;
                packageSaleInfo.t_place_order_time = DateTime.Now;
                // Unlike the other branches, the package line is only added to the list here. It
                // is saved together with its components in the loop further down.
                detailInfoList.Add(packageSaleInfo);

                // Components are fetched by the package's item number, which was copied from
                // packageInfo.v_no just above.
                List<BD.sale_package_detail> detailList = MarketingProgramManager.Instance.GetPackageDetailModelListByPackageNo(packageSaleInfo.v_item_no);
                // When all four conditions hold, only the first N components are kept, N being
                // i_enabled_item_auto_combination_combo_amount. For example, 5 components with N =
                // 3 keep the first 3; with 3 or fewer components nothing is dropped.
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
                    detailSaleInfo.v_bills_no = packageSaleInfo.v_bills_no;
                    // A component of type 0 is looked up as a service item and one of type 1 as
                    // goods. Any other type gets no type name, type number or extra fields.
                    detailSaleInfo.i_item_classify = packageDetail.i_type;
                    detailSaleInfo.i_item_pk = packageDetail.i_good_pk;
                    detailSaleInfo.v_item_name = packageDetail.v_good_name;
                    // The component's item number is its good number with a resource string put in
                    // front of it.
                    detailSaleInfo.v_item_no = ResourceStrings.Get(14236) + packageDetail.v_good_no;
                    if (packageDetail.i_type == 0)
                    {
                        BD.base_server_item_info goodsInfo = GoodsManagement.Instance.GetServiceItemModel(packageDetail.i_good_pk.Value);
                        // Type name and number, and the fields set inside, are filled only when
                        // both the item and its type record are found; otherwise they stay empty.
                        if (goodsInfo != null)
                        {
                            BD.base_goods_type goodType = GoodsManagement.Instance.GetGoodsTypeModel(packageDetail.i_good_type_pk.Value);
                            if (goodType != null)
                            {
                                detailSaleInfo.v_item_type_name = goodType.v_name;
                                detailSaleInfo.v_item_type_no = goodType.v_no;
                                // The service component keeps its unadjusted duration, with no
                                // call to modifyPrestoreItemServerDuration as the plain service
                                // line has.
                                detailSaleInfo.i_service_duration = Convert.ToInt32(goodsInfo.i_duration.Value);
                                detailSaleInfo.i_kq_yybb = goodsInfo.i_kq_yybb;
                            }
                        }
                    }
                    else if (packageDetail.i_type == 1)
                    {
                        BD.base_goods_info goodsInfo = GoodsManagement.Instance.GetGoodsModel(packageDetail.i_good_pk.Value);
                        if (goodsInfo != null)
                        {
                            BD.base_goods_type goodType = GoodsManagement.Instance.GetGoodsTypeModel(packageDetail.i_good_type_pk.Value);
                            if (goodType != null)
                            {
                                detailSaleInfo.v_item_type_name = goodType.v_name;
                                detailSaleInfo.v_item_type_no = goodType.v_no;
                                // Only goods components get a modified price (retail) and a member
                                // price. Service components are left without a modified price.
                                detailSaleInfo.f_modify_price = goodsInfo.f_retail_price;
                                detailSaleInfo.f_member_price = goodsInfo.f_mem_price1;
                            }
                        }
                    }
                    detailSaleInfo.i_status = 0;
                    // The component's price comes from the package detail, and its amount equals
                    // the package quantity rather than being scaled by anything on the detail.
                    detailSaleInfo.f_price = packageDetail.f_price;
                    detailSaleInfo.f_amount = packageSaleInfo.f_amount;
                    detailSaleInfo.i_discount = 100;
                    detailSaleInfo.t_create_time = DateTime.Now;
                    detailSaleInfo.i_delete = 0;
                    detailSaleInfo.i_operator_pk = PublicVariables.CurrentUser.pk;
                    detailSaleInfo.v_operator_name = PublicVariables.CurrentUser.v_name;
                    // Components carry a total of zero, so the package's money is counted once, on
                    // the package line.
                    detailSaleInfo.f_total_money = 0m;
                    // The fields from here on are copied from packageSaleInfo. Those never
                    // assigned on it above, such as i_cpzs_type, i_chuda_type or t_tc_time, pass
                    // on whatever it holds after construction.
                    detailSaleInfo.i_op_status = packageSaleInfo.i_op_status;
                    detailSaleInfo.i_cpzs_type = packageSaleInfo.i_cpzs_type;
                    detailSaleInfo.v_dishes_key = Guid.NewGuid().ToString();
                    // v_relevance_key links each component back to the package line so they can be
                    // handled as one unit.
                    detailSaleInfo.v_relevance_key = packageSaleInfo.v_dishes_key;
                    detailSaleInfo.i_chuda_type = packageSaleInfo.i_chuda_type;
                    detailSaleInfo.v_room_no = packageSaleInfo.v_room_no;
                    detailSaleInfo.v_room_name = packageSaleInfo.v_room_name;
                    detailSaleInfo.i_pay_status = packageSaleInfo.i_pay_status;
                    detailSaleInfo.t_dc_time = DateTime.Now;
                    detailSaleInfo.t_tc_time = packageSaleInfo.t_tc_time;
                    detailSaleInfo.v_tcry_name = packageSaleInfo.v_tcry_name;
                    detailSaleInfo.i_tcry_pk = packageSaleInfo.i_tcry_pk;
                    detailSaleInfo.v_danwei_name = packageSaleInfo.v_danwei_name;
                    detailSaleInfo.i_jfjz = packageSaleInfo.i_jfjz;
                    detailSaleInfo.i_fkpc = packageSaleInfo.i_fkpc;
                    detailSaleInfo.i_ldpc = packageSaleInfo.i_ldpc;
                    detailSaleInfo.v_specs = packageSaleInfo.v_specs;
                    detailSaleInfo.i_cuicai = packageSaleInfo.i_cuicai;
                    detailSaleInfo.i_ydc = packageSaleInfo.i_ydc;
                    detailSaleInfo.t_place_order_time = packageSaleInfo.t_place_order_time;
                    detailSaleInfo.v_hand_no = packageSaleInfo.v_hand_no;
                    detailInfoList.Add(detailSaleInfo);
                }

                // Lines are saved in list order, so the package line is stored before its
                // components.
                for (int itemIndex = 0; itemIndex < detailInfoList.Count; itemIndex++)
                {
                    BillsManager.Instance.AddPrestoreItem(detailInfoList[itemIndex]);
                }
                // hasDetail is set even if the package has no components, because the package line
                // itself was saved.
                hasDetail = true;

                // The print payload holds the package line and every component kept, with the same
                // format as the other branches.
                string strSetting = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_alone_print_ticket);
                if (strSetting == ResourceStrings.Get(1842))
                {
                    Dictionary<string, object> printData = new Dictionary<string, object>();
                    printData.Add(ResourceStrings.Get(14172), packageSaleInfo.v_bills_no);
                    printData.Add(ResourceStrings.Get(14184), detailInfoList.ToList());
                    printData.Add(ResourceStrings.Get(14220), true);
                    PrintManager.BeAlonePrint(JsonConvert.SerializeObject(printData));
                }
                string detailLog = string.Format(ResourceStrings.Get(75044), new object[] { PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, packageSaleInfo.v_hand_no, packageSaleInfo.v_item_name, packageSaleInfo.f_amount });
                SystemLogger.InsertLoggerToSystem(ResourceStrings.Get(14156), detailLog, 0);
            }

            // The ticket-record line does not belong to the else-if chain above. It is added
            // whenever a record is selected, in addition to any item line.
            if (DataGridModel.RecordItem != null)
            {
                BD.ticket_record_surface tr = DataGridModel.RecordItem;
                BD.bill_prestore_item detailSaleInfo = new BD.bill_prestore_item();
                detailSaleInfo.i_item_classify = 0;
                // The ticket line always has an amount of 1, whatever ServerItemAmount is.
                detailSaleInfo.f_amount = 1;
                // The service item is found through the ticket info the record points to. If
                // either lookup fails, the line is still saved with only the common fields filled.
                BD.ticket_infor_surface ticketInfo = TicketInfoManager.Instance.GetTicketInforModel(tr.i_ticket_info_surface_pk.Value);
                if (ticketInfo != null)
                {
                    BD.base_server_item_info goodsInfo = GoodsManagement.Instance.GetServiceItemModel(ticketInfo.i_goods_pk.Value);
                    if (goodsInfo != null)
                    {
                        detailSaleInfo.i_item_pk = goodsInfo.pk;
                        detailSaleInfo.i_service_duration = Convert.ToInt32(goodsInfo.i_duration.Value);
                        detailSaleInfo.i_kq_dstx = goodsInfo.i_kq_dstx;
                        detailSaleInfo.i_kq_yybb = goodsInfo.i_kq_yybb;
                        detailSaleInfo.i_dstx_time = goodsInfo.i_dstx_time;
                        detailSaleInfo.v_item_name = goodsInfo.v_name;
                        detailSaleInfo.v_item_no = goodsInfo.v_no;
                        detailSaleInfo.v_item_type_name = goodsInfo.v_type_name;
                        detailSaleInfo.v_item_type_no = goodsInfo.v_type_no;
                        detailSaleInfo.f_price = goodsInfo.f_retail_price;
                        // The modified price is 0 while f_price keeps the retail price, so the
                        // line total is 1 × 0 = 0.
                        detailSaleInfo.f_modify_price = 0m;
                        detailSaleInfo.v_specs = goodsInfo.v_specis;
                        detailSaleInfo.v_danwei_name = goodsInfo.v_unit_name;
                    }
                }
                detailSaleInfo.f_total_money = detailSaleInfo.f_amount * detailSaleInfo.f_modify_price;
                detailSaleInfo.i_operator_pk = PublicVariables.CurrentUser.pk;
                detailSaleInfo.v_operator_name = PublicVariables.CurrentUser.v_name;
                detailSaleInfo.i_op_status = 1;
                detailSaleInfo.i_pay_status = 0;
                detailSaleInfo.i_status = 0;
                detailSaleInfo.t_create_time = DateTime.Now;
                detailSaleInfo.t_dc_time = DateTime.Now;
                detailSaleInfo.v_dishes_key = Guid.NewGuid().ToString();
                detailSaleInfo.v_bills_no = order.v_no;
                if (room != null)
                {
                    detailSaleInfo.v_room_no = room.v_no;
                    detailSaleInfo.v_room_name = room.v_name;
                }
                detailSaleInfo.v_hand_no = hand.v_no;
                detailSaleInfo.v_mark = "";
                detailSaleInfo.i_salesman_pk = 0;
                detailSaleInfo.f_salesman_money = 0m;
                detailSaleInfo.v_salesman_name = "";
                detailSaleInfo.f_item_integral = 0m;
                detailSaleInfo.i_discount = 100;
                detailSaleInfo.i_ydc = 2;
                detailSaleInfo.v_order_no = order.v_no;
                detailSaleInfo.t_place_order_time = DateTime.Now;
                BillsManager.Instance.AddPrestoreItem(detailSaleInfo);

                // The ticket record is marked used (status 1) with the time, bill number, tag
                // number and tag key. It is updated only after its line has been saved.
                tr.t_use_time = DateTime.Now;
                tr.v_bill_no = detailSaleInfo.v_bills_no;
                tr.v_hand_no = hand.v_no;
                tr.i_hand_pk = hand.pk;
                tr.i_status = 1;
                TicketInfoManager.Instance.UpdateTicketRecord(tr);
                hasDetail = true;

                // This log entry uses a format different from the one used for item lines.
                string detailLog = string.Format(ResourceStrings.Get(75124), new object[] { PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, detailSaleInfo.v_hand_no, detailSaleInfo.v_item_name, detailSaleInfo.f_amount });
                SystemLogger.InsertLoggerToSystem(ResourceStrings.Get(14156), detailLog, 0);
            }

            // The child service line is also outside the else-if chain and is added whenever a
            // child item with a positive count is set. ChildItemCount is converted to decimal for
            // the amount.
            if (DataGridModel.ChildServerItem != null && DataGridModel.ChildItemCount > 0)
            {
                BD.base_server_item_info serviceInfo = DataGridModel.ChildServerItem;
                List<BD.bill_prestore_item> detailInfoList = new List<BD.bill_prestore_item>();
                BD.bill_prestore_item detailSaleInfo = new BD.bill_prestore_item();
                detailSaleInfo.i_item_classify = 0;
                detailSaleInfo.f_amount = Convert.ToDecimal(DataGridModel.ChildItemCount);
                detailSaleInfo.i_item_pk = serviceInfo.pk;
                // Like the plain service line, the duration goes through
                // modifyPrestoreItemServerDuration.
                detailSaleInfo.i_service_duration = ItemsComManager.modifyPrestoreItemServerDuration(Convert.ToInt32(serviceInfo.i_duration.Value));
                detailSaleInfo.i_kq_dstx = serviceInfo.i_kq_dstx;
                detailSaleInfo.i_kq_yybb = serviceInfo.i_kq_yybb;
                detailSaleInfo.i_dstx_time = serviceInfo.i_dstx_time;
                detailSaleInfo.v_item_name = serviceInfo.v_name;
                detailSaleInfo.v_item_no = serviceInfo.v_no;
                detailSaleInfo.v_item_type_name = serviceInfo.v_type_name;
                detailSaleInfo.v_item_type_no = serviceInfo.v_type_no;
                detailSaleInfo.f_price = serviceInfo.f_retail_price;
                detailSaleInfo.f_modify_price = serviceInfo.f_retail_price;
                // The total is the child count times the retail price; for example, 2 × 40 gives
                // 80.
                detailSaleInfo.f_total_money = detailSaleInfo.f_amount * detailSaleInfo.f_modify_price;
                detailSaleInfo.i_operator_pk = PublicVariables.CurrentUser.pk;
                detailSaleInfo.v_operator_name = PublicVariables.CurrentUser.v_name;
                detailSaleInfo.i_op_status = 1;
                detailSaleInfo.i_pay_status = 0;
                detailSaleInfo.i_status = 0;
                detailSaleInfo.t_create_time = DateTime.Now;
                detailSaleInfo.t_dc_time = DateTime.Now;
                detailSaleInfo.v_danwei_name = serviceInfo.v_unit_name;
                detailSaleInfo.v_specs = serviceInfo.v_specis;
                detailSaleInfo.v_dishes_key = Guid.NewGuid().ToString();
                detailSaleInfo.v_bills_no = order.v_no;
                if (room != null)
                {
                    detailSaleInfo.v_room_no = room.v_no;
                    detailSaleInfo.v_room_name = room.v_name;
                }
                detailSaleInfo.v_hand_no = hand.v_no;
                detailSaleInfo.v_mark = "";
                detailSaleInfo.i_salesman_pk = 0;
                detailSaleInfo.f_salesman_money = 0m;
                detailSaleInfo.v_salesman_name = "";
                detailSaleInfo.f_item_integral = 0m;
                detailSaleInfo.i_discount = 100;
                detailSaleInfo.i_ydc = 1;
                detailSaleInfo.v_order_no = order.v_no;
                detailSaleInfo.t_place_order_time = DateTime.Now;
                BillsManager.Instance.AddPrestoreItem(detailSaleInfo);
                detailInfoList.Add(detailSaleInfo);
                hasDetail = true;

                string strSetting = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_alone_print_ticket);
                if (strSetting == ResourceStrings.Get(1842))
                {
                    Dictionary<string, object> printData = new Dictionary<string, object>();
                    printData.Add(ResourceStrings.Get(14172), detailSaleInfo.v_bills_no);
                    printData.Add(ResourceStrings.Get(14184), detailInfoList.ToList());
                    printData.Add(ResourceStrings.Get(14220), true);
                    PrintManager.BeAlonePrint(JsonConvert.SerializeObject(printData));
                }
                // The child line is logged with its own format, different from the ones used for
                // item and ticket lines.
                string detailLog = string.Format(ResourceStrings.Get(75204), new object[] { PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, detailSaleInfo.v_hand_no, detailSaleInfo.v_item_name, detailSaleInfo.f_amount });
                SystemLogger.InsertLoggerToSystem(ResourceStrings.Get(14156), detailLog, 0);
            }
            //明细基本信息设置完毕

            if (hasDetail)
            {
                // The recalculation runs only when at least one line was written. It gets the tag
                // object whose money fields were zeroed and saved earlier in this method.
                ItemsComManager.Instance.calculateHandBillMoeny(hand);
            }
        }
    }
}
