/*
 * Lets an operator pick recharge packages for a member, set the amount and payment way, and
 * optionally assign commission employees, returning the choice through public fields. On load,
 * package rows are queued on the dispatcher, the payment combo and payment list are filled, and
 * system settings decide whether the amount can be edited and which commission columns show.
 * Checking packages or leaving the amount box resets the amount to the sum of count times price,
 * and each amount change recomputes the commission of every employee row. The caller may preset
 * m_SelectItemInfo, m_memRechargeTimeRecordModel and isEdit before showing the window. Save
 * validates the input, builds a new recharge record and sets DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.CheckBoxs;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MarketingProgramManagement;
using QuaviNex.Log;
using VeltaVia.Modules.StaticVariables;
using FenteTia.Controls.ListBoxs;
using VeltaVia.Modules.LogManager;
using FenteTia.Controls.Loadings;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Models.Model;
using VeltaVia.ViewModels.BackgroundViewModels.EmployeeSetViewModels;
using VeltaVia.ViewModels.BackgroundViewModels.SellSettingSets;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge
{
    /// <summary>
    /// SelectPackageSubitemWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectPackageSubitemWindow : WindowBase
    {
        /// <summary>
        /// Backs IsBusyVisibility; the constructor starts it Visible and loadpackagedata collapses
        /// it when loading ends, on success or failure.
        /// </summary>
        Visibility _isBusyVisibility;
        /// <summary>
        /// 加载显示
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            set
            {
                _isBusyVisibility = value;
                base.OnPropertyChanged("IsBusyVisibility");
            }
        }
        /// <summary>
        /// 所有套餐项詳情數據
        /// </summary>
        private ObservableCollection<PackageItemInfo> _orginalData = new ObservableCollection<PackageItemInfo>();
        /// <summary>
        /// 婁篩選的套餐項詳情數據
        /// </summary>
        ObservableCollection<PackageItemInfo> _totalpackageDataLists = new ObservableCollection<PackageItemInfo>();
        /// <summary>
        /// 套餐列表
        /// </summary>
        public ObservableCollection<PackageItemInfo> PackageDataLists
        {
            // Returns whatever collection _totalpackageDataLists currently holds: the full loaded
            // list at first, then a filtered copy after each search.
            get { return _totalpackageDataLists; }
            set
            {
                _totalpackageDataLists = value;
                base.OnPropertyChanged("PackageDataLists");
            }
        }
        /// <summary>
        /// Holds the detail lines of the highlighted package; dataGridRow_Selected replaces it with
        /// a new collection on each selection.
        /// </summary>
        private ObservableCollection<sale_package_detail> _PackageDetailsList = null;
        /// <summary>
        /// 套餐項詳情數據
        /// </summary>
        public ObservableCollection<sale_package_detail> PackageDetailsList
        {
            get { return _PackageDetailsList; }
            set
            {
                _PackageDetailsList = value;
                base.OnPropertyChanged("PackageDetailsList");
            }
        }

        /// <summary>
        /// 商品类别树形树形
        /// </summary>
        private ObservableCollection<TreeViewModel> _goodsTypeTreeLists;

        public ObservableCollection<TreeViewModel> GoodsTypeTreeLists
        {
            get { return _goodsTypeTreeLists; }
            set
            {
                _goodsTypeTreeLists = value;
                base.OnPropertyChanged("GoodsTypeTreeLists");
            }
        }



        /// <summary>
        /// Set to the same staff collection as MemberCommissionsList in Window_Loaded when
        /// commission is enabled.
        /// </summary>
        private ObservableCollection<emp_staff_info> _MemberCommissionsDataSource = new ObservableCollection<emp_staff_info>();

        /// <summary>
        /// 提成员工数据源
        /// </summary>
        public ObservableCollection<emp_staff_info> MemberCommissionsDataSource
        {
            get { return _MemberCommissionsDataSource; }
            set
            {
                _MemberCommissionsDataSource = value;
                base.OnPropertyChanged("MemberCommissionsDataSource");
            }
        }

        /// <summary>
        /// Unfiltered active staff list; SearchString and new commission rows copy from it, so they
        /// always start from every active employee.
        /// </summary>
        private ObservableCollection<emp_staff_info> _memberCommissionsList = new ObservableCollection<emp_staff_info>();

        /// <summary>
        /// 提成员工列表
        /// </summary>
        public ObservableCollection<emp_staff_info> MemberCommissionsList
        {
            get { return _memberCommissionsList; }
            set
            {
                _memberCommissionsList = value;
                base.OnPropertyChanged("MemberCommissionsList");
            }
        }

        /// <summary>
        /// SearchString treats this exact text as an empty search, so a box showing its placeholder
        /// still lists every employee.
        /// </summary>
        public string placeHolderString = "选择提成项";

        private string _searchString;

        public string PlaceHolderString
        {
            get { return placeHolderString; }
            set
            {
                placeHolderString = value;
                base.OnPropertyChanged("PlaceHolderString");
            }
        }
        public string SearchString
        {
            get { return _searchString;}
            set
            {
                // The field is written first because the comparison below reads SearchString,
                // which returns this field.
                _searchString = value;
                string searchText = "";
                if (SearchString != placeHolderString)
                {
                    searchText = _searchString;
                }
                // An empty searchText matches every employee, since Contains("") is true;
                // otherwise an employee matches on name or number.
                var list = MemberCommissionsList.Where((e) => e.v_name.Contains(searchText) || e.v_no.Contains(searchText)).ToList();
                if(SelectEmpCommissionModel != null)
                {
                    // Only the highlighted commission row gets the filtered list; other rows keep
                    // their own lists.
                    SelectEmpCommissionModel.Datalists = new ObservableCollection<emp_staff_info>(list);
                }
                base.OnPropertyChanged("SearchString");
            }
        }

        /// <summary>
        /// Rows of the commission grid; the grid keeps a blank last row so another employee can be
        /// added.
        /// </summary>
        private ObservableCollection<empCommissionModel> _EmpCommissionRecordList = new ObservableCollection<empCommissionModel>();

        /// <summary>
        /// 员工体成集合
        /// </summary>
        public ObservableCollection<empCommissionModel> EmpCommissionRecordList
        {
            get { return _EmpCommissionRecordList; }
            set
            {
                _EmpCommissionRecordList = value;
                base.OnPropertyChanged("EmpCommissionRecordList");
            }
        }




        /// <summary>
        /// The package row highlighted in the grid; both the checkbox handler and the detail lookup
        /// act on this row.
        /// </summary>
        private PackageItemInfo _selectItemModel = null;

        /// <summary>
        /// 选中的模型
        /// </summary>
        public PackageItemInfo SelectItemModel
        {
            get { return _selectItemModel; }
            set
            {
                _selectItemModel = value;
                base.OnPropertyChanged("SelectItemModel");
            }
        }


        /// <summary>
        /// The highlighted commission row; the employee combo handler and the employee search write
        /// into it.
        /// </summary>
        private empCommissionModel _selectEmpCommissionModel = null;

        /// <summary>
        /// 员工提成模型
        /// </summary>
        public empCommissionModel SelectEmpCommissionModel
        {
            get { return _selectEmpCommissionModel; }
            set
            {
                _selectEmpCommissionModel = value;
                base.OnPropertyChanged("SelectEmpCommissionModel");
            }
        }

        private ObservableCollection<CashierWayModelBase> _paymentWayList = new ObservableCollection<CashierWayModelBase>();

        /// <summary>
        /// 付款方式
        /// </summary>
        public ObservableCollection<CashierWayModelBase> PaymentWayList
        {
            get { return _paymentWayList; }
            set
            {
                _paymentWayList = value;
                base.OnPropertyChanged("PaymentWayList");
            }
        }

        private CashierWayModelBase _selectPaymentWay = null;

        /// <summary>
        /// 选中的付款类型
        /// </summary>
        public CashierWayModelBase SelectPaymentWay
        {
            get { return _selectPaymentWay; }
            set
            {
                _selectPaymentWay = value;
                base.OnPropertyChanged("SelectPaymentWay");
            }
        }

        /// <summary>
        /// Checked packages. A caller can preset it so that loadpackagedata marks matching rows
        /// (same v_no and pk) as selected with their count and remark; the checkbox handler and the
        /// amount totals then work on this list.
        /// </summary>
        public List<PackageItemInfo> m_SelectItemInfo = new List<PackageItemInfo>();

        /// <summary>
        /// Input and output: if set before loading, its payment way and amount prefill the window;
        /// btnSave_Click replaces it with a new record.
        /// </summary>
        public mem_recharge_time_record m_memRechargeTimeRecordModel = null;

        /// <summary>
        /// 所有付款方式
        /// </summary>
        List<base_cashier_way> cashierWayList = null;

        /// <summary>
        /// 是否为编辑
        /// </summary>
        public bool isEdit = false;

        /// <summary>
        /// Raw setting text; "0" disables commission, "1" also seeds a blank commission row, and
        /// textMoney_TextChanged parses it as a number.
        /// </summary>
        string i_enable_member_commission = "";

        /// <summary>
        /// Cache of package detail lines keyed by package number, so each package's details are
        /// fetched only once.
        /// </summary>
        public Dictionary<string, List<sale_package_detail>> m_PackageDetailDic = new Dictionary<string, List<sale_package_detail>>();

        /// <summary>
        /// Commission rules; each rule covers a money range for one staff or duty key, chosen by
        /// m_i_enabled_member_staff_or_Duty_commission.
        /// </summary>
        List<emp_member_commission> allEmpMemberCommissions = new List<emp_member_commission>();

        /// <summary>
        /// 是否使用员工还是职务提成
        /// </summary>
        public int m_i_enabled_member_staff_or_Duty_commission = 0;

        /// <summary>
        /// 选中的付款类型
        /// </summary>
        CashierWayModelBase selectPaymentWayRecord = null;
        /// <summary>
        /// Shows the busy indicator from the start, because the package rows arrive later through
        /// the dispatcher.
        /// </summary>
        public SelectPackageSubitemWindow()
        {
            InitializeComponent();
            base.CloseStoryBoard = true;
            this.IsBusyVisibility = Visibility.Visible;
        }

        /// <summary>
        ///  初始化数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="i"></param>
        private void Window_Loaded(object sender, RoutedEventArgs i)
        {
            //刷新套餐数据
            RefDataSource();
            // Runs before the edit prefill below, which reads cashierWayList filled here.
            InitDataGrid();
            //付款方式
            List < base_cashier_way > PaymentWayList = CashierWayManager.Instance.GetCashierWayMemModelList();
            // Each payment way is wrapped unchecked; listBoxsMoney_SelectionChanged later sets
            // IsChecked on the selected one.
            CashierWayModelBase cashierWayModelBase;
            foreach (var cashierwayitem in PaymentWayList)
            {
                cashierWayModelBase = new CashierWayModelBase();
                cashierWayModelBase.IsChecked = false;
                cashierWayModelBase.CashierWayModel = cashierwayitem;
                this.PaymentWayList.Add(cashierWayModelBase);
            }

           
            // Defaults to the first payment way, or null when there is none, in which case save
            // reports the missing payment way.
            this.SelectPaymentWay = this.PaymentWayList.FirstOrDefault();

            string str_i_enabled_member_staff_or_Duty_commission = EmployeeParameterSetting.GetStaffManagerSettingForKey(EmployeeParameterSetting.i_enabled_member_staff_or_Duty_commission);
            if (!string.IsNullOrEmpty(str_i_enabled_member_staff_or_Duty_commission))
            {
                // Stays 0 when the setting is empty; 0 matches commission rules by staff pk, any
                // other value by the staff's duty pk.
                this.m_i_enabled_member_staff_or_Duty_commission = int.Parse(str_i_enabled_member_staff_or_Duty_commission);
            }

            string i_allow_update_rechage_time_money = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_allow_update_rechage_time_money);
            // Only the exact value "0" locks the amount box; an empty or other value leaves it
            // editable.
            if (i_allow_update_rechage_time_money == "0")
            {
                this.textMoney.IsEnabled = false;
            }
            else
            {
                this.textMoney.IsEnabled = true;
            }


            // Stays null when commission is disabled. Otherwise the rules are filtered to the
            // active mode and the staff to i_state_type 0.
            List<emp_staff_info> empStaffInfoModelList = null;
            //是否启用提成功能
            i_enable_member_commission = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_yuan_gong_ti_cheng);
            //未启用提成功能
            if (i_enable_member_commission == "0")
            {
                //删除提成列表
                if (this.gridBottom.ColumnDefinitions.Count > 1)
                {
                    // Dropping the second column lets the package area take the commission area's
                    // space; the count check avoids removing a missing column.
                    this.gridBottom.ColumnDefinitions.RemoveAt(1);
                }

                this.panelCommissionInfo.Visibility = Visibility.Collapsed;
            }
            else
            {
                //查询员工提成信息
                allEmpMemberCommissions = EmployeeManager.Instance.GetEmpMemberModelList().Where(e => e.i_type == m_i_enabled_member_staff_or_Duty_commission).ToList();
                //查询员工信息
                empStaffInfoModelList = EmployeeManager.Instance.GetEmployeeInfoModelList().Where(e => e.i_state_type == 0).ToList();
                // Both properties point at one collection instance, so a change to one is seen
                // through the other.
                this.MemberCommissionsDataSource = MemberCommissionsList = new ObservableCollection<emp_staff_info>(empStaffInfoModelList);
                // "0" shows the fixed-money column and "1" the rate column, each unless the device
                // hides commission amounts with "1"; any other value keeps the XAML defaults.
                string i_emp_commission_type = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_emp_commission_type);

                // 根据系统参数显示对应列
                if (i_emp_commission_type == "0")
                {
                    this.rateColumn.Visibility = Visibility.Collapsed;
                    string hide_cock = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hide_commission_amount);
                    if (hide_cock != "1")
                    {
                        this.moneyColumn.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.moneyColumn.Visibility = Visibility.Collapsed;
                    }
                }
                else if (i_emp_commission_type == "1")
                {
                    this.moneyColumn.Visibility = Visibility.Collapsed;
                    string hide_cock = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hide_commission_amount);
                    if (hide_cock != "1")
                    {
                        this.rateColumn.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.rateColumn.Visibility = Visibility.Collapsed;
                    }
                }
            }

            // Edit prefill: the combo is matched on both type and name, but the payment list only
            // on type, so the first way of that type wins.
            if (this.m_memRechargeTimeRecordModel != null)
            {
                this.cmbCashierWayList.SelectedItem = cashierWayList.FirstOrDefault(e => e.i_payment_type == m_memRechargeTimeRecordModel.i_pay_kind && e.v_payment_way == m_memRechargeTimeRecordModel.v_pay_kind_name);
                this.SelectPaymentWay = this.PaymentWayList.FirstOrDefault(e => e.CashierWayModel.i_payment_type == m_memRechargeTimeRecordModel.i_pay_kind);
                // Written with two decimals, e.g. 120 becomes "120.00"; this raises TextChanged
                // and so recomputes commissions.
                this.textMoney.Text = m_memRechargeTimeRecordModel.f_pay_money.Value.ToString("0.00");
            }
            if (isEdit == false)
            {
                // Only the exact value "1" seeds the first blank commission row; i_base is set
                // only on this first row.
                if (i_enable_member_commission == "1")
                {
                    empCommissionModel empCommissionModel = new empCommissionModel();
                    empCommissionModel.i_base = 1;
                    empCommissionModel.Datalists = new ObservableCollection<emp_staff_info>(empStaffInfoModelList);
                    EmpCommissionRecordList.Add(empCommissionModel);
                }
            }
        }
        /// <summary>
        /// 刷新付款方式
        /// </summary>
        private void InitDataGrid()
        {
            try
            {
                // The combo lists recharge-specific payment ways, separate from the member payment
                // ways loaded into PaymentWayList.
                this.cashierWayList = CashierWayManager.Instance.GetRechageTimeCashierWay();
                this.cmbCashierWayList.ItemsSource = this.cashierWayList;
                this.cmbCashierWayList.DisplayMemberPath = "v_payment_way";
                this.cmbCashierWayList.SelectedValuePath = "i_payment_type";
                if (!(this.cmbCashierWayList.Items.Count < 0))
                {
                    this.cmbCashierWayList.SelectedIndex = 0;
                }
            }
            catch (Exception exception)
            {
                // Logs the inner exception's message when there is one, otherwise the outer
                // message; the window stays open with an empty combo.
                string InnerException = exception.InnerException == null ? exception.Message : exception.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(SelectPackageSubitemWindow), "加载付款方式失败时错误：" + InnerException, exception);
            }
        }

        /// <summary>
        /// 刷新页面
        /// </summary>
        private void RefDataSource()
        {
            //show round progress bar
            this.IsBusyVisibility = Visibility.Visible;
            // Queued at Background priority, so loadpackagedata runs on the UI thread after
            // Window_Loaded returns, letting the busy indicator render first.
            App.Current.Dispatcher.BeginInvoke(new Action(loadpackagedata), System.Windows.Threading.DispatcherPriority.Background, null);
        }
        /// <summary>
        /// 处理表格序列事件
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void dgTable_LoadingRow(object e, DataGridRowEventArgs i)
        {
            // Row headers are 1-based: the row at index 0 shows 1, index 4 shows 5.
            i.Row.Header = i.Row.GetIndex() + 1;
        }


        /// <summary>
        /// Checks run in order (amount, zero counts, any selection, payment way) and the first
        /// failure shows an error and returns, leaving DialogResult unset.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs i)
        {
            if (string.IsNullOrEmpty(textMoney.Text.Trim()))
            {
                MessageBoxHelper.ShowError("请输入充值金额");
                return;
            }
            // This checks for selected packages whose quantity is zero. It runs before the
            // selected list is built, so the error takes priority over the "select at least one"
            // message. Both read every package, so rows hidden by a search are kept.
            if (_orginalData.Where(e => e.IsSelect && e.i_recharge_count == 0).ToList().Count > 0)
            {
                MessageBoxHelper.ShowError("购买数量不能为空,且数量为大于0整数");
                return;
            }
            // Rebuilds the selection from the IsSelect flags, replacing the list the checkbox
            // handler kept.
            m_SelectItemInfo = _orginalData.Where(e => e.IsSelect == true).ToList();
            if (m_SelectItemInfo.Count == 0)
            {
                MessageBoxHelper.ShowError("请选择至少一个充值套餐");
                return;
            }


            if (SelectPaymentWay == null)
            {
                MessageBoxHelper.ShowError("请选择一个支付方式!");
                return;
            }
            // A new record is built each time, so an edit record passed in is replaced rather than
            // changed.
            m_memRechargeTimeRecordModel = new mem_recharge_time_record();
            m_memRechargeTimeRecordModel.f_pay_money = textMoney.InputValue;
            // Payment ways with number "ZHANGXJF" are stored as kind 7; all others keep their own
            // payment type.
            m_memRechargeTimeRecordModel.i_pay_kind = SelectPaymentWay.CashierWayModel.v_no == "ZHANGXJF" ? 7 : SelectPaymentWay.CashierWayModel.i_payment_type;
            m_memRechargeTimeRecordModel.v_pay_kind_name = SelectPaymentWay.CashierWayModel.v_payment_way;
            m_memRechargeTimeRecordModel.t_pay_time = DateTime.Now;
            m_memRechargeTimeRecordModel.v_mark = this.textBoxRemark.Text;

            // Setting DialogResult closes a dialog window, yet the handler continues and still
            // writes the log entries below.
            this.DialogResult = true;
            // One log entry per selected package, each citing the full entered amount, not that
            // package's share.
            foreach (PackageItemInfo itme in this.m_SelectItemInfo)
            {
                string content = string.Format("员工:{0},工号:{1}给{2}办理充值本金￥{3},支付方式:{4},时间为{5}",
                                                    PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, itme.v_name, this.textMoney.InputValue,
                                                    m_memRechargeTimeRecordModel.v_pay_kind_name, DateTime.Now);
                SystemLogger.InsertLoggerToSystem("会员充值", content, 0);
            }
        }

        /// <summary>
        /// 套餐数据刷新
        /// </summary>
        private void loadpackagedata()
        {
            try
            {
                // Loads the package list for argument 1 and wraps each package in a selectable
                // row.
                List<sale_package_data> packagedatavaluelist = MarketingProgramManager.Instance.GetPackageDataModelList(1);

                // Both collections are cleared before refilling; at this point they are separate
                // instances.
                _orginalData.Clear();
                _totalpackageDataLists.Clear();
                foreach (var item in packagedatavaluelist)
                {
                    PackageItemInfo packageItemInfoModel = new PackageItemInfo();
                    packageItemInfoModel.pk = item.pk;
                    packageItemInfoModel.v_no = item.v_no;
                    packageItemInfoModel.v_name = item.v_name;
                    packageItemInfoModel.v_shortcodes = item.v_shortcodes;
                    packageItemInfoModel.f_price = item.f_price;
                    // New rows start at count 1, so checking a row adds one unit of its price to
                    // the amount.
                    packageItemInfoModel.i_recharge_count = 1;
                    PackageDataLists.Add(packageItemInfoModel);
                }

                // Copies count and remark from preset selections onto matching rows; a null
                // m_SelectItemInfo skips this step entirely.
                foreach (var item in PackageDataLists)
                {
                    if (m_SelectItemInfo == null)
                    {
                        break;
                    }
                    foreach (var info in m_SelectItemInfo)
                    {
                        if (info == null || item == null)
                        {
                            continue;
                        }
                        // A row matches only when both number and pk agree, e.g. a preset with
                        // v_no "A01" and pk 5 marks only the row with that pair.
                        if (info.v_no == item.v_no && info.pk == item.pk)
                        {
                            item.i_recharge_count = info.i_recharge_count;
                            item.v_mark = info.v_mark;
                            item.IsSelect = true;
                        }
                    }
                }

                // From here _orginalData and the grid list are the same collection; a later search
                // replaces only the grid list, so _orginalData keeps every row.
                _orginalData = _totalpackageDataLists;
                //hide round progress bar
                this.IsBusyVisibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                //hide round progress bar
                this.IsBusyVisibility = Visibility.Collapsed;
                string exceptionMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;

                LogHelper.WriteErrorLog(typeof(SelectPackageSubitemWindow), "加载优惠券数据错误：" + exceptionMsg, ex);
            }
        }

        /// <summary>
        /// 选择按钮点击触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="i"></param>
        private void CheckBoxPackageSelect_Click(object sender, RoutedEventArgs i)
        {
            // Acts on SelectItemModel, so the clicked checkbox's row must also be the grid's
            // selected row for the right package to change.
            ZenrarenCheckBox tgInserpoints = sender as ZenrarenCheckBox;
            if (tgInserpoints == null)
            {
                return;
            }

            if (this.SelectItemModel == null)
            {
                return;
            }

            // Checking adds the row object once. Unchecking removes the first entry with the same
            // number and pk; with no match, Remove(null) does nothing.
            if (tgInserpoints.IsChecked == true)
            {
                if (m_SelectItemInfo.Contains(this.SelectItemModel) == false)
                {
                    m_SelectItemInfo.Add(this.SelectItemModel);
                }
            }
            else
            {
                PackageItemInfo item = m_SelectItemInfo.FirstOrDefault(e => e.v_no == this.SelectItemModel.v_no && e.pk == this.SelectItemModel.pk);
                m_SelectItemInfo.Remove(item);
            }
            // Overwrites any typed amount with the total of count times price, e.g. 2 × 50.00 plus
            // 1 × 30.00 gives "130.00".
            textMoney.Text = m_SelectItemInfo.Sum(e => (decimal)e.i_recharge_count * e.f_price).ToString("0.00");
        }

        /// <summary>
        /// Computes commission for the highlighted row once an employee is chosen, then keeps a
        /// blank row at the end of the grid.
        /// </summary>
        private void cmbCommissionType_SelectionChanged(object sender, SelectionChangedEventArgs i)
        {
            ZenrarenSearchComboBoxEx box = sender as ZenrarenSearchComboBoxEx;
            if (SelectEmpCommissionModel == null)
            {
                return;
            }
            if (box == null)
            {
                return;
            }
            if (SelectEmpCommissionModel.empMemModel == null)
            {
                return;
            }
            decimal money = this.textMoney.InputValue;
            emp_member_commission empMemberCommission = null;
            // The first rule whose inclusive range holds the amount and whose key matches the
            // staff pk (mode 0) or duty pk (other modes) applies.
            if (m_i_enabled_member_staff_or_Duty_commission == 0)
            {
                empMemberCommission = this.allEmpMemberCommissions.FirstOrDefault((e) => e.f_start_money <= money && e.f_end_money >= money && e.i_staff_pk == this.SelectEmpCommissionModel.empMemModel.pk);
            }
            else
            {
                empMemberCommission = this.allEmpMemberCommissions.FirstOrDefault((e) => e.f_start_money <= money && e.f_end_money >= money && e.i_staff_pk == this.SelectEmpCommissionModel.empMemModel.i_duty_pk);
            }
            if (empMemberCommission == null)
            {
                this.SelectEmpCommissionModel.rateMoney = 0;
                this.SelectEmpCommissionModel.fixedMoney = 0;
                this.SelectEmpCommissionModel.rate = 0;
            }
            else
            {
                // The rate is a percentage: rate 5 on 200.00 gives 5 × 0.01 × 200.00 = 10.00; the
                // fixed amount is copied unchanged.
                this.SelectEmpCommissionModel.rateMoney = empMemberCommission.f_cztc_rate.Value * 0.01m * money;
                this.SelectEmpCommissionModel.fixedMoney = empMemberCommission.f_cztc_money.Value;
                this.SelectEmpCommissionModel.rate = empMemberCommission.f_cztc_rate.Value;
            }
            // Picking an employee in the last row appends a new blank row with the full staff
            // list, so one empty row always trails.
            if (this.dataGridCommission.SelectedIndex == this.dataGridCommission.Items.Count - 1)
            {
                empCommissionModel empCommissionModel = new empCommissionModel();
                empCommissionModel.Datalists = new ObservableCollection<emp_staff_info>(MemberCommissionsList);
                EmpCommissionRecordList.Add(empCommissionModel);
            }
        }


        /// <summary>
        /// Removes the highlighted commission row; when it is the last one, a blank row is appended
        /// first so the grid never loses its trailing empty row.
        /// </summary>
        private void btnAdd_Click(object e, RoutedEventArgs i)
        {
            empCommissionModel empCommissionModel = (dataGridCommission.SelectedItem) as empCommissionModel;
            if (empCommissionModel == null)
            {
                return;
            }
            if(dataGridCommission.SelectedIndex == dataGridCommission.Items.Count - 1)
            {
                empCommissionModel empCommissionModel2 = new empCommissionModel();
                empCommissionModel2.Datalists = new ObservableCollection<emp_staff_info>(MemberCommissionsList);
                EmpCommissionRecordList.Add(empCommissionModel2);
            }
            EmpCommissionRecordList.Remove(empCommissionModel);
        }

        private void dataGridCommission_SelectionChanged_1(object e, SelectionChangedEventArgs i)
        {
            var cashierWay = cmbCashierWayList.SelectedItem as base_cashier_way;
            if (cashierWay == null)
            {
                return;
            }
        }

        /// <summary>
        /// Searches the full list by name or number as typed, or by short code in upper case, e.g.
        /// "ab" matches short code "AB".
        /// </summary>
        private void SearchBoxEx_OnSearch(object sender, SearchEventArgs i)
        {
            List<PackageItemInfo> PackageItemInfolist = null;
            PackageItemInfolist = _orginalData.Where(e => e.v_name.Contains(this.textSearch.Text) || e.v_no.Contains(this.textSearch.Text) || e.v_shortcodes.Contains(this.textSearch.Text.ToUpper())).ToList();
            // Replacing the grid collection leaves _orginalData whole, and the rows are the same
            // objects, so checks made in a filtered view carry over.
            PackageDataLists = new ObservableCollection<PackageItemInfo>(PackageItemInfolist);
        }

        private void dataGridRow_Selected(object e, SelectionChangedEventArgs i)
        {
            if (SelectItemModel == null)
            {
                return;
            }
            // Details come from the cache when the package number was seen before, otherwise from
            // the manager, and are then cached.
            if (this.m_PackageDetailDic.ContainsKey(this.SelectItemModel.v_no))
            {
                this.PackageDetailsList = new ObservableCollection<sale_package_detail>(this.m_PackageDetailDic[this.SelectItemModel.v_no]);
            }
            else
            {
                var list = MarketingProgramManager.Instance.GetPackageDetailModelListByPackageNo(this.SelectItemModel.v_no);
                m_PackageDetailDic.Add(this.SelectItemModel.v_no, list);
                this.PackageDetailsList = new ObservableCollection<sale_package_detail>(list);
            }
        }

        /// <summary>
        /// Whenever the amount changes, recomputes every commission row that has an employee, using
        /// the same range and key lookup as the employee combo handler.
        /// </summary>
        private void textMoney_TextChanged(object sender, TextChangedEventArgs i)
        {
            // Returns when commission is disabled; the setting text must parse as a number here.
            if (i_enable_member_commission == null || int.Parse(i_enable_member_commission) == 0)
            {
                return;
            }
            // Rows with no employee chosen, such as the trailing blank row, are skipped and keep
            // their values.
            decimal money = this.textMoney.InputValue;
            foreach (var empCommissionModel in this.EmpCommissionRecordList)
            {
                if (empCommissionModel == null || empCommissionModel.empMemModel == null)
                {
                    continue;
                }
                else
                {
                    emp_member_commission empMemberCommission = null;
                    if (m_i_enabled_member_staff_or_Duty_commission == 0)
                    {
                        // Without a matching rule the row's rate, rate money and fixed money are
                        // all reset to 0.
                        empMemberCommission = this.allEmpMemberCommissions.FirstOrDefault((e) => e.f_start_money <= money && e.f_end_money >= money && e.i_staff_pk == empCommissionModel.empMemModel.pk);
                    }
                    else
                    {
                        empMemberCommission = this.allEmpMemberCommissions.FirstOrDefault((e) => e.f_start_money <= money && e.f_end_money >= money && e.i_staff_pk == empCommissionModel.empMemModel.i_duty_pk);
                    }
                    if (empMemberCommission == null)
                    {
                        empCommissionModel.rateMoney = 0;
                        empCommissionModel.fixedMoney = 0;
                        empCommissionModel.rate = 0;
                    }
                    else
                    {
                        empCommissionModel.rateMoney = empMemberCommission.f_cztc_rate.Value * 0.01m * money;
                        empCommissionModel.fixedMoney = empMemberCommission.f_cztc_money.Value;
                        empCommissionModel.rate = empMemberCommission.f_cztc_rate.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Leaving the amount box always restores the package total, so a typed amount stays only
        /// until focus leaves.
        /// </summary>
        private void textMoney_LostFocus(object sender, RoutedEventArgs i)
        {
            textMoney.Text = m_SelectItemInfo.Sum(e => (decimal)e.i_recharge_count * e.f_price).ToString("0.00");
        }

        /// <summary>
        /// Keeps exactly one payment way marked: the previous choice is unchecked by pk, then the
        /// new one is checked and remembered.
        /// </summary>
        private void listBoxsMoney_SelectionChanged(object sender, SelectionChangedEventArgs i)
        {
            if(SelectPaymentWay == null)
            {
                return;
            }
            CashierWayModelBase temp = null;
            // Null on the first selection, so there is nothing to uncheck yet.
            if (selectPaymentWayRecord != null)
            {
                temp = PaymentWayList.FirstOrDefault(e => e.CashierWayModel.pk == selectPaymentWayRecord.CashierWayModel.pk);
                if (temp != null)
                {
                    temp.IsChecked = false;
                }
            }
            // The lookup by pk finds the same wrapper in PaymentWayList; the record updates only
            // when that lookup succeeds.
            temp = PaymentWayList.FirstOrDefault(e => e.CashierWayModel.pk == SelectPaymentWay.CashierWayModel.pk);
            if (temp != null)
            {
                temp.IsChecked = true;
                selectPaymentWayRecord = this.SelectPaymentWay;
            }
        }
    }
}
