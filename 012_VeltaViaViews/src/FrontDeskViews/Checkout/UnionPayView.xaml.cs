/*
 * Code-behind for a checkout window that holds bindable payment state: the amount due, the amount
 * received, the balance and several summary totals, each raising a change notification through the
 * base window's OnPropertyChanged. Setting ShouldInMoney or AmountReceivedMoney recomputes
 * BalanceMoney as due minus received, so the two can be assigned in either order and the balance
 * stays consistent. AmountReceivedMoney and LastMoney also push a currency-formatted value to the
 * customer display. FreeBillsPaymentSet adds one payment line for the remaining balance to both
 * the static CheckoutManager.checkOutPaymentWayList and this window's
 * CheckOutPaymentWayModelDataSource, and getCheckOutInfo reads the cashier ways back from that
 * data source.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.CheckBoxs;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.ListBoxs;
using FenteTia.Controls.TabControls;
using FenteTia.Template;
using GarviTro;
using VeltaVia.Modules.CheckoutManager;
using static VeltaVia.Modules.CheckoutManager.CheckoutManager;
using VeltaVia.Modules.OutsideDevice;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.MemberManagement.Reports;
using VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl;

namespace VeltaVia.Views.FrontDeskViews.Checkout
{
    public partial class UnionPayView : WindowBase
    {
        private mem_data _memData;
        /// <summary>
        /// The field is assigned before UpdateMemInfo runs and the notification is raised only
        /// after that call returns, so bindings on MemData refresh after the member info update has
        /// finished.
        /// </summary>
        public mem_data MemData
        {
            get
            {
                return _memData;
            }
            set
            {
                _memData = value;
                // A null member only clears the property. UpdateMemInfo is called only when a member
                // is present, with that member's v_no.
                if (_memData != null)
                {
                    UpdateMemInfo(_memData.v_no);
                }
                base.OnPropertyChanged("MemData");
            }
        }

        private decimal _shouldInMoney;
        /// <summary>
        /// 应收金额
        /// </summary>
        public decimal ShouldInMoney
        {
            get { return _shouldInMoney; }
            set
            {
                _shouldInMoney = value;
                // Uses the new due amount with the current received amount, e.g. due 100 and
                // received 30 gives a balance of 70; received 120 gives -20, because nothing
                // clamps the result at zero.
                BalanceMoney = _shouldInMoney - AmountReceivedMoney;
                // BalanceMoney's own setter has already raised its notification by this point, so
                // the balance refreshes before the due amount does.
                base.OnPropertyChanged("ShouldInMoney");
            }
        }

        private decimal _amountReceivedMoney;
        /// <summary>
        /// 已收金额
        /// </summary>
        public decimal AmountReceivedMoney
        {
            get { return _amountReceivedMoney; }
            set
            {
                _amountReceivedMoney = value;
                // The field is written first so that the AmountReceivedMoney getter used here
                // returns the new value, e.g. due 80 and received 100 gives a balance of -20.
                BalanceMoney = ShouldInMoney - AmountReceivedMoney;
                base.OnPropertyChanged("AmountReceivedMoney");
                // Any exception from the customer display is swallowed, so a display failure never
                // stops the received amount from being stored and announced; "C" formats with the
                // current culture's currency format.
                try
                {
                    CustomerDisplay.SetCustomerDisplay(CustomerDispiayType.Recive, _amountReceivedMoney.ToString("C"));
                }
                catch
                {
                }
            }
        }

        private decimal _balanceMoney;
        /// <summary>
        /// 结余金额
        /// </summary>
        public decimal BalanceMoney
        {
            get { return _balanceMoney; }
            set
            {
                _balanceMoney = value;
                base.OnPropertyChanged("BalanceMoney");
            }
        }

        /// <summary>
        /// ShouldInMoney, AmountReceivedMoney and calBalanceMoney never update this value, so it
        /// changes only through its own setter.
        /// </summary>
        private decimal _balanceLastMoney;
        /// <summary>
        /// 余额按金额支付后的找零
        /// </summary>
        public decimal BalanceLastMoney
        {
            get { return _balanceLastMoney; }
            set
            {
                _balanceLastMoney = value;
                base.OnPropertyChanged("BalanceMoney");
            }
        }

        /// <summary>
        /// ChangeMoeny and YouhuiMoney are plain public fields, so bindings get no notification
        /// when they change.
        /// </summary>
        public decimal ChangeMoeny;

        public decimal YouhuiMoney;

        /// <summary>
        /// Created empty so that getCheckOutInfo can iterate it and FreeBillsPaymentSet can add to
        /// it before any caller assigns a collection.
        /// </summary>
        private ObservableCollection<CheckOutPaymentWayModel> _checkOutPaymentWayModelDataSource = new ObservableCollection<CheckOutPaymentWayModel>();
        public ObservableCollection<CheckOutPaymentWayModel> CheckOutPaymentWayModelDataSource
        {
            get { return _checkOutPaymentWayModelDataSource; }
            set
            {
                _checkOutPaymentWayModelDataSource = value;
                base.OnPropertyChanged("CheckOutPaymentWayModelDataSource");
            }
        }

        private decimal _numberTotal;
        /// <summary>
        /// 合计钱数
        /// </summary>
        public decimal NumberTotal
        {
            get { return _numberTotal; }
            set
            {
                _numberTotal = value;
                base.OnPropertyChanged("NumberTotal");
            }
        }

        private decimal _consumptionTotal;
        /// <summary>
        /// 消费总额
        /// </summary>
        public decimal ConsumptionTotal
        {
            get { return _consumptionTotal; }
            set
            {
                _consumptionTotal = value;
                base.OnPropertyChanged("ConsumptionTotal");
            }
        }

        private decimal _afterDiscountTotal;
        /// <summary>
        /// 折后总额
        /// </summary>
        public decimal AfterDiscountTotal
        {
            get { return _afterDiscountTotal; }
            set
            {
                _afterDiscountTotal = value;
                base.OnPropertyChanged("AfterDiscountTotal");
            }
        }

        private decimal _discountsTotal;
        /// <summary>
        /// 折扣总额
        /// </summary>
        public decimal DiscountsTotal
        {
            get { return _discountsTotal; }
            set
            {
                _discountsTotal = value;
                base.OnPropertyChanged("DiscountsTotal");
            }
        }

        private decimal _giveTotal;
        /// <summary>
        /// 赠送总额
        /// </summary>
        public decimal GiveTotal
        {
            get { return _giveTotal; }
            set
            {
                _giveTotal = value;
                base.OnPropertyChanged("GiveTotal");
            }
        }

        private decimal _integralTotal;
        /// <summary>
        /// 积分总额
        /// </summary>
        public decimal IntegralTotal
        {
            get { return _integralTotal; }
            set
            {
                _integralTotal = value;
                base.OnPropertyChanged("IntegralTotal");
            }
        }

        private decimal _discountsMoney;
        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal DiscountsMoney
        {
            get { return _discountsMoney; }
            set
            {
                _discountsMoney = value;
                base.OnPropertyChanged("DiscountsMoney");
            }
        }

        private decimal _lastMoney;
        /// <summary>
        /// 最终支付金额
        /// </summary>
        public decimal LastMoney
        {
            get { return _lastMoney; }
            set
            {
                _lastMoney = value;
                base.OnPropertyChanged("LastMoney");
                // As with AmountReceivedMoney, a display failure is ignored so the final amount is
                // still stored and announced.
                try
                {
                    CustomerDisplay.SetCustomerDisplay(CustomerDispiayType.Total, _lastMoney.ToString("C"));
                }
                catch
                {
                }
            }
        }

        private string _strConsumptionTotal;
        public string StrConsumptionTotal
        {
            get { return _strConsumptionTotal; }
            set
            {
                _strConsumptionTotal = value;
                base.OnPropertyChanged("StrConsumptionTotal");
            }
        }

        private string _strDiscountsTotal;
        public string StrDiscountsTotal
        {
            get { return _strDiscountsTotal; }
            set
            {
                _strDiscountsTotal = value;
                base.OnPropertyChanged("StrDiscountsTotal");
            }
        }

        /// <summary>
        /// The element bound to this value stays hidden until something sets it to Visible.
        /// </summary>
        private Visibility _cashierInterferenceShow = Visibility.Collapsed;
        public Visibility CashierInterferenceShow
        {
            get { return _cashierInterferenceShow; }
            set
            {
                _cashierInterferenceShow = value;
                base.OnPropertyChanged("CashierInterferenceShow");
            }
        }

        /// <summary>
        /// Created empty, so readers get an empty list rather than null until a list is assigned.
        /// </summary>
        private List<mem_recharge_time_detail_record> _rechargeTimeList = new List<mem_recharge_time_detail_record>();
        public List<mem_recharge_time_detail_record> RechargeTimeList
        {
            get { return _rechargeTimeList; }
            set { _rechargeTimeList = value; base.OnPropertyChanged("RechargeTimeList"); }
        }

        /// <summary>
        /// Created empty for the same reason; assigning a new collection raises a notification,
        /// while adding to the existing one relies on the collection's own change events.
        /// </summary>
        private ObservableCollection<MemConsumptionBase> _consumptionModelList = new ObservableCollection<MemConsumptionBase>();
        public ObservableCollection<MemConsumptionBase> ConsumptionModelList
        {
            get { return _consumptionModelList; }
            set
            {
                _consumptionModelList = value;
                base.OnPropertyChanged("ConsumptionModelList");
            }
        }

        /// <summary>
        /// Static, so one delegate is shared by every instance of this window.
        /// </summary>
        public static DoubleScreenCheckOutDelegate doubleScreenCheckOutDelegate;

        public DelegateCloseReturn delegateCloseReturn = null;

        public bool isReturnBills = false;

        private bool _stateFlagA = false;

        public Action clearMethod = null;

        private bool _stateFlagB = false;
        /// <summary>
        /// Static and shared across instances, so its value carries over from one window to the
        /// next until it is reset.
        /// </summary>
        public static bool IsCheckoutOver =false;

        private FingerprintVerifyResultDelegate _pendingState = null;

        public int m_UnionPayMode = 0;

        private bool _stateFlagC = false;

        private bool _stateFlagD = false;

        public decimal NotsupportMemPayMoney = 0;

        public decimal memZsMoney = 0;

        private bool _stateFlagE = false;

        public CheckoutType checkoutType = CheckoutType.CheckoutTypeNormal;

        public int m_i_member_checkout_close = 0;

        public int m_i_member_auto_deduction_fee = 1;

        private    bill_order_data _billOrderData =null;

        private bool _stateFlagF = false;

        public List<UnionPay.PackageItemInfo> goodmodelList;

        internal UnionPayView CheckoutView;
        public Checkout_NewProductListUCtrl Checkout_ProductListUCtrl;
        internal Checkout_NewHandProductListUCtrl Checkout_HandProductListUCtrl;
        internal UniformGrid ufMemInfo;
        internal TextBlock TextBlockMobile;
        internal Popup menuMemberPop;
        internal Image pbCutPhoto;
        internal Hyperlink hlMemTimesCons;
        internal TextBlock textValidTime;
        internal ZenrarenTabControl tabMemCons;
        internal TabItem tbMemMoney;
        internal ZenrarenDataGrid ZenrarenDataGridMoney;
        internal TabItem tbMemTimes;
        internal ZenrarenDataGrid ZenrarenDataGridTimes;
        internal TextBlock txbHeji;
        internal TextBlock txbTotalMoney;
        internal TextBlock txbYouhuiMoney;
        internal TextBlock txbJifen;
        internal OtherPaymentMethodsUCtrl_Two OtherPaymentMethodsUCtrl;
        internal TextBlock txbShouldMoney;
        internal TextBlock txbNeedMoney;
        internal ZenrarenListBoxEx DataGrid;
        internal WrapPanel DiscountPanel;
        internal ZenrarenButtonEx btnFreeBill;
        internal ZenrarenButtonEx btnDiscount;
        internal ZenrarenButtonEx ZenrarenButtonExYouHui;
        internal ZenrarenButtonEx ZenrarenButtonExCoupon;
        internal ZenrarenButtonEx ZenrarenButtonExSwipeCard;
        internal Popup PopupMoreInfo;
        internal ZenrarenButtonEx btnDiscountPlan;
        internal ZenrarenButtonEx btnBillDiscount;
        internal ZenrarenButtonEx btnItemDiscount;
        internal ZenrarenButtonEx btnPriceScheme;
        internal Popup PopupMoreInfoSwipeCard;
        internal ZenrarenButtonEx ZenrarenButtonExICCard;
        internal ZenrarenButtonEx ZenrarenButtonExZHIWENCard;
        internal ZenrarenButtonEx ZenrarenButtonExXZFCheckout;
        internal ZenrarenButtonEx ZenrarenButtonExCheckout;
        internal StackPanel pretypingAndexit;
        internal ZenrarenButtonEx ZenrarenButtonExPreprintBill;
        internal ZenrarenButtonEx ZenrarenButtonExExit;
        internal ZenrarenCheckBox ZenrarenCheckBoxPoint;
        internal ZenrarenCheckBox ZenrarenCheckBoxSendSms;
        internal ZenrarenCheckBox ZenrarenCheckBoxLeaveHand;

        /// <summary>
        /// The three values are reset before InitializeComponent, so they are already zero if
        /// anything reads them while the markup loads.
        /// </summary>
        public UnionPayView()
        {
            _balanceLastMoney = 0;
            ChangeMoeny = 0;
            YouhuiMoney = 0;
            InitializeComponent();
            // Assigning null drops every handler that was attached to the smart-lock read event
            // before this window was built.
            PublicDelegate.ReadSmartLockCompletedEvent = null;
        }

        private bool _stateFlagG = false;

        /// <summary>
        /// 重新计算结余金额（应收 - 已收）
        /// </summary>
        private void calBalanceMoney()
        {
            // Applies the same due-minus-received rule as the two setters, for callers that need
            // the balance rebuilt without assigning either amount, e.g. due 150 and received 150
            // gives 0.
            BalanceMoney = ShouldInMoney - AmountReceivedMoney;
        }

        /// <summary>
        /// 结账可用的收银方式（未停用）
        /// </summary>
        private List<base_cashier_way> GetCheckoutCashierWays()
        {
            // Delegates entirely to the CashierWayManager singleton; no filtering or sorting is
            // done here.
            return GarviTro.BLL.BaseDataManagement.CashierWayManager.Instance.GetCashierWayNoStopModelList();
        }

        /// <summary>
        /// 当前帐单参与优惠券结算的支付方式列表（已添加的支付方式）
        /// </summary>
        private List<base_cashier_way> getCheckOutInfo()
        {
            // Lines with no baseCashierWay, such as the bookkeeping line FreeBillsPaymentSet adds
            // when given null, are skipped, so three payment lines with one bookkeeping entry
            // yield two cashier ways. A cashier way used on two lines appears twice, because the
            // list is not deduplicated.
            List<base_cashier_way> couponList = new List<base_cashier_way>();
            foreach (CheckOutPaymentWayModel item in CheckOutPaymentWayModelDataSource)
            {
                if (item.baseCashierWay != null)
                {
                    couponList.Add(item.baseCashierWay);
                }
            }
            return couponList;
        }

        /// <summary>
        /// 免单：剩余结余全部记账（不找零）
        /// </summary>
        private void FreeBillsPaymentSet(base_cashier_way cashierWay)
        {
            CheckOutPaymentWayModel model = new CheckOutPaymentWayModel();
            // Takes whatever balance is outstanding at call time, e.g. due 200 and received 150
            // gives a line of 50; a zero or negative balance is copied as it is.
            model.Money = BalanceMoney;
            // Change is fixed at zero because the line covers exactly the remaining balance.
            model.ChangeMoney = 0;
            // A null cashier way produces a bookkeeping line with an empty payment number and a
            // fixed label, and no baseCashierWay, so getCheckOutInfo leaves it out.
            if (cashierWay == null)
            {
                model.PaymentWayNo = "";
                model.PaymentWayName = "记账结算";
                model.baseCashierWay = null;
            }
            else
            {
                model.PaymentWayNo = cashierWay.v_no;
                model.PaymentWayName = cashierWay.v_payment_way;
                model.baseCashierWay = cashierWay;
            }
            // The same model instance goes into the static CheckoutManager list and into this
            // window's bound collection, so later edits to the model show up in both.
            // AmountReceivedMoney is not changed here, so BalanceMoney keeps its value after this
            // call.
            CheckoutManager.checkOutPaymentWayList.Add(model);
            CheckOutPaymentWayModelDataSource.Add(model);
        }
    }
}
