/*
 * A WPF dialog where the cashier enters how many vouchers of one payment method (syfsModel) to
 * apply. On load it works out the face value of one voucher, the amount the vouchers may cover
 * (hlX) and the largest useful count (maxAccount). On confirm, either by the button or by Enter,
 * it checks the count against the member's coupon stock, maxAccount, the method's date and
 * quantity limits, and vouchers already queued in CheckoutManager. It then caps the money, hands
 * the count and money back through delegateDaiJinJuanForm, logs the use and closes. The caller
 * must set syfsModel before the window loads, because the Loaded handler reads it without a null
 * check.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenteTia.Template;
using GarviTro;
using System.Collections.ObjectModel;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.StaticVariables;
using GarviTro.BLL.SystemManagement;
using GarviTro.Common;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.MarketingProgramManagement;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.DiscountManager;
using VeltaVia.Modules.LogManager;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout.UnionPay
{
    /// <summary>
    /// 代金券界面
    /// </summary>
    public partial class DJQPaymentWindow : WindowBase
    {
        /// <summary>
        /// 收银员忽略赠送金额显示
        /// </summary>
        Visibility _cashierInterferenceShow = Visibility.Collapsed;

        /// <summary>
        /// 收银员忽略赠送金额显示
        /// </summary>
        public Visibility CashierInterferenceShow
        {
            get { return _cashierInterferenceShow; }
            set
            {
                _cashierInterferenceShow = value;
                // Raising the change notification lets XAML bound to this property update, since
                // DataContext is the window itself.
                OnPropertyChanged("CashierInterferenceShow");
            }
        }

        public DaiJinJuanFormDelegate delegateDaiJinJuanForm = null;
        /// <summary>
        /// Called once on a successful confirm with the entered count, the capped money to apply
        /// and the payment method.
        /// </summary>
        public delegate void DaiJinJuanFormDelegate(decimal amount, decimal money, base_cashier_way model);

        /// <summary>
        /// 代金券默认项集合
        /// </summary>
        public ObservableCollection<SellProductInfoModel> SellProductInfoList = new ObservableCollection<SellProductInfoModel>();

        /// <summary>
        /// 系统类型
        /// </summary>
        public base_cashier_way syfsModel = null;

        /// <summary>
        /// Shown as the amount due on load, and used as the final cap on the money passed back on
        /// confirm.
        /// </summary>
        public decimal lastMoney = 0.00M;

        

        /// <summary>
        /// 输入的总金额
        /// </summary>
        public decimal sumMoney = 0.00M;

        public string ddNo = null;

        /// <summary>
        /// Amount the vouchers may cover, set on load; it drives maxAccount and caps the money on
        /// confirm.
        /// </summary>
        decimal hlX = 0.00M;



        /// <summary>
        /// 数量
        /// </summary>
        public decimal amount = 0.00M;

        public decimal roomMoney = 0.00M;

        /// <summary>
        /// 最大优惠卷数量
        /// </summary>
        public decimal maxAccount = 0;

        /// <summary>
        /// When set, the member's coupon stock for this payment method is shown and limits the
        /// count on confirm.
        /// </summary>
        public mem_data m_memberData = null;

        public DJQPaymentWindow()
        {
            InitializeComponent();
            DataContext = this;
        }

        /// <summary>
        /// 界面加载时执行
        /// </summary>
        private void yhjWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Recalculating on LostFocus as well as on TextChanged keeps sumMoney current however
            // the field is left.
            tzxTextBoxAmount.LostFocus += TzxTextBoxAmount_Changed;
            //Begin 20170310出纳代办券
            if (syfsModel.f_shishou_momey <= 0)
            {
                syfsModel.f_shishou_momey = syfsModel.f_djq_money;
            }
            decimal money = syfsModel.f_djq_money.Value;
            if (syfsModel.i_qydjq_dk == 1)
            {
                money = syfsModel.f_shishou_momey.Value;
            }
            //End
            //单张代金券面值
            labelXYingfuMoney.Text = lastMoney.ToString();
            labelXDJQMianMoney.Content = money.ToString();
            //所有商品可以使用代金券当前项列表
            if (SellProductInfoList != null)
            {
                // Only checked items stay, and the field now points at a new filtered collection,
                // which the discount calculation on the next line uses.
                SellProductInfoList = new ObservableCollection<SellProductInfoModel>(SellProductInfoList.Where(p => p.IsChecked == true).ToList());
            }
            // The coverable amount is the discount manager's voucher amount for the checked items
            // plus two static CheckoutManager amounts.
            hlX = DiscountManager.Instance.getDJQMoney(syfsModel, SellProductInfoList) + CheckoutManager.m_yhjYouHuiTimeMoney + CheckoutManager.roomKtMoney;
            labelXDJQKYMoney.Text = hlX.ToString();
            labelXSumMoney.Content = money.ToString();
            tzxTextBoxAmount.Focus();
            tzxTextBoxAmount.SelectAll();
            //出纳干涉
            string sign = SystemParameterSettingManager.Instance.xtszGetModelValue(ElmeVia.Modules.ParameterSetting.SystemParameterSetting.i_cashier_show_red_pack_detail, "");
            if (sign == "启用")
            {
                CashierInterferenceShow = Visibility.Visible;
                var dynamicResource = this.TryFindResource("UnderlineAlertTxt2") as Style;
                if (dynamicResource != null)
                {
                    labelXYingfuMoney.Style = dynamicResource;
                    labelXDJQKYMoney.Style = dynamicResource;
                }
            }
            // maxAccount is hlX / money rounded up: with hlX 250 and money 100 the remainder 50
            // gives (int)2.5 + 1 = 3, while hlX 200 gives 2. If money is not positive, maxAccount
            // keeps its earlier value, 0 by default.
            if (money > 0)
            {
                if (hlX % money == 0)
                {
                    maxAccount = hlX / money;
                }
                else
                {
                    maxAccount = (int)(hlX / money) + 1;
                }
            }
            maxAccount = maxAccount.ToString().ConvertStringToDecimal();

            if (m_memberData != null)
            {
                // The coupon record is looked up by payment method pk and member card number, and
                // its f_amount is shown as a whole count.
                mem_discount_coupon model = MemberProfileManager.Instance.GetMemDiscountCouponModel(syfsModel.pk, m_memberData.v_card_no);
                if (model != null)
                {
                    memCouponAmount.Content = string.Format("可用优惠券{0}张", (int)model.f_amount.Value);
                }
            }
        }

        private void TzxTextBoxAmount_Changed(object sender, RoutedEventArgs e)
        {
            
            // Returns without touching any field while syfsModel is unset.
            if (syfsModel == null)
            {
                return;
            }
            //单张代金券面值
            decimal money = syfsModel.f_djq_money.Value;
            if (syfsModel.i_qydjq_dk == 1)
            {
                money = syfsModel.f_shishou_momey.Value;
            }
            //计算总金额
            amount = tzxTextBoxAmount.InputValue;
            // The total is count times face value, e.g. 3 vouchers at 100 give 300.
            sumMoney = tzxTextBoxAmount.InputValue * money;
            labelXSumMoney.Content = sumMoney.ToString();
        }

        private void tzxTextBoxAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            TzxTextBoxAmount_Changed(sender, e);
        }

        /// <summary>
        /// 关联操作确认按钮
        /// </summary>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            if (syfsModel == null)
            {
                return;
            }
            sale_coupons_quantity_control couponQuantityControl = null;
            // The cast drops any fraction, so an input of 2.7 is checked as 2.
            int num = (int)tzxTextBoxAmount.InputValue;
            if (m_memberData != null)
            {
                mem_discount_coupon model = MemberProfileManager.Instance.GetMemDiscountCouponModel(syfsModel.pk, m_memberData.v_card_no);
                if (model != null && num > model.f_amount)
                {
                    memCouponAmount.Content = string.Format("可用优惠券{0}张", (int)model.f_amount.Value);
                    MessageBoxHelper.KMsgxQuery("输入张数超出可用张数");
                    return;
                }
            }

            // Zero or negative counts are rejected only after the member stock check.
            if (num <= 0)
            {
                MessageBoxHelper.KMsgxQuery("输入张数必须大于0");
                return;
            }
            //代金券张数不能超过商品项优惠总代金券金额
            if (num > maxAccount)
            {
                // If the count exceeds maxAccount the cashier may accept maxAccount instead.
                // Rewriting the text box also fires TextChanged, and num is read again from the
                // new text.
                string str = "本次全部结算共需要付款" + maxAccount.ToString() + "，最多可输入代金券" + maxAccount.ToString();
                var result = MessageBoxHelper.YMsgbox(str);
                if (result)
                {
                    tzxTextBoxAmount.Text = Convert.ToInt32(maxAccount).ToString();
                    num = (int)tzxTextBoxAmount.InputValue;
                }
                else
                {
                    return;
                }
            }
            //判断代金券输入张数是否超过最大数量
            decimal discountCouponsAmount = 0;
            // A quantity-control record for this payment method switches on the date and quantity
            // checks. Without one, only the vouchers already queued for this method are checked.
            couponQuantityControl = MarketingProgramManager.Instance.GetCouponsQuantityControlModelBySyfsPk(syfsModel.pk);
            if (couponQuantityControl != null)
            {
                // The end date counts in full: the method expires at midnight after t_end_date.
                if (couponQuantityControl.t_start_date > DateTime.Now || couponQuantityControl.t_end_date.Date.AddDays(1) <= DateTime.Now)
                {
                    MessageBoxHelper.KMsgxQuery("当前支付方式有效期【" + couponQuantityControl.t_start_date.ToString("yyyy-MM-dd") + "】到【" + couponQuantityControl.t_end_date.ToString("yyyy-MM-dd") + "】");
                    return;
                }
                if (couponQuantityControl.i_control_type != null)
                {
                    // Only control type 0 counts used and queued vouchers. Any other type, or a
                    // null type, skips every count and settled check.
                    if (couponQuantityControl.i_control_type == 0)
                    {
                        //已经消费代金券张数
                        var discountCoupons = MarketingProgramManager.Instance.GetCouponsRecordModelList()
                            .Where(r => r.i_cashierway_pk == couponQuantityControl.i_coupons_pk).Sum(r => r.f_amount.Value);
                        // discountCoupons is the count already recorded for i_coupons_pk. This
                        // variable adds the vouchers queued in the current checkout, and their
                        // money goes into discountCouponsAmount.
                        decimal discountCouponsHystAmount = 0;
                        //准备消费代金券张数
                        if (CheckoutManager.checkOutPaymentWayList != null && CheckoutManager.checkOutPaymentWayList.Count > 0)
                        {
                            foreach (var item in CheckoutManager.checkOutPaymentWayList)
                            {
                                // Queued entries count only if they are voucher payments (type 6)
                                // of the controlled method.
                                if (item.baseCashierWay.i_payment_type == 6
                                    && item.baseCashierWay.pk == couponQuantityControl.i_coupons_pk)
                                {
                                    discountCouponsHystAmount += item.Amount;
                                    discountCouponsAmount += item.Money;
                                }
                            }
                        }
                        // When queued voucher money already reaches hlX, there is nothing left for
                        // new vouchers to cover.
                        if (discountCouponsAmount >= hlX)
                        {
                            MessageBoxHelper.KMsgxQuery("代金券已全部结清，已支付金额等于订单应付金额。");
                            return;
                        }
                        // i_total_quantity 0 means no limit. Example: with a total of 50, 45
                        // recorded, 3 queued and 4 entered, 52 exceeds 50, so the message allows
                        // 50 - 45 - 3 = 2.
                        decimal sjDiscountCoupons = num + discountCoupons + discountCouponsHystAmount;
                        if (sjDiscountCoupons > couponQuantityControl.i_total_quantity && couponQuantityControl.i_total_quantity != 0)
                        {
                            // This local hides the field of the same name, so the field keeps its
                            // value.
                            decimal amount = Convert.ToDecimal(couponQuantityControl.i_total_quantity) - discountCoupons - discountCouponsHystAmount;
                            MessageBoxHelper.KMsgxQuery("最多可输入" + (int)amount + "张代金券！");
                            return;
                        }
                    }
                }
            }
            else
            {
                if (CheckoutManager.checkOutPaymentWayList != null && CheckoutManager.checkOutPaymentWayList.Count > 0)
                {
                    foreach (var item in CheckoutManager.checkOutPaymentWayList)
                    {
                        if (item.baseCashierWay.i_payment_type == 6
                                    && item.baseCashierWay.pk == syfsModel.pk)
                        {
                            discountCouponsAmount += item.Money;
                        }
                    }
                }
                if (discountCouponsAmount >= hlX)
                {
                    MessageBoxHelper.KMsgxQuery("代金券已全部结清，已支付金额等于订单应付金额。");
                    return;
                }
            }

            //数量 = 单张面值/总面值
            decimal money = syfsModel.f_djq_money.Value;
            if (syfsModel.i_qydjq_dk == 1)
            {
                money = syfsModel.f_shishou_momey.Value;
            }
            //计算总金额
            amount = tzxTextBoxAmount.InputValue;
            // The total is recomputed here, so confirming does not depend on the change handlers
            // having run.
            sumMoney = tzxTextBoxAmount.InputValue * money;
            labelXSumMoney.Content = sumMoney.ToString();
            if (sumMoney <= 0)
            {
                MessageBoxHelper.KMsgxError("代金额必须大于0，请检查代金券金额！");
                return;
            }
            decimal allSumMoney = sumMoney;
            // The money is capped in two steps, first to what vouchers can still cover and then to
            // lastMoney. Example: with hlX 250, 100 queued and sumMoney 300 it becomes 150, then
            // 120 if lastMoney is 120.
            if (sumMoney > (hlX- discountCouponsAmount))
            {
                
                allSumMoney = (hlX - discountCouponsAmount);
                
            }

            //最大输入代金券余额
            if (allSumMoney > lastMoney)
            {
                allSumMoney = lastMoney;
            }

            // The callback gets the full entered count but the capped money, and nothing is passed
            // on if no delegate is set.
            if (this.delegateDaiJinJuanForm != null)
            {
                //此处数量，代金额
                this.delegateDaiJinJuanForm(amount, allSumMoney, syfsModel);
            }
            // The log records the label's uncapped total, not the capped money sent through the
            // delegate.
            string log = string.Format("操作员【{0} 编号：{1}】使用代金券，支付面值{2}。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, labelXSumMoney.Content);
            SystemLogger.InsertLoggerToSystem("前台收银", log, 0);
            // The window closes only on this path; every failed check above returns with it still
            // open.
            base.Close();
        }

        private void yhjWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Enter runs the same confirm path, passing nulls because the handler never reads
                // sender or e.
                tzxButtonSave_Click(null, null);
            }
        }
    }
}
