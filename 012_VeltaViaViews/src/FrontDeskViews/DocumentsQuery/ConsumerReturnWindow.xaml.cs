/*
 * Lists paid bills from a chosen business-time range that have no room key and no hand key. It
 * lets the operator filter them by bill number or member and shows each selected bill's net items
 * and payments. Loading and the date buttons call funShowBusinessDocumentList, which keeps the
 * full result in m_BillOrderAllModelLists and binds a filtered copy to BillOrderModelLists;
 * searchTime re-filters that stored set without querying BillsManager again. Selecting a grid row
 * runs OrderDishList, whose item and payment lists feed three refund paths: a per-item return
 * dialog, a whole-bill reversal run on a worker thread, and a payment-side refund whose callback
 * FixedAfterRefund reverses the bill. Each operator action writes a line through SystemLogger.
 */
using System.Data;
using System.Linq;
using System;
using FenteTia.Controls.Buttons;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GarviTro;
using ElmeVia.Modules.MarketingTimeHelper;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.MemberManagement;
using System.Windows.Controls.Primitives;
using VeltaVia.Views.FrontDeskViews.Checkout.Recheckout;
using System.Threading;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.TzxPayManager;
using QuaviNex.Log;
using VeltaVia.Modules.LogManager;
using GarviTro.BLL.SystemManagement;
using QuaviNex;
using QuaviNex.Common;
using ElmeVia.Modules.CheckoutManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.FrontDeskViews;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.TextBoxs;
using CalneZa.UI;
using FenteTia.Template;
using static VeltaVia.Modules.StaticVariables.PublicVariables;
using static GarviTro.BLL.BillsManagement.BillsManager;

namespace VeltaVia.Views.FrontDeskViews.DocumentsQuery
{
    /// <summary>
    /// ConsumerReturnWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ConsumerReturnWindow : WindowBase
    {
        /// <summary>
        /// Backing collection bound to the grid; because the property setter raises change
        /// notification, searches and reversals replace the whole collection instead of editing it
        /// in place.
        /// </summary>
        ObservableCollection<BillOrderModel> m_BillOrderModelLists = new ObservableCollection<BillOrderModel>();
        public ObservableCollection<BillOrderModel> BillOrderModelLists { get { return m_BillOrderModelLists; } set { m_BillOrderModelLists = value; OnPropertyChanged("BillOrderModelLists"); } }
        /// <summary>
        /// Holds the unfiltered set from the last load; it is pointed at the collection that was
        /// just filled, so a later reassignment of BillOrderModelLists leaves the full set here for
        /// searchTime to filter.
        /// </summary>
        ObservableCollection<BillOrderModel> m_BillOrderAllModelLists = new ObservableCollection<BillOrderModel>();
        List<bill_checkout_info> m_BillCheckoutLists = new List<bill_checkout_info>();
        public List<bill_checkout_info> BillCheckoutLists { get { return m_BillCheckoutLists; } set { m_BillCheckoutLists = value; OnPropertyChanged("BillCheckoutLists"); } }
        /// <summary>
        /// Item rows of the selected bill after OrderDishList nets out returns; set to null when no
        /// bill is left to show, and the refund buttons read it to decide whether anything can
        /// still be returned.
        /// </summary>
        List<bill_order_item> m_BillOrderitemLists = new List<bill_order_item>();
        public List<bill_order_item> BillOrderitemLists { get { return m_BillOrderitemLists; } set { m_BillOrderitemLists = value; OnPropertyChanged("BillOrderitemLists"); } }
        /// <summary>
        /// Payment rows of the selected bill, loaded together with the items and cleared together
        /// with them.
        /// </summary>
        List<bill_payment> m_BillPaymentLists = new List<bill_payment>();
        public List<bill_payment> BillPaymentLists { get { return m_BillPaymentLists; } set { m_BillPaymentLists = value; OnPropertyChanged("BillPaymentLists"); } }
        /// <summary>
        /// Default range of today, built by formatting today's date with the shared date formats
        /// and parsing it back; the button handlers declare locals with the same names and do not
        /// read these fields.
        /// </summary>
        public DateTime startTime = Convert.ToDateTime(DateTime.Today.ToString(VeltaVia.Modules.Common.DateTimeFormatHelper.DateFormat2));
        public DateTime endTime = Convert.ToDateTime(DateTime.Today.ToString(VeltaVia.Modules.Common.DateTimeFormatHelper.MaxDateTime));
        //排除退房之后账单
        List<bill_checkout_info> m_BillCheckoutAllLists = new List<bill_checkout_info>();
        /// <summary>
        /// Only builds the XAML content; data is loaded in the Loaded handler.
        /// </summary>
        public ConsumerReturnWindow()

        {
            InitializeComponent();
        }

        /// <summary>
        /// 查询今日开房前账务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void winBusinessDocuments_Loaded(object sender, RoutedEventArgs e)
        {
            // Both pickers are first moved to business-time bounds, true for the start and false
            // for the end, before being used as the query range.
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
            // Only orders with i_status 2 and no room key are taken; the loop below also drops any
            // order with a hand key.
            List<bill_order_data> billOrderDataList = BillsManager.Instance.GetTimeBillOrderDataModelList(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime).Where(t => t.i_status == 2 && t.i_room_pk <= 0).ToList();
            // An empty range ends loading here, so the today query and the first-row selection
            // below are not run.
            if (billOrderDataList == null || billOrderDataList.Count == 0)
                return;
            List<bill_checkout_info> billCheckoutInfoList = BillsManager.Instance.GetTimeBillCheckoutInfoModelList(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime);
            BillOrderModel billOrderModel = null;
            bill_checkout_info billCheckoutInfo = null;

            foreach (var item in billOrderDataList)
            {
                if (item.i_room_pk > 0 || item.i_hand_pk > 0)
                    continue;
                billOrderModel = new BillOrderModel();
                billOrderModel.OrderDataModel = item;
                // Checkout info is matched by bill number and stays null when no record exists;
                // the member search later skips such rows.
                billCheckoutInfo = billCheckoutInfoList.FirstOrDefault<bill_checkout_info>(c => c.v_bills_no == item.v_no);
                billOrderModel.CheckoutInfoModel = billCheckoutInfo;
                BillOrderModelLists.Add(billOrderModel);
            }
            // The filled collection becomes the full set before the today query below rebuilds
            // everything.
            m_BillOrderAllModelLists = this.BillOrderModelLists;
            // The today handler clears both lists and reloads them from today's business range,
            // replacing what this loop added and resetting the pickers to that range.
            btnTodayDocuments_Click(null, null);
            if (BillOrderModelLists.Count > 0)
                dataGridConsumptionList.SelectedIndex = 0;
        }

        /// <summary>
        /// 搜索开房前账务
        /// </summary>
        private void searchTime()
        {
            try
            {
                // Nothing is searched until a load has stored a full set.
                if (m_BillOrderAllModelLists.Count == 0)
                    return;
                string searchTextBillNo = SearchTextBillNoKey.Text.Trim();
                string searchTextMemberKeyInfo = SearchTextCardNoKey.Text.Trim();
                // The bill number wins when both boxes hold text; only bills not reversed
                // (i_chargeback null or 0) whose number contains the text are kept.
                if (!string.IsNullOrEmpty(searchTextBillNo))
                {
                    var result = from temp in m_BillOrderAllModelLists where temp.OrderDataModel.i_chargeback == null || temp.OrderDataModel.i_chargeback == 0 where temp.OrderDataModel.v_no.Contains(searchTextBillNo) select temp;
                    this.BillOrderModelLists = new ObservableCollection<BillOrderModel>(result);
                }
                else if (!string.IsNullOrEmpty(searchTextMemberKeyInfo))
                {
                    // Member search keeps rows whose checkout record has a mobile and whose member
                    // number or mobile contains the text; unlike the bill-number branch it does
                    // not drop reversed bills.
                    var result = from temp in m_BillOrderAllModelLists where temp.CheckoutInfoModel != null where temp.CheckoutInfoModel.v_member_mobile != null where (temp.CheckoutInfoModel.v_member_no.Contains(searchTextMemberKeyInfo) || temp.CheckoutInfoModel.v_member_mobile.Contains(searchTextMemberKeyInfo)) select temp;
                    this.BillOrderModelLists = new ObservableCollection<BillOrderModel>(result);
                }
                else
                {
                    // With both boxes empty the full stored set is shown again, reversed bills
                    // included.
                    var result = m_BillOrderAllModelLists;
                    this.BillOrderModelLists = new ObservableCollection<BillOrderModel>(result);
                }
                // Selecting the first row raises SelectionChanged and loads its details; with no
                // rows the detail lists are cleared, so items of a bill no longer listed are not
                // left on screen.
                if (BillOrderModelLists.Count > 0)
                    dataGridConsumptionList.SelectedIndex = 0;
                else
                {
                    BillOrderitemLists = null;
                    BillPaymentLists = null;
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when present; the error is logged and
                // the grid keeps whatever it held before.
                string errorStr = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "搜索：" + errorStr, ex);
            }
        }

        /// <summary>
        /// 查询昨日账务数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnYestodayDocuments_Click(object sender, RoutedEventArgs e)
        {
          
            // Yesterday's start and end of day, moved below to business-time bounds in the same
            // way as the today query.
            DateTime startTime = Convert.ToDateTime(DateTime.Today.AddDays(-1).ToString(VeltaVia.Modules.Common.DateTimeFormatHelper.DateFormat2));
            DateTime endTime = Convert.ToDateTime(DateTime.Today.AddDays(-1).ToString(VeltaVia.Modules.Common.DateTimeFormatHelper.MaxDateTime));
            startTime = MarketingTime.GetMarketingTime(startTime, true);
            endTime = MarketingTime.GetMarketingTime(endTime, false);
            funShowBusinessDocumentList(startTime, endTime);
            // The search is logged under the search operation constant with the operator's name
            // and number.
            string remarkInfo = string.Format("操作员：{0}[{1}] 进行了昨日账务超过12小时退房订单搜索", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem(Constants.ConstOperationSearch, remarkInfo);
            //设置时间控件显示标准时间
            dtpStartDate.SelectedDateTime = startTime;
            dtpEndDate.SelectedDateTime = endTime;
        }

        /// <summary>
        /// 查询今日账务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTodayDocuments_Click(object sender, RoutedEventArgs e)
        {
            // Same steps as the yesterday handler, applied to today's date.
            DateTime startTime = Convert.ToDateTime(DateTime.Today.ToString(VeltaVia.Modules.Common.DateTimeFormatHelper.DateFormat2));
            DateTime endTime = Convert.ToDateTime(DateTime.Today.ToString(VeltaVia.Modules.Common.DateTimeFormatHelper.MaxDateTime));
            startTime = MarketingTime.GetMarketingTime(startTime, true);
            endTime = MarketingTime.GetMarketingTime(endTime, false);
            funShowBusinessDocumentList(startTime, endTime);
            string remarkInfo = string.Format("操作员：{0}[{1}] 进行了今日账务超过12小时退房订单搜索", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem(Constants.ConstOperationSearch, remarkInfo);
            //设置时间控件显示标准时间
            dtpStartDate.SelectedDateTime = startTime;
            dtpEndDate.SelectedDateTime = endTime;
        }


        /// <summary>
        /// 显示账务搜索
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        private void funShowBusinessDocumentList(DateTime startTime, DateTime endTime)
        {
            //清除数据
            m_BillOrderAllModelLists.Clear();
            // Both lists are emptied first, so an empty query result below leaves an empty grid
            // through the early return.
            BillOrderModelLists.Clear();

            // Same order filter as the Loaded handler.
            List<bill_order_data> billOrderDataList = BillsManager.Instance.GetTimeBillOrderDataModelList(startTime, endTime).Where(t => t.i_status == 2 && t.i_room_pk <= 0).ToList();
            if (billOrderDataList == null || billOrderDataList.Count == 0)
                return;
            List<bill_checkout_info> billCheckoutInfoList = BillsManager.Instance.GetTimeBillCheckoutInfoModelList(startTime, endTime);
            BillOrderModel billOrderModel = null;
            bill_checkout_info billCheckoutInfo = null;

            foreach (var item in billOrderDataList)
            {
                if (item.i_room_pk > 0 || item.i_hand_pk > 0)
                    continue;
                billOrderModel = new BillOrderModel();
                billOrderModel.OrderDataModel = item;
                billCheckoutInfo = billCheckoutInfoList.FirstOrDefault<bill_checkout_info>(e => e.v_bills_no == item.v_no);
                billOrderModel.CheckoutInfoModel = billCheckoutInfo;
                BillOrderModelLists.Add(billOrderModel);
            }
            // The filled collection is kept as the full set before BillOrderModelLists is swapped
            // for the filtered copy below.
            m_BillOrderAllModelLists = this.BillOrderModelLists;
            // Keeps bills not reversed whose pay time lies within the bounds, both ends inclusive,
            // so a bill paid exactly at endTime stays.
            var result = from temp in BillOrderModelLists where (temp.OrderDataModel.i_chargeback == null || temp.OrderDataModel.i_chargeback == 0) && temp.OrderDataModel.t_pay_time >= startTime && temp.OrderDataModel.t_pay_time <= endTime select temp;
            BillOrderModelLists = new ObservableCollection<BillOrderModel>(result);
            if (BillOrderModelLists.Count > 0)
                dataGridConsumptionList.SelectedIndex = 0;
            else
            {
                BillOrderitemLists = null;
                BillPaymentLists = null;
            }
        }

        /// <summary>
        /// 显示具体的账务信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridConsumptionList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Null when the grid has no selection; the detail lists are then left as they are.
            BillOrderModel item = this.dataGridConsumptionList.SelectedItem as BillOrderModel;
            if (item == null)
                return;
            OrderDishList(item.OrderDataModel.v_no);
        }

        /// <summary>
        /// 账单菜品及付款明细
        /// </summary>
        /// <param name="v_no"></param>
        private void OrderDishList(string v_no)
        {
            // Each original line is netted against its return lines, found through the line's
            // v_guid, with one BillsManager call per line.
            List<bill_order_item> itemList = BillsManager.Instance.GetBillOrderItemModelList(v_no);
            List<bill_order_item> itemListCopy = new List<bill_order_item>();
            foreach (bill_order_item item in itemList)
            {
                List<bill_order_item> retrunItemList = BillsManager.Instance.GetBillReturnOrderItemModelList(item.v_guid);
                if (retrunItemList != null && retrunItemList.Count > 0)
                {
                    // Return rows are added to the original amount and money; an item of amount 3
                    // with return rows summing to -1 shows amount 2, while returns summing to -3
                    // net it to 0 and it is dropped below.
                    item.f_amount = item.f_amount + retrunItemList.Sum(o => o.f_amount);
                    item.f_total_money = item.f_total_money + retrunItemList.Sum(o => o.f_total_money);
                }
                // Lines with nothing left after returns are hidden, so the refund buttons never
                // see them.
                if (item.f_amount <= 0)
                    continue;
                itemListCopy.Add(item);
            }
            this.BillOrderitemLists = itemListCopy;
            // Payments are loaded straight by bill number, without any netting.
            this.BillPaymentLists = BillsManager.Instance.GetBillPaymentModelList(v_no);
        }

        /// <summary>
        /// 账单编号搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchTextBillNoKey_OnSearch(object sender, SearchEventArgs e)
        {
            // The log line records this box's text even when searchTime matched nothing.
            searchTime();
            string remarkInfo = string.Format("操作员：{0}[{1}] 进行了消费退房-账单编号【{2}】搜索", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SearchTextBillNoKey.Text.Trim());
            SystemLogger.InsertLoggerToSystem(Constants.ConstOperationSearch, remarkInfo);
        }

        /// <summary>
        /// 会员信息搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchTextCardNoKey_OnSearch(object sender, SearchEventArgs e)
        {
            // searchTime checks the bill-number box first, so a member search only applies while
            // that box is empty.
            searchTime();
            string remarkInfo = string.Format("操作员：{0}[{1}] 进行了消费退房-会员搜索:{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SearchTextCardNoKey.Text.Trim());
            SystemLogger.InsertLoggerToSystem(Constants.ConstOperationSearch, remarkInfo);
        }

        /// <summary>
        /// 项目退款
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBillsItemRefund_Click(object sender, RoutedEventArgs e)
        {
            BillOrderModel item = this.dataGridConsumptionList.SelectedItem as BillOrderModel;
            if (item == null)
            {

                MessageBoxHelper.ShowMessageBoxWarning("请先选择账单!");
                return;
            }
            // Only i_chargeback equal to 1 blocks here; null and 0 both count as not reversed.
            if (item.OrderDataModel.i_chargeback == 1)
            {
                MessageBoxHelper.ShowMessageBoxInfo("此账单已冲正，不可退菜!");
                return;
            }
            // The member profile is looked up by the checkout record's member number and stays
            // null when the bill has no checkout record.
            mem_data data = item.CheckoutInfoModel == null ? null : MemberProfileManager.Instance.getZLModelByNo(item.CheckoutInfoModel.v_member_no);

            ItemReturnWindow window = new ItemReturnWindow();
            // Lines with i_status 1 are not offered to the return dialog; the check below stops
            // when none remain.
            window.m_OrderItemAllList = (from t in BillOrderitemLists where t.i_status != 1 select t).ToList();
            if (window.m_OrderItemAllList == null || window.m_OrderItemAllList.Count == 0)
            {
                MessageBoxHelper.ShowMessageBoxInfo("此账单已没有剩余商品可退,请确认!");
                return;
            }
            window.m_CurrentBillOrderModel = item;
            window.m_MemModel = data;
            // The dialog is modal, so the log line and the reload run only after it closes,
            // whether or not anything was returned.
            window.ShowDialog();

            string remarkInfo = string.Format("操作员：{0}[{1}] 进行了退款:{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, item.OrderDataModel.v_no);
            SystemLogger.InsertLoggerToSystem(Constants.ConstOperationSearch, remarkInfo);
            // The reload uses the pickers' range and reselects the first row, which fetches its
            // details again.
            funShowBusinessDocumentList(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime);
        }

        /// <summary>
        /// 订单退款
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBillsListItemRefund_Click(object sender, RoutedEventArgs e)
        {
            BillOrderModel item = this.dataGridConsumptionList.SelectedItem as BillOrderModel;
            if (item == null)
            {
                MessageBoxHelper.ShowMessageBoxWarning("请先选择账单!");
                return;
            }
            // Any pay order record for this bill number refuses the whole-bill refund;
            // RefundRequestPay accepts only bills that have such records, so the two buttons split
            // bills by this test.
            List<zenraren_pay_orders> payOrders = ZENRARENPaymentManager.Instance.getDDModelList(item.OrderDataModel.v_no);
            if (payOrders != null && payOrders.Count > 0)
            {
                MessageBoxHelper.ShowMessageBoxInfo("该订单已操作过退款，暂不支持再退!");
                return;
            }
            if (item.OrderDataModel.i_chargeback == 1)
            {
                MessageBoxHelper.ShowMessageBoxInfo("此账单已冲正，不可退菜!");
                return;
            }
            // Only lines with i_status 0 and positive total money count as refundable; fully
            // returned lines are already gone from BillOrderitemLists.
            var orderItems = (from t in BillOrderitemLists where t.i_status == 0 && t.f_total_money > 0 select t).ToList();
            if (orderItems == null || orderItems.Count == 0)
            {
                MessageBoxHelper.ShowMessageBoxInfo("此账单已没有剩余商品可退,请确认!");
                return;
            }
            // Original lines are fetched again because BillOrderitemLists has netted amounts and
            // dropped fully returned lines; a single return row on any line blocks the whole-bill
            // refund.
            List<bill_order_item> oriItemList = BillsManager.Instance.GetBillOrderItemModelList(item.OrderDataModel.v_no);

            bool isRefund = false;
            foreach (bill_order_item itemModel in oriItemList)
            {
                List<bill_order_item> retrunItemList = BillsManager.Instance.GetBillReturnOrderItemModelList(itemModel.v_guid);
                if (retrunItemList != null && retrunItemList.Count > 0)
                {
                    isRefund = true;
                }

            }
            if (isRefund)
            {
                MessageBoxHelper.ShowMessageBoxInfo("订单中已有已退款的商品不允许全单退 !");
                return;
            }

            // The prompt warns that the bill is voided and recreated; the reversal runs only on
            // OK.
            if (MessageBoxHelper.Show("注:这个操作会把账单作废重新创建一个账单,原账单所有相关数据将从系统中消失!!!\r\n\r\n确认要进行全单退款吗?...", "提示", MessageBoxButton.OKCancel))
            {
                // The reversal runs on a new thread with its own database context, and the bill
                // model is passed in as the thread argument.
                ParameterizedThreadStart parstart = new ParameterizedThreadStart(o =>
                {
                    bill_order_data billOrder = (bill_order_data)o;
                    using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
                    {
                        CheckoutManager.Instance().fixedReturnBills(billOrder, db);
                    }
                    // Control updates go back through the Dispatcher because the worker thread
                    // cannot touch the window.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // A fresh current bill number is generated and pushed to the front main
                        // window when that is the current window.
                        ElmeVia.Modules.CheckoutManager.OrderBillManager.CurrentBillsNo =
                            ElmeVia.Modules.CheckoutManager.OrderBillManager.createOrderNo();
                        if (PublicVariables.CurrentWindow != null &&
                            PublicVariables.CurrentWindow is GeneralModelFrontMainWindow)
                        {

                            ((GeneralModelFrontMainWindow)PublicVariables.CurrentWindow).BillNo =
                                ElmeVia.Modules.CheckoutManager.OrderBillManager.CurrentBillsNo;
                        }
                        MessageBoxHelper.ShowMessageBoxInfo("该账单已退单，所有菜品已退回原来单据!");
                        // Matching rows are marked reversed in memory and then filtered out of the
                        // grid without a new query.
                        foreach (var row in BillOrderModelLists.Where(t => t.OrderDataModel.v_no == billOrder.v_no))
                            row.OrderDataModel.i_chargeback = 1;
                        var returnBillOrderModelLists = from temp in BillOrderModelLists where
                                                        temp.OrderDataModel.i_chargeback == null ||
                                                        temp.OrderDataModel.i_chargeback == 0 select temp;
                        // Reassigning notifies the grid; the first row is then selected to load
                        // its details, or the details are cleared when no bill remains.
                        BillOrderModelLists = new ObservableCollection<BillOrderModel>(returnBillOrderModelLists);
                        if (BillOrderModelLists.Count > 0)
                        {
                            dataGridConsumptionList.SelectedIndex = 0;
                        }
                        else
                        {
                            BillOrderitemLists = null;
                            BillPaymentLists = null;
                        }
                    }));
                });
                Thread thr = new Thread(parstart);
                // The logging and reload below run right after the thread starts, without waiting
                // for it; the dispatcher callback later removes the bill from whatever collection
                // is bound at that time.
                thr.Start(item.OrderDataModel);
                string remarkInfo = string.Format("操作员：{0}[{1}] 进行了订单退款:{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, item.OrderDataModel.v_no);
                SystemLogger.InsertLoggerToSystem(Constants.ConstOperationSearch, remarkInfo);
                funShowBusinessDocumentList(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime);
            }
        }

        /// <summary>
        /// 付款订单退款
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBillsStarsPayItemRefund_Click(object sender, RoutedEventArgs e)
        {
            BillOrderModel item = this.dataGridConsumptionList.SelectedItem as BillOrderModel;
            if (item == null)
            {

                MessageBoxHelper.ShowMessageBoxWarning("请先选择账单!");
                return;
            }
            // Same refundable-line and prior-return tests as the whole-bill refund, but with the
            // reversal check run last.
            var orderItems = (from t in BillOrderitemLists where t.i_status == 0 && t.f_total_money > 0 select t).ToList();
            if (orderItems == null || orderItems.Count == 0)
            {
                MessageBoxHelper.ShowMessageBoxInfo("此账单已没有剩余商品可退,请确认!");
                return;
            }
            List<bill_order_item> oriItemList = BillsManager.Instance.GetBillOrderItemModelList(item.OrderDataModel.v_no);

            bool isRefund = false;
            foreach (bill_order_item itemModel in oriItemList)
            {
                List<bill_order_item> retrunItemList = BillsManager.Instance.GetBillReturnOrderItemModelList(itemModel.v_guid);
                if (retrunItemList != null && retrunItemList.Count > 0)
                {
                    isRefund = true;
                }

            }
            if (isRefund)
            {
                MessageBoxHelper.ShowMessageBoxInfo("订单中已有已退款的商品不允许全单退 !");
                return;
            }
            if (item.OrderDataModel.i_chargeback == 1)
            {
                MessageBoxHelper.ShowMessageBoxInfo("此账单已冲正，不可退款!");
                return;
            }
            // An empty bill number ends the handler without a message.
            if (string.IsNullOrEmpty(item.OrderDataModel.v_no)) return;

            RefundRequestPay(item.OrderDataModel.v_no);

        }

        /// <summary>
        /// Prefills a payment return window with the total paid on the bill and registers
        /// FixedAfterRefund as its callback.
        /// </summary>
        private void RefundRequestPay(string billNo)
        {
            string orderNo = billNo;
            // The new bill number for the return is a timestamp of the current time.
            string currentBillNo = ToolsFunction.timeToTimeStamp(DateTime.Now);

            var payList = ZENRARENPaymentManager.Instance.getDDModelList(orderNo);
            // Bills without pay orders stop here, the opposite of the whole-bill refund, which
            // rejects bills that have them.
            if (payList == null || payList.Count == 0)
            {
                MessageBoxHelper.ShowMessageBoxInfo("该订单没有付款操作!");
                return;
            }
            // The paid total is summed over all pay orders; payments of 30 and 20 give 50, which
            // becomes both the paid amount and the default return amount.
            decimal payMoney = 0;
            foreach (var item in payList)
            {
                payMoney += Convert.ToDecimal(item.f_total_money);
            }
            TZXReturnPayWindow tzxReturnPayForm = TzxPayManager.Instance.initTzxReturnPayForm(orderNo);
            // The window is shown only when the manager returns one; otherwise nothing happens and
            // no callback is registered.
            if ((Object)tzxReturnPayForm != null)
            {
                tzxReturnPayForm.m_payMoney = payMoney;
                tzxReturnPayForm.returnInputMoney = payMoney;
                tzxReturnPayForm.currentBillsNo = currentBillNo;
                tzxReturnPayForm.returnBillsNo = orderNo;
                tzxReturnPayForm.delegateTZXReturnPayForm = new TZXReturnPayWindow.TZXReturnPayFormDelegate(FixedAfterRefund);
                tzxReturnPayForm.ShowDialog();
            }
        }

        /// <summary>
        /// Callback for the payment return window; it reverses whichever bill is selected when it
        /// runs.
        /// </summary>
        private void FixedAfterRefund(decimal payMoney)
        {

            // The work is queued on the Dispatcher, so the callback may be invoked from any
            // thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Uses the grid selection at run time rather than the bill number that was passed
                // to RefundRequestPay.
                BillOrderModel item = this.dataGridConsumptionList.SelectedItem as BillOrderModel;
                if (item == null)
                {

                    return;
                }
                if (string.IsNullOrEmpty(item.OrderDataModel.v_no)) return;
                // The bill is reloaded by number so fixedReturnBills gets a freshly loaded record
                // instead of the grid's copy.
                bill_order_data billOrder = BillsManager.Instance.GetBillOrderDataModel(item.OrderDataModel.v_no);
                if (billOrder == null)
                    return;
                //使冲正生效
                using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
                {
                    CheckoutManager.Instance().fixedReturnBills(billOrder, db);
                }
                // As in the whole-bill refund, a new current bill number is created and shown in
                // the front main window.
                OrderBillManager.CurrentBillsNo = OrderBillManager.createOrderNo();
                if (PublicVariables.CurrentWindow != null && PublicVariables.CurrentWindow is GeneralModelFrontMainWindow)
                    ((GeneralModelFrontMainWindow)PublicVariables.CurrentWindow).BillNo = OrderBillManager.CurrentBillsNo;
                MessageBoxHelper.ShowMessageBoxInfo("该账单已退单，所有菜品已退回原来单据!");
                string remarkInfo = string.Format("操作员：{0}[{1}] 进行了全单退款:{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, item.OrderDataModel.v_no);
                SystemLogger.InsertLoggerToSystem(Constants.ConstOperationSearch, remarkInfo);
                // Marks the grid row reversed so the filter below drops it without a new query.
                item.OrderDataModel.i_chargeback = 1;
                var result = from temp in BillOrderModelLists where temp.OrderDataModel.i_chargeback == null || temp.OrderDataModel.i_chargeback == 0 select temp;
                // The filtered copy replaces the bound collection; the first row is reselected, or
                // the details are cleared when none remain.
                BillOrderModelLists = new ObservableCollection<BillOrderModel>(result);
                if (BillOrderModelLists.Count > 0)
                    dataGridConsumptionList.SelectedIndex = 0;
                else
                {
                    BillOrderitemLists = null;
                    BillPaymentLists = null;
                }
            }));
        }

        /// <summary>
        /// 刷新账务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Re-runs the query with whatever range the pickers now show, including a range edited
            // by hand.
            funShowBusinessDocumentList(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime);
            string remarkInfo = string.Format("操作员：{0}[{1}] 进行了超过12小时退房账务信息刷新", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem(Constants.ConstOperationSearch, remarkInfo);
        }
    }
}
