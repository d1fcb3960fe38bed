/*
 * Shows per-employee totals of clear records over the date range in the two pickers, for one staff
 * member or for the leading "全部" entry. On load the window adjusts both pickers and builds a
 * cached staff list that starts with a synthetic pk 0 entry. It selects that entry and runs the
 * first query. LoadSummaryInfo fetches records for the current range and staff pk, groups them by
 * i_staff_pk and publishes one row per employee. Typing in the search box filters the staff list
 * from the cache, and double-clicking a selected row opens a detail dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Media3D;
using VeltaVia.ViewModel;
using FenteTia;
using FenteTia.Template;
using System.Timers;
using System.Windows.Threading;
using GarviTro;
using Newtonsoft.Json;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    /// <summary>
    /// 员工开房统计汇总
    /// </summary>
    public partial class EmpClearSummaryWindow : WindowBase
    {
        /// <summary>
        /// 员工开房统计信息
        /// </summary>
        private List<EmpClearRecordModelBase> _empClearRecordList = new List<EmpClearRecordModelBase>();
        /// <summary>
        /// 员工开房统计信息
        /// </summary>
        public List<EmpClearRecordModelBase> EmpClearRecordList
        {
            get { return _empClearRecordList; }
            // Callers replace the list instead of mutating it, so this notification is what
            // refreshes bound views.
            set { _empClearRecordList = value; OnPropertyChanged("EmpClearRecordList"); }
        }

        /// <summary>
        /// 选中的记录
        /// </summary>
        private EmpClearRecordModelBase _selectEmpClearRecordModel = null;
        /// <summary>
        /// 选中的记录
        /// </summary>
        public EmpClearRecordModelBase SelectEmpClearRecordModel
        {
            get { return _selectEmpClearRecordModel; }
            set
            {
                _selectEmpClearRecordModel = value;
                OnPropertyChanged("SelectEmpClearRecordModel");
            }
        }
        /// <summary>
        /// 员工信息列表
        /// </summary>
        List<emp_staff_info> _staffInfoList = new List<emp_staff_info>();
        /// <summary>
        /// 员工信息列表
        /// </summary>
        public List<emp_staff_info> StaffInfoList
        {
            get { return _staffInfoList; }
            set { _staffInfoList = value; OnPropertyChanged("StaffInfoList"); }
        }

        emp_staff_info _staffInfoModel = null;
        public emp_staff_info StaffInfoModel
        {
            get { return _staffInfoModel; }
            set { _staffInfoModel = value; OnPropertyChanged("StaffInfoModel"); }
        }
        /// <summary>
        /// 占位符
        /// </summary>
        public string placeHolderUserString = "请输入员工姓名进行查询";

        /// <summary>
        /// 占位符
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

        private string searchUserString;
        /// <summary>
        /// 查询的文本
        /// </summary>
        public string SearchUserString
        {
            get { return searchUserString; }
            set
            {
                searchUserString = value;
                string search = "";
                // While the box shows the placeholder, search stays "", and Contains("") matches
                // every entry, so the full staff list comes back.
                if (SearchUserString != placeHolderUserString)
                {
                    search = searchUserString;
                }
                // The filter always starts from the full cache built in window_Loaded, never from
                // the already-filtered StaffInfoList, so narrowing and widening the text both
                // work.
                var searchRecordList = _staffInfoCommonList.Where(d => d.v_name.Contains(search) || d.v_no.Contains(search)).ToList();

                // A fresh list is assigned each time so the setter's change notification fires,
                // and the cache is never mutated.
                if (StaffInfoList != null)
                {
                    StaffInfoList = new List<emp_staff_info>(searchRecordList);
                }
                OnPropertyChanged("SearchUserString");
            }
        }
        /// <summary>
        /// 员工统计信息
        /// </summary>
        List<emp_staff_info> _staffInfoCommonList = new List<emp_staff_info>();
        public EmpClearSummaryWindow()
        {
            InitializeComponent();
        }

        private void window_Loaded(object sender, RoutedEventArgs e)
        {
            // Both pickers are adjusted here, before LoadSummaryInfo reads them at the end of this
            // handler.
            dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);

            var listEmps = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetJSEmployeeInfoModelLists();

            // The synthetic entry uses pk 0, the same value LoadSummaryInfo sends when
            // StaffInfoModel is null.
            emp_staff_info me = new emp_staff_info();
            me.pk = 0;
            me.v_no = "A10001";
            me.v_name = "全部";

            _staffInfoCommonList.Add(me);

            if (listEmps != null)
            {
                _staffInfoCommonList.AddRange(listEmps);
            }

            // StaffInfoList starts as the cache instance itself, and later searches swap in
            // copies.
            StaffInfoList = _staffInfoCommonList;
            // The synthetic entry was added first, so it becomes the initial selection.
            StaffInfoModel = _staffInfoCommonList.FirstOrDefault();
            LoadSummaryInfo();
        }

        /// <summary>
        /// 加载统计信息
        /// </summary>
        void LoadSummaryInfo()
        {
            // Clearing the current list only matters until the new list is assigned at the end.
            EmpClearRecordList.Clear();
            DateTime startTime = this.dtpStartDate.SelectedDateTime;
            DateTime endTime = this.dtpEndDate.SelectedDateTime;
            int staffPK = 0;
            if (StaffInfoModel != null)
            {
                staffPK = StaffInfoModel.pk;
            }
            var list = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmpClearRecordList(startTime, endTime, staffPK);
            List<EmpClearRecordModelBase> recordList = new List<EmpClearRecordModelBase>();
            if (list != null && list.Count > 0)
            {
                // The grouping is lazy and runs once, in the foreach below. For example, records
                // for staff 5 with i_clear_time 90 and 150 plus one for staff 7 with 30 give two
                // groups: staff 5 (first record, count 2) and staff 7 (count 1).
                var summaryList = list.GroupBy(d => d.i_staff_pk).Select(d => new EmpClearRecordModelBase()
                {
                    EmpClearRecordModel = d.ToList().FirstOrDefault(),
                    EmpClearRecordList = d.ToList(),
                    CleatTotalNum = d.ToList().Count(),
                });
                // Each row copies only the group's first record and count, plus the total computed
                // below. The grouped record list is not copied onto the published row.
                foreach (EmpClearRecordModelBase record in summaryList)
                {
                    EmpClearRecordModelBase model = new EmpClearRecordModelBase();
                    model.EmpClearRecordModel = record.EmpClearRecordModel;
                    model.CleatTotalNum = record.CleatTotalNum;
                    // Times are summed first, then integer-divided by 60, so remainders combine
                    // across records. Staff 5: (90+150)/60 = 4. Staff 7: 30/60 = 0, because the
                    // result is truncated.
                    model.ClearTotalTime = record.EmpClearRecordList.Sum(d => (int)d.i_clear_time.Value) / 60;
                    recordList.Add(model);
                }
            }
            // A new instance triggers the property notification. The list is empty when the query
            // returns null or no rows.
            EmpClearRecordList = new List<EmpClearRecordModelBase>(recordList);
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports whatever the grid currently shows, so the output follows the last search.
            VeltaVia.Modules.Common.ExportDataHelper.ExportDataGridSaveAs(true, dataGrid);
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string titlestr = this.Title;
            // Printing stops with a warning when the last query produced no rows.
            if (EmpClearRecordList == null || EmpClearRecordList.Count == 0)
            {
                MessageBoxHelper.MsgBox("没有可打印数据", "警告");
                return;
            }
            string printstr = "";
            DateTime startTime = this.dtpStartDate.SelectedDateTime;
            DateTime endTime = this.dtpEndDate.SelectedDateTime;
            // The subtitle reads the pickers directly, so it shows the current picker values even
            // if they changed after the last search.
            printstr = "起始时间：" + dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm");
            printstr = printstr + " 截止时间：" + dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm");
            VeltaVia.Modules.PrintHelper.PrintReportManager.PrintDataTableForA4(dataGrid, titlestr, printstr);
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Re-queries with the current pickers and the selected staff member. The search text
            // alone does not trigger a reload.
            LoadSummaryInfo();
        }

        private void dataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The dialog opens only when a row is selected. It is modal, with this window as
            // owner, and receives the selected row object itself.
            if (SelectEmpClearRecordModel != null)
            {
                EmpClearDetailWindow win = new EmpClearDetailWindow();
                win.Owner = this;
                win.SelectEmpClearRecordModel = SelectEmpClearRecordModel;
                win.ShowDialog();
            }
        }
    }

    /// <summary>
    /// One summary row per employee: a representative record, an optional list of that employee's
    /// records, the record count and the truncated total time. Notifications come from
    /// ViewModelBase.
    /// </summary>
    public class EmpClearRecordModelBase : VeltaVia.ViewModel.ViewModelBase
    {
        /// <summary>
        /// 清钟记录
        /// </summary>
        private GarviTro.emp_clear_record _empClearRecordModel = null;
        /// <summary>
        /// 清钟记录
        /// </summary>
        public GarviTro.emp_clear_record EmpClearRecordModel
        {
            get { return _empClearRecordModel; }
            set { _empClearRecordModel = value; OnPropertyChanged("EmpClearRecordModel"); }
        }
        /// <summary>
        /// 员工清钟记录
        /// </summary>
        private List<GarviTro.emp_clear_record> _empClearRecordList;
        /// <summary>
        /// 员工清钟记录
        /// </summary>
        public List<GarviTro.emp_clear_record> EmpClearRecordList
        {
            get { return _empClearRecordList; }
            set { _empClearRecordList = value; OnPropertyChanged("EmpClearRecordList"); }
        }
        /// <summary>
        /// 清钟总时长
        /// </summary>
        private int _clearTotalTime = 0;
        /// <summary>
        /// 清钟总时长
        /// </summary>
        public int ClearTotalTime
        {
            // LoadSummaryInfo fills this with the summed i_clear_time divided by 60, truncated
            // toward zero.
            get { return _clearTotalTime; }
            set { _clearTotalTime = value; OnPropertyChanged("ClearTotalTime"); }
        }

        private int _cleatTotalNum = 0;
        /// <summary>
        /// 清钟总次数
        /// </summary>
        public int CleatTotalNum
        {
            // Set to the number of records in the employee's group, which is at least 1 for any
            // published row.
            get { return _cleatTotalNum; }
            set { _cleatTotalNum = value; OnPropertyChanged("CleatTotalNum"); }
        }
    }
}
