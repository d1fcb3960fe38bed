/*
 * Builds a two-tab report window over orders of billing (time) rules: one tab totals time and
 * charges per rule, the other lists each matching order with its own figures. The window is its
 * own DataContext, so the XAML binds to the properties here. Each of the three filter combo boxes
 * (rule, marketer, cashier) has a master list filled once on load and a displayed list that its
 * search-text setter rebuilds from that master list. Loading, searching, switching tabs and
 * clicking Search all go through LoadDataRpt. LoadDataRpt runs exactly one of the two report
 * builders for the tab that was active when it was called.
 */
using FenteTia.Template;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarviTro;
using GarviTro.VersionManager;
using VeltaVia.Modules.RulesManager;
using System.Collections.ObjectModel;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.LogManager;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.Login;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.GoodsServeSell
{
    /// <summary>
    /// TimeRulesCollectDetailRpt.xaml 的交互逻辑
    /// </summary>
    public partial class TimeRulesCollectDetailRpt : WindowBase
    {
        /// <summary>
        /// Backing value for the busy mask; LoadDataRpt shows it before queuing the report work and
        /// collapses it once the work ends, whether it succeeded or failed.
        /// </summary>
        private Visibility _isBusyVisibility;

        /// <summary>
        /// 是否忙碌状态
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            set
            {
                _isBusyVisibility = value;
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }


        /// <summary>
        /// 查询计费规则
        /// </summary>
        private base_time_rules _selectTimeData = new base_time_rules();

        /// <summary>
        /// 查询计费规则
        /// </summary>
        public base_time_rules SelectTimeData
        {
            get { return _selectTimeData; }
            set
            {
                _selectTimeData = value;
                this.OnPropertyChanged("SelectTimeData");
            }
        }

        /// <summary>
        /// Rule list bound to the rule combo box; after loading it is the same instance as
        /// m_timeInfoLists, and the first search replaces it with a filtered copy.
        /// </summary>
        private List<base_time_rules> _timeDataLists = new List<base_time_rules>();

        /// <summary>
        /// 计费规则
        /// </summary>
        public List<base_time_rules> TimeDataLists
        {
            get { return _timeDataLists; }
            set
            {
                _timeDataLists = value;
                this.OnPropertyChanged("TimeDataLists");
            }
        }

        /// <summary>
        /// 计费规则输入框默认值
        /// </summary>
        public string placeHolderTimeString = "消费类型";

        /// <summary>
        /// 计费规则输入框默认值
        /// </summary>
        public string PlaceHolderTimeString
        {
            get { return placeHolderTimeString; }
            set
            {
                placeHolderTimeString = value;
                this.OnPropertyChanged("PlaceHolderTimeString");
            }
        }

        private string _searchTimeString;

        /// <summary>
        /// 检索计费规则
        /// </summary>
        public string SearchTimeString
        {
            get { return _searchTimeString; }
            set
            {
                // The placeholder text counts as an empty search; Contains("") is true for every
                // name, so the full master list comes back.
                _searchTimeString = value;
                string strTimeName = "";
                if (SearchTimeString != placeHolderTimeString)
                {
                    strTimeName = _searchTimeString;
                }
                // Filtering always starts from m_timeInfoLists, not from the displayed list, so
                // typing fewer characters widens the results again.
                List<base_time_rules> tmpRMLists = m_timeInfoLists.Where(e => (e.v_name.Contains(strTimeName))).ToList();
                // Assigning a new list through the property raises PropertyChanged, which makes
                // the combo box refresh; a plain List<T> would not notify on its own.
                if (TimeDataLists != null)
                {
                    TimeDataLists = new List<base_time_rules>(tmpRMLists);
                }
                this.OnPropertyChanged("SearchTimeString");
            }
        }

        /// <summary>
        /// 查询营销员信息
        /// </summary>
        private emp_staff_info _selectYXYData = new emp_staff_info();

        /// <summary>
        /// 查询营销员信息
        /// </summary>
        public emp_staff_info SelectYXYData
        {
            get { return _selectYXYData; }
            set
            {
                _selectYXYData = value;
                this.OnPropertyChanged("SelectYXYData");
            }
        }

        /// <summary>
        /// Marketer list bound to its combo box; it starts as the same instance as m_staffInfoLists
        /// until a search replaces it.
        /// </summary>
        private List<emp_staff_info> _yXYDataLists = new List<emp_staff_info>();

        /// <summary>
        /// 营销员信息
        /// </summary>
        public List<emp_staff_info> YXYDataLists
        {
            get { return _yXYDataLists; }
            set
            {
                _yXYDataLists = value;
                this.OnPropertyChanged("YXYDataLists");
            }
        }


        /// <summary>
        /// 营销员信息默认值
        /// </summary>
        public string placeHolderYXYString = "营销员信息";

        /// <summary>
        /// 营销员信息默认值
        /// </summary>
        public string PlaceHolderYXYString
        {
            get { return placeHolderYXYString; }
            set
            {
                placeHolderYXYString = value;
                this.OnPropertyChanged("PlaceHolderYXYString");
            }
        }

        private string _searchYXYString;


        /// <summary>
        /// 检索营销员信息
        /// </summary>
        public string SearchYXYString
        {
            get { return _searchYXYString; }
            set
            {
                _searchYXYString = value;
                string strYXYName = "";
                // If the text equals the placeholder, the filter is empty; otherwise a staff row
                // matches when either its name or its number contains the text.
                if (SearchYXYString != placeHolderYXYString)
                {
                    strYXYName = _searchYXYString;
                }
                // The "请选择..." row has an empty number, so it stays in the results only while the
                // search text is empty or is part of its name.
                List<emp_staff_info> tmpRMLists = m_staffInfoLists.Where(e => (e.v_name.Contains(strYXYName) || e.v_no.Contains(strYXYName))).ToList();
                if (YXYDataLists != null)
                {
                    YXYDataLists = new List<emp_staff_info>(tmpRMLists);
                }
                this.OnPropertyChanged("SearchYXYString");
            }
        }

        /// <summary>
        /// 查询收银人
        /// </summary>
        private base_user_account _selectUserAccountData = new base_user_account();

        /// <summary>
        /// 查询收银人
        /// </summary>
        public base_user_account SelectUserAccountData
        {
            get { return _selectUserAccountData; }
            set
            {
                _selectUserAccountData = value;
                this.OnPropertyChanged("SelectUserAccountData");
            }
        }

        /// <summary>
        /// Cashier list bound to cmbCashier; it is filled from m_userAccountLists in the same way
        /// as the marketer list.
        /// </summary>
        private List<base_user_account> _userAccountDataLists = new List<base_user_account>();

        /// <summary>
        /// 收银人
        /// </summary>
        public List<base_user_account> UserAccountDataLists
        {
            get { return _userAccountDataLists; }
            set
            {
                _userAccountDataLists = value;
                this.OnPropertyChanged("UserAccountDataLists");
            }
        }

        /// <summary>
        /// 收银人默认值
        /// </summary>
        public string placeHolderUserString = "营销员信息";

        /// <summary>
        /// 收银人默认值
        /// </summary>
        public string PlaceHolderUserString
        {
            get { return placeHolderUserString; }
            set
            {
                placeHolderUserString = value;
                this.OnPropertyChanged("PlaceHolderUserString");
            }
        }

        private string _searchUserString;


        /// <summary>
        /// 检索收银人
        /// </summary>
        public string SearchUserString
        {
            get { return _searchUserString; }
            set
            {
                _searchUserString = value;
                string strYXYName = "";
                // Compared against placeholderUserString; a match counts as an empty search, and
                // any other text matches on account name or number.
                if (SearchUserString != placeHolderUserString)
                {
                    strYXYName = _searchUserString;
                }
                List<base_user_account> tmpRMLists = m_userAccountLists.Where(e => (e.v_name.Contains(strYXYName) || e.v_no.Contains(strYXYName))).ToList();
                if (UserAccountDataLists != null)
                {
                    UserAccountDataLists = new List<base_user_account>(tmpRMLists);
                }
                this.OnPropertyChanged("SearchUserString");
            }
        }

        /// <summary>
        /// An ObservableCollection so that each row added by GetTimeRulesStatisticsRpt shows up in
        /// the bound grid; LoadDataRpt clears it in place rather than replacing it.
        /// </summary>
        private ObservableCollection<DataGridTimeSetting> _timeRulesCollectDataLists = new ObservableCollection<DataGridTimeSetting>();

        /// <summary>
        /// 显示统计数据
        /// </summary>
        public ObservableCollection<DataGridTimeSetting> TimeRulesCollectDataLists
        {
            get { return _timeRulesCollectDataLists; }
            set
            {
                _timeRulesCollectDataLists = value;
                this.OnPropertyChanged("TimeRulesCollectDataLists");
            }
        }

        /// <summary>
        /// Rows for the detail tab, one per order that passes every filter in
        /// GetTimeRulesDetailRpt.
        /// </summary>
        private ObservableCollection<DataGridTimeSetting> _timeRulesDetailDataLists = new ObservableCollection<DataGridTimeSetting>();

        /// <summary>
        /// 显示明细数据
        /// </summary>
        public ObservableCollection<DataGridTimeSetting> TimeRulesDetailDataLists
        {
            get { return _timeRulesDetailDataLists; }
            set
            {
                _timeRulesDetailDataLists = value;
                this.OnPropertyChanged("TimeRulesDetailDataLists");
            }
        }
        /// <summary>
        /// 默认营销员信息
        /// </summary>
        public List<emp_staff_info> m_staffInfoLists = new List<emp_staff_info>();
        /// <summary>
        /// 默认收银员信息
        /// </summary>
        public List<base_user_account> m_userAccountLists = new List<base_user_account>();
        /// <summary>
        /// 默认计费规则信息
        /// </summary>
        public List<base_time_rules> m_timeInfoLists = new List<base_time_rules>();

        public TimeRulesCollectDetailRpt()
        {
            InitializeComponent();
            // Pointing DataContext at the window itself is what lets the XAML bindings reach the
            // properties above.
            this.DataContext = this;
        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Column visibility is set before any data loads, so the grid already has its final
            // columns.
            ChangePowercolum();
            // Formatting to "yyyy-MM-dd" and parsing back strips the clock time, so the start
            // defaults to today at 00:00 and the end to the current moment.
            dtpStartDate.SelectedDateTime = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd"));
            dtpEndDate.SelectedDateTime = DateTime.Now;
            // Both dates are then replaced by MarketingTime.GetMarketingTime, with true passed for
            // the start bound and false for the end bound.
            dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
            // The three filter lists are filled before the first report load so that the
            // placeholder rows are in place and selected.
            GetYXYLists();
            GetUserAccountLists();
            GetTimeDataLists();
            LoadDataRpt();
        }


        /// <summary>
        /// 获取营销员信息
        /// </summary>
        private void GetYXYLists()
        {
            // Clearing first lets this method run again without piling up duplicate rows.
            m_staffInfoLists.Clear();
            emp_staff_info staffInfo = new emp_staff_info();
            // The placeholder gets pk -1 and sits at index 0; the detail filters skip any
            // selection with pk ≤ 0, so this row means "no marketer filter".
            staffInfo.pk = -1;
            staffInfo.v_no = "";
            staffInfo.v_name = "请选择...";
            m_staffInfoLists.Add(staffInfo);
            m_staffInfoLists.AddRange(EmployeeManager.Instance.GetEmployeeInfoModelLists(0));
            // Assigns the master list itself, so the combo box shows every entry until
            // SearchYXYString builds a filtered copy.
            YXYDataLists = m_staffInfoLists;
            // Selecting index 0 starts the combo box on the "请选择..." placeholder.
            ComboBoxsXSY.SelectedIndex = 0;
        }

        /// <summary>
        /// 获取收银员信息
        /// </summary>
        private void GetUserAccountLists()
        {
            m_userAccountLists.Clear();
            base_user_account userAccount = new base_user_account();
            // Same placeholder scheme as the marketer list: pk -1 at index 0, which
            // GetTimeRulesDetailRpt treats as no cashier filter.
            userAccount.pk = -1;
            userAccount.v_no = "";
            userAccount.v_name = "请选择...";
            m_userAccountLists.Add(userAccount);
            m_userAccountLists.AddRange(LoginManager.Instance.GetAccountModelList());
            UserAccountDataLists = m_userAccountLists;
            cmbCashier.SelectedIndex = 0;
        }

        /// <summary>
        /// 获取计费规则列表
        /// </summary>
        private void GetTimeDataLists()
        {
            m_timeInfoLists.Clear();
            base_time_rules timeRule = new base_time_rules();
            // The rule placeholder has pk -1; the statistics report treats pk < 0 as "all rules",
            // and it also skips rows with pk < 0 when it walks this list.
            timeRule.pk = -1;
            timeRule.v_name = "请选择...";
            m_timeInfoLists.Add(timeRule);
            m_timeInfoLists.AddRange(TimeRulesManager.Instance.GetTimeRulesModelList());
            TimeDataLists = m_timeInfoLists;
            ComboBoxsTime.SelectedIndex = 0;
        }


        private void BtnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports whichever grid belongs to the active tab: dataGrid for statistics and
            // TzxDataGridDetail for detail. A system log entry naming the current user is then
            // written.
            if (TabControl.SelectedIndex == 0)
            {
                ExportDataHelper.ExportDataGridSaveAs(true, dataGrid, LoadingMask);
                SystemLogger.InsertLoggerToSystem(Constants.LogTypeToAdminTech, PublicVariables.CurrentUser.v_name + "导出计费规则统计");

            }
            else if (TabControl.SelectedIndex == 1)
            {
                ExportDataHelper.ExportDataGridSaveAs(true, TzxDataGridDetail, LoadingMask);
                SystemLogger.InsertLoggerToSystem(Constants.LogTypeToAdminTech, PublicVariables.CurrentUser.v_name + "导出计费规则明细");
            }
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Re-runs the report for the current tab with the filters as they are now.
            LoadDataRpt();
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event that bubbles up from the combo boxes and data
            // grids inside the tabs. The null guard covers calls made during InitializeComponent,
            // and the Source check below lets only real tab switches change the layout and reload.
            if (TabControl == null)
            {
                return;
            }
            else if (e.Source is TabControl)
            {
                if (TabControl.SelectedIndex == 0)
                {
                    // The statistics tab hides the room, marketer and member-card filters, because
                    // GetTimeRulesStatisticsRpt uses only the dates and the rule.
                    gridRoomName.Visibility = Visibility.Collapsed;
                    gridXSXY.Visibility = Visibility.Collapsed;
                    wrapMem.Margin = new Thickness(0, 10, 0, 10);
                    wrapMem.Visibility = Visibility.Collapsed;
                    wrapRole.Visibility = Visibility.Visible;
                }
                else if (TabControl.SelectedIndex == 1)
                {
                    // The detail tab shows every filter that GetTimeRulesDetailRpt reads: room
                    // number, marketer, cashier, bill number, member card and rule.
                    gridTimeRules.Visibility = Visibility.Visible;
                    wrapRole.Visibility = Visibility.Visible;
                    wrapMem.Visibility = Visibility.Visible;
                    wrapMem.Margin = new Thickness(0, 0, 0, 10);
                    textMemCardNo.Visibility = Visibility.Visible;
                    gridRoomName.Visibility = Visibility.Visible;
                    gridXSXY.Visibility = Visibility.Visible;
                }
                // Reloads so that the newly shown tab is filled for the current filters.
                LoadDataRpt();
            }
        }

        /// <summary>
        /// 加载报表数据
        /// </summary>
        private void LoadDataRpt()
        {
            // The tab index is read here, on the UI thread, so the queued work builds the report
            // for the tab that was active at the time of the call.
            int selectedIndex = TabControl.SelectedIndex;
            IsBusyVisibility = Visibility.Visible;
            // The task only posts the work back to the dispatcher, so the report is built on the
            // UI thread. Background priority lets the busy mask set just above render before the
            // work starts.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TimeRulesCollectDetailRpt), "===载入报表数据开始===");
                    try
                    {
                        // Both collections are cleared on every load, so the inactive tab's grid
                        // is also empty until that tab is loaded.
                        TimeRulesDetailDataLists.Clear();
                        TimeRulesCollectDataLists.Clear();
                        if (selectedIndex == 0)
                        {
                            //计费规则统计
                            GetTimeRulesStatisticsRpt();
                        }
                        else if (selectedIndex == 1)
                        {
                            //计费规则明细
                            GetTimeRulesDetailRpt();
                        }
                        IsBusyVisibility = Visibility.Collapsed;
                    }
                    catch (Exception ex)
                    {
                        // Any exception from either builder ends up here: the mask is hidden and
                        // the inner exception's message, if there is one, is logged together with
                        // the exception.
                        IsBusyVisibility = Visibility.Collapsed;
                        //捕获因子线程异常
                        string errorinfo = (ex.InnerException == null) ? ex.Message : ex.InnerException.Message;
                        QuaviNex.Log.LogHelper.WriteErrorLog(typeof(TimeRulesCollectDetailRpt), "载入报表数据异常，异常信息：" + errorinfo, ex);
                    }
                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TimeRulesCollectDetailRpt), "===载入报表数据结束===");
                    // Collapsing the mask again after the catch hides it on every path, even if
                    // logging the end message fails to run the branch above.
                    IsBusyVisibility = Visibility.Collapsed;
                }));
            });

        }

        /// <summary>
        /// 计费规则统计报表
        /// </summary>
        private void GetTimeRulesStatisticsRpt()
        {
            // With no selected rule there is nothing to group by, so both the grid and the total
            // labels are left as they are.
            if (SelectTimeData == null) return;
            DateTime startDT = dtpStartDate.SelectedDateTime;
            DateTime endDT = dtpEndDate.SelectedDateTime;
            // Only orders in the date range whose i_status equals 2 are kept, and the same filter
            // is used by the detail report.
            List<bill_order_data> tmpOrderDatas = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetTimeBillOrderDataModelList(startDT, endDT).Where(e => e.i_status == 2).ToList();
            List<bill_checkout_info> tmpBillCheckoutInfos = new List<bill_checkout_info>();
            // The checkout records are fetched once, for every bill number in the range, and are
            // narrowed per rule below.
            if (tmpOrderDatas != null)
            {
                List<string> tmpBillsList = new List<string>();
                foreach (var item in tmpOrderDatas)
                {
                    tmpBillsList.Add(item.v_no);
                }
                tmpBillCheckoutInfos = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillCheckoutInfoListByBillsList(tmpBillsList);
            }
            DataGridTimeSetting tsetting = null;
            // A real rule selected (pk ≥ 0) gives one summary row; the placeholder (pk -1) falls
            // through to one row per rule.
            if (SelectTimeData.pk >= 0)
            {
                // Orders are matched to a rule by its name (v_accounting_rules_name), not by its
                // key, and the checkout records are then narrowed to those orders' bill numbers.
                tmpOrderDatas = tmpOrderDatas.Where(e => e.v_accounting_rules_name == SelectTimeData.v_name).ToList();
                List<string> tmpBills = tmpOrderDatas.Select(e => e.v_no).ToList();
                tmpBillCheckoutInfos = tmpBillCheckoutInfos.Where(e => tmpBills.Contains(e.v_bills_no)).ToList();
                tsetting = new DataGridTimeSetting();
                tsetting.tiemName = SelectTimeData.v_name;
                // i_jfsc is summed as seconds and read with .Value, so an order with no value
                // throws, and LoadDataRpt catches and logs that. Example: 3725 gives hours = 1,
                // minutes = (3725 − 3600) / 60 = 2, seconds = 3725 % 60 = 5, shown as "1小时2分5秒".
                int totalHours = tmpOrderDatas.Sum(e => e.i_jfsc.Value);
                int hours = totalHours / 3600;
                int minuters = (totalHours - (hours * 3600)) / 60;
                int seconds = totalHours % 60;
                // Under 60 seconds only seconds are shown (for example, 45 gives "45秒"); under an
                // hour minutes and seconds are shown (125 gives "2分5秒"); from 3600 up, all three
                // parts are shown.
                if (totalHours < 60)
                {
                    tsetting.strHour = totalHours.ToString() + "秒";
                }
                else if (totalHours >= 60 && totalHours < 3600)
                {
                    tsetting.strHour = minuters.ToString() + "分" + seconds.ToString() + "秒";
                }
                else if (totalHours >= 3600)
                {
                    tsetting.strHour = hours.ToString() + "小时" + minuters.ToString() + "分" + seconds.ToString() + "秒";
                }
                // The raw seconds are kept in jfsc so that the grand total below can add up
                // numbers rather than formatted text.
                tsetting.jfsc = totalHours;
                // RoomMoney and FWFMoney come from the orders, while the SS amounts come from the
                // checkout records of those same bills.
                tsetting.RoomMoney = tmpOrderDatas.Sum(e => e.f_room_money.Value);
                tsetting.FWFMoney = tmpOrderDatas.Sum(e => e.f_fwf_money.Value);
                tsetting.SSRoomMoney = tmpBillCheckoutInfos.Sum(e => e.f_checkout_room_money.Value);
                tsetting.SSFWFMoney = tmpBillCheckoutInfos.Sum(e => e.f_checkout_fwf_money.Value);
                TimeRulesCollectDataLists.Add(tsetting);
            }
            else
            {
                List<bill_order_data> tmpOrderData;
                List<bill_checkout_info> tmpBillInfos;
                // Walks the master rule list, not the search-filtered one, so every rule gets a
                // row, including rules with no orders, which show "0秒" and zero amounts.
                foreach (var item in m_timeInfoLists)
                {
                    // Skips the "请选择..." placeholder row.
                    if (item.pk < 0) continue;
                    tmpOrderData = tmpOrderDatas.Where(e => e.v_accounting_rules_name == item.v_name).ToList();
                    List<string> tmpBills = tmpOrderData.Select(e => e.v_no).ToList();
                    tmpBillInfos = tmpBillCheckoutInfos.Where(e => tmpBills.Contains(e.v_bills_no)).ToList();
                    tsetting = new DataGridTimeSetting();
                    tsetting.tiemName = item.v_name;
                    int totalHours = tmpOrderData.Sum(e => e.i_jfsc.Value);
                    int hours = totalHours / 3600;
                    int minuters = (totalHours - (hours * 3600)) / 60;
                    int seconds = totalHours % 60;
                    if (totalHours < 60)
                    {
                        tsetting.strHour = totalHours.ToString() + "秒";
                    }
                    else if (totalHours >= 60 && totalHours < 3600)
                    {
                        tsetting.strHour = minuters.ToString() + "分" + seconds.ToString() + "秒";
                    }
                    else if (totalHours >= 3600)
                    {
                        tsetting.strHour = hours.ToString() + "小时" + minuters.ToString() + "分" + seconds.ToString() + "秒";
                    }
                    tsetting.jfsc = totalHours;
                    tsetting.RoomMoney = tmpOrderData.Sum(e => e.f_room_money.Value);
                    tsetting.FWFMoney = tmpOrderData.Sum(e => e.f_fwf_money.Value);
                    // Where's returns a list, never null, so in practice this branch always sums
                    // the matched checkout records, giving 0 when none match.
                    if (tmpBillInfos != null)
                    {
                        tsetting.SSRoomMoney = tmpBillInfos.Sum(e => e.f_checkout_room_money.Value);
                        tsetting.SSFWFMoney = tmpBillInfos.Sum(e => e.f_checkout_fwf_money.Value);
                    }
                    else { tsetting.SSRoomMoney = 0; tsetting.SSFWFMoney = 0; }

                    TimeRulesCollectDataLists.Add(tsetting);
                }
            }
            // The grand totals are written only when at least one row was produced.
            if (TimeRulesCollectDataLists != null && TimeRulesCollectDataLists.Count > 0)
            {
                try
                {
                    // The row seconds are added up and formatted with the same three-range rule as
                    // each row; if summing or formatting throws, the label shows 0.
                    int totalHours = TimeRulesCollectDataLists.Sum(e => e.jfsc);
                    int hours = totalHours / 3600;
                    int minuters = (totalHours - (hours * 3600)) / 60;
                    int seconds = totalHours % 60;
                    if (totalHours < 60)
                    {
                        LabelsTotalDuration.Content = totalHours.ToString() + "秒";
                    }
                    else if (totalHours >= 60 && totalHours < 3600)
                    {
                        LabelsTotalDuration.Content = minuters.ToString() + "分" + seconds.ToString() + "秒";
                    }
                    else if (totalHours >= 3600)
                    {
                        LabelsTotalDuration.Content = hours.ToString() + "小时" + minuters.ToString() + "分" + seconds.ToString() + "秒";
                    }
                }
                catch { LabelsTotalDuration.Content = 0; }

                // The total labels add up the checkout amounts (SSRoomMoney, SSFWFMoney), not the
                // order amounts.
                this.LabelsTotalRoomFee.Content = TimeRulesCollectDataLists.Sum(e => e.SSRoomMoney);
                this.LabelsTotalServiceCharge.Content = TimeRulesCollectDataLists.Sum(e => e.SSFWFMoney);
            }
        }

        /// <summary>
        /// 计费规则明细报表
        /// </summary>
        private void GetTimeRulesDetailRpt()
        {
            DateTime startDT = this.dtpStartDate.SelectedDateTime;
            DateTime endDT = this.dtpEndDate.SelectedDateTime;
            // Room number is compared exactly (after trimming) against room v_no, unlike the bill
            // and card filters, which match substrings.
            string strRoomNo = textRoomNo.Text.Trim();
            //获取订单消费列表
            List<bill_order_data> orderDatas = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetTimeBillOrderDataModelList(startDT, endDT).Where(e => e.i_status == 2).ToList();
            // All rooms are loaded once; they serve both the room filter and the room number shown
            // on each row.
            List<base_room_Info> m_RmLists = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModelList();
            List<bill_checkout_info> tmpBillInfos = new List<bill_checkout_info>();
            if (orderDatas != null)
            {
                List<string> tmpOrderNos = new List<string>();
                foreach (var item in orderDatas)
                {
                    tmpOrderNos.Add(item.v_no);
                }
                // Checkout records for every order in the range are fetched before the filters
                // run, and each row later picks its own record by bill number.
                tmpBillInfos = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillCheckoutInfoListByBillsList(tmpOrderNos);
            }
            // If a room number is typed but no room has that number, the method returns with no
            // rows and leaves the total labels unchanged.
            if (!string.IsNullOrEmpty(strRoomNo))
            {
                base_room_Info m_RmInfo = m_RmLists.Where(e => e.v_no == strRoomNo).FirstOrDefault();
                if (m_RmInfo != null)
                {
                    orderDatas = orderDatas.Where(e => e.i_room_pk == m_RmInfo.pk).ToList();
                }
                else
                {
                    return;
                }
            }
            // pk > 0 skips the placeholder (-1). Orders with no marketer key are dropped whenever
            // a marketer is chosen.
            if (this.SelectYXYData != null && SelectYXYData.pk > 0)
            {
                orderDatas = orderDatas.Where(e => e.i_yx_pk.HasValue && e.i_yx_pk.Value == SelectYXYData.pk).ToList();
            }
            if (this.SelectUserAccountData != null && SelectUserAccountData.pk > 0)
            {
                // The cashier filter compares the chosen account's key with the order's
                // i_checkout_pk.
                orderDatas = orderDatas.Where(e => e.i_checkout_pk == SelectUserAccountData.pk).ToList();
            }
            string billNo = textBillsNo.Text.Trim();
            if (!string.IsNullOrEmpty(billNo))
            {
                // The bill-number and member-card filters keep orders whose field contains the
                // typed text, and they drop orders where that field is null.
                orderDatas = orderDatas.Where(e => (e.v_no != null) && e.v_no.Contains(billNo)).ToList();
            }
            string memCardNo = textMemCardNo.Text.Trim();
            if (!string.IsNullOrEmpty(memCardNo))
            {
                orderDatas = orderDatas.Where(e => e.v_member_card != null && e.v_member_card.Contains(memCardNo)).ToList();
            }
            if (SelectTimeData != null && SelectTimeData.pk > 0)
            {
                // Unlike the statistics tab, the rule filter here compares the rule key
                // (i_accounting_rules_pk), not the rule name.
                orderDatas = orderDatas.Where(e => e.i_accounting_rules_pk != null && e.i_accounting_rules_pk == SelectTimeData.pk).ToList();
            }
            DataGridTimeSetting tsetting = null;
            // The filters above apply in sequence, so a row must pass all of them.
            foreach (var item in orderDatas)
            {
                tsetting = new DataGridTimeSetting();
                tsetting.tiemName = item.v_accounting_rules_name;
                tsetting.BillData = item;
                tsetting.strBillNo = item.v_no;
                tsetting.strMarketName = item.v_yx_name;
                // If the order's room is not in the room list, strRoomNo is left unset and the
                // cell stays blank.
                base_room_Info tmpRmInfo = m_RmLists.Where(e => e.pk == item.i_room_pk).FirstOrDefault();
                if (tmpRmInfo != null)
                {
                    tsetting.strRoomNo = tmpRmInfo.v_no;
                }
                // Open time and pay time are shown as "yyyy-MM-dd HH:mm:ss" strings.
                tsetting.startTime = item.t_open_room_time.ToString("yyyy-MM-dd HH:mm:ss");
                tsetting.endTime = item.t_pay_time.ToString("yyyy-MM-dd HH:mm:ss");
                // The per-order seconds use the same formatting as the summary: for example, 200
                // gives minutes = 3 and seconds = 20, shown as "3分20秒".
                int totalHours = item.i_jfsc.Value;
                int hours = totalHours / 3600;
                int minuters = (totalHours - (hours * 3600)) / 60;
                int seconds = totalHours % 60;
                if (totalHours < 60)
                {
                    tsetting.strHour = totalHours.ToString() + "秒";
                }
                else if (totalHours >= 60 && totalHours < 3600)
                {
                    tsetting.strHour = minuters.ToString() + "分" + seconds.ToString() + "秒";
                }
                else if (totalHours >= 3600)
                {
                    tsetting.strHour = hours.ToString() + "小时" + minuters.ToString() + "分" + seconds.ToString() + "秒";
                }
                bill_checkout_info billInfoInfo = null;
                if (tmpBillInfos != null)
                {
                    // The first checkout record with the same bill number supplies the paid room
                    // and service amounts; with no record, both are 0.
                    billInfoInfo = tmpBillInfos.Where(e => e.v_bills_no == item.v_no).FirstOrDefault();
                }
                tsetting.RoomMoney = item.f_room_money.Value;
                tsetting.FWFMoney = item.f_fwf_money.Value;
                tsetting.SSRoomMoney = billInfoInfo != null ? billInfoInfo.f_checkout_room_money.Value : 0;
                tsetting.SSFWFMoney = billInfoInfo != null ? billInfoInfo.f_checkout_fwf_money.Value : 0;
                if (tmpBillInfos != null)
                {
                    // A second lookup takes the first record for the bill whose f_sprring_money is
                    // above 0; a null amount fails the > 0 test, so PLMoney falls back to 0.
                    billInfoInfo = tmpBillInfos.Where(e => e.v_bills_no == item.v_no && e.f_sprring_money > 0).FirstOrDefault();
                }
                if (billInfoInfo != null)
                {
                    tsetting.PLMoney = billInfoInfo.f_sprring_money.Value;
                }
                else
                {
                    tsetting.PLMoney = 0;
                }
                TimeRulesDetailDataLists.Add(tsetting);
            }

            // These totals go to the detail tab's own labels (lower-case names), which are
            // separate from the statistics labels.
            if (TimeRulesDetailDataLists != null && TimeRulesDetailDataLists.Count > 0)
            {
                this.labelsTotalRoomFee.Content = TimeRulesDetailDataLists.Sum(e => e.SSRoomMoney);
                this.labelsTotalServiceCharge.Content = TimeRulesDetailDataLists.Sum(e => e.SSFWFMoney);
            }
        }

        /// <summary>
        /// 控制列的显示与隐藏
        /// </summary>
        private void ChangePowercolum()
        {
            // Only the SoftP5 and SoftGN versions make columnChePaiNo and columnLiCheng visible;
            // any other version leaves both columns as set in the XAML.
            switch (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.SoftP5:
                case SoftVersionType.SoftGN:
                    //显示车牌号和里程数
                    this.columnChePaiNo.Visibility = this.columnLiCheng.Visibility = System.Windows.Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// 打印报表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPrint_Click(object sender, RoutedEventArgs e)
        {
            // The print header holds the start and end times in "yyyy-MM-dd HH:mm:ss" format, and
            // the title is set from the active tab.
            string title = this.Title;
            string strCondition = "";
            strCondition = "起始时间：" + dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            strCondition = strCondition + "  结束时间：" + dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            if (TabControl.SelectedIndex == 0)
            {
                title = "计费规则统计";
                // An empty grid shows a message instead of printing.
                if (TimeRulesCollectDataLists == null || TimeRulesCollectDataLists.Count == 0)
                {
                    MessageBoxHelper.ShowMessage("没有可打印的数据", "提示");
                }
                else
                {
                    // Prints the grid of the active tab on A4, with the tab's title and the
                    // date-range condition as the header.
                    PrintReportManager.PrintDataTableForA4(dataGrid, title, strCondition, "", false, true);
                }
            }
            else if (TabControl.SelectedIndex == 1)
            {
                title = "计费规则明细";
                if (TimeRulesDetailDataLists == null || TimeRulesDetailDataLists.Count == 0)
                {
                    MessageBoxHelper.ShowMessage("没有可打印的数据", "提示");
                }
                else
                {
                    PrintReportManager.PrintDataTableForA4(TzxDataGridDetail, title, strCondition, "", false, true);
                }
            }
        }

        /// <summary>
        /// 显示明细
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing when no detail row is selected.
            if (this.TzxDataGridDetail.SelectedItem == null)
            {
                return;
            }
            // The selected row's bill number is handed to TimeRulesInventoryDetail, which is shown
            // modally, so this window waits until it closes.
            DataGridTimeSetting dataGridTimeSetting = this.TzxDataGridDetail.SelectedItem as DataGridTimeSetting;
            TimeRulesInventoryDetail timeRulesInventoryDetail = new TimeRulesInventoryDetail();
            timeRulesInventoryDetail.strBillNo = dataGridTimeSetting.strBillNo;
            timeRulesInventoryDetail.ShowDialog();
        }
    }
}
