/*
 * Builds a per-staff report of checked-out orders within a date range, with a staff picker whose
 * list can be filtered by typed text. On load, the date pickers are adjusted through the
 * marketing-time helper, and the staff list is filled with a synthetic "全部" entry (pk 0) ahead of
 * the employees. UpdateListData loads the orders in range and keeps those in the checkout status.
 * It collects each order's staff time-rule rows and groups them by staff pk into EmpTimeRule rows
 * carrying order, service-fee and time totals, then fills the summary labels. Search, print and
 * export all work from the current dates, selection and grid.
 */
using FenteTia.Template;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using GarviTro;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Views.FrontDeskViews.LadderPlayer;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.LadderPlayerRecord
{
    /// <summary>
    /// LadderPlayerCollectWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LadderPlayerCollectWindow :WindowBase
    {
        private Visibility isBusyVisibility;

        /// <summary>
        /// Shows the loading mask; UpdateListData sets it Visible first and Collapsed both at the
        /// date-check return and at its end.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return isBusyVisibility; }
            set
            {
                isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        private List<EmpTimeRule> empListTimeRule = new List<EmpTimeRule>();

        /// <summary>
        /// Always replaced with a new list rather than edited in place, because only the setter
        /// raises the change notification.
        /// </summary>
        public List<EmpTimeRule> EmpTimeRuleList
        {
            get { return empListTimeRule; }
            set
            {
                empListTimeRule = value;
                OnPropertyChanged("EmpTimeRuleList");
            }
        }

        private List<emp_staff_info> staffInfoList = new List<emp_staff_info>();

        /// <summary>
        /// The staff list offered for selection; search assigns filtered copies of staffInfoListAll
        /// to it.
        /// </summary>
        public List<emp_staff_info> StaffInfoList
        {
            get { return staffInfoList; }
            set
            {
                staffInfoList = value;
                OnPropertyChanged("StaffInfoList");
            }
        }

        private emp_staff_info staffInfoModel;

        /// <summary>
        /// The selected staff; pk 0 is the synthetic "all" entry, and UpdateListData then skips the
        /// per-staff filter.
        /// </summary>
        public emp_staff_info StaffInfoModel
        {
            get { return staffInfoModel; }
            set
            {
                staffInfoModel = value;
                OnPropertyChanged("StaffInfoModel");
            }
        }

        //placeHolder
        public string placeHolderUserString;
        /// <summary>
        /// When the search text equals this value, it is treated as an empty search.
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

        //搜索框文字
        private string searchUserString;
        public string SearchUserString
        {
            get { return searchUserString; }
            set
            {
                searchUserString = value;
                // Searching with "" matches every entry, because Contains("") is true, so clearing
                // the box or showing the placeholder restores the full list; typing "01" keeps the
                // entries whose v_name or v_no contains "01".
                string SearchString = "";
                if (SearchUserString != placeHolderUserString)
                {
                    SearchString = searchUserString;
                }
                List<emp_staff_info> ListViewSource = staffInfoListAll
                                .Where(e => e.v_name.Contains(SearchString) || e.v_no.Contains(SearchString))
                                .ToList();
                if (StaffInfoList != null)
                {
                    // A new list is assigned so that the setter fires and the bound list
                    // refreshes.
                    StaffInfoList = new List<emp_staff_info>(ListViewSource);
                }
                OnPropertyChanged("SearchUserString");
            }
        }

        /// <summary>
        /// Unfiltered staff source filled at load; its first entry is the synthetic "all" row.
        /// </summary>
        List<emp_staff_info> staffInfoListAll = new List<emp_staff_info>();

        public LadderPlayerCollectWindow()
        {
            InitializeComponent();
        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The start picker goes through the helper with true and the end picker with false.
            dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);

            //初始化数据
            List<emp_staff_info> ListAll = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0);

            //增加一个全部的员工
            emp_staff_info empModelAll = new emp_staff_info();
            // pk 0 marks this row as "all staff" for the filter in UpdateListData.
            empModelAll.pk = 0;
            empModelAll.v_no = GarviTro.BusConst.EmpPKChoseNameAll;
            empModelAll.v_name = "全部";
            staffInfoListAll.Add(empModelAll);

            if (ListAll != null)
            {
                staffInfoListAll.AddRange(ListAll);
            }

            StaffInfoList = staffInfoListAll;
            // Selects the first entry, the "all" row, so the first report covers every staff
            // member.
            StaffInfoModel = StaffInfoList.FirstOrDefault();


            UpdateListData();
        }


        private void UpdateListData()
        {
            //显示加载遮罩
            IsBusyVisibility = Visibility.Visible;

            // The list is replaced with an empty one first, and replaced again when rows are found.
            // If the query returns nothing, the grid shows the empty list and the labels fall
            // through to the zero branch.
            EmpTimeRuleList = new List<EmpTimeRule>();

            //获取开始时间 和 结束时间
            DateTime startDate = dtpStartDate.SelectedDateTime;
            DateTime endDate = dtpEndDate.SelectedDateTime;
            // The mask is hidden here because this return skips the collapse at the end of the
            // method.
            if (startDate > endDate)
            {
                IsBusyVisibility = Visibility.Collapsed;
                MessageBoxHelper.ShowMessageBoxInfo("开始时间不能大于结束时间!");
                return;
            }

            List<bill_order_emp_time_rules> billEmpRules = new List<bill_order_emp_time_rules>();
            List<bill_order_data> listTemp = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetTimeBillOrderDataModelList(startDate, endDate);
            List<bill_order_data> tempList;
            // Only orders whose i_status equals the checkout status are counted.
            List<bill_order_data> billOrderList = listTemp.Where(e => e.i_status == (int)ElmeVia.Modules.CheckoutManager.BillsStatus.BillsStatusJieZhang).ToList(); //只需要完成状态的订单

            // Maps each staff pk to the orders that person worked on. If one order has several
            // time-rule rows for the same staff pk, that order is still added only once.
            Dictionary<int, List<bill_order_data>> empbillOrderDataDic = new Dictionary<int, List<bill_order_data>>();
            if (billOrderList != null)
            {
                foreach (var item in billOrderList)
                {
                    List<bill_order_emp_time_rules> list = GarviTro.BLL.BillsManagement.BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleSList(item.v_no);
                    if (list != null)
                    {
                        billEmpRules.AddRange(list);
                        foreach (var orl in list)
                        {
                            // The first row seen for a staff pk creates that pk's list; later rows
                            // add the order only if it is not already there. For example, order A
                            // with two rows for staff 5 plus order B with one row gives staff 5
                            // the list [A, B].
                            if (!empbillOrderDataDic.ContainsKey(orl.i_emp_pk.Value))
                            {
                                tempList = new List<bill_order_data>();
                                tempList.Add(item);
                                empbillOrderDataDic.Add(orl.i_emp_pk.Value, tempList);
                            }
                            else
                            {
                                tempList = empbillOrderDataDic[orl.i_emp_pk.Value];
                                if (!tempList.Contains(item)) tempList.Add(item);
                                empbillOrderDataDic[orl.i_emp_pk.Value]=tempList;
                            }
                        }
                    }
                }
            }

            if (billEmpRules != null && billEmpRules.Count > 0)
            {
                // The query is deferred: Count() runs it once and the foreach runs it again, so
                // the totals are set on the objects made in the foreach pass.
                IEnumerable<EmpTimeRule> employeeiModel = billEmpRules.GroupBy(e => e.i_emp_pk.Value)
                    .Select(e => new EmpTimeRule()
                    {
                        pk = e.Key,
                        modelList = e.ToList()
                    });
                if (StaffInfoModel != null && StaffInfoModel.pk != 0)
                {
                    employeeiModel = employeeiModel.Where(e => e.pk == StaffInfoModel.pk);
                }
                if (employeeiModel != null && employeeiModel.Count() > 0)
                {
                    List<EmpTimeRule> empTimeRuleListTemp = new List<EmpTimeRule>();
                    foreach (var m in employeeiModel)
                    {
                        //订单应收金额
                        List<bill_order_data> templist = empbillOrderDataDic[m.pk];
                        m.totalMoney = templist.Sum(e => e.f_money.Value);      
                        //服务费
                        m.fwfMoney = m.modelList.Sum(e=>e.f_checkout_money.Value);
                        // i_jfsc is summed as seconds, and partial minutes are dropped: 5430 s
                        // gives 90.5 minutes, shown as "90分".
                        TimeSpan ts = new TimeSpan(0, 0, m.modelList.Sum(e => e.i_jfsc.Value));
                        //总服务时长
                        m.totalTime = ((int)ts.TotalMinutes).ToString() + "分";
                        //取员工信息
                        emp_staff_info proCart = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmployeeInfoModel(m.pk);
                        // A staff pk with no employee record is left out of the grid and the
                        // totals.
                        if (proCart == null) continue;
                        m.empModel = proCart;
                        empTimeRuleListTemp.Add(m);
                    }
                    EmpTimeRuleList = new List<EmpTimeRule>(empTimeRuleListTemp);
                }

            }

            if (EmpTimeRuleList != null && EmpTimeRuleList.Count > 0)
            {
                // The labels show the number of staff rows, the total service fee and the total
                // order amount, each sum to two decimals.
                labTotalNum.Content = EmpTimeRuleList.Count();
                labTotalMoney.Content = EmpTimeRuleList.Sum(e => e.fwfMoney).ToString("0.00");
                labBillTotalMoney.Content = EmpTimeRuleList.Sum(e => e.totalMoney).ToString("0.00");
            }
            else
            {
                // Reached when no rows were found or every row was filtered out; the labels are
                // reset to zero.
                labTotalNum.Content = 0;
                labTotalMoney.Content = "0.00";
                labBillTotalMoney.Content = "0.00";
            }

            //隐藏加载遮罩
            IsBusyVisibility = Visibility.Collapsed;

        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            //导出Excel的生成需要时间 在导出的时候显示加载遮罩
            VeltaVia.Modules.Common.ExportDataHelper.ExportDataGridSaveAs(true, dataGrid, LoadingMask);
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Rebuilds the report with the current dates and staff selection.
            UpdateListData();
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string title = this.Title;

            // Printing is refused while the report list is empty.
            if (EmpTimeRuleList == null || EmpTimeRuleList.Count == 0)
            {
                MessageBoxHelper.ShowMessageBoxInfo("统计列表无数据!");
                return;
            }

            string printHeader = "";
            DateTime dtStart = dtpStartDate.SelectedDateTime;
            DateTime dtEnd = dtpEndDate.SelectedDateTime;
            // The print header carries both picker dates as yyyy-MM-dd.
            printHeader = "开始时间：" + dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd");
            printHeader = printHeader + "   " + "结束时间：" + dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd");
            PrintReportManager.PrintDataTableForA4(dataGrid, title, printHeader, "", false, true);
        }

    }
}
