/*
 * Lists coupon verification records for a chosen time range and settlement state, shows them in a
 * grid with summary totals, and lets the user export or print that grid. On load the window sets
 * default dates, builds the operator list with an "all operators" entry first, hooks the tab
 * control and runs a first search. SearchInfo asks BillsManager for records by date range and
 * status, then filters them in memory by coupon type (the selected tab), platform, operator and
 * search text. It turns each kept record into a row model and computes the total labels from those
 * rows. The search button, refresh button, Enter in the search box and a tab switch all rerun
 * SearchInfo, and each run clears and refills CouponVerModelListSource.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.Login;
using GarviTro.Common;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;
using FenteTia.Template;
using CalneZa.UI;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CashierAndShift
{
    /// <summary>
    /// 优惠券核销查询 CouponVerificationWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CouponVerificationWindow : WindowBase
    {
        #region 附加属性

        /// <summary>
        /// 状态数据忙碌时显示
        /// </summary>
        private Visibility isBusyVisibility;
        /// <summary>
        /// 状态数据忙碌时显示
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get
            {
                return isBusyVisibility;
            }
            set
            {
                isBusyVisibility = value;
                // The setter raises the change notification so the bound busy indicator follows
                // each assignment.
                OnPropertyChanged("IsBusyVisibility");
            }
        }
        /// <summary>
        /// 操作员数据集合
        /// </summary>
        private List<base_user_account> userModelList = new List<base_user_account>();
        /// <summary>
        /// 操作员数据列表  
        /// </summary>
        public List<base_user_account> UserModelList
        {
            get
            {
                return userModelList;
            }
            set
            {
                userModelList = value;
                // This notifies only when the whole list is replaced. Loaded changes the existing
                // list in place with Clear and AddRange instead.
                OnPropertyChanged("UserModelList");
            }
        }
        /// <summary>
        /// 数据列表
        /// </summary>
        private ObservableCollection<CouponVerificationWindowViewModel> couponVerModelListSource = new ObservableCollection<CouponVerificationWindowViewModel>();
        /// <summary>
        /// 数据列表
        /// </summary>
        public ObservableCollection<CouponVerificationWindowViewModel> CouponVerModelListSource
        {
            get { return couponVerModelListSource; }
            set
            {
                couponVerModelListSource = value;
                // A replaced collection is announced here. Clear and Add on the existing
                // ObservableCollection notify the grid by themselves.
                OnPropertyChanged("CouponVerModelListSource");
            }
        }
        #endregion
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public CouponVerificationWindow()
        {
            InitializeComponent();
        }
        #endregion
        #region 事件
        /// <summary>
        /// 加载窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            dtpStartDate.SelectedDateTime = DateTime.Today;
            dtpEndDate.SelectedDateTime = DateTime.Now;

            //获取时间区间
            dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            // The picker values set just above go through GetMarketingTime, with true for the
            // start and false for the end, and its results replace them.
            dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);

            // Clearing first keeps the "all operators" entry and the account list from being added
            // twice if the window loads again.
            UserModelList.Clear();
            base_user_account userModel = new base_user_account();
            // The pk of -1 is not greater than zero. So if the combo's selected value is this pk,
            // SearchInfo applies no operator filter.
            userModel.pk = -1;
            userModel.v_name = Constants.AllOperator;
            UserModelList.Add(userModel);
            cmbAccount.SelectedIndex = 0;
            List<base_user_account> tempUserList = LoginManager.Instance.GetAccountModelList();
            UserModelList.AddRange(tempUserList);
            // The handler is attached here, after the defaults are set, so the first query is the
            // explicit SearchInfo call below.
            tabControl.SelectionChanged += this.SelectionChanged;
            SearchInfo();
        }
        /// <summary>
        /// 时间段选择项改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CmbSelectTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This handler can fire while the XAML is still being built, before the pickers exist,
            // so it returns early in that case.
            if (this.dtpStartDate == null || this.dtpEndDate == null)
                return;
            // Index 0 is today, 1 yesterday, 2 the last month, 3 the last half year and 4 the last
            // year. Any other index leaves both pickers unchanged. Each start is formatted with
            // DateFormat2 and parsed back. Most ends join today's formatted date with DateMaxTime,
            // while yesterday's end uses the MaxDateTime format instead.
            switch (this.cmbSelectTime.SelectedIndex)
            {
                case 0://今日
                    this.dtpStartDate.SelectedDateTime = DateTime.Today;
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString(DateTimeFormatHelper.DateFormat2) + DateTimeFormatHelper.DateMaxTime);
                    break;
                case 1://昨日
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1).ToString(DateTimeFormatHelper.DateFormat2));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1).ToString(DateTimeFormatHelper.MaxDateTime));
                    break;
                case 2://近一月
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddMonths(-1).ToString(DateTimeFormatHelper.DateFormat2));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString(DateTimeFormatHelper.DateFormat2) + DateTimeFormatHelper.DateMaxTime);
                    break;
                case 3:     //近半年
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddMonths(-6).ToString(DateTimeFormatHelper.DateFormat2));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString(DateTimeFormatHelper.DateFormat2) + DateTimeFormatHelper.DateMaxTime);
                    break;
                case 4:
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddYears(-1).ToString(DateTimeFormatHelper.DateFormat2));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString(DateTimeFormatHelper.DateFormat2) + DateTimeFormatHelper.DateMaxTime);
                    break;
            }
        }
        /// <summary>
        /// 数据筛选
        /// </summary>
        private void SearchInfo()
        {
            // The busy indicator is shown for the whole query and hidden again once the totals are
            // set.
            this.IsBusyVisibility = Visibility.Visible;
            this.CouponVerModelListSource.Clear();
            DateTime dtpStartTime = dtpStartDate.SelectedDateTime;
            DateTime dtpEndTime = dtpEndDate.SelectedDateTime;
            //优惠券平台类型
            int platformType = TzxComboBoxCounponPlatform.SelectedIndex;
            // Only an operator id greater than zero filters rows. Type comes from the tab index
            // plus one, so tab 0 gives coupon type 1. Status is 0 when TzxRadioButtonJZ is checked
            // and 1 otherwise.
            int operateId = DataExtensions.ConvertStringToInt(cmbAccount.SelectedValue.ToString());
            string searchContext = TzxTextBoxExSearch.Text;
            //优惠券类型
            int type = tabControl.SelectedIndex + 1;
            //已结算优惠券
            int status = TzxRadioButtonJZ.IsChecked == true ? 0 : 1;
            // Only the date range and status go to the service. Coupon type, platform, operator
            // and text are filtered afterwards on the returned list.
            List<bill_coupon_verification_record> verList = BillsManager.Instance.GetOrderCouponVerificationList(dtpStartTime, dtpEndTime, status);
            if (verList != null && verList.Count > 0)
            {
                // Filters run in this order: type, then platform, operator and text. Each step
                // builds a new list from the last one.
                verList = (from e1 in verList
                           where e1.i_coupon_type == type
                           select e1).ToList();
                //优惠券平台过滤
                if (platformType > 0)
                {
                    // Platform index 0 means no platform filter, because this step runs only for
                    // an index above zero.
                    verList = (from e1 in verList
                               where e1.i_platform_type == platformType
                               select e1).ToList();
                }
                //操作员过滤
                if (operateId > 0)
                {
                    verList = (from e1 in verList
                               where e1.i_operater_pk == operateId
                               select e1).ToList();
                }
                //查询条件过滤
                if (!string.IsNullOrEmpty(searchContext))
                {
                    // The match is a case-sensitive substring test on coupon number or coupon
                    // name. A null field simply never matches.
                    verList = (from e1 in verList
                               where (e1.v_coupon_no != null && e1.v_coupon_no.Contains(searchContext)) || (e1.v_coupon_name != null && e1.v_coupon_name.Contains(searchContext))
                               select e1).ToList();
                }
            }
            CouponVerificationWindowViewModel model = null;
            // This gathers trade numbers of platform-1 records that have no coupon number, for the
            // lookup at the end of the method.
            List<string> orderStrList = new List<string>();
            if (verList != null && verList.Count > 0)
            {
                // Checkout info for all kept bill numbers is fetched in one call. Each record is
                // then matched to it by bill number.
                List<bill_checkout_info> checkOutList = BillsManager.Instance.GetBillCheckoutInfoListByBillsList((from e in verList
                                                                                                                  select e.v_no).ToList());
                bill_checkout_info checkModel = null;
                foreach (var verModel in verList)
                {
                    model = new CouponVerificationWindowViewModel();
                    //由于之前查询了历史表的数据所以关联不上省略数据
                    checkModel = checkOutList.FirstOrDefault(e => e.v_bills_no == verModel.v_no);

                    // With status 0, records with no matching checkout info are dropped. With
                    // status 1 they are kept and shown with an empty checkout time.
                    if (status == 0 && checkModel == null)
                    {
                        continue;
                    }
                    if (checkModel == null)
                    {
                        model.CheckoutTime = "";
                    }
                    else
                    {
                        // The text shown is the record's own order time. The checkout match only
                        // decides whether a time appears at all. Reading t_order_time.Value
                        // requires that field to have a value.
                        model.CheckoutTime = verModel.t_order_time.Value.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    model.RecordModel = verModel;
                    //优惠券平台
                    if (verModel.i_platform_type == 1)
                    {
                        // Platform types other than 1 and 2 leave the platform name unset.
                        model.CounponPlatformName = "美团";
                        if (string.IsNullOrEmpty(verModel.v_coupon_no))
                        {
                            orderStrList.Add(verModel.v_trade_no);
                        }
                    }
                    else if (verModel.i_platform_type == 2)
                    {
                        model.CounponPlatformName = "抖音";
                    }
                    //优惠券类型
                    if (verModel.i_coupon_type == 1)
                    {
                        // Coupon types other than 1 to 3 leave the type name unset.
                        model.CouponTypeName = "代金券";
                    }
                    else if (verModel.i_coupon_type == 2)
                    {
                        model.CouponTypeName = "套餐券";
                    }
                    else if (verModel.i_coupon_type == 3)
                    {
                        model.CouponTypeName = "代金+套餐券";
                    }
                    CouponVerModelListSource.Add(model);
                }
            }
            // Totals come from the rows actually shown, so records skipped above are not counted.
            // An empty result gives a count of 0 and sums of "0.00".
            lbTcTotalCount.Content = CouponVerModelListSource.Count.ToString();
            // The two label groups repeat the same sums. lbTcYjTotalMoney and lbDKTotalMoney both
            // add f_dk_money, for example. Each sum reads .Value, so every shown record needs
            // these amounts set.
            lbTcYjTotalMoney.Content = CouponVerModelListSource.Sum(e => e.RecordModel.f_dk_money.Value).ToString("0.00");
            lbTcXjMoney.Content = CouponVerModelListSource.Sum(e => e.RecordModel.f_quanmian_money.Value).ToString("0.00");
            lbTcSfTotalMoney.Content = CouponVerModelListSource.Sum(e => e.RecordModel.f_ss_money.Value).ToString("0.00");
            lbTotalCount.Content = CouponVerModelListSource.Count.ToString();
            lbMTotalMoney.Content = CouponVerModelListSource.Sum(e => e.RecordModel.f_quanmian_money.Value).ToString("0.00");
            lbDKTotalMoney.Content = CouponVerModelListSource.Sum(e => e.RecordModel.f_dk_money.Value).ToString("0.00");
            lbSJDKTotalMoney.Content = CouponVerModelListSource.Sum(e => e.RecordModel.f_sjdk_money.Value).ToString("0.00");
            lbSfTotalMoney.Content = CouponVerModelListSource.Sum(e => e.RecordModel.f_ss_money.Value).ToString("0.00");
            IsBusyVisibility = Visibility.Collapsed;
            // The third-party lookup runs only when platform-1 records without coupon numbers were
            // found, and only after the busy indicator is hidden.
            if (orderStrList.Count > 0)
            {
                //如果是自己开的套餐券，则查询平台的订单查看券是否被使用
                try
                {
                    string resultStr = "";
                    // The collected trade numbers go to the web service in one call, and any
                    // exception passes on to whoever called SearchInfo.
                    bool result = ElmeVia.Modules.WebManager.WebServiceManager.Instance.GetThirdPartyCouponRecord(orderStrList, ref resultStr);
                }
                catch (Exception)
                {
                    throw;
                }

            }
        }
        /// <summary>
        /// 查询按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // The search reruns with whatever the filter controls hold at this moment.
            this.SearchInfo();
        }
        /// <summary>
        /// 文本框响应回车按键刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxTextBoxExSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Only the Return key starts a search, so typing alone does not query.
            if (e.Key == Key.Return)
            {
                this.SearchInfo();
            }
        }
        /// <summary>
        ///刷新按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Refresh runs the same query as the search button, using the current filters.
            this.SearchInfo();
        }

        /// <summary>
        /// 导出按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnExport_Click(object sender, RoutedEventArgs e)
        {
            // The export takes the grid as displayed, and LoadingMask is passed in to show
            // progress.
            ExportDataHelper.ExportDataGridSaveAs(true, this.dataGrid, LoadingMask);
            // The log entry uses the current user's name, so PublicVariables.CurrentUser must be
            // set.
            SystemLogger.InsertLoggerToSystem("导出优惠券核销", PublicVariables.CurrentUser.v_name + "导出优惠券核销", 0);
        }

        /// <summary>
        /// 打印报表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPrint_Click(object sender, RoutedEventArgs e)
        {
            string title = Title;//标题
            // Printing an empty report is refused with a tip message.
            if (CouponVerModelListSource == null || CouponVerModelListSource.Count == 0)
            {
                MessageBoxHelper.ShowTipsWindow("NotReportData", "请先检索出报表数据在打印");
                return;
            }
            string firstStr = "";
            DateTime startTimeDate = dtpStartDate.SelectedDateTime;
            DateTime endTimeDate = dtpEndDate.SelectedDateTime;
            // The header line shows the picker values, not the dates of the records, in yyyy-MM-dd
            // HH:mm:ss format.
            firstStr = "开始时间：" + dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            firstStr = firstStr + "  结束时间：" + dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");

            // The grid is printed on A4 with the window title as its heading.
            PrintReportManager.PrintDataTableForA4(this.dataGrid, title, firstStr, "", false, true);
        }
        /// <summary>
        /// 优惠券类型选择切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event that also bubbles up from selectors nested inside
            // the tabs. Checking the source keeps only real tab switches from starting a new
            // search.
            if (e.Source != this.tabControl)
                return;
            SearchInfo();
        }
        #endregion
    }
}
