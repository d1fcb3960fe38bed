/*
 * Runs a whole checkout as one method of the partial CheckoutManager. It picks or creates the
 * order row, then builds payments, checkout info, deposits, timed-rule, equipment and
 * payment-order rows through the class's save helpers. All of these are written in one database
 * transaction, together with member charging, time deductions and a member audit. After Commit it
 * moves on to SMS, receipt printing, the cash drawer, remind-table and active-bill cleanup,
 * boss-server notification and a spoken summary, most of them in their own try blocks. It reads
 * instance state prepared before the call (m_OrderDataModel, checkoutType, the hand, room and
 * order lists, discount amounts) and changes several of these fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.PointManagement;
using GarviTro.BLL.SystemManagement;
using VeltaVia.Modules.CommissionManger;
using VeltaVia.Modules.Common;
using CommonFunction = VeltaVia.Modules.Common.CommonFunction;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.OutsideDevice;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.RulesManager;
using ElmeVia.Modules.WebManager;
using GarviTro.BLL.BossManagerment;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules.ServiceManager;
using ElmeVia.Modules.CheckOutPrint.CheckOutPrintManager;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Modules.ItemsManager;
using QuaviNex.Log;
using QuaviNex.Common;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.SMSFunction;

namespace VeltaVia.Modules.CheckoutManager
{
    public partial class CheckoutManager
    {
        ///不重复点击操作
        /// <summary>
        /// 不重复点击操作
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        private bool NotRepeatClickAction(Action action , SpecialPayment specialPayment = SpecialPayment.SpecialPaymentNormalBills)
        {
            // Its return value is ignored; the call runs before any order or payment data for this
            // checkout is built.
            MemberManager.MemberManager.IsMemberCheckoutRollbackRequest();
            PublicVariables.LastOperdateTime = System.DateTime.Now;
            // Starts true and is overwritten by orderBillsDeductionTimes inside the transaction;
            // it becomes false only on that failure or when the transaction throws, and it is what
            // the method returns at the end.
            bool checkOutResult_ = true;
            // Clears any handler previously assigned to the smart-lock read delegate before the
            // checkout proceeds.
            PublicDelegate.ReadSmartLockCompletedEvent = null;
            // checkParam first receives the member type model, integral and the two rule amounts,
            // then is passed by ref to savePayment; the member calls inside the transaction read
            // it from there.
            CheckoutMemberParam checkParam = new CheckoutMemberParam();
            // Request body for the member audit: coupon pay lines, the member step and the
            // deduction step add entries by ref, and the whole dictionary is serialized to JSON
            // for IsMemberCheckoutRequest before the final save.
            Dictionary<string, object> webMemberByConfirmCheckoutDic = new Dictionary<string, object>();
            bill_order_data orderDataResult = null;
            // Three cases pick the order row that everything below is tied to: no loaded order
            // means a fresh one from saveOrderBills; a now-payment checkout creates a new batch
            // order from the loaded one; any other type reuses the loaded order itself.
            if (m_OrderDataModel == null)
            {
                orderDataResult = this.saveOrderBills();
                // Forced to Normal whenever no order was loaded, so every later now-payment branch
                // can rely on m_OrderDataModel being non-null.
                checkoutType = CheckoutType.CheckoutTypeNormal;
                CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：保存订单---结束");
            }
            else
            {
                ///立即付款的情况
                if (checkoutType == CheckoutType.CheckoutTypeNowPayment)
                {
                    //生成新的订单
                    orderDataResult = BatchOrderManager.CreateBatchOrder(m_OrderDataModel);
                    // The batch order copies room and hand identity from the loaded order;
                    // i_room_pk, i_room_type_pk and i_hand_pk are read through .Value, so all
                    // three must have values for a now-payment checkout.
                    orderDataResult.v_room_name = m_OrderDataModel.v_room_name;
                    orderDataResult.i_room_pk = m_OrderDataModel.i_room_pk.Value;
                    orderDataResult.i_room_type_pk = m_OrderDataModel.i_room_type_pk.Value;
                    orderDataResult.i_hand_pk = m_OrderDataModel.i_hand_pk.Value;
                    orderDataResult.v_hand_no = m_OrderDataModel.v_hand_no;
                    orderDataResult.v_hand_name = m_OrderDataModel.v_hand_name;
                    orderDataResult.v_room_no = m_OrderDataModel.v_room_no;
                    orderDataResult.i_status = 2;
                    // Pointing CurrentBillsNo at the new batch order makes the payment-batch
                    // lookup, the SMS lookups and the audit log lines refer to the new order, not
                    // the loaded one.
                    OrderBillManager.CurrentBillsNo = orderDataResult.v_no;
                }
                else
                {
                    // Fills a missing room number from the room table when only the room key is
                    // set; a null or zero key, or no matching room, leaves v_room_no null.
                    if (m_OrderDataModel.v_room_no == null && m_OrderDataModel.i_room_pk != null && m_OrderDataModel.i_room_pk != 0)
                    {
                        base_room_Info roomInfoModel = RoomInfoManager.Instance.GetRoomInfoModel(m_OrderDataModel.i_room_pk.Value);
                        if (roomInfoModel != null)
                        {
                            m_OrderDataModel.v_room_no = roomInfoModel.v_no;
                        }
                    }
                    orderDataResult = m_OrderDataModel;
                    // A reused order is its own relevance record: v_relevance_no receives the
                    // order's own number.
                    orderDataResult.v_relevance_no = m_OrderDataModel.v_no;
                }
            }
            // Member validation runs before the database transaction is opened; a failed
            // IsWebMemberInfo check returns false at once, before any payment rows are built.
            if (MemberManager.MemberManager.MemberData != null)
            {
                if (!MemberManager.MemberManager.IsWebMemberInfo(ref MemberManager.MemberManager.MemberData))
                {
                    return false;
                }
                CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：获取会员资料---开始");
                // The member row is reloaded by pk, so the number, name and card copied onto the
                // order come from the freshly loaded profile rather than the instance held until
                // now.
                MemberManager.MemberManager.MemberData = MemberProfileManager.Instance.getZLModel(MemberManager.MemberManager.MemberData.pk);
                CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：获取会员资料---结束");
                orderDataResult.v_member_no = MemberManager.MemberManager.MemberData.v_no;
                orderDataResult.v_member_name = MemberManager.MemberManager.MemberData.v_name;
                orderDataResult.v_member_card = MemberManager.MemberManager.MemberData.v_card_no;
                // The member type model is what getMemberIntegral works from; the two rule amounts
                // are copied from instance fields so the member calls inside the transaction
                // receive them through checkParam.
                checkParam.lxModel = MemberProfileManager.Instance.getLxModel(MemberManager.MemberManager.MemberData.v_hy_lx_no);
                checkParam.jifen = getMemberIntegral(checkParam.lxModel);
                checkParam.jfgzbjrjfMoney = jfgzbjrjfMoney;
                checkParam.jfgzjrjfMoney = jfgzjrjfMoney;
                CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：会员积分参数---结束");
            }
            // orderRemark overwrites any remark already on a reused order.
            orderDataResult.v_mark = orderRemark;
            decimal returnResult = 0;
            // The batch number is looked up for whatever CurrentBillsNo holds at this point, so in
            // a now-payment checkout it belongs to the new batch order; the same number goes to
            // payments, checkout info, item collection and printing.
            int FKPCBatch = BillsManager.Instance.getFKPCBatch(OrderBillManager.CurrentBillsNo);
            CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：付款批次---结束");

            // These four lists start empty and are filled by savePayment through ref: coupon use
            // records are inserted, coupon and verification rows are saved as modified, and
            // goodTimesCouponsList feeds the coupon pay lines sent to the web service.
            List<sale_coupons_use_record> saleCouponsRecordList = new List<sale_coupons_use_record>();
            List<mem_discount_coupon> updateCouponsList = new List<mem_discount_coupon>();
            List<mem_discount_coupon> goodTimesCouponsList = new List<mem_discount_coupon>();
            List<bill_coupon_verification_record> couponVerificationRecordList = new List<bill_coupon_verification_record>();

            // savePayment also sets returnResult, which the reminder text mentions when above
            // zero, and can set checkParam.memPayMoney, which decides between member charging and
            // integral-only handling.
            List<bill_payment> paymentModelList = this.savePayment(orderDataResult, ref returnResult,ref checkParam, ref saleCouponsRecordList, FKPCBatch, ref updateCouponsList, ref goodTimesCouponsList, ref couponVerificationRecordList);
            CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：保存付款方式---结束");

            bill_order_data_jfzd billOrderDataJfzdModel = null;
            // saveCheckoutInfo receives the order by ref and may replace it; it may also produce a
            // bill_order_data_jfzd row, which is inserted only when not null.
            bill_checkout_info checkOutInfoModel = this.saveCheckoutInfo(paymentModelList, ref orderDataResult, returnResult, specialPayment, ref billOrderDataJfzdModel,FKPCBatch);
            CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：保存结账信息---结束");

            // Deposits are built from the order passed by ref, so they use whatever order
            // saveCheckoutInfo left in orderDataResult.
            List<bill_deposit_data> depositDataList = this.saveDepositList(ref orderDataResult);
            CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：保存押金---结束");

            List<bill_order_item> orderItemList = null;
            List<bill_order_emp_time_rules> orderTeachandRegineEmpModelList = new List<bill_order_emp_time_rules>();
            // Each timed employee rule is moved onto this order and set to i_ztjf 1 and i_state 1;
            // t_zanting_time is stamped only when i_ztjf was still 0, so a rule already at 1 keeps
            // its earlier time. The rows are saved as modified inside the transaction.
            if (m_empTimeRulesInfoList != null && m_empTimeRulesInfoList.Count > 0)
            {
                foreach (var item in m_empTimeRulesInfoList)
                {
                    item.v_dd_no = orderDataResult.v_no;
                    if (item.i_ztjf == 0)
                    {
                        item.t_zanting_time = DateTime.Now;
                    }
                    item.i_ztjf = 1;
                    item.i_state = 1;
                    orderTeachandRegineEmpModelList.Add(item);
                }
            }
            // Only the record model of each equipment entry is kept; each one gets this order's
            // number inside the transaction before being saved as modified.
            List<base_equipment_record> equipmentModelList = new List<base_equipment_record>();

            if (m_equipmentInfoList != null && m_equipmentInfoList.Count > 0)
            {
                foreach (var item in m_equipmentInfoList)
                {
                    equipmentModelList.Add(item.EquipmentRecordModel);
                }
            }
            // Collects payment-order rows that are moved onto this order: for an ordinary
            // checkout, those of every other order in m_billOrderDataList, skipping the current
            // order's own number; for a now-payment checkout, the payOrdersData of each
            // non-deposit payment way whose i_payment_type is 15.
            List<zenraren_pay_orders> allPayOrdersList = new List<zenraren_pay_orders>();
            if (checkoutType != CheckoutType.CheckoutTypeNowPayment)
            {
                if (m_billOrderDataList != null && m_billOrderDataList.Count > 0)
                {
                    List<zenraren_pay_orders> payOrderagainList = null;
                    foreach (var item in m_billOrderDataList)
                    {
                        if (item.v_no == orderDataResult.v_no)
                        {
                            continue;
                        }
                        payOrderagainList = ZENRARENPaymentManager.Instance.getDDModelList(item.v_no);
                        if (payOrderagainList != null && payOrderagainList.Count > 0)
                        {
                            allPayOrdersList.AddRange(payOrderagainList);
                        }
                    }
                }
            }
            else
            {
                if (checkOutPaymentWayList != null && checkOutPaymentWayList.Count > 0)
                {
                    foreach (var item in checkOutPaymentWayList)
                    {
                        if (!item.IsCashPledge && item.baseCashierWay != null && item.baseCashierWay.i_payment_type == 15 && item.payOrdersData != null)
                        {
                            allPayOrdersList.Add(item.payOrdersData);
                        }
                    }
                }
            }
            CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：汇总付款订单---结束");
            StringBuilder sbCheckRemindVoice = new StringBuilder();
            // It does not receive the transaction's context and runs before the transaction is
            // opened.
            setCheckOutEmpInfoStatus(orderDataResult);
            CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：更新员工状态---结束");
            // Adds paused durations to orders whose hands or rooms are paused. Hands take
            // precedence, and rooms are used only when the hand list is null or empty. Now-payment
            // checkouts skip this.
            if (checkoutType != CheckoutType.CheckoutTypeNowPayment)
            {
                if (m_handInfoList != null && m_handInfoList.Count > 0)
                {
                    foreach (base_hand_info handInfo in m_handInfoList)
                    {
                        // Skips hands that are not paused (i_ztjf 0) or whose i_op_type is 1; for
                        // the others, t_zanting_time must have a value.
                        if (handInfo.i_ztjf == 0 || handInfo.i_op_type == 1)
                        {
                            continue;
                        }
                        bill_order_data tempOrderData = m_billOrderDataList.FirstOrDefault(p => p.v_no == handInfo.v_dd_no);
                        if (tempOrderData == null)
                        {
                            continue;
                        }
                        // getZtjfsc's value for the pause start is added to the order's running
                        // i_ztjfsc, e.g. 10 stored plus 15 gives 25. When that order is the one
                        // being checked out, the total is copied to orderDataResult, which may be
                        // a separate object from the list entry.
                        tempOrderData.i_ztjfsc = tempOrderData.i_ztjfsc + PaymentRuleManager.getZtjfsc(handInfo.t_zanting_time.Value);
                        if (tempOrderData.v_no == orderDataResult.v_no)
                        {
                            orderDataResult.i_ztjfsc = tempOrderData.i_ztjfsc;
                        }
                    }
                }
                else if (m_roomInfoList != null && m_roomInfoList.Count > 0)
                {
                    // Same accumulation as for hands, applied to paused rooms when no hands were
                    // given.
                    foreach (base_room_Info roomInfo in m_roomInfoList)
                    {
                        if (roomInfo.i_ztjf == 0 || roomInfo.i_op_type == 1)
                        {
                            continue;
                        }
                        bill_order_data tempOrderData = m_billOrderDataList.FirstOrDefault(p => p.v_no == roomInfo.v_dd_no);
                        if (tempOrderData == null)
                        {
                            continue;
                        }
                        tempOrderData.i_ztjfsc = tempOrderData.i_ztjfsc + PaymentRuleManager.getZtjfsc(roomInfo.t_zanting_time.Value);
                        if (tempOrderData.v_no == orderDataResult.v_no)
                        {
                            orderDataResult.i_ztjfsc = tempOrderData.i_ztjfsc;
                        }
                    }
                }
            }


            // Filled by the commission save inside the transaction; declared outside the try so
            // the catch can delete those records one by one, locally and, when pk is positive, on
            // the web service.
            List<emp_commission_record> commissionRecord = null;

            // Everything between BeginTransaction and Commit is saved through this one context; an
            // early return inside these using blocks leaves without Commit, so the transaction is
            // rolled back when disposed.
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                using (var trans = context.Database.BeginTransaction())
                {
                    try
                    {
                        // Coupon pay lines are built only when such coupons were used and
                        // uploading is allowed. Each coupon is matched to its cashier way by
                        // i_discount_coupon_pk, and coupons without a match are left out. Amounts
                        // use two decimals, e.g. 12.5 becomes "12.50".
                        if (goodTimesCouponsList != null && goodTimesCouponsList.Count > 0 && WebServiceManager.Instance.isAllowUpload())
                        {
                            //云服务
                            List<Dictionary<string, object>> paylist = new List<Dictionary<string, object>>();
                            List<base_cashier_way> cashierWayList = CashierWayManager.Instance.GetAllCouponsModelList();
                            if (cashierWayList != null && cashierWayList.Count > 0)
                            {
                                foreach (mem_discount_coupon coupons in goodTimesCouponsList)
                                {
                                    Dictionary<string, object> tempDic3 = new Dictionary<string, object>();
                                    base_cashier_way cashierWay = cashierWayList.FirstOrDefault(p => p.pk == coupons.i_discount_coupon_pk);
                                    if (cashierWay == null)
                                    {
                                        continue;
                                    }
                                    tempDic3.Add("pay_no", cashierWay.v_no);
                                    tempDic3.Add("pay_method", cashierWay.v_payment_way);
                                    tempDic3.Add("pay_wx_money", coupons.f_amount.Value.ToString("f2"));
                                    paylist.Add(tempDic3);
                                }
                            }
                            // The paylist entry is added even when it is empty, for example when
                            // no cashier ways are returned.
                            webMemberByConfirmCheckoutDic.Add("paylist", paylist);
                        }
                        // Items are collected through the transaction's context with the payment
                        // batch number; they are tied to this order and inserted further down.
                        orderItemList = this.orderBillsProduct(context,FKPCBatch);
                        CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：汇总消费项目---结束");
                        bool isSaveMemInfo = false;
                        if (MemberManager.MemberManager.MemberData != null)
                        {
                            checkParam.billPayment = paymentModelList;
                            // Net amount passed to the member step: needPay minus youhuiMoney,
                            // zhekouMoney, zengsongMoney, molingMoney, djqYHMoney and
                            // m_guestRoomYouHuiMoney, e.g. 100 - 10 - 5 - 0 - 0.5 - 4.5 - 0 = 80.
                            decimal allOrderBillMoney = this.needPay - this.youhuiMoney - this.zhekouMoney - this.zengsongMoney - molingMoney - this.djqYHMoney - m_guestRoomYouHuiMoney;
                            ///网络会员
                            if (checkParam.memPayMoney > 0)
                            {
                                // When the member pays part of the bill, memberCheckoutThread
                                // handles it within the context and its result decides whether to
                                // go on; otherwise only integral is recorded and the step counts
                                // as succeeded.
                                isSaveMemInfo = this.memberCheckoutThread(checkParam, allOrderBillMoney, context, ref webMemberByConfirmCheckoutDic);
                                CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：会员结账---结束");
                            }
                            else
                            {
                                MemberManager.MemberManager.Instance.MemberOnlyMemberIntegral(checkParam, allOrderBillMoney, this.IsSendBillSms, context, ref webMemberByConfirmCheckoutDic);
                                CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：会员积分---结束");
                                isSaveMemInfo = true;
                            }
                            // A failed member step returns false without Commit, so nothing
                            // written through the context so far is kept.
                            if (!isSaveMemInfo)
                            {
                                return false;
                            }
                        }

                        List<string> webMemberDDList = new List<string>();
                        bool isupdateOrder = false;
                        // A now-payment batch order is inserted and saved at once inside the
                        // transaction; isupdateOrder then sends it down the attach-as-modified
                        // path below instead of a second Add.
                        if (checkoutType == CheckoutType.CheckoutTypeNowPayment)
                        {
                            if (m_OrderDataModel != null)
                            {
                                isupdateOrder = true;
                                context.bill_order_data.Add(orderDataResult);
                                context.SaveChanges();
                                CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：保存立即付款订单---结束");
                            }
                        }

                        // Items with i_status 1 are left out of the item total but are still tied
                        // to this order, e.g. 30 (status 0), 20 (status 1) and 50 (status 0) give
                        // f_items_money 80. f_total_money must have a value for every counted
                        // item.
                        decimal allItemsMoney = 0;
                        foreach (bill_order_item orderItem in orderItemList)
                        {
                            if (orderItem.i_status != 1)
                            {
                                allItemsMoney = allItemsMoney + orderItem.f_total_money.Value;
                            }

                            orderItem.v_bill_no = orderDataResult.v_no;
                            webMemberDDList.Add(orderItem.v_guid);
                        }
                        // The order's money is the actual income from the checkout info, not the
                        // item total.
                        orderDataResult.f_money = checkOutInfoModel.f_actual_income_money;
                        orderDataResult.f_items_money = allItemsMoney;
                        // Commissions are saved with the member result, payments and timed rules;
                        // the saved records come back in commissionRecord so the catch can remove
                        // them if a later step throws.
                        CommissionManger.CommissionManger.Instance.chockoutSaveBillStaffItemCommission(isSaveMemInfo, paymentModelList, m_empTimeRulesInfoList, out commissionRecord);
                        CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：保存提成---结束");
                        ///更新订单结账状态
                        if (checkoutType != CheckoutType.CheckoutTypeNowPayment)
                        {
                            // Order status is updated only for ordinary checkouts; in a
                            // now-payment checkout the loaded order's status is not changed here.
                            this.UpDateBillsDDStatus(orderDataResult);
                            CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：更新订单状态---结束");
                        }


                        // A brand-new order is added; a reused or already-saved order is attached
                        // and marked modified. When i_recheckout is 0, its head count becomes the
                        // sum over m_billOrderDataList, e.g. 2 + 3 + 1 = 6.
                        if (m_OrderDataModel == null && !isupdateOrder)
                        {
                            context.bill_order_data.Add(orderDataResult);
                        }
                        else
                        {
                            if (orderDataResult.i_recheckout == 0 && m_billOrderDataList != null && m_billOrderDataList.Count > 0)
                            {
                                orderDataResult.i_people = m_billOrderDataList.Sum(b => b.i_people);
                            }

                            context.bill_order_data.Attach(orderDataResult);
                            context.Entry(orderDataResult).State = System.Data.Entity.EntityState.Modified;
                        }

                        if (billOrderDataJfzdModel != null)
                        {
                            context.bill_order_data_jfzd.Add(billOrderDataJfzdModel);
                        }
                        if (orderItemList != null && orderItemList.Count > 0)
                        {
                            context.bill_order_item.AddRange(orderItemList);
                        }
                        if (orderTeachandRegineEmpModelList != null && orderTeachandRegineEmpModelList.Count > 0)
                        {
                            // Attach followed by the Modified state marks every column changed, so
                            // the in-memory values of these rows overwrite what is stored.
                            foreach (var temp in orderTeachandRegineEmpModelList)
                            {
                                context.bill_order_emp_time_rules.Attach(temp);
                                context.Entry(temp).State = System.Data.Entity.EntityState.Modified;
                            }
                        }

                        if (equipmentModelList != null && equipmentModelList.Count > 0)
                        {
                            foreach (var temp in equipmentModelList)
                            {
                                temp.v_dd_no = orderDataResult.v_no;
                                context.base_equipment_record.Attach(temp);
                                context.Entry(temp).State = System.Data.Entity.EntityState.Modified;
                            }
                        }

                        if (couponVerificationRecordList != null && couponVerificationRecordList.Count > 0)
                        {
                            foreach (var model in couponVerificationRecordList)
                            {
                                context.bill_coupon_verification_record.Attach(model);
                                context.Entry(model).State = System.Data.Entity.EntityState.Modified;
                            }
                        }
                        ///修改子订单付款方式
                        if (allPayOrdersList != null && allPayOrdersList.Count > 0)
                        {
                            // Each moved payment-order row is logged with its old and new order
                            // numbers before v_dd_no is pointed at this order.
                            foreach (var item in allPayOrdersList)
                            {
                                SystemLogger.InsertLoggerToSystem(Constants.OperateError, string.Format("原订单编号:{0}  修改付款方式为新订单编号:{1}", item.v_dd_no, orderDataResult.v_no));
                                item.v_dd_no = orderDataResult.v_no;
                                context.zenraren_pay_orders.Attach(item);
                                context.Entry(item).State = System.Data.Entity.EntityState.Modified;
                            }
                        }
                        if (depositDataList != null && depositDataList.Count > 0)
                        {
                            context.bill_deposit_data.AddRange(depositDataList);
                        }
                        if (updateCouponsList != null && updateCouponsList.Count > 0)
                        {
                            foreach (var item in updateCouponsList)
                            {
                                context.mem_discount_coupon.Attach(item);
                                context.Entry(item).State = System.Data.Entity.EntityState.Modified;
                            }
                        }
                        // Payments and coupon use records are always inserted; an empty list adds
                        // nothing.
                        context.bill_payment.AddRange(paymentModelList);
                        context.sale_coupons_use_record.AddRange(saleCouponsRecordList);

                        #region 保存结账信息
                        // A checkout info row with a positive pk already exists and is updated;
                        // otherwise it is inserted.
                        if (checkOutInfoModel.pk > 0)
                        {
                            context.bill_checkout_info.Attach(checkOutInfoModel);
                            context.Entry(checkOutInfoModel).State = System.Data.Entity.EntityState.Modified;
                        }
                        else
                        {
                            context.bill_checkout_info.Add(checkOutInfoModel);
                        }
                        // orderBillsDeductionTimes may add deduction data to the audit dictionary;
                        // its result replaces checkOutResult_, and false rolls the transaction
                        // back before anything is committed.
                        checkOutResult_ = this.orderBillsDeductionTimes(context, ref webMemberByConfirmCheckoutDic);
                        CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：扣减次数---结束");

                        Thread.Sleep(500);
                        if (!checkOutResult_)
                        {
                            trans.Rollback();
                            return false;
                        }
                        // For a member checkout, the JSON of everything gathered in
                        // webMemberByConfirmCheckoutDic goes to IsMemberCheckoutRequest with the
                        // member and order number; false is logged and rolls back, and true is
                        // logged before the final save.
                        if (MemberManager.MemberManager.MemberData != null)
                        {
                            if (!MemberManager.MemberManager.IsMemberCheckoutRequest(JsonHelper.ToJson(webMemberByConfirmCheckoutDic), MemberManager.MemberManager.MemberData, orderDataResult.v_no))
                            {
                                string errorLog = string.Format("检测会员结账操作是否成功，本次结账会员审计，客户端传入值和服务端返回值不匹配，收银员：{0} {1},订单编号：{2},结账会员：{3},编号：{4}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, OrderBillManager.CurrentBillsNo, MemberManager.MemberManager.MemberData.v_name, MemberManager.MemberManager.MemberData.v_no);
                                SystemLogger.InsertLoggerToSystem(Constants.OperateError, errorLog);
                                trans.Rollback();
                                return false;
                            }
                            string successLog = string.Format("检测会员结账操作是否成功，本次结账会员审计，客户端传入值和服务端返回值一致,同时异常订单清除，收银员：{0} {1},订单编号：{2},结账会员：{3},编号：{4}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, OrderBillManager.CurrentBillsNo, MemberManager.MemberManager.MemberData.v_name, MemberManager.MemberManager.MemberData.v_no);
                            SystemLogger.InsertLoggerToSystem(Constants.OperateError, successLog);
                        }
                        #endregion

                        // SaveChanges sends all pending inserts and updates; none of them is
                        // committed until Commit on the next step.
                        context.SaveChanges();
                        CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：保存数据保存结账提交事务，并验证本次结账会员审计结果");
                        trans.Commit();
                        CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：保存数据保存结账提交事务，并验证本次结账会员审计结果---结束");

                        #region 保存完成后的相关业务逻辑处理
                        // The reminder text and log lines are built in their own try with an empty
                        // catch, so a failure here never reaches the outer catch, which rolls back
                        // and deletes the commission records.
                        try
                        {
                            if (MemberManager.MemberManager.MemberData != null)
                            {
                                // Three reminder flags choose the text. With none at "1", the text
                                // names each payment and the total. With any at "1", it starts
                                // with a completion phrase and adds the member and consumption
                                // details that further flags enable.
                                string sReminderForMemInfo = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkout_reminder_mem_info);
                                string sReminderForConsuption = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkout_reminder_consumption_info);
                                string sReminderForFinish = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkout_reminder_finish);

                                if (sReminderForMemInfo != "1" && sReminderForConsuption != "1" && sReminderForFinish != "1")
                                {
                                    string payWays = "";
                                    decimal MoneyCount = 0;
                                    foreach (bill_payment pay in paymentModelList)
                                    {
                                        if (pay.f_realized_income_money != null)
                                        {
                                            // Payments without realized income are skipped. Each
                                            // other payment adds its name followed by "1" to the
                                            // voice text and its amount, rounded to two places, to
                                            // the log list, e.g. "Cash,50.00,Card,30.50" after
                                            // trimming.
                                            decimal theMoney = Math.Round((decimal)pay.f_realized_income_money, 2);
                                            payWays += pay.v_cashierway_name + "," + theMoney.ToString() + ",";
                                            sbCheckRemindVoice.Append(pay.v_cashierway_name + "1");
                                            MoneyCount += (decimal)pay.f_realized_income_money;
                                        }
                                    }
                                    decimal theMoneyCount = Math.Round(MoneyCount, 2);
                                    // Removing ".00" drops a zero fraction, e.g. "80.00" becomes
                                    // "80" while "80.50" stays as it is.
                                    string theMoneyCountStr = theMoneyCount.ToString().Replace(".00", "");
                                    sbCheckRemindVoice.Append("共" + theMoneyCountStr + "元.");
                                    if (returnResult > 0)
                                    {
                                        decimal moling = Math.Round(returnResult, 2);
                                        string molingstr = moling.ToString().Replace(".00", "");
                                        sbCheckRemindVoice.Append("抹零" + molingstr + "元.");
                                    }
                                    // Trim removes the trailing comma the loop leaves behind.
                                    payWays = payWays.Trim(new char[] { ',' });

                                    SystemLogger.InsertLoggerToSystem(Constants.OperateError, "收银员" + PublicVariables.CurrentUser.v_name + " " + PublicVariables.CurrentUser.v_no + "确定结账！" + "订单：" + orderDataResult.v_no + " 收入：" + payWays + " \r\n");
                                }
                                else
                                {
                                    string payWays = "";
                                    decimal MoneyCount = 0;
                                    foreach (bill_payment pay in paymentModelList)
                                    {
                                        if (pay.f_realized_income_money != null)
                                        {
                                            decimal theMoney = Math.Round((decimal)pay.f_realized_income_money, 2);
                                            payWays += pay.v_cashierway_name + "," + theMoney.ToString() + ",";
                                            MoneyCount += (decimal)pay.f_realized_income_money;
                                        }
                                    }
                                    decimal theMoneyCount = Math.Round(MoneyCount, 2);
                                    string theMoneyCountStr = theMoneyCount.ToString().Replace(".00", "");
                                    payWays = payWays.Trim(new char[] { ',' });
                                    SystemLogger.InsertLoggerToSystem(Constants.OperateError, "收银员" + PublicVariables.CurrentUser.v_name + " " + PublicVariables.CurrentUser.v_no + "确定结账！" + "订单：" + orderDataResult.v_no + " 收入：" + payWays + " \r\n");
                                    sbCheckRemindVoice.Append("完成结账.");

                                    if (sReminderForMemInfo == "1")
                                    {
                                        string sReminderForMemberName = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkout_reminder_mem_name);
                                        if (sReminderForMemberName == "1")
                                        {
                                            // The member name is spoken only when both the
                                            // member-info flag and the name flag are "1".
                                            sbCheckRemindVoice.Append(MemberManager.MemberManager.MemberData.v_name);
                                        }
                                    }
                                    sbCheckRemindVoice.Append("会员结账成功.");
                                    if (sReminderForMemInfo == "1")
                                    {
                                        string sReminderForMemberCardNo = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkout_reminder_mem_card_no);
                                        if (sReminderForMemberCardNo == "1")
                                        {
                                            // Card number digits are appended one by one, each
                                            // followed by "1"; v_card_no must not be null here,
                                            // while the phone number below is checked for null or
                                            // empty.
                                            char[] cardnos = MemberManager.MemberManager.MemberData.v_card_no.ToCharArray();
                                            sbCheckRemindVoice.Append("会员卡号为");
                                            for (int i = 0; i < cardnos.Length; i++)
                                            {
                                                sbCheckRemindVoice.Append(cardnos[i].ToString() + "1");
                                            }
                                        }

                                        string sReminderForMemberPhone = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkout_reminder_mem_phone);
                                        if (sReminderForMemberPhone == "1" && !string.IsNullOrEmpty(MemberManager.MemberManager.MemberData.v_mobile))
                                        {
                                            string newPhone = "";
                                            // Only the last four phone digits are used, e.g.
                                            // 5550001234 gives 1234; a number of four characters
                                            // or fewer is used whole.
                                            if (MemberManager.MemberManager.MemberData.v_mobile.Length > 4)
                                            {
                                                newPhone = MemberManager.MemberManager.MemberData.v_mobile.Substring(MemberManager.MemberManager.MemberData.v_mobile.Length - 4, 4);
                                            }
                                            else
                                            {
                                                newPhone = MemberManager.MemberManager.MemberData.v_mobile;
                                            }

                                            char[] phones = newPhone.ToCharArray();
                                            sbCheckRemindVoice.Append("手机号码尾号为");
                                            for (int i = 0; i < phones.Length; i++)
                                            {
                                                sbCheckRemindVoice.Append(phones[i].ToString() + "1");
                                            }
                                        }
                                    }
                                    if (sReminderForConsuption == "1")
                                    {
                                        string sReminderForConsuptionMoney = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkout_reminder_consumption_money);
                                        if (sReminderForConsuptionMoney == "1")
                                        {
                                            sbCheckRemindVoice.Append("本次消费金额为" + theMoneyCountStr + "元.");
                                        }
                                        string sReminderForRemainingStoredValue = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkout_reminder_remaining_money);
                                        if (sReminderForRemainingStoredValue == "1")
                                        {
                                            // The remaining balance comes from the reloaded member
                                            // data, needs f_total_money to have a value, and is
                                            // formatted with two decimals.
                                            sbCheckRemindVoice.Append("卡内剩余金额" + MemberManager.MemberManager.MemberData.f_total_money.Value.ToString("f2") + "元.");
                                        }
                                    }
                                    // The configured finish text is appended only when the finish
                                    // flag is "1" and the text is not empty.
                                    string sReminderForFinishInfo = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.v_checkout_reminder_finish_info);
                                    if (sReminderForFinish == "1" && !string.IsNullOrEmpty(sReminderForFinishInfo))
                                    {
                                        sbCheckRemindVoice.Append(sReminderForFinishInfo);
                                    }
                                }
                            }
                            else
                            {
                                // Without a member the flags are not read: the voice text always
                                // lists the payments and the total, as in the member branch with
                                // all flags off.
                                string payWays = "";
                                decimal MoneyCount = 0;
                                foreach (bill_payment pay in paymentModelList)
                                {
                                    if (pay.f_realized_income_money != null)
                                    {
                                        decimal theMoney = Math.Round((decimal)pay.f_realized_income_money, 2);
                                        payWays += pay.v_cashierway_name + "," + theMoney.ToString() + ",";
                                        sbCheckRemindVoice.Append(pay.v_cashierway_name + "1");
                                        MoneyCount += (decimal)pay.f_realized_income_money;
                                    }
                                }
                                decimal theMoneyCount = Math.Round(MoneyCount, 2);
                                string theMoneyCountStr = theMoneyCount.ToString().Replace(".00", "");
                                sbCheckRemindVoice.Append("共" + theMoneyCountStr + "元.");
                                if (returnResult > 0)
                                {
                                    decimal moling = Math.Round(returnResult, 2);
                                    string molingstr = moling.ToString().Replace(".00", "");
                                    sbCheckRemindVoice.Append("抹零" + molingstr + "元.");
                                }
                                payWays = payWays.Trim(new char[] { ',' });
                                SystemLogger.InsertLoggerToSystem(Constants.OperateError, "收银员" + PublicVariables.CurrentUser.v_name + " " + PublicVariables.CurrentUser.v_no + "确定结账！" + "订单：" + orderDataResult.v_no + " 收入：" + payWays + " \r\n");
                            }
                        }
                        catch
                        {

                        }
                        #endregion

                        // With the checkout committed, the server-side bill is deleted and the
                        // member is unlocked.
                        CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：SiteBillManager.deleteSiteBill---开始");
                        SiteBillManager.DeleteServerBill();
                        MemberLockManager.Instance.UnLockMemeber();
                        CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：MemberLockManager.Instance.UnLockMemeber---结束");
                    }
                    #region Catch 事务异常
                    catch (Exception e)
                    {
                        // Any exception in the transaction rolls it back, deletes the commission
                        // records already saved, and logs the message cut to 200 characters (a
                        // 350-character message keeps its first 200). The result is then set to
                        // false.
                        QuaviNex.Log.LogHelper.WriteErrorLog(typeof(CommonFunction), "结账保存数据到数据库事务步骤执行异常:" + e.Message, e);
                        trans.Rollback();

                        if (commissionRecord != null && commissionRecord.Count > 0)
                        {
                            foreach (var model in commissionRecord)
                            {
                                EmployeeManager.Instance.DeleteEommissionRecord(model.pk);
                                if (model.pk > 0)
                                {
                                    WebServiceManager.Instance.DeleteEmpCommissionRecord(model.pk);
                                }
                            }
                        }
                        try
                        {
                            string exceptionString = e.Message;
                            if (e.Message.Length > 200)
                            {
                                exceptionString = e.Message.Substring(0, 200);
                            }
                            string exceString = string.Format("结账保存数据到数据库中执行失败：{0}", exceptionString);
                            SystemLogger.InsertLoggerToSystem(Constants.OperateError, exceString);
                        }
                        catch (Exception ex)
                        {
                            ///不操作
                        }
                        checkOutResult_ = false;
                    }
                    #endregion
                }
            }
            // On failure the method stops here, and none of the SMS, printing, cleanup,
            // notification or voice steps run.
            if (checkOutResult_ == false)
            {
                return checkOutResult_;
            }
            /////数据库服务器结账完成，后续的操作只要不成功（不影响业务流程）就不需要再清除此次保存过的数据。
            #region 先执行发短信的操作再执行其他操作
            try
            {
                // From here the checkout is committed; most following steps catch their own
                // errors, so a failure is logged or ignored and does not change the result.
                if (MemberManager.MemberManager.MemberData != null)
                {
                    WebServiceManager.Instance.UpdateBossWebMemberInfo(MemberManager.MemberManager.MemberData.v_card_no);
                }

                if (this.IsSendBillSms)
                {
                    List<mem_data> clubOffMemberList = new List<mem_data>();
                    clubOffMemberList.Add(MemberManager.MemberManager.MemberData);

                    ///账本余额
                    decimal surplusAmount = this.needPay - this.youhuiMoney - this.zhekouMoney - this.zengsongMoney - molingMoney - this.djqYHMoney - m_guestRoomYouHuiMoney;

                    // The order and integral rows are read back by CurrentBillsNo after commit.
                    bill_order_data orderDataModel = BillsManager.Instance.GetBillOrderDataModel(OrderBillManager.CurrentBillsNo);
                    mem_integral memberIntegralModel = IntegralManager.Instance.GetIntegralModel(OrderBillManager.CurrentBillsNo);
                    // && binds tighter than ||, so the SMS goes out when the order row exists and
                    // surplusAmount is above zero, or the integral record has a positive value, or
                    // the member paid something. For example, a zero-amount bill that earned 5
                    // integral still sends.
                    if (orderDataModel != null && surplusAmount > 0 || memberIntegralModel != null && memberIntegralModel.f_value > 0 || checkParam.memPayMoney > 0M)
                    {
                        SMSFunctionManager.SendSMSNofityForXiaoFei(clubOffMemberList, OrderBillManager.CurrentBillsNo);
                        Thread.Sleep(500);
                    }
                }
                if (isSend && MemberManager.MemberManager.MemberData != null && this.IsSendBillSms)
                {
                    List<mem_data> memberTime = new List<mem_data>();
                    memberTime.Add(MemberManager.MemberManager.MemberData);
                    SMSFunctionManager.SendSMSNofityForDeductionTimes(memberTime, OrderBillManager.CurrentBillsNo, null);
                    // isSend is reset after the deduction-times SMS, so the SMS is sent again only
                    // if the flag is set again.
                    isSend = false;
                }
            }
            catch (Exception ex)
            {
                string exceStr = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(CommonFunction), "会员短信功能异常：" + exceStr, ex);
            }
            #endregion


            #region 补打签单的情况
            try
            {
                ///补打签单的情况
                if (checkoutType == CheckoutType.CheckoutTypeClearTable)
                {
                    // checkoutType is switched to now-payment only while the print models are
                    // built, so GetCheckoutPrintType returns the now-payment print type; it is set
                    // back to clear-table at the end of this branch.
                    checkoutType = CheckoutType.CheckoutTypeNowPayment;
                    // More than one hand prints one combined slip from the distinct group numbers
                    // (v_zuhao_no); a single hand prints from the order's items and payments.
                    if (m_handInfoList != null && m_handInfoList.Count > 1)
                    {
                        List<string> zhNoList = new List<string>();
                        foreach (base_hand_info handInfo in m_handInfoList)
                        {
                            if (!zhNoList.Contains(handInfo.v_zuhao_no))
                            {
                                zhNoList.Add(handInfo.v_zuhao_no);
                            }
                        }
                        this.m_billCheckPrintModel = CheckOutPrintManage.GetBillHandCheckPrintModel(orderDataResult, checkOutInfoModel, zhNoList, m_handInfoList, GetCheckoutPrintType(checkoutType), default(CheckOutPrintSource), FKPCBatch);
                        CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：清台自动打印签单单据GetBillHandCheckPrintModel---结束");
                    }
                    else
                    {

                        this.m_billCheckPrintModel = CheckOutPrintManage.GetCheckPrintInfoModel(orderDataResult, orderItemList, paymentModelList, checkOutInfoModel, GetCheckoutPrintType(checkoutType), default(CheckOutPrintSource), FKPCBatch);
                        CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：清台自动打印签单单据GetCheckPrintInfoModel-结束");
                    }

                    // orderDDs gets each distinct order number of the hands in first-seen order,
                    // e.g. hands on orders A, B, A give [A, B].
                    List<string> tempDDList = new List<string>();
                    List<string> zhhNoList = new List<string>();
                    foreach (base_hand_info handInfo in m_handInfoList)
                    {
                        if (!zhhNoList.Contains(handInfo.v_zuhao_no))
                        {
                            zhhNoList.Add(handInfo.v_zuhao_no);
                        }
                        if (!tempDDList.Contains(handInfo.v_dd_no))
                        {
                            tempDDList.Add(handInfo.v_dd_no);
                        }
                    }
                    if (this.m_billCheckPrintModel != null && zhhNoList != null && zhhNoList.Count > 0)
                    {
                        this.m_billCheckPrintModel.orderDDs = tempDDList;
                    }

                    if (m_handInfoList != null && m_handInfoList.Count > 1)
                    {
                        if (this.m_billCheckPrintModel != null && this.IsPrintBill)
                        {
                            // The print request is a JSON dictionary. IsUserPrinter is true for
                            // the combined multi-hand slip and false for a single slip, and
                            // printing happens only when IsPrintBill is set.
                            Dictionary<string, object> agregateDic = new Dictionary<string, object>();
                            agregateDic.Add("model", this.m_billCheckPrintModel);
                            agregateDic.Add("IsUserPrinter", true);
                            agregateDic.Add("isCleanTable", true);
                            agregateDic.Add("dayFKPCBatch", FKPCBatch);

                            agregateDic.Add("bIsBillCheckSecond", false);
                            agregateDic.Add("isPrintCheckOutPrint", this.IsCheckOutPrint);
                            agregateDic.Add("checkOutPrintSources", default(CheckOutPrintSource));
                            PrintManager.PrintBillCheckInfo(JsonHelper.ToJson(agregateDic));
                            CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：清台自动打印签单单据PrintBillCheckInfo-结束");
                        }
                    }
                    else
                    {
                        ///不影响流程
                        if (this.m_billCheckPrintModel != null && this.IsPrintBill)
                        {
                            Dictionary<string, object> agregateDic = new Dictionary<string, object>();
                            agregateDic.Add("model", this.m_billCheckPrintModel);
                            agregateDic.Add("IsUserPrinter", false);
                            agregateDic.Add("checkOutPrintSources", default(CheckOutPrintSource));
                            agregateDic.Add("isCleanTable", true);
                            agregateDic.Add("dayFKPCBatch", FKPCBatch);

                            agregateDic.Add("bIsBillCheckSecond", false);
                            agregateDic.Add("isPrintCheckOutPrint", this.IsCheckOutPrint);
                            PrintManager.PrintBillCheckInfo(JsonHelper.ToJson(agregateDic));
                            CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：清台自动打印签单单据PrintBillCheckInfo-结束");
                        }
                    }
                    checkoutType = CheckoutType.CheckoutTypeClearTable;
                }
                else
                {
                    // Ordinary checkouts build the same print models using the current
                    // checkoutType; the distinct group and order numbers are collected first.
                    List<string> billOrderDDList = new List<string>();
                    List<string> handInfoList = new List<string>();
                    foreach (base_hand_info handInfo in m_handInfoList)
                    {
                        if (!handInfoList.Contains(handInfo.v_zuhao_no))
                        {
                            handInfoList.Add(handInfo.v_zuhao_no);
                        }
                        if (!billOrderDDList.Contains(handInfo.v_dd_no))
                        {
                            billOrderDDList.Add(handInfo.v_dd_no);
                        }
                    }
                    if (m_handInfoList != null && m_handInfoList.Count > 1)
                    {
                        this.m_billCheckPrintModel = CheckOutPrintManage.GetBillHandCheckPrintModel(orderDataResult, checkOutInfoModel, handInfoList, m_handInfoList, GetCheckoutPrintType(checkoutType), default(CheckOutPrintSource), FKPCBatch);
                        CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：手动打印签单单据GetBillHandCheckPrintModel-结束");
                    }
                    else
                    {
                        this.m_billCheckPrintModel = CheckOutPrintManage.GetCheckPrintInfoModel(orderDataResult, orderItemList, paymentModelList, checkOutInfoModel, GetCheckoutPrintType(checkoutType), default(CheckOutPrintSource), FKPCBatch);
                        CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：手动打印签单单据GetCheckPrintInfoModel-结束");
                    }
                    if (this.m_billCheckPrintModel != null && billOrderDDList != null && billOrderDDList.Count > 0)
                    {
                        this.m_billCheckPrintModel.orderDDs = billOrderDDList;
                    }

                    if (m_handInfoList != null && m_handInfoList.Count > 1)
                    {
                        if (this.m_billCheckPrintModel != null && this.IsPrintBill)
                        {
                            Dictionary<string, object> agregateDic = new Dictionary<string, object>();
                            agregateDic.Add("model", this.m_billCheckPrintModel);
                            agregateDic.Add("IsUserPrinter", true);
                            agregateDic.Add("checkOutPrintSources", default(CheckOutPrintSource));
                            agregateDic.Add("isCleanTable", true);
                            agregateDic.Add("dayFKPCBatch", FKPCBatch);

                            agregateDic.Add("bIsBillCheckSecond", false);
                            agregateDic.Add("isPrintCheckOutPrint", this.IsCheckOutPrint);
                            PrintManager.PrintBillCheckInfo(JsonHelper.ToJson(agregateDic));
                            CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：手动打印签单单据GetBillHandCheckPrintModel-结束");
                        }
                    }
                    else
                    {

                        if (this.m_billCheckPrintModel != null && this.IsPrintBill)
                        {
                            Dictionary<string, object> agregateDic = new Dictionary<string, object>();
                            agregateDic.Add("model", this.m_billCheckPrintModel);
                            agregateDic.Add("IsUserPrinter", false);
                            agregateDic.Add("checkOutPrintSources", default(CheckOutPrintSource));
                            agregateDic.Add("isCleanTable", true);
                            agregateDic.Add("dayFKPCBatch", FKPCBatch);

                            agregateDic.Add("bIsBillCheckSecond", false);
                            agregateDic.Add("isPrintCheckOutPrint", this.IsCheckOutPrint);
                            PrintManager.PrintBillCheckInfo(JsonHelper.ToJson(agregateDic));
                            CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：手动打印签单单据GetCheckPrintInfoModel-结束");
                        }
                    }
                }

                try
                {
                    ///是否自动打开钱箱
                    if (this.m_billCheckPrintModel != null && this.m_billCheckPrintModel.BillPayments != null)
                    {
                        // The cash drawer opens only when the cash box setting is "1", the printed
                        // payments include one with i_type 1, and a printer name is configured; a
                        // null or empty configured command is passed as an empty string.
                        string isAutoOpenCashBox = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_cashbox_port_index);
                        bill_payment cashpay = this.m_billCheckPrintModel.BillPayments.FirstOrDefault(p => p.i_type == 1);
                        CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：钱箱状态BillPayments-结束");
                        string printName = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_printer_name);
                        if (isAutoOpenCashBox == "1" && cashpay != null && !string.IsNullOrEmpty(printName))
                        {
                            string cashboxCommand = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_cashbox_command);
                            if (cashboxCommand != null && cashboxCommand.Length > 0)
                            {
                                VeltaVia.Modules.OutsideDevice.CashDrawer.OpenCashDrawer(printName, cashboxCommand);
                            }
                            else
                            {
                                VeltaVia.Modules.OutsideDevice.CashDrawer.OpenCashDrawer(printName, "");
                            }
                            LogHelper.WriteInfoLog(typeof(CommonFunction), "结账步骤记录-收银员设置钱箱：" + cashboxCommand);
                            CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：钱箱结果CashDrawer-结束");
                        }
                    }
                }
                catch
                {

                }
            }
            catch (Exception ex)
            {

                string exceStr = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(CommonFunction), "结账后台单据异常：" + exceStr, ex);
            }
            #endregion
            // Body for the boss-server checkout notification, sent further down only when boss
            // upload is allowed.
            Dictionary<string, object> selectDic = new Dictionary<string, object>();
            selectDic.Add("message_id", BossManager.Instance.getMessageID());
            selectDic.Add("shift_pk", PublicVariables.CurrentShiftModel.pk);
            selectDic.Add("dd_no", orderDataResult.v_no);
            selectDic.Add("create_header", orderDataResult.v_operator_name);
            selectDic.Add("create_header_pk", orderDataResult.i_operator_pk);
            try
            {
                // After a now-payment checkout, the loaded order's money is recalculated by its
                // own number; errors here are ignored.
                if (checkoutType == CheckoutType.CheckoutTypeNowPayment && m_OrderDataModel != null)
                {
                    ItemsComManager.Instance.calculateBillMoeny(m_OrderDataModel.v_no);
                }
            }
            catch (Exception ex)
            {

            }
            #region 结账完成删除时间规则记录至提醒表中
            try
            {
                // Remind entries are deleted only for ordinary checkouts, keyed by the loaded
                // order's number when there is one and otherwise by the new order's.
                if (m_OrderDataModel != null && checkoutType != CheckoutType.CheckoutTypeNowPayment)
                {
                    PaymentRuleRemindManager.Instance.deleteRemindTable(m_OrderDataModel.v_no);
                }
                else if (orderDataResult != null && checkoutType != CheckoutType.CheckoutTypeNowPayment)
                {
                    PaymentRuleRemindManager.Instance.deleteRemindTable(orderDataResult.v_no);
                }
                CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：结账删除时间规则---结账完成删除时间规则记录-PrintBillyCheckInfo-结束");
            }
            catch (Exception ex)
            {
                string exceStr = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(CommonFunction), "结账完成删除时间规则记录异常：" + exceStr, ex);
            }
            #endregion

            #region 清除开台获取的房态和操作收银台的数据
            try
            {
                // If clearing the hand and room state fails, IsSmartCleringLock is reset to false
                // so the flag is not left set.
                clearHandInfo(checkOutInfoModel);
                CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：结账清除活动台位---清除活动房号的信息---结账清除活动台位---清除活动房号的信息-----结束");
            }
            catch (Exception ex)
            {
                string exceStr = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(CommonFunction), "结账清除活动台位异常：" + exceStr, ex);
                PublicVariables.IsSmartCleringLock = false;
            }
            #endregion
            #region 清除活动的账单信息
            try
            {
                clearBillsInfo();
                CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：活动账单不为空清活动账单信息-----结束");
            }
            catch (Exception ex)
            {
                string exceStr = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(CommonFunction), "结账清除账单号异常：" + exceStr, ex);
            }
            #endregion

            if (ElmeVia.Modules.WebManager.WebServiceManager.Instance.isBossAllowUpload())
            {
                try
                {
                    ElmeVia.Modules.WebManager.WebServiceManager.Instance.BossCheckOutBill(JsonHelper.ToJson(selectDic));
                    if (orderTeachandRegineEmpModelList != null && orderTeachandRegineEmpModelList.Count > 0)
                    {
                        // Uses the first timed rule's v_dd_no, which the loop before the
                        // transaction set to this order's number.
                        ElmeVia.Modules.WebManager.WebServiceManager.Instance.BossCheckOutTeachingAssistant(orderTeachandRegineEmpModelList[0].v_dd_no);
                    }
                    CommonFunction.PrintMethedRunTimeLog("结账步骤记录日志开始：if (WebServiceManageradd.Instance.isAllowUpload())---开始");
                }
                catch (Exception ex)
                {
                    string exceStr = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    LogHelper.WriteErrorLog(typeof(CommonFunction), "结账通知boss清除活动账单和台位失败 异常信息：" + exceStr, ex);
                }
            }

            #region 结账播报
            // The caller's action is queued on the UI dispatcher without waiting, so it may run
            // after this method returns; a null action is skipped.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (action != null)
                {
                    action();
                }
            }));
            try
            {
                ///是否播放语音提醒     这里播报放在后台进行，不影响客户端。
                string sCheckPromptVoiceFlag = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkout_prompt_voice_flag);
                ///是否开启语音提醒会员卡属性等语音
                if (sCheckPromptVoiceFlag != "1")
                {
                    // With voice prompts off, the method returns true here, after the action has
                    // already been queued.
                    return true;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The flags are read again when the queued speech runs. If any flag is "1",
                    // the built text is spoken; otherwise only the fixed completion phrase. A
                    // member checkout with all flags off therefore builds payment text that is
                    // never spoken.
                    string temp_sReminderForMemInfo = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkout_reminder_mem_info);
                    string temp_sReminderForConsuption = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkout_reminder_consumption_info);
                    string temp_sReminderForFinish = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkout_reminder_finish);
                    ///是不是会员信息
                    if (temp_sReminderForMemInfo == "1" || temp_sReminderForConsuption == "1" || temp_sReminderForFinish == "1")
                    {
                        VeltaVia.Modules.Voice.SpeechManager.Speak(sbCheckRemindVoice.ToString());
                    }
                    else
                    {
                        VeltaVia.Modules.Voice.SpeechManager.Speak("完成结账.");
                    }
                    CommonFunction.PrintMethedRunTimeLog("语音播报完成！");
                }));
            }
            catch
            {

            }

            #endregion
            // Reached only after a committed checkout, so checkOutResult_ is true here.
            return checkOutResult_;

        }
    }
}
