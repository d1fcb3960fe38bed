/*
 * Partial window logic for room checkout payment. It records tendered amounts as payment-way
 * entries, runs special checkouts, refunds negative balances through a return-pay dialog, and
 * hands off to the checkout manager. Each entry is added to both the static
 * CheckoutManager.checkOutPaymentWayList and this window's CheckOutPaymentWayModelDataSource, so
 * the two lists grow together. Paid amounts come back from the pay and refund dialogs through
 * delegates. Those callbacks re-enter LocalPayment on the dispatcher, and LocalPayment asks for
 * completion once BalanceMoney reads zero. CheckoutCompleted then removes the settled room and
 * either closes the window or moves to the next room.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.ZenrarenPayManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.DeviceInterface;
using GarviTro.BLL.SystemManagement;
using GarviTro.BLL.MemberManagement;
using QuaviNex.Device;
using ElmeVia.Common;
using ElmeVia.Modules.CheckoutManager;
using QuaviNex.Common;
using VeltaVia.Views.FrontDeskViews.Checkout.Recheckout;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout.UnionPay
{
    /// <summary>
    /// GuestRoomCheckOut.xaml 的交互逻辑
    /// </summary>
    public partial class GuestRoomCheckOut : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// 特殊结算  免单 外卖  帐转不入库
        /// </summary>
        /// <param name="e"></param>
        void MemberCheckoutCommon(VeltaVia.Modules.CheckoutManager.SpecialPayment e, base_cashier_way cashierWay = null)
        {
            // Member checks run only when a member is selected; any failed check returns before
            // needPay or BeginCheckOut, so the whole checkout is abandoned without a message
            // except on card mismatch.
            if (MemberManager.MemberData != null)
            {
                // A member whose type lookup yields no model cannot check out at all; the method
                // returns silently.
                var memLxModel = MemberProfileManager.Instance.getLxModel(MemberManager.MemberData.v_hy_lx_no);
                if (memLxModel == null)
                {
                    return;
                }
                //双重验证卡号
                if (MemberManager.MemberData.i_card_type.GetValueOrDefault() == 1)
                {
                    // For card type 1 the physical card is read again and looked up online, so the
                    // member picked in the discount step must match the card actually presented.
                    bool ret = ICCardFunction.ReadInfoFromICCard(true, true);
                    if (!ret)
                    {
                        return;
                    }
                    bool isVip = MemberManager.SelectWebMemberInfo(MwrfCard.vipCardID, 1, true);
                    if (!isVip)
                    {
                        return;
                    }
                    var memData = MemberProfileManager.Instance.getZLModelByCardNoModel(MwrfCard.vipCardID);
                    // The card read from the reader is compared to the selected member by card
                    // number; a different card stops checkout with an error tip.
                    if (memData.v_card_no != MemberManager.MemberData.v_card_no)
                    {
                        MessageBoxHelper.ShowErrorTip("当卡与折扣方式中选取的卡号不匹配");
                        return;
                    }
                }
                // The recorded payment rows are searched by their PaymentWayName literal. If any
                // row matches, the manager treats this as a balance checkout; otherwise only
                // member points are handled.
                List<CheckoutManager.CheckOutPaymentWayModel> cheOutPaywayList = CheckOutPaymentWayModelDataSource.ToList().Where(q => q.PaymentWayName == "会员余额").ToList();
                if (cheOutPaywayList != null && cheOutPaywayList.Count > 0)
                {
                    MemberManager.Instance.IsMemberCheckout = true;
                }
                else
                {
                    MemberManager.Instance.onlyMemberIntegral = true;
                }
            }
            // For free bills, the remaining balance is first booked as a charge-account entry, so
            // needPay excludes it. Example: consumption 300 with balance 120 books a 120 entry and
            // sets needPay to 180.
            if (e == SpecialPayment.SpecialPaymentFreeBills)
            {
                ChargeAccountPayment(cashierWay);
                CheckoutManager.Instance().needPay = this.m_CheckoutMoneyInfo.ConsumptionTotal - this.m_CheckoutMoneyInfo.BalanceMoney;
            }
            else
            {
                CheckoutManager.Instance().needPay = this.m_CheckoutMoneyInfo.ConsumptionTotal;
            }
            // These totals are copied into the manager singleton before BeginCheckOut, which is
            // where they are consumed; setting them afterwards would be too late.
            CheckoutManager.Instance().zengsongMoney = this.m_CheckoutMoneyInfo.GiveTotal;    //赠送金额
            CheckoutManager.Instance().dishesCount = this.m_CheckoutMoneyInfo.NumberTotal;    //菜品数
            CheckoutManager.Instance().youhuiMoney = this.m_CheckoutMoneyInfo.YouhuiMoney;    //菜品优惠金额
            CheckoutManager.Instance().zhekouMoney = this.m_CheckoutMoneyInfo.DiscountsMoney;    //折扣金额
            CheckoutManager.Instance().xiaoFeiMoney = this.m_CheckoutMoneyInfo.ConsumptionTotal;    //消费金额

            CheckoutManager.Instance().memberConsumeMoney = this.m_CheckoutMoneyInfo.ConsumptionTotal;    //会员消费金额

            CheckoutManager.Instance().handworkNo = "";
            // Only gift items are handed to the commodity manager as the current list.
            CommodityManger.CurrentCommodityList = SellProductInfoList.Where(q => q.IsGift).ToList<SellProductInfoModel>();
            // CheckoutCompleted is passed as the callback, and the return value becomes the
            // window's checkout-over flag.
            IsCheckoutOver = CheckoutManager.Instance().BeginCheckOut(this.CheckoutCompleted, e);
        }

        /// <summary>
        /// Finishes one room after a successful checkout. It runs the caller's cleanup hook first,
        /// then closes the return window when this is a return bill.
        /// </summary>
        void CheckoutCompleted()
        {
            //关闭调用方法
            if (clearMethod != null)
            {
                clearMethod();
            }
            //关闭 退款窗口
            if (this.isReturnBills && this.delegateCloseReturn != null)
            {
                this.delegateCloseReturn();
            }
            if (this.SelectRoomInfo != null)
            {
                // The settled room is dropped, so the remaining count decides whether the window
                // stays open.
                this.RoomInfoList.Remove(this.SelectRoomInfo);
            }
            // The window closes once no rooms are left, or when m_isMergedRoomCheckout is set. m_parentRefreshesOnClose
            // tells the parent window to refresh the grid.
            if (this.RoomInfoList == null || this.RoomInfoList.Count == 0 || m_isMergedRoomCheckout)
            {
                //离店界面网格图标交给父窗口刷新
                m_parentRefreshesOnClose = true;
                this.Close();
            }
            else
            {
                // With rooms still pending, the first remaining room becomes current and the
                // operator is prompted to settle it.
                this.SelectRoomInfo = this.RoomInfoList.FirstOrDefault();

                MessageBoxHelper.ShowErrorTip("请继续结算下一间客房");
            }
        }

        /// <summary>
        /// 存储会员押金 做收银方式
        /// </summary>
        void memberChuZhiJine()
        {
            // Replays stored bill deposits as payment rows. Nothing happens without bill orders.
            if (VeltaVia.Modules.CheckoutManager.CheckoutManager.m_billOrderDataList == null || VeltaVia.Modules.CheckoutManager.CheckoutManager.m_billOrderDataList.Count == 0)
            {
                return;
            }
            // Checkouts of type NowPayment skip deposit handling entirely.
            if (CheckoutManager.checkoutType == CheckoutType.CheckoutTypeNowPayment) //信用离店结算不处理押金
            {
                return;
            }
            string paywayno = "";
            foreach (var billOrderData in VeltaVia.Modules.CheckoutManager.CheckoutManager.m_billOrderDataList)
            {
                var billsDepositModelList = BillsManager.Instance.GetBillDepositModelList(billOrderData.v_no);
                if (billsDepositModelList != null && billsDepositModelList.Count > 0)
                {
                    foreach (var depositData in billsDepositModelList)
                    {
                        // Only non-zero deposits become rows. A deposit whose cashier way is not
                        // found returns from the whole method, so later deposits on this and
                        // following orders are not added.
                        if (depositData.f_deposit_money.Value != 0)
                        {
                            paywayno = depositData.v_cashier_way_no;
                            var model = CashierWayManager.Instance.GetCashierWayModelByNo(paywayno);
                            if (model == null)
                            {
                                return;
                            }
                            // Deposits are added visible and flagged as cash pledge, which makes
                            // CheckOutPayment skip the type-15 order lookup.
                            CheckOutPayment(model, depositData.f_deposit_money.Value, true, 0, null, 1, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 保存界面结账项
        /// </summary>
        /// <param name="baseCashierWay">选择的收银方式 </param>
        /// <param name="money">金额</param>
        /// <param name="_isShow">显示为true/隐藏为false</param>
        void CheckOutPayment(base_cashier_way baseCashierWay, decimal money, bool _isShow, decimal change, mem_data MemData = null, decimal amount = 1, bool isCashPledge = false)
        {
            // Builds one payment row. Zs and Sc money start at zero, and the member gift amount is
            // taken from this window's memZsMoney.
            VeltaVia.Modules.CheckoutManager.CheckoutManager.CheckOutPaymentWayModel payWayModel = new CheckoutManager.CheckOutPaymentWayModel();
            payWayModel.PaymentWayName = baseCashierWay.v_payment_way;
            payWayModel.Amount = amount;
            payWayModel.PaymentWayNo = baseCashierWay.v_no;
            payWayModel.baseCashierWay = baseCashierWay;
            payWayModel.IsCashPledge = isCashPledge;
            payWayModel.MemZsMoney = this.memZsMoney;
            payWayModel.ZsMoney = 0;
            payWayModel.ScMoney = 0;
            if (!isCashPledge && baseCashierWay.i_payment_type.GetValueOrDefault() == 15)
            {
                // For non-pledge rows of payment type 15, the matching pay order is fetched by the
                // current bill number and amount.
                payWayModel.payOrdersData = ZENRARENPaymentManager.Instance.getDDModelByDdnoMoney(OrderBillManager.CurrentBillsNo, money);
            }
            if (baseCashierWay.i_payment_type.GetValueOrDefault() == 6 && MemberManager.MemberData != null)
            {
                payWayModel.IsMember = true;
            }
            if (MemData != null)
            {
                // When member data is passed, the member calculation may change money by reference
                // before it is stored. A false result drops the row entirely, and nothing is added
                // to either list.
                bool ret = MemberManager.Instance.calMemberXFMoneyOfKF(payWayModel, MemData, this.m_CheckoutMoneyInfo.LastMoney, this.memZsMoney, ref money);
                if (!ret)
                {
                    return;
                }
            }
            payWayModel.Money = money;
            payWayModel.ChangeMoney = change;
            // Both lists receive the same row object, so later edits to the row show in both.
            VeltaVia.Modules.CheckoutManager.CheckoutManager.checkOutPaymentWayList.Add(payWayModel);
            this.CheckOutPaymentWayModelDataSource.Add(payWayModel);
            if (baseCashierWay.i_payment_type.GetValueOrDefault() == 6 && MemberManager.MemberData != null)
            {
                // A type-6 row with a member selected recalculates the payment-way discount after
                // the row is in the list.
                SetPaymentWayDiscount();
            }
            if (_isShow)
            {
                // Only visible rows raise the received amount; hidden rows are recorded without
                // affecting it.
                this.m_CheckoutMoneyInfo.AmountReceivedMoney += money;
                this.TalkReceivedAmount();
            }

        }

        void TalkReceivedAmount()
        {
        }

        //记账结算
        void ChargeAccountPayment(base_cashier_way e)
        {
            // Books the current balance as a single row. Without a cashier way the row has an
            // empty number and the fixed charge-account name.
            VeltaVia.Modules.CheckoutManager.CheckoutManager.CheckOutPaymentWayModel model = new VeltaVia.Modules.CheckoutManager.CheckoutManager.CheckOutPaymentWayModel();
            model.Money = this.m_CheckoutMoneyInfo.BalanceMoney;
            model.ChangeMoney = 0;
            if (e == null)
            {
                model.PaymentWayNo = "";
                model.PaymentWayName = "记账结算";
                model.baseCashierWay = null;
            }
            else
            {
                model.PaymentWayNo = e.v_no;
                model.PaymentWayName = e.v_payment_way;
                model.baseCashierWay = e;
            }
            VeltaVia.Modules.CheckoutManager.CheckoutManager.checkOutPaymentWayList.Add(model);
            this.CheckOutPaymentWayModelDataSource.Add(model);
        }

        /// <summary>
        /// Free and run bills always count as settled. Otherwise gm is zero, so the test reduces to
        /// BalanceMoney above zero: a balance of 50 shows the error and returns false, while 0 or
        /// -20 returns true.
        /// </summary>
        bool IsBillSettled(SpecialPayment e)
        {
            if (e == SpecialPayment.SpecialPaymentFreeBills || e == SpecialPayment.SpecialPaymentRunBills)
            {
                return true;
            }
            else
            {
                decimal gm = 0;
                if (this.m_CheckoutMoneyInfo.BalanceMoney != 0 && gm < this.m_CheckoutMoneyInfo.BalanceMoney)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("这个账单未结清");
                    return false;
                }
                else
                    return true;
            }
        }

        /// <summary>
        /// 点击结算按钮事件
        /// </summary>
        void KeyboardUCtrl_CheckOutClick(object sender, RoutedEventArgs e)
        {
            // With nothing owed and at least one payment row recorded, the button completes a
            // normal checkout directly.
            if (this.m_CheckoutMoneyInfo.BalanceMoney == 0)
            {
                if (CheckoutManager.checkOutPaymentWayList != null && CheckoutManager.checkOutPaymentWayList.Count > 0)
                {
                    tryRechkoutComplete(SpecialPayment.SpecialPaymentNormalBills);
                    return;
                }
            }
            // Otherwise the default cashier way decides the action. No way found means nothing
            // happens.
            var defaultCashierWay = getDefaultCashierWayModel();
            if (defaultCashierWay == null)
            {
                return;
            }

            // A disabled default way only shows a tip. The zhuanzhang way completes a return
            // checkout only for return bills; any other default way leads to no action here.
            if (defaultCashierWay.i_disable_flag == 1)
            {
                MessageBoxHelper.ShowErrorTip(defaultCashierWay.v_payment_way + "已停用");
            }
            else if (defaultCashierWay.v_no == "zhuanzhang")
            {

                if (isReturnBills)
                {
                    tryRechkoutComplete(SpecialPayment.SpecialPaymentReturnBills);
                }
            }
        }

        /// <summary>
        /// Returns the first cashier way flagged i_default_pay == 1, else the one numbered
        /// zhuanzhang. The result can still be null when neither exists.
        /// </summary>
        base_cashier_way getDefaultCashierWayModel()
        {
            base_cashier_way cashierWay = null;
            var cashierWayList = CashierWayManager.Instance.GetCashierWayModelList();
            if (cashierWayList != null && cashierWayList.Count > 0)
            {
                cashierWay = cashierWayList.FirstOrDefault(q => q.i_default_pay == 1);
            }
            if (cashierWay == null)
            {
                cashierWay = CashierWayManager.Instance.GetCashierWayModelByNo("zhuanzhang");
            }
            return cashierWay;
        }

        void OpenPayWindow()
        {
            // A negative balance means money is owed back, so the refund flow runs instead of the
            // pay window.
            if (m_CheckoutMoneyInfo.BalanceMoney < 0)
            {
                ShowRefundDetails();
                return;
            }

            TZXPayWindow PayForm = Modules.TzxPayManager.TzxPayManager.Instance.initTzxPayWindow();
            if (PayForm == null)
            {
                return;
            }
            // The dialog is opened modally for the current balance, and the paid amount comes back
            // through OnPayWindowPaid.
            PayForm.m_payMoney = this.m_CheckoutMoneyInfo.BalanceMoney;
            PayForm.m_InCheckout = false;
            PayForm.delegateTZXPayForm = new TZXPayWindow.TZXPayFormDelegate(this.OnPayWindowPaid);
            PayForm.currentBillsNo = OrderBillManager.CurrentBillsNo;
            PayForm.Owner = this;
            PayForm.ShowDialog();
        }

        void OnPayWindowPaid(decimal e)
        {
            // The callback is marshalled to the window's dispatcher before any payment row or UI
            // state is touched.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Amounts below 0.01 are booked to the default way and anything else to the bank
                // way. For example, 0 goes to the default way and 0.01 goes to the bank way.
                base_cashier_way cashierWay = e < 0.01m ? getDefaultCashierWayModel() : getBankCashierWayModel();
                LocalPayment(cashierWay, e);
            }));
        }

        void ShowRefundDetails()
        {
            // Refunds need at least one recorded type-15 payment row; otherwise an error tip is
            // shown and nothing happens.
            if (VeltaVia.Modules.CheckoutManager.CheckoutManager.checkOutPaymentWayList.FirstOrDefault(q => q.baseCashierWay != null && q.baseCashierWay.i_payment_type == 15) == null)
            {
                MessageBoxHelper.ShowErrorTip("当前是没有实际支付的付款，支付退款款项会无效哦");
                return;
            }
            var payWayList = VeltaVia.Modules.CheckoutManager.CheckoutManager.checkOutPaymentWayList.Where(q => q.baseCashierWay != null && q.baseCashierWay.i_payment_type == 15).ToList();
            if (payWayList == null)
            {
                MessageBoxHelper.ShowErrorTip("当前是没有实际支付的付款，支付退款款项会无效哦");
                return;
            }
            List<zenraren_pay_orders> ddModelList = new List<zenraren_pay_orders>();
            List<zenraren_pay_orders> ddItemList = null;
            foreach (var billOrderData in VeltaVia.Modules.CheckoutManager.CheckoutManager.m_billOrderDataList)
            {
                // Pay orders with a non-blank type number are collected per bill order. A second
                // bill order that also has such orders stops the refund, so refunds are drawn from
                // one bill order only, which is saved in _saveBillOrderData.
                ddItemList = ZENRARENPaymentManager.Instance.getDDModelList(billOrderData.v_no).Where(f => f.v_typeno != null && f.v_typeno.Trim() != "").ToList();
                if (ddItemList != null && ddItemList.Count > 0)
                {
                    if (ddModelList.Count > 0)
                    {
                        MessageBoxHelper.ShowErrorTip("当前是没有实际支付的付款，支付退款款项会无效哦");
                        return;
                    }
                    _saveBillOrderData = billOrderData;
                    ddModelList.AddRange(ddItemList);
                }
            }
            // The refund also stops when the collected orders total zero.
            if (ddModelList == null || ddModelList.Count == 0 || ddModelList.Sum(f => f.f_total_money.GetValueOrDefault()) == 0)
            {
                MessageBoxHelper.ShowErrorTip("当前是没有实际支付的付款，支付退款款项会无效哦");
                return;
            }
            // Orders are consumed largest first until the negative balance is covered. The last
            // order used is cut down to the remainder, and this changes f_total_money on the order
            // object itself. Example: balance -150 and orders 100, 80, 30 give 100 and then 80
            // trimmed to 50, stopping before 30, for a refund of 150.
            ddModelList = ddModelList.OrderByDescending(f => f.f_total_money).ToList();
            ddItemList = new List<zenraren_pay_orders>();
            decimal zmoney = m_CheckoutMoneyInfo.BalanceMoney;
            foreach (var item in ddModelList)
            {
                if (zmoney >= 0)
                {
                    break;
                }
                if ((item.f_total_money + zmoney) > 0)
                {
                    item.f_total_money = -zmoney;
                }
                zmoney += item.f_total_money.Value;
                ddItemList.Add(item);

            }
            // Without a bill order chosen above, the first bill order is used.
            if (_saveBillOrderData == null)
            {
                _saveBillOrderData = VeltaVia.Modules.CheckoutManager.CheckoutManager.m_billOrderDataList[0];
            }
            //手动单号 
            TZXReturnPayWindow window = Modules.TzxPayManager.TzxPayManager.Instance.initTzxReturnPayForm(_saveBillOrderData.v_no);
            if (window != null)
            {
                window.ddList = ddItemList;
                window.cashPledge = true;
                window.m_payMoney = ddItemList.Sum(q => q.f_total_money.GetValueOrDefault());
                // The refund gets a fresh bill number from the current time, while returnBillsNo
                // keeps the original order number.
                window.currentBillsNo = ToolsFunction.timeToTimeStamp(DateTime.Now);
                window.returnBillsNo = _saveBillOrderData.v_no;
                window.delegateTZXReturnPayForm = new TZXReturnPayWindow.TZXReturnPayFormDelegate(this.OnRefundCompleted);
                window.ShowDialog();
            }
        }

        private void OnRefundCompleted(decimal e)
        {
            // Falls back to the first bill order, as ShowRefundDetails does.
            if (_saveBillOrderData == null)
                _saveBillOrderData = VeltaVia.Modules.CheckoutManager.CheckoutManager.m_billOrderDataList[0];
            bill_deposit_data pModel = new bill_deposit_data();
            pModel.v_dd_no = _saveBillOrderData.v_no;
            // The refund is stored as a negative deposit of type 15. Example: refunding 150 writes
            // -150 and lowers the order's deposit total by 150 before the order is saved.
            pModel.f_deposit_money = -e;
            pModel.i_deposit_payment_type = 15;
            //退款
            pModel.v_cashier_way_no = "tuikuan";
            pModel.v_cashier_way_name = "退 款";
            pModel.i_operater_pk = PublicVariables.CurrentUser.pk;
            pModel.i_type = 0;
            pModel.t_create_time = DateTime.Now;
            pModel.v_operater = PublicVariables.CurrentUser.v_name;
            if (PublicVariables.CurrentShiftModel != null)
            {
                pModel.i_shift_pk = PublicVariables.CurrentShiftModel.pk;
                pModel.v_shift_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
            }
            BillsManager.Instance.AddBillDeposit(pModel);
            _saveBillOrderData.f_deposit_money = _saveBillOrderData.f_deposit_money + pModel.f_deposit_money;
            BillsManager.Instance.UpdateBillOrderData(_saveBillOrderData);
            // Back on the UI thread, the change is cleared and the refunded amount is booked as a
            // payment under the zhuanzhang way. runBillsPayWay keeps that way for later use.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                ClearRetmoney();
                runBillsPayWay = CashierWayManager.Instance.GetCashierWayModelByNo("zhuanzhang");
                LocalPayment(runBillsPayWay, e);
            }));
        }

        /// <summary>
        /// 跑单/退款记账的收银方式
        /// </summary>
        private base_cashier_way runBillsPayWay = null;

        /// <summary>
        /// 收银窗口收到的款项记为一条支付方式，收齐即结账
        /// </summary>
        void LocalPayment(base_cashier_way cashierWay, decimal money)
        {
            // A missing cashier way, which the default lookup can return, means nothing is
            // recorded.
            if (cashierWay == null)
            {
                return;
            }
            // Rows recorded here are always visible and carry no change.
            CheckOutPayment(cashierWay, money, true, 0);
            // The balance is checked right after recording: zero asks for a normal completion, and
            // anything else recalculates change.
            if (this.m_CheckoutMoneyInfo.BalanceMoney == 0)
            {
                tryRechkoutComplete(SpecialPayment.SpecialPaymentNormalBills);
                return;
            }
            countMoneyChannge();
        }

        /// <summary>
        /// 退款后清除找零
        /// </summary>
        void ClearRetmoney()
        {
            this.m_CheckoutMoneyInfo.ChangeMoeny = 0;
            // The balance is refreshed after change is zeroed, so it reflects the cleared change.
            refreshBalanceMoney();
        }

        /// <summary>
        /// 收银窗口（聚合支付）收款所记的收银方式：支付类型 15，没有时用默认收银方式
        /// </summary>
        base_cashier_way getBankCashierWayModel()
        {
            base_cashier_way cashierWay = null;
            var cashierWayList = CashierWayManager.Instance.GetCashierWayModelList();
            if (cashierWayList != null && cashierWayList.Count > 0)
            {
                // Falls back to the default way when no way has the matching payment type, so the
                // result may still be null.
                cashierWay = cashierWayList.FirstOrDefault(q => q.i_payment_type == (int)ElmeVia.Modules.EnumDefinition.PaymentWay.PaymentType.PaymentType_ZENRAREN);
            }
            if (cashierWay == null)
            {
                cashierWay = getDefaultCashierWayModel();
            }
            return cashierWay;
        }
    }
}
