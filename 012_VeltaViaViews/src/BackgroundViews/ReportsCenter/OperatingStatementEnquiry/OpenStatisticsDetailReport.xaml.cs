#region 模块描述
/***********************************************************************
 * 模块名称：
 * 开台统计明细报表
 * 
 * 创建时间：
 * 2018-12-9
 * 
 * 修改履历：
 * 2018.12.9 冬至 16:10
 * 创建模块
 ***********************************************************************/
#endregion

#region 引用命名空间
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuaviNex.Log;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.Labels;
using FenteTia.Template;
using CalneZa.UI;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BusinessManager;
using GarviTro.BLL.MemberManagement;
using GarviTro.Common;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.MemberManagement.Reports;
#endregion

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry
{
    /// <summary>
    /// OpenStatisticsDetailReport.xaml 的交互逻辑
    /// </summary>
    public partial class OpenStatisticsDetailReport : WindowBase
    {
        #region 属性

        /// <summary>
        /// 显示忙碌状态
        /// </summary>
        private Visibility isBusyVisibility = Visibility.Visible;
        /// <summary>
        /// 获取或设置是否显示忙碌状态
        /// </summary>
        public Visibility IsBusyVisibility
        {
            // Holds the state of the busy overlay; BtnSearch_Click sets it to Visible before a
            // query and the dispatched work sets it to Collapsed afterwards.
            get { return isBusyVisibility; }
            set
            {
                isBusyVisibility = value;
                // Raises the change notice so that bindings to IsBusyVisibility refresh when the
                // value is replaced.
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }
        /// <summary>
        /// 销售毛利UI
        /// </summary>
        public ObservableCollection<DataGridGoodsSellMargin> sellMarginDataLists = new ObservableCollection<DataGridGoodsSellMargin>();
        /// <summary>
        /// 获取或设置业务统计数据集合
        /// </summary>
        public ObservableCollection<DataGridGoodsSellMargin> SellMarginDataLists
        {
            // NewLoadingAction fills this collection in place with Add and
            // GetBusinessStatisticsDetailReport empties it with Clear, so the bound grid follows
            // through collection change notices and this setter is not used on that path.
            get { return this.sellMarginDataLists; }
            set
            {
                this.sellMarginDataLists = value;
                // Only a whole new collection goes through here, and the notice lets bindings
                // switch to it.
                this.OnPropertyChanged("SellMarginDataLists");
            }
        }
        /// <summary>
        /// 交班次计数
        /// </summary>
        public List<base_cashier_way> m_cashierList = null;
        /// <summary>
        /// 会员充值记录
        /// </summary>
        List<mem_recharge_record> hycz_lists = new List<mem_recharge_record>();
        /// <summary>
        /// 会员卡充值记录退卡情况
        /// </summary>
        List<mem_recharge_record> huiKaTuiKa_lists = new List<mem_recharge_record>();
        /// <summary>
        /// 会员充值分钟数
        /// </summary>
        List<mem_recharge_time_record> huiyuanchongshianjin_lists = new List<mem_recharge_time_record>();
        /// <summary>
        /// 会员消费
        /// </summary>
        List<mem_consumption> hyxfq_lists = new List<mem_consumption>();
        /// <summary>
        /// 支付
        /// </summary>
        List<bill_payment> zhifuSumList_pays = new List<bill_payment>();
        /// <summary>
        /// 支付
        /// </summary>
        List<bill_payment> zhifu_pays = new List<bill_payment>();
        
        /// <summary>
        /// bills
        /// </summary>
        List<string> billsList = new List<string>();
        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public OpenStatisticsDetailReport()
        {
            // The scrolling hookup needs the named grid, so it comes after InitializeComponent has
            // created it.
            InitializeComponent();
            UseTheScrollViewerScrolling(TzxDataGridStatisticsDetail);
        }
        #endregion

        #region 事件

        /// <summary>
        /// 滚轮注册
        /// </summary>
        /// <param name="fElement"></param>
        public void UseTheScrollViewerScrolling(FrameworkElement fElement)
        {
            // Each preview wheel event on the element is raised again from that same element as a
            // bubbling MouseWheel event, so ancestors of the grid also receive the wheel input.
            fElement.PreviewMouseWheel += (s, t) =>
            {
                try
                {
                    // A new args object is built from the mouse device, timestamp and delta of the
                    // original event, because the routed event of an existing args object is not
                    // switched here.
                    MouseWheelEventArgs arg = new MouseWheelEventArgs(t.MouseDevice, t.Timestamp, t.Delta);
                    arg.RoutedEvent = MouseWheelEvent;
                    arg.Source = s;
                    fElement.RaiseEvent(arg);
                }
                catch { }
            };
        }
        /// <summary>
        /// 界面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Sets the default range to today from 00:00:00 to 23:59:59 before the marketing-time
            // adjustment below.
            this.dtpStartDate.SelectedDateTime = System.DateTime.Today;
            this.dtpEndDate.SelectedDateTime = Convert.ToDateTime(System.DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");

            // The start bound goes through GetMarketingTime with true and the end bound with
            // false, and both results replace the picker values; the same step ends
            // TzxComboBoxSelectData_SelectionChanged.
            this.dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(this.dtpStartDate.SelectedDateTime, true);
            this.dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(this.dtpEndDate.SelectedDateTime, false);

            // The range options have to be in place before the first search, which then runs at
            // once with the adjusted range.
            loadedSelectData();
            // Calls the search handler directly with null arguments, which is possible because the
            // handler never reads sender or e.
            BtnSearch_Click(null, null);
        }
        /// <summary>
        /// 选择下拉信息
        /// </summary>
        public void loadedSelectData()
        {
            // Each call adds all seven range options again, so it must run only once per window;
            // in the code shown it is called only from Window_Loaded.
            this.TzxComboBoxSelectData.Items.Add("今日");
            this.TzxComboBoxSelectData.Items.Add("昨日");
            this.TzxComboBoxSelectData.Items.Add("前日");
            this.TzxComboBoxSelectData.Items.Add("本周");
            this.TzxComboBoxSelectData.Items.Add("上周");
            this.TzxComboBoxSelectData.Items.Add("本月");
            this.TzxComboBoxSelectData.Items.Add("上月");
            // Index 0 is "今日", which matches the range that Window_Loaded has already set.
            this.TzxComboBoxSelectData.SelectedIndex = 0;
        }
        /// <summary>
        /// 查询事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // The bounds are read here on the UI thread before the task starts, and the dispatched
            // work gets these values as arguments.
            DateTime startTime = this.dtpStartDate.SelectedDateTime;
            DateTime endTime = this.dtpEndDate.SelectedDateTime;
            this.IsBusyVisibility = Visibility.Visible;
            // The worker task only posts the load back to the dispatcher at Background priority,
            // so NewLoadingAction still runs on the UI thread, where it can touch the bound
            // collection and the date pickers.
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                   new Action(() =>
                   {
                       this.NewLoadingAction(startTime, endTime);
                       // The overlay is hidden only after NewLoadingAction returns, and this also
                       // happens when it returns early or logs an exception.
                       this.IsBusyVisibility = Visibility.Collapsed;
                   }));
                // The log write runs on the worker thread right after the post and does not wait
                // for the load to finish.
                SystemLogger.InsertLoggerToSystem("56493", PublicVariables.CurrentUser.v_name + " " + "营业统计报表查询", 0);
            });
        }

        private void TzxComboBoxSelectData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection is treated as "今日", so clearing the combo box resets the range to
            // today.
            string selectData = (this.TzxComboBoxSelectData.SelectedItem == null) ? "今日" : this.TzxComboBoxSelectData.SelectedItem.ToString();
            switch (selectData)
            {
                case "今日":
                    this.dtpStartDate.SelectedDateTime = System.DateTime.Today;
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(System.DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case "昨日":
                    // Formatting as yyyy-MM-dd and parsing it back cuts the time of day, so the
                    // start becomes midnight of that day.
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(System.DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(System.DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case "前日":
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(System.DateTime.Now.AddDays(-2).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(System.DateTime.Now.AddDays(-2).ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case "本周":
                    // The week starts on Monday. For example, on a Wednesday (3) the offset is -2,
                    // and on a Sunday (0) it is -6.
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(System.DateTime.Now.AddDays(0 - (Convert.ToInt32(System.DateTime.Now.DayOfWeek.ToString("d")) + 6) % 7).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(System.DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case "上周":
                    // Last week runs Monday to Sunday before the current week; on a Wednesday (3)
                    // the offset is (3+6)%7 = 2, so the start is 2+7 = 9 days back (last Monday)
                    // and the end is 2+1 = 3 days back (last Sunday) at 23:59:59.
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(System.DateTime.Now.AddDays(Convert.ToDouble(0 - (Convert.ToInt16(System.DateTime.Now.DayOfWeek) + 6) % 7) - 7).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(System.DateTime.Now.AddDays(Convert.ToDouble(0 - (Convert.ToInt16(System.DateTime.Now.DayOfWeek) + 6) % 7) - 1).ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case "本月":
                    // This month runs from the 1st at 00:00:00 to today at 23:59:59.
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(System.DateTime.Now.ToString("yyyy-MM") + "-01");
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(System.DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case "上月":
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(System.DateTime.Now.AddMonths(-1).ToString("yyyy-MM") + "-01");
                    // On any day of March the start is February 1 at 00:00:00, and the end is
                    // March 1 minus one second, which is the last day of February at 23:59:59,
                    // whatever the month's length.
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(System.DateTime.Now.ToString("yyyy-MM") + "-01").AddSeconds(-1);
                    break;
                default:
                    break;

            }
            // Every preset, including the default branch, ends with the same marketing-time
            // adjustment that Window_Loaded uses.
            this.dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(this.dtpStartDate.SelectedDateTime, true);
            this.dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(this.dtpEndDate.SelectedDateTime, false);
        }

        /// <summary>
        /// 导出事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports what the grid shows, so the output matches the last search and not the
            // current picker values.
            ExportDataHelper.ExportDataGridSaveAs(true, TzxDataGridStatisticsDetail,LoadingMask);
            SystemLogger.InsertLoggerToSystem("56501", PublicVariables.CurrentUser.v_name + " " + "开台统计报表导出", 0);

        }

        /// <summary>
        /// 显示数据加载
        /// </summary>
        private void NewLoadingAction(DateTime startTime, DateTime endTime)
        {
            try
            {
                // The cashier ways decide both the first block of rows and the per-way rows of the
                // shift income block, and the list is kept in m_cashierList.
                m_cashierList = CashierWayManager.Instance.GetCashierWayModelList();

                if (m_cashierList == null || m_cashierList.Count == 0)
                {
                    // With no cashier ways the method returns before
                    // GetBusinessStatisticsDetailReport clears the list, so the rows from the
                    // previous search stay on screen.
                    return;
                }

                // This call also fills zhifuSumList_pays, hycz_lists, huiKaTuiKa_lists and
                // huiyuanchongshianjin_lists, which the code below reads, so it must run before
                // them.
                BusinessStatisticsDetailReport bs = GetBusinessStatisticsDetailReport(startTime, endTime);

                if (bs == null)
                {
                    return;
                }
                if (zhifuSumList_pays == null)
                {
                    zhifuSumList_pays = new List<bill_payment>();
                }
                // Sum with .Value requires f_change_money to be non-null on every payment; a null
                // throws, and the catch below logs it and leaves the rows added so far.
                decimal huankuanMoney = zhifuSumList_pays.Sum(b => b.f_change_money.Value);

                DataGridGoodsSellMargin dgModel = null;
                // Rows 0 to n-1 each get one cashier way in the left pair: the name, plus the
                // total of should-income from payments whose i_cashierway_pk equals that way's pk.
                foreach (var item in m_cashierList)
                {
                    dgModel = new DataGridGoodsSellMargin();
                    dgModel.StrName = item.v_payment_way;
                    dgModel.TypeName = zhifuSumList_pays.Where(e => e.i_cashierway_pk == item.pk).Sum(a => a.f_should_income_money.Value).ToString("f2");
                    // Only ways with i_payment_type 1 get IsClick set.
                    if (item.i_payment_type == 1)
                    {
                        dgModel.IsClick = true;
                    }
                    this.SellMarginDataLists.Add(dgModel);
                }
                // The blank row after the cashier ways counts toward the threshold below.
                dgModel = new DataGridGoodsSellMargin();
                dgModel.StrName = "";
                dgModel.TypeName = "";
                dgModel.StrNo = "";
                dgModel.Specs = "";
                this.SellMarginDataLists.Add(dgModel);

                // The member block writes into rows 0 to 5, so it needs at least six rows, that is
                // five cashier ways plus the blank row; with exactly five ways the "( = )现金合计"
                // values land in the blank row, and with four or fewer the whole block is left
                // out.
                if (this.SellMarginDataLists.Count > 5)
                {
                    // These StrNo texts are also the button contents that MoreAction_Click
                    // switches on, so a change here must also be made there.
                    this.SellMarginDataLists[0].StrNo = "( + )冲 值";
                    this.SellMarginDataLists[0].IsTwoClick = true;
                    this.SellMarginDataLists[0].Specs = bs.hyczShiChongMoney.ToString("f2");
                    this.SellMarginDataLists[0].Assistantcode = bs.hyczZengSongMoney.ToString("f2");
                    this.SellMarginDataLists[0].UnitName = bs.hyczTatolMoney.ToString("f2");

                    this.SellMarginDataLists[1].StrNo = "( + )现金冲值";
                    this.SellMarginDataLists[1].IsTwoClick = true;
                    this.SellMarginDataLists[1].Specs = bs.hyChongCiMoney.ToString("f2"); ;

                    this.SellMarginDataLists[2].StrNo = "( + )冲值还款";
                    this.SellMarginDataLists[2].Specs = bs.hyHuanKuanMoney.ToString("f2"); ;

                    this.SellMarginDataLists[3].StrNo = "( - )会员卡退款";
                    this.SellMarginDataLists[3].Specs = bs.hyTuiXianMoney.ToString("f2"); ;

                    this.SellMarginDataLists[4].StrNo = "( - )会员卡取款";
                    this.SellMarginDataLists[4].Specs = bs.hyQuKuanMoney.ToString("f2"); ;

                    this.SellMarginDataLists[5].StrNo = "( = )现金合计";
                    this.SellMarginDataLists[5].IsTwoClick = true;
                    this.SellMarginDataLists[5].Specs = bs.hychShiShouMoney.ToString("f2");
                    this.SellMarginDataLists[5].Assistantcode = bs.hychZengSongMoney.ToString("f2");
                    this.SellMarginDataLists[5].UnitName = bs.hychTatolMoney.ToString("f2");

                    // The refund row needs a sixth cashier way at index 6, because the blank row
                    // is always last and would sit at index 6 only with six ways.
                    if (this.SellMarginDataLists.Count > 6)
                    {
                        this.SellMarginDataLists[6].StrNo = "( - )退卡数";
                        // Records with operation type -1 are summed and negated, so a refund of
                        // 100 paid, 20 donated and 120 this time shows as -100.00, -20.00 and
                        // -120.00.
                        this.SellMarginDataLists[6].Specs = (0 - huiKaTuiKa_lists.Sum(b => b.f_pay_money.Value)).ToString("f2");
                        this.SellMarginDataLists[6].Assistantcode = (0 - huiKaTuiKa_lists.Sum(b => b.f_donate_money.GetValueOrDefault())).ToString("f2");
                        this.SellMarginDataLists[6].UnitName = (0 - huiKaTuiKa_lists.Sum(b => b.f_benci_money.Value)).ToString("f2");
                    }
                }
                // From here the rows hold label and value pairs: StrName with TypeName on the left
                // and StrNo with Specs on the right.
                dgModel = new DataGridGoodsSellMargin();
                dgModel.StrName = "会员合计";
                dgModel.TypeName = bs.yishouMoney.ToString("f2");

                dgModel.StrNo = "营业实收";
                dgModel.Specs = bs.hyMoney.ToString("f2");
                this.SellMarginDataLists.Add(dgModel);

                dgModel = new DataGridGoodsSellMargin();
                dgModel.StrName = "营业应收";
                dgModel.TypeName = bs.yingShouMoney.ToString("f2"); ;

                dgModel.StrNo = "折扣前合计";
                dgModel.Specs = bs.shouRuTotalMoney.ToString("f2");
                this.SellMarginDataLists.Add(dgModel);

                dgModel = new DataGridGoodsSellMargin();
                dgModel.StrName = "优惠合计";
                dgModel.TypeName = bs.youhuiMoney.ToString("f2"); ;

                dgModel.StrNo = "人均";
                dgModel.Specs = bs.renJunMoney.ToString("f2");
                this.SellMarginDataLists.Add(dgModel);

                dgModel = new DataGridGoodsSellMargin();
                dgModel.StrName = "折扣金额";
                dgModel.TypeName = bs.zheKouMoney.ToString("f2");

                dgModel.StrNo = "包房均价";
                dgModel.Specs = bs.roomJunMoney.ToString("f2");
                dgModel.IsModify = false;
                this.SellMarginDataLists.Add(dgModel);

                dgModel = new DataGridGoodsSellMargin();
                dgModel.StrName = "抹零金额";
                dgModel.TypeName = bs.moLingMoney.ToString("f2");

                dgModel.StrNo = "";
                dgModel.Specs = "";
                this.SellMarginDataLists.Add(dgModel);

                dgModel = new DataGridGoodsSellMargin();
                dgModel.StrName = "赠送金额";
                dgModel.TypeName = bs.zengSongMoney.ToString("f2");

                dgModel.StrNo = "";
                dgModel.Specs = "";
                this.SellMarginDataLists.Add(dgModel);

                dgModel = new DataGridGoodsSellMargin();
                dgModel.StrName = "免单金额";
                dgModel.TypeName = bs.mianDanMoney.ToString("f2"); ;

                dgModel.StrNo = "";
                dgModel.Specs = "";
                this.SellMarginDataLists.Add(dgModel);

                dgModel = new DataGridGoodsSellMargin();
                dgModel.StrName = "";
                dgModel.TypeName = "";
                dgModel.StrNo = "";
                dgModel.Specs = "";
                this.SellMarginDataLists.Add(dgModel);

                // The value here is notMoney from the report, a sum of f_dd_money over rooms and
                // hands, formatted with two decimals.
                dgModel = new DataGridGoodsSellMargin();
                dgModel.StrName = "开台数";
                dgModel.TypeName = bs.notMoney.ToString("f2");

                dgModel.StrNo = "";
                dgModel.Specs = "";
                this.SellMarginDataLists.Add(dgModel);

                dgModel = new DataGridGoodsSellMargin();
                dgModel.StrName = "人数";
                // The people count is written without a format string, unlike the money values.
                dgModel.TypeName = bs.peopleAmount.ToString();

                dgModel.StrNo = "";
                dgModel.Specs = "";
                this.SellMarginDataLists.Add(dgModel);

                dgModel = new DataGridGoodsSellMargin();
                dgModel.StrName = "包房数";
                dgModel.TypeName = bs.roomAmount.ToString("f2"); ;

                dgModel.StrNo = "";
                dgModel.Specs = "";
                dgModel.IsModify = false;
                this.SellMarginDataLists.Add(dgModel);

                dgModel = new DataGridGoodsSellMargin();
                dgModel.StrName = "优惠券数";
                dgModel.TypeName = bs.youHuiQuanAmount.ToString();

                dgModel.StrNo = "";
                dgModel.Specs = "";
                dgModel.IsModify = false;
                this.SellMarginDataLists.Add(dgModel);

                dgModel = new DataGridGoodsSellMargin();
                dgModel.StrName = "";
                dgModel.TypeName = "";
                dgModel.StrNo = "";
                dgModel.Specs = "";
                this.SellMarginDataLists.Add(dgModel);

                // Starts the shift income block: a title row, a column header row, and then one
                // row for each cashier way that has a non-zero total.
                dgModel = new DataGridGoodsSellMargin();
                dgModel.StrName = "交班收入";
                dgModel.TypeName = "";
                dgModel.StrNo = "";
                dgModel.Specs = "";
                this.SellMarginDataLists.Add(dgModel);

                dgModel = new DataGridGoodsSellMargin();
                dgModel.StrName = "开台";
                dgModel.TypeName = "";

                dgModel.StrNo = "已完成";
                dgModel.Specs = "";
                dgModel.Assistantcode = "折扣";
                this.SellMarginDataLists.Add(dgModel);

                // For each way, TypeName is the bill payment total matched by cashier pk, while
                // Specs is the member money matched by the way's name text in v_pay_kind_name, so
                // a member record with a different spelling counts for no way.
                foreach (var item in m_cashierList)
                {
                    dgModel = new DataGridGoodsSellMargin();
                    dgModel.StrName = item.v_payment_way;
                    dgModel.TypeName = zhifuSumList_pays.Where(e => e.i_cashierway_pk == item.pk).Sum(a => a.f_should_income_money.Value).ToString("f2");

                    dgModel.StrNo = item.v_payment_way;
                    // Only recharge records with operation types 9, 8, 4, 5 or 6 count; for
                    // example type 9 records of 300 and type 4 records of 50 paid by cash give 350
                    // for the cash row.
                    decimal huiKaNum = hycz_lists.Where(d => (d.i_operation_type == 9 || d.i_operation_type == 8 || d.i_operation_type == 4 || d.i_operation_type == 5 || d.i_operation_type == 6)
                                               && d.v_pay_kind_name == item.v_payment_way).Sum(a => a.f_pay_money.Value);
                    // Time-recharge records with i_type 1 are left out, which matches the filter
                    // used for hyChongCiMoney.
                    decimal huiyuanChongZhi = huiyuanchongshianjin_lists.Where(e => e.i_type != 1 && e.v_pay_kind_name == item.v_payment_way).Sum(a => a.f_pay_money.Value);
                    dgModel.Specs = (huiKaNum + huiyuanChongZhi).ToString("f2");
                    dgModel.Assistantcode = string.Format("其中{0}会员卡", item.v_payment_way);
                    // The total is taken back from the formatted strings; for example 120.00 from
                    // bills and 350.00 from members give 470.00.
                    dgModel.UnitName = ((DataExtensions.ConvertStringToDecimal(dgModel.TypeName)) + (DataExtensions.ConvertStringToDecimal(dgModel.Specs))).ToString("f2");

                    // A way with a zero total is skipped entirely, so the number of rows in this
                    // block changes with the data.
                    if (DataExtensions.ConvertStringToDecimal(dgModel.UnitName) == 0)
                    {
                        continue;
                    }

                    this.SellMarginDataLists.Add(dgModel);
                }
                dgModel = new DataGridGoodsSellMargin();
                dgModel.StrName = "";
                dgModel.TypeName = "";
                dgModel.StrNo = "";
                dgModel.Specs = "";
                this.SellMarginDataLists.Add(dgModel);
                dgModel = new DataGridGoodsSellMargin();
                dgModel.StrName = "未结账开台";
                dgModel.TypeName = "";
                // The unpaid open-table row shows a fixed "0" in StrNo, and this row and the next
                // are the only ones here that set IsModify to true.
                dgModel.StrNo = "0";
                dgModel.Specs = "";
                dgModel.IsModify = true;
                this.SellMarginDataLists.Add(dgModel);

                dgModel = new DataGridGoodsSellMargin();
                dgModel.StrName = "结账未清台";
                dgModel.IsModify = true;
                dgModel.TypeName = "";
                this.SellMarginDataLists.Add(dgModel);

                dgModel = new DataGridGoodsSellMargin();
                dgModel.StrName = "";
                dgModel.TypeName = "";
                dgModel.StrNo = "";
                dgModel.Specs = "";
                this.SellMarginDataLists.Add(dgModel);
                dgModel = new DataGridGoodsSellMargin();
                dgModel.StrName = "";
                dgModel.TypeName = "";
                dgModel.StrNo = "";
                dgModel.Specs = "";
                this.SellMarginDataLists.Add(dgModel);
            }

            catch (Exception ex)
            {
                // The inner exception's message is logged when one exists, and the full exception
                // is passed along as well.
                string error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "查询开台统计报表：" + error, ex);
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// Builds the report: it clears the grid rows, loads bills with status 2 or 3 and their
        /// checkout and payment records by bill number, and fills the member record fields that
        /// NewLoadingAction reads afterwards. The bill query reads the pickers' values at call
        /// time, while the member and protocol queries use the startTime and endTime arguments.
        /// huiKaTuiKa_lists comes from the same query as hycz_lists but keeps type -1 records
        /// whatever their revocation type.
        /// </summary>
        private BusinessStatisticsDetailReport GetBusinessStatisticsDetailReport(DateTime startTime, DateTime endTime)
        {
            // 1.1 重置数据
            this.SellMarginDataLists.Clear();
            // 1.2 获取所有账单信息
            List<bill_order_data> bill_OrdersList = BillsManager.Instance.GetTimeBillOrderDataModelList(
                this.dtpStartDate.SelectedDateTime,
                this.dtpEndDate.SelectedDateTime).Where(e => e.i_status == 2 || e.i_status == 3).ToList();
            // 1.3 获取所有的账单折扣信息
            var bill_CheckoutInfosList = BillsManager.Instance.GetBillCheckoutInfoListByBillsList(
                bill_OrdersList.Select(e => e.v_no).ToList());
            // 1.4 根据账单编号获取账单支付信息
            this.zhifuSumList_pays = BillsManager.Instance.GetBillPaymentListByBillsList(bill_OrdersList.Select(e => e.v_no).ToList());

            //会员开台充值、会员续费、转入金额
            this.hycz_lists = MemberProfileManager.Instance.getTimeHyczModelList(startTime, endTime).Where(e => e.f_benci_money != null && e.i_revocation_type == 0).ToList();
            //退卡数(本次充值撤销记录)
            this.huiKaTuiKa_lists = MemberProfileManager.Instance.getTimeHyczModelList(startTime, endTime).Where(e => e.f_benci_money != null && e.i_operation_type == -1).ToList();
            //会员卡充值次数 会员充值记录表
            this.huiyuanchongshianjin_lists = MemberProfileManager.Instance.GetTimeRechargeModelList(startTime, endTime)
                .Where(e => e.f_pay_money != null).ToList();

            //冲值还款实际收款
            var mem_pbss_lists = ProtocolAccountManager.Instance.GetProtocolModelList(-1, startTime, endTime, 0);
            //包房数
            List<base_room_Info> base_room_InfoS = RoomInfoManager.Instance.GetRoomInfoModelList();
            // The room lookup may return null, and the null check further down keeps the room part
            // of notMoney at zero in that case.
            if (base_room_InfoS != null)
            {
                // Only rooms that are not disabled and whose status is neither 0 nor 4 count
                // toward notMoney.
                base_room_InfoS = base_room_InfoS.Where(e => e.i_disable != 1 && e.i_status != 0 && e.i_status != 4).ToList();
            }
            //人头
            // Every hand type (pk 0) with the in-use status (使用中).
            List<base_hand_info> base_Hand_infos = HandManager.Instance.GetStatusHandInfoModelList(0, (int)HandStatus.HandStatusShiYong);

            BusinessStatisticsDetailReport BS = new BusinessStatisticsDetailReport();
            // The three recharge figures come from operation type 9 only; a missing donation
            // counts as 0, but pay and this-time amounts must be non-null.
            BS.hyczShiChongMoney = this.hycz_lists.Where(a => a.i_operation_type == 9).Sum(a => a.f_pay_money.Value);
            BS.hyczZengSongMoney = this.hycz_lists.Where(a => a.i_operation_type == 9).Sum(a => a.f_donate_money.GetValueOrDefault());
            BS.hyczTatolMoney = this.hycz_lists.Where(a => a.i_operation_type == 9).Sum(a => a.f_benci_money.Value);
            // Time-recharge records with i_type 1 are excluded from the cash recharge figure.
            BS.hyChongCiMoney = huiyuanchongshianjin_lists.Where(a => a.i_type != 1).Sum(a => a.f_pay_money.Value);
            // Without protocol records hyHuanKuanMoney keeps its initial value.
            if (mem_pbss_lists != null && mem_pbss_lists.Count > 0)
            {
                BS.hyHuanKuanMoney = mem_pbss_lists.Sum(a => a.f_settlemoney.Value);
            }
            //退卡金额
            BS.hyTuiXianMoney = 0 - this.hycz_lists.Where(a => a.i_operation_type == 4).Sum(a => a.f_benci_money.Value);
            // Withdrawal types 5 and 6, like refunds (type 4) and type 8, are stored negated, so
            // they show as negative amounts in the grid.
            BS.hyQuKuanMoney = 0 - this.hycz_lists.Where(a => a.i_operation_type == 5 || a.i_operation_type == 6).Sum(a => a.f_benci_money.Value);

            BS.hychShiShouMoney = 0 - this.hycz_lists.Where(a => a.i_operation_type == 8).Sum(a => a.f_pay_money.Value);
            BS.hychZengSongMoney = 0 - this.hycz_lists.Where(a => a.i_operation_type == 8).Sum(a => a.f_donate_money.GetValueOrDefault());
            BS.hychTatolMoney = 0 - this.hycz_lists.Where(a => a.i_operation_type == 8).Sum(a => a.f_benci_money.Value);
            // huiKaTk stays 0 when there are no payments.
            decimal huiKaTk = 0;
            if (zhifuSumList_pays != null)
            {
                huiKaTk = this.zhifuSumList_pays.Where(a => a.i_type == 1).Sum(a => a.f_realized_income_money.Value);
                // yishouMoney sums should-income over all payments except those whose v_zhifu_type
                // is "(零钱)".
                BS.yishouMoney = this.zhifuSumList_pays.Where(a => a.v_zhifu_type != "(零钱)").Sum(a => a.f_should_income_money.Value);
            }

            // The refund, withdrawal and type 8 figures are already negative, so subtracting them
            // adds the raw sums back; for example 500 + 200 + 100 - (-50) - (-20) - (-30) - 80 =
            // 820.
            BS.hyMoney = BS.hyczShiChongMoney + BS.hyChongCiMoney + BS.hyHuanKuanMoney - BS.hychShiShouMoney - BS.hyQuKuanMoney - BS.hyTuiXianMoney - huiKaTk;

            #region 优惠券数
            if (zhifuSumList_pays != null)
            {
                // Where returns a list even when it is empty, so an empty payment list gives a
                // coupon count of 0.
                var tock = this.zhifuSumList_pays.Where(e => e.i_type == 6).ToList();
                if (tock != null)
                {
                    decimal count = tock.Sum(a => a.f_amount.Value);
                    // Each type 6 payment with amount 0 also counts as one coupon; amounts 2, 0
                    // and 1 give 3 + 1 = 4.
                    var pays = tock.Where(e => e.f_amount.Value == 0).ToList();
                    if (pays != null)
                    {
                        count = count + pays.Count;
                    }

                    // The cast to int drops any fractional part of the summed amounts.
                    BS.youHuiQuanAmount = (int)count;
                }
            }

            #endregion
            if (bill_CheckoutInfosList != null)
            {
                // Each checkout field must be non-null, because .Value is used on every one.
                BS.zheKouMoney = bill_CheckoutInfosList.Sum(c => c.f_discount_money.Value);
                BS.youhuiMoney = bill_CheckoutInfosList.Sum(c => c.f_concessions_money.Value);
                BS.mianDanMoney = bill_CheckoutInfosList.Sum(c => c.f_free_bill_money.Value);
                BS.zengSongMoney = bill_CheckoutInfosList.Sum(c => c.f_give_money.Value);
                BS.moLingMoney = bill_CheckoutInfosList.Sum(c => c.f_moling_money.Value);
            }

            // This must run before youhuiMoney is overwritten below, so it uses the raw
            // concessions total.
            BS.yingShouMoney = BS.yishouMoney + BS.youhuiMoney + BS.mianDanMoney;

            // The shown discount total excludes gifts, rounding and discounts; concessions 100,
            // gifts 20, rounding 5 and discount 30 give 45.
            BS.youhuiMoney = BS.youhuiMoney - BS.zengSongMoney - BS.moLingMoney - BS.zheKouMoney;

            // The pre-discount total adds the member figure hyMoney to the paid total.
            BS.shouRuTotalMoney = BS.yishouMoney + BS.hyMoney;
            // People are counted from bills with status 2 only, so status 3 bills count toward
            // payments but not toward the per-person divisor.
            BS.peopleAmount = Convert.ToDecimal(bill_OrdersList.Where(e => e.i_status == 2).Sum(a => a.i_people.Value));
            // A zero count gives 0 instead of a division by zero; for example 900 paid over 30
            // people gives 30.
            if (BS.peopleAmount == 0)
            {
                BS.renJunMoney = 0;
            }
            else
            {
                BS.renJunMoney = BS.yishouMoney / BS.peopleAmount;
            }
            // Rooms are counted as status 2 bills with a room pk above 0, and the average is
            // guarded against zero in the same way.
            BS.roomAmount = Convert.ToDecimal(bill_OrdersList.Where(e => e.i_status == 2 && e.i_room_pk > 0).Count());
            if (BS.roomAmount == 0)
            {
                BS.roomJunMoney = 0;
            }
            else
            {
                BS.roomJunMoney = BS.yishouMoney / BS.roomAmount;
            }
            // notMoney starts at its default value and gets the f_dd_money of the filtered rooms
            // and then of the in-use hands added to it.
            if (base_room_InfoS != null)
            {
                BS.notMoney += Convert.ToDecimal(base_room_InfoS.Sum(a => a.f_dd_money));
            }

            if (base_Hand_infos != null)
            {
                BS.notMoney += Convert.ToDecimal(base_Hand_infos.Sum(a => a.f_dd_money));
            }
            return BS;
        }

        private void MoreAction_Click(object sender, RoutedEventArgs e)
        {
            ZenrarenButtonEx button = sender as ZenrarenButtonEx;
            if (button == null || button.Content == null)
            {
                return;
            }
            // The dispatch compares the button's Content text with the StrNo labels set in
            // NewLoadingAction, including the space in "( + )冲 值"; any other text opens the member
            // detail report.
            switch (button.Content.ToString())
            {
                case ("( + )冲 值"):
                    // Each detail window is modal and owned by the current window, and it gets the
                    // pickers' current range, which may differ from the range of the last search.
                    MemberChargeReports gRecharghr = new MemberChargeReports();
                    gRecharghr.Owner = PublicVariables.CurrentWindow;
                    gRecharghr.m_IsDateTime = true;
                    gRecharghr.startData = dtpStartDate.SelectedDateTime;
                    gRecharghr.endData = dtpEndDate.SelectedDateTime;
                    gRecharghr.ShowDialog();
                    break;
                case ("( + )现金冲值"):
                    MemberAChargeReports gCharghr = new MemberAChargeReports();
                    gCharghr.Owner = PublicVariables.CurrentWindow;
                    gCharghr.m_IsDateTime = true;
                    gCharghr.startData = dtpStartDate.SelectedDateTime;
                    gCharghr.endData = dtpEndDate.SelectedDateTime;
                    gCharghr.ShowDialog();
                    break;
                case ("( = )现金合计"):
                    MemberRedChargeView gmC = new MemberRedChargeView();
                    gmC.Owner = PublicVariables.CurrentWindow;
                    gmC.m_IsDateTime = true;
                    gmC.startData = dtpStartDate.SelectedDateTime;
                    gmC.endData = dtpEndDate.SelectedDateTime;
                    gmC.ShowDialog();
                    break;
                default:
                    MemberDetailReports Mem = new MemberDetailReports();
                    Mem.Owner = PublicVariables.CurrentWindow;
                    Mem.m_IsDateTime = true;
                    Mem.startData = dtpStartDate.SelectedDateTime;
                    Mem.endData = dtpEndDate.SelectedDateTime;
                    Mem.ShowDialog();
                    break;
            }
        }

        /// <summary>
        /// 打印功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
           string title = Title;
            // Printing stops with a message when the grid has no rows.
            if (this.SellMarginDataLists == null || this.SellMarginDataLists.Count == 0)
            {
                MessageBoxHelper.Instance.VipShow(Constants.MessageString, Constants.SellMarginIsZero);
                return;
            }
            // The hh specifier gives a 12-hour clock with no AM/PM marker, so 14:30:00 prints as
            // 02:30:00.
            string strbuilder = "起始时间：" + this.dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd hh:mm:ss") + "  结束时间:"+this.dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd hh:mm:ss");

            // Prints the grid on A4 with the window title and the range line as its header.
            PrintReportManager.PrintDataTableForA4(TzxDataGridStatisticsDetail, title, strbuilder, "", false, true);

        }
        #endregion

    }
}
