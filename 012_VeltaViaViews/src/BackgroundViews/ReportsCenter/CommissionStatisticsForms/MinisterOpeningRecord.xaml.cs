/*
 * A window that lists operation records created within a date range, optionally narrowed to one
 * selected minister, and lets the user search the minister list, print and export. On load it sets
 * the range from the first day of the current month to now, fills the minister list with a
 * placeholder entry first, selects that entry and then builds the records. The search button
 * rebuilds the records on the UI dispatcher, while typing into SearchString only narrows the
 * minister choices. Print and export both read the data grid, so they output whatever the last
 * build left bound there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using ElmeVia.Modules.MarketingTimeHelper;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    /// <summary>
    /// MinisterOpeningRecord.xaml 的交互逻辑
    /// </summary>
    /// <CreateTime>2019-08-13</CreateTime>
    public partial class MinisterOpeningRecord : WindowBase
    {
        #region 仿BtnButtonEx01按钮-隔离等待绑定图片

        /// <summary>
        /// 隔离等待绑定图片
        /// </summary>
        private Visibility _isBusyvisibility;

        public Visibility IsBusyVisibility
        {
            get { return _isBusyvisibility; }
            set { _isBusyvisibility = value; this.OnPropertyChanged("IsBusyVisibility"); }
        }
        #endregion
        #region *成员

        /// <summary>
        /// 员工记录
        /// </summary>
        private List<emp_staff_info> _employeedatalists;

        public List<emp_staff_info> EmployeeDataLists
        {
            get { return _employeedatalists; }
            set { _employeedatalists = value; OnPropertyChanged("EmployeeDataLists"); }
        }

        /// <summary>
        /// 员工操作记录
        /// </summary>
        private List<base_bzq_emp_operation_record> _empoperationlist;

        public List<base_bzq_emp_operation_record> EmpOperationList
        {
            get { return _empoperationlist; }
            set { _empoperationlist = value; OnPropertyChanged("EmpOperationList"); }
        }

        /// <summary>
        /// 检索文本提示
        /// </summary>
        public string placeHolderString = "搜索员工编号或姓名";

        public string PlaceHolderString
        {
            get { return placeHolderString; }
            set { placeHolderString = value; this.OnPropertyChanged("PlaceHolderString"); }
        }
        /// <summary>
        /// 检索字符串
        /// </summary>
        private string searchString;

        public string SearchString
        {
            get { return searchString; }
            set
            {
                {
                    searchString = value;
                    string searchStringNew = "";

                    // When the text equals the placeholder, searchStringNew stays empty, and
                    // Contains("") is true for every entry, so the full list comes back.
                    if (this.SearchString != placeHolderString)
                    {
                        searchStringNew = searchString;
                    }
                    // Filtering always starts from MinisterList rather than the current view, so
                    // deleting characters widens the result again; the placeholder entry also
                    // takes part, e.g. typing "KD" keeps it because its v_no is "KD01".
                    List<emp_staff_info> tempLists = MinisterList.Where(c => c.v_name.Contains(searchStringNew) || c.v_no.Contains(searchStringNew)).ToList();
                    // A new list instance is assigned so the binding receives a new reference and
                    // refreshes.
                    if (this.EmployeeDataLists != null)
                        this.EmployeeDataLists = new List<emp_staff_info>(tempLists);
                    this.OnPropertyChanged("SearchString");
                }
            }
        }

        /// <summary>
        /// 当前选择的部长
        /// </summary>
        private emp_staff_info _selectemployeedata = new emp_staff_info();

        /// <summary>
        /// A pk of -1 marks the placeholder entry, which BuildMinisterOpeningStatisticInfo treats
        /// as no minister filter.
        /// </summary>
        public emp_staff_info SelectEmployeeData
        {
            get { return _selectemployeedata; }
            set { _selectemployeedata = value; OnPropertyChanged("SelectEmployeeData"); }
        }
        /// <summary>
        /// 员工列表
        /// </summary>
        private List<emp_staff_info> MinisterList = new List<emp_staff_info>();
        #endregion

        #region *构造

        /// <summary>
        /// 部长开台业绩统计构造
        /// </summary>
        public MinisterOpeningRecord()
        {
            // Both lists are set before InitializeComponent so bindings created there start on
            // empty lists rather than null.
            EmployeeDataLists = new List<emp_staff_info>();
            EmpOperationList = new List<base_bzq_emp_operation_record>();
            InitializeComponent();
        }
        #endregion

        #region 按钮事件

        /// <summary>
        /// 搜索
        /// </summary>
        /// <CreateTime>2019-08-12</CreateTime>
        /// <param name="sender">发送源.</param>
        /// <param name="e">RoutedEventArgs.</param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // The task only posts InvokeSearch back to the dispatcher, so the rebuild itself still
            // runs on the UI thread.
            Task.Factory.StartNew(() => InvokeSearch());
        }
        /// <summary>
        /// 导出
        /// </summary>
        /// <CreateTime>2019-08-13</CreateTime>
        /// <param name="sender">发送源.</param>
        /// <param name="e">RoutedEventArgs.</param>
        private void BtnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid's current rows, not EmpOperationList directly.
            ExportDataHelper.ExportDataGridSaveAs(true, this.dataGridStaffCommissionList, this.LoadingMask);
            SystemLogger.InsertLoggerToSystem("部长开台-->导出", Modules.StaticVariables.PublicVariables.CurrentUser.v_name + "导出", 0);
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <CreateTime>2019-08-13</CreateTime>
        /// <param name="sender">发送源.</param>
        /// <param name="e">RoutedEventArgs.</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DateTime dt = DateTime.Today;
            this.dtpEndDate.SelectedDateTime = DateTime.Now;
            // Subtracting Day - 1 days from today gives the first of the month at midnight, e.g.
            // on the 13th it adds -12 days.
            this.dtpStartDate.SelectedDateTime = dt.AddDays(-dt.Day + 1);
            // Both ends are adjusted by MarketingTime, passing true for the start and false for
            // the end.
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
            // The minister list and its first selection are set up before the records are built.
            InitMinisterEmployee();
            BuildMinisterOpeningStatisticInfo();
        }
        /// <summary>
        /// 获取部长开台业绩统计
        /// </summary>
        /// <CreateTime>2019-08-13</CreateTime>
        private void BuildMinisterOpeningStatisticInfo()
        {
            IsBusyVisibility = Visibility.Visible;
            // All records are fetched with argument 0 and then filtered in memory by time and
            // minister.
            EmpOperationList = ClockTelegraphManager.Instance.GetClockTreasureModelListEmpBzRecord(0);
            DateTime startTime = dtpStartDate.SelectedDateTime;
            DateTime endTime = dtpEndDate.SelectedDateTime;
            // Both range ends are inclusive and are read straight from the date pickers.
            EmpOperationList = EmpOperationList.Where(c => c.t_create_time >= dtpStartDate.SelectedDateTime && c.t_create_time <= dtpEndDate.SelectedDateTime).ToList();
            // The minister filter is skipped when nothing is selected or the placeholder (pk -1)
            // is selected.
            if (SelectEmployeeData != null && SelectEmployeeData.pk != -1)
            {
                EmpOperationList = EmpOperationList.Where(c => c.i_bz_pk == SelectEmployeeData.pk).ToList();
            }
            IsBusyVisibility = Visibility.Collapsed;
        }
        /// <summary>
        /// 组合部长数据
        /// </summary>
        /// <CreateTime>2019-08-13</CreateTime>
        private void InitMinisterEmployee()
        {
            // The placeholder goes in first so that SelectedIndex 0 selects it and the default
            // view covers all ministers.
            emp_staff_info emp = new emp_staff_info();
            emp.pk = -1;
            emp.v_name = "请选择部长";
            emp.v_no = "KD01";
            MinisterList.Add(emp);
            List<emp_staff_info> ministerLists = EmployeeManager.Instance.GetEmployeeMinisterModelLists();
            this.MinisterList.AddRange(ministerLists);
            // EmployeeDataLists and MinisterList refer to the same list instance here, until
            // SearchString assigns a filtered copy.
            this.EmployeeDataLists = this.MinisterList;
            this.ComboBoxStaff.SelectedIndex = 0;
        }

        /// <summary>
        /// 打印
        /// </summary>
        /// <CreateTime>2019-08-13</CreateTime>
        /// <param name="sender">发送源.</param>
        /// <param name="e">RoutedEventArgs.</param>
        private void BtnPrint_Click(object sender, RoutedEventArgs e)
        {
            string title = this.Title;
            // Printing is refused when there are no records, with a message instead of an empty
            // page.
            if (EmpOperationList == null || EmpOperationList.Count == 0)
            {
                MessageBoxHelper.ShowMessage("暂无可打印的数据", "提示");
                return;
            }
            string searchKeyStrings = "";
            DateTime startTime = dtpStartDate.SelectedDateTime;
            DateTime endTime = dtpEndDate.SelectedDateTime;
            // The header shows dates only in yyyy-MM-dd form, so the times within the range are
            // not printed.
            searchKeyStrings = "开始时间:" + dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd");
            searchKeyStrings += ",  截止时间:" + dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd");
            // Prints the grid's rows on A4 with the window title and the date header.
            PrintReportManager.PrintDataTableForA4(dataGridStaffCommissionList, title, searchKeyStrings, "", false, true);
        }
        #endregion
        #region *数据成员
        /// <summary>
        /// 异步搜索
        /// </summary>
        private void InvokeSearch()
        {
            // Background priority lets pending UI work run first; the rebuild has to run on the
            // dispatcher because it reads the date pickers and sets bound properties.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                                          new Action(() =>
                                          {
                                              BuildMinisterOpeningStatisticInfo();
                                          }));
        }
        #endregion


    }
}
