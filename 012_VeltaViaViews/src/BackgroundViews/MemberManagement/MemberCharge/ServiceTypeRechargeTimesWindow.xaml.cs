/*
 * Runs a dialog for recharging a member's service counts. The operator picks service categories
 * from a tree, ticks rows and sets counts, enters a stored-value amount, chooses a payment way and
 * can fill a staff commission grid. The Loaded handler builds the tree and payment lists and reads
 * parameter settings that lock the amount and show or hide the commission columns. Rows ticked in
 * one category are parked in m_SelectItemInfo when the tree selection changes, and restored when
 * that category is shown again. Commission amounts come from money bands looked up for the current
 * amount. On confirm, the window builds a fresh mem_recharge_time_record, writes one log entry per
 * selected item and closes with DialogResult true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using QuaviNex.Log;
using ElmeVia.Models.Model;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.ParameterSetting;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using VeltaVia.ViewModels.BackgroundViewModels.EmployeeSetViewModels;
using VeltaVia.ViewModels.BackgroundViewModels.SellSettingSets;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge
{
    /// <summary>
    /// ServiceTypeRechargeTimesWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ServiceTypeRechargeTimesWindow : WindowBase
    {

        /// <summary>
        /// 会员储值方式
        /// </summary>
        public ObservableCollection<CashierWayModelBase> PaymentWayList
        {
            get { return m_PaymentWayList; }
            set
            {
                m_PaymentWayList = value;
                OnPropertyChanged("PaymentWayList");
            }
        }
        /// <summary>
        /// LoadPaymentWay fills this once from the member cashier-way list. Each entry wraps a
        /// base_cashier_way with an IsChecked flag, which listBoxsMoney_SelectionChanged turns on
        /// for the current choice and off for the previous one.
        /// </summary>
        private ObservableCollection<CashierWayModelBase> m_PaymentWayList = new ObservableCollection<CashierWayModelBase>();

        /// <summary>
        /// 临时选择中的支付方式
        /// </summary>
        public CashierWayModelBase SelectPaymentWay
        {
            get { return m_SelectPaymentWay; }
            set
            {
                m_SelectPaymentWay = value;
                OnPropertyChanged("SelectPaymentWay");
            }
        }
        /// <summary>
        /// btnSave_Click refuses to save while this is null, and takes the record's payment kind
        /// and name from it. In edit mode the Loaded handler preselects it by payment type.
        /// </summary>
        private CashierWayModelBase m_SelectPaymentWay;

        /// <summary>
        /// Item source of cmbCashierWayList. It is kept apart from PaymentWayList, and the edit
        /// prefill matches against it by both payment type and payment name.
        /// </summary>
        private List<GarviTro.base_cashier_way> m_cashierWayList = null;


        /// <summary>
        /// 是否启用会员员工提成
        /// </summary>
        public int m_i_enabled_member_staff_or_Duty_commission = 0;

        //是否打开员工提成
        private string i_enable_yuan_gong_ti_cheng = "";

        /// <summary>
        /// 会员充次对象
        /// </summary>
        public GarviTro.mem_recharge_time_record m_memRechargeTimeRecordModel = null;

        /// <summary>
        /// 是否编辑
        /// </summary>
        public bool isEdit = false;

        /// <summary>
        /// 忙碌状态
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return m_IsBusyVisibility; }
            set
            {
                m_IsBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }
        /// <summary>
        /// Set Visible by the constructor and each category load; only the queued work in
        /// LoadServiceInfosByGoodsTypeInfos sets it back to Collapsed.
        /// </summary>
        private Visibility m_IsBusyVisibility;

        /// <summary>
        /// 商品分类树形列表
        /// </summary>
        public ObservableCollection<TreeViewModel> GoodsTypeTreeLists
        {
            get { return m_GoodsTypeTreeLists; }
            set
            {
                m_GoodsTypeTreeLists = value;
                OnPropertyChanged("GoodsTypeTreeLists");
            }
        }
        /// <summary>
        /// LoadGoodsType puts at most one root node here, with its descendants nested in ChildList.
        /// </summary>
        private ObservableCollection<TreeViewModel> m_GoodsTypeTreeLists;

        /// <summary>
        /// 服务列表数据
        /// </summary>
        public ObservableCollection<SeverItemInfo> ServerDataLists
        {
            get { return m_ServerDataLists; }
            set
            {
                m_ServerDataLists = value;
                OnPropertyChanged("ServerDataLists");
            }
        }
        /// <summary>
        /// Rows shown in the service grid for the current category. The search replaces it with a
        /// filtered copy taken from m_TempData.
        /// </summary>
        private ObservableCollection<SeverItemInfo> m_ServerDataLists = new ObservableCollection<SeverItemInfo>();


        /// <summary>
        /// 已选择的服务列表
        /// </summary>
        public List<SeverItemInfo> m_SelectItemInfo = new List<SeverItemInfo>();

        /// <summary>
        /// 临时数据源
        /// </summary>
        private ObservableCollection<SeverItemInfo> m_TempData = new ObservableCollection<SeverItemInfo>();

        /// <summary>
        /// 员工提成记录
        /// </summary>
        public ObservableCollection<empCommissionModel> EmpCommissionRecordList
        {
            get { return m_EmpCommissionRecordList; }
            set
            {
                m_EmpCommissionRecordList = value;
                OnPropertyChanged("EmpCommissionRecordList");
            }
        }

        /// <summary>
        /// Commission grid rows. cmbWorkers_SelectionChanged and AjReord_Click append an empty row
        /// whenever the last row is filled or removed, so an entry row stays at the bottom.
        /// </summary>
        private ObservableCollection<empCommissionModel> m_EmpCommissionRecordList = new ObservableCollection<empCommissionModel>();

        /// <summary>
        /// 提成人数据源
        /// </summary>
        public ObservableCollection<emp_staff_info> MemberCommissionsDataSource
        {
            get { return m_MemberCommissionsDataSource; }
            set
            {
                m_MemberCommissionsDataSource = value;
                OnPropertyChanged("MemberCommissionsDataSource");
            }
        }
        /// <summary>
        /// The Loaded handler assigns this and MemberCommissionsList the same collection of staff
        /// with i_state_type 0.
        /// </summary>
        private ObservableCollection<emp_staff_info> m_MemberCommissionsDataSource = new ObservableCollection<emp_staff_info>();

        /// <summary>
        /// 提成人列表
        /// </summary>
        public ObservableCollection<emp_staff_info> MemberCommissionsList
        {
            get { return m_MemberCommissionsList; }
            set
            {
                m_MemberCommissionsList = value;
                OnPropertyChanged("MemberCommissionsList");
            }
        }
        private ObservableCollection<emp_staff_info> m_MemberCommissionsList = new ObservableCollection<emp_staff_info>();



        /// <summary>
        /// 商品提成对象
        /// </summary>
        public empCommissionModel SelectEmpCommissionModel
        {
            get { return m_SelectEmpCommissionModel; }
            set
            {
                m_SelectEmpCommissionModel = value;
                OnPropertyChanged("SelectEmpCommissionModel");
            }
        }
        private empCommissionModel m_SelectEmpCommissionModel = null;

        /// <summary>
        /// 员工提成
        /// </summary>
        private List<emp_member_commission> m_empMemCommissionList = new List<emp_member_commission>();

        /// <summary>
        /// 选择的支付方式
        /// </summary>
        private CashierWayModelBase m_Old_SelectPaymentWay = null;

        /// <summary>
        /// 会员充次
        /// </summary>
        public ServiceTypeRechargeTimesWindow()
        {
            InitializeComponent();
            // The window binds to its own properties, so every OnPropertyChanged above refreshes
            // the XAML bindings.
            this.DataContext = this;
            this.IsBusyVisibility = Visibility.Visible;

        }


        //查询
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void textSearch_OnSearch(object sender, SearchEventArgs e)
        {
            // Case-sensitive substring match on type name or number. An empty search text matches
            // every row, because Contains("") is true.
            List<SeverItemInfo> swsult = m_TempData.Where(w => w.typeModel.v_name.Contains(this.textSearch.Text) || w.typeModel.v_no.Contains(this.textSearch.Text)).ToList();
            // A new collection is built, so m_TempData keeps the full category and each later
            // search starts from all rows. Ticks live on the row objects and carry over.
            this.ServerDataLists = new ObservableCollection<SeverItemInfo>(swsult);

        }

        //序号
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void tzxDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Shows a 1-based row number, so index 0 is shown as 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }


        /// <summary>
        /// 储值额改变事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void textMoney_TextChanged(object sender, TextChangedEventArgs e)
        {


            // Does nothing while staff commission is switched off (setting 0).
            if (i_enable_yuan_gong_ti_cheng == null || int.Parse(i_enable_yuan_gong_ti_cheng)==0) { return; };
            decimal money = textMoney.InputValue;
            //计算员工提成
            foreach (var emp in EmpCommissionRecordList)
            {
                if (emp == null || emp.empMemModel == null) { continue; }
                emp_member_commission ecmodel = null;
                if(m_i_enabled_member_staff_or_Duty_commission==0)
                {
                    // Takes the first band whose inclusive range contains the amount and whose key
                    // is this row's staff pk.
                    ecmodel = m_empMemCommissionList.FirstOrDefault(w => w.f_start_money <= money && w.f_end_money >= money && w.i_staff_pk == emp.empMemModel.pk);
                }
                else
                {
                    // In duty mode, the band key is compared with the staff's duty pk instead.
                    ecmodel = m_empMemCommissionList.FirstOrDefault(w => w.f_start_money <= money && w.f_end_money >= money && w.i_staff_pk == emp.empMemModel.i_duty_pk);
                }

                // With no matching band, all three values are reset to zero, so a row never keeps
                // values from an earlier amount.
                if (ecmodel == null)
                {
                    emp.rateMoney = decimal.Zero;
                    emp.fixedMoney = decimal.Zero;
                    emp.rate = decimal.Zero;
                }
                else
                {
                    // Rate is a percent. For example, a band 100 to 500 with rate 5 and an amount
                    // of 200 gives 5 × 0.01 × 200 = 10, and fixedMoney is taken from the band
                    // unchanged.
                    emp.rateMoney = ecmodel.f_cztc_rate.Value * 0.01M * money;
                    emp.fixedMoney = ecmodel.f_cztc_money.Value;
                    emp.rate = ecmodel.f_cztc_rate.Value;
                }

            }

        }



        /// <summary>
        /// Nothing happens here; the saved payment kind comes only from SelectPaymentWay.
        /// </summary>
        private void cmbCashierWayList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {


        }

        private void cmbWorkers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {


            // Needs the grid's selected row and a chosen staff member; the sender must be the
            // search combo box type.
            if (SelectEmpCommissionModel == null) { return; }
            var coco = sender as FenteTia.Controls.ComboBoxs.ZenrarenSearchComboBoxEx;
            if (coco == null) { return; }

            if (SelectEmpCommissionModel.empMemModel == null)
            {
                return;
            }
            // Uses the same band lookup as textMoney_TextChanged, but only for the selected row,
            // so picking a worker shows that worker's commission at once.
            decimal money = textMoney.InputValue;
            emp_member_commission ecmodel = null;
            if(m_i_enabled_member_staff_or_Duty_commission==0)
            {
                ecmodel = m_empMemCommissionList.FirstOrDefault(w => w.f_start_money <= money && w.f_end_money >= money && w.i_staff_pk == (SelectEmpCommissionModel.empMemModel)?.pk);
            }
            else
            {
                ecmodel = m_empMemCommissionList.FirstOrDefault(w => w.f_start_money <= money && w.f_end_money >= money && w.i_staff_pk == (SelectEmpCommissionModel.empMemModel)?.i_duty_pk);
            }


            if (ecmodel == null)
            {
                SelectEmpCommissionModel.rateMoney = decimal.Zero;
                SelectEmpCommissionModel.fixedMoney = decimal.Zero;
                SelectEmpCommissionModel.rate = decimal.Zero;
            }
            else
            {

                SelectEmpCommissionModel.rateMoney = ecmodel.f_cztc_rate.Value * 0.01M * textMoney.InputValue;
                SelectEmpCommissionModel.fixedMoney = ecmodel.f_cztc_money.Value;
                SelectEmpCommissionModel.rate = ecmodel.f_cztc_rate.Value;
            }


            // Filling the last row appends a fresh row with its own copy of the staff list, ready
            // for the next worker.
            if (dataGridCommission.SelectedIndex == dataGridCommission.Items.Count - 1)
            {
                empCommissionModel ecmm = new empCommissionModel();
                ecmm.Datalists = new ObservableCollection<emp_staff_info>(MemberCommissionsList);
                EmpCommissionRecordList.Add(ecmm);
            }
        }
        /// <summary>
        /// 确定按钮
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {

            // Whitespace-only text counts as empty.
            if (string.IsNullOrEmpty(this.textMoney.Text.Trim()))
            {
                MessageBoxHelper.Show("储值额不能为空!", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            // Ticked visible rows are added to the parked ones, so m_SelectItemInfo now holds the
            // whole selection that the caller reads.
            m_SelectItemInfo.AddRange(ServerDataLists.Where(w => w.IsSelect == true).ToList());
            if (m_SelectItemInfo.Count == 0)
            {
                MessageBoxHelper.Show("请选择服务项目!", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            else
            {
                // Any ticked item with a count of zero aborts the save.
                if (m_SelectItemInfo.Where(w => w.i_recharge_count == 0).ToList().Count > 0)
                {
                    MessageBoxHelper.Show("储值项目有次数为零，将不会充值!", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
                    // Takes back the visible rows added above, so a retry does not count them
                    // twice; parked rows from other categories stay.
                    foreach (var item in ServerDataLists.Where(w => w.IsSelect == true).ToList())
                    {
                        m_SelectItemInfo.Remove(item);
                    }
                    return;
                }
                else if (SelectPaymentWay == null)
                {
                    MessageBoxHelper.Show("请选择支付方式!", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }

                // The new record replaces any prefilled one and carries only the amount, payment
                // kind and name, time and remark.
                m_memRechargeTimeRecordModel = new mem_recharge_time_record();
                m_memRechargeTimeRecordModel.f_pay_money = this.textMoney.InputValue;//储值额
                // The way numbered "IV99" is stored as payment kind 7; every other way stores its
                // own i_payment_type.
                m_memRechargeTimeRecordModel.i_pay_kind = SelectPaymentWay.CashierWayModel.v_no == "IV99" ? 7 : SelectPaymentWay.CashierWayModel.i_payment_type;
                m_memRechargeTimeRecordModel.v_pay_kind_name = SelectPaymentWay.CashierWayModel.v_payment_way;
                m_memRechargeTimeRecordModel.t_pay_time = DateTime.Now;
                m_memRechargeTimeRecordModel.v_mark = this.textBoxRemark.Text;
                // DialogResult true tells the caller to read m_memRechargeTimeRecordModel and
                // m_SelectItemInfo.
                this.DialogResult = true;
                foreach (var item in m_SelectItemInfo)
                {
                    // One system log line per selected item, with the current user's name and
                    // number, the item name, the amount, the payment name and the time.
                    var log_content = string.Format("{0}【{1}】添加重置的储值方案，项目【{2}】,储值金额【¥{3}】,支付方式【{4}】,储值时间【{5}】。", PublicVariables.CurrentUser.v_name,
                        PublicVariables.CurrentUser.v_no, item.typeModel.v_name, this.textMoney.InputValue, m_memRechargeTimeRecordModel.v_pay_kind_name, DateTime.Now);
                    SystemLogger.InsertLoggerToSystem("重置储值相关表单", log_content, 0);
                }
                this.Close();
            }
        }

        //加载会员窗口
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void cumstemWindow_Loaded(object sender, RoutedEventArgs e)
        {

            // LoadPaymentWay has to run before the edit prefill below, which searches both
            // PaymentWayList and m_cashierWayList.
            LoadGoodsType();
            LoadPaymentWay();

            //启用会员员工提成
            string psm_ = ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.GetStaffManagerSettingForKey(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_enabled_member_staff_or_Duty_commission);

            if (!string.IsNullOrEmpty(psm_))
            {
                // Parsed before the band query further down, which filters on it.
                m_i_enabled_member_staff_or_Duty_commission = int.Parse(psm_);
            }

            string rch = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_allow_update_rechage_time_money);
            //储值额是否锁定
            if (rch == "0")
            {
                this.textMoney.IsEnabled = false;
            }
            else
            {
                this.textMoney.IsEnabled = true;
            }


            //方便比较提成查询
            List<emp_staff_info> datalist = null;

            this.i_enable_yuan_gong_ti_cheng = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_enable_yuan_gong_ti_cheng);

            // The count check keeps a second run of this handler from removing a further column.
            if (this.i_enable_yuan_gong_ti_cheng == "0")
            {
                //(提成窗口需要调整布局)
                if (gridBottom.ColumnDefinitions.Count > 1)
                {
                    gridBottom.ColumnDefinitions.RemoveAt(1);
                }
                panelCommissionInfo.Visibility = Visibility.Collapsed;
            }
            else
            {

                //获取员工提成列表
                m_empMemCommissionList = EmployeeManager.Instance.GetEmpMemberModelList().Where(w => w.i_type == m_i_enabled_member_staff_or_Duty_commission).ToList();
                // Only staff with i_state_type 0 become commission candidates.
                datalist = EmployeeManager.Instance.GetEmployeeInfoModelList().Where(w => w.i_state_type == 0).ToList();
                MemberCommissionsDataSource = MemberCommissionsList = new ObservableCollection<emp_staff_info>(datalist);

                //提成方式为全职提成，只启用全职提成,否则只启用兼职
                string str_emp_commission_type = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_emp_commission_type);
                // "0" shows the full-time column and "1" the part-time column, each only when
                // i_hide_commission_amount is not "1". Other values leave both columns as the XAML
                // declares them.
                if (str_emp_commission_type == "0")
                {
                    columnPartPercentage.Visibility = Visibility.Collapsed;  //兼职提成

                    string thc = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_hide_commission_amount);

                    if (thc != "1")
                    {
                        columnFullPercentage.Visibility = Visibility.Visible;  //全职提成
                    }
                    else
                    {
                        columnFullPercentage.Visibility = Visibility.Collapsed;  //全职提成
                    }
                }
                else if (str_emp_commission_type == "1")
                {
                    columnFullPercentage.Visibility = Visibility.Collapsed;
                    string jc = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_hide_commission_amount);
                    if (jc != "1")
                    {
                        columnPartPercentage.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        columnPartPercentage.Visibility = Visibility.Collapsed;
                    }
                }
            }

            //修改充值
            if (m_memRechargeTimeRecordModel != null)
            {
                // SelectPaymentWay is matched on payment type only, while the combo box is also
                // matched on the stored payment name.
                SelectPaymentWay = PaymentWayList.FirstOrDefault(w => w.CashierWayModel.i_payment_type == m_memRechargeTimeRecordModel.i_pay_kind);
                this.cmbCashierWayList.SelectedItem = m_cashierWayList.FirstOrDefault(w => w.i_payment_type == m_memRechargeTimeRecordModel.i_pay_kind && w.v_payment_way == m_memRechargeTimeRecordModel.v_pay_kind_name);
                // Shows the amount with two decimals; for example, 150 becomes "150.00".
                textMoney.Text = m_memRechargeTimeRecordModel.f_pay_money.Value.ToString("0.00");

            }
            if (isEdit == false && this.i_enable_yuan_gong_ti_cheng == "1")
            {
                //提成只有在非编辑的情况下初始数据
                empCommissionModel ecmm = new empCommissionModel();
                // Only this seeded first row gets i_base 1; rows added later leave it unset.
                ecmm.i_base = 1;
                ecmm.Datalists = new ObservableCollection<emp_staff_info>(datalist);
                EmpCommissionRecordList.Add(ecmm);
            }


        }

        /// <summary>
        /// 加载商品类型
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadGoodsType()
        {
            try
            {

                //一级分类
                var type = GoodsManagement.Instance.GetTypeModelList(0).Where(e => e.v_parent_no == "0").FirstOrDefault();
                // Sorting by i_sort_num sets the order in which arrayTreeView_Set adds children.
                List<GarviTro.base_goods_type> list_type = GoodsManagement.Instance.GetTypeModelList(0).OrderBy(e => e.i_sort_num).ToList();
                this.GoodsTypeTreeLists = new ObservableCollection<TreeViewModel>();
                if (type != null)
                {
                    TreeViewModel Qtp = new TreeViewModel();
                    Qtp.Name = type.v_name;
                    Qtp.No = type.v_no;
                    Qtp.Pk = type.pk;
                    Qtp.TreeMode = type;
                    Qtp.ChildList = new ObservableCollection<TreeViewModel>();

                    arrayTreeView_Set(type, list_type, Qtp);//递归树形控件
                    GoodsTypeTreeLists.Add(Qtp);
                    // Marks the single root node as selected.
                    GoodsTypeTreeLists.FirstOrDefault().IsSelected = true;
                }

            }
            catch (Exception e)
            {
                // Logs the inner exception's message when there is one; the window keeps running
                // with an empty tree.
                var msg = e.InnerException == null ? e.Message : e.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(ServiceTypeRechargeTimesWindow), "服务列表处理失败！" + msg, e);
            }
        }


        //方法递归
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void arrayTreeView_Set(base_goods_type model, List<base_goods_type> list_type, TreeViewModel list)
        {
            // Children are the types whose v_parent_no equals this type's v_no. Each child is
            // added and then expanded depth-first before its next sibling.
            var li = list_type.Where(e => e.v_parent_no == model.v_no).ToList();
            foreach (var item in li)
            {
                TreeViewModel ll = new TreeViewModel();
                ll.Name = item.v_name;
                ll.No = item.v_no;
                ll.Pk = item.pk;
                ll.TreeMode = item;
                ll.ChildList = new ObservableCollection<TreeViewModel>();
                list.ChildList.Add(ll);
                arrayTreeView_Set(item, list_type, ll);
            }
        }

        /// <summary>
        /// 加载支付方式
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadPaymentWay()
        {
            try
            {
                //左侧
                m_cashierWayList = CashierWayManager.Instance.GetRechageTimeCashierWay();
                cmbCashierWayList.ItemsSource = m_cashierWayList;
                cmbCashierWayList.DisplayMemberPath = "v_payment_way";
                cmbCashierWayList.SelectedValuePath = "pk";
                // Preselects the first entry of the left combo box.
                if (cmbCashierWayList.Items.Count >= 0)
                {
                    cmbCashierWayList.SelectedIndex = 0;
                }


                //右侧：
                List<base_cashier_way> list = CashierWayManager.Instance.GetCashierWayMemModelList();

                // Each member cashier way is wrapped unchecked, and the first one becomes
                // SelectPaymentWay.
                foreach (var item in list)
                {
                    var model = new CashierWayModelBase();
                    model.IsChecked = false;
                    model.CashierWayModel = item;
                    PaymentWayList.Add(model);
                }

                SelectPaymentWay = PaymentWayList.FirstOrDefault();



            }
            catch (Exception e)
            {
                // On failure, whatever was added before the exception stays in the lists.
                var msg = e.InnerException == null ? e.Message : e.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(ServiceTypeRechargeTimesWindow), "会员充值窗口" + msg, e);
            }
        }

        #region 支付方式
        //商品分类
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GoodsTypeTrees_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Parks the ticked visible rows before the category switch, so
            // LoadServiceInfosByGoodsTypeInfos can restore them if that category comes back.
            if (ServerDataLists != null)
            {
                m_SelectItemInfo.AddRange(ServerDataLists.Where(f => f.IsSelect == true).ToList());
            }
            //查询
            var tree = this.treeGoodsType.SelectedItem as TreeViewModel;
            if (tree == null)
            {
                return;
            }
            LoadServiceInfosByGoodsTypeInfos(tree.No);
        }



        /// <summary>
        /// 根据分类显示
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadServiceInfosByGoodsTypeInfos(string v_no)
        {
            this.IsBusyVisibility = Visibility.Visible;
            // The load is queued at Background priority, so it runs after pending UI work and this
            // method returns before the rows exist.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // After the first load, m_TempData is the same instance as ServerDataLists, unless
                // a search has replaced ServerDataLists.
                this.m_TempData.Clear();
                this.ServerDataLists.Clear();

                List<base_goods_type> typeLists = GoodsManagement.Instance.GetTypeModelList(0);
                if (typeLists != null && typeLists.Count > 0)
                {
                    // The number "notthing" lists every type except one with that number. Any
                    // other number shows a single row, the type with that number itself.
                    if (v_no == "notthing")
                    {
                        foreach (var item in typeLists)
                        {
                            if (item.v_no == v_no) { continue; }
                            SeverItemInfo svi = new SeverItemInfo();
                            svi.typeModel = item;
                            this.ServerDataLists.Add(svi);
                            // A parked entry is matched by both number and pk. Its count, price
                            // and remark are copied onto the new row and the entry is removed, so
                            // the totals and the save do not count it twice.
                            SeverItemInfo selSer = m_SelectItemInfo.FirstOrDefault(e => e.typeModel.v_no == item.v_no && e.typeModel.pk == item.pk);
                            if (selSer != null)
                            {
                                svi.i_recharge_count = selSer.i_recharge_count;
                                svi.i_type_price = selSer.i_type_price;
                                svi.v_mark = selSer.v_mark;
                                svi.IsSelect = true;
                                m_SelectItemInfo.Remove(selSer);
                            }
                        }
                    }
                    else
                    {

                        var typeModel = typeLists.Where(e => e.v_no == v_no).FirstOrDefault();

                        if (typeModel != null)
                        {
                            SeverItemInfo svi = new SeverItemInfo();
                            svi.typeModel = typeModel;
                            //此次已选取得
                            SeverItemInfo selSer = m_SelectItemInfo.FirstOrDefault(e => e.typeModel.v_no == typeModel.v_no && e.typeModel.pk == typeModel.pk);
                            if (selSer != null)
                            {
                                svi.i_recharge_count = selSer.i_recharge_count;
                                svi.i_type_price = selSer.i_type_price;
                                svi.v_mark = selSer.v_mark;
                                svi.IsSelect = true;
                                m_SelectItemInfo.Remove(selSer);
                            }
                            this.ServerDataLists.Add(svi);
                        }

                    }

                }

                // Points the search source at the freshly loaded rows.
                this.m_TempData = this.ServerDataLists;
                this.IsBusyVisibility = Visibility.Collapsed;
            }), DispatcherPriority.Background);
        }
        #endregion


        /// <summary>
        /// 提成添加一个行
        /// </summary>

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AjReord_Click(object sender, RoutedEventArgs e)
        {

            // Deletes the selected commission row. If it is the last row, an empty row is appended
            // first, so the grid still ends with an entry row.
            var thisModel = dataGridCommission.SelectedItem as empCommissionModel;
            if (thisModel == null) { return; }
            if (dataGridCommission.SelectedIndex == dataGridCommission.Items.Count - 1)
            {
                empCommissionModel ecmm = new empCommissionModel();
                ecmm.Datalists = new ObservableCollection<emp_staff_info>(MemberCommissionsList);
                EmpCommissionRecordList.Add(ecmm);
            }
            EmpCommissionRecordList.Remove(thisModel);
        }



        /// <summary>
        /// 按所选项目计算储值额
        /// </summary>

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnAllSelect_Click(object sender, RoutedEventArgs e)
        {
            // Total is price × count over the ticked visible rows plus the parked rows. For
            // example, a ticked row at 30 × 4 = 120 and a parked row at 50 × 2 = 100 give 220.
            this.textMoney.Text = (ServerDataLists.Where(w => w.IsSelect == true).Sum(w => w.i_type_price * w.i_recharge_count) + m_SelectItemInfo.Sum(w => w.i_type_price * w.i_recharge_count)).ToString();
        }
        /// <summary>
        /// 勾选改变时计算储值额
        /// </summary>

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void noNeedbtn_Click(object sender, RoutedEventArgs e)
        {
            // Same formula as the total button, applied when a tick changes.
            this.textMoney.Text = (ServerDataLists.Where(w => w.IsSelect == true).Sum(w => w.i_type_price * w.i_recharge_count) + m_SelectItemInfo.Sum(w => w.i_type_price * w.i_recharge_count)).ToString();
        }



        /// <summary>
        /// 选择储值方式
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void listBoxsMoney_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clears the previous way's flag by pk, then sets the new one's and remembers it.
            // Through this handler, only one way is marked at a time.
            if (SelectPaymentWay == null) { return; }
            
            CashierWayModelBase model = null;
            if (m_Old_SelectPaymentWay != null)
            {
                model = PaymentWayList.FirstOrDefault(w => w.CashierWayModel.pk == m_Old_SelectPaymentWay.CashierWayModel.pk);
                if(model!=null)
                {
                    model.IsChecked = false;
                }
            }

            model = PaymentWayList.FirstOrDefault(w=>w.CashierWayModel.pk==SelectPaymentWay.CashierWayModel.pk);
            if (model != null)
            {
                model.IsChecked = true;
                m_Old_SelectPaymentWay = SelectPaymentWay;
            }
        }
    }
}
