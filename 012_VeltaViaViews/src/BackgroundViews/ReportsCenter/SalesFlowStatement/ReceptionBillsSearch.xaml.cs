/*
 * A search window that fills its filter drop-downs, sets a default date range and runs a first
 * query when it loads, then hides or shows grid columns and total labels by software version. The
 * window is its own DataContext, so XAML bindings read the public properties below, and each
 * setter raises OnPropertyChanged with its property name. The Loaded handler drives the order: it
 * fills the date-field selector, calls loadDataLists to set dates and the operator, staff,
 * business-type and item-type filters, calls the query click handler with null arguments, and then
 * applies InitControlVisibility. The business-type selection handler later swaps the item-type
 * list and shows or hides the item-type filter, depending on the selected entry's text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.Login;
using GarviTro.BLL.SystemManagement;
using GarviTro.VersionManager;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.MarketingTimeHelper;
using System.Runtime.CompilerServices;
using OperatorManager = GarviTro.BLL.SystemManagement.OperatorManager;
namespace VeltaVia.Views.BackgroundViews.ReportsCenter.SalesFlowStatement
{
    /// <summary>
    /// 收银流水单搜索界面
    /// </summary>
    public partial class ReceptionBillsSearch : WindowBase
    {
        /// <summary>
        /// 搜索条件
        /// </summary>
        private ReceptionSearchModel _receptionSearch = new ReceptionSearchModel();

        #region Utilities
        /// <summary>
        /// 角标
        /// </summary>
        private Visibility _isBusyVisibility;
        /// <summary>
        /// 角标
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            // The string passed to OnPropertyChanged must match the property name exactly, or
            // bindings to IsBusyVisibility will not refresh; the same holds for every setter
            // below.
            set { _isBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); }
        }

        /// <summary>
        /// 全部数据
        /// </summary>
        private List<DataGridItemWater> allDataGridItemWater = new List<DataGridItemWater>();

        /// <summary>
        ///销售单品表
        /// </summary>
        private List<ItemSalesModel> ItemSalesTable = new List<ItemSalesModel>();

        /// <summary>
        /// 商品分类数据
        /// </summary>
        private ObservableCollection<DataGridItemWater> _categoryDataLists =
            new ObservableCollection<DataGridItemWater>();
        /// <summary>
        /// 商品分类数据
        /// </summary>
        public ObservableCollection<DataGridItemWater> CategoryDataLists
        {
            get { return _categoryDataLists; }
            // Only assigning a new collection raises this notification; adding to or removing from
            // the existing ObservableCollection notifies through the collection itself.
            set { _categoryDataLists = value; OnPropertyChanged("CategoryDataLists"); }
        }

        /// <summary>
        /// 选中数据
        /// </summary>
        private DataGridItemWater _selectedCategoryData;
        /// <summary>
        /// 选中数据
        /// </summary>
        public DataGridItemWater SelectedCategoryData
        {
            get { return _selectedCategoryData; }
            set { _selectedCategoryData = value; OnPropertyChanged("SelectedCategoryData"); }
        }

        /// <summary>
        /// 销售单品表
        /// </summary>
        private ObservableCollection<ItemSalesModel> _ItemSales =
            new ObservableCollection<ItemSalesModel>();
        /// <summary>
        /// 销售单品表
        /// </summary>
        public ObservableCollection<ItemSalesModel> ItemSalesList
        {
            get { return _ItemSales; }
            set { _ItemSales = value; OnPropertyChanged("ItemSalesList"); }
        }

        /// <summary>
        /// 操作员数据列表
        /// </summary>
        private List<base_user_account> _userAccountDataLists = new List<base_user_account>();
        /// <summary>
        /// 操作员数据列表
        /// </summary>
        public List<base_user_account> UserAccountDataLists
        {
            // LoadUserAccountDataList fills this List with Add, AddRange and Clear, none of which
            // go through this setter; a plain List<T> raises no change events, so the setter is
            // the only path here that notifies bindings.
            get { return _userAccountDataLists; }
            set { _userAccountDataLists = value; OnPropertyChanged("UserAccountDataLists"); }
        }

        /// <summary>
        /// 选择操作员数据
        /// </summary>
        private base_user_account _selectUserData = new base_user_account();
        /// <summary>
        /// 选择操作员数据
        /// </summary>
        public base_user_account SelectUserData
        {
            get { return _selectUserData; }
            // The backing field starts as a new empty account rather than null, so readers see an
            // object before any selection is made; the other selection fields below follow the
            // same pattern.
            set { _selectUserData = value; OnPropertyChanged("SelectUserData"); }
        }

        /// <summary>
        /// 收银方式数据列表
        /// </summary>
        private List<base_cashier_way> _cashierWayDatalists = new List<base_cashier_way>();
        /// <summary>
        /// 收银方式数据列表
        /// </summary>
        public List<base_cashier_way> CashierWayDatalists
        {
            get { return _cashierWayDatalists; }
            set { _cashierWayDatalists = value; OnPropertyChanged("CashierWayDatalists"); }
        }

        /// <summary>
        /// 选择收银方式数据
        /// </summary>
        private base_cashier_way _selectCashierWayData = new base_cashier_way();
        /// <summary>
        /// 选择收银方式数据
        /// </summary>
        public base_cashier_way SelectCashierWayData
        {
            get { return _selectCashierWayData; }
            set { _selectCashierWayData = value; OnPropertyChanged("SelectCashierWayData"); }
        }
        /// <summary>
        /// 选择员工数据
        /// </summary>
        private emp_staff_info _selectStaffData = new emp_staff_info();
        /// <summary>
        /// 选择员工数据
        /// </summary>
        public emp_staff_info SelectStaffData
        {
            get { return _selectStaffData; }
            set { _selectStaffData = value; OnPropertyChanged("SelectStaffData"); }
        }
        /// <summary>
        /// 物品类型
        /// </summary>
        private base_goods_type _selectItemTypeData = new base_goods_type();
        /// <summary>
        /// 物品类型
        /// </summary>
        public base_goods_type SelectItemTypeData
        {
            get { return _selectItemTypeData; }
            set { _selectItemTypeData = value; OnPropertyChanged("SelectItemTypeData"); }
        }
        /// <summary>
        /// 流水打开判断
        /// </summary>
        public bool tCgzFlag = true;
        #endregion
        /// <summary>
        /// Being static, this one value is shared by every instance of this window.
        /// </summary>
        private static string isSearchByBillTime;

        private bool isUpdateReason;

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public ReceptionBillsSearch()
        {
            InitializeComponent();
            // Pointing DataContext at the window itself is what lets XAML bindings reach
            // properties such as CategoryDataLists and SelectUserData.
            DataContext = this;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public ReceptionBillsSearch(string title)
            : this()
        {
            // A null or empty title keeps the title set in XAML.
            if (!string.IsNullOrEmpty(title))
            {
                this.Title = title;                
            }            
        }
        #endregion
        #region 控件事件定义

        /// <summary>
        /// 按版本初始化控件显示
        /// </summary>
        private void InitControlVisibility()
        {
            // The six total labels start collapsed so that every version except V18 keeps them
            // hidden; only the V18 branch turns them back on.
            lbTotalZjMoney.Visibility = Visibility.Collapsed;
            lbTotalZjxfMoney.Visibility = Visibility.Collapsed;
            lbTotalQcczMoney.Visibility = Visibility.Collapsed;
            labelsTotalZjMoney.Visibility = Visibility.Collapsed;
            labelsTotalZjxfMoney.Visibility = Visibility.Collapsed;
            labelsTotalQcczMoney.Visibility = Visibility.Collapsed;
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                // V9, and any version not listed in the switch, keeps the XAML defaults apart from
                // the collapsed labels above.
                case SoftVersionType.V9:
                    break;
                case SoftVersionType.V10:
                case SoftVersionType.V12:
                    // V10 and V12 share this branch and only change the bill-number box
                    // placeholder.
                    ZenrarenTextBoxExBillNo.PlaceHolder = "请输入单号";
                    break;
                case SoftVersionType.V11:
                    columnExtra.Visibility = Visibility.Collapsed;
                    break;
                case SoftVersionType.V18:
                    columnExtra.Visibility = Visibility.Collapsed;
                    // The three extra columns are set Visible only in this branch; in other
                    // versions they keep whatever visibility the XAML gives them.
                    columnZjMoney.Visibility = Visibility.Visible;
                    columnZjxfMoney.Visibility = Visibility.Visible;
                    columnQcczMoney.Visibility = Visibility.Visible;
                    lbTotalZjMoney.Visibility = Visibility.Visible;
                    lbTotalZjxfMoney.Visibility = Visibility.Visible;
                    lbTotalQcczMoney.Visibility = Visibility.Visible;
                    labelsTotalZjMoney.Visibility = Visibility.Visible;
                    labelsTotalZjxfMoney.Visibility = Visibility.Visible;
                    labelsTotalQcczMoney.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ReceptionBillsSearch_Loaded(object sender, RoutedEventArgs e)
        {
            // tCgzFlag is a public field read only here, so a caller must set it before Loaded
            // fires; when it is false, the edit button is collapsed and the export button takes
            // over its corner radius.
            if (tCgzFlag == false)
            {
                btnOrderComEdit.Visibility = Visibility.Collapsed;
                btnExport.CornerRadius = btnOrderComEdit.CornerRadius;
            }

            // Entries are appended in this fixed order, and index 0 selects the first one as the
            // default date field.
            ZenrarenComboBoxSelectData.Items.Add("入账时间");
            ZenrarenComboBoxSelectData.Items.Add("开始时间");
            ZenrarenComboBoxSelectData.Items.Add("结束时间");
            ZenrarenComboBoxSelectData.Items.Add("修改时间");
            ZenrarenComboBoxSelectData.Items.Add("保存时间");
            ZenrarenComboBoxSelectData.Items.Add("关闭时间");
            ZenrarenComboBoxSelectData.Items.Add("完结时间");
            ZenrarenComboBoxSelectData.SelectedIndex = 0;

            // The filters and dates are loaded before the first query so the query handler reads
            // populated controls. Version visibility is applied only after that query.
            this.loadDataLists();
            BtnQuery_Click(null, null);
            InitControlVisibility();            
            // This combo is filled after the first query and gets no SelectedIndex here, so it has
            // no selection during that query.
            ZenrarenComboBoxType.Items.Add("全部");
            ZenrarenComboBoxType.Items.Add("主人");
        }

        /// <summary>
        /// 加载下拉数据
        /// </summary>
        public void loadDataLists()
        {           
            // The start bound is first set to midnight today and the end bound to the current
            // moment.
            dtpStartDate.SelectedDateTime = DateTime.Today;
            dtpEndDate.SelectedDateTime = DateTime.Now;
            //包含市场时间的修改
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime,true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime,false);
            // The remaining filter sources are loaded after the dates; each loader resets its own
            // combo to the first entry.
            LoadUserAccountDataList();
            InitPaymentWayInfo();
            InitSellWayInfo();
            loadItemAndBusinessTypeCombox();
            LoadStaffInfoList();
        }
        /// <summary>
        /// 加载员工数据
        /// </summary>
        private void LoadStaffInfoList()
        {
            List<emp_staff_info> result = new List<emp_staff_info>();
            emp_staff_info model = new emp_staff_info();
            // A placeholder row with pk -1 goes first, so SelectedIndex 0 picks it rather than a
            // real employee.
            model.pk = -1;
            model.v_name = "全部";
            result.Add(model);
            // Employees come from GetEmployeeInfoModelLists with argument 0; LoadAllStaffInfoList
            // builds the same shape from the parameterless GetEmployeeInfoModelList.
            result.AddRange(EmployeeManager.Instance.GetEmployeeInfoModelLists(0));
            ZenrarenComboBoxStaffInfo.ItemsSource = result;
            ZenrarenComboBoxStaffInfo.SelectedIndex = 0;
        }

        /// <summary>
        /// 加载业务类型和物品类型
        /// </summary>
        private void loadItemAndBusinessTypeCombox()
        {
            ZenrarenComboBoxBusinessType.Items.Add("全部");
            // These entries are matched by text in ZenrarenComboBoxBusinessType_OnSelectionChanged,
            // so "2" and "3" must keep exactly this spelling.
            ZenrarenComboBoxBusinessType.Items.Add("2");
            // The business-type combo holds "全部", "2", "3" and "充值", plus "按摩" on V9 and V11, so
            // its entry count is four or five.
            ZenrarenComboBoxBusinessType.Items.Add("3");
            ZenrarenComboBoxBusinessType.Items.Add("充值");
            if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.V9
                || PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.V11)//洗浴
            {
                ZenrarenComboBoxBusinessType.Items.Add("按摩");
            }
            ZenrarenComboBoxBusinessType.SelectedIndex = 0;
            // The item-type list is loaded with argument 0, the same source the selection handler
            // uses for "2".
            List<base_goods_type> result = GoodsManagement.Instance.GetTypeModelList(0);
            ZenrarenComboBoxItemType.ItemsSource = result;
            ZenrarenComboBoxItemType.SelectedIndex = 0;
        }


        /// <summary>
        /// 业务类型改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenComboBoxBusinessType_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no selection the handler returns before touching visibility, so the null branch
            // of the ternary below is never reached.
            if (ZenrarenComboBoxBusinessType.SelectedItem == null) return;
            // Both item-type controls are hidden first. Only "2" and "3" make them visible again,
            // so choosing "全部", "充值" or "按摩" leaves them hidden.
            labelItemType.Visibility = Visibility.Hidden;
            ZenrarenComboBoxItemType.Visibility = Visibility.Hidden;
            string name = ZenrarenComboBoxBusinessType.SelectedItem == null ? "2" : ZenrarenComboBoxBusinessType.SelectedItem.ToString();
            switch (name)
            {
                case "2"://消费
                    labelItemType.Visibility = Visibility.Visible;
                    ZenrarenComboBoxItemType.Visibility = Visibility.Visible;
                    // For "2" the type list is fetched with argument 0, and for "3" with argument
                    // 1. Each change replaces ItemsSource and resets the item-type selection to
                    // the first entry.
                    List<base_goods_type> resule = GoodsManagement.Instance.GetTypeModelList(0);
                    ZenrarenComboBoxItemType.ItemsSource = resule;
                    ZenrarenComboBoxItemType.SelectedIndex = 0;
                    break;
                case "3":
                    labelItemType.Visibility = Visibility.Visible;
                    ZenrarenComboBoxItemType.Visibility = Visibility.Visible;
                    List<base_goods_type> resule1 = GoodsManagement.Instance.GetTypeModelList(1);
                    ZenrarenComboBoxItemType.ItemsSource = resule1;
                    ZenrarenComboBoxItemType.SelectedIndex = 0;
                    break;
            }
        }


        /// <summary>
        /// 加载操作员权限判断、值
        /// </summary>
        private void LoadUserAccountDataList()
        {
            // The list is restricted to the current user only when all three conditions hold:
            // hand-lobby pattern, a logged-in user, and that user's operator record with
            // i_cktrdd_flag equal to 0. If GetOperatorModel returns null, the null-conditional
            // makes the comparison false, and the full list is loaded.
            bool isDefaultLoadUser = true;
            //手工机模式下 查询操作员应为本操作员
            if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.HandLobbyPattern
                && PublicVariables.CurrentUser != null
                && OperatorManager.Instance.GetOperatorModel(PublicVariables.CurrentUser.i_operator_pk.Value)?.i_cktrdd_flag == 0)
            {
                isDefaultLoadUser = false;
                // In the restricted branch, the current user is appended without clearing the list
                // first.
                this.UserAccountDataLists.Add(PublicVariables.CurrentUser);
            }
            if (isDefaultLoadUser)
            {
                // The default path clears the list, then adds a pk -1 placeholder ahead of every
                // account from LoginManager.
                this.UserAccountDataLists.Clear();

                //操作员
                base_user_account defaultModel = new base_user_account();
                defaultModel.pk = -1;
                defaultModel.v_name = "全部";
                UserAccountDataLists.Add(defaultModel);
                List<base_user_account> result = LoginManager.Instance.GetAccountModelList();
                UserAccountDataLists.AddRange(result);
            }
            // Index 0 is the current user in the restricted case and the placeholder otherwise.
            ZenrarenComboBoxCashier.SelectedIndex = 0;
        }

        /// <summary>
        /// 加载全部员工数据
        /// </summary>
        private void LoadAllStaffInfoList()
        {
            // This builds the same placeholder-first list as LoadStaffInfoList but calls the
            // parameterless GetEmployeeInfoModelList. It replaces the staff combo's ItemsSource
            // and resets the selection to the placeholder.
            List<emp_staff_info> result = new List<emp_staff_info>();
            emp_staff_info model = new emp_staff_info();
            model.pk = -1;
            model.v_name = "全部";
            result.Add(model);
            result.AddRange(EmployeeManager.Instance.GetEmployeeInfoModelList());
            ZenrarenComboBoxStaffInfo.ItemsSource = result;
            ZenrarenComboBoxStaffInfo.SelectedIndex = 0;
        }

        #endregion
    }
}
