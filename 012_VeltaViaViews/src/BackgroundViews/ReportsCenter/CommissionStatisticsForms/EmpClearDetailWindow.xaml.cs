/*
 * Shows employee clear records for a chosen date range and employee, with export and print of the
 * result grid. On load, the date pickers are normalized through MarketingTime, the full staff list
 * is built with a leading "全部" entry whose pk is 0, an employee is preselected, and Search runs
 * once. Search passes the selected employee's pk, or 0 when none is selected, to EmployeeManager
 * and divides each record's i_clear_time by 60 before binding. Typing in the search box filters
 * the bound staff list from the private full list.
 */
namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using FenteTia.Template;
    using GarviTro;
    using GarviTro.BLL.EmployeeManagement;
    using VeltaVia.Modules.Common;
    using VeltaVia.Modules.PrintHelper;
    using Newtonsoft.Json.Linq;
    using NPOI.SS.UserModel;

    /// <summary>
    /// EmpClearDetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EmpClearDetailWindow : WindowBase
    {
        /// <summary>
        /// Backing list for the records grid; Search replaces it with a new list so the binding
        /// sees the change.
        /// </summary>
        private List<GarviTro.emp_clear_record> _empClearRecordList = new List<emp_clear_record>();
        /// <summary>
        /// 员工计时
        /// </summary>
        public List<GarviTro.emp_clear_record> EmpClearRecordList
        {
            get
            {
                return _empClearRecordList;
            }
            set
            {
                _empClearRecordList = value;
                OnPropertyChanged("EmpClearRecordList");
            }
        }
        /// <summary>
        /// Bound staff list; it is only ever a filtered copy of the private staffInfoList, which
        /// keeps every loaded employee.
        /// </summary>
        private List<GarviTro.emp_staff_info> _staffInfoList = new List<emp_staff_info>();
        /// <summary>
        /// 员工员工
        /// </summary>
        public List<GarviTro.emp_staff_info> StaffInfoList
        {
            get
            {
                return _staffInfoList;
            }
            set
            {
                _staffInfoList = value;
                OnPropertyChanged("StaffInfoList");
            }
        }

        private GarviTro.emp_staff_info _staffInfoModel;
        /// <summary>
        /// 员工信息
        /// </summary>
        public GarviTro.emp_staff_info StaffInfoModel
        {
            get
            {
                return _staffInfoModel;
            }
            set
            {
                _staffInfoModel = value;
                OnPropertyChanged("StaffInfoModel");
            }
        }
        /// <summary>
        /// When the search text equals this placeholder, the setter below treats it as an empty
        /// filter.
        /// </summary>
        public string placeHolderUserString = "用户名/编号/手机";
        /// <summary>
        /// 占位名称
        /// </summary>
        public string PlaceHolderUserString
        {
            get { return placeHolderUserString; }
            set
            {
                placeHolderUserString = value;
                OnPropertyChanged("PlaceHolderUserString");
            }
        }
        
        private string _searchUserString;
        /// <summary>
        /// 搜索用户
        /// </summary>
        public string SearchUserString
        {
            get
            {
                return _searchUserString;
            }
            set
            {
                _searchUserString = value;
                // An empty filter keeps every entry, because Contains("") is true for any string.
                string userString = "";
                if (SearchUserString != placeHolderUserString)
                {
                    userString = _searchUserString;
                }
                // Filters the full list rather than the bound one, so deleting characters widens
                // the match again; for example, "12" keeps staff whose name or number contains
                // "12".
                List<GarviTro.emp_staff_info> searchUser = staffInfoList.Where(p => p.v_name.Contains(userString) || p.v_no.Contains(userString)).ToList();
                if (StaffInfoList != null)
                {
                    // A new list instance is assigned so OnPropertyChanged refreshes the binding.
                    StaffInfoList = new List<emp_staff_info>(searchUser);
                }
                OnPropertyChanged("SearchUserString");


            }
        }
        public EmpClearDetailWindow()
        {
            // Callers set this after construction but before the window loads; when it is set,
            // Loaded preselects that record's employee.
            SelectEmpClearRecordModel = null;
            InitializeComponent();
            
        }
        /// <summary>
        /// 选择的记时对象
        /// </summary>
        public EmpClearRecordModelBase SelectEmpClearRecordModel;
        /// <summary>
        /// 员工列表
        /// </summary>
        List<GarviTro.emp_staff_info> staffInfoList = new List<emp_staff_info>();
        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The start picker is normalized with true and the end picker with false, giving the
            // range that Search queries.
            dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime,false);
            List<GarviTro.emp_staff_info> allStaffInfoList = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0);
            GarviTro.emp_staff_info firstInfo = new GarviTro.emp_staff_info();
            // The pk of 0 stands for all employees; Search also sends 0 when StaffInfoModel is
            // null.
            firstInfo.pk = 0;
            firstInfo.v_no = "全部";
            firstInfo.v_name = "全部";
            staffInfoList.Add(firstInfo);
            if(allStaffInfoList != null)
            {
                staffInfoList.AddRange(allStaffInfoList);
            }
            // At first the bound list and the full list are the same instance; the search setter
            // later swaps in a filtered copy.
            StaffInfoList = staffInfoList;
            StaffInfoModel = staffInfoList.FirstOrDefault();
            if(SelectEmpClearRecordModel != null)
            {
                // If no staff pk matches the record's i_staff_pk, StaffInfoModel becomes null and
                // Search falls back to pk 0.
                StaffInfoModel = staffInfoList.FirstOrDefault(p => p.pk == SelectEmpClearRecordModel.EmpClearRecordModel.i_staff_pk);
            }
            Search();
        }
        /// <summary>
        /// 搜索
        /// </summary>
        void Search()
        {
            DateTime sTime = dtpStartDate.SelectedDateTime;
            DateTime eTime = dtpEndDate.SelectedDateTime;
            int pk = 0;
            if (StaffInfoModel != null)
            {
                pk = StaffInfoModel.pk;
            }
            List<GarviTro.emp_clear_record> list = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmpClearRecordList(sTime, eTime, pk);
            if(list != null && list.Count>0)
            {
                foreach(var item in list)
                {
                    // The stored value is divided by 60 for display; for example, 180 becomes 3.
                    item.i_clear_time = item.i_clear_time/60;
                }
            }
            // A null result from the manager becomes an empty list, which clears the grid instead
            // of leaving stale rows.
            EmpClearRecordList = new List<GarviTro.emp_clear_record>(list ?? new List<GarviTro.emp_clear_record>());
        }
        /// <summary>
        /// 导出数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExportClick(object sender, RoutedEventArgs e)
        {
            // Exports whatever the grid currently shows, so run a search first to export fresh
            // data.
            VeltaVia.Modules.Common.ExportDataHelper.ExportDataGridSaveAs(true, dataGrid, null);
        }
        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrintClick(object sender, RoutedEventArgs e)
        {
            string title = this.Title;
            // Printing needs rows from a previous search; otherwise a warning is shown and nothing
            // prints.
            if (EmpClearRecordList == null || EmpClearRecordList.Count == 0)
            {
                MessageBoxHelper.ShowWarning("须首先查询，暂无数据可打印！","提示");
                return;
            }
            string infoString = "";
            DateTime startTime = dtpStartDate.SelectedDateTime;
            DateTime endTime = dtpEndDate.SelectedDateTime;
            // The printed header holds the picker values at print time, which may differ from the
            // range last searched.
            infoString = "开始时间：" + dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            infoString += "到" + dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            
            // Prints the grid on A4 under the window title, with the date range as the info line.
            VeltaVia.Modules.PrintHelper.PrintReportManager.PrintDataTableForA4(dataGrid, title, infoString, "",false, true);
        }

        private void SearchClick(object sender, RoutedEventArgs e)
        {
            // Reruns the query with the current dates and selected employee.
            Search();
        }
    }
}
