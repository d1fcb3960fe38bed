/*
 * Shows per-employee time-billing totals for the current marketing period. On load, it takes the
 * settled bills in that period, gathers each bill's employee time-rule records, and groups them by
 * employee. Each group gets its money and minutes summed and its employee details attached, and
 * the resulting rows are published through EmpTimeRuleList for the grid. Double-clicking a row
 * opens a detail dialog for that employee's group.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ElmeVia.Modules.StaticVariables;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;

namespace VeltaVia.Views.FrontDeskViews.LadderPlayer
{
    /// <summary>
    /// LadderPlayerStatisticsQueryWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LadderPlayerStatisticsQueryWindow : WindowBase
    {
        /// <summary>
        /// Starts as an empty list from the constructor, so bindings have a list before
        /// Window_Loaded replaces it.
        /// </summary>
        private List<EmpTimeRule> empTimeRuleList;
        private EmpTimeRule selectEmpTimeRule;

        public List<EmpTimeRule> EmpTimeRuleList
        {
            get { return empTimeRuleList; }
            set
            {
                empTimeRuleList = value;
                OnPropertyChanged("EmpTimeRuleList");
            }
        }

        public EmpTimeRule SelectEmpTimeRule
        {
            get { return selectEmpTimeRule; }
            set
            {
                selectEmpTimeRule = value;
                OnPropertyChanged("SelectEmpTimeRule");
            }
        }

        public LadderPlayerStatisticsQueryWindow()
        {
            empTimeRuleList = new List<EmpTimeRule>();
            InitializeComponent();
        }

        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The rows are gathered in a new list and assigned through the property at the end,
            // so the grid is told to read the new list.
            var loadedList = new List<EmpTimeRule>();
            var timeStart = System.Convert.ToDateTime(PublicVariables.CurrentMarketingTimeStart);
            var timeEnd = System.Convert.ToDateTime(PublicVariables.CurrentMarketingTimeEnd);
            var listOneRule = new List<bill_order_emp_time_rules>();
            // Only bills whose status equals the settled (JieZhang) value are kept.
            var orderList = BillsManager.Instance.GetTimeBillOrderDataModelList(timeStart, timeEnd)
                .Where(x => x.i_status == (int)ElmeVia.Modules.CheckoutManager.BillsStatus.BillsStatusJieZhang).ToList();
            if (orderList != null)
            {
                foreach (var item in orderList)
                {
                    // Time-rule records are fetched per bill by its number, and a null result is
                    // skipped.
                    var ruleList = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleSList(item.v_no);
                    if (ruleList != null)
                    {
                        listOneRule.AddRange(ruleList);
                    }
                }
            }
            if (listOneRule != null && listOneRule.Count > 0)
            {
                // Produces one row per employee key, holding that employee's records from every
                // settled bill.
                var ruleItems = listOneRule.GroupBy(x => x.i_emp_pk.Value).Select(g => new EmpTimeRule { pk = g.Key, modelList = g.ToList() });
                if (ruleItems != null && ruleItems.Count() > 0)
                {
                    foreach (var ruleModel in ruleItems)
                    {
                        ruleModel.totalMoney = ruleModel.modelList.Sum(x => x.f_checkout_money.Value);
                        // i_jfsc is summed as seconds, and the minutes are truncated. For example,
                        // 5430 seconds is 90.5 minutes, which is shown as "90分钟".
                        var houre = new System.TimeSpan(0, 0, ruleModel.modelList.Sum(x => x.i_jfsc.Value));
                        ruleModel.totalTime = ((int)houre.TotalMinutes).ToString() + "分钟";
                        // A group is dropped from the grid when no employee record is found for
                        // its key.
                        var empModel = EmployeeManager.Instance.GetEmployeeInfoModel(ruleModel.pk);
                        if (empModel != null)
                        {
                            ruleModel.empModel = empModel;
                            loadedList.Add(ruleModel);
                        }
                    }
                }
            }
            EmpTimeRuleList = loadedList;
        }

        private void tzxDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click with no selected row does nothing.
            if (SelectEmpTimeRule == null)
            {
                return;
            }
            var window = new LadderPlayerQueryWindow();
            // The dialog receives the whole group, and ShowDialog blocks until it closes.
            window.empTimeModel = SelectEmpTimeRule;
            window.Owner = this;
            window.ShowDialog();
        }


    }

    /// <summary>
    /// One grid row: the employee key, that employee's time-rule records, the employee details and
    /// the summed money and time text.
    /// </summary>
    public class EmpTimeRule
    {
        public int pk { get; set; }
        public List<bill_order_emp_time_rules> modelList { get; set; }
        public emp_staff_info empModel { get; set; }
        public decimal fwfMoney { get; set; }
        public decimal totalMoney { get; set; }
        public string totalTime { get; set; }
        public bill_order_data orderModel { get; set; }
    }
}
