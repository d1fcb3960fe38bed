/*
 * Shows an operating-statistics report for a chosen time range in a grid built at run time, and
 * lets the user export it to Excel or print it. On load, the combo box gets its range presets, and
 * choosing one fills the start and end pickers. RefreshReport then hands LoadDataGrid to the UI
 * dispatcher. LoadDataGrid asks the view model to load data for the picker range, creates a fresh
 * grid sized to spDataGrid, builds its columns from the view model's Headers1 and binds
 * DataSource.DefaultView. The DataGridView field always points at the latest grid, and the export
 * and print handlers read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Shapes;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.Labels;
using FenteTia.Template;
using CalneZa.UI;
using VeltaVia.Models.DataGrids;
using VeltaVia.Models.DataGrids.Themes;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms;
using QuaviNex.Log;
using ElmeVia.Modules.LogManager;
using ElmeVia.Modules.MarketingTimeHelper;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry
{
    /// <summary>
    /// DailyBusinessStatisticsAllWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DailyBusinessStatisticsAllWindow : WindowBase
    {
        /// <summary>
        /// View model that is also the DataContext; it holds the busy-indicator visibility, the
        /// column headers and the loaded DataSource.
        /// </summary>
        private ViewMode _DailyBusinessStatisticsAllWindow = new ViewMode();
        /// <summary>
        /// Starts as an empty grid with no ItemsSource, so an export before the first load reaches
        /// the "no data" warning.
        /// </summary>
        private DataGridTitleSpan DataGridView = new DataGridTitleSpan();

        public DailyBusinessStatisticsAllWindow()
        {
            InitializeComponent();
            _DailyBusinessStatisticsAllWindow = new ViewMode();
            // Bindings in the markup, such as the busy indicator, resolve against this view model
            // instance.
            this.DataContext = _DailyBusinessStatisticsAllWindow;
        }

      

        /// <summary>
        /// 加载营业统计
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The presets are filled first, so the pickers already hold a range when RefreshReport
            // reads them.
            loadedSelectData();
            _DailyBusinessStatisticsAllWindow.IsBusyVisibility = Visibility.Visible;
            RefreshReport();
           
        }
        /// <summary>
        /// 绑定下拉框
        /// </summary>
        public void loadedSelectData() 
        {
            
             // Item order matters: index 0 is the custom preset selected below, and the selection
             // handler matches these exact strings.
             ZenrarenComboBoxSelectData.Items.Add("自定义");
             ZenrarenComboBoxSelectData.Items.Add("昨日统计");
            ZenrarenComboBoxSelectData.Items.Add("前日统计");
            ZenrarenComboBoxSelectData.Items.Add("本周统计");
            ZenrarenComboBoxSelectData.Items.Add("上周统计");
            ZenrarenComboBoxSelectData.Items.Add("本月统计");
            ZenrarenComboBoxSelectData.Items.Add("上月统计");
            // Moving from no selection to index 0 raises SelectionChanged, which sets the custom
            // range.
            ZenrarenComboBoxSelectData.SelectedIndex = 0;
        }
        #region 数据表格动态生成
        /// <summary>
        /// Rebuilds every column from scratch. Columns are cleared first, so calling this again
        /// does not duplicate them.
        /// </summary>
        private void MakeDataGridTable(DataGrid dg, List<HeaderTemplate> _Headers)
        {
            dg.Columns.Clear();
            // OrderBy returns a new sorted list, so the caller's Headers1 list keeps its order.
            // Headers with equal ColmunIndex keep their original relative order.
            _Headers = _Headers.OrderBy(e => e.ColmunIndex).ToList();
            foreach (var item in _Headers)
            {
                DataGridTextColumn dgTextColmun = new DataGridTextColumn();
                dgTextColmun.Header = item.HeaderName;
                Binding MyBinding = new Binding();
                MyBinding.Path = new PropertyPath(item.PropertyName);
                // An empty or null PropertyFormat leaves the binding unformatted. Otherwise the
                // trimmed text becomes StringFormat.
                if (!string.IsNullOrEmpty(item.PropertyFormat))
                {
                    MyBinding.StringFormat = item.PropertyFormat.Trim();
                }
                dgTextColmun.Binding = MyBinding;
                // Only "Pixel" and "Star" use ColmunWidth. Any other unit type gives an Auto
                // column and ignores the width. For example, "Star" with width 2 gives a 2*
                // column.
                DataGridLengthUnitType colType = DataGridLengthUnitType.Auto;
                double colVal = 0;
                if (item.ColmunUnitType == "Pixel")
                {
                    colType = DataGridLengthUnitType.Pixel;
                    colVal = item.ColmunWidth;
                }
                else if (item.ColmunUnitType == "Star")
                {
                    colType = DataGridLengthUnitType.Star;
                    colVal = item.ColmunWidth;
                }
                // A negative width is clamped to 0 before the DataGridLength is built. The
                // 50-pixel minimum set next still applies.
                if (colVal < 0)
                    colVal = 0;
                dgTextColmun.Width = new DataGridLength(colVal, colType);
                dgTextColmun.MinWidth = 50; //设置所有列的最小宽度
                dg.Columns.Add(dgTextColmun);
            }
        }
        #endregion

        private void RefreshReport()
        {
            spDataGrid.Children.Clear();
            _DailyBusinessStatisticsAllWindow.IsBusyVisibility = Visibility.Collapsed;
            _DailyBusinessStatisticsAllWindow.IsBusyVisibility = Visibility.Visible;
          
                             // The task only posts work back to the dispatcher, so LoadDataGrid
                             // and the grid creation still run on the UI thread. Background
                             // priority lets pending rendering, including the busy indicator,
                             // happen first.
                             Task.Factory.StartNew(() =>
                {//Invoke需要在主线程执行的代码
                    Application.Current.Dispatcher.BeginInvoke(
                            System.Windows.Threading.DispatcherPriority.Background,
                            new Action(() =>
                            {
                                // Cleared again inside the queued action so the panel is empty
                                // right before the new grid is added.
                                spDataGrid.Children.Clear();
                                LoadDataGrid();
                                _DailyBusinessStatisticsAllWindow.IsBusyVisibility = Visibility.Collapsed;
                            })
                           );
                });
         
            
        }
        /// <summary>
        /// 搜索列表
        /// </summary>
        private void LoadDataGrid()
        {
            try
            {
                // The field is replaced before the query runs. If the load throws, DataGridView is
                // a grid with no ItemsSource, and export then shows its warning.
                DataGridView = new DataGridTitleSpan();
                _DailyBusinessStatisticsAllWindow.loadDailyBusinessStatisticsAllWindow(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime);
                DataGridView.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                DataGridView.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                DataGridView.IsReadOnly = true;
                DataGridView.FontSize = 16;
                // Sizes come from the panel's laid-out ActualWidth and ActualHeight. The grid is
                // 70 units shorter than the panel.
                DataGridView.Width = spDataGrid.ActualWidth;
                DataGridView.Height = spDataGrid.ActualHeight - 70;
                spDataGrid.Children.Add(DataGridView);
                MakeDataGridTable(DataGridView, _DailyBusinessStatisticsAllWindow.Headers1);
                DataGridView.ItemsSource = _DailyBusinessStatisticsAllWindow.DataSource.DefaultView;
            }
            catch (Exception ex)
            {
                // The log message uses the inner exception's message when one exists; the full
                // exception is passed along as well. Errors are logged, not rethrown.
                string EX = ex.InnerException == null
                            ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "实例化界面错误@@！" + EX, ex);
            }
        }
        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            RefreshReport();
        }
        #region 导出Excel
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Both a missing grid and a grid whose load failed before binding are treated as
            // having nothing to export.
            if (DataGridView == null || DataGridView.ItemsSource == null)
            {
                MessageBoxHelper.ShowWarning("当前无数据可供导出！");
                return;
            }
            ExportDataHelper.ExportDataGridSaveAs(true, DataGridView, LoadingMask);
            // The system log entry names the current user and is written once the export call
            // returns.
            SystemLogger.InsertLoggerToSystem("数据导出", PublicVariables.CurrentUser.v_name + "将营业统计导出到了Excel表格", 0);
        }
        #endregion
        /// <summary>
        /// 时间统计类型，对列表进行过滤
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection is treated as the custom preset.
            var selectValue = ZenrarenComboBoxSelectData.SelectedItem == null ? "自定义" : ZenrarenComboBoxSelectData.SelectedItem.ToString();
            switch (selectValue)
            {
                case "自定义":
                    // Custom covers today from 00:00 to 23:59.
                    dtpStartDate.SelectedDateTime = DateTime.Today;
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59");
                    break;
                case "昨日统计":
                    // For yesterday and the day before, start and end are both set to that day's
                    // 00:00.
                    dtpStartDate.SelectedDateTime = DateTime.Parse((DateTime.Now.AddDays(-1)).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = DateTime.Parse((DateTime.Now.AddDays(-1)).ToString("yyyy-MM-dd 00:00"));
                    break;
                case "前日统计":
                    dtpStartDate.SelectedDateTime = DateTime.Parse((DateTime.Now.AddDays(-2)).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = DateTime.Parse((DateTime.Now.AddDays(-2)).ToString("yyyy-MM-dd 00:00"));
                    break;
                case "本周统计":
                    // DayOfWeek counts Sunday as 0, so the week starts on Sunday. On a Wednesday
                    // (3), the start is today minus 3 days at 00:00 and the end is today at 23:59.
                    dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(0 - Convert.ToInt16(DateTime.Now.DayOfWeek)).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = DateTime.Parse((DateTime.Today).ToString("yyyy-MM-dd") + " 23:59");
                    break;
                case "上周统计":
                    // On a Wednesday, the start is today minus 10 days (the previous Sunday) and
                    // the end is today plus 6 minus 3 minus 7, that is minus 4 days (the previous
                    // Saturday), at 23:59.
                    dtpStartDate.SelectedDateTime = DateTime.Parse((DateTime.Now.AddDays(0 - Convert.ToInt16(DateTime.Now.DayOfWeek) - 7)).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = DateTime.Parse((DateTime.Now.AddDays(6 - Convert.ToInt16(DateTime.Now.DayOfWeek) - 7)).ToString("yyyy-MM-dd 23:59"));
                    break;
                case "本月统计":
                    // The literal "1" in the format string forces day 1 of the current month.
                    dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-1"));
                    dtpEndDate.SelectedDateTime = DateTime.Parse((DateTime.Today).ToString("yyyy-MM-dd") + " 23:59");
                    break;
                case "上月统计":
                    dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddMonths(-1).ToString("yyyy-MM-1"));
                    // The end is the first of the current month minus one day, at 23:59, so it
                    // lands on the last day of the previous month whatever its length.
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Parse(DateTime.Now.ToString("yyyy-MM-1")).AddDays(-1).ToString("yyyy-MM-dd") + " 23:59");
                    break;
                default:
                    break;
            }
            // Every branch falls through to here, so both pickers always end up with values
            // adjusted by GetMarketingTime: true for the start, false for the end.
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
           
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
        }
        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string title = this.Title;
            string searchContent = "";

            // The printed header repeats the picker range to the minute, so the printout shows the
            // range that was queried.
            searchContent = "开始时间：" + dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm");
            searchContent += "    结束时间：" + dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm");

            // The window title read above is replaced by this fixed report title before printing.
            title = "营业统计.合计";
            PrintReportManager.PrintDataTableForA4(DataGridView, title, searchContent, "", false, true);
        }

        
    }
}
