/*
 * Handles the payment stage of the checkout window: it adds payment entries and then hands the
 * finished bill to the checkout manager. Entries come from a chosen cashier way, from deposits
 * already stored against the bill orders, or from verified coupons. Every entry lands in
 * CheckOutPaymentWayModelDataSource, the list bound to the grid. Coupon entries are also added to
 * the checkout manager's static checkOutPaymentWayList, and the running AmountReceivedMoney is
 * kept up to date. After entries change, RefreshPaymentInfo recomputes the balance and redraws the
 * grid and totals. When the balance reaches zero, CheckoutWithCheckOutMethod leads to
 * SpecialPaymentMethodHandle, which copies the window's totals and item lists into the shared
 * CheckoutManager state and then starts BeginCheckOut. ClearDataUnionPay is passed in as the
 * completion callback, and it closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using System.Collections.ObjectModel;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.CheckoutManager;
using VeltaVia.Modules.CheckoutManager;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.DeviceInterface;
using VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl;
using VeltaVia.Views.FrontDeskViews.Checkout.UnionPay;
using VeltaVia.Modules.MemberManager;
using System.Timers;
using System.Media;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.BaseManager;
using System.Windows.Threading;
using ElmeVia.Modules.DiscountManager;
using QuaviNex;
using QuaviNex.Device;
using ElmeVia.Models.Model;
using ElmeVia.Modules.WebManager;
using VeltaVia.Views.FrontDeskViews.LadderPlayer;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;


namespace VeltaVia.Views.FrontDeskViews.Checkout
{
    /// <summary>
    /// UnionPayView.xaml 的交互逻辑
    /// </summary>
    public partial class UnionPayView : WindowBase
    {
        private void CheckoutWithPaymentWay(decimal amount, decimal paymentAmount, base_cashier_way cashierWay)
        {

            // A zero or negative amount, or a missing cashier way, adds nothing. The call below
            // passes amount through and gives no change (0) and no deposit record.
            if (paymentAmount <= 0 || cashierWay == null)
            {
                return;
            }

            initPanelPayWay(cashierWay, paymentAmount, true, 0, null, amount, false, false, null);

        }

        /// <summary>
        /// Takes one tender toward the remaining balance and works out the change. It completes the
        /// checkout when nothing is left to pay; otherwise it only refreshes the display.
        /// </summary>
        private void CheckoutWithFreeBillsBill(decimal paymentAmount, base_cashier_way cashierWay)
        {

            if (cashierWay == null)
            {
                return;
            }

            decimal yuE = 0;

            // Change is the part of the tender above the balance. Example: balance 80, tender 100,
            // so the change is 20.
            if (paymentAmount > BalanceMoney)
            {
                yuE = paymentAmount - BalanceMoney;
            }

            // When any payment entry is a cash pledge, change is forced to 0, so the change limit
            // below never applies.
            var ss = Modules.CheckoutManager.CheckoutManager.checkOutPaymentWayList.FirstOrDefault(e => e.IsCashPledge == true);

            if (ss != null)
            {
                yuE = 0;
            }
            // Any computed change of 100 or more stops here with a dialog. No entry is added and
            // AmountReceivedMoney is not touched.
            if (yuE >= 100)
            {
                MessageBoxHelper.ShowDialog("找零不能大于100，请检查您是否输入正确的金额");
                return;
            }
            else
            {
                // With change, only the outstanding balance counts as received. Example: balance
                // 80, tender 100, so received grows by 80 and the other 20 is passed on as change.
                if (yuE > 0)
                {
                    AmountReceivedMoney += BalanceMoney;
                }
                else
                {
                    AmountReceivedMoney += paymentAmount;
                }
                initPanelPayWay(cashierWay, paymentAmount, false, yuE, null, 1, false, false, null);
                // The balance is read again after initPanelPayWay. If it is zero, the checkout
                // runs with the normal-bill method; any other value just redraws the payment info.
                if (BalanceMoney == 0)
                {
                    CheckoutWithCheckOutMethod(SpecialPayment.SpecialPaymentNormalBills);
                }
                else
                {
                    RefreshPaymentInfo();
                }
            }

        }


        /// <summary>
        /// 刷新支付方式列表、结余金额和界面金额
        /// </summary>
        private void RefreshPaymentInfo()
        {
            calBalanceMoney();
            // ItemsSource is set again only when it points somewhere else, which avoids rebinding
            // on every refresh. Items.Refresh still runs each time so that changed and added
            // entries show up.
            if (DataGrid.ItemsSource != CheckOutPaymentWayModelDataSource)
            {
                DataGrid.ItemsSource = CheckOutPaymentWayModelDataSource;
            }
            DataGrid.Items.Refresh();
            SettlementUIRefreshMoney();
        }

        /// <summary>
        /// The balance must be settled (free and run bills excepted) before the special payment
        /// handling runs. If it is not, nothing is sent to the checkout manager.
        /// </summary>
        private void CheckoutWithCheckOutMethod(SpecialPayment method)
        {
            if (checkBalanceMoney(method))
            {
                SpecialPaymentMethodHandle(method);
            }
        }


        /// <summary>
        /// 会员信息设置
        /// </summary>
        private void SpecialPaymentMethodHandle(SpecialPayment method, base_cashier_way cashierWay = null)
        {
            // The integral-only flag is cleared at the start of every call so that a value from an
            // earlier checkout cannot carry over.
            Modules.MemberManager.MemberManager.Instance.onlyMemberIntegral = false;
            //查找会员信息是否含有会员卡支付
            if (Modules.MemberManager.MemberManager.MemberData != null)
            {
                var vipLxModel = MemberProfileManager.Instance.getLxModel(Modules.MemberManager.MemberManager.MemberData.v_hy_lx_no);
                // With a member loaded but no level model found for the member's level number, the
                // method returns before any checkout data is set. BeginCheckOut then never runs.
                if (vipLxModel == null)
                {
                    return;
                }

                // For members with i_card_type 1, the card must be read, looked up through the web
                // member query, and then match the loaded member's card number. Any failure here
                // returns without checking out.
                if (Modules.MemberManager.MemberManager.MemberData.i_card_type == 1)
                {
                    bool isRead = ICCardFunction.ReadInfoFromICCard(true, true);
                    if (!isRead)
                    {
                        return;
                    }


                    if (!Modules.MemberManager.MemberManager.SelectWebMemberInfo(MwrfCard.vipCardID, 1, true))
                    {
                        return;
                    }

                    var m = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getZLModelByCardNoModel(MwrfCard.vipCardID);
                    if (m.v_card_no != Modules.MemberManager.MemberManager.MemberData.v_card_no)
                    {
                        MessageBoxHelper.Show("卡号不一致，请检查您刷的卡号是否正确");
                        return;
                    }

                }
                // If at least one payment entry is not a cash pledge, the checkout is flagged as a
                // member checkout. Otherwise only the member-integral flag is set.
                if (CheckOutPaymentWayModelDataSource.ToList().Where(e => e.IsCashPledge == false).ToList() != null && CheckOutPaymentWayModelDataSource.ToList().Where(e => e.IsCashPledge == false).ToList().Count > 0)
                {
                    Modules.MemberManager.MemberManager.Instance.IsMemberCheckout = true;
                }
                else
                {
                    Modules.MemberManager.MemberManager.Instance.onlyMemberIntegral = true;
                }

            }

            // For the free-bill method, the amount still to pay excludes the remaining balance.
            // Example: total 200 and balance 50 give needPay 150. Every other method uses the full
            // consumption total.
            if (method == SpecialPayment.SpecialPaymentFreeBills)
            {
                FreeBillsPaymentSet(cashierWay);
                Modules.CheckoutManager.CheckoutManager.Instance().needPay =
          this.ConsumptionTotal - BalanceMoney;

            }
            else
            {
                Modules.CheckoutManager.CheckoutManager.Instance().needPay =
          this.ConsumptionTotal;
            }


            Modules.CheckoutManager.CheckoutManager.Instance().zengsongMoney = this.GiveTotal; Modules.CheckoutManager.CheckoutManager.Instance().dishesCount = this.NumberTotal;
            Modules.CheckoutManager.CheckoutManager.Instance().youhuiMoney =
           this.YouhuiMoney;
            Modules.CheckoutManager.CheckoutManager.Instance().zhekouMoney =
    this.DiscountsMoney;

            Modules.CheckoutManager.CheckoutManager.Instance().xiaoFeiMoney = this.ConsumptionTotal;



            Modules.CheckoutManager.CheckoutManager.Instance().memberConsumeMoney = this.ConsumptionTotal;
            Modules.CheckoutManager.CheckoutManager.Instance().handworkNo = Checkout_ProductListUCtrl.HandwordNo;

            //是否打印账单
            Modules.CheckoutManager.CheckoutManager.Instance().IsPrintBill =
                ZenrarenCheckBoxPoint.IsChecked.Value;

            //是否打印结账小票
            Modules.CheckoutManager.CheckoutManager.Instance().IsCheckOutPrint =
                ZenrarenCheckBoxPoint.IsChecked.Value;

            Modules.CheckoutManager.CheckoutManager.Instance().IsSendBillSms = ZenrarenCheckBoxSendSms.IsChecked.Value;
            // These static lists are shared across checkouts and are only appended to below.
            // Clearing them first keeps entries from an earlier checkout out of this one.
            Modules.CheckoutManager.CheckoutManager.m_empTimeRulesInfoList.Clear();
            Modules.CheckoutManager.CheckoutManager.m_equipmentInfoList.Clear();
            //换订金/换账单，数据在结账之前就已经生成，这个列表是空的
            if (m_UnionPayMode != 3)
            {
                // Only products whose ItemTableName is an empty string go into the commodity list.
                CommodityManger.CurrentCommodityList = Checkout_ProductListUCtrl.SellProductInfoList.Where(x => x.ItemTableName == "").ToList();
                // If there are products but none pass the filter, the full product list is stored
                // and a message is shown. The method then returns without calling BeginCheckOut.
                if (Checkout_ProductListUCtrl.SellProductInfoList != null && Checkout_ProductListUCtrl.SellProductInfoList.Count > 0 && (CommodityManger.CurrentCommodityList == null || CommodityManger.CurrentCommodityList.Count == 0))
                {
                    CommodityManger.CurrentCommodityList = Checkout_ProductListUCtrl.SellProductInfoList.ToList();
                    MessageBoxHelper.Show("结账台商品与订单商品不匹配，请重新点击口袋！");
                    return;
                }

                if (Checkout_ProductListUCtrl.EmpTimeRuleModelList != null && Checkout_ProductListUCtrl.EmpTimeRuleModelList.Count > 0)
                {
                    foreach (var item in Checkout_ProductListUCtrl.EmpTimeRuleModelList)
                    {
                        Modules.CheckoutManager.CheckoutManager.m_empTimeRulesInfoList.Add(item.EmpTimeModel);
                    }
                }

                if (Checkout_ProductListUCtrl.EquipmentInfoList != null && Checkout_ProductListUCtrl.EquipmentInfoList.Count > 0)
                {
                    foreach (var item in Checkout_ProductListUCtrl.EquipmentInfoList)
                    {
                        Modules.CheckoutManager.CheckoutManager.m_equipmentInfoList.Add(item);
                    }
                }
            }
            //结账
            IsCheckoutOver = Modules.CheckoutManager.CheckoutManager.Instance().BeginCheckOut(ClearDataUnionPay, method);
        }

        /// <summary>
        /// 结账完成
        /// </summary>
        private void ClearDataUnionPay()
        {
            // 是否关闭时清空数据
            if (clearMethod != null)
            {
                // Both callbacks are optional and are called only when set. The return-bill
                // callback also needs isReturnBills to be true.
                clearMethod();
            }
            //椬价换账单成功后进行退账单操作
            if (isReturnBills && delegateCloseReturn != null)
            {
                delegateCloseReturn();
            }
            //关闭
            _stateFlagB = true;
            this.Close();
        }

        /// <summary>
        /// Loads non-zero deposits recorded against the current bill orders as payment entries. It
        /// then takes pledge entries back out of the grid when their order's deposit money is now
        /// zero.
        /// </summary>
        private void ydZhanghu()
        {
            if (Modules.CheckoutManager.CheckoutManager.m_billOrderDataList == null || Modules.CheckoutManager.CheckoutManager.m_billOrderDataList.Count == 0)
            {
                return;
            }
            // A now-payment checkout type skips deposit loading entirely.
            if (Modules.CheckoutManager.CheckoutManager.checkoutType == Modules.CheckoutManager.CheckoutType.CheckoutTypeNowPayment)//快速收款时不去做下面的操作
            {
                return;
            }
            var paymentcode = "";
            foreach (var item in Modules.CheckoutManager.CheckoutManager.m_billOrderDataList)
            {
                var list = BillsManager.Instance.GetBillDepositModelList(item.v_no);
                if (list != null && list.Count > 0)
                {
                    foreach (var deposit in list)
                    {
                        // Deposits of zero money add no entry. If a deposit's cashier way number
                        // no longer resolves to a cashier way, that deposit is skipped.
                        if (deposit.f_deposit_money != 0)
                        {
                            paymentcode = deposit.v_cashier_way_no;
                            var cashierWay = GarviTro.BLL.BaseDataManagement.CashierWayManager.Instance.GetCashierWayModelByNo(paymentcode);
                            if (cashierWay == null)
                            {
                                continue;
                            }
                            // Each deposit is passed with its full money and its record, so the
                            // entry can later be matched back through DepositData.
                            initPanelPayWay(cashierWay, deposit.f_deposit_money.Value, true, 0, null, 1, true, false, deposit);
                        }
                    }
                }
            }

            // The loop walks a copy because entries are removed from
            // CheckOutPaymentWayModelDataSource inside it. Removing from the same
            // ObservableCollection while enumerating it would throw.
            var ActivePaymentList = new ObservableCollection<Modules.CheckoutManager.CheckoutManager.CheckOutPaymentWayModel>(CheckOutPaymentWayModelDataSource);

            foreach (var listItem in ActivePaymentList)
            {
                if (listItem.DepositData != null)
                {
                    // Every item comes from this same list, so this lookup always finds it and the
                    // loop body goes on to the deposit check.
                    var temp = ActivePaymentList.FirstOrDefault(t => { return t == listItem; });

                    if (temp == null)
                    {
                        continue;
                    }

                    var depositModel = BillsManager.Instance.GetBillOrderDataModel(listItem.DepositData.v_dd_no);

                    // An entry is removed only when three things hold: the order is found, its
                    // deposit money is zero, and the entry is a cash pledge. Entries without
                    // DepositData are never touched.
                    if (depositModel != null && depositModel.f_deposit_money == 0 && listItem.IsCashPledge)
                    {
                        CheckOutPaymentWayModelDataSource.Remove(listItem);
                    }
                }

            }
        }

        /// <summary>
        /// 第三方优惠卷
        /// </summary>
        private void YdtoHY()
        {
            // For each coupon record linked to the current bill orders, a payment entry is added.
            // Its amount is the coupon's value, capped by the coupon and by the balance.
            if (Modules.CheckoutManager.CheckoutManager.m_billOrderDataList == null || Modules.CheckoutManager.CheckoutManager.m_billOrderDataList.Count == 0)
            {
                return;
            }

            ObservableCollection<SellProductInfoModel> listx = new ObservableCollection<SellProductInfoModel>();

            // In mode 3, products come from a new copy of the hand product list; in other modes,
            // they come from the bound product list itself.
            if (m_UnionPayMode == 3)
            {
                listx = new ObservableCollection<SellProductInfoModel>(Checkout_HandProductListUCtrl.m_SellProductInfoModelList);
            }
            else
            {
                listx = Checkout_ProductListUCtrl.SellProductInfoList;
            }

            foreach (var item in Modules.CheckoutManager.CheckoutManager.m_billOrderDataList)
            {
                var couponList = BillsManager.Instance.GetCouponVerificationByDdNoList(item.v_no, 0);

                if (couponList != null && couponList.Count > 0)
                {
                    foreach (var jsp in couponList)
                    {
                        // In a now-payment checkout, the first coupon whose type is not 1 ends the
                        // whole method with return. Coupons after it and later bill orders are not
                        // processed.
                        if (Modules.CheckoutManager.CheckoutManager.checkoutType == CheckoutType.CheckoutTypeNowPayment)
                        {
                            if (jsp.i_coupon_type != 1)
                            {
                                return;
                            }
                        }

                        var model = CashierWayManager.Instance.GetCashierWayModel(jsp.i_way_pk.Value);

                        //优惠卷类型 0:第三方优惠券,1：会员储值卡优惠券
                        if (model == null)
                        {
                            // When the coupon's cashier way pk is not found, a type 1 coupon falls
                            // back to the way from getSyfsModel, and any other type is skipped.
                            if (jsp.i_coupon_type == 1)
                            {
                                model = McbCashierWayManager.getSyfsModel();
                            }
                            else
                            {
                                continue;
                            }
                        }

                        // The coupon value is the discount-voucher money for the product list plus
                        // the coupon time discount and roomKtMoney. Room money is added only in
                        // the CZSK version when the guest room window exists.
                        decimal paymentAmount = DiscountManager.Instance.getDJQMoney(model, listx) + Modules.CheckoutManager.CheckoutManager.m_yhjYouHuiTimeMoney + Modules.CheckoutManager.CheckoutManager.roomKtMoney;

                        if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.CZSK && App.m_GuestRoomManagerWinodw != null)
                        {
                            paymentAmount = paymentAmount + Modules.CheckoutManager.CheckoutManager.roomMoney;
                        }

                        // The value is capped at f_dk_money. Example: 60 computed against
                        // f_dk_money 50 gives 50.
                        if (paymentAmount > jsp.f_dk_money)
                        {
                            paymentAmount = jsp.f_dk_money.Value;
                        }
                        // These fields are written onto the shared cashier-way model object, so
                        // every later use of the same model sees this coupon's values.
                        model.i_qydjq_dk = 1;
                        model.f_djq_money = jsp.f_ss_money;
                        model.f_shishou_momey = jsp.f_dk_money;//写入当时的量
                        model.v_payment_way = jsp.v_coupon_name;

                        //分键消费
                        if (jsp.i_coupon_type == 1 && model.v_no == McbCashierWayManager.FJCardZfwayNo)
                        {
                            // For a type 1 coupon on the FJ card way, f_sjdk_money replaces the
                            // computed value, and the balance is not used to cap it.
                            paymentAmount = jsp.f_sjdk_money.Value;
                        }

                        // When the balance is greater than the coupon value, the full value is
                        // used; otherwise only the balance is used. Example: balance 30 and value
                        // 50 give an entry of 30, while a negative balance adds nothing.
                        if (BalanceMoney > paymentAmount || model.v_no == McbCashierWayManager.FJCardZfwayNo)
                        {
                            FendownPaymentMethod(paymentAmount, model, jsp);
                        }
                        else
                        {
                            //电子优惠券面值大于消费金额
                            if (BalanceMoney >= 0)
                            {
                                FendownPaymentMethod(BalanceMoney, model, jsp);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Adds one coupon payment entry. It is added to both the checkout manager's static list
        /// and the grid's data source, and payMoney is added to the received total.
        /// </summary>
        private void FendownPaymentMethod(decimal payMoney, base_cashier_way cashierWay, bill_coupon_verification_record bill_coupon)
        {

            // A negative amount, a missing cashier way or a missing coupon adds nothing. Zero is
            // accepted and gives a zero-money entry.
            if (payMoney < 0 || cashierWay == null || bill_coupon == null)
            {
                return;
            }
            //syfsdj 专用优惠卷付款方式（走美团点评优惠卷防止重复验证卷）
            if (CheckOutPaymentWayModelDataSource != null && CheckOutPaymentWayModelDataSource.Count > 0)
            {
                // If an entry with the same coupon trade number is already in the grid, the coupon
                // is not added again. Calling this twice for one coupon therefore yields a single
                // entry.
                var listModel = CheckOutPaymentWayModelDataSource.FirstOrDefault(e => { return e.CouponData != null && e.CouponData.v_trade_no == bill_coupon.v_trade_no; });
                if (listModel != null)
                {
                    return;
                }
            }

            cashierWay.i_qydjq_dk = 1;
            cashierWay.f_djq_money = bill_coupon.f_ss_money;
            cashierWay.f_shishou_momey = bill_coupon.f_dk_money;//写入当时的量

            Modules.CheckoutManager.CheckoutManager.CheckOutPaymentWayModel model = new Modules.CheckoutManager.CheckoutManager.CheckOutPaymentWayModel();
            model.PaymentWayName = cashierWay.v_payment_way;
            // Amount is fixed at 1 and change is 0 for every coupon entry.
            model.Amount = 1;
            model.PaymentWayNo = cashierWay.v_no;
            model.baseCashierWay = cashierWay;
            model.IsCashPledge = false;
            model.IsZdzf = false;
            model.ZsMoney = 0;
            model.ScMoney = 0;
            model.MemZsMoney = memZsMoney;
            model.CouponData = bill_coupon;
            model.Money = payMoney;
            model.ChangeMoney = 0M;
            Modules.CheckoutManager.CheckoutManager.checkOutPaymentWayList.Add(model);
            CheckOutPaymentWayModelDataSource.Add(model);
            //消费金额打印
            if (cashierWay.i_payment_type == 6 && Modules.MemberManager.MemberManager.MemberData != null)
            {
                JudgeInt();
            }

            AmountReceivedMoney += payMoney;

            RefreshPaymentInfo();
        }

        /// <summary>
        /// Asks for confirmation in a dialog and then updates the coupon record remotely and
        /// locally. For type 1 coupons, it also puts the matching product back to its MrPrice. It
        /// returns false only when the dialog is not saved or the web update fails, and it returns
        /// true for a null coupon.
        /// </summary>
        private bool MarketSaveDayilDetail(bill_coupon_verification_record bill_coupon)
        {
            if (bill_coupon != null)
            {
                VeltaVia.Views.FrontDeskViews.Checkout.UnionPay.DJQZXHXDeleteWindow view = new VeltaVia.Views.FrontDeskViews.Checkout.UnionPay.DJQZXHXDeleteWindow();
                view.Owner = this;
                view.ShowDialog();

                if (!view.IsSaveFlag)
                {
                    return false;
                }

                // The remark holds today's date, the coupon's own number and the current user's
                // name. The web update receives this remark.
                bill_coupon.v_remark = string.Format("{0}自助销账单号,{1},操作人:{2}", DateTime.Now.ToString("yyyy-MM-dd"), bill_coupon.v_no, PublicVariables.CurrentUser.v_name);



                string err = "";
                // The local record is changed only after the web update succeeds. On failure, the
                // error text is shown and nothing local is saved.
                bool ret = WebServiceManager.Instance.UpdateThirdPartyCouponRecord(bill_coupon.v_trade_no, bill_coupon.v_no, bill_coupon.v_remark, ref err);

                if (!ret)
                {
                    MessageBoxHelper.Show(err);
                    return false;
                }

                //更改信息为已下发

                bill_coupon.i_status = 1;
                // The record gets status 1 and a zero actual offset, and the order time is set to
                // now before it is saved.
                bill_coupon.f_sjdk_money = 0;
                bill_coupon.t_order_time = DateTime.Now;
                //Update
                BillsManager.Instance.UpdateCouponVerification(bill_coupon);

                if (bill_coupon.i_coupon_type == 1)
                {
                    if (m_UnionPayMode == 3)
                    {

                        // In mode 3, the hand product is matched by order number and its item by
                        // trade name. A missing product or item list returns true with no price
                        // restored.
                        var ss = Checkout_HandProductListUCtrl.SellProductInfoList.FirstOrDefault(c => c.HandData.v_dd_no == bill_coupon.v_order_no);

                        if (ss == null)
                        {
                            return true;
                        }

                        if (ss.SellProductInfoModelList == null)
                        {
                            return true;
                        }

                        var as1 = ss.SellProductInfoModelList.FirstOrDefault(c => c.VTradeName == bill_coupon.v_trade_name);

                        if (as1 != null)
                        {
                            // Removing the trade number unlinks the item from the coupon. Price
                            // and after-discount price go back to MrPrice, and so do the prestore
                            // item's prices.
                            as1.VTradeNo = "";
                            as1.Price = as1.MrPrice;
                            as1.AfterDiscountPrice = as1.MrPrice;
                            if (as1.PrestoreItem != null)
                            {
                                as1.PrestoreItem.f_modify_price = as1.MrPrice;
                                as1.PrestoreItem.f_total_money = as1.MrPrice;

                                as1.PrestoreItem.v_trade_no = "";

                                // The prestore item is written to storage only when its pk is
                                // positive. Items without a stored key are changed in memory only.
                                if (as1.PrestoreItem.pk > 0)
                                {
                                    BillsManager.Instance.UpdatePrestoreItem(as1.PrestoreItem);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Outside mode 3, the product is matched by coupon trade number rather
                        // than by trade name.
                        var s = Checkout_ProductListUCtrl.SellProductInfoList.FirstOrDefault(c => c.VTradeNo == bill_coupon.v_trade_no);

                        if (s != null)
                        {
                            s.VTradeNo = "";
                            s.Price = s.MrPrice;
                            s.AfterDiscountPrice = s.MrPrice;
                            if (s.PrestoreItem != null)
                            {
                                s.PrestoreItem.f_modify_price = s.MrPrice;
                                s.PrestoreItem.f_total_money = s.MrPrice;
                                s.PrestoreItem.v_trade_no = "";

                                if (s.PrestoreItem.pk > 0)
                                {
                                    BillsManager.Instance.UpdatePrestoreItem(s.PrestoreItem);
                                }
                            }
                        }

                    }

                    // Totals are recalculated only when no current order data model is set.
                    if (Modules.CheckoutManager.CheckoutManager.m_OrderDataModel == null)
                    {
                        reCalTotalData();
                    }
                }
            }
            return true;
        }
    }
}
