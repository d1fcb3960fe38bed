/*
 * Records a deposit collection or refund for a guest room in one of two modes, chosen by which
 * public field the caller sets before showing the window: TreeModel for a reserved room or
 * roomCheckingInfo for a checked-in room, with TreeModel taking precedence if both are set.
 * Window_Loaded fills the amount fields and the payment-way list, textBoxMoney_LostFocus
 * recomputes the projected balance, and TzxButtonSave_Click validates and records the entry. In
 * reserved mode the new deposit is only built in memory and left in depositModel for the caller.
 * In checked-in mode it is written through BillsManager together with the order's running deposit
 * total, and dialogResult turns true only after a successful save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using VeltaVia.Modules.StaticVariables;

using GarviTro.BLL.BaseDataManagement;

using ElmeVia.Models.Model;
using GarviTro;
using GarviTro.BLL.SystemManagement;
using VeltaVia.Views.FrontDeskViews.Checkout.Recheckout;
using GarviTro.BLL.BillsManagement;
using VeltaVia.Views.FrontDeskViews.Checkout;
using QuaviNex.Common;

namespace VeltaVia.Views.FrontDeskViews.GuestRoomWindow
{
    /// <summary>
    /// DepositWindow.xaml 的逻辑交互
    /// 押金界面
    /// </summary>
    public partial class DepositWindow : FenteTia.Template.WindowBase
    {


        /// <summary>
        /// 房间预留信息 通过预留房间 缴纳订金
        /// </summary>
        public GuestTreeViewModel TreeModel = null;
        /// <summary>
        /// 保存押金临时信息
        /// </summary>
        public DepositDataClass depositModel;
        /// <summary>
        /// Backing list for the payment-way selector, replaced from CashierWayManager each time the
        /// window loads.
        /// </summary>
        public List<base_cashier_way> cashierWayList = new List<base_cashier_way>();

        public List<base_cashier_way> CashierWayList
        {
            get
            {
                return cashierWayList;
            }

            set
            {
                // Assigning through the property rather than the field raises OnPropertyChanged,
                // so controls bound to CashierWayList see the new list.
                cashierWayList = value;
                OnPropertyChanged("CashierWayList");
            }
        }
        /// <summary>
        /// The chosen payment way; every saved deposit copies its payment type, number and name,
        /// and payment type 15 switches saving to the TzxPayManager payment windows.
        /// </summary>
        public base_cashier_way selectCashierWay;

        public base_cashier_way SelectCashierWay
        {
            get
            {
                return selectCashierWay;
            }

            set
            {
                // Set through the property so a change made in code also reaches the bound
                // selector.
                selectCashierWay = value;
                OnPropertyChanged("SelectCashierWay");
            }
        }

        /// <summary>
        /// 房间入住信息 通过入住房间 缴纳订金
        /// </summary>
        public guest_room_checking_in_info roomCheckingInfo = null;
        /// <summary>
        /// Order record reloaded from BillsManager on every checked-in save; its f_deposit_money is
        /// the remaining deposit that refunds are checked against and that each save adjusts.
        /// </summary>
        public bill_order_data m_orderDataInfo = null;

        /// <summary>
        /// Public result flag read by the caller after the window closes; it is separate from
        /// Window.DialogResult and is only set to true just before a successful save closes the
        /// window.
        /// </summary>
        public bool dialogResult = false;

        /// <summary>
        /// 构造函数
        /// </summary>
        public DepositWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Loads the payment ways before either mode fills its fields, so a default way is
            // already selected when the user saves.
            InitComboBoxData();

            if (TreeModel != null)
            {
                //房间预留状态 
                textBoxOperator.Text = PublicVariables.CurrentUser.v_name;
                // Registration time is the moment the window opens, not when the deposit is saved.
                textBoxRegistrationTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                //开房费用为房间的房费
                textBoxOpenExpenses.Text = TreeModel.GuestRoomInfoClassModel.RoomPrice.ToString();
                //订金只包结算结束时已收的订金，而不包含实际发生消费
                textBoxAdvancesReceived.Text = TreeModel.GuestRoomInfoClassModel.ReserveCollectMoney.ToString();
                // Reads back the advance text set on the line above, so this order matters; e.g.
                // 200 already collected against a 150 room price gives a balance of 50.
                textBoxBalance.Text = (textBoxAdvancesReceived.InputValue - TreeModel.GuestRoomInfoClassModel.RoomPrice).ToString();
            }
            else if (roomCheckingInfo != null)
            {
                textBoxInvoiceNumber.Text = roomCheckingInfo.v_dd_no;
                // Needs t_create_time to hold a value, because .Value on an empty nullable throws
                // InvalidOperationException.
                textBoxPreparationTime.Text = roomCheckingInfo.t_create_time.Value.ToString("yyyy-MM-dd HH:mm");
                textBoxOperator.Text = PublicVariables.CurrentUser.v_name;
                textBoxRegistrationTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                //开房费用为房间的房费
                textBoxOpenExpenses.Text = roomCheckingInfo.f_dd_money.ToString();
                // Starts at zero so an order with no deposit rows still shows a number for the
                // balance below to read.
                textBoxAdvancesReceived.Text = "0.0";
                //订金只包结算结束时已收的订金，而不包含实际发生消费
                List<bill_deposit_data> depositList = BillsManager.Instance.GetBillDepositModelList(roomCheckingInfo.v_dd_no);

                if (depositList!=null && depositList.Count>0)
                {
                    // Refunds are stored as negative amounts, so the sum is the net deposit; e.g.
                    // rows of 300, 200 and -100 show 400.0.
                    textBoxAdvancesReceived.Text = depositList.Sum(d => d.f_deposit_money).Value.ToString("0.0");
                }
                // E.g. 400.0 received against an order amount of 480 shows -80.0.
                textBoxBalance.Text = (textBoxAdvancesReceived.InputValue - textBoxOpenExpenses.InputValue).ToString("0.0");

            }

        }

        /// <summary>
        /// 初始化下拉数据
        /// </summary>
        private void InitComboBoxData()
        {
            // With an empty or null list no payment way is preselected.
            CashierWayList = CashierWayManager.Instance.GetDepositCashierWay();
            if (CashierWayList != null && CashierWayList.Count > 0)
            {
                SelectCashierWay = CashierWayList.FirstOrDefault();
            }
        }


        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Checked before the mode split, so both modes reject a blank amount.
            if (string.IsNullOrEmpty(textBoxMoney.Text))
            {
                MessageBoxHelper.Show("押金金额不能为空！", "操作提示");
                return;
            }
            if (TreeModel != null)
            {

                // A reserved room only accepts collection; refunds are refused here, and a zero or
                // negative amount is refused too.
                if (RadioButtonsCollectDeposit.IsChecked.GetValueOrDefault())
                {
                    if (textBoxMoney.InputValue <= 0)
                    {
                        MessageBoxHelper.Show("收取押金金额不能为:0！", "操作提示");
                        return;
                    }
                }
                else
                {
                    MessageBoxHelper.Show("预留房间只能收取押金", "操作提示");
                    return;
                    
                }
                
                // Reserved-mode result is only assembled here; nothing is written to storage by
                // this window, so the caller must persist depositModel when dialogResult is true.
                depositModel = new DepositDataClass();
                depositModel.RoomPk = TreeModel.Pk;
                depositModel.ZjNo = TreeModel.No;

                depositModel.DepositModel = new bill_deposit_data();
                if (RadioButtonsCollectDeposit.IsChecked.GetValueOrDefault())
                {
                    depositModel.DepositModel.f_deposit_money = textBoxMoney.InputValue;
                }
                else
                {
                    depositModel.DepositModel.f_deposit_money = -textBoxMoney.InputValue;
                }
                depositModel.DepositModel.i_type = 0;
                depositModel.DepositModel.i_operater_pk = PublicVariables.CurrentUser.pk;
                depositModel.DepositModel.i_deposit_payment_type = SelectCashierWay.i_payment_type;
                depositModel.DepositModel.v_cashier_way_no = SelectCashierWay.v_no;
                depositModel.DepositModel.v_cashier_way_name = SelectCashierWay.v_payment_way;
                depositModel.DepositModel.v_operater = PublicVariables.CurrentUser.v_name;
                depositModel.DepositModel.t_create_time = System.DateTime.Now;

                // Shift fields stay unset when no shift is open.
                if (PublicVariables.CurrentShiftModel != null)
                {
                    depositModel.DepositModel.i_shift_pk = PublicVariables.CurrentShiftModel.pk;
                    depositModel.DepositModel.v_shift_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
                }

                depositModel.DepositModel.v_remark = txtRemark.Text;
                // Adds the new deposit to the in-memory reserved total, e.g. 200 + 100 = 300.
                TreeModel.GuestRoomInfoClassModel.ReserveCollectMoney = TreeModel.GuestRoomInfoClassModel.ReserveCollectMoney + depositModel.DepositModel.f_deposit_money.Value;
                // Balance comes from the box as last computed by Window_Loaded or
                // textBoxMoney_LostFocus, not from the total updated above.
                TreeModel.GuestRoomInfoClassModel.Balance = textBoxBalance.InputValue;
                dialogResult = true;

                this.Close();
            }
            else if (roomCheckingInfo != null)
            {
                // Reloaded here rather than at load time so the refund limit below uses the
                // current remaining deposit.
                m_orderDataInfo = BillsManager.Instance.GetBillOrderDataModel(roomCheckingInfo.v_dd_no);
                if (m_orderDataInfo == null)
                {
                    MessageBoxHelper.Show("未查询到结算单！", "操作提示");
                    return;
                }
                decimal returnMoney = 0;

                if (RadioButtonsRetreatDeposit.IsChecked.GetValueOrDefault())
                {
                    // Outside payment type 15 a refund needs a non-zero amount; with type 15 the
                    // amount may be blank because the refund window supplies it. With no payment
                    // way selected this check is skipped.
                    if ((string.IsNullOrEmpty(textBoxMoney.Text.Trim()) || textBoxMoney.InputValue == 0) && SelectCashierWay != null && SelectCashierWay.i_payment_type != 15)
                    {
                        MessageBoxHelper.Show("退押金金额不能为:0或空！", "操作提示");
                        return;
                    }


                    // E.g. 300 remaining on the order and 350 entered is refused; the limit is not
                    // applied for payment type 15.
                    if (textBoxMoney.InputValue > m_orderDataInfo.f_deposit_money && SelectCashierWay != null && SelectCashierWay.i_payment_type != 15)
                    {
                        MessageBoxHelper.Show("退押金金额不能大于剩余订金金额！", "操作提示");
                        return;
                    }
                    // If initTzxReturnPayForm gives null, no refund is recorded and the dialog stays
                    // open.
                    if (SelectCashierWay != null && SelectCashierWay.i_payment_type == 15)
                    {
                        TZXReturnPayWindow payWindStatus = Modules.TzxPayManager.TzxPayManager.Instance.initTzxReturnPayForm(m_orderDataInfo.v_no);
                        if (payWindStatus == null)
                        {
                            return;
                        }

                        if (payWindStatus != null)
                        {
                            // The new bill number is derived from the current time through
                            // ToolsFunction.timeToTimeStamp.
                            string currentBillsNo = ToolsFunction.timeToTimeStamp(DateTime.Now);
                            // Offers the whole remaining deposit to the refund window, not the
                            // typed amount.
                            payWindStatus.m_payMoney = m_orderDataInfo.f_deposit_money.Value;
                            payWindStatus.currentBillsNo = currentBillsNo;
                            payWindStatus.returnBillsNo = m_orderDataInfo.v_no;
                            payWindStatus.returnBillsReserveNo = m_orderDataInfo.v_reserve_no;
                            payWindStatus.ShowDialog();
                            // A failed or cancelled refund leaves everything unrecorded and the
                            // dialog open.
                            if (!payWindStatus.isPaySuccess)
                            {
                                return;
                            }
                            // The amount actually refunded by the window, used below in place of
                            // the typed amount when positive.
                            returnMoney = payWindStatus.returnPayMoney;
                        }
                    }

                }
                else
                {
                    // Collection needs a positive amount whatever the payment way.
                    if (string.IsNullOrEmpty(textBoxMoney.Text.Trim()) || textBoxMoney.InputValue <= 0)
                    {
                        MessageBoxHelper.Show("退押金金额不能为:0或空！", "操作提示");
                        return;
                    }
                    if (SelectCashierWay != null && SelectCashierWay.i_payment_type == 15)
                    {
                        //弹出被扫窗口
                        TZXPayWindow payWindStatus = Modules.TzxPayManager.TzxPayManager.Instance.initTzxPayWindow();
                        if (payWindStatus == null)
                        {
                            return;
                        }
                        payWindStatus.m_payMoney = textBoxMoney.InputValue;
                        // Tells the payment window it is taking a deposit rather than a checkout
                        // payment; it charges the typed amount against the order number.
                        payWindStatus.m_InCheckout = false;
                        payWindStatus.currentBillsNo = m_orderDataInfo.v_no;
                        payWindStatus.Owner = this;
                        payWindStatus.ShowDialog();
                        // Nothing is recorded unless the payment window reports success.
                        if (!payWindStatus.isPaySuccess)
                        {
                            return;
                        }
                    }


                }
                bill_deposit_data model = new bill_deposit_data();
                if (RadioButtonsCollectDeposit.IsChecked.GetValueOrDefault())
                {
                    model.f_deposit_money = textBoxMoney.InputValue;
                }
                else
                {
                    // Refunds are stored negative so sums over deposit rows net out; a positive
                    // returnMoney from the type 15 refund window overrides the typed amount, e.g.
                    // typed 100 and refunded 80 store -80.
                    model.f_deposit_money = -textBoxMoney.InputValue;
                    if (returnMoney > 0)
                    {
                        model.f_deposit_money = -returnMoney;

                    }
                }
                model.v_dd_no = m_orderDataInfo.v_no;
                // Unlike the validation above, these lines read SelectCashierWay without a null
                // check, so a payment way must be selected to get this far.
                model.i_deposit_payment_type = SelectCashierWay.i_payment_type;
                model.v_cashier_way_no = SelectCashierWay.v_no;
                model.v_cashier_way_name = SelectCashierWay.v_payment_way;
                model.i_operater_pk = PublicVariables.CurrentUser.pk;
                model.t_create_time = System.DateTime.Now;
                model.v_operater = PublicVariables.CurrentUser.v_name;

                if (PublicVariables.CurrentShiftModel != null)
                {
                    model.i_shift_pk = PublicVariables.CurrentShiftModel.pk;
                    model.v_shift_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
                }
                // Both modes write i_type as 0.
                model.i_type = 0;
                model.v_remark = txtRemark.Text;
                // The deposit row is added first and the order total updated second, as two
                // separate BillsManager calls.
                BillsManager.Instance.AddBillDeposit(model);
                // Signed amount keeps the remaining deposit current, e.g. 300 + (-80) = 220.
                m_orderDataInfo.f_deposit_money = m_orderDataInfo.f_deposit_money + model.f_deposit_money;
                BillsManager.Instance.UpdateBillOrderData(m_orderDataInfo);

                // Updates the displayed advance by the typed amount just before the window closes.
                if (RadioButtonsCollectDeposit.IsChecked.GetValueOrDefault())
                {
                    textBoxAdvancesReceived.Text = (textBoxAdvancesReceived.InputValue + textBoxMoney.InputValue).ToString("0.0");
                }
                else
                {
                    textBoxAdvancesReceived.Text = (textBoxAdvancesReceived.InputValue - textBoxMoney.InputValue).ToString("0.0");
                }

                dialogResult = true;
                this.Close();
            }

        }


        /// <summary>
        /// 计算余额
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxMoney_LostFocus(object sender, RoutedEventArgs e)
        {
            // Shows a message and returns focus to the amount box when it is blank, so the balance
            // stays as it was.
            if (string.IsNullOrEmpty(textBoxMoney.Text))
            {
                MessageBoxHelper.Show("订金金额不能为空！", "操作提示");
                textBoxMoney.Focus();
                return;
            }
            decimal tempMoney = 0;
            if (RadioButtonsCollectDeposit.IsChecked.GetValueOrDefault())
            {
                // Projected balance is received plus new amount minus open expenses, e.g. 500 +
                // 100 - 480 = 120.
                tempMoney = textBoxAdvancesReceived.InputValue + textBoxMoney.InputValue;
                textBoxBalance.Text = (tempMoney - textBoxOpenExpenses.InputValue).ToString();
            }
            else
            {
                // For a refund the amount is subtracted instead, e.g. 500 - 100 - 480 = -80.0.
                tempMoney = textBoxAdvancesReceived.InputValue - textBoxMoney.InputValue;
                textBoxBalance.Text = (tempMoney - textBoxOpenExpenses.InputValue).ToString("0.0");
            }

        }


        /// <summary>
        /// 计算余额
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButtonsCollectDeposit_Click(object sender, RoutedEventArgs e)
        {
            // Reuses the LostFocus handler, which ignores its arguments, so switching between
            // collect and refund recomputes the balance at once; with a blank amount it also shows
            // the empty-amount message.
            textBoxMoney_LostFocus(null, null);
        }


        /// <summary>
        /// 打印单据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxPrintDeposit_Click(object sender, RoutedEventArgs e)
        {
            // Printing works only for a checked-in room; a reserved room gets a message instead.
            if (roomCheckingInfo != null)
            {
                // Each lookup below stops with its own message, so the deposit rows, the order and
                // the room must all exist before anything is printed.
                List<bill_deposit_data> depositList = BillsManager.Instance.GetBillDepositList(roomCheckingInfo.v_dd_no);
                if (depositList == null || depositList.Count == 0)
                {
                    MessageBoxHelper.Show("未查询到相关押金信息！", "操作提示");
                    return;
                }
                sys_shop_reg_info sf = SoftShopManagement.Instance.GetShopInfoModel();

                bill_order_data order = BillsManager.Instance.GetBillOrderDataModel(roomCheckingInfo.v_dd_no);
                if (order == null)
                {
                    MessageBoxHelper.Show("未查询到账单相关！", "操作提示");
                    return;
                }
                // i_room_pk must hold a value, because .Value on an empty nullable throws
                // InvalidOperationException.
                base_room_Info room = RoomInfoManager.Instance.GetRoomInfoModel(roomCheckingInfo.i_room_pk.Value);
                if (room == null)
                {
                    MessageBoxHelper.Show("获取房间信息失败！", "操作提示");
                    return;
                }
                // Room, shop, order and deposit rows are serialized together as one JSON object,
                // with printModel fixed at 1, and that text is the only input passed to the print
                // manager.
                var niceJson = new { base_room_Info = room, printModel = 1, shop_reg_info = sf, order_data = order, deposit_data = depositList };
                ElmeVia.Modules.PrintManagerHelper.PrintManager.MakeUpForPrint(JsonHelper.ToJson(niceJson));
            }
            else if (TreeModel != null)
            {
                MessageBoxHelper.Show("未入住无法打印！", "操作提示");
            }

        }

    }
}
