/*
 * Lets the user view and edit per-service-item commission settings, either for one employee or for
 * one duty, depending on the active tab. Loading reads staff settings to decide which commission
 * columns to show, then fills the duty grid and the two combo boxes. Their selection changes
 * cascade: the duty filter loads employees, and picking an employee, duty, service type or search
 * text reloads the commission rows. Each reload takes the service items of the chosen type and
 * reuses the stored commission row for the current employee or duty, or creates, saves and uploads
 * a new one seeded from the item's own defaults. Single edits are saved and change-logged at once,
 * while the header check box enables or disables every shown row in one transaction and uploads
 * the result. Slow work is started through Task.Factory but marshalled back onto the UI
 * dispatcher, and IsBusyVisibility brackets it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using QuaviNex.Common;
using QuaviNex.Log;

using FenteTia.Template;
using FenteTia.Controls.TextBoxs;
using ElmeVia.Modules.WebManager;
using ElmeVia.Modules.ParameterSetting;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.ResourceManager;
using SoftVersionType = GarviTro.VersionManager.SoftVersionType;


namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeCommission
{
    /// <summary>
    ///     Interaction logic for EmployeeCommission.xaml
    /// </summary>
    public partial class EmployeeServeCommission : WindowBase
    {
        /// <summary>
        /// Backing field for the busy indicator. It is set to Visible before each queued load and
        /// to Collapsed when that load finishes.
        /// </summary>
        private Visibility _isBusyVisibility;

        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            set
            {
                _isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        /// Employee row selected in tzxDataGrid. Reloads and edits on the employee tab (tab index
        /// 0) require it, and it supplies the model pk and name for employee rows.
        /// </summary>
        public emp_staff_info selectEmployeeData;

        public emp_staff_info SelectEmployeeData
        {
            get { return selectEmployeeData; }
            set
            {
                selectEmployeeData = value;
                OnPropertyChanged("SelectEmployeeData");
            }
        }

        /// <summary>
        /// Employees matching the duty picked in the duty filter combo. The list is replaced on
        /// each filter change.
        /// </summary>
        private List<emp_staff_info> _employeeDataLists;

        public List<emp_staff_info> EmployeeDataLists
        {
            get { return _employeeDataLists; }
            set
            {
                _employeeDataLists = value;
                OnPropertyChanged("EmployeeDataLists");
            }
        }

        /// <summary>
        /// Duty row selected in tzxDataGridDuty. It plays the role of SelectEmployeeData on the
        /// duty tab (tab index 1).
        /// </summary>
        public base_duty_info selectDutyData;

        public base_duty_info SelectDutyData
        {
            get { return selectDutyData; }
            set
            {
                selectDutyData = value;
                OnPropertyChanged("SelectDutyData");
            }
        }

        private List<emp_staff_info> employeesInfoModels;
        /// <summary>
        /// Duties shown in the duty grid. They are loaded once in DoLoaded and also feed the duty
        /// filter combo.
        /// </summary>
        public List<base_duty_info> dutyDataLists;

        public List<base_duty_info> DutyDataLists
        {
            get { return dutyDataLists; }
            set
            {
                dutyDataLists = value;
                OnPropertyChanged("DutyDataLists");
            }
        }

        /// <summary>
        /// Items of the duty filter combo: a pk 0 entry comes first, followed by the duties copied
        /// from DutyDataLists.
        /// </summary>
        public List<base_duty_info> cmbDutyDataList;

        public List<base_duty_info> CmbDutyDataList
        {
            get { return cmbDutyDataList; }
            set
            {
                cmbDutyDataList = value;
                OnPropertyChanged("CmbDutyDataList");
            }
        }

        public base_duty_info cmbDutyData;

        public base_duty_info CmbDutyData
        {
            get { return cmbDutyData; }
            set
            {
                cmbDutyData = value;
                OnPropertyChanged("CmbDutyData");
            }
        }

        /// <summary>
        /// Service types for comoboxServerKind, ordered by v_no. The selected type's v_no decides
        /// which service items are loaded.
        /// </summary>
        public List<base_goods_type> cmbServeDataList;

        public List<base_goods_type> CmbServeDataList
        {
            get { return cmbServeDataList; }
            set
            {
                cmbServeDataList = value;
                OnPropertyChanged("CmbServeDataList");
            }
        }

        public base_goods_type cmbServeData;

        public base_goods_type CmbServeData
        {
            get { return cmbServeData; }
            set
            {
                cmbServeData = value;
                OnPropertyChanged("CmbServeData");
            }
        }

        /// <summary>
        /// Service items behind the commission rows, narrowed by the search box. The list stays
        /// null until the first load.
        /// </summary>
        public List<base_server_item_info> ServeDataLists;
        /// <summary>
        /// Commission row selected in the grid. The single-row edit handlers save only this row and
        /// do nothing while it is null.
        /// </summary>
        public emp_goods_push_money selectServeData;

        public emp_goods_push_money SelectServeData
        {
            get { return selectServeData; }
            set
            {
                selectServeData = value;
                OnPropertyChanged("SelectServeData");
            }
        }

        /// <summary>
        /// One commission row per shown service item for the current employee or duty. The property
        /// is replaced by a new collection on every reload and after a batch write.
        /// </summary>
        public ObservableCollection<emp_goods_push_money> employeeItemDataLists;

        public ObservableCollection<emp_goods_push_money> EmployeeItemDataLists
        {
            get { return employeeItemDataLists; }
            set
            {
                employeeItemDataLists = value;
                OnPropertyChanged("EmployeeItemDataLists");
            }
        }

        /// <summary>
        /// Header check box state. After a reload it is true only when no row has i_enabled 0, and
        /// clicking the box writes its value to every row.
        /// </summary>
        private bool isCheckAll;

        public bool IsCheckAll
        {
            get { return isCheckAll; }
            set
            {
                isCheckAll = value;
                OnPropertyChanged("IsCheckAll");
            }
        }

        /// <summary>
        /// Parsed staff settings, which stay 0 until DoLoaded reads them. The value 1 selects which
        /// column of each paired set is visible.
        /// </summary>
        private int i_staff_commission_differentiate_divide_card;
        private int i_staff_commission_cost_differentiate_divide_card;

        /// <summary>
        /// Inner ScrollViewers of tzxDataGridServe and TzxDataGridServeCommission. They are found
        /// after load and kept in vertical step with each other.
        /// </summary>
        private ScrollViewer scroll1;
        private ScrollViewer scroll2;


        /// <summary>
        /// DataContext is set to the window itself, so the bindings resolve against the properties
        /// above.
        /// </summary>
        public EmployeeServeCommission()
        {
            employeesInfoModels = new List<emp_staff_info>();
            ServeDataLists = null;
            i_staff_commission_differentiate_divide_card = 0;
            i_staff_commission_cost_differentiate_divide_card = 0;
            InitializeComponent();
            DataContext = this;
        }

        private void EmployeeServeCommission_OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                IsBusyVisibility = Visibility.Visible;
                // The task only queues the real work back onto the dispatcher at Background
                // priority. Loading therefore runs on the UI thread, after pending layout and
                // rendering.
                Task.Factory.StartNew(DoLoaded);
                // The first child of each DataGrid's first visual child is taken as its
                // ScrollViewer. This needs the grid template to be applied, which is why it
                // happens in Loaded; a template with a different shape would make the cast yield
                // null.
                scroll1 = VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(tzxDataGridServe, 0),
                    0) as ScrollViewer;
                scroll2 =
                    VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(TzxDataGridServeCommission, 0),
                        0) as ScrollViewer;
                // Each handler copies its own vertical offset to the other. The echoed call sets
                // an offset that already matches, so the pair settles after one round.
                scroll1.ScrollChanged += Scroll1_ScrollChanged;
                scroll2.ScrollChanged += Scroll2_ScrollChanged;
                // This runs synchronously here, before the work queued by DoLoaded, including that
                // work's settings refresh from the database.
                InitTabControl();
            }
            catch (Exception ex)
            {
                var messageStr = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "EmployeeServeCommission_OnLoaded：" + messageStr, ex);
            }
        }

        private void Scroll1_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            scroll2.ScrollToVerticalOffset(scroll1.VerticalOffset);
        }

        private void Scroll2_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            scroll1.ScrollToVerticalOffset(scroll2.VerticalOffset);
        }

        private void DoLoaded()
        {
            // All reads and control updates happen inside this dispatcher action because they
            // touch controls owned by the UI thread.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {

                // Settings are refreshed from the database before the two commission keys are
                // read, so the column choice follows the stored values.
                ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.UpdateStaffManagerParameterSettingFromDatabase();
                var item_staff_commission_differentiate_divide_card = ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.GetStaffManagerSettingForKey(
                    ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_staff_commission_differentiate_divide_card);
                if (item_staff_commission_differentiate_divide_card != null)
                {
                    // A missing key leaves the field at 0, which takes the else branches below.
                    i_staff_commission_differentiate_divide_card = Int32.Parse(item_staff_commission_differentiate_divide_card);
                }
                var item_staff_commission_cost_differentiate_divide_card = ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.GetStaffManagerSettingForKey(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_staff_commission_cost_differentiate_divide_card);
                if (item_staff_commission_cost_differentiate_divide_card != null)
                {
                    i_staff_commission_cost_differentiate_divide_card = Int32.Parse(item_staff_commission_cost_differentiate_divide_card);
                }

                // The two settings work in opposite senses. A cost setting of 1 shows column_CBQTC
                // and hides its HK twin, while a divide-card setting of 1 shows columnHK_XYKTXD
                // and hides column_XYKTXD. Any other value, including the default 0, flips each
                // pair.
                if (i_staff_commission_cost_differentiate_divide_card == 1)
                {
                    columnHK_CBQTC.Visibility = Visibility.Collapsed;
                    column_CBQTC.Visibility = Visibility.Visible;
                }
                else
                {
                    columnHK_CBQTC.Visibility = Visibility.Visible;
                    column_CBQTC.Visibility = Visibility.Collapsed;
                }
                if (i_staff_commission_differentiate_divide_card == 1)
                {
                    columnHK_XYKTXD.Visibility = Visibility.Visible;
                    column_XYKTXD.Visibility = Visibility.Collapsed;
                }
                else
                {
                    columnHK_XYKTXD.Visibility = Visibility.Collapsed;
                    column_XYKTXD.Visibility = Visibility.Visible;
                }


                // Setting DutyDataLists raises PropertyChanged, so the duty grid rebinds before
                // its first row is selected on the next line.
                DutyDataLists = DutyManager.Instance.GetDutyInfoModelList();

                // Selecting the first duty raises tzxDataGridDuty_SelecttionChanged. That handler
                // tries a reload, which proceeds only on the duty tab and only once a service type
                // is chosen.
                tzxDataGridDuty.SelectedIndex = 0;

                tzxDataGridDuty.Focus();

                // The combos are filled after the duty list because InitComoboxDutyData copies
                // DutyDataLists.
                InitComoboxDutyData();

                InitComoboxServeData();
                // Busy is collapsed here even though the combo selections above may have queued a
                // reload that shows it again.
                IsBusyVisibility = Visibility.Collapsed;
                // This is called last so that the version limits override the column choice made
                // above.
                RestrictFromSoftware();
            }));
        }

        private void InitComoboxDutyData()
        {
            try
            {
                CmbDutyDataList = new List<base_duty_info>();

                // The pk 0 entry is always first. Its pk is passed straight to
                // GetEmployeeInfoModelLists when it is chosen.
                var duty = new base_duty_info();
                duty.pk = 0;
                duty.v_name = "全部";
                duty.v_no = "ALL";
                CmbDutyDataList.Add(duty);

                // Selecting index 0 raises ComoboxDutyList_SelectionChanged, which loads employees
                // for the first entry.
                comoboxDutyList.SelectedIndex = 0;

                if (DutyDataLists != null)
                {
                    CmbDutyDataList.AddRange(DutyDataLists);
                }
            }
            catch (Exception ex)
            {
                var messageStr = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "InitComoboxDutyData：" + messageStr, ex);
            }
        }

        private void ComoboxDutyList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // CmbDutyData is null while the combo has no selection, so no employee load is
            // attempted then.
            if (CmbDutyData == null)
                return;
            // The chosen duty's pk, 0 for the first entry, decides which employees are loaded.
            EmployeeDataLists = EmployeeManager.Instance.GetEmployeeInfoModelLists(CmbDutyData.pk);

            // Selecting the first employee raises tzxDataGrid_SelectionChanged, which reloads the
            // commission rows for that employee.
            tzxDataGrid.SelectedIndex = 0;

            tzxDataGrid.Focus();

            // SelectionChanged is a bubbling routed event. Marking it handled keeps it from
            // reaching handlers on enclosing elements such as the tab control.
            e.Handled = true;
        }

        private void InitComoboxServeData()
        {
            try
            {
                CmbServeDataList = new List<base_goods_type>();

                // Types are requested with argument 0 and sorted by v_no, so index 0 is the type
                // with the lowest number.
                CmbServeDataList = GoodsManagement.Instance.GetTypeModelList(0).OrderBy(c => c.v_no).ToList();

                if (CmbServeDataList == null && CmbServeDataList.Count == 0)
                {
                    return;
                }
                // Selecting the first type raises ComoboxServerKind_SelectionChanged, which queues
                // the first commission load.
                comoboxServerKind.SelectedIndex = 0;

                // That load was only queued, so this full item list is set first. It is later
                // replaced by the per-type list that the queued work fetches.
                ServeDataLists = GoodsManagement.Instance.GetServiceItemModelList().OrderBy(c => c.v_no).ToList();
            }
            catch (Exception ex)
            {
                var messageStr = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "InitComoboxServeData：" + messageStr, ex);
            }
        }

        private void ComoboxServerKind_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LoadCommissionServeDataList();
        }

        /// <summary>
        /// Entry point for every reload, called on a change of type, grid selection, tab or search,
        /// and after a batch dialog or a failed batch write. It needs a service type plus, for the
        /// active tab, a selected employee (tab 0) or duty (tab 1). When either is missing it
        /// returns and the current rows stay in place.
        /// </summary>
        private void LoadCommissionServeDataList()
        {
            if (CmbServeData == null)
            {
                return;
            }

            if (TabControlType.SelectedIndex == 0)
            {
                if (SelectEmployeeData == null)
                {
                    return;
                }
            }
            else
            {
                if (SelectDutyData == null)
                {
                    return;
                }
            }

            // This runs on the calling thread before the reload is queued.
            EmployeeManager.Instance.deleteServerItemPushMoneyListsByItemType();

            IsBusyVisibility = Visibility.Visible;
            // Same pattern as DoLoaded: the task queues the work back onto the dispatcher.
            Task.Factory.StartNew(LoadEmployeeCommissionServeDataList);
        }

        private void LoadEmployeeCommissionServeDataList()
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                ServeDataLists = GoodsManagement.Instance.GetServerItemModelList(CmbServeData.v_no);
                // Trim is used only for the emptiness test, and the untrimmed text is upper-cased
                // for matching. For example, typing "ab" searches for "AB", so short code "XABY"
                // matches but "xaby" does not. Items with a null short code are always dropped.
                if (ServeDataLists != null && !string.IsNullOrEmpty(tzxTextBoxExSearch.Text.Trim()))
                {
                    ServeDataLists = ServeDataLists
                        .Where(c => c.v_short_code != null && c.v_short_code.Contains(tzxTextBoxExSearch.Text.ToUpper()))
                        .ToList();
                }

                // A null list leaves the previous rows in the grid and only hides the busy
                // indicator.
                if (ServeDataLists == null)
                {
                    IsBusyVisibility = Visibility.Collapsed;
                }
                else
                {
                    InitEmployeeCommissionServeDataList(ServeDataLists);
                    IsBusyVisibility = Visibility.Collapsed;
                }
            }));
        }

        /// <summary>
        /// Builds the grid rows for the given items, in item order, one row per item. An exception
        /// part way through is logged below and leaves the rows added so far.
        /// </summary>
        private void InitEmployeeCommissionServeDataList(List<base_server_item_info> models)
        {
            try
            {
                EmployeeItemDataLists = new ObservableCollection<emp_goods_push_money>();
                emp_goods_push_money costModel = null;
                foreach (var item in models)
                {
                    // The tab index doubles as the model type: 0 for employee and 1 for duty. The
                    // second argument 0 matches the i_item_type given to new rows.
                    if (TabControlType.SelectedIndex == 0)
                    {
                        costModel =
                            EmployeeManager.Instance.GetItemPushMoneyModels(TabControlType.SelectedIndex,
                                0, SelectEmployeeData.pk,
                                item.pk);
                    }
                    else
                    {
                        costModel =
                            EmployeeManager.Instance.GetItemPushMoneyModels(TabControlType.SelectedIndex,
                                0, SelectDutyData.pk,
                                item.pk);
                    }

                    // When no stored row exists, a new one is built from the item's defaults,
                    // marked enabled, saved and sent to the web service.
                    if (costModel == null)
                    {
                        costModel = new emp_goods_push_money();
                        costModel.i_item_type = 0;
                        costModel.v_item_no = item.v_no;
                        costModel.v_item_name = item.v_name;
                        costModel.v_item_short_code = item.v_short_code;
                        costModel.i_item_pk = item.pk;
                        costModel.i_model_type = TabControlType.SelectedIndex;
                        costModel.i_enabled = 1;
                        if (TabControlType.SelectedIndex == 0)
                        {
                            costModel.i_model_pk = SelectEmployeeData.pk;
                            costModel.v_model_name = SelectEmployeeData.v_name;
                        }
                        else
                        {
                            costModel.i_model_pk = SelectDutyData.pk;
                            costModel.v_model_name = SelectDutyData.v_name;
                        }

                        // Every commission kind follows one rule. Type 0 copies the item's
                        // parameter into the money field and zeroes the ratio; any other type
                        // copies it into the ratio and zeroes the money. The hk_ twin gets the
                        // same values. For example, purchase type 0 with price 30 gives
                        // f_cbqtc_money 30 and ratio 0, while type 1 with 30 gives ratio 30 and
                        // money 0.
                        costModel.i_cbqtc_type = item.i_purchase_type;
                        costModel.i_hk_cbqtc_type = item.i_purchase_type;
                        if (item.i_purchase_type == 0)
                        {
                            costModel.f_cbqtc_money = item.f_purchase_price;
                            costModel.f_hk_cbqtc_money = item.f_purchase_price;
                            costModel.f_cbqtc_rato = 0;
                            costModel.f_hk_cbqtc_rato = 0;
                        }
                        else
                        {
                            costModel.f_cbqtc_money = 0;
                            costModel.f_hk_cbqtc_money = 0;
                            costModel.f_cbqtc_rato = item.f_purchase_price;
                            costModel.f_hk_cbqtc_rato = item.f_purchase_price;
                        }
                        costModel.i_fzdktc_type = item.i_fzdktc_type;
                        costModel.i_hk_fzdktc_type = item.i_fzdktc_type;
                        if (item.i_fzdktc_type == 0)
                        {
                            costModel.f_fzdktc_money = item.f_fzdktc_params;
                            costModel.f_hk_fzdktc_money = item.f_fzdktc_params;
                            costModel.f_fzdktc_rato = 0;
                            costModel.f_hk_fzdktc_rato = 0;
                        }
                        else
                        {
                            costModel.f_fzdktc_money = 0;
                            costModel.f_hk_fzdktc_money = 0;
                            costModel.f_fzdktc_rato = item.f_fzdktc_params;
                            costModel.f_hk_fzdktc_rato = item.f_fzdktc_params;
                        }


                        costModel.i_zdktc_type = item.i_zdktc_type;
                        costModel.i_hk_zdktc_type = item.i_zdktc_type;
                        if (item.i_zdktc_type == 0)
                        {
                            costModel.f_zdktc_money = item.f_zdktc_params;
                            costModel.f_hk_zdktc_money = item.f_zdktc_params;
                            costModel.f_zdktc_rato = 0;
                            costModel.f_hk_zdktc_rato = 0;
                        }
                        else
                        {
                            costModel.f_zdktc_money = 0;
                            costModel.f_hk_zdktc_money = 0;
                            costModel.f_zdktc_rato = item.f_zdktc_params;
                            costModel.f_hk_zdktc_rato = item.f_zdktc_params;
                        }

                        // Overtime type and parameters from the item feed the jbtc fields under
                        // the same money-or-ratio rule.
                        costModel.i_jbtc_type = item.i_overtime_tc_type;
                        costModel.i_hk_jbtc_type = item.i_overtime_tc_type;
                        if (item.i_overtime_tc_type == 0)
                        {
                            costModel.f_jbtc_money = item.f_overtime_params;
                            costModel.f_hk_jbtc_money = item.f_overtime_params;
                            costModel.f_jbtc_rato = 0;
                            costModel.f_hk_jbtc_rato = 0;
                        }
                        else
                        {
                            costModel.f_jbtc_money = 0;
                            costModel.f_hk_jbtc_money = 0;
                            costModel.f_jbtc_rato = item.f_overtime_params;
                            costModel.f_hk_jbtc_rato = item.f_overtime_params;
                        }

                        costModel.i_call_type = item.i_call_type;
                        costModel.i_hk_call_type = item.i_call_type;
                        if (item.i_call_type == 0)
                        {
                            costModel.f_call_money = item.f_call_params;
                            costModel.f_hk_call_money = item.f_call_params;
                            costModel.f_call_rato = 0;
                            costModel.f_hk_call_rato = 0;
                        }
                        else
                        {
                            costModel.f_call_money = 0;
                            costModel.f_hk_call_money = 0;
                            costModel.f_call_rato = item.f_call_params;
                            costModel.f_hk_call_rato = item.f_call_params;
                        }

                        costModel.i_select_type = item.i_select_type;
                        costModel.i_hk_select_type = item.i_select_type;
                        if (item.i_select_type == 0)
                        {
                            costModel.f_select_money = item.f_select_params;
                            costModel.f_hk_select_money = item.f_select_params;
                            costModel.f_select_rato = 0;
                            costModel.f_hk_select_rato = 0;
                        }
                        else
                        {
                            costModel.f_select_money = 0;
                            costModel.f_hk_select_money = 0;
                            costModel.f_select_rato = item.f_select_params;
                            costModel.f_hk_select_rato = item.f_select_params;
                        }

                        costModel.i_addbell_type = item.i_addbell_type;
                        costModel.i_hk_addbell_type = item.i_addbell_type;
                        if (item.i_addbell_type == 0)
                        {
                            costModel.f_addbell_money = item.f_addbell_params;
                            costModel.f_hk_addbell_money = item.f_addbell_params;
                            costModel.f_addbell_rato = 0;
                            costModel.f_hk_addbell_rato = 0;
                        }
                        else
                        {
                            costModel.f_addbell_money = 0;
                            costModel.f_hk_addbell_money = 0;
                            costModel.f_addbell_rato = item.f_addbell_params;
                            costModel.f_hk_addbell_rato = item.f_addbell_params;
                        }
                        // The row is saved before the upload, and the upload is keyed by
                        // costModel.pk read after AddItemPushMoney.
                        EmployeeManager.Instance.AddItemPushMoney(costModel);
                        WebServiceManager.Instance.UpdateEmpServerCommission(costModel.pk.ToString());
                    }
                    else
                    {
                        // Existing rows keep their stored commission values. Only the display
                        // names are refreshed from the current item and model, choosing the name
                        // by the row's own i_model_type.
                        costModel.v_item_name = item.v_name;
                        costModel.v_item_short_code = item.v_short_code;

                        if (costModel.i_model_type == 0)
                        {
                            costModel.v_model_name = SelectEmployeeData.v_name;
                        }
                        else
                        {
                            costModel.v_model_name = SelectDutyData.v_name;
                        }
                    }

                    EmployeeItemDataLists.Add(costModel);
                }
                // IsCheckAll becomes true only when no row has i_enabled 0. For example, rows
                // enabled 1, 1, 0 give false, and an empty list gives true.
                if (EmployeeItemDataLists != null)
                {
                    var tempData =
                        EmployeeItemDataLists.Where(c => c.i_enabled == 0).FirstOrDefault();
                    if (tempData == null)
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
                var messageStr = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(),
                    "InitEmployeeCommissionServeDataList：" + messageStr, ex);
            }
        }

        private void ComboEmployeesInfo_OnSelectionChanged(object sender, RoutedEventArgs e)
        {
            // Only events whose sender is a ZenrarenDecmalTextBoxEx lead to a save.
            var b = sender as ZenrarenDecmalTextBoxEx;
            if (b == null) return;
            EditCommissionItemData();
        }

        /// <summary>
        /// Saves the selected row at once. If the lookup by model type, model pk and item pk finds
        /// no stored row, the row is inserted; otherwise its field changes are logged and it is
        /// updated. Both paths upload the row by pk.
        /// </summary>
        private void EditCommissionItemData()
        {
            if (SelectServeData == null)
            {
                return;
            }

            // This is read before UpdateItemPushMoney runs, so the diff is taken ahead of the
            // write.
            var oldEmpGoodsPushMonyData =
                EmployeeManager.Instance.GetItemPushMoneyModel(
                    SelectServeData.pk);
            // The .Value reads assume the three keys are set, as they are on every row built in
            // InitEmployeeCommissionServeDataList.
            var compareEmpGoodsPushMonyData = EmployeeManager.Instance.GetItemPushMoneyModels(
                    SelectServeData.i_model_type.Value, 0, SelectServeData.i_model_pk.Value,
                    SelectServeData.i_item_pk.Value);
            if (compareEmpGoodsPushMonyData == null)
            {
                EmployeeManager.Instance.AddItemPushMoney(SelectServeData);
                WebServiceManager.Instance.UpdateEmpServerCommission(SelectServeData.pk.ToString());

            }
            else
            {
                CompartTwoEmpGoodsPushMonyData(oldEmpGoodsPushMonyData, SelectServeData);
                EmployeeManager.Instance.UpdateItemPushMoney(SelectServeData);
                WebServiceManager.Instance.UpdateEmpServerCommission(SelectServeData.pk.ToString());

            }
        }

        /// <summary>
        /// Writes one log entry per field that differs. For each commission kind it checks the
        /// type, then the ratio, then the money, covering all plain fields first and then the hk_
        /// fields. If either side is null, nothing is written.
        /// </summary>
        private void CompartTwoEmpGoodsPushMonyData(emp_goods_push_money oldData, emp_goods_push_money newData)
        {
            if (oldData == null || newData == null)
            {
                return;
            }

            // The first label goes with the zdktc fields and the second with the fzdktc fields;
            // the other kinds pass their own label.
            var designatedName = LanauageManager.GetStringByKey("", "");
            var undesignatedName = LanauageManager.GetStringByKey("", "");

            LogCommissionTypeChange("", designatedName, oldData.i_zdktc_type, newData.i_zdktc_type, "", "");
            LogCommissionValueChange("", designatedName, oldData.f_zdktc_rato, newData.f_zdktc_rato);
            LogCommissionValueChange("", designatedName, oldData.f_zdktc_money, newData.f_zdktc_money);

            LogCommissionTypeChange("", undesignatedName, oldData.i_fzdktc_type, newData.i_fzdktc_type, "", "");
            LogCommissionValueChange("", undesignatedName, oldData.f_fzdktc_rato, newData.f_fzdktc_rato);
            LogCommissionValueChange("", undesignatedName, oldData.f_fzdktc_money, newData.f_fzdktc_money);

            LogCommissionTypeChange("", "", oldData.i_jbtc_type, newData.i_jbtc_type, "", "");
            LogCommissionValueChange("", "", oldData.f_jbtc_rato, newData.f_jbtc_rato);
            LogCommissionValueChange("", "", oldData.f_jbtc_money, newData.f_jbtc_money);

            LogCommissionTypeChange("", "", oldData.i_call_type, newData.i_call_type, "", "");
            LogCommissionValueChange("", "", oldData.f_call_rato, newData.f_call_rato);
            LogCommissionValueChange("", "", oldData.f_call_money, newData.f_call_money);

            LogCommissionTypeChange("", "", oldData.i_select_type, newData.i_select_type, "", "");
            LogCommissionValueChange("", "", oldData.f_select_rato, newData.f_select_rato);
            LogCommissionValueChange("", "", oldData.f_select_money, newData.f_select_money);

            LogCommissionTypeChange("", "", oldData.i_addbell_type, newData.i_addbell_type, "", "");
            LogCommissionValueChange("", "", oldData.f_addbell_rato, newData.f_addbell_rato);
            LogCommissionValueChange("", "", oldData.f_addbell_money, newData.f_addbell_money);

            LogCommissionTypeChange("", designatedName, oldData.i_hk_zdktc_type, newData.i_hk_zdktc_type, "", "");
            LogCommissionValueChange("", designatedName, oldData.f_hk_zdktc_rato, newData.f_hk_zdktc_rato);
            LogCommissionValueChange("", designatedName, oldData.f_hk_zdktc_money, newData.f_hk_zdktc_money);

            LogCommissionTypeChange("", undesignatedName, oldData.i_hk_fzdktc_type, newData.i_hk_fzdktc_type, "", "");
            LogCommissionValueChange("", undesignatedName, oldData.f_hk_fzdktc_rato, newData.f_hk_fzdktc_rato);
            LogCommissionValueChange("", undesignatedName, oldData.f_hk_fzdktc_money, newData.f_hk_fzdktc_money);

            LogCommissionTypeChange("", "", oldData.i_hk_jbtc_type, newData.i_hk_jbtc_type, "", "");
            LogCommissionValueChange("", "", oldData.f_hk_jbtc_rato, newData.f_hk_jbtc_rato);
            LogCommissionValueChange("", "", oldData.f_hk_jbtc_money, newData.f_hk_jbtc_money);

            LogCommissionTypeChange("", "", oldData.i_hk_call_type, newData.i_hk_call_type, "", "");
            LogCommissionValueChange("", "", oldData.f_hk_call_rato, newData.f_hk_call_rato);
            LogCommissionValueChange("", "", oldData.f_hk_call_money, newData.f_hk_call_money);

            LogCommissionTypeChange("", "", oldData.i_hk_select_type, newData.i_hk_select_type, "", "");
            LogCommissionValueChange("", "", oldData.f_hk_select_rato, newData.f_hk_select_rato);
            LogCommissionValueChange("", "", oldData.f_hk_select_money, newData.f_hk_select_money);

            LogCommissionTypeChange("", "", oldData.i_hk_addbell_type, newData.i_hk_addbell_type, "", "");
            LogCommissionValueChange("", "", oldData.f_hk_addbell_rato, newData.f_hk_addbell_rato);
            LogCommissionValueChange("", "", oldData.f_hk_addbell_money, newData.f_hk_addbell_money);
        }

        /// <summary>
        /// Nullable comparison means null against null is skipped, but null against 0 is logged.
        /// Type 1 is shown with ratoText and any other value, null included, with moneyText; a
        /// change from 0 to 1 logs moneyText as old and ratoText as new.
        /// </summary>
        private void LogCommissionTypeChange(string format, string label, int? oldType, int? newType,
            string moneyText, string ratoText)
        {
            if (oldType == newType)
            {
                return;
            }

            var oldText = oldType == 1 ? ratoText : moneyText;
            var newText = newType == 1 ? ratoText : moneyText;
            LogCommissionChange(format, label, oldText, newText);
        }

        /// <summary>
        /// Decimal equality compares by value, so 0.10 and 0.1 are equal and log nothing, while
        /// null against 0 is logged.
        /// </summary>
        private void LogCommissionValueChange(string format, string label, decimal? oldValue, decimal? newValue)
        {
            if (oldValue == newValue)
            {
                return;
            }

            LogCommissionChange(format, label, oldValue, newValue);
        }

        /// <summary>
        /// The arguments fill placeholders 0 to 8: user name, user number, employee number,
        /// employee name, item name, label, old value, label again and new value. The employee
        /// parts are null when no employee is selected, and SelectServeData is non-null here
        /// because EditCommissionItemData checks it first.
        /// </summary>
        private void LogCommissionChange(string format, string label, object oldValue, object newValue)
        {
            var message = string.Format(format, PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no,
                SelectEmployeeData == null ? null : SelectEmployeeData.v_no,
                SelectEmployeeData == null ? null : SelectEmployeeData.v_name, SelectServeData.v_item_name,
                label, oldValue, label, newValue);
            SystemLogger.InsertLoggerToSystem("", message, 0);
        }

        /// <summary>
        /// Bulk-writes the rows that already exist (pk &gt; 0) in a single transaction. New rows
        /// have already been inserted one by one by the caller. If anything fails, the transaction
        /// is rolled back, the error is logged and shown, and the rows are reloaded.
        /// </summary>
        private void BatchOperationCommissionItemDataLists(
            List<emp_goods_push_money> empGoodsPushMonyInfoLists,
            List<emp_goods_push_money> updateEmpGoodsPushMonyInfoLists)
        {
            // Busy is shown before the write is queued and collapsed after it in every outcome.
            IsBusyVisibility = Visibility.Visible;
            Task.Factory.StartNew(() =>
            {
                // The transaction and the collection update below run on the UI thread through the
                // dispatcher.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    bool failed = false;
                    using (var db = new zenraren_vip_proEntitiesConn())
                    {
                        using (var ts = db.Database.BeginTransaction())
                        {
                            try
                            {
                                // Lazy loading, proxies and change detection are switched off
                                // before the bulk call on the same context.
                                db.Configuration.LazyLoadingEnabled = false;

                                db.Configuration.ProxyCreationEnabled = false;
                                //disable automatic change detection
                                db.Configuration.AutoDetectChangesEnabled = false;
                                db.BulkUpdate(updateEmpGoodsPushMonyInfoLists);

                                db.Configuration.AutoDetectChangesEnabled = false;

                                //disable validation
                                db.Configuration.ValidateOnSaveEnabled = false;
                                // SaveChanges runs inside the same transaction, before Commit.
                                db.SaveChanges();

                                ts.Commit();
                                // The upload happens only after the commit, so the server is told
                                // the enabled state only once the local write succeeded.
                                UploadEnabledServerCommission();

                            }
                            catch (Exception ex)
                            {
                                ts.Rollback();
                                failed = true;
                                var messageStr = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                                LogHelper.WriteErrorLog(GetType(), "BatchOperationCommissionItemDataLists：" + messageStr, ex);
                                MessageBoxHelper.Show("批量更新失败：" + messageStr, "提示");
                            }
                        }
                    }

                    // The first list is reused as a buffer and refilled with the current rows. A
                    // new ObservableCollection over those same row objects is then assigned so the
                    // grid rebinds.
                    empGoodsPushMonyInfoLists.Clear();
                    empGoodsPushMonyInfoLists.AddRange(EmployeeItemDataLists);
                    this.EmployeeItemDataLists =
                        new ObservableCollection<emp_goods_push_money>(empGoodsPushMonyInfoLists);
                    IsBusyVisibility = Visibility.Collapsed;
                    // After a failure the rows are reloaded, so the grid shows the stored values
                    // rather than the edited enabled flags.
                    if (failed) LoadCommissionServeDataList();
                }));
            });
        }

        /// <summary>
        /// Sends one enabled flag for the whole current employee or duty, not one per row. It
        /// returns early when uploading is not allowed or there are no rows.
        /// </summary>
        private void UploadEnabledServerCommission()
        {
            if (!WebServiceManager.Instance.isAllowUpload())
            {
                return;
            }

            if (EmployeeItemDataLists == null || EmployeeItemDataLists.Count == 0)
            {
                return;
            }

            var uploadData = new Dictionary<string, object>();
            uploadData.Add("scode", ObleTra.EvsaNo.WebSystemManager.Instance.getScode());
            uploadData.Add("ccode", ObleTra.EvsaNo.WebSystemManager.Instance.getCcode());
            // model_no is added only for tab 0 or 1; on any other index the key is absent.
            if (TabControlType.SelectedIndex == 0)
            {
                uploadData.Add("model_no", SelectEmployeeData.v_no);
            }
            else if (TabControlType.SelectedIndex == 1)
            {
                uploadData.Add("model_no", selectDutyData.v_no);
            }
            // The model type comes from the first row, relying on every shown row belonging to the
            // same employee or duty.
            uploadData.Add("model_type", EmployeeItemDataLists[0].i_model_type);
            // The header state decides the flag: 1 when IsCheckAll is true, otherwise 0.
            uploadData.Add("enabled", IsCheckAll ? 1 : 0);
            uploadData.Add("user_pk", PublicVariables.CurrentUser.pk);
            uploadData.Add("user_name", PublicVariables.CurrentUser.v_name);
            var json = JsonHelper.ToJson(uploadData);
            WebServiceManager.Instance.EmpBatchUpdateEnabledServerCommission(json);
        }

        /// <summary>
        /// Saves the selected row at once through EditCommissionItemData.
        /// </summary>
        private void ShadeCommissionData_OnClick(object sender, RoutedEventArgs e)
        {
            if (SelectServeData == null)
            {
                return;
            }

            this.EditCommissionItemData();
        }

        /// <summary>
        /// A change of commission type is saved right away, the same way as a value edit.
        /// </summary>
        private void CommissionTypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectServeData == null)
            {
                return;
            }

            this.EditCommissionItemData();
        }

        /// <summary>
        /// The reload is skipped whenever no duty row is selected, whichever tab is now active.
        /// LoadCommissionServeDataList then applies its own per-tab check. This also runs when
        /// InitTabControl selects a tab.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectDutyData == null)
            {
                return;
            }

            LoadCommissionServeDataList();
        }

        /// <summary>
        /// Opens the copy dialog for the active tab modally, passing the current employee or duty
        /// and item type 0, the same item type the service rows use. The rows are not reloaded
        /// after it closes.
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            if (TabControlType.SelectedIndex == 0)
            {
                EmployeeCommissionCopy passwordLogin = new EmployeeCommissionCopy();
                passwordLogin.m_model = SelectEmployeeData;
                passwordLogin.itemType = 0;
                passwordLogin.Owner = this;
                passwordLogin.ShowDialog();
                return;
            }
            else if (TabControlType.SelectedIndex == 1)
            {
                DutyCommissionCopy passwordLogin = new DutyCommissionCopy();
                passwordLogin.m_model = selectDutyData;
                passwordLogin.itemType = 0;
                passwordLogin.Owner = this;
                passwordLogin.ShowDialog();
                return;
            }
        }

        /// <summary>
        /// A search reloads the rows with the new text applied as a short-code filter.
        /// </summary>
        private void tzxTextBoxExSearch_OnSearch(object sender, FenteTia.Controls.TextBoxs.SearchEventArgs e)
        {
            LoadCommissionServeDataList();
        }

        private void TzxCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // The selection is cleared first, so any edit handler raised while rows change returns
            // at its null check instead of saving a single row.
            SelectServeData = null;

            if (EmployeeItemDataLists != null && EmployeeItemDataLists.Count > 0)
            {
                var empGoodsPushMonyInfoLists = new List<emp_goods_push_money>();
                var updateEmpGoodsPushMonyInfoLists = new List<emp_goods_push_money>();
                foreach (var data in EmployeeItemDataLists)
                {
                    // Every shown row takes the header state: 1 when IsCheckAll is true, otherwise
                    // 0.
                    if (IsCheckAll == false)
                    {
                        data.i_enabled = 0;
                    }
                    else
                    {
                        data.i_enabled = 1;
                    }

                    // Rows with pk > 0 already exist and go to the bulk update. The others are
                    // inserted and uploaded one at a time here and collected in the first list.
                    if (data.pk > 0)
                    {
                        updateEmpGoodsPushMonyInfoLists.Add(data);
                    }
                    else
                    {
                        empGoodsPushMonyInfoLists.Add(data);
                        EmployeeManager.Instance.AddItemPushMoney(data);
                        WebServiceManager.Instance.UpdateEmpServerCommission(data.pk.ToString());

                    }
                }

                // This is called even when every row was new, in which case the update list is
                // empty.
                BatchOperationCommissionItemDataLists(empGoodsPushMonyInfoLists,
                    updateEmpGoodsPushMonyInfoLists);
            }
        }

        /// <summary>
        /// Runs after the column choice in DoLoaded. For the basic, lite and trial versions it
        /// hides both CBQTC columns whatever the settings say; other versions keep the earlier
        /// choice.
        /// </summary>
        private void RestrictFromSoftware()
        {
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.BasicVersion:
                case SoftVersionType.LiteVersion:
                case SoftVersionType.TrialVersion:
                    column_CBQTC.Visibility = Visibility.Collapsed;
                    columnHK_CBQTC.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // If neither tab item is selected, no selection check is made.
            if (TabItemEmpComms.IsSelected)
            {
                if (SelectEmployeeData == null)
                {
                    return;
                }
            }
            else if (TabItemDutyComms.IsSelected)
            {
                if (SelectDutyData == null)
                {
                    return;
                }
            }
            if (EmployeeItemDataLists == null || EmployeeItemDataLists.Count == 0)
            {
                return;
            }

            var item_staff_commission_differentiate_divide_card = ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.GetStaffManagerSettingForKey(
                ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_staff_commission_differentiate_divide_card);
            // A setting of "2" opens BatchUpdateCommissions, and any other value, including a
            // missing key, opens BatchUpdateCommission. Both dialogs receive the current
            // selections and the same live row collection.
            if (item_staff_commission_differentiate_divide_card != null && item_staff_commission_differentiate_divide_card == "2")
            {
                BatchUpdateCommissions batchUpdateCommissionDialog = new BatchUpdateCommissions();
                batchUpdateCommissionDialog.SelectEmployeeData = this.SelectEmployeeData;
                batchUpdateCommissionDialog.SelectDutyData = this.SelectDutyData;
                batchUpdateCommissionDialog.EmployeeItemDataLists = this.EmployeeItemDataLists;
                batchUpdateCommissionDialog.Owner = this;
                batchUpdateCommissionDialog.ShowDialog();
            }
            else
            {
                BatchUpdateCommission batchUpdateCommissionDialog = new BatchUpdateCommission();
                batchUpdateCommissionDialog.SelectEmployeeData = this.SelectEmployeeData;
                batchUpdateCommissionDialog.SelectDutyData = this.SelectDutyData;
                batchUpdateCommissionDialog.EmployeeItemDataLists = this.EmployeeItemDataLists;
                batchUpdateCommissionDialog.Owner = this;
                batchUpdateCommissionDialog.ShowDialog();
            }
            // After the modal dialog closes, the rows are reloaded from storage so the grid shows
            // what the dialog saved.
            LoadCommissionServeDataList();
        }

        private void tzxDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reloads the rows for the newly selected employee; the event is marked handled so it
            // does not bubble further.
            LoadCommissionServeDataList();
            e.Handled = true;
        }

        private void tzxDataGridDuty_SelecttionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reloads the rows for the newly selected duty; the event is marked handled so it does
            // not bubble further.
            LoadCommissionServeDataList();
            e.Handled = true;
        }

        private void TzxDataGridServeCommission_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// A setting of "2" hides the employee tab and selects the duty tab. Any other value,
        /// including a missing key, hides the duty tab and selects the employee tab, so only one
        /// tab is ever offered. Selecting a tab raises TabControl_SelectionChanged.
        /// </summary>
        private void InitTabControl()
        {
            var item_staff_commission_zdktc_divide_card = ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.GetStaffManagerSettingForKey(
                ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_enabled_staff_or_Duty_commission);
            if (item_staff_commission_zdktc_divide_card != null &&
                item_staff_commission_zdktc_divide_card == "2")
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
    }
}
