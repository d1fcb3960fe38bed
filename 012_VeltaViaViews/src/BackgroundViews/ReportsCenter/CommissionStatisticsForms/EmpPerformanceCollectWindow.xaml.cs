/*
 * Builds a monthly commission report, for one employee or for all employees of a chosen duty, over
 * a range of months, and lets the grid be printed or exported. Loading reads the commission mode
 * setting, fills the duty and employee pickers, sets both date pickers to the current month and
 * runs a search. A search splits the picked range into calendar months and fetches each month's
 * sales records and commission tiers. It turns every reached tier into a row of DataLists and sums
 * those rows into TotalPerformanceMoney. viewEmployeeLists holds the employee list before the
 * search text is applied, and EmployeeDataLists is the copy the picker shows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.Loadings;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Template;
using CalneZa.UI;
using ElmeVia.Modules.ParameterSetting;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using QuaviNex.Log;
using FenteTia.Controls.DataGrids;
using VeltaVia.Modules;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeSalary;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    /// <summary>
    /// EmpPerformanceCollectWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EmpPerformanceCollectWindow : WindowBase
    {
        //加载状态
        private Visibility _isBusyVisibility;
        /// <summary>
        /// 加载状态
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            set
            {
                _isBusyVisibility = value;
                OnPropertyChanged(nameof(this.IsBusyVisibility));
            }
        }

        //实例化数据源
        private ObservableCollection<DataGridPaySetting> _dataLists = new ObservableCollection<DataGridPaySetting>();
        /// <summary>
        /// 数据源
        /// </summary>
        public ObservableCollection<DataGridPaySetting> DataLists
        {
            // DataLists is an ObservableCollection, so Clear and Add in the search update the grid
            // without this setter; the setter only matters when the whole collection is replaced.
            get { return _dataLists; }
            set
            {
                _dataLists = value;
                OnPropertyChanged(nameof(this.DataLists));
            }
        }



        //当前选中的数据
        private DataGridPaySetting _dataModel = new DataGridPaySetting();
        /// <summary>
        /// 当前选中数据
        /// </summary>
        public DataGridPaySetting DataModel
        {
            // Starts as an empty row and is set to the first result after each search that yields
            // rows.
            get { return _dataModel; }
            set
            {
                _dataModel = value;
                OnPropertyChanged(nameof(this.DataModel));
            }
        }

        //选择的员工数据信息
        public emp_staff_info selectEmployeeData = null;
        /// <summary>
        /// 员工数据信息
        /// </summary>
        public emp_staff_info SelectEmployeeData
        {
            // A null value makes btnSearch_Click return after clearing the grid; a pk not above
            // zero, as on the all-employees entry, makes LoadedStaffCommissionList process every
            // entry of viewEmployeeLists.
            get { return selectEmployeeData; }
            set
            {
                selectEmployeeData = value;
                OnPropertyChanged(nameof(this.SelectEmployeeData));
            }
        }

        //员工数据源集合
        private List<emp_staff_info> _employeeDataLists = new List<emp_staff_info>();
        /// <summary>
        /// 员工数据源集合
        /// </summary>
        public List<emp_staff_info> EmployeeDataLists
        {
            // This is a plain List, so the picker sees changes only when a new instance is
            // assigned, which is why the search text and duty filter always build a new copy.
            get { return _employeeDataLists; }
            set
            {
                _employeeDataLists = value;
                OnPropertyChanged(nameof(this.EmployeeDataLists));
            }
        }

        //占位符字符串
        public string placeHolderString = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("SearchNamePlaceHolder");
        /// <summary>
        /// 占位符字符串
        /// </summary>
        public string PlaceHolderString
        {
            get { return placeHolderString; }
            set
            {
                placeHolderString = value;
                OnPropertyChanged(nameof(this.PlaceHolderString));
            }
        }

        //查询字符串
        private string _searchString;
        /// <summary>
        /// 员工检索字符串
        /// </summary>
        public string SearchString
        {
            get { return _searchString; }
            set
            {
                _searchString = value;
                string searchStringParameter = "";
                // The placeholder text counts as an empty search, and an empty string is contained
                // in every string, so every entry then matches.
                if (this.SearchString != PlaceHolderString)
                {
                    searchStringParameter = _searchString;
                }
                // Matching is a case-sensitive substring test on name or number, always run on
                // viewEmployeeLists, so deleting characters widens the result again while any duty
                // filter already applied to that list still holds.
                List<emp_staff_info> SearchResultList = viewEmployeeLists.Where(s => s.v_name.Contains(searchStringParameter) || s.v_no.Contains(searchStringParameter)).ToList();
                if(EmployeeDataLists != null)
                {
                    EmployeeDataLists = new List<emp_staff_info>(SearchResultList);
                }
                OnPropertyChanged(nameof(this.SearchString));
            }
        }

        //总提成金额
        private decimal _totalPerformanceMoney;
        /// <summary>
        /// 总提成金额
        /// </summary>
        public decimal TotalPerformanceMoney
        {
            get { return _totalPerformanceMoney; }
            set
            {
                _totalPerformanceMoney = value;
                OnPropertyChanged(nameof(this.TotalPerformanceMoney));
            }
        }

        //职务数据集合
        public List<base_duty_info> cmbDutyDataList = null;
        /// <summary>
        /// 职务数据集合
        /// </summary>
        public List<base_duty_info> CmbDutyDataList
        {
            get { return cmbDutyDataList; }
            set
            {
                cmbDutyDataList = value;
                OnPropertyChanged(nameof(this.CmbDutyDataList));
            }
        }

        //职务信息
        public base_duty_info cmbDutyData = null;
        /// <summary>
        /// 职务信息
        /// </summary>
        public base_duty_info CmbDutyData
        {
            // Null until the duty picker selects an entry; cmbDutyClassList_SelectionChanged does
            // nothing while it is null.
            get { return cmbDutyData; }
            set
            {
                cmbDutyData = value;
                OnPropertyChanged(nameof(this.CmbDutyData));
            }
        }



        //员工数据集合
        List<emp_staff_info> viewEmployeeLists = new List<emp_staff_info>();

        //员工业绩提成类型
        private int PerformanceCommissionType = 0;


        /// <summary>
        /// 构造函数
        /// </summary>
        public EmpPerformanceCollectWindow()
        {
            InitializeComponent();
            // The XAML bindings resolve against this window, so each property here raises
            // OnPropertyChanged to refresh them.
            this.DataContext = this;
        }

        /// <summary>
        /// 窗体加载完成事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //获得员工业绩提成类型参数
            string paraPerforValue = EmployeeParameterSetting.GetStaffManagerSettingForKey(EmployeeParameterSetting.i_enabled_performance_staff_or_Duty_commission);
            // An empty setting leaves PerformanceCommissionType at 0, the per-employee mode; this
            // must run before the search below, which branches on it.
            if (!string.IsNullOrEmpty(paraPerforValue))
            {
                PerformanceCommissionType = int.Parse(paraPerforValue);
            }
            //加载职务数据
            InitCmbDutyInfo();
            //加载员工数据信息
            LoadeStaffInfoList(0);

            //初始化日期搜索范围
            DateTime nowtime = DateTime.Today;
            // Formatting today as year and month and parsing it back drops the day, so the end
            // picker holds the first day of the current month; the start picker copies it, making
            // the default range a single month.
            dtpEndDate.SelectedDateTime = Convert.ToDateTime(nowtime.ToString("yyyy年MM月"));
            dtpStartDate.SelectedDateTime = dtpEndDate.SelectedDateTime;
            //检索统计员工业绩数据
            btnSearch_Click(null, null);

            IsBusyVisibility = Visibility.Collapsed;
        }





        /// <summary>
        /// 加载员工信息
        /// typePk：
        /// -1：全部、0：正式员工、1：临时员工 
        /// </summary>
        /// <param name="typePk"></param>
        public void LoadeStaffInfoList(int typePk)
        {
            try
            {
                // Cleared first so repeated calls, such as from the duty picker, do not stack
                // duplicate entries.
                viewEmployeeLists.Clear();
                //从数据库中获取 创建员工数据集合 
                emp_staff_info staffInfoAll = new emp_staff_info();
                // The all-employees entry gets pk -1: LoadedStaffCommissionList treats a pk not
                // above zero as all employees, and the duty filter keeps it because it tests pk >
                // 0.
                staffInfoAll.pk = -1;
                staffInfoAll.v_name = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("AllInformationPlaceHolder");
                staffInfoAll.v_no = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("FullEmployeeString");
                viewEmployeeLists.Add(staffInfoAll);
                List<emp_staff_info> staffInfoLists = EmployeeManager.Instance.GetEmployeeInfoModelLists(typePk);
                viewEmployeeLists.AddRange(staffInfoLists);
                //数据绑定
                EmployeeDataLists = new List<emp_staff_info>(viewEmployeeLists);
                // Index 0 is the all-employees entry, so a freshly loaded list always starts on
                // it.
                ComboBoxAssign.SelectedIndex = 0;//默认选中第一个
            }
            catch (Exception err)
            {
                // Logs the inner exception's message when there is one, else the outer one; the
                // list keeps whatever was added before the failure.
                string errMsg = err.InnerException == null ? err.Message : err.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(EmpPerformanceCollectWindow), VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("StaffListLoadError") + errMsg, err);
            }
        }

        /// <summary>
        /// 员工选择响应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void emplpyeeList_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }


        /// <summary>
        /// 检索提成明细
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {

            // Cleared before the guard, so a search with no employee picked leaves an empty grid
            // rather than old rows.
            DataLists.Clear();
            if(SelectEmployeeData == null || EmployeeDataLists.Count == 0)
            {
                return;
            }

            // Shown before the work is queued so the loading mask can render before the UI thread
            // gets busy.
            IsBusyVisibility = Visibility.Visible;
            Task.Factory.StartNew(() => {
                // The task only posts the work back to the dispatcher, so loading, totalling and
                // every change to the bound DataLists run on the UI thread; Background priority
                // lets pending rendering, such as the mask, happen first.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
               new Action(delegate
               {
                   //加载员工提成数据
                   LoadedStaffCommissionListByMonth();
                   //计算总提成
                   CalaceTotalPerformance();
                   IsBusyVisibility = Visibility.Collapsed;
               }));
            });

        }

        /// <summary>
        /// 加载员工提成信息列表
        /// </summary>
        private void LoadedStaffCommissionListByMonth()
        {
            // Months come newest first, so rows are grouped by month from the end date backwards.
            List<string> monthTimeStringModels = GetMonthTimeStringModelList();
            DateTime startDate = DateTime.Now;
            DateTime endDate = DateTime.Now;
            foreach (string dateTimeString in monthTimeStringModels)
            {
                startDate = Convert.ToDateTime(dateTimeString);
                // The second round trip through the year-month format pins the start to the first
                // day of that month.
                startDate = Convert.ToDateTime(startDate.ToString("yyyy年MM月"));

                //得到结束时间
                endDate = Convert.ToDateTime(Convert.ToDateTime(dateTimeString).AddDays(1 - Convert.ToDateTime(dateTimeString).Day).Date.AddMonths(1).AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss"));
                // Each call appends that month's rows to DataLists, so a three-month range can
                // give up to three rows per employee and tier.
                LoadedStaffCommissionList(startDate, endDate);
            }
            if(DataLists != null && DataLists.Count > 0)
            {
                DataModel = DataLists.FirstOrDefault();
            }

        }

        /// <summary>
        /// 得到员工提成月时间段
        /// </summary>
        /// <returns></returns>
        private List<string> GetMonthTimeStringModelList()
        {
            List<string> monthTimeStringModelList = new List<string>();
            // Starts at the end picker's date and steps back one month at a time, keeping the day
            // of month where the month allows it.
            DateTime dateTimeMax = dtpEndDate.SelectedDateTime;
            bool IsRun = true;
            while (IsRun)
            {
                // Exact equality with the start adds the last month and stops; with the default
                // range both pickers hold the same first-of-month date, giving one entry.
                if (dateTimeMax == dtpStartDate.SelectedDateTime)
                {
                    monthTimeStringModelList.Add(dateTimeMax.ToString("yyyy年MM月"));
                    IsRun = false;
                    break;
                }
                else if (dateTimeMax > dtpStartDate.SelectedDateTime)
                {
                    // The Contains check skips a month already listed; with an end two months
                    // after the start the loop yields three month strings, newest first.
                    if (!monthTimeStringModelList.Contains(dateTimeMax.ToString("yyyy年MM月")))
                    {
                        monthTimeStringModelList.Add(dateTimeMax.ToString("yyyy年MM月"));
                    }
                    dateTimeMax = dateTimeMax.AddMonths(-1);
                }
                else
                {
                    // Once the cursor falls below the start date the loop ends; an end earlier
                    // than the start gives an empty list and thus no rows.
                    IsRun = false;
                    break;
                }
            }
            return monthTimeStringModelList;
        }


        /// <summary>
        /// 加载员工提成数据
        /// </summary>
        /// <param name="startDateTime">开始日期</param>
        /// <param name="endDateTime">结束日期</param>
        public void LoadedStaffCommissionList(DateTime startDateTime, DateTime endDateTime)
        {
            // Sales records for one month, filtered by the selected pk; a month without records
            // adds no rows.
            List<emp_commission_record> staffCommissionRecordLists = EmployeeManager.Instance.GetAllDateTimeEommissionRecordModelList(startDateTime, endDateTime, SelectEmployeeData.pk);
            if (staffCommissionRecordLists == null || staffCommissionRecordLists.Count == 0)
            {
                return;
            }
            List<emp_performance_commission> staffPerformanceCommissionLists = null;
            if (PerformanceCommissionType == 0)//按员工提成枚举
            {
                staffPerformanceCommissionLists = EmployeeManager.Instance.GetPerformanceCommissionModelByTypeLists(SelectEmployeeData.pk, PerformanceCommissionType);
            }
            else//按职务提成
            {
                // The "all" entry built in LoadeStaffInfoList never sets i_duty_pk, so -1 is
                // passed for it, as in the employee mode.
                staffPerformanceCommissionLists = EmployeeManager.Instance.GetPerformanceCommissionModelByTypeLists(SelectEmployeeData.i_duty_pk ?? -1, PerformanceCommissionType);
            }
            // Without tiers there is nothing to pay for this month.
            if (staffPerformanceCommissionLists == null || staffPerformanceCommissionLists.Count == 0)
            {
                return;
            }
            List<emp_staff_info> staffInfoLists = null;

            // A real employee is processed alone; the all entry expands to every entry of
            // viewEmployeeLists, which after a duty filter holds only that duty's employees plus
            // the all entry.
            if (SelectEmployeeData.pk > 0)
            {
                staffInfoLists = new List<emp_staff_info>();
                staffInfoLists.Add(SelectEmployeeData);
            }
            else
            {
                staffInfoLists = new List<emp_staff_info>(viewEmployeeLists);
            }
            List<emp_performance_commission> tempStaffPerformanceList = null;
            DataGridPaySetting dataGridPaySetting = null;
            foreach (var staffInfo in staffInfoLists)
            {
                // The tier's i_staff_pk is compared with the employee's duty pk in mode 1 and with
                // the employee pk otherwise.
                if (PerformanceCommissionType == 1)//按职务提成
                {
                    tempStaffPerformanceList = staffPerformanceCommissionLists.Where(e => e.i_staff_pk == staffInfo.i_duty_pk).ToList();
                }
                else
                {
                    tempStaffPerformanceList = staffPerformanceCommissionLists.Where(e => e.i_staff_pk == staffInfo.pk).ToList();
                }
                // Employees with no matching tier get no row.
                if (tempStaffPerformanceList == null || tempStaffPerformanceList.Count == 0)
                {
                    continue;
                }
                // Each tier is checked on its own, so sales that pass several lower bounds give
                // one row per tier, and the total adds them all.
                foreach (var individualCommission in tempStaffPerformanceList)
                {
                    dataGridPaySetting = new DataGridPaySetting();
                    dataGridPaySetting.PerformanceModels = individualCommission;
                    dataGridPaySetting.staffModel = staffInfo;
                    dataGridPaySetting.Yuar = startDateTime.Year.ToString();
                    dataGridPaySetting.Month = startDateTime.Month.ToString();
                    dataGridPaySetting.staffModel = staffInfo;
                    //计算总业绩
                    dataGridPaySetting.TotalMoney = staffCommissionRecordLists.Where(w => w.i_staff_pk == staffInfo.pk).Sum(r => r.f_goods_total_money).Value;
                    // Sales below a set lower bound give no row for this tier; a null lower bound
                    // never skips, because a comparison with null is false.
                    if (dataGridPaySetting.TotalMoney < individualCommission.f_start_money && individualCommission.f_start_money != null)//小于最小值则跳过此次循环
                    {
                        //不做业绩提成处理
                        continue;
                    }
                    else if (dataGridPaySetting.TotalMoney > individualCommission.f_end_money && individualCommission.f_end_money != null)//大于最大值
                    {
                        //计算提成
                        if (individualCommission.i_tc_type == 0)
                        {
                            // Type 0 pays the fixed f_tc_money whatever the sales are.
                            dataGridPaySetting.FrontPerformanceCommission = individualCommission.f_tc_money.Value;
                        }
                        else
                        {
                            // Above the upper bound only the tier's width is paid: tier 10000 to
                            // 20000 at 5% with sales 25000 gives (20000 - 10000) * 5 / 100 = 500.
                            dataGridPaySetting.FrontPerformanceCommission = (individualCommission.f_end_money.Value - individualCommission.f_start_money.GetValueOrDefault()) * individualCommission.f_tc_rate.Value / 100;
                        }
                    }
                    else//不在则直接计算
                    {
                        //计算提成
                        if (individualCommission.i_tc_type == 0)
                        {
                            dataGridPaySetting.FrontPerformanceCommission = individualCommission.f_tc_money.Value;
                        }
                        else
                        {
                            // Inside the tier the percentage is on the part above the lower bound.
                            // Example: tier 10000 to 20000 at 5%, sales 14000, gives (14000 -
                            // 10000) * 5 / 100 = 200. A missing lower bound counts as zero; Value
                            // throws if the rate is null.
                            dataGridPaySetting.FrontPerformanceCommission = (dataGridPaySetting.TotalMoney - individualCommission.f_start_money.GetValueOrDefault()) * individualCommission.f_tc_rate.Value / 100;
                        }
                    }
                    // Within each month, rows are added in employee order, then in tier order.
                    DataLists.Add(dataGridPaySetting);
                }
            }
        }

        /// <summary>
        /// 导出PDF文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports what the grid shows, with the loading mask passed for the duration, then
            // writes a system log entry naming the current user.
            ExportDataHelper.ExportDataGridSaveAs(true, dataGridStaffCommissionList, LoadingMask);
            SystemLogger.InsertLoggerToSystem(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("ExportEmployeeRoyaltyStatics"), PublicVariables.CurrentUser.v_name + "导出员工提成统计记录", 0);

        }

        /// <summary>
        /// 员工提成统计计算总金额
        /// </summary>
        private void CalaceTotalPerformance()
        {
            // Reset first so a repeated search does not add to the previous total.
            TotalPerformanceMoney = 0m;
            foreach (var item in DataLists)
            {
                TotalPerformanceMoney += item.FrontPerformanceCommission;
            }
            // Formatting with 0.00 rounds to two decimals and parsing back keeps that, so 12.346
            // becomes 12.35.
            TotalPerformanceMoney = Convert.ToDecimal(TotalPerformanceMoney.ToString("0.00"));
        }

        /// <summary>
        /// 打印A4纸
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            //提取标题
            string title = this.Title;
            // Without rows a dialog says there is no report data and nothing is printed.
            if (DataLists == null || DataLists.Count == 0)
            {
                MessageBoxHelper.ShowDialog(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("NoReportData"), VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("DialogCaption"));
                return;
            }

            string info = "";
            //得到时间范围
            DateTime startTime = dtpStartDate.SelectedDateTime;
            DateTime endTime = dtpEndDate.SelectedDateTime;
            // The header line joins the localized start label and date with the end label and
            // date, each as yyyy-MM-dd.
            info = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("TzxEmployeePerformancePage", "StartTimeString") + dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd"); //开始日期
            info = info + VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("TzxEmployeePerformancePage", "EndTimeString") + dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd");//结束日期
            PrintReportManager.PrintDataTableForA4(dataGridStaffCommissionList, title, info, "", false, true);
        }

        private void cmbDutyClassList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(CmbDutyData != null)
            {
                // Loads the same list as on load, then keeps only employees of the selected duty.
                // The "all" duty entry has pk 0, which keeps the whole list.
                LoadeStaffInfoList(0);
                if (CmbDutyData.pk > 0)
                {
                    // The pk > 0 test keeps the all-employees entry, so index 0 still means all
                    // employees, now only those of this duty.
                    viewEmployeeLists.RemoveAll(s => s.pk > 0 && s.i_duty_pk != CmbDutyData.pk);
                    // A new list instance is assigned so the picker refreshes.
                    EmployeeDataLists = new List<emp_staff_info>(viewEmployeeLists);
                    ComboBoxAssign.SelectedIndex = 0;
                }
            }
        }


        /// <summary>
        /// 初始化职务搜索条件选择信息
        /// </summary>
        private void InitCmbDutyInfo()
        {
            try
            {
                // A fresh list each call, so the picker always begins with the all entry at pk 0,
                // followed by the stored duties.
                CmbDutyDataList = new List<base_duty_info>();
                //先加载员工职务信息列表
                base_duty_info dutyInfoAll = new base_duty_info();
                dutyInfoAll.pk = 0;
                dutyInfoAll.v_name = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("AllInformationPlaceHolder");
                dutyInfoAll.v_no = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("FullDutyString");
                CmbDutyDataList.Add(dutyInfoAll);
                // Index 0 is chosen before the stored duties are appended; the all entry already
                // holds that position.
                comoboxDutyList.SelectedIndex = 0;
                List<base_duty_info> dutyInfoModels = DutyManager.Instance.GetDutyInfoModelList();
                // A null result leaves only the all entry.
                if (dutyInfoModels != null)
                {
                    CmbDutyDataList.AddRange(dutyInfoModels);
                }
            }
            catch (Exception err)
            {
                // Logs the inner exception's message when there is one; the picker keeps whatever
                // entries were added before the failure.
                string errString = err.InnerException == null ? err.Message : err.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(EmpPerformanceCollectWindow), "初始化职务数据错误" + errString, err);
            }
        }
    }
}
