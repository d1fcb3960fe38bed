/*
 * Lets a user pick service items and a payment for a member's count-based recharge, with optional
 * staff commission rows, and hands the result back through public fields. On load, parameter
 * settings decide which controls and commission columns show; the goods-type tree, the cashier
 * combo and the payment list are filled; and an existing m_memRechargeTimeRecordModel pre-fills
 * the form. Picking a tree node stashes the ticked rows of the shown type in m_SelectItemInfo and
 * reloads items for the new type, re-ticking any stashed ones, so selections survive switching
 * types. Ticks and counts drive the amount box, and amount or staff changes recompute each
 * commission row's figures. Save validates, builds the record and closes with a true dialog
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.ObjectModel;
using GarviTro.BLL.GoodsManagement;
using GarviTro;
using System.Windows.Threading;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Models.Model;
using FenteTia.Controls.TextBoxs;
using FenteTia.Controls.ComboBoxs;
using QuaviNex.Log;
using FenteTia;
using GarviTro.Common;
using VeltaVia.ViewModels.BackgroundViewModels.EmployeeSetViewModels;
using VeltaVia.ViewModels.BackgroundViewModels.SellSettingSets;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge
{
    /// <summary>
    /// SelectServicesProjectWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectServicesProjectWindow : FenteTia.Template.WindowBase
    {
        #region 属性
        private Visibility _isBusyVisibility;
        /// <summary>
        /// Visibility of the busy indicator; the constructor shows it and each item load hides it
        /// once the rows are built.
        /// </summary>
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
        /// Full, unfiltered item list of the current type. The search handler filters from it, so
        /// every search starts from all items of that type. After a load it is the same instance as
        /// ServerDataLists until a search replaces ServerDataLists.
        /// </summary>
        private ObservableCollection<GoodItemInfo> loadData = new ObservableCollection<GoodItemInfo>();
        /// <summary>
        /// Rows shown in the item grid: either the full list of the current type or a search
        /// result. A search result holds the same item objects as loadData, so a tick made in it
        /// also shows in loadData.
        /// </summary>
        private ObservableCollection<GoodItemInfo> serverDataLists = new ObservableCollection<GoodItemInfo>();
        /// <summary>
        /// 商品数据源
        /// </summary>
        public ObservableCollection<GoodItemInfo> ServerDataLists
        {
            get { return serverDataLists; }
            set
            {
                serverDataLists = value;
                OnPropertyChanged("ServerDataLists");
            }
        }

        private ObservableCollection<TreeViewModel> goodsTypeTreeLists;

        /// <summary>
        /// 商品类别树
        /// </summary>
        public ObservableCollection<TreeViewModel> GoodsTypeTreeLists
        {
            get { return goodsTypeTreeLists; }
            set
            {
                goodsTypeTreeLists = value;
                OnPropertyChanged("GoodsTypeTreeLists");
            }
        }

        /// <summary>
        /// On load, this and MemberCommissionsList are set to one shared collection of active staff
        /// (i_state_type 0).
        /// </summary>
        private ObservableCollection<emp_staff_info> memberCommissionsDataSource = new ObservableCollection<emp_staff_info>();

        public ObservableCollection<emp_staff_info> MemberCommissionsDataSource
        {
            get { return memberCommissionsDataSource; }
            set
            {
                memberCommissionsDataSource = value;
                OnPropertyChanged("MemberCommissionsDataSource");
            }
        }
        /// <summary>
        /// Source that SearchString filters and that each newly appended commission row copies for
        /// its staff choices.
        /// </summary>
        private ObservableCollection<emp_staff_info> memberCommissionsList = new ObservableCollection<emp_staff_info>();

        public ObservableCollection<emp_staff_info> MemberCommissionsList
        {
            get { return memberCommissionsList; }
            set
            {
                memberCommissionsList = value;
                OnPropertyChanged("MemberCommissionsList");
            }
        }

        /// <summary>
        /// Text treated as no search. When SearchString equals it, the filter uses an empty string,
        /// which every name and number contains, so all staff are offered.
        /// </summary>
        public string placeHolderString = "";

        public string PlaceHolderString
        {
            get { return placeHolderString; }
            set
            {
                placeHolderString = value;
                OnPropertyChanged("PlaceHolderString");
            }
        }

        private string searchString;
        /// <summary>
        /// Setting the text filters MemberCommissionsList by name or number containing it and
        /// replaces the staff choices of SelectEmpCommissionModel. With no selected row, only the
        /// stored value changes.
        /// </summary>
        public string SearchString
        {
            get { return searchString; }
            set
            {
                this.searchString = value;
                var search = "";
                if (SearchString != placeHolderString)
                {
                    search = searchString;
                }
                var lists = MemberCommissionsList.Where(p => p.v_name.Contains(search) || p.v_no.Contains(search)).ToList();
                if (SelectEmpCommissionModel != null)
                {
                    SelectEmpCommissionModel.Datalists = new ObservableCollection<emp_staff_info>(lists);
                }
                OnPropertyChanged("SearchString");
            }
        }

        private ObservableCollection<empCommissionModel> empCommissionRecordList = new ObservableCollection<empCommissionModel>();
        /// <summary>
        /// 选中职员+员工信息记录
        /// </summary>
        public ObservableCollection<empCommissionModel> EmpCommissionRecordList
        {
            get { return empCommissionRecordList; }
            set
            {
                empCommissionRecordList = value;
                OnPropertyChanged("EmpCommissionRecordList");
            }
        }

        private GoodItemInfo selectItemModel = null;
        public GoodItemInfo SelectItemModel
        {
            get { return selectItemModel; }
            set
            {
                selectItemModel = value;
                OnPropertyChanged("SelectItemModel");
            }
        }

        /// <summary>
        /// The commission row that SearchString and the staff-combo handler act on; both leave the
        /// rows alone while it is null.
        /// </summary>
        private empCommissionModel selectEmpCommissionModel = null;
        public empCommissionModel SelectEmpCommissionModel
        {
            get { return selectEmpCommissionModel; }
            set
            {
                selectEmpCommissionModel = value;
                OnPropertyChanged("SelectEmpCommissionModel");
            }
        }

        #region 支付方式集合
        private ObservableCollection<CashierWayModelBase> paymentWayList = new ObservableCollection<CashierWayModelBase>();
        /// <summary>
        /// 支付方式集合
        /// </summary>
        public ObservableCollection<CashierWayModelBase> PaymentWayList
        {
            get { return paymentWayList; }
            set
            {
                paymentWayList = value;
                this.OnPropertyChanged("PaymentWayList");
            }
        }
        //选中的支付方式
        private CashierWayModelBase selectPaymentWay = null;
        public CashierWayModelBase SelectPaymentWay
        {
            get { return selectPaymentWay; }
            set
            {
                selectPaymentWay = value;
                this.OnPropertyChanged("SelectPaymentWay");
            }
        }
        #endregion
        #endregion

        #region 全局变量
        /// <summary>
        /// 选中的项目
        /// </summary>
        public List<GoodItemInfo> m_SelectItemInfo = new List<GoodItemInfo>();

        /// <summary>
        /// 当前充次卡集合
        /// </summary>
        public mem_recharge_time_record m_memRechargeTimeRecordModel = null;

        /// <summary>
        /// Payment ways for the recharge-times combo; the edit pre-fill looks up the saved pay kind
        /// and name in this list.
        /// </summary>
        private List<base_cashier_way> cashierWayMemModelLists = null;

        /// <summary>
        /// 是否为编辑
        /// </summary>
        public bool isEdit = false;

        /// <summary>
        /// Raw staff-commission switch read on load. "0" hides the commission panel, and
        /// textMoney_TextChanged parses this value as an int to decide whether to recompute
        /// commissions.
        /// </summary>
        string resul = "";
        /// <summary>
        /// Commission rules of the active mode only. Each rule covers an inclusive amount range for
        /// one staff pk or duty pk.
        /// </summary>
        List<emp_member_commission> listEmpModel = new List<emp_member_commission>();

        /// <summary>
        /// 员工会员提成方式（0：员工  1：职务）
        /// </summary>
        public int m_i_enabled_member_staff_or_Duty_commission = 0;
        /// <summary>
        /// Payment way last checked by listBoxsMoney_SelectionChanged, kept so that the next
        /// selection can clear that check first.
        /// </summary>
        CashierWayModelBase systemCashierWayModel = null;
        #endregion

        #region 构造函数
        /// <summary>
        /// Binds the XAML to this window's own properties. The busy indicator shown here stays up
        /// until an item load for a tree node finishes.
        /// </summary>
        public SelectServicesProjectWindow()
        {
            InitializeComponent();
            this.DataContext = this;
            IsBusyVisibility = Visibility.Visible;
        }
        #endregion

        #region 页面事件
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            // Cap for the amount box, used only when no maximum is configured.
            int textMoneyMaxMoney = 999999;
            // The cashier combo must be filled before the edit pre-fill below, which searches
            // cashierWayMemModelLists for the saved pay kind.
            LoadGoodsType();
            LoadCashierWayMemModelList();
            //加载支付方式
            List<base_cashier_way> list = CashierWayManager.Instance.GetCashierWayMemModelList();

            // Every payment way starts unchecked; listBoxsMoney_SelectionChanged sets the check
            // for the selected one.
            foreach (base_cashier_way model in list)
            {
                CashierWayModelBase baseModel = new CashierWayModelBase();
                baseModel.IsChecked = false;
                baseModel.CashierWayModel = model;
                PaymentWayList.Add(baseModel);
            }
            // 选择第一个
            SelectPaymentWay = PaymentWayList.FirstOrDefault();

            //员工项目会员提成方式（0：员工  1：职务）
            var m_i_enabled_member_staff_or_Duty_commissionStr = EmployeeParameterSetting.GetStaffManagerSettingForKey(EmployeeParameterSetting.i_enabled_member_staff_or_Duty_commission);
            // An empty or missing setting keeps mode 0, which matches rules per staff member; a
            // non-numeric value makes int.Parse throw.
            if (!string.IsNullOrEmpty(m_i_enabled_member_staff_or_Duty_commissionStr))
            {
                m_i_enabled_member_staff_or_Duty_commission = int.Parse(m_i_enabled_member_staff_or_Duty_commissionStr);
            }
            //是否允许修改充次金额
            var ischongzhiModifyMoney = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_allow_update_rechage_time_money);

            // Only the exact value "0" locks the amount. Any other value, null included, leaves it
            // editable.
            if (ischongzhiModifyMoney == "0")
            {
                textMoney.IsEnabled = false;
            }
            else
            {
                textMoney.IsEnabled = true;
            }
            //是否为员工会员提成
            List<emp_staff_info> tempStaffList = null;
            this.resul = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_yuan_gong_ti_cheng);
            // With commissions off, the grid's second column is dropped if it exists and the panel
            // is hidden. The rule and staff lists then stay empty.
            if (resul == "0")
            {
                if (gridBottom.ColumnDefinitions.Count > 1)
                {
                    gridBottom.ColumnDefinitions.RemoveAt(1);
                }
                panelCommissionInfo.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                //获取会员提成
                listEmpModel = EmployeeManager.Instance.GetEmpMemberModelList().Where(p =>
                {
                    // Keeping only rules of the configured mode lets the lookups match i_staff_pk
                    // against a staff pk in mode 0 and against a duty pk in mode 1.
                    return p.i_type == m_i_enabled_member_staff_or_Duty_commission;
                }).ToList();
                //获取职员信息
                tempStaffList = EmployeeManager.Instance.GetEmployeeInfoModelList().Where(p => p.i_state_type == 0).ToList();

                //加载员工选择框数据
                this.MemberCommissionsDataSource = this.MemberCommissionsList = new ObservableCollection<emp_staff_info>(tempStaffList);
                var temp_empMemTypeStr = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_emp_commission_type);
                // Setting "1" shows the fixed-amount column and hides the rate column; "0" does
                // the reverse. In both cases i_hide_commission_amount "1" hides the remaining
                // column too. Other values leave both columns as they were.
                switch (temp_empMemTypeStr)
                {
                    case "1":
                        this.dataGridColumnRate.Visibility = System.Windows.Visibility.Collapsed;
                        var input1 = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hide_commission_amount);
                        if (input1 != "1")
                        {
                            this.dataGridColumnCommission.Visibility = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            this.dataGridColumnCommission.Visibility = System.Windows.Visibility.Collapsed;
                        }
                        break;
                    case "0":
                        this.dataGridColumnCommission.Visibility = System.Windows.Visibility.Collapsed;
                        var input = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hide_commission_amount);
                        if (input != "1")
                        {
                            this.dataGridColumnRate.Visibility = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            this.dataGridColumnRate.Visibility = System.Windows.Visibility.Collapsed;
                        }
                        break;
                    default:
                        break;
                }
            }

            // Edit pre-fill: the combo matches on both pay type and name, the payment list on type
            // only. f_pay_money.Value throws if the saved amount is null.
            if (this.m_memRechargeTimeRecordModel != null)
            {
                this.cmbCashierWayList.SelectedItem = cashierWayMemModelLists.FirstOrDefault(p => p.i_payment_type == m_memRechargeTimeRecordModel.i_pay_kind && p.v_payment_way == m_memRechargeTimeRecordModel.v_pay_kind_name);
                this.SelectPaymentWay = PaymentWayList.FirstOrDefault(p => p.CashierWayModel.i_payment_type == m_memRechargeTimeRecordModel.i_pay_kind);
                this.textMoney.Text = m_memRechargeTimeRecordModel.f_pay_money.Value.ToString();
            }

            // A new recharge with commissions on starts with one blank row of fixed-ratio type
            // (i_base 1). Rows appended later by the handlers copy MemberCommissionsList instead.
            if (!isEdit && this.resul == "1")
            {
                empCommissionModel empCommissionModel = new empCommissionModel();
                //提成类型【1：固定比例；2；固定金额】（默认为1）
                empCommissionModel.i_base = 1;
                empCommissionModel.Datalists = new ObservableCollection<emp_staff_info>(tempStaffList);
                this.EmpCommissionRecordList.Add(empCommissionModel);
            }
            //备注信息
            if (this.m_memRechargeTimeRecordModel != null)
            {
                this.textBoxRemark.Text = m_memRechargeTimeRecordModel.v_mark;
            }


            // A null setting falls back to 999999; any other string, empty included, goes through
            // ConvertStringToDecimal.
            var query = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.s_chongzhi_max_momey);
            if (query != null)
            {
                this.textMoney.Max = query.ConvertStringToDecimal();
            }
            else
            {
                this.textMoney.Max = textMoneyMaxMoney;
            }
        }

        /// <summary>
        /// 加载支付类别列表
        /// </summary>
        private void LoadCashierWayMemModelList()
        {
            // Rows display v_payment_way and SelectedValue yields i_payment_type; the first way is
            // preselected. Failures are logged with the inner exception's message when there is
            // one, otherwise with the exception's own message.
            try
            {
                cashierWayMemModelLists = CashierWayManager.Instance.GetRechageTimeCashierWay();

                this.cmbCashierWayList.ItemsSource = this.cashierWayMemModelLists;
                this.cmbCashierWayList.DisplayMemberPath = "v_payment_way";
                this.cmbCashierWayList.SelectedValuePath = "i_payment_type";
                if (this.cmbCashierWayList.Items.Count >= 0)
                {
                    this.cmbCashierWayList.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                String msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "加载支付类别列表异常." + msg, ex);
            }
        }

        /// <summary>
        /// 加载商品类型
        /// </summary>
        private void LoadGoodsType()
        {
            // Builds a tree with a single root, the type whose v_parent_no is "0". ForGoodsType
            // hangs every descendant under it from a list sorted by i_sort_num, so siblings keep
            // that order. Without such a root the tree stays empty. Once built, the root is marked
            // selected.
            try
            {
                //得到商服项目类型数据
                var parentModel = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetTypeModelList(0).Where(p => p.v_parent_no == "0").FirstOrDefault();
                var typeModelList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetTypeModelList(0).OrderBy(p => p.i_sort_num).ToList();
                GoodsTypeTreeLists = new ObservableCollection<TreeViewModel>();
                //生成树形结构
                if (parentModel != null)
                {
                    var treeView = new TreeViewModel();
                    treeView.Name = parentModel.v_name;
                    treeView.No = parentModel.v_no;
                    treeView.Pk = parentModel.pk;
                    treeView.TreeMode = parentModel;
                    treeView.ChildList = new ObservableCollection<TreeViewModel>();
                    ForGoodsType(parentModel, typeModelList, treeView);
                    GoodsTypeTreeLists.Add(treeView);

                    GoodsTypeTreeLists.FirstOrDefault().IsSelected = true;
                }
            }
            catch (Exception ex)
            {
                String msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "加载物品类型字典异常." + msg, ex);
            }
        }
        /// <summary>
        /// 生成项目类别树形菜单
        /// </summary>
        /// <param name="model"></param>
        /// <param name="list"></param>
        /// <param name="treeViewModel"></param>
        private void ForGoodsType(base_goods_type model, List<base_goods_type> list, TreeViewModel treeViewModel)
        {
            // Depth-first: each type whose v_parent_no equals this node's v_no becomes a child,
            // and that child's own children are added before the next sibling. For example, root A
            // with children B and C, and D under B, builds A, B, D, then C. Parent numbers that
            // lead back to an ancestor would recurse without end.
            var goodsValue = list.Where(p => p.v_parent_no == model.v_no).ToList();
            foreach (var temp in goodsValue)
            {
                var treeView = new TreeViewModel();
                treeView.Name = temp.v_name;
                treeView.No = temp.v_no;
                treeView.Pk = temp.pk;
                treeView.TreeMode = temp;
                treeView.ChildList = new ObservableCollection<TreeViewModel>();

                treeViewModel.ChildList.Add(treeView);
                ForGoodsType(temp, list, treeView);
            }
        }

        /// <summary>
        /// 选中树形菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeGoodsType_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Before the list is replaced, ticked rows of the type being left are stashed in
            // m_SelectItemInfo. The next load re-ticks those rows and removes them from the stash,
            // so each ticked item sits either in the grid or in the stash.
            if (ServerDataLists != null)
            {
                m_SelectItemInfo.AddRange(ServerDataLists.Where(p => p.IsSelect == true).ToList());
            }
            TreeViewModel treeView = treeGoodsType.SelectedItem as TreeViewModel;
            //得到点击节点的Tag数据
            if (treeView == null)
            {
                return;
            }
            strMarking = treeView.No;
            InitServerGoodsItemDataSource(treeView.No);
        }

        /// <summary>
        /// 初始化商品数据集合
        /// </summary>
        private void InitServerGoodsItemDataSource(string v_no)
        {
            SelectServicesProjectWindow thisObject = this;
            thisObject.IsBusyVisibility = Visibility.Visible;
            // The load is queued on the UI dispatcher at Background priority, so the busy
            // indicator set just above can render before the item query runs. The query still runs
            // on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                List<base_server_item_info> list = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServerItemModelList(v_no);
                loadData.Clear();
                thisObject.ServerDataLists.Clear();
                foreach (var model in list)
                {
                    var goodsInfo = new GoodItemInfo();
                    goodsInfo.pk = model.pk;
                    goodsInfo.v_no = model.v_no;
                    goodsInfo.v_name = model.v_name;
                    goodsInfo.v_type_name = model.v_type_name;
                    goodsInfo.f_retail_price = model.f_retail_price;
                    goodsInfo.v_short_code = model.v_short_code;
                    // A stashed item of this type comes back with its count and remark, ticked,
                    // and leaves the stash. Left there, it would be counted twice in the amount
                    // total, which adds ticked rows and the stash.
                    var cc = m_SelectItemInfo.FirstOrDefault(a => a.v_no == model.v_no && a.pk == model.pk);
                    if (cc != null)
                    {
                        goodsInfo.i_recharge_count = cc.i_recharge_count;
                        goodsInfo.v_mark = cc.v_mark;
                        goodsInfo.IsSelect = true;
                        m_SelectItemInfo.Remove(cc);
                    }
                    thisObject.ServerDataLists.Add(goodsInfo);
                }
                // Keeps the full list of this type for textSearch_OnSearch.
                loadData = thisObject.ServerDataLists;
                thisObject.IsBusyVisibility = Visibility.Collapsed;
            }), DispatcherPriority.Background);
        }

        private void zenrarenDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show 1-based positions: the row at index 0 shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        string strMarking = "";
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // An amount of only spaces counts as empty.
            if (string.IsNullOrEmpty(textMoney.Text.Trim()))
            {
                MessageBoxHelper.ShowDialog("请输入充次金额！", "TIP");
                return;
            }
            else
            {
                //获取选中的商服项目
                m_SelectItemInfo.AddRange(ServerDataLists.Where(p => p.IsSelect == true).ToList());
                // Ticked rows of the shown type have just joined the stash, so this check and the
                // count check cover items from every type visited.
                if (m_SelectItemInfo.Count == 0)
                {
                    MessageBoxHelper.ShowDialog("请选择物品！", "TIP");
                    return;
                }

                //判断选中的物品里面是否有充次金额为0的数据 
                if (m_SelectItemInfo.Where(p => p.i_recharge_count == 0).ToList().Count > 0)
                {
                    // The ticked rows of the shown type are taken back out of the stash before
                    // returning. Otherwise the next save, which adds them again, would hold them
                    // twice.
                    MessageBoxHelper.ShowDialog("请输入选中物品的服务次数！", "TIP");
                    //把不符合规则的数据清除掉
                    foreach (var temp in ServerDataLists.Where(p => p.IsSelect == true)) { m_SelectItemInfo.Remove(temp); }
                    return;
                }
                if (this.SelectPaymentWay == null)
                {
                    MessageBoxHelper.ShowDialog("请选择支付方式！", "TIP");
                    return;
                }

                // The record is built only after every check passes and replaces any record passed
                // in for editing. Its amount comes from InputValue, not from Text.
                m_memRechargeTimeRecordModel = new mem_recharge_time_record();
                m_memRechargeTimeRecordModel.f_pay_money = this.textMoney.InputValue;
                // A payment way whose v_no is "MemCash" is stored as pay kind 7; any other way
                // stores its own i_payment_type.
                m_memRechargeTimeRecordModel.i_pay_kind = SelectPaymentWay.CashierWayModel.v_no == "MemCash" ? 7 : SelectPaymentWay.CashierWayModel.i_payment_type;
                m_memRechargeTimeRecordModel.v_pay_kind_name = SelectPaymentWay.CashierWayModel.v_payment_way;
                m_memRechargeTimeRecordModel.t_pay_time = DateTime.Now;
                m_memRechargeTimeRecordModel.v_mark = this.textBoxRemark.Text;
                // The result stays in m_memRechargeTimeRecordModel and m_SelectItemInfo: the
                // record, and every chosen item with its count and remark.
                this.DialogResult = true;
                this.Close();
            }

        }

        private void comboxsFirstName_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            ZenrarenSearchComboBoxEx zenrarenSearchComboBox = sender as ZenrarenSearchComboBoxEx;
            // Runs when staff is picked in a commission row. It returns early when no row is
            // selected or the row has no staff member yet.
            if (SelectEmpCommissionModel == null || zenrarenSearchComboBox == null)
            {
                return;
            }
            if (SelectEmpCommissionModel.empMemModel == null)
            {
                return;
            }

            //获取员工会员提成
            decimal money = this.textMoney.InputValue;
            emp_member_commission model = null;
            // A rule applies when f_start_money <= amount <= f_end_money and its i_staff_pk equals
            // the staff pk in mode 0, or the staff's duty pk in mode 1. The first such rule wins.
            if (m_i_enabled_member_staff_or_Duty_commission == 0)
            {
                model = listEmpModel.FirstOrDefault(p => p.f_start_money <= money && p.f_end_money >= money && p.i_staff_pk == this.SelectEmpCommissionModel.empMemModel.pk);
            }
            else
            {
                model = this.listEmpModel.FirstOrDefault(p => p.f_start_money <= money && p.f_end_money >= money && p.i_staff_pk == this.SelectEmpCommissionModel.empMemModel.i_duty_pk);
            }

            // With no matching rule, all three figures drop to zero instead of keeping the
            // previous staff's values. With a rule, rate is a percentage: rate 5 and amount 200
            // give rateMoney 5 x 0.01 x 200 = 10, while fixedMoney is f_cztc_money whatever the
            // amount. A null rate or money makes .Value throw.
            if (model == null)
            {
                this.SelectEmpCommissionModel.rateMoney = 0;
                SelectEmpCommissionModel.fixedMoney = 0;
                SelectEmpCommissionModel.rate = 0;
            }
            else
            {
                //计算提成金额
                this.SelectEmpCommissionModel.rateMoney = model.f_cztc_rate.Value * 0.01M * this.textMoney.InputValue;
                SelectEmpCommissionModel.fixedMoney = model.f_cztc_money.Value;
                SelectEmpCommissionModel.rate = model.f_cztc_rate.Value;
            }
            // Filling the last row appends a blank row with its own copy of the staff list, so the
            // grid always ends with an empty row to fill.
            if (this.dataGridCommission.SelectedIndex == this.dataGridCommission.Items.Count - 1)
            {
                empCommissionModel empCommissionModel1 = new empCommissionModel();
                empCommissionModel1.Datalists = new ObservableCollection<emp_staff_info>(MemberCommissionsList);
                this.EmpCommissionRecordList.Add(empCommissionModel1);
            }
        }

        private void btnAddSaleRow_Click(object sender, RoutedEventArgs e)
        {
            // Removes the selected commission row; with none selected, nothing happens.
            empCommissionModel empCommissionModel = this.dataGridCommission.SelectedItem as empCommissionModel;
            if (empCommissionModel == null)
            {
                return;
            }
            // When the row being removed is the last one, a blank row is appended first, so the
            // grid is never left without an empty trailing row.
            if (this.dataGridCommission.SelectedIndex == this.dataGridCommission.Items.Count - 1)
            {
                empCommissionModel empCommissionModel1 = new empCommissionModel();
                empCommissionModel1.Datalists = new ObservableCollection<emp_staff_info>(MemberCommissionsList);
                this.EmpCommissionRecordList.Add(empCommissionModel1);
            }

            EmpCommissionRecordList.Remove(empCommissionModel);
        }

        private void cmbCashierWayList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            base_cashier_way cashierWayModel = this.cmbCashierWayList.SelectedItem as base_cashier_way;
            if (cashierWayModel == null)
            {
                return;
            }
            switch (cashierWayModel.v_no)
            {
                case "MemMembershipCardPayment":

                    return;
                case "MemCredit":

                    return;
                case "MemOtherPayment":

                    return;
                case "MemTransferPayment":

                    return;
                default:

                    break;
            }
        }

        private void textMoney_TextChanged(object sender, TextChangedEventArgs e)
        {
            decimal money = this.textMoney.InputValue;
            // Recomputing is skipped when the commission setting is null or "0"; a non-numeric
            // setting makes int.Parse throw.
            if (this.resul == null || int.Parse(resul) == 0)
            {
                return;

            }
            // Each row with a chosen staff member goes through the same range lookup as the
            // staff-combo handler. A new amount can therefore move a row into another rule's
            // range, or to zero when no rule covers it.
            foreach (var empCommissionModel in this.EmpCommissionRecordList)
            {
                if (empCommissionModel == null || empCommissionModel.empMemModel == null)
                {
                    continue;
                }
                var model = m_i_enabled_member_staff_or_Duty_commission == 0 ? this.listEmpModel.FirstOrDefault(p => p.f_start_money <= money && p.f_end_money >= money && p.i_staff_pk == empCommissionModel.empMemModel.pk) :
                    this.listEmpModel.FirstOrDefault(p => p.f_start_money <= money && p.f_end_money >= money && p.i_staff_pk == empCommissionModel.empMemModel.i_duty_pk);

                if (model == null)
                {
                    empCommissionModel.rateMoney = 0;
                    empCommissionModel.fixedMoney = 0;
                    empCommissionModel.rate = 0;
                }
                else
                {
                    //计算提成金额
                    empCommissionModel.rateMoney = model.f_cztc_rate.Value * 0.01M * money;
                    empCommissionModel.fixedMoney = model.f_cztc_money.Value;
                    empCommissionModel.rate = model.f_cztc_rate.Value;
                }
            }
        }

        /// <summary>
        /// Filters loadData, the full list of the current type, and swaps in a new collection for
        /// the grid, so loadData stays whole for the next search.
        /// </summary>
        private void textSearch_OnSearch(object sender, FenteTia.Controls.TextBoxs.SearchEventArgs e)
        {
            // The short code is matched against the upper-cased text, while name and number use
            // the text as typed. A null v_name or v_no throws here.
            var list = loadData.Where(p => { return p.v_name.Contains(textSearch.Text) || p.v_no.Contains(textSearch.Text) || (p.v_short_code != null && p.v_short_code.Contains(textSearch.Text.ToUpper())); }).ToList();
            ServerDataLists = new ObservableCollection<GoodItemInfo>(list);
        }

        private void checkBox_Checked(object sender, RoutedEventArgs e)
        {
            // Total is price x count over the ticked rows shown plus every stashed item. For
            // example, a shown row at 50 x 3 and a stashed one at 20 x 2 give 150 + 40 = 190. Any
            // amount typed earlier is overwritten.
            textMoney.Text = (ServerDataLists.Where(p => p.IsSelect == true).Sum(p => p.f_retail_price * p.i_recharge_count) + m_SelectItemInfo.Sum(p => p.f_retail_price * p.i_recharge_count)).ToString();
        }

        /// <summary>
        /// Uses the same total as checkBox_Checked.
        /// </summary>
        private void textMoney_LostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving a row's count cell (the only box this handler is attached to) puts the
            // computed total back; a typed amount is kept until a count or a tick changes.
            textMoney.Text = (ServerDataLists.Where(p => p.IsSelect == true).Sum(p => p.f_retail_price * p.i_recharge_count) + m_SelectItemInfo.Sum(p => p.f_retail_price * p.i_recharge_count)).ToString();
        }

        #endregion

        #region 方法
        private void listBoxsMoney_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps a single payment way checked. The way last checked here is unchecked, then the
            // entry whose pk equals the selected way's pk is checked and remembered. Matching by
            // pk finds the entry even when SelectPaymentWay is a different object with the same
            // pk.
            if (SelectPaymentWay == null)
            {
                return;
            }
            //先取消系统选中的滴
            if (systemCashierWayModel != null)
            {
                //取消掉系统选中的
                CashierWayModelBase model = PaymentWayList.FirstOrDefault(p => p.CashierWayModel.pk == systemCashierWayModel.CashierWayModel.pk);
                if (model != null)
                {
                    model.IsChecked = false;
                }
            }
            //选择支付方式
            CashierWayModelBase temp = PaymentWayList.FirstOrDefault(p => p.CashierWayModel.pk == SelectPaymentWay.CashierWayModel.pk);
            if (temp != null)
            {
                temp.IsChecked = true;
                systemCashierWayModel = SelectPaymentWay;
            }
        }

        #endregion
    }
}
