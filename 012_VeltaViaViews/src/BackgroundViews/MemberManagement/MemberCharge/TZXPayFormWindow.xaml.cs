/*
 * A WPF dialog that takes a scanned or typed payment code and sends a barcode payment for a preset
 * amount through BelleRa.OnlinePaymentManager.BarCodePay, using the gateway chosen by
 * TzxPayManager.Instance.m_PaymentType. The caller fills the public fields (amount, bill number,
 * merchant, terminal and token values, result callback) before the window loads. saveBtn_Click
 * builds an order number in the form that gateway needs, stores it in currentBillsNo, writes logs
 * and sends the request with SafeSendOnlinePayInfoToUI as the callback. That callback moves to the
 * UI thread and runs ShowOnlinePayResult, which drops results for other order numbers, handles a
 * network-error confirmation, saves successful payments and starts a two-second timer. When the
 * timer fires, it either reopens the code box for another try, or passes the amount to
 * delegateTZXPayForm and closes the window; a disabled code box and a visible busy mask mark a
 * request in flight.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls.Labels;
using FenteTia.Template;
using BelleRa;
using VeltaVia.Modules.Common;
using FenteTia.Controls.Buttons;
using System.Linq.Expressions;
using System.ComponentModel;

using Microsoft.Win32;
using GarviTro.BLL.SystemManagement;
using System.Windows.Threading;
using VeltaVia.Modules.LogManager;
using System.Timers;
using QuaviNex.Log;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using VeltaVia.Modules.TzxPayManager;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge
{
    /// <summary>
    /// TZXPayFormWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TZXPayFormWindow : WindowBase
    {

       
        /// <summary>
        /// Backing field for the busy mask; Collapsed means no payment request is waiting for an
        /// answer.
        /// </summary>
        private Visibility m_isBusyVisibility = Visibility.Collapsed;
        /// <summary>
        /// The setter raises OnPropertyChanged from the base window so bound elements refresh.
        /// Window_Closing also reads this value to decide whether a payment is still pending, and
        /// the timer's tick handler sets it from the timer's thread.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return m_isBusyVisibility; }
            set { m_isBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); }
        }
        /// <summary>
        /// Receives m_payMoney once the payment counts as paid, either after the success timer
        /// fires or after the cashier confirms a network-interrupted payment; when null, no one is
        /// notified.
        /// </summary>
        public TZXPayFormDelegate delegateTZXPayForm;
        /// <summary>
        /// Amount to charge, shown with two decimals; saveBtn_Click turns it into whole hundredths
        /// by truncation before sending it as a string.
        /// </summary>
        public decimal m_payMoney;
        /// <summary>
        /// Order number of the request most recently sent; every gateway case sets it before
        /// calling BarCodePay so ShowOnlinePayResult can match the returned order number against
        /// it, and a failed attempt may replace it with a new one.
        /// </summary>
        public string currentBillsNo;
        /// <summary>
        /// Copy of the caller's bill number, taken once in Window_Loaded and not reassigned
        /// afterwards; rebuilt order numbers start from it, and it is the number written to the
        /// system log and the saved payment record.
        /// </summary>
        public string m_currentBillsNo;
        /// <summary>
        /// 商户号
        /// </summary>
        public string m_strMerchantNo;
        /// <summary>
        /// 终端号
        /// </summary>
        public string m_strTerminalId;
        /// <summary>
        /// 校验码
        /// </summary>
        public string m_strAccessToken;
        /// <summary>
        /// 是否支付成功
        /// </summary>
        public bool isPaySuccess;
        private int m_currentPayCodeNumber = 0;
        //是否支付成功
        private bool m_isPaySuccess = false;
        /// <summary>
        /// Created on demand by StartTimerOfPaySuccess and set back to null by its tick handler, so
        /// a non-null value means a result display is still counting down.
        /// </summary>
        private System.Timers.Timer m_timerOfPaySuccess;
       
        
        /// <summary>
        /// Pay type copied into the saved payment record; it defaults to the member type unless the
        /// caller assigns another value before paying.
        /// </summary>
        public VeltaVia.Modules.ZenrarenPayManager.ZENRARENPayType tzxPayType = VeltaVia.Modules.ZenrarenPayManager.ZENRARENPayType.ZENRARENPayType_Member;  

        /// <summary>
        /// Shop record loaded in Window_Loaded; when it or its v_shop_no is null, the order numbers
        /// below are built without a shop prefix.
        /// </summary>
        private GarviTro.sys_shop_reg_info shopInfo = null;
        /// <summary>
        /// Only builds the XAML tree. The payment data comes from the public fields, which must be
        /// set before the Loaded event so the amount label and m_currentBillsNo pick them up.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:命名样式", Justification = "<挂起>")]
        /// <summary>
        /// Pay窗口构造方法
        /// </summary>
        public TZXPayFormWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Prepares the dialog once it is shown: snapshots the bill number, shows the amount, sizes
        /// the mask text, loads the shop record and puts focus in the code box so a scanner's input
        /// lands there.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:命名样式", Justification = "<挂起>")]
        /// <summary>
        /// Loaded事件处理方法
        /// </summary>
        /// <param name="sender">事件源对象</param>
        /// <param name="e">事件参数</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Snapshot taken here; later changes to currentBillsNo made by the payment flow leave
            // m_currentBillsNo untouched.
            m_currentBillsNo = currentBillsNo;
            // "F2" gives two decimals, e.g. 12.5 is shown as "12.50".
            this.labelPayMoney.Content = m_payMoney.ToString("F2");
            LoadingMask.TextBlockShowText.FontSize = 20;
            // Fetched once per window and reused by every click, so a shop change after the window
            // opens is not seen here.
            shopInfo = SoftShopManagement.Instance.GetShopInfoModel();
            this.textPayCode.Focus();
        }
        /// <summary>
        /// Validates the code and amount, then builds a gateway-specific order number and sends one
        /// barcode payment. The answer comes back later through SafeSendOnlinePayInfoToUI, so this
        /// handler returns with the code box disabled and the mask visible, unless a check fails
        /// first.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:命名样式", Justification = "<挂起>")]
        /// <summary>
        /// 会员次卡支付按钮事件处理函数
        /// </summary>
        /// <param name="sender">事件源对象</param>
        /// <param name="e">事件参数</param>
        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            // The code box's enabled state acts as the in-flight lock, so a click while a request
            // is pending returns silently.
            if (!textPayCode.IsEnabled)
            {
                return;
            }
            // Disabled here; each early return below enables it again, and after a request is sent
            // it stays disabled until ResetPayInput runs or the window closes.
            textPayCode.IsEnabled = false;
            if (m_currentPayCodeNumber == 1)
            {
                MessageBoxHelper.Show("请等待上一笔支付结果返回.");
                textPayCode.IsEnabled = true;
                return;
            }

            // A code of only spaces counts as empty because of the Trim.
            if (this.textPayCode.Text.Trim().Length == 0)
            {
                MessageBoxHelper.Show("请输入支付金额.");
                textPayCode.IsEnabled = true;
                return;
            }
            string barCode = this.textPayCode.Text.Trim();
            // The mask is shown before the amount check, so the rejection branch below has to hide
            // it again.
            IsBusyVisibility = Visibility.Visible;
            LoadingMask.TextBlockShowText.Text = "正在获取支付金额...";

            // The cast truncates toward zero: 12.345 becomes 1234.5 and then 1234, while 0.004
            // becomes 0 and is rejected by the check below, as is any negative amount.
            int payMoneyOfCent = (int)(m_payMoney * 100);
            // Cases that do not rebuild the order number use this value, so on a retry they pick
            // up whatever ShowOnlinePayResult left in currentBillsNo; when the caller gave no bill
            // number, a timestamp of the current time is used instead.
            string strBillNo = currentBillsNo;
            if (currentBillsNo == null)
            {
                strBillNo = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);
            }

            if (payMoneyOfCent <= 0)
            {
                MessageBoxHelper.Show("付款金额必须大于0");
                IsBusyVisibility = Visibility.Collapsed;
                textPayCode.IsEnabled = true;
                return;
            }
            // Stored before the switch; most cases overwrite it again with the number they
            // actually send.
            currentBillsNo = strBillNo;
            // Each case follows the same pattern: build or keep the order number, check the
            // configuration where needed, write a file log with the token masked, write a system
            // log, set currentBillsNo and call BarCodePay with SafeSendOnlinePayInfoToUI. The
            // cases differ in which credential goes into which argument position, in the shop
            // prefix and in the length cap.
            switch (TzxPayManager.Instance.m_PaymentType)
            {
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_BalaBalaQR:
                    //娃哈哈二维码支付 
                    LogHelper.WriteInfoLog(typeof(TZXPayFormWindow), "娃哈哈二维码支付，商户号:" + m_strMerchantNo + " 终端ID:" + m_strTerminalId + " 校验码:" + MaskAccessToken(m_strAccessToken) + " 订单号:" + strBillNo + " 支付码:" + barCode + " 支付金额:" + payMoneyOfCent.ToString());
                    string LogRemark_balabala = string.Format("娃哈哈支付，开单号：{0}，票据号：{1}，支付金额：{2}", strBillNo, m_currentBillsNo, m_payMoney);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("会员充值", LogRemark_balabala, 0);

                    currentBillsNo = strBillNo;
                    // Only the merchant number is sent; the terminal and token positions are
                    // blank, and the order number is the one from before the switch.
                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, "", "", strBillNo, barCode, payMoneyOfCent.ToString(), SafeSendOnlinePayInfoToUI, false, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_BalaBalaQR);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_WaterQB:
                    LogHelper.WriteInfoLog(typeof(TZXPayFormWindow), "国通水清枫支付，商户号:" + m_strMerchantNo + " 终端ID:" + m_strTerminalId + " 校验码:" + MaskAccessToken(m_strAccessToken) + " 订单号:" + strBillNo + " 支付码:" + barCode + " 支付金额:" + payMoneyOfCent.ToString());
                    string LogRemark_WaterQB = string.Format("国通支付(微信，支付宝)，开单号：{0}，票据号：{1}，支付金额：{2}", strBillNo, m_currentBillsNo, m_payMoney);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("会员充值", LogRemark_WaterQB, 0);
                    currentBillsNo = strBillNo;
                    // Sends all three credentials with the order number from before the switch;
                    // the failure branch does not refresh currentBillsNo for this type, so a retry
                    // reuses the same number.
                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, strBillNo, barCode, payMoneyOfCent.ToString(), SafeSendOnlinePayInfoToUI, false, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_WaterQB);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_RaisBoy:
                    LogHelper.WriteInfoLog(typeof(TZXPayFormWindow), "睿仕科技支付，商户号:" + m_strMerchantNo + " 终端ID:" + m_strTerminalId + " 校验码:" + MaskAccessToken(m_strAccessToken) + " 订单号:" + strBillNo + " 支付码:" + barCode + " 支付金额:" + payMoneyOfCent.ToString());
                    // Checked after the file log is written; when the terminal ID or token is
                    // missing, the mask is hidden and the code box is enabled again so the cashier
                    // can leave or retry.
                    if (string.IsNullOrEmpty(m_strTerminalId) || string.IsNullOrEmpty(m_strAccessToken))
                    {
                        MessageBoxHelper.Show("睿仕科技没有注册商戶信息，请先注册！");
                        IsBusyVisibility = Visibility.Collapsed;
                        textPayCode.IsEnabled = true;
                        return;
                    }
                    string LogRemark_RaisBoy = string.Format("订单号：{0}，支付金额：{1}", strBillNo, m_payMoney);
                    // Operator name comes from the current user and is passed, with the order and
                    // amount text, as two extra arguments to BarCodePay.
                    string LogRemark_OperName = string.Format("操作人：{0}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name);
                    string LogRemark_RaisBoy1 = string.Format("睿仕支付，开单号：{0}，票据号：{1}，支付金额：{2}", strBillNo, m_currentBillsNo, m_payMoney);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("会员充值", LogRemark_RaisBoy1, 0);
                    currentBillsNo = strBillNo;
                    // The merchant position is blank for this gateway; only the terminal ID and
                    // token identify the shop.
                    BelleRa.OnlinePaymentManager.BarCodePay("", m_strTerminalId, m_strAccessToken, strBillNo, barCode, payMoneyOfCent.ToString(), SafeSendOnlinePayInfoToUI, false, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_RaisBoy, LogRemark_RaisBoy, LogRemark_OperName);                    
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_AnHuiNongJin:
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_TTQB_AHZF:
                case ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang:
                    // Three payment types share this case. The number is the original bill number
                    // plus a timestamp, prefixed by the shop number when known, so shop "S01" and
                    // bill "B100" give "S01B100" followed by the timestamp; no length cap is
                    // applied.
                    strBillNo = m_currentBillsNo + QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);
                    if (shopInfo != null && shopInfo.v_shop_no != null)
                    {
                        strBillNo = shopInfo.v_shop_no + strBillNo;
                    }
                    currentBillsNo = strBillNo;
                    LogHelper.WriteInfoLog(typeof(TZXPayFormWindow), "升翰南京支付，支付类型：" + TzxPayManager.Instance.m_PaymentType.ToString()  + "商户号:" + m_strMerchantNo + " 终端ID:" + m_strTerminalId + " 校验码:" + MaskAccessToken(m_strAccessToken) + " 订单号:" + strBillNo + " 支付码:" + barCode + " 支付金额:" + payMoneyOfCent.ToString());
                    string LogRemark_AHNJ = string.Format("升翰系统，订单号：{0}，支付金额：{1}", strBillNo, m_payMoney);
                    string LogRemark_AHNJ1 = string.Format("升翰系统，开单号：{0}，票据号：{1}，支付金额：{2}", strBillNo, m_currentBillsNo, m_payMoney);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("会员充值", LogRemark_AHNJ1, 0);
                    // Here the access token goes into the second argument position and the
                    // terminal ID is passed last, after the order and amount remark, unlike most
                    // other cases.
                    string LogRemark_BillNo = m_strTerminalId;
                    string order_attach = m_strAccessToken;
                   
                    currentBillsNo = strBillNo;
                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, order_attach, "", strBillNo, barCode, payMoneyOfCent.ToString(), SafeSendOnlinePayInfoToUI, false, TzxPayManager.Instance.m_PaymentType, LogRemark_AHNJ, "", LogRemark_BillNo);
                    break;
                // All three credentials must be non-empty; the check runs before any log or
                // request, and on failure the dialog is unlocked for another try.
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_ZFB_ZM:
                    //中免支付宝
                   
                    if (m_strMerchantNo == null || m_strMerchantNo == "" || m_strTerminalId == null || m_strTerminalId == "" || m_strAccessToken == null || m_strAccessToken == "")
                    {
                        MessageBoxHelper.Show("中免系统缺少配置信息,请联系管理员进行添加");
                        IsBusyVisibility = Visibility.Collapsed;
                        textPayCode.IsEnabled = true;
                        return;
                    }
                    // At this point currentBillsNo still equals strBillNo from before the switch,
                    // so both logs carry the same order number.
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("支付系统业务", "支付宝中免系统支付，票据号:" + currentBillsNo + " 支付金额:" + Math.Round(m_payMoney, 2).ToString() + " 开单号:" + m_currentBillsNo, 0);
                    string out_authcode_ZFBZM = barCode;
                    // store_id carries the order number and the amount in hundredths as text, e.g.
                    // an amount of 12.34 appears as 1234.
                    string store_id_ZFBZM = string.Format("订单号：{0}，支付金额：{1}", strBillNo, payMoneyOfCent);
                    // Operator shown as "name(number)" from the current user.
                    string seller_id_ZFBZM = string.Format("{0}({1})", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
                    // A trace number is fetched anew on each click and passed as the last
                    // argument.
                    string systemTrace_ZFBZM = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getSystemTraceNoOfAHNJ();
                    LogHelper.WriteInfoLog(typeof(TZXPayFormWindow), "中免支付宝支付，商户号:" + m_strMerchantNo + " 终端ID:" + m_strTerminalId + " 校验码:" + MaskAccessToken(m_strAccessToken) + " 订单号:" + strBillNo + " 支付码:" + barCode + " 支付金额:" + payMoneyOfCent.ToString()
                       + "， store_id:" + store_id_ZFBZM + "， order_attach: " + seller_id_ZFBZM + ", system_trace: " + systemTrace_ZFBZM);
                    currentBillsNo = strBillNo;
                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, strBillNo, out_authcode_ZFBZM, payMoneyOfCent.ToString(), SafeSendOnlinePayInfoToUI, false, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_ZFB_ZM, store_id_ZFBZM, seller_id_ZFBZM, "", systemTrace_ZFBZM);
                   
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_KaiPaiWX:
                    LogHelper.WriteInfoLog(typeof(TZXPayFormWindow), "开拍微信支付，商户号:" + m_strMerchantNo + " 终端ID:" + m_strTerminalId + " 校验码:" + MaskAccessToken(m_strAccessToken) + " 订单号:" + strBillNo + " 支付码:" + barCode + " 支付金额:" + payMoneyOfCent.ToString());
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("支付系统业务", "微信中免系统支付，票据号:" + strBillNo + " 支付金额:" + Math.Round(m_payMoney, 2).ToString() + " 开单号:" + m_currentBillsNo, 0);
                    currentBillsNo = strBillNo;
                    // Terminal position is blank; the terminal ID travels as the trailing extra
                    // argument instead, after the token in third position.
                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, "", m_strAccessToken, strBillNo, barCode, payMoneyOfCent.ToString(), SafeSendOnlinePayInfoToUI, false, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_KaiPaiWX, "", m_strTerminalId);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_KaiPaiBankCard:
                    // Same order number rule as the shared case above, again with no length cap;
                    // the token position is sent blank.
                    strBillNo = m_currentBillsNo + QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);
                    if (shopInfo != null && shopInfo.v_shop_no != null)
                    {
                        strBillNo = shopInfo.v_shop_no + strBillNo;
                    }
                    currentBillsNo = strBillNo;
                    LogHelper.WriteInfoLog(typeof(TZXPayFormWindow), "开拍银行卡支付，商户号:" + m_strMerchantNo + " 终端ID:" + m_strTerminalId + " 校验码:" + MaskAccessToken(m_strAccessToken) + " 订单号:" + strBillNo + " 支付码:" + barCode + " 支付金额:" + payMoneyOfCent.ToString());
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("支付系统业务", "银行卡中免系统支付，票据号:" + currentBillsNo + " 支付金额:" + Math.Round(m_payMoney, 2).ToString() + " 开单号:" + m_currentBillsNo, 0);
                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, "", strBillNo, barCode, payMoneyOfCent.ToString(), SafeSendOnlinePayInfoToUI, false, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_KaiPaiBankCard);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_LvshuaQB:
                    strBillNo = m_currentBillsNo + QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);
                    if (shopInfo != null && shopInfo.v_shop_no != null)
                    {
                        strBillNo = shopInfo.v_shop_no + strBillNo;
                    }
                    // The cap keeps the leading characters, so when shop, bill number and
                    // timestamp run past 32, the end of the timestamp is what gets cut; a
                    // 40-character number keeps its first 32.
                    if (strBillNo.Length > 32)
                    {
                        strBillNo = strBillNo.Substring(0, 32);
                    }
                    currentBillsNo = strBillNo;
                    LogHelper.WriteInfoLog(typeof(TZXPayFormWindow), "绿刷钱包支付，商户号:" + m_strMerchantNo + " 终端ID:" + m_strTerminalId + " 校验码:" + MaskAccessToken(m_strAccessToken) + " 订单号:" + strBillNo + " 支付码:" + barCode + " 支付金额:" + payMoneyOfCent.ToString());
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("支付系统业务", "绿刷钱包系统支付，票据号:" + currentBillsNo + " 支付金额:" + Math.Round(m_payMoney, 2).ToString() + " 开单号:" + m_currentBillsNo, 0);
                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, "", strBillNo, barCode, payMoneyOfCent.ToString(), SafeSendOnlinePayInfoToUI, false, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_LvshuaQB);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_BesttoneAlipay:
                    // This type does not rebuild the order number; it only caps the carried one at
                    // 32. The failure branch skips the refresh for this type, so a retry sends the
                    // same number again.
                    if (strBillNo.Length > 32)
                    {
                        strBillNo = strBillNo.Substring(0, 32);
                    }
                    currentBillsNo = strBillNo;
                    LogHelper.WriteInfoLog(typeof(TZXPayFormWindow), "百思通支付，商户号:" + m_strMerchantNo + " 终端ID:" + m_strTerminalId + " 校验码:" + MaskAccessToken(m_strAccessToken) + " 订单号:" + strBillNo + " 支付码:" + barCode + " 支付金额:" + payMoneyOfCent.ToString());
                    string LogMark_Besttone1 = string.Format("百思通微信，订单号：{0}，开单号：{1}，支付金额：{2}", strBillNo, m_currentBillsNo, m_payMoney);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("会员充值", LogMark_Besttone1, 0);
                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, strBillNo, barCode, payMoneyOfCent.ToString(), SafeSendOnlinePayInfoToUI, false, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_BesttoneAlipay);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_BesttoneWX:
                    // Same build and 32-character cap as the LvshuaQB case; the token position is
                    // sent blank.
                    strBillNo = m_currentBillsNo + QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);
                    if (shopInfo != null && shopInfo.v_shop_no != null)
                    {
                        strBillNo = shopInfo.v_shop_no + strBillNo;
                    }
                    if (strBillNo.Length > 32)
                    {
                        strBillNo = strBillNo.Substring(0, 32);
                    }
                    currentBillsNo = strBillNo;
                    LogHelper.WriteInfoLog(typeof(TZXPayFormWindow), "百思通支付，商户号:" + m_strMerchantNo + " 终端ID:" + m_strTerminalId + " 校验码:" + MaskAccessToken(m_strAccessToken) + " 订单号:" + strBillNo + " 支付码:" + barCode + " 支付金额:" + payMoneyOfCent.ToString());
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("支付系统业务", "百思通微信系统支付，票据号:" + currentBillsNo + " 支付金额:" + Math.Round(m_payMoney, 2).ToString() + " 开单号:" + m_currentBillsNo, 0);
                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, "", strBillNo, barCode, payMoneyOfCent.ToString(), SafeSendOnlinePayInfoToUI, false, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_BesttoneWX);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_BesttoneWX_ZM:
                    // Bill number plus timestamp, without a shop prefix and without a length cap;
                    // all three credentials are sent.
                    strBillNo = m_currentBillsNo + QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);
                    currentBillsNo = strBillNo;
                    LogHelper.WriteInfoLog(typeof(TZXPayFormWindow), "百思通中免支付，商户号:" + m_strMerchantNo + " 终端ID:" + m_strTerminalId + " 校验码:" + MaskAccessToken(m_strAccessToken) + " 订单号:" + strBillNo + " 支付码:" + barCode + " 支付金额:" + payMoneyOfCent.ToString());
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("支付系统业务", "百思通微信系统支付，票据号:" + currentBillsNo + " 支付金额:" + Math.Round(m_payMoney, 2).ToString() + " 开单号:" + m_currentBillsNo, 0);
                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, strBillNo, barCode, payMoneyOfCent.ToString(), SafeSendOnlinePayInfoToUI, false, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_BesttoneWX_ZM);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_JXYL:
                    // The original bill number is not used: the order number is just the shop
                    // prefix and a fresh timestamp.
                    strBillNo = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);
                    if (shopInfo != null && shopInfo.v_shop_no != null)
                    {
                        strBillNo = shopInfo.v_shop_no + strBillNo;
                    }
                    // The shop number and timestamp are cut to 30 characters.
                    if (strBillNo.Length > 30)
                    {
                        strBillNo = strBillNo.Substring(0, 30);
                    }
                    currentBillsNo = strBillNo;
                    LogHelper.WriteInfoLog(typeof(TZXPayFormWindow), "江西银联支付，商户号:" + m_strMerchantNo + " 终端ID:" + m_strTerminalId + " 校验码:" + MaskAccessToken(m_strAccessToken) + " 订单号:" + strBillNo + " 支付码:" + barCode + " 支付金额:" + payMoneyOfCent.ToString());
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("支付系统业务", "江西银联系统支付，票据号:" + currentBillsNo + " 支付金额:" + Math.Round(m_payMoney, 2).ToString() + " 开单号:" + m_currentBillsNo, 0);
                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, strBillNo, barCode, payMoneyOfCent.ToString(), SafeSendOnlinePayInfoToUI, false, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_JXYL);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_JiLiYang:
                    // Shop prefix and timestamp capped at 40; this and the following cases pass
                    // App.m_strPuIp as an extra trailing argument.
                    strBillNo = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);
                    if (shopInfo != null && shopInfo.v_shop_no != null)
                    {
                        strBillNo = shopInfo.v_shop_no + strBillNo;
                    }
                    if (strBillNo.Length > 40)
                    {
                        strBillNo = strBillNo.Substring(0, 40);
                    }
                    currentBillsNo = strBillNo;
                    LogHelper.WriteInfoLog(typeof(TZXPayFormWindow), "吉立洋支付，商户号:" + m_strMerchantNo + " 终端ID:" + m_strTerminalId + " 校验码:" + MaskAccessToken(m_strAccessToken) + " 订单号:" + strBillNo + " 支付码:" + barCode + " 支付金额:" + payMoneyOfCent.ToString());
                    string LogMark_JLY1 = string.Format("吉立洋支付，订单号：{0}，开单号：{1}，支付金额：{2}", strBillNo, m_currentBillsNo, m_payMoney);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("会员充值", LogMark_JLY1, 0);
                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, strBillNo, barCode, payMoneyOfCent.ToString(), SafeSendOnlinePayInfoToUI, false, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_JiLiYang, App.m_strPuIp);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_YZPosVipNo:
                    strBillNo = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);
                    if (shopInfo != null && shopInfo.v_shop_no != null)
                    {
                        strBillNo = shopInfo.v_shop_no + strBillNo;
                    }
                    if (strBillNo.Length > 40)
                    {
                        strBillNo = strBillNo.Substring(0, 40);
                    }
                    currentBillsNo = strBillNo;
                    LogHelper.WriteInfoLog(typeof(TZXPayFormWindow), "亿众支付，商户号:" + m_strMerchantNo + " 终端ID:" + m_strTerminalId + " 校验码:" + MaskAccessToken(m_strAccessToken) + " 订单号:" + strBillNo + " 支付码:" + barCode + " 支付金额:" + payMoneyOfCent.ToString());
                    string LogMark_YZYL1 = string.Format("亿众支付，订单号：{0}，开单号：{1}，支付金额：{2}", strBillNo, m_currentBillsNo, m_payMoney);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("会员充值", LogMark_YZYL1, 0);
                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, strBillNo, barCode, payMoneyOfCent.ToString(), SafeSendOnlinePayInfoToUI, false, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_YZPosVipNo, App.m_strPuIp);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_ChooseGood:
                    // Same build with a 64-character cap; the ChooseGoods case below is identical
                    // apart from its log texts and payment type.
                    strBillNo = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);
                    if (shopInfo != null && shopInfo.v_shop_no != null)
                    {
                        strBillNo = shopInfo.v_shop_no + strBillNo;
                    }
                    if (strBillNo.Length > 64)
                    {
                        strBillNo = strBillNo.Substring(0, 64);
                    }
                    currentBillsNo = strBillNo;
                    LogHelper.WriteInfoLog(typeof(TZXPayFormWindow), "优选好物支付，商户号:" + m_strMerchantNo + " 终端ID:" + m_strTerminalId + " 校验码:" + MaskAccessToken(m_strAccessToken) + " 订单号:" + strBillNo + " 支付码:" + barCode + " 支付金额:" + payMoneyOfCent.ToString());
                    string LogMark_ChooseGood1 = string.Format("优选好物支付，订单号：{0}，开单号：{1}，支付金额：{2}", strBillNo, m_currentBillsNo, m_payMoney);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("会员充值", LogMark_ChooseGood1, 0);
                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, strBillNo, barCode, payMoneyOfCent.ToString(), SafeSendOnlinePayInfoToUI, false, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_ChooseGood, App.m_strPuIp);
                    break;
                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_ChooseGoods:
                    strBillNo = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);
                    if (shopInfo != null && shopInfo.v_shop_no != null)
                    {
                        strBillNo = shopInfo.v_shop_no + strBillNo;
                    }
                    if (strBillNo.Length > 64)
                    {
                        strBillNo = strBillNo.Substring(0, 64);
                    }
                    currentBillsNo = strBillNo;
                    LogHelper.WriteInfoLog(typeof(TZXPayFormWindow), "掌付支付，商户号:" + m_strMerchantNo + " 终端ID:" + m_strTerminalId + " 校验码:" + MaskAccessToken(m_strAccessToken) + " 订单号:" + strBillNo + " 支付码:" + barCode + " 支付金额:" + payMoneyOfCent.ToString());
                    string LogMark_ChooseGoods1 = string.Format("千照支付，订单号：{0}，开单号：{1}，支付金额：{2}", strBillNo, m_currentBillsNo, m_payMoney);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("会员充值", LogMark_ChooseGoods1, 0);
                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, strBillNo, barCode, payMoneyOfCent.ToString(), SafeSendOnlinePayInfoToUI, false, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_ChooseGoods, App.m_strPuIp);
                    break;

                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_PanuPos:
                    // Same build with a 30-character cap.
                    strBillNo = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);
                    if (shopInfo != null && shopInfo.v_shop_no != null)
                    {
                        strBillNo = shopInfo.v_shop_no + strBillNo;
                    }
                    if (strBillNo.Length > 30)
                    {
                        strBillNo = strBillNo.Substring(0, 30);
                    }
                    currentBillsNo = strBillNo;
                    LogHelper.WriteInfoLog(typeof(TZXPayFormWindow), "波奴支付，商户号:" + m_strMerchantNo + " 终端ID:" + m_strTerminalId + " 校验码:" + MaskAccessToken(m_strAccessToken) + " 订单号:" + strBillNo + " 支付码:" + barCode + " 支付金额:" + payMoneyOfCent.ToString());
                    string LogMark_PanuPos1 = string.Format("波奴支付，订单号：{0}，开单号：{1}，支付金额：{2}", strBillNo, m_currentBillsNo, m_payMoney);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("会员充值", LogMark_PanuPos1, 0);
                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, strBillNo, barCode, payMoneyOfCent.ToString(), SafeSendOnlinePayInfoToUI, false, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_PanuPos, App.m_strPuIp);
                    break;

                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_BaiduWX:
                    // Both cases for this gateway use the same build with a 64-character cap and
                    // pass App.m_strPuIp.
                    strBillNo = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);
                    if (shopInfo != null && shopInfo.v_shop_no != null)
                    {
                        strBillNo = shopInfo.v_shop_no + strBillNo;
                    }
                    if (strBillNo.Length > 64)
                    {
                        strBillNo = strBillNo.Substring(0, 64);
                    }
                    currentBillsNo = strBillNo;
                    LogHelper.WriteInfoLog(typeof(TZXPayFormWindow), "百度微信支付，商户号:" + m_strMerchantNo + " 终端ID:" + m_strTerminalId + " 校验码:" + MaskAccessToken(m_strAccessToken) + " 订单号:" + strBillNo + " 支付码:" + barCode + " 支付金额:" + payMoneyOfCent.ToString());
                    string LogRemark_baiduwx1 = string.Format("百度微信支付，开单号：{0}，票据号：{1}，支付金额：{2}", strBillNo, m_currentBillsNo, m_payMoney);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("会员充值", LogRemark_baiduwx1, 0);
                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, strBillNo, barCode, payMoneyOfCent.ToString(), SafeSendOnlinePayInfoToUI, false, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_BaiduWX, App.m_strPuIp);
                    break;

                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_BaiduAlipay:
                    strBillNo = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);
                    if (shopInfo != null && shopInfo.v_shop_no != null)
                    {
                        strBillNo = shopInfo.v_shop_no + strBillNo;
                    }
                    if (strBillNo.Length > 64)
                    {
                        strBillNo = strBillNo.Substring(0, 64);
                    }
                    currentBillsNo = strBillNo;
                    LogHelper.WriteInfoLog(typeof(TZXPayFormWindow), "百度支付宝支付，商户号:" + m_strMerchantNo + " 终端ID:" + m_strTerminalId + " 校验码:" + MaskAccessToken(m_strAccessToken) + " 订单号:" + strBillNo + " 支付码:" + barCode + " 支付金额:" + payMoneyOfCent.ToString());
                    string LogRemark_baiduzfb1 = string.Format("百度支付宝支付，开单号：{0}，票据号：{1}，支付金额：{2}", strBillNo, m_currentBillsNo, m_payMoney);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("会员充值", LogRemark_baiduzfb1, 0);
                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, strBillNo, barCode, payMoneyOfCent.ToString(), SafeSendOnlinePayInfoToUI, false, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_BaiduAlipay, App.m_strPuIp);
                    break;

                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_TRT:
                    // Same build with a 32-character cap.
                    strBillNo = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);
                    if (shopInfo != null && shopInfo.v_shop_no != null)
                    {
                        strBillNo = shopInfo.v_shop_no + strBillNo;
                    }
                    if (strBillNo.Length > 32)
                    {
                        strBillNo = strBillNo.Substring(0, 32);
                    }
                    currentBillsNo = strBillNo;
                    LogHelper.WriteInfoLog(typeof(TZXPayFormWindow), "掌迹支付，商户号:" + m_strMerchantNo + " 终端ID:" + m_strTerminalId + " 校验码:" + MaskAccessToken(m_strAccessToken) + " 订单号:" + strBillNo + " 支付码:" + barCode + " 支付金额:" + payMoneyOfCent.ToString());
                    string LogRemark_TRT1 = string.Format("掌迹支付，开单号：{0}，票据号：{1}，支付金额：{2}", strBillNo, m_currentBillsNo, m_payMoney);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("会员充值", LogRemark_TRT1, 0);
                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, strBillNo, barCode, payMoneyOfCent.ToString(), SafeSendOnlinePayInfoToUI, false, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_TRT, App.m_strPuIp);
                    break;

                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_MSWY_WX:
                    // The three cases for this gateway use a bare timestamp capped at 32, with no
                    // shop prefix and no bill number, and send no App.m_strPuIp argument.
                    strBillNo = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);
                    if (strBillNo.Length > 32)
                    {
                        strBillNo = strBillNo.Substring(0, 32);
                    }
                    currentBillsNo = strBillNo;
                    LogHelper.WriteInfoLog(typeof(TZXPayFormWindow), "美时微信支付，商户号:" + m_strMerchantNo + " 终端ID:" + m_strTerminalId + " 校验码:" + MaskAccessToken(m_strAccessToken) + " 订单号:" + strBillNo + " 支付码:" + barCode + " 支付金额:" + payMoneyOfCent.ToString());
                    string LogRemark_MSWYWX1 = string.Format("美时微信支付，开单号：{0}，票据号：{1}，支付金额：{2}", strBillNo, m_currentBillsNo, m_payMoney);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("会员充值", LogRemark_MSWYWX1, 0);
                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, strBillNo, barCode, payMoneyOfCent.ToString(), SafeSendOnlinePayInfoToUI, false, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_MSWY_WX);
                    break;

                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_MSWY_Alipay:
                    strBillNo = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);
                    if (strBillNo.Length > 32)
                    {
                        strBillNo = strBillNo.Substring(0, 32);
                    }
                    currentBillsNo = strBillNo;
                    LogHelper.WriteInfoLog(typeof(TZXPayFormWindow), "美时支付宝支付，商户号:" + m_strMerchantNo + " 终端ID:" + m_strTerminalId + " 校验码:" + MaskAccessToken(m_strAccessToken) + " 订单号:" + strBillNo + " 支付码:" + barCode + " 支付金额:" + payMoneyOfCent.ToString());
                    string LogRemark_MSWYZFB1 = string.Format("美时支付宝支付，开单号：{0}，票据号：{1}，支付金额：{2}", strBillNo, m_currentBillsNo, m_payMoney);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("会员充值", LogRemark_MSWYZFB1, 0);
                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, strBillNo, barCode, payMoneyOfCent.ToString(), SafeSendOnlinePayInfoToUI, false, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_MSWY_Alipay);
                    break;

                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_MSWY_TDUAC:
                    strBillNo = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);
                    if (strBillNo.Length > 32)
                    {
                        strBillNo = strBillNo.Substring(0, 32);
                    }
                    currentBillsNo = strBillNo;
                    LogHelper.WriteInfoLog(typeof(TZXPayFormWindow), "美时云闪付支付，商户号:" + m_strMerchantNo + " 终端ID:" + m_strTerminalId + " 校验码:" + MaskAccessToken(m_strAccessToken) + " 订单号:" + strBillNo + " 支付码:" + barCode + " 支付金额:" + payMoneyOfCent.ToString());
                    string LogRemark_MSWYYSF1 = string.Format("美时云闪付支付，开单号：{0}，票据号：{1}，支付金额：{2}", strBillNo, m_currentBillsNo, m_payMoney);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("会员充值", LogRemark_MSWYYSF1, 0);
                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, strBillNo, barCode, payMoneyOfCent.ToString(), SafeSendOnlinePayInfoToUI, false, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_MSWY_TDUAC);
                    break;

                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_MSWY_JDPayment:
                    // Shop prefix plus timestamp, with no length cap.
                    strBillNo = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);
                    if (shopInfo != null && shopInfo.v_shop_no != null)
                    {
                        strBillNo = shopInfo.v_shop_no + strBillNo;
                    }
                    currentBillsNo = strBillNo;
                    LogHelper.WriteInfoLog(typeof(TZXPayFormWindow), "美时京东钱包支付，商户号:" + m_strMerchantNo + " 终端ID:" + m_strTerminalId + " 校验码:" + MaskAccessToken(m_strAccessToken) + " 订单号:" + strBillNo + " 支付码:" + barCode + " 支付金额:" + payMoneyOfCent.ToString());
                    string LogRemark_MSWYJDQB1 = string.Format("美时京东钱包支付，开单号：{0}，票据号：{1}，支付金额：{2}", strBillNo, m_currentBillsNo, m_payMoney);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("会员充值", LogRemark_MSWYJDQB1, 0);
                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, strBillNo, barCode, payMoneyOfCent.ToString(), SafeSendOnlinePayInfoToUI, false, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_MSWY_JDPayment);
                    break;

                case ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_MSWY_DCEPAY:
                    // A new Random is created on each click.
                    Random random = new Random();
                    // First four and last four token characters, then the time as yyyyMMddHHmmss,
                    // then a six-digit number from 100000 to 999998, because the upper bound of
                    // Next is exclusive: 4 + 4 + 14 + 6 = 28 characters. The token must be at
                    // least four characters long for Substring; with token "abcdef" the prefix is
                    // "abcd" plus "cdef".
                    strBillNo = m_strAccessToken.Substring(0, 4) + m_strAccessToken.Substring(m_strAccessToken.Length - 4, 4) + DateTime.Now.ToString("yyyyMMddHHmmss") + random.Next(100000, 999999).ToString();
                    currentBillsNo = strBillNo;
                    LogHelper.WriteInfoLog(typeof(TZXPayFormWindow), "美时数字人民幣支付，商户号:" + m_strMerchantNo + " 终端ID:" + m_strTerminalId + " 校验码:" + MaskAccessToken(m_strAccessToken) + " 订单号:" + strBillNo + " 支付码:" + barCode + " 支付金额:" + payMoneyOfCent.ToString());
                    string LogRemark_MSWYSZRMB1 = string.Format("美时数字人民幣支付，开单号：{0}，票据号：{1}，支付金额：{2}", strBillNo, m_currentBillsNo, m_payMoney);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("会员充值", LogRemark_MSWYSZRMB1, 0);
                    BelleRa.OnlinePaymentManager.BarCodePay(m_strMerchantNo, m_strTerminalId, m_strAccessToken, strBillNo, barCode, payMoneyOfCent.ToString(), SafeSendOnlinePayInfoToUI, false, ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_MSWY_DCEPAY);
                    break;
                // Payment types not listed send no request, so no callback arrives for this click.
                default:
                    break;
            }
        }
        /// <summary>
        /// Passed to every BarCodePay call as the result callback. Dispatcher.Invoke runs
        /// ShowOnlinePayResult on the window's UI thread and blocks the calling thread until it
        /// finishes, so the result may arrive on any thread.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:命名样式", Justification = "<挂起>")]
        /// <summary>
        /// 支付结果返回
        /// </summary>
        public void SafeSendOnlinePayInfoToUI(BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo)
        {
            Dispatcher.Invoke(new OnlinePayDelegate(ShowOnlinePayResult), barCodePayResultInfo);
        }
        /// <summary>
        /// Signature must match ShowOnlinePayResult so it can be handed to Dispatcher.Invoke.
        /// </summary>
        private delegate void OnlinePayDelegate(BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo);
        /// <summary>
        /// Public so the caller can supply a handler for delegateTZXPayForm; the argument is the
        /// charged amount.
        /// </summary>
        public delegate void TZXPayFormDelegate(decimal inputMoney);
        /// <summary>
        /// Handles one payment result on the UI thread: filter stale results, handle a network
        /// error, save on success, then show the outcome and start the timer that decides whether
        /// to retry or close.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:命名样式", Justification = "<挂起>")]
        private void ShowOnlinePayResult(BelleRa.DelegateModel.BarCodePayResult e)
        {

            // Reset first so a result from an earlier attempt cannot carry into this one.
            m_isPaySuccess = false;
            QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TZXPayFormWindow), "TZXPayForm 支付回调 " + e.is_pay_success.ToString() + " " + e.result_code + " " + e.return_msg);
            // A null order number skips the check. A result for a different order number than the
            // one last sent only unlocks the input and is logged; it is neither saved nor counted
            // as paid.
            if (e.zenraren_order_number != null && e.zenraren_order_number != currentBillsNo)
            {
                //如果订单号不一致，则不处理
                IsBusyVisibility = System.Windows.Visibility.Collapsed;
                textPayCode.IsEnabled = true;
                textPayCode.SelectAll();
                textPayCode.Focus();
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("支付订单号不匹配", "当前订单号:" + currentBillsNo + ",返回订单号:" + e.zenraren_order_number + "", 0);
                return;
            }

            //是否为支付过程中断支付
            if (!e.is_pay_success && e.pay_error_code == ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_NetWorkError)
            {
                // Only when the payment manager asks for timeout confirmation; otherwise a network
                // error is treated like any other failure below.
                if (TzxPayManager.Instance.isPaymentTimeoutConfirm())
                {
                    //需要进行确认
                    if (TzxPayManager.Instance.showQuestionToCashier(this))
                    {
                        // The cashier confirmed, so the payment counts as paid without a saved
                        // payment record. The mask is collapsed before Close so Window_Closing
                        // does not ask again.
                        VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("支付系统业务", "TZXPayForm确认用户支付收现,票据号:" + m_currentBillsNo + " 交易金额:" + Math.Round(m_payMoney, 2).ToString(), 0);
                        IsBusyVisibility = System.Windows.Visibility.Collapsed;
                        if (delegateTZXPayForm != null)
                        {
                            delegateTZXPayForm(m_payMoney);
                        }
                        isPaySuccess = true;
                        this.Close();
                        return;
                    }
                    else
                    {
                        // Declined: execution falls through to the failure path below, since
                        // is_pay_success is false.
                        VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("支付系统业务", "TZXPayForm用户放弃支付收银,票据号:" + m_currentBillsNo + " 交易金额:" + m_payMoney.ToString(), 0);
                    }
                }
            }
            if (e.is_pay_success)
            {
                // The payment record is saved only on a reported success; the returned flag equals
                // is_pay_success.
                m_isPaySuccess = SavePaySuccessIndent(e);
            }
            string strResultMsg = e.return_msg;
            string strTSMsg = "";
            try
            {
                // Full-width brackets are stripped before parsing, e.g. "【{"context":"declined"}】"
                // yields the message "declined".
                strResultMsg = strResultMsg.Replace("【", "");
                strResultMsg = strResultMsg.Replace("】", "");
                // Text that is not JSON, JSON that is not an object, or a null return_msg all
                // throw somewhere in this block and land in the catch.
                JObject jresult = (JObject)JsonConvert.DeserializeObject(strResultMsg);
                // A JSON object without a "context" key gives null here.
                strTSMsg = jresult.Value<string>("context");
            }
            catch
            {
                // Falls back to the bracket-stripped text, or to null when return_msg itself was
                // null.
                strTSMsg = strResultMsg;
            }
            //支付成功
            if (m_isPaySuccess)
            {
                // The mask stays visible with this text until the timer fires, so closing during
                // those two seconds triggers the pending-payment question.
                LoadingMask.TextBlockShowText.Text = strTSMsg;
                //保存支付成功信息之后关闭界面
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("支付系统业务", "TZXPayForm支付成功,票据号:" + m_currentBillsNo + "，交易金额：" + Math.Round(m_payMoney, 2).ToString(), 0);
                // The window closes two seconds later, from the timer's tick.
                StartTimerOfPaySuccess();
            }
            else
            {
                //支付失败的订单
                TooltipEx.ShowFailure("支付失败", strTSMsg);
                TooltipEx.Visibility = System.Windows.Visibility.Visible;
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("支付系统业务", "TZXPayForm支付失败,票据号:" + m_currentBillsNo + "交易金额:" + Math.Round(m_payMoney, 2).ToString() + "原因:" + strTSMsg, 0);
                // Same timer; its tick sees m_isPaySuccess false and resets the input instead of
                // closing.
                StartTimerOfPaySuccess();
                // WaterQB and BesttoneAlipay keep the old order number for a retry. For other
                // types a new number is prepared, which only the cases that start from
                // currentBillsNo actually send; it also makes a late result for the old number
                // fail the match check.
                if (VeltaVia.Modules.TzxPayManager.TzxPayManager.Instance.m_PaymentType != ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_WaterQB && VeltaVia.Modules.TzxPayManager.TzxPayManager.Instance.m_PaymentType != ZENRARENPaymentPlatformEnum.ZENRARENPaymentPlatformEnum_BesttoneAlipay)
                {
                    // Bill number plus timestamp, without a shop prefix.
                    currentBillsNo = m_currentBillsNo + QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);
                }
            }

        }
        /// <summary>
        /// Starts the two-second result display only when none is pending; a second call before the
        /// tick does nothing, because the field is still non-null.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:命名样式", Justification = "<挂起>")]
        private void StartTimerOfPaySuccess()
        {
            if (m_timerOfPaySuccess == null)
            {
                m_timerOfPaySuccess = new System.Timers.Timer();
                // 2000 ms between the result and the reset or close.
                m_timerOfPaySuccess.Interval = 2000;
                // System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread.
                m_timerOfPaySuccess.Elapsed += m_timerOfPaySuccess_Tick;
                m_timerOfPaySuccess.Enabled = true;
            }
        }
        /// <summary>
        /// Runs once per started timer: it unlocks the input after a failure, or notifies the
        /// caller and closes the window after a success.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:命名样式", Justification = "<挂起>")]
        void m_timerOfPaySuccess_Tick(object sender, EventArgs e)
        {
            // Stopped first so the timer fires only once; nulling the field lets the next
            // StartTimerOfPaySuccess create a new one.
            m_timerOfPaySuccess.Stop();
            m_timerOfPaySuccess = null;
            IsBusyVisibility = System.Windows.Visibility.Collapsed;
            if (m_isPaySuccess == false)
            {
                // UI controls are touched only through Dispatcher.Invoke, because this handler
                // runs off the UI thread.
                this.Dispatcher.Invoke((Action)ResetPayInput);
            }
            else
            {
                //保存票据信息
                if (delegateTZXPayForm != null)
                {
                    // The caller's handler runs on the timer's thread, so a handler that updates
                    // UI must move to its own dispatcher.
                    delegateTZXPayForm(m_payMoney);
                }
                isPaySuccess = true;
                // The mask was already collapsed above, so Window_Closing closes without asking.
                this.Dispatcher.Invoke((Action)CloseWindow);

            }
        }
        /// <summary>
        /// Stores a successful payment through TzxPayManager and returns e.is_pay_success, whatever
        /// the save call did.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:命名样式", Justification = "<挂起>")]
        private bool SavePaySuccessIndent(BelleRa.DelegateModel.BarCodePayResult e)
        {
            QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TZXPayFormWindow), "支付成功时候的回调:" + e.ToString());
            if (e.is_pay_success)
            {
                TzxIndentParam tzx = new TzxIndentParam();
                tzx.barCodePayResultInfo = e;
                tzx.payMoney = m_payMoney;
                // Payment operation code 0 is recorded for every save made from this window.
                tzx.tzxPayOpt = 0;
                // The record uses the caller's original bill number, not the order number sent to
                // the gateway.
                tzx.currentDDNo = m_currentBillsNo;
                tzx.tzxPayType = tzxPayType;
                tzx.strAccessToken = m_strAccessToken;
                tzx.strTerminalId = m_strTerminalId;
                tzx.strMerchantNo = m_strMerchantNo;
                TzxPayManager.Instance.saveTZXPaymentIndent(tzx, "");
            }
            else
            {
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("支付系统业务", "TZXPayForm支付失败,票据号:" + currentBillsNo + "的单据保存失败", 0);
            }
            return e.is_pay_success;
        }
        
        /// <summary>
        /// Masks the token for logs: null or empty is returned unchanged, and any other value
        /// becomes six asterisks, so neither content nor length is logged, e.g. "abc123xyz" becomes
        /// "******".
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:命名样式", Justification = "<挂起>")]
        private static string MaskAccessToken(string accessToken)
        {
            if (string.IsNullOrEmpty(accessToken))
            {
                return accessToken;
            }
            return "******";
        }
        
        /// <summary>
        /// On-screen digit pad: each digit d is posted as key code 96 + d, so "7" sends 103. The
        /// key goes to whichever control has focus instead of editing the code box's Text directly;
        /// button content that is not a single digit is ignored.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:命名样式", Justification = "<挂起>")]
        private void buttonNumClick(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            switch (btn.Content.ToString())
            {
                case "0":
                    SendVirtualKey(96);
                    break;
                case "1":
                    SendVirtualKey(97);
                    break;
                case "2":
                    SendVirtualKey(98);
                    break;
                case "3":
                    SendVirtualKey(99);
                    break;
                case "4":
                    SendVirtualKey(100);
                    break;
                case "5":
                    SendVirtualKey(101);
                    break;
                case "6":
                    SendVirtualKey(102);
                    break;
                case "7":
                    SendVirtualKey(103);
                    break;
                case "8":
                    SendVirtualKey(104);
                    break;
                case "9":
                    SendVirtualKey(105);
                    break;
            }
        }
        /// <summary>
        /// Clears the code box directly, whatever control has focus.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:命名样式", Justification = "<挂起>")]
        private void buttonClear_Click(object sender, RoutedEventArgs e)
        {
            this.textPayCode.Text = "";
        }
        /// <summary>
        /// Posts key code 8 to the focused control, the same way as the digit buttons.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:命名样式", Justification = "<挂起>")]
        private void buttonBackSpaceClick(object sender, RoutedEventArgs e)
        {
            SendVirtualKey(8);
        }
        /// <summary>
        /// Attaches this thread's input to the foreground window's thread so GetFocus can report
        /// the focused control there, posts a WM_KEYDOWN with the code as wParam and 0 as lParam,
        /// then detaches. PostMessage only queues the key, so it is handled after this method
        /// returns.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:命名样式", Justification = "<挂起>")]
        private void SendVirtualKey(byte bvk)
        {
            AttachForegroundThreadInput(true);
            int pFocus = Win32API.GetFocus();
            Win32API.PostMessage(pFocus, Win32API.WM_KEYDOWN, bvk, 0);
            AttachForegroundThreadInput(false);
        }
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:命名样式", Justification = "<挂起>")]
        private void AttachForegroundThreadInput(bool fAttach)
        {
            // Joins or splits the input queues of the foreground window's thread and this thread;
            // Convert.ToInt32 turns true into 1 and false into 0 for AttachThreadInput.
            int foreThread = Win32API.GetWindowThreadProcessId(Win32API.GetForegroundWindow(), 0);
            Win32API.AttachThreadInput(
                foreThread,
                Win32API.GetCurrentThreadId(),
                Convert.ToInt32(fAttach)
                );
        }
        /// <summary>
        /// Asks before closing only while the busy mask is visible; answering no cancels the close.
        /// Paths that close on purpose collapse the mask first to avoid the question.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:命名样式", Justification = "<挂起>")]
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //判断是否正在支付中
            if (this.IsBusyVisibility == Visibility.Visible)
            {
                if (!MessageBoxHelper.ShowQuestion("输入密码正在支付中，强行的退出可能会掉单，确定要退出吗？"))
                    e.Cancel = true;
            }
        }

        /// <summary>
        /// Runs after a failed attempt: unlocks and selects the old code so the next scan replaces
        /// it, and hides the failure tooltip.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:命名样式", Justification = "<挂起>")]
        private void ResetPayInput()
        {
            IsBusyVisibility = System.Windows.Visibility.Collapsed;
            textPayCode.IsEnabled = true;
            textPayCode.SelectAll();
            textPayCode.Focus();
            TooltipEx.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Action target for Dispatcher.Invoke, so the timer's thread can close the window on the
        /// UI thread.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:命名样式", Justification = "<挂起>")]
        private void CloseWindow()
        {
            this.Close();
        }
    }
}
