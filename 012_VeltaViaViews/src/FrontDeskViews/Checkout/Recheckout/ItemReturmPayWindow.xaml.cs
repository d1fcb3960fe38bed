/*
 * Records a goods return against an existing bill and refunds it through a chosen payment way. On
 * load it totals the lines in OrderItemModelList into labels and negated text boxes, and it fills
 * PaymentWayList. Picking a way runs btnXianJin_Click. That method either hands a channel refund
 * to a TZXReturnPayWindow with TzxReturnByWayFinish as its callback, or calls that method
 * directly. TzxReturnByWayFinish uses SaveReturnBills and the Model* builders to save a new
 * negative bill in one database transaction and print it; AfterRefund then flags the original
 * lines and bill and writes reversing commission records. The caller must set OrderItemModelList,
 * m_CurrentBillOrderModel and, for member refunds, m_MemModel before the window loads, and it can
 * read m_IsReturnSuccess afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.Common;
using VeltaVia.Modules;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.TzxPayManager;
using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge; 
using VeltaVia.Views.FrontDeskViews.DocumentsQuery;
using QuaviNex.Common; 
using ElmeVia.Modules.CheckoutManager; 
using ElmeVia.Modules.CheckOutPrint;
using ElmeVia.Models.Model;
using ElmeVia.Modules.PrintManagerHelper; 
using System.Linq; 
using ElmeVia.Modules.WebManager;
using VeltaVia.Views.FrontDeskViews.FrontDeskViews;
using VeltaVia.ViewModels.BackgroundViewModels.SellSettingSets;

namespace VeltaVia.Views.FrontDeskViews.Checkout.Recheckout  
{
    /// <summary>
    /// ItemReturmPayWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ItemReturmPayWindow : WindowBase 
    {
        #region 属性相关
        /// <summary>
        /// 控制面板数据处理相关界面 是否可用
        /// </summary>
        Visibility _isBusyVisibility = Visibility.Collapsed;
        /// <summary>
        /// Visibility of the busy overlay, raised through OnPropertyChanged so bound elements
        /// update; btnXianJin_Click sets it Visible and TzxReturnByWayFinish sets it Collapsed when
        /// a save finishes.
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
        /// 支付方式信息 列表
        /// </summary>
        private ObservableCollection<CashierWayModelBase> _paymentWayList = 
            new ObservableCollection<CashierWayModelBase>();
        /// <summary>
        /// Return payment ways wrapped for display; winItemReturmPay_Loaded fills it by appending,
        /// and each entry starts unchecked.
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
        /// <summary>
        /// 选中的支付方式
        /// </summary>
        CashierWayModelBase _selectPaymentWay = null;
        /// <summary>
        /// Current choice in the payment list; lstMoneyGrid_SelectionChanged starts the refund as
        /// soon as it is non-null, and TzxReturnByWayFinish reads its way name for the log, so it
        /// must still be set when the callback runs.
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
        /// 需要退货的 OrderItemModelList
        /// </summary>
        List<OrderItemModel> _orderItemModelList = new List<OrderItemModel>();
        /// <summary>
        /// Lines chosen for return; each supplies ReturnGoodsAmount, ReturnGoodsMoney and the
        /// original BillOrderItemModel, from which the load totals, the new bill lines and the
        /// updates to the original lines are all derived.
        /// </summary>
        public List<OrderItemModel> OrderItemModelList
        {
            get { return _orderItemModelList; }
            set
            {
                _orderItemModelList = value;
                base.OnPropertyChanged("OrderItemModelList");
            }
        }
        /// <summary>
        /// 需要退的单
        /// </summary>
        public BillOrderModel m_CurrentBillOrderModel = null;
        /// <summary>
        /// 会员
        /// </summary>
        public mem_data m_MemModel = null;
        /// <summary>
        /// Payment way captured in btnXianJin_Click before any save; ModelPayment and the member
        /// refund in SaveReturnBills read it, so SaveReturnBills must not run before that
        /// assignment.
        /// </summary>
        private base_cashier_way _currentPayWay = null; 
        /// <summary>
        /// 订单信息是否 返回成功？
        /// </summary>
        public bool m_IsReturnSuccess = false;
        #endregion

        #region 构造函数相关

        /// <summary>
        /// 构造函数
        /// </summary>
        public ItemReturmPayWindow()
        {
            this.InitializeComponent();  
        }
        #endregion

        #region 数据初始化相关
        /// <summary>
        /// 界面loaded时 初始化界面数据
        /// </summary>
        private void winItemReturmPay_Loaded(object sender, RoutedEventArgs e)
        {
            // Reuses the bill number already current in OrderBillManager, or creates one; this
            // label text becomes the bill number of the header, lines, payment, checkout and
            // commission records built later.
            if (!string.IsNullOrEmpty(OrderBillManager.CurrentBillsNo))
                lbBillsNo.Content = OrderBillManager.CurrentBillsNo;
            else lbBillsNo.Content = OrderBillManager.createOrderNo(); 
            lbShiFu.Content = OrderItemModelList.Sum(item => item.ShiShouGoodsMoney).ToString("F2");
            lbAmount.Content = OrderItemModelList.Sum(item => item.ReturnGoodsAmount).ToString(); 
            // Labels show the plain sums and the text boxes hold their negations; if
            // ReturnGoodsMoney sums to 25.50, lbYSMoney shows 25.50 and txtMoney -25.50, and the
            // save code negates txtMoney again.
            lbYSMoney.Content = OrderItemModelList.Sum(item => item.ReturnGoodsMoney).ToString("F2"); 
            // The integral label is the negated sum of the original lines' f_integral read through
            // .Value, so every returned line must carry a value; the round trip through ToString
            // and Convert only flips the sign.
            lbIntegral.Content = (-Convert.ToDecimal(OrderItemModelList.Sum(item => item.BillOrderItemModel.f_integral.Value).ToString())).ToString(); 
            // Each text box takes the negation of its label, so txtIntegral ends up equal to the
            // plain f_integral sum; these boxes, not the labels, feed the channel check and the
            // save.
            txtcount.Text = (-Convert.ToDecimal(lbAmount.Content.ToString())).ToString();
            txtMoney.Text = (-Convert.ToDecimal(lbYSMoney.Content.ToString())).ToString(); 
            txtIntegral.Text = (-Convert.ToDecimal(lbIntegral.Content.ToString())).ToString(); 
            // Each return payment way from CashierWayManager is wrapped in a new unchecked
            // CashierWayModelBase and appended to the bound list.
            var paymentWayList = CashierWayManager.Instance.GetReturnPayWayModelList();
            CashierWayModelBase cashierWayModel = null;
            foreach (var paymentWay in paymentWayList)
            {
                cashierWayModel = new CashierWayModelBase();
                cashierWayModel.IsChecked = false;
                cashierWayModel.CashierWayModel = paymentWay;
                PaymentWayList.Add(cashierWayModel);
            }
        }
        #endregion

        #region 支付相关

        /// <summary>
        /// 会员支付逻辑
        /// </summary>
        private void btnXianJin_Click(object sender, RoutedEventArgs e)
        {
            IsBusyVisibility = Visibility.Visible;
            base_cashier_way cashierWayModel = null;
            // Nothing happens without a selected way, or when the selected entry carries no
            // CashierWayModel.
            if (SelectPaymentWay == null)
            {
                return;
            }
            else
            {
                cashierWayModel = SelectPaymentWay.CashierWayModel;  
            }
            if (cashierWayModel == null) return;
            // Payment type 1 needs a member; without m_MemModel the cashier is asked to swipe a
            // card and the return stops before any save.
            if (cashierWayModel.i_payment_type == 1 && m_MemModel == null)
            {
                MessageBoxHelper.ShowMessageBoxWindow("请刷卡后使用会员支付！", "提示"); 
                return;
            } 
            // Stored before branching, so ModelPayment and the member refund see the way on both
            // the channel path and the direct path.
            _currentPayWay = cashierWayModel;
            // The BdPayment type refunds through the original channel orders instead of saving
            // here; the save happens later in the callback.
            if (cashierWayModel.i_payment_type == (int)PaymentInstrumentType.BdPayment) //百度码牌单独处理
            {
                // Channel orders recorded for the original bill's v_no; with none, or with a total
                // below the absolute refund amount, the cashier is told to use cash and nothing is
                // saved.
                List<zenraren_pay_orders> ddOrders = ZENRARENPaymentManager.Instance.getDDModelList(m_CurrentBillOrderModel.OrderDataModel.v_no);
                if (ddOrders == null || ddOrders.Count == 0)
                {
                    MessageBoxHelper.ShowMessageBoxWindow("当前单未找到渠道付款信息,只可用现金退款！", "提示"); 
                    return;
                }
                if (ddOrders.Sum(t => t.f_total_money.Value) < Math.Abs(txtMoney.Text.ConvertStringToDecimal()))
                {
                    MessageBoxHelper.ShowMessageBoxWindow("当前渠道退款金额小于要退款的金额,只可用现金退款！", "提示"); 
                    return;
                }
                // Sorting by amount descending makes the allocation below draw on the largest
                // orders first.
                ddOrders = ddOrders.OrderByDescending(t => t.f_total_money).ToList();

                List<zenraren_pay_orders> returnOrders = new List<zenraren_pay_orders>();
                // returnMoney starts as the negated txtMoney, and each order is added until it
                // reaches zero, with the last order capped at what is left. For a txtMoney of 50
                // and orders of 40 and 30, 40 is kept whole (returnMoney -10), then 30 is cut to
                // 10 (returnMoney 0). If returnMoney starts at zero or above, no orders are
                // collected.
                decimal returnMoney = -txtMoney.Text.ConvertStringToDecimal();
                foreach (var item in ddOrders)
                {
                    if (returnMoney >= 0) break;
                    if (item.f_total_money + returnMoney > 0)
                    {
                        // This writes into the fetched order object itself, so the trimmed amount
                        // is what payWindow.ddList and m_payMoney carry.
                        item.f_total_money = -returnMoney;
                    }
                    returnMoney += item.f_total_money.Value;
                    returnOrders.Add(item);
                }

                // The return window is opened for the largest order's v_dd_no and given the
                // trimmed list; TzxReturnByWayFinish is its completion delegate, so on this path
                // the bill is saved only if that window invokes it.
                TZXReturnPayWindow payWindow = TzxPayManager.Instance.initTzxReturnPayForm(ddOrders[0].v_dd_no); 
                if (payWindow != null)
                {
                    payWindow.ddList = returnOrders;
                    payWindow.cashPledge = true; //押金模式
                    payWindow.m_payMoney = returnOrders.Sum(t => t.f_total_money.Value);
                    // A timestamp of the current time serves as the refund request's own number,
                    // while returnBillsNo points at the original channel order.
                    payWindow.currentBillsNo = ToolsFunction.timeToTimeStamp(DateTime.Now);
                    payWindow.returnBillsNo = ddOrders[0].v_dd_no;
                    payWindow.delegateTZXReturnPayForm = new TZXReturnPayWindow.TZXReturnPayFormDelegate(TzxReturnByWayFinish);
                    payWindow.Owner = this;
                    payWindow.ShowDialog();
                } 
                // Logged after the modal dialog returns; the method then ends without calling
                // TzxReturnByWayFinish itself.
                string des = string.Format("[{0}]账号[{1}]执行会员充值充值充值退款功能，退单:{2}，支付方式:[{3}],执行成功！", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_CurrentBillOrderModel.CheckoutInfoModel.v_bills_no, cashierWayModel.v_payment_way);
                SystemLogger.InsertLoggerToSystem("退款功能", des);
                return;
            }
            // Every other way saves immediately, passing 0 for the callback's amount parameter.
            TzxReturnByWayFinish(0); 
        } 

        /// <summary>
        /// 渠道退款成功回调
        /// </summary>
        private void TzxReturnByWayFinish(decimal r)
        {
            // Saves and prints the return bill; on success the next sale gets a fresh number, the
            // front main window is told about it, and the original bill is updated.
            if (SaveReturnBills(VeltaVia.Modules.CheckoutManager.SpecialPayment.SpecialPaymentReturnBills))
            {
                // A new number is created so the next bill does not reuse the number this return
                // bill took from CurrentBillsNo at load.
                OrderBillManager.CurrentBillsNo = OrderBillManager.createOrderNo();
                if (PublicVariables.CurrentWindow != null && PublicVariables.CurrentWindow is GeneralModelFrontMainWindow)
                {
                    (PublicVariables.CurrentWindow as GeneralModelFrontMainWindow).BillNo = OrderBillManager.CurrentBillsNo;
                }
                // AfterRefund runs only after the new bill is committed, so original lines are
                // flagged only for returns that were saved.
                AfterRefund(); 
                m_IsReturnSuccess = true;
                MessageBoxHelper.ShowMessageBoxWindow("退款成功！", "提示"); 
                string des = string.Format("[{0}]账号[{1}]执行退款功能，退单:{2}，支付方式:[{3}]！", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, lbBillsNo.Content, SelectPaymentWay.CashierWayModel.v_payment_way);
                SystemLogger.InsertLoggerToSystem("退款功能", des);
                IsBusyVisibility = Visibility.Collapsed;
                this.Close();
            }
            else
            {
                // On failure the window stays open with the overlay hidden, so the cashier can
                // pick a way again.
                MessageBoxHelper.ShowMessageBoxWindow("退款失败！", "提示");
                IsBusyVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 退款成功后 处理促销单数据 冲销提成
        /// </summary>
        private void AfterRefund()
        {
            // Each returned original line gets i_return_status 1 and is saved one by one, outside
            // the save transaction; the updated entities are collected for the commission
            // reversal.
            List<bill_order_item> returnGoodsInfo = new List<bill_order_item>();
            foreach (var item in OrderItemModelList)
            {
                item.BillOrderItemModel.i_return_status = 1;
                BillsManager.Instance.UpdateBillOrderItem(item.BillOrderItemModel);
                returnGoodsInfo.Add(item.BillOrderItemModel);
            }

            // Re-reads the original bill's lines and keeps those whose i_status is not 1. When
            // none remain, the original header is set to TuiDan with i_chargeback 1 and its
            // checkout info to i_status 1, each saved separately.
            List<bill_order_item> oldOrderItems = BillsManager.Instance.GetBillOrderItemModelList(m_CurrentBillOrderModel.OrderDataModel.v_no).Where(t => t.i_status != 1).ToList();
            //如果要退的是整单，退单 
            if (oldOrderItems == null || oldOrderItems.Count == 0)
            {
                m_CurrentBillOrderModel.OrderDataModel.i_status = (int)BillsStatus.BillsStatusTuiDan;
                m_CurrentBillOrderModel.OrderDataModel.i_chargeback = 1;//标记为已退单
                BillsManager.Instance.UpdateBillOrderData(m_CurrentBillOrderModel.OrderDataModel);
                m_CurrentBillOrderModel.CheckoutInfoModel.i_status = 1;
                BillsManager.Instance.UpdateBillCheckoutInfo(m_CurrentBillOrderModel.CheckoutInfoModel);
            } 
            // The commission reversal works from the original lines flagged above.
            RecoveryEmpCommision(returnGoodsInfo);
        }

        /// <summary>
        /// 恢复营业员提成
        /// </summary>
        private void RecoveryEmpCommision(List<bill_order_item> returnGoodsInfo)
        {
            // Commission records are fetched by the original bill number; with none there is
            // nothing to reverse.
            string oldBillNo = m_CurrentBillOrderModel.OrderDataModel.v_no;
            List<emp_commission_record> empCommissionRecords = new List<emp_commission_record>();
            List<emp_commission_record> records = EmployeeManager.Instance.GetEommissionRecordModelListByBillNo(oldBillNo);
            if (records == null || records.Count == 0)
            {
                return;
            }

            // Keeps records whose v_guid equals a returned line's v_guid; a record is added once
            // per matching line, so returned lines sharing a guid give one reversal each.
            foreach (var record in records)
            {
                foreach (var item in returnGoodsInfo)
                {
                    if (record.v_guid == item.v_guid)
                    {
                        empCommissionRecords.Add(record);
                    }
                }
            } 
            emp_commission_record empCommissionRecord = null;
            // Each kept record is copied into a new record under the return bill number, with the
            // current user as operator and now as creation time; goods amount, goods total money
            // and f_money are negated, while rates, commission money and staff and member details
            // are copied unchanged.
            foreach (var item in empCommissionRecords)
            {
                empCommissionRecord = new emp_commission_record();
                empCommissionRecord.v_dd_no = lbBillsNo.Content.ToString();
                empCommissionRecord.i_delete = 0;
                empCommissionRecord.i_operation_type = item.i_operation_type;
                empCommissionRecord.i_goods_pk = item.i_goods_pk;
                empCommissionRecord.v_goods_name = item.v_goods_name;
                empCommissionRecord.i_good_type = item.i_good_type;
                empCommissionRecord.i_operator_pk = PublicVariables.CurrentUser.pk;
                empCommissionRecord.v_operator_name = PublicVariables.CurrentUser.v_name;
                empCommissionRecord.t_create_time = DateTime.Now;
                empCommissionRecord.v_staff_name = item.v_staff_name;
                empCommissionRecord.v_staff_no = item.v_staff_no;
                empCommissionRecord.i_staff_pk = item.i_staff_pk;
                empCommissionRecord.i_commission_kind = item.i_commission_kind;
                empCommissionRecord.i_commission_rate = item.i_commission_rate;
                empCommissionRecord.f_commission_money = item.f_commission_money;
                empCommissionRecord.f_commission_rate_money = item.f_commission_rate_money;
                empCommissionRecord.f_goods_amount = -item.f_goods_amount;
                empCommissionRecord.f_goods_money = item.f_goods_money;
                empCommissionRecord.f_goods_total_money = -item.f_goods_total_money;
                empCommissionRecord.f_money = -item.f_money;
                empCommissionRecord.v_guid = item.v_guid;
                empCommissionRecord.i_commission_way = item.i_commission_way;
                empCommissionRecord.i_good_type = item.i_good_type;
                empCommissionRecord.v_duty_name = item.v_duty_name;
                empCommissionRecord.i_duty_pk = item.i_duty_pk;
                empCommissionRecord.i_commission_type = item.i_commission_type;
                empCommissionRecord.i_mem_pk = item.i_mem_pk;
                empCommissionRecord.v_mem_name = item.v_mem_name;
                empCommissionRecord.v_mem_no = item.v_mem_no;
                empCommissionRecord.v_mem_type_name = item.v_mem_type_name;
                empCommissionRecord.v_mem_type_no = item.v_mem_type_no;
                // Stored locally first; the new record's pk is then passed to the web service
                // report.
                EmployeeManager.Instance.AddEommissionRecord(empCommissionRecord);
                //上报服务器
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddEmpCommissionRecord(empCommissionRecord.pk);
            }
        }


        /// <summary>
        /// 保存退货单据并打印
        /// </summary>
        private bool SaveReturnBills(SpecialPayment e = VeltaVia.Modules.CheckoutManager.SpecialPayment.SpecialPaymentReturnBills)
        {
            // The four records are built from the text boxes and _currentPayWay before the
            // transaction opens; ModelCheckout's starting totals are then replaced below.
            bool isok = true;
            bill_order_data orderData = ModelOrderData();
            List<bill_order_item> orderItems = ModelOrderItem();
            bill_payment payment = ModelPayment();
            bill_checkout_info checkout = ModelCheckout();
            checkout.f_actual_income_money = -txtMoney.Text.Trim().ConvertStringToDecimal();
            // Receivable is price × amount over non-promotion lines, and concessions is receivable
            // minus actual income. Discount sums each non-promotion line's price × amount minus
            // its total money, and fixed discount is concessions minus discount. Example: one line
            // of price 10, amount 2 and total 18 with txtMoney -18 gives actual 18, receivable 20,
            // concessions 2, discount 2, fixed 0.
            checkout.f_receivable_money = orderItems.Where(item => item.i_item_list_type != (int)OrderItemListType.PromotionList).Sum(item => item.f_price * item.f_amount);
            checkout.f_concessions_money = checkout.f_receivable_money - checkout.f_actual_income_money;
            checkout.f_discount_money = orderItems.Where(item => item.i_item_list_type != (int)OrderItemListType.PromotionList).Sum(item => item.f_price * item.f_amount - item.f_total_money); 
            checkout.f_fixed_discount = checkout.f_concessions_money - checkout.f_discount_money; //折扣优惠
            // One context and one transaction cover the member refund and the four inserts; conn
            // is passed to memberReturnThread as well.
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                using (var dbcontextbuilder = conn.Database.BeginTransaction())
                {
                    try
                    {
                        #region 会员退款 添加充值记录
                        // For a member, the card is first looked up through
                        // MemberManager.SelectWebMemberInfo and the local profile is reloaded. A
                        // failed lookup, a missing profile or a failed refund returns false before
                        // Commit is reached.
                        if (m_MemModel != null)
                        {
                           if(!MemberManager.SelectWebMemberInfo(m_MemModel.v_card_no, 1, true))
                            {
                                SystemLogger.InsertLoggerToSystem("会员退款", "[消费退货]订单:" + orderData.v_no + ",查询该会员[" + m_MemModel.v_card_no + "]信息失败，请稍后重试！");
                                return false;
                            }
                            m_MemModel = MemberProfileManager.Instance.getZLModelByCardNoModel(m_MemModel.v_card_no); 
                            if (m_MemModel == null)
                            {
                                return false;
                            }
                            // Money is passed as txtMoney as typed, and integral as the negated
                            // txtIntegral.
                            bool flag = CheckoutManager.Instance().memberReturnThread(m_MemModel,
                                _currentPayWay,
                                 orderData.v_no
                                , Convert.ToDecimal(txtMoney.Text.Trim()), 
                                -Convert.ToDecimal(txtIntegral.Text.Trim()) 
                                , conn);
                            if (!flag)
                            {
                                MessageBoxHelper.ShowMessageBoxWindow("会员信息保存失败，请稍后重试！", "提示");
                                return false;
                            }
                        }
                        #endregion

                        //修改订单状态                     
                        conn.bill_order_data.Add(orderData);

                        //修改订单项
                        if (orderItems != null && orderItems.Count > 0)
                        {
                            conn.bill_order_item.AddRange(orderItems);
                        }

                        //增加付款记录
                        conn.bill_payment.Add(payment);

                        //增加总额数据
                        conn.bill_checkout_info.Add(checkout); 
                        // A single SaveChanges writes all added rows before Commit; any exception
                        // in the block rolls back and makes the method return false before
                        // printing.
                        conn.SaveChanges();
                        dbcontextbuilder.Commit(); 
                    }
                    catch
                    {
                        dbcontextbuilder.Rollback(); 
                        isok = false; 
                    }
                }
            }
            if (!isok) return isok;
            // Printing reads the saved rows back by the new bill number instead of using the
            // in-memory objects.
            List<bill_order_item> printItems = BillsManager.Instance.GetBillOrderItemModelList(orderData.v_no);
            List<bill_payment> paymentInfos = BillsManager.Instance.GetBillPaymentModelList(orderData.v_no);
            bill_checkout_info info = BillsManager.Instance.GetBillCheckoutInfoModel(orderData.v_no);
            BillCheckPrintModel printModel = CheckOutNewPrintManage.GetReturnReprintPrintInfoModel(orderData, printItems, paymentInfos,
                  info, CheckoutType.CheckoutTypeNormal);

            // Print options travel as a JSON dictionary handed to PrintManager.PrintBillCheckInfo:
            // an order-copy source with no cutter, no cash drawer, no member return type and a
            // print count of 0.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("printModel", printModel);
            dic.Add("isNeedCutter", false);
            dic.Add("printSource", ElmeVia.Modules.CheckOutPrint.CheckOutPrintManager.CheckOutPrintSource.OrderPrintCopy);//订单重印
            dic.Add("returnMemType", false);
            dic.Add("printCount", 0);
            dic.Add("isOpenCashDrawer", false);
            dic.Add("chuanJiang", false);

            PrintManager.PrintBillCheckInfo(JsonHelper.ToJson(dic));
            return isok;
        }

        /// <summary>
        /// 创建主单数据
        /// </summary>
        private bill_order_data ModelOrderData()
        {
            // Header of the return bill: money is the negated txtMoney, status is TuiDan with
            // i_chargeback 1, every time field is now, and v_return_before_no links it to the
            // original bill's v_no.
            bill_order_data orderData = new bill_order_data();
            orderData.v_no = lbBillsNo.Content.ToString();
            orderData.f_money = -txtMoney.Text.Trim().ConvertStringToDecimal();
            orderData.i_delete = 0;
            orderData.i_chargeback = 1;
            orderData.i_status = (int)BillsStatus.BillsStatusTuiDan;
            orderData.i_type = 0;
            orderData.i_wm_type = 0;
            orderData.t_start_time = DateTime.Now;
            orderData.t_open_room_time = DateTime.Now;
            orderData.t_pay_time = DateTime.Now;
            orderData.t_return_back_time = DateTime.Now;
            orderData.v_mark = "无";
            orderData.i_operator_pk = PublicVariables.CurrentUser.pk;
            orderData.v_operator_name = PublicVariables.CurrentUser.v_name;
            orderData.v_checkout_name = PublicVariables.CurrentUser.v_name;
            orderData.v_return_before_no = m_CurrentBillOrderModel.OrderDataModel.v_no;
            // Reads the current user and shift from PublicVariables, so both must be set.
            orderData.i_shift_pk = PublicVariables.CurrentShiftModel.pk; 
            return orderData;
        }

        /// <summary>
        /// 创建明细数据
        /// </summary>
        private List<bill_order_item> ModelOrderItem()
        { 
            // One line per returned item, numbered with the return bill and marked i_status 1;
            // amount and total come from the return values, while price, goods and staff fields
            // come from the original line.
            List<bill_order_item> orderItems = new List<bill_order_item>();
            bill_order_item orderItem = null;
            foreach (OrderItemModel item in OrderItemModelList)
            {
                orderItem = new bill_order_item();
                orderItem.v_bill_no = lbBillsNo.Content.ToString();
                orderItem.f_amount = item.ReturnGoodsAmount;
                orderItem.f_modify_price = item.BillOrderItemModel.f_modify_price;
                orderItem.f_price = item.BillOrderItemModel.f_price;
                orderItem.f_total_money = item.ReturnGoodsMoney;
                orderItem.i_delete = 0;
                orderItem.i_goods_pk = item.BillOrderItemModel.i_goods_pk;
                orderItem.i_goods_type = item.BillOrderItemModel.i_goods_type;
                orderItem.i_status = 1;
                orderItem.t_create_time = DateTime.Now;
                orderItem.v_goods_name = item.BillOrderItemModel.v_goods_name;
                orderItem.v_goods_no = item.BillOrderItemModel.v_goods_no;
                orderItem.v_mark = "无";
                orderItem.i_operator_pk = PublicVariables.CurrentUser.pk;
                orderItem.v_operator_name = PublicVariables.CurrentUser.v_name;
                orderItem.i_order_operator_name = PublicVariables.CurrentUser.v_name;
                orderItem.v_specs = item.BillOrderItemModel.v_specs;
                orderItem.v_type_name = item.BillOrderItemModel.v_type_name; ;
                orderItem.v_assistant_code = item.BillOrderItemModel.v_assistant_code;
                orderItem.t_return_operator_time = DateTime.Now;
                orderItem.v_relevance_key = item.BillOrderItemModel.v_guid; //关联键，与要退货的商品的v_guid相同
                // Gross profit is total money minus purchase price × amount; returning 2 at a
                // total of 18 with a purchase price of 6 gives 18 - 12 = 6.
                orderItem.f_gross_profit = orderItem.f_total_money - item.BillOrderItemModel.f_purchase_price * orderItem.f_amount; //退的毛利,
                orderItem.f_integral = -item.BillOrderItemModel.f_integral; //退营业员的积分
                orderItem.f_purchase_price = item.BillOrderItemModel.f_purchase_price;
                orderItem.i_discount = item.BillOrderItemModel.i_discount;
                orderItem.t_order_operator_time = item.BillOrderItemModel.t_order_operator_time;
                orderItem.v_commission_staff_name = item.BillOrderItemModel.v_commission_staff_name;
                orderItem.v_commission_staff_pk = item.BillOrderItemModel.v_commission_staff_pk;
                orderItem.v_pinyin_code = item.BillOrderItemModel.v_pinyin_code;
                orderItem.v_specs = item.BillOrderItemModel.v_specs;
                orderItem.v_unit_name = item.BillOrderItemModel.v_unit_name; 
                orderItem.i_type_pk = item.BillOrderItemModel.i_type_pk;  
                orderItems.Add(orderItem);
                //退组合时
                if (item.BillOrderItemModel.i_goods_type == (int)GoodsType.CombinationGoods)
                {
                    // A combination's component lines are appended right after it, so they are
                    // inserted with it in the same transaction.
                    ReturnCombinationItems(orderItems, item);
                }
            }
            return orderItems;
        }


        /// <summary>
        /// 退组合商品时 生成组合内各商品的退货明细
        /// </summary>
        private void ReturnCombinationItems(List<bill_order_item> orderItems, OrderItemModel item)
        {
            // 一组标记的所有帐目信息
            List<bill_order_item> billItems = BillsManager.Instance.GetGuidBillOrderItemModelList(item.BillOrderItemModel.v_bill_no, item.BillOrderItemModel.v_guid);
            bill_order_item orderItem = null;
            // Original lines sharing the combination's v_guid; the combination line itself is
            // skipped, so only its components become new lines.
            foreach (bill_order_item orderTmp in billItems)
            {
                if (orderTmp.i_goods_type == (int)GoodsType.CombinationGoods)
                {
                    continue;
                }

                orderItem = new bill_order_item();
                orderItem.v_bill_no = lbBillsNo.Content.ToString();
                // Component amount is scaled by the returned share of the combination; returning 2
                // of a combination line of amount 2 whose component line holds 6 gives 6.
                orderItem.f_amount = orderTmp.f_amount * (item.ReturnGoodsAmount / item.BillOrderItemModel.f_amount);  //加入退组合里面每个商品的退货数量
                orderItem.f_modify_price = orderTmp.f_modify_price;
                orderItem.f_price = orderTmp.f_price;
                // Components carry no money, so the refund amount stays on the combination line
                // and their gross profit is just the negated purchase cost.
                orderItem.f_total_money = 0;
                orderItem.i_delete = 0;
                orderItem.i_goods_pk = orderTmp.i_goods_pk;
                orderItem.i_goods_type = orderTmp.i_goods_type;
                orderItem.i_status = 1;
                orderItem.t_create_time = DateTime.Now;
                orderItem.v_goods_name = orderTmp.v_goods_name;
                orderItem.v_goods_no = orderTmp.v_goods_no;
                orderItem.v_mark = "无";
                orderItem.i_operator_pk = PublicVariables.CurrentUser.pk;
                orderItem.v_operator_name = PublicVariables.CurrentUser.v_name;
                orderItem.v_type_name = orderTmp.v_type_name;
                orderItem.v_assistant_code = orderTmp.v_assistant_code;
                orderItem.t_return_operator_time = DateTime.Now;
                orderItem.f_gross_profit = orderItem.f_total_money - orderTmp.f_purchase_price * orderItem.f_amount; //退的毛利,
                orderItem.f_integral = 0; 
                orderItem.f_purchase_price = orderTmp.f_purchase_price;
                orderItem.i_discount = orderTmp.i_discount;
                orderItem.t_order_operator_time = orderTmp.t_order_operator_time;
                orderItem.v_commission_staff_name = orderTmp.v_commission_staff_name;
                orderItem.v_commission_staff_pk = orderTmp.v_commission_staff_pk;
                orderItem.v_pinyin_code = orderTmp.v_pinyin_code;
                orderItem.v_specs = orderTmp.v_specs;
                orderItem.v_unit_name = orderTmp.v_unit_name;
                orderItems.Add(orderItem);
            }
        }


        /// <summary>
        /// 创建支付信息数据
        /// </summary>
        private bill_payment ModelPayment()
        {
            // Realized and expected income both equal the negated txtMoney, with no change; the
            // way fields come from _currentPayWay, whose i_payment_type must have a value.
            bill_payment payment = new bill_payment();
            payment.v_bill_no = lbBillsNo.Content.ToString();
            payment.f_realized_income_money = -txtMoney.Text.Trim().ConvertStringToDecimal();
            payment.f_should_income_money = -txtMoney.Text.Trim().ConvertStringToDecimal();
            payment.f_change_money = 0;
            payment.t_time = DateTime.Now;
            payment.i_operator_pk = PublicVariables.CurrentUser.pk;
            payment.v_operator_name = PublicVariables.CurrentUser.v_name;
            payment.i_cashierway_pk = _currentPayWay.pk; 
            payment.v_cashierway_name = _currentPayWay.v_payment_way;
            payment.v_zhifu_type = _currentPayWay.v_payment_way;
            payment.i_type = _currentPayWay.i_payment_type.Value;
            return payment;
        }

        /// <summary>
        /// 创建付款总额数据
        /// </summary>
        private bill_checkout_info ModelCheckout()
        {
            // The initial totals equal the negated txtMoney; SaveReturnBills later replaces
            // receivable, concessions, discount and fixed discount, keeping actual income.
            bill_checkout_info checkout = new bill_checkout_info();
            checkout.v_bills_no = lbBillsNo.Content.ToString();
            checkout.f_free_bill_money = 0;
            checkout.f_moling_money = 0;
            checkout.f_actual_income_money = -txtMoney.Text.Trim().ConvertStringToDecimal();  //因要按此值来打印退单的实际支付
            checkout.f_receivable_money = -txtMoney.Text.Trim().ConvertStringToDecimal();  //因要按此值来打印退单的实际支付
            checkout.f_concessions_money = 0;
            checkout.f_give_money = 0;
            checkout.f_change_money = 0;
            checkout.f_fixed_discount = 0;
            // i_status 1 and the tuidan time mark this as a return checkout.
            checkout.i_status = 1;
            checkout.t_create_time = DateTime.Now;
            checkout.t_tuidan_time = DateTime.Now;
            checkout.v_mark = "无";
            checkout.i_operator_pk = PublicVariables.CurrentUser.pk;
            checkout.v_operator_name = PublicVariables.CurrentUser.v_name;
            return checkout;
        }


        #endregion

        #region 事件处理相关

        /// <summary>
        /// 支付方式切换时 处理逻辑
        /// </summary>
        private void lstMoneyGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A non-null selection starts the refund at once with null sender and arguments;
            // setting Handled keeps the routed selection event from reaching later handlers.
            if (SelectPaymentWay == null)
            {
                return;
            }
            else
            {
                btnXianJin_Click(null, null);
                e.Handled = true;
            }
        }
        #endregion
    }
}
