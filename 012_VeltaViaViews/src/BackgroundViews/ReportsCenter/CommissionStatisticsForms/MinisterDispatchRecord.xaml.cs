/*
 * Code-behind for a report window that lists operation records for minister staff, filtered by a
 * date range and an optional employee, with print and export of the grid. On load the dates
 * default to the current month, the staff list is built with an "all" entry at its head, and a
 * first query runs. GetData always refetches the records and narrows them in memory, and the
 * search button queues it on the UI dispatcher. The SearchString setter filters the staff list
 * that the selector shows, and other properties raise change notifications for binding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    /// <summary>
    /// 买钟员,点钟员工派钟记录-2019年9月9日
    /// </summary>
    public partial class MinisterDispatchRecord : WindowBase
    {
        #region----Self Property
        private Visibility _isBusyVisibility;
        /// <summary>
        /// 是否忙线
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get => _isBusyVisibility;
            set
            {
                _isBusyVisibility = value;
                OnPropertyChanged(nameof(IsBusyVisibility));
            }
        }

        private List<emp_staff_info> _employeeDataLists;
        /// <summary>
        /// 数据字典数据集合
        /// </summary>
        public List<emp_staff_info> EmployeeDataLists
        {
            get => _employeeDataLists;
            set
            {
                _employeeDataLists = value;
                OnPropertyChanged(nameof(EmployeeDataLists));
            }
        }

        private List<base_bzq_emp_operation_record> _empOperationList;
        /// <summary>
        /// 员工钟的操作记录
        /// </summary>
        public List<base_bzq_emp_operation_record> EmpOperationList
        {
            get => _empOperationList;
            set
            {
                _empOperationList = value;
                OnPropertyChanged(nameof(EmpOperationList));
            }
        }

        /// <summary>
        /// 水印
        /// </summary>
        public string placeHolderString;
        public string PlaceHolderString
        {
            get => placeHolderString;
            set
            {
                placeHolderString = value;
                OnPropertyChanged(nameof(PlaceHolderString));
            }
        }

        private string _searchString;
        /// <summary>
        /// 查询的条件输入
        /// </summary>
        public string SearchString
        {
            get => _searchString;
            set
            {
                _searchString = value;
                string strSearch = "";
                if (SearchString != placeHolderString)
                {
                    strSearch = _searchString;
                }
                // An empty or placeholder search gives an empty needle, and Contains("") is true,
                // so every staff entry, the "all" entry included, comes back.
                List<emp_staff_info> dtSourceDt = _miniStaffSourceList.Where(e => e.v_name.Contains(strSearch)
                                               || e.v_no.Contains(strSearch)).ToList();
                // EmployeeDataLists is only replaced while it is non-null; the constructor sets
                // it, so a null here leaves the shown list as it was.
                if (EmployeeDataLists != null)
                {
                    // A new list is built each time, so _miniStaffSourceList is never changed by
                    // filtering and later searches still start from every entry.
                    EmployeeDataLists = new List<emp_staff_info>(dtSourceDt);
                }
                OnPropertyChanged(nameof(SearchString));
            }
        }


        private emp_staff_info _selectEmployeeData;
        /// <summary>
        /// 选择的员工
        /// </summary>
        public emp_staff_info SelectEmployeeData
        {
            get => _selectEmployeeData;
            set
            {
                _selectEmployeeData = value;
                OnPropertyChanged(nameof(SelectEmployeeData));
            }
        }

        /// <summary>
        /// 员工源数据
        /// </summary>
        private List<emp_staff_info> _miniStaffSourceList;

        #endregion

        #region--Construct
        /// <summary>
        /// 构造函数
        /// </summary>
        public MinisterDispatchRecord()
        {
            InitializeComponent();
            EmployeeDataLists = new List<emp_staff_info>();
            EmpOperationList = new List<base_bzq_emp_operation_record>();
            PlaceHolderString = "请输入编号、员工名称...";
            // A blank employee is selected at first so GetData never sees null; its pk is not -1,
            // so the first query may be filtered by it until the selector sets SelectedIndex to 0.
            _selectEmployeeData = new emp_staff_info();
            _miniStaffSourceList = new List<emp_staff_info>();
        }
        #endregion

        #region--EventHandler
        /// <summary>
        /// 加载方法
        /// </summary>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            #region--默认时间
            //开始时间
            DateTime curentDate = DateTime.Today;
            dtpEndDate.SelectedDateTime = DateTime.Now;
            // Moves today back to the first day of the month: on the 15th, AddDays(-14) gives the
            // 1st.
            dtpStartDate.SelectedDateTime = curentDate.AddDays(-curentDate.Day + 1);
            // The helper then adjusts the start and the end with true and false flags, so the
            // range follows its rules rather than plain calendar days.
            dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
            #endregion
            // Must run before GetData so that the selector has chosen the "all" entry and the
            // employee filter is skipped.
            SetEmployeeDataLists();
            //获取数据
            GetData();
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        private void GetData()
        {
            IsBusyVisibility = Visibility.Visible;
            // Each query refetches all records with argument 1 and filters them in memory; nothing
            // is cached between searches.
            EmpOperationList = ClockTelegraphManager.Instance.GetClockTreasureModelListEmpBzRecord(1);
            var startDate = dtpStartDate.SelectedDateTime;
            var endDate = dtpEndDate.SelectedDateTime;
            // Both ends are inclusive and the pickers are read again here, so the range is the one
            // on screen when this runs.
            EmpOperationList = EmpOperationList.Where(e => e.t_create_time >= dtpStartDate.SelectedDateTime && e.t_create_time <= dtpEndDate.SelectedDateTime).ToList();
            // pk -1 marks the "all" entry added in SetEmployeeDataLists, so it leaves the list
            // unfiltered by employee.
            if (SelectEmployeeData != null && SelectEmployeeData.pk != -1)
            {
                EmpOperationList = EmpOperationList.Where(e => e.i_bz_pk == SelectEmployeeData.pk).ToList();
            }
            IsBusyVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 获取员工
        /// </summary>
        void SetEmployeeDataLists()
        {
            emp_staff_info emp = new emp_staff_info();
            // The "all" entry has pk -1, which GetData reads as no employee filter.
            emp.pk = -1; emp.v_name = "全部"; emp.v_no = "0000000";
            _miniStaffSourceList.Add(emp);
            var tmpSource = EmployeeManager.Instance.GetEmployeeMinisterModelLists();
            _miniStaffSourceList.AddRange(tmpSource);
            // The bound list is the source list itself until a search replaces it with a filtered
            // copy.
            EmployeeDataLists = _miniStaffSourceList;
            //默认选择1个元素
            ComboBoxStaff.SelectedIndex = 0;
        }

        /// <summary>
        /// 导出数据
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // The data grid is exported rather than EmpOperationList, so the file holds what the
            // grid shows; the action is logged with the current user's name afterwards.
            ExportDataHelper.ExportDataGridSaveAs(true, dataGridStaffCommissionList, LoadingMask);
            SystemLogger.InsertLoggerToSystem("操作模块：买钟员、点钟员派钟记录", PublicVariables.CurrentUser.v_name + " 进行了导出操作", 0);
        }

        /// <summary>
        /// 查询数据
        /// </summary>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // GetData still runs on the UI dispatcher, which it needs since it reads the date
            // pickers and sets bound properties; Background priority queues it behind pending
            // input and rendering.
            System.Threading.Tasks.Task.Factory.StartNew(new Action(() =>
            {
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    GetData();
                }));
            }));
        }

        /// <summary>
        /// 直接打印数据
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string exOtherTitle = this.Title;
            // Checks the filtered list, not the grid, so an empty result shows a message and
            // prints nothing.
            if (EmpOperationList == null || EmpOperationList.Count == 0)
            {
                MessageBoxHelper.ShowMessage("暂时无数据需要打印", "温馨提示");
            }
            else
            {
                string strOtherMsg = "";
                var startDate = dtpStartDate.SelectedDateTime;
                var endDate = dtpEndDate.SelectedDateTime;
                strOtherMsg += "开始日期：" + dtpStartDate.SelectedDateTime.ToString("yyyy年 MM月dd日");
                strOtherMsg += "   结束日期：" + dtpEndDate.SelectedDateTime.ToString("yyyy年 MM月dd日");
                // The grid is printed on A4 with the window title as its heading and the two
                // formatted dates as the subtitle line.
                PrintReportManager.PrintDataTableForA4(dataGridStaffCommissionList, exOtherTitle, strOtherMsg, "", false, true);
            }
        }
        #endregion
    }
}
