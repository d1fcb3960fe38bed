/*
 * Runs a dialog for opening package items on a recharge card. The user checks package rows and
 * enters their counts, picks a payment way, sets the amount, and can assign staff commission rows.
 * On load, the package list is queued to fill at background priority, and the cashier-way combo
 * and payment tabs are filled. Parameters then decide whether the amount can be edited and whether
 * the commission panel is shown, and a record passed in by the caller pre-fills the form. The
 * caller may set m_SelectItemInfo, m_memRechargeTimeRecordModel and isEdit before showing the
 * window. After a true DialogResult, it reads back the rebuilt selection and a new recharge
 * record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using FenteTia.Template;
using FenteTia.Controls.DataGrids;
using GarviTro.BLL.MarketingProgramManagement;
using FenteTia.Controls.TextBoxs;
using GarviTro;
using ElmeVia.Models.Model;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.ParameterSetting;
using GarviTro.BLL.EmployeeManagement;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.CheckBoxs;
using VeltaVia.ViewModels.BackgroundViewModels.EmployeeSetViewModels;
using VeltaVia.ViewModels.BackgroundViewModels.SellSettingSets;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge
{
    /// <summary>
    /// SelectPackageProjectWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectPackageProjectWindow : WindowBase
    {
        #region 属性

        /// <summary>
        /// Starts visible so the busy indicator shows while Reload's queued work runs; that work
        /// collapses it on success and on failure.
        /// </summary>
        Visibility _IsBusyVisibility = Visibility.Visible;
        /// <summary>
        /// 忙碌加载(读取数据表)
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return _IsBusyVisibility; }
            set
            {
                _IsBusyVisibility = value;
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        /// Filled once in Window_Loaded from the member cashier ways, each entry starting
        /// unchecked; IsChecked is then kept in step with the selected tab by
        /// pmtWayTab_SelectionChanged.
        /// </summary>
        private ObservableCollection<CashierWayModelBase> _PaymentWayList = new ObservableCollection<CashierWayModelBase>();
        /// <summary>
        /// 付款方式列表
        /// </summary>
        public ObservableCollection<CashierWayModelBase> PaymentWayList
        {
            get { return _PaymentWayList; }
            set
            {
                this._PaymentWayList = value;
                this.OnPropertyChanged("PaymentWayList");
            }
        }
        /// <summary>
        /// Set to the first payment way on load, or to the one matching the edited record's pay
        /// kind; saveBtn_Click refuses to confirm while it is null.
        /// </summary>
        private CashierWayModelBase _SelectPaymentWay;
        /// <summary>
        /// 选中的付款方式
        /// </summary>
        public CashierWayModelBase SelectPaymentWay
        {
            get { return _SelectPaymentWay; }
            set
            {
                _SelectPaymentWay = value;
                this.OnPropertyChanged("SelectPaymentWay");
            }
        }

        /// <summary>
        /// 包项目列表
        /// </summary>
        private ObservableCollection<PackageItemInfo> packageDataList = new ObservableCollection<PackageItemInfo>();

        /// <summary>
        /// 包项目列表加载
        /// </summary>
        private ObservableCollection<PackageItemInfo> _PackageDataLists = new ObservableCollection<PackageItemInfo>();

        /// <summary>
        /// The collection bound to the package grid; search replaces it with a new filtered
        /// collection, while packageDataList keeps the full list, so both hold the same item
        /// objects and checks survive filtering.
        /// </summary>
        public ObservableCollection<PackageItemInfo> PackageDataLists
        {
            get
            {
                return _PackageDataLists;
            }

            set
            {
                _PackageDataLists = value;
                this.OnPropertyChanged("PackageDataLists");
            }
        }

        /// <summary>
        /// 包项目详细列表
        /// </summary>
        private ObservableCollection<sale_package_detail> _PackageDetailsList = null;

        public ObservableCollection<sale_package_detail> PackageDetailsList
        {
            get
            {
                return _PackageDetailsList;
            }

            set
            {
                _PackageDetailsList = value;
                this.OnPropertyChanged("PackageDetailsList");
            }
        }

        ObservableCollection<TreeViewModel> _GoodsTypeTreeLists;
        /// <summary>
        /// 消费管理模块 左侧树列表
        /// </summary>
        public ObservableCollection<TreeViewModel> GoodsTypeTreeLists
        {
            get { return _GoodsTypeTreeLists; }
            set
            {
                _GoodsTypeTreeLists = value;
                this.OnPropertyChanged("GoodsTypeTreeLists");
            }
        }


        /// <summary>
        /// Window_Loaded assigns this and MemberCommissionsList the very same collection of active
        /// staff, so they are not independent copies.
        /// </summary>
        ObservableCollection<emp_staff_info> _MemberCommissionsDataSource = new ObservableCollection<emp_staff_info>();
        ObservableCollection<emp_staff_info> _MemberCommissionsList = new ObservableCollection<emp_staff_info>();
        /// <summary>
        /// 会员卡提成备份
        /// </summary>
        public ObservableCollection<emp_staff_info> MemberCommissionsDataSource
        {
            get { return _MemberCommissionsDataSource; }
            set
            {
                _MemberCommissionsDataSource = value;
                this.OnPropertyChanged("MemberCommissionsDataSource");
            }
        }
        /// <summary>
        /// 会员卡提成
        /// </summary>
        public ObservableCollection<emp_staff_info> MemberCommissionsList
        {
            get { return _MemberCommissionsList; }
            set
            {
                _MemberCommissionsList = value;
                this.OnPropertyChanged("MemberCommissionsList");
            }
        }

        public string placeHolderString = "请输入查询的内容";
        /// <summary>
        /// Used by SearchString to tell the hint text from real input, so a box showing only the
        /// hint filters nothing.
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
        string _SearchString;
        /// <summary>
        /// Filters the staff list by name or number into the selected commission row's drop-down;
        /// when the text equals the hint the filter is the empty string, which every name contains,
        /// so all staff are shown.
        /// </summary>
        public string SearchString
        {
            get { return _SearchString; }
            set
            {
                _SearchString = value;
                string searchString = "";
                if (this.SearchString != this.placeHolderString)
                {
                    searchString = _SearchString;
                }
                // Contains is case-sensitive here, so a staff name matches only with the same
                // letter case as typed.
                List<emp_staff_info> emp = this.MemberCommissionsList.Where(e => e.v_name.Contains(searchString) || e.v_no.Contains(searchString)).ToList<emp_staff_info>();
                // With no commission row selected the filter result is computed but not applied
                // anywhere.
                if (this.SelectEmpCommissionModel != null)
                {
                    this.SelectEmpCommissionModel.Datalists = new ObservableCollection<emp_staff_info>(emp);
                }
                this.OnPropertyChanged("SearchString");

            }
        }

        /// <summary>
        /// One row per staff commission entry; the grid is meant to keep one blank row at the end,
        /// which empSelectionChanged and the delete handler both maintain.
        /// </summary>
        ObservableCollection<empCommissionModel> _EmpCommissionRecordList = new ObservableCollection<empCommissionModel>();
        /// <summary>
        /// 人事提成操作记录
        /// </summary>
        public ObservableCollection<empCommissionModel> EmpCommissionRecordList
        {
            get { return _EmpCommissionRecordList; }
            set
            {
                _EmpCommissionRecordList = value; OnPropertyChanged("EmpCommissionRecordList");
            }
        }

        /// <summary>
        /// The grid's current package row; CheckBoxItem_Checked acts on this row rather than on the
        /// checkbox's own data, so the clicked row must already be selected.
        /// </summary>
        PackageItemInfo _SelectItemModel;
        /// <summary>
        /// 选中的项目数据实体
        /// </summary>
        public PackageItemInfo SelectItemModel
        {
            get { return _SelectItemModel; }
            set
            {
                this._SelectItemModel = value;
                this.OnPropertyChanged("SelectItemModel");
            }
        }

        /// <summary>
        /// The commission row currently selected in the commission grid; empSelectionChanged writes
        /// the computed commission back into it.
        /// </summary>
        empCommissionModel _SelectEmpCommissionModel = null;
        /// <summary>
        /// 选中的人事提成状态
        /// </summary>
        public empCommissionModel SelectEmpCommissionModel
        {
            get { return _SelectEmpCommissionModel; }
            set
            {
                _SelectEmpCommissionModel = value;
                OnPropertyChanged("SelectEmpCommissionModel");
            }
        }

        #endregion

        /// <summary>
        /// 选中的所有项目列表
        /// </summary>
        public List<PackageItemInfo> m_SelectItemInfo = new List<PackageItemInfo>();
        /// <summary>
        /// 选中的数据实体
        /// </summary>
        public mem_recharge_time_record m_memRechargeTimeRecordModel = null;
        /// <summary>
        /// Cashier ways for the recharge combo, set in InitFormData; Window_Loaded uses it to
        /// pre-select the edited record's way, so InitFormData must run first.
        /// </summary>
        List<base_cashier_way> cashierWayList = null;
        /// <summary>
        /// 是否编辑
        /// </summary>
        public bool isEdit = false;
        //是否允许消费足疗科
        string FootFlag = "";
        /// <summary>
        /// 包项目明细记录
        /// </summary>
        public Dictionary<string, List<sale_package_detail>> m_PackageDetailDic = new Dictionary<string, List<sale_package_detail>>();
        /// <summary>
        /// Commission rules filtered on load to the type given by the staff-or-duty parameter;
        /// empty when the commission feature is off.
        /// </summary>
        List<emp_member_commission> memberComs = new List<emp_member_commission>();
        /// <summary>
        /// 参数
        /// </summary>
        public int m_i_enabled_member_staff_or_Duty_commission = 0;
        /// <summary>
        /// 记录上次选择的支付方式
        /// </summary>
        CashierWayModelBase lastSelectCashierModel = null;

        #region 构造
        /// <summary>
        /// The window opens with the busy indicator shown; it is cleared only after the package
        /// data is loaded by Reload.
        /// </summary>
        public SelectPackageProjectWindow()
        {
            InitializeComponent();
            CloseStoryBoard = true;
            IsBusyVisibility = Visibility.Visible;
        }
        #endregion

        /// <summary>
        /// 窗体初次加载
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Reload only queues its work on the dispatcher, so the package list is filled after
            // this handler finishes; everything below runs before the packages appear.
            Reload();
            InitFormData();
            List<base_cashier_way> memCashierWayList = CashierWayManager.Instance.GetCashierWayMemModelList();
            foreach (base_cashier_way cashierWayRetMem in memCashierWayList)
            {
                CashierWayModelBase cashierWayModel = new CashierWayModelBase();
                cashierWayModel.IsChecked = false;
                cashierWayModel.CashierWayModel = cashierWayRetMem;
                PaymentWayList.Add(cashierWayModel);
            }
            // Defaults to the first payment way, or null when no member cashier ways exist.
            SelectPaymentWay = PaymentWayList.FirstOrDefault();
            // When the parameter is empty the field stays 0, which makes commission lookups match
            // rules by the staff's own key instead of the duty key.
            string str_staffparam_1 = EmployeeParameterSetting.GetStaffManagerSettingForKey(EmployeeParameterSetting.i_enabled_member_staff_or_Duty_commission);
            if (!string.IsNullOrEmpty(str_staffparam_1))
            {
                this.m_i_enabled_member_staff_or_Duty_commission = int.Parse(str_staffparam_1);
            }
            //获取参数，是否允许充值卡修改金额
            string v_allow_update_rechage_time_money = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_allow_update_rechage_time_money);
            // Only the exact value "0" locks the amount; any other value, including empty, leaves
            // it editable.
            if (v_allow_update_rechage_time_money == "0")
            {
                //不允许修改
                this.textMoney.IsEnabled = false;
            }
            else
            {
                this.textMoney.IsEnabled = true;
            }
            List<emp_staff_info> empLists = null;
            FootFlag = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_yuan_gong_ti_cheng);
            // With the commission feature off, the second column of the bottom grid is removed so
            // the commission panel takes no space, and the panel is collapsed too.
            if (FootFlag == "0")
            {
                if (gridBottom.ColumnDefinitions.Count > 1)
                {
                    gridBottom.ColumnDefinitions.RemoveAt(1);
                }
                panelCommissionInfo.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Keeps only rules of the configured type (staff or duty) so later range lookups
                // never mix the two kinds.
                this.memberComs = EmployeeManager.Instance.GetEmpMemberModelList().Where(m => m.i_type == this.m_i_enabled_member_staff_or_Duty_commission).ToList<emp_member_commission>();
                // Only staff whose state type is 0 are offered for commission.
                empLists = EmployeeManager.Instance.GetEmployeeInfoModelList().Where(m => m.i_state_type == 0).ToList<emp_staff_info>();
                this.MemberCommissionsDataSource = this.MemberCommissionsList = new ObservableCollection<emp_staff_info>(empLists);
                string str_Commission_type = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_emp_commission_type);
                // Value "0" shows the staff commission column and "1" the duty column, each unless
                // the front-office hide setting is "1"; any other value leaves both columns as the
                // XAML defines them.
                if (str_Commission_type == "0")//人事
                {
                    columnDutyCommission.Visibility = System.Windows.Visibility.Collapsed;//隐藏职位提成列
                    string str_digui = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hide_commission_amount);
                    if (str_digui != "1")
                    {

                        columnStaffCommission.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        columnStaffCommission.Visibility = System.Windows.Visibility.Collapsed;//不显示，是否允许在前台查看提成金额

                    }
                }
                else if (str_Commission_type == "1")//职位
                {
                    columnStaffCommission.Visibility = System.Windows.Visibility.Collapsed;//隐藏人事提成列
                    string str_digui = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hide_commission_amount);
                    if (str_digui != "1")
                    {

                        columnDutyCommission.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        columnDutyCommission.Visibility = System.Windows.Visibility.Collapsed;//不显示，是否允许在前台查看提成金额

                    }

                }

            }
            // A record passed in by the caller pre-fills the form: the combo is matched on both
            // pay kind and way name, the payment tab on pay kind alone, and the amount is shown
            // with two decimals, e.g. 120 becomes "120.00".
            if (this.m_memRechargeTimeRecordModel != null)
            {
                this.cmbCashierWayList.SelectedItem = cashierWayList.FirstOrDefault(m =>
                    m.i_payment_type == this.m_memRechargeTimeRecordModel.i_pay_kind && m.v_payment_way == this.m_memRechargeTimeRecordModel.v_pay_kind_name);
                SelectPaymentWay = PaymentWayList.FirstOrDefault(m => m.CashierWayModel.i_payment_type == this.m_memRechargeTimeRecordModel.i_pay_kind);
                textMoney.Text = this.m_memRechargeTimeRecordModel.f_pay_money.Value.ToString("#.00");
            }
            // The first blank commission row is added only for a new entry with the feature on; it
            // is the only row given i_base = 1, and it lists the active staff loaded above.
            if (!isEdit && FootFlag == "1")
            {
                empCommissionModel empModel = new empCommissionModel();
                empModel.i_base = 1;
                empModel.Datalists = new ObservableCollection<emp_staff_info>(empLists);
                this.EmpCommissionRecordList.Add(empModel);
            }
        }


        /// <summary>
        /// 初始化表格数据
        /// </summary>
        private void InitFormData()
        {

            try
            {
                // The combo shows each way's v_payment_way and uses its pk as the selected value;
                // the first entry is selected by default.
                cashierWayList = CashierWayManager.Instance.GetRechageTimeCashierWay();
                this.cmbCashierWayList.ItemsSource = cashierWayList;
                this.cmbCashierWayList.DisplayMemberPath = "v_payment_way";
                this.cmbCashierWayList.SelectedValuePath = "pk";
                if (this.cmbCashierWayList.Items.Count >= 0)
                {
                    this.cmbCashierWayList.SelectedIndex = 0;
                }

            }
            catch (Exception ex)
            {

                // The inner exception's message is logged when there is one, since it usually
                // carries the underlying cause.
                string str = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "窗体初始化错误:" + str, ex);
            }
        }

        /// <summary>
        /// 刷新
        /// </summary>
        private void Reload()
        {
            // The indicator is shown before queuing, so it stays up until the queued work
            // collapses it.
            this.IsBusyVisibility = Visibility.Visible;
            /*
             * 通过异步委托来进行异步加载数据表
             */
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)delegate ()
            {
                try
                {
                    // Both lists are cleared before refilling so a repeated Reload does not
                    // duplicate rows.
                    List<sale_package_data> packageList = MarketingProgramManager.Instance.GetPackageDataModelList(0);
                    packageDataList.Clear();
                    PackageDataLists.Clear();
                    foreach (sale_package_data dataRetMem in packageList)
                    {
                        PackageItemInfo packageItem = new PackageItemInfo();
                        packageItem.pk = dataRetMem.pk;
                        packageItem.v_no = dataRetMem.v_no;
                        packageItem.v_name = dataRetMem.v_name;
                        packageItem.v_shortcodes = dataRetMem.v_shortcodes;
                        packageItem.f_price = dataRetMem.f_price;
                        PackageDataLists.Add(packageItem);
                    }
                    // Restores an earlier selection: a loaded row matching a selected item on both
                    // v_no and pk takes over its count and remark and is checked. For example, a
                    // selected item with pk 5, v_no "A1" and count 3 checks the loaded pk 5, "A1"
                    // row with count 3.
                    foreach (PackageItemInfo item in PackageDataLists)
                    {
                        if (this.m_SelectItemInfo == null) break;
                        foreach (PackageItemInfo selectItem in this.m_SelectItemInfo)
                        {
                            if (selectItem == null || item == null) continue;
                            if (selectItem.v_no == item.v_no && selectItem.pk == item.pk)
                            {
                                item.i_recharge_count = selectItem.i_recharge_count;
                                item.v_mark = selectItem.v_mark;
                                item.IsSelect = true;
                            }
                        }
                    }
                    // From here packageDataList holds the full unfiltered list that search and
                    // confirm work from.
                    this.packageDataList = PackageDataLists;
                    this.IsBusyVisibility = Visibility.Collapsed;
                }
                catch (Exception ex)
                {
                    this.IsBusyVisibility = Visibility.Collapsed;
                    string str = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "加载包项目表数据错误：" + str, ex);
                }
            });
        }

        /// <summary>
        /// 行号绑定
        /// </summary>
        private void tzxDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers are 1-based, so the first row shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// 确认按钮点击后事件
        /// </summary>
        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in order: amount entered, every checked row has a count, at least one row
            // is checked, a payment way is chosen; the first failure shows a message and stops.
            if (string.IsNullOrEmpty(this.textMoney.Text.Trim()))
            {
                MessageBoxHelper.Show("请输入支付金额");
                return;
            }
            // Checked on the full list, so a checked row hidden by the current search filter with
            // a count of 0 still blocks confirmation.
            if (packageDataList.ToList<PackageItemInfo>().Where(p => p.IsSelect && p.i_recharge_count == 0).ToList<PackageItemInfo>().Count > 0)
            {
                MessageBoxHelper.Show("请输入包项目次数");
                return;
            }
            // The selection is rebuilt from the checked rows of the unfiltered list, not from the
            // list kept by the checkbox handler, so it always matches the checked state at confirm time.
            this.m_SelectItemInfo = packageDataList.ToList<PackageItemInfo>().Where<PackageItemInfo>(p => p.IsSelect).ToList<PackageItemInfo>();
            if (this.m_SelectItemInfo.Count == 0)
            {
                MessageBoxHelper.Show("必须选择包项目");
                return;
            }
            if (SelectPaymentWay == null)
            {
                MessageBoxHelper.Show("请选择支付方式");
                return;
            }
            // A new record is built each time, replacing any record the caller passed in for
            // editing.
            m_memRechargeTimeRecordModel = new mem_recharge_time_record();
            m_memRechargeTimeRecordModel.f_pay_money = textMoney.InputValue;
            // A cashier way whose number is "90" is stored with pay kind 7; any other way stores
            // its own payment type.
            m_memRechargeTimeRecordModel.i_pay_kind = SelectPaymentWay.CashierWayModel.v_no == "90" ? 7 : SelectPaymentWay.CashierWayModel.i_payment_type;
            m_memRechargeTimeRecordModel.v_pay_kind_name = SelectPaymentWay.CashierWayModel.v_payment_way;
            m_memRechargeTimeRecordModel.t_pay_time = DateTime.Now;
            m_memRechargeTimeRecordModel.v_mark = textBoxRemark.Text;
            // The result is set before the log entries are written; one system log entry is
            // written per selected package, each showing the full payment amount.
            this.DialogResult = true;
            foreach (var item in m_SelectItemInfo)
            {
                string str = string.Format("操作人：{0} 操作人工号：{1},会员开通了包项目 {2}，金额：{3}，支付方式：{4}，操作时间：{5}",
                    Modules.StaticVariables.PublicVariables.CurrentUser.v_name,
                    Modules.StaticVariables.PublicVariables.CurrentUser.v_no,
                    item.v_name,
                    textMoney.InputValue, m_memRechargeTimeRecordModel.v_pay_kind_name, DateTime.Now);
                Modules.LogManager.SystemLogger.InsertLoggerToSystem("充值卡开通包项目列表", str, 0);
            }
        }

        /// <summary>
        /// Adds the selected row to m_SelectItemInfo on check, skipping duplicates, and on uncheck
        /// removes the entry matching v_no and pk. It then sets the amount to the sum of count ×
        /// price over the selection. For example, 2 × 50.50 plus 1 × 30 gives "131.00".
        /// </summary>
        private void CheckBoxItem_Checked(object sender, RoutedEventArgs e)
        {
            ZenrarenCheckBox checkBox = sender as ZenrarenCheckBox;
            if (checkBox == null) return;
            // Without a selected grid row there is nothing to add or remove, so the list and the
            // amount stay unchanged.
            if (this.SelectItemModel == null) return;
            if (checkBox.IsChecked == true)
            {
                if (!this.m_SelectItemInfo.Contains(this.SelectItemModel))
                {
                    this.m_SelectItemInfo.Add(this.SelectItemModel);
                }
            }
            else
            {
                PackageItemInfo selectItem = this.m_SelectItemInfo.FirstOrDefault(p => p.v_no == SelectItemModel.v_no && p.pk == SelectItemModel.pk);
                this.m_SelectItemInfo.Remove(selectItem);
            }
            // Writing the amount text also raises textMoney_TextChanged, which recomputes every
            // commission row for the new amount.
            textMoney.Text = this.m_SelectItemInfo.Sum(p => p.i_recharge_count * p.f_price).ToString("#.00");
        }

        /// <summary>
        /// 选中人事控件下拉后改变
        /// </summary>
        private void empSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When a staff member is picked, finds the commission rule whose money range includes
            // the current amount at both ends and whose staff key matches. The key is the staff pk
            // in mode 0 and the duty pk otherwise.
            ZenrarenSearchComboBoxEx combox = sender as ZenrarenSearchComboBoxEx;
            if (this.SelectEmpCommissionModel == null || combox == null) return;
            if (this.SelectEmpCommissionModel.empMemModel == null) return;
            decimal money = this.textMoney.InputValue;
            emp_member_commission model = null;
            if (this.m_i_enabled_member_staff_or_Duty_commission == 0)
            {
                model = this.memberComs.FirstOrDefault<emp_member_commission>(
                    c => (c.f_start_money <= money && c.f_end_money >= money)
                    && c.i_staff_pk == this.SelectEmpCommissionModel.empMemModel.pk);
            }
            else
            {
                model = this.memberComs.FirstOrDefault<emp_member_commission>(
                    c => (c.f_start_money <= money && c.f_end_money >= money)
                    && c.i_staff_pk == this.SelectEmpCommissionModel.empMemModel.i_duty_pk);
            }
            if (model == null)
            {
                this.SelectEmpCommissionModel.rateMoney = decimal.Zero;
                this.SelectEmpCommissionModel.fixedMoney = decimal.Zero;
                this.SelectEmpCommissionModel.rate = decimal.Zero;
            }
            else
            {
                // The rate is a percentage, so a rate of 5 on an amount of 200 gives 5 × 0.01 ×
                // 200 = 10; the fixed amount is taken as is.
                this.SelectEmpCommissionModel.rateMoney = model.f_cztc_rate.Value * 0.01M * money;
                this.SelectEmpCommissionModel.fixedMoney = model.f_cztc_money.Value;
                this.SelectEmpCommissionModel.rate = model.f_cztc_rate.Value;
            }

            // Filling the last row appends a new blank row, so there is always an empty row to
            // choose the next staff member in.
            if (this.dataGridCommission.SelectedIndex == this.dataGridCommission.Items.Count - 1)
            {
                empCommissionModel empModel = new empCommissionModel();
                empModel.Datalists = new ObservableCollection<emp_staff_info>(this.MemberCommissionsList);
                this.EmpCommissionRecordList.Add(empModel);
            }
        }

        /// <summary>
        /// 移除某一条人事提成
        /// </summary>
        private void SureBuyDelEmpCommissionBtn_Click(object sender, RoutedEventArgs e)
        {
            // When the row to delete is the last one, a blank row is appended before removal, so
            // the grid keeps a trailing empty row even after deleting it.
            empCommissionModel empModel = this.dataGridCommission.SelectedItem as empCommissionModel;
            if (empModel == null) return;
            if (this.dataGridCommission.SelectedIndex == this.dataGridCommission.Items.Count - 1)
            {
                empCommissionModel newModel = new empCommissionModel();
                newModel.Datalists = new ObservableCollection<emp_staff_info>(this.MemberCommissionsList);
                this.EmpCommissionRecordList.Add(newModel);

            }
            this.EmpCommissionRecordList.Remove(empModel);
        }
        /// <summary>
        /// 充值方式修改
        /// </summary>
        private void CashierWayList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only guards against an empty selection; the chosen way is read from the combo when a
            // record is pre-filled.
            base_cashier_way model = this.cmbCashierWayList.SelectedItem as base_cashier_way;
            if (model == null) return;

        }
        /// <summary>
        /// 查询
        /// </summary>
        private void textSearch_OnSearch(object sender, SearchEventArgs e)
        {
            // The name and number tests use the text as typed, while the shortcode test uppercases
            // it first, so shortcodes match whatever case is typed.
            List<PackageItemInfo> LEmps = packageDataList.Where(EmpS => EmpS.v_name.Contains(this.textSearch.Text) || EmpS.v_no.Contains(this.textSearch.Text)
            || EmpS.v_shortcodes.Contains(this.textSearch.Text.ToUpper())).ToList<PackageItemInfo>();

            // The filter always runs on the full packageDataList, so a new search does not narrow
            // the previous result.
            this.PackageDataLists = new ObservableCollection<PackageItemInfo>(LEmps);
        }
        /// <summary>
        /// 商品选中修改
        /// </summary>
        private void tempGoods_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.SelectItemModel == null) return;
        }

        /// <summary>
        /// Recomputes the commission of every filled row when the amount changes, using the same
        /// range and key rules as empSelectionChanged.
        /// </summary>
        private void textMoney_TextChanged(object sender, TextChangedEventArgs e)
        {
            //根据是否开启参数来处理查询会员卡的提成
            if (string.IsNullOrEmpty(this.FootFlag)) return;
            // FootFlag is set only in Window_Loaded, so amount changes before that, or with the
            // feature off, skip the recomputation.
            if (int.Parse(FootFlag) == 0) return;
            decimal money = textMoney.InputValue;
            foreach (empCommissionModel empModel in this.EmpCommissionRecordList)
            {
                // Blank rows, such as the trailing empty one, have no staff and are skipped.
                if (empModel == null || empModel.empMemModel == null)
                {
                    continue;
                }
                emp_member_commission model = null;
                if (this.m_i_enabled_member_staff_or_Duty_commission == 0)
                {
                    // The staff key comes from the row being looped over, so each row gets the
                    // rule of its own staff.
                    model = memberComs.FirstOrDefault<emp_member_commission>(
                       c => (c.f_start_money <= money && c.f_end_money >= money)
                       && c.i_staff_pk == empModel.empMemModel.pk);
                }
                else
                {
                    model = memberComs.FirstOrDefault<emp_member_commission>(
                        c => (c.f_start_money <= money && c.f_end_money >= money)
                        && c.i_staff_pk == empModel.empMemModel.i_duty_pk);
                }
                if (model == null)
                {
                    empModel.rateMoney = decimal.Zero;
                    empModel.fixedMoney = decimal.Zero;
                    empModel.rate = decimal.Zero;
                }
                else
                {
                    // As in the single-row case, a rate of 10 on an amount of 300 gives a rate
                    // amount of 30.
                    empModel.rateMoney = model.f_cztc_rate.Value * 0.01M * money;
                    empModel.fixedMoney = model.f_cztc_money.Value;
                    empModel.rate = model.f_cztc_rate.Value;
                }

            }

        }


        /// <summary>
        /// Each time the amount box gets focus its text is reset to the sum of count × price over
        /// the selection, replacing a typed or pre-filled amount; this also triggers the commission
        /// recomputation.
        /// </summary>
        private void textMoney_GotFocus(object sender, RoutedEventArgs e)
        {
            textMoney.Text = this.m_SelectItemInfo.Sum(a => a.i_recharge_count * a.f_price).ToString("#.00");
        }

        /// <summary>
        /// Keeps exactly one payment way marked: the entry matching the previously chosen way's pk
        /// is unchecked, then the entry matching the newly selected way is checked and remembered
        /// for the next change.
        /// </summary>
        private void pmtWayTab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectPaymentWay == null) return;
            CashierWayModelBase ItemLast = null;
            //把之前选中项去除
            if (this.lastSelectCashierModel != null)
            {
                ItemLast = PaymentWayList.FirstOrDefault(w => w.CashierWayModel.pk == (this.lastSelectCashierModel.CashierWayModel.pk));
                if (ItemLast != null) ItemLast.IsChecked = false;
            }
            //选中现在选中项
            ItemLast = PaymentWayList.FirstOrDefault(w => w.CashierWayModel.pk == (SelectPaymentWay.CashierWayModel.pk));
            if (ItemLast != null)
            {
                ItemLast.IsChecked = true;
                this.lastSelectCashierModel = SelectPaymentWay;
            }
        }


    }

}
