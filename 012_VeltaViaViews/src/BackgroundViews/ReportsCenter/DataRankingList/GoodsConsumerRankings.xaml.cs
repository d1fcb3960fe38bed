/*
 * Shows a ranking of goods consumption for a chosen time range in a WPF window. Loading the window
 * sets today's range, passes both bounds through MarketingTime and calls ReloadData; search,
 * refresh and Enter in the end date picker call ReloadData again with the current picker values
 * and sort choice. ReloadData runs the query on a background task, sorts the rows, and sends the
 * summary labels and the busy flag back to the UI dispatcher. Choosing a preset range only
 * rewrites the pickers, and printing and exporting work from the data grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading.Tasks;
using QuaviNex.Log;
using ElmeVia.Modules.MarketingTimeHelper;
using GarviTro.BLL.BillsManagement;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;
using System.Windows.Threading;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.DataRankingList
{
    /// <summary>
    /// GoodsConsumerRankings.xaml 的交互逻辑
    /// </summary>
    public partial class GoodsConsumerRankings : FenteTia.Template.WindowBase
    {
        #region Fields
        /// <summary>
        /// Backing field for the busy overlay: set to Visible when a load starts and to Collapsed
        /// when it ends or fails.
        /// </summary>
        private Visibility _isBusyVisibility;
        private List<GoodsConsumerRankModel> _goodsConsumptionModelList;
        #endregion

        #region Constructors   
        public GoodsConsumerRankings()
        {
            // Created before InitializeComponent, so the list is empty rather than null until the
            // first load replaces it.
            _goodsConsumptionModelList = new List<GoodsConsumerRankModel>();
            InitializeComponent();
        }

        #endregion

        #region Properties

        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            set
            {
                _isBusyVisibility = value;
                // The name passed must match the property name exactly, or listeners for this
                // property are not notified.
                OnPropertyChanged("IsBusyVisibility");
            }
        }
        /// <summary>
        /// 商品消费排名列表
        /// </summary>
        public List<GoodsConsumerRankModel> GoodsConsumptionModelList
        {
            get { return _goodsConsumptionModelList; }
            set
            {
                _goodsConsumptionModelList = value;
                OnPropertyChanged("GoodsConsumptionModelList");
            }
        }

        #endregion

        #region From Load
        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WinAddTemplate_Loaded(object sender, RoutedEventArgs e)
        {
            //设置默认时间段
            dtpStartDate.SelectedDateTime = DateTime.Today;
            // Appends 23:59:59 to today's date text, so the end bound covers the whole day.
            dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd ") + "23:59:59");

            // Both bounds are adjusted by MarketingTime, with true for the start bound and false
            // for the end bound, before the first query uses them.
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
            ReloadData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, cmbSort.SelectedIndex);
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        private void ReloadData(DateTime startTime, DateTime endTime, int index)
        {
            // Set on the UI thread before the task starts, so the overlay shows while the query
            // runs.
            IsBusyVisibility = Visibility.Visible;
            // The query and the sort run off the UI thread, so both list assignments below raise
            // their change notifications from the worker thread.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // The unsorted result is stored first and then replaced by a sorted copy, so
                    // two notifications are raised for each load.
                    GoodsConsumptionModelList = BillsManager.Instance.GetGoodsConsumerRankingsModelList(startTime, endTime);
                    // Index 0 sorts by GoodsConsumerAmount, highest first; any other index,
                    // including -1 when nothing is selected, sorts by GoodsConsumerMoney.
                    if (index == 0)
                    {
                        this.GoodsConsumptionModelList = GoodsConsumptionModelList.OrderByDescending(e => e.GoodsConsumerAmount).ToList();
                    }
                    else
                    {
                        this.GoodsConsumptionModelList = GoodsConsumptionModelList.OrderByDescending(e => e.GoodsConsumerMoney).ToList();
                    }
                    // The labels are UI elements, so they are updated through the application
                    // dispatcher at Background priority rather than from the task.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
                    {
                        lbOperationCount.Content = GoodsConsumptionModelList.Count().ToString();
                        // N2 gives two decimals with group separators for the current culture; for
                        // example, a total of 1234.5 shows as 1,234.50 in an en-US culture.
                        lbTotalAmount.Content = GoodsConsumptionModelList.Sum(e => e.GoodsConsumerAmount).ToString("N2");
                        lbTotalMoney.Content = GoodsConsumptionModelList.Sum(e => e.GoodsConsumerMoney).ToString("N2");
                        // The busy overlay is hidden here on success; if the query throws, the
                        // catch below logs the error, hides the overlay and informs the user.
                        IsBusyVisibility = Visibility.Collapsed;
                    }));
                }
                catch (Exception ex)
                {
                    // Prefers the inner exception's message, which is often the more specific one
                    // when the query layer wraps an error.
                    string errorMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    LogHelper.WriteErrorLog(GetType(), "商品消费排名加载异常：" + errorMsg, ex);
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
                    {
                        // Hides the overlay on failure as well, so the window does not stay busy
                        // after an error.
                        IsBusyVisibility = Visibility.Collapsed;
                        MessageBoxHelper.ShowInformationMessageBox("商品消费排名加载异常：" + errorMsg, "提示");
                    }));
                }
            });
        }

        #endregion


        #region Event

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports whatever the grid currently holds, with LoadingMask passed to the export
            // helper.
            ExportDataHelper.ExportDataGridSaveAs(true, dataGrid, LoadingMask);
            // Records the export in the system log under the current user's name.
            SystemLogger.InsertLoggerToSystem("导出商品消费排名", PublicVariables.CurrentUser.v_name + " 导出商品消费排名列表信息", 0);
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            ReloadData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, cmbSort.SelectedIndex);
        }

        private void dtpEndDate_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ReloadData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, cmbSort.SelectedIndex);
            }
        }

        /// <summary>
        /// 选择日期
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbSelectTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //根据所选时间段 做不同选择
            if (null == dtpStartDate || null == dtpEndDate)
            {
                // This handler can run while the XAML is still loading, before the pickers exist,
                // so it stops there.
                return;
            }
            // Only rewrites the pickers: it neither reloads nor applies MarketingTime, so the user
            // must search or refresh to see the new range.
            switch (cmbSelectTime.SelectedIndex)
            {
                case 0://今日
                    dtpStartDate.SelectedDateTime = DateTime.Today;
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString(DateTimeFormatHelper.DateFormat2) + DateTimeFormatHelper.DateMaxTime);
                    break;
                case 1: //昨日
                    // The start bound for yesterday is taken from Now minus one day and then
                    // formatted and parsed again with DateFormat2; the end bound adds DateMaxTime
                    // to yesterday's date.
                    dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1).ToString(DateTimeFormatHelper.DateFormat2));
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.AddDays(-1).ToString(DateTimeFormatHelper.DateFormat2) + DateTimeFormatHelper.DateMaxTime);
                    break;
                case 2: //最近一个月
                    // AddMonths clamps to the end of the month, so a start on 31 March gives 28 or
                    // 29 February.
                    dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddMonths(-1).ToString(DateTimeFormatHelper.DateFormat2));
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString(DateTimeFormatHelper.DateFormat2) + DateTimeFormatHelper.DateMaxTime);
                    break;
                case 3: //最近半年
                    // Same pattern with six months back; the end bound is still the end of today.
                    dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddMonths(-6).ToString(DateTimeFormatHelper.DateFormat2));
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString(DateTimeFormatHelper.DateFormat2) + DateTimeFormatHelper.DateMaxTime);
                    break;
                case 4: //最近一年
                    // One year back; AddYears moves 29 February to 28 February in a year that is
                    // not a leap year.
                    dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddYears(-1).ToString(DateTimeFormatHelper.DateFormat2));
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString(DateTimeFormatHelper.DateFormat2) + DateTimeFormatHelper.DateMaxTime);
                    break;
            }
        }


        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Uses the same reload path as search, with the current picker values and sort index.
            ReloadData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, cmbSort.SelectedIndex);
        }


        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {

            string reportTitle = this.Title;
            // Refuses to print when there is no list or it has no rows.
            if (this.GoodsConsumptionModelList == null || this.GoodsConsumptionModelList.Count == 0)
            {
               MessageBoxHelper.ShowInformationMessageBox(Constants.NoDataPrint, "提示");
                return;
            }

            string dateRangeText = "";
            DateTime start = dtpStartDate.SelectedDateTime;
            DateTime end = dtpEndDate.SelectedDateTime;
            // The heading shows the picker values formatted with DateFormat, not the bounds of the
            // last load, so it can differ from the printed rows if the pickers changed after
            // loading.
            dateRangeText = "时间段: " + dtpStartDate.SelectedDateTime.ToString(DateTimeFormatHelper.DateFormat);
            dateRangeText = dateRangeText + " -- " + dtpEndDate.SelectedDateTime.ToString(DateTimeFormatHelper.DateFormat);

            // Prints the grid on A4 paper, using the window title as the report title and the date
            // range text as the subtitle line.
            PrintReportManager.PrintDataTableForA4(this.dataGrid, reportTitle, dateRangeText, "", false, true);
        }

        #endregion


    }
}
