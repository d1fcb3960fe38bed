/*
 * Manages the payment lines of the checkout window. Each line is added to both the shared
 * CheckoutManager.checkOutPaymentWayList and the bound CheckOutPaymentWayModelDataSource. A
 * positive balance opens the split-pay window; a negative BalanceMoney opens the prepaid refund
 * window instead. Both windows report back through delegates queued on the Dispatcher, and the
 * handlers book the amount against the way from getNeedDefaultBaseCashier (payment type 18, else
 * number "9999"). A refund writes a negative deposit record and updates the bill order before its
 * negative line is added, and member identification by card or fingerprint runs ticket
 * recognition, a one-member check, an IC card read and optional SMS verification before the
 * balance check.
 */
using Newtonsoft.Json;
using NPOI.SS.Formula.Functions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows;
using QuaviNex.Common;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.ParameterSetting;
using FenteTia.Controls.CheckBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.SystemManagement;
using BribeRo;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.DeviceInterface;
using static VeltaVia.Modules.DeviceInterface.FingerReaderManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.ZenrarenPayManager;
using VeltaVia.Views.BackgroundViews.MemberManagement;
using VeltaVia.Views.FrontDeskViews.Checkout.Recheckout;
using VeltaVia.Views.FrontDeskViews.Checkout.UnionPay;
using LiveCharts;

namespace VeltaVia.Views.FrontDeskViews.Checkout
{
    /// <summary>
    /// UnionPayView.xaml 的交互逻辑
    /// </summary>
    public partial class UnionPayView : WindowBase
    {
        /// <summary>
        /// 初始化支付方式（有的支付方式带入的金额不同）
        /// </summary>
        /// <param name="baseCashierWay">支付方式模型</param>
        /// <param name="moneyValue">支付方式的金额</param>
        /// <param name="isTrue">是否实际收入</param>
        /// <param name="exChangeM">零钱</param>
        /// <param name="memData">会员当前模型</param>
        /// <param name="amount">num</param>
        private void initPanelPayWay(base_cashier_way baseCashierWay, decimal moneyValue, bool isTrue, decimal exChangeM, mem_data memData = null, decimal amount = 1, bool isCashPledge = false, bool isZdzf = false, bill_deposit_data depositData = null)
        {
            // The line is built first but nothing is stored until the member deduction check below
            // passes, so a rejected member payment leaves both lists unchanged. MemZsMoney comes
            // from the window's memZsMoney field.
            var pi = new CheckoutManager.CheckOutPaymentWayModel
            {
                PaymentWayName = baseCashierWay.v_payment_way,
                Amount = amount,
                PaymentWayNo = baseCashierWay.v_no,
                baseCashierWay = baseCashierWay,
                IsCashPledge = isCashPledge,
                IsZdzf = isZdzf,
                ZsMoney = 0.00m,
                ScMoney = 0.00m,
                MemZsMoney = memZsMoney,//初始化会员折扣金额，用于信用支付计算首付
            };
            // For payment type 15, when the line is not a cash pledge, the pay order matching the
            // current bill number and this amount is attached to the line.
            if (!isCashPledge && baseCashierWay.i_payment_type == 15)
            {
                //如果等于授权消费组，并且金额不是押金时获取支付授权组
                pi.payOrdersData = ZENRARENPaymentManager.Instance.getDDModelByDdnoMoney(OrderBillManager.CurrentBillsNo, moneyValue);
            }
            // A type 6 line counts as a member payment only when a member is loaded; the same
            // condition later calls JudgeInt once the line is in the lists.
            if (baseCashierWay.i_payment_type == 6 && MemberManager.MemberData != null)
            {
                pi.IsMember = true;
            }
            //当支付方式为会员划扣时 如果小于划扣起点 则返回重选
            if (memData != null)
            {
                // The member deduction calculation can rewrite moneyValue through ref, so the
                // stored amount may differ from the caller's. A false result drops the line
                // entirely, and AmountReceivedMoney is not touched.
                bool returnValue = MemberManager.Instance.calMemberXFMoneyOfKF(pi, memData, this.LastMoney, memZsMoney, ref moneyValue);
                if (!returnValue)
                {
                    return;
                }
            }
            if (depositData != null)
            {
                pi.DepositData = depositData;
            }
            pi.Money = moneyValue;
            pi.ChangeMoney = exChangeM;
            // The line goes into both the shared manager list and the window's bound collection.
            // returnPay reads the manager list, while addMemDataToBasicInfo reads the bound one,
            // so both must receive every line.
            CheckoutManager.checkOutPaymentWayList.Add(pi);
            this.CheckOutPaymentWayModelDataSource.Add(pi);
            if (baseCashierWay.i_payment_type == 6 && MemberManager.MemberData != null)
            {
                this.JudgeInt();
            }
            // Only real income changes AmountReceivedMoney, and a negative moneyValue such as
            // setReturnPayment passes lowers it. Example: received 200, refund 50, giving 150,
            // after which the balance is refreshed.
            if (isTrue)
            {
                this.AmountReceivedMoney += moneyValue;
                setBalanceMoney();
            }
        }

        /// <summary>
        /// 初始化好余额支付方式
        /// </summary>
        /// <param name="e"></param>
        private void initBalancePayWay(base_cashier_way e)
        {
            // Adds a line carrying the whole outstanding BalanceMoney with no change and without
            // touching AmountReceivedMoney. A null way gives an empty number and the placeholder
            // name.
            var pi = new CheckoutManager.CheckOutPaymentWayModel();
            pi.Money = this.BalanceMoney;
            pi.ChangeMoney = 0.00m;
            if (e == null)
            {
                pi.PaymentWayNo = "";
                pi.PaymentWayName = "无";
                pi.baseCashierWay = null;
            }
            else
            {
                pi.PaymentWayNo = e.v_no;
                pi.PaymentWayName = e.v_payment_way;
                pi.baseCashierWay = e;
            }
            CheckoutManager.checkOutPaymentWayList.Add(pi);
            this.CheckOutPaymentWayModelDataSource.Add(pi);
        }

        /// <summary>
        /// 设置余额
        /// </summary>
        private void setBalanceMoney()
        {
            RefreshPaymentInfo();
        }

        /// <summary>
        /// 检查余额是否已结清（免单和跑单不检查）
        /// </summary>
        /// <param name="specialPayment">特殊结账方式</param>
        /// <returns></returns>
        private bool checkBalanceMoney(SpecialPayment specialPayment)
        {
            // Free bills and run bills skip the check and may close with money outstanding. Any
            // other mode needs BalanceMoney exactly zero, so both an owed (positive) and an excess
            // (negative) amount block checkout.
            if (specialPayment == SpecialPayment.SpecialPaymentFreeBills || specialPayment == SpecialPayment.SpecialPaymentRunBills)
            {
                return true;
            }
            else if (this.BalanceMoney != 0)
            {
                MessageBoxHelper.xxErrorDialog("还有未付金额，请结清后再结账！");
                return false;
            }
            return true;
        }

        #region 支付方式部分
        /// <summary>
        /// 获取我们需要用的默认支付方式对象
        /// </summary>
        /// <returns></returns>
        private base_cashier_way getNeedDefaultBaseCashier()
        {
            base_cashier_way baseCashierWay = null;
            var bbcList = GarviTro.BLL.BaseDataManagement.CashierWayManager.Instance.GetCashierWayModelList();
            if (bbcList != null && bbcList.Count > 0)
            {
                // Prefers the first configured way of payment type 18. If the list is empty or has
                // none, the way numbered "9999" is looked up; setReturnPayment still checks the
                // result for null.
                baseCashierWay = bbcList.FirstOrDefault(t => t.i_payment_type == 18);
            }
            if (baseCashierWay == null)
            {
                baseCashierWay = GarviTro.BLL.BaseDataManagement.CashierWayManager.Instance.GetCashierWayModelByNo("9999");
            }
            return baseCashierWay;
        }

        /// <summary>
        /// 付款按钮点击（打开付款窗口）
        /// </summary>
        private void payMoney()
        {
            // A negative balance means more was taken than is owed, so the button starts a prepaid
            // refund instead of collecting.
            if (BalanceMoney < 0)
            {
                returnPay();
                return;
            }
            var form = Modules.TzxPayManager.TzxPayManager.Instance.initTzxPayWindow();
            if (form == null)
            {
                return;
            }
            // The modal window is asked to collect exactly the current balance, and it reports the
            // amount paid through the delegate.
            form.m_payMoney = BalanceMoney;
            form.m_InCheckout = false;
            form.delegateTZXPayForm = new TZXPayWindow.TZXPayFormDelegate(zenraRenPayFormDelegate);
            form.currentBillsNo = OrderBillManager.CurrentBillsNo;
            form.Owner = this;
            form.ShowDialog();
        }

        /// <summary>
        /// 回调界面
        /// </summary>
        private void zenraRenPayFormDelegate(decimal money)
        {
            // 分付完成回调处理
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // BeginInvoke queues the work on the window's Dispatcher, so setSplitPayment runs
                // on the UI thread after the callback returns.
                this.setSplitPayment(money);
            }));
        }

        /// <summary>
        /// 退预付费金额
        /// </summary>
        private void returnPay()
        {
            // A refund is offered only when at least one type 18 line already exists in the shared
            // payment list.
            var currentPayWay = CheckoutManager.checkOutPaymentWayList.FirstOrDefault(t => t.baseCashierWay != null && t.baseCashierWay.i_payment_type == 18);
            if (currentPayWay == null)
            {
                MessageBoxHelper.xxWarningDialog("没有操作退预付费金额！");
                return;
            }
            var payWayList = CheckoutManager.checkOutPaymentWayList.Where(t => t.baseCashierWay != null && t.baseCashierWay.i_payment_type == 18).ToList();
            if (payWayList == null)
            {
                MessageBoxHelper.xxWarningDialog("没有操作退预付费金额！");
                return;
            }
            List<zenraren_pay_orders> modeList = new List<zenraren_pay_orders>();
            List<zenraren_pay_orders> orderList = null;
            // Collects pay orders with a positive total or remainder. Only one bill order may have
            // them; finding them on a second one aborts. The order that has them becomes
            // _billOrderData, which is used both for the refund and in the completion callback.
            foreach (GarviTro.bill_order_data temp in CheckoutManager.m_billOrderDataList)
            {
                orderList = ZENRARENPaymentManager.Instance.getDDModelList(temp.v_no).Where(t => t.f_total_money > 0 || t.f_money_remainder > 0).ToList();
                if (orderList != null && orderList.Count > 0)
                {
                    if (modeList.Count > 0)
                    {
                        MessageBoxHelper.xxWarningDialog("没有操作退预付费金额！");
                        return;
                    }
                    _billOrderData = temp;
                    modeList.AddRange(orderList);
                }
            }
            // There is nothing to refund when the totals of the collected orders sum to zero.
            if (modeList == null || modeList.Count == 0 || modeList.Sum(t => t.f_total_money ?? 0) == 0)
            {
                MessageBoxHelper.xxWarningDialog("没有操作退预付费金额！");
                return;
            }
            //按金额倒序
            modeList = modeList.OrderByDescending(t => t.f_total_money).ToList();
            List<zenraren_pay_orders> returnList = new List<zenraren_pay_orders>();
            // sumMoney starts at the negative balance and climbs toward zero as orders are taken
            // largest first, and the order that would overshoot is capped to the remainder.
            // Example: a balance of -150 with orders of 100 and 80: taking 100 leaves -50, then 80
            // is capped to 50 giving 0, so 150 is refunded across two orders.
            decimal sumMoney = this.BalanceMoney;//第一步先计算出最大可以退的金额
            foreach (var item in modeList)
            {
                if (sumMoney >= 0)
                {
                    break;
                }
                if (item.f_total_money + sumMoney > 0)
                {
                    // The cap is written into the pay order object itself, so the refund window
                    // receives the reduced f_total_money.
                    item.f_total_money = -sumMoney;
                }
                sumMoney += item.f_total_money.Value;
                returnList.Add(item);
            }
            if (_billOrderData == null)
            {
                _billOrderData = CheckoutManager.m_billOrderDataList[0];
            }
            var form = Modules.TzxPayManager.TzxPayManager.Instance.initTzxReturnPayForm(_billOrderData.v_no);
            if (form != null)
            {
                form.ddList = returnList;
                form.cashPledge = true;
                // The refund amount is the sum of the capped totals: -BalanceMoney when the orders
                // cover it, less otherwise. A fresh timestamp serves as the refund's own bill
                // number, while returnBillsNo points at the original order.
                form.m_payMoney = returnList.Sum(t => t.f_total_money ?? 0);
                form.currentBillsNo = ToolsFunction.timeToTimeStamp(DateTime.Now);
                form.returnBillsNo = _billOrderData.v_no;
                form.delegateTZXReturnPayForm = new TZXReturnPayWindow.TZXReturnPayFormDelegate(zenraRenReturnPayFormDelegate);
                form.Owner = this;
                form.ShowDialog();
            }
        }

        /// <summary>
        /// 账单预付费金额退款完成回调
        /// </summary>
        /// <param name="retMoney">退款金额</param>
        private void zenraRenReturnPayFormDelegate(decimal retMoney)
        {
            // Uses the same fallback as returnPay: without a stored bill order, the first entry of
            // m_billOrderDataList is used.
            if (_billOrderData == null)
            {
                _billOrderData = CheckoutManager.m_billOrderDataList[0];
            }
            // Records the refund as a negative deposit of payment type 15, booked to the "9999"
            // cash way and tagged with the current user and, when a shift is open, with that
            // shift.
            var boModel = new bill_deposit_data();
            boModel.v_dd_no = _billOrderData.v_no;
            boModel.f_deposit_money = -retMoney;
            boModel.i_deposit_payment_type = 15;
            boModel.v_cashier_way_no = "9999";
            boModel.v_cashier_way_name = "现金";
            boModel.i_operater_pk = PublicVariables.CurrentUser.pk;
            boModel.i_type = 0;
            boModel.t_create_time = DateTime.Now;
            boModel.v_operater = PublicVariables.CurrentUser.v_name;
            if (PublicVariables.CurrentShiftModel != null)
            {
                boModel.i_shift_pk = PublicVariables.CurrentShiftModel.pk;
                boModel.v_shift_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
            }
            BillsManager.Instance.AddBillDeposit(boModel);
            // The bill order's deposit total is reduced by the same amount and saved, keeping it
            // in line with the deposit records. Example: a deposit of 300 and a refund of 120
            // leave 180.
            _billOrderData.f_deposit_money += boModel.f_deposit_money;

            BillsManager.Instance.UpdateBillOrderData(_billOrderData); //退预付费和付预付用到
            // The negative payment line is added on the UI thread only after the records are
            // written.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.setReturnPayment(retMoney);
            }));
        }

        /// <summary>
        /// 分付完成：付款金额按预付费支付方式加入支付列表，结清时直接结账
        /// </summary>
        /// <param name="money">付款金额</param>
        private void setSplitPayment(decimal money)
        {
            // Passes the paid amount, together with the default way from
            // getNeedDefaultBaseCashier, to CheckoutWithFreeBillsBill.
            CheckoutWithFreeBillsBill(money, getNeedDefaultBaseCashier());
        }

        /// <summary>
        /// 退预付费完成：退款金额以负数加入预付费支付方式并刷新结余
        /// </summary>
        /// <param name="retMoney">退款金额</param>
        private void setReturnPayment(decimal retMoney)
        {
            base_cashier_way baseCashierWay = getNeedDefaultBaseCashier();
            if (baseCashierWay == null)
            {
                return;
            }
            // Adds the refund as a negative real-income line with no change, which lowers
            // AmountReceivedMoney by retMoney. RefreshPaymentInfo runs inside initPanelPayWay
            // through setBalanceMoney and once more here.
            initPanelPayWay(baseCashierWay, -retMoney, true, 0);
            RefreshPaymentInfo();
        }

        #endregion

        #region 指纹操作
        /// <summary>
        /// 读取指纹信息
        /// </summary>
        private void startGetFingerInfo(bool b, string fingerData, int fingerType)
        {
            // Readings are acted on only when the configured fingerprint device string matches
            // this value; other readings are ignored.
            if (PublicVariables.FingerprintDeviceFromView == "天德俊")
            {
                _pendingState = IsICOK;
                // The reading is passed to IsICOK through the delegate stored in _pendingState,
                // synchronously on the UI thread.
                this.Dispatcher.Invoke(_pendingState, new object[] { b, fingerData, fingerType });
            }
        }

        /// <summary>
        /// 指纹读取完成后识别会员
        /// </summary>
        /// <param name="isOk">是否读取成功</param>
        /// <param name="fingerData">指纹信息</param>
        /// <param name="fingerType">指纹类型</param>
        private void IsICOK(bool isOk, string fingerData, int fingerType)
        {
            if (!isOk)
            {
                MessageBoxHelper.Show("指纹读取失败，请重试！");
                return;
            }
            // Writes the device string back, so later readings take the same path in
            // startGetFingerInfo.
            PublicVariables.FingerprintDeviceFromView = "天德俊";
            // When _stateFlagE is set, the fingerprint is looked up across members and the member
            // is reloaded by pk after the web lookup. Otherwise the fingerprint must belong to the
            // member already loaded, which needs MemberManager.MemberData to be non-null.
            if (_stateFlagE)
            {
                if (fingerData != null && fingerData.Length > 0)
                {
                    mem_data memInfo = MemberProfileManager.Instance.getZLModelByFinger(fingerData);
                    if (memInfo == null)
                    {
                        MessageBoxHelper.Show("未找到指纹对应的会员信息！");
                    }
                    else
                    {
                        // The member must also pass the web lookup by card number. The local
                        // record is then reloaded by pk, so selectVipMemberMethod receives current
                        // data.
                        if (!MemberManager.SelectWebMemberInfo(memInfo.v_card_no, 1, true))
                        {
                            return;
                        }
                        memInfo = MemberProfileManager.Instance.getZLModel(memInfo.pk);
                        selectVipMemberMethod(memInfo, null);
                    }
                }
            }
            else
            {
                // An empty reading skips the match but still runs the balance check for the loaded
                // member.
                if (fingerData != null && fingerData.Length > 0)
                {
                    mem_data memInfo = MemberProfileManager.Instance.getNormalZLModelByFinger(fingerData, MemberManager.MemberData.v_card_no);
                    if (memInfo == null)
                    {
                        MessageBoxHelper.Show("未找到指纹对应的会员信息！");
                        return;
                    }
                    // IsWebMemberInfo takes memInfo by ref, and a false result stops before the
                    // balance check.
                    if (!MemberManager.IsWebMemberInfo(ref memInfo))
                    {
                        return;
                    }
                }
                // The balance check uses MemberManager.MemberData, not the matched memInfo.
                _CheckMemberBalance(MemberManager.MemberData, null);
            }
        }

        /// <summary>
        /// 当会员实体卡刷卡时将会员信息赋值给 会员卡列表 并录入高级付款列表
        /// </summary>
        /// <param name="e">mem_data</param>
        private void addMemDataToBasicInfo(mem_data e, base_cashier_way bcw = null)
        {
            // Ticket recognition runs first and can cancel the whole identification.
            if (insertFlagNoVerify())
            {
                return;
            }
            // Only one member line is allowed per checkout: any IsMember line in the bound list
            // blocks a second card.
            var list = this.CheckOutPaymentWayModelDataSource.ToList()
                .Where(t => t.IsMember == true).ToList();
            if (list != null && list.Count > 0)
            {
                MessageBoxHelper.xxWarningDialog("会员已刷卡，不能多次识别！");
                return;
            }
            if (!_CheckMemberUsable(e))
            {
                return;
            }
            //当为IC卡时读取会员卡信息增加非身份证与电话之外的信息
            if (e.i_card_type == 1)
            {
                //重写卡的相关信息
                var b = Modules.DeviceInterface.ICCardFunction.ReadInfoFromICCard(true, true);
                // For IC cards (type 1) the card is read again, and a failed read ends
                // identification.
                if (!b)
                {
                    return;
                }
            }
            var smsNoCheck = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_built_code_no_verify_sms);
            // When SMS may be skipped for the built code and the member's inlay number equals
            // MemberManager.BuiltCodeNo, verification is bypassed.
            if (smsNoCheck == "1" && MemberManager.BuiltCodeNo == e.v_inlay_no)
            {
                _CheckMemberBalance(e, bcw);
                return;
            }
            var isSMSCheck = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_verification_code);
            //只有开启了验证码&界面上短信验证设置打开时才进行短信验证码验证
            if (isSMSCheck == "1" && this.ZenrarenCheckBoxSendSms.IsChecked.GetValueOrDefault() && !string.IsNullOrEmpty(e.v_mobile))
            {
                VerificationCodeWindow vcWindow = new VerificationCodeWindow();
                vcWindow.memberData = e;
                // The code is tied to the current order number, or to the current bill number when
                // no order model is loaded.
                vcWindow.ddno = CheckoutManager.m_OrderDataModel == null ? OrderBillManager.CurrentBillsNo : CheckoutManager.m_OrderDataModel.v_no;
                vcWindow.Owner = this;
                vcWindow.ShowDialog();
                // When isSuccess is false, nothing further happens and no member line is added.
                if (vcWindow.isSuccess)
                {
                    _CheckMemberBalance(e, bcw);
                }
            }
            else
            {
                _CheckMemberBalance(e, bcw);
            }
        }

        private void cusFingerReaderStatusChanged(FingerprintDeviceOpenCode openCode)
        {
            // Invoke runs openResultChanged on the UI thread and blocks the caller until it
            // finishes.
            this.Dispatcher.Invoke(new Action<FingerprintDeviceOpenCode>(openResultChanged), new object[] { openCode });
        }

        private void openResultChanged(FingerprintDeviceOpenCode openCode)
        {
            // Any code other than DeviceOpenSuccess is reported as a failure.
            if (openCode != FingerprintDeviceOpenCode.DeviceOpenSuccess)
            {
                MessageBoxHelper.Show("指纹设备初始化失败，请检查！");
            }
            else
                MessageBoxHelper.Show("指纹设备初始化成功！");
        }

        /// <summary>
        /// 识别小票，识别成功后询问是否开始会员验证和扣款
        /// </summary>
        /// <returns>true 表示中止后续操作</returns>
        private bool insertFlagNoVerify()
        {
            bool ret = false;
            // Recognition runs once. _stateFlagF is set as soon as package items are found, before
            // the question is asked, so a later card swipe skips this step whatever the answer
            // was.
            if (!_stateFlagF)
            {
                var pkgList = GetPackageItemInfoList();
                if (pkgList != null && pkgList.Count > 0)
                {
                    _SellGiveAdd(pkgList);
                    _stateFlagF = true;
                    // Confirming returns false and member verification continues. Declining
                    // returns true and the caller stops, with the package items already added by
                    // _SellGiveAdd.
                    if (MessageBoxHelper.xxQuestionDialog("识别小票成功，确定后开始会员验证和扣款！"))
                    {
                        return false;
                    }
                    return true;
                }
            }
            // With no package items, or after the first recognition, the caller continues.
            return ret;
        }
        #endregion
    }
}
