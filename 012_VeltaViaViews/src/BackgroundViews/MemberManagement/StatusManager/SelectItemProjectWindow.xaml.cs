/*
 * Lets a staff member pick which of a member's stored count-based items to use in one operation,
 * enter an amount and choose a payment method, then hands the choices back through public fields
 * when the window closes. The caller sets m_memData, and optionally m_SelectItemInfo and
 * m_memRechargeTimeRecordModel, before showing the window. On load, the item list is filled later
 * on the dispatcher at Background priority, while the payment lists are filled straight away.
 * Search narrows ServerDataLists from the full copy kept in _dataLists. OK validates the shown
 * items, builds a new record, writes one log entry per chosen item and closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls.Loadings;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;
using System.Windows.Threading;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using System.Windows.Controls.Primitives;
using FenteTia.Controls.RadioButtons;
using FenteTia.Controls.TextBoxs;
using VeltaVia.ViewModels.BackgroundViewModels.SellSettingSets;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.StatusManager
{
    /// <summary>
    /// 会员充时计次卡
    /// </summary>
    public partial class SelectItemProjectWindow : WindowBase
    {
        #region ==========  类变量声明区 ==========

        private Visibility _isVisibility = Visibility.Visible;
        /// <summary>
        /// Full unfiltered item list that search filters from; after loading it refers to the same
        /// collection first shown in ServerDataLists.
        /// </summary>
        private ObservableCollection<GoodsOrServerItemInfo> _dataLists = new ObservableCollection<GoodsOrServerItemInfo>();
        private ObservableCollection<GoodsOrServerItemInfo> _serverDataLists = new ObservableCollection<GoodsOrServerItemInfo>();
        private GoodsOrServerItemInfo _selectItemModel = null;

        /// <summary>
        /// 外部调用方接受的已选中资料清单
        /// </summary>
        public List<GoodsOrServerItemInfo> m_SelectItemInfo = new List<GoodsOrServerItemInfo>();

        /// <summary>
        /// Holds the previous record to restore on load, and after OK the newly built payment
        /// record the caller reads.
        /// </summary>
        public mem_recharge_time_record m_memRechargeTimeRecordModel = null;

        /// <summary>
        /// Filled by loadCashwayLists and used to sync the combo box with the edited record and
        /// with the radio buttons.
        /// </summary>
        private List<base_cashier_way> _cashierModelLists = null;        
        public bool isEdit = false;

        private int _cashierWayType = 0;
        /// <summary>
        /// Payment number set by the radio buttons; it only goes into the log text written on OK.
        /// </summary>
        private string _cashierWayNo = Constants.XianJin;
        
        private List<emp_member_commission> deleteData = new List<emp_member_commission>();

        /// <summary>
        /// Remembers the previously chosen payment way so its IsChecked flag can be cleared when
        /// another is picked.
        /// </summary>
        private CashierWayModelBase LastSelectPaymentWay = null;

        #endregion ==========  类变量声明区 ==========

        #region ==========  Property属性声明区 ==========

        /// <summary>
        /// Starts Visible in the constructor and becomes Collapsed once SelectMainResult finishes
        /// or finds no member.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return this._isVisibility; }
            set
            {
                this._isVisibility = value;
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }

        public ObservableCollection<GoodsOrServerItemInfo> ServerDataLists
        {
            get { return _serverDataLists; }
            set
            {
                this._serverDataLists = value;
                this.OnPropertyChanged("ServerDataLists");
            }
        }

        public GoodsOrServerItemInfo SelectItemModel
        {
            get { return _selectItemModel; }
            set
            {
                this._selectItemModel = value;
                this.OnPropertyChanged("SelectItemModel");
            }
        }

        private ObservableCollection<CashierWayModelBase> paymentWayList = new ObservableCollection<CashierWayModelBase>();
        public ObservableCollection<CashierWayModelBase> PaymentWayList
        {
            get { return this.paymentWayList; }
            set
            {
                this.paymentWayList = value;
                base.OnPropertyChanged("PaymentWayList");
            }
        }

        CashierWayModelBase selectPaymentWay = null;
        public CashierWayModelBase SelectPaymentWay
        {
            get { return this.selectPaymentWay; }
            set
            {
                this.selectPaymentWay = value;
                base.OnPropertyChanged("SelectPaymentWay");
            }
        }

        /// <summary>
        /// Member whose items are listed; if it is still null when the window loads, the list stays
        /// empty.
        /// </summary>
        public mem_data m_memData = null;
        #endregion ==========  Property属性声明区 ==========

        #region ==========  类初始化区 ==========

        public SelectItemProjectWindow()
        {
            InitializeComponent();
            // Using the window as its own DataContext lets the XAML bind to the properties above,
            // which raise change notifications.
            this.DataContext = this;
            this.IsBusyVisibility = Visibility.Visible;
        }
        #endregion ==========  类初始化区 ==========

        #region ==========  Event事件处理区 ==========
        /// <summary>
        /// Item loading is only queued here, so the payment lists below are in place before the
        /// items appear.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LoadDatas();

            loadCashwayLists();

            // The payment ways come from a second fetch and are wrapped so each one carries its
            // own IsChecked flag; all start unchecked.
            List<base_cashier_way> cashierLists = CashierWayManager.Instance.GetCashierWayMemModelDataList();
            foreach (var cashier in cashierLists)
            {
                var model = new CashierWayModelBase();
                model.IsChecked = false;
                model.CashierWayModel = cashier;
                PaymentWayList.Add(model);
            }
            this.SelectPaymentWay = PaymentWayList.FirstOrDefault();

            // When an earlier record was passed in, its payment kind, its name and its amount are
            // restored into the controls.
            if (m_memRechargeTimeRecordModel != null)
            {
                this.cmbCashierWayList.SelectedItem = _cashierModelLists.FirstOrDefault(c => c.i_payment_type == m_memRechargeTimeRecordModel.i_pay_kind && c.v_payment_way == m_memRechargeTimeRecordModel.v_pay_kind_name);
                // This matches on payment type only, so the first wrapped way with that type is
                // chosen.
                this.SelectPaymentWay = PaymentWayList.FirstOrDefault(c => c.CashierWayModel.i_payment_type == m_memRechargeTimeRecordModel.i_pay_kind);

                this.textMoney.Text = m_memRechargeTimeRecordModel.f_pay_money.Value.ToString("0.00");
            }
        }

        private void loadCashwayLists()
        {
            try
            {
                _cashierModelLists = CashierWayManager.Instance.GetCashierWayMemModelDataList();

                this.cmbCashierWayList.ItemsSource = _cashierModelLists;
                this.cmbCashierWayList.DisplayMemberPath = "v_payment_way";
                this.cmbCashierWayList.SelectedValuePath = "pk";
                if (this.cmbCashierWayList.Items.Count >= 0)
                {
                    // 默认选中
                    this.cmbCashierWayList.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one, else the outer message; on
                // failure _cashierModelLists stays as it was.
                string strErrorMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "加载所有扣款方式列表时异常：" + strErrorMessage, ex);
            }
        }

        private void LoadDatas()
        {
            IsBusyVisibility = Visibility.Visible;
            // Background priority puts SelectMainResult behind pending UI work, so the busy
            // indicator can show before the item query runs.
            Application.Current.Dispatcher.BeginInvoke(new Action(SelectMainResult), DispatcherPriority.Background);
        }

        private void tzxDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so rows are numbered from 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// 确认
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in order and stop at the first failure: amount present, no chosen
            // item with a count of 0, no count above the stored total, at least one item, a
            // payment way.
            if (string.IsNullOrEmpty(this.textMoney.Text.Trim()))
            {
                MessageBoxHelper.ShowDialog("请输入充值金额！");
                return;
            }
            if (ServerDataLists.Where(c =>
             c.IsSelect == true && c.i_recharge_count == 0).ToList().Count > 0)
            {
                MessageBoxHelper.ShowDialog("选中计次项庄次数不能为0");
                return;
            }

            // Example: an item with i_total_time 5 and i_recharge_count 6 is rejected here.
            if (ServerDataLists.Where(c =>
                c.IsSelect == true && c.i_recharge_count > c.i_total_time).ToList().Count > 0)
            {
                MessageBoxHelper.ShowDialog("选中计次项庄次数大于存储次数");
                return;
            }
            //选中的数据
            m_SelectItemInfo = ServerDataLists.Where(c => c.IsSelect == true).ToList();

            // Only items in the list shown now count, so an item chosen but hidden by the current
            // search is not returned.
            if (m_SelectItemInfo.Count == 0)
            {
                MessageBoxHelper.ShowDialog("至少选中一项存储项");
                return;
            }

            if (this.SelectPaymentWay == null)
            {
                MessageBoxHelper.ShowDialog("请选择支付方式！");
                return;
            }

            // A new record replaces any one passed in; the caller reads it together with
            // m_SelectItemInfo after the window closes.
            this.m_memRechargeTimeRecordModel = new mem_recharge_time_record();
            this.m_memRechargeTimeRecordModel.f_pay_money = this.textMoney.InputValue;
            // The payment method whose v_no equals Constants.LinquPayNo is stored with kind 7
            // regardless of its i_payment_type; every other method keeps its own payment type.
            this.m_memRechargeTimeRecordModel.i_pay_kind = this.SelectPaymentWay.CashierWayModel.v_no == Constants.LinquPayNo ? 7 : this.SelectPaymentWay.CashierWayModel.i_payment_type;
            this.m_memRechargeTimeRecordModel.v_pay_kind_name = this.SelectPaymentWay.CashierWayModel.v_payment_way;
            this.m_memRechargeTimeRecordModel.t_pay_time = DateTime.Now;
            // One log entry is written for each chosen item, and each shows the same amount
            // negated.
            foreach (var item in m_SelectItemInfo)
            {
                string strContent = string.Format(@"操作人[{0}]编号[{1}]对此会员编号(卡号)[{2}]产生[{3}]金额项目充时计次消费,损益备注：[{4}]操作系统时间[{5}]",
                              PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, item.v_hy_no, -this.textMoney.InputValue, _cashierWayNo, DateTime.Now);
                SystemLogger.InsertLoggerToSystem("会员状态管理子窗口(开卡/续费)", strContent, 0);
            }
            // Closing is the only exit that fills the result fields; each validation failure
            // returns with the window still open.
            this.Close();
        }
        
        /// <summary>
        /// Each named radio button sets a payment type and number; an unknown name keeps the
        /// previous values, but the combo box is still matched by the button's Tag.
        /// </summary>
        private void rdb_Checked(object sender, RoutedEventArgs e)
        {
            ZenrarenRadioButton model = sender as ZenrarenRadioButton;
            if (model == null)
            {
                return;
            }
            switch (model.Name)
            {
                case "rdbXianJin":
                    _cashierWayType = 0;
                    _cashierWayNo = Constants.XianJin;
                    break;
                case "rdbSuipiao":
                    _cashierWayType = 2;
                    _cashierWayNo = Constants.SuiPiaoNo;
                    break;
                case "rdbYinLian":
                    _cashierWayType = 3;
                    _cashierWayNo = Constants.YinLianNo;
                    break;
                case "rdbLinqu":
                    _cashierWayType = 1;
                    _cashierWayNo = Constants.LinquPayNo;
                    break;
                case "rdbXiaofeika":
                    _cashierWayType = 6;
                    _cashierWayNo = Constants.XiaofeikaNo;
                    break;
                default:
                    break;
            }
            this.cmbCashierWayList.SelectedItem = _cashierModelLists.FirstOrDefault(c => c.v_no == model.Tag.ToString());
        }

        private void cmbCashierWayList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            base_cashier_way model = this.cmbCashierWayList.SelectedItem as base_cashier_way;
            if (model == null)
            {
                return;
            }
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textSearch_OnSearch(object sender, SearchEventArgs e)
        {
            // Empty search text matches every item and restores the full list; the match is
            // case-sensitive.
            List<GoodsOrServerItemInfo> list = _dataLists.Where(c => c.v_good_name.Contains(textSearch.Text) || c.v_good_no.Contains(textSearch.Text)).ToList();
            // A new collection replaces ServerDataLists, so _dataLists keeps the full list, and
            // IsSelect flags survive on the shared item objects.
            ServerDataLists = new ObservableCollection<GoodsOrServerItemInfo>(list);
        }

        #region     支付方式变化
        /// <summary>
        /// Keeps the chosen payment way checked in the list: clear the last one's flag, set the new
        /// one's, then remember it.
        /// </summary>
        private void listBoxsMoney_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.SelectPaymentWay == null)
            {
                return;
            }

            //取消上次选中项
            CashierWayModelBase oldModel = null;
            if (this.LastSelectPaymentWay != null)
            {
                // Both lookups match on pk and not on the object itself, so an equal entry in the
                // current list is updated.
                oldModel = PaymentWayList.FirstOrDefault(item => item.CashierWayModel.pk == this.LastSelectPaymentWay.CashierWayModel.pk);
                if (oldModel != null)
                {
                    oldModel.IsChecked = false;
                }
            }

            //选中当前项
            CashierWayModelBase model = PaymentWayList.FirstOrDefault(item => item.CashierWayModel.pk == this.SelectPaymentWay.CashierWayModel.pk);
            // LastSelectPaymentWay only moves forward when the new way is found in the list.
            if (model != null)
            {
                model.IsChecked = true;
                this.LastSelectPaymentWay = this.SelectPaymentWay;
            }
        }
        #endregion

        #endregion ==========  Event事件处理区 ==========

        #region ==========  类方法声明区 ==========  
        /// <summary>
        /// Builds the shown list from the member's stored time items, then marks any that the
        /// caller passed in as already chosen.
        /// </summary>
        private void SelectMainResult()
        {
            if (this.m_memData == null)
            {
                this.IsBusyVisibility = Visibility.Collapsed;
                return;
            }
            // Both lists are cleared before filling, so loading again does not duplicate rows.
            List<mem_items_time_data> dataLists = MemberProfileManager.Instance.GetMemModelListItemsTimeData(this.m_memData.v_no);
            _dataLists.Clear();
            ServerDataLists.Clear();
            foreach (mem_items_time_data model in dataLists)
            {
                // Items with no stored count left are never offered.
                if (model.i_total_time == 0)//过滤掉次数为0的
                {
                    continue;
                }
                GoodsOrServerItemInfo info = new GoodsOrServerItemInfo();
                info.pk = model.pk;
                info.v_good_no = model.v_good_no;
                info.v_good_name = model.v_good_name;
                info.i_total_time = model.i_total_time;
                info.f_price = model.f_price;
                info.i_good_pk = model.i_good_pk;
                info.i_type = model.i_type;
                info.i_good_pk = model.i_good_pk;
                info.i_recharge_count = 0;
                // Types 0 and 2 are shown as count items and type 1 as points; any other type
                // leaves the name unset.
                if (info.i_type == 0 || info.i_type == 2)
                {
                    info.v_type_name = "计次";
                }
                else if (info.i_type == 1)
                {
                    info.v_type_name = "积分";
                }

                ServerDataLists.Add(info);
            }

            // A caller's earlier choice carries over only when both v_good_no and pk match, and
            // then its count and remark are copied back in.
            foreach (GoodsOrServerItemInfo item in ServerDataLists)
            {
                if (m_SelectItemInfo == null)
                {
                    break;
                }
                foreach (GoodsOrServerItemInfo selItem in m_SelectItemInfo)
                {
                    if (selItem == null || item == null)
                    {
                        continue;
                    }
                    if (selItem.v_good_no == item.v_good_no && selItem.pk == item.pk)
                    {
                        item.i_recharge_count = selItem.i_recharge_count;
                        item.v_mark = selItem.v_mark;
                        item.IsSelect = true;
                    }
                }
            }

            // From here on _dataLists and ServerDataLists are the same collection until the first
            // search replaces ServerDataLists.
            _dataLists = ServerDataLists;
            IsBusyVisibility = Visibility.Collapsed;
        }
        #endregion ==========  类方法声明区 ==========

    }
}
