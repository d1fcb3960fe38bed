/*
 * Builds a sales-flow report window that reads filter values from its controls, loads checkout,
 * order-item, payment and order-data records for a time range on a background task, narrows them
 * by each filter, and joins them into one grid row per order item, with running totals.
 * Window_Loaded fills the combo boxes and default times, starts a first search, then sets the
 * columns that depend on the software version. The worker never touches controls directly: it
 * queues its UI updates to the dispatcher at background priority, and IsBusyVisibility doubles as
 * the flag that keeps searches from overlapping. Export writes an .xls sheet with NPOI from the
 * grid's cell texts, and print hands the grid to a print helper.
 */
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.Login;
using GarviTro.BLL.MemberManagement;
using GarviTro.Common;
using GarviTro.VersionManager;
using VeltaVia.Models;
using VeltaVia.Modules;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;
using QuaviNex.Log;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.MarketingTimeHelper;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.SalesFlowStatement
{
    /// <summary>
    /// ReceptionSellWaterWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ReceptionSellWaterWindow : WindowBase
    {
        /// <summary>
        /// Snapshot of the filter values, filled on the UI thread by GetReceptionModel before each
        /// search, so the background LoadData can read the filters without touching controls.
        /// </summary>
        ReceptionSearchModel m_ReceptionModel = new ReceptionSearchModel();
        /// <summary>
        /// Working list that LoadData fills on the worker thread. It is cleared at the start of
        /// each load, searched to spot rows whose bill is already listed, and copied into
        /// CategoryDataLists at the end.
        /// </summary>
        List<DataGridItemWater> m_ListDataGridSource = new List<DataGridItemWater>();
        /// <summary>
        /// Visible while a search runs. BtnSearch_Click ignores new requests in that state, and
        /// HideBusy collapses it again.
        /// </summary>
        Visibility _IsBusyVisibility = Visibility.Collapsed;

        public Visibility IsBusyVisibility
        {
            get { return _IsBusyVisibility; }
            set { _IsBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); }
        }


        /// <summary>
        /// Rows shown in the grid. LoadData replaces the whole collection instead of adding items
        /// one by one, so bindings see a single change.
        /// </summary>
        ObservableCollection<DataGridItemWater> _CategoryDataLists = new ObservableCollection<DataGridItemWater>();
        public ObservableCollection<DataGridItemWater> CategoryDataLists
        {
            get { return _CategoryDataLists; }
            set { _CategoryDataLists = value; OnPropertyChanged("CategoryDataLists"); }
        }
        /// <summary>
        /// LoadData reads this selection directly, not through m_ReceptionModel, so it holds
        /// whatever is selected while the worker runs.
        /// </summary>
        emp_staff_info _SelectPXYXStaffData = new emp_staff_info();
        public emp_staff_info SelectPXYXStaffData
        {
            get { return _SelectPXYXStaffData; }
            set { _SelectPXYXStaffData = value; OnPropertyChanged("SelectPXYXStaffData"); }
        }

        /// <summary>
        /// Cashier accounts for the operator filter. Index 0 is a placeholder with pk -1, and
        /// LoadData filters by operator only when pk &gt; 0.
        /// </summary>
        List<base_user_account> _UserAccountDataLists = new List<base_user_account>();
        public List<base_user_account> UserAccountDataLists
        {
            get { return _UserAccountDataLists; }
            set { _UserAccountDataLists = value; OnPropertyChanged("UserAccountDataLists"); }
        }

        base_user_account _SelectUserData = new base_user_account();
        public base_user_account SelectUserData
        {
            get { return _SelectUserData; }
            set { _SelectUserData = value; OnPropertyChanged("SelectUserData"); }
        }

        /// <summary>
        /// Payment ways for the payment filter, headed by a pk -1 placeholder that LoadData treats
        /// as no filter.
        /// </summary>
        List<base_cashier_way> _CashierWayDatalists = new List<base_cashier_way>();
        public List<base_cashier_way> CashierWayDatalists
        {
            get { return _CashierWayDatalists; }
            set { _CashierWayDatalists = value; OnPropertyChanged("CashierWayDatalists"); }
        }

        base_cashier_way _SelectCashierWayData = new base_cashier_way();
        public base_cashier_way SelectCashierWayData
        {
            get { return _SelectCashierWayData; }
            set { _SelectCashierWayData = value; OnPropertyChanged("SelectCashierWayData"); }
        }

        /// <summary>
        /// Staff member selected for the commission filter. GetReceptionModel copies it into
        /// EmpleeData.
        /// </summary>
        emp_staff_info _SelectStaffData = new emp_staff_info();
        public emp_staff_info SelectStaffData
        {
            get { return _SelectStaffData; }
            set { _SelectStaffData = value; OnPropertyChanged("SelectStaffData"); }
        }

        /// <summary>
        /// Goods or dish type selected for the type filter. GetReceptionModel copies it into
        /// ItemType, which OperMenuType reads.
        /// </summary>
        base_goods_type _SelectItemTypeData = new base_goods_type();
        public base_goods_type SelectItemTypeData
        {
            get { return _SelectItemTypeData; }
            set { _SelectItemTypeData = value; OnPropertyChanged("SelectItemTypeData"); }
        }
        public ReceptionSellWaterWindow()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against the properties of this window itself.
            this.DataContext = this;
        }
        /// <summary>
        /// 设置
        /// </summary>
        private void LoadVipff()
        {
            // All six total boxes are collapsed first, so only the MC case below shows them again.
            // Every other version keeps them hidden.
            lbTotalZjMoney.Visibility = Visibility.Collapsed;
            lbTotalZjxfMoney.Visibility = Visibility.Collapsed;
            lbTotalQcczMoney.Visibility = Visibility.Collapsed;
            labelsTotalZjMoney.Visibility = Visibility.Collapsed;
            labelsTotalZjxfMoney.Visibility = Visibility.Collapsed;
            labelsTotalQcczMoney.Visibility = Visibility.Collapsed;
            // ZZWB and YZZP share one placeholder text and YZBW and XZBW share another. MC shows
            // three extra columns and their totals. Any other version keeps the defaults.
            switch(PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.ZZWB:
                case SoftVersionType.YZZP:
                    TzxTextBoxExBillNo.PlaceHolder = "加工单";
                    break;
                case SoftVersionType.YZBW:
                case SoftVersionType.XZBW:
                    TzxTextBoxExBillNo.PlaceHolder = "联系单";
                    break;
                case SoftVersionType.MC:
                    //该版本显示以下列
                    ColumnZjMoney.Visibility = Visibility.Visible;
                    ColumnZjxfMoney.Visibility = Visibility.Visible;
                    ColumnQcczMoney.Visibility = Visibility.Visible;

                    //统计框
                    lbTotalZjMoney.Visibility = Visibility.Visible;
                    lbTotalZjxfMoney.Visibility = Visibility.Visible;
                    lbTotalQcczMoney.Visibility = Visibility.Visible;
                    labelsTotalZjMoney.Visibility = Visibility.Visible;
                    labelsTotalZjxfMoney.Visibility = Visibility.Visible;
                    labelsTotalQcczMoney.Visibility = Visibility.Visible;
                    break;
            }
        }

        #region PageEvents

        /// <summary>
        /// The order matters. loadDataLists sets the dates and the default combo selections before
        /// BtnSearch_Click snapshots them into m_ReceptionModel, and LoadVipff then changes column
        /// visibility while the first load runs.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            loadDataLists();
            BtnSearch_Click(null,null);
            LoadVipff();
        }
        #endregion
        public void loadDataLists()
        {
            // Start is today at midnight and end is now. Both are then passed through
            // MarketingTime.GetMarketingTime, with true for the start and false for the end.
            dtpStartDate.SelectedDateTime = DateTime.Today;
            dtpEndDate.SelectedDateTime = DateTime.Now;
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
            loadBaseDatas();
            LoadCashierWayData();
            LoadSellWayData();
            loadBusinessType();
            loadStaffInfoData();
            LoadPXYXStaffInfoData();
        }

        /// <summary>
        /// 加载配销员工
        /// </summary>
        private void LoadPXYXStaffInfoData()
        {
            List<emp_staff_info> listStaffInfo = new List<emp_staff_info>();
            // The placeholder has pk -1 and carries its text in v_no. Filters apply only when pk >
            // 0, so index 0 means no filter.
            var staffInfo = new emp_staff_info() { pk = -1, v_no = "全部" };
            listStaffInfo.Add(staffInfo);
            listStaffInfo.AddRange(EmployeeManager.Instance.GetYXEmployeeInfoModelLists());

            this.TzxComboBoxPXYXStaffInfo.ItemsSource = listStaffInfo;
            TzxComboBoxPXYXStaffInfo.SelectedIndex = 0;
        }

        /// <summary>
        /// 加载员工每一位
        /// </summary>
        private void loadStaffInfoData()
        {
            List<emp_staff_info> listStaffInfo = new List<emp_staff_info>();
            // The placeholder carries its text in v_name here. Its pk -1 fails the pk > 0 test in
            // LoadData, so the commission filter stays off.
            var staffInfo = new emp_staff_info() { pk = -1, v_name = "全部" };
            listStaffInfo.Add(staffInfo);
            listStaffInfo.AddRange(EmployeeManager.Instance.GetEmployeeInfoModelLists(0));
            this.TzxComboBoxStaffInfo.ItemsSource = listStaffInfo;
            TzxComboBoxStaffInfo.SelectedIndex = 0;
        }

        /// <summary>
        /// 加载业务类型
        /// </summary>
        private void loadBusinessType()
        {
            // These are plain strings. OperMenuType switches on the exact same texts, so renaming
            // one here also requires changing the matching case there.
            TzxComboBoxBusinessType.Items.Add("全部");
            TzxComboBoxBusinessType.Items.Add("商品销售");
            TzxComboBoxBusinessType.Items.Add("餐饮菜品");
            TzxComboBoxBusinessType.Items.Add("客房单品押金退款");

            // The fifth option exists only for ZZWB and YZZP. OperMenuType maps it to i_goods_type
            // -1.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion==SoftVersionType.ZZWB ||
                PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.YZZP)
            {
                TzxComboBoxBusinessType.Items.Add("半成品销售");
            }
            TzxComboBoxBusinessType.SelectedIndex = 0;

            // Type list 0 is the one shown at start. The business-type SelectionChanged handler
            // reloads it with list 0 or list 1 when the choice changes.
            List<base_goods_type> goodsTypeList = GoodsManagement.Instance.GetTypeModelList(0);
            this.TzxComboBoxItemType.ItemsSource = goodsTypeList; ;
            TzxComboBoxItemType.SelectedIndex = 0;
        }

        private void TzxComboBoxBusinessType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Hides the type combo, then shows it again only for the two options that have types,
            // reloading list 0 for the first and list 1 for the second. For other options
            // SelectItemTypeData keeps its last value, but OperMenuType does not read it for those
            // cases.
            if (TzxComboBoxBusinessType.SelectedItem == null) { return; };
            labelItemType.Visibility = Visibility.Collapsed;
            TzxComboBoxItemType.Visibility = Visibility.Collapsed;
            var selectText = TzxComboBoxBusinessType.SelectedItem == null ? "商品销售" : TzxComboBoxBusinessType.SelectedItem.ToString();
            switch (selectText)
            {
                case "商品销售":
                    labelItemType.Visibility = Visibility.Visible;
                    TzxComboBoxItemType.Visibility = Visibility.Visible;
                    List<base_goods_type> goodsTypeList = GoodsManagement.Instance.GetTypeModelList(0);
                    this.TzxComboBoxItemType.ItemsSource = goodsTypeList; ;
                    TzxComboBoxItemType.SelectedIndex = 0;
                    break;
                case "餐饮菜品":
                    labelItemType.Visibility = Visibility.Visible;
                    TzxComboBoxItemType.Visibility = Visibility.Visible;
                    List<base_goods_type> dishTypeList = GoodsManagement.Instance.GetTypeModelList(1);
                    this.TzxComboBoxItemType.ItemsSource = dishTypeList; ;
                    TzxComboBoxItemType.SelectedIndex = 0;
                    break;
            }

        }

        /// <summary>
        /// 加载用户
        /// </summary>
        private void loadBaseDatas()
        {
            // The pk -1 placeholder goes first, so index 0 is the no-filter choice selected just
            // below.
            base_user_account account = new base_user_account { pk = -1, v_name = "全部" };
            UserAccountDataLists.Add(account);
            List<base_user_account> accountList = LoginManager.Instance.GetAccountModelList();
            UserAccountDataLists.AddRange(accountList);
            TzxComboBoxCashier.SelectedIndex = 0;
        }

        /// <summary>
        /// 加载支付方式
        /// </summary>
        private void LoadCashierWayData()
        {
            // If loading fails, the error is logged and the list keeps only what was added before
            // the failure, at least the placeholder.
            try
            {
                base_cashier_way cashierWayInfo = new base_cashier_way() { pk = -1, v_payment_way = "全部" };
                CashierWayDatalists.Add(cashierWayInfo);
                // Only payment ways with i_disable_flag == 0 are offered.
                List<base_cashier_way> booking = CashierWayManager.Instance.GetCashierWayModelList().Where(delegate (base_cashier_way e) { return e.i_disable_flag == 0; }).ToList();
                CashierWayDatalists.AddRange(booking);
                TzxComboBoxPaymentWay.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                string strError = (ex.InnerException == null) ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(ReceptionSellWaterWindow), "ReceptionSellWaterWindow：加载支付方式失败：" + strError, ex);
            }
        }
        /// <summary>
        /// 加载销售方式
        /// </summary>
        private void LoadSellWayData()
        {
            // GetReceptionModel stores the selected index of this combo as SellType, so the item
            // order defines the codes. 0 is no filter, 1 keeps i_status 0, 2 keeps i_status 1
            // items with a negative f_amount, and 3 keeps i_status 2.
            this.TzxComboBoxSellWay.Items.Add("全部");
            this.TzxComboBoxSellWay.Items.Add("商品销售");
            this.TzxComboBoxSellWay.Items.Add("菜品销售");
            this.TzxComboBoxSellWay.Items.Add("包房押金退款");
            TzxComboBoxSellWay.SelectedIndex = 0;
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadData()
        {
            // Runs on the worker thread started by BtnSearch_Click through LoadDataTask. The
            // working list is cleared here, and the grid and totals are reset through the
            // dispatcher, because controls cannot be touched from this thread.
            m_ListDataGridSource.Clear();
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                this.LoadingMask.TextBlockShowText.Text = "正在加载数据...";
                CategoryDataLists.Clear();
                this.labelsTotalSales.Content = "0";
                this.labelsTotalSalesAmount.Content = "0";
                this.labelsTotalPeople.Content = "0";
                this.labelsTotalRoomMoney.Content = "0";
                this.labelsTotalJsMoney.Content = "0";
                this.labelsTotalFwfMoney.Content = "0";
                this.labelsTotalZjMoney.Content = "0";
                this.labelsTotalZjxfMoney.Content = "0";
                this.labelsTotalQcczMoney.Content = "0";
            }));

            // All filter values come from the snapshot taken on the UI thread. Each early return
            // below leaves the grid empty and the totals at "0", and LoadDataTask still hides the
            // mask.
            DateTime startDateTime = this.m_ReceptionModel.StartTime;
            DateTime endDateTime = this.m_ReceptionModel.EndTime;
            #region 表单查询条件
            //表单查询
            string strBillNo = this.m_ReceptionModel.OrderNo;
            var strMemNo = this.m_ReceptionModel.MemNo;
            var strGoodBarcodeNo = this.m_ReceptionModel.ItemBarcode;
            var strGoodName = this.m_ReceptionModel.ItemName;
            var placeOrderNo = this.m_ReceptionModel.PlaceOrderNo;
            var handNo = this.m_ReceptionModel.HandOrderNo;
            var sellType = this.m_ReceptionModel.SellType;
            var remark = this.m_ReceptionModel.Remark;

            #endregion

            // A start time after the end time returns with an empty grid.
            if (startDateTime > endDateTime) { return; }
            // Four range queries supply the raw data. Every later filter works on these lists in
            // memory.
            List<bill_checkout_info> checkoutInfoList = BillsManager.Instance.GetTimeBillCheckoutInfoModelList(startDateTime, endDateTime);//已结账账单
            List<bill_order_item> bill_order_itemlist = BillsManager.Instance.GetTimeBillOrderItemModelList(startDateTime, endDateTime, 0);//账单
            // Applies the business-type and goods-type filter before any other item filter.
            bill_order_itemlist = this.OperMenuType(bill_order_itemlist);
            List<bill_payment> paymentInfoList = BillsManager.Instance.GetTimeBillPaymentModelList(startDateTime, endDateTime).ToList();//付款
            var orderDataList = BillsManager.Instance.GetTimeBillOrderDataModelList(startDateTime, endDateTime);//账单信息
            //取得所有订单编号
            var bill_numberist = new List<string>();
            // The bill numbers of all orders in the range are used to fetch time-rule and rent-out
            // records in bulk, so the join loop looks them up in memory.
            bill_numberist = (orderDataList.Select(e => e.v_no)).ToList();
            //查询员工时间提成
            var timeRules = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(bill_numberist);
            //查询租赁表的数据
            var listRentout = EquipmentRentoutManager.Instance.GetEquipmentRecordModelList(bill_numberist);
            //过滤支付方式再匹配
            var paymentWayPk = this.m_ReceptionModel.PayMent;
            // The payment-way filter narrows only the payments. Items whose bill has no remaining
            // payment are then skipped in the join loop, because paymentInfo comes back null.
            if (paymentWayPk != null && paymentWayPk.pk > 0)
            {
                paymentInfoList = paymentInfoList.Where(e => e.i_cashierway_pk == paymentWayPk.pk).ToList();
            }
            var userAccount = this.m_ReceptionModel.OperateUser;
            // An operator filter narrows checkouts, items and payments to records with that
            // operator pk.
            if (userAccount != null && userAccount.pk > 0)
            {
                checkoutInfoList = checkoutInfoList.Where(e => e.i_operator_pk == userAccount.pk).ToList();
                bill_order_itemlist = bill_order_itemlist.Where(e => e.i_operator_pk == userAccount.pk).ToList();
                paymentInfoList = paymentInfoList.Where(e => e.i_operator_pk == userAccount.pk).ToList();
            }

            #region 数据过滤与合并处理
            // The full member list is loaded once so each row can find its member by v_no.
            var memberInfoList = MemberProfileManager.Instance.getAllZLList();
            // A row needs a checkout, an item and a payment, so if any list is empty no row can be
            // built and the load stops.
            if (checkoutInfoList.Count == 0 || bill_order_itemlist.Count == 0 || paymentInfoList.Count == 0) { return; }

            //开始过滤表单数据并合并上去
            if (!string.IsNullOrEmpty(strBillNo))
            {
                // The bill number entered may match either v_no or v_handwork_no. The first
                // matching order is taken, and all three lists are then narrowed to its v_no.
                var BillorderInfoModel = orderDataList.FirstOrDefault(e => e.v_no == strBillNo || e.v_handwork_no == strBillNo);
                if (BillorderInfoModel == null) { return; }
                checkoutInfoList = checkoutInfoList.Where(e => e.v_bills_no == BillorderInfoModel.v_no).ToList();
                bill_order_itemlist = bill_order_itemlist.Where(e => e.v_bill_no == BillorderInfoModel.v_no).ToList();
                paymentInfoList = paymentInfoList.Where(e => e.v_bill_no == BillorderInfoModel.v_no).ToList();
                if (checkoutInfoList.Count == 0 || bill_order_itemlist.Count == 0 || paymentInfoList.Count == 0) { return; }
            }
            #region 表单过滤
            //过滤会员
            if (!string.IsNullOrEmpty(strMemNo))
            {
                // The member filter narrows only checkouts. Items whose bill lost its checkout are
                // dropped in the join loop.
                checkoutInfoList = checkoutInfoList.Where(e => e.v_member_no == strMemNo).ToList();
                if (checkoutInfoList == null || checkoutInfoList.Count == 0) { return; }
            }
            //过滤货号
            if (!string.IsNullOrEmpty(strGoodBarcodeNo))
            {
                // Matches the entered code exactly against either the assistant code or the goods
                // number.
                bill_order_itemlist = bill_order_itemlist.Where(e => e.v_assistant_code == strGoodBarcodeNo || e.v_goods_no == strGoodBarcodeNo).ToList();
                if (bill_order_itemlist == null || bill_order_itemlist.Count == 0) { return; }
            }
            //商品名称
            if (!string.IsNullOrEmpty(strGoodName))
            {
                // Substring match, which is case-sensitive and ordinal, so part of a goods name is
                // enough.
                bill_order_itemlist = bill_order_itemlist.Where(e => e.v_goods_name.Contains(strGoodName)).ToList();
                if (bill_order_itemlist == null || bill_order_itemlist.Count == 0) { return; }
            }
            //过滤订单编号
            if (!string.IsNullOrEmpty(placeOrderNo))
            {
                // Exact match on the item's order number.
                bill_order_itemlist = bill_order_itemlist.Where(e => e.v_order_no == placeOrderNo).ToList();
                if (bill_order_itemlist == null || bill_order_itemlist.Count == 0) { return; }
            }
            //过滤手牌号
            if (!string.IsNullOrEmpty(handNo))
            {
                // Exact match on the item's hand number.
                bill_order_itemlist = bill_order_itemlist.Where(e => e.v_hand_no == handNo).ToList();
                if (bill_order_itemlist == null || bill_order_itemlist.Count == 0) { return; }
            }
            #endregion

            #region 过滤
            //过滤提成员工
            var staffData = this.m_ReceptionModel.EmpleeData;
            List<emp_commission_record> commissionRecordList = null;
            if (staffData != null && staffData.pk > 0)
            {
                // Commission records for the chosen staff member in the range, keeping only those
                // that carry a bill number. The join loop then needs both bill number and v_guid
                // to match.
                commissionRecordList = EmployeeManager.Instance.GetAllDateTimeEommissionRecordModelList(startDateTime, endDateTime, staffData.pk).Where(e => e.v_dd_no != null).ToList();
                if (commissionRecordList == null || commissionRecordList.Count == 0) { return; }
            }
            // Runs after the item filters and before the sell-type filter, so the sell-type filter
            // sees the merged list.
            bill_order_itemlist = ItemsComManager.mergeAddTuiDishes(bill_order_itemlist);
            //过滤销售方式
            if (sellType > 0)
            {
                // Example: SellType 2 keeps items with i_status 1 and a negative amount, while
                // SellType 3 keeps items with i_status 2.
                if (sellType == 2)
                {
                    bill_order_itemlist = bill_order_itemlist.Where(e => e.i_status == (sellType - 1) && e.f_amount < 0).ToList();
                }
                else
                {
                    bill_order_itemlist = bill_order_itemlist.Where(e => e.i_status == (sellType - 1)).ToList();
                }
            }
            //判断配销员工
            if (SelectPXYXStaffData.pk > 0)
            {
                bill_order_itemlist = bill_order_itemlist.Where(e => e.i_yx_pk == SelectPXYXStaffData.pk).ToList();
            }

            #endregion

            #endregion
            bill_checkout_info checkOutInfo = null;
            bill_payment paymentInfo = null;
            emp_commission_record empRecord = null;
            DataGridItemWater dataGridItemWater = null;//数据

            bill_order_data orderInfo = null;
            // Counts the rows kept. The progress text below shows this as a percentage of all
            // items, for example 20 kept out of 50 gives 40.
            decimal i = 0;
            #region 合并整条数据
            // Each item yields at most one row. An item is skipped when its bill has no checkout,
            // no payment, or no matching commission record while that filter is on.
            foreach (bill_order_item orderInfoItem in bill_order_itemlist)
            {
                dataGridItemWater = new DataGridItemWater();
                checkOutInfo = checkoutInfoList.FirstOrDefault(e => e.v_bills_no == orderInfoItem.v_bill_no);
                if (checkOutInfo == null) { continue; }
                // The member's card number fills both the member-number column and the card
                // column.
                mem_data memberData = memberInfoList.FirstOrDefault(e => e.v_no == checkOutInfo.v_member_no);
                if (memberData != null)
                {
                    dataGridItemWater.v_mem_no = memberData.v_card_no;
                    dataGridItemWater.v_mem_name = memberData.v_name;
                    dataGridItemWater.v_mem_card = memberData.v_card_no;

                }

                // The first payment of the bill becomes the row's BillPayment. All of the bill's
                // payments are combined into its name further down.
                paymentInfo = paymentInfoList.FirstOrDefault(e => e.v_bill_no == orderInfoItem.v_bill_no);

                if (paymentInfo == null) { continue; }
                //判断条件，如果有提佣员工
                if (commissionRecordList != null)
                {
                    empRecord = commissionRecordList.FirstOrDefault(e => e.v_dd_no == orderInfoItem.v_bill_no && e.v_guid == orderInfoItem.v_guid);
                    if (empRecord == null) { continue; }
                }
                //已经存在显示一样的值不处理
                var oldDataGriditem = m_ListDataGridSource.FirstOrDefault(e => e.BillItem != null && e.BillItem.v_bill_no.Contains(orderInfoItem.v_bill_no));
                if (oldDataGriditem != null)
                {
                    orderInfoItem.v_bill_no = "";
                    orderInfoItem.v_operator_name = "";
                    dataGridItemWater.BillPayment = null;
                    dataGridItemWater.Remark = oldDataGriditem.Remark;
                }
                else
                {
                    // The item's creation time is shown as the checkout time. Money is formatted
                    // with "N2", which gives two decimals and group separators in the current
                    // culture, for example 1234.5 becomes "1,234.50" in an English culture.
                    dataGridItemWater.CheckoutTime = orderInfoItem.t_create_time.Value.ToString("yyyy-MM-dd HH:mm:ss");
                    dataGridItemWater.YouHuiMoney = checkOutInfo.f_concessions_money.Value.ToString("N2");
                    dataGridItemWater.MoLingMoney = checkOutInfo.f_moling_money.Value.ToString("N2");
                    dataGridItemWater.ZhaoLingMoney = checkOutInfo.f_change_money.Value.ToString("N2");
                    dataGridItemWater.SsMoney = checkOutInfo.f_actual_income_money.Value.ToString("N2");
                    //如果是合并支付方式显示合并
                    List<bill_payment> listPayment = paymentInfoList.Where(e => e.v_bill_no == orderInfoItem.v_bill_no).ToList();
                    if (listPayment != null)
                    {
                        string modeNameStr = "";
                        foreach (bill_payment pm in listPayment)
                        {
                            if (!string.IsNullOrEmpty(pm.v_cashierway_name))
                            {
                                modeNameStr += $"{pm.v_cashierway_name}:{pm.f_realized_income_money};";
                            }
                            else
                            {
                                modeNameStr += $"{pm.v_zhifu_type}:{pm.f_realized_income_money};";
                            }
                        }
                        //去掉末尾一个符号
                        modeNameStr = modeNameStr.TrimEnd(';');
                        // Writes the combined text into the first payment object, which is the
                        // row's BillPayment, so the payment column shows all ways at once.
                        paymentInfo.v_cashierway_name = modeNameStr;
                    }
                    //备注
                    var dataInfo = orderDataList.FirstOrDefault(e => e.v_no == orderInfoItem.v_bill_no);
                    if (dataInfo != null)
                    {
                        dataGridItemWater.Remark = dataInfo.v_mark;

                    }
                    dataGridItemWater.BillPayment = paymentInfo;
                    // Status 0, 1 and 2 get a market-type text. Any other status leaves MarketType
                    // unset.
                    switch (orderInfoItem.i_status)
                    {
                        case 0:
                            dataGridItemWater.MarketType = "商品销售";
                            break;
                        case 1:
                            dataGridItemWater.MarketType = "客房押金退款";
                            break;
                        case 2:
                            dataGridItemWater.MarketType = "商品退货";
                            break;
                    }
                }
                orderInfo = orderDataList.FirstOrDefault(e => e.v_no == orderInfoItem.v_bill_no);
                if (orderInfo != null)
                {
                    // Order-level values come from the bill's order data, looked up by the item's
                    // bill number, which is blank on a bill's later rows.
                    dataGridItemWater.PeopleNumber = orderInfo.i_people.Value.ToString();
                    dataGridItemWater.RoomMoney = orderInfo.f_kt_room_money.Value.ToString("N2");
                    dataGridItemWater.JsMoney = orderInfo.f_room_money.Value.ToString("N2");
                    dataGridItemWater.FwMoney = orderInfo.f_fwf_money.Value.ToString("N2");
                    // With no time rules for the bill, both sums are zero and show as "0.00".
                    List<bill_order_emp_time_rules> billEmpTimeRule = timeRules.Where(e => e.v_dd_no == orderInfo.v_no)?.ToList();
                    if (billEmpTimeRule != null)
                    {
                        dataGridItemWater.ZjMoney = billEmpTimeRule.Sum(e => e.f_checkout_money.Value).ToString("N2");//装机提成
                        dataGridItemWater.ZjxfMoney = billEmpTimeRule.Sum(e => e.f_tipping_money.Value).ToString("N2");//装机续费提成
                    }

                    // The rent-out prices of the bill are summed into QcczMoney, with zero records
                    // giving "0.00".
                    var rentOutRecord = listRentout?.Where(e => e.v_dd_no == orderInfo.v_no)?.ToList();
                    if (rentOutRecord != null)
                    {
                        dataGridItemWater.QcczMoney = rentOutRecord.Sum(e => e.f_price.Value).ToString("N2");//器材
                    }
                    // i_jfsc is in seconds. 5430 gives 1 hour and 30 minutes, since 5430/3600 = 1
                    // and (5430%3600)/60 = 30. Computed parts are not zero-padded, so 3660 shows
                    // as 1小时1分, while zero keeps the padded default.
                    string tikeTime = "00小时00分";
                    if (orderInfo.i_jfsc.Value > 0)
                    {
                        var hours = orderInfo.i_jfsc.Value / 3600;
                        var minutes = (orderInfo.i_jfsc.Value % 3600) / 60;
                        tikeTime = string.Format("{0}小时{1}分", hours, minutes);
                    }
                    dataGridItemWater.Jfsc = tikeTime;
                    // Same hour and minute split for i_ztjfsc, with the same padded default for
                    // zero.
                    string ztTikeTime = "00小时00分";
                    if (orderInfo.i_ztjfsc.Value > 0)
                    {
                        var hours = orderInfo.i_ztjfsc.Value / 3600;
                        var minutes = (orderInfo.i_ztjfsc.Value % 3600) / 60;
                        ztTikeTime = string.Format("{0}小时{1}分", hours, minutes);
                    }
                    dataGridItemWater.Ztsc = ztTikeTime;
                }
                //判断商品备注如果空为空
                if (string.IsNullOrEmpty(orderInfoItem.v_mark))
                {
                    orderInfoItem.v_mark = "";
                }
                if (string.IsNullOrEmpty(dataGridItemWater.Remark))
                {
                    dataGridItemWater.Remark = ""; ;
                }
                dataGridItemWater.BillItem = orderInfoItem;
                //判断退菜
                if (orderInfoItem.i_status == 2)
                {
                    if (!dataGridItemWater.BillItem.v_goods_name.Contains("(退)"))
                    {
                        dataGridItemWater.BillItem.v_goods_name = "(退)" + dataGridItemWater.BillItem.v_goods_name;
                    }
                }
                //判断备注
                if (dataGridItemWater.Remark.Contains(remark) || orderInfoItem.v_mark.Contains(remark))

                {
                    // Rows that continue a bill get an empty remark, so the remark shows only on
                    // the bill's first row.
                    if (string.IsNullOrEmpty(orderInfoItem.v_bill_no))
                    {
                        dataGridItemWater.Remark = "";
                    }
                    m_ListDataGridSource.Add(dataGridItemWater);
                    i++;
                }
                // A progress update is queued for each item. It runs later on the UI thread at
                // background priority.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    decimal progressNumber = Math.Round((i * 100) / bill_order_itemlist.Count);
                    this.LoadingMask.TextBlockShowText.Text = "正在处理数据..." + progressNumber.ToString() + "%";
                }));
            }
            #endregion

            // Queued after all per-item updates at the same priority, so it runs after them and
            // sets the totals and the grid in one go.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                if (m_ListDataGridSource != null && m_ListDataGridSource.Count > 0)
                {
                    // Set before the branch, so for sell types 2 and 3, where the else branch does
                    // not assign it, labelsTotalSales keeps this sum.
                    this.labelsTotalSales.Content = m_ListDataGridSource.Sum(e => e.BillItem.f_amount);

                    if (sellType == 0 || sellType == 1)
                    {
                        this.labelsTotalSales.Content = m_ListDataGridSource.Sum(e => e.BillItem.f_amount);
                        this.labelsTotalSalesAmount.Content = m_ListDataGridSource.Sum(e => e.BillItem.f_total_money);
                        // These totals parse the formatted strings back into numbers through
                        // ConvertObjectToInt and ConvertObjectToDecimal.
                        this.labelsTotalPeople.Content = m_ListDataGridSource.Sum(e => e.PeopleNumber.ConvertObjectToInt());
                        this.labelsTotalRoomMoney.Content = m_ListDataGridSource.Sum(e => e.RoomMoney.ConvertObjectToDecimal());
                        this.labelsTotalJsMoney.Content = m_ListDataGridSource.Sum(e => e.JsMoney.ConvertObjectToDecimal());
                        this.labelsTotalFwfMoney.Content = m_ListDataGridSource.Sum(e => e.FwMoney.ConvertObjectToDecimal());
                        this.labelsTotalZjMoney.Content = m_ListDataGridSource.Sum(e => e.ZjMoney.ConvertObjectToDecimal());
                        this.labelsTotalZjxfMoney.Content = m_ListDataGridSource.Sum(e => e.ZjxfMoney.ConvertObjectToDecimal());
                        this.labelsTotalQcczMoney.Content = m_ListDataGridSource.Sum(e => e.QcczMoney.ConvertObjectToDecimal());
                    }
                    else
                    {
                        this.labelsTotalSalesAmount.Content = m_ListDataGridSource.Sum(e => e.BillItem.f_total_money);
                        this.labelsTotalPeople.Content = m_ListDataGridSource.Sum(e => e.PeopleNumber.ConvertObjectToInt());
                        this.labelsTotalRoomMoney.Content = m_ListDataGridSource.Sum(e => e.RoomMoney.ConvertObjectToDecimal());
                        this.labelsTotalJsMoney.Content = m_ListDataGridSource.Sum(e => e.JsMoney.ConvertObjectToDecimal());
                        this.labelsTotalFwfMoney.Content = m_ListDataGridSource.Sum(e => e.FwMoney.ConvertObjectToDecimal());
                        this.labelsTotalZjMoney.Content = m_ListDataGridSource.Sum(e => e.ZjMoney.ConvertObjectToDecimal());
                        this.labelsTotalZjxfMoney.Content = m_ListDataGridSource.Sum(e => e.ZjxfMoney.ConvertObjectToDecimal());
                        this.labelsTotalQcczMoney.Content = m_ListDataGridSource.Sum(e => e.QcczMoney.ConvertObjectToDecimal());
                    }
                }
                else
                {
                    this.labelsTotalSales.Content = "0";
                    this.labelsTotalSalesAmount.Content = "0";
                    this.labelsTotalPeople.Content = "0";
                    this.labelsTotalRoomMoney.Content = "0";
                    this.labelsTotalJsMoney.Content = "0";
                    this.labelsTotalFwfMoney.Content = "0";
                    this.labelsTotalZjMoney.Content = "0";
                    this.labelsTotalZjxfMoney.Content = "0";
                    this.labelsTotalQcczMoney.Content = "0";
                }
                // A new collection is assigned so the grid gets one property-change notification
                // instead of one per row.
                CategoryDataLists = new ObservableCollection<DataGridItemWater>(m_ListDataGridSource);

            }));
        }




        /// <summary>
        /// 处理菜品
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private List<bill_order_item> OperMenuType(List<bill_order_item> e)
        {
            // Both values come from the snapshot. ItemStyle holds the business-type text and
            // ItemType holds the selected type.
            var goodsTypePk = this.m_ReceptionModel.ItemType;
            var firstText = this.m_ReceptionModel.ItemStyle;
            // The first two texts keep i_goods_type 0 or 1, and also require i_type_pk to match
            // unless the selected type's v_parent_no is "0102". The next two keep i_goods_type 2
            // or -1. Any other text, including the first combo entry, returns the list unchanged.
            switch (firstText)
            {
                case "商品销售":
                    if (goodsTypePk.v_parent_no == "0102")
                    {
                        e = e.Where(item => item.i_goods_type == 0).ToList();
                    }
                    else
                    {
                        e = e.Where(item => item.i_goods_type == 0 && item.i_type_pk == goodsTypePk.pk).ToList();
                    }
                    break;
                case "餐饮菜品":
                    if (goodsTypePk.v_parent_no == "0102")
                    {
                        e = e.Where(item => item.i_goods_type == 1).ToList();
                    }
                    else
                    {
                        e = e.Where(item => item.i_goods_type == 1 && item.i_type_pk == goodsTypePk.pk).ToList();
                    }
                    break;
                case "客房单品押金退款":
                    e = e.Where(item => item.i_goods_type == 2).ToList();
                    break;
                case "半成品销售":
                    e = e.Where(item => item.i_goods_type == -1).ToList();
                    break;
            }

            return e;
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Presses during a running load are ignored, including those from Enter and from
            // Window_Loaded.
            if (IsBusyVisibility == Visibility.Visible) { return; }
            IsBusyVisibility = Visibility.Visible;
            // Filters are read here, on the UI thread, before the worker starts.
            GetReceptionModel();
            // LoadData runs on a thread-pool thread, and LoadDataTask hides the mask when it ends.
            Task.Factory.StartNew(LoadDataTask);
        }

        /// <summary>
        /// 后台加载数据，完成后隐藏加载框
        /// </summary>
        private void LoadDataTask()
        {
            try
            {
                LoadData();
            }
            finally
            {
                // The hide is queued at background priority after LoadData's own queued updates, so
                // the mask stays until the grid and totals are filled. It is queued even when
                // LoadData throws, so the search can be run again.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(HideBusy));
            }
        }

        private void HideBusy()
        {
            // Collapsing this lets BtnSearch_Click start a new search.
            IsBusyVisibility = Visibility.Collapsed;
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            ExportExcel();

        }

        /// <summary>
        /// 导出表格
        /// </summary>
        private void ExportExcel()
        {

            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Excel 2003(*.xls)|*.xls";

            // Cancelling the dialog exports nothing and writes no system log entry.
            if (dialog.ShowDialog() == false) return;

            var extension = Path.GetExtension(dialog.FileName);

            //以下应该相对通用Excel生成代码
            IWorkbook workbook = new HSSFWorkbook();
            ISheet sheet = workbook.CreateSheet("销售流水统计导出报表");

            // Rows 0 to 3 are headers: the title, the filter labels, the filter values and the
            // visible column headers. Data starts at row 4.
            for (int i = 1; i <= 4; i++)
            {
                IRow row = sheet.CreateRow(i - 1);
                if (i == 1)
                {

                    var cellP1Style = workbook.CreateCellStyle();
                    cellP1Style.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;

                    ICell cell = row.CreateCell(0);
                    // The title is merged across as many columns as the grid has, counting
                    // collapsed ones, while the data uses only the visible columns.
                    var cellRangeAddress = new CellRangeAddress(0, 0, 0, TzxDataGrid.Columns.Count-1 );
                    sheet.AddMergedRegion(cellRangeAddress);
                    cell.SetCellValue("销售流水统计导出报表");
                    cell.CellStyle = cellP1Style;

                }
                else if (i == 2)
                {
                    ICell cell = row.CreateCell(0);
                    // NPOI widths are in 1/256 of a character, so 5120 is 20 characters and 2560
                    // is 10. Row 3 sets columns 0 and 1 back to 2560, and the last call for a
                    // column wins.
                    sheet.SetColumnWidth(0, 5120);
                    cell.SetCellValue("开始日期");

                    cell = row.CreateCell(1);
                    sheet.SetColumnWidth(1, 5120);
                    cell.SetCellValue("结束日期");

                    cell = row.CreateCell(2);
                    sheet.SetColumnWidth(2, 2560);
                    cell.SetCellValue("单据编号");

                    cell = row.CreateCell(3);
                    sheet.SetColumnWidth(3, 2560);
                    cell.SetCellValue("货号");

                    cell = row.CreateCell(4);
                    sheet.SetColumnWidth(4, 2560);
                    cell.SetCellValue("商品名称");

                    cell = row.CreateCell(5);
                    sheet.SetColumnWidth(5, 2560);
                    cell.SetCellValue("会员卡号");

                    cell = row.CreateCell(6);
                    sheet.SetColumnWidth(6, 2560);
                    cell.SetCellValue("预订号");

                    cell = row.CreateCell(7);
                    sheet.SetColumnWidth(7, 2560);
                    cell.SetCellValue("手牌号");

                    cell = row.CreateCell(8);
                    sheet.SetColumnWidth(8, 2560);
                    cell.SetCellValue("业务类型");

                    cell = row.CreateCell(9);
                    sheet.SetColumnWidth(9, 2560);
                    cell.SetCellValue("销售方式");

                    cell = row.CreateCell(10);
                    sheet.SetColumnWidth(10, 2560);
                    cell.SetCellValue("商品类型");

                    cell = row.CreateCell(11);
                    sheet.SetColumnWidth(11, 2560);
                    cell.SetCellValue("支付方式");

                    cell = row.CreateCell(12);
                    sheet.SetColumnWidth(12, 2560);
                    cell.SetCellValue("收银员");


                    cell = row.CreateCell(13);
                    sheet.SetColumnWidth(13, 2560);
                    cell.SetCellValue("员工");

                    cell = row.CreateCell(14);
                    sheet.SetColumnWidth(14, 2560);
                    cell.SetCellValue("备注");
                }
                else if (i == 3)
                {
                    sheet.SetColumnWidth(0, 2560);
                    ICell cell = row.CreateCell(0);
                    // The filter values are read from the controls as they are now, not from the
                    // snapshot of the last search.
                    cell.SetCellValue(dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss"));

                    cell = row.CreateCell(1);
                    sheet.SetColumnWidth(1, 2560);
                    cell.SetCellValue(dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss"));

                    cell = row.CreateCell(2);
                    sheet.SetColumnWidth(2, 2560);
                    cell.SetCellValue(TzxTextBoxExBillNo.InputValue);

                    cell = row.CreateCell(3);
                    sheet.SetColumnWidth(3, 2560);
                    cell.SetCellValue(TzxTextBoxExBarCode.Text);

                    cell = row.CreateCell(4);
                    sheet.SetColumnWidth(4, 2560);
                    cell.SetCellValue(TzxTextBoxExGoodsName.Text);

                    cell = row.CreateCell(5);
                    sheet.SetColumnWidth(5, 2560);
                    cell.SetCellValue(TzxTextBoxExMemCardNO.Text);

                    cell = row.CreateCell(6);
                    sheet.SetColumnWidth(6, 2560);
                    cell.SetCellValue(TzxTextBoxExOrderNo.Text);

                    cell = row.CreateCell(7);
                    sheet.SetColumnWidth(7, 2560);
                    cell.SetCellValue(TzxTextBoxExHandNo.Text);

                    cell = row.CreateCell(8);
                    sheet.SetColumnWidth(8, 2560);
                    // The combo items are strings, so SelectedValue.ToString() gives the item
                    // text.
                    cell.SetCellValue(TzxComboBoxBusinessType.SelectedValue.ToString());

                    cell = row.CreateCell(9);
                    sheet.SetColumnWidth(9, 2560);
                    cell.SetCellValue(TzxComboBoxSellWay.SelectedValue.ToString());

                    cell = row.CreateCell(10);
                    sheet.SetColumnWidth(10, 2560);
                    cell.SetCellValue(SelectItemTypeData == null ? "" : SelectItemTypeData.v_name);

                    cell = row.CreateCell(11);
                    sheet.SetColumnWidth(11, 2560);
                    cell.SetCellValue(SelectCashierWayData == null ? "" : SelectCashierWayData.v_payment_way);

                    cell = row.CreateCell(12);
                    sheet.SetColumnWidth(12, 2560);
                    cell.SetCellValue(SelectUserData == null ? "" : SelectUserData.v_name);

                    cell = row.CreateCell(13);
                    sheet.SetColumnWidth(13, 2560);
                    cell.SetCellValue(SelectStaffData == null ? "" : SelectStaffData.v_name);

                    cell = row.CreateCell(14);
                    sheet.SetColumnWidth(14, 2560);
                    cell.SetCellValue(TzxTextBoxExRemark.Text);
                }
                else if (i == 4)
                {
                    // q counts only visible columns, so the header cells line up with the
                    // DataTable columns, which also skip collapsed columns.
                    int q = 0;
                    for (int r = 0; r < this.TzxDataGrid.Columns.Count; r++)
                    {
                        if (this.TzxDataGrid.Columns[r].Visibility == System.Windows.Visibility.Collapsed)
                        {
                            continue;
                        }
                        sheet.SetColumnWidth(q, 2560);
                        ICell celuseId = row.CreateCell(q);
                        celuseId.SetCellValue(this.TzxDataGrid.Columns[r].Header.ToString());
                        q++;
                    }
                }
            }

            // Zero-based index of the first row after the four header rows.
            int startRow = 4;
            // Cell values are read from the grid's cell texts, so the export shows formatted
            // values such as "1,234.50".
            DataTable dt = DataGridToDataTable(TzxDataGrid);

            for (int q = 0; q < CategoryDataLists.Count; q++)
            {
                IRow row = sheet.CreateRow(startRow);
                #region 添加表格内容
                int j = 0;
                // m walks every grid column while j counts only the visible ones, matching the
                // column order of dt.
                for (int m = 0; m < TzxDataGrid.Columns.Count; m++)
                {
                    if (this.TzxDataGrid.Columns[m].Visibility == System.Windows.Visibility.Collapsed)
                    {
                        continue;
                    }
                    sheet.SetColumnWidth(j, 2560);
                    ICell celluse = row.CreateCell(j);
                    // Table values are the cell texts as read by DataGridToDataTable.
                    celluse.SetCellValue(dt.Rows[q][j].ToString());

                    j++;
                }

                #endregion

                startRow++;
            }

            // If saving fails, the error is logged and no message is shown to the user.
            try
            {
                //保存Excel文件
                FileStream f = File.Create(dialog.FileName);
                workbook.Write(f);
                f.Close();

                MessageBoxHelper.MessageBoxShowSuccess("导出成功", "提示");
            }
            catch (Exception ex)
            {
                string strError = (ex.InnerException == null) ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(ReceptionSellWaterWindow), "ReceptionSellWaterWindow:Excel保存失败：" + strError, ex);
            }
            // The export entry is written to the system log whether or not the file was saved.
            SystemLogger.InsertLoggerToSystem("导出报表", PublicVariables.CurrentUser.v_name + "，导出了销售流水统计导出报表", 0);
        }





        /// <summary>
        /// 将DataGrid转换为DataTable
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <returns></returns>
        private static DataTable DataGridToDataTable(DataGrid dataGrid)
        {
            // Builds one table column per visible grid column, named by its header. A header
            // already present is not added twice.
            DataTable dataTable = new DataTable();

            //列
            StringBuilder sb = new StringBuilder();
            // The grid's items are read as a list. A grid without an IList source yields null.
            IList heads = dataGrid.ItemsSource as IList;
            if (heads == null) return null;
            List<string> headList = new List<string>();
            List<string> colList = new List<string>();
            // colList gets one entry for every column, visible or not, so its index k matches the
            // grid column index. Text columns give their binding path, known template headers give
            // fixed property names, and everything else gives "".
            foreach (var column in dataGrid.Columns)
            {
                var header = column.Header.ToString();
                if (column.Visibility == System.Windows.Visibility.Visible)
                {
                    headList.Add("\"" + header);
                    if (!dataTable.Columns.Contains(header))
                    {
                        dataTable.Columns.Add(header);
                    }

                }
                if (column is DataGridTextColumn)
                {
                    DataGridTextColumn textColumn = column as DataGridTextColumn;
                    colList.Add((textColumn.Binding as Binding).Path.Path.ToString());
                }
                else if (column is DataGridTemplateColumn)
                {
                    if (column.Header.Equals("序号"))
                        colList.Add("show_Index");
                    else if (column.Header.Equals("销售类型"))
                    {
                        colList.Add("MarketTypeText");
                    }
                    else if (column.Header.Equals("商品类型"))
                    {
                        colList.Add("ItemStyle");
                    }

                    else if (column.Header.Equals("提成类型"))
                    {
                        colList.Add("QuitItemText");
                    }
                    else if (column.Header.Equals("提成状态"))
                    {
                        colList.Add("MatchupStatusText");
                    }
                    else
                    {
                        colList.Add("");
                    }
                }
                else
                {
                    colList.Add("");
                }
            }

            sb.Append(string.Join(",", headList.ToArray())).Append("\r\n");

            //表内容

            int rowIndex = 0;
            // For each item, k steps over all grid columns and j over the table columns. A
            // collapsed column advances only k.
            foreach (var row in heads)
            {
                var dr = dataTable.NewRow();
                var cells = new List<string>();

                var j = 0;
                var k = 0;
                foreach (var col in colList)
                {
                    //每一列的值
                    string strValue = "";
                    try
                    {
                        var dataGridColumn = dataGrid.Columns[k];
                        //第一步判断当前列，如果不是显示的继续下一列
                        if (dataGridColumn.Visibility != Visibility.Visible)
                        {
                            k++;
                            continue;
                        }
                        // The cell's TextBlock is used when the column can give one for this item.
                        // Otherwise the value comes from reflection or from the realized cell.
                        TextBlock cellContent = dataGridColumn.GetCellContent(row) as TextBlock;
                        if (cellContent == null)
                        {
                            var dataGridRow = DataGridHelper.GetRow(dataGrid, row);
                            // For the first column the value comes from reflection, after removing
                            // "." and "show_" from the name, so "show_Index" reads the property
                            // Index.
                            if (k == 0)
                            {
                                if (col.Contains(".") || col.Contains("show_"))
                                {
                                    string propertyName = col.Replace(".", "");
                                    propertyName = propertyName.Replace("show_", "");
                                    object propertyValue = ReflectionUtil.GetProperty(row, propertyName);
                                    if (propertyValue != null)
                                    {
                                        strValue = propertyValue.ToString();
                                    }
                                    else
                                    {
                                        strValue = "";
                                    }
                                }
                                else
                                {
                                    object obj = ReflectionUtil.GetProperty(row, col);
                                    if (obj != null)
                                    {
                                        strValue = obj.ToString();
                                    }
                                    else
                                    {
                                        strValue = "";
                                    }
                                }
                                if (string.IsNullOrEmpty(strValue))
                                {
                                    // An empty first-column value stays empty for TzxDataGrid.
                                    // Other grids get a one-based row number, so the third item
                                    // gets "3".
                                    if (dataGrid.Name == "TzxDataGrid")
                                    {
                                        strValue = "";
                                    }
                                    else
                                    {
                                        strValue = (rowIndex + 1).ToString();
                                    }
                                }
                            }
                            else
                            {
                                TextBlock cellTextBlock = null;
                                if (dataGridRow != null)
                                {
                                    // Cells that are not yet realized have no visual tree. The
                                    // grid is scrolled to the row and column and the lookup is
                                    // tried once more.
                                    DataGridCellsPresenter visualChild = GetVisualChild<DataGridCellsPresenter>(dataGridRow);
                                    if (visualChild == null)
                                    {
                                        dataGrid.ScrollIntoView(dataGridRow, dataGrid.Columns[k]);
                                        visualChild = GetVisualChild<DataGridCellsPresenter>(dataGridRow);
                                    }
                                    if (visualChild != null)
                                    {
                                        // k is the grid column index, hidden columns included,
                                        // which is also the index of the cell container within the
                                        // row presenter.
                                        DataGridCell dgCell = (DataGridCell)visualChild.ItemContainerGenerator.ContainerFromIndex(k);
                                        if (dgCell == null)
                                        {
                                            dataGrid.ScrollIntoView(dataGridRow, dataGrid.Columns[k]);
                                            dgCell = (DataGridCell)visualChild.ItemContainerGenerator.ContainerFromIndex(k);
                                        }
                                        if (dgCell != null)
                                        {
                                            cellTextBlock = dgCell.Content as TextBlock;
                                            if (cellTextBlock != null)
                                            {
                                                strValue = cellTextBlock.Text;
                                            }
                                        }
                                    }
                                }

                                // When no cell text could be read, the value falls back to
                                // reflection on the item, using the same name cleanup as the first
                                // column.
                                if (cellTextBlock == null)
                                {
                                    if (col.Contains(".") || col.Contains("show_"))
                                    {
                                        string strCol = col.Replace(".", "");
                                        strCol = strCol.Replace("show_", "");
                                        object obj = ReflectionUtil.GetProperty(row, strCol);
                                        if (obj != null)
                                        {
                                            strValue = obj.ToString();
                                        }
                                        else
                                        {
                                            strValue = "";
                                        }
                                    }
                                    else
                                    {
                                        object obj = ReflectionUtil.GetProperty(row, col);
                                        if (obj != null)
                                        {
                                            strValue = obj.ToString();
                                        }
                                        else
                                        {
                                            strValue = "";
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            strValue = cellContent.Text.ToString();
                        }
                        if (string.IsNullOrEmpty(strValue))
                        {
                            string strNew = DealStringToWord(strValue);
                            long number = 0;
                            string strTrimValue = strNew.Replace("\"", "");
                            long.TryParse(strTrimValue, out number);
                            if (number > 2147483647 && strTrimValue.Length == 13)
                            {
                                strNew = "'" + strTrimValue;
                            }
                            cells.Add(strNew);
                        }
                        else
                        {
                            cells.Add("\"\"");
                        }

                        // Visible column k lands in table column j.
                        dr[j] = strValue;



                    }
                    catch
                    {
                        //截取的数据集有问题同样的都转换为""
                        k++;
                        j++;
                        continue;
                    }
                    k++;
                    j++;
                }
                // The row is added even when some of its cells failed.
                dataTable.Rows.Add(dr);
                rowIndex++;
            }
            return dataTable;
        }
        /// <summary>
        /// Removes CRLF pairs and all double quotes, then wraps the result in quotes, so ab"c
        /// becomes "abc" with surrounding quotes.
        /// </summary>
        private static string DealStringToWord(string str)
        {
            return string.Format("\"{0}\"", str.Replace("\r\n", "").Replace("\"", ""));
        }
        /// <summary>
        /// 在可视化树中按类型查找某个节点
        /// </summary>
        public static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            // Depth-first search in child order that returns the first descendant of type T, at
            // any depth, or null when none exists.
            T child = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }


        private void W_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs a search, which is ignored while one is already running.
            if (e.Key == Key.Return)
            {
                BtnSearch_Click(null, null);
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string title = this.Title;

            // Printing is refused when the grid has no rows.
            if (CategoryDataLists == null || CategoryDataLists.Count == 0)
            {
                MessageBoxHelper.Show("当前报表无数据", "提示");
                return;
            }
            var dateTimeInfo = "";
            var startDateTime = this.dtpStartDate.SelectedDateTime;
            var endDateTime = this.dtpEndDate.SelectedDateTime;

            // The header line uses the picker values as they are now, which may differ from the
            // range of the last search.
            dateTimeInfo = "起始时间:" + this.dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            dateTimeInfo = dateTimeInfo + "  结束时间:" + this.dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            PrintReportManager.PrintDataTableForA4(this.TzxDataGrid, title, dateTimeInfo, "", false, true);
        }

        /// <summary>
        /// 获取加载请求
        /// </summary>
        public void GetReceptionModel()
        {
            // Runs on the UI thread and is the only place the filter controls are read for a
            // search, apart from the PXYX selection that LoadData reads directly.
            m_ReceptionModel.StartTime = this.dtpStartDate.SelectedDateTime;
            m_ReceptionModel.EndTime = this.dtpEndDate.SelectedDateTime;
            m_ReceptionModel.OrderNo = this.TzxTextBoxExBillNo.InputValue.ToString();
            m_ReceptionModel.Remark = this.TzxTextBoxExRemark.InputValue.ToString();
            m_ReceptionModel.ItemType = this.SelectItemTypeData;
            // The selected index, not the text, becomes the sell-type code, so reordering the
            // combo items changes what each code filters.
            m_ReceptionModel.SellType = this.TzxComboBoxSellWay.SelectedIndex;
            m_ReceptionModel.SellTypeText = this.TzxComboBoxSellWay.Text;
            m_ReceptionModel.PayMent = SelectCashierWayData;
            m_ReceptionModel.OperateUser = SelectUserData;
            m_ReceptionModel.HandOrderNo = this.TzxTextBoxExHandNo.InputValue;
            m_ReceptionModel.PlaceOrderNo = TzxTextBoxExOrderNo.InputValue;
            m_ReceptionModel.ItemName = TzxTextBoxExGoodsName.InputValue;
            m_ReceptionModel.ItemBarcode = this.TzxTextBoxExBarCode.InputValue;
            // The business-type text drives OperMenuType. With nothing selected it falls back to
            // the first goods-sale option.
            var selectText = TzxComboBoxBusinessType.SelectedItem == null ? "商品销售" : TzxComboBoxBusinessType.SelectedItem.ToString();
            m_ReceptionModel.ItemStyle = selectText;
            m_ReceptionModel.EmpleeData = SelectStaffData;
            m_ReceptionModel.MemNo = TzxTextBoxExMemCardNO.InputValue;
        }
    }
}
