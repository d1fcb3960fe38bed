/*
 * Shows a report window listing, for a chosen date range and employee, one row per employee
 * time-rule record on orders whose i_status is 2, with a row count and a summed checkout amount.
 * On load the two date pickers are passed through GetMarketingTime, the staff picker is filled
 * with a pk 0 "全部" entry followed by the staff returned by GetJSEmployeeInfoModelLists, and
 * LoadData runs once. SearchUserString filters the master staff list into the picker's list. The
 * search button reruns LoadData with the current dates and selected employee, and export and print
 * both work from dataGrid as it is displayed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.LadderPlayerRecord
{
    /// <summary>
    /// LadderPlayerDetailWindow
    /// </summary>
    public partial class LadderPlayerDetailWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// Holds the rows bound to the grid. LoadData first replaces it with an empty list and again
        /// when completed orders exist, so each change raises a notice.
        /// </summary>
        private List<EmpLadderPlayerClass> empPlayerList;
        /// <summary>
        /// Staff list bound to the picker; after the first search it holds a filtered copy of
        /// staffInfoList2.
        /// </summary>
        private List<GarviTro.emp_staff_info> staffInfoList;
        /// <summary>
        /// Selected staff entry; LoadData filters by its pk only when pk is above zero.
        /// </summary>
        private GarviTro.emp_staff_info staffInfoModel;
        /// <summary>
        /// Text treated as "no search" by the SearchUserString setter; it is a public field as well
        /// as backing the property.
        /// </summary>
        public string placeHolderUserString;
        private string searchUserString;
        /// <summary>
        /// Master staff list, filled once in the Loaded handler and never filtered, so each search
        /// starts from the full set.
        /// </summary>
        private List<GarviTro.emp_staff_info> staffInfoList2;

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public LadderPlayerDetailWindow()
            : base()
        {
            // Both lists and the placeholder are set before InitializeComponent runs, so they are
            // not null when the XAML is loaded.
            empPlayerList = new List<EmpLadderPlayerClass>();
            staffInfoList = new List<GarviTro.emp_staff_info>();
            placeHolderUserString = "用户姓名/编号";
            staffInfoList2 = new List<GarviTro.emp_staff_info>();
            InitializeComponent();
        }
        #endregion

        #region 属性 点钟记录明细

        /// <summary>
        /// 点钟记录
        /// </summary>
        public List<EmpLadderPlayerClass> EmpPlayerList
        {
            get { return empPlayerList; }
            set
            {
                empPlayerList = value;
                OnPropertyChanged("EmpPlayerList");
            }
        }
        /// <summary>
        /// 员工集合
        /// </summary>
        public List<GarviTro.emp_staff_info> StaffInfoList
        {
            get { return staffInfoList; }
            set
            {
                staffInfoList = value;
                OnPropertyChanged("StaffInfoList");
            }
        }
        /// <summary>
        /// 当前员工信息
        /// </summary>
        public GarviTro.emp_staff_info StaffInfoModel
        {
            get { return staffInfoModel; }
            set
            {
                staffInfoModel = value;
                OnPropertyChanged("StaffInfoModel");
            }
        }
        /// <summary>
        /// 占位用户名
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
        /// <summary>
        /// 搜索用户名
        /// </summary>
        public string SearchUserString
        {
            get { return searchUserString; }
            set
            {
                searchUserString = value;
                // The placeholder counts as no search: filtering with an empty string keeps every
                // entry, because Contains("") is true for any string.
                string UserNameStr = "";
                if (SearchUserString != placeHolderUserString)
                {
                    UserNameStr = searchUserString;
                }

                // An entry is kept if its name or number contains the text; for example "01" keeps
                // any staff whose v_no includes "01", and "全" keeps the "全部" entry through its
                // name.
                List<GarviTro.emp_staff_info> tradingRecordsModelList = staffInfoList2.Where(p => p.v_name.Contains(UserNameStr) || p.v_no.Contains(UserNameStr)).ToList();
                if (StaffInfoList != null)
                {
                    // A new list is assigned rather than changing the existing one, because
                    // StaffInfoList starts out as the same instance as staffInfoList2, and
                    // assigning through the property raises the change notice.
                    StaffInfoList = new List<GarviTro.emp_staff_info>(tradingRecordsModelList);
                }
                OnPropertyChanged("SearchUserString");
            }
        }

        #endregion 属性 点钟记录明细

        #region 事件

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PopDialogBase_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The helper receives true for the start picker and false for the end picker; the
            // adjustment itself is done inside GetMarketingTime.
            dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
            //对于近期登录人员信息
            List<GarviTro.emp_staff_info> NearStaffList = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0);
            // Sentinel entry with pk 0; LoadData applies no employee filter when pk is not above
            // zero, so selecting it shows every employee.
            GarviTro.emp_staff_info allModel = new GarviTro.emp_staff_info();
            allModel.pk = 0;
            allModel.v_no = "";
            allModel.v_name = "全部";
            // Added first so that FirstOrDefault on the list selects it by default.
            staffInfoList2.Add(allModel);
            if (NearStaffList != null)
            {
                staffInfoList2.AddRange(NearStaffList);
            }
            // The picker list and the master list are one instance until the first search replaces
            // StaffInfoList.
            StaffInfoList = staffInfoList2;
            StaffInfoModel = staffInfoList2.FirstOrDefault();
            // Runs after StaffInfoModel is set because LoadData reads it to decide the employee
            // filter.
            LoadData();
        }

        /// <summary>
        /// LoadData
        /// </summary>
        private void LoadData()
        {
            EmpPlayerList = new List<EmpLadderPlayerClass>();
            DateTime StartTime = dtpStartDate.SelectedDateTime;
            DateTime EndTime = dtpEndDate.SelectedDateTime;
            // With a reversed range only the message is shown; the grid stays empty and the total
            // labels are not updated in this branch.
            if (StartTime > EndTime)
            {
                MessageBoxHelper.ShowMessage("开始时间不能大于结束时间", "提示");
            }
            else
            {
                // Fetches every order in the range and keeps only those with i_status equal to 2.
                List<GarviTro.bill_order_data> OrderDataList = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetTimeBillOrderDataModelList(StartTime, EndTime).Where(p => p.i_status == 2).ToList();
                if (OrderDataList != null && OrderDataList.Count > 0)
                {
                    List<EmpLadderPlayerClass> dataList = new List<EmpLadderPlayerClass>();
                    foreach (GarviTro.bill_order_data model in OrderDataList)
                    {
                        // One query per order, matched on the order's v_no.
                        List<GarviTro.bill_order_emp_time_rules> BillOrderEmpTimeRuleList = GarviTro.BLL.BillsManagement.BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(model.v_no);
                        if (BillOrderEmpTimeRuleList != null && BillOrderEmpTimeRuleList.Count > 0)
                        {
                            if (StaffInfoModel != null && StaffInfoModel.pk > 0)
                            {
                                BillOrderEmpTimeRuleList = BillOrderEmpTimeRuleList.Where(p => p.i_emp_pk == StaffInfoModel.pk).ToList();
                            }
                            foreach (GarviTro.bill_order_emp_time_rules OrderItemEmpModel in BillOrderEmpTimeRuleList)
                            {
                                EmpLadderPlayerClass equipmentStation = new EmpLadderPlayerClass();
                                equipmentStation.OrderDataModel = model;
                                equipmentStation.OrderTimeRuleModel = OrderItemEmpModel;
                                // i_jfsc is read as seconds and the minutes are truncated: 150
                                // seconds gives 2.5 minutes, stored as 2.
                                TimeSpan JfscTimeSpan = new TimeSpan(0, 0, OrderItemEmpModel.i_jfsc.Value);
                                equipmentStation.JfscTime = (int)JfscTimeSpan.TotalMinutes;
                                // One lookup per rule row; when it returns null the row's
                                // StaffInfoModel stays unset.
                                GarviTro.emp_staff_info EmpModel = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmployeeInfoModel(OrderItemEmpModel.i_emp_pk.Value);
                                if (EmpModel != null)
                                {
                                    equipmentStation.StaffInfoModel = EmpModel;
                                }
                                dataList.Add(equipmentStation);
                            }
                        }
                    }
                    // This assignment raises the change notice. When no completed orders exist,
                    // the empty list assigned at the top stays bound instead.
                    EmpPlayerList = dataList;
                }

                if (EmpPlayerList != null && EmpPlayerList.Count > 0)
                {
                    labTotalNum.Content = EmpPlayerList.Count();
                    // Sums f_checkout_money over all rows and formats it with two decimals using
                    // the current culture, e.g. 1234.5 shows as "1,234.50" under a culture with
                    // comma grouping.
                    labTotalMoney.Content = EmpPlayerList.Sum(p => p.OrderTimeRuleModel.f_checkout_money.Value).ToString("N2");
                }
                else
                {
                    labTotalNum.Content = "0";
                    labTotalMoney.Content = "0.00";
                }
            }
        }

        /// <summary>
        /// Btn搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            LoadData();
        }
        /// <summary>
        /// Btn导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Exports the grid as currently displayed, so column order and the visible rows come
            // from dataGrid and not from EmpPlayerList.
            VeltaVia.Modules.Common.ExportDataHelper.ExportDataGridSaveAs(true, dataGrid, null);
        }
        /// <summary>
        /// Btn退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Btn打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            string title = this.Title;
            // Printing stops with a message when there are no rows.
            if (EmpPlayerList == null || EmpPlayerList.Count == 0)
            {
                MessageBoxHelper.ShowMessage("无打印记录", "提示");
                return;
            }
            string TextContents = "";
            // Only the date part of each picker is printed in the header, even though the pickers
            // hold full date-times.
            TextContents = "起始时间:" + dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd");
            TextContents = TextContents + " 结束时间:" + dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd");
            VeltaVia.Modules.PrintHelper.PrintReportManager.PrintDataTableForA4(dataGrid, title, TextContents, "", false, true);
        }
        #endregion
    }
}
