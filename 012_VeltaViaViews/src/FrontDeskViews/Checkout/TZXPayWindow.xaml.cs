/*
 * Takes a payment code from a scanner or the on-screen keypad, charges the bill through
 * BelleRa.OnlinePaymentManager.BarCodePay and reports the result. saveBtn_Click builds a trace
 * code for each attempt according to TzxPayManager.Instance.m_PaymentType, stores it in
 * currentBillsNo and passes SafeSendOnlinePayInfoToUI as the result callback. The callback moves
 * the result onto the UI thread and ignores results for any other trace code. It then saves a
 * successful payment and runs the checkout entry or invokes delegateTZXPayForm. A 2-second timer
 * then either closes the window or re-enables input for a retry.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BelleRa;
using System.Timers;
using BelleRa.DelegateModel;
using VeltaVia.Modules.TzxPayManager;
using VeltaVia.Modules;
using GarviTro.BLL.SystemManagement;
using GarviTro;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.Common;

namespace VeltaVia.Views.FrontDeskViews.Checkout
{
    /// <summary>
    /// TZXPayWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TZXPayWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// TZXPayWindow的窗体代理
        /// </summary>
        /// <param name="inputMoney"></param>
        public delegate void TZXPayFormDelegate(decimal inputMoney);

        /// <summary>
        /// 窗体界面的属性
        /// </summary>
        Visibility _IsBusyVisibility = Visibility.Collapsed;

        /// <summary>
        /// 获取窗体界面设置的属性
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get
            {
                return _IsBusyVisibility;
            }
            set
            {
                _IsBusyVisibility = value;
                // The notification raised here drives the bound loading mask. TZXPayWindow_Closing
                // also reads this property, so a path that sets it Visible must set it back to
                // Collapsed (or set isPaySuccess) before the window can be closed normally.
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        /// Tzx窗体代理
        /// </summary>
        public TZXPayFormDelegate delegateTZXPayForm = null;
        /// <summary>
        /// 需要付款的钱
        /// </summary>
        public decimal m_payMoney = 0;
        /// <summary>
        /// 当前票据的No
        /// </summary>
        public string currentBillsNo;
        /// <summary>
        /// 主构造函数
        /// </summary>
        public TZXPayWindow()
        {
            // Nothing else is set up here. The opener fills the public fields after construction,
            // because Window_Loaded and saveBtn_Click read them: amount, bill number, merchant,
            // terminal and token values, and either the checkout object or the callback delegate.
            InitializeComponent();
        }

        /// <summary>
        /// 本次结账的订单号
        /// </summary>
        public string m_currentBillsNo;
        /// <summary>
        /// 商户No
        /// </summary>
        public string m_strMerchantNo = null;
        /// <summary>
        /// 终端号
        /// </summary>
        public string m_strTerminalId = null;
        /// <summary>
        /// 访问的令牌
        /// </summary>
        public string m_strAccessToken = null;
        /// <summary>
        /// 是否支付成功
        /// </summary>
        public bool isPaySuccess = false;

        /// <summary>
        /// 计数器
        /// </summary>
        int iCount = 0;

        /// <summary>
        /// 支付结果是否已保存成功
        /// </summary>
        bool m_bIsSaveSuccess = false;
        /// <summary>
        /// 计时器
        /// </summary>
        System.Timers.Timer timerQueryResult = null;
        /// <summary>
        /// 是否在结账界面
        /// </summary>
        public bool m_InCheckout = false;
        /// <summary>
        /// 获取到结账对象
        /// </summary>
        public CheckoutManager.CheckOutObject checkOutObject = null;

        /// <summary>
        /// 店铺信息
        /// </summary>
        sys_shop_reg_info model = null;
        /// <summary>
        /// 窗体加载完成后，先出现后再进行一系列的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 如果 当前单没有 订单号 则退出，自动关闭
            if (this.currentBillsNo == null)
            {
                // A null bill number ends the window before any payment starts. IsBusyVisibility
                // is still Collapsed at this point, so TZXPayWindow_Closing does not cancel this
                // Close.
                MessageBoxHelper.Show("本次交易生成订单号出错 ，支付失败", "提示");

                this.Close();
                return;
            }

            // m_currentBillsNo keeps the bill number as it was passed in, while currentBillsNo is
            // overwritten with each attempt's trace code. Most payment cases build their trace
            // code from this saved copy, and the save step stores it as currentDDNo.
            m_currentBillsNo = this.currentBillsNo;
            // Shown with two decimals, for example 12.5 becomes "12.50". This label text is also
            // the amount that the audit line at the end of saveBtn_Click records.
            this.labelPayMoney.Content = m_payMoney.ToString("0.00");
            LoadingMask.TextBlockShowText.FontSize = 20;

            // Fetched once per window. When the model or its v_shop_no is null, the cases that
            // prefix the shop number skip the prefix and keep the rest of the trace code.
            model = SoftShopManagement.Instance.GetShopInfoModel();

            // Focus goes to the code box so that a scanner's keystrokes, and the key messages
            // posted by the keypad buttons through Enter, land in it straight away.
            textPayCode.Focus();

        }
        /// <summary>
        /// 按下按钮后的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            // Acts as the re-entry guard. The box stays disabled from here until a result or a
            // validation failure re-enables it, so a second click or Enter during a pending
            // payment does nothing.
            if (!textPayCode.IsEnabled) return;

            // The code is captured before the box is disabled. The same text, unmasked, goes to
            // BarCodePay, while every log line passes it through MaskValue.
            string payCode = this.textPayCode.Text.Trim();

            textPayCode.IsEnabled = false;
            // The box is disabled and the mask shown before validation. Each early return below
            // therefore has to undo both; otherwise input stays locked and TZXPayWindow_Closing
            // keeps cancelling the close.
            IsBusyVisibility = Visibility.Visible;
            if (iCount == 1)
            {
                MessageBoxHelper.ShowTip("异常情况", "提示");
                IsBusyVisibility = Visibility.Collapsed;
                this.textPayCode.IsEnabled = true;
                return;
            }

            // The text is checked after trimming, so a code made only of spaces counts as empty
            // and nothing is sent.
            if (this.textPayCode.Text.Trim().Length == 0)
            {
                MessageBoxHelper.ShowTip("请扫描读取", "提示");
                IsBusyVisibility = Visibility.Collapsed;
                this.textPayCode.IsEnabled = true;
                return;
            }

            LoadingMask.TextBlockShowText.Text = "正在支付中...请稍后";
            // The amount goes out as a whole number of hundredths. The cast truncates, so 12.345
            // becomes 1234 and 0.004 becomes 0; the zero case is rejected by the check below.
            int iPayMoney = (int)(m_payMoney * 100);
            // This starting value is the bill number, or a timestamp when the bill number is null.
            // Only the AliPay and ZLB_S cases send it as it stands; every other case replaces it
            // with a newly built code.
            string tzxTraceCode = this.currentBillsNo;
            if (this.currentBillsNo == null)
            {
                tzxTraceCode = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);
            }
            // This check comes after the trace code is chosen but before any case runs. A zero or
            // negative amount therefore never reaches BarCodePay and is not written to the audit
            // log.
            if (iPayMoney <= 0)
            {
                MessageBoxHelper.Show("请确保你的本次结算的价格是大于0的", "提示");
                IsBusyVisibility = Visibility.Collapsed;
                this.textPayCode.IsEnabled = true;
                return;
            }

            // The display name is read once for the audit line written after the switch.
            string payName = TzxPayManager.Instance.getPayName();
            // Every case below assigns currentBillsNo again, to its final trace code, before it
            // calls BarCodePay. SafeSendOnlinePayInfoToUI_f drops results whose
            // zenraren_order_number differs from it, so this assignment must stay ahead of the
            // call.
            this.currentBillsNo = tzxTraceCode;
            // The cases differ in three ways: how the trace code is built, its length cap, and
            // which credential field goes into which BarCodePay argument. All of them pass
            // SafeSendOnlinePayInfoToUI as the callback. A payment type without a case sends
            // nothing and goes straight to the audit line.
            switch (TzxPayManager.Instance.m_PaymentType)
            {
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_Wx:

                    // Bill number followed by a timestamp, for example "B100" plus "<ts>" gives
                    // "B100<ts>". A retry differs from the earlier attempt as long as the
                    // timestamp has changed. No length cap applies here.
                    tzxTraceCode = this.m_currentBillsNo + QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);

                    // Only the access token and the payment code pass through MaskValue. The
                    // merchant number, terminal id and trace code appear in full in this log line
                    // and in the matching lines of the other cases.
                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TZXPayWindow), "发起微信支付--->" + " m_strMerchantNo=" + this.m_strMerchantNo + " m_strTerminalId=" + m_strTerminalId
                       + " m_strAccessToken=" + MaskValue(m_strAccessToken) + " tzxBillsNo=" + tzxTraceCode + " TzxCode=" + MaskValue(payCode) + " iPayMoney=" + iPayMoney);

                    this.currentBillsNo = tzxTraceCode;

                    // Only the merchant number is passed as a credential. The terminal and token
                    // arguments are empty strings for this type.
                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, "", "", tzxTraceCode, payCode, iPayMoney.ToString(), SafeSendOnlinePayInfoToUI, false,
                        ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_Wx, "", "", "", "");

                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_AliPay:

                    // Here tzxTraceCode is still the incoming currentBillsNo. After a failure the
                    // callback does not rebuild currentBillsNo for AliPay, so a retry sends the
                    // same trace code again.
                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TZXPayWindow), "发起支付宝支付--->" + " m_strMerchantNo=" + this.m_strMerchantNo + " m_strTerminalId=" + m_strTerminalId
                       + " m_strAccessToken=" + MaskValue(m_strAccessToken) + " tzxBillsNo=" + tzxTraceCode + " TzxCode=" + MaskValue(payCode) + " iPayMoney=" + iPayMoney);

                    this.currentBillsNo = tzxTraceCode;
                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, tzxTraceCode, payCode, iPayMoney.ToString(), SafeSendOnlinePayInfoToUI, false,
                        ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_AliPay, "", "", "", "");

                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_KL:

                    // The KL trace code follows the same pattern as the _Wx case: bill number plus
                    // timestamp, with no shop prefix and no length cap.
                    tzxTraceCode = this.m_currentBillsNo + QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);

                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TZXPayWindow), "发起快联支付--->" + " m_strMerchantNo=" + this.m_strMerchantNo + " m_strTerminalId=" + m_strTerminalId
                       + " m_strAccessToken=" + MaskValue(m_strAccessToken) + " tzxBillsNo=" + tzxTraceCode + " TzxCode=" + MaskValue(payCode) + " iPayMoney=" + iPayMoney);

                    // The configuration check comes after the log line, so an attempt with a
                    // missing terminal id or token is still logged. Returning here also skips the
                    // audit line at the end of the method.
                    if (string.IsNullOrEmpty(m_strTerminalId) || string.IsNullOrEmpty(m_strAccessToken))
                    {
                        MessageBoxHelper.ShowTip("快联支付配置信息不足", "提示");
                        IsBusyVisibility = Visibility.Collapsed;
                        this.textPayCode.IsEnabled = true;
                        return;
                    }

                    // This order info holds the trace code and the decimal amount m_payMoney, not
                    // the hundredths figure that is sent as the amount.
                    string klOrderInfo = string.Format("订单号:{0}，支付金额{1}", tzxTraceCode, m_payMoney);
                    string klOperatorInfo = string.Format("操作员:{0}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name);

                    this.currentBillsNo = tzxTraceCode;

                    // For KL the merchant argument is empty, while the terminal id and token fill
                    // the next two slots. The order and operator info go into the tenth and
                    // eleventh arguments.
                    BelleRa.OnlinePaymentManager.BarCodePay("", m_strTerminalId, m_strAccessToken, tzxTraceCode, payCode, iPayMoney.ToString(), SafeSendOnlinePayInfoToUI, false,
                        ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_KL, klOrderInfo, klOperatorInfo, "", "");

                    break;
                // These three types share one branch and pass TzxPayManager.Instance.m_PaymentType
                // itself, so BarCodePay receives whichever of the three is selected.
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_ZLB:
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_ZLB_Other:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang:

                    tzxTraceCode = this.m_currentBillsNo + QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);
                    if (model != null && model.v_shop_no != null)
                    {
                        // The shop number goes in front, for example "S01" plus "B100<ts>" gives
                        // "S01B100<ts>". This branch has no length cap, unlike the ZLB_Ali and
                        // ZLB_Union cases.
                        tzxTraceCode = model.v_shop_no + tzxTraceCode;
                    }

                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TZXPayWindow), "发起 " + TzxPayManager.Instance.m_PaymentType.ToString() + "==" + this.m_strMerchantNo + " m_strTerminalId=" + m_strTerminalId
                       + " m_strAccessToken=" + MaskValue(m_strAccessToken) + " tzxBillsNo=" + tzxTraceCode + " TzxCode=" + MaskValue(payCode) + " iPayMoney=" + iPayMoney);

                    string zlbOrderInfo = string.Format("订单号:{0}，支付金额{1}", tzxTraceCode, m_payMoney);
                    // The system log pairs the new trace code with the original bill number, which
                    // links the two when a payment has to be traced later.
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("checkout", string.Format("订单号:{0} ,第三方单号：{1}，支付金额{2}", tzxTraceCode, m_currentBillsNo, m_payMoney), 0);

                    // In this branch the token goes in the second argument, where most other cases
                    // put the terminal id. The terminal id moves to the device-number slot, the
                    // twelfth argument.
                    string deviceNo = m_strTerminalId; // 终端号
                    string strOper = m_strAccessToken; // 操作员

                    this.currentBillsNo = tzxTraceCode;

                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, strOper, "", tzxTraceCode, payCode, iPayMoney.ToString(), SafeSendOnlinePayInfoToUI, false,
                        TzxPayManager.Instance.m_PaymentType, zlbOrderInfo, "", deviceNo, "");

                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_AnHuiNongJin:

                    // All three credentials are required, and they are checked before anything is
                    // built or logged, unlike the KL case. Returning here also skips the final
                    // audit line.
                    if (string.IsNullOrEmpty(m_strMerchantNo) || string.IsNullOrEmpty(m_strTerminalId) || string.IsNullOrEmpty(m_strAccessToken))
                    {
                        MessageBoxHelper.ShowTip("安徽农金支付配置信息不足", "提示");
                        IsBusyVisibility = Visibility.Collapsed;
                        this.textPayCode.IsEnabled = true;
                        return;
                    }

                    tzxTraceCode = this.m_currentBillsNo + QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);

                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("checkout", "订单号" + tzxTraceCode + "，金额：" + Math.Round(m_payMoney, 2).ToString() + "，系统订单号：" + m_currentBillsNo, 0);

                    // This order info carries iPayMoney, the hundredths figure. The KL and ZLB
                    // branches put m_payMoney in the same place.
                    string ahnjOrderInfo = string.Format("订单号:{0}，支付金额{1}", tzxTraceCode, iPayMoney);
                    string ahnjOperatorInfo = string.Format("操作员:{0},账号:{1}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name,
                        VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
                    // Only this type fetches a system trace number. It is sent as the last
                    // BarCodePay argument and logged with the order and operator info.
                    string systemTraceNo = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getSystemTraceNoOfAHNJ();

                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TZXPayWindow), "发起安徽农金支付--->" + " m_strMerchantNo=" + this.m_strMerchantNo + " m_strTerminalId=" + m_strTerminalId
                       + " m_strAccessToken=" + MaskValue(m_strAccessToken) + " tzxBillsNo=" + tzxTraceCode + " TzxCode=" + MaskValue(payCode) + " iPayMoney=" + iPayMoney
                       + " orderInfo=" + ahnjOrderInfo + " operatorInfo=" + ahnjOperatorInfo + " systemTraceNo=" + systemTraceNo);

                    this.currentBillsNo = tzxTraceCode;

                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, tzxTraceCode, payCode, iPayMoney.ToString(), SafeSendOnlinePayInfoToUI, false,
                        ZENRARENPaymentPlatformEnum.ZENRARENPay_AnHuiNongJin, ahnjOrderInfo, ahnjOperatorInfo, "", systemTraceNo);

                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_WXYS:

                    // Bill number plus timestamp, without a shop prefix or cap. BarCodePay below
                    // gets an empty terminal argument and receives the terminal id in the eleventh
                    // slot, where KL passes operator info.
                    tzxTraceCode = this.m_currentBillsNo + QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);

                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TZXPayWindow), "发起w商家id==" + this.m_strMerchantNo + " m_strTerminalId=" + m_strTerminalId
                       + " m_strAccessToken=" + MaskValue(m_strAccessToken) + " tzxBillsNo=" + tzxTraceCode + " TzxCode=" + MaskValue(payCode) + " iPayMoney=" + iPayMoney);

                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("checkout", "订单号" + tzxTraceCode + "，支付金额：" + Math.Round(m_payMoney, 2).ToString() + "订单号" + m_currentBillsNo, 0);

                    this.currentBillsNo = tzxTraceCode;

                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, "", m_strAccessToken, tzxTraceCode, payCode, iPayMoney.ToString(), SafeSendOnlinePayInfoToUI, false,
                        ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_WXYS, "", m_strTerminalId, "", "");

                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_ZLB_Wx:

                    tzxTraceCode = this.m_currentBillsNo + QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);

                    if (model != null && model.v_shop_no != null)
                    {
                        // Shop number, then bill number, then timestamp, with no cap. This case
                        // passes the terminal id but an empty token.
                        tzxTraceCode = model.v_shop_no + tzxTraceCode;
                    }

                    this.currentBillsNo = tzxTraceCode;

                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TZXPayWindow), "发起中联微信支付--->" + " m_strMerchantNo=" + this.m_strMerchantNo + " m_strTerminalId=" + m_strTerminalId
                       + " m_strAccessToken=" + MaskValue(m_strAccessToken) + " tzxBillsNo=" + tzxTraceCode + " TzxCode=" + MaskValue(payCode) + " iPayMoney=" + iPayMoney);

                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("checkout", "订单号" + this.currentBillsNo + "，支付金额：" + Math.Round(m_payMoney, 2).ToString() + "订单号" + m_currentBillsNo, 0);

                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, "", tzxTraceCode, payCode, iPayMoney.ToString(), SafeSendOnlinePayInfoToUI, false,
                        ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_ZLB_Wx, "", "", "", "");

                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_ZLB_Ali:

                    tzxTraceCode = this.m_currentBillsNo + QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);

                    if (model != null && model.v_shop_no != null)
                    {
                        tzxTraceCode = model.v_shop_no + tzxTraceCode;
                    }
                    // The code is capped at 32 characters. Substring keeps the front, so
                    // characters are lost from the end of the timestamp first: a 6-character shop
                    // number plus a 28-character bill-and-time string is 34 characters and is cut
                    // back to 32.
                    if (tzxTraceCode.Length > 32)
                    {
                        tzxTraceCode = tzxTraceCode.Substring(0, 32);
                    }

                    this.currentBillsNo = tzxTraceCode;

                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TZXPayWindow), "发起中联支付宝支付--->" + " m_strMerchantNo=" + this.m_strMerchantNo + " m_strTerminalId=" + m_strTerminalId
                       + " m_strAccessToken=" + MaskValue(m_strAccessToken) + " tzxBillsNo=" + tzxTraceCode + " TzxCode=" + MaskValue(payCode) + " iPayMoney=" + iPayMoney);

                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("checkout", "订单号" + this.currentBillsNo + "，支付金额：" + Math.Round(m_payMoney, 2).ToString() + "订单号" + m_currentBillsNo, 0);

                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, "", tzxTraceCode, payCode, iPayMoney.ToString(), SafeSendOnlinePayInfoToUI, false,
                        ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_ZLB_Ali, "", "", "", "");

                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_ZLB_Union:

                    tzxTraceCode = this.m_currentBillsNo + QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);

                    if (model != null && model.v_shop_no != null)
                    {
                        tzxTraceCode = model.v_shop_no + tzxTraceCode;
                    }
                    // The same build and the same 32-character cap as the ZLB_Ali case. Only the
                    // platform value passed to BarCodePay differs.
                    if (tzxTraceCode.Length > 32)
                    {
                        tzxTraceCode = tzxTraceCode.Substring(0, 32);
                    }

                    this.currentBillsNo = tzxTraceCode;

                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TZXPayWindow), "发起中联银联支付--->" + " m_strMerchantNo=" + this.m_strMerchantNo + " m_strTerminalId=" + m_strTerminalId
                       + " m_strAccessToken=" + MaskValue(m_strAccessToken) + " tzxBillsNo=" + tzxTraceCode + " TzxCode=" + MaskValue(payCode) + " iPayMoney=" + iPayMoney);

                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("checkout", "订单号" + this.currentBillsNo + "，支付金额：" + Math.Round(m_payMoney, 2).ToString() + "订单号" + m_currentBillsNo, 0);

                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, "", tzxTraceCode, payCode, iPayMoney.ToString(), SafeSendOnlinePayInfoToUI, false,
                        ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_ZLB_Union, "", "", "", "");

                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_BBQ_NEW:

                    // Bill number plus timestamp, with no prefix or cap. All three credentials are
                    // passed.
                    tzxTraceCode = this.m_currentBillsNo + QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);

                    this.currentBillsNo = tzxTraceCode;

                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TZXPayWindow), "发起balala支付--->" + " m_strMerchantNo=" + this.m_strMerchantNo + " m_strTerminalId=" + m_strTerminalId
                       + " m_strAccessToken=" + MaskValue(m_strAccessToken) + " tzxBillsNo=" + tzxTraceCode + " TzxCode=" + MaskValue(payCode) + " iPayMoney=" + iPayMoney);

                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("checkout", "订单号" + this.currentBillsNo + "，支付金额：" + Math.Round(m_payMoney, 2).ToString() + "订单号" + m_currentBillsNo, 0);

                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, tzxTraceCode, payCode, iPayMoney.ToString(), SafeSendOnlinePayInfoToUI, false,
                        ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_BBQ_NEW, "", "", "", "");

                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_UOUPAY:

                    // The bill number is left out here. The trace code is only a timestamp,
                    // prefixed with the shop number when one is known.
                    tzxTraceCode = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);

                    if (model != null && model.v_shop_no != null)
                    {
                        tzxTraceCode = model.v_shop_no + tzxTraceCode;
                    }
                    // The shop number and timestamp are cut to 30 characters.
                    if (tzxTraceCode.Length > 30)
                    {
                        tzxTraceCode = tzxTraceCode.Substring(0, 30);
                    }

                    this.currentBillsNo = tzxTraceCode;

                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TZXPayWindow), "发起优付支付--->" + " m_strMerchantNo=" + this.m_strMerchantNo + " m_strTerminalId=" + m_strTerminalId
                       + " m_strAccessToken=" + MaskValue(m_strAccessToken) + " tzxBillsNo=" + tzxTraceCode + " TzxCode=" + MaskValue(payCode) + " iPayMoney=" + iPayMoney);

                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("checkout", "订单号" + this.currentBillsNo + "，支付金额：" + Math.Round(m_payMoney, 2).ToString() + "订单号" + m_currentBillsNo, 0);

                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, tzxTraceCode, payCode, iPayMoney.ToString(), SafeSendOnlinePayInfoToUI, false,
                        ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_UOUPAY, "", "", "", "");

                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_ZLB_S:

                    // This case neither appends a timestamp nor adds the shop number; it only caps
                    // the incoming code at 32 characters. As with AliPay, the callback keeps
                    // currentBillsNo after a failure, so a retry sends the same code.
                    if (tzxTraceCode.Length > 32)
                    {
                        tzxTraceCode = tzxTraceCode.Substring(0, 32);
                    }

                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TZXPayWindow), "发起中联刷卡支付--->" + " m_strMerchantNo=" + this.m_strMerchantNo + " m_strTerminalId=" + m_strTerminalId
                       + " m_strAccessToken=" + MaskValue(m_strAccessToken) + " tzxBillsNo=" + tzxTraceCode + " TzxCode=" + MaskValue(payCode) + " iPayMoney=" + iPayMoney);

                    // Unlike the other cases, this entry goes to the "detailmanagement" log
                    // category instead of "checkout".
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("detailmanagement", string.Format("订单号:{0} ,第三方单号：{1}，支付金额{2}", tzxTraceCode, m_currentBillsNo, m_payMoney), 0);

                    this.currentBillsNo = tzxTraceCode;

                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, tzxTraceCode, payCode, iPayMoney.ToString(), SafeSendOnlinePayInfoToUI, false,
                        ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_ZLB_S, "", "", "", "");

                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_GATEWAY:

                    // A timestamp with an optional shop prefix, capped at 32. The CMB, CMB_WX and
                    // HFZWX cases use the same 32-character limit; the CMB cases below differ only
                    // in their caps and in the tenth argument.
                    tzxTraceCode = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);
                    if (model != null && model.v_shop_no != null)
                    {
                        tzxTraceCode = model.v_shop_no + tzxTraceCode;
                    }
                    if (tzxTraceCode.Length > 32)
                    {
                        tzxTraceCode = tzxTraceCode.Substring(0, 32);
                    }

                    this.currentBillsNo = tzxTraceCode;

                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TZXPayWindow), "发起付临门网关支付--->" + " m_strMerchantNo=" + this.m_strMerchantNo + " m_strTerminalId=" + m_strTerminalId
                       + " m_strAccessToken=" + MaskValue(m_strAccessToken) + " tzxBillsNo=" + tzxTraceCode + " TzxCode=" + MaskValue(payCode) + " iPayMoney=" + iPayMoney);

                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("checkout", "订单号" + this.currentBillsNo + "，支付金额：" + Math.Round(m_payMoney, 2).ToString() + "订单号" + m_currentBillsNo, 0);

                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, tzxTraceCode, payCode, iPayMoney.ToString(), SafeSendOnlinePayInfoToUI, false,
                        ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_GATEWAY, "", "", "", "");

                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_CMB:
                    tzxTraceCode = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);

                    if (model != null && model.v_shop_no != null)
                    {
                        tzxTraceCode = model.v_shop_no + tzxTraceCode;
                    }
                    if (tzxTraceCode.Length > 32)
                    {
                        tzxTraceCode = tzxTraceCode.Substring(0, 32);
                    }

                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TZXPayWindow), "发起招行聚合支付宝支付--->" + " m_strMerchantNo=" + this.m_strMerchantNo + " m_strTerminalId=" + m_strTerminalId
                       + " m_strAccessToken=" + MaskValue(m_strAccessToken) + " tzxBillsNo=" + tzxTraceCode + " TzxCode=" + MaskValue(payCode) + " iPayMoney=" + iPayMoney);

                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("checkout", string.Format("订单号:{0} ,第三方单号：{1}，支付金额{2}", tzxTraceCode, m_currentBillsNo, m_payMoney), 0);

                    this.currentBillsNo = tzxTraceCode;
                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, tzxTraceCode, payCode, iPayMoney.ToString(), SafeSendOnlinePayInfoToUI, false,
                        ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_CMB, "", "", "", "");

                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_CMB_WX:
                    tzxTraceCode = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);

                    if (model != null && model.v_shop_no != null)
                    {
                        tzxTraceCode = model.v_shop_no + tzxTraceCode;
                    }
                    if (tzxTraceCode.Length > 32)
                    {
                        tzxTraceCode = tzxTraceCode.Substring(0, 32);
                    }

                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TZXPayWindow), "发起招行聚合微信支付--->" + " m_strMerchantNo=" + this.m_strMerchantNo + " m_strTerminalId=" + m_strTerminalId
                       + " m_strAccessToken=" + MaskValue(m_strAccessToken) + " tzxBillsNo=" + tzxTraceCode + " TzxCode=" + MaskValue(payCode) + " iPayMoney=" + iPayMoney);


                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("checkout", string.Format("订单号:{0} ,第三方单号：{1}，支付金额{2}", tzxTraceCode, m_currentBillsNo, m_payMoney), 0);

                    this.currentBillsNo = tzxTraceCode;
                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, tzxTraceCode, payCode, iPayMoney.ToString(), SafeSendOnlinePayInfoToUI, false,
                        ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_CMB_WX, "", "", "", "");

                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_CMB_NCB:
                    System.Random random = new System.Random();
                    // Built from the first four and last four characters of the access token, 14
                    // digits of local time and a random number from 100000 to 998999 (the upper
                    // bound is exclusive), giving 28 characters every time. The token must be at
                    // least four characters long, or Substring throws.
                    tzxTraceCode = m_strAccessToken.Substring(0, 4) + m_strAccessToken.Substring(m_strAccessToken.Length - 4, 4)
                        + DateTime.Now.ToString("yyyyMMddHHmmss") + random.Next(100000, 999999).ToString();

                    this.currentBillsNo = tzxTraceCode;

                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TZXPayWindow), "发起招行聚合NCB银行卡支付--->" + " m_strMerchantNo=" + this.m_strMerchantNo + " m_strTerminalId=" + m_strTerminalId
                       + " m_strAccessToken=" + MaskValue(m_strAccessToken) + " tzxBillsNo=" + tzxTraceCode + " TzxCode=" + MaskValue(payCode) + " iPayMoney=" + iPayMoney);


                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("checkout", string.Format("订单号:{0} ,第三方单号：{1}，支付金额{2}", tzxTraceCode, m_currentBillsNo, m_payMoney), 0);

                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, tzxTraceCode, payCode, iPayMoney.ToString(), SafeSendOnlinePayInfoToUI, false,
                        ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_CMB_NCB, "", "", "", "");

                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_CMB_QQ:
                    tzxTraceCode = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);

                    if (model != null && model.v_shop_no != null)
                    {
                        tzxTraceCode = model.v_shop_no + tzxTraceCode;
                    }

                    this.currentBillsNo = tzxTraceCode;

                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TZXPayWindow), "发起招行聚合QQ支付--->" + " m_strMerchantNo=" + this.m_strMerchantNo + " m_strTerminalId=" + m_strTerminalId
                       + " m_strAccessToken=" + MaskValue(m_strAccessToken) + " tzxBillsNo=" + tzxTraceCode + " TzxCode=" + MaskValue(payCode) + " iPayMoney=" + iPayMoney);


                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("checkout", string.Format("订单号:{0} ,第三方单号：{1}，支付金额{2}", tzxTraceCode, m_currentBillsNo, m_payMoney), 0);

                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, tzxTraceCode, payCode, iPayMoney.ToString(), SafeSendOnlinePayInfoToUI, false,
                        ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_CMB_QQ, "", "", "", "");

                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_CMB_CUP:
                    tzxTraceCode = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);

                    if (model != null && model.v_shop_no != null)
                    {
                        tzxTraceCode = model.v_shop_no + tzxTraceCode;
                    }
                    // The cap is 40 characters here and in CMB_PUCMPAY. These two, the four
                    // UOUPAY_* variants and both HF* cases pass App.m_strPuIp in the tenth
                    // argument.
                    if (tzxTraceCode.Length > 40)
                    {
                        tzxTraceCode = tzxTraceCode.Substring(0, 40);
                    }

                    this.currentBillsNo = tzxTraceCode;

                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TZXPayWindow), "发起招行聚合银联支付--->" + " m_strMerchantNo=" + this.m_strMerchantNo + " m_strTerminalId=" + m_strTerminalId
                       + " m_strAccessToken=" + MaskValue(m_strAccessToken) + " tzxBillsNo=" + tzxTraceCode + " TzxCode=" + MaskValue(payCode) + " iPayMoney=" + iPayMoney);

                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("checkout", string.Format("订单号:{0} ,第三方单号：{1}，支付金额{2}", tzxTraceCode, m_currentBillsNo, m_payMoney), 0);

                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, tzxTraceCode, payCode, iPayMoney.ToString(), SafeSendOnlinePayInfoToUI, false,
                        ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_CMB_CUP, App.m_strPuIp, "", "", "");

                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_CMB_PUCMPAY:
                    tzxTraceCode = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);

                    if (model != null && model.v_shop_no != null)
                    {
                        tzxTraceCode = model.v_shop_no + tzxTraceCode;
                    }
                    if (tzxTraceCode.Length > 40)
                    {
                        tzxTraceCode = tzxTraceCode.Substring(0, 40);
                    }

                    this.currentBillsNo = tzxTraceCode;

                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TZXPayWindow), "发起招行聚合支付(口碑)--->" + " m_strMerchantNo=" + this.m_strMerchantNo + " m_strTerminalId=" + m_strTerminalId
                       + " m_strAccessToken=" + MaskValue(m_strAccessToken) + " tzxBillsNo=" + tzxTraceCode + " TzxCode=" + MaskValue(payCode) + " iPayMoney=" + iPayMoney);

                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("checkout", string.Format("订单号:{0} ,第三方单号：{1}，支付金额{2}", tzxTraceCode, m_currentBillsNo, m_payMoney), 0);

                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, tzxTraceCode, payCode, iPayMoney.ToString(), SafeSendOnlinePayInfoToUI, false,
                        ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_CMB_PUCMPAY, App.m_strPuIp, "", "", "");

                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_UOUPAY_ALI:
                    tzxTraceCode = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);

                    if (model != null && model.v_shop_no != null)
                    {
                        tzxTraceCode = model.v_shop_no + tzxTraceCode;
                    }
                    // The cap is 64 characters for UOUPAY_ALI, UOUPAY_WX, UOUPAY_QQ and HFZFB.
                    // UOUPAY and UOUPAY_UNION use 30, and HFZWX uses 32.
                    if (tzxTraceCode.Length > 64)
                    {
                        tzxTraceCode = tzxTraceCode.Substring(0, 64);
                    }

                    this.currentBillsNo = tzxTraceCode;

                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TZXPayWindow), "发起优付支付宝支付--->" + " m_strMerchantNo=" + this.m_strMerchantNo + " m_strTerminalId=" + m_strTerminalId
                       + " m_strAccessToken=" + MaskValue(m_strAccessToken) + " tzxBillsNo=" + tzxTraceCode + " TzxCode=" + MaskValue(payCode) + " iPayMoney=" + iPayMoney);

                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("checkout", string.Format("订单号:{0} ,第三方单号：{1}，支付金额{2}", tzxTraceCode, m_currentBillsNo, m_payMoney), 0);

                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, tzxTraceCode, payCode, iPayMoney.ToString(), SafeSendOnlinePayInfoToUI, false,
                        ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_UOUPAY_ALI, App.m_strPuIp, "", "", "");

                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_UOUPAY_WX:
                    tzxTraceCode = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);

                    if (model != null && model.v_shop_no != null)
                    {
                        tzxTraceCode = model.v_shop_no + tzxTraceCode;
                    }
                    if (tzxTraceCode.Length > 64)
                    {
                        tzxTraceCode = tzxTraceCode.Substring(0, 64);
                    }

                    this.currentBillsNo = tzxTraceCode;

                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TZXPayWindow), "发起优付微信支付--->" + " m_strMerchantNo=" + this.m_strMerchantNo + " m_strTerminalId=" + m_strTerminalId
                       + " m_strAccessToken=" + MaskValue(m_strAccessToken) + " tzxBillsNo=" + tzxTraceCode + " TzxCode=" + MaskValue(payCode) + " iPayMoney=" + iPayMoney);

                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("checkout", string.Format("订单号:{0} ,第三方单号：{1}，支付金额{2}", tzxTraceCode, m_currentBillsNo, m_payMoney), 0);

                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, tzxTraceCode, payCode, iPayMoney.ToString(), SafeSendOnlinePayInfoToUI, false,
                        ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_UOUPAY_WX, App.m_strPuIp, "", "", "");

                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_UOUPAY_UNION:
                    tzxTraceCode = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);

                    if (model != null && model.v_shop_no != null)
                    {
                        tzxTraceCode = model.v_shop_no + tzxTraceCode;
                    }
                    if (tzxTraceCode.Length > 30)
                    {
                        tzxTraceCode = tzxTraceCode.Substring(0, 30);
                    }

                    this.currentBillsNo = tzxTraceCode;

                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TZXPayWindow), "发起优付银联支付--->" + " m_strMerchantNo=" + this.m_strMerchantNo + " m_strTerminalId=" + m_strTerminalId
                       + " m_strAccessToken=" + MaskValue(m_strAccessToken) + " tzxBillsNo=" + tzxTraceCode + " TzxCode=" + MaskValue(payCode) + " iPayMoney=" + iPayMoney);

                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("checkout", string.Format("订单号:{0} ,第三方单号：{1}，支付金额{2}", tzxTraceCode, m_currentBillsNo, m_payMoney), 0);

                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, tzxTraceCode, payCode, iPayMoney.ToString(), SafeSendOnlinePayInfoToUI, false,
                        ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_UOUPAY_UNION, App.m_strPuIp, "", "", "");

                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_UOUPAY_QQ:
                    tzxTraceCode = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);

                    if (model != null && model.v_shop_no != null)
                    {
                        tzxTraceCode = model.v_shop_no + tzxTraceCode;
                    }
                    if (tzxTraceCode.Length > 64)
                    {
                        tzxTraceCode = tzxTraceCode.Substring(0, 64);
                    }

                    this.currentBillsNo = tzxTraceCode;

                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TZXPayWindow), "发起优付QQ支付--->" + " m_strMerchantNo=" + this.m_strMerchantNo + " m_strTerminalId=" + m_strTerminalId
                       + " m_strAccessToken=" + MaskValue(m_strAccessToken) + " tzxBillsNo=" + tzxTraceCode + " TzxCode=" + MaskValue(payCode) + " iPayMoney=" + iPayMoney);

                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("checkout", string.Format("订单号:{0} ,第三方单号：{1}，支付金额{2}", tzxTraceCode, m_currentBillsNo, m_payMoney), 0);

                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, tzxTraceCode, payCode, iPayMoney.ToString(), SafeSendOnlinePayInfoToUI, false,
                        ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_UOUPAY_QQ, App.m_strPuIp, "", "", "");

                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_HFZFB:
                    tzxTraceCode = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);

                    if (model != null && model.v_shop_no != null)
                    {
                        tzxTraceCode = model.v_shop_no + tzxTraceCode;
                    }
                    if (tzxTraceCode.Length > 64)
                    {
                        tzxTraceCode = tzxTraceCode.Substring(0, 64);
                    }

                    this.currentBillsNo = tzxTraceCode;

                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TZXPayWindow), "发起刷脸支付宝支付--->" + " m_strMerchantNo=" + this.m_strMerchantNo + " m_strTerminalId=" + m_strTerminalId
                       + " m_strAccessToken=" + MaskValue(m_strAccessToken) + " tzxBillsNo=" + tzxTraceCode + " TzxCode=" + MaskValue(payCode) + " iPayMoney=" + iPayMoney);

                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("checkout", string.Format("订单号:{0} ,第三方单号：{1}，支付金额{2}", tzxTraceCode, m_currentBillsNo, m_payMoney), 0);

                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, tzxTraceCode, payCode, iPayMoney.ToString(), SafeSendOnlinePayInfoToUI, false,
                        ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_HFZFB, App.m_strPuIp, "", "", "");

                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_HFZWX:
                    tzxTraceCode = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);

                    if (model != null && model.v_shop_no != null)
                    {
                        tzxTraceCode = model.v_shop_no + tzxTraceCode;
                    }
                    if (tzxTraceCode.Length > 32)
                    {
                        tzxTraceCode = tzxTraceCode.Substring(0, 32);
                    }

                    this.currentBillsNo = tzxTraceCode;

                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TZXPayWindow), "发起刷脸微信支付--->" + " m_strMerchantNo=" + this.m_strMerchantNo + " m_strTerminalId=" + m_strTerminalId
                       + " m_strAccessToken=" + MaskValue(m_strAccessToken) + " tzxBillsNo=" + tzxTraceCode + " TzxCode=" + MaskValue(payCode) + " iPayMoney=" + iPayMoney);

                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("checkout", string.Format("订单号:{0} ,第三方单号：{1}，支付金额{2}", tzxTraceCode, m_currentBillsNo, m_payMoney), 0);

                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, tzxTraceCode, payCode, iPayMoney.ToString(), SafeSendOnlinePayInfoToUI, false,
                        ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_HFZWX, App.m_strPuIp, "", "", "");

                    break;
            }
            // The audit line is written whichever case ran, but not after the early returns above.
            // It records the masked box text, the label's two-decimal amount and the last trace
            // code built.
            string text = string.Format(@"操作员:{0},账号:{1}向付款方工号为:[{2}],付款码为:[{3}]支付[{4}],本地订单号为:{5}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name,
                        VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, this.labelPayMoney.Content, MaskValue(this.textPayCode.Text), payName, tzxTraceCode);

            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("checkout", text, 0);
        }

        /// <summary>
        /// 安全的发送支付的信息
        /// </summary>
        /// <param name="barCodePayResultInfo"></param>

        public void SafeSendOnlinePayInfoToUI(BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo)
        {
            // BarCodePay calls back from wherever the payment library runs. Invoke runs
            // SafeSendOnlinePayInfoToUI_f on this window's dispatcher, and that method only queues
            // the real work with BeginInvoke, so the caller waits only until the work is queued.
            Dispatcher.Invoke(new TzxBarCodePayResultUIDelegate(SafeSendOnlinePayInfoToUI_f), barCodePayResultInfo);
        }

        /// <summary>
        /// 委托
        /// </summary>
        /// <param name="barCodePayResultInfo"></param>
        private delegate void TzxBarCodePayResultUIDelegate(BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo);

        /// <summary>
        /// 从线程中发送消息到界面
        /// </summary>
        /// <param name="barCodePayResultInfo"></param>
        private void SafeSendOnlinePayInfoToUI_f(BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo)
        {
            // UI线程
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The flag is reset for each result, so a save from an earlier attempt cannot make
                // this one look saved. It is read again below and by Timer_Elapsed2 when the timer
                // fires.
                m_bIsSaveSuccess = false;

                // A result for any other trace code is only logged, and the UI keeps waiting for
                // the matching result. A null zenraren_order_number passes this check and is
                // handled as the current attempt.
                if ((barCodePayResultInfo.zenraren_order_number != null && barCodePayResultInfo.zenraren_order_number != this.currentBillsNo))
                {
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("checkout", "收到收银机线程正在处理的返回订单(此时锁屏,结账不成功请重试)"
                        + this.currentBillsNo + "传入：" + barCodePayResultInfo.zenraren_order_number + " 支付方式" + TzxPayManager.Instance.getPayName(), 0);
                }
                else
                {

                    // 这里做人工确认！
                    if (!barCodePayResultInfo.is_pay_success && barCodePayResultInfo.pay_error_code == ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout
                        && TzxPayManager.Instance.isPaymentTimeoutConfirm())
                    {
                        if (TzxPayManager.Instance.showQuestionToCashier(this))
                        {
                            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("checkout", "订单号" + m_currentBillsNo
                                + "使用" + TzxPayManager.Instance.getPayName() + "支付超时后人工确认收到支付金额：" + Math.Round(m_payMoney, 2).ToString(), 0);
                            IsBusyVisibility = Visibility.Collapsed;

                            if (this.delegateTZXPayForm != null)
                            {
                                // When the cashier confirms, the amount is handed to the delegate
                                // even in checkout mode. prepareCheckoutDataMethod is not called
                                // on this path.
                                delegateTZXPayForm(m_payMoney);
                            }
                            // 设置支付成功
                            this.isPaySuccess = true;
                            // 执行关闭
                            this.Close();

                            if (PublicVariables.MainView != null)
                            {
                                PublicVariables.MainView.Activate();
                            }
                        }
                        else
                        {
                            // When the cashier declines, only a log line is written here. Control
                            // then goes on below, and because is_pay_success is false it reaches
                            // the failure branch.
                            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("checkout", "订单号" + m_currentBillsNo + "使用" + TzxPayManager.Instance.getPayName()
                                + "支付失败后人工未确认收到支付金额：" + m_payMoney.ToString(), 0);
                        }
                    }

                    // 如果 是支付成功了 则保存
                    if (barCodePayResultInfo.is_pay_success)
                    {
                        // The save runs only on reported success. Its return value alone decides
                        // which of the two branches below runs.
                        m_bIsSaveSuccess = saveTZXPaymentIndent(barCodePayResultInfo);
                    }

                    string returnMessage = barCodePayResultInfo.return_msg;
                    string showMessage = "";
                    try
                    {
                        // Line breaks are stripped before parsing. For example, '{"msg":"ok"}'
                        // shows "ok", while plain text, a JSON array or a null message lands in
                        // the catch, which shows the raw text.
                        returnMessage = returnMessage.Replace("\r", "");
                        returnMessage = returnMessage.Replace("\n", "");
                        JObject jsonObject = (JObject)JsonConvert.DeserializeObject(returnMessage);
                        showMessage = jsonObject.Value<string>("msg");
                    }
                    catch
                    {
                        showMessage = returnMessage;
                    }

                    if (m_bIsSaveSuccess)
                    {
                        bool isSuccess = true;
                        // In checkout mode the checkout entry replaces the delegate, and its bool
                        // result picks the tooltip. Outside checkout mode the delegate is called
                        // and isSuccess stays true.
                        if (m_InCheckout)
                        {
                            if (checkOutObject == null || checkOutObject.prepareCheckoutDataMethod == null)
                            {
                                // When the checkout object or its method is missing, this result
                                // returns without a tooltip, a log line or a timer.
                                return;
                            }

                            // 结算入口
                            isSuccess = checkOutObject.prepareCheckoutDataMethod(checkOutObject.ClearMethod,
                                    checkOutObject.CommodityList, checkOutObject.PaymentModel, m_payMoney, 0, 0, 0, checkOutObject.remake, 0);
                        }
                        else
                        {
                            if (this.delegateTZXPayForm != null)
                            {
                                delegateTZXPayForm(m_payMoney);
                            }
                        }

                        if (isSuccess)
                        {
                            this.TooltipEx.ShowScuuess("网络交易", showMessage);

                            this.TooltipEx.Visibility = Visibility.Visible;
                            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("checkout", "订单号" + m_currentBillsNo + "使用" + TzxPayManager.Instance.getPayName()
                                + "支付后后收到支付金额：" + Math.Round(m_payMoney, 2).ToString(), 0);

                            // On success the timer is started. Because m_bIsSaveSuccess is true,
                            // Timer_Elapsed2 closes the window two seconds later.
                            setSuccessIsTimerObject();
                        }
                        else
                        {
                            // The payment was saved but the checkout entry reported failure.
                            // m_bIsSaveSuccess is still true on this path, so the timer started
                            // below also closes the window after two seconds.
                            this.TooltipEx.ShowFailure("付款失败", showMessage);
                            this.TooltipEx.Visibility = Visibility.Visible;
                            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("checkout", "订单号" + m_currentBillsNo + "使用" + TzxPayManager.Instance.getPayName()
                                + "支付后后付款出错，不能进入结账入口，金额：" + Math.Round(m_payMoney, 2).ToString() + "原因：" + showMessage, 0);


                            setSuccessIsTimerObject();

                            if (TzxPayManager.Instance.m_PaymentType != ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_AliPay &&
                                !(TzxPayManager.Instance.m_PaymentType == ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_ZLB_S))
                            {
                                // The retry code is the original bill number plus a new timestamp,
                                // for example "B100<ts2>". It is skipped for AliPay and ZLB_S,
                                // which send currentBillsNo unchanged on the next click.
                                this.currentBillsNo = m_currentBillsNo + QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);
                            }
                            IsBusyVisibility = Visibility.Collapsed;
                            textPayCode.IsEnabled = true;
                            textPayCode.SelectAll();
                            textPayCode.Focus();
                        }
                    }
                    else
                    {

                        // 提醒付款出错，查看原因
                        this.TooltipEx.ShowFailure("付款失败", showMessage);
                        this.TooltipEx.Visibility = Visibility.Visible;
                        VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("checkout", "订单号" + m_currentBillsNo + "使用" + TzxPayManager.Instance.getPayName()
                            + "支付失败，金额：" + m_payMoney.ToString() + "原因：" + showMessage, 0);

                        setSuccessIsTimerObject();

                        if (TzxPayManager.Instance.m_PaymentType != ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_AliPay &&
                            !(TzxPayManager.Instance.m_PaymentType == ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_ZLB_S))
                        {
                            // Set for the same reason as in the branch above. For the other types
                            // saveBtn_Click builds a new code anyway, so this value matters mainly
                            // to results that arrive before the next click.
                            this.currentBillsNo = m_currentBillsNo + QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);
                        }
                    }
                }


            }));

        }



        /// <summary>
        /// 计时器
        /// </summary>
        private void setSuccessIsTimerObject()
        {
            // A timer is created only when none is pending. If a second result arrives within the
            // two seconds, it relies on the tick already scheduled, which reads the latest
            // m_bIsSaveSuccess.
            if (this.timerQueryResult == null)
            {
                this.timerQueryResult = new System.Timers.Timer();
                this.timerQueryResult.Interval = 2000;
                // 在其Elapsed事件的事件处理程序中写入处理代码：
                this.timerQueryResult.Elapsed += new ElapsedEventHandler(Timer_Elapsed2);
                // System.Timers.Timer repeats by default. Timer_Elapsed2 stops the timer on its
                // first tick, so it acts once, two seconds after it starts.
                this.timerQueryResult.Enabled = true;
            }
        }

        /// <summary>
        ///  计时完成后执行的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Timer_Elapsed2(object sender, System.EventArgs e)
        {
            // Stopping the timer and clearing the field lets the next result create a new timer.
            // This handler runs on a thread-pool thread, which is why the UI work below goes
            // through Dispatcher.Invoke.
            timerQueryResult.Stop();
            timerQueryResult = null;

            // The flag is read when the timer fires, so it reflects the latest result. If it is
            // false, input is re-enabled for a retry; if it is true, the window closes.
            if (!m_bIsSaveSuccess)
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    IsBusyVisibility = Visibility.Collapsed;
                    this.TooltipEx.Visibility = Visibility.Collapsed;
                    this.textPayCode.IsEnabled = true;
                    this.textPayCode.SelectAll();
                    this.textPayCode.Focus();

                }));
            }
            else
            {
                // isPaySuccess is set before Close so that TZXPayWindow_Closing does not cancel
                // it.
                isPaySuccess = true;
                IsBusyVisibility = Visibility.Collapsed;
                Dispatcher.Invoke(new Action(() =>
                {
                    this.Close();
                    if (VeltaVia.Modules.StaticVariables.PublicVariables.MainView != null)
                    {
                        VeltaVia.Modules.StaticVariables.PublicVariables.MainView.Activate();
                    }
                }));
            }
        }

        /// <summary>
        /// 保存支付信息
        /// </summary>
        /// <param name="barCodePayResultInfo"></param>

        private bool saveTZXPaymentIndent(BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo)
        {
            // This method re-checks is_pay_success, so passing a failed result only adds a log
            // line and returns false.
            bool isSaveSuccess = false;
            if (barCodePayResultInfo.is_pay_success)
            {
                // isSaveSuccess becomes true as soon as success is reported. Nothing that
                // TzxPayManager.Instance.saveTZXPaymentIndent returns is used here, so the flag
                // reflects is_pay_success only.
                isSaveSuccess = true;
                // 传递账单号 和 账单中票据的流水号 --》 barCodePayResultInfo
                // 传递支付的金额 --》 m_payMoney
                // 传递支付的方式 0 --支付

                TzxIndentParam tzxIndentParam = new TzxIndentParam();
                tzxIndentParam.barCodePayResultInfo = barCodePayResultInfo;
                tzxIndentParam.payMoney = m_payMoney;
                tzxIndentParam.tzxPayOpt = 0;
                // The original bill number is stored as currentDDNo, while the trace code actually
                // sent is not put in any field of this parameter.
                tzxIndentParam.currentDDNo = m_currentBillsNo;
                tzxIndentParam.tzxPayType = VeltaVia.Modules.ZenrarenPayManager.ZENRARENPayType.ZENRARENPayType_Checkout;
                tzxIndentParam.strAccessToken = m_strAccessToken;
                tzxIndentParam.strTerminalId = m_strTerminalId;
                tzxIndentParam.strMerchantNo = m_strMerchantNo;
                TzxPayManager.Instance.saveTZXPaymentIndent(tzxIndentParam, "");
                // isPaySuccess is set here as well, which lets the window close from now on even
                // while the busy mask is still showing.
                this.isPaySuccess = true;
            }
            else
            {
                // This log line uses currentBillsNo, the last trace code, rather than the original
                // bill number.
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("checkout", "订单号" + currentBillsNo + "使用扫码支付后，金额：" + Math.Round(m_payMoney, 2).ToString() + "支付失败", 0);
            }
            return isSaveSuccess;
        }

        /// <summary>
        /// 日志中只保留末尾4位，其余以*代替
        /// </summary>
        /// <param name="value"></param>
        private static string MaskValue(string value)
        {
            // Null or empty input is returned unchanged, so the log shows nothing rather than
            // stars.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            if (value.Length <= 4)
            {
                // A value of four characters or fewer is fully starred, for example "abc" becomes
                // "***".
                return new string('*', value.Length);
            }
            // For example, "1234567890" becomes "******7890", which keeps the length and the last
            // four characters.
            return new string('*', value.Length - 4) + value.Substring(value.Length - 4);
        }

        /// <summary>
        /// 用户扫描二维码支付
        /// </summary>

        private void UserScanQRCodeToPay()
        {
            // This method locks input in the same way as saveBtn_Click but takes no code from the
            // box. It starts a QR flow whose result comes back through the same callback.
            IsBusyVisibility = Visibility.Visible;
            this.textPayCode.IsEnabled = false;

            LoadingMask.TextBlockShowText.Text = "正在支付中...请稍后";
            int iPayMoney = (int)(m_payMoney * 100);

            // A new timestamp is used as the order number, and currentBillsNo is left as it was.
            // The callback's order-number check therefore compares against the previous value. The
            // string returned by the call is stored but not used in this method.
            string result = BelleRa.OnlinePaymentManager.UserScanQRCodeToPay(m_strMerchantNo, m_strTerminalId, m_strAccessToken,
                QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now), iPayMoney.ToString(), SafeSendOnlinePayInfoToUI, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatform_AliPay,
                 PayType.PayType_WeChat, null, "", "", "", "");
        }

        /// <summary>
        /// 用户非正常关闭窗体进行处理
        /// </summary>

        private void TZXPayWindow_Closing(object sender, CancelEventArgs e)
        {
            // Closing is refused while a payment is in progress, meaning the mask is visible and
            // no success has been recorded. Paths that close on purpose set isPaySuccess first.
            if (IsBusyVisibility == Visibility.Visible && !isPaySuccess)
            {
                MessageBoxHelper.ShowWarning("不能结束付款", "提示");
                e.Cancel = true;
            }
        }


        /// <summary>
        /// 向当前焦点控件发送按键
        /// </summary>
        /// <param name="key"></param>

        private void Enter(byte key)
        {
            // The input is attached so that GetFocus can return the focused control of the
            // foreground window's thread. The key is then posted as message 0x0100 with the key
            // code as wParam, and the input is detached again.
            AttachInput(true);
            int focusHandle = Win32API.GetFocus();
            Win32API.PostMessage(focusHandle, 0x0100, key, 0);
            AttachInput(false);
        }

        /// <summary>
        /// 附加或分离前台窗体的输入线程
        /// </summary>
        /// <param name="attach"></param>

        private void AttachInput(bool attach)
        {
            // The foreground window's input thread is attached to the current thread, or detached
            // from it. Convert.ToInt32 turns true into 1 and false into 0 for the last argument.
            Win32API.AttachThreadInput(Win32API.GetWindowThreadProcessId(Win32API.GetForegroundWindow(), 0), Win32API.GetCurrentThreadId(), Convert.ToInt32(attach));
        }

        /// <summary>
        /// 数字按钮的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void button_Enter(object sender, RoutedEventArgs e)
        {
            // The button's content text picks the key, so only buttons labelled "0" to "9" post
            // anything; any other content falls through the switch.
            Button buttonValue = (Button)sender;
            var buttonText = buttonValue.Content.ToString();
            switch (buttonText)
            {
                case "0":
                    // The key codes run in order from 96 for "0" to 105 for "9", so the digit's
                    // value plus 96 gives its code.
                    Enter(96);
                    break;
                case "1":
                    Enter(97);
                    break;
                case "2":
                    Enter(98);
                    break;
                case "3":
                    Enter(99);
                    break;
                case "4":
                    Enter(100);
                    break;
                case "5":
                    Enter(101);
                    break;
                case "6":
                    Enter(102);
                    break;
                case "7":
                    Enter(103);
                    break;
                case "8":
                    Enter(104);
                    break;
                case "9":
                    Enter(105);
                    break;
            }
        }

        /// <summary>
        /// 退格事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void buttonBackSpace_Click(object sender, RoutedEventArgs e)
        {
            // Backspace is posted to the focused control with code 8, the same way as the digit
            // keys.
            Enter(8);
        }
        /// <summary>
        /// 清除方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void buttonClear_Click(object sender, RoutedEventArgs e)
        {
            // Clearing sets the Text property directly instead of posting keys, so it works
            // wherever focus is.
            textPayCode.Text = "";
        }
    }

}
