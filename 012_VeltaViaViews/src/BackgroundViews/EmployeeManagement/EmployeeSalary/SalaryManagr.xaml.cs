/*
 * Builds a monthly salary table for each employee over a chosen date range, shows it in a data
 * grid, lets the user edit an extra amount per row, and exports the table. On load it reads the
 * performance mode setting, fills the duty list and the staff list EBlp, applies the column
 * visibility setting, then runs SearchEmployeeSalaryRecord. That search splits the range into
 * months with GetMonthBetweenDates and fetches commission, salary-money and performance tier
 * records once. It then builds one row per employee per month, plus a totals row per employee, all
 * held in DataLists. Changing the duty reloads EBlp, and editing a row's extra amount saves it and
 * reruns the whole search.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using ElmeVia.Modules.ParameterSetting;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeSalary
{
    /// <summary>
    /// SalaryManagr.xaml 的交互逻辑
    /// </summary>
    public partial class SalaryManagr : FenteTia.Template.WindowBase
    {
        #region 属性

        /// <summary>
        /// Set to Visible when a search starts and to Collapsed when it ends; Window_Loaded also
        /// collapses it after the first search.
        /// </summary>
        private Visibility isBusyVisibility;
        public Visibility IsBusyVisibility
        {
            get { return isBusyVisibility; }
            set { isBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); }
        }

        /// <summary>
        /// Rows bound to the grid. SearchEmployeeSalaryRecord clears this collection and refills it
        /// in place, so the bound instance stays the same between searches.
        /// </summary>
        ObservableCollection<DataGridPaySetting> dataLists = new ObservableCollection<DataGridPaySetting>();
        public ObservableCollection<DataGridPaySetting> DataLists
        {
            get { return dataLists; }
            set { dataLists = value; OnPropertyChanged("DataLists"); }
        }

        /// <summary>
        /// The row the user is editing; EtherValue_LostFocus reads its ElseMoney and its stored
        /// salary-money record from here.
        /// </summary>
        private DataGridPaySetting dataModel = new DataGridPaySetting();
        public DataGridPaySetting DataModel { get { return dataModel; } set { dataModel = value; OnPropertyChanged("DataModel"); } }

        public emp_staff_info selectEmployeeData;

        public emp_staff_info SelectEmployeeData { get { return selectEmployeeData; } set { selectEmployeeData = value; OnPropertyChanged("SelectEmployeeData"); } }

        /// <summary>
        /// Filtered copy of EBlp shown for employee selection. Each load or search assigns a new
        /// list, so the property change is raised.
        /// </summary>
        List<emp_staff_info> employeeDataLists = new List<emp_staff_info>();
        public List<emp_staff_info> EmployeeDataLists { get { return employeeDataLists; } set { employeeDataLists = value; OnPropertyChanged("EmployeeDataLists"); } }

        /// <summary>
        /// When SearchString equals this text, the search is treated as empty and every entry in
        /// EBlp matches.
        /// </summary>
        public string placeHolderString = "请输入员工名称/工号";

        string searchString = "";
        public string PlaceHolderString { get => placeHolderString; set { placeHolderString = value; OnPropertyChanged("PlaceHolderString"); } }
        public string SearchString
        {
            get => searchString;
            set
            {
                searchString = value;
                string search = "";
                if (SearchString != placeHolderString)
                {
                    search = searchString;
                }
                // Contains("") is true, so an empty or placeholder search returns all of EBlp,
                // including the leading "全部" entry. The match is on either name or number.
                var data = EBlp.Where(x => x.v_name.Contains(search) || x.v_no.Contains(search)).ToList();
                if (EmployeeDataLists != null)
                {
                    EmployeeDataLists = new List<emp_staff_info>(data);
                }
                OnPropertyChanged("SearchString");
            }
        }

        /// <summary>
        /// Duty choices for the filter combo. Index 0 is always a "全部职务" entry with pk 0, which
        /// LoadeStaffInfoList takes to mean every duty.
        /// </summary>
        public List<base_duty_info> cmbDutyDataList = new List<base_duty_info>();

        public List<base_duty_info> CmbDutyDataList { get => cmbDutyDataList; set { cmbDutyDataList = value; OnPropertyChanged("CmbDutyDataList"); } }

        public base_duty_info cmbDutyData;
        public base_duty_info CmbDutyData { get => cmbDutyData; set { cmbDutyData = value; OnPropertyChanged("CmbDutyData"); } }

        /// <summary>
        /// Performance mode read from settings. 0 matches tier rules by staff pk; any other value
        /// matches them by the employee's duty pk. It also filters the tier list by i_type.
        /// </summary>
        int checkPerformance = 0;
        #endregion

        #region 构造
        /// <summary>
        /// Master staff list for the current duty filter. Entry 0 is a sentinel with pk -1 that
        /// stands for all employees; the search loop skips it because its pk is not above 0.
        /// </summary>
        List<emp_staff_info> EBlp = new List<emp_staff_info>();

        public SalaryManagr()
        {
            InitializeComponent();

            DataContext = this;
        }
        #endregion

        #region  事件

        /// <summary>
        /// Call order matters here. checkPerformance must be set before the search filters tier
        /// rules by it, and EBlp must be filled before the search loops over it.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DateTime today = DateTime.Today;
            // Start and end both become today at midnight. GetMonthBetweenDates then returns a
            // single entry, so the first search covers the current month only.
            startDatePicker.SelectedDateTime = Convert.ToDateTime(today.ToString("yyyy-MM-dd 00:00:00"));
            endDatePicker.SelectedDateTime = startDatePicker.SelectedDateTime;
            SetIsCalcPerformances();
            GetEmployeeDutyInfoList();
            LoadeStaffInfoList(0);
            SetShowShortcut();
            SearchEmployeeSalaryRecord();
            IsBusyVisibility = Visibility.Collapsed;

        }

        ///获取业绩计算方式
        private void SetIsCalcPerformances()
        {
            var vas = EmployeeParameterSetting.GetStaffManagerSettingForKey(EmployeeParameterSetting.i_enabled_performance_staff_or_Duty_commission);

            // An empty or missing setting leaves checkPerformance at 0 (per-staff tiers). A
            // non-numeric value makes int.Parse throw here.
            if (!string.IsNullOrEmpty(vas))
            {
                checkPerformance = int.Parse(vas);
            }
        }

        #region 职务list

        private void GetEmployeeDutyInfoList()
        {
            try
            {
                // The sentinel is added first so it stays at index 0 ahead of the duties loaded
                // from DutyManager.
                CmbDutyDataList = new List<base_duty_info>();
                base_duty_info bdf = new base_duty_info();
                bdf.pk = 0;
                bdf.v_name = "全部职务";
                bdf.v_no = "9999";
                CmbDutyDataList.Add(bdf);
                comoboxDutyList.SelectedIndex = 0;
                var lists = DutyManager.Instance.GetDutyInfoModelList();
                if (lists != null)
                {
                    CmbDutyDataList.AddRange(lists);
                }
            }
            catch (Exception ex)
            {
                string s = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "获取职务列表发生错误: " + s, ex);
            }

        }

        /// <summary>
        /// The selection can be null while the list is being replaced, so a null selection is
        /// ignored. Otherwise the duty pk reloads the staff list, where 0 means all duties.
        /// </summary>
        private void CmbDutyList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CmbDutyData == null)
            { return; }
            LoadeStaffInfoList(CmbDutyData.pk);
        }
        #endregion
        /// <summary>
        /// Rebuilds DataLists from scratch. For each real employee and each month from
        /// GetMonthBetweenDates it sums commissions by operation type, adds tiered performance
        /// commission and the stored extra amount, and computes the row total. A totals row follows
        /// when more than one month is shown.
        /// </summary>
        private void SearchEmployeeSalaryRecord()
        {

            IsBusyVisibility = Visibility.Visible;

            DataLists.Clear();

            // Each entry is a yyyy-MM-dd day string, newest month first. Only its year and month
            // pick the records; its day is kept as the row's start point.
            var lstTime = GetMonthBetweenDates();

            DateTime dateTimeFirst = Convert.ToDateTime(startDatePicker.SelectedDateTime);
            dateTimeFirst = Convert.ToDateTime(dateTimeFirst.ToString("yyyy-MM-dd 00:00:00"));

            DateTime dateTimeLast = Convert.ToDateTime(endDatePicker.SelectedDateTime);
            // Moves to the last second of the end date's month. Example: an end of 05-10 becomes
            // 05-01, then 06-01, then 05-31 23:59:59.
            dateTimeLast = Convert.ToDateTime(dateTimeLast.AddDays(1 - Convert.ToDateTime(dateTimeLast).Day).Date.AddMonths(1).AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss"));

            // Records for the whole range are fetched once here and split by month in memory
            // below, instead of querying once per month.
            var allDateTime = EmployeeManager.Instance.GetAllDateTimeEommissionRecordModelList(dateTimeFirst, dateTimeLast, 0);
            var sM = EmployeeManager.Instance.GetDateTimeSalaryMoneyModelList(dateTimeFirst, dateTimeLast);

            // Tier rules are limited to the current mode, so per-staff and per-duty rules never
            // mix in one search.
            var pf = EmployeeManager.Instance.GetPerformanceCommissionModelList().Where(x => x.i_type == checkPerformance).ToList();

            List<emp_performance_commission> epLists = null;

            emp_salary_money sMDatas = null;
            DataGridPaySetting dataT = null;
            decimal goodsTotalPrice = 0;
            decimal totalPrice = 0;
            decimal commTotalValue = 0;
            // Running row number across all employees. It is not reset per employee, and totals
            // rows do not advance it.
            int derIndex = 0;
            foreach (var daRes in EBlp)
            {
                try
                {
                    // Skips the pk -1 sentinel and any non-positive pk. With no employee selected
                    // nothing is computed; with the sentinel selected (pk -1) every employee is
                    // included; otherwise only the matching pk is.
                    if (daRes.pk > 0)
                    {
                        if (SelectEmployeeData == null)
                        {
                            continue;
                        }
                        if (SelectEmployeeData.pk > 0)
                        {
                            if (SelectEmployeeData.pk != daRes.pk)
                            {
                                continue;
                            }
                        }

                        foreach (var t in lstTime)
                        {
                            // dateTimeFirst is reused as the current month's day at midnight, not
                            // the first of the month. Example: entry 04-10 gives 04-10 00:00.
                            dateTimeFirst = Convert.ToDateTime(t);
                            dateTimeFirst = Convert.ToDateTime(dateTimeFirst.ToString("yyyy-MM-dd 00:00:00"));

                            dateTimeLast = Convert.ToDateTime(t);
                            dateTimeLast = Convert.ToDateTime(dateTimeLast.AddDays(1 - Convert.ToDateTime(t).Day).Date.AddMonths(1).AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss"));

                            if (daRes.t_datetime_entry != null)
                            {
                                var startT = Convert.ToDateTime(daRes.t_datetime_entry.Value.ToString("yyyy-MM-dd 00:00:00"));

                                // Example: an entry date of 04-15 skips the 04-10 month row,
                                // because the employee joined after that day. Months before the
                                // entry date are skipped in the same way.
                                if (startT > dateTimeFirst)
                                {
                                    continue;
                                }
                            }


                            // Month-by-month filtering is done in memory over the commission
                            // records fetched once for the whole range. t_create_time is read with
                            // .Value, so a record with no create time throws here, and the
                            // surrounding catch then logs it and skips the rest of this employee.
                            var lists = allDateTime.Where(x => x.t_create_time.Value.Year == dateTimeFirst.Year
                            && x.t_create_time.Value.Month == dateTimeFirst.Month).ToList();

                            var smLists = sM.Where(x => x.t_create_time.Value.Year == dateTimeFirst.Year
                            && x.t_create_time.Value.Month == dateTimeFirst.Month).ToList();


                            // The index only advances for months that produce a row, so skipped
                            // months leave no gaps in the numbering.
                            derIndex = derIndex + 1;

                            // Sum over nullable decimals yields 0 for an empty set, so .Value is
                            // fine when a month has no records. A null f_base_pay throws instead,
                            // and the catch skips the rest of this employee.
                            dataT = new DataGridPaySetting()
                            {
                                Index = derIndex.ToString(),
                                StaffPk = daRes.pk,
                                RowSize = 16,
                                Yuar = dateTimeFirst.ToString("yyyy-MM"),
                                Month = dateTimeFirst.ToString("yy年MM月"),
                                staffModel = daRes,
                                ElseMoneyFlag=true,
                                JichuCommission = daRes.f_base_pay.Value,//基础提成
                                StartDateTime = dateTimeFirst,
                                MemDoCardCommission = lists.Where(x => x.i_staff_pk == daRes.pk && x.i_operation_type == 0).Sum(x => x.f_money).Value,
                                MemRechargeCommission = lists.Where(x => x.i_staff_pk == daRes.pk && x.i_operation_type == 1).Sum(x => x.f_money).Value,
                                ServeItemCommission = lists.Where(x => x.i_staff_pk == daRes.pk && x.i_operation_type == 2 && x.i_good_type == 0).Sum(x => x.f_money).Value,
                                GoodsItemCommission = lists.Where(x => x.i_staff_pk == daRes.pk && x.i_operation_type == 2 && x.i_good_type == 1).Sum(x => x.f_money).Value,
                                ComboItemCommission = lists.Where(x => x.i_staff_pk == daRes.pk && x.i_operation_type == 2 && x.i_good_type == 2).Sum(x => x.f_money).Value,
                                RecommendItemCommission = lists.Where(x => x.i_staff_pk == daRes.pk && x.i_operation_type == 3).Sum(x => x.f_money).Value,
                                OpenRoomCommission = lists.Where(x => x.i_staff_pk == daRes.pk && x.i_operation_type == 5).Sum(x => x.f_money).Value,
                                OpenBillCommission = lists.Where(x => x.i_staff_pk == daRes.pk && x.i_operation_type == 4).Sum(x => x.f_money).Value,

                            };

                            // The performance base is the goods-total money of operation types 0,
                            // 1 and 2 for this staff and month. It is a different field from the
                            // commission amounts summed above.
                            goodsTotalPrice = lists.Where(x => x.i_staff_pk == daRes.pk && x.i_operation_type == 2).Sum(x => x.f_goods_total_money).Value;

                            commTotalValue = lists.Where(x => x.i_staff_pk == daRes.pk && (x.i_operation_type == 0 || x.i_operation_type == 1)).Sum(x => x.f_goods_total_money).Value;
                            if (checkPerformance == 0)
                            {
                                epLists = pf.Where(x => x.i_staff_pk == daRes.pk).ToList();//查员工设置的业绩
                            }
                            else
                            {
                                // In duty mode the rule's i_staff_pk field is compared with the
                                // employee's duty pk, so every employee with that duty shares the
                                // same tiers.
                                epLists = pf.Where(x => x.i_staff_pk == daRes.i_duty_pk).ToList();
                            }

                            totalPrice = commTotalValue + goodsTotalPrice;

                            // Each rule whose start amount is reached contributes independently.
                            // Example: tiers 0–1000 at 5% and 1000–3000 at 10% with a total of
                            // 2000 give 1000×0.05=50 plus (2000−1000)×0.10=100, so 150. A rule
                            // with a null start amount never compares true and is skipped.
                            foreach (var item in epLists)
                            {
                                if (totalPrice >= item.f_start_money)//如果达到起点额度(最低限制)
                                {
                                    if (item.i_tc_type == 0)//算有一个操作给的额度
                                    {
                                        // Fixed-amount rules add f_tc_money once the start is
                                        // reached, whatever the total.
                                        dataT.PerformanceCommissionTotal += item.f_tc_money.Value;
                                    }
                                    else
                                    {
                                        if (totalPrice >= item.f_end_money)//如果达到终点额度，则按默认最高额度叠加
                                        {
                                            dataT.PerformanceCommissionTotal += (item.f_end_money - item.f_start_money).Value * (item.f_tc_rate.Value / 100);
                                        }
                                        else//未达到最高额度，则按未达到额度计算
                                        {
                                            dataT.PerformanceCommissionTotal += ((totalPrice - item.f_start_money).Value * (item.f_tc_rate.Value / 100));
                                        }

                                    }

                                }
                            }
                            //其他款项
                            sMDatas = smLists.Where(x => x.i_staff_pk == daRes.pk).FirstOrDefault();
                            // Only the first salary-money record for this staff and month is used.
                            // Keeping it in StaffModels lets a later edit update that record
                            // instead of inserting a new one.
                            if (sMDatas != null)
                            {
                                dataT.ElseMoney = sMDatas.f_else_money.Value;
                                dataT.StaffModels = sMDatas;
                            }
                            dataT.TotalMoney = dataT.staffModel.f_base_pay.Value
                                + dataT.MemDoCardCommission + dataT.MemRechargeCommission
                                + dataT.ServeItemCommission + dataT.GoodsItemCommission
                                + dataT.ComboItemCommission + dataT.FrontPerformanceCommission
                                + dataT.MemRechargePerformanceCommission + dataT.ElseMoney
                                + dataT.RecommendItemCommission +dataT.OpenRoomCommission+ dataT.OpenBillCommission
                                +dataT.PerformanceCommissionTotal;
                            // The row is added before the totals row is built, because the totals
                            // read this employee's rows back out of DataLists.
                            DataLists.Add(dataT);

                        }

                        //添加统计行

                        if (lstTime.Count > 1)
                        {
                            // DataLists was cleared at the start, and each employee is visited
                            // once. So this picks up exactly this employee's month rows from this
                            // search, and none of another employee's rows.
                            dataT = new DataGridPaySetting()
                            {
                                Index = "统计",
                                StaffPk = daRes.pk,
                                RowSize = 18,
                                JichuCommission = DataLists.Where(x => x.StaffPk == daRes.pk).Sum(x => x.JichuCommission),//基础提成
                                MemDoCardCommission = DataLists.Where(x => x.StaffPk == daRes.pk).Sum(x => x.MemDoCardCommission),
                                MemRechargeCommission = DataLists.Where(x => x.StaffPk == daRes.pk).Sum(x => x.MemRechargeCommission),
                                ServeItemCommission = DataLists.Where(x => x.StaffPk == daRes.pk).Sum(x => x.ServeItemCommission),
                                GoodsItemCommission = DataLists.Where(x => x.StaffPk == daRes.pk).Sum(x => x.GoodsItemCommission),
                                ComboItemCommission = DataLists.Where(x => x.StaffPk == daRes.pk).Sum(x => x.ComboItemCommission),
                                RecommendItemCommission = DataLists.Where(x => x.StaffPk == daRes.pk).Sum(x => x.RecommendItemCommission),
                                OpenRoomCommission = DataLists.Where(x => x.StaffPk == daRes.pk).Sum(x => x.OpenRoomCommission),
                                OpenBillCommission = DataLists.Where(x => x.StaffPk == daRes.pk).Sum(x => x.OpenBillCommission),
                                PerformanceCommissionTotal = DataLists.Where(x => x.StaffPk == daRes.pk).Sum(x => x.PerformanceCommissionTotal),
                                ElseMoney = DataLists.Where(x => x.StaffPk == daRes.pk).Sum(x => x.ElseMoney),
                                TotalMoney = DataLists.Where(x => x.StaffPk == daRes.pk).Sum(x => x.TotalMoney),


                            };
                            // Rows already added for an employee stay in DataLists if a later
                            // month for that employee throws; the catch below only logs and moves
                            // on.
                            DataLists.Add(dataT);
                        }

                    }


                }
                catch (Exception ex)
                {
                    string s = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "计算员工工资发生错误: " + s, ex);
                }
            }

            // Nothing here restores a Collapsed state from inside the loop, so this line is what
            // ends the busy indicator after the rows are built.
            IsBusyVisibility = Visibility.Collapsed;
        }



        //显示快捷按钮
        private void SetShowShortcut()
        {
            try
            {
                // The setting is a comma-separated list of tokens with no trimming, so a token
                // written with a leading space does not match. An unknown token is ignored.
                var sets = EmployeeParameterSetting.GetStaffManagerSettingForKey(EmployeeParameterSetting.v_show_shortcut_Line);
                string[] arrys = null;
                if (!string.IsNullOrEmpty(sets))
                {
                    arrys = sets.Split(',');
                }
                // Defaults are reapplied first, so columns hidden by an earlier setting reappear
                // when their token is removed. By the end of this block olCol10, olCol12 and
                // olCol13 are collapsed and the rest are visible.
                this.olCol1.Visibility = Visibility.Visible;
                this.olCol2.Visibility = Visibility.Visible;
                this.olCol4.Visibility = Visibility.Visible;
                this.olCol6.Visibility = Visibility.Visible;
                this.olCol10.Visibility = Visibility.Visible;
                this.olCol12.Visibility = Visibility.Visible;
                this.olCol13.Visibility = Visibility.Collapsed;
                this.olCol14.Visibility = Visibility.Visible;
                this.olCol15.Visibility = Visibility.Visible;
                this.olCol16.Visibility = Visibility.Visible;
                this.olCol17.Visibility = Visibility.Visible;
                this.olCol18.Visibility = Visibility.Visible;
                this.olCol10.Visibility = Visibility.Collapsed;
                this.olCol12.Visibility = Visibility.Collapsed;

                if (arrys != null)
                {

                    foreach (var item in arrys)
                    {

                        if (item == "olCol1")
                        {
                            this.olCol1.Visibility = Visibility.Collapsed;
                        }
                        else if (item == "olCol2")
                        {
                            this.olCol2.Visibility = Visibility.Collapsed;
                        }
                        else if (item == "olCol3")
                        {
                            // The tokens count positions rather than naming columns: from olCol3
                            // on, a token hides a differently numbered column, for example olCol5
                            // hides olCol10.
                            this.olCol4.Visibility = Visibility.Collapsed;
                        }
                        else if (item == "olCol4")
                        {
                            this.olCol6.Visibility = Visibility.Collapsed;
                        }
                        else if (item == "olCol5")
                        {
                            this.olCol10.Visibility = Visibility.Collapsed;
                        }
                        else if (item == "olCol6")
                        {
                            this.olCol12.Visibility = Visibility.Collapsed;
                        }
                        else if (item == "olCol7")
                        {
                            this.olCol13.Visibility = Visibility.Collapsed;
                        }
                        else if (item == "olCol8")
                        {
                            this.olCol14.Visibility = Visibility.Collapsed;
                        }
                        else if (item == "olCol9")
                        {
                            this.olCol15.Visibility = Visibility.Collapsed;
                        }
                        else if (item == "olCol10")
                        {
                            this.olCol16.Visibility = Visibility.Collapsed;
                        }
                        else if (item == "olCol11")
                        {
                            this.olCol17.Visibility = Visibility.Collapsed;
                        }
                        else if (item == "olCol12")
                        {
                            this.olCol18.Visibility = Visibility.Collapsed;
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                string s = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(GetType(), "SetShowShortcut 异常:" + s, ex);
            }

        }

        #region 快捷按钮设置 规则设置

        private void BtnShortcut_Click(object sender, RoutedEventArgs e)
        {
            ShortcutBtnSetting sbs = new ShortcutBtnSetting();
            sbs.Owner = this;
            // ShowDialog blocks until the dialog closes. The setting is then read again so any
            // value stored in the meantime takes effect at once.
            sbs.ShowDialog();

            SetShowShortcut();
        }


        #endregion

        #region 加载员工信息

        /// <param name="typePk">职务主键 0-全部</param>
        public void LoadeStaffInfoList(int typePk)
        {
            try
            {
                // EBlp is rebuilt in place with the sentinel first, so the search loop and the
                // SearchString filter both keep seeing the same list instance.
                EBlp.Clear();
                emp_staff_info entittyMe = new emp_staff_info();
                entittyMe.pk = -1;
                entittyMe.v_name = "全部";
                entittyMe.v_no = "七天";
                EBlp.Add(entittyMe);
                // A duty pk of 0 comes from the "全部职务" entry. If this call returns null, AddRange
                // throws and the error is logged, leaving only the sentinel in EBlp.
                var lists = EmployeeManager.Instance.GetEmployeeInfoModelLists(typePk);
                EBlp.AddRange(lists);
                // EmployeeDataLists is given a new copy of EBlp. A later
                // search replaces it with a filtered copy.
                EmployeeDataLists = new List<emp_staff_info>(EBlp);
                // Resets the employee combo to its first item after its source list has been
                // replaced.
                ComboBoxAssign.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                string s = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "加载员工列表发生错误: " + s, ex);
            }


        }
        #endregion

        private void BtnEduce_Click(object sender, RoutedEventArgs e)
        {
            //导出excel
            ExportDataHelper.ExportDataGridSaveAs(true, TzxDataGrid, LoadingMask);
            
            //日志
            string logContent = string.Format("导出员工工资统计记录，操作人: {0}({1})",
                    PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            // The log entry records the current user's name and number taken from
            // PublicVariables.CurrentUser.
            SystemLogger.InsertLoggerToSystem("人员工资导出", logContent, 0);
        }

        /// <summary>
        /// Saves the edited extra amount for one row. It recomputes the row total, inserts a
        /// salary-money record stamped with the row's StartDateTime when the row has none, or
        /// updates the existing one when the amount changed. It then tells the web service and
        /// reruns the full search.
        /// </summary>
        private void EtherValue_LostFocus(object sender, RoutedEventArgs e)
        {
            if (DataModel == null)
            {
                return;
            }
            if (DataModel.StaffModel == null)
            {
                return;
            }

            DataModel.TotalMoney = DataModel.staffModel.f_base_pay.Value
                               + DataModel.MemDoCardCommission + DataModel.MemRechargeCommission
                               + DataModel.ServeItemCommission + DataModel.GoodsItemCommission
                               + DataModel.ComboItemCommission + DataModel.PerformanceCommissionTotal + DataModel.ElseMoney
                               + DataModel.RecommendItemCommission + DataModel.OpenRoomCommission + DataModel.OpenBillCommission;


            // After the insert, the rerun search finds the new record in that month and attaches
            // it as StaffModels, so a second edit of the same row takes the update path.
            if (DataModel.StaffModels == null)
            {
                emp_salary_money entity = new emp_salary_money();
                entity.i_staff_pk = DataModel.StaffModel.pk;
                entity.v_staff_name = DataModel.staffModel.v_name;
                entity.t_create_time = DataModel.StartDateTime;
                entity.f_else_money = DataModel.ElseMoney;
                EmployeeManager.Instance.AddSalaryMoney(entity);
                //更新其他工资信息
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateBusinessEmpOtherSalary(entity.pk.ToString());
            }
            else
            {
                // An unchanged amount returns here, before the save, the web call and the search,
                // so a plain focus loss costs nothing.
                if (DataModel.StaffModels.f_else_money == DataModel.ElseMoney)
                {
                    return;
                }
                DataModel.StaffModels.f_else_money = DataModel.ElseMoney;
                EmployeeManager.Instance.UpdateSalaryMoney(DataModel.StaffModels);
                //更新其他工资信息
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateBusinessEmpOtherSalary(DataModel.StaffModels.pk.ToString());
            }


            // The full rebuild replaces every row object, so the TotalMoney computed above is
            // superseded by the search's own total.
            SearchEmployeeSalaryRecord();



        }

        private void RefreshButton_Click(object sender, RoutedEventArgs e)
        {
            SearchEmployeeSalaryRecord();
        }




        /// <summary>
        /// This walks back from the end date one month at a time while the date is still after the
        /// start date. A date before the start date is included when it falls in the start month. Example: a start
        /// of 03-15 and an end of 05-10 give 05-10, 04-10 and 03-10. If the start
        /// date is after the end date, the list is empty.
        /// </summary>
        private List<string> GetMonthBetweenDates()
        {
            List<string> lstTime = new List<string>();
            DateTime dateTimeTemp = endDatePicker.SelectedDateTime;
            bool isTrue = true;
            while (isTrue)
            {
                // Equality compares the full DateTime, time included. Equal dates give exactly one
                // entry and stop the loop.
                if (dateTimeTemp == startDatePicker.SelectedDateTime)
                {
                    lstTime.Add(dateTimeTemp.ToString("yyyy-MM-dd"));
                    isTrue = false;
                }
                else if (dateTimeTemp > startDatePicker.SelectedDateTime)
                {
                    if (!lstTime.Contains(dateTimeTemp.ToString("yyyy-MM-dd")))
                    {
                        lstTime.Add(dateTimeTemp.ToString("yyyy-MM-dd"));
                    }
                    // AddMonths clamps the day to the shorter month, so the day can drift.
                    // Example: end 05-31 and start 03-15 give 05-31, 04-30 and 03-30, then 02-28
                    // or 02-29 ends the loop.
                    dateTimeTemp = dateTimeTemp.AddMonths(-1);

                }
                else
                {
                    // The lstTime.Count > 0 check means a start date after the end date yields an
                    // empty list, even when both fall in the same month.
                    if (lstTime.Count > 0 && dateTimeTemp.Year == startDatePicker.SelectedDateTime.Year && dateTimeTemp.Month == startDatePicker.SelectedDateTime.Month)
                    {
                        lstTime.Add(dateTimeTemp.ToString("yyyy-MM-dd"));
                    }
                    isTrue = false;
                }
            }

            return lstTime;
        }


    }

    #endregion
}
