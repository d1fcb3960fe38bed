/*
 * Shows a ranked list of sales records for a chosen date range in a WPF window, fetching and
 * sorting them off the UI thread. Window load, the search button, the reload button and Enter in
 * the name box all call LoadGridData with the two date pickers and the sort combo's index. The
 * preset time combo only moves the pickers and does not reload. LoadGridData fills
 * GoodsConsumptionModelList, which print then reads, and hands the summary labels and the busy
 * mask back to the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Threading.Tasks;
using FenteTia.Controls.DataGrids;
using GarviTro.BLL.BillsManagement;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using ElmeVia.Modules.MarketingTimeHelper;
using VeltaVia.Modules;
using VeltaVia.Modules.StaticVariables;
using FenteTia.Template;


namespace VeltaVia.Views.BackgroundViews.ReportsCenter.DataRankingList
{
    /// <summary>    
    /// 商品销售排行
    /// </summary>    
    public partial class ServerConsumerRankings :WindowBase
    {

        #region public ServerConsumerRankings()
        /// <summary>        
        /// 构造函数    
        /// </summary>        
        public ServerConsumerRankings()
        {
            // The list is created before the XAML loads, so the print check starts from an empty
            // list rather than null.
            _GoodsConsumptionModelList = new List<GoodsConsumerRankModel>();
            InitializeComponent();
        }

        #endregion 公开属性函数

        #region 附加属性

        /// <summary>
        /// Set to Visible at the start of each load and to Collapsed on the dispatcher when the
        /// load finishes or fails; the setter raises a change notification for the mask binding.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get
            {
                return this._isBusyVisibility;
            }
            set
            {
                this._isBusyVisibility = value;
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        /// The mask starts out visible and is hidden once a load completes or fails.
        /// </summary>
        private Visibility _isBusyVisibility = Visibility.Visible;

        #endregion 附加属性

        #region 公开函数

        /// <summary>
        /// Replaced as a whole on each load, first with the raw result and then with the sorted
        /// copy, raising a change notification both times.
        /// </summary>
        public List<GoodsConsumerRankModel> GoodsConsumptionModelList
        {
            get
            {
                return _GoodsConsumptionModelList;
            }
            set
            {
                _GoodsConsumptionModelList = value;
                this.OnPropertyChanged("GoodsConsumptionModelList");
            }
        }

        #endregion 公开函数

        #region 私有函数

        private List<GoodsConsumerRankModel> _GoodsConsumptionModelList;

        /// <summary>
        /// Runs when the window loads: sets a range from today's midnight to 23:59:59 and adjusts
        /// both ends with MarketingTime.GetMarketingTime. The start passes true and the end passes
        /// false. The first load uses the adjusted values.
        /// </summary>
        void WinAttendanceCount_Loaded(object sender, RoutedEventArgs e)
        {
            this.dtpStartDate.SelectedDateTime = DateTime.Today;

            // The formatted string carries 23时59分59秒 as its time part, so the end picker is set to
            // the last second of today.
            this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy年MM月dd日 23时59分59秒"));

            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
            this.LoadGridData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, cmbSort.SelectedIndex);
        }



        /// <summary>
        /// startDate and endDate are captured by value, so later picker changes do not affect a
        /// load already running.
        /// </summary>
        private void LoadGridData(DateTime startDate, DateTime endDate, int index)
        {
            IsBusyVisibility = Visibility.Visible;
            // The fetch and sort run on a pool thread, so the window stays responsive while the
            // busy mask is shown.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    GoodsConsumptionModelList = BillsManager.Instance.GetServerConsumerRankingsModelList(startDate, endDate);

                    // Sort index 0 ranks by GoodsConsumerAmount and any other index ranks by
                    // GoodsConsumerMoney, both descending. For example, with index 1 and money
                    // values 5 and 20, the row with 20 comes first.
                    if (index == 0)
                    {
                        GoodsConsumptionModelList =
                            GoodsConsumptionModelList.OrderByDescending(c => c.GoodsConsumerAmount).ToList();
                    }
                    else
                    {
                        GoodsConsumptionModelList =
                            GoodsConsumptionModelList.OrderByDescending(c => c.GoodsConsumerMoney).ToList();
                    }
                    // The labels belong to the UI thread, so they are written through the
                    // dispatcher rather than from the task.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
                    {
                        lbOperationCount.Content = GoodsConsumptionModelList.Count().ToString();
                        // The "N2" format gives two decimals with group separators, so a sum of
                        // 1234.5 shows as 1,234.50 under an English culture.
                        lbTotalAmount.Content = GoodsConsumptionModelList.Sum(c => c.GoodsConsumerAmount).ToString("N2");
                        lbTotalMoney.Content= GoodsConsumptionModelList.Sum(c => c.GoodsConsumerMoney).ToString("N2");
                        IsBusyVisibility = Visibility.Collapsed;
                    }));
                }

                catch (Exception ex)
                {
                    // If the load throws, the error is logged and the loading mask is hidden
                    // through the dispatcher so the window stays usable.
                    string msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(),
                        "商品销售排行数据加载发生异常-->" + msg, ex);
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
                    {
                        IsBusyVisibility = Visibility.Collapsed;
                    }));
                }
            });
        }

        #endregion 私有函数

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Export works from what dataGrid shows and passes LoadingMask along; the call is
            // followed by a system log entry naming the current user.
            ExportDataHelper.ExportDataGridSaveAs(true, dataGrid, LoadingMask);
            SystemLogger.InsertLoggerToSystem(@"商品销售排行导出数据", PublicVariables.CurrentUser.v_name + "导出会员数据", 0);
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            LoadGridData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, cmbSort.SelectedIndex);
        }

        private void txtMemberName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                LoadGridData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, cmbSort.SelectedIndex);
            }
        }

        /// <summary>
        /// Only moves the pickers; the user still has to search or reload to see the new range.
        /// </summary>
        private void cmbSelectTime_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while the XAML is still being built, before the pickers
            // exist, so the method returns early in that case.
            if (dtpStartDate == null || dtpEndDate == null)
            {
                return;
            }
            switch (cmbSelectTime.SelectedIndex)
            {
                case 0://今天
                    this.dtpStartDate.SelectedDateTime = DateTime.Today;
                    // Each end time is built by appending 23:59:59 to a date-only string, which
                    // makes the range cover the whole final day.
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("MM/dd/yyyy") + " 23:59:59");
                    break;
                case 1://昨天
                    // Formatting to a date alone and parsing it back drops the time of day. For
                    // example, yesterday at 15:20 becomes yesterday at 00:00. An index outside 0
                    // to 4 leaves both pickers unchanged.
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1).ToString("MM/dd/yyyy"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.AddDays(-1).ToString("MM/dd/yyyy") + " 23:59:59");
                    break;
                case 2://最近一个月
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddMonths(-1).ToString("MM/dd/yyyy"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("MM/dd/yyyy") + " 23:59:59");
                    break;
                case 3://最近六个月
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddMonths(-6).ToString("MM/dd/yyyy"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("MM/dd/yyyy") + " 23:59:59");
                    break;
                case 4://最近一年
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddYears(-1).ToString("MM/dd/yyyy"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("MM/dd/yyyy") + " 23:59:59");
                    break;
            }
        }

        private void ButtonReload_Click(object sender, RoutedEventArgs e)
        {
            LoadGridData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, cmbSort.SelectedIndex);

        }

        /// <summary>
        /// 商品销售排行打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string title = this.Title;
            // Printing is refused with a message when the last load produced no rows or a null
            // list.
            if (this.GoodsConsumptionModelList == null || this.GoodsConsumptionModelList.Count == 0)
            {
                MessageBoxHelper.ShowMessage("当前查询条件列表数据为空，请重新查询再打印!");
                return;
            }

            #region 搜素条件
            // The printed condition shows only the day part of each picker, so times such as
            // 23:59:59 do not appear in it.
            string serchCondition = "";
            var TempTimeStart = dtpStartDate.SelectedDateTime;
            var TempTimeEnd = dtpEndDate.SelectedDateTime;
            serchCondition = "开始日期：" + dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd");
            serchCondition = serchCondition + "  结束日期：" + dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd");
            #endregion

            PrintReportManager.PrintDataTableForA4(dataGrid, title, serchCondition, "", false, true);

        }
    }
}
