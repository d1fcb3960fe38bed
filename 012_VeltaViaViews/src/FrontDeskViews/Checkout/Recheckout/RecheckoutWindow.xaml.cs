/*
 * A WPF window lists bills with status 2 whose pay time falls in a chosen date-and-time range,
 * shows the selected bill's items, payments and totals, and lets the operator pass a bill number
 * back to the caller for reversing its checkout. Opening the window normalizes the pickers and
 * runs the "today" query. Selecting a grid row loads that bill's items and payments, and then its
 * totals. The reverse button checks for paid orders, the member lock, the member-info update and
 * whether reversal is allowed, then calls delegateReCheckoutBillListForm and closes. The redo
 * button opens a refund dialog whose callback books a negative deposit before calling the same
 * delegate. Closing the window always releases the member lock.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using QuaviNex.Common;
using QuaviNex.Log;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.MarketingTimeHelper;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.SystemManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.ServiceManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.TzxPayManager;
using VeltaVia.Views.FrontDeskViews.DocumentsQuery;

namespace VeltaVia.Views.FrontDeskViews.Checkout.Recheckout
{
    /// <summary>
    ///RecheckoutWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RecheckoutWindow : WindowBase
    {
        #region//变量定义

        /// <summary>
        /// Backing store for the bill grid. getConsumptionOriginalList clears it and refills it in
        /// place, and searchBillOrders replaces it with a filtered copy.
        /// </summary>
        ObservableCollection<BillOrderModel> _BillOrderModelLists = new ObservableCollection<BillOrderModel>();

        /// <summary>
        /// The setter raises a change notification so bindings see a whole new collection, as
        /// searchBillOrders assigns one. Clear and Add on the same instance are signalled by
        /// ObservableCollection itself.
        /// </summary>
        public ObservableCollection<BillOrderModel> BillOrderModelLists
        {
            get { return _BillOrderModelLists; }
            set
            {
                _BillOrderModelLists = value;
                base.OnPropertyChanged("BillOrderModelLists");
            }
        }
        /// <summary>
        /// After a query this field holds the same instance as BillOrderModelLists, because an
        /// assignment copies the reference. The two only diverge when searchBillOrders assigns a
        /// new filtered collection to BillOrderModelLists.
        /// </summary>
        ObservableCollection<BillOrderModel> _temp_BillOrderModelLists = new ObservableCollection<BillOrderModel>();

        /// <summary>
        /// Items of the selected bill, already passed through mergeAddTuiDishes. searchBillOrders
        /// sets it to null when the filtered list comes out empty, and NumberTotal is summed from
        /// it.
        /// </summary>
        List<bill_order_item> _bill_order_item_lists = new List<bill_order_item>();

        public List<bill_order_item> BillOrderitemLists
        {
            get { return _bill_order_item_lists; }
            set
            {
                _bill_order_item_lists = value;
                base.OnPropertyChanged("BillOrderitemLists");
            }
        }
        /// <summary>
        /// Payment rows of the selected bill, loaded by bill number in ConsumptionOriginalDetailed.
        /// searchBillOrders sets it to null when the filtered list comes out empty.
        /// </summary>
        List<bill_payment> _bill_payment_lists = new List<bill_payment>();

        public List<bill_payment> BillPaymentLists
        {
            get { return _bill_payment_lists; }
            set
            {
                _bill_payment_lists = value;
                base.OnPropertyChanged("BillPaymentLists");
            }
        }

        List<BillOrderModel> _billOrderModelList = new List<BillOrderModel>();

        /// <summary>
        /// Sum of f_amount plus f_tc_amount over BillOrderitemLists for the selected bill. It is
        /// zero when no row is selected.
        /// </summary>
        decimal _number;
        /// <summary>
        /// 数量
        /// </summary>
        public decimal NumberTotal
        {
            get { return _number; }
            set
            {
                _number = value;
                base.OnPropertyChanged("NumberTotal");
            }
        }

        decimal _consumptionTotal;
        /// <summary>
        /// 消费合计
        /// </summary>
        public decimal ConsumptionTotal
        {
            get { return _consumptionTotal; }
            set
            {
                _consumptionTotal = value;
                base.OnPropertyChanged("ConsumptionTotal");
            }
        }

        decimal _afterDiscountTotal;
        /// <summary>
        /// 折后合计
        /// </summary>
        public decimal AfterDiscountTotal
        {
            get { return _afterDiscountTotal; }
            set
            {
                _afterDiscountTotal = value;
                base.OnPropertyChanged("AfterDiscountTotal");
            }
        }

        decimal _discountsTotal;
        /// <summary>
        /// 折扣合计
        /// </summary>
        public decimal DiscountsTotal
        {
            get { return _discountsTotal; }
            set
            {
                _discountsTotal = value;
                base.OnPropertyChanged("DiscountsTotal");
            }
        }

        decimal _integralTotal;
        /// <summary>
        /// 积分合计
        /// </summary>
        public decimal IntegralTotal
        {
            get { return _integralTotal; }
            set
            {
                _integralTotal = value;
                base.OnPropertyChanged("IntegralTotal");
            }
        }

        decimal _donateTotal;
        /// <summary>
        /// 赠送合计 
        /// </summary>
        public decimal DonateTotal
        {
            get { return _donateTotal; }
            set
            {
                _donateTotal = value;
                base.OnPropertyChanged("DonateTotal");
            }
        }

        /// <summary>
        /// Copied from the selected BillOrderModel.RoomMoney, which getConsumptionOriginalList
        /// computes from three room-money fields.
        /// </summary>
        decimal _roomMoney;

        public decimal RoomMoney
        {
            get { return _roomMoney; }
            set
            {
                _roomMoney = value;
                base.OnPropertyChanged("RoomMoney");
            }
        }

        decimal _serviceMoney;

        public decimal ServiceMoney
        {
            get { return _serviceMoney; }
            set
            {
                _serviceMoney = value;
                base.OnPropertyChanged("ServiceMoney");
            }
        }

        decimal _preferentialTotal;
        /// <summary>
        /// 优惠合计
        /// </summary>
        public decimal PreferentialTotal
        {
            get { return _preferentialTotal; }
            set
            {
                _preferentialTotal = value;
                base.OnPropertyChanged("PreferentialTotal");
            }
        }

        /// <summary>
        /// The query bounds are rebuilt from the date part of the date pickers and the time part of
        /// the time pickers. Both getConsumptionOriginalList and searchBillOrders recompute them
        /// before they use them.
        /// </summary>
        DateTime startDate = DateTime.Now;
        DateTime endDate = DateTime.Now;

        public static bool isRoomOrHand = false;
        #endregion

        /// <summary>
        /// 反结账账单回传
        /// </summary>
        /// <param name="ddNo"></param>
        public delegate void ReCheckoutBillListFormDelegate(string ddNo);

        /// <summary>
        /// 关闭后发送消息
        /// </summary>
        public ReCheckoutBillListFormDelegate delegateReCheckoutBillListForm = null;

        #region//初始化窗体加载

        /// <summary>
        /// 初始化窗体加载
        /// </summary>
        public RecheckoutWindow()
        {
            InitializeComponent();
        }
        #endregion

        #region//窗口加载

        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void winRecheckout_Loaded(object sender, RoutedEventArgs e)
        {
            // The start pickers are passed true and the end pickers false, so each bound gets the
            // start or end adjustment of GetMarketingTime before the first query runs.
            dtpStartTime.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartTime.SelectedDateTime, true);
            dtpEndTime.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndTime.SelectedDateTime, false);
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);

            // Null arguments are acceptable because the handler ignores sender and e. It still
            // resets the pickers to today and writes a "clicked today" log entry each time the
            // window opens.
            btnTodayDocuments_Click(null, null);
            // Makes sure the first bill is selected so its details and totals are shown on open.
            if (BillOrderModelLists.Count > 0)
            {
                dataGridConsumptionList.SelectedIndex = 0;
            }
        }
        #endregion
        #region//数据查询

        /// <summary>
        /// 数据查询
        /// </summary>
        private void getConsumptionOriginalList()
        {
            // This is cleared first because after an earlier query it may be the very instance
            // bound to the grid.
            _temp_BillOrderModelLists.Clear();
            if (BillOrderModelLists == null)
            {
                BillOrderModelLists = new ObservableCollection<BillOrderModel>();
            }
            BillOrderModelLists.Clear();

            // Joins the date part of one picker with the time part of another. For example, a date
            // of day D with a time of 06:00:00 gives "D 06:00:00". Convert.ToDateTime parses this
            // text with the current culture.
            String start = String.Format("{0} {1}", dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd"), dtpStartTime.SelectedDateTime.ToString("HH:mm:ss"));

            startDate = Convert.ToDateTime(start);
            String end = String.Format("{0} {1}", dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd"), dtpEndTime.SelectedDateTime.ToString("HH:mm:ss"));

            endDate = Convert.ToDateTime(end);

            //检测是否为两天内的账单数据
            if (startDate.AddHours(48) < DateTime.Now)
            {
                MessageBoxHelper.ShowAndAutoHide("开始日期不能为2天以前！");
                return;
            }

            List<bill_order_data> BillOrderLists = null;
            // The reception pattern picks the filter and shows the matching grid columns. All
            // patterns require status 2. Room pattern also needs a room key above zero and a hand
            // key of zero. The room-hand and hand patterns both need a hand key above zero. Any
            // other pattern leaves the list null, and the method returns early.
            switch (PublicVariables.CurrentReceptionPattern)
            {
                case PublicVariables.RoomHandPattern.RooomPattern:   //客房模式
                    gFCustomerName.Visibility = System.Windows.Visibility.Visible;
                    BillOrderLists = BillsManager.Instance.GetTimeBillOrderDataModelList(startDate,endDate).Where(e => e.i_status == 2 && e.i_room_pk > 0 && e.i_hand_pk == 0).ToList<bill_order_data>();
                    break;
                case PublicVariables.RoomHandPattern.RooomHandPattern: //房间手牌模式
                    gFHandName.Visibility = System.Windows.Visibility.Visible;
                    gFCustomerName.Visibility = System.Windows.Visibility.Visible;
                    BillOrderLists = BillsManager.Instance.GetTimeBillOrderDataModelList(startDate, endDate).Where(e => e.i_status == 2 && e.i_hand_pk > 0).ToList<bill_order_data>();
                    break;
                case PublicVariables.RoomHandPattern.HandPattern:     //手牌模式
                    gFHandName.Visibility = System.Windows.Visibility.Visible;

                    BillOrderLists = BillsManager.Instance.GetTimeBillOrderDataModelList(startDate,endDate).Where(e => e.i_status == 2 && e.i_hand_pk > 0).ToList<bill_order_data>();
                    break;
                default:
                    break;
            }
            if (BillOrderLists == null || BillOrderLists.Count == 0)
            {
                return;
            }
            // Bills are listed in ascending pay-time order.
            BillOrderLists = BillOrderLists.OrderBy(e => e.t_pay_time).ToList<bill_order_data>();
            //查询结账单
            var checkoutInfoList = BillsManager.Instance.GetTimeBillCheckoutInfoModelList(startDate, endDate);
            BillOrderModel model = null;
            bill_checkout_info infoModel = null;
            foreach (var v in BillOrderLists)
            {
                model = new BillOrderModel();
                model.OrderDataModel = v;
                // If several checkout records share a bill number, the first one wins. A bill with
                // no checkout record is left out of the grid altogether.
                infoModel = checkoutInfoList.FirstOrDefault(e => e.v_bills_no == v.v_no);
                if (infoModel == null)
                {
                    continue;
                }
                model.CheckoutInfoModel = infoModel;
                // The discount shown is the coupon discount plus the fixed discount. For example,
                // 5 coupon and 3 fixed give 8.
                model.YouhuiMoney = (Decimal)(infoModel.f_yhq_discount_money + infoModel.f_fixed_discount);
                // Room money adds the guest-room, room and kt room amounts. Room discount adds
                // f_jm_kt_room_money and the checkout record's guest-room discount.
                model.RoomMoney = (Decimal)(v.f_guest_room_money + v.f_room_money + v.f_kt_room_money);
                model.RoomYouHuiMoney = (Decimal)(v.f_jm_kt_room_money + infoModel.f_guest_room_yh_money);
                BillOrderModelLists.Add(model);
            }
            // Stores the reference, not a copy, so searchBillOrders can filter exactly what was
            // just loaded.
            _temp_BillOrderModelLists = BillOrderModelLists;
        }

        #endregion

        #region//查询事件

        /// <summary>
        /// 查询事件
        /// </summary>
        private void searchBillOrders()
        {
            try
            {
                // Dates and times are compared separately. A start time of 22:00 with an end time
                // of 06:00 is rejected only when both dates are the same day.
                if (dtpStartDate.SelectedDateTime > dtpEndDate.SelectedDateTime)
                {
                    MessageBoxHelper.ShowAndAutoHide("开始日期不能大于截至日期！");
                    return;
                }
                if (dtpStartDate.SelectedDateTime.Date == dtpEndDate.SelectedDateTime.Date && dtpStartTime.SelectedDateTime.TimeOfDay > dtpEndTime.SelectedDateTime.TimeOfDay)
                {

                    MessageBoxHelper.ShowAndAutoHide("开始时间不能大于截至时间！");
                    return;
                }
                //数据查询
                getConsumptionOriginalList();
                // An empty result, including one stopped by the 48-hour check, ends here. The
                // details lists and totals of any earlier selection are left untouched.
                if (_temp_BillOrderModelLists.Count == 0)
                {
                    return;
                }
                // The date pickers are normalized again after the query, and the bounds are
                // rebuilt from the new values. The loaded rows are then filtered by pay time with
                // both ends inclusive. If normalization moves a date, this filter can narrow the
                // rows the query returned.
                dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
                dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
                String start = String.Format("{0} {1}", dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd"), dtpStartTime.SelectedDateTime.ToString("HH:mm:ss"));
                startDate = Convert.ToDateTime(start);
                String end = String.Format("{0} {1}", dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd"), dtpEndTime.SelectedDateTime.ToString("HH:mm:ss"));

                endDate = Convert.ToDateTime(end);
                var lists = _temp_BillOrderModelLists.Where(s => s.OrderDataModel.t_pay_time >= startDate && s.OrderDataModel.t_pay_time <= endDate);
                // Assigning through the property raises the change notification. From here on
                // _temp_BillOrderModelLists and the grid collection are separate instances.
                BillOrderModelLists = new ObservableCollection<BillOrderModel>(lists);
                if (BillOrderModelLists.Count > 0)
                {
                    // Selecting a row raises SelectionChanged, which loads that bill's items,
                    // payments and totals. With no rows, both detail lists are set to null
                    // instead.
                    dataGridConsumptionList.SelectedIndex = 0;
                }
                else
                {
                    BillOrderitemLists = null;
                    BillPaymentLists = null;
                }
            }
            catch (Exception ex)
            {
                // Prefers the inner exception's message. The error is only logged, and the user
                // sees no message from this handler.
                String mes = ex.InnerException == null ? ex.Message : ex.InnerException.Message;

                LogHelper.WriteErrorLog(this.GetType(), "数据查询错误" + mes, ex);
            }
        }
        #endregion

        #region//昨天事件

        /// <summary>
        /// 昨天事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnYestodayDocuments_Click(object sender, RoutedEventArgs e)
        {
            // Yesterday from 00:00:00 to 23:59:59. A start at 00:00 yesterday is always less than
            // 48 hours before any moment today, so before normalization it passes the 48-hour
            // check. The final bounds depend on what GetMarketingTime returns.
            dtpStartDate.SelectedDateTime = DateTime.Today.AddDays(-1);
            dtpEndDate.SelectedDateTime = DateTime.Today.AddDays(-1);
            dtpStartTime.SelectedDateTime = Convert.ToDateTime(Convert.ToDateTime(DateTime.Today.AddDays(-1)).ToString("yyyy-MM-dd 00:00:00"));
            dtpEndTime.SelectedDateTime = Convert.ToDateTime(Convert.ToDateTime(DateTime.Today.AddDays(-1)).ToString("yyyy-MM-dd 23:59:59"));

            dtpStartTime.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartTime.SelectedDateTime, true);
            dtpEndTime.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndTime.SelectedDateTime, false);

            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
            searchBillOrders();

            // Writes an audit entry under the "反结账" category with the current user's name and
            // number.
            string iLogDesc = string.Format("{0}[{1}]点击昨天", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("反结账", iLogDesc);
        }
        #endregion

        #region//今天事件

        /// <summary>
        /// 今天事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTodayDocuments_Click(object sender, RoutedEventArgs e)
        {
            // The same sequence as the yesterday handler, but with today's date. This handler also
            // runs when the window loads.
            dtpStartDate.SelectedDateTime = DateTime.Today;
            dtpEndDate.SelectedDateTime = DateTime.Today;
            dtpStartTime.SelectedDateTime = Convert.ToDateTime(Convert.ToDateTime(DateTime.Today).ToString("yyyy-MM-dd 00:00:00"));
            dtpEndTime.SelectedDateTime = Convert.ToDateTime(Convert.ToDateTime(DateTime.Today).ToString("yyyy-MM-dd 23:59:59"));
            dtpStartTime.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartTime.SelectedDateTime, true);
            dtpEndTime.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndTime.SelectedDateTime, false);

            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
            searchBillOrders();

            string iLogDesc = string.Format("{0}[{1}]点击今天", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("反结账", iLogDesc);
        }
        #endregion

        #region//SelectionChangedEventHandler
       
        /// <summary>
        /// DataGridConsumptionList鼠标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridConsumptionList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no row selected, the totals are zeroed but the item and payment lists keep
            // their last values. Otherwise the details are loaded by the bill's order number.
            var selectModel = ((DataGrid)(dataGridConsumptionList)).SelectedItem as BillOrderModel;
            if (selectModel == null)
            {
                ConsumptionInfomationList();
                return;
            }
            ConsumptionOriginalDetailed(selectModel.OrderDataModel.v_no);
        }

        #endregion

        #region//消费原始明细

        /// <summary>
        /// 消费原始明细
        /// </summary>
        /// <param name="consumptionId"></param>
        private void ConsumptionOriginalDetailed(string consumptionId)
        {
            //消费原始明细
            List<bill_order_item> originalDetailedList = BillsManager.Instance.GetBillOrderItemModelList(consumptionId);
         
            // The items must be assigned before ConsumptionInfomationList runs, because
            // NumberTotal is summed from BillOrderitemLists.
            BillOrderitemLists = ItemsComManager.mergeAddTuiDishes(originalDetailedList);
                                
            BillPaymentLists = BillsManager.Instance.GetBillPaymentModelList(consumptionId);

            // Totals are refreshed after the item and payment lists so that they match the same
            // bill.
            ConsumptionInfomationList();
        }
        #endregion

        #region//消费信息列表
        
        /// <summary>
        ///消费信息列表
        /// </summary>
        private void ConsumptionInfomationList()
        {
            BillOrderModel selectModel1 = ((DataGrid)(dataGridConsumptionList)).SelectedItem as BillOrderModel;

            if (selectModel1 != null)
            {
                // Receivable, actual income, discount and gift totals come straight from the
                // selected bill's checkout record. The discount and room figures come from values
                // precomputed in getConsumptionOriginalList.
                ConsumptionTotal = (decimal)selectModel1.CheckoutInfoModel.f_receivable_money;

                AfterDiscountTotal = (decimal)selectModel1.CheckoutInfoModel.f_actual_income_money;

                DiscountsTotal = (decimal)selectModel1.CheckoutInfoModel.f_discount_money;

                DonateTotal = (decimal)selectModel1.CheckoutInfoModel.f_give_money;

                PreferentialTotal = (decimal)selectModel1.YouhuiMoney;

                RoomMoney = (decimal)selectModel1.RoomMoney;

                ServiceMoney = (decimal)(selectModel1.OrderDataModel.f_fwf_money);

                // Nullable arithmetic gives null when either field is null, and Sum skips null
                // terms. For example, items of (2, 1), (3, 0) and (4, null) give 3 + 3 = 6.
                NumberTotal = BillOrderitemLists.Sum(a => a.f_amount + a.f_tc_amount).Value;

                // Reset first, so a bill without a member consumption record shows zero points
                // instead of the previous bill's points.
                IntegralTotal = 0;
                if (selectModel1.OrderDataModel != null)
                {
                    mem_consumption model = MemberProfileManager.Instance.getHyxfModel(selectModel1.OrderDataModel.v_no);
                    if (model != null)
                    {
                        IntegralTotal = model.f_jifen.Value;
                    }
                }
            }
            else
            {
                // With no selection, every total is reset to zero.
                ConsumptionTotal = 0.00m;
                AfterDiscountTotal = 0.00m;
                DiscountsTotal = 0.00m;
                DonateTotal = 0.00m;
                PreferentialTotal = 0.00m;
                RoomMoney = 0.00m;
                ServiceMoney = 0.00m;
                NumberTotal = 0.00m;
                IntegralTotal = 0.00m;
            }
        }
        #endregion
        #region//查询按钮事件

        /// <summary>
        /// 查询按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The log line is built after the search. When results were found, it records the
            // picker values as normalized by searchBillOrders.
            searchBillOrders();

            string iLogDesc = string.Format("{0}[{1}]点击查询,查询条件:开始日期[{2}] 截至日期[{3}] 开始时间[{4}] 截至时间[{5}]", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, dtpStartTime.SelectedDateTime, dtpEndTime.SelectedDateTime);
            SystemLogger.InsertLoggerToSystem("反结账", iLogDesc);
        }
        #endregion

        #region//反结账

        /// <summary>
        /// 反结账
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReCheckout_Click(object sender, RoutedEventArgs e)
        {
            BillOrderModel selectModel = ((DataGrid)(dataGridConsumptionList)).SelectedItem as BillOrderModel;
            if (selectModel == null)
            {
                return;
            }
            //账单号
            String centrality = selectModel.CheckoutInfoModel.v_bills_no;

            // The orders from ZENRARENPaymentManager are the ones the messages call WeChat
            // payments. A positive total blocks reversal until they are cancelled. A missing list
            // or a zero total lets reversal go on.
            List<zenraren_pay_orders> orderList = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getDDModelList(centrality);

            //判断微信是否有支付金额
            if (orderList != null && orderList.Count > 0 && orderList.Sum(a => a.f_total_money) > 0)
            {
                MessageBoxHelper.Show("微信消费已支付,请先撤销微信后进行反结!");
                return;
            }
            // Only bills with a member card go through the member steps. Any lock already held is
            // released first, then the member is looked up by card and number. If the member is
            // not found, the method stops.
            if (!String.IsNullOrEmpty(selectModel.OrderDataModel.v_member_card))
            {
                //解锁会员
                MemberLockManager.Instance.UnLockMemeber();
                //查询会员信息
                mem_data memberModel = MemberProfileManager.Instance.getZLModelByCardNoAndNo(selectModel.OrderDataModel.v_member_card, selectModel.OrderDataModel.v_member_no);
                if (memberModel == null)
                {
                    return;
                }
                if (memberModel != null)
                {
                    //锁定账单处理
                    string memberNo = memberModel.v_no;
                    string memberCardNo = memberModel.v_card_no;
                    // Asks the member lock service for a LockBills status. A false result stops
                    // the reversal, and no message is shown here.
                    bool lockResult = MemberLockManager.Instance.GetMemberStatus(memberNo, memberCardNo, QuaviNex.ZenrarenMemLocalServiceProxy.EMemberStatus.LockBills);
                    if (!lockResult)
                    {
                        return;
                    }
                }
                //检测是否可以从会员中心更新会员信息
                bool state = MemberManager.IsUpdateWebMemberInfo(memberModel, false);
                if (!state)
                {
                    SystemLogger.InsertLoggerToSystem("反结账", "会员:" + memberModel.v_name + "[" + memberModel.v_card_no + "]当前无法更新账户信息，请稍后再操作!账单号:" + centrality);
                    return;
                }
			}

            //账单可以反结账处理
            bool result1 = MemberManager.Instance.isAllowReCheckout(centrality);
            if (!result1)
            {
                return;
            }
            // The caller is notified and the action logged only if a delegate is attached. After
            // the checks pass, the window closes either way, and closing raises Window_Closed,
            // which calls UnLockMemeber.
            if (delegateReCheckoutBillListForm != null)
            {
                delegateReCheckoutBillListForm(centrality);

                string iLogDesc = string.Format("{0}[{1}]反结账,反结账账单号[{2}]", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, selectModel.CheckoutInfoModel.v_bills_no);
                SystemLogger.InsertLoggerToSystem("反结账", iLogDesc);
            }
            this.Close();
        }
        #endregion

        #region//重反结账

        /// <summary>
        /// 重反结账
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRecheckout_Click(object sender, RoutedEventArgs e)
        {
            BillOrderModel selectModel = ((DataGrid)(dataGridConsumptionList)).SelectedItem as BillOrderModel;
            if (selectModel == null)
            {
                return;
            }
            // The reversal is redone only after the operator confirms. It then runs on the
            // selected bill's checkout bill number.
            if (!MessageBoxHelper.Show("是否要重新反结账!"))
            {
                return;
            }
            reChecoutBill(selectModel.CheckoutInfoModel.v_bills_no);
        }

        /// <summary>
        ///反结账
        /// </summary>
        /// <param name="ddNo"></param>
        private void reChecoutBill(String ddNo)
        {
            String centrality = ddNo;
            // The refund order number comes from timeToTimeStamp of the current time. It is passed
            // to the refund dialog as currentBillsNo.
            String refundOrderNumber = QuaviNex.Common.ToolsFunction.timeToTimeStamp(System.DateTime.Now);

            List<zenraren_pay_orders> orderList = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getDDModelList(centrality);

            // Stops with a message when the bill has no linked payment orders, or when their total
            // comes to zero.
            if (orderList == null || orderList.Count == 0)
            {
                MessageBoxHelper.Show("账单没有关联微信订单!");
                return;
            }
            if (orderList.Sum(a => a.f_total_money) == 0)
            {
                MessageBoxHelper.Show("账单关联微信订单已经全部退款!");
                return;
            }

            // Adds up every linked order amount. For example, orders of 30 and 20 give 50, which
            // is passed to the dialog as the amount to refund.
            decimal wxMoney = 0;
            //合计微信金额
            foreach (var orderModel in orderList)
            {
                wxMoney += orderModel.f_total_money.Value;
            }

            // A null dialog from initTzxReturnPayForm ends the flow silently. Otherwise the
            // original bill goes in as returnBillsNo and the refund number as currentBillsNo.
            TZXReturnPayWindow returnPayWindow = TzxPayManager.Instance.initTzxReturnPayForm(centrality);
            if (returnPayWindow == null)
            {
                return;
            }
            returnPayWindow.m_payMoney = wxMoney;
            returnPayWindow.currentBillsNo = refundOrderNumber;
            returnPayWindow.returnBillsNo = centrality;
            returnPayWindow.delegateTZXReturnPayForm = new TZXReturnPayWindow.TZXReturnPayFormDelegate(delegateTZXReturnPayForm);
            // ShowDialog blocks until the refund dialog closes. The dialog reports back through
            // delegateTZXReturnPayForm.
            returnPayWindow.ShowDialog();
        }
        private void delegateTZXReturnPayForm(decimal billMoney)
        {
            // The work is queued on the UI dispatcher at Background priority, so it runs on the UI
            // thread after pending work. This matters because it reads the grid selection and
            // closes the window.
            App.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                //判断微信是否还有金额
                BillOrderModel selectModel = ((DataGrid)(dataGridConsumptionList)).SelectedItem as BillOrderModel;
                if (selectModel == null)
                {
                    return;
                }
                //账单号
                String ddNo = selectModel.CheckoutInfoModel.v_bills_no;

                if (string.IsNullOrEmpty(ddNo))
                {
                    return;
                }
                Boolean ruzhang = false; //是否入账

                decimal money = 0;
                //判断是否可能存在微信金额
                List<bill_deposit_data> depositList = BillsManager.Instance.GetBillDepositModelList(ddNo);
                if (depositList != null && depositList.Count > 0)
                {
                    // Sums deposits of payment type 15 and caps the result at the amount the
                    // dialog reported. For example, deposits of 40 and 20 give 60. A report of 50
                    // books 50, and a report of 80 books 60. When nothing is booked, the bill's
                    // deposits stay as they were.
                    money = depositList.Where(e => e.i_deposit_payment_type == 15).Sum(e => e.f_deposit_money.Value);
                    if (money > billMoney)
                    {
                        money = billMoney;
                    }
                    if (money > 0) ruzhang = true;
                }

                if (ruzhang)
                {
                    //进行账单入账
                    bill_deposit_data depositModel = new bill_deposit_data();
                    depositModel.v_dd_no = ddNo;
                    // Books a negative deposit of the same payment type and cashier way to offset
                    // the amount refunded. It records the operator and, when one is active, the
                    // shift.
                    depositModel.f_deposit_money = -money;
                    depositModel.i_deposit_payment_type = 15;
                    depositModel.v_cashier_way_no = "ZF14";
                    depositModel.v_cashier_way_name = "微信支付";
                    depositModel.i_operater_pk = PublicVariables.CurrentUser.pk;
                    depositModel.i_type = 0;
                    depositModel.t_create_time = DateTime.Now;
                    depositModel.v_operater = PublicVariables.CurrentUser.v_name;
                    if (PublicVariables.CurrentShiftModel != null)
                    {
                        depositModel.i_shift_pk = PublicVariables.CurrentShiftModel.pk;
                        depositModel.v_shift_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
                    }
                    BillsManager.Instance.AddBillDeposit(depositModel);
                }

                // The caller is notified if a delegate is attached. The success message is shown
                // and the window closes whether or not the deposit was booked.
                if (delegateReCheckoutBillListForm != null)
                {
                    delegateReCheckoutBillListForm(ddNo);
                }
                MessageBoxHelper.Show("重新反结账成功！");

                this.Close();
            }));
        }
        #endregion
        /// <summary>
        /// 退出窗体
        /// </summary>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {   //解锁会员
            // Runs on every close, including after both reversal flows. Any member lock taken in
            // btnReCheckout_Click is released here.
            MemberLockManager.Instance.UnLockMemeber();
        }
    }
}
