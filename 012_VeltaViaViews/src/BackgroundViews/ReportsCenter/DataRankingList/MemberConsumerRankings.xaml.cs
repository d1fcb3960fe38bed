/*
 * Loads members' consumption totals for a chosen time range, ranks them by total consumption, and
 * shows the row count and three summed amounts, with export and print of the grid. On load and on
 * each search, refresh or Enter key, RbRefreshButton_Click runs the query on a worker task and
 * stores the sorted rows in MemConsumptionModelList. It then queues BeginMemDatGrid on the UI
 * dispatcher to fill the summary labels. IsBusyVisibility is set Visible when a query starts and
 * Collapsed when it ends, whether it succeeds or fails. The quick-range combo only rewrites the
 * two date pickers and starts no query itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Template;
using CalneZa.UI;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules;
using StaticVariables = VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.DataRankingList
{
    /// <summary>
    /// MemberConsumerRankings.xaml 的交互逻辑
    /// </summary>
    public partial class MemberConsumerRankings : WindowBase
    {
        private Visibility isBusyVisibility;

        /// <summary>
        /// Raises a change notification on each set, so anything bound to it follows the busy state
        /// of the current query.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return isBusyVisibility; }
            set
            {
                isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        private List<MemberConsumptionRankModel> memConsumptionModelList;

        /// <summary>
        /// Holds the ranking rows and is assigned twice per query on the worker task: first with
        /// the raw result, then with the same rows sorted. Each assignment raises a change
        /// notification.
        /// </summary>
        public List<MemberConsumptionRankModel> MemConsumptionModelList
        {
            get { return memConsumptionModelList; }
            set
            {
                memConsumptionModelList = value;
                OnPropertyChanged("MemConsumptionModelList");
            }
        }
        private List<base_user_account> userModelList;
        public List<base_user_account> UserModelList
        {
            get { return userModelList; }
            set
            {
                userModelList = value;
                OnPropertyChanged("UserModelList");
            }
        }
        public MemberConsumerRankings()
        {
            // The lists are created before InitializeComponent, so anything bound to them during
            // XAML loading finds an empty list rather than null.
            memConsumptionModelList = new List<MemberConsumptionRankModel>();
            userModelList = new List<base_user_account>();
            InitializeComponent();
        }

        private void winMemberConsumerRankings_Loaded(object sender, RoutedEventArgs e)
        {
            this.dtpStartDate.SelectedDateTime = DateTime.Today;
            // Formatting today's date with a fixed 23:59:59 time and parsing it back gives the
            // last whole second of today, so the default range covers the full day.
            this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd 23:59:59"));
            // GetMarketingTime adjusts the start (passed true) and the end (passed false), and the
            // first query runs on these adjusted values.
            dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
            RbRefreshButton_Click(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime); //加载数据
        }

        private void RbRefreshButton_Click(DateTime startTime, DateTime endTime)
        {

            //获取会员消费记录
            IsBusyVisibility = Visibility.Visible;
            // The query and sort run off the UI thread. The labels are touched only inside
            // BeginMemDatGrid, which is queued back to the dispatcher at Background priority.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    MemConsumptionModelList = MemberProfileManager.Instance.GetMemberConsumptionRankingsModelList(startTime, endTime);
                    // Descending order puts the highest spender first; totals 300, 120 and 450
                    // come out as 450, 300, 120.
                    MemConsumptionModelList = MemConsumptionModelList.OrderByDescending(s => s.MemberXFTotalMoney).ToList();
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(BeginMemDatGrid));
                }
                catch (Exception ex)
                {
                    // When the query throws, the error is logged, the busy mask is collapsed and
                    // the user is told that loading failed.
                    string innerExceptionMesssage = (ex.InnerException == null) ? ex.Message : ex.InnerException.Message;

                    // The log text uses the inner exception's message when there is one, otherwise
                    // the outer message.
                    LogHelper.WriteErrorLog(typeof(MemberConsumerRankings), "获取会员信息出现错误_30_:" + innerExceptionMesssage, ex);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusyVisibility = Visibility.Collapsed;
                        MessageBoxHelper.ShowMessageDialog("获取会员消费记录出现错误", this.Title);
                    }));
                }

            });

        }
        /// <summary>
        /// 绑定datagrid
        /// </summary>
        private void BeginMemDatGrid()
        {
            // Count and the three sums read the list as the worker left it. Each amount is shown
            // with two decimals, so a sum of 1234.5 appears as 1234.50.
            this.lbOperationCount.Content = MemConsumptionModelList.Count().ToString();
            this.lbXFTotalMoney.Content = MemConsumptionModelList.Sum(e => e.MemberXFTotalMoney).ToString("F2");
            this.lbXFSCTotalMoney.Content = MemConsumptionModelList.Sum(e => e.MemberXFSCTotalMoney).ToString("F2");
            this.lbXFZSTotalMoney.Content = MemConsumptionModelList.Sum(e => e.MemberXFZSTotalMoney).ToString("F2");
            // Collapsing the busy flag last keeps it visible until every label is filled.
            IsBusyVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RbExportButton_Click(object sender, RoutedEventArgs e)
        {
            // The grid and LoadingMask are handed to the export helper. The log entry below is
            // written after that call returns, naming the current user's v_name and v_no.
            ExportDataHelper.ExportDataGridSaveAs(true, this.dataGrid, this.LoadingMask); //导出到eexcel

            string tempMsg = string.Format("操作员【{0}】导出：【{1}】数据", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no);

            SystemLogger.InsertLoggerToSystem("导出数据", tempMsg, 0); //记录日志
        }

        /// <summary>
        /// 搜索按钮查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RbSearchButton_Click(object sender, RoutedEventArgs e)
        {
            RbRefreshButton_Click(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime);
        }

        /// <summary>
        /// 搜索按钮查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RbSearchButton_KeyEvent(object sender, KeyEventArgs e)
        {
            // Only the Return key starts a query; other keys are ignored.
            if (e.Key == Key.Return)
            {
                RbRefreshButton_Click(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime);
            }

        }

        /// <summary>
        /// 选择时间查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbSelectTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while the XAML is still loading, before the date pickers
            // exist, so the handler returns until both are created.
            if (this.dtpStartDate == null || this.dtpEndDate == null)
                return;
            // Index 0 is today, 1 yesterday, 2 one month back, 3 six months back and 4 one year
            // back. Every start is midnight, and every end is 23:59:59 of today except in case 1,
            // which ends at 23:59:59 of yesterday. Any other index leaves the pickers unchanged,
            // and unlike the load path these values are not passed through GetMarketingTime.
            switch (this.cmbSelectTime.SelectedIndex)
            {
                case 0:
                    this.dtpStartDate.SelectedDateTime = DateTime.Today;
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case 1:
                    // Formatting with only yyyy-MM-dd and parsing back drops the time of day, so
                    // the start is midnight of yesterday.
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case 2:
                    // AddMonths clamps to the last valid day, so from the 31st of a month the
                    // start lands on the last day of a shorter previous month.
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case 3:
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddMonths(-6).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case 4:
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddYears(-1).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
            }
        }

        /// <summary>
        /// 刷新按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBtnRefresh_Click(object sender, RoutedEventArgs e)
        {
            RbRefreshButton_Click(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime);
        }

        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string title = this.Title;
            // Printing is refused with a message when the list is null or holds no rows.
            if (this.MemConsumptionModelList == null || this.MemConsumptionModelList.Count == 0)
            {
                MessageBoxHelper.ShowMessageDialog("打印", "没有要打印的内容");
                return;
            }

            string subtitle = "";
            var startDate = this.dtpStartDate.SelectedDateTime;
            var endDate = this.dtpEndDate.SelectedDateTime;

            // The subtitle shows the picker values at print time, which can differ from the range
            // of the last query if the pickers changed since.
            subtitle = "开始时间：" + this.dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            subtitle = subtitle + "  结束时间:" + this.dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");

            // The grid itself is printed, with the window title as its heading and the date range
            // as subtitle.
            PrintReportManager.PrintDataTableForA4(this.dataGrid, title, subtitle, "", false, true);
        }
    }
}
