/*
 * Shows one day's checkout bills and their totals, and lets the user export or print them. Each
 * trigger (window load, search, Enter in the date picker, refresh) calls LoadData_ with the picked
 * date. LoadData_ fetches and filters the bills on a worker task, then fills the summary labels on
 * the UI dispatcher. BillInfoModelList and IsBusyVisibility are the state that loading shares with
 * printing and with the busy indicator.
 */
namespace VeltaVia.Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;
    using FenteTia.Template;
    using GarviTro;
    using GarviTro.BLL.BillsManagement;
    using ElmeVia.Modules.MarketingTimeHelper;

    public partial class DailyBusinessStatisticsWindow : WindowBase
    {
        /// <summary>
        /// Set to Visible before each fetch and back to Collapsed on both the success and the error
        /// path.
        /// </summary>
        private Visibility _isBusyVisibility;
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
        /// Starts as an empty list, so printing before any load finds a count of 0 and shows the
        /// empty-data message.
        /// </summary>
        private List<bill_checkout_info> _billInfoModelList = new List<bill_checkout_info>();
        public List<bill_checkout_info> BillInfoModelList
        {
            get
            {
                return _billInfoModelList;
            }
            set
            {
                _billInfoModelList = value;
                this.OnPropertyChanged("BillInfoModelList");
            }
        }

        public DailyBusinessStatisticsWindow()
        {
            this.InitializeComponent();
        }

        private void winDailyBusinessStatistics_Loaded(object sender, RoutedEventArgs e)
        {
            dtpDate.SelectedDateTime = DateTime.Today;

            // Both arguments come from the same picked date. The second one goes through a
            // "yyyy-MM-dd" string, which drops the time of day, so 14:30 on a day becomes that
            // day's midnight. On load the date is Today, so both values are equal.
            LoadData_(dtpDate.SelectedDateTime, Convert.ToDateTime(dtpDate.SelectedDateTime.ToString("yyyy-MM-dd")));
        }

        private void LoadData_(DateTime sTime, DateTime eTime)
        {
            // GetMarketingTime is called with true for the range start and false for the range
            // end, and the converted values are used both for the query and for the filter below.
            sTime = MarketingTime.GetMarketingTime(sTime, true);
            eTime = MarketingTime.GetMarketingTime(eTime, false);
            IsBusyVisibility = Visibility.Visible;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    List<bill_checkout_info> billInfoModelList = BillsManager.Instance.GetTimeBillCheckoutInfoModelList(sTime, eTime);
                    // The filter keeps only bills whose create time lies strictly between the two
                    // bounds, so a bill stamped exactly at a bound is left out. The list is then
                    // sorted by create time for the grid.
                    BillInfoModelList = billInfoModelList.Where(x => x.t_create_time > sTime && x.t_create_time < eTime).OrderBy(x => x.t_create_time).ToList();
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        // Label updates touch UI controls, so they are queued on the dispatcher
                        // rather than run on the worker task.
                        lbOperationCount.Content = BillInfoModelList.Count().ToString();
                        // Sum over nullable values skips nulls and gives 0 for an empty list, so
                        // .Value shows "0.00" when no bill matches.
                        lbXSTotalMoney.Content = BillInfoModelList.Sum(x => x.f_receivable_money).Value.ToString("f2");
                        lbZLTotalMoney.Content = BillInfoModelList.Sum(x => x.f_change_money).Value.ToString("f2");
                        lbSSTotalMoney.Content = BillInfoModelList.Sum(x => x.f_actual_income_money).Value.ToString("f2");
                        lbYHTotalMoney.Content = BillInfoModelList.Sum(x => x.f_concessions_money).Value.ToString("f2");
                        IsBusyVisibility = Visibility.Collapsed;
                    }));
                }
                catch (Exception err)
                {
                    // The inner exception's message is preferred when there is one, because it
                    // usually holds the underlying cause.
                    string errMsg = err.InnerException == null ? err.Message : err.InnerException.Message;
                    QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "日营业额统计数据报错：" + errMsg, err);
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        IsBusyVisibility = Visibility.Collapsed;
                    }));
                }
            });
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // The export reads from the grid itself, so it writes whatever rows are currently
            // loaded.
            VeltaVia.Modules.Common.ExportDataHelper.ExportDataGridSaveAs(true, dataGrid, LoadingMask);
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("日营业额统计", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name + "执行了导出", 0);
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            LoadData_(dtpDate.SelectedDateTime, Convert.ToDateTime(dtpDate.SelectedDateTime.ToString("yyyy-MM-dd")));
        }

        private void dtpDate_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                LoadData_(dtpDate.SelectedDateTime, Convert.ToDateTime(dtpDate.SelectedDateTime.ToString("yyyy-MM-dd")));
            }
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            LoadData_(dtpDate.SelectedDateTime, Convert.ToDateTime(dtpDate.SelectedDateTime.ToString("yyyy-MM-dd")));
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string title = this.Title;
            // Printing is refused with a message when the list is null or empty; otherwise the
            // grid is printed on A4 under the window title.
            if (this.BillInfoModelList == null || this.BillInfoModelList.Count == 0)
            {
                MessageBoxHelper.Show("报表数据为空！", "提示");
            }
            else
            {
                VeltaVia.Modules.PrintHelper.PrintReportManager.PrintDataTableForA4(dataGrid, title, "", "", false, true);
            }
        }
    }
}
