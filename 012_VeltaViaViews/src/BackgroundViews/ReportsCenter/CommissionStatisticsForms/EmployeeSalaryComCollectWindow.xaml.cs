/*
 * Builds a per-employee salary and commission summary for the date chosen in the date picker and
 * shows it in a grid with footer totals. On load, the window reads the commission mode setting and
 * fills the employee list. That list starts with an "all employees" entry (pk -1). The window then
 * runs the query once. The search button shows the busy mask and starts a task that only posts
 * LoadedStaffCommissionList back to the dispatcher. The aggregation itself therefore runs on the
 * UI thread. It fills DataLists from commission records, salary records and tiered performance
 * settings. Export and print work on the rendered grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using System.Windows.Threading;
using QuaviNex.Log;
using ElmeVia.Modules.ParameterSetting;
using FenteTia.Controls.Buttons;
using GarviTro;
using GarviTro.BLL;
using GarviTro.BLL.EmployeeManagement;

using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeSalary;

using FenteTia.Controls.DataGrids;


namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    /// <summary>
    /// EmployeeSalaryComCollectWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EmployeeSalaryComCollectWindow : FenteTia.Template.WindowBase
    {

        /// <summary>
        /// Backing field for IsBusyVisibility. The query path sets the mask to Visible before
        /// loading and to Collapsed after loading.
        /// </summary>
        private System.Windows.Visibility _ItemCollectVisibility;

        /// <summary>
        /// 遮罩层的
        /// </summary>
        public System.Windows.Visibility IsBusyVisibility
        {
            get { return _ItemCollectVisibility; }
            set
            {
                _ItemCollectVisibility = value;
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }


        /// <summary>
        /// 数据源
        /// </summary>
        private ObservableCollection<DataGridPaySetting> _DataLists = new ObservableCollection<DataGridPaySetting>();

        /// <summary>
        /// Rows bound to the grid. LoadedStaffCommissionList clears this collection and refills it
        /// in place. The footer totals and the print guard read it.
        /// </summary>
        public ObservableCollection<DataGridPaySetting> DataLists
        {
            get { return _DataLists; }
            set
            {
                _DataLists = value;
                this.OnPropertyChanged("DataLists");
            }
        }

        /// <summary>
        /// 数据源实体作用
        /// </summary>
        private DataGridPaySetting _dataModel = new DataGridPaySetting();

        public DataGridPaySetting DataModel
        {
            get { return _dataModel; }
            set
            {
                _dataModel = value;
                this.OnPropertyChanged("DataModel");
            }
        }


        /// <summary>
        /// Backing field for SelectEmployeeData. A pk below zero marks the synthetic "all
        /// employees" entry added by LoadeStaffInfoList.
        /// </summary>
        public emp_staff_info selectEmployeeData;
        /// <summary>
        /// 选择的人员
        /// </summary>
        public emp_staff_info SelectEmployeeData
        {
            get { return selectEmployeeData; }
            set
            {
                selectEmployeeData = value;
                this.OnPropertyChanged("SelectEmployeeData");
            }
        }


        private List<emp_staff_info> employeeDataLists = new List<emp_staff_info>();
        /// <summary>
        /// Employee list offered for selection. SearchString replaces it with a new filtered list
        /// instead of changing it in place, so the full list held in _EmployeeDataLists stays
        /// intact.
        /// </summary>
        public List<emp_staff_info> EmployeeDataLists
        {
            get { return employeeDataLists; }
            set
            {
                employeeDataLists = value;
                this.OnPropertyChanged("EmployeeDataLists");
            }
        }

        /// <summary>
        /// 输入框的默认值
        /// </summary>
        public string placeHolderString = "按名称查询";
        /// <summary>
        /// SearchString compares its text with this value and treats a match as an empty filter.
        /// </summary>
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

        /// <summary>
        /// 提成方式的设置
        /// </summary>
        private int commissionTypeValue = 0;

        /// <summary>
        /// 员工的完整列表
        /// </summary>
        private List<emp_staff_info> _EmployeeDataLists = new List<emp_staff_info>();

        /// <summary>
        /// Setting this property filters the employee list. Example: "01" keeps every employee
        /// whose name or number contains "01". Text equal to the placeholder becomes "", and
        /// Contains("") matches every entry, so the full list comes back. The "all employees" entry
        /// (number "0000") is filtered like any other entry.
        /// </summary>
        public string SearchString
        {
            get { return _searchString; }
            set
            {
                _searchString = value;
                string searchString = string.Empty;
                if (SearchString != placeHolderString)
                {
                    searchString = _searchString;
                }
                // Filters from _EmployeeDataLists, the full list, so each search starts again from
                // every employee and does not narrow the previous result.
                var source = _EmployeeDataLists.Where(e => e.v_name.Contains(searchString) || e.v_no.Contains(searchString)).ToList();

                if (EmployeeDataLists != null)
                {
                    EmployeeDataLists = new List<emp_staff_info>(source);
                }
                this.OnPropertyChanged("SearchString");
            }
        }

        /// <summary>
        /// DataContext is the window itself, so bindings resolve against the properties declared
        /// here.
        /// </summary>
        public EmployeeSalaryComCollectWindow()
        {
            InitializeComponent();
            this.DataContext = this;
        }

        /// <summary>
        /// The order matters. commissionTypeValue must be set before the query filters performance
        /// tiers, and the employee list and its first selection must exist before the query runs,
        /// because the query returns early while SelectEmployeeData is null or the list is empty.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //--------1、初始化提成的设置-
            this.InitialCommissionSetting();
            //----2、初始化员工的列表-
            this.LoadeStaffInfoList();

            //-------3、查询数据
            this.BtnSearch_Click(null, null);
        }



        /// <summary>
        /// 初始化设置
        /// </summary>
        private void InitialCommissionSetting()
        {
            // If the setting is missing or empty, commissionTypeValue stays 0. Mode 0 matches
            // performance tiers by staff pk, and any other value matches them by the staff's duty
            // pk.
            string commissionTypeSetting = EmployeeParameterSetting.GetStaffManagerSettingForKey(EmployeeParameterSetting.i_enabled_performance_staff_or_Duty_commission);
            if (!string.IsNullOrEmpty(commissionTypeSetting))
            {
                commissionTypeValue = int.Parse(commissionTypeSetting);
            }
        }



        #region 1、设置数据
        /// <summary>
        /// 加载放员工的列表
        /// </summary>
        public void LoadeStaffInfoList()
        {
            // Inserts a synthetic entry with pk -1 at the head of the list, then appends the
            // employees returned for argument 0. _EmployeeDataLists is assigned the same list
            // object, so until the first search both names refer to one list.
            try
            {
                emp_staff_info temp = new emp_staff_info();
                temp.pk = -1;
                temp.v_name = "所有员工";
                temp.v_no = "0000";
                EmployeeDataLists.Add(temp);
                //---1、加载的普通人员---
                List<emp_staff_info> empList = EmployeeManager.Instance.GetEmployeeInfoModelLists(0);
                EmployeeDataLists.AddRange(empList);
                _EmployeeDataLists = EmployeeDataLists;
                ComboBoxAssign.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                // The log prefers the inner exception's message when there is one. Failures are
                // only logged, and the window keeps whatever entries were already added.
                string msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "加载放员工的列表失败:" + msg, ex);
            }
        }

        /// <summary>
        /// 行的双击信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OrderListCodeDataGird_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Window_Loaded also calls this handler, with null arguments. The mask is shown at once,
        /// and the work is queued through DataSourceArray.
        /// </summary>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            this.IsBusyVisibility = Visibility.Visible;
            Task.Factory.StartNew(() => DataSourceArray());
        }

        /// <summary>
        /// 初始化数据源
        /// </summary>
        public void LoadedStaffCommissionList()
        {
            // The grid is cleared before the early-return check, so an empty selection or list
            // leaves an empty grid. In that case the footer labels keep their previous values.
            DataLists.Clear();
            List<emp_staff_info> staffList = new List<emp_staff_info>();
            if (SelectEmployeeData == null || EmployeeDataLists.Count == 0) return;
            // The "all employees" entry reloads every employee from the manager instead of using
            // the combo list, so an active name filter does not narrow the report.
            if (SelectEmployeeData.pk < 0)
            {
                staffList = EmployeeManager.Instance.GetEmployeeInfoModelLists(0);
            }
            else
            {

                staffList.Add(SelectEmployeeData);
            }
            this.IsBusyVisibility = Visibility.Visible;
            //-------1、提成的情况-------
            List<emp_commission_record> emp_Commissions = EmployeeManager.Instance.GetDateTimeEommissionRecordModelList(DatePicker.SelectedDateTime);
            //-------2、工资的情况-------
            List<emp_salary_money> emp_SalaryMoneys = EmployeeManager.Instance.GetDateTimeSalaryMoneyModelList(DatePicker.SelectedDateTime);
            //---------3、员工的配置情况-------
            List<emp_performance_commission> employeeCommissions = EmployeeManager.Instance.GetPerformanceCommissionModelList().Where(e => e.i_type == commissionTypeValue).ToList();
            // Reused across iterations. Each employee reassigns all of these before use.
            List<emp_performance_commission> commssionLists = null;
            emp_salary_money currentSalaryModel = null;
            decimal wineCommission = 0;//消费业绩
            decimal memberMoney = 0;//会员业绩
            DataGridPaySetting staffSettingModel = null;
            foreach (var staff in staffList)
            {
                // Employees who joined after the selected date are skipped. Only the date part of
                // the entry time is compared, so someone who joined at 15:30 on the selected day
                // counts as equal and is included.
                if (staff.t_datetime_entry != null)
                {
                    DateTime nowTime = Convert.ToDateTime(staff.t_datetime_entry.Value.ToString("yyyy-MM-dd"));
                    if (nowTime > DatePicker.SelectedDateTime) continue;
                }

                staffSettingModel = new DataGridPaySetting();

                staffSettingModel.StaffModel = staff;
                // Each commission column sums f_money for this employee, split by i_operation_type
                // (and for type 2 by i_good_type), following the assignments below. Enumerable.Sum
                // over nullable decimals skips nulls and gives 0 when nothing matches, so .Value
                // yields 0 rather than failing.
                staffSettingModel.MemDoCardCommission = emp_Commissions.Where(e => e.i_staff_pk == staff.pk && e.i_operation_type == 0).Sum(e => e.f_money).Value;
                staffSettingModel.MemRechargeCommission = emp_Commissions.Where(e => e.i_staff_pk == staff.pk && e.i_operation_type == 1).Sum(e => e.f_money).Value;
                staffSettingModel.ServeItemCommission = emp_Commissions.Where(e => e.i_staff_pk == staff.pk && e.i_operation_type == 2 && e.i_good_type == 0).Sum(e => e.f_money).Value;
                staffSettingModel.GoodsItemCommission = emp_Commissions.Where(e => e.i_staff_pk == staff.pk && e.i_operation_type == 2 && e.i_good_type == 1).Sum(e => e.f_money).Value;
                staffSettingModel.ComboItemCommission = emp_Commissions.Where(e => e.i_staff_pk == staff.pk && e.i_operation_type == 2 && e.i_good_type == 2).Sum(e => e.f_money).Value;
                staffSettingModel.RecommendItemCommission = emp_Commissions.Where(e => e.i_staff_pk == staff.pk && e.i_operation_type == 3).Sum(e => e.f_money).Value;
                staffSettingModel.OpenRoomCommission = emp_Commissions.Where(e => e.i_staff_pk == staff.pk && e.i_operation_type == 5).Sum(e => e.f_money).Value;
                staffSettingModel.OpenBillCommission = emp_Commissions.Where(e => e.i_staff_pk == staff.pk && e.i_operation_type == 4).Sum(e => e.f_money).Value;

                // Two bases for the tiered commission: the goods totals of every operation type
                // other than 0 and 1, and the goods totals of types 0 and 1 only.
                wineCommission = emp_Commissions.Where(e => e.i_staff_pk == staff.pk && e.i_operation_type != 0 && e.i_operation_type != 1).Sum(e => e.f_goods_total_money).Value;
                memberMoney = emp_Commissions.Where(e => e.i_staff_pk == staff.pk && (e.i_operation_type == 0 || e.i_operation_type == 1)).Sum(e => e.f_goods_total_money).Value;
                //--------1、获取当前员工的职位配置-------
                if (commissionTypeValue == 0)
                {
                    // Mode 0 matches tiers whose i_staff_pk is the employee's pk. Any other mode
                    // matches tiers whose i_staff_pk holds the employee's duty pk.
                    commssionLists = employeeCommissions.Where(e => e.i_staff_pk == staff.pk).ToList();
                }
                else
                {
                    commssionLists = employeeCommissions.Where(e => e.i_staff_pk == staff.i_duty_pk).ToList();
                }

                // Each tier is tested on its own against both bases, and the contributions add up.
                // Example with rate tiers 0–1000 at 5% and 1000–3000 at 10%, and a base of 2500:
                // the first tier adds 1000×0.05=50, and the second adds (2500−1000)×0.10=150, for
                // a total of 200.
                foreach (var commission in commssionLists)
                {
                    // The base must be strictly above the tier start. A tier with a null start
                    // never applies. i_tc_type 0 adds the fixed f_tc_money; any other value pays
                    // f_tc_rate percent on the part of the base inside the band.
                    if (wineCommission > commission.f_start_money && commission.f_start_money != null)
                    {
                        if (commission.i_tc_type == 0)
                        {
                            staffSettingModel.FrontPerformanceCommission = staffSettingModel.FrontPerformanceCommission + commission.f_tc_money.Value;
                        }
                        else
                        {
                            if (wineCommission >= commission.f_end_money)
                            {
                                // The base reaches or passes the band end, so the whole band width
                                // is paid at the rate. f_tc_rate is a percentage, hence the
                                // division by 100.
                                staffSettingModel.FrontPerformanceCommission = staffSettingModel.FrontPerformanceCommission + (commission.f_end_money - commission.f_start_money).Value * (commission.f_tc_rate.Value / 100);
                            }
                            else
                            {
                                // The base ends inside the band, so only the amount above the
                                // start is paid.
                                staffSettingModel.FrontPerformanceCommission = staffSettingModel.FrontPerformanceCommission + (wineCommission - commission.f_start_money).Value * (commission.f_tc_rate.Value / 100);
                            }
                        }
                    }

                    // The same tier rules, applied to the base from operation types 0 and 1, feed
                    // MemRechargePerformanceCommission.
                    if (memberMoney > commission.f_start_money && commission.f_start_money != null)
                    {
                        if (commission.i_tc_type == 0)
                        {
                            staffSettingModel.MemRechargePerformanceCommission = staffSettingModel.MemRechargePerformanceCommission + commission.f_tc_money.Value;
                        }
                        else
                        {
                            if (memberMoney >= commission.f_end_money)
                            {
                                staffSettingModel.MemRechargePerformanceCommission = staffSettingModel.MemRechargePerformanceCommission + (commission.f_end_money - commission.f_start_money).Value * (commission.f_tc_rate.Value / 100);
                            }
                            else
                            {
                                staffSettingModel.MemRechargePerformanceCommission = staffSettingModel.MemRechargePerformanceCommission + (memberMoney - commission.f_start_money).Value * (commission.f_tc_rate.Value / 100);
                            }
                        }
                    }
                }
                // 二、获取员工的工资提成配置---------
                currentSalaryModel = emp_SalaryMoneys.Where(e => e.i_staff_pk == staff.pk).FirstOrDefault();
                // A salary record for the date is optional. Without one, ElseMoney and StaffModels
                // keep the values the new row started with.
                if (currentSalaryModel != null)
                {
                    staffSettingModel.ElseMoney = currentSalaryModel.f_else_money.Value;
                    staffSettingModel.StaffModels = currentSalaryModel;
                }
                // The row total adds base pay, the eight operation-type commissions, both tiered
                // performance commissions and ElseMoney.
                staffSettingModel.TotalMoney = staffSettingModel.StaffModel.f_base_pay.Value + staffSettingModel.MemDoCardCommission + staffSettingModel.MemRechargeCommission + staffSettingModel.ServeItemCommission + staffSettingModel.GoodsItemCommission + staffSettingModel.ComboItemCommission + staffSettingModel.FrontPerformanceCommission + staffSettingModel.MemRechargePerformanceCommission + staffSettingModel.ElseMoney + staffSettingModel.RecommendItemCommission + staffSettingModel.OpenRoomCommission + staffSettingModel.OpenBillCommission;
                DataLists.Add(staffSettingModel);
            }
            // The footer totals are summed from the rows. With an empty result they are reset
            // to zero.
            if (DataLists != null && DataLists.Count > 0)
            {

                this.labelsTotalWages.Content = DataLists.Sum(e => e.StaffModel.f_base_pay);
                this.labelsTotalAmount.Content = DataLists.Sum(e => e.TotalMoney);
            }
            else
            {
                this.labelsTotalWages.Content = 0m;
                this.labelsTotalAmount.Content = 0m;
            }
            // The mask is also collapsed after this method returns in DataSourceArray. That covers
            // the early return above, which skips this line.
            this.IsBusyVisibility = Visibility.Collapsed;
        }
        #endregion

        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid as displayed, with LoadingMask covering the window during the save.
            // A log entry is then written under the current user's name.
            ExportDataHelper.ExportDataGridSaveAs(true, dataGridStaffCommissionList, LoadingMask);
            SystemLogger.InsertLoggerToSystem("导出统计数据", PublicVariables.CurrentUser.v_name + "[进入]员工工资统计汇总", 0);
        }

        private void PrintButton_Click(object sender, RoutedEventArgs e)
        {
            var title = this.Title;
            // Nothing is printed when there are no rows. The user gets a warning instead.
            if (DataLists == null || DataLists.Count == 0)
            {
                MessageBoxHelper.ShowWarning("暂无数据打印", "提示");
                return;
            }
            // Prints the grid on A4, using the window title as the heading.
            PrintReportManager.PrintDataTableForA4(dataGridStaffCommissionList, title, "", "", false, true);
        }

        #region 异步加载处理
        /// <summary>
        /// 异步加载
        /// </summary>
        private void DataSourceArray()
        {
            // The task only schedules the work. LoadedStaffCommissionList runs on the UI thread
            // because it changes DataLists, the labels and reads the date picker. Background
            // priority is below Render, so the mask made visible by the click can be drawn before
            // the UI thread is busy with the calculation.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                this.LoadedStaffCommissionList();
                // Collapses the mask even when the load returned early without reaching its own
                // reset.
                this.IsBusyVisibility = Visibility.Collapsed;
            }));

        }
        #endregion
    }
}
