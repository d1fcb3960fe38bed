/*
 * Builds a per-employee commission summary for a date range and shows it in a grid with column
 * totals in labels. On load, the employee picker list is filled with an "all" entry (pk -1)
 * followed by every employee, the range is set from the first of this month to now, and a search
 * runs. A search shows the busy indicator and starts a task that posts LoadedStaffCommissionList
 * back to the UI dispatcher; that method fetches the records, groups them by staff pk and type
 * into DataGridPaySetting rows, and fills the footer labels. Export and print work from the grid's
 * current rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Template;
using VeltaVia.Modules.Common;
using ElmeVia.Modules.MarketingTimeHelper;
using System.Collections.ObjectModel;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeSalary;
using GarviTro.BLL.EmployeeManagement;
using GarviTro;
using VeltaVia.Modules.StaticVariables;
using System.Threading.Tasks;
using VeltaVia.Modules.LogManager;
using QuaviNex.Log;
using VeltaVia.Modules.PrintHelper;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    /// <summary>
    /// 提成统计汇总界面
    /// </summary>
    public partial class EmployeeComCollectWindow : WindowBase
    {
        #region 视图访问器
        /// <summary>
        /// Starts visible so the busy indicator covers the window until the first load posted by
        /// WindowEvent hides it.
        /// </summary>
        private Visibility _isBusyVisibility = Visibility.Visible;

        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            set 
            { 
                _isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility"); 
            }
        }

        private ObservableCollection<DataGridPaySetting> _dataList = new ObservableCollection<DataGridPaySetting>();

        public ObservableCollection<DataGridPaySetting> DataLists
        {
            get { return _dataList; }
            set { _dataList = value; OnPropertyChanged("DataLists"); }
        }

        private DataGridPaySetting _dataModel = new DataGridPaySetting();

        public DataGridPaySetting DataModel
        {
            get { return _dataModel; }
            set { _dataModel = value; OnPropertyChanged("DataModel"); }
        }

        /// <summary>
        /// Public field behind SelectEmployeeData; assigning it directly skips the change
        /// notification.
        /// </summary>
        public emp_staff_info selectEmployeeData;
        public emp_staff_info SelectEmployeeData
        {
            get { return selectEmployeeData; }
            set
            {
                selectEmployeeData = value;
                OnPropertyChanged("SelectEmployeeData");
            }
        }
        private List<emp_staff_info> _employeeDataLists = new List<emp_staff_info>();
        public List<emp_staff_info> EmployeeDataLists
        {
            get { return _employeeDataLists; }
            set
            {
                _employeeDataLists = value;
                OnPropertyChanged("EmployeeDataLists");
            }
        }

        /// <summary>
        /// SearchString compares against this text so that the placeholder shown in the box is not
        /// used as a filter.
        /// </summary>
        public string placeHolderString = "员工姓名/员工编号";

        public string PlaceHolderString
        {
            get { return placeHolderString; }
            set
            {
                placeHolderString = value;
                OnPropertyChanged("PlaceHolderString");
            }
        }

        public string searchString;

        public string SearchString
        {
            get { return searchString; }
            set
            {
                searchString = value;
                // An empty filter matches every entry, because Contains("") is true for any
                // string; typing "01" keeps entries whose name or number contains "01".
                var text = "";
                if (SearchString != PlaceHolderString)
                {
                    text = searchString;
                }

                // Filters the unfiltered master list, not the bound one, so widening a search
                // brings entries back.
                var query = EmployeeDataList.Where(p => p.v_name.Contains(text) || p.v_no.Contains(text)).ToList();
                if (EmployeeDataLists != null)
                {
                    // A new list is assigned because List<T> raises no change events; the property
                    // setter notifies the binding instead.
                    EmployeeDataLists = new List<emp_staff_info>(query);
                }
                OnPropertyChanged("SearchString");
            }
        }
        #endregion

        /// <summary>
        /// Unfiltered employee list including the "all" entry; it keeps the original list object
        /// after SearchString swaps in filtered copies.
        /// </summary>
        List<emp_staff_info> EmployeeDataList = new List<emp_staff_info>();

        #region 视图控制器
        public EmployeeComCollectWindow()
        {
            InitializeComponent();
            // Binds the XAML to this window's own properties.
            DataContext = this;
        }

        #region 加载完成
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {

            // The staff list is loaded first so the picker has its "all" selection before the
            // search below reads SelectEmployeeData.
            LoadeStaffInfoList();//加载员工信息  
            DateTime now = DateTime.Today;
            dtpEndDate.SelectedDateTime = DateTime.Now;
            // AddDays(-Day + 1) moves to the 1st of the month: on the 15th it adds -14 days.
            dtpStartDate.SelectedDateTime = now.AddDays(-now.Day + 1);
            // GetMarketingTime is called with true for the start and false for the end, and its
            // results replace both picker values.
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
            // Called with null arguments, which the handler never reads.
            BtnSearch_Click(null,null);//提成记录加载
        }
        #endregion

        /// <summary>
        /// 加载员工信息
        /// </summary>
        public void LoadeStaffInfoList()
        {
            try
            {
                // Entry with pk -1 that LoadedStaffCommissionList treats as "all employees"
                // through its pk < 0 check.
                emp_staff_info staffInfo = new emp_staff_info();
                staffInfo.pk = -1;
                staffInfo.v_name = "全部";
                staffInfo.v_no = "-1";
                EmployeeDataLists.Add(staffInfo);
                var employeeComDataLists = EmployeeManager.Instance.GetEmployeeInfoModelLists(0);
                EmployeeDataLists.AddRange(employeeComDataLists);
                // Both names now refer to the same list object, so it is the full list, including
                // the "all" entry.
                EmployeeDataList = EmployeeDataLists;
                // The "all" entry was added first, so index 0 selects it.
                ComboBoxAssign.SelectedIndex = 0;
            }
            catch (Exception e)
            {
                // The inner exception's message is preferred when there is one.
                string errorstr = e.InnerException == null ? e.Message : e.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "加载员工信息列表异常" + errorstr, e);

            }

        }

        #region 数据列表绘制
        private void dataGridCheckOutBillLists_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
          
        }
        #endregion
        #endregion

        #region 模块级别事件响应
        /// <summary>
        /// 查询按钮点击事件
        /// </summary>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            IsBusyVisibility = Visibility.Visible;
            // WindowEvent only posts the work back to the UI thread, which it needs because it
            // reads pickers and writes labels.
            Task.Factory.StartNew(() => WindowEvent());
        }

        /// <summary>
        /// 加载员工提成列表
        /// </summary>
        public void LoadedStaffCommissionList()
        {
            // Rows are cleared first, so any early return below leaves an empty grid.
            DataLists.Clear();
             var listStaffInfo = new List<emp_staff_info>();
            if (SelectEmployeeData == null || EmployeeDataLists.Count == 0)
            {
                return;
            }

            // For "all", employees are fetched again rather than taken from the picker list, which
            // would include the pk -1 entry.
            if (SelectEmployeeData.pk<0)
            {
                listStaffInfo = EmployeeManager.Instance.GetEmployeeInfoModelLists(0);
            }
            else
            {
                listStaffInfo.Add(SelectEmployeeData);
            }

            IsBusyVisibility = Visibility.Visible;
            //获取当前员工列表的提成记录列表
            var listCommissionRecord = EmployeeManager.Instance.GetAllDateTimeEommissionRecordModelList(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, SelectEmployeeData.pk);
            if (listCommissionRecord == null || listCommissionRecord.Count == 0)
            {
                IsBusyVisibility = Visibility.Collapsed;
                return;
            }

            DataGridPaySetting paySetting = null;
            foreach (emp_staff_info item in listStaffInfo)
            {
                var count = listCommissionRecord.Where(e => e.i_staff_pk == item.pk).Count();
                // Staff without records in the range get no row.
                if (count == 0)
                {
                    continue;
                }
                paySetting = new DataGridPaySetting();
                paySetting.StaffModel = item;
                // Types: 0 card, 1 recharge, 2 items split by i_good_type (0 service, 1 goods, 2
                // combo), 3 recommend, 5 open room, 4 open bill; other combinations fall in no
                // column. Sum over nullable values gives 0 for no matches, so .Value reads 0.
                paySetting.MemDoCardCommission = listCommissionRecord.Where(e => e.i_staff_pk == item.pk && e.i_operation_type == 0).Sum(e => e.f_money).Value;
                paySetting.MemRechargeCommission = listCommissionRecord.Where(e => e.i_staff_pk == item.pk && e.i_operation_type == 1).Sum(e => e.f_money).Value;
                paySetting.ServeItemCommission = listCommissionRecord.Where(e => e.i_staff_pk == item.pk && e.i_operation_type == 2 && e.i_good_type == 0).Sum(e => e.f_money).Value;
                paySetting.GoodsItemCommission = listCommissionRecord.Where(e => e.i_staff_pk == item.pk && e.i_operation_type == 2 && e.i_good_type == 1).Sum(e => e.f_money).Value;
                paySetting.ComboItemCommission = listCommissionRecord.Where(e => e.i_staff_pk == item.pk && e.i_operation_type == 2 && e.i_good_type == 2).Sum(e => e.f_money).Value;
                paySetting.RecommendItemCommission = listCommissionRecord.Where(e => e.i_staff_pk == item.pk && e.i_operation_type == 3).Sum(e => e.f_money).Value;
                paySetting.OpenRoomCommission = listCommissionRecord.Where(e => e.i_staff_pk == item.pk && e.i_operation_type == 5).Sum(e => e.f_money).Value;
                paySetting.OpenBillCommission = listCommissionRecord.Where(e => e.i_staff_pk == item.pk && e.i_operation_type == 4).Sum(e => e.f_money).Value;
                // The total adds the eight columns only. For example, records of type 0 worth 100
                // and type 2/goods worth 30 give 100 + 30 = 130.
                paySetting.TotalMoney = paySetting.MemDoCardCommission + paySetting.MemRechargeCommission + paySetting.ServeItemCommission + paySetting.GoodsItemCommission +
                                        paySetting.ComboItemCommission + paySetting.RecommendItemCommission + paySetting.OpenRoomCommission + paySetting.OpenBillCommission;
                DataLists.Add(paySetting);
            }
            if (DataLists != null && DataLists.Count > 0)
            {
                // Footer labels sum the built rows, and they are only rewritten when at least one
                // row exists.
                labelsTotalServiceComAmount.Content = DataLists.Sum(e => e.ServeItemCommission);
                labelsTotalGoodComAmount.Content = DataLists.Sum(e => e.GoodsItemCommission);
                labelsTotalSetealComAmount.Content = DataLists.Sum(e => e.ComboItemCommission);
                labelsTotalHandleCardComAmount.Content = DataLists.Sum(e => e.MemDoCardCommission);
                labelsTotalRechargeComAmount.Content = DataLists.Sum(e => e.MemRechargeCommission);
                labelsTotalMarketingProjectsComAmount.Content = DataLists.Sum(e => e.RecommendItemCommission);
                labelsTotalOpenStageComAmount.Content = DataLists.Sum(e => e.OpenRoomCommission);
                labelsTotalBillingComAmount.Content = DataLists.Sum(e => e.OpenBillCommission);
                labelsTotalComAmount.Content = DataLists.Sum(e => e.TotalMoney);
            }
            IsBusyVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 导出按钮响应操作事件
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid as currently shown, then writes a system log entry naming the
            // current user.
            ExportDataHelper.ExportDataGridSaveAs(true, dataGridStaffCommissionList, LoadingMask);
            SystemLogger.InsertLoggerToSystem("提成统计汇总窗口：报表导出到本地", PublicVariables.CurrentUser.v_name + "进行了导出", 0);
        }

        /// <summary>
        /// 打印
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // The window title is used as the printed report title.
            var title = base.Title;
            if (DataLists == null || DataLists.Count == 0)
            {
                MessageBoxHelper.Show("打印失败", "没有可打印的数据");
                return;
            }

            string info = "";
            var beginTime = dtpStartDate.SelectedDateTime;
            var endTime = dtpEndDate.SelectedDateTime;
            // The print header shows only the dates (yyyy-MM-dd), not the times.
            info = "开始时间：" + dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd");
            info += "     结束时间：" + dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd");
            PrintReportManager.PrintDataTableForA4(dataGridStaffCommissionList, title, info, "", false, true);

        }
#endregion

        #region 须辅助线程执行的方法
        /// <summary>
        /// 须辅助线程执行的方法
        /// </summary>
        private void WindowEvent()
        {
            // Background priority queues the load behind higher-priority dispatcher work, so the
            // busy indicator can render first; the load itself still runs on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(delegate()
            {
                LoadedStaffCommissionList();
                // Hides the indicator however LoadedStaffCommissionList returned, including its
                // early returns.
                IsBusyVisibility = Visibility.Collapsed;
            }));
        }
        #endregion
    }
}
