/*
 * Shows a store revenue report window: two combo boxes and a pair of date pickers choose a time
 * range, a search rebuilds a read-only data grid from DataSource and lstHeaders, and an export
 * button saves that grid. Loading fills both combo lists, sets the pickers to today, and runs the
 * same search the button does. The search clears the host panel, marks the window busy, and starts
 * a task that only posts LoadData and the grid rebuild back to the UI dispatcher, where the busy
 * flags are cleared. GetStatisticsMethod gathers shift, bill, payment, member and recharge records
 * in the picked range into fields and turns their timestamps into sorted day or month labels.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using QuaviNex.Log;
using ElmeVia.Modules;
using BelleRa;
using FenteTia.Template;
using GarviTro;
using VeltaVia.Models.DataGrids;
using VeltaVia.Models.DataGrids.Themes;
using VeltaVia.Modules;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry
{
    /// <summary>
    /// StoreRevenueStatementWindow.xaml 的交互逻辑
    /// </summary> 
    public partial class StoreRevenueStatementWindow : WindowBase
    {
        /// <summary>
        /// 忙碌加载
        /// </summary>
        private Visibility _IsBusyVisibility = Visibility.Visible;
        /// <summary>
        /// Window-level busy flag raised through OnPropertyChanged; it is separate from
        /// viewMode.IsBusyVisibility, and the search code sets both.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return _IsBusyVisibility; }
            set
            {
                _IsBusyVisibility = value;
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }
        #region 声明模型
        private ViewMode viewMode = new ViewMode();//模型实例化
        /// <summary>
        /// These seven lists are overwritten on each GetStatisticsMethod call, so they hold only
        /// records from the most recently picked range.
        /// </summary>
        private List<emp_shift> ShiftInfoList = new List<emp_shift>();//班次信息
        private List<bill_checkout_info> BillCheckoutInfos = new List<bill_checkout_info>();//结账结果
        private List<bill_order_data> BillOrderDatas = new List<bill_order_data>();
        private List<bill_payment> BillPayments = new List<bill_payment>();
        private List<mem_data> MemDatas = new List<mem_data>();
        private List<mem_recharge_record> MemRechargeRecords = new List<mem_recharge_record>();
        private List<mem_recharge_time_record> MemRechargeTimeRecords = new List<mem_recharge_time_record>();
        public decimal m_mianDanMoney = 0.0m;
        #endregion

        /// <summary>
        /// Replaced by a fresh grid on each loadDataDataGrid call; export always works on whichever
        /// grid was built last.
        /// </summary>
        private DataGridTitleSpan ViewGrid = new DataGridTitleSpan();

        /// <summary>
        /// 导出报表的数据源，后端代码可以直接修改
        /// </summary>
        DataTable DataSource = null;
        /// <summary>
        /// Column definitions for the grid; AddColumnDynamic sorts a copy by ColmunIndex, so this
        /// list's own order is left as it is.
        /// </summary>
        List<HeaderTemplate> lstHeaders = null;

        /// <summary>
        /// 构造器
        /// </summary>
        public StoreRevenueStatementWindow()
        {
            InitializeComponent();
            //模型绑定
            viewMode = new ViewMode();
            // The field is reassigned just above, so the DataContext and the viewMode instance
            // that later busy updates write to are one and the same object.
            DataContext = viewMode;

        }

        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void ZenrarenWindow_Loaded(object e, RoutedEventArgs i)
        {
            viewMode.IsBusyVisibility = Visibility.Visible;

            #region 初始化
            //添加表格列标题
            loadDataDataGrid();
            //加载统计周期数据
            loadedStatisticsPeriod();
            //加载统计项目数据
            loadedSelectData();

            // Same range as the 今日 entry, midnight today to 23:59:59.999, set after both lists are
            // filled so the search below starts from this range.
            dtpStartDate.SelectedDateTime = System.DateTime.Today;
            dtpEndDate.SelectedDateTime = Convert.ToDateTime(System.DateTime.Today.ToString("yyyy-MM-dd 23:59:59.999"));

            // The marketing-time adjustment runs last on both ends, with true for the start and
            // false for the end, just as in the selection handler.
            dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);

            // Runs the same search as the button; the null sender and args are never read by
            // BtnSearch_Click.
            BtnSearch_Click(null, null);
            #endregion
        }

        #region 统计周期区域
        /// <summary>
        /// 加载统计周期
        /// </summary>
        public void loadedStatisticsPeriod()
        {
            ZenrarenComboBoxStatistics.Items.Add("今日");
            ZenrarenComboBoxStatistics.Items.Add("昨日");
            ZenrarenComboBoxStatistics.Items.Add("上月");
            ZenrarenComboBoxStatistics.SelectedIndex = 0;
        }

        /// <summary>
        /// 选择统计项目后自动加载统计日期时间
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void zenrarenComboBoxStatistics_SelectionChanged(object e, SelectionChangedEventArgs i)
        {
            // The range is taken from ZenrarenComboBoxSelectData's selected item whichever combo
            // raises the event; with nothing selected it falls back to 今日.
            string SelectValue = ZenrarenComboBoxSelectData.SelectedItem == null ? "今日" : ZenrarenComboBoxSelectData.SelectedItem.ToString();
            switch (SelectValue)
            {
                case "今日":
                    dtpStartDate.SelectedDateTime = DateTime.Today;
                    // End of day is built as text and parsed back, giving today's date at
                    // 23:59:59.999.
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59" + ".999");
                    break;
                case "昨日":
                    dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd 23:59:59.999"));
                    break;
                case "前日":
                    dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-2).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-2).ToString("yyyy-MM-dd 23:59:59.999"));
                    break;
                case "本周":
                    // DayOfWeek formatted with "d" is 0 for Sunday through 6 for Saturday. For a
                    // Wednesday (3), the offset is -((3 + 6) % 7) = -2, and for a Sunday it is -6,
                    // which gives Monday of the same week at midnight.
                    dtpStartDate.SelectedDateTime = DateTime.Parse((DateTime.Now.AddDays(-((Convert.ToInt32(System.DateTime.Now.DayOfWeek.ToString("d")) + 6) % 7))).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59" + ".999");
                    break;
                case "上周":
                    // On a Wednesday (3) the offset is ((3 + 6) % 7 + 1) = 3, so the start is 1 -
                    // 3 - 7 = -9 days (last Monday) and the end below is 0 - 3 = -3 days (last
                    // Sunday); on a Sunday the offset is 7, giving -13 and -7.
                    dtpStartDate.SelectedDateTime = DateTime.Parse((DateTime.Now.AddDays(Convert.ToDouble(1 - ((Convert.ToInt16(System.DateTime.Now.DayOfWeek) + 6) % 7 + 1)) - 7)).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = DateTime.Parse((DateTime.Now.AddDays(Convert.ToDouble(0 - ((Convert.ToInt16(System.DateTime.Now.DayOfWeek) + 6) % 7 + 1)))).ToString("yyyy-MM-dd 23:59:59.999"));
                    break;
                case "本月":
                    // The "yyyy-MM-01" format keeps year and month and writes the day as a literal
                    // 01, so the start is midnight on the first of the current month.
                    dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01"));
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59" + ".999");
                    break;
                case "上月":
                    dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddMonths(-1).ToString("yyyy-MM-01"));
                    // The end is the first of the current month minus one day, which lands on the
                    // last day of the previous month whatever its length, then set to
                    // 23:59:59.999.
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddDays(-1).ToString("yyyy-MM-dd") + " 23:59:59" + ".999");
                    break;
                // Unknown labels leave the pickers unchanged, but the adjustment below still runs
                // on their current values.
                default:
                    break;
            }

            // Applied after every case so both ends always pass through the same marketing-time
            // adjustment as on load.
            dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
        }
        #endregion

        #region 统计项目区域
        /// <summary>
        /// 加载统计项目
        /// </summary>
        public void loadedSelectData()
        {
            // Seven fixed labels; each must match a case in the selection handler exactly, or the
            // pickers keep their earlier range.
            ZenrarenComboBoxSelectData.Items.Add("今日");
            ZenrarenComboBoxSelectData.Items.Add("昨日");
            ZenrarenComboBoxSelectData.Items.Add("前日");
            ZenrarenComboBoxSelectData.Items.Add("本周");
            ZenrarenComboBoxSelectData.Items.Add("上周");
            ZenrarenComboBoxSelectData.Items.Add("本月");
            ZenrarenComboBoxSelectData.Items.Add("上月");

            ZenrarenComboBoxSelectData.SelectedIndex = 0;
        }

        #endregion
        #region 统计数据
        /// <summary>
        /// 查询数据
        /// </summary>
        private void BtnSearch_Click(object e, RoutedEventArgs i)
        {
            IsBusyVisibility = Visibility.Visible;

            // loadDataDataGrid adds a new grid to this panel on every call, so the old one is
            // removed first; otherwise grids would stack up.
            spDataGrid.Children.Clear();
            viewMode.IsBusyVisibility = Visibility.Collapsed;

            #region 修改查询统计数据
            #region 加载订单统计数据
            // viewMode's flag is collapsed and then made visible again at once, so it ends visible
            // until the dispatched work clears it.
            viewMode.IsBusyVisibility = Visibility.Visible;
            //获取班次账期
            System.Threading.Tasks.Task.Factory.StartNew(() => GetTotalCalculationRecords());
            #endregion
            #endregion
        }
        #endregion

        /// <summary>
        /// 获取统计时间段：读取开始、结束时间内的班次、结账、订单、付款、会员、充值和计时充值数据，
        /// 返回有数据的日期（按月统计时为月份）
        /// </summary>
        private List<string> GetStatisticsMethod()
        {
            // Both ends are inclusive in the in-memory filters below; shifts and members are
            // fetched in full and then filtered here, while the other five lists are fetched by
            // range.
            DateTime startTime = this.dtpStartDate.SelectedDateTime;
            DateTime endTime = this.dtpEndDate.SelectedDateTime;
            ShiftInfoList = GarviTro.BLL.EmployeeManagement.ShiftManager.Instance.GetShiftModelList().Where(p => p.t_start_time >= startTime && p.t_start_time <= endTime).ToList();
            BillCheckoutInfos = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetTimeBillCheckoutInfoModelList(startTime, endTime);
            BillOrderDatas = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetTimeBillOrderDataModelList(startTime, endTime);
            BillPayments = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetTimeBillPaymentModelList(startTime, endTime);
            MemDatas = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getAllZLList().Where(p => p.t_create_time >= startTime && p.t_create_time <= endTime).ToList();
            MemRechargeRecords = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getTimeHyczModelList(startTime, endTime);
            MemRechargeTimeRecords = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetTimeRechargeModelList(startTime, endTime);
            // "月" gives one label per month ("yyyy-MM"), every other choice one per day.
            string format = (ZenrarenComboBoxStatistics.SelectedItem != null && ZenrarenComboBoxStatistics.SelectedItem.ToString() == "月") ? "yyyy-MM" : "yyyy-MM-dd";
            // Records with a null timestamp are skipped, so they add no label.
            List<DateTime> times = new List<DateTime>();
            times.AddRange(ShiftInfoList.Select(p => p.t_start_time));
            times.AddRange(BillCheckoutInfos.Where(p => p.t_create_time.HasValue).Select(p => p.t_create_time.Value));
            times.AddRange(BillOrderDatas.Select(p => p.t_pay_time));
            times.AddRange(BillPayments.Select(p => p.t_time));
            times.AddRange(MemDatas.Where(p => p.t_create_time.HasValue).Select(p => p.t_create_time.Value));
            times.AddRange(MemRechargeRecords.Where(p => p.t_pay_time.HasValue).Select(p => p.t_pay_time.Value));
            times.AddRange(MemRechargeTimeRecords.Where(p => p.t_pay_time.HasValue).Select(p => p.t_pay_time.Value));
            // Labels are year-first and zero-padded, so a plain string sort is chronological;
            // Distinct collapses many records on one day to one label, and a range with no records
            // returns an empty list.
            return times.Select(t => t.ToString(format)).Distinct().OrderBy(t => t).ToList();
        }

        /// <summary>
        /// 统计数据：在界面线程上生成数据表并显示
        /// </summary>
        private void GetTotalCalculationRecords()
        {
            // LoadData reads the pickers, so the table is built on the UI dispatcher.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                // Background priority lets higher-priority work such as rendering the busy
                // indicator run first; loadDataDataGrid follows LoadData because it binds whatever
                // DataSource and lstHeaders hold at that moment.
                LoadData();
                loadDataDataGrid();
                // Both busy flags are cleared only after the grid is rebuilt, on the same
                // dispatcher call.
                IsBusyVisibility = Visibility.Collapsed;
                viewMode.IsBusyVisibility = Visibility.Collapsed;
            }));
        }
        /// <summary>
        /// 加载列标题
        /// </summary>
        private void loadDataDataGrid()
        {
            try
            {
                // A new grid is created on every call rather than reusing the old one, which
                // BtnSearch_Click has already removed from the panel.
                ViewGrid = new DataGridTitleSpan();
                ViewGrid.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                ViewGrid.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                ViewGrid.IsReadOnly = true;
                ViewGrid.FontSize = 16;
                // Size is copied from the panel once, as fixed values, so the grid does not follow
                // later resizes of spDataGrid.
                ViewGrid.Width = spDataGrid.ActualWidth;
                ViewGrid.Height = spDataGrid.ActualHeight - 10;
                // The grid is added before columns and data; if lstHeaders or DataSource is still
                // null, the failure below leaves this empty grid in the panel.
                spDataGrid.Children.Add(ViewGrid);
                AddColumnDynamic(ViewGrid, lstHeaders);

                ViewGrid.ItemsSource = DataSource.DefaultView;
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when there is one; the exception is
                // logged and not rethrown.
                string Error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;

                LogHelper.WriteErrorLog(typeof(StoreRevenueStatementWindow), "弹窗关闭" + Error, ex);
            }
        }
        /// <summary>
        /// 动态创建列
        /// </summary>
        /// <param name="dg"></param>
        /// <param name="headers"></param>
        private void AddColumnDynamic(DataGrid dg, List<HeaderTemplate> headers)
        {
            // Columns are cleared first so repeated calls on the same grid never duplicate them.
            dg.Columns.Clear();
            // Columns appear in ColmunIndex order. OrderBy is stable, so headers with equal ColmunIndex keep
            // their list order.
            headers = headers.OrderBy(x => x.ColmunIndex).ToList();
            foreach (var header in headers)
            {
                DataGridTextColumn dgStateColumn = new DataGridTextColumn();
                dgStateColumn.Header = header.HeaderName;

                System.Windows.Data.Binding b = new System.Windows.Data.Binding();
                // When the source is a DataView, each row is a DataRowView, whose columns resolve
                // as binding properties, so PropertyName must match a column name.
                b.Path = new PropertyPath(header.PropertyName);

                if (!string.IsNullOrEmpty(header.PropertyFormat))//判断是否有转换格式
                {
                    // Trimmed so surrounding spaces in the stored format do not end up in the
                    // displayed text.
                    b.StringFormat = header.PropertyFormat.Trim();
                }

                dgStateColumn.Binding = b;
                DataGridLengthUnitType ColmunType = DataGridLengthUnitType.Auto;//定义类型
                double Width = 0;
                // "Star" maps to a fixed pixel width and "Auto" to a proportional star width; any
                // other value leaves an Auto column.
                if (header.ColmunUnitType == "Star")
                {
                    ColmunType = DataGridLengthUnitType.Pixel;
                    Width = header.ColmunWidth;
                }
                else if (header.ColmunUnitType == "Auto")
                {
                    // ColmunWidth acts as a weight here: a column with 2 gets twice the share of
                    // one with 1.
                    ColmunType = DataGridLengthUnitType.Star;
                    Width = header.ColmunWidth;
                }
                // Negative widths are clamped to zero before DataGridLength is built.
                if (Width < 0)
                { Width = 0; }
                dgStateColumn.Width = new DataGridLength(Width, ColmunType);
                // Every column gets a 50-pixel floor, whatever its unit type.
                dgStateColumn.MinWidth = 50;
                dg.Columns.Add(dgStateColumn);
            }
        }
        /// <summary>
        /// 导出单张表
        /// </summary>        
        private void btnExport_Click(object e, RoutedEventArgs i)
        {
            // Exports the grid currently held in ViewGrid, so it reflects the last completed
            // search.
            ExportDataHelper.ExportDataGridSaveAs(true, ViewGrid, LoadingMask);
            // The export is recorded under the current user's v_name after the export call
            // returns.
            SystemLogger.InsertLoggerToSystem("数据导出", Modules.StaticVariables.PublicVariables.CurrentUser.v_name + "报表中心--门店收入统计", 0);
        }

    }
}
