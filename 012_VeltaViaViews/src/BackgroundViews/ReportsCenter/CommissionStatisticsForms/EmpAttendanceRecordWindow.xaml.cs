/*
 * Shows employee attendance records for a date range, filtered by employee and by attendance
 * status. On load it sets the range from the first day of the current month to now and passes both
 * ends through MarketingTime. It then builds the staff list with a leading "all employees" entry,
 * fills the status combo and runs the first query. The search button shows the busy overlay and
 * queues a reload on the UI dispatcher. SearchString narrows the staff list from the master copy
 * in _empData, and export and print both work from the data grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using QuaviNex.Log;
using ElmeVia.Modules.MarketingTimeHelper;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.DataGrids;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    /// <summary>
    /// EmpAttendanceRecordWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EmpAttendanceRecordWindow : WindowBase
    {
        /// <summary>
        /// Backing field for the busy overlay; the property raises change notification so the bound
        /// overlay shows or hides.
        /// </summary>
        private Visibility isbusyvisibility;

        public Visibility IsBusyVisibility
        {
            get { return isbusyvisibility; }
            set
            {
                isbusyvisibility = value;
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        /// The lists are created before InitializeComponent, so bindings made during component
        /// setup see empty lists rather than null; DataContext is the window itself.
        /// </summary>
        public EmpAttendanceRecordWindow()
        {
            EmployeeDataLists = new List<emp_staff_info>();
            placeHolderString = "输入员工姓名或工卡号";
            this.DataGridEmpAttendanceLists = new List<DataGridEmpAttendance>();
            this._empData = new List<emp_staff_info>();
            InitializeComponent();

            this.DataContext = this;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            // today.AddDays(-today.Day + 1) gives the first of the month, e.g. on the 17th it is
            // AddDays(-16), which lands on day 1.
            DateTime today = DateTime.Today;

            this.dtpEndDate.SelectedDateTime = DateTime.Now;

            this.dtpStartDate.SelectedDateTime = today.AddDays(-today.Day + 1);

            this.dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpStartDate.SelectedDateTime, true);
            this.dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpEndDate.SelectedDateTime, false);

            // LoadDataGridValue reads SelectEmployeeData.pk and the status combo's SelectedIndex,
            // so both lists are loaded and given a selection before the first query.
            this.LoadStaffData();
            this.LoadComboBoxValue();

            this.dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpStartDate.SelectedDateTime, true);
            this.dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpEndDate.SelectedDateTime, false);
            this.LoadDataGridValue();
            // The overlay is hidden only after the first query has finished on the UI thread.
            this.IsBusyVisibility = Visibility.Collapsed;
        }

        #region 数据加载
        /// <summary>
        /// 加载员工数据
        /// </summary>
        private void LoadStaffData()
        {
            // Sentinel entry with pk -1 placed first, so SelectedIndex 0 picks "all employees" and
            // its pk is passed to the query.
            emp_staff_info emp = new emp_staff_info();
            emp.pk = -1;
            emp.v_name = "所有员工";
            emp.v_no = "000000";
            _empData.Add(emp);

            List<emp_staff_info> empdatalist = EmployeeManager.Instance.GetEmployeeInfoModelLists(0);
            _empData.AddRange(empdatalist);
            // EmployeeDataLists is set to the same list instance as _empData here.
            EmployeeDataLists = _empData;
            this.ComboBoxStaff.SelectedIndex = 0;

        }
        /// <summary>
        /// 加载下拉列表值
        /// </summary>
        private void LoadComboBoxValue()
        {
            // Item order maps to i_status as SelectedIndex - 1, e.g. 早退 at index 2 selects status
            // 1. Status 4 (缺勤) has no entry, so those rows appear only under 全部.
            this.TzxComboBoxConsumeType.Items.Add("全部");
            this.TzxComboBoxConsumeType.Items.Add("正常");
            this.TzxComboBoxConsumeType.Items.Add("早退");
            this.TzxComboBoxConsumeType.Items.Add("请假");
            this.TzxComboBoxConsumeType.Items.Add("加班");
            this.TzxComboBoxConsumeType.SelectedIndex = 0;
        }
        /// <summary>
        /// 加载考勤数据
        /// </summary>
        private void LoadDataGridValue()
        {
            try
            {
                // A fresh list per load discards old rows. If the query returns null or nothing,
                // this empty list is what the grid shows.
                DataGridEmpAttendanceLists = new List<DataGridEmpAttendance>();
                List<emp_attendance_record> empattendlist = EmployeeManager.Instance.getEmpAttendanceRecord(SelectEmployeeData.pk , this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime);
                if (empattendlist != null && empattendlist.Count > 0)
                {
                    if (this.TzxComboBoxConsumeType.SelectedIndex != 0)
                    {
                        // Example: index 3 (请假) keeps only records with i_status 2.
                        empattendlist = empattendlist.Where(u => u.i_status == this.TzxComboBoxConsumeType.SelectedIndex - 1).ToList<emp_attendance_record>();
                    }
                    DataGridEmpAttendance da = null;
                    foreach (var emprecord in empattendlist)
                    {
                        da = new DataGridEmpAttendance();
                        da.V_no = emprecord.v_emp_no;
                        da.V_name = emprecord.v_emp_name;
                        // Only the date part of the clock-in time is shown; a null value throws
                        // and ends the load in the catch below.
                        da.T_dk_time = emprecord.t_dk_time.Value.ToString("yyyy-MM-dd");
                        da.V_operater_name = emprecord.v_operater_name;
                        da.Remark = emprecord.v_remark;
                        switch (emprecord.i_status)
                        {
                            case 0: da.V_status = "正常"; break;
                            case 1: da.V_status = "早退"; break;
                            case 2:
                                da.V_status = "请假";
                                // Leave duration is shown with its default ToString formatting.
                                da.F_time = emprecord.f_qj_time.Value.ToString();
                                break;
                            case 3:
                                da.V_status = "加班";
                                // For overtime, the start and end come from the t_qj_ks_time and
                                // t_qj_js_time fields, shown as dates only.
                                da.T_ks_time = emprecord.t_qj_ks_time.Value.ToString("yyyy-MM-dd");
                                da.T_js_time = emprecord.t_qj_js_time.Value.ToString("yyyy-MM-dd");

                                break;
                            case 4: da.V_status = "缺勤"; break;
                        }
                        DataGridEmpAttendanceLists.Add(da);
                        da = null;
                    }
                    // Rows were added to the list in place, which raises no notification, so a
                    // copy is assigned through the setter to make the grid refresh.
                    DataGridEmpAttendanceLists = new List<DataGridEmpAttendance>(DataGridEmpAttendanceLists);
                }
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one; rows added before the
                // failure stay in the list without the refreshing reassignment.
                string msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "数据加载发生错误:" + msg, ex);
            }
        }
        #endregion
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            this.IsBusyVisibility = Visibility.Visible;


            // The task only posts SearchAttendanceData's work back to the dispatcher at Background
            // priority, so the overlay can render before the load runs on the UI thread.
            Task.Factory.StartNew(() => SearchAttendanceData());
        }

        #region 导出、打印

        private void BtnExportDataGridToExcel_Click(object sender, RoutedEventArgs e)
        {
            ExportDataHelper.ExportDataGridSaveAs(true, this.dataGridStaffCommissionList, this.LoadingMask);
            // Logged as a success right after the export call returns, using the current user's
            // name.
            SystemLogger.InsertLoggerToSystem("导出考勤数据成功", PublicVariables.CurrentUser.v_name + "导出考勤数据成功",0);
        }

        private void BtnPrint_Click(object sender, RoutedEventArgs e)
        {

            string WindowTitle = this.Title;

            // Printing is refused when the last load produced no rows.
            if (this.DataGridEmpAttendanceLists == null || this.DataGridEmpAttendanceLists.Count ==0)
            {
                MessageBoxHelper.Exclaim("统计报表", "没有考勤数据可以打印！");
            }
            else
            {
                String Condition = "";

                var startTime = this.dtpStartDate.SelectedDateTime;
                var endTime = this.dtpEndDate.SelectedDateTime;

                Condition = "打印开始时间:" + this.dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd");
                Condition += "  打印结束时间:" + this.dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd");


                // The grid is printed with the window title and a line showing the selected start
                // and end dates.
                VeltaVia.Modules.PrintHelper.PrintReportManager.PrintDataTableForA4(this.dataGridStaffCommissionList, WindowTitle, Condition, "",false,true);
            }
        }
        #endregion

        #region 筛选功能
        /// <summary>
        /// 搜索考勤数据
        /// </summary>
        private void SearchAttendanceData()
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                this.LoadDataGridValue();
                this.IsBusyVisibility = Visibility.Collapsed;
            }));
        }
        #endregion

        /// <summary>
        /// The selected staff entry; its pk is the employee filter for the query, -1 for the "all
        /// employees" entry.
        /// </summary>
        public emp_staff_info selectEmployeeData;
        public emp_staff_info SelectEmployeeData
        {
            get { return selectEmployeeData; }
            set 
            {
                selectEmployeeData = value;
                this.OnPropertyChanged("SelectEmployeeData");
            }
        }

        private List<emp_staff_info> empdata;
        public List<emp_staff_info> EmployeeDataLists
        {
            get { return empdata; }
            set
            {
                empdata = value;
                this.OnPropertyChanged("EmployeeDataLists");
            }
        }

        /// <summary>
        /// Placeholder text; SearchString compares against it so the placeholder itself is never
        /// used as a filter.
        /// </summary>
        public string placeHolderString;

        public string PlaceHolderString
        {
            get { return placeHolderString; }
            set
            {
                placeHolderString = value;
                this.OnPropertyChanged("PlaceHolderString");
            }
        }
        private string _searchString;

        public string SearchString
        {
            get { return _searchString; }
            set
            {
                _searchString = value;

                // An empty filter matches every entry because Contains("") is true. "000" also
                // matches the sentinel through its v_no "000000".
                string filter = "";
                if (SearchString != placeHolderString)
                    filter = _searchString;
                
                var empdata = this._empData.Where(t => t.v_name.Contains(filter) || t.v_no.Contains(filter)).ToList();
                // Replaces EmployeeDataLists with a new list, so after the first search it no
                // longer shares its instance with _empData.
                if (EmployeeDataLists != null)
                {
                    EmployeeDataLists = new List<emp_staff_info>(empdata);
                }

                this.OnPropertyChanged("SearchString");
            }
        }

        private List<DataGridEmpAttendance> datagridempattendancelist;

        public List<DataGridEmpAttendance> DataGridEmpAttendanceLists
        {
            get { return datagridempattendancelist; }

            set
            {
                datagridempattendancelist = value;
                this.OnPropertyChanged("DataGridEmpAttendanceLists");
            }
        }

        /// <summary>
        /// Master staff list, filled once in LoadStaffData and only read afterwards, so every
        /// search filters the full set.
        /// </summary>
        private List<emp_staff_info> _empData;
    }
}
