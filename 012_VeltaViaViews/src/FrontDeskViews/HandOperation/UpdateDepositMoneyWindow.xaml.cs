/*
 * Opens a dialog that records a deposit collection or a deposit refund against the current order
 * of a room or hand, prints a slip and logs the change. Window_Loaded finds the order from
 * whichever info model the reception pattern selects, fills the deposit cashier ways and, when
 * IsCheckRefundDeposit is set, forces refund mode. It also pre-selects the cashier way that holds
 * the largest net deposit. The radio buttons relabel the form and cap the amount field through the
 * SelectionChangedEventArgs overload of RadioButtonsChecked. InitSaveUpdateDeposit validates the
 * input, runs the payment, verification or return windows only for payment type
 * VerifyCodePaymentType, then writes a signed deposit record and adds it to the order's running
 * deposit. Callers read IsFlag and DepositData after the window closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using FenteTia.Template;
using GarviTro;
using GarviTro.Common;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.SystemManagement;
using QuaviNex.Common;
using ElmeVia.Modules.LogManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.WebManager;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Modules.RoomManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.TzxPayManager;
using VeltaVia.Views.FrontDeskViews.Checkout;
using VeltaVia.Views.FrontDeskViews.Checkout.Recheckout;
using StaticVariables = VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.HandOperation
{
    /// <summary>
    /// 添加押金或退押金窗口
    /// </summary>
    public partial class UpdateDepositMoneyWindow : WindowBase
    {
        /// <summary>
        /// 验证码支付类型
        /// </summary>
        private const int VerifyCodePaymentType = 15;

        /// <summary>
        /// Backing list for CashierWayList; set through the property so the bound combo box is told
        /// about the change.
        /// </summary>
        private List<base_cashier_way> cashierWayList;

        /// <summary>
        /// Backing field for SelectCashierWay; writing it directly skips the change notification
        /// the binding relies on.
        /// </summary>
        public base_cashier_way selectCashierWay;

        /// <summary>
        /// 收付款方式
        /// </summary>
        public List<base_cashier_way> CashierWayList
        {
            get => cashierWayList;
            // Replacing the list raises OnPropertyChanged, so the combo box rebinds when
            // Window_Loaded loads the deposit cashier ways.
            set
            {
                cashierWayList = value;
                OnPropertyChanged(nameof(CashierWayList));
            }
        }

        /// <summary>
        /// 当前选择的收款方式
        /// </summary>
        public base_cashier_way SelectCashierWay
        {
            get => selectCashierWay;
            // Raises a change notification so bindings on the selected way update;
            // InitSaveUpdateDeposit reads this property rather than the combo box.
            set
            {
                selectCashierWay = value;
                OnPropertyChanged(nameof(SelectCashierWay));
            }
        }

        /// <summary>
        /// 钟点房信息模型
        /// </summary>
        public base_hand_info handInforModel { get; set; }

        /// <summary>
        /// 包房信息模型
        /// </summary>
        public base_room_Info roomInforModel { get; set; }

        /// <summary>
        /// 当前订单模型
        /// </summary>
        private bill_order_data currentOrderModel = null;

        /// <summary>
        /// 房间原始押金
        /// </summary>
        private decimal originalDepositMoney = 0;

        /// <summary>
        /// 是否操作
        /// </summary>
        public bool IsFlag = false;

        /// <summary>
        /// 是否设置退押金，为真则直接设置为退押金操作
        /// </summary>
        public bool IsCheckRefundDeposit = false;

        /// <summary>
        /// 返回结果
        /// </summary>
        public bill_deposit_data DepositData = null;

        /// <summary>
        /// 构造方法
        /// </summary>
        public UpdateDepositMoneyWindow()
        {
            // Created before InitializeComponent so that bindings never start against a null list.
            cashierWayList = new List<base_cashier_way>();
            InitializeComponent();
            // The window is its own DataContext, so the XAML binds straight to CashierWayList and
            // SelectCashierWay.
            this.DataContext = this;
        }

        /// <summary>
        /// Pressing Enter anywhere in the window runs the same save path as the save button.
        /// </summary>
        private void UpdateDepositMoneyWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                InitSaveUpdateDeposit();
            }
        }

        /// <summary>
        /// 窗口加载
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The handlers are attached here, in Loaded, so the forced refund selection just below
            // already raises RadioButtonsRetreatDeposit_Checked.
            RadioButtonsRetreatDeposit.Checked += RadioButtonsRetreatDeposit_Checked;
            RadioButtonsCollectDeposit.Checked += RadioButtonsCollectDeposit_Checked;
            // In forced refund mode collecting is disabled, so the user cannot switch back to
            // taking a deposit.
            if (IsCheckRefundDeposit)
            {
                RadioButtonsCollectDeposit.IsEnabled = false;
                RadioButtonsRetreatDeposit.IsChecked = true;
            }
            // HourPattern works from roomInforModel and every other pattern from handInforModel;
            // the chosen model supplies the number and order shown and the order that is loaded.
            switch (StaticVariables.PublicVariables.CurrentReceptionPattern)
            {
                case PublicVariables.RoomHandPattern.HourPattern:
                    {
                        if (roomInforModel == null)
                        {
                            // Returning here skips the rest of loading, so currentOrderModel stays
                            // null and a later save stops at the null-order check with a save
                            // failure.
                            MessageBoxHelper.ShowErrorMessage(Constants.Failure_EmptyRoomInforModel, Constants.REMIND);
                            return;
                        }
                        else
                        {
                            labHandOrRoom.Content = Constants.RoomNoLable;
                            txtHandNo.Text = roomInforModel.v_no;
                            txtBillNo.Text = roomInforModel.v_dd_no;
                            currentOrderModel = BillsManager.Instance.GetBillOrderDataModel(roomInforModel.v_dd_no);
                        }
                    }
                    break;
                default:
                    {
                        if (handInforModel == null)
                        {
                            MessageBoxHelper.ShowErrorMessage(Constants.Failure_EmptyHandInforModel, Constants.REMIND);
                            return;
                        }
                        else
                        {
                            labHandOrRoom.Content = Constants.HandNoLable;
                            txtHandNo.Text = handInforModel.v_no;
                            txtBillNo.Text = handInforModel.v_dd_no;
                            currentOrderModel = BillsManager.Instance.GetBillOrderDataModel(handInforModel.v_dd_no);
                        }
                    }
                    break;
            }
            //押金
            txtUpdateDepositMoney.Focus();
            // Only deposit-capable cashier ways are offered, and the first one becomes the default
            // selection.
            CashierWayList = CashierWayManager.Instance.GetDepositCashierWay();
            if (CashierWayList != null && CashierWayList.Count > 0)
            {
                SelectCashierWay = CashierWayList.FirstOrDefault();
            }
            if (currentOrderModel != null)
            {
                // Keeps the deposit as it was on opening so the save log can report the value
                // before the change.
                originalDepositMoney = currentOrderModel.f_deposit_money.Value;
                txtHandDeposit.Text = originalDepositMoney.ToString("0.00");
            }
            //退押金
            if (IsCheckRefundDeposit && currentOrderModel != null)
            {
                // Refund pre-fill: loads every deposit record of the order so the cashier way
                // holding the most money can be chosen.
                List<bill_deposit_data> dbModelList = BillsManager.Instance.GetBillDepositList(currentOrderModel.v_no);
                if (dbModelList != null && dbModelList.Count > 0)
                {
                    //消费的是 正数
                    List<DepositDataModel> listModel = dbModelList.GroupBy(x => x.v_cashier_way_no).Select(g =>
                        new DepositDataModel()
                        {
                            wayNo = g.Key,
                            depositMoney = g.ToList().Sum(a => a.f_deposit_money.Value),
                        }).ToList();
                    // Records are grouped by cashier way and summed, with refunds counting as
                    // negatives; e.g. cash 200, card 100 and cash -50 give cash 150 and card 100,
                    // so cash is picked.
                    if (listModel != null && listModel.Count > 0)
                    {
                        DepositDataModel model = listModel.OrderByDescending(x => x.depositMoney).FirstOrDefault();
                        if (model != null)
                        {
                            // The way is matched by v_no against the deposit cashier ways; with no
                            // match the combo box selection is set to null.
                            base_cashier_way tempWay = CashierWayList.FirstOrDefault(w => w.v_no == model.wayNo);
                            TzxComboBoxCashierWay.SelectedItem = tempWay;
                        }
                    }
                }

                // The refund amount starts at the order's whole current deposit.
                txtUpdateDepositMoney.Text = currentOrderModel.f_deposit_money.Value.ToString("0.00");
            }
        }

        /// <summary>
        /// 收取押金
        /// </summary>
        private void RadioButtonsCollectDeposit_Checked(object sender, RoutedEventArgs e)
        {
            // Relabels the payment-type and amount fields for collecting, then recomputes the
            // amount limit; null, null binds to the SelectionChangedEventArgs overload because
            // null cannot convert to bool.
            labPayType.Content = Constants.CollectPayType;
            labDepositMoney.Content = Constants.CollectDepositMoney;
            RadioButtonsChecked(null, null);
        }

        /// <summary>
        /// 退押金
        /// </summary>
        private void RadioButtonsRetreatDeposit_Checked(object sender, RoutedEventArgs e)
        {
            // Relabels the fields for a refund and recomputes the amount limit from the order's
            // recorded deposits.
            labPayType.Content = Constants.ReturnPayType;
            labDepositMoney.Content = Constants.ReturnDepositMoney;
            RadioButtonsChecked(null, null);
        }

        private void tzxButtonCancel_Click()
        {
        }

        /// <summary>
        /// 保存
        /// </summary>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // The save button and the Enter key share this save path.
            InitSaveUpdateDeposit();
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        private void InitSaveUpdateDeposit()
        {
            //非空验证
            if (SelectCashierWay == null)
            {
                // A cashier way is required before any amount checks, since every later branch
                // reads its payment type.
                MessageBoxHelper.ShowErrorMessage(Constants.Failure_InputCashierWay, Constants.REMIND);
                return;
            }
            // An empty amount is accepted only for a refund through VerifyCodePaymentType;
            // collecting always needs an amount.
            if (string.IsNullOrEmpty(txtUpdateDepositMoney.Text.Trim()) && (RadioButtonsCollectDeposit.IsChecked.GetValueOrDefault() || SelectCashierWay.i_payment_type.GetValueOrDefault() != VerifyCodePaymentType))
            {
                MessageBoxHelper.ShowErrorMessage(Constants.Failure_ValidateDepositMoney, Constants.REMIND);
                return;
            }
            // A zero amount is rejected unless the way is VerifyCodePaymentType; in that refund
            // case the later check in the refund branch still rejects zero.
            if (txtUpdateDepositMoney.InputValue == 0 && (SelectCashierWay.i_payment_type.GetValueOrDefault() != VerifyCodePaymentType))
            {
                MessageBoxHelper.ShowErrorMessage(Constants.Failure_ValidateDepositMoneyNotZero, Constants.REMIND);
                return;
            }
            // Without a loaded order there is nothing to attach the deposit to.
            if (currentOrderModel == null)
            {
                MessageBoxHelper.ShowErrorMessage(Constants.Failure_SaveFailure, Constants.REMIND);
                return;
            }
            // A refund may not exceed the order's current deposit, e.g. 300 held blocks a refund
            // of 350; VerifyCodePaymentType refunds skip this check.
            if (RadioButtonsRetreatDeposit.IsChecked.GetValueOrDefault() && txtUpdateDepositMoney.InputValue > currentOrderModel.f_deposit_money && SelectCashierWay.i_payment_type.GetValueOrDefault() != VerifyCodePaymentType)
            {
                MessageBoxHelper.ShowErrorMessage(Constants.Failure_ValidateRefundDepositMoney, Constants.REMIND);
                return;
            }
            //选择的是储值方式
            decimal returnPayMoney = 0;
            // The window is disabled while payment dialogs are open and re-enabled on each path
            // that cancels back to it.
            this.IsEnabled = false;
            List<TZXReturnPayWindow.PayOrderModel> orderModelList = null;
            // Collecting through VerifyCodePaymentType first takes the money in the pay window;
            // only a successful payment goes on to record the deposit.
            if (RadioButtonsCollectDeposit.IsChecked.GetValueOrDefault() && SelectCashierWay.i_payment_type.GetValueOrDefault() == VerifyCodePaymentType)
            {
                TZXPayWindow f_PayWindow = TzxPayManager.Instance.initTzxPayWindow();
                if (f_PayWindow == null)
                {
                    return;
                }
                f_PayWindow.m_payMoney = txtUpdateDepositMoney.InputValue;
                // The pay window is told it is not part of checkout and is tied to this order
                // number.
                f_PayWindow.m_InCheckout = false;
                f_PayWindow.currentBillsNo = currentOrderModel.v_no;
                f_PayWindow.Owner = this;
                f_PayWindow.ShowDialog();
                // A failed or cancelled payment leaves no deposit record and returns control to
                // the form.
                if (!f_PayWindow.isPaySuccess)
                {
                    this.IsEnabled = true;
                    return;
                }
            }
            else
            {
                //退钱
                if (RadioButtonsCollectDeposit.IsChecked == false && SelectCashierWay.i_payment_type.GetValueOrDefault() == VerifyCodePaymentType)
                {
                    // A refund through this way must be positive, which covers the empty or zero
                    // amount the earlier checks let through.
                    if (txtUpdateDepositMoney.InputValue <= decimal.Zero)
                    {
                        this.IsEnabled = true;
                        MessageBoxHelper.ShowErrorMessage(Constants.Failure_ValidateRefundDepositMoneyZero, Constants.REMIND);
                        return;
                    }
                    //验证码支付
                    if (IsCheckRefundDeposit)
                    {
                        TzxPayVerificationCodeWindow vcWindow = new TzxPayVerificationCodeWindow();
                        vcWindow.depositMoney = txtUpdateDepositMoney.InputValue;
                        vcWindow.ddno = currentOrderModel.v_no;
                        vcWindow.Owner = this;
                        vcWindow.ShowDialog();
                        if (!vcWindow.IsFlag)
                        {
                            this.IsEnabled = true;
                            return;
                        }
                    }
                    // The return window is built for the original order; a null result aborts the
                    // save.
                    TZXReturnPayWindow f_ReturnPayWindow = TzxPayManager.Instance.initTzxReturnPayForm(currentOrderModel.v_no);
                    if (f_ReturnPayWindow == null)
                    {
                        this.IsEnabled = true;
                        return;
                    }
                    if (f_ReturnPayWindow != null)
                    {
                        // A fresh serial number from the current time identifies the return
                        // transaction, while returnBillsNo points back to the original order.
                        var newCode = ToolsFunction.timeToTimeStamp(DateTime.Now);
                        f_ReturnPayWindow.m_payMoney = txtUpdateDepositMoney.InputValue;
                        //设置流水号
                        f_ReturnPayWindow.currentBillsNo = newCode;
                        f_ReturnPayWindow.returnBillsNo = currentOrderModel.v_no;
                        f_ReturnPayWindow.returnInputMoney = txtUpdateDepositMoney.InputValue;
                        // Shown without an owner, unlike the pay and verification windows.
                        f_ReturnPayWindow.ShowDialog();
                        if (!f_ReturnPayWindow.isPaySuccess)
                        {
                            this.IsEnabled = true;
                            return;
                        }
                        returnPayMoney = f_ReturnPayWindow.returnPayMoney;
                        // The returned order list gives the amounts actually paid back and
                        // overrides the typed refund amount below.
                        orderModelList = f_ReturnPayWindow.orderModelList;
                    }
                }

            }
            //添加押金
            bill_deposit_data model = new bill_deposit_data();
            // Collections store the amount as positive and refunds as negative, so summing an
            // order's records gives its net deposit.
            model.i_type = 0;
            if (RadioButtonsCollectDeposit.IsChecked.GetValueOrDefault())
            {
                model.f_deposit_money = txtUpdateDepositMoney.InputValue;
            }
            else
            {
                model.i_start = 1;
                // Refunds are negated, e.g. typing 100 stores -100; i_start is set to 1 only on
                // refunds.
                model.f_deposit_money = (-txtUpdateDepositMoney.InputValue);
                if (orderModelList != null && orderModelList.Count > 0)
                {
                    //这里的钱是负数，说明是退款
                    model.f_deposit_money = -orderModelList.Sum(e => e.PayMoney.ConvertStringToDecimal());
                    model.i_type = 0;
                }
            }
            model.v_dd_no = currentOrderModel.v_no;
            // The record keeps the payment type, so later refund limits can separate
            // VerifyCodePaymentType deposits from the rest.
            model.i_deposit_payment_type = SelectCashierWay.i_payment_type;
            model.v_cashier_way_no = this.SelectCashierWay.v_no;
            model.v_cashier_way_name = this.SelectCashierWay.v_payment_way;
            model.i_operater_pk = StaticVariables.PublicVariables.CurrentUser.pk;
            model.t_create_time = DateTime.Now;
            model.v_operater = StaticVariables.PublicVariables.CurrentUser.v_name;
            // Shift details are filled only when a shift is open; otherwise they stay unset.
            if (StaticVariables.PublicVariables.CurrentShiftModel != null)
            {
                model.i_shift_pk = StaticVariables.PublicVariables.CurrentShiftModel.pk;
                model.v_shift_name = StaticVariables.PublicVariables.CurrentShiftModel.v_jiaoban_name;
            }

            model.v_remark = txtRemark.Text;

            // The record is written first, then the order is re-read and its stored deposit is
            // increased by the signed amount.
            BillsManager.Instance.AddBillDeposit(model);

            bill_order_data returnOrderData = BillsManager.Instance.GetBillOrderDataModel(currentOrderModel.v_no);
            if (returnOrderData != null)
            {
                // The order deposit moves by the signed amount, e.g. 300 plus a -100 refund gives
                // 200.
                returnOrderData.f_deposit_money = returnOrderData.f_deposit_money + model.f_deposit_money;
                BillsManager.Instance.UpdateBillOrderData(returnOrderData);
            }
            // Shop details go into the print payload with the deposit record and the updated
            // order.
            var model1 = SoftShopManagement.Instance.GetShopInfoModel();

            // A hand model wins when both are set; the two payloads differ only in the key and
            // object that identify the hand or room.
            if (handInforModel != null)
            {
                var printParameter = new Dictionary<string, object>();
                printParameter.Add("handInfoModel", handInforModel);
                printParameter.Add("depositModel", model);
                printParameter.Add("ShopModel", model1);
                printParameter.Add("orderModel", returnOrderData);

                PrintManager.UpdateDepositPrint(JsonHelper.ToJson(printParameter));
            }
            else if (roomInforModel != null)
            {
                var printParameter = new Dictionary<string, object>();
                printParameter.Add("roomInforModel", roomInforModel);
                printParameter.Add("depositModel", model);
                printParameter.Add("ShopModel", model1);
                printParameter.Add("orderModel", returnOrderData);
                PrintManager.UpdateDepositPrint(JsonHelper.ToJson(printParameter));
                //报警退钱须删除报警信息
                if (roomInforModel.i_czkz_type.GetValueOrDefault() == 2 && returnOrderData.f_deposit_money > returnOrderData.f_money)
                {
                    ElmeVia.Modules.RulesManager.PaymentRuleRemindManager.Instance.deleteRemindTable(returnOrderData.v_no);
                    TableInfoManager.deleteRemindTableFromList(returnOrderData.v_no);
                }
            }
            // Builds the labelled room or hand number used only in the log message.
            var roomNo = "";
            if (roomInforModel != null)
            {
                roomNo = Constants.RoomNoLable + roomInforModel.v_no;
            }
            else if (handInforModel != null)
            {
                roomNo = Constants.HandNoLable + handInforModel.v_no;
            }
            // Pushes the updated order to the web service by its number.
            WebServiceManager.Instance.UpdateOrderInfo(returnOrderData.v_no);

            //日志
            var loggerMsg = string.Format(Constants.AddUpdateDeposit,
                StaticVariables.PublicVariables.CurrentUser.v_name,
                StaticVariables.PublicVariables.CurrentUser.v_no,
                originalDepositMoney,
                txtUpdateDepositMoney.InputValue,
                returnOrderData.v_no,
                roomNo
                );
            SystemLogger.InsertLoggerToSystem(nameof(Constants.UpdateDepositMoney), loggerMsg, 0);

            // Callers read IsFlag and DepositData after the dialog closes to learn that a deposit
            // was saved and what was stored.
            IsFlag = true;
            DepositData = model;
            this.Close();
        }

        /// <summary>
        /// 选择方式
        /// </summary>
        /// <param name="isCheck"></param>
        private void RadioButtonsChecked(bool isCheck)
        {
            // False does nothing; true records the collection or refund at once, with none of the
            // validation or payment windows of InitSaveUpdateDeposit.
            if (isCheck == false)
            {
                return;
            }
            var model = new bill_deposit_data();
            model.i_type = 0;
            if (RadioButtonsCollectDeposit.IsChecked.GetValueOrDefault())
            {
                model.f_deposit_money = txtUpdateDepositMoney.InputValue;
            }
            else
            {
                model.i_start = 1;
                // Same sign rule as the main save: refunds are stored as the negated typed amount.
                model.f_deposit_money = (-txtUpdateDepositMoney.InputValue);
            }
            model.v_dd_no = currentOrderModel.v_no;
            model.i_deposit_payment_type = SelectCashierWay.i_payment_type;
            model.v_cashier_way_name = this.SelectCashierWay.v_payment_way;
            model.v_cashier_way_no = this.SelectCashierWay.v_no;
            model.i_operater_pk = StaticVariables.PublicVariables.CurrentUser.pk;
            model.t_create_time = DateTime.Now;
            model.v_operater = StaticVariables.PublicVariables.CurrentUser.v_name;
            if (StaticVariables.PublicVariables.CurrentShiftModel != null)
            {
                model.i_shift_pk = StaticVariables.PublicVariables.CurrentShiftModel.pk;
                model.v_shift_name = StaticVariables.PublicVariables.CurrentShiftModel.v_jiaoban_name;
            }

            model.v_remark = txtRemark.Text;

            // Written like the main save, then the re-read order's deposit is adjusted by the
            // signed amount.
            BillsManager.Instance.AddBillDeposit(model);

            bill_order_data returnOrderData = BillsManager.Instance.GetBillOrderDataModel(currentOrderModel.v_no);
            if (returnOrderData != null)
            {
                returnOrderData.f_deposit_money = returnOrderData.f_deposit_money + model.f_deposit_money;
                BillsManager.Instance.UpdateBillOrderData(returnOrderData);
            }
            var model1 = SoftShopManagement.Instance.GetShopInfoModel();

            // Prints the same deposit slip payload as the main save, but removes no reminder entry
            // and makes no web service update.
            if (handInforModel != null)
            {
                var printParameter = new Dictionary<string, object>();
                printParameter.Add("handInfoModel", handInforModel);
                printParameter.Add("depositModel", model);
                printParameter.Add("ShopModel", model1);
                printParameter.Add("orderModel", returnOrderData);

                PrintManager.UpdateDepositPrint(JsonHelper.ToJson(printParameter));
            }
            else if (roomInforModel != null)
            {
                var printParameter = new Dictionary<string, object>();
                printParameter.Add("roomInforModel", roomInforModel);
                printParameter.Add("depositModel", model);
                printParameter.Add("ShopModel", model1);
                printParameter.Add("orderModel", returnOrderData);
                PrintManager.UpdateDepositPrint(JsonHelper.ToJson(printParameter));
            }

            //日志
            var loggerMsg = string.Format(Constants.AddDeposit,
                StaticVariables.PublicVariables.CurrentUser.v_name,
                StaticVariables.PublicVariables.CurrentUser.v_no,
                originalDepositMoney,
                txtUpdateDepositMoney.InputValue
                );
            SystemLogger.InsertLoggerToSystem(nameof(Constants.UpdateDepositMoney), loggerMsg, 0);

            IsFlag = true;
            DepositData = model;
            this.Close();
        }

        private void RadioButtonsCollectDeposit_Checked_1(object sender, RoutedEventArgs e)
        {
            // The tip text is hidden while collecting and shown for any other state of the collect
            // button.
            if (RadioButtonsCollectDeposit.IsChecked.GetValueOrDefault())
            {
                TextBlockTips.Visibility = Visibility.Hidden;
            }
            else
            {
                TextBlockTips.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 补发优惠
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SuppFavourableClick(object sender, RoutedEventArgs e)
        {
            // Reprints every deposit record of the order as a make-up slip, only when a printer
            // name is configured; without one the click does nothing.
            var ShopModel = SoftShopManagement.Instance.GetShopInfoModel();//获取门店信息
            var depositPrintName = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_printer_name);
            if (!string.IsNullOrEmpty(depositPrintName))
            {
                List<Depositdata> returnData = new List<Depositdata>();
                if (currentOrderModel == null)
                {
                    MessageBoxHelper.ShowErrorMessage(Constants.Return_Empty, Constants.REMIND);
                }
                else
                {
                    // Each record is wrapped with its cashier way name as the type shown on the
                    // slip.
                    List<bill_deposit_data> Models = BillsManager.Instance.GetBillDepositModelList(currentOrderModel.v_no);
                    if (Models != null && Models.Count > 0)
                    {
                        foreach (var item in Models)
                        {
                            Depositdata returnInfo = new Depositdata();
                            returnInfo.depositModel = item;
                            returnInfo.type = item.v_cashier_way_name;
                            returnData.Add(returnInfo);
                        }
                        // The payload carries payType 1 and the order as loaded when the window
                        // opened, not a re-read copy.
                        if (handInforModel != null)
                        {
                            var printParameter = new Dictionary<string, object>();
                            printParameter.Add("handInfoModel", handInforModel);
                            printParameter.Add("payType", 1);
                            printParameter.Add("ShopModel", ShopModel);
                            printParameter.Add("orderModel", currentOrderModel);
                            printParameter.Add("MakeUpMoneyList", returnData);
                            PrintManager.MakeUpForPrint(JsonHelper.ToJson(printParameter));
                        }
                        else if (roomInforModel != null)
                        {
                            var printParameter = new Dictionary<string, object>();
                            printParameter.Add("roomInforModel", roomInforModel);
                            printParameter.Add("payType", 1);
                            printParameter.Add("ShopModel", ShopModel);
                            printParameter.Add("orderModel", currentOrderModel);
                            printParameter.Add("MakeUpMoneyList", returnData);
                            PrintManager.MakeUpForPrint(JsonHelper.ToJson(printParameter));
                        }
                    }
                }
            }
        }

        private void RadioButtonsChecked(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // In collect mode the amount field is capped at 999999.
            var tempNo = 999999;
            if (RadioButtonsRetreatDeposit.IsChecked.GetValueOrDefault())//退押金的时候
            {
                //获取当前订单的收款记录
                var dbModel = BillsManager.Instance.GetBillDepositList(txtBillNo.Text);
                if (dbModel == null || dbModel.Count == 0)
                {
                    // With no recorded deposits the refund cap and the amount are both zero.
                    txtUpdateDepositMoney.Max = 0;
                    txtUpdateDepositMoney.Text = "0.00";
                }
                else
                {

                    // Only deposits taken with the same kind of way count: VerifyCodePaymentType
                    // refunds draw on VerifyCodePaymentType records, all other ways on the rest.
                    if (SelectCashierWay.i_payment_type.GetValueOrDefault() == VerifyCodePaymentType)//验证码类型
                    {
                        dbModel = dbModel.Where(d => d.i_deposit_payment_type.GetValueOrDefault() == VerifyCodePaymentType).ToList();
                        if (dbModel == null || dbModel.Count == 0)
                        {
                            txtUpdateDepositMoney.Max = 0;
                            txtUpdateDepositMoney.Text = "0.00";
                        }
                        else
                        {
                            // The cap and pre-filled amount are the net sum, e.g. 200 collected
                            // and 50 refunded with other ways give 150.
                            txtUpdateDepositMoney.Max = dbModel.Sum(d => d.f_deposit_money.Value);
                            txtUpdateDepositMoney.Text = dbModel.Sum(d => d.f_deposit_money.Value).ToString("0.00");
                        }
                    }
                    else//其他类型
                    {
                        // Every way other than VerifyCodePaymentType shares one pool, so cash and
                        // card deposits are refunded against their combined net total.
                        dbModel = dbModel.Where(d => d.i_deposit_payment_type.GetValueOrDefault() != VerifyCodePaymentType).ToList();
                        if (dbModel == null || dbModel.Count == 0)
                        {
                            txtUpdateDepositMoney.Max = 0;
                            txtUpdateDepositMoney.Text = "0.00";
                        }
                        else
                        {
                            txtUpdateDepositMoney.Max = dbModel.Sum(d => d.f_deposit_money.Value);
                            txtUpdateDepositMoney.Text = dbModel.Sum(d => d.f_deposit_money.Value).ToString("0.00");
                        }
                    }
                }
            }
            else
            {
                // Collecting is capped only by the fixed limit set above.
                txtUpdateDepositMoney.Max = tempNo;
            }

        }
    }
}
