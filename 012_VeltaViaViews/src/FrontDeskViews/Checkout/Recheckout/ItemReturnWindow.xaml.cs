/*
 * Lets the user pick items from a bill and return them, either item by item or as a whole bill.
 * The caller must set m_CurrentBillOrderModel and m_OrderItemAllList before the window loads;
 * Loaded wraps each bill_order_item in an unchecked OrderItemModel. Clicking an entry toggles its
 * check and fills in a negative return quantity and amount. For quantities above 1 a count window
 * calls back into GetPackagePucharseCount, which recomputes the amount for SelectOrderItemModel.
 * Both return buttons require at least one checked item, hand the checked items to
 * ItemReturmPayWindow, and then write a system log entry.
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
using FenteTia.Controls.Labels;
using FenteTia.Controls.ListBoxs;
using FenteTia.Template;
using ElmeVia.Modules.CheckoutManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.SystemManagement;
using VeltaVia.Modules.StaticVariables;
using BribeRo;
using VeltaVia.Views.FrontDeskViews.DocumentsQuery;
using VeltaVia.Modules.Common;
using ElmeVia.Modules.WebManager;
using GarviTro;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout.Recheckout
{
    /// <summary>
    /// ItemReturnWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ItemReturnWindow : WindowBase
    {
        //头部虚拟商品退货信息
        private ObservableCollection<VallaNia.Models.Model.SellProductInfoModel> _SellProductInfoList = new ObservableCollection<VallaNia.Models.Model.SellProductInfoModel>();

        /// <summary>
        /// Replacing the collection raises a change notification. SetRecheckoutInfoParam empties it
        /// at the start of every return attempt.
        /// </summary>
        public ObservableCollection<VallaNia.Models.Model.SellProductInfoModel> SellProductInfoList
        {
            get { return _SellProductInfoList; }
            set
            {
                _SellProductInfoList = value;
                OnPropertyChanged("SellProductInfoList");
            }
        }

        //未退货商品列表
        private List<OrderItemModel> _OrderItemModelList = new List<OrderItemModel>();
        /// <summary>
        /// Loaded fills this list in place with Add, which raises no property change.
        /// DoRecheckOutPayment and SetRecheckoutInfoParam both read only the entries whose
        /// IsChecked is true.
        /// </summary>
        public List<OrderItemModel> OrderItemModelList
        {
            get { return _OrderItemModelList; }
            set
            {
                _OrderItemModelList = value;
                OnPropertyChanged("OrderItemModelList");
            }
        }

        //当前选中的商品列表
        private OrderItemModel _SelectOrderItemModel = new OrderItemModel();
        /// <summary>
        /// This is the entry that GetPackagePucharseCount writes the returned quantity and money
        /// into. tbtlCheckRefund_Click assigns it from the checkbox that was clicked.
        /// </summary>
        public OrderItemModel SelectOrderItemModel
        {
            get { return _SelectOrderItemModel; }
            set
            {
                _SelectOrderItemModel = value;
                OnPropertyChanged("SelectOrderItemModel");
            }
        }

        /// <summary>
        /// Must be set before the window loads, or Loaded shows a message and closes.
        /// OrderDataModel.v_no is displayed, and CheckoutInfoModel.v_bills_no goes into the log
        /// text.
        /// </summary>
        public BillOrderModel m_CurrentBillOrderModel = null;

        /// <summary>
        /// When this is null or empty, Loaded closes the window without any message.
        /// </summary>
        public List<bill_order_item> m_OrderItemAllList = null ;

        private string m_OriginBillNO = "";//原始订单流水号


        /// <summary>
        /// Set to true only when the payment window reports a successful return, just before this
        /// window closes.
        /// </summary>
        public bool m_IsRefresh = false;//记录是否发生退货 是否刷新数据

        /// <summary>
        /// While this is true, the selection handler keeps the item's current check state instead
        /// of toggling it.
        /// </summary>
        private bool m_IsFromSelect = false;//标识是否来自商品选中

        /// <summary>
        /// Not used here except to pass it on to the payment window.
        /// </summary>
        public mem_data m_MemModel = null;

        /// <summary>
        /// Every field is reset before InitializeComponent, so each new window starts with no bill
        /// and no selection.
        /// </summary>
        public ItemReturnWindow()
        {
            SellProductInfoList = new ObservableCollection<SellProductInfoModel>();
            OrderItemModelList = new List<OrderItemModel>();
            SelectOrderItemModel = new OrderItemModel();
            m_CurrentBillOrderModel = null;
            m_OrderItemAllList = null;
            m_OriginBillNO = "";
            m_IsRefresh = false;
            m_IsFromSelect = false;
            m_MemModel = null;
            InitializeComponent();
            m_OriginBillNO = "";

           
        }

        #region 内部方法
        /// <summary>
        /// 窗口加载完成后，初始化数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Nothing below can run without the bill, because its number is shown and logged.
            if (m_CurrentBillOrderModel == null)
            {
                MessageBoxHelper.ShowInfo("未获取到账单订单信息！", "提示");
                this.Close();
                return;
            }

            if (m_OrderItemAllList == null || m_OrderItemAllList.Count==0 )
            {
                this.Close();
                return;
            }

            //显示账单流水号
            lbBillNO.Content = m_CurrentBillOrderModel.OrderDataModel.v_no;

            #region 更新订单商品列表信息
            OrderItemModel itemModel = null;
            foreach (bill_order_item billOrderItem in m_OrderItemAllList)
            {
                itemModel = new OrderItemModel();
                itemModel.IsChecked = false;
                // Money is shown negated, so a total of 25.5 displays as "￥-25.50元". A null total
                // goes through Convert.ToDecimal(object) and shows as ￥0.00元.
                itemModel.ReturnGoodsMoneyStr = "￥" + Convert.ToDecimal(0 - billOrderItem.f_total_money).ToString("#0.00") + "元";
                itemModel.BillOrderItemModel = billOrderItem;
                OrderItemModelList.Add(itemModel);
            }
            #endregion

        }
       

        #endregion

        #region 事件处理
        /// <summary>
        /// 整单退货
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAllRecheckout_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling the confirmation leaves every check state unchanged.
            if (!MessageBoxHelper.ShowConfirm("确认整个订单商品全部退货？", "提示")) return;
            //按钮退货
            foreach (OrderItemModel modelItem in OrderItemModelList)
            {
                modelItem.IsChecked = true;
                // Whole-bill return sets the full original quantity and total as negative values
                // on every entry.
                modelItem.ReturnGoodsAmount = 0 - modelItem.BillOrderItemModel.f_amount.Value;
                modelItem.ReturnGoodsMoney = 0 - modelItem.BillOrderItemModel.f_total_money.Value;
            }
            // Stops here if no entries are checked.
            if (!SetRecheckoutInfoParam()) return;
            //订单退货支付
            DoRecheckOutPayment();
            // The log entry is written after the payment dialog closes, whatever its outcome.
            string message = string.Format("用户{0}对工号{1}执行账单{2}整单退货操作"
              ,
              VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name
              , VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no
              , m_CurrentBillOrderModel.CheckoutInfoModel.v_bills_no);

            //记录日志
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.RecheckoutLogType, message);
        }

        /// <summary>
        /// 商品退货所有操作必须都在商品选中的时候执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConfirmRcheckout_Click(object sender, RoutedEventArgs e)
        {
            #region 按商品列表退货
            //按按钮退货
            if (!SetRecheckoutInfoParam()) return;
            //订单退货支付
            DoRecheckOutPayment();
            string message = string.Format("用户{0}对工号{1}执行账单{2}按商品退货操作"
            ,
            VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name
            , VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no
            , m_CurrentBillOrderModel.CheckoutInfoModel.v_bills_no);

            //记录日志
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.RecheckoutLogType, message);
            #endregion
        }

        /// <summary>
        /// 退货支付并提醒商品退货内容
        /// </summary>
        private void DoRecheckOutPayment()
        {
            // Only the checked entries are passed on. The same OrderItemModel objects are shared,
            // so edits made there act on these entries.
            ItemReturmPayWindow win = new ItemReturmPayWindow();
            win.OrderItemModelList = OrderItemModelList.Where(o => o.IsChecked == true).ToList();
            win.m_CurrentBillOrderModel = m_CurrentBillOrderModel;
            win.m_MemModel = m_MemModel;
            win.ShowDialog();
            // m_IsReturnSuccess decides whether this window refreshes and closes. Otherwise it
            // stays open with the current selections.
            if (win.m_IsReturnSuccess)
            {
                m_IsRefresh = true;
                this.Close();
            }
        }

        /// <summary>
        /// 退货固定提成
        /// </summary>
        /// <param name="itemList"></param>
        private void AddCommsionRecord(List<bill_order_item> itemList)
        {
            // Commission records are looked up by the bill's display number. If none are found, no
            // reversal is written.
            string bill_no = m_CurrentBillOrderModel.OrderDataModel.v_no;

            List<emp_commission_record> List = new List<emp_commission_record>();

            List<emp_commission_record> commissionModelList = EmployeeManager.Instance.GetEommissionRecordModelListByBillNo(bill_no);
            if (commissionModelList == null || commissionModelList.Count == 0) return;
            // Records are matched to the returned items by v_guid. A record that matches several
            // items is added once for each match.
            foreach (emp_commission_record model in commissionModelList)
            {
                foreach (bill_order_item item in itemList)
                {
                    if (model.v_guid == item.v_guid)
                    {
                        List.Add(model);
                    }
                }
            }


            emp_commission_record record = null;

            foreach (emp_commission_record model in List)
            {
                record = new emp_commission_record();
                // Each reversal copies the original record and is tagged with m_OriginBillNO and
                // the current operator.
                record.v_dd_no = m_OriginBillNO;
                record.i_delete = 0;
                record.i_operation_type = model.i_operation_type;
                record.i_goods_pk = model.i_goods_pk;
                record.v_goods_name = model.v_goods_name;
                record.i_good_type = model.i_good_type;
                record.i_operator_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                record.v_operator_name = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
                record.t_create_time = DateTime.Now;
                record.v_staff_name = model.v_staff_name;
                record.v_staff_no = model.v_staff_no;
                record.i_staff_pk = model.i_staff_pk;
                record.i_commission_kind = model.i_commission_kind;
                record.i_commission_rate = model.i_commission_rate;
                record.f_commission_money = model.f_commission_money;
                record.f_commission_rate_money = model.f_commission_rate_money;
                record.v_guid = model.v_guid;
                record.i_commission_way = model.i_commission_way;

                record.i_good_type = model.i_good_type;
                record.v_duty_name = model.v_duty_name;
                record.i_duty_pk = model.i_duty_pk;
                record.i_commission_type = model.i_commission_type;
                // Quantity, total and money are negated while the unit price f_goods_money stays
                // positive; amount 2 with a total of 60 becomes -2 and -60.
                record.f_goods_amount = 0 - model.f_goods_amount;
                record.f_goods_money = model.f_goods_money;
                record.f_goods_total_money = 0 - model.f_goods_total_money;
                record.f_money = 0 - model.f_money;
                record.i_mem_pk = model.i_mem_pk;
                record.v_mem_name = model.v_mem_name;
                record.v_mem_no = model.v_mem_no;
                record.v_mem_type_name = model.v_mem_type_name;
                record.v_mem_type_no = model.v_mem_type_no;

                EmployeeManager.Instance.AddEommissionRecord(record);

                // record.pk is read only after AddEommissionRecord has been called with this
                // record.
                WebServiceManager.Instance.AddEmpCommissionRecord(record.pk);
            }
        }

        /// <summary>
        /// 设置退货订单数据
        /// </summary>
        private bool SetRecheckoutInfoParam()
        {
            // Returns false, with a message, when nothing is checked. Otherwise the return flow is
            // allowed to continue.
            SellProductInfoList.Clear();
            //拿到退货商品列表
            var ItemModelList = OrderItemModelList.Where(o => o.IsChecked == true).ToList();
            if (ItemModelList == null || ItemModelList.Count == 0)
            {
                MessageBoxHelper.ShowInfo("未选中退货商品！", "提示");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 切换商品选中状态并设置退货数量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lbImgsReturnGoods_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            OrderItemModel itemModel = null;

            // Setting SelectedItem to null at the end raises this handler again. That null pass
            // stops here.
            itemModel = lbImgsReturnGoods.SelectedItem as OrderItemModel;
            if (itemModel == null) return;

            // When the change comes from a checkbox click, the checkbox has already set the check
            // state, so the toggle is skipped.
            if (!m_IsFromSelect)
            {
                itemModel.IsChecked = !itemModel.IsChecked;
            }

            // Unchecking an item leaves its earlier return values in place. Only checked items are
            // sent for payment.
            if (itemModel.IsChecked && itemModel.BillOrderItemModel.f_amount.HasValue)
            {
                itemModel.ReturnGoodsAmount = 0 - itemModel.BillOrderItemModel.f_amount.Value;
                itemModel.ReturnGoodsMoney = 0 - itemModel.BillOrderItemModel.f_total_money.Value;
                //实收金额初始化
                itemModel.ShiShouGoodsMoney = itemModel.BillOrderItemModel.f_total_money.Value;
                // A quantity of 1 is returned in full without asking. Larger quantities open the
                // count window, which reports back through GetPackagePucharseCount.
                if (itemModel.BillOrderItemModel.f_amount.Value > 1)
                {
                    var win = new ItemReturnCountWindow();
                    //原数量
                    win.m_OldCount = itemModel.BillOrderItemModel.f_amount.Value;
                    //委托
                    win.delegateCountMethod = GetPackagePucharseCount;
                    win.ShowDialog();
                }
            }

            // Clearing the selection lets the same entry be clicked again to toggle it.
            lbImgsReturnGoods.SelectedItem = null;
        }

        /// <summary>
        /// 显示退货数量按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbtlCheckRefund_Click(object sender, RoutedEventArgs e)
        {
            var item = sender as ZenrarenCheckBox;
            if (item == null) return;
            var orderItem = item.Tag as bill_order_item;
            if (orderItem == null) return;
            //获取商品模型
            var selectItemModel = OrderItemModelList.FirstOrDefault(o => o.BillOrderItemModel == orderItem);
            if (selectItemModel != null)
            {
                // The flag is raised only around the assignment, so a selection change that fires
                // during it does not toggle the check.
                m_IsFromSelect = true;
                SelectOrderItemModel = selectItemModel;
                m_IsFromSelect = false;
            }               
        }

        /// <summary>
        /// 获取退货数量
        /// </summary>
        /// <param name="count"></param>
        private void GetPackagePucharseCount(decimal count)
        {
            if (SelectOrderItemModel != null)
            {

                // The refund is count × modified price × discount / 100. For example, 2 × 30 at
                // discount 80 gives 48, stored as -48 and shown as "￥-48.00元".
                decimal shishou = count * SelectOrderItemModel.BillOrderItemModel.f_modify_price.Value;
                //计算该商品退货的折扣金额
                shishou = shishou * (Convert.ToDecimal(SelectOrderItemModel.BillOrderItemModel.i_discount.Value) / 100);

                // Items whose status equals ORDER_STATUS are refunded at zero, whatever the count.
                if (SelectOrderItemModel.BillOrderItemModel.i_status.GetValueOrDefault() == (int)CommonEnums.CheckoutInfoStatus.ORDER_STATUS)
                {
                    shishou = 0;
                }

                SelectOrderItemModel.ReturnGoodsAmount = 0 - count;
                SelectOrderItemModel.ReturnGoodsMoney = 0 - shishou;
                SelectOrderItemModel.ShiShouGoodsMoney = shishou;
                SelectOrderItemModel.ReturnGoodsMoneyStr = "￥" + Convert.ToDecimal(0 - shishou).ToString("#0.00") + "元";
            }

        }
        #endregion



    }
}
