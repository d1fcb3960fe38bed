/*
 * Builds a per-employee commission summary for a chosen date range, with a searchable staff
 * picker. On load, the date pickers are run through the marketing-time helper. The staff cache is
 * then filled, with a leading "所有人员" entry. That entry is selected, and the first query runs.
 * conditionSearch groups commission records by staff and then by order number, sums time-rule
 * minutes and amounts, and adds checkout money from status-2 orders. It then publishes one row per
 * employee. Typing filters the picker from the cache, double-clicking a row opens a detail dialog
 * for the same range, and export and print use the grid.
 */
using NPOI.SS.Formula.Functions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.LadderPlayerRecord
{
    /// <summary>
    /// LaddersPlayerTcSummaryWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LaddersPlayerTcSummaryWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// Backing list for the grid; it is replaced rather than edited in place, because only the
        /// setter raises the change notice the binding needs.
        /// </summary>
        private List<LadderPlayerCommission> _ladderPlayerList = new List<LadderPlayerCommission>();
        /// <summary>
        /// 员工统计集合
        /// </summary>
        public List<LadderPlayerCommission> LadderPlayerList
        {
            get { return _ladderPlayerList; }
            set { _ladderPlayerList = value; OnPropertyChanged("LadderPlayerList"); }
        }
        /// <summary>
        /// 选择的阶梯人员统计业绩
        /// </summary>
        private LadderPlayerCommission _selectLadderModel;

        /// <summary>
        /// Set by the grid's selection; the double-click handler reads it and does nothing while it
        /// is null.
        /// </summary>
        public LadderPlayerCommission SelectLadderModel
        {
            get { return _selectLadderModel; }
            set { _selectLadderModel = value; OnPropertyChanged("SelectLadderModel"); }
        }

        /// <summary>
        /// 人员业绩集合
        /// </summary>
        private List<GarviTro.emp_staff_info> _staffEnfos = new List<GarviTro.emp_staff_info>();
        /// <summary>
        /// Filtered view shown in the staff picker; the full set stays in _staffSummaryInfos so
        /// each search starts from every entry.
        /// </summary>
        public List<GarviTro.emp_staff_info> StaffInfoList
        {
            get { return _staffEnfos; }
            set { _staffEnfos = value; OnPropertyChanged("StaffInfoList"); }
        }
        /// <summary>
        /// 选中的人员Model
        /// </summary>
        private GarviTro.emp_staff_info _staffInfo;

        /// <summary>
        /// Its pk is passed to the commission query; the default entry added on load carries pk 0.
        /// </summary>
        public GarviTro.emp_staff_info StaffInfoModel
        {
            get { return _staffInfo; }
            set { _staffInfo = value; OnPropertyChanged("StaffInfoModel"); }
        }
        /// <summary>
        /// 搜索控件占位符
        /// </summary>
        public string placeHolderUserString = "模糊查询...";

        /// <summary>
        /// 搜索用户
        /// </summary>
        private string _searchUserString = "";

        /// <summary>
        /// Exposes the placeholder text so the search box and SearchUserString compare against the
        /// same value.
        /// </summary>
        public string PlaceHolderUserString
        {
            get { return placeHolderUserString; }
            set { placeHolderUserString = value; OnPropertyChanged("PlaceHolderUserString"); }
        }

        /// <summary>
        /// 搜索用户
        /// </summary>
        public string SearchUserString
        {
            get { return _searchUserString; }
            set
            {
                _searchUserString = value;
                string searchContent = "";
                // When the box still shows the placeholder, searchContent stays empty, and
                // string.Contains("") is true for any non-null string, so the whole cache is
                // shown.
                if (SearchUserString != placeHolderUserString)
                {
                    searchContent = _searchUserString;
                }

                // Matches on name or number; typing "0" keeps the default entry (v_no "0") plus
                // any staff whose name or number contains 0.
                var staffInfos = _staffSummaryInfos.Where(e => e.v_name.Contains(searchContent) || e.v_no.Contains(searchContent)).ToList();
                if (StaffInfoList != null)
                {
                    StaffInfoList = new List<GarviTro.emp_staff_info>(staffInfos);
                }
                OnPropertyChanged("SearchUserString");
            }
        }
        /// <summary>
        /// Full staff cache, filled once in Loaded_Window and never filtered itself.
        /// </summary>
        private List<GarviTro.emp_staff_info> _staffSummaryInfos = new List<GarviTro.emp_staff_info>();

        public LaddersPlayerTcSummaryWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 窗台加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Loaded_Window(object sender, RoutedEventArgs e)
        {
            // Each picker's current value goes through the helper, with true for the start picker
            // and false for the end picker.
            this.dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(this.dtpStartDate.SelectedDateTime, true);
            this.dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(this.dtpEndDate.SelectedDateTime, false);
            //初始化人员下拉选框
            var lists = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0);
            // Default entry is added first so FirstOrDefault below selects it.
            var defalutModel = new GarviTro.emp_staff_info();
            defalutModel.pk = 0;
            defalutModel.v_no = "0";
            defalutModel.v_name = "所有人员";
            _staffSummaryInfos.Add(defalutModel);
            // If the employee query returns null, the picker holds only the default entry.
            if (lists != null)
            {
                _staffSummaryInfos.AddRange(lists);
            }
            // At this point the view and the cache are the same list instance; a later search
            // assigns a new list, leaving the cache untouched.
            StaffInfoList = _staffSummaryInfos;
            StaffInfoModel = _staffSummaryInfos.FirstOrDefault();
            // Must run after StaffInfoModel is set, since conditionSearch reads StaffInfoModel.pk.
            conditionSearch();
        }

        private void conditionSearch()
        {
            // This replaces the list with an empty one before validation, so if the start time is
            // later than the end time the early return leaves the grid showing no rows.
            LadderPlayerList = new List<LadderPlayerCommission>();
            var startTime = this.dtpStartDate.SelectedDateTime;
            var endTime = this.dtpEndDate.SelectedDateTime;
            // Equal start and end times pass this check.
            if (startTime>endTime)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.ShowWarning("开始时间不能大于结束时间！");
                return;
            }
            var empComission = new List<LadderPlayerCommission>();
            // Commission records for the range and the selected staff pk; these decide which
            // employees get rows.
            var allempRecord = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetAllDateTimeEommissionRecordModelLists(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime, StaffInfoModel.pk).ToList();
            // Only orders with i_status 2 are kept; they supply checkout money per order number
            // below.
            var orderLists = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetTimeBillOrderDataModelList(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime).Where(e => e.i_status == 2).ToList();
            LadderPlayerCommission ladderPlayerModel = null;

            //首先根据人员分组提成
            if (allempRecord != null && allempRecord.Count > 0)
            {
                // One group per staff pk; empModel comes from the cache, and is null when that pk
                // is not in it.
                var groupCommissionRecord = allempRecord.GroupBy(e => e.i_staff_pk.Value).Select(e => new LadderPlayerCommission { pk = e.Key, commissionList = e.ToList(), empModel = _staffSummaryInfos.FirstOrDefault(i => i.pk == e.Key) }).ToList();
                if (groupCommissionRecord != null && groupCommissionRecord.Count() > 0)
                {
                    foreach (var item in groupCommissionRecord)
                    {

                        // Fresh row per employee; the group's pk and commission list are not
                        // copied into it, only the totals and empModel set below.
                        ladderPlayerModel = new LadderPlayerCommission();
                        //总提成
                        ladderPlayerModel.totalTcMoney = item.commissionList.Sum(e => e.f_money.Value);
                        //人员model
                        ladderPlayerModel.empModel = item.empModel;
                        //根据单号分组
                        var groupCommissionDDNo = item.commissionList.GroupBy(e => e.v_dd_no).Select(e => new LadderPlayerCommission { ddno = e.Key, commissionList = e.ToList() });
                        if (groupCommissionDDNo != null && groupCommissionDDNo.Count() > 0)
                        {
                            // These totals accumulate over every order number of the current
                            // employee and reset for the next one.
                            decimal totalMinuteTime = 0;
                            //总金额
                            decimal totalCheckOutMoney = 0;
                            //总单金额
                            decimal TotalDDMoney = 0;


                            List<GarviTro.bill_order_emp_time_rules> timeRules = new List<GarviTro.bill_order_emp_time_rules>();
                            foreach (var subitem in groupCommissionDDNo)
                            {
                                //根据组合单号去查询钟钟记录（每一个要钟记录 的组合单号只有一条钟钟记录）
                                var billEmpTimeRuleModels = GarviTro.BLL.BillsManagement.BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleSList(item.pk, subitem.ddno);
                                // Time rules are looked up by staff pk and order number; their
                                // i_jfsc and f_checkout_money values feed the time and amount
                                // totals.
                                if (billEmpTimeRuleModels != null && billEmpTimeRuleModels.Count > 0)
                                {
                                    //折算分钟数
                                    totalMinuteTime += billEmpTimeRuleModels.Sum(e => e.i_jfsc.Value);
                                    //总金额
                                    TotalDDMoney += billEmpTimeRuleModels.Sum(e => e.f_checkout_money.Value);
                                    timeRules.AddRange(billEmpTimeRuleModels);
                                }
                                // Order money is added only when an order with the same number is
                                // in the status-2 list; otherwise that order contributes nothing
                                // to totalCheckMoney.
                                var orderModel = orderLists.FirstOrDefault(e => e.v_no == subitem.ddno);
                                if (orderModel != null)
                                {
                                    totalCheckOutMoney += orderModel.f_money.Value;
                                }
                            }
                            // The summed i_jfsc value is converted to int and passed to the
                            // helper, which returns the display string.
                            ladderPlayerModel.totalTime = ElmeVia.Modules.HandManagers.HandInfoManager.Instance.SecondToHourMinuteSecondString(GarviTro.Common.DataExtensions.ConvertObjectToInt(totalMinuteTime));
                            ladderPlayerModel.totalMoney = TotalDDMoney;
                            ladderPlayerModel.totalCheckMoney = totalCheckOutMoney;
                            ladderPlayerModel.empTimeRuleList = timeRules;
                        }
                        // Every employee group yields exactly one row.
                        empComission.Add(ladderPlayerModel);
                    }
                }
            }
            // A new list is assigned so the setter fires and the grid refreshes.
            LadderPlayerList = new List<LadderPlayerCommission>(empComission);
        }
        /// <summary>
        /// ---搜索按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            conditionSearch();
        }
        /// <summary>
        /// 提成明细导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExportClick(object sender, RoutedEventArgs e)
        {
            // Exports the grid as currently displayed.
            VeltaVia.Modules.Common.ExportDataHelper.ExportDataGridSaveAs(true, dataGrid);
        }
        /// <summary>
        /// 提成明细打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrintClick(object sender, RoutedEventArgs e)
        {
            string title = this.Title;
            // With no rows, only a warning is shown and nothing prints.
            if (LadderPlayerList==null|| LadderPlayerList.Count==0)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.ShowWarning("暂无数据打印","提示");
            }
            else
            {
                string content = "";
                var startTime = this.dtpStartDate.SelectedDateTime;
                var endTime = this.dtpEndDate.SelectedDateTime;
                // The print subtitle shows both picker values in yyyy-MM-dd HH:mm:ss joined by
                // "--".
                content = "时间:" + this.dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");
                content += "--" + this.dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");
                VeltaVia.Modules.PrintHelper.PrintReportManager.PrintDataTableForA4(dataGrid, title,content);
            }
        }
        /// <summary>
        /// 条目双击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click with no selected row, such as on empty grid space, is ignored.
            if (SelectLadderModel == null)
            {
                return;
            }
            // The detail window receives the same range and the selected row, and ShowDialog
            // blocks until it closes.
            LadderPlayerTcDetailWindow window = new LadderPlayerTcDetailWindow();
            window.startTime = this.dtpStartDate.SelectedDateTime;
            window.endTime = this.dtpEndDate.SelectedDateTime;
            window.selectLadderModel = SelectLadderModel;
            window.Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow;
            window.ShowDialog();
        }
    }
}
