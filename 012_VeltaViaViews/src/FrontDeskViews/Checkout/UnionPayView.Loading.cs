/*
 * Prepares the checkout window when it loads: it sets rendering, resets shared checkout state,
 * picks the product list or hand-tag list by m_UnionPayMode, computes totals, and then layers on
 * an automatic discount plan and member pricing. It also sets the defaults for the button layout,
 * the cashier-interference display and the checkboxes. The helpers below read settings into fields
 * and button tags before the handler uses them, and loadShopWindowKeys appends shortcut labels to
 * button captions. Order matters: totals are computed before discount plans and member checks, and
 * several branches return early and skip every step after them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using QuaviNex;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.ThirdParty;
using FenteTia.Template;
using VeltaVia.Common;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.DoubleScreenView;
using VeltaVia.Modules.ForegroundManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl;

namespace VeltaVia.Views.FrontDeskViews.Checkout
{
    /// <summary>
    /// UnionPayView.xaml 的交互逻辑
    /// </summary>
    public partial class UnionPayView : WindowBase
    {
        /// <summary>
        /// 初始化界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnionPayView_Loaded(object sender, RoutedEventArgs e)
        {
            // Forces software rendering for this window's HWND only. Any exception here is
            // swallowed so loading carries on, for example when the window has no presentation
            // source yet and the cast result is null.
            try
            {
                //解决在win10 触摸屏电脑打开界面后，再打开收银二维码runtimePopup.Open()，界面显示不出来的问题
                var hwndSource = (HwndSource)PresentationSource.FromVisual(this);
                var target = hwndSource.CompositionTarget;
                target.RenderMode = RenderMode.SoftwareOnly;
            }
            catch
            {
            }
            // The third-party coupon status is read once, at load, and kept in _stateFlagA.
            this._stateFlagA = ThirdPartyCouponVerification.GetThirdPartyCouponStatus();
            Checkout_ProductListUCtrl.ResetReadSmartLockCompleted();
            DoubleScreenManager.ShowDoubleScreenCheckView();
            // This is queued at background priority, so InitAndRefreshCashiers runs only after the rest of
            // this handler and the pending layout work have finished. It must not depend on the
            // order relative to the steps below.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                InitAndRefreshCashiers();
            }));
            // Settings are read into fields and button tags first, so the branches below and the
            // later payment handlers see the configured values.
            CheckCheckoutMemberConfig();
            CheckCsBtnConfig();
            checkoutType = CheckoutManager.checkoutType;
            // The payment list lives on CheckoutManager and is shared, so clearing it here starts
            // each opening of this window with no payment ways left from an earlier checkout.
            CheckoutManager.checkOutPaymentWayList.Clear();
            // Clicks raised by the other-payment-methods control are routed to
            // UnionPayCashierWayShow in this window.
            OtherPaymentMethodsUCtrl.PaymentClickDelegateMethod = UnionPayCashierWayShow;
            string electronicTicket = ConfigManager.Instance.GetSettingValueByKey("Electronic_ticket");
            // The Standard version without electronic tickets and the Clothing version get the
            // same layout: the pre-print bill button is hidden and the exit button grows to 75
            // high with a uniform margin of 5. Every other version keeps the layout from the
            // markup.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.Standard && electronicTicket != Constants.String_Yes)
            {
                //标准版
                this.ZenrarenButtonExPreprintBill.Visibility = System.Windows.Visibility.Collapsed;
                this.ZenrarenButtonExExit.Height = 75;
                this.ZenrarenButtonExExit.Margin = new Thickness(5);
            }
            else if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.Clothing)
            {
                this.ZenrarenButtonExPreprintBill.Visibility = System.Windows.Visibility.Collapsed;
                this.ZenrarenButtonExExit.Height = 75;
                this.ZenrarenButtonExExit.Margin = new Thickness(5);
            }
            // Normal checkout changes nothing. Clear-table and pay-now checkouts both hide
            // commodity search and the discount buttons, and pay-now also retitles the window.
            switch (CheckoutManager.checkoutType)
            {
                case CheckoutType.CheckoutTypeNormal:
                    { }
                    break;
                case CheckoutType.CheckoutTypeClearTable:
                    Checkout_HandProductListUCtrl.txtCommoditySearch.Visibility = System.Windows.Visibility.Collapsed;
                    Checkout_ProductListUCtrl.BtnDiscounts.Visibility = System.Windows.Visibility.Collapsed;
                    Checkout_HandProductListUCtrl.BtnDiscounts.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case CheckoutType.CheckoutTypeNowPayment:
                    Checkout_HandProductListUCtrl.txtCommoditySearch.Visibility = System.Windows.Visibility.Collapsed;
                    Checkout_ProductListUCtrl.BtnDiscounts.Visibility = System.Windows.Visibility.Collapsed;
                    Checkout_HandProductListUCtrl.BtnDiscounts.Visibility = System.Windows.Visibility.Collapsed;
                    this.Title = "寄存点单";
                    break;
            }
            // Discount rules are calculated by default. Hand-tag mode (3) turns this off before
            // CalTotalData runs, so the hand list loaded above is not reloaded.
            bool _IsCalculation = true;//默认需要计算折扣规则。

            // The hand-tag list starts hidden and only mode 3 shows it. Modes 1 and 3 load list
            // data, and any other mode only copies the current sale lines into
            // CommodityManger.CurrentCommodityList.
            Checkout_HandProductListUCtrl.Visibility = System.Windows.Visibility.Collapsed;
            if (m_UnionPayMode == 1 || m_UnionPayMode == 3)
            {
                if (m_UnionPayMode == 3)
                {
                    this.Checkout_ProductListUCtrl.Visibility = System.Windows.Visibility.Collapsed;
                    this.Checkout_HandProductListUCtrl.Visibility = System.Windows.Visibility.Visible;
                    Checkout_HandProductListUCtrl.loadDataControl();
                    _IsCalculation = false;
                    // With no hand-tag entries loaded, the handler returns here, so totals,
                    // discount plans, member checks and checkbox defaults are never applied in
                    // this case.
                    if (Checkout_HandProductListUCtrl.m_handInfoList == null || Checkout_HandProductListUCtrl.m_handInfoList.Count() == 0)
                    {
                        return;
                    }
                    if (Checkout_HandProductListUCtrl != null)
                    {
                        Checkout_HandProductListUCtrl.moreHandDalegate = delegateMoreHandCalTotal;
                        Checkout_HandProductListUCtrl.delegateChangeCheckoutItem = this.PaymentCompleted;
                        Checkout_HandProductListUCtrl.txtCommoditySearch.GetFocus();
                        Checkout_HandProductListUCtrl.ResetReadSmartLockCompleted();
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    // Mode 1 loads the product list's related records (spring, equipment rental,
                    // time rules, auto packages) before showing it, and wires PaymentCompleted as
                    // its selection callback.
                    Checkout_ProductListUCtrl.loadSprringInfo();
                    Checkout_ProductListUCtrl.loeadEquipmentRental();
                    Checkout_ProductListUCtrl.loeadTimeRuleRecord();
                    Checkout_ProductListUCtrl.loadAutoTaoCan();
                    Checkout_ProductListUCtrl.Visibility = System.Windows.Visibility.Visible;
                    Checkout_ProductListUCtrl.delegateSelectCheckoutItem = this.PaymentCompleted;
                    // Money values are shown with two decimals, for example 12.5 becomes "12.50".
                    Checkout_ProductListUCtrl.tbxFwfMoney.Text = CheckoutManager.fwfMoney.ToString("0.00");
                    Checkout_ProductListUCtrl.tbxRoomMoney.Text = CheckoutManager.roomMoney.ToString("0.00");
                    Checkout_ProductListUCtrl.LoadShowSelect();
                    Checkout_ProductListUCtrl.ResetReadSmartLockCompleted();
                    // A hand tag wins over a room or table. The device setting decides whether its
                    // number or its name is shown, and the room-money box then shows room money
                    // plus hand money, for example 30 + 12.5 shows "42.50". Without either, the
                    // room field is blanked.
                    if (CheckoutManager.m_DataHandInfo != null)
                    {
                        var no = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_display_hand_no_or_name);
                        Checkout_ProductListUCtrl.tbxRoomNo.Content = (no == Constants.String_Yes) ? CheckoutManager.m_DataHandInfo.v_no : CheckoutManager.m_DataHandInfo.v_name;
                        Checkout_ProductListUCtrl.labRoomNo.Content = Constants.String_Hand_No;
                        Checkout_ProductListUCtrl.labRoomMoney.Content = Constants.String_Hand_Money;
                        Checkout_ProductListUCtrl.tbxRoomMoney.Text = (CheckoutManager.roomMoney + CheckoutManager.handMoney).ToString("0.00");
                        Checkout_ProductListUCtrl.delegateSelectCheckoutHnad = SingleCompleted;
                        Checkout_ProductListUCtrl.txtCommoditySearch.GetFocus();
                    }
                    else if (CheckoutManager.m_DataRoomTable != null)
                    {
                        Checkout_ProductListUCtrl.tbxRoomNo.Content = CheckoutManager.m_DataRoomTable.v_no;
                    }
                    else
                    {
                        Checkout_ProductListUCtrl.tbxRoomNo.Content = "";
                    }
                }
            }
            else
            {
                CommodityManger.CurrentCommodityList = Checkout_ProductListUCtrl.SellProductInfoList.ToList();
            }
            // Time-based charges are computed for every mode except hand-tag mode 3.
            if (!(m_UnionPayMode == 3))
            {
                Checkout_ProductListUCtrl.CalTimeTotalData();
            }
            // Received money is reset to zero before the totals are recalculated, so the amounts
            // shown reflect nothing paid yet.
            this.AmountReceivedMoney = decimal.Zero;
            CalTotalData(_IsCalculation);
            MemData_MemInfo_UpdateEvent();

            #region  判断实价模式是否自动加折
            // Applies the automatic discount plan, if one exists, when the current time falls in
            // its validity window. i_aging_type 1 is a date range, 2 is a daily time window, and
            // any other value applies the plan unconditionally.
            GarviTro.sale_discount_package autoZkfaModel = GarviTro.BLL.MarketingProgramManagement.MarketingProgramManager.Instance.getAutoZkfaModel();
            if (autoZkfaModel != null)
            {
                if (autoZkfaModel.i_aging_type == 1)
                {
                    // The date range is widened to whole days, from 00:00:00 on the start day to
                    // 23:59:59 on the end day inclusive, so a plan whose start and end fall on the
                    // same day covers that entire day.
                    DateTime dtStart = new DateTime(autoZkfaModel.t_start_time.Value.Year, autoZkfaModel.t_start_time.Value.Month, autoZkfaModel.t_start_time.Value.Day, 0, 0, 0);
                    DateTime dtEnd = new DateTime(autoZkfaModel.t_end_time.Value.Year, autoZkfaModel.t_end_time.Value.Month, autoZkfaModel.t_end_time.Value.Day, 23, 59, 59);
                    DateTime dt = DateTime.Now;
                    if (dt.Ticks >= dtStart.Ticks && dt.Ticks <= dtEnd.Ticks)
                    {
                        discountPlanMethod(autoZkfaModel);

                    }
                }
                else if (autoZkfaModel.i_aging_type == 2)
                {
                    var nowTime = DateTime.Now;
                    // Only the time of day is taken from the plan and placed on today's date, so
                    // the window repeats every day.
                    DateTime dtStart = new DateTime(nowTime.Year, nowTime.Month, nowTime.Day,
                                                                autoZkfaModel.t_start_time.Value.Hour,
                                                                autoZkfaModel.t_start_time.Value.Minute,
                                                                autoZkfaModel.t_start_time.Value.Second);
                    DateTime dtEnd = new DateTime(nowTime.Year, nowTime.Month, nowTime.Day,
                                                                autoZkfaModel.t_end_time.Value.Hour,
                                                                autoZkfaModel.t_end_time.Value.Minute,
                                                                autoZkfaModel.t_end_time.Value.Second);
                    var cts = DateTime.Compare(dtStart, dtEnd);
                    // A start later than the end means the window crosses midnight. Here times are
                    // compared as seconds since midnight, to the minute, and the plan applies
                    // after the start or before the end: for 22:00 to 02:00, start is 79200 and
                    // end is 7200, so 23:30 (84600) and 01:00 (3600) match but 12:00 (43200) does
                    // not.
                    if (cts > 0)//表示跨天
                    {
                        int ctsNow = (nowTime.Hour * 3600) + (nowTime.Minute * 60);
                        int ctsStart = (dtStart.Hour * 3600) + (dtStart.Minute * 60);
                        int ctsEnd = (dtEnd.Hour * 3600) + (dtEnd.Minute * 60);
                        if (ctsNow >= ctsStart || ctsNow <= ctsEnd)//在执行时间范围内
                        {
                            discountPlanMethod(autoZkfaModel);
                        }
                    }
                    else if (cts == 0)
                    {
                        if (nowTime.Ticks == dtStart.Ticks)
                        {
                            discountPlanMethod(autoZkfaModel);
                        }
                    }
                    else
                    {
                        // A same-day window is inclusive at both ends, compared to the tick
                        // including seconds.
                        if (nowTime.Ticks >= dtStart.Ticks && nowTime.Ticks <= dtEnd.Ticks)
                        {
                            discountPlanMethod(autoZkfaModel);
                        }
                    }
                }
                else
                {
                    discountPlanMethod(autoZkfaModel);
                }
            }

            #endregion


            #region 再次选择会员参加活动
            // A member with a nonzero i_repeat is dropped from this checkout, and the UI is
            // refreshed and shown a timed notice. Otherwise the member is copied into MemData and
            // the member-type discount plan is recalculated against the current checkout info.
            if (MemberManager.MemberData != null)
            {
                if (MemberManager.MemberData.i_repeat != 0)
                {
                    MemData = null;
                    MemberManager.MemberData = null;
                    MemData_MemInfo_UpdateEvent();
                    MessageBoxHelper.ShowTimerDialogBox(Constants.String_Mei_You_Xuan_Ze_Hui_Yuan_Can_Jia_Zhe_Ke_Hui_2s_Zi_Dong_Guan_Bi, Constants.String_Tips);
                }
                else
                {
                    //更新会员优惠信息
                    MemData = MemberManager.MemberData;
                    MemData_MemInfo_UpdateEvent();
                    GarviTro.mem_type _MemberTypemodel = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getLxModel(MemData.v_hy_lx_no);
                    if (_MemberTypemodel != null)
                    {
                        CheckOutNewCalYHFAValue(_MemberTypemodel, getCheckOutInfo());
                        MemberManager.Instance.memberCheckoutItemInfo();//异步执行，优化在点击付数时卡界面
                    }
                }
            }
            #endregion

            #region 统计不支持会员付款的消费数据信息
            //支持不支持会员支付付款
            List<GarviTro.base_goods_type> goodsTypemodel = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsTypeModelListNoAllType();
            // Adds the discounted price of each sold line whose goods type does not accept
            // member-card payment and whose quantity is above zero onto the current
            // NotsupportMemPayMoney. Lines whose type is not found are skipped: lines of 20 and 15
            // of such a type, the second with quantity 0, add 20.
            foreach (var item in Checkout_ProductListUCtrl.SellProductInfoList)
            {
                var modelGoodsType = goodsTypemodel.Where(c => c.v_no == item.TypeNo).FirstOrDefault();
                if (modelGoodsType != null && modelGoodsType.i_support_mem_card == 0 && item.Quantity > 0)
                {
                    NotsupportMemPayMoney += item.AfterDiscountPrice;
                }
            }
            #endregion

            #region 加载收银员干预实际收款 的权限
            // With cashier interference enabled, the interference controls are shown and the money
            // text blocks take the named style when it resolves. Otherwise, or without the style,
            // the due amounts are simply painted red.
            var mCash = SystemParameterSetting.GetSystemParameterSettingForKey(Constants.String_Cashier_Interfere);
            if (mCash == Constants.String_Yes)
            {
                CashierInterferenceShow = Visibility.Visible;

                System.Windows.Style style = this.TryFindResource("TextBlock_Right_14_White") as System.Windows.Style;
                if (style != null)
                {
                    txbTotalMoney.Style = style;
                    this.txbShouldMoney.Style = style;
                    this.txbNeedMoney.Style = style;
                }
                else
                {
                    this.txbShouldMoney.Foreground = Brushes.Red;
                    this.txbNeedMoney.Foreground = Brushes.Red;
                }

            }
            else
            {
                this.txbShouldMoney.Foreground = Brushes.Red;
                this.txbNeedMoney.Foreground = Brushes.Red;
            }
            #endregion
            // Only the visible list has its smart-lock read state reset, and the product list is
            // checked first.
            if (Checkout_ProductListUCtrl.Visibility == System.Windows.Visibility.Visible)
            {
                Checkout_ProductListUCtrl.ResetReadSmartLockCompleted();
            }
            else if (Checkout_HandProductListUCtrl.Visibility == System.Windows.Visibility.Visible)
            {
                Checkout_HandProductListUCtrl.ResetReadSmartLockCompleted();
            }
            // Totals are recalculated after every discount, plan and member change above, before
            // the member balance check uses them.
            CalculateTotal();

            //mem折扣信息为零的时候
            if (MemberManager.MemberData != null)
            {
                decimal zkRate, xsRate, totalRate;
                // The member's discount, sales and total rates come back through out parameters.
                // totalRate is the value compared with the member's total money below.
                _CalMemberBalance(MemData, out zkRate, out xsRate, out totalRate);
                GarviTro.mem_type _MemberTypemodel = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getLxModel(MemData.v_hy_lx_no);
                // This applies when the member type gives no discount on balance and the amount the
                // card must pay (totalRate) is more than the member's total money. The cashier chooses to drop the
                // member, which stops loading here and skips the options below, or keeps the
                // member at 100, meaning no discount.
                if (_MemberTypemodel != null && _MemberTypemodel.i_balance_no_discount == 1 && totalRate > MemData.f_total_money)
                {
                    if (MessageBoxHelper.ShowConfirmDialogBox(Constants.String_Hui_Yuan_Zhe_Ke_Wei_Ling_Shi_Fou_Guan_Bi_Hui_Yuan_Xin_Xi_Zhi_Xing_Shi_Jia_Zhe_Ke, Constants.String_Tips))
                    {
                        MemData = null;
                        MemberManager.MemberData = null;
                        MemData_MemInfo_UpdateEvent();
                        // Both answers set every product to a discount of 100. Only the "drop
                        // member" answer also clears the member and ends loading.
                        SetProductDiscount(100);
                        return;
                    }
                    SetProductDiscount(100);
                }
            }
            #region 禁用交款点菜
            // The partial-checkout setting is kept in ls and read again when the default checkbox
            // state is decided further down.
            var ls = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_portion_checkout);
            if (ls == Constants.String_Yes)
            {
                // The caption says whether later orders bind to the hand tag, depending on whether
                // the checkout has any hand-tag entries.
                if (CheckoutManager.m_handInfoList != null && CheckoutManager.m_handInfoList.Count > 0)
                {
                    ZenrarenCheckBoxLeaveHand.Content = Constants.String_Jiang_Hou_Fu_Dian_Cai_Hui_Jie_Can_Hou_Bang_Ding_Dao_Shou_Pai_Xia;
                }
                else
                {
                    ZenrarenCheckBoxLeaveHand.Content = Constants.String_Jiao_Kuan_Bu_Bang_Ding;
                }
                this.ZenrarenCheckBoxLeaveHand.Visibility = Visibility.Visible;
                // Pay-now checkout forces the checkbox on and hides it so it cannot be changed.
                if (CheckoutManager.checkoutType == CheckoutType.CheckoutTypeNowPayment)
                {
                    ZenrarenCheckBoxLeaveHand.IsChecked = true;
                    ZenrarenCheckBoxLeaveHand.IsEnabled = false;
                    ZenrarenCheckBoxLeaveHand.Visibility = Visibility.Collapsed;
                }
            }
            #endregion
            #region 打印小票
            // The print-receipt checkbox defaults from the general setting, and a missing setting
            // leaves it unchecked.
            var prontTicket = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_pay_bills_print);
            if (prontTicket != null && prontTicket == Constants.String_Yes)
            {
                ZenrarenCheckBoxPoint.IsChecked = true;
            }
            else
            {
                ZenrarenCheckBoxPoint.IsChecked = false;
            }
            // This runs after the block above and overwrites IsChecked again: the box is checked
            // only when both the default-check and partial-checkout settings are yes, and this
            // also replaces the value forced for pay-now checkout.
            var genChoices = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_default_portion_check);
            if (genChoices == Constants.String_Yes && ls == Constants.String_Yes)
            {
                ZenrarenCheckBoxLeaveHand.IsChecked = true;
            }
            else
            {
                ZenrarenCheckBoxLeaveHand.IsChecked = false;
            }
            #endregion

            // Carries the order's remark into the shared checkout state, when an order model is
            // present.
            if (CheckoutManager.m_OrderDataModel != null)
            {
                CheckoutManager.orderRemark = CheckoutManager.m_OrderDataModel.v_mark;
            }
        }
        /// <summary>
        /// 界面快捷键显示
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void loadShopWindowKeys()
        {
            ((Button)this.ZenrarenButtonExPreprintBill).Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(Constants.Binding_Key_Print_Pre_Bill, ((Button)this.ZenrarenButtonExPreprintBill).Content.ToString(), 2);
            ((Button)this.ZenrarenButtonExICCard).Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(ZenrarenButtonExICCard.FunctionCode, ((Button)this.ZenrarenButtonExICCard).Content.ToString(), 2);
            ((Button)this.ZenrarenButtonExZHIWENCard).Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(ZenrarenButtonExZHIWENCard.FunctionCode, ((Button)this.ZenrarenButtonExZHIWENCard).Content.ToString(), 2);
            ((Button)this.btnFreeBill).Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(btnFreeBill.FunctionCode, ((Button)this.btnFreeBill).Content.ToString(), 2);
            ((Button)this.ZenrarenButtonExYouHui).Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(ZenrarenButtonExYouHui.FunctionCode, ((Button)this.ZenrarenButtonExYouHui).Content.ToString(), 2);
            ((Button)this.btnDiscountPlan).Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(btnDiscountPlan.FunctionCode, ((Button)this.btnDiscountPlan).Content.ToString(), 2);
            ((Button)this.btnBillDiscount).Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(btnBillDiscount.FunctionCode, ((Button)this.btnBillDiscount).Content.ToString(), 2);
            ((Button)this.btnItemDiscount).Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(btnItemDiscount.FunctionCode, ((Button)this.btnItemDiscount).Content.ToString(), 2);
            ((Button)this.btnPriceScheme).Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(btnPriceScheme.FunctionCode, ((Button)this.btnPriceScheme).Content.ToString(), 2);
            ((Button)this.ZenrarenButtonExExit).Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(Constants.Binding_Key_Exit_Button_Content, ((Button)this.ZenrarenButtonExExit).Content.ToString(), 2);
        }
        /// <summary>
        /// 会员结账是否强制结束房间、会员结账是否自动扣服务费
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckCheckoutMemberConfig()
        {
            // A missing setting counts as yes, so member checkout closes the room unless the
            // setting is explicitly something else. The field is only ever set to 1 here, so
            // otherwise it keeps its existing value.
            var genChoices = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_member_checkout_close);
            if (genChoices == null || genChoices == Constants.String_Yes)
            {
                //会员结账强制结束房间
                m_i_member_checkout_close = 1;
            }
            // Only an explicit "no" turns off automatic service-fee deduction from the member
            // card. A missing setting leaves the field as it was.
            var memAutoFee = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_member_auto_deduction_fee);
            if (memAutoFee != null && memAutoFee == Constants.String_No)
            {
                //会员结账会员卡卡服务费不自动扣
                m_i_member_auto_deduction_fee = 0;
            }
        }
        /// <summary>
        /// Attaches cashier-way models to the two checkout buttons through their Tag, taking the
        /// default payment way for the main button and the XXZFB_NO way for the second. When a
        /// lookup returns null, that button's Tag is left unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckCsBtnConfig()
        {
            GarviTro.base_cashier_way modelCashierWay = GarviTro.BLL.BaseDataManagement.CashierWayManager.Instance.GetCashierWayModelByDefaultPay();
            if (modelCashierWay != null)
            {
                this.ZenrarenButtonExCheckout.Tag = modelCashierWay;
            }
            modelCashierWay = GarviTro.BLL.BaseDataManagement.CashierWayManager.Instance.GetCashierWayModelByNo(Constants.XXZFB_NO);
            if (modelCashierWay != null)
            {
                this.ZenrarenButtonExXZFCheckout.Tag = modelCashierWay;
            }
        }
    }
}
