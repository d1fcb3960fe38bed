/*
 * Shows a window that lists commission detail rows for a date range and a chosen staff entry, and
 * can export or print them. Window_Loaded normalizes both date pickers with MarketingTime, builds
 * the full staff list with a synthetic first entry, and may preselect an employee and dates from
 * selectLadderModel before running SearchCommission. SearchCommission fetches the commission
 * records and the orders whose i_status is 2. It then pairs each record with its staff entry, its
 * order and its time rule into one LadderTcDetailInfo row. Callers must set startTime, endTime and
 * selectLadderModel before the window loads, because Window_Loaded reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.BillsManagement;
using VeltaVia.Modules;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.PrintHelper;
using ElmeVia.Modules.MarketingTimeHelper;
using ElmeVia.Modules.HandManagers;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.LadderPlayerRecord
{
    /// <summary>
    /// LadderPlayerTcDetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LadderPlayerTcDetailWindow : WindowBase
    {
        #region 属性

       
        /// <summary>
        /// Backing list for the grid rows; it is always replaced with a new list rather than
        /// changed in place, so the setter raises the change notification.
        /// </summary>
        List<LadderTcDetailInfo> _ladderTcDetailInfosList = new List<LadderTcDetailInfo>();
        public List<LadderTcDetailInfo> LadderTcDetailInfosList
        {
            get
            {
                return _ladderTcDetailInfosList;
            }
            set
            {
                _ladderTcDetailInfosList = value;
                this.OnPropertyChanged("LadderTcDetailInfosList");
            }
        }

        /// <summary>
        /// Filtered list shown in the staff selector, while _allStaffInfoList keeps every entry as
        /// the source for searching.
        /// </summary>
        List<emp_staff_info> _staffInfoList = new List<emp_staff_info>();
        public List<emp_staff_info> StaffInfoList
        {
            get
            {
                return _staffInfoList;
            }
            set
            {
                _staffInfoList = value;
                this.OnPropertyChanged("StaffInfoList");
            }
        }

        //员工
        emp_staff_info _staffInfoModel;
        /// <summary>
        /// 当前选中的员工
        /// </summary>
        public emp_staff_info StaffInfoModel
        {
            get
            {
                return _staffInfoModel;
            }
            set
            {
                _staffInfoModel = value;
                this.OnPropertyChanged("StaffInfoModel");
            }
        }

        /// <summary>
        /// Placeholder text for the search box; when SearchUserString equals it, the setter
        /// searches with an empty string.
        /// </summary>
        public String placeHolderUserString = "姓名/工号";
        public string PlaceHolderUserString
        {
            get
            {
                return placeHolderUserString;
            }
            set
            {
                placeHolderUserString = value;
                this.OnPropertyChanged("PlaceHolderUserString");
            }
        }
        /// <summary>
        /// 姓名搜索
        /// </summary>
        string searchUserString;
        public string SearchUserString
        {
            get
            {
                return searchUserString;
            }
            set
            {
                // Filters the full staff list by name or number, e.g. "01" keeps entries whose
                // v_name or v_no contains "01"; the placeholder text becomes "", which every entry
                // contains.
                searchUserString = value;
                string searchString = "";
                if (SearchUserString != placeHolderUserString)
                {
                    searchString = searchUserString;
                }

                List<emp_staff_info> staffInfoSearch = _allStaffInfoList.Where(e => e.v_name.Contains(searchString) || e.v_no.Contains(searchString)).ToList();

                // Assigns a new list instance so the StaffInfoList setter notifies the bound
                // selector.
                if (StaffInfoList != null)
                {
                    StaffInfoList = new List<emp_staff_info>(staffInfoSearch);
                }

                this.OnPropertyChanged("SearchUserString");
            }
        }


        /// <summary>
        /// Full staff list, filled once in Window_Loaded; used by searches and by the staff lookup
        /// for each commission row.
        /// </summary>
        List<emp_staff_info> _allStaffInfoList = new List<emp_staff_info>();

        /// <summary>
        /// Preset range and selection from the caller; the dates are applied only when
        /// selectLadderModel has a non-null empModel.
        /// </summary>
        public DateTime startTime;
        public DateTime endTime;
        public LadderPlayerCommission selectLadderModel = null;
        public LadderPlayerTcDetailWindow()
        {
            InitializeComponent();
        }

        #endregion

        #region 事件
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Both pickers are normalized before the staff list is built or any query runs.
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);

            List<emp_staff_info> jSEmployeeInfoModelLists = EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0);
            // Synthetic entry with pk 0, v_no "0" and name "全部", added first so FirstOrDefault
            // selects it by default.
            emp_staff_info staffInfoAll = new emp_staff_info();
            staffInfoAll.pk = 0;
            staffInfoAll.v_no = "0";
            staffInfoAll.v_name = "全部";
            _allStaffInfoList.Add(staffInfoAll);
            if (jSEmployeeInfoModelLists != null)
            {
                _allStaffInfoList.AddRange(jSEmployeeInfoModelLists);
            }
            // At this point StaffInfoList and _allStaffInfoList are the same instance, until the
            // first search assigns a filtered copy.
            StaffInfoList = _allStaffInfoList;
            StaffInfoModel = _allStaffInfoList.FirstOrDefault();
            if (selectLadderModel != null)
            {
                if (selectLadderModel.empModel != null)
                {
                    StaffInfoModel = selectLadderModel.empModel;
                    dtpStartDate.SelectedDateTime = startTime;
                    dtpEndDate.SelectedDateTime = endTime;
                }
            }

            SearchCommission();
        }

        /// <summary>
        /// 查询提成明细
        /// </summary>
        private void SearchCommission()
        {
           
            // The grid is cleared first, so it stays empty when the date check below fails.
            LadderTcDetailInfosList = new List<LadderTcDetailInfo>();

            // Normalized again because the user may have picked any times since loading; the
            // normalized values are the bounds passed to both queries.
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);

            DateTime _startDate = dtpStartDate.SelectedDateTime;
            DateTime _endDate = dtpEndDate.SelectedDateTime;

            if (_startDate > _endDate)
            {
                MessageBoxHelper.AlertMessge("开始时间不能大于于结束时间", "2");
                return;
            }

            // Records are queried by the selected entry's pk, which is 0 for the synthetic first
            // entry.
            List<emp_commission_record> commissionList = (EmployeeManager.Instance.GetAllDateTimeEommissionRecordModelLists(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, StaffInfoModel.pk)).ToList();
            List<bill_order_data> orderDataList = BillsManager.Instance.GetTimeBillOrderDataModelList(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime).Where(e => e.i_status == 2).ToList();//账单明细提成列表

            List<LadderTcDetailInfo> ladderTcDetailInfosList = new List<LadderTcDetailInfo>();
            LadderTcDetailInfo detailModel = null;
            // One row per commission record; orderData or staffModel stays null when no order
            // number or staff pk matches.
            foreach (var item in commissionList)
            {
                detailModel = new LadderTcDetailInfo();
                // The staff row is looked up in the full staff list, not the search-filtered one,
                // so an employee filtered out of the combo box still shows number and name.
                detailModel.staffModel=  _allStaffInfoList.FirstOrDefault(e => e.pk == item.i_staff_pk);
                detailModel.orderData = orderDataList.FirstOrDefault(e => e.v_no == item.v_dd_no);
                detailModel.commissionModel = item;


                // i_staff_pk and f_goods_total_money are read with .Value, so each record must
                // carry both values.
                var empTimeRules = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleModel(item.i_staff_pk.Value, item.v_dd_no, item.f_goods_total_money.Value);

                if (empTimeRules != null)
                {
                    detailModel.empTimeRuleModel = empTimeRules;
                    //如果没有暂停时间 就设置成账单修改时间
                    if (!empTimeRules.t_zanting_time.HasValue && detailModel.orderData != null)
                    {
                        empTimeRules.t_zanting_time = detailModel.orderData.t_pay_time;
                    }

                    // i_jfsc is a count of seconds, turned into a display string by
                    // SecondToHourMinuteSecondString.
                    detailModel.EmpTimeRules = HandInfoManager.Instance.SecondToHourMinuteSecondString(empTimeRules.i_jfsc.Value);
                }

                // Any i_commission_way other than 0 or 1 leaves tcType null.
                if (item.i_commission_way == 0)//每单提成
                {
                    detailModel.tcType = "单次";
                }
                else if (item.i_commission_way == 1)//周期提成
                {
                    detailModel.tcType = "周期";
                }

                ladderTcDetailInfosList.Add(detailModel);
            }

            // Copied into a new list so the property setter fires and the grid refreshes.
            LadderTcDetailInfosList = new List<LadderTcDetailInfo>(ladderTcDetailInfosList);
        }

        /// <summary>
        /// 导出报表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExportReport(object sender, RoutedEventArgs e)
        {
            // Exports from the data grid, so the file holds what is currently displayed.
            ExportDataHelper.ExportDataGridSaveAs(true, this.dataGrid, null);
        }
        /// <summary>
        /// 打印报表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrintReport(object sender, RoutedEventArgs e)
        {
            string title = this.Title;
            // A null or empty result list stops printing with an alert.
            if (LadderTcDetailInfosList==null|| LadderTcDetailInfosList.Count==0)
            {
                MessageBoxHelper.AlertMessge("没有数据需要打印", "2");
                return;
            }
            string statistic = "";

            // Both dates go into the report subtitle with seconds included, e.g. "2024-01-01
            // 00:00:00".
            statistic = "开始时间:" + dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            statistic += "  结束时间:" + dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");

            // Prints the grid contents on A4 under the window title.
            PrintReportManager.PrintDataTableForA4(this.dataGrid, title, statistic, "", false, true);
        }

        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Search(object sender, RoutedEventArgs e)
        {
            // Re-runs the query with the current picker dates and selected staff entry.
            SearchCommission();
        }
        #endregion

    }

    /// <summary>
    /// Row model for the grid: it holds the source records for one commission entry, plus the
    /// formatted duration and the single or cycle label.
    /// </summary>
    public class LadderTcDetailInfo
    {
        public emp_staff_info staffModel { get; set; }

        public bill_order_emp_time_rules empTimeRuleModel { get; set; }

        public string EmpTimeRules { get; set; }

        public bill_order_data orderData { get; set; }

        public string tcType { get; set; }
        public emp_commission_record commissionModel { get; set; }
    }
}
