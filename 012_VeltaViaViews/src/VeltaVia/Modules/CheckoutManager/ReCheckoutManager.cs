/*
 * Reopens a settled bill so it can be changed and settled again, reversing what checkout recorded.
 * fixedReCheckoutOperation loads the order and its checkout record and puts the bill back on its
 * room (updRoomInfoModel) or wristband (updHandInfoModel). It then calls fixedReCheckoutInfo,
 * which restores time-card balances, rebuilds the ordered goods as prestore items, deletes
 * commissions, refunds member, voucher and charge-account payments, and deletes the payment,
 * deposit and checkout rows. Only once the checkout record is confirmed gone is the order marked
 * unsettled and stripped of its member data. The singleton's two public lists are refilled by
 * fixedCommissionInfo on every call and read by addClockType during that call.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using System.Linq;
using VeltaVia.Modules.StaticVariables;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BusinessManager;
using GarviTro.BLL.SystemManagement;
using GarviTro.BLL.BossManagerment;
using VeltaVia.Modules.ResourceManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using ElmeVia.Modules.SMSFunction;
using ElmeVia.Modules.WebManager;
using ElmeVia.Modules.RoomManager;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.RoomManager;
using GarviTro.BLL.PointManagement;
using GarviTro.BLL.GoodsManagement;
using System.Data.Entity;
using VeltaVia.Modules.Common;
namespace VeltaVia.Modules.CheckoutManager
{
    using BillsManager = GarviTro.BLL.BillsManagement.BillsManager;

    /// <summary>
    /// 重结算管理类
    /// </summary>
    public class ReCheckoutManager
    {
        /// <summary>
        /// Created by the static initializer; every caller shares this one instance, and with it
        /// the two public lists below.
        /// </summary>
        private static ReCheckoutManager instance = new ReCheckoutManager();

        /// <summary>
        /// 单例化
        /// </summary>
        public static ReCheckoutManager Instance
        {
            get { return ReCheckoutManager.instance; }
        }

        /// <summary>
        /// 用来记录解结账员工
        /// </summary>
        public List<emp_staff_info> m_staffLists = null;

        /// <summary>
        /// 用来记录解结帐员工提成记录
        /// </summary>
        public List<emp_commission_record> m_commissionRecordLists = null;

        /// <summary>
        /// 操作方法 （return true 成功 false 失败）
        /// </summary>  
        public Boolean fixedReCheckoutOperation(string ddNo, Boolean IsRoom)
        {
            // A null i_hand_pk compares false with > 0, so a bill with neither a room key nor a
            // positive wristband key returns false before anything is written. Because of this
            // guard, any order that reaches updRoomInfoModel has a room key with a value.
            var orderModel = BillsManager.Instance.GetBillOrderDataModel(ddNo);
            // A bill with no room key is rejected unless it is a wristband bill.
            if (orderModel == null || (orderModel.i_room_pk == null && !(orderModel.i_hand_pk > 0)))
                return false;
            //查询账单信息
            var checoutModel = BillsManager.Instance.GetBillCheckoutInfoModel(ddNo);
            // A bill without a checkout record has nothing to reverse, so it is refused before any
            // room, wristband or payment data is touched.
            if (checoutModel == null)
            {
                return false;
            }
            // The order's money is reset to the receivable amount from checkout, so the room or
            // wristband takes over the full billed figure; updHandInfoModel later removes the room
            // charges from it.
            orderModel.f_money = checoutModel.f_receivable_money;
            // Wristband bills go through updHandInfoModel even when they also carry a room key,
            // because that method links the room itself.
            if (orderModel.i_hand_pk != null && orderModel.i_hand_pk > 0)
            {
                if (!updHandInfoModel(orderModel))
                {
                    return false;
                }
            }
            else
            {
                if (!updRoomInfoModel(orderModel))
                {
                    return false;
                }
            }
            //清除解结账信息
            fixedReCheckoutInfo(ddNo);
            // fixedReCheckoutInfo returns silently when it stops early, for example when
            // updatePackageInfo fails against the member center. The checkout record still being
            // there is the only sign of this. The room or wristband changes made above stay in
            // place on this path.
            if (BillsManager.Instance.GetBillCheckoutInfoModel(ddNo) != null)
            {
                return false;
            }
            //订单状态设置为未结
            orderModel.i_status = 0;
            // With the status set back to unsettled, the member link is cleared because
            // fixedReCheckoutInfo has already reversed the member deductions. The operator fields
            // record who reopened the bill, and i_recheckout marks it as reopened.
            orderModel.i_member_pk = 0;
            orderModel.v_member_card = "";
            orderModel.v_member_name = "";
            orderModel.v_member_no = "";
            orderModel.i_recheckout = 1;
            orderModel.i_recheckout_oper_pk = PublicVariables.CurrentUser.pk;
            orderModel.v_recheckout_oper_name = PublicVariables.CurrentUser.v_name;
            // Deposit is zeroed because fixedReCheckoutInfo deleted the bill's deposit rows.
            orderModel.f_deposit_money = 0;
            // Paid money is kept only when the order number equals its related number. For
            // example, v_no "A1" with v_relevance_no "A1" keeps f_payed_money, while a bill
            // related to a different number has it reset to 0.
            if (orderModel.v_no != orderModel.v_relevance_no)
            {
                orderModel.f_payed_money = 0;
            }

            // This is the only write of the order in this method; every field change above stays
            // in memory until here.
            BillsManager.Instance.UpdateBillOrderData(orderModel);
            return true;
        }

        /// <summary>
        /// Puts a room bill back on its room. The room is looked up by key and, if that fails, by
        /// room number; with neither it returns false before changing anything. An occupied room
        /// (status 1 or 2) keeps its current bill and gets a separate re-checkout entry, while a
        /// free room takes this bill over and is saved directly. Once a room is found it returns
        /// true.
        /// </summary>
        private bool updRoomInfoModel(bill_order_data orderModel)
        {
            var roomInfo = RoomInfoManager.Instance.GetRoomInfoModel(orderModel.i_room_pk.Value);
            if (roomInfo == null)
            {
                //如果在预约单 或者挂单中 订单信息的房间标识为空
                if (!string.IsNullOrEmpty(orderModel.v_room_no))
                {
                    roomInfo = RoomInfoManager.Instance.getCzzlLbModelByNo(orderModel.v_room_no);
                    if (roomInfo == null)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            // The operation fields are reset first, so the free-room branch saves them cleared;
            // the occupied branch then overrides them.
            roomInfo.v_op_dd_no = null;
            roomInfo.i_op_status = 0;
            roomInfo.i_op_type = 1;
            roomInfo.i_temp = 0; //解结帐标识为解结帐
            // Occupied room: the room row is not saved here. It is handed, with the reopened
            // order, to TableInfoManager.createReCheckoutTable and carries this bill's number in
            // v_op_dd_no.
            if (roomInfo.i_status == 1 || roomInfo.i_status == 2)
            {
                //字典表子账单闭账
                var roomOrderModel = BillsManager.Instance.GetBillOrderDataModel(roomInfo.v_dd_no);
                roomInfo.v_op_dd_no = orderModel.v_no;
                roomInfo.i_op_status = 1;
                roomInfo.i_op_type = 1;
                //如果是挂单
                if (roomOrderModel != null && roomOrderModel.i_recheckout == 1)
                {//如果是挂单
                    // When the room's current bill is itself a reopened bill, i_op_status goes
                    // back to 0, while the other operation fields keep this bill's values.
                    roomInfo.i_op_status = 0;
                }
                TableInfoManager.createReCheckoutTable(roomInfo, orderModel, 1);

            }
            else
            {
                // Free room: the reopened bill's money, billing rule and charge split are copied
                // onto the room, and the room is marked in use under this bill's number.
                roomInfo.f_dd_money = orderModel.f_money;
                roomInfo.v_jfgz_name = orderModel.v_accounting_rules_name;
                roomInfo.i_jfgz_pk = orderModel.i_accounting_rules_pk;
                roomInfo.f_room_money = orderModel.f_room_money;
                roomInfo.f_sp_money = orderModel.f_items_money;
                roomInfo.f_fwf_money = orderModel.f_fwf_money;
                roomInfo.i_jfsc = orderModel.i_jfsc;
                roomInfo.i_ztjf = 1;
                roomInfo.v_dd_no = orderModel.v_no;
                roomInfo.i_status = 1;
                // The room charge is the sum of the two nullable amounts only when both have
                // values, e.g. 30 and 10 give 40. If either is null, the field is set to null.
                roomInfo.f_kt_room_money = orderModel.f_kt_room_money != null && orderModel.f_jm_kt_room_money != null ? orderModel.f_kt_room_money + orderModel.f_jm_kt_room_money : null;
                // The checkout record still exists at this point because fixedReCheckoutInfo runs
                // later, so its discount on the walk-in room charge can be added back, e.g. 80
                // plus a 20 discount gives 100. The order's own field is raised as well and saved
                // later by the caller. Without a checkout record the order amount is used
                // unchanged.
                var checkModel = BillsManager.Instance.GetBillCheckoutInfoModel(orderModel.v_no);
                if (checkModel != null)
                {
                    orderModel.f_guest_room_money = orderModel.f_guest_room_money + checkModel.f_guest_room_yh_money;
                }
                //设置散客房金额
                roomInfo.f_guest_room_money = orderModel.f_guest_room_money;

                RoomInfoManager.Instance.UpdateRoomInfo(roomInfo);
            }

            return true;
        }

        /// <summary>
        /// Puts a wristband bill back on its wristband and, when the bill also has a positive room
        /// key, on that room. It returns false only when the wristband is missing. Otherwise it
        /// saves both the order and the wristband itself, so the caller's later save of the order
        /// writes these fields again.
        /// </summary>
        private Boolean updHandInfoModel(bill_order_data orderModel)
        {
            var handModel = HandManager.Instance.GetHandModel(orderModel.i_hand_pk.Value);
            if (handModel == null)
            {
                return false;
            }
            // Room charges are taken out of the wristband's share, e.g. 200 - 30 - 10 = 160. These
            // are nullable decimals, so a null in any of them makes f_money null.
            orderModel.f_money = orderModel.f_money - orderModel.f_kt_room_money - orderModel.f_jm_kt_room_money;
            handModel.i_op_type = 1;
            handModel.i_temp = 0;
            // Wristband already in use: a re-checkout entry is created through HandInfoManager,
            // and the wristband model is fetched again by this bill's number. The room link and
            // the save at the end then apply to that fetched row.
            if (handModel.i_status == 1)
            {
                //字典表子账单闭账
                handModel.i_op_type = 1;
                handModel.i_status = 1;
                HandInfoManager.createReCheckoutTable(handModel, orderModel, 1);
                handModel = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetBillNoHandModel(orderModel.v_no);
            }
            else
            {
                // Free wristband: it takes over the bill's money, billing rule and charges and is
                // marked in use under this bill's number.
                handModel.f_dd_money = orderModel.f_money;
                handModel.v_jfgz_name = orderModel.v_accounting_rules_name;
                handModel.i_jfgz_pk = orderModel.i_accounting_rules_pk;
                handModel.f_room_money = orderModel.f_room_money;
                handModel.f_sp_money = orderModel.f_items_money;
                handModel.f_fwf_money = orderModel.f_fwf_money;
                handModel.i_jfsc = orderModel.i_jfsc;
                handModel.i_ztjf = 1;
                handModel.v_dd_no = orderModel.v_no;
                handModel.i_status = 1;
            }

            // Runs only for a positive room key, since a null key compares false. In both branches
            // the room charge is the sum of the two room charge fields, which is null if either is
            // null.
            if (orderModel.i_room_pk > 0)
            {
                var roomModel = RoomInfoManager.Instance.GetRoomInfoModel(orderModel.i_room_pk.Value);
                if (roomModel != null)
                {
                    // A free room is marked in use and linked to the wristband. An occupied room
                    // instead gets a hand re-checkout entry, and the room row then found by this
                    // bill's number becomes the room key for both the order and the wristband.
                    if (roomModel.i_status == 0)
                    {
                        //设置房态为使用中
                        roomModel.i_status = 1;
                        roomModel.i_ztjf = 1;
                        //设置中台解结账标识为true
                        roomModel.i_op_type = 1;
                        handModel.i_room_pk = roomModel.pk;
                        roomModel.f_kt_room_money = orderModel.f_kt_room_money + orderModel.f_jm_kt_room_money;
                        RoomInfoManager.Instance.UpdateRoomInfo(roomModel);
                    }
                    else
                    {
                        //字典表子账单闭账
                        TableInfoManager.createHandReCheckoutTable(roomModel, orderModel, 1);
                        var roomModel2 = RoomInfoManager.Instance.getCzzlLbModelByDDNo(orderModel.v_no);
                        if (roomModel2 != null)
                        {
                            orderModel.i_room_pk = roomModel2.pk;
                            handModel.i_room_pk = roomModel2.pk;
                            roomModel2.f_kt_room_money = orderModel.f_kt_room_money + orderModel.f_jm_kt_room_money;
                            roomModel2.v_dd_no = "";
                            RoomInfoManager.Instance.UpdateRoomInfo(roomModel2);
                        }

                    }
                }
            }


            // Both writes come after the room handling so that the room key chosen above is stored
            // on the order and on the wristband.
            BillsManager.Instance.UpdateBillOrderData(orderModel);
            HandManager.Instance.UpdateHand(handModel);
            return true;
        }

        /// <summary>
        /// 根据解结帐单号清除解结帐信息
        /// </summary>
        /// <param name="ddNo">解结账单号</param>
        public void fixedReCheckoutInfo(string ddNo)
        {
            // Reverses everything checkout wrote for the bill. The steps run in a fixed order
            // because each one reads data that a later step deletes. An empty number, a missing
            // order, or a failed time-card reversal makes it return before deleting anything. In
            // those cases the checkout record stays in place for the caller to detect.
            if (string.IsNullOrEmpty(ddNo))
                return;

            var orderModel = BillsManager.Instance.GetBillOrderDataModel(ddNo);
            if (orderModel == null)
            {
                return;
            }
            // updatePackageInfo returns false when the member center lookup or update fails, and
            // then nothing below runs. Further down, fixedCommissionInfo reads the order items
            // before DeleteBillOrderItem removes them. fixedPayInfo reads payments and member
            // consumption before DeleteBillPayment and hyXfDeleteByDDNo remove them.
            var flag = updatePackageInfo(orderModel);
            if (!flag)
            {
                return;
            }
            //清除结算账单时选择送的点钟
            BillsManager.Instance.DeleteBillOrderDataJFZD(ddNo);
            //清除结账时选择送的商品
            BillsManager.Instance.DeletePrestoreItem(orderModel.v_no);
            //删除提成
            fixedCommissionInfo(orderModel);
            //清除账单明细
            BillsManager.Instance.DeleteBillOrderItem(ddNo);

            //清除支付信息
            fixedPayInfo(ddNo, orderModel);

            //删除支付账单
            BillsManager.Instance.DeleteBillPayment(ddNo);

            //清除预留金账单
            BillsManager.Instance.DeleteBillDeposit(ddNo);

            //删除会员消费表里的账单

            MemberProfileManager.Instance.hyXfDeleteByDDNo(ddNo);

            // When boss upload is enabled, the bill's returned trade entries are sent together
            // with the shift, bill number and operator. They are read here, before
            // deleteDDModelByNo removes them, and each entry's t_end_time and f_total_money must
            // have values or .Value throws.
            if (WebServiceManager.Instance.isBossAllowUpload())
            {
                List<Dictionary<string, object>> ddJsonList = new List<Dictionary<string, object>>();
                var returnDdLists = ZENRARENPaymentManager.Instance.getReturnDDModelList(ddNo);
                if (returnDdLists != null && returnDdLists.Count > 0)
                {
                    Dictionary<string, object> ddJsonDic = null;

                    foreach (var m in returnDdLists)
                    {
                        ddJsonDic = new Dictionary<string, object>();
                        ddJsonDic.Add("v_trade_no", m.v_trade_no);
                        ddJsonDic.Add("v_dd_no", m.v_dd_no);
                        ddJsonDic.Add("t_create_time", QuaviNex.Common.ToolsFunction.timeToTimeStampForMilliseconds(m.t_end_time.Value));
                        // The amount is sent as text with two decimals, e.g. 12.5 becomes "12.50",
                        // using the current culture's decimal separator.
                        ddJsonDic.Add("f_total_money", m.f_total_money.Value.ToString("0.00"));
                        ddJsonList.Add(ddJsonDic);
                    }
                }

                // The message is sent even when the trade list is empty, so the boss side is told
                // about bills that have no returned trades. PublicVariables.CurrentShiftModel must
                // be set because its key is read here.
                var bossJsonDic = new Dictionary<string, object>();
                bossJsonDic.Add("v_message_id", BossManager.Instance.getMessageID());
                bossJsonDic.Add("i_shift_pk", PublicVariables.CurrentShiftModel.pk);
                bossJsonDic.Add("v_code", orderModel.v_no);
                bossJsonDic.Add("v_operate_user_name", PublicVariables.CurrentUser.v_name);
                bossJsonDic.Add("trade_no_ret_lst", ddJsonList);
                WebServiceManager.Instance.BossRecheckoutBills(QuaviNex.Common.JsonHelper.ToJson(bossJsonDic));
            }

            // Runs whether or not boss upload is enabled.
            ZENRARENPaymentManager.Instance.deleteDDModelByNo(ddNo);

            //删除付款记录
            fixedPayRecord(ddNo);
            //删除账单信息
            BillsManager.Instance.DeleteBillCheckoutInfo(ddNo);
        }

        /// <summary>
        /// 清除解结帐时提成
        /// </summary>

        void fixedCommissionInfo(bill_order_data orderModel)
        {
            // Rebuilds the bill's ordered goods as prestore items and writes a re-checkout copy of
            // each item. It then deletes the bill's commissions locally and through the web
            // service. A null order does nothing.
            if (orderModel == null)
            {
                return;
            }
            // Both shared lists are loaded first. addClockType reads them for every item, and the
            // commission list must be captured before DeleteEmpComRecord below, because its keys
            // drive the remote deletes.
            m_staffLists = EmployeeManager.Instance.GetEmployeeInfoModelList();
            m_commissionRecordLists = EmployeeManager.Instance.GetEommissionRecordModelListByBillNo(orderModel.v_no);
            ReCheckOutManager.Instance.DeleteRecheckoutItem(orderModel.v_no);
            Dictionary<string, int> keyValuePairs = new Dictionary<string, int>();
            var orderItem = BillsManager.Instance.GetBillOrderItemModelList(orderModel.v_no);
            var memData = MemberProfileManager.Instance.getHyxfModel(orderModel.v_no);
            string hyCard_No = "";
            if (memData != null)
            {
                hyCard_No = memData.v_card_no;
            }
            bill_prestore_item prestoreItem = null;
            bill_recheckout_items recheckItem = null;
            Decimal price;
            foreach (var m in orderItem)
            {
                // Items with i_ydc 2, and items of order type 1, 2 or 3, are skipped. Types 1 and
                // 3 are the lines that updatePackageInfo processes.
                if (m.i_ydc == 2)
                {
                    continue;
                }

                if (m.i_order_item_type == 1 || m.i_order_item_type == 3)
                {
                    continue;
                }
                if (m.i_order_item_type == 2)
                {
                    continue;
                }
                prestoreItem = new bill_prestore_item();
                recheckItem = new bill_recheckout_items();
                int unitAmount = 1;
                int negativeUnitAmount = -1;
                // Quantity: a nonzero amount is copied. Zero becomes 1, or -1 when the item's
                // status is 1.
                if (m.f_amount != 0)
                {
                    prestoreItem.f_amount = m.f_amount;
                }
                else
                {
                    prestoreItem.f_amount = unitAmount;
                    if (m.i_status == 1)
                    {
                        prestoreItem.f_amount = negativeUnitAmount;
                    }
                }

                prestoreItem.i_ydc = m.i_ydc;
                prestoreItem.v_trade_no = m.v_trade_no;
                prestoreItem.f_modify_price = m.f_price;
                prestoreItem.f_price = m.f_price;
                prestoreItem.i_chuda = 1; //解结帐预存商品 沽清传菜

                // The modified price starts as the list price and is replaced by the item's own
                // modified price only when the item carries a trade number.
                if (!string.IsNullOrEmpty(m.v_trade_no))
                {
                    prestoreItem.f_modify_price = m.f_modify_price;
                }

                // The unit price is the modified price when it is above 0; otherwise it is the
                // list price, or 0 when that is null. For example, amount 2, list price 30 and a
                // trade-numbered modified price of 25 give a total of 50. Without the trade number
                // the total is 60.
                price = m.f_price ?? 0;
                if (prestoreItem.f_modify_price != null && prestoreItem.f_modify_price.Value > 0)
                {
                    price = prestoreItem.f_modify_price.Value;
                }
                prestoreItem.f_total_money = prestoreItem.f_amount * price;
                // Items with status 2 or list type 2 keep their quantity but get a total of 0.
                if (m.i_status == 2 || m.i_item_list_type == 2)
                {
                    prestoreItem.f_total_money = 0;
                }
                // List type 1 gets a fixed type label, which is overwritten when a goods type is
                // found through i_type_pk.
                if (m.i_item_list_type == 1)
                {//说明是活鲜
                    prestoreItem.v_item_type_name = "活鲜";
                }
                if (m.i_type_pk.HasValue)
                {
                    var model = GoodsManagement.Instance.GetGoodsTypeModel(m.i_type_pk.Value);
                    if (model != null)
                    {
                        prestoreItem.v_item_type_no = model.v_no;
                        prestoreItem.v_item_type_name = model.v_name;
                    }
                }
                prestoreItem.i_delete = 0;
                prestoreItem.i_item_pk = m.i_goods_pk;
                prestoreItem.i_item_classify = m.i_goods_type;
                prestoreItem.i_op_status = 1;
                prestoreItem.i_operator_pk = m.i_order_operator_pk;
                prestoreItem.i_status = m.i_status;
                prestoreItem.i_discount = 100;
                prestoreItem.t_create_time = m.t_create_time;
                prestoreItem.v_danwei_name = m.v_unit_name;
                prestoreItem.v_bills_no = m.v_bill_no;
                if (!string.IsNullOrEmpty(m.v_order_no))
                {
                    prestoreItem.v_order_no = m.v_order_no;
                }
                else
                {
                    prestoreItem.v_order_no = prestoreItem.v_bills_no;
                }
                prestoreItem.v_item_name = m.v_goods_name;
                prestoreItem.v_item_no = m.v_goods_no;
                prestoreItem.v_mark = m.v_mark;
                prestoreItem.v_operator_name = m.i_order_operator_name;
                prestoreItem.v_specs = m.v_specs;
                prestoreItem.v_dishes_key = m.v_guid;
                prestoreItem.f_member_price = 0;
                //获取提成员工信息 提成类型（0指定 传指定员工 1 点钟 把点钟员工 2加钟，3召请，4,轮牌 把多个点钟员工 pk或者no 传过去 传名字 暂时空着
                var commissionModel = EmployeeManager.Instance.GetEommissionRecordModel(m.v_bill_no, m.v_guid).FirstOrDefault(e => e.i_operation_type == 3);
                // The salesman comes from the first commission record with operation type 3 for
                // this bill and item key. Salesman money is per unit when the record has a
                // positive goods amount, e.g. 60 over 3 gives 20; otherwise the whole amount is
                // used.
                if (commissionModel != null)
                {
                    prestoreItem.i_salesman_pk = commissionModel.i_staff_pk;
                    prestoreItem.v_salesman_name = commissionModel.v_staff_name;
                    if (commissionModel.f_goods_amount != null && commissionModel.f_goods_amount > 0)
                    {
                        prestoreItem.f_salesman_money = commissionModel.f_money / commissionModel.f_goods_amount;
                    }
                    else
                    {
                        prestoreItem.f_salesman_money = commissionModel.f_money;
                    }
                    prestoreItem.v_salesman_no = commissionModel.v_staff_no;
                }
                // Both the dish time and the order-placed time take the item's original order time
                // rather than the current time.
                prestoreItem.t_dc_time = m.t_order_operator_time;
                prestoreItem.t_place_order_time = m.t_order_operator_time;
                //传菜判定读结账优先
                prestoreItem.i_pay_status = 0;
                prestoreItem.i_service_duration = 0;
                prestoreItem.v_dishes_key = m.v_guid;
                prestoreItem.v_specs = m.v_specs;
                //设置点钟类型
                addClockType(prestoreItem);
                prestoreItem.i_tcry_pk = m.i_return_operator_pk;
                prestoreItem.v_tcry_name = m.v_return_operator_name;
                prestoreItem.v_room_no = m.v_room_no;
                prestoreItem.v_room_name = m.v_room_name;
                prestoreItem.i_jfjz = 0;
                prestoreItem.v_pinyin_code = m.v_pinyin_code;
                //餐厅模块需要把账单类型（0 房开 1手牌 2预约 3翻台）
                if (orderModel.i_hand_pk > 0)
                {
                    // Wristband fields are copied only for bills with a positive wristband key.
                    prestoreItem.v_sp_no = m.v_sp_no;
                    prestoreItem.v_sp_name = m.v_sp_name;
                }
                //餐厅模块关联陪台员工账单
                prestoreItem.v_relevance_key = m.v_relevance_key;
                //设置沽清传菜
                prestoreItem.i_item_list_type = m.i_item_list_type.ToString();
                prestoreItem.i_add_clock_flag = m.i_add_clock_flag;
                prestoreItem.i_voice_broadcast = 1;
                prestoreItem.i_passage_gate_item = m.i_passage_gate_item;
                BillsManager.Instance.AddPrestoreItem(prestoreItem);
                //增加到明细表中
                fixedBillOrderItem(m, recheckItem);
                // Each kept order item yields exactly one prestore row and one re-checkout copy,
                // filled by fixedBillOrderItem.
                ReCheckOutManager.Instance.AddRecheckoutItem(recheckItem);
                recheckItem = null;
                prestoreItem = null;
            }

            // The bill's local commission rows are deleted first. The keys captured in
            // m_commissionRecordLists at the start are then used to delete the same records
            // through the web service, one call per record.
            EmployeeManager.Instance.DeleteEmpComRecord(orderModel.v_no);
            if (m_commissionRecordLists != null && m_commissionRecordLists.Count > 0)
            {
                foreach (var m in m_commissionRecordLists)
                {
                    WebServiceManager.Instance.DeleteEmpCommissionRecord(m.pk);
                }
            }
        }

        /// <summary>
        /// Writes a member consumption row with all money fields at 0 and consumption type 1,
        /// stamped with the current user and time. It returns the row so updatePackageInfo can read
        /// its key after hyXfAdd and link the time detail rows to it.
        /// </summary>
        private mem_consumption addMemConsumption(mem_data memModel)
        {
            var model = new mem_consumption();

            model.v_hy_lx_name = memModel.v_hy_lx_name;
            model.v_hy_lx_no = memModel.v_hy_lx_no;
            model.v_hy_name = memModel.v_name;
            model.v_hy_no = memModel.v_no;
            model.v_operator_name = PublicVariables.CurrentUser.v_name;
            model.i_operator_pk = PublicVariables.CurrentUser.pk;
            model.f_sc_money = 0;
            model.f_total_money = 0;
            model.f_xiaofei_money = 0;
            model.f_zs_money = 0;
            model.f_bc_qk_money = 0;
            model.t_create_time = DateTime.Now;
            model.v_card_no = memModel.v_card_no;
            model.v_mobile = memModel.v_mobile;
            model.i_hy_cp_pc = memModel.i_hy_cp_pc;
            model.i_consume_type = 1;
            MemberProfileManager.Instance.hyXfAdd(model);
            return model;
        }

        /// <summary>
        /// Undoes the time-card deductions that checkout made for bill e. First it deletes the time
        /// recharge records already tied to the bill, detail rows before their parent. It then adds
        /// the bill's time-card lines back to the member's item balances and total, records them as
        /// a new recharge record with details, and syncs. It returns false only when the center
        /// lookup, the member lookup or the profile time update fails.
        /// </summary>
        private Boolean updatePackageInfo(bill_order_data e)
        {
            var rtDetailLists = MemberProfileManager.Instance.GetTimeRechargeModelListByDdno(e.v_no);
            if (rtDetailLists != null && rtDetailLists.Count > 0)
            {
                foreach (var m in rtDetailLists)
                {
                    var rdLists = MemberProfileManager.Instance.GetModelListRechargeTimeCorrelatePkDetail(m.pk);
                    if (rdLists != null && rdLists.Count > 0)
                    {
                        MemberProfileManager.Instance.DeleteRechargeTimeDetail(rdLists);
                    }
                }
                rtDetailLists.ForEach(r => MemberProfileManager.Instance.DeleteRechargeTimeRecord(r.pk));
            }

            // With no order items there is nothing to restore, but the records deleted above stay
            // deleted.
            var orderItem = BillsManager.Instance.GetBillOrderItemModelList(e.v_no);
            if (orderItem == null || orderItem.Count == 0)
            {
                return true;
            }
            var memData = MemberProfileManager.Instance.getHyxfModel(e.v_no);
            string hyCard_No = "";
            if (memData != null)
            {
                hyCard_No = memData.v_card_no;
            }

            if (string.IsNullOrEmpty(hyCard_No))
            {
                return true;
            }

            // The member is refreshed from the center before the local copy is read. A failure
            // here returns false, which makes fixedReCheckoutInfo stop before any deletion.
            if (!MemberManager.MemberManager.SelectWebMemberInfo(hyCard_No, 1, true))
            {
                return false;
            }
            var webMem = MemberProfileManager.Instance.getZLModelByCardNoModel(hyCard_No);
            if (webMem == null)
            {
                return false;
            }
            mem_items_time_data memItemData = null;
            var memItemsTimeDatas = MemberProfileManager.Instance.GetMemModelListItemsTimeData(webMem.v_no);
            // A member with no item balances gets an empty list, so no line matches a balance and
            // only totaldays changes.
            if (memItemsTimeDatas == null)
            {
                memItemsTimeDatas = new List<mem_items_time_data>();
            }
            Dictionary<int, mem_items_time_data> dicItemsTimeData = new Dictionary<int, mem_items_time_data>();
            List<mem_recharge_time_detail_record> nmReRecordDetail = new List<mem_recharge_time_detail_record>();
            mem_recharge_time_record memRrModel = null;
            mem_consumption consumptionModel = null;
            int totaldays = 0;
            string logMesg = "";
            foreach (var m in orderItem)
            {
                // Only order types 1 and 3 are treated as time-card lines, excluding items with
                // i_ydc 2 or list type 2.
                if (m.i_ydc == 2)
                {
                    continue;
                }

                if (m.i_item_list_type == 2)
                {
                    continue;
                }

                if (m.i_order_item_type != 1 && m.i_order_item_type != 3)
                {
                    continue;
                }
                // The line amount is negated and added, so lines of -2 and -3 make totaldays 5.
                // This happens before the balance match below, so a line that matches no balance
                // still counts toward the member total.
                totaldays += -Convert.ToInt32(m.f_amount);
                memItemData = null;
                // Goods type 0 matches a balance of i_type 2 by goods type key for order type 3,
                // otherwise i_type 0 by goods key. Goods type 1 matches i_type 1 and goods type 2
                // matches i_type 3, both by goods key. Any other goods type finds nothing and is
                // skipped.
                switch (m.i_goods_type)
                {
                    case 0://方数
                        if (m.i_order_item_type == 3)
                        {
                            memItemData = memItemsTimeDatas.FirstOrDefault(d => d.i_good_pk == m.i_type_pk && d.i_type == 2);
                        }
                        else
                        {
                            memItemData = memItemsTimeDatas.FirstOrDefault(d => d.i_good_pk == m.i_goods_pk && d.i_type == 0);
                        }

                        break;
                    case 1://小时
                        memItemData = memItemsTimeDatas.FirstOrDefault(d => d.i_good_pk == m.i_goods_pk && d.i_type == 1);
                        break;
                    case 2://天数
                        memItemData = memItemsTimeDatas.FirstOrDefault(d => d.i_good_pk == m.i_goods_pk && d.i_type == 3);
                        break;
                }
                if (memItemData == null)
                {
                    continue;
                }
                // The matched balance gets the same negated amount. The dictionary keeps one entry
                // per balance key, so each changed balance is saved once even when several lines
                // hit it.
                memItemData.i_total_time = memItemData.i_total_time + (-Convert.ToInt32(m.f_amount));
                if (dicItemsTimeData.ContainsKey(memItemData.pk))
                {
                    dicItemsTimeData[memItemData.pk] = memItemData;
                }
                else
                {
                    dicItemsTimeData.Add(memItemData.pk, memItemData);
                }

                // One recharge record is built per call, from the first matched line. Its type is
                // 3 when that line's goods type is 2, otherwise 0.
                if (memRrModel == null)
                {
                    memRrModel = new mem_recharge_time_record();
                    memRrModel.i_operator_pk = PublicVariables.CurrentUser.pk;
                    if (m.i_goods_type == 2)
                    {
                        memRrModel.i_type = 3;
                    }
                    else
                    {
                        memRrModel.i_type = 0;
                    }

                    memRrModel.v_card_no = webMem.v_card_no;
                    memRrModel.t_pay_time = DateTime.Now;
                    memRrModel.v_hy_lx_name = webMem.v_hy_lx_name;
                    memRrModel.v_hy_lx_no = webMem.v_hy_lx_no;
                    memRrModel.v_hy_name = webMem.v_name;
                    memRrModel.v_hy_no = webMem.v_no;
                    memRrModel.v_dd_no = m.v_bill_no;
                }

                mem_recharge_time_detail_record reDetailModel = new mem_recharge_time_detail_record();
                // Type 1 lines record the goods. Type 3 lines record the goods type, whose number
                // is looked up; i_type_pk must have a value or .Value throws.
                if (m.i_order_item_type == 1)
                {
                    reDetailModel.v_good_no = m.v_goods_no;
                    reDetailModel.i_good_pk = m.i_goods_pk;
                }
                else if (m.i_order_item_type == 3)
                {
                    var gModel = GoodsManagement.Instance.GetGoodsTypeModel(m.i_type_pk.Value);
                    if (gModel != null)
                    {
                        reDetailModel.v_good_no = gModel.v_no;
                    }
                    reDetailModel.i_good_pk = m.i_type_pk.Value;
                }
                reDetailModel.i_good_time = -Convert.ToInt32(m.f_amount);
                reDetailModel.i_operator_pk = PublicVariables.CurrentUser.pk;
                reDetailModel.t_create_time = DateTime.Now;
                reDetailModel.v_card_no = webMem.v_card_no;
                reDetailModel.v_good_name = m.v_goods_name;
                reDetailModel.v_hy_no = webMem.v_no;
                reDetailModel.v_mem_name = webMem.v_name;
                reDetailModel.v_operator_name = PublicVariables.CurrentUser.v_name;
                reDetailModel.i_type = memItemData.i_type;
                reDetailModel.i_operation_type = 0;
                // memRrModel has not been saved yet, so this key is provisional; it is set again
                // after AddRechargeTimeRecord.
                reDetailModel.i_correlate_pk = memRrModel.pk;
                reDetailModel.i_now_total_time = memItemData.i_total_time;
                nmReRecordDetail.Add(reDetailModel);

                logMesg += m.v_goods_name + " " + reDetailModel.i_good_time + "   ";

                // The balance's new total is added to the log text only while the running total is
                // positive.
                if (totaldays > 0)
                {
                    if (memItemData.i_type == 2)
                    {
                        logMesg += "(" + memItemData.v_good_name + ",";
                    }
                    logMesg += "减少" + memItemData.i_total_time + ")";
                }
            }
            // Nothing is written unless the net restored time is positive; otherwise the adjusted
            // balances stay in memory only and true is returned. For example, a member total of 10
            // with totaldays 5 becomes 15 before the center update.
            if (totaldays > 0)
            {
                webMem.i_total_time = webMem.i_total_time + totaldays;
                // A failed center update is logged and returns false, which makes
                // fixedReCheckoutInfo stop before any deletion.
                if (!MemberManager.MemberManager.IsUpdateMemberProfileTime(webMem, memRrModel, nmReRecordDetail, totaldays, ""))
                {
                    string mesg = string.Format("操作员：{0}工号:{1}，时间缺解单操作！单号：{2}.会员编号:{3},会员卡号:{4}", PublicVariables.CurrentUser.v_name,
                       PublicVariables.CurrentUser.v_no, memRrModel.v_dd_no, webMem.v_name, webMem.v_no);
                    LogManager.SystemLogger.InsertLoggerToSystem("会员次卡", mesg, 0);
                    return false;
                }
                if (consumptionModel == null)
                {
                    consumptionModel = addMemConsumption(webMem);
                }
                MemberProfileManager.Instance.UpdateMemTimes(webMem);
                //添加数据
                MemberProfileManager.Instance.AddRechargeTimeRecord(memRrModel);
                foreach (var m in nmReRecordDetail)
                {
                    var logMesg2 = string.Format("操作员：{0}工号:{1}，时间解结单操作！单号：{2}.会员编号:{3},会员卡号:{4}项目名称:{5},次数增减:{6}", PublicVariables.CurrentUser.v_name,
                       PublicVariables.CurrentUser.v_no, memRrModel.v_dd_no, memRrModel.v_hy_name, memRrModel.v_hy_no, m.v_good_name, m.i_good_time);
                    // The record's key is read here, after AddRechargeTimeRecord. Each detail is
                    // linked to it and to the consumption row created by addMemConsumption.
                    m.i_correlate_pk = memRrModel.pk;
                    m.v_mark = logMesg2;
                    if (consumptionModel != null)
                    {
                        m.i_package_pk = consumptionModel.pk;
                    }
                    MemberProfileManager.Instance.AddRechargeTimeDetail(m);
                    LogManager.SystemLogger.InsertLoggerToSystem("会员次卡", logMesg2, 0);
                }
                LogManager.SystemLogger.InsertLoggerToSystem("会员次卡", logMesg, 0);

                foreach (var m in dicItemsTimeData)
                {
                    MemberProfileManager.Instance.UpdateItemsTimeData(m.Value);
                }
                WebServiceManager.Instance.UpdateBossMemberProfileTime(memRrModel.pk);
                logMesg = "解结帐时调用方法：" + logMesg;
                // The message is cut to its first 250 characters before it goes into the member
                // operator record.
                if (logMesg != null && logMesg.Length > 250)
                {
                    logMesg = logMesg.Substring(0, 250);
                }
                using (var ctx = new zenraren_vip_proEntitiesConn())
                {
                    MemberManager.MemberManager.Instance.addMemberOperatorRecord(webMem, MemberProfileManager.MemberOperationType.MemberOperationTypeFCCTime, ctx, 0, logMesg, 0, 0, 0, totaldays);
                    ctx.SaveChanges();
                }
            }
            else
            {
                return true;
            }
            return true;
        }

        /// <summary>
        /// Fills the clock staff fields of one prestore item from the commission records captured
        /// by fixedCommissionInfo. It uses records that have operation type 2 and the same goods
        /// key and dish key. For each one, the staff member's key, number and name are appended,
        /// each followed by a comma, to the fields for that commission type, along with a status
        /// label. Staff missing from m_staffLists and commission types outside 0 to 5 add nothing.
        /// </summary>
        void addClockType(bill_prestore_item prestoreItem)
        {
            var commissionLists = m_commissionRecordLists.Where(e => e.i_goods_pk == prestoreItem.i_item_pk && e.i_operation_type == 2 && e.v_guid == prestoreItem.v_dishes_key).ToList();
            emp_staff_info staffModel = null;
            foreach (var m in commissionLists)
            {
                staffModel = m_staffLists.FirstOrDefault(e => e.pk == m.i_staff_pk);//查询员工对象
                if (staffModel == null)
                {
                    continue;
                }
                switch (m.i_commission_type)
                {
                    case 0://0指定
                        // Types 0 and 1 append a localized label followed by a comma; types 2 to 5
                        // append fixed text without a comma.
                        prestoreItem.v_no_specify_guest_pk = prestoreItem.v_no_specify_guest_pk + staffModel.pk + ",";
                        prestoreItem.v_no_specify_guest_no = prestoreItem.v_no_specify_guest_no + staffModel.v_no + ",";
                        prestoreItem.v_no_specify_guest_name = prestoreItem.v_no_specify_guest_name + staffModel.v_name + ",";
                        prestoreItem.v_waiter_status += LanauageManager.GetStringByKey("dictionaryname_string_fwkzt", "服务员开钟") + ",";
                        break;

                    case 1://1点钟
                        prestoreItem.v_specify_guest_pk = prestoreItem.v_specify_guest_pk + staffModel.pk + ",";
                        prestoreItem.v_specify_guest_no = prestoreItem.v_specify_guest_no + staffModel.v_no + ",";
                        prestoreItem.v_specify_guest_name = prestoreItem.v_specify_guest_name + staffModel.v_name + ",";
                        prestoreItem.v_waiter_status += LanauageManager.GetStringByKey("dictionaryname_string_dzkzt", "点钟开钟") + ",";
                        break;

                    case 2://2加钟
                        prestoreItem.v_overtime_pk = prestoreItem.v_overtime_pk + staffModel.pk + ",";
                        prestoreItem.v_overtime_no = prestoreItem.v_overtime_no + staffModel.v_no + ",";
                        prestoreItem.v_overtime_name = prestoreItem.v_overtime_name + staffModel.v_name + ",";
                        prestoreItem.v_waiter_status += "加钟沽钟";
                        break;
                    case 3://3召请
                        prestoreItem.v_call_clock_pk = prestoreItem.v_call_clock_pk + staffModel.pk + ",";
                        prestoreItem.v_call_clock_no = prestoreItem.v_call_clock_no + staffModel.v_no + ",";
                        prestoreItem.v_call_clock_name = prestoreItem.v_call_clock_name + staffModel.v_name + ",";
                        prestoreItem.v_waiter_status += "召请收到";
                        break;

                    case 4://4轮牌
                        prestoreItem.v_select_clock_pk = prestoreItem.v_select_clock_pk + staffModel.pk + ",";
                        prestoreItem.v_select_clock_no = prestoreItem.v_select_clock_no + staffModel.v_no + ",";
                        prestoreItem.v_select_clock_name = prestoreItem.v_select_clock_name + staffModel.v_name + ",";
                        prestoreItem.v_waiter_status += "轮牌收到";
                        break;
                    case 5://增钟
                        prestoreItem.v_addbell_clock_pk = prestoreItem.v_addbell_clock_pk + staffModel.pk + ",";
                        prestoreItem.v_addbell_clock_no = prestoreItem.v_addbell_clock_no + staffModel.v_no + ",";
                        prestoreItem.v_addbell_clock_name = prestoreItem.v_addbell_clock_name + staffModel.v_name + ",";
                        prestoreItem.v_waiter_status += "增钟收到";
                        break;
                }
            }
        }

        /// <summary>
        /// 填充解结帐明细
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        void fixedBillOrderItem(bill_order_item e, bill_recheckout_items i)
        {
            // Copies an order item field by field into a re-checkout item. If either argument is
            // null, nothing happens. The creation time is set to now rather than copied.
            if (e == null || i == null)
            {
                return;
            }
            i.v_bill_no = e.v_bill_no;
            i.i_delete = e.i_delete;
            i.i_discount = e.i_discount;
            i.i_goods_pk = e.i_goods_pk;
            i.i_goods_type = e.i_goods_type;
            i.i_operator_pk = e.i_operator_pk;
            i.i_order_operator_name = e.i_order_operator_name;
            i.i_order_operator_pk = e.i_order_operator_pk;
            i.i_return_item_status = e.i_return_item_status;
            i.i_return_operator_pk = e.i_return_operator_pk;
            i.i_return_status = e.i_return_status;
            i.i_status = e.i_status;
            i.i_type_pk = e.i_type_pk;
            i.t_create_time = DateTime.Now;
            i.t_order_operator_time = e.t_order_operator_time;
            i.t_return_operator_time = e.t_return_operator_time;
            i.v_assistant_code = e.v_assistant_code;
            i.v_commission_staff_name = e.v_commission_staff_name;
            i.v_commission_staff_pk = e.v_commission_staff_pk;
            i.v_goods_name = e.v_goods_name;
            i.v_goods_no = e.v_goods_no;
            i.v_guid = e.v_guid;
            i.v_mark = e.v_mark;
            i.v_operator_name = e.v_operator_name;
            i.v_pinyin_code = e.v_pinyin_code;
            i.v_return_operator_name = e.v_return_operator_name;
            i.v_room_name = e.v_room_name;
            i.v_room_no = e.v_room_no;
            i.v_specs = e.v_specs;
            i.v_type_name = e.v_type_name;
            i.v_unit_name = e.v_unit_name;


            i.f_amount = e.f_amount;
            i.f_gross_profit = e.f_gross_profit;
            i.f_integral = e.f_integral;
            i.f_member_price = e.f_member_price;
            i.f_modify_price = e.f_modify_price;
            i.f_price = e.f_price;
            i.f_purchase_price = e.f_purchase_price;
            i.f_total_money = e.f_total_money;
        }

        /// <summary>
        /// Reverses the bill's payments. With no payment rows it returns at once, so the
        /// order-level member reversal is skipped as well. Otherwise it clears existing re-checkout
        /// payment rows and reverses the order's member consumption. Each payment is then copied to
        /// a re-checkout payment row and undone by kind: member card balance, voucher balance, or
        /// charge account for type 3.
        /// </summary>
        void fixedPayInfo(string ddNo, bill_order_data orderModel)
        {

            if (string.IsNullOrEmpty(ddNo))
            {
                return;
            }
            var paymentModel = BillsManager.Instance.GetBillPaymentModelList(ddNo);
            if (paymentModel == null || paymentModel.Count == 0)
            {
                return;
            }
            ReCheckOutManager.Instance.DeleteRecheckoutPay(ddNo);
            // isClearOrder true makes MemberDeductionSub find the consumption row through
            // getHyxfModelNoMoney. The per-payment card refunds below pass false and use
            // getHyxfModel.
            if (!string.IsNullOrEmpty(orderModel.v_member_card))
            {
                MemberDeductionSub(orderModel.v_no, orderModel.v_member_card, orderModel.v_member_no, true);
            }

            List<mem_discount_coupon> memCouponModelList = new List<mem_discount_coupon>();
            bill_recheckout_payment recheckPayModel = null;
            mem_data switchMemData = null;
            foreach (var m in paymentModel)
            {
                recheckPayModel = new bill_recheckout_payment();
                recheckPayModel.f_amount = m.f_amount;
                recheckPayModel.f_shishou_money = m.f_realized_income_money;
                recheckPayModel.f_yingshou_money = m.f_should_income_money;
                recheckPayModel.f_zhaoling_money = m.f_change_money;
                recheckPayModel.i_fjz = m.i_return_checkout;
                recheckPayModel.i_operator_pk = m.i_operator_pk;
                recheckPayModel.i_shouyin_pk = m.i_cashierway_pk;
                recheckPayModel.t_time = m.t_time;
                recheckPayModel.v_dd_no = m.v_bill_no;
                recheckPayModel.v_juan_name = m.v_ticket_name;
                recheckPayModel.v_juan_no = m.v_ticket_no;
                recheckPayModel.v_operator_name = m.v_operator_name;
                recheckPayModel.v_shouyin_name = m.v_cashierway_name;
                recheckPayModel.v_zhifu_type = m.v_zhifu_type;
                ReCheckOutManager.Instance.AddRecheckoutPay(recheckPayModel);
                recheckPayModel = null;
                if (m.v_zhifu_type == ElmeVia.Modules.EnumDefinition.PaymentWay.StrPaymentType_MembershipCard && !string.IsNullOrEmpty(m.v_member_no))
                {
                    //退还会员余额操作
                    MemberDeductionSub(m.v_bill_no, m.v_member_card_no, m.v_member_no, false);
                }

                // A voucher payment is added back to the member's coupon balance, e.g. a balance
                // of 50 plus a 20 payment gives 70, and a matching record is queued for the center
                // sync. i_cashierway_pk must have a value. switchMemData ends up holding the
                // member of the last voucher handled.
                if (m.v_zhifu_type == ElmeVia.Modules.EnumDefinition.PaymentWay.StrPaymentType_Vouchers && !string.IsNullOrEmpty(m.v_member_card_no))
                {
                    var discountInfoData = MemberProfileManager.Instance.GetMemDiscountCouponModel(m.i_cashierway_pk.Value, m.v_member_card_no);
                    if (discountInfoData != null)
                    {
                        var logMesg = string.Format("操作员：{0}工号:{1}，由重结帐操作单折扣券关联退换金额！来源券：{2},券号 ：{3}散客卡号 :{4}退换金额 :{5}原金额 :{6}现金额 :{7}", PublicVariables.CurrentUser.v_name,
                                           PublicVariables.CurrentUser.v_no, m.v_cashierway_name, m.v_ticket_no, m.v_member_card_no, m.f_amount, discountInfoData.f_amount, discountInfoData.f_amount + m.f_amount);
                        LogManager.SystemLogger.InsertLoggerToSystem("会员管理", logMesg, 0);
                        discountInfoData.f_amount += m.f_amount;
                        MemberProfileManager.Instance.UpdateMemDiscountCoupon(discountInfoData);
                        switchMemData = MemberProfileManager.Instance.getZLModelByCardNoModel(m.v_member_card_no);
                        var memCouponModel = new mem_discount_coupon();
                        memCouponModel.f_amount = m.f_amount;
                        memCouponModel.i_discount_coupon_pk = m.i_cashierway_pk;
                        memCouponModel.v_mem_card_no = m.v_member_card_no;
                        memCouponModel.t_create_time = DateTime.Now;
                        memCouponModel.i_operater_pk = PublicVariables.CurrentUser.pk;
                        memCouponModel.v_operater = PublicVariables.CurrentUser.v_name;
                        memCouponModelList.Add(memCouponModel);
                    }
                }

                //等于3 是为了取消预存款储值操作使用的
                if (m.i_type == 3)
                {
                    fixedGZData(m);
                }

            }
            // All queued coupon records go to the center in one call for switchMemData. If that
            // call fails, each local coupon matched by coupon key is lowered again by its amount,
            // undoing the increase above.
            if (memCouponModelList != null && memCouponModelList.Count > 0)
            {
                if (!MemberManager.MemberManager.IsUpdateMemberProfileCoupon(switchMemData, memCouponModelList, 0))
                {
                    var dbData = MemberProfileManager.Instance.GetMemDiscountCouponListByMemCardNo(switchMemData.v_card_no);
                    if (dbData != null && dbData.Count > 0)
                    {
                        foreach (var m in memCouponModelList)
                        {
                            var memCoupon = dbData.FirstOrDefault(e => e.i_discount_coupon_pk == m.i_discount_coupon_pk);
                            if (memCoupon == null)
                            {
                                continue;
                            }
                            memCoupon.f_amount = memCoupon.f_amount - m.f_amount;
                            MemberProfileManager.Instance.UpdateMemDiscountCoupon(memCoupon);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 会员扣费操作
        /// </summary>
        private void MemberDeductionSub(string ddNO, string cardNo, string MemNo, Boolean isClearOrder)
        {
            // Refunds a member's payment for a bill. The member is refreshed from the center, and
            // the consumption row is reversed into the card balances and points. The result is
            // pushed to the center and then stored locally, and the consumption and point records
            // are deleted. It returns without changes when the center query fails, when no member
            // or consumption row is found, or when the center update fails.
            decimal memSubDeposit = 0, memSubMoney = 0;

            //从中心获取最新会员信息
            if (!MemberManager.MemberManager.SelectWebMemberInfo(cardNo, 1, true))
            {
                LogManager.SystemLogger.InsertLoggerToSystem("会员结账", "从中心查询失败:" + cardNo + "\r\n不允许结算当前单号:" + ddNO, 0);
                return;
            }
            var memCardMo = MemberProfileManager.Instance.getZLModelByCardNoAndNo(cardNo, MemNo);
            if (memCardMo == null)
            {
                return;
            }
            var memConsumptionmodel = isClearOrder ? MemberProfileManager.Instance.getHyxfModelNoMoney(ddNO, cardNo) : MemberProfileManager.Instance.getHyxfModel(ddNO, cardNo);

            if (memConsumptionmodel == null)
            {
                return;
            }


            //如果是储值账单而且已经消费为什么是解结账减去currentqk的金额
            memCardMo.f_current_qk_money = memCardMo.f_current_qk_money - memConsumptionmodel.f_bc_qk_money;
            // If removing this bill's outstanding amount takes the debt below zero, the excess
            // goes into the stored-money refund and the debt is set to 0. For example, a debt of
            // 30 minus 50 gives -20, so f_sc_money grows by 20.
            if (memCardMo.f_current_qk_money < 0)
            {
                memConsumptionmodel.f_sc_money -= memCardMo.f_current_qk_money;
                memCardMo.f_current_qk_money = 0;
            }


            // memSubDeposit is the refund (stored plus gift money), and memSubMoney is the total
            // before the refund; both are passed to the SMS. For example, a total of 100 with a
            // refund of 40 plus 10 gives 50, 100 and a new total of 150. These .Value calls throw
            // if the fields are null.
            memSubDeposit = memConsumptionmodel.f_sc_money.Value + memConsumptionmodel.f_zs_money.Value;
            memSubMoney = memCardMo.f_total_money.Value;
            memCardMo.f_sc_money += memConsumptionmodel.f_sc_money;
            memCardMo.f_zs_money += memConsumptionmodel.f_zs_money;
            memCardMo.f_total_money += memConsumptionmodel.f_sc_money + memConsumptionmodel.f_zs_money;
            //计算会员积分

            memCardMo.f_total_jifen = memCardMo.f_total_jifen - memConsumptionmodel.f_jifen;
            // The center is updated first. On failure the local member data is left unchanged and
            // the consumption row is kept.
            if (!MemberManager.MemberManager.IsUpdateWebMemberInfo(memCardMo, false))
            {
                LogManager.SystemLogger.InsertLoggerToSystem("会员结账", "会员名称" + memCardMo.v_name + "卡号:" + memCardMo.v_card_no + "的最新信息无法同步到中心\r\n单号:" + ddNO, 0);
                return;
            }
            MemberProfileManager.Instance.UpdateMemMoney(memCardMo);
            WebServiceManager.Instance.UpdateBossWebMemberInfo(memCardMo.v_card_no);
            ////更新会员基本积分信息
            MemberProfileManager.Instance.UpdateMemJiFen(memCardMo);
            MemberProfileManager.Instance.hyXfDelete(memConsumptionmodel.pk);
            IntegralManager.Instance.hyJfDeleteByDDNoAndHyNo(MemNo, ddNO);

            using (var ctx = new zenraren_vip_proEntitiesConn())
            {
                MemberManager.MemberManager.Instance.addMemberOperatorRecord(memCardMo, MemberProfileManager.MemberOperationType.MemberOperationTypeFJZPayment, ctx, memConsumptionmodel.f_total_money.Value, memCardMo.v_remark, memConsumptionmodel.f_sc_money.Value, memConsumptionmodel.f_zs_money.Value, memConsumptionmodel.f_total_money.Value, 0);
                ctx.SaveChanges();
            }

            // The SMS is sent only when i_send_sms is 0.
            if (memCardMo.i_send_sms == 0)
            {
                List<mem_data> memLists = new List<mem_data>();
                memLists.Add(memCardMo);
                SMSFunctionManager.SendSMSNofityForSpecialSMS(memLists, memSubDeposit, memSubMoney, SMSType.ReverseCheckoutSMS);
            }

        }

        /// <summary>
        /// Copies the bill's checkout record into a re-checkout info row after clearing any earlier
        /// one for the bill. It must run before DeleteBillCheckoutInfo removes that record; if the
        /// record is already gone, it does nothing.
        /// </summary>
        void fixedPayRecord(string dd_no)
        {
            if (string.IsNullOrEmpty(dd_no))
            {
                return;
            }
            var orderModel = BillsManager.Instance.GetBillCheckoutInfoModel(dd_no);
            if (orderModel == null)
            {
                return;
            }
            ReCheckOutManager.Instance.DeleteRecheckoutInfo(dd_no);
            var info = new bill_recheckout_info();
            info.f_miandan_money = orderModel.f_free_bill_money;
            info.f_moling_money = orderModel.f_moling_money;
            info.f_service_money = orderModel.f_service_money;
            info.f_shishou_money = orderModel.f_actual_income_money;
            info.f_yingshou_money = orderModel.f_receivable_money;
            info.f_youhui_money = orderModel.f_concessions_money;
            info.f_zengsong_money = orderModel.f_give_money;
            info.f_zhaoling_money = orderModel.f_change_money;
            info.f_zhekou_money = orderModel.f_discount_money;
            info.i_delete = 0;
            info.i_donate_kind = orderModel.i_concessions_kind;
            info.i_operator_pk = orderModel.i_operator_pk;
            info.i_status = orderModel.i_status;
            info.i_youhui_pk = orderModel.i_youhui_pk;
            info.t_create_time = orderModel.t_create_time;
            info.t_tuidan_time = orderModel.t_tuidan_time;
            info.v_bills_no = orderModel.v_bills_no;
            info.v_dd_no = orderModel.v_bills_no;
            info.v_hy_no = orderModel.v_member_no;
            info.v_mark = orderModel.v_mark;
            info.v_operator_name = orderModel.v_operator_name;
            info.v_youhui_name = orderModel.v_youhui_name;
            info.v_youhui_operator_name = orderModel.v_youhui_operator_name;
            ReCheckOutManager.Instance.AddRecheckoutInfo(info);
        }

        /// <summary>
        /// 处理挂账
        /// </summary>
        /// <param name="item"></param>
        public void fixedGZData(bill_payment item)
        {

            //订单不存在直接返回
            var xyModel = ProtocolAccountManager.Instance.GetXYDDModel(item.v_bill_no);
            // Handles the charge-account reversal for a payment of type 3. With no account order
            // for the bill, it does nothing.
            if (xyModel == null)
            {
                return;
            }
            //如果订单是直接挂账则删除挂账信息
            if (xyModel.i_gztype == 0 || !WebServiceManager.Instance.isAllowUpload())
            {
                ProtocolAccountManager.Instance.DeleteXYDD(xyModel.pk);
                return;
            }

            //如果订单不为0则在中心做余额的相关减法操作
            string errorBack = "";
            // A failed center query is only logged; the debt reversal below still runs on the
            // local member copy.
            if (!WebServiceManager.Instance.SelectWebMemberInfo(item.v_member_card_no, 1, ref errorBack))
            {
                //查询中心会员信息失败
                string logMes = string.Format("操作员：{0}工号:{1}，通过卡号：{2}查询中心会员信息失败！原因：{3}.账单号：{4}", PublicVariables.CurrentUser.v_name,
                    PublicVariables.CurrentUser.v_no, item.v_member_card_no, errorBack, item.v_bill_no);
                LogManager.SystemLogger.InsertLoggerToSystem("会员管理", logMes, 0);
            }
            // The member is found by the account order's f_pk, which must have a value. The
            // member's debt is reduced by the account amount, e.g. 300 minus 120 leaves 180.
            var memberInfo = MemberProfileManager.Instance.getZLModel(xyModel.f_pk.Value);
            if (memberInfo != null)
            {
                memberInfo.f_current_qk_money = memberInfo.f_current_qk_money - xyModel.f_xy_money;
                if (WebServiceManager.Instance.isAllowUpload())
                {
                    errorBack = "";
                    // The local balance is written only when the central update succeeds, or when
                    // uploads are off.
                    if (WebServiceManager.Instance.UpdateWebMemberInfo(memberInfo, null, ref errorBack, false))
                    {
                        MemberProfileManager.Instance.UpdateMemMoney(memberInfo);
                        WebServiceManager.Instance.UpdateBossWebMemberInfo(memberInfo.v_card_no);
                    }

                }
                else
                {
                    MemberProfileManager.Instance.UpdateMemMoney(memberInfo);
                    WebServiceManager.Instance.UpdateBossWebMemberInfo(memberInfo.v_card_no);
                }
            }
            //取消账单操作
            ProtocolAccountManager.Instance.billDeleteXYDD(xyModel.pk);
        }
        /// <summary>
        /// Sums the negated totals of the bill's type 1 and type 3 order items, e.g. totals of -40
        /// and -15 give 55. A line with a null total throws on .Value.
        /// </summary>
        private decimal calcPreStoreItemPaykind(bill_order_data e)
        {
            decimal moneyAmout = 0;
            var orderItem = BillsManager.Instance.GetBillOrderItemModelList(e.v_no);
            if (orderItem.Count > 0 && orderItem != null)
            {

                foreach (var m in orderItem)
                {
                    //退商品操作
                    if (m.i_order_item_type == 1 || m.i_order_item_type == 3)
                    {
                        moneyAmout += -m.f_total_money.Value;
                    }
                }
            }
            return moneyAmout;
        }
    }
}
