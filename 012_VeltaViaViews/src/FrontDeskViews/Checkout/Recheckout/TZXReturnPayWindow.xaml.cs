/*
 * Lets a cashier refund the online payment orders behind a checkout bill, one order at a time,
 * with each request sent through the platform that took the original payment. On load it reads the
 * requested amount from m_payMoney and the pay orders of returnBillsNo, plus those of
 * returnBillsReserveNo when set. One order is shown as a fixed summary; several orders are listed,
 * with the amount spread over them in order. Confirming computes the amount in cents, chooses a
 * PayRefund call by i_platform_type and passes SafeSendOnlinePayInfoToUI as the result callback.
 * That callback runs on the UI thread, saves the refund record and shows the outcome. Two seconds
 * later FinishRefundAsync either re-enables the window, or removes the refunded order and calls
 * RefreshData with isContinueRefund set, which starts the next refund without a click.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;

using QuaviNex.Common;
using VeltaVia.Modules.StaticVariables;
using GarviTro;
using VeltaVia.ViewModel;
using VeltaVia.Modules.LogManager;
using BelleRa;
using VeltaVia.Modules.TzxPayManager;

namespace VeltaVia.Views.FrontDeskViews.Checkout.Recheckout
{
    /// <summary>
    /// TZXReturnPayWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TZXReturnPayWindow : FenteTia.Template.WindowBase
    {
        #region 属性
        /// <summary>
        /// 选中支付对象
        /// </summary>
        PayOrderModel selecdModel;
        /// <summary>
        /// 选中支付对象
        /// </summary>
        public PayOrderModel SelecdModel
        {
            get
            {
                return selecdModel;
            }
            set
            {
                // The save handler reads this property before anything else and falls back to
                // ddModel only when it is null. RefreshData sets it to null before rebuilding, so
                // a selection from an earlier pass is never reused by mistake.
                selecdModel = value;
                // Raising the change lets bindings on the selected order's type and amount follow
                // both list clicks and selections made in code.
                OnPropertyChanged("SelecdModel");
            }
        }
        /// <summary>
        /// 遮罩是否显示
        /// </summary>
        System.Windows.Visibility isBusyVisibility = System.Windows.Visibility.Collapsed;
        /// <summary>
        /// 遮罩是否显示
        /// </summary>
        public System.Windows.Visibility IsBusyVisibility
        {
            get
            {
                return isBusyVisibility;
            }
            set
            {
                // Set to Visible as soon as a refund is sent and again in the result callback.
                // Only FinishRefundAsync collapses it, and only after a failed refund; a
                // successful one either closes the window or starts the next refund.
                isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }
        /// <summary>
        /// 支付对象列表
        /// </summary>
        List<PayOrderModel> payOrderList = new List<PayOrderModel>();

        /// <summary>
        /// Holds one entry per order that takes part of the refund when there are several orders.
        /// RefreshData clears and refills the same List instance, so it also reassigns the list
        /// box's ItemsSource: a plain List raises no collection-change events for the control to
        /// follow.
        /// </summary>
        public List<PayOrderModel> PayOrderList
        {
            get
            {
                return payOrderList;
            }
            set
            {
                // Only replacing the whole list raises a change; adding or removing items does
                // not.
                payOrderList = value;
                OnPropertyChanged("PayOrderList");
            }
        }

        #endregion
        #region 变量
        /// <summary>
        /// 返回信息
        /// </summary>
        public TZXReturnPayFormDelegate delegateTZXReturnPayForm = null;
        /// <summary>
        /// 支付金额
        /// </summary>
        public decimal m_payMoney;
        /// <summary>
        /// 当前实际支付金额
        /// </summary>
        decimal thisActualPayMoney = 0;
        /// <summary>
        /// 有效剩余金额
        /// </summary>
        decimal effectiveMoney = 0;
        /// <summary>
        /// 本次支付金额
        /// </summary>
        decimal nowPayMoney = 0;

        /// <summary>
        /// Request number sent to the platform as the new refund's own order number. Several
        /// platform branches cut it in place to a length cap, and one replaces it outright, so the
        /// value logged and saved afterwards is the changed one. After each refund that succeeds
        /// and chains, FinishRefundAsync replaces it with a millisecond timestamp so that every
        /// request carries a fresh number.
        /// </summary>
        public string currentBillsNo;
        /// <summary>
        /// 要退的订单
        /// </summary>
        public string returnBillsNo;
        /// <summary>
        /// 订金订单
        /// </summary>
        public string returnBillsReserveNo;
        /// <summary>
        /// 要退的金额
        /// </summary>
        public decimal returnInputMoney = 0;
        /// <summary>
        /// 商户号
        /// </summary>
        public string m_strMerchantNo = null;
        /// <summary>
        /// 终端号
        /// </summary>
        public string m_strTerminalId = null;
        /// <summary>
        /// 秘钥
        /// </summary>
        public string m_strAccessToken = null;
        /// <summary>
        /// 支付是否成功
        /// </summary>
        bool isRefundSuccess = false;
        /// <summary>
        /// 退款成功是否关闭
        /// </summary>
        public bool isPaySuccess = false;
        /// <summary>
        /// 已退款的支付对象
        /// </summary>
        public List<PayOrderModel> orderModelList = new List<PayOrderModel>();

        #region 支付
        /// <summary>
        /// 选择支付的订单实体
        /// </summary>
        GarviTro.zenraren_pay_orders ddModel = null;
        /// <summary>
        /// 充值记录
        /// </summary>
        public mem_recharge_record czjlModel = null;
        /// <summary>
        /// 要退的订单集合
        /// </summary>
        public List<zenraren_pay_orders> ddList = null;
        /// <summary>
        /// 退的金额
        /// </summary>
        public decimal returnPayMoney = 0;
        /// <summary>
        /// 押金标识 传入的为押金单号
        /// </summary>
        public bool cashPledge = false;
        /// <summary>
        /// 支付订单号
        /// </summary>
        public string v_out_trade_no = "";
        /// <summary>
        /// 本次退款金额
        /// </summary>
        decimal v_amount;
        /// <summary>
        /// 退款成功后是否继续退下一笔
        /// </summary>
        bool isContinueRefund = false;
        #endregion

        #endregion
        /// <summary>
        /// 初始化
        /// </summary>
        public TZXReturnPayWindow()
        {
            InitializeComponent();
            // Makes the window its own binding source, so the XAML can bind directly to
            // SelecdModel, IsBusyVisibility and PayOrderList.
            this.DataContext = this;
        }

        #region 事件
        /// <summary>
        /// 窗口加载完毕事件
        /// </summary>
        private void winTZXReturnPay_Loaded(object sender, RoutedEventArgs e)
        {
            // The opening log entry is best effort: an error while reading the current user or
            // writing the log is swallowed and does not stop the window from loading.
            try
            {
                string info = string.Format("班次号：{0}  收银员：{1}  执行退款KT：退款单号：{2}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, returnBillsNo);
                SystemLogger.InsertLoggerToSystem("操作信息", info, 0);
            }
            catch (Exception)
            {

            }
            // Running totals for this refund session start at zero. thisActualPayMoney collects
            // what has been sent in total, and nowPayMoney holds the amount of the refund in
            // flight so that a failure can be undone.
            thisActualPayMoney = 0;
            effectiveMoney = 0;
            nowPayMoney = 0;


            // Two remaining amounts are tracked. m_payMoney is reduced as soon as a refund is sent
            // and restored if it fails, while returnInputMoney is reduced only after a success and
            // drives the list layout in RefreshData. Both labels start at the full amount, and
            // lbLastMoney later shows what is left.
            this.returnInputMoney = this.m_payMoney;
            this.lbReturnMoney.Text = m_payMoney.ToString("f2") + "元";
            this.lbLastMoney.Text = this.lbReturnMoney.Text;

            // Builds the order display. On the first call it also fills ddList from the data
            // layer.
            RefreshData();
        }

        /// <summary>
        /// 刷新界面
        /// </summary>
        private void RefreshData()
        {
            try
            {
                // Without a bill number nothing can be looked up, so the window stays empty and
                // the save handler will refuse because no order model is set.
                if (string.IsNullOrEmpty(this.returnBillsNo)) return;
                // The old list, selection and ItemsSource are cleared first, so a rebuild after a
                // refund cannot show or select an order that is already finished.
                this.PayListBoxs.ItemsSource = null;
                SelecdModel = null;
                this.PayOrderList.Clear();
                //-获取支付订单信息
                if (ddList == null || ddList.Count == 0)
                {
                    // Orders are loaded only when ddList is empty. During chained refunds the
                    // existing list, minus the removed orders, is kept and not reloaded, which
                    // stops refunded orders from coming back.
                    this.ddList = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getDDModelList(returnBillsNo);

                    // The deposit bill's orders are added after the main bill's, so in the
                    // several-order allocation below the main bill's orders are used first and
                    // deposit orders take only what remains.
                    if (!string.IsNullOrEmpty(this.returnBillsReserveNo))
                    {
                        if (this.ddList == null || this.ddList.Count == 0)
                        {
                            this.ddList = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getDDModelList(returnBillsReserveNo);
                        }
                        else
                        {
                            this.ddList.AddRange(GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getDDModelList(returnBillsReserveNo));
                        }
                    }
                }
                
                // When neither bill has orders the method returns with nothing selected. A later
                // confirm then stops at the empty-model check.
                if (this.ddList == null || this.ddList.Count == 0) return;

                // With exactly one order there is no choice to make. The amount panel is shown
                // instead of the list, and the whole remaining amount is put on that order.
                if (this.ddList.Count == 1)
                {
                    // Once nothing remains to refund, for example after a chained refund, the
                    // window closes instead of showing a zero refund.
                    if (this.returnInputMoney == 0)
                    {
                        this.Close();
                        return;
                    }
                    this.groupBoxReturnMoney.Visibility = System.Windows.Visibility.Visible;
                    this.groupBoxListBox.Visibility = System.Windows.Visibility.Collapsed;

                    this.tbPayType.Text = getPayType((int)this.ddList[0].i_pay_type);
                    this.tbUseReturnMoney.Text = Convert.ToDecimal(this.returnInputMoney).ToString("f2");

                    // A PayOrderModel is built even without a list, because the save handler
                    // always reads the amount from SelecdModel.PayMoney. The amount is
                    // returnInputMoney and is not capped at the order's f_total_money.
                    PayOrderModel poModel = new PayOrderModel();
                    poModel.PayOrdersModel = this.ddList[0];
                    poModel.StrPayType = getPayType((int)this.ddList[0].i_pay_type) + "：";
                    poModel.PayMoney = Convert.ToDecimal(this.returnInputMoney).ToString("f2");
                    this.SelecdModel = poModel;

                    // ddModel is set as well, so the save handler has an order even if SelecdModel
                    // is cleared before confirmation.
                    this.ddModel = this.ddList[0];
                }
                else if (this.ddList.Count > 1)
                {
                    this.groupBoxReturnMoney.Visibility = Visibility.Collapsed;
                    this.groupBoxListBox.Visibility = Visibility.Visible;
                    // Amounts are handed out greedily in list order. Example: 150 to refund over
                    // orders totalling 100, 0 and 80 gives 100 on the first order, skips the zero
                    // order, and puts 50 on the third. If all orders together total less than the
                    // request, each non-zero order is listed at its full total and the rest is
                    // never assigned.
                    decimal returnMoney = this.returnInputMoney;
                    if (returnMoney == 0)
                    {
                        this.Close();
                        return;
                    }
                    foreach (var item in this.ddList)
                    {
                        // Zero-total orders cannot take a refund, and once the amount is used up
                        // later orders are left out of the list altogether.
                        if (item.f_total_money == 0 || returnMoney == 0) continue;

                        // This order covers everything still unassigned, so it takes exactly that
                        // amount. An order with a total equal to the remainder also lands here.
                        if (item.f_total_money >= returnMoney)
                        {
                            PayOrderModel poModel = new PayOrderModel();
                            poModel.PayOrdersModel = item;
                            poModel.StrPayType = getPayType((int)item.i_pay_type) + "：";
                            poModel.PayMoney = Convert.ToDecimal(returnMoney).ToString("f2");
                            // Sets the remainder to zero, so the check above skips every order
                            // after this one.
                            returnMoney -= returnMoney;
                            PayOrderList.Add(poModel);
                        }
                        else
                        {
                            PayOrderModel poModel = new PayOrderModel();
                            poModel.PayOrdersModel = item;
                            poModel.StrPayType = getPayType((int)item.i_pay_type) + "：";
                            poModel.PayMoney = Convert.ToDecimal(item.f_total_money).ToString("f2");
                            PayOrderList.Add(poModel);
                            // The order is listed at its full total, and only that total is taken
                            // from the remainder before the next order is looked at.
                            returnMoney = returnMoney - (decimal)item.f_total_money;
                        }
                    }
                    // ItemsSource is assigned only after the list is complete, because a List
                    // gives the control no notice of items added later.
                    this.PayListBoxs.ItemsSource = PayOrderList;
                    if (PayOrderList != null && PayOrderList.Count > 0)
                    {
                        // The first listed order is preselected, so confirming without a click
                        // refunds it first. This is also the order a chained refund picks up.
                        this.PayListBoxs.SelectedItem = PayOrderList[0];
                        SelecdModel = PayOrderList[0];
                    }
                }
                // Set by FinishRefundAsync after a success with more orders left. The confirm
                // handler is called directly with null arguments, so the next listed order is
                // refunded without the operator confirming again. When returnInputMoney has
                // reached zero the window is closed.
                if (isContinueRefund)
                {
                    if (this.returnInputMoney == 0) this.Close();
                    tzxButtonSave_Click(null, null);
                }
            }
            catch (Exception ep)
            {
                // The inner exception's message is preferred because it usually holds the
                // data-layer cause. The error is only logged, and the window stays as far as it
                // was built.
                string innerMsg = ep.InnerException == null ? ep.Message : ep.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "刷新数据风格,错误消息：" + innerMsg, ep);
            }
        }

        /// <summary>
        /// 获取支付方式名称
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        string getPayType(int type)
        {
            // Turns a stored i_pay_type code (1 to 19) into its display name. Any other code gives
            // null; concatenating null with the full-width colon in RefreshData yields just the
            // colon, so such an order shows with no type name.
            string strPayType = null;
            switch (type)
            {
                case 1:
                    strPayType = "微信";
                    break;
                case 2:
                    strPayType = "支付宝";
                    break;
                case 3:
                    strPayType = "现金";
                    break;
                case 4:
                    strPayType = "储值卡";
                    break;
                case 5:
                    strPayType = "天阙收款码";
                    break;
                case 6:
                    strPayType = "POS电签";
                    break;
                case 7:
                    strPayType = "大顺现金";
                    break;
                case 8:
                    strPayType = "大顺微信";
                    break;
                case 9:
                    strPayType = "大顺支付宝";
                    break;
                case 10:
                    strPayType = "虚拟支付";
                    break;
                case 11:
                    strPayType = "瑞隆现金";
                    break;
                case 12:
                    strPayType = "赛丽";
                    break;
                case 13:
                    strPayType = "天阙POS";
                    break;
                case 14:
                    strPayType = "旭电微信";
                    break;
                case 15:
                    strPayType = "旭电支付宝";
                    break;
                case 16:
                    strPayType = "旭电银联";
                    break;
                case 17:
                    strPayType = "新方圆";
                    break;
                case 18:
                    strPayType = "台云";
                    break;
                case 19:
                    strPayType = "随行付";
                    break;
            }
            return strPayType;
        }

        /// <summary>
        /// 退款确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // A selection in the list overrides the order chosen during RefreshData, so in list
            // mode the operator can pick which order to refund next.
            if (SelecdModel != null)
            {
                ddModel = SelecdModel.PayOrdersModel;
            }
            //检查参数是否合法
            if (ddModel == null)
            {
                // This return comes before the window is disabled, so the operator can retry once
                // orders are loaded.
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("承载退款信息模型为空，合法退款失败！", "请确定退款");
                return;
            }
            #region 此处做退款操作
            QuaviNex.Log.LogHelper.WriteInfoLog(this.GetType(), "开始退款~~");
            // Input stays blocked and the busy mask stays up until the result arrives. Only a
            // failure re-enables the window; a success either chains or closes.
            this.IsEnabled = false;
            IsBusyVisibility = System.Windows.Visibility.Visible;

            // The selected amount in cents, because the platforms take an integer string. Example:
            // "12.34" becomes 1234. The int cast cuts toward zero, so fractions smaller than a
            // cent are dropped.
            int returm = (int)(GarviTro.Common.DataExtensions.ConvertStringToDecimal(this.SelecdModel.PayMoney) * 100);

            // A chained refund adds to the running total, while a refund started by the operator
            // begins a new total.
            if (!isContinueRefund) thisActualPayMoney = 0;
            // The request is capped at what remains in m_payMoney. Example: with 150 remaining and
            // "100.00" selected, 100 is sent and 50 remains. A later "80.00" order goes to the
            // else branch and sends only 50 (5000 cents), leaving 0. A remainder equal to the
            // selected amount also uses the else branch.
            if (m_payMoney > GarviTro.Common.DataExtensions.ConvertStringToDecimal(this.SelecdModel.PayMoney))
            {
                m_payMoney = m_payMoney - GarviTro.Common.DataExtensions.ConvertStringToDecimal(this.SelecdModel.PayMoney);
                thisActualPayMoney = thisActualPayMoney + GarviTro.Common.DataExtensions.ConvertStringToDecimal(this.SelecdModel.PayMoney);

                // Saved so a failure reported in SafeSendOnlinePayInfoToUI can put exactly this
                // amount back into m_payMoney and take it off thisActualPayMoney.
                nowPayMoney = GarviTro.Common.DataExtensions.ConvertStringToDecimal(this.SelecdModel.PayMoney);
            }
            else
            {
                returm = (int)(m_payMoney * 100);
                thisActualPayMoney = thisActualPayMoney + m_payMoney;

                nowPayMoney = m_payMoney;
                m_payMoney = 0;
            }

            // Converted back from the capped cents, so the logged and saved amount matches what
            // was requested even when it is below the listed PayMoney.
            v_amount = (decimal)returm / 100;

            // The original payment's trade number. SaveTZXPaymentIndent passes it along with the
            // result when saving the refund record.
            v_out_trade_no = ddModel.v_out_trade_no;

            string payType = "";

            // Picks the refund call by platform. The branches differ in where credentials come
            // from (the order record or the window's m_str fields), in length caps on
            // currentBillsNo, and in extra trailing arguments. A null i_platform_type matches no
            // case label and goes to default. Each call receives SafeSendOnlinePayInfoToUI as its
            // result callback, and this method does not wait for that result.
            switch (ddModel.i_platform_type)
            {
                //代收付技术
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformDsfJs:
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang:
                    // Two platforms share this branch. Their parameters are set on
                    // OnlinePaymentManager before the call, and the call passes empty terminal and
                    // token strings. Here the original trade number comes before the amount and
                    // currentBillsNo after the callback, unlike the other branches.
                    payType = "代商付技术";
                    //退款
                    OnlinePaymentManager.SetQianFangParameter(ddModel.v_terminal_id, ddModel.v_access_token, ddModel.v_merchant_no);
                    OnlinePaymentManager.PayRefund((PayType)ddModel.i_pay_type,
                                                   ddModel.v_merchant_no,
                                                   "",
                                                   "",
                                                   ddModel.v_out_trade_no,
                                                   returm.ToString(),
                                                   currentBillsNo,
                                                   SafeSendOnlinePayInfoToUI,
                                                   (ZENRARENPaymentPlatformEnum)ddModel.i_platform_type.Value);
                    break;
                //天阙支付
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformKTSkmWV:
                    // payType is not set in this branch, so the log line below shows an empty
                    // payment type.
                    OnlinePaymentManager.PayRefund((PayType)ddModel.i_pay_type,
                                                    ddModel.v_merchant_no, ddModel.v_terminal_id, ddModel.v_access_token,
                                                    currentBillsNo, returm.ToString(), ddModel.v_out_trade_no, SafeSendOnlinePayInfoToUI, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformKTSkmWV);
                    break;
                //瑞隆支付
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformHeNaV2:
                    payType = "瑞隆支付";
                    string systemTraceNo = this.ddModel.v_out_trade_no.ToString();
                    // Credentials come from the window's m_str fields rather than the order
                    // record. The original trade number goes in as the trace number, and the memo
                    // is the operator's name and number joined by a colon.
                    string reqMemo = string.Format("{0}：{1}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name,
                                                               VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
                    //退款
                    OnlinePaymentManager.PayRefund((PayType)ddModel.i_pay_type,
                                                    m_strMerchantNo, m_strTerminalId, m_strAccessToken,
                                                    currentBillsNo, returm.ToString(), ddModel.v_out_trade_no, SafeSendOnlinePayInfoToUI, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformHeNaV2, systemTraceNo, reqMemo);
                    break;
                //安徽农信
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_AnHuiNongJin:
                    payType = "安徽农信";
                    string systemTraceNoOfAHNJ = this.ddModel.v_out_trade_no.ToString();
                    string operCodeOfAHNJ = string.Format("{0}{1}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name,
                                                               VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
                    // A further trace number is fetched from the payment manager and sent with the
                    // operator code, which is the operator's name and number with no separator.
                    string oriSystemTraceNoOfAHNJ = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getSystemTraceNoOfAHNJ();
                    //退款
                    OnlinePaymentManager.PayRefund((PayType)ddModel.i_pay_type,
                                                    ddModel.v_merchant_no, ddModel.v_terminal_id, ddModel.v_access_token,
                                                    currentBillsNo, returm.ToString(),
                                                    ddModel.v_out_trade_no, SafeSendOnlinePayInfoToUI,
                                                    ZENRARENPaymentPlatformEnum.ZENRARENPay_AnHuiNongJin, systemTraceNoOfAHNJ, operCodeOfAHNJ, oriSystemTraceNoOfAHNJ);
                    break;


                #region 加埋多枢
                //加拿多枢
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformJNDS:
                    // The original trade number and the terminal id are passed a second time as
                    // the platform's extra arguments.
                    payType = "加拿多枢";
                    //退款
                    OnlinePaymentManager.PayRefund((PayType)ddModel.i_pay_type,
                                                    ddModel.v_merchant_no, ddModel.v_terminal_id, ddModel.v_access_token,
                                                    currentBillsNo, returm.ToString(),
                                                    ddModel.v_out_trade_no, SafeSendOnlinePayInfoToUI, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformJNDS,
                                                    ddModel.v_out_trade_no, ddModel.v_terminal_id, "");
                    break;
                #endregion
                #region 天阙二维码
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformSkm:
                    payType = "天阙二维码";
                    //退款
                    OnlinePaymentManager.PayRefund((PayType)ddModel.i_pay_type,
                                                    ddModel.v_merchant_no, ddModel.v_terminal_id, ddModel.v_access_token,
                                                    currentBillsNo, returm.ToString(),
                                                    ddModel.v_out_trade_no, SafeSendOnlinePayInfoToUI, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformSkm);
                    break;
                #endregion
                #region 大顺科技
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformDS:
                    // currentBillsNo is also passed as this platform's extra argument.
                    payType = "大顺科技";
                    //退款
                    OnlinePaymentManager.PayRefund((PayType)ddModel.i_pay_type,
                                                    ddModel.v_merchant_no, ddModel.v_terminal_id, ddModel.v_access_token,
                                                    currentBillsNo, returm.ToString(),
                                                    ddModel.v_out_trade_no, SafeSendOnlinePayInfoToUI, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformDS,
                                                    currentBillsNo);
                    break;
                #endregion
                #region 锐立
                //锐立
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformRuiLi:
                    payType = "锐立";
                    //退款
                    OnlinePaymentManager.PayRefund((PayType)ddModel.i_pay_type,
                                                    ddModel.v_merchant_no, ddModel.v_terminal_id, ddModel.v_access_token,
                                                    currentBillsNo, returm.ToString(),
                                                    ddModel.v_out_trade_no, SafeSendOnlinePayInfoToUI, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformRuiLi);
                    break;
                #endregion
                #region 新光速
                //新光速
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformGdsnx:
                    payType = "新光速";
                    // Cut to 32 characters in place. Example: a 40-character number keeps its
                    // first 32. The shortened value stays in currentBillsNo and appears in the log
                    // and the saved record. The same shortened number is passed twice.
                    if (currentBillsNo.Length > 32)
                    {
                        currentBillsNo = currentBillsNo.Substring(0, 32);
                    }
                    //退款
                    OnlinePaymentManager.PayRefund((PayType)ddModel.i_pay_type,
                                                    ddModel.v_merchant_no, ddModel.v_terminal_id, ddModel.v_access_token,
                                                    currentBillsNo, returm.ToString(),
                                                    ddModel.v_out_trade_no, SafeSendOnlinePayInfoToUI, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformGdsnx, currentBillsNo, "", "");
                    break;
                #endregion
                #region 新大陆
                //新大陆
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlataXDL:
                    payType = "新大陆";
                    // Same 32-character cap as above, with no extra arguments.
                    if (currentBillsNo.Length > 32)
                    {
                        currentBillsNo = currentBillsNo.Substring(0, 32);
                    }
                    //退款
                    OnlinePaymentManager.PayRefund((PayType)ddModel.i_pay_type,
                                                    ddModel.v_merchant_no, ddModel.v_terminal_id, ddModel.v_access_token,
                                                    currentBillsNo, returm.ToString(),
                                                    ddModel.v_out_trade_no, SafeSendOnlinePayInfoToUI, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlataXDL);
                    break;
                #endregion
                #region 中云
                //中云
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformHengXiangZY:
                    payType = "中云";
                    //退款
                    OnlinePaymentManager.PayRefund((PayType)ddModel.i_pay_type,
                                                    ddModel.v_merchant_no, ddModel.v_terminal_id, ddModel.v_access_token,
                                                    currentBillsNo, returm.ToString(),
                                                    ddModel.v_out_trade_no, SafeSendOnlinePayInfoToUI, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformHengXiangZY);
                    break;
                #endregion
                #region 旭电
                //旭电
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformXDCJ:
                    payType = "旭电";
                    // The 32-character cap again; the shortened number persists until
                    // FinishRefundAsync replaces it.
                    if (currentBillsNo.Length > 32)
                    {
                        currentBillsNo = currentBillsNo.Substring(0, 32);
                    }
                    //退款
                    OnlinePaymentManager.PayRefund((PayType)ddModel.i_pay_type,
                                                    ddModel.v_merchant_no, ddModel.v_terminal_id, ddModel.v_access_token,
                                                    currentBillsNo, returm.ToString(),
                                                    ddModel.v_out_trade_no, SafeSendOnlinePayInfoToUI, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformXDCJ);
                    break;
                #endregion
                #region 新方圆
                //新方圆
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformXFY:
                    payType = "新方圆";
                    // Capped at 32 characters. Credentials come from the window's fields, as in
                    // the trace-number branch above.
                    if (currentBillsNo.Length > 32)
                    {
                        currentBillsNo = currentBillsNo.Substring(0, 32);
                    }
                    //退款
                    OnlinePaymentManager.PayRefund((PayType)ddModel.i_pay_type,
                                                    m_strMerchantNo, m_strTerminalId, m_strAccessToken,
                                                    currentBillsNo, returm.ToString(),
                                                    ddModel.v_out_trade_no, SafeSendOnlinePayInfoToUI, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformXFY);
                    break;
                #endregion
                #region 随行付
                //随行付
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_SuiXingFu:
                    payType = "随行付";
                    // A new request number replaces currentBillsNo: the first four and last four
                    // characters of m_strAccessToken, then a yyMMddHHmmss timestamp, then
                    // Random.Next(100000, 999999), which gives six digits from 100000 to 999998.
                    // That makes 26 characters, and the token must be at least four characters
                    // long.
                    System.Random ran = new System.Random();
                    currentBillsNo = m_strAccessToken.Substring(0, 4) + m_strAccessToken.Substring(m_strAccessToken.Length - 4, 4)
                                     + System.DateTime.Now.ToString("yyMMddHHmmss") + ran.Next(100000, 999999).ToString();

                    // The original order's creation date in yyMMdd form goes with the refund.
                    // t_create_time must have a value for .Value to succeed.
                    string dateTime = ddModel.t_create_time.Value.ToString("yyMMdd");
                    OnlinePaymentManager.PayRefund((PayType)ddModel.i_pay_type,
                                                    ddModel.v_merchant_no, ddModel.v_terminal_id, ddModel.v_access_token,
                                                    currentBillsNo, returm.ToString(),
                                                    ddModel.v_out_trade_no, SafeSendOnlinePayInfoToUI, ZENRARENPaymentPlatformEnum.ZENRARENPay_SuiXingFu,
                                                    dateTime);

                    break;

                //银联电商
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformYLDS:
                    payType = "银联电商";
                    // Capped at 64 characters; no extra arguments.
                    if (currentBillsNo.Length > 64)
                    {
                        currentBillsNo = currentBillsNo.Substring(0, 64);
                    }
                    OnlinePaymentManager.PayRefund((PayType)ddModel.i_pay_type,
                                                    ddModel.v_merchant_no, ddModel.v_terminal_id, ddModel.v_access_token,
                                                    currentBillsNo, returm.ToString(),
                                                    ddModel.v_out_trade_no, SafeSendOnlinePayInfoToUI, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformYLDS);
                    break;

                //亿正微信支付
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformYZ:
                    payType = "亿正微信支付";
                    // Capped at 40 characters. The token comes from the window while the merchant
                    // and terminal come from the order record.
                    if (currentBillsNo.Length > 40)
                    {
                        currentBillsNo = currentBillsNo.Substring(0, 40);
                    }
                    OnlinePaymentManager.PayRefund((PayType)ddModel.i_pay_type,
                                                    ddModel.v_merchant_no, ddModel.v_terminal_id, m_strAccessToken,
                                                    currentBillsNo, returm.ToString(),
                                                    ddModel.v_out_trade_no, SafeSendOnlinePayInfoToUI, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformYZ);
                    break;
                //亿正支付宝支付
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformYZ_ZFB:
                    payType = "亿正支付宝支付";
                    // The same 40-character cap. The order's channel order number is also sent as
                    // the extra argument.
                    if (currentBillsNo.Length > 40)
                    {
                        currentBillsNo = currentBillsNo.Substring(0, 40);
                    }
                    OnlinePaymentManager.PayRefund((PayType)ddModel.i_pay_type,
                                                    ddModel.v_merchant_no, ddModel.v_terminal_id, ddModel.v_access_token,
                                                    currentBillsNo, returm.ToString(),
                                                    ddModel.v_out_trade_no, SafeSendOnlinePayInfoToUI, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformYZ_ZFB,
                                                    ddModel.v_channel_order_no);
                    break;
                //数钱吧扫码支付
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_ShouQianBa:
                    payType = "数钱吧扫码支付";
                    // Capped at 64 characters, with three empty extra arguments.
                    if (currentBillsNo.Length > 64)
                    {
                        currentBillsNo = currentBillsNo.Substring(0, 64);
                    }
                    OnlinePaymentManager.PayRefund((PayType)ddModel.i_pay_type,
                                                    ddModel.v_merchant_no, ddModel.v_terminal_id, ddModel.v_access_token,
                                                    currentBillsNo, returm.ToString(),
                                                    ddModel.v_out_trade_no, SafeSendOnlinePayInfoToUI, ZENRARENPaymentPlatformEnum.ZENRARENPay_ShouQianBa, "", "", "");
                    break;
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformTYWeChatAndAlipay:
                    payType = "台云";
                    // Capped at 64 characters. The platform value matches the 18 entry in
                    // getPayType's table.
                    if (currentBillsNo.Length > 64)
                    {
                        currentBillsNo = currentBillsNo.Substring(0, 64);
                    }
                    OnlinePaymentManager.PayRefund((PayType)ddModel.i_pay_type,
                                                    ddModel.v_merchant_no, ddModel.v_terminal_id, ddModel.v_access_token,
                                                    currentBillsNo, returm.ToString(),
                                                    ddModel.v_out_trade_no, SafeSendOnlinePayInfoToUI, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformTYWeChatAndAlipay,"", "", "");
                    break;
                //优收付支付
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformYSF:
                    payType = "优收付支付";
                    // This platform's cap is 30 characters, the shortest of all branches.
                    if (currentBillsNo.Length > 30)
                    {
                        currentBillsNo = currentBillsNo.Substring(0, 30);
                    }
                    OnlinePaymentManager.PayRefund((PayType)ddModel.i_pay_type,
                                                    ddModel.v_merchant_no, ddModel.v_terminal_id, ddModel.v_access_token,
                                                    currentBillsNo, returm.ToString(),
                                                    ddModel.v_out_trade_no, SafeSendOnlinePayInfoToUI, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformYSF);
                    break;

                //迪勤微信支付
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformDQ:
                    payType = "迪勤微信支付";
                    // Capped at 64 characters, with empty extra arguments.
                    if (currentBillsNo.Length > 64)
                    {
                        currentBillsNo = currentBillsNo.Substring(0, 64);
                    }
                    OnlinePaymentManager.PayRefund((PayType)ddModel.i_pay_type,
                                                    ddModel.v_merchant_no, ddModel.v_terminal_id, ddModel.v_access_token,
                                                    currentBillsNo, returm.ToString(),
                                                    ddModel.v_out_trade_no, SafeSendOnlinePayInfoToUI, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformDQ, "", "", "");
                    break;
                //迪勤支付宝支付
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformDQZFB:
                    payType = "迪勤支付宝支付";
                    // The same 64-character cap and empty extras as the branch above.
                    if (currentBillsNo.Length > 64)
                    {
                        currentBillsNo = currentBillsNo.Substring(0, 64);
                    }
                    OnlinePaymentManager.PayRefund((PayType)ddModel.i_pay_type,
                                                    ddModel.v_merchant_no, ddModel.v_terminal_id, ddModel.v_access_token,
                                                    currentBillsNo, returm.ToString(),
                                                    ddModel.v_out_trade_no, SafeSendOnlinePayInfoToUI, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformDQZFB, "", "", "");
                    break;
                //桐付
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPaymentChainPosAliTongFoo:
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPaymentZhongxingWechat:
                    // Two platforms share this call. The stored platform value is passed back so
                    // the manager can tell them apart, and currentBillsNo is sent both as the
                    // refund number and as an extra argument, without any cap.
                    payType = "桐付或众信";
                    OnlinePaymentManager.PayRefund((PayType)ddModel.i_pay_type,
                                                    ddModel.v_merchant_no, ddModel.v_terminal_id, ddModel.v_access_token,
                                                    currentBillsNo, returm.ToString(),
                                                    ddModel.v_out_trade_no, SafeSendOnlinePayInfoToUI,
                                                    (ZENRARENPaymentPlatformEnum)ddModel.i_platform_type.Value, currentBillsNo, "", "");
                    break;
                //semaxaltec 支付宝
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPaymentSemaxaltecZFB:
                    payType = "semaxaltec 支付宝";
                    // Capped at 32 characters, and the shortened number is also the first extra
                    // argument.
                    if (currentBillsNo.Length > 32)
                    {
                        currentBillsNo = currentBillsNo.Substring(0, 32);
                    }
                    OnlinePaymentManager.PayRefund((PayType)ddModel.i_pay_type,
                                                    ddModel.v_merchant_no, ddModel.v_terminal_id, ddModel.v_access_token,
                                                    currentBillsNo, returm.ToString(),
                                                    ddModel.v_out_trade_no, SafeSendOnlinePayInfoToUI, ZENRARENPaymentPlatformEnum.ZENRARENPaymentSemaxaltecZFB, currentBillsNo, "", "");
                    break;

                //宁远支付 天阙二维码
                case (int)ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformNY:
                    payType = "宁远支付";
                    // Capped at 32 characters, with no extra arguments.
                    if (currentBillsNo.Length > 32)
                    {
                        currentBillsNo = currentBillsNo.Substring(0, 32);
                    }
                    OnlinePaymentManager.PayRefund((PayType)ddModel.i_pay_type,
                                                    ddModel.v_merchant_no, ddModel.v_terminal_id, ddModel.v_access_token,
                                                    currentBillsNo, returm.ToString(),
                                                    ddModel.v_out_trade_no, SafeSendOnlinePayInfoToUI, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformNY);
                    break;
                #endregion
                default:
                    // Platforms without a case get the basic call with no platform value. payType
                    // stays empty for the log.
                    OnlinePaymentManager.PayRefund((PayType)ddModel.i_pay_type,
                                                    ddModel.v_merchant_no, ddModel.v_terminal_id, ddModel.v_access_token,
                                                    currentBillsNo, returm.ToString(),
                                                    ddModel.v_out_trade_no, SafeSendOnlinePayInfoToUI);
                    break;
            }
            //退款差异流水
            this.returnPayMoney = (decimal)this.ddModel.f_total_money;

            // Logged right after the request is sent, before any result. The number logged is
            // currentBillsNo as the branch above left it.
            string str = string.Format("班次号：{0}，收银员：{1}，退款金额：{2}，支付类型：{3}，退款订单号：{4}。",
                VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name,
                VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no,
                this.v_amount,
                payType,
                currentBillsNo);
            SystemLogger.InsertLoggerToSystem("操作信息", str, 0);
            #endregion
        }

        /// <summary>
        /// 操作支付信息
        /// </summary>
        /// <param name="barCodePayResultInfo"></param>
        public void SafeSendOnlinePayInfoToUI(BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo)
        {
            // Can be called from any thread. The outer BeginInvoke queues at Background priority,
            // and that callback queues the real work again at normal priority, so the UI changes
            // always run on the dispatcher thread after pending input and rendering.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                                                          new ReturnPayDelegate(delegate (BelleRa.DelegateModel.BarCodePayResult e)
                                                          {
                                                              Application.Current.Dispatcher.BeginInvoke(new Action(delegate ()
                                                              {
                                                                  IsBusyVisibility = System.Windows.Visibility.Visible;
                                                                  // Both flags are reset on every result so that an
                                                                  // earlier success cannot carry over. isPaySuccess is
                                                                  // set true again only in FinishRefundAsync.
                                                                  isRefundSuccess = false;
                                                                  this.isPaySuccess = false;
                                                                  if (e.is_pay_success == true)
                                                                  {
                                                                      // The record is saved only for a reported success,
                                                                      // and the refund counts as done only if saving
                                                                      // returns true.
                                                                      isRefundSuccess = SaveTZXPaymentIndent(e);
                                                                  }
                                                                  if (isRefundSuccess == true)
                                                                  {
                                                                      string info = string.Format("班次号：{0}  收银员：{1}  主动完成退款KT：退款金额：{2},退款单号：{3}",
                                                                            VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name,
                                                                            VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no,
                                                                            v_amount, this.returnBillsNo);
                                                                      //操作日志
                                                                      SystemLogger.InsertLoggerToSystem("操作信息", info, 0);

                                                                      #region 基础信息
                                                                      TooltipEx.ShowScuuess("退款成功", e.return_msg);
                                                                      TooltipEx.Visibility = System.Windows.Visibility.Visible;
                                                                      #endregion
                                                                      // Fire-and-forget: it starts the two-second delay
                                                                      // and returns at once, so the label update below
                                                                      // runs before the chaining or closing decision.
                                                                      ShowRefundResult();
                                                                  }
                                                                  else
                                                                  {
                                                                      string info = string.Format("班次号：{0}  收银员：{1}  退款失败KT：退款金额：{2},退款单号：{3}",
                                                                            VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name,
                                                                            VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no,
                                                                            v_amount, this.returnBillsNo);
                                                                      //操作日志
                                                                      SystemLogger.InsertLoggerToSystem("操作信息", info, 0);

                                                                      #region 基础信息
                                                                      TooltipEx.ShowFailure("退款失败", e.return_msg);
                                                                      TooltipEx.Visibility = System.Windows.Visibility.Visible;
                                                                      #endregion
                                                                      ShowRefundResult();
                                                                      // Undoes the deduction made when the request was
                                                                      // sent. Example: 150 remaining, 100 sent, failure:
                                                                      // m_payMoney goes back from 50 to 150, and the
                                                                      // running total drops by 100.
                                                                      m_payMoney = m_payMoney + nowPayMoney;
                                                                      thisActualPayMoney = thisActualPayMoney - nowPayMoney;
                                                                  }
                                                                  // After a success this shows the already reduced
                                                                  // remainder; after a failure it shows the restored
                                                                  // amount.
                                                                  this.lbLastMoney.Text = m_payMoney.ToString("f2") + "元";
                                                              }));
                                                          }), barCodePayResultInfo);

        }

        /// <summary>
        /// 显示退款结果后继续处理
        /// </summary>
        private async void ShowRefundResult()
        {
            // async void lets the result callback start the delayed follow-up without awaiting it.
            // An exception thrown after the delay goes to the dispatcher, not to the caller.
            await FinishRefundAsync();
        }

        /// <summary>
        /// 退款结果提示结束后的处理
        /// </summary>
        /// <returns></returns>
        private async Task FinishRefundAsync()
        {
            // Keeps the success or failure tooltip on screen for two seconds. Because the await
            // began on the dispatcher thread, the rest of the method runs there too and can touch
            // controls.
            await Task.Delay(2000);
            // A failed refund only unblocks the window. The order stays in the list, so the
            // operator can confirm it again.
            if (!isRefundSuccess)
            {
                IsBusyVisibility = System.Windows.Visibility.Collapsed;
                TooltipEx.Visibility = System.Windows.Visibility.Collapsed;
                this.IsEnabled = true;
            }
            else
            {
                // The caller is notified with the cumulative refunded amount once nothing remains,
                // when the total equals effectiveMoney, or always for a deposit refund.
                if (this.m_payMoney <= 0 || this.thisActualPayMoney == this.effectiveMoney || this.cashPledge)
                {
                    if (this.delegateTZXReturnPayForm != null)
                    {
                        this.delegateTZXReturnPayForm(thisActualPayMoney);
                    }
                }
                this.isPaySuccess = true;
                // More orders remain, so the refunded one is removed by reference from ddList.
                // That keeps it out of RefreshData's rebuild, which does not reload from the data
                // layer.
                if (this.ddList != null && this.ddList.Count > 1 && this.ddModel != null)
                {
                    this.ddList.Remove(this.ddModel);
                    this.ddModel = null;
                    this.orderModelList.Add(this.SelecdModel);
                    // Reduced by the listed PayMoney rather than v_amount, so the next rebuild
                    // spreads what the list still assigns to unrefunded orders.
                    this.returnInputMoney = this.returnInputMoney - GarviTro.Common.DataExtensions.ConvertStringToDecimal(this.SelecdModel.PayMoney);
                    //-更新本次支付流水号 
                    this.currentBillsNo = ToolsFunction.timeToTimeStampForMilliseconds(DateTime.Now);

                    // With the flag set, RefreshData calls the confirm handler itself once the
                    // list is rebuilt, which continues the chain.
                    isContinueRefund = true;
                    this.RefreshData();
                    QuaviNex.Log.LogHelper.WriteInfoLog(this.GetType(), "退款成功后刷新界面~~");
                }
                else
                {
                    try
                    {
                        // Single-order or last-order case: the refunded model is recorded for the
                        // caller to read from orderModelList, and the window closes.
                        this.orderModelList.Add(this.SelecdModel);
                        this.Close();
                        QuaviNex.Log.LogHelper.WriteInfoLog(this.GetType(), "退款成功后 this.ddList != null && this.ddList.Count > 1 && this.ddModel != null 二者必须满足全为true才能执行，那么走这块退款界面关闭~~");
                    }
                    catch
                    {
                        // If recording or logging throws, the window is still closed, so a
                        // finished refund cannot leave it blocked.
                        this.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Saves the refund through TzxPayManager, built from the platform result and this window's
        /// fields. The return value depends only on is_pay_success, since the save call's own
        /// result is not used. Any exception from the save goes to the dispatcher callback.
        /// </summary>
        private bool SaveTZXPaymentIndent(BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo)
        {
            bool isSaveTZXPaymentSf = false;
            if (barCodePayResultInfo.is_pay_success)
            {
                isSaveTZXPaymentSf = true;
                TzxIndentParam tzxIndentParam = new TzxIndentParam();
                tzxIndentParam.barCodePayResultInfo = barCodePayResultInfo;
                //退款的是商户的钱，因此订单钱应该要做成一致的
                tzxIndentParam.payMoney = v_amount;
                tzxIndentParam.tzxPayOpt = 1;
                // The saved number is currentBillsNo as the platform branch left it, possibly cut
                // or replaced, so it matches the number that was sent.
                tzxIndentParam.currentDDNo = this.currentBillsNo;
                tzxIndentParam.tzxPayType = VeltaVia.Modules.ZenrarenPayManager.ZENRARENPayType.ZENRARENPayType_Checkout;
                tzxIndentParam.returnDDNo = this.returnBillsNo;
                // These credentials come from the window's fields even when the request itself
                // used the order record's values.
                tzxIndentParam.strAccessToken = this.m_strAccessToken;
                tzxIndentParam.strTerminalId = this.m_strTerminalId;
                tzxIndentParam.strMerchantNo = this.m_strMerchantNo;

                TzxPayManager.Instance.saveTZXPaymentIndent(tzxIndentParam, v_out_trade_no);
            }
            return isSaveTZXPaymentSf;
        }
        #endregion

        /// <summary>
        /// 支付对象
        /// </summary>
        public class PayOrderModel : ViewModelBase
        {
            /// <summary>
            /// 支付订单
            /// </summary>
            zenraren_pay_orders payOrdersModel;
            /// <summary>
            /// 支付订单
            /// </summary>
            public zenraren_pay_orders PayOrdersModel
            {
                get
                {
                    return payOrdersModel;
                }
                set
                {
                    // Links a list entry to its stored order. The save handler copies it into
                    // ddModel, and FinishRefundAsync uses that reference to remove the order from
                    // ddList.
                    payOrdersModel = value;
                    OnPropertyChanged("PayOrdersModel");
                }
            }
            /// <summary>
            /// 支付金额
            /// </summary>
            string payMoney;
            /// <summary>
            /// 支付金额
            /// </summary>
            public string PayMoney
            {
                get { return payMoney; }
                set
                {
                    // Kept as an "f2" string for display. The save handler and FinishRefundAsync
                    // parse it back to decimal with ConvertStringToDecimal, so any edit must stay
                    // parsable.
                    payMoney = value;
                    OnPropertyChanged("PayMoney");
                }
            }
            /// <summary>
            /// 支付类型
            /// </summary>
            string strPayType;
            /// <summary>
            /// 支付类型
            /// </summary>
            public string StrPayType
            {
                get { return strPayType; }
                set
                {
                    // Built in RefreshData as the type name plus a full-width colon, used as a
                    // label in front of PayMoney.
                    strPayType = value;
                    OnPropertyChanged("StrPayType");
                }
            }
        }

        /// <summary>
        /// 退款完成回传
        /// </summary>
        /// <param name="inputMoney"></param>
        public delegate void TZXReturnPayFormDelegate(decimal inputMoney);

        /// <summary>
        /// 退款结果回调
        /// </summary>
        /// <param name="barCodePayResultInfo"></param>
        private delegate void ReturnPayDelegate(BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo);
    }
}
