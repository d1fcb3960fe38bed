/*
 * Adds and withdraws payment lines in the checkout window. A click on a payment line withdraws it:
 * a deposit line first goes through a deposit-refund dialog, while any other line needs a
 * confirmation. A withdrawn line is taken out of both CheckOutPaymentWayModelDataSource and
 * CheckoutManager.checkOutPaymentWayList, and the amount received drops by its value.
 * UnionPayCashierWayShow checks a chosen cashier way against hand locks, the balance and the
 * disabled flag, then opens a dialog chosen by i_payment_type whose callback adds the line, and
 * finally logs what was newly received. PaymentProtocol is one such callback: it works out change,
 * adds the line and checks out once nothing is owed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.OutsideDevice;
using VeltaVia.Modules.ServiceManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl;
using VeltaVia.Views.FrontDeskViews.MemberPage;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Views.FrontDeskViews.Checkout.UnionPay;
using VeltaVia.Views.FrontDeskViews.HandOperation;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;


namespace VeltaVia.Views.FrontDeskViews.Checkout
{
    /// <summary>
    /// UnionPayView.xaml 支付方式 联动添加 Checkout
    /// </summary>
    public partial class UnionPayView : WindowBase
    {
        /// <summary>
        /// 支付列表选择变更事件，主要用来选择退出支付方式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_DataGrid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The row is taken from the element under the mouse, because during PreviewMouseDown
            // SelectedItem still holds the row selected before this click.
            ListBoxItem clickedRow =
                ItemsControl.ContainerFromElement(DataGrid, e.OriginalSource as DependencyObject) as ListBoxItem;
            // A click that does not land on a ListBoxItem, or lands on a row whose DataContext is
            // not a payment line, does nothing.
            if (clickedRow == null || !(clickedRow.DataContext is CheckoutManager.CheckOutPaymentWayModel checkOutPaymentWayModel))
                return;
            // Deposit lines go through the refund dialog instead of the delete confirmation used
            // for other lines; either path can return before anything is removed.
            if (checkOutPaymentWayModel.IsCashPledge)
            {
                // A deposit line holding a negative amount is refused at once, so nothing is
                // refunded or removed.
                if (checkOutPaymentWayModel.DepositData.f_deposit_money < 0)
                {
                    MessageBoxHelper.Error("Checkout_NoRefundDeposit", "Tip");
                    return;
                }
                // The order is looked up by the deposit's order number. If no order is found, the
                // refund steps are skipped and the click goes on to the common steps below.
                bill_order_data billOrderDataModel =
                    BillsManager.Instance.GetBillOrderDataModel(checkOutPaymentWayModel.DepositData.v_dd_no);
                if (billOrderDataModel != null)
                {
                    bill_deposit_data billDepositDataModel = null;
                    // An order whose deposit is already zero has nothing left to refund, so the
                    // click stops here.
                    if (billOrderDataModel.f_deposit_money == 0)
                    {
                        MessageBoxHelper.Error("Checkout_NoRefundDeposit1", "Tip");
                        return;
                    }
                    // An order with a positive hand key refunds against that hand; any other order
                    // refunds against its room key. If the hand record is not found,
                    // billDepositDataModel stays null and the check after the dialogs ends the
                    // click.
                    if (billOrderDataModel.i_hand_pk > 0)
                    {
                        base_hand_info handInforModel =
                            HandManager.Instance.GetHandModel(billOrderDataModel.i_hand_pk.Value);
                        if (handInforModel != null)
                        {
                            var win = new UpdateDepositMoneyWindow();
                            win.handInforModel = handInforModel;
                            win.IsCheckRefundDeposit = true;
                            win.Owner = this;
                            win.ShowDialog();
                            // Unless the dialog sets IsFlag, the refund is treated as cancelled
                            // and the click stops without any further change.
                            if (!win.IsFlag)
                            {
                                return;
                            }
                            billDepositDataModel = win.DepositData;
                        }
                    }
                    else
                    {
                        base_room_Info roomInforModel =
                            RoomInfoManager.Instance.GetRoomInfoModel(billOrderDataModel.i_room_pk.Value);
                        var win = new UpdateDepositMoneyWindow();
                        win.roomInforModel = roomInforModel;
                        win.IsCheckRefundDeposit = true;
                        win.Owner = this;
                        win.ShowDialog();
                        if (!win.IsFlag)
                        {
                            return;
                        }
                        billDepositDataModel = win.DepositData;
                    }
                    // Both dialog paths can leave no deposit record, for example when the hand was
                    // not found; nothing further is done then.
                    if (billDepositDataModel == null)
                    {
                        return;
                    }
                    // The refunded deposit's own cashier way number picks the payment way for the
                    // refund line. If that way no longer exists, the click stops.
                    string v_cashier_way_no = billDepositDataModel.v_cashier_way_no;
                    base_cashier_way byCashierWayModelByNo =
                        CashierWayManager.Instance.GetCashierWayModelByNo(v_cashier_way_no);
                    if (byCashierWayModelByNo == null)
                    {
                        return;
                    }
                    bill_order_data billOrderDataModel2 =
                        BillsManager.Instance.GetBillOrderDataModel(billDepositDataModel.v_dd_no);
                    if (billOrderDataModel2 != null)
                    {
                        // initPanelPayWay receives the refunded deposit amount and the deposit
                        // record itself, together with the way found above.
                        initPanelPayWay(byCashierWayModelByNo, billDepositDataModel.f_deposit_money.Value, true, 0.0m, null, 1m, true, false, billDepositDataModel);
                        // The order is read again after the refund. When its deposit now reads
                        // zero, every deposit line for that order number is removed from the list.
                        if (billOrderDataModel2.f_deposit_money == 0)
                        {
                            // The loop runs over a copy, because removing items from the
                            // collection it is enumerating would throw.
                            ObservableCollection<CheckoutManager.CheckOutPaymentWayModel> checkOutPaymentWayModelDataSource = new ObservableCollection<CheckoutManager.CheckOutPaymentWayModel>(CheckOutPaymentWayModelDataSource);
                            foreach (CheckoutManager.CheckOutPaymentWayModel current in checkOutPaymentWayModelDataSource)
                            {
                                if (current.IsCashPledge && current.DepositData.v_dd_no == billDepositDataModel.v_dd_no)
                                {
                                    this.CheckOutPaymentWayModelDataSource.Remove(current);
                                }
                            }
                        }
                    }
                }
            }
            else if (!MessageBoxHelper.Confirmation("Checkout_DeleteConfirmation", "Tip"))
            {
                return;
            }
            // The amount is kept before any removal, so the received total can be reduced by the
            // exact value of the withdrawn line.
            decimal money = checkOutPaymentWayModel.Money;
            // A false result from MarketSaveDayilDetail for the line's coupon data cancels the
            // withdrawal before any total or list is changed.
            if (!MarketSaveDayilDetail(checkOutPaymentWayModel.CouponData))
            {
                return;
            }
            // Only non-deposit lines are taken out here; deposit lines were already handled by the
            // refund steps above.
            if (!checkOutPaymentWayModel.IsCashPledge)
            {
                // For example, with 80.00 received and a 30.00 card line withdrawn, the received
                // amount drops to 50.00.
                AmountReceivedMoney -= money;
                CheckOutPaymentWayModelDataSource.Remove(checkOutPaymentWayModel);
                // Both lists must stay in step: UnionPayCashierWayShow and PaymentProtocol count
                // checkOutPaymentWayList to decide whether a zero balance can check out at once.
                CheckoutManager.checkOutPaymentWayList.Remove(checkOutPaymentWayModel);
                try
                {
                    // The log line holds the operator's name and number, the withdrawn way and
                    // amount, the balance and the bill number.
                    string content = string.Format("{0}({1}){2}{3}; {4}!{5}", new object[]
                    {
                        PublicVariables.CurrentUser.v_name,
                        PublicVariables.CurrentUser.v_no,
                        checkOutPaymentWayModel.PaymentWayName,
                        checkOutPaymentWayModel.Money.ToString("0.00"),
                        BalanceMoney.ToString("0.00"),
                        Checkout_ProductListUCtrl.BillNo
                    });
                    // Any failure while building or writing the log is swallowed, so logging
                    // cannot stop the withdrawal.
                    SystemLogger.InsertLoggerToSystem("Checkout", content, 0);
                }
                catch
                {
                }
            }
            RefreshPaymentInfo();
            // Withdrawing a line whose cashier way has payment type 1 also strips the related
            // products and clears the attached member.
            if (checkOutPaymentWayModel.baseCashierWay != null && checkOutPaymentWayModel.baseCashierWay.i_payment_type == 1)
            {
                // In mode 3 the products sit in one list per hand; in other modes they sit in the
                // single product list.
                if (m_UnionPayMode == 3)
                {
                    foreach (ListHandModel current2 in Checkout_HandProductListUCtrl.SellProductInfoList)
                    {
                        // Products whose IsHand is false or null are collected into a separate
                        // list, so they can be removed from the hand's list while that list is
                        // looped.
                        List<SellProductInfoModel> list = (from r in current2.SellProductInfoModelList
                            where r.IsHand == false || r.IsHand == null
                            select r).ToList();
                        if (list != null && list.Count > 0)
                        {
                            using (List<SellProductInfoModel>.Enumerator productEnumerator = list.GetEnumerator())
                            {
                                while (productEnumerator.MoveNext())
                                {
                                   var productInfoModel = productEnumerator.Current;
                                    current2.SellProductInfoModelList.Remove(productInfoModel);
                                    // When a removed product has Tickets equal to 1, the first
                                    // remaining product with the same OrderCode is marked
                                    // IsDerate.
                                    if (productInfoModel.Tickets == 1)
                                    {
                                        var model =
                                            current2.SellProductInfoModelList.FirstOrDefault(
                                                r => r.OrderCode == productInfoModel.OrderCode);
                                        if (model != null)
                                        {
                                            model.IsDerate = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // This is the same filter and removal as the mode 3 branch, applied to the
                    // single product list; the ToList copy again allows removal while looping.
                    List<SellProductInfoModel> list = (from r in Checkout_ProductListUCtrl.SellProductInfoList
                        where r.IsHand == false || r.IsHand == null
                        select r).ToList();
                    if (list != null && list.Count > 0)
                    {
                        foreach (var productInfoModel in list)
                        {
                            Checkout_ProductListUCtrl.SellProductInfoList.Remove(productInfoModel);
                            if (productInfoModel.Tickets == 1)
                            {
                                var model =
                                    Checkout_ProductListUCtrl.SellProductInfoList.FirstOrDefault(
                                        r => r.OrderCode == productInfoModel.OrderCode);
                                if (model != null)
                                {
                                    model.IsDerate = true;
                                }
                            }
                        }
                    }
                }
                // After the products are removed, the flag and the received-amount control are
                // reset, and the member is cleared both in MemberManager and in the view's
                // MemData.
                _stateFlagF = false;
                ResetAmountReceivedControl(100.0m);
                MemberManager.MemberData = null;
                MemData = MemberManager.MemberData;
            }
            // Withdrawing a type 1 coupon while an order is loaded recalculates the bill, so the
            // remaining coupon and deposit lines are taken out and added again.
            if (checkOutPaymentWayModel.CouponData != null &&
                checkOutPaymentWayModel.CouponData.i_coupon_type == 1 &&
                CheckoutManager.m_OrderDataModel != null)
            {
                delegateMoreHandCalTotal("");
            }
        }



        /// <summary>
        /// 支付方式的选择，主要包括会员，挂账，信誉等等
        /// </summary>
        /// <param name="cashierWayModel"></param>
        private void UnionPayCashierWayShow(base_cashier_way cashierWayModel)
        {
            // A null cashier way is ignored.
            if (cashierWayModel == null)
            {
                return;
            }
            // Hand locks are checked only when CheckoutManager holds hand info. The smart-lock
            // read state of whichever product list is visible is reset before any uncleared locks
            // are reported.
            if (CheckoutManager.m_handInfoList != null)
            {
                List<base_hand_info> handList = CheckoutManager.GetNoClearHandLockList(this);
                if (Checkout_HandProductListUCtrl.Visibility == Visibility.Visible)
                {
                    Checkout_HandProductListUCtrl.ResetReadSmartLockCompleted();
                }
                else
                {
                    Checkout_ProductListUCtrl.ResetReadSmartLockCompleted();
                }
                if (handList != null && handList.Count > 0)
                {
                    // ReceWxIdsOne builds the text naming the uncleared hands. The selection is
                    // refused until those locks are cleared.
                    string handNos = ReceWxIdsOne(handList);
                    MessageBoxHelper.Error("Hand lock not cleared: " + handNos + ", please clear it first", "Tip");
                    return;
                }
            }
            // With nothing owed, picking any way checks out at once when lines already exist.
            // Without lines, every type except 1 first adds a zero-amount line for the chosen way
            // and then checks out; type 1 carries on to the member steps below.
            if (this.BalanceMoney == 0.0m)
            {
                if (CheckoutManager.checkOutPaymentWayList != null && CheckoutManager.checkOutPaymentWayList.Count > 0)
                {
                    this.CheckoutWithCheckOutMethod(SpecialPayment.SpecialPaymentNormalBills);
                    return;
                }
                if (cashierWayModel.i_payment_type != 1)
                {
                    this.initPanelPayWay(cashierWayModel, 0.0m, false, 0.0m, null, 1m, false, false, null);
                    this.CheckoutWithCheckOutMethod(SpecialPayment.SpecialPaymentNormalBills);
                    return;
                }
            }
            // Disabled ways are refused only after the zero-balance shortcut above, so a disabled
            // way can still trigger checkout when nothing is owed.
            if (cashierWayModel.i_disable_flag == 1)
            {
                MessageBoxHelper.Error(cashierWayModel.v_payment_way + " is disabled", "Tip");
                return;
            }
            // A negative balance accepts only payment types 0, 1 and 15; for example, a balance of
            // -20.00 with type 2 shows an error and stops.
            if (this.BalanceMoney < 0.0m && cashierWayModel.i_payment_type != 0 &&
                cashierWayModel.i_payment_type != 1 && cashierWayModel.i_payment_type != 15)
            {
                MessageBoxHelper.Error("This payment method cannot be used for a negative balance", "Tip");
                return;
            }
            // The device setting must be exactly the text "true", and an unset checkbox counts as
            // unchecked. Only a Normal checkout type is switched to NowPayment.
            string text = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_portion_checkout);
            if (text == "true" && this.ZenrarenCheckBoxLeaveHand.IsChecked.GetValueOrDefault())
            {
                if (CheckoutManager.checkoutType == CheckoutType.CheckoutTypeNormal)
                {
                    CheckoutManager.checkoutType = CheckoutType.CheckoutTypeNowPayment;
                }
            }

            // Each case opens a dialog or handler for the way's type. Any return inside a case
            // also skips the received-amount log at the end of the method.
            switch (cashierWayModel.i_payment_type)
            {
                case 0:
                case 2:
                case 5:
                case 7:
                case 9:
                case 10:
                case 13:
                case 14:
                case 16:
                case 17:
                {
                    // The dialog starts with the current balance as both the amount due and the
                    // amount left. Its callback CheckoutWithFreeBillsBill receives the entered
                    // payment, and the payment info is refreshed once the dialog closes, whether
                    // or not anything was entered.
                    var win = new InputMoneyWindow();
                    win.PaymentModel = cashierWayModel;
                    win.ShouldIncomeMoney = this.BalanceMoney;
                    win.LastMoney = this.BalanceMoney;
                    win.delegatePayKindForm = new InputMoneyWindow.PayKindFormDelegate(this.CheckoutWithFreeBillsBill);
                    win.Owner = this;
                    win.ShowDialog();
                    this.RefreshPaymentInfo();
                    break;
                }
                    
                case 1:
                    // An attached member must pass the lock check for checkout before being added
                    // again. In this path addMemDataToBasicInfo gets no cashier way, while a
                    // member found through the search window is added with the chosen way.
                    if (MemberManager.MemberData != null)
                    {
                        string v_no = MemberManager.MemberData.v_no;
                        string v_card_no = MemberManager.MemberData.v_card_no;
                        bool memberStatus =
                            MemberLockManager.Instance.GetMemberStatus(v_no, v_card_no, EMemberStatus.ethecheckout);
                        if (!memberStatus)
                        {
                            return;
                        }
                        this.addMemDataToBasicInfo(MemberManager.MemberData, null);
                    }
                    else
                    {
                        var seekMemberWindow = new SeekMemberWindow();
                        seekMemberWindow.Owner = this;
                        seekMemberWindow.ShowDialog();
                        // The search result is used only when the window was confirmed and
                        // returned a member; otherwise only the refresh below runs.
                        if (seekMemberWindow.MemberData != null && seekMemberWindow.m_IsConfirm)
                        {
                            string v_no2 = seekMemberWindow.MemberData.v_no;
                            string v_card_no2 = seekMemberWindow.MemberData.v_card_no;
                            bool memberStatus2 = MemberLockManager.Instance.GetMemberStatus(v_no2, v_card_no2,
                                EMemberStatus.ethecheckout);
                            if (!memberStatus2)
                            {
                                return;
                            }
                            this.addMemDataToBasicInfo(seekMemberWindow.MemberData, cashierWayModel);
                        }
                    }
                    this.RefreshPaymentInfo();
                    break;
                case 3:
                {
                    // The protocol form starts with the balance as both the amount due and the
                    // amount left, and it calls PaymentProtocol when confirmed.
                    var paymentProtocolForm = new PaymentProtocolForm();
                    paymentProtocolForm.syfsModel = cashierWayModel;
                    paymentProtocolForm.yingshouMoney = BalanceMoney;
                    paymentProtocolForm.lastMoney = BalanceMoney;
                    paymentProtocolForm.delegatePaymentProtocol =
                        new PaymentProtocolForm.PaymentProtocolDelegate(PaymentProtocol);
                    paymentProtocolForm.Owner = this;
                    paymentProtocolForm.ShowDialog();
                    break;
                }

                case 4:
                    SpecialPaymentMethodHandle(SpecialPayment.SpecialPaymentFreeBills, cashierWayModel);
                    break;
                case 6:
                    // Ways with i_qydjq_dk set and either coupon flag set go through
                    // DJQZXHXPaymentWindow, and only when _stateFlagA is set. Other type 6 ways
                    // use DJQPaymentWindow.
                    if (cashierWayModel.i_qydjq_dk == 1 && (cashierWayModel.i_dy_coupon == 1 || cashierWayModel.i_mt_coupon == 1))
                    {
                        if (!this._stateFlagA)
                        {
                            MessageBoxHelper.Error("Checkout_NotHaveCoupon", "Tip");
                            return;
                        }
                        
                        // With a member attached, the pay way must pass the member-level check
                        // before any coupon is applied.
                        if (MemberManager.MemberData != null)
                        {
                            if (!this.AddVerifyCheckMode(cashierWayModel))
                            {
                                return;
                            }
                        }
                        var win5 = new DJQZXHXPaymentWindow();
                        win5.lastMoney = this.BalanceMoney;
                        win5.syfsModel = cashierWayModel;
                        // The coupon window gets the loaded order's number when an order is
                        // loaded, and the current bill number otherwise.
                        if (CheckoutManager.m_OrderDataModel == null)
                        {
                            win5.ddNo = OrderBillManager.CurrentBillsNo;
                        }
                        else
                        {
                            win5.ddNo = CheckoutManager.m_OrderDataModel.v_no;
                        }
                        // In mode 3 the window gets a new collection built from the hand product
                        // list. In other modes it gets the product list itself, so changes made in
                        // the window reach the product list directly.
                        if (m_UnionPayMode == 3)
                        {
                            win5.SellProductInfoList = new ObservableCollection<SellProductInfoModel>(Checkout_HandProductListUCtrl.m_SellProductInfoModelList);
                        }
                        else
                        {
                            win5.SellProductInfoList = Checkout_ProductListUCtrl.SellProductInfoList;
                        }
                        win5.delegateDaiJinJuanForm = new DJQZXHXPaymentWindow.DaiJinJuanFormDelegate(FendownPaymentMethod);
                        win5.Owner = this;
                        win5.ShowDialog();
                    }
                    else
                    {
                        // Only one line per payment way number is allowed on this path, so a
                        // second line for the same way is refused.
                        if (this.CheckOutPaymentWayModelDataSource != null)
                        {
                            CheckoutManager.CheckOutPaymentWayModel checkOutPaymentWayModel = (from r in this.CheckOutPaymentWayModelDataSource
                                                                               where r.PaymentWayNo == cashierWayModel.v_no
                                                                               select r).FirstOrDefault<CheckoutManager.CheckOutPaymentWayModel>();
                            if (checkOutPaymentWayModel != null)
                            {
                                MessageBoxHelper.Error("Checkout_AddNotSameFukuan", "Tip");
                                return;
                            }
                        }
                        // The member check runs only when a member is attached; without a member
                        // the coupon window opens with null member data.
                        if (MemberManager.MemberData != null)
                        {
                            if (!this.AddVerifyCheckMode(cashierWayModel))
                            {
                                return;
                            }
                        }
                        var win6 = new DJQPaymentWindow();
                        win6.lastMoney = this.BalanceMoney;
                        win6.m_memberData = MemberManager.MemberData;
                        win6.syfsModel = cashierWayModel;
                        if (m_UnionPayMode == 3)
                        {
                            win6.SellProductInfoList = new ObservableCollection<SellProductInfoModel>(Checkout_HandProductListUCtrl.m_SellProductInfoModelList);
                        }
                        else
                        {
                            win6.SellProductInfoList = Checkout_ProductListUCtrl.SellProductInfoList;
                        }
                        win6.delegateDaiJinJuanForm = new DJQPaymentWindow.DaiJinJuanFormDelegate(this.CheckoutWithPaymentWay);
                        win6.Owner = this;
                        win6.ShowDialog();
                    }
                    break;
                case 15:
                {
                     // Type 15 is handled entirely by payMoney, which is also one of the three
                     // types accepted for a negative balance.
                     payMoney();
                    break;
                }
                default:
                {
                    // Any type not listed above uses the same money-input dialog and callback as
                    // the first case.
                    var win10 = new InputMoneyWindow();
                    win10.PaymentModel = cashierWayModel;
                    win10.ShouldIncomeMoney = this.BalanceMoney;
                    win10.LastMoney = this.BalanceMoney;
                    win10.delegatePayKindForm = new InputMoneyWindow.PayKindFormDelegate(this.CheckoutWithFreeBillsBill);
                    win10.Owner = this;
                    win10.ShowDialog();
                    this.RefreshPaymentInfo();
                    break;
                }
            }
            try
            {
                // BalanceLastMoney holds the received total at the last log, so only the newly
                // received part is logged. For example, 30.00 then 80.00 received logs 50.00 and
                // moves BalanceLastMoney to 80.00.
                if (this.AmountReceivedMoney != 0.0m)
                {
                    decimal num = Math.Round(this.AmountReceivedMoney - this.BalanceLastMoney, 2);
                    if (this.BalanceLastMoney != this.AmountReceivedMoney)
                    {
                        // BalanceLastMoney moves only when the log is written, so when no product
                        // list control exists the difference keeps adding up until a later log.
                        if (this.Checkout_ProductListUCtrl != null)
                        {
                            string content = string.Format("{0}({1}){2}{3};{4}!{5}", new object[]
                            {
                                PublicVariables.CurrentUser.v_name,
                                PublicVariables.CurrentUser.v_no,
                                cashierWayModel.v_payment_way,
                                num.ToString("0.00"),
                                Math.Round(this.BalanceMoney, 2),
                                this.Checkout_ProductListUCtrl.BillNo
                            });
                            SystemLogger.InsertLoggerToSystem("Checkout", content, 0);
                            this.BalanceLastMoney = this.AmountReceivedMoney;
                        }
                    }
                }
            }
            catch
            {

            }



        }


        /// <summary>
        ///  支付协议界面委托方法，支付协议界面点击确定按钮返回的数据
        /// </summary>
        /// <param name="cashMoney"></param>
        /// <param name="cashierWayModel"></param>
        private void PaymentProtocol(string cashMoney, base_cashier_way cashierWayModel)
        {
            // Empty text or a missing cashier way means the form returned nothing to apply.
            if (string.IsNullOrEmpty(cashMoney) || cashierWayModel == null)
            {
                return;
            }
            decimal changeAmount = 0.0m;
            // The text must parse as a decimal, since Decimal.Parse throws otherwise. Change is
            // the excess over the balance; for example, 150.00 against a balance of 80.00 gives
            // 70.00.
            decimal enteredAmount = Decimal.Parse(cashMoney);
            if (enteredAmount > BalanceMoney)
            {
                changeAmount = enteredAmount - BalanceMoney;
            }
            // Change of 100.00 or more is refused. For example, 200.00 against 80.00 gives 120.00,
            // which shows a warning and adds no line.
            if (changeAmount >= 100.0m)
            {
                MessageBoxHelper.Warning("Checkout_LessNopass", "Tip");
                return;
            }
            if (changeAmount > 0.0m)
            {
                // When change is due, only the balance counts as received and the change is shown
                // on the customer display; a display failure is ignored. Without change, the whole
                // entered amount counts as received.
                this.AmountReceivedMoney += this.BalanceMoney;
                try
                {
                    Modules.OutsideDevice.CustomerDisplay.SetCustomerDisplay(Modules.OutsideDevice.CustomerDispiayType.Change, changeAmount.ToString("0.00"));
                }
                catch
                {
                }
            }
            else
            {
                this.AmountReceivedMoney += enteredAmount;
            }
            // The panel line records the full entered amount and the change separately, even
            // though only the balance was added to the received total.
            this.initPanelPayWay(cashierWayModel, enteredAmount, false, changeAmount, null, 1m, false, false, null);
            // The balance is read again after the line is added. At zero, checkout runs only if
            // payment lines exist, and the method returns either way without refreshing the
            // payment info.
            if (this.BalanceMoney == 0.0m)
            {
                if (CheckoutManager.checkOutPaymentWayList != null && CheckoutManager.checkOutPaymentWayList.Count > 0)
                {
                    this.CheckoutWithCheckOutMethod(SpecialPayment.SpecialPaymentNormalBills);
                }
                return;
            }
            this.RefreshPaymentInfo();
        }

    }
}
