/*
 * Code-behind for a WPF window that edits per-service-item commission settings for either one
 * employee or one duty, depending on whether TabControlType is at index 0 or 1. On load, base data
 * is queued onto the dispatcher. After that, choosing a duty, employee, service type, tab or
 * search text all lead to LoadServeData, which rebuilds EmployeeItemDataLists from stored
 * commission rows, or from the item's defaults where no row is stored. Edits to the selected row
 * go through UpdateData, which inserts or updates that row, logs each changed field and notifies
 * the web service. The select-all checkbox sets i_enabled on every row and saves the existing rows
 * in one transaction before a batch sync. The window is its own DataContext, so the properties
 * below feed the XAML bindings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.TextBoxs;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.VersionManager;
using VeltaVia.Modules.LogManager;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.WebManager;
using QuaviNex.Common;
using StaticVariables = VeltaVia.Modules.StaticVariables;
using ResourceManager = VeltaVia.Modules.ResourceManager;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeCommission
{
    /// <summary>
    /// 员工服务提成设置界面
    /// </summary>
    public partial class EmployeeServeCommissions
    {
        #region IsBusy
        /// <summary>
        /// Drives the busy indicator. It is set Visible before each queued load or bulk save and
        /// Collapsed when that work finishes. Like every setter in this class, it raises
        /// OnPropertyChanged with its own name so bound controls refresh.
        /// </summary>
        private Visibility isbusyVisibility;
        public Visibility IsBusyVisibility { get => isbusyVisibility; set { isbusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); } }
        #endregion IsBusy

        #region 员工信息
        /// <summary>
        /// 绑定员工信息 
        /// </summary>
        public emp_staff_info selectEmployeeData;

        /// <summary>
        /// The employee whose commissions are shown while the employee tab (index 0) is active.
        /// LoadServeData returns early while it is null on that tab. LoadServeParam and
        /// UpdateAllCommissions read its pk, v_name and v_no.
        /// </summary>
        public emp_staff_info SelectEmployeeData
        {
            get { return selectEmployeeData; }
            set { selectEmployeeData = value; OnPropertyChanged("SelectEmployeeData"); }
        }

        private List<emp_staff_info> employeeDataLists;

        /// <summary>
        /// Replaced as a whole by ComboxDuty_SelectionChanged each time the duty combo changes, so
        /// it always holds the employees of the chosen duty pk.
        /// </summary>
        public List<emp_staff_info> EmployeeDataLists
        {
            get { return employeeDataLists; }
            set { employeeDataLists = value; OnPropertyChanged("EmployeeDataLists"); }
        }

        public base_duty_info selectDutyData;
        /// <summary>
        /// The duty whose commissions are shown when the tab index is not 0.
        /// TabControlType_SelectionChanged does nothing while it is null, and LoadServeData checks
        /// it again on the duty tab.
        /// </summary>
        public base_duty_info SelectDutyData
        {
            get { return selectDutyData; }
            set { selectDutyData = value; OnPropertyChanged("SelectDutyData"); }
        }

        /// <summary>
        /// 下拉框值
        /// </summary>
        public List<base_duty_info> dutyDataLists;
        /// <summary>
        /// Loaded once in LoadBaseData. InitSwitchControls appends these entries after the
        /// all-staff entry, so this list must be filled before that call.
        /// </summary>
        public List<base_duty_info> DutyDataLists
        {
            get { return dutyDataLists; }
            set { dutyDataLists = value; OnPropertyChanged("DutyDataLists"); }
        }
        #endregion 员工信息

        #region 部门信息
        public List<base_duty_info> cmbDutyDataList;
        /// <summary>
        /// Items of the duty combo. The first entry is always the all-staff entry with pk 0 that
        /// InitSwitchControls adds, followed by the real duties.
        /// </summary>
        public List<base_duty_info> CmbDutyDataList
        {
            get { return cmbDutyDataList; }
            set { cmbDutyDataList = value; OnPropertyChanged("CmbDutyDataList"); }
        }
        public base_duty_info cmbDutyData;
        /// <summary>
        /// The duty combo's selection. Its pk is the argument to the employee query, so choosing
        /// the all-staff entry queries with pk 0.
        /// </summary>
        public base_duty_info CmbDutyData
        {
            get { return cmbDutyData; }
            set { cmbDutyData = value; OnPropertyChanged("CmbDutyData"); }
        }

        #endregion 部门信息

        #region 服务类型
        /// <summary>
        /// 绑定商品大类
        /// </summary>
        public List<base_goods_type> cmbServeDataList;
        /// <summary>
        /// Service types, sorted by v_no. The selected type's v_no is the key LoadServeItems passes
        /// to the item query.
        /// </summary>
        public List<base_goods_type> CmbServeDataList
        {
            get { return cmbServeDataList; }
            set { cmbServeDataList = value; OnPropertyChanged("CmbServeDataList"); }
        }
        public base_goods_type cmbServeData;
        /// <summary>
        /// Selected service type. LoadServeData does nothing while it is null, which keeps
        /// LoadServeItems from reading v_no on a null object.
        /// </summary>
        public base_goods_type CmbServeData
        {
            get { return cmbServeData; }
            set { cmbServeData = value; OnPropertyChanged("CmbServeData"); }
        }
        #endregion 服务类型

        #region 执行项目信息
        public emp_goods_push_money selectServeData;
        /// <summary>
        /// The commission row currently selected in the grid, and the only row UpdateData writes.
        /// When it is null, UpdateData and the per-row handlers return without saving.
        /// CheckBoxAllSelected_Click relies on this when it clears it.
        /// </summary>
        public emp_goods_push_money SelectServeData
        {
            get { return selectServeData; }
            set { selectServeData = value; OnPropertyChanged("SelectServeData"); }
        }
        /// <summary>
        /// First filled with all service items by InitComboxKind. Each LoadServeItems call then
        /// overwrites it with the items of the selected type, after search filtering.
        /// </summary>
        public List<base_server_item_info> ServeDataLists;

        public ObservableCollection<emp_goods_push_money> employeeItemDataLists;
        /// <summary>
        /// One commission row per listed service item. LoadServeParam builds a new collection on
        /// every load, and UpdateRecordListEnabled replaces it again after a bulk save so the grid
        /// rebinds.
        /// </summary>
        public ObservableCollection<emp_goods_push_money> EmployeeItemDataLists { get => employeeItemDataLists; set { employeeItemDataLists = value; OnPropertyChanged("EmployeeItemDataLists"); } }


        private bool isCheckAll = false;
        /// <summary>
        /// True when no row has i_enabled equal to 0. CheckBoxAllSelected_Click reads it as the
        /// target state for every row, and UpdateAllCommissions sends it as the batch enabled flag.
        /// </summary>
        public bool IsCheckAll { get => isCheckAll; set { isCheckAll = value; OnPropertyChanged("IsCheckAll"); } }

        #endregion 执行项目信息

        private List<emp_staff_info> employeeInfoList;

        /// <summary>
        /// 服务提成是否区分划卡
        /// </summary>
        private int commissionDivideCard;

        /// <summary>
        /// 成本提成是否区分划卡
        /// </summary>
        private int costCommissionDivideCard;

        /// <summary>
        /// ScrollViewers taken from the two grids' templates in Window_Loaded. The scroll handlers
        /// copy the vertical offset from each one to the other.
        /// </summary>
        private ScrollViewer zenrarenDataGridServeScroll;
        private ScrollViewer zenrarenDataGridServerCommissionScroll;

        #region 页面数据初始化

        /// <summary>
        /// Collections and flags are reset before InitializeComponent. DataContext is set to the
        /// window itself, so bindings resolve against the properties above.
        /// </summary>
        public EmployeeServeCommissions()
        {
            employeeInfoList = new List<emp_staff_info>();
            ServeDataLists = null;
            commissionDivideCard = 0;
            costCommissionDivideCard = 0;
            InitializeComponent();
            this.DataContext = this;
        }

        /// <summary>
        /// Shows the busy state, starts the queued base-data load, wires the scroll sync between
        /// the two grids and then applies the employee-or-duty tab setting. Because LoadBaseData is
        /// posted to the dispatcher at Background priority, it runs after this handler returns, so
        /// InitSetContendColumn sees the settings as they were cached before LoadBaseData refreshes
        /// them.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                IsBusyVisibility = Visibility.Visible;
                // Load runs on a pool thread only to post LoadBaseData back to the UI thread.
                Task.Factory.StartNew(new Action(Load));

                //zenrarenDataGridServe zenrarenDataGridServeCommission 同时滚动
                zenrarenDataGridServeScroll = VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(zenrarenDataGridServe, 0), 0) as ScrollViewer;
                // Assumes the first visual child of the grid's first visual child is a
                // ScrollViewer. If the template differs, the as-cast yields null, the next line
                // throws, and the catch below logs the exception; InitSetContendColumn is then
                // skipped.
                zenrarenDataGridServerCommissionScroll = VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(ZenrarenDataGridServeCommission, 0), 0) as ScrollViewer;

                // Each grid mirrors the other's vertical offset, so scrolling either grid keeps
                // the item rows and the commission rows aligned.
                zenrarenDataGridServeScroll.ScrollChanged += dataGridServeDetailScroll_ScrollChanged;
                zenrarenDataGridServerCommissionScroll.ScrollChanged += dataGridServeCommissionScroll_ScrollChanged;

                // 根据参数设置显示员工或部门提成
                InitSetContendColumn();
            }
            catch (Exception ex)
            {
                // Only one level of InnerException is unwrapped. Its message is preferred because
                // outer exceptions often only wrap the real cause.
                string exceptionMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;

                QuaviNex.Log.LogHelper.WriteErrorLog(GetType(), "ERROR-GLOBAL：" + exceptionMessage, ex);
            }

        }

        /// <summary>
        /// Every control touched by LoadBaseData belongs to the UI thread, so the work is
        /// marshalled back through the dispatcher rather than run on the pool thread.
        /// </summary>
        private void Load()
        {
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(LoadBaseData));
        }

        /// <summary>
        /// 加载部门、服务类型等基础数据
        /// </summary>
        private void LoadBaseData()
        {
            // Settings are refreshed and applied to column visibility first. SetPermissions runs
            // at the end and can collapse copy columns shown here, so the version rules take
            // precedence over the settings.
            HideColumnForConfigSetting();

            // Duties must be loaded before InitSwitchControls, which copies them into the duty
            // combo.
            DutyDataLists = DutyManager.Instance.GetDutyInfoModelList();
            // Selects the first duty row and focuses the duty grid so that a duty is active for
            // the duty tab.
            zenrarenDataGridDuty.SelectedIndex = 0;
            zenrarenDataGridDuty.Focus();

            // The duty combo is filled before the service types. Selecting a service type triggers
            // LoadServeData, which needs an employee or duty to already be chosen.
            InitSwitchControls();
            InitComboxKind();

            // Hides the busy indicator even if the combo setup above logged an error, since both
            // init methods catch their own exceptions.
            IsBusyVisibility = Visibility.Collapsed;

            SetPermissions();
        }

        // 同步两个datagrid的滚动事件
        private void dataGridServeDetailScroll_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // ScrollChanged only fires when an offset actually changes. After the second grid
            // reaches the same offset, its handler writes back an unchanged value and the pair
            // settles.
            zenrarenDataGridServerCommissionScroll.ScrollToVerticalOffset(zenrarenDataGridServeScroll.VerticalOffset);
        }
        private void dataGridServeCommissionScroll_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            zenrarenDataGridServeScroll.ScrollToVerticalOffset(zenrarenDataGridServerCommissionScroll.VerticalOffset);
        }
        /// <summary>
        /// 读取参数设置中的提内容，并根据设置修改提成计算方式
        /// </summary>
        private void HideColumnForConfigSetting()
        {
            // Pulls the current staff settings from the database before reading them, so a setting
            // changed elsewhere takes effect when this window loads.
            EmployeeParameterSetting.UpdateStaffManagerParameterSettingFromDatabase();

            // A missing setting leaves the field at 0, which selects the no-split columns. A
            // non-numeric value makes int.Parse throw out of LoadBaseData.
            string staffItemCommissionsSetting = EmployeeParameterSetting.GetStaffManagerSettingForKey(EmployeeParameterSetting.i_staff_commission_differentiate_divide_card);
            if (staffItemCommissionsSetting != null)
                commissionDivideCard = int.Parse(staffItemCommissionsSetting);

            string staffItemCostCommissionsSetting = EmployeeParameterSetting.GetStaffManagerSettingForKey(EmployeeParameterSetting.i_staff_commission_cost_differentiate_divide_card);
            if (staffItemCostCommissionsSetting != null)
                costCommissionDivideCard = int.Parse(staffItemCostCommissionsSetting);

            // Only the value 1 shows the copy column for the card-split cost commission. Any other
            // value, such as 0 or 2, shows the no-split copy column instead.
            if (costCommissionDivideCard == 1)
            {
                ZenrarenGridNoAssignCopyServiceCommissionToColumn.Visibility = Visibility.Collapsed;
                ZenrarenGridCopyServiceCommissionToColumn.Visibility = Visibility.Visible;
            }
            else
            {
                ZenrarenGridNoAssignCopyServiceCommissionToColumn.Visibility = Visibility.Visible;
                ZenrarenGridCopyServiceCommissionToColumn.Visibility = Visibility.Collapsed;
            }
            // Same switch for the service commission itself: 1 shows the card-split column and
            // hides the single no-split column.
            if (commissionDivideCard == 1)
            {
                ZenrarenGridIsAssignCopyServiceCommissionToColumn.Visibility = Visibility.Visible;
                ZenrarenGridNoAssignServiceCommissionColumn.Visibility = Visibility.Collapsed;
            }
            else
            {
                ZenrarenGridIsAssignCopyServiceCommissionToColumn.Visibility = Visibility.Collapsed;
                ZenrarenGridNoAssignServiceCommissionColumn.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Builds the duty combo list: a synthetic all-staff entry first, then every loaded duty.
        /// Failures are logged rather than thrown, so LoadBaseData continues.
        /// </summary>
        private void InitSwitchControls()
        {
            QuaviNex.Log.LogHelper.WriteInfoLog(GetType(), "员工BASE数据绑定-----开始");

            try
            {
                CmbDutyDataList = new List<base_duty_info>();

                // 添加一个全员默认数据
                base_duty_info whole = new base_duty_info()
                {
                    pk = 0,
                    v_name = "全员",
                    v_no = "-1"
                };
                // The synthetic entry uses pk 0 and v_no "-1", so it never matches a real duty
                // record.
                CmbDutyDataList.Add(whole);
                // Index 0 is the all-staff entry. When ComboxDuty_SelectionChanged handles it, the
                // employee query receives duty pk 0.
                comoboxDutyList.SelectedIndex = 0;

                // 添加部门数据
                if (this.dutyDataLists != null)
                    CmbDutyDataList.AddRange(this.dutyDataLists);
            }
            catch (Exception ex)
            {
                string exceptionMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;

                QuaviNex.Log.LogHelper.WriteErrorLog(GetType(), "ERROR-GLOBAL：" + exceptionMessage, ex);
            }

            QuaviNex.Log.LogHelper.WriteInfoLog(GetType(), "员工BASE数据绑定-----结束");
        }

        /// <summary>
        /// Reloads employees for the chosen duty and selects the first one, which in turn loads
        /// that employee's commission rows.
        /// </summary>
        private void ComboxDuty_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No duty selected means nothing to query, so the current employee list is kept.
            if (CmbDutyData == null) return;
            
            // 重新绑定员工
            EmployeeDataLists = EmployeeManager.Instance.GetEmployeeInfoModelLists(CmbDutyData.pk);

            // Selecting the first employee raises ZenrarenDataGridEx_SelectionChanged, which loads
            // that employee's item commissions.
            zenrarenDataGrid.SelectedIndex = 0;
            // Moves focus to the employee grid after the selection, so keyboard navigation
            // continues there.
            zenrarenDataGrid.Focus();

            // SelectionChanged is a bubbling routed event. Marking it handled keeps this combo's
            // change from reaching SelectionChanged handlers on ancestor elements.
            e.Handled = true;
        }

        /// <summary>
        /// Loads service types sorted by v_no and all service items. Selecting the first type
        /// starts the first commission load through ComboxKind_SelectionChanged.
        /// </summary>
        private void InitComboxKind()
        {
            QuaviNex.Log.LogHelper.WriteInfoLog(GetType(), "员工BASE服务数据绑定-----开始");

            try
            {
                CmbServeDataList = new List<base_goods_type>();

                // The first assignment above is immediately replaced by this query result, which
                // is ordered by v_no so that index 0 is the lowest-numbered type.
                CmbServeDataList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetTypeModelList(0).OrderBy(e => e.v_no).ToList();

                if (CmbServeDataList == null && CmbServeDataList.Count == 0)
                    return;

                // Choosing index 0 raises ComboxKind_SelectionChanged. It loads rows only if an
                // employee or duty is already selected for the active tab.
                comoboxServerKind.SelectedIndex = 0;

                // 进行服务搜索
                ServeDataLists = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModelList().OrderBy(e => e.v_no).ToList();

            }
            catch (Exception ex)
            {
                string exceptionMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;

                QuaviNex.Log.LogHelper.WriteErrorLog(GetType(), "ERROR-GLOBAL：" + exceptionMessage, ex);
            }

            QuaviNex.Log.LogHelper.WriteInfoLog(GetType(), "员工BASE服务数据绑定-----结束");
        }

        #endregion

        #region 服务类型改变执行项目搜索
        /// <summary>
        /// Any change of service type reloads the item list and its commission rows.
        /// </summary>
        private void ComboxKind_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 查询服务
            LoadServeData();
        }
        /// <summary>
        /// Common entry point for every reload. It checks that a service type is chosen, and that
        /// an employee (tab 0) or a duty (other tabs) is selected, then queues LoadServeItems. When
        /// a check fails, it returns without showing the busy indicator, and the grid keeps its
        /// previous rows.
        /// </summary>
        private void LoadServeData()
        {
            if (CmbServeData == null)
                return;

            if (TabControlType.SelectedIndex == 0)
            {
                if (SelectEmployeeData == null)
                    return;
            }
            else
            {
                if (SelectDutyData == null)
                    return;
            }

            IsBusyVisibility = Visibility.Visible;
            // The same pool-thread-then-dispatcher pattern as Load. LoadServeItems therefore runs
            // on the UI thread after pending input and rendering work.
            Task.Factory.StartNew(new Action(LoadingData));
        }

        /// <summary>
        /// Exists only to post LoadServeItems to the dispatcher at Background priority.
        /// </summary>
        private void LoadingData()
        {
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(LoadServeItems));
        }

        /// <summary>
        /// 按服务类型与搜索内容查询执行项目
        /// </summary>
        private void LoadServeItems()
        {
            // Items are queried by the selected type's v_no on every call, so a new search always
            // starts from the full list of that type.
            ServeDataLists = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServerItemModelList(CmbServeData.v_no);

            // For example, typing "ab" searches for "AB". It matches a short code of "XABC" but
            // not one of "xabc". Empty or whitespace-only text skips the filter.
            if (ServeDataLists != null && !string.IsNullOrEmpty(zenrarenTextBoxExSearch.Text.Trim()))
            {
                // The entered text is upper-cased, but the short code is not, so matching relies
                // on short codes being stored in upper case. Contains is ordinal and
                // case-sensitive. An item with no short code does not match.
                ServeDataLists = ServeDataLists.Where(m => m.v_short_code != null && m.v_short_code.Contains(zenrarenTextBoxExSearch.Text.ToUpper())).ToList();
            }

            // A null result hides the busy indicator and leaves the previous rows in the grid.
            if (ServeDataLists == null)
            {
                IsBusyVisibility = Visibility.Collapsed;
                return;
            }

            // An empty list still goes through LoadServeParam. It produces an empty grid, and
            // IsCheckAll becomes true because no row has i_enabled equal to 0.
            LoadServeParam(ServeDataLists);
            IsBusyVisibility = Visibility.Collapsed;
        }

        #endregion 服务类型改变执行项目搜索

        #region 执行项目改变
        /// <summary>
        /// 存储数据
        /// </summary>
        /// <param name="e"></param>
        private void LoadServeParam(List<base_server_item_info> e)
        {
            // For each service item, looks up the stored commission row by (tab index as model
            // type, item type 0, owner pk, item pk). If none exists, it builds an unsaved row from
            // the item's defaults. Rows built here are not stored until UpdateData or
            // CheckBoxAllSelected_Click writes them.
            QuaviNex.Log.LogHelper.WriteInfoLog(GetType(), "绑定服务提成数据-----开始");

            try
            {
                // 绑定提成数据列表
                EmployeeItemDataLists = new ObservableCollection<emp_goods_push_money>();

                emp_goods_push_money model = null;
                foreach (base_server_item_info i in e)
                {
                    // The tab index doubles as the model type: 0 queries by the selected
                    // employee's pk, any other index by the selected duty's pk.
                    if (TabControlType.SelectedIndex == 0)
                    {
                        model = EmployeeManager.Instance.GetItemPushMoneyModels(TabControlType.SelectedIndex, 0, SelectEmployeeData.pk, i.pk);
                    }
                    else
                    {
                        model = EmployeeManager.Instance.GetItemPushMoneyModels(TabControlType.SelectedIndex, 0, SelectDutyData.pk, i.pk);
                    }

                    // 查询是否存在对应的提成内容，若不存在，按服务项目的默认参数初始化
                    if (model == null)
                    {
                        // A new row takes its item and owner identity from the current item and
                        // selection. It starts enabled (i_enabled 1), so a list of only new rows
                        // shows select-all as checked.
                        model = new emp_goods_push_money();
                        model.i_item_type = 0;
                        model.v_item_no = i.v_no;
                        model.v_item_name = i.v_name;
                        model.v_item_short_code = i.v_short_code;
                        model.i_item_pk = i.pk;

                        model.i_model_type = TabControlType.SelectedIndex;
                        model.i_enabled = 1;

                        if (TabControlType.SelectedIndex == 0)
                        {
                            model.i_model_pk = SelectEmployeeData.pk;
                            model.v_model_name = SelectEmployeeData.v_name;
                        }
                        else
                        {
                            model.i_model_pk = SelectDutyData.pk;
                            model.v_model_name = SelectDutyData.v_name;
                        }

                        // Each default is copied twice, once into the plain fields and once into
                        // the hk_ fields, so both variants start identical. The item's type
                        // decides which field gets the value.
                        model.i_cbqtc_type = i.i_purchase_type;

                        model.i_hk_cbqtc_type = i.i_purchase_type;
                        // A type of 0 puts the value into the money fields and zeroes the rato
                        // fields; any other type does the reverse. For example, i_purchase_type 0
                        // with f_purchase_price 30 gives f_cbqtc_money 30 and f_cbqtc_rato 0. With
                        // type 1 and price 30 it gives f_cbqtc_money 0 and f_cbqtc_rato 30.
                        if (model.i_cbqtc_type == 0)
                        {
                            model.f_cbqtc_money = i.f_purchase_price;
                            model.f_hk_cbqtc_money = i.f_purchase_price;

                            model.f_cbqtc_rato = 0m;
                            model.f_hk_cbqtc_rato = 0m;
                        }
                        else
                        {
                            model.f_cbqtc_money = 0m;
                            model.f_hk_cbqtc_money = 0m;

                            model.f_cbqtc_rato = i.f_purchase_price;
                            model.f_hk_cbqtc_rato = i.f_purchase_price;
                        }

                        // Same money-or-rato split, driven by i_fzdktc_type and f_fzdktc_params.
                        model.i_fzdktc_type = i.i_fzdktc_type;
                        model.i_hk_fzdktc_type = i.i_fzdktc_type;

                        if (model.i_fzdktc_type == 0)
                        {
                            model.f_fzdktc_money = i.f_fzdktc_params;
                            model.f_hk_fzdktc_money = i.f_fzdktc_params;

                            model.f_fzdktc_rato = 0m;
                            model.f_hk_fzdktc_rato = 0m;
                        }
                        else
                        {
                            model.f_fzdktc_money = 0m;
                            model.f_hk_fzdktc_money = 0m;

                            model.f_fzdktc_rato = i.f_fzdktc_params;
                            model.f_hk_fzdktc_rato = i.f_fzdktc_params;
                        }

                        // Same money-or-rato split for the zdktc fields, from i_zdktc_type and
                        // f_zdktc_params.
                        model.i_zdktc_type = i.i_zdktc_type;
                        model.i_hk_zdktc_type = i.i_zdktc_type;

                        if (model.i_zdktc_type == 0)
                        {
                            model.f_zdktc_money = i.f_zdktc_params;
                            model.f_hk_zdktc_money = i.f_zdktc_params;

                            model.f_zdktc_rato = 0m;
                            model.f_hk_zdktc_rato = 0m;
                        }
                        else
                        {
                            model.f_zdktc_money = 0m;
                            model.f_hk_zdktc_money = 0m;

                            model.f_zdktc_rato = i.f_zdktc_params;
                            model.f_hk_zdktc_rato = i.f_zdktc_params;
                        }

                        // The jbtc fields take their defaults from the item's overtime type and
                        // parameters, using the same split.
                        model.i_jbtc_type = i.i_overtime_tc_type;
                        model.i_hk_jbtc_type = i.i_overtime_tc_type;
                        if (model.i_jbtc_type == 0)
                        {
                            model.f_jbtc_money = i.f_overtime_params;
                            model.f_hk_jbtc_money = i.f_overtime_params;

                            model.f_jbtc_rato = 0m;
                            model.f_hk_jbtc_rato = 0m;
                        }
                        else
                        {
                            model.f_jbtc_money = 0m;
                            model.f_hk_jbtc_money = 0m;

                            model.f_jbtc_rato = i.f_overtime_params;
                            model.f_hk_jbtc_rato = i.f_overtime_params;
                        }
                    }
                    else
                    {
                        // For a stored row, only the display names are refreshed from the current
                        // item and owner. Nothing is written back here.
                        model.v_item_name = i.v_name;
                        model.v_item_short_code = i.v_short_code;

                        // The branch follows the row's own stored i_model_type, not the tab index.
                        // The query above already matched the row by the tab index.
                        if (model.i_model_type == 0)
                        {
                            model.v_model_name = SelectEmployeeData.v_name;
                        }
                        else
                        {
                            model.v_model_name = SelectDutyData.v_name;
                        }
                    }


                    // Rows are added in the order of the item list, which keeps them aligned with
                    // the item grid whose scrolling is mirrored.
                    EmployeeItemDataLists.Add(model);
                }

                // Select-all is checked only when every row is enabled. For example, rows with
                // i_enabled 1, 1, 0 give IsCheckAll false.
                if (EmployeeItemDataLists != null)
                {
                    var v = EmployeeItemDataLists.Where(m => m.i_enabled == 0).FirstOrDefault();

                    if (v == null)
                    {
                        IsCheckAll = true;
                    }
                    else
                    {
                        IsCheckAll = false;
                    }
                }
                else
                {
                    IsCheckAll = false;
                }
            }
            catch (Exception ex)
            {
                // If one lookup throws, the rows added so far stay in the grid and IsCheckAll is
                // not recomputed.
                string exceptionMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;

                QuaviNex.Log.LogHelper.WriteErrorLog(GetType(), "ERROR-GLOBAL：" + exceptionMessage, ex);
            }

            QuaviNex.Log.LogHelper.WriteInfoLog(GetType(), "绑定服务提成数据-----结束");
        }

        /// <summary>
        /// Only the decimal text boxes trigger a save when they lose focus. Other senders are
        /// ignored.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var ab = sender as ZenrarenDecmalTextBoxEx;

            if (ab == null) return;

            UpdateData();
        }

        /// <summary>
        /// Saves the selected row. The stored row fetched by pk gives the old values for the change
        /// log. The lookup by model type, model pk and item pk decides between insert and update.
        /// The .Value reads require i_model_type, i_model_pk and i_item_pk to be set, which
        /// LoadServeParam does for new rows.
        /// </summary>
        private void UpdateData()
        {
            if (SelectServeData == null)
                return;
            var original = EmployeeManager.Instance.GetItemPushMoneyModel(SelectServeData.pk);

            var update = EmployeeManager.Instance.GetItemPushMoneyModels(SelectServeData.i_model_type.Value, 0, SelectServeData.i_model_pk.Value, SelectServeData.i_item_pk.Value);

            // No stored row for this owner and item: the in-memory row is inserted, and the web
            // service is told its pk.
            if (update == null)
            {
                EmployeeManager.Instance.AddItemPushMoney(SelectServeData);

                WebServiceManager.Instance.UpdateEmpServerCommission(SelectServeData.pk.ToString());
            }
            else
            {
                // The stored values are compared with the edited row before the update is written,
                // so each changed field produces one log entry.
                UpdateRecord(original, SelectServeData);

                EmployeeManager.Instance.UpdateItemPushMoney(SelectServeData);

                WebServiceManager.Instance.UpdateEmpServerCommission(SelectServeData.pk.ToString());
            }
        }

        /// <summary>
        /// 对比提成发次数变更项
        /// </summary>
        /// <param name="original"></param>
        private void UpdateRecord(emp_goods_push_money original, emp_goods_push_money update)
        {
            // Nothing is logged when either row is missing, for example when the row being edited
            // has never been saved.
            if (original == null || update == null)
                return;

            // 日志中的对象按当前页签取员工或部门
            var logTarget = TabControlType.SelectedIndex == 0 ? new { this.SelectEmployeeData.v_no, this.SelectEmployeeData.v_name } : new { this.SelectDutyData.v_no, this.SelectDutyData.v_name };

            #region 展示卡
            // Each category below compares three fields, the type, the rato and the money, and
            // writes one UPDATE log entry per field that differs. Type 1 prints as "rato" and any
            // other value as "money". For example, a change from type 0 to type 1 records "money"
            // as the old value and "rato" as the new one.
            if (original.i_zdktc_type != update.i_zdktc_type)
            {
                string oldResource = original.i_zdktc_type == 1 ? "rato" : "money";
                string newResource = update.i_zdktc_type == 1 ? "rato" : "money";

                // The entry records the current user's name and number, the employee or duty
                // chosen by the tab, the item name and the category label taken from the language
                // resources.
                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} {5} 提成为 {6} 【原提成分配参数由{7}变为{8}】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, ResourceManager.LanauageManager.GetStringByKey("showcard", "展示卡"), oldResource, ResourceManager.LanauageManager.GetStringByKey("showcard", "展示卡"), newResource);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            // The rato and money fields are compared independently. Switching a type and changing
            // its value in one edit therefore writes two or three separate entries.
            if (original.f_zdktc_rato != update.f_zdktc_rato)
            {
                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} {5} 提成为 {6} 【原提成比例由{7}%变为{8}%】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, ResourceManager.LanauageManager.GetStringByKey("showcard", "展示卡"), original.f_zdktc_rato, ResourceManager.LanauageManager.GetStringByKey("showcard", "展示卡"), update.f_zdktc_rato);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            if (original.f_zdktc_money != update.f_zdktc_money)
            {
                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} {5} 提成为 {6} 【原提成金额由{7}%变为{8}%】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, ResourceManager.LanauageManager.GetStringByKey("showcard", "展示卡"), original.f_zdktc_money, ResourceManager.LanauageManager.GetStringByKey("showcard", "展示卡"), update.f_zdktc_money);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            #endregion 展示卡

            #region 项目方分配
            // Same three checks for the fzdktc fields. The label comes from the "itemside"
            // resource key, with a fallback text when the key is missing.
            if (original.i_fzdktc_type != update.i_fzdktc_type)
            {
                string oldResource = original.i_fzdktc_type == 1 ? "rato" : "money";
                string newResource = update.i_fzdktc_type == 1 ? "rato" : "money";

                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} {5} 提成为 {6} 【原提成分配参数由{7}变为{8}】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, ResourceManager.LanauageManager.GetStringByKey("itemside", "项目方"), oldResource, ResourceManager.LanauageManager.GetStringByKey("itemside", "项目方"), newResource);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            if (original.f_fzdktc_rato != update.f_fzdktc_rato)
            {
                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} {5} 提成为 {6} 【原提成比例由{7}%变为{8}%】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, ResourceManager.LanauageManager.GetStringByKey("itemside", "项目方"), original.f_fzdktc_rato, ResourceManager.LanauageManager.GetStringByKey("itemside", "项目方"), update.f_fzdktc_rato);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            if (original.f_fzdktc_money != update.f_fzdktc_money)
            {
                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} {5} 提成为 {6} 【原提成金额由{7}%变为{8}%】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, ResourceManager.LanauageManager.GetStringByKey("itemside", "项目方"), original.f_fzdktc_money, ResourceManager.LanauageManager.GetStringByKey("itemside", "项目方"), update.f_fzdktc_money);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            #endregion 项目方分配

            #region 计次提成
            // The jbtc, call, select and addbell categories use fixed Chinese labels rather than
            // resource keys.
            if (original.i_jbtc_type != update.i_jbtc_type)
            {
                string oldResource = original.i_jbtc_type == 1 ? "rato" : "money";
                string newResource = update.i_jbtc_type == 1 ? "rato" : "money";

                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} {5} 提成为 {6} 【原提成分配参数由{7}变为{8}】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, "次", oldResource, "次", newResource);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            if (original.f_jbtc_rato != update.f_jbtc_rato)
            {
                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} {5} 提成为 {6} 【原提成比例由{7}%变为{8}%】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, "次", original.f_jbtc_rato, "次", update.f_jbtc_rato);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            if (original.f_jbtc_money != update.f_jbtc_money)
            {
                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} {5} 提成为 {6} 【原提成金额由{7}%变为{8}%】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, "次", original.f_jbtc_money, "次", update.f_jbtc_money);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            #endregion 计次提成

            #region 呼叫
            // The call fields are compared here. LoadServeParam does not set them for new rows, so
            // they carry whatever values the row model holds.
            if (original.i_call_type != update.i_call_type)
            {
                string oldResource = original.i_call_type == 1 ? "rato" : "money";
                string newResource = update.i_call_type == 1 ? "rato" : "money";

                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} {5} 提成为 {6} 【原提成分配参数由{7}变为{8}】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, "呼叫", oldResource, "呼叫", newResource);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            if (original.f_call_rato != update.f_call_rato)
            {
                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} {5} 提成为 {6} 【原提成比例由{7}%变为{8}%】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, "呼叫", original.f_call_rato, "呼叫", update.f_call_rato);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            if (original.f_call_money != update.f_call_money)
            {
                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} {5} 提成为 {6} 【原提成金额由{7}%变为{8}%】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, "呼叫", original.f_call_money, "呼叫", update.f_call_money);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            #endregion 呼叫

            #region 点钟
            // The select category follows the same three-field pattern.
            if (original.i_select_type != update.i_select_type)
            {
                string oldResource = original.i_select_type == 1 ? "rato" : "money";
                string newResource = update.i_select_type == 1 ? "rato" : "money";

                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} {5} 提成为 {6} 【原提成分配参数由{7}变为{8}】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, "点钟", oldResource, "点钟", newResource);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            if (original.f_select_rato != update.f_select_rato)
            {
                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} {5} 提成为 {6} 【原提成比例由{7}%变为{8}%】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, "点钟", original.f_select_rato, "点钟", update.f_select_rato);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            if (original.f_select_money != update.f_select_money)
            {
                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} {5} 提成为 {6} 【原提成金额由{7}%变为{8}%】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, "点钟", original.f_select_money, "点钟", update.f_select_money);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            #endregion 点钟

            #region 加钟
            // The addbell category follows the same three-field pattern.
            if (original.i_addbell_type != update.i_addbell_type)
            {
                string oldResource = original.i_addbell_type == 1 ? "rato" : "money";
                string newResource = update.i_addbell_type == 1 ? "rato" : "money";

                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} {5} 提成为 {6} 【原提成分配参数由{7}变为{8}】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, "加钟", oldResource, "加钟", newResource);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            if (original.f_addbell_rato != update.f_addbell_rato)
            {
                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} {5} 提成为 {6} 【原提成比例由{7}%变为{8}%】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, "加钟", original.f_addbell_rato, "加钟", update.f_addbell_rato);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            if (original.f_addbell_money != update.f_addbell_money)
            {
                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} {5} 提成为 {6} 【原提成金额由{7}%变为{8}%】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, "加钟", original.f_addbell_money, "加钟", update.f_addbell_money);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            #endregion 加钟

            #region 展示卡（成本）
            // The hk_ (cost) categories repeat the six categories above with their own message
            // wording. The cbqtc fields are not compared anywhere in this method.
            if (original.i_hk_zdktc_type != update.i_hk_zdktc_type)
            {
                string oldResource = original.i_hk_zdktc_type == 1 ? "rato" : "money";
                string newResource = update.i_hk_zdktc_type == 1 ? "rato" : "money";

                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} 【原{5}成本提成分配参数由{6}变为{7}】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, ResourceManager.LanauageManager.GetStringByKey("showcard", "展示卡"), oldResource, ResourceManager.LanauageManager.GetStringByKey("showcard", "展示卡"), newResource);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            if (original.f_hk_zdktc_rato != update.f_hk_zdktc_rato)
            {
                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} 【原{5}成本提成比例由{6}%变为{7}%】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, ResourceManager.LanauageManager.GetStringByKey("showcard", "展示卡"), original.f_hk_zdktc_rato, ResourceManager.LanauageManager.GetStringByKey("showcard", "展示卡"), update.f_hk_zdktc_rato);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            if (original.f_hk_zdktc_money != update.f_hk_zdktc_money)
            {
                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} 【原{5}成本提成金额由{6}%变为{7}%】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, ResourceManager.LanauageManager.GetStringByKey("showcard", "展示卡"), original.f_hk_zdktc_money, ResourceManager.LanauageManager.GetStringByKey("showcard", "展示卡"), update.f_hk_zdktc_money);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            #endregion 展示卡

            #region 项目方(成本)
            // Cost variant of the fzdktc checks, using the same "itemside" label.
            if (original.i_hk_fzdktc_type != update.i_hk_fzdktc_type)
            {
                string oldResource = original.i_hk_fzdktc_type == 1 ? "rato" : "money";
                string newResource = update.i_hk_fzdktc_type == 1 ? "rato" : "money";

                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} 【原{5}成本提成分配参数由{6}变为{7}】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, ResourceManager.LanauageManager.GetStringByKey("itemside", "项目方"), oldResource, ResourceManager.LanauageManager.GetStringByKey("itemside", "项目方"), newResource);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            if (original.f_hk_fzdktc_rato != update.f_hk_fzdktc_rato)
            {
                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} 【原{5}成本提成比例由{6}%变为{7}%】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, ResourceManager.LanauageManager.GetStringByKey("itemside", "项目方"), original.f_hk_fzdktc_rato, ResourceManager.LanauageManager.GetStringByKey("itemside", "项目方"), update.f_hk_fzdktc_rato);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            if (original.f_hk_fzdktc_money != update.f_hk_fzdktc_money)
            {
                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} 【原{5}成本提成金额由{6}%变为{7}%】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, ResourceManager.LanauageManager.GetStringByKey("itemside", "项目方"), original.f_hk_fzdktc_money, ResourceManager.LanauageManager.GetStringByKey("itemside", "项目方"), update.f_hk_fzdktc_money);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            #endregion 项目方(成本)

            #region 次(成本)
            // Cost variant of the jbtc checks.
            if (original.i_hk_jbtc_type != update.i_hk_jbtc_type)
            {
                string oldResource = original.i_hk_jbtc_type == 1 ? "rato" : "money";
                string newResource = update.i_hk_jbtc_type == 1 ? "rato" : "money";

                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} 【原{5}成本提成分配参数由{6}变为{7}】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, "次", oldResource, "次", newResource);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            if (original.f_hk_jbtc_rato != update.f_hk_jbtc_rato)
            {
                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} 【原{5}成本提成比例由{6}%变为{7}%】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, "次", original.f_hk_jbtc_rato, "次", update.f_hk_jbtc_rato);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            if (original.f_hk_jbtc_money != update.f_hk_jbtc_money)
            {
                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} 【原{5}成本提成金额由{6}%变为{7}%】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, "次", original.f_hk_jbtc_money, "次", update.f_hk_jbtc_money);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            #endregion 次(成本)

            #region 呼叫(成本)
            // Cost variant of the call checks.
            if (original.i_hk_call_type != update.i_hk_call_type)
            {
                string oldResource = original.i_hk_call_type == 1 ? "rato" : "money";
                string newResource = update.i_hk_call_type == 1 ? "rato" : "money";

                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} 【原{5}成本提成分配参数由{6}变为{7}】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, "呼叫", oldResource, "呼叫", newResource);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            if (original.f_hk_call_rato != update.f_hk_call_rato)
            {
                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} 【原{5}成本提成比例由{6}%变为{7}%】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, "呼叫", original.f_hk_call_rato, "呼叫", update.f_hk_call_rato);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            if (original.f_hk_call_money != update.f_hk_call_money)
            {
                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} 【原{5}成本提成金额由{6}%变为{7}%】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, "呼叫", original.f_hk_call_money, "呼叫", update.f_hk_call_money);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            #endregion 呼叫(成本)

            #region 点钟(成本)
            // Cost variant of the select checks.
            if (original.i_hk_select_type != update.i_hk_select_type)
            {
                string oldResource = original.i_hk_select_type == 1 ? "rato" : "money";
                string newResource = update.i_hk_select_type == 1 ? "rato" : "money";

                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} 【原{5}成本提成分配参数由{6}变为{7}】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, "点钟", oldResource, "点钟", newResource);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            if (original.f_hk_select_rato != update.f_hk_select_rato)
            {
                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} 【原{5}成本提成比例由{6}%变为{7}%】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, "点钟", original.f_hk_select_rato, "点钟", update.f_hk_select_rato);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            if (original.f_hk_select_money != update.f_hk_select_money)
            {
                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} 【原{5}成本提成金额由{6}%变为{7}%】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, "点钟", original.f_hk_select_money, "点钟", update.f_hk_select_money);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            #endregion 点钟(成本)

            #region 加钟(成本)
            // Cost variant of the addbell checks, the last category compared.
            if (original.i_hk_addbell_type != update.i_hk_addbell_type)
            {
                string oldResource = original.i_hk_addbell_type == 1 ? "rato" : "money";
                string newResource = update.i_hk_addbell_type == 1 ? "rato" : "money";

                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} 【原{5}成本提成分配参数由{6}变为{7}】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, "加钟", oldResource, "加钟", newResource);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            if (original.f_hk_addbell_rato != update.f_hk_addbell_rato)
            {
                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} 【原{5}成本提成比例由{6}%变为{7}%】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, "加钟", original.f_hk_addbell_rato, "加钟", update.f_hk_addbell_rato);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            if (original.f_hk_addbell_money != update.f_hk_addbell_money)
            {
                var log = string.Format("{0}({1}) 修改员工 {2} {3} 服务 {4} 【原{5}成本提成金额由{6}%变为{7}%】", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no, logTarget.v_no, logTarget.v_name, SelectServeData.v_item_name, "加钟", original.f_hk_addbell_money, "加钟", update.f_hk_addbell_money);

                SystemLogger.InsertLoggerToSystem(Constants.UPDATE, log);
            }
            #endregion 加钟(成本)
        }

        /// <summary>
        /// 修改分配方式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A distribution-type combo change saves the selected row immediately. When no row is
            // selected, the change stays in memory only.
            if (SelectServeData == null)
                return;
            UpdateData();
        }

        #endregion 执行项目改变


        #region 提成报表复制

        /// <summary>
        /// 复制员工提成内容~复制设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCopy_Click(object sender, RoutedEventArgs e)
        {
            // Opens a modal copy dialog owned by this window for the selected employee (tab 0) or
            // duty (tab 1), with item type 0. Any other tab index opens nothing.
            if (TabControlType.SelectedIndex == 0)
            {
                EmployeeCommissionCopy copy = new EmployeeCommissionCopy();
                copy.m_model = SelectEmployeeData;
                copy.itemType = 0;
                copy.Owner = this;
                copy.ShowDialog();

            }
            else if (TabControlType.SelectedIndex == 1)
            {
                DutyCommissionCopy copy = new DutyCommissionCopy();
                copy.m_model = selectDutyData;
                copy.itemType = 0;
                copy.Owner = this;
                copy.ShowDialog();
            }
        }
        #endregion 提成报表复制

        private void TabControlType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reloads only when a duty is selected, whichever tab becomes active. LoadServeData
            // then applies the check for the newly active tab.
            if (SelectDutyData == null)
                return;
            LoadServeData();
        }

        private void ZenrarenDataGridEx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A new employee selection reloads that employee's rows. Marking the event handled
            // stops it from bubbling to ancestor SelectionChanged handlers.
            LoadServeData();

            e.Handled = true;
        }

        /// <summary>
        /// 搜索执行项目
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenTextBoxExSearch_OnSearch(object sender, SearchEventArgs e)
        {
            // Searching reruns the full load, and LoadServeItems applies the search text to the
            // selected type's items.
            LoadServeData();
        }

        #region 全选操作
        //全选
        private void CheckBoxAllSelected_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the selected row makes UpdateData and the per-row handlers return early
            // while rows change in bulk. IsCheckAll is taken as the new state for every row: true
            // enables all rows, false disables them.
            SelectServeData = null;
            if (EmployeeItemDataLists != null && EmployeeItemDataLists.Count > 0)
            {
                List<emp_goods_push_money> addModel = new List<emp_goods_push_money>();
                List<emp_goods_push_money> updateModel = new List<emp_goods_push_money>();

                foreach (var item in EmployeeItemDataLists)
                {
                    if (!IsCheckAll)
                    {
                        item.i_enabled = 0;
                    }
                    else
                    {
                        item.i_enabled = 1;
                    }

                    // Rows with a positive pk are collected for the bulk update. All other rows
                    // are inserted here one by one, the web service is notified for each, and they
                    // are collected into addModel.
                    if (item.pk > 0)
                    {
                        updateModel.Add(item);
                        continue;
                    }

                    addModel.Add(item);

                    EmployeeManager.Instance.AddItemPushMoney(item);

                    WebServiceManager.Instance.UpdateEmpServerCommission(item.pk.ToString());
                }

                // Called only when at least one row exists, so UpdateAllCommissions can read the
                // first row's model type.
                UpdateRecordListEnabled(addModel, updateModel);
            }

        }

        /// <summary>
        /// 批量修改是否服务
        /// </summary>
        /// <param name="addModel"></param>
        /// <param name="updateModel"></param>
        private void UpdateRecordListEnabled(List<emp_goods_push_money> addModel, List<emp_goods_push_money> updateModel)
        {
            IsBusyVisibility = Visibility.Visible;
            // The pool task only posts work to the dispatcher. The database transaction, the sync
            // and the grid refresh all run on the UI thread at Background priority.
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
                    {
                        // The transaction covers only the bulk update of stored rows. Rows in
                        // addModel were inserted before it began, so a rollback here does not
                        // remove them.
                        using (var transaction = db.Database.BeginTransaction())
                        {
                            bool failed = false;
                            try
                            {
                                // Lazy loading, proxies and automatic change detection are turned
                                // off before the bulk write, so the context does no per-entity
                                // tracking work for these rows.
                                db.Configuration.LazyLoadingEnabled = false;
                                db.Configuration.ProxyCreationEnabled = false;
                                db.Configuration.AutoDetectChangesEnabled = false;
                                // Writes i_enabled and the other fields of every stored row in
                                // updateModel in one batch operation.
                                db.BulkUpdate(updateModel);
                                db.Configuration.AutoDetectChangesEnabled = false;
                                db.Configuration.ValidateOnSaveEnabled = false;
                                db.SaveChanges();
                                // The commit happens before the online sync, so the server is told
                                // about the change only once it is stored locally.
                                transaction.Commit();

                                // The online batch sync only runs after a successful commit. On
                                // failure the transaction is rolled back, nothing is sent, the
                                // error is shown and the rows are reloaded.
                                UpdateAllCommissions();
                            }
                            catch (Exception ex)
                            {
                                // On failure the local change is undone, the error is logged and
                                // shown, and failed triggers a reload below so the checkboxes
                                // match the database again.
                                transaction.Rollback();
                                failed = true;
                                string exceptionMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                                QuaviNex.Log.LogHelper.WriteErrorLog(GetType(), "ERROR-GLOBAL：" + exceptionMessage, ex);
                                MessageBoxHelper.Show("批量更新失败：" + exceptionMessage, "提示");
                            }

                            // The incoming addModel list serves only as scratch space here. It is
                            // refilled with the current rows and wrapped in a new collection so
                            // the grid rebinds to the updated i_enabled values.
                            addModel.Clear();
                            addModel.AddRange(EmployeeItemDataLists);
                            EmployeeItemDataLists = new ObservableCollection<emp_goods_push_money>(addModel);
                            IsBusyVisibility = Visibility.Collapsed;
                            // The reload runs only after a failure. On success the in-memory rows
                            // already hold the saved state.
                            if (failed) LoadServeData();
                        }
                    }
                }));
            });
        }

        private void CheckBoxItemSelected_Click(object sender, RoutedEventArgs e)
        {
            // A single row's checkbox saves that row through UpdateData. IsCheckAll is not
            // recomputed here.
            if (SelectServeData == null)
                return;
            UpdateData();
        }

        private void GridView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection change in this grid reruns the load for the active tab. Marking the
            // event handled stops it from reaching ancestor handlers.
            LoadServeData();

            e.Handled = true;
        }
        #endregion 全选操作

        private void SetPermissions()
        {
            // Version2 and Version4 hide both copy-commission columns, whatever the settings
            // chose. All other versions keep the visibility set by HideColumnForConfigSetting.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.Version1:
                case SoftVersionType.Version3:
                    break;
                case SoftVersionType.Version2:
                case SoftVersionType.Version4:
                    ZenrarenGridCopyServiceCommissionToColumn.Visibility = Visibility.Collapsed;
                    ZenrarenGridNoAssignCopyServiceCommissionToColumn.Visibility = Visibility.Collapsed;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 修改服务提成对象
        /// </summary>
        private void InitSetContendColumn()
        {
            // A setting of "0" shows only the duty tab and selects it. Any other value, including
            // a missing one, shows only the employee tab. Selecting a tab can raise
            // TabControlType_SelectionChanged, which reloads rows when a duty is already chosen.
            string set = EmployeeParameterSetting.GetStaffManagerSettingForKey(EmployeeParameterSetting.i_enabled_staff_or_Duty_commission);
            if (set != null && set == "0")
            {
                TabItemEmpComms.Visibility = Visibility.Collapsed;
                TabItemDutyComms.IsSelected = true;
            }
            else
            {
                TabItemDutyComms.Visibility = Visibility.Collapsed;
                TabItemEmpComms.IsSelected = true;
            }
        }

        #region 员工提成批量更改是否服务提成
        /// <summary>
        /// Sends one batch message saying that every row of the current employee or duty was
        /// enabled or disabled. It is skipped when upload is not allowed or there are no rows. Keys
        /// carry a "___" prefix and the dictionary is serialized to JSON before posting.
        /// </summary>
        private void UpdateAllCommissions()
        {
            #region 非法属性校验
            if (!(WebServiceManager.Instance.isAllowUpload())) return;

            if (employeeItemDataLists == null || employeeItemDataLists.Count == 0)
                return;
            #endregion

            // 提交数据
            Dictionary<string, dynamic> result = new Dictionary<string, dynamic>();

            #region 门店代码
            result.Add("___v_shop_no", ObleTra.EvsaNo.WebSystemManager.Instance.getScode());
            #endregion 门店代码

            #region 企业代码
            result.Add("___v_company_no", ObleTra.EvsaNo.WebSystemManager.Instance.getCcode());
            #endregion 企业代码

            #region 修改员工信息
            // The model number comes from the active tab: the employee's v_no for tab 0, the
            // duty's v_no for tab 1. Any other index omits the key.
            if (TabControlType.SelectedIndex == 0)
            {
                result.Add("___v_model_no", SelectEmployeeData.v_no);
            }
            else if (TabControlType.SelectedIndex == 1)
            {
                result.Add("___v_model_no", selectDutyData.v_no);
            }
            #endregion 修改员工信息

            #region 操作模块
            // All rows of one load share the same i_model_type, because LoadServeParam queries and
            // builds every row with the tab index. The first row therefore stands for the whole
            // batch.
            result.Add("___i_model_type", EmployeeItemDataLists[0].i_model_type);
            #endregion 操作模块

            #region 操作状态
            // Mirrors the state applied by CheckBoxAllSelected_Click: 1 when every row was
            // enabled, 0 when every row was disabled.
            result.Add("___i_enabled", IsCheckAll ? 1 : 0);
            #endregion 操作状态

            #region 操作用户ID
            result.Add("___v_operator_id", StaticVariables.PublicVariables.CurrentUser.pk);
            #endregion 操作用户ID

            #region 操作用户
            result.Add("___v_operator", StaticVariables.PublicVariables.CurrentUser.v_name);
            #endregion 操作用户

            // The operator's pk and name identify who made the batch change. The JSON string is
            // the only argument passed to the web call.
            string json = QuaviNex.Common.JsonHelper.ToJson(result);
            WebServiceManager.Instance.EmpBatchUpdateEnabledServerCommission(json);
        }
        #endregion

    }
}
