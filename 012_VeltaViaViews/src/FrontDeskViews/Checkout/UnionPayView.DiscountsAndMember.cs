/*
 * Handles the checkout window's discount and member actions. Each discount button opens a dialog
 * whose callback applies a fixed amount, a bill-wide rate, a discount package, per-item rates or
 * price schemes to the current products, then recalculates totals through CalTotalData. Each
 * product-changing path branches on m_UnionPayMode: when it is 3 it uses the hand-card product
 * list control; otherwise it uses the flat product list and copies that list into
 * CommodityManger.CurrentCommodityList. Member selection, from a card read or a caller, checks
 * status and permissions and may clear earlier payments. It then applies member reductions and
 * discounts, refreshes commissions, and either refreshes payments or adds a member deduction at
 * once.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using ElmeVia.Models.Model;
using ElmeVia.Modules.DiscountManager;
using ElmeVia.Modules.ParameterSetting;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.CommissionManger;
using VeltaVia.Modules.DeviceInterface;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Views.BackgroundViews.MarketingProgram.PriceScheme;
using VeltaVia.Views.FrontDeskViews.Checkout.UnionPay;
using CommodityManger = ElmeVia.Modules.CheckoutManager.CommodityManger;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout
{
    /// <summary>
    /// UnionPayView.xaml 的交互逻辑
    /// </summary>
    public partial class UnionPayView
    {
        #region 优惠操作
        /// <summary>
        /// 固定优惠
        /// </summary>
        private void fixedDiscountHandler(object sender, RoutedEventArgs e)
        {
            // A positive YouhuiMoney means a fixed discount is already applied, so the button
            // works as a toggle: confirming undoes it, otherwise the dialog offers a new one.
            // Example: YouhuiMoney 20, DiscountsTotal 50 and LastMoney 180 become 0, 30 and 200,
            // and ShouldInMoney becomes 200.
            if (YouhuiMoney > 0)
            {
                // Declining the confirmation leaves every amount unchanged.
                if (!MessageBoxHelper.ShowConfirm("<cancel-fixed-discount-confirm>", "<tip-title>"))
                {
                    return;
                }
                DiscountsTotal -= YouhuiMoney;
                LastMoney += YouhuiMoney;
                ShouldInMoney = LastMoney;
                YouhuiMoney = 0;
                // The balance is recomputed before the UI refresh, so the refreshed figures
                // include the restored amount.
                calBalanceMoney();
                SettlementUIRefreshMoney();
                // Rebuilds the summary text from GiveTotal, DiscountsMoney, YouhuiMoney,
                // molingMoney and roomJmKtMoney. fixedDiscountsMethod builds the same text, so any
                // change to it must be made in both places.
                StrDiscountsTotal = "<give-total-label>" + GiveTotal.ToString("<money-format>") + "<discounts-money-label>" + DiscountsMoney.ToString("<money-format>") + "<youhui-money-label>" + YouhuiMoney.ToString("<money-format>") + "<moling-money-label>" + CheckoutManager.Instance().molingMoney.ToString("<money-format>") + "<room-reduction-label>" + CheckoutManager.roomJmKtMoney.ToString("<money-format>") + "<discounts-text-end>";
            }
            else
            {
                FixedDiscountWindow dlg = new FixedDiscountWindow();
                dlg.Owner = this;
                // The dialog receives the current BalanceMoney as the amount the fixed discount is
                // entered against.
                dlg.ShouldIncomeMoney = BalanceMoney;
                // The dialog reports its result through fixedDiscountsMethod, and ShowDialog
                // blocks until the dialog closes.
                dlg.delegateDiscountsMethod = fixedDiscountsMethod;
                dlg.ShowDialog();
            }
        }

        /// <summary>
        /// 固定优惠委托
        /// </summary>
        /// <param name="money"></param>
        private void fixedDiscountsMethod(decimal money)
        {
            // A zero amount changes nothing, so the existing totals and text are kept.
            if (money == 0)
            {
                return;
            }
            // YouhuiMoney is assigned, not added to. The handler only opens the dialog when
            // YouhuiMoney is not positive, so only one fixed discount is active at a time.
            // Example: money 20 with DiscountsTotal 30 and LastMoney 200 gives 50 and 180.
            YouhuiMoney = money;
            DiscountsTotal += money;
            LastMoney -= money;
            ShouldInMoney = LastMoney;
            calBalanceMoney();
            SettlementUIRefreshMoney();
            StrDiscountsTotal = "<give-total-label>" + GiveTotal.ToString("<money-format>") + "<discounts-money-label>" + DiscountsMoney.ToString("<money-format>") + "<youhui-money-label>" + YouhuiMoney.ToString("<money-format>") + "<moling-money-label>" + CheckoutManager.Instance().molingMoney.ToString("<money-format>") + "<room-reduction-label>" + CheckoutManager.roomJmKtMoney.ToString("<money-format>") + "<discounts-text-end>";
        }

        /// <summary>
        /// 整单折扣
        /// </summary>
        private void billDiscountHandler(object sender, RoutedEventArgs e)
        {
            BillDiscountWindow dlg = new BillDiscountWindow();
            dlg.Owner = this;
            dlg.delegateDiscountsMethod = billDiscountsMethod;
            dlg.ShowDialog();
        }

        /// <summary>
        /// 整单折扣委托
        /// </summary>
        /// <param name="discount"></param>
        private void billDiscountsMethod(decimal discount)
        {
            // Mode 3 applies the rate to the hand-card product lists; other modes apply it to the
            // flat list.
            if (m_UnionPayMode == 3)
            {
                // The rate is cast to int, so an entry such as 85.5 is applied to the products as
                // 85, while SetProductDiscount below still receives 85.5.
                DiscountManager.Instance.SetMoreHandDiscountValue((int)discount, ref Checkout_HandProductListUCtrl.sellProductInfoList, MemberManager.MemberData, getCheckOutInfo());
            }
            else
            {
                DiscountManager.Instance.SetDiscountValue((int)discount, ref Checkout_ProductListUCtrl.sellProductInfos, MemberManager.MemberData, getCheckOutInfo());
                // Keeps CommodityManger.CurrentCommodityList in step with the discounted list.
                // Every flat-list branch in this file does the same after it changes prices.
                CommodityManger.CurrentCommodityList = Checkout_ProductListUCtrl.sellProductInfos.ToList();
            }
            SetProductDiscount(discount);
            reCalTotalData();
        }

        /// <summary>
        /// 选择折扣方案
        /// </summary>
        private void chooseDiscountPlanHandler(object sender, RoutedEventArgs e)
        {
            ChooseDiscountPlanWindow dlg = new ChooseDiscountPlanWindow();
            dlg.Owner = this;
            dlg.delegateDiscountsMethod = discountPlanMethod;
            dlg.ShowDialog();
        }

        /// <summary>
        /// 折扣方案委托
        /// </summary>
        /// <param name="package"></param>
        private void discountPlanMethod(sale_discount_package package)
        {
            // In mode 3 the package is applied hand by hand, and hands with no products are
            // skipped.
            if (m_UnionPayMode == 3)
            {
                foreach (ListHandModel hand in Checkout_HandProductListUCtrl.SellProductInfoList)
                {
                    if (hand.SellProductInfoModelList.Count > 0)
                    {
                        DiscountManager.Instance.CalDiscountFA(package.pk, ref hand.sellProductInfoModelList, MemberManager.MemberData, (List<base_cashier_way>)null);
                    }
                }
            }
            else
            {
                DiscountManager.Instance.CalDiscountFA(package.pk, ref Checkout_ProductListUCtrl.sellProductInfos, MemberManager.MemberData, (List<base_cashier_way>)null);
                CommodityManger.CurrentCommodityList = Checkout_ProductListUCtrl.sellProductInfos.ToList();
            }
            // After the product prices change, the package's service, room, room-money and
            // equipment rates are passed to SetRoomDishMemberDiscoiunt. The nullable rates are
            // read with .Value, so each one must have a value.
            SetRoomDishMemberDiscoiunt((decimal)package.i_discount_service_charge.Value, (decimal)package.i_discount_room_charge.Value, (decimal)package.i_room_money_discount, (decimal)package.i_discount_equipment_charge.Value);
            reCalTotalData();
        }

        /// <summary>
        /// 单项折扣
        /// </summary>
        private void discountsItemHandler(object sender, RoutedEventArgs e)
        {
            DiscountsItemWindow dlg = new DiscountsItemWindow();
            dlg.Owner = this;
            dlg.delegateDiscountsMethod = discountsItemMethod;
            dlg.ShowDialog();
            // Totals are recalculated after the dialog closes whether or not a discount was
            // chosen. When one was chosen, discountsItemMethod has already recalculated once.
            CalTotalData(true);
        }

        /// <summary>
        /// 单项折扣委托
        /// </summary>
        /// <param name="items"></param>
        private void discountsItemMethod(List<SelectItemDiscounts> items)
        {
            // A null or empty selection leaves prices untouched.
            if (items == null || items.Count == 0)
            {
                return;
            }
            if (m_UnionPayMode == 3)
            {
                // In mode 3 the item rates are applied with a null member, while the flat list
                // gets MemberManager.MemberData.
                DiscountManager.Instance.SetMoreItemDiscountValue(items, ref Checkout_HandProductListUCtrl.sellProductInfoList, (mem_data)null);
            }
            else
            {
                DiscountManager.Instance.SetMoreItemDiscountValue(items, ref Checkout_ProductListUCtrl.sellProductInfos, MemberManager.MemberData);
                CommodityManger.CurrentCommodityList = Checkout_ProductListUCtrl.sellProductInfos.ToList();
            }
            // Per-item rates set the bill-level value to 100, on the same scale that
            // billDiscountsMethod passes to SetProductDiscount.
            SetProductDiscount(100);
            reCalTotalData();
        }

        /// <summary>
        /// 选择价格方案
        /// </summary>
        private void priceSchemeHandler(object sender, RoutedEventArgs e)
        {
            SelectPriceSchemeWindow dlg = new SelectPriceSchemeWindow();
            dlg.Owner = this;
            dlg.delegatPriceScheme = priceSchemeMethod;
            dlg.ShowDialog();
            CalTotalData(true);
        }

        /// <summary>
        /// 价格方案委托
        /// </summary>
        /// <param name="schemes"></param>
        private void priceSchemeMethod(List<base_item_price_scheme> schemes)
        {
            if (schemes == null || schemes.Count == 0)
            {
                return;
            }
            // The product lists are rebuilt before the schemes are applied. Mode 3 reloads its
            // control, a checkout with hands reloads every hand, and otherwise the room items are
            // reloaded and retotalled.
            if (m_UnionPayMode == 3)
            {
                Checkout_HandProductListUCtrl.loadDataControl();
            }
            else if (CheckoutManager.m_handInfoList != null && CheckoutManager.m_handInfoList.Count > 0)
            {
                loadHandInfoData(null);
            }
            else
            {
                Checkout_ProductListUCtrl.SellProductInfoList = new ObservableCollection<SellProductInfoModel>(CheckoutManager.CheckOutItem(CheckoutManager.m_roomInfoList));
                Checkout_ProductListUCtrl.CalTotalData();
            }

            //先把自动支付的支付方式清除掉
            ObservableCollection<CheckoutManager.CheckOutPaymentWayModel> removePayment = new ObservableCollection<CheckoutManager.CheckOutPaymentWayModel>();
            // Payments flagged IsZdzf are collected here and removed in a second loop, because
            // removing items from an ObservableCollection while enumerating it with foreach
            // throws. Each one's money is taken off AmountReceivedMoney and the balance is
            // recomputed.
            foreach (var it in CheckOutPaymentWayModelDataSource)
            {
                if (it.IsZdzf)
                {
                    AmountReceivedMoney -= it.Money;
                    calBalanceMoney();
                    removePayment.Add(it);
                }
            }
            foreach (var it in removePayment)
            {
                CheckOutPaymentWayModelDataSource.Remove(it);
                // Each removed payment is also dropped from
                // CheckoutManager.checkOutPaymentWayList, so both lists stay matched.
                CheckoutManager.checkOutPaymentWayList.Remove(it);
            }

            // The scheme calls fill this with a cashier-way key mapped to an amount. Each entry
            // becomes a payment line after the totals are recalculated.
            Dictionary<int, decimal> paymentMoney = new Dictionary<int, decimal>();
            if (m_UnionPayMode == 3)
            {
                DiscountManager.Instance.SetMorePriceSchemeDiscountValue(schemes, ref Checkout_HandProductListUCtrl.sellProductInfoList, ref paymentMoney);
            }
            else
            {
                DiscountManager.Instance.SetMorePriceSchemeValue(schemes, ref Checkout_ProductListUCtrl.sellProductInfos, ref paymentMoney);
                CommodityManger.CurrentCommodityList = Checkout_ProductListUCtrl.sellProductInfos.ToList();
            }
            SetProductDiscount(100);
            reCalTotalData();

            // Payments are added only after the repriced totals have been recalculated.
            if (paymentMoney.Count > 0)
            {
                foreach (KeyValuePair<int, decimal> it in paymentMoney)
                {
                    base_cashier_way cashierWay = CashierWayManager.Instance.GetCashierWayModel(it.Key);
                    if (cashierWay == null)
                    {
                        // A key with no matching cashier way ends the method, so later entries in
                        // paymentMoney are not added either.
                        return;
                    }
                    initPanelPayWay(cashierWay, it.Value, true, 0, null, 1, false, true, null);
                }
            }
        }

        /// <summary>
        /// 重新计算
        /// </summary>
        private void reCalTotalData()
        {
            // Every discount path in this file recalculates through here, always passing true.
            CalTotalData(true);
        }

        /// <summary>
        /// 按手牌重新加载结账商品（handInfo 为空时加载本次结账的全部手牌）
        /// </summary>
        /// <param name="handInfo">手牌</param>
        private void loadHandInfoData(base_hand_info handInfo)
        {
            // A null handInfo reloads every hand in CheckoutManager.m_handInfoList.
            // priceSchemeMethod only calls it that way after checking that the list is non-empty.
            List<base_hand_info> handList = handInfo != null ? new List<base_hand_info> { handInfo } : CheckoutManager.m_handInfoList;
            List<SellProductInfoModel> productList = new List<SellProductInfoModel>();
            foreach (base_hand_info hand in handList)
            {
                List<SellProductInfoModel> handProducts = CheckoutManager.CheckOutItem(hand);
                // Hands that yield no product list are skipped rather than added as null.
                if (handProducts != null)
                {
                    productList.AddRange(handProducts);
                }
            }
            // A new collection replaces the bound one, and CalTotalData then refreshes the
            // control's totals.
            Checkout_ProductListUCtrl.SellProductInfoList = new ObservableCollection<SellProductInfoModel>(productList);
            Checkout_ProductListUCtrl.CalTotalData();
        }
        #endregion

        #region 会员收银操作
        /// <summary>
        /// 选择会员信息委托
        /// </summary>
        /// <param name="e"></param>
        private void selectVipMemberMethod(mem_data e, base_cashier_way cashierWayModel = null)
        {
            // A member who fails the status check is cleared, along with any member already set,
            // and nothing else runs.
            if (!MemberManager.Instance.checkMemberUseStatus(e))
            {
                clearMemberInfo();
                return;
            }
            //检测到有没有可打折会员的权限
            mem_type lxModel = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getLxModel(e.v_hy_lx_no);
            if (lxModel != null)
            {
                // Without a type record the permission check is skipped and the selection goes on.
                bool isdiscount = MemberManager.Instance.detectMemberSlotCardPayment(e, lxModel);
                if (isdiscount == false)
                {
                    clearMemberInfo();
                    MessageBoxHelper.ShowWarning("该会员无此权限！", "<tip-title>");
                    return;
                }
            }
            // Returns false only when the user declines to clear the existing payments, which
            // cancels the member selection.
            if (!clearEmptyMemberPayment(lxModel))
            {
                clearMemberInfo();
                return;
            }
            MemberManager.MemberData = e;
            MemData = MemberManager.MemberData;

            // The three device settings are read as strings and compared with literals. A value of
            // "1" enables the bath-count and overtime reductions, and "0" in i_derate_server
            // enables the service reduction.
            string ss = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_way_type);
            string sss = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_Over_Time_way_type);
            string sssss = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_derate_server);
            // Mode 3 applies each enabled reduction to every hand's list; other modes apply it to
            // the flat list.
            if (m_UnionPayMode == 3)
            {
                if (ss == "1")
                {
                    foreach (var it in Checkout_HandProductListUCtrl.SellProductInfoList)
                    {
                        //会员洗浴次数减免
                        VeltaVia.Modules.ReductionManager.BathFundReduction.ReductionBathItemForProgramme(it.sellProductInfoModelList);//会员次数免除
                    }
                }
                if (sss == "1")
                {
                    foreach (var it in Checkout_HandProductListUCtrl.SellProductInfoList)
                    {
                        //超时费用减免
                        VeltaVia.Modules.ReductionManager.OverTimeDerate.HandOverTimeDprogrammeDerate(it.sellProductInfoModelList);//超时费用免除
                    }
                }
                if (sssss == "0")
                {
                    //是否减免服务费：0.减免 1.不减免
                    foreach (var it in Checkout_HandProductListUCtrl.SellProductInfoList)
                    {
                        VeltaVia.Modules.ReductionManager.BathFundReduction.ReductionServerItemForProgramme(it.sellProductInfoModelList);
                    }
                }
            }
            else
            {
                if (ss == "1")
                {
                    //会员洗浴次数减免
                    VeltaVia.Modules.ReductionManager.BathFundReduction.ReductionBathItemForProgramme(Checkout_ProductListUCtrl.SellProductInfoList);//会员次数免除
                }
                if (sss == "1")
                {
                    //超时费用减免
                    VeltaVia.Modules.ReductionManager.OverTimeDerate.HandOverTimeDprogrammeDerate(Checkout_ProductListUCtrl.SellProductInfoList);//超时费用免除
                }
                if (sssss == "0")
                {
                    //是否减免服务费：0.减免 1.不减免
                    VeltaVia.Modules.ReductionManager.BathFundReduction.ReductionServerItemForProgramme(Checkout_ProductListUCtrl.SellProductInfoList);
                }
            }

            // Fires the member-info update and sets _stateFlagD before any member pricing runs.
            MemData_MemInfo_UpdateEvent();
            this._stateFlagD = true;

            // Mode 0 prices the flat list with the member's general discount, while modes 1 and 3
            // recompute from the member type through CheckOutNewCalYHFAValue. Both call
            // memberCheckoutItemInfo after prices change. Any other mode gets no member pricing.
            if (m_UnionPayMode == 0)
            {
                ModifyCheckMode();
                DiscountManager.Instance.SetGeneralMemberDiscount(Checkout_ProductListUCtrl.SellProductInfoList, getCheckOutInfo(), MemberManager.MemberData, true);
                CommodityManger.CurrentCommodityList = Checkout_ProductListUCtrl.SellProductInfoList.ToList();
                SetAllProtoductDiscount();
                MemberManager.Instance.memberCheckoutItemInfo();
                //重新计算
                CalTotalData(true);
            }
            else if (m_UnionPayMode == 1 || m_UnionPayMode == 3)
            {
                CheckOutNewCalYHFAValue(lxModel, getCheckOutInfo());
                //把等级会员的数据写到等到的发票上
                MemberManager.Instance.memberCheckoutItemInfo();
            }
            // Commissions are recomputed after the member prices change.
            CommissionModeifyResult();

            // A value of zero only refreshes the payment info. Any other value adds the member's
            // payment at once through addMemDataToBasicInfo.
            if (this.m_i_member_auto_deduction_fee == 0)
            {
                //操作扣费
                RefreshPaymentInfo();
            }
            else
            {
                //自动扣费
                addMemDataToBasicInfo(MemberManager.MemberData, cashierWayModel);
            }
        }

        /// <summary>
        /// 消审相关支付方式
        /// </summary>
        /// <param name="lxModel"></param>
        bool clearEmptyMemberPayment(mem_type lxModel)
        {
            //如果会员没有选择支付方式
            if (lxModel == null || lxModel.i_youhui_type == 0 || CheckOutPaymentWayModelDataSource == null || CheckOutPaymentWayModelDataSource.Count == 0)
            {
                // With no member type, an i_youhui_type of 0, or no payments, there is nothing to
                // clear.
                return true;
            }
            // Only a payment flagged IsMember triggers the prompt; without one the selection goes
            // on.
            CheckoutManager.CheckOutPaymentWayModel findPayment = CheckOutPaymentWayModelDataSource.Where(p => p.IsMember).FirstOrDefault();
            if (findPayment == null)
            {
                return true;
            }

            if (!MessageBoxHelper.ShowChoice("<clear-member-payment-confirm>", "<tip-title>"))
            {
                return false;
            }

            // Deposits and coupon payments are kept. Every other payment is removed and its amount
            // taken off AmountReceivedMoney. Example: cash 50, a member payment of 30 and a
            // deposit of 100 leave only the deposit and reduce AmountReceivedMoney by 80.
            ObservableCollection<CheckoutManager.CheckOutPaymentWayModel> noMemberPayment = new ObservableCollection<CheckoutManager.CheckOutPaymentWayModel>();

            foreach (var it in CheckOutPaymentWayModelDataSource)
            {
                if (it.IsCashPledge || it.CouponData != null)
                {
                    continue;
                }
                noMemberPayment.Add(it);
            }

            //但如果这时候有了支付方式 先把已经操作了的支付方式清除掉
            foreach (var it in noMemberPayment)
            {
                //减掉已收款的钱
                AmountReceivedMoney -= it.Money;
                CheckOutPaymentWayModelDataSource.Remove(it);
            }
            // CheckoutManager.checkOutPaymentWayList is replaced with a copy of the remaining
            // payments, so both lists agree.
            CheckoutManager.checkOutPaymentWayList = CheckOutPaymentWayModelDataSource.ToList();

            return true;
        }

        /// <summary>
        /// 清除会员信息
        /// </summary>
        void clearMemberInfo()
        {
            // Both the shared MemberManager.MemberData and this view's MemData are cleared, and
            // commissions are then recomputed without a member.
            MemberManager.MemberData = null;
            MemData = null;
            CommissionModeifyResult();
        }


        /// <summary>
        /// 点击会员读卡
        /// </summary>
        /// <param name="e"></param>
        private void vipCardHandler(object sender, RoutedEventArgs e)
        {
            //检查是否有入住房间
            if (CheckoutManager.m_handInfoList != null)
            {
                // Collects hands whose locks have not been cleared. This check only runs when the
                // checkout has a hand list.
                List<base_hand_info> handList = CheckoutManager.GetNoClearHandLockList(this);
                //在商品界面条码会员卡的时候检测现在是不是属于开房模式而不是直接给用户物品
                //如果是开房情况下 手输账单金额下 是否存在有智能锁没有清除记录的时候读取电子会员卡不给读
                //如果是商品生成账单情况下读取电子会员卡 不给读取
                //如果是账单付款金额时候 读取电子会员卡 不给读取
                if (Checkout_HandProductListUCtrl.Visibility == Visibility.Visible)
                {
                    // The smart-lock read state of whichever product control is visible is reset
                    // before handList is tested, so it is reset even when the read is then
                    // refused.
                    Checkout_HandProductListUCtrl.ResetReadSmartLockCompleted();
                }
                else
                {
                    Checkout_ProductListUCtrl.ResetReadSmartLockCompleted();
                }
                if (handList != null && handList.Count > 0)
                {
                    // Any uncleared hand blocks the card read, and the error message lists the
                    // hand numbers built by ReceWxIdsOne.
                    string handNumStr = ReceWxIdsOne(handList);
                    MessageBoxHelper.ShowError("<no-close-lock-prefix>" + handNumStr + "<no-close-lock-suffix>", "<tip-title>");
                    return;
                }
            }

            // A failed IC card read ends the handler without changing the member.
            bool resultValue = ICCardFunction.ReadInfoFromICCard(true, true);
            if (resultValue)
            {
                // If SelectWebMemberInfo returns false for the card's vipCardID the handler stops.
                // Otherwise the member is loaded by that card number.
                if (!MemberManager.SelectWebMemberInfo(QuaviNex.Device.MwrfCard.vipCardID, 1, true))
                {
                    return;
                }
                MemberManager.MemberData = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getZLModelByCardNoModel(QuaviNex.Device.MwrfCard.vipCardID);
            }
            else
            {
                return;
            }
            // The card path passes no cashier way, so an automatic deduction receives a null
            // cashierWayModel.
            selectVipMemberMethod(MemberManager.MemberData);
        }
        #endregion

        /// <summary>
        /// Commissions are recomputed on the list that m_UnionPayMode selects, which is the same
        /// list the discount and member steps change.
        /// </summary>
        private void CommissionModeifyResult()
        {
            if (m_UnionPayMode == 3)
            {
                CommissionManger.Instance.ModeifyHandDdStaffCommission(Checkout_HandProductListUCtrl.SellProductInfoList);
            }
            else
            {
                CommissionManger.Instance.ModeifyDdStaffCommission(Checkout_ProductListUCtrl.SellProductInfoList);
            }
        }
    }
}
