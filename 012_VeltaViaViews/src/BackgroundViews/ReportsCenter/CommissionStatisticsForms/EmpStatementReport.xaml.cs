/*
 * A WPF window that lists employee commission records for a time range and shows their count,
 * amount total and commission total, with pickers for department, employee, goods type and consume
 * type. On load it fills the pickers and starts a query. Choosing a department reloads that
 * department's employees through the SelectDepartmentModel setter. Each query reads the current
 * selections on the UI thread and loads and filters the records on a background task. It then
 * returns to the dispatcher to replace the grid collection, recompute the totals and hide the busy
 * indicator. The keyword properties filter the pickers from master lists that keep every entry.
 */
namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Threading;
    using QuaviNex.Log;
    using ElmeVia.Modules.MarketingTimeHelper;
    using FenteTia.Controls.Buttons;
    using FenteTia.Controls.ComboBoxs;
    using FenteTia.Controls.DataGrids;
    using FenteTia.Controls.Loadings;
    using FenteTia.Template;
    using GarviTro;
    using GarviTro.BLL.BaseDataManagement;
    using GarviTro.BLL.EmployeeManagement;
    using GarviTro.BLL.GoodsManagement;
    using VeltaVia.Views.BackgroundViews.ReportsCenter;
    public partial class EmpStatementReport : WindowBase
    {
        /// <summary>
        /// Starts at the enum default, Visible, and is set to Collapsed only when a query ends.
        /// </summary>
        private Visibility _isBusyVisibility;
        private emp_staff_info _selectEmployeeData;
        private bool _isSearch;
        /// <summary>
        /// Bound picker list: once QueryEmployee has run, it is the same object as
        /// _employeeDataListsAll, and SearchString later replaces it with a filtered copy.
        /// </summary>
        private List<emp_staff_info> _employeeDataLists;
        /// <summary>
        /// Hint text of the employee search box; SearchString treats a keyword equal to it as
        /// empty.
        /// </summary>
        public string placeHolderString;
        private string _searchString;
        public base_goods_type selectGoodsTypeData;
        private List<base_goods_type> _goodsTypeDataLists;
        public string placeHolderStringType;
        private string _searchStringType;
        private List<base_department_info> _departmentDataLists;
        private base_department_info _selectDepartmentModel;
        /// <summary>
        /// Replaced by a new collection when a query finishes, and only cleared in place when a new
        /// query starts.
        /// </summary>
        private ObservableCollection<emp_commission_record> _commissionRecordDataLists;
        /// <summary>
        /// Full goods-type list, with the "ALL" entry first; SearchStringType always filters from
        /// it.
        /// </summary>
        private List<base_goods_type> _goodsTypeDataListsAll;
        private ObservableCollection<DataGridEmpAttendance> _dataGridEmpAttendanceList;
        /// <summary>
        /// Full employee list of the current department, with the "全部" entry first; SearchString
        /// always filters from it and QueryEmployee rebuilds it.
        /// </summary>
        private List<emp_staff_info> _employeeDataListsAll;
        /// <summary>
        /// Employee pk passed to the second constructor; a value above zero locks the employee
        /// picker to that employee.
        /// </summary>
        private int _empPK;

        public Visibility IsBusyVisibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._isBusyVisibility;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._isBusyVisibility = value;
                base.OnPropertyChanged("IsBusyVisibility");
            }
        }

        public emp_staff_info SelectEmployeeData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._selectEmployeeData;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._selectEmployeeData = value;
                base.OnPropertyChanged("SelectEmployeeData");
            }
        }

        public List<emp_staff_info> EmployeeDataLists
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._employeeDataLists;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._employeeDataLists = value;
                base.OnPropertyChanged("EmployeeDataLists");
            }
        }

        public string PlaceHolderString
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.placeHolderString;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.placeHolderString = value;
                base.OnPropertyChanged("PlaceHolderString");
            }
        }

        public string SearchString
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._searchString;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._searchString = value;
                string str = "";
                if (this.SearchString != this.placeHolderString)
                {
                    str = this._searchString;
                }
                // Filtering always starts from the full master list, so a shorter keyword widens
                // the result again. The placeholder text counts as an empty keyword, and an empty
                // keyword matches every entry. Matching ignores case and checks the name, the
                // number and the phone, where one is set.
                List<emp_staff_info> list = this._employeeDataListsAll.Where(p => p.v_name.ToUpper().Contains(str.ToUpper()) || p.v_no.ToUpper().Contains(str.ToUpper()) || (p.v_mobile_telephone != null && p.v_mobile_telephone.ToUpper().Contains(str.ToUpper()))).ToList<emp_staff_info>();
                // A fresh copy is assigned so that filtering never changes the master list.
                // Example: keyword "a0" matches an entry whose v_no is "A01", because both sides
                // are upper-cased.
                if (this.EmployeeDataLists != null)
                {
                    this.EmployeeDataLists = new List<emp_staff_info>(list);
                }
                base.OnPropertyChanged("SearchString");
            }
        }

        public base_goods_type SelectGoodsTypeData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.selectGoodsTypeData;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.selectGoodsTypeData = value;
                base.OnPropertyChanged("SelectGoodsTypeData");
            }
        }

        public List<base_goods_type> GoodsTypeDataLists
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._goodsTypeDataLists;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._goodsTypeDataLists = value;
                base.OnPropertyChanged("GoodsTypeDataLists");
            }
        }

        public string PlaceHolderStringType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.placeHolderStringType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.placeHolderStringType = value;
                base.OnPropertyChanged("PlaceHolderStringType");
            }
        }

        public string SearchStringType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._searchStringType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._searchStringType = value;
                string str = "";
                // The check uses placeHolderString; the constructor gives both placeholders the
                // same text, so the hint counts as an empty keyword here too.
                if (this.SearchStringType != this.placeHolderString)
                {
                    str = this._searchStringType;
                }
                // Goods types match on number or name, ignoring case; an empty keyword keeps every
                // type, including "ALL".
                List<base_goods_type> list = this._goodsTypeDataListsAll.Where(p => p.v_no.ToUpper().Contains(str.ToUpper()) || p.v_name.ToUpper().Contains(str.ToUpper())).ToList<base_goods_type>();
                if (this.GoodsTypeDataLists != null)
                {
                    this.GoodsTypeDataLists = new List<base_goods_type>(list);
                }
                base.OnPropertyChanged("SearchStringType");
            }
        }

        public List<base_department_info> DepartmentDataLists
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._departmentDataLists;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._departmentDataLists = value;
                base.OnPropertyChanged("DepartmentDataLists");
            }
        }

        public base_department_info SelectDepartmentModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._selectDepartmentModel;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._selectDepartmentModel = value;
                // A null selection leaves the employee list as it is; any other selection reloads
                // the employees and resets the employee picker.
                if (this._selectDepartmentModel != null)
                {
                    this.QueryEmployee(this._selectDepartmentModel.pk);
                }
                base.OnPropertyChanged("SelectDepartmentModel");
            }
        }

        public ObservableCollection<emp_commission_record> CommissionRecordDataLists
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._commissionRecordDataLists;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._commissionRecordDataLists = value;
                base.OnPropertyChanged("CommissionRecordDataLists");
            }
        }

        public ObservableCollection<DataGridEmpAttendance> DataGridEmpAttendanceList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._dataGridEmpAttendanceList;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._dataGridEmpAttendanceList = value;
                base.OnPropertyChanged("DataGridEmpAttendanceList");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EmpStatementReport()
        {
            // Every list is created before InitializeComponent, and DataContext is set last. When
            // bindings first resolve, they find empty lists rather than null.
            this._isSearch = false;
            this._employeeDataLists = new List<emp_staff_info>();
            this.placeHolderString = "请输入关键字";
            this._goodsTypeDataLists = new List<base_goods_type>();
            this.placeHolderStringType = "请输入关键字";
            this._commissionRecordDataLists = new ObservableCollection<emp_commission_record>();
            this._goodsTypeDataListsAll = new List<base_goods_type>();
            this._dataGridEmpAttendanceList = new ObservableCollection<DataGridEmpAttendance>();
            this._employeeDataListsAll = new List<emp_staff_info>();
            this._empPK = 0;
            this.InitializeComponent();
            base.DataContext = this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SearchCommissionData()
        {
            // Only departments with is_valid equal to 1 are offered.
            this.DepartmentDataLists = (from p in DepartmentManager.Instance.GetDepartmentModelList()
                where p.is_valid == 1
                select p).ToList<base_department_info>();
            // Synthetic "所有部门" entry placed ahead of the real departments.
            base_department_info item = new base_department_info();
            item.v_no = "ALL";
            item.v_name = "所有部门";
            if (this.DepartmentDataLists == null)
            {
                this.DepartmentDataLists = new List<base_department_info>();
                this.DepartmentDataLists.Add(item);
            }
            else if (this.DepartmentDataLists != null || this.DepartmentDataLists.Count > 1)
            {
                // ToList has already produced a list, so the entry goes in at index 0 and becomes
                // the first choice.
                this.DepartmentDataLists.Insert(0, item);
            }
            else
            {
                this.DepartmentDataLists.Add(item);
            }
            // Assigning the first entry runs the setter, which calls QueryEmployee with that
            // entry's pk.
            this.SelectDepartmentModel = this.DepartmentDataLists.FirstOrDefault<base_department_info>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EmpStatementReport(int emppk) : this()
        {
            // The chained constructor runs first, so the pk is stored after InitializeComponent
            // but before Loaded, when QueryEmployee reads it.
            this._empPK = emppk;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            DateTime today = DateTime.Today;
            // Both pickers start at the current time. GetMarketingTime then adjusts the start with
            // flag true and the end with flag false.
            this.dtpEndDate.SelectedDateTime = DateTime.Now;
            this.dtpStartDate.SelectedDateTime = DateTime.Now;
            this.dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpStartDate.SelectedDateTime, true);
            this.dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpEndDate.SelectedDateTime, false);
            ((ItemsControl) this.ZenrarenComboBoxType).Items.Add("全部");
            ((ItemsControl) this.ZenrarenComboBoxType).Items.Add("现金");
            ((ItemsControl) this.ZenrarenComboBoxStatus).Items.Add("全部");
            ((ItemsControl) this.ZenrarenComboBoxStatus).Items.Add("已分配");
            ((ItemsControl) this.ZenrarenComboBoxStatus).Items.Add("未分配");
            // Departments come first because selecting one loads the employees. The goods types
            // and consume types must be filled before QueryCommissionDetail reads their
            // selections.
            this.SearchCommissionData();
            this.SearchGoodType();
            this.InitConsumeType();
            this.QueryCommissionDetail();
            // This runs on the UI thread before the query's dispatched result can run, so it shows
            // the cleared state: count "0" and totals "0.00".
            this.LoadMoney();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnPrint_Click()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void QueryEmployee(int depk = 0)
        {
            try
            {
                // Both lists are cleared. After an earlier call they are one object, but after a
                // keyword search EmployeeDataLists is a separate filtered copy.
                this._employeeDataListsAll.Clear();
                this.EmployeeDataLists.Clear();
                emp_staff_info item = new emp_staff_info();
                // The "全部" entry has pk -1. LoadCommissionDetail treats any pk that is not
                // positive as all employees.
                item.pk = -1;
                item.v_name = "全部";
                item.v_no = "ALL";
                this._employeeDataListsAll.Add(item);
                // Employees of department depk, sorted by name. A null result leaves only the "全部"
                // entry.
                List<emp_staff_info> departmentEmployeeInfos = EmployeeManager.Instance.GetDepartmentEmployeeInfos(depk, -1);
                if (departmentEmployeeInfos != null)
                {
                    departmentEmployeeInfos = (from p in departmentEmployeeInfos
                        orderby p.v_name
                        select p).ToList<emp_staff_info>();
                    this._employeeDataListsAll.AddRange(departmentEmployeeInfos);
                }
                // The picker and the master list now share one instance until the next keyword
                // search.
                this.EmployeeDataLists = this._employeeDataListsAll;
                // The picker is reset to "全部" each time the department changes.
                this.ComboBoxStaff.SelectedIndex = 0;
                // With a fixed employee, the picker is disabled and the matching employee of the
                // loaded department is selected. If no employee matches, "全部" stays selected.
                if (this._empPK > 0)
                {
                    this.ComboBoxStaff.IsEnabled = false;
                    emp_staff_info info2 = (from p in departmentEmployeeInfos
                        where p.pk == this._empPK
                        select p).FirstOrDefault<emp_staff_info>();
                    if (info2 != null)
                    {
                        this.SelectEmployeeData = info2;
                    }
                }
            }
            catch (Exception exception)
            {
                // The inner exception's message is logged when there is one, because it usually
                // carries the underlying cause.
                string msg = (exception.InnerException == null) ? exception.Message : exception.InnerException.Message;
                LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType, "获取员工:" + msg, exception);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SearchGoodType()
        {
            try
            {
                List<base_goods_type> goodsTypeModelList = GoodsManagement.Instance.GetGoodsTypeModelList();
                // Only valid goods types are kept, in descending i_sort_num order. The "ALL" entry is
                // inserted after sorting so that it is always first.
                goodsTypeModelList = (from p in goodsTypeModelList
                    where p.is_valid == 1
                    select p).ToList<base_goods_type>();
                goodsTypeModelList = (from p in goodsTypeModelList
                    orderby p.i_sort_num descending
                    select p).ToList<base_goods_type>();
                base_goods_type item = new base_goods_type();
                item.v_parent_no = "0";
                item.v_name = "全部";
                item.v_no = "ALL";
                goodsTypeModelList.Insert(0, item);
                this._goodsTypeDataListsAll = goodsTypeModelList;
                this.GoodsTypeDataLists = goodsTypeModelList;
                this.ComboBoxGoodsType.SelectedIndex = 0;
            }
            catch (Exception exception)
            {
                string msg = (exception.InnerException == null) ? exception.Message : exception.InnerException.Message;
                LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType, "查询消费商品类型error:" + msg, exception);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitConsumeType()
        {
            ((ItemsControl) this.TzxComboBoxConsumeType).Items.Add("全部");
            ((ItemsControl) this.TzxComboBoxConsumeType).Items.Add("产品");
            ((ItemsControl) this.TzxComboBoxConsumeType).Items.Add("服务");
            ((Selector) this.TzxComboBoxConsumeType).SelectedIndex = 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            this.QueryCommissionDetail();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void QueryCommissionDetail()
        {
            // Every selection is copied into a local on the UI thread, because WPF controls may
            // not be read from the background task.
            int typeIndex = ((Selector) this.ZenrarenComboBoxType).SelectedIndex;
            int statusIndex = ((Selector) this.ZenrarenComboBoxStatus).SelectedIndex;
            // No selected employee gives 0, which LoadCommissionDetail also reads as all
            // employees.
            int empPk = (this.SelectEmployeeData != null) ? this.SelectEmployeeData.pk : 0;
            int goodsTypePk = (this.SelectGoodsTypeData != null) ? this.SelectGoodsTypeData.pk : 0;
            string goodsTypeNo = (this.SelectGoodsTypeData != null) ? this.SelectGoodsTypeData.v_no : "";
            int consumeTypeIndex = ((Selector) this.TzxComboBoxConsumeType).SelectedIndex;
            DateTime? startTime = this.dtpStartDate.SelectedDateTime;
            DateTime? endTime = this.dtpEndDate.SelectedDateTime;
            // The grid is emptied at once and the totals drop to zero while the new query runs.
            if (this.CommissionRecordDataLists != null)
            {
                this.CommissionRecordDataLists.Clear();
                this.LoadMoney();
            }
            try
            {
                // The busy indicator stays visible until EndQueryCommissionDetail runs on the
                // dispatcher.
                this.IsBusyVisibility = Visibility.Visible;
                // Failures inside the task are handled by LoadCommissionDetail itself. The catch
                // below only covers a failure to start the task.
                Task.Factory.StartNew(() => this.LoadCommissionDetail(typeIndex, statusIndex, empPk, goodsTypePk, goodsTypeNo, consumeTypeIndex, startTime, endTime));
            }
            catch (Exception exception)
            {
                string msg = (exception.InnerException == null) ? exception.Message : exception.InnerException.Message;
                LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType, "查询提成明细error:" + msg, exception);
                // If the task never started, this still hides the busy indicator and refreshes the
                // totals.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => this.EndQueryCommissionDetail()));
            }
        }

        /// <summary>
        /// 加载提成明细（后台线程）
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadCommissionDetail(int typeIndex, int statusIndex, int empPk, int goodsTypePk, string goodsTypeNo, int consumeTypeIndex, DateTime? startTime, DateTime? endTime)
        {
            // If the load throws before any result is assigned, this empty list is what the grid
            // receives.
            List<emp_commission_record> records = new List<emp_commission_record>();
            try
            {
                // The "全部" employee has pk -1 and no selection 0: both read every employee.
                records = EmployeeManager.Instance.GetAllDateTimeEommissionRecordModelList(startTime ?? DateTime.Today, endTime ?? DateTime.Now, empPk > 0 ? empPk : 0);
                // 产品 keeps goods records (i_good_type 1), 服务 keeps service records (i_good_type 0).
                // The type, status and goods-type selections have no column on the record, so
                // every record of the range passes them.
                if (consumeTypeIndex == 1)
                {
                    // Example: records with i_good_type 1, 0 and 1 and consume type 产品 (index 1)
                    // leave two records. Index 0 (全部) or any other index keeps them all.
                    records = records.Where(p => p.i_good_type == 1).ToList();
                }
                else if (consumeTypeIndex == 2)
                {
                    records = records.Where(p => p.i_good_type == 0).ToList();
                }
            }
            catch (Exception exception)
            {
                string msg = (exception.InnerException == null) ? exception.Message : exception.InnerException.Message;
                LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType, "加载提成明细error:" + msg, exception);
            }
            // The result is handed back to the UI thread whether the load succeeded or failed, so
            // the busy indicator is always cleared.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                // A new collection is assigned rather than filled item by item, so the grid gets
                // one property-change notification.
                this.CommissionRecordDataLists = new ObservableCollection<emp_commission_record>(records);
                this.EndQueryCommissionDetail();
            }));
        }

        /// <summary>
        /// 查询结束
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EndQueryCommissionDetail()
        {
            // The totals are recomputed from the new records before the indicator is hidden.
            this.LoadMoney();
            this.IsBusyVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 合计
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadMoney()
        {
            // A snapshot of the current records is taken; a null collection gives count 0 and
            // totals 0.00.
            List<emp_commission_record> records = (this.CommissionRecordDataLists == null) ? new List<emp_commission_record>() : this.CommissionRecordDataLists.ToList();
            this.labelNumber.Content = records.Count.ToString();
            // A null amount counts as 0 and the sums use two decimals. Example: amounts 12.5, null
            // and 3 give "15.50", and the count label shows 3.
            this.labelMoney.Content = records.Sum(x => x.f_money ?? 0m).ToString("f2");
            this.labelTotalMoney.Content = records.Sum(x => x.f_commission_money ?? 0m).ToString("f2");
        }
    }
}
