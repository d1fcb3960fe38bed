/*
 * Runs each AHNongJin payment operation as a thread entry method taking one object argument:
 * sign-in, merchant-scanned barcode payment, customer-scanned QR payment, query and refund.
 * Sign-in stores the terminal info, with its batch_no and session_id, in a static field. Every
 * other thread method logs a warning and returns if that field is null or its batch_no is empty,
 * so sign-in must run first. Each operation calls AHNongJinPaymentAPI, reads return_code first and
 * then result_code or refund_state, and reports a BarCodePayResult through the inherited
 * delegates, filling its detail fields with ParseAHNongJinPaymentResultInfo. When a payment is
 * still pending, PollingQueryAHNongJinPaymentResult repeats the query every five seconds, up to
 * fifteen times.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using QuaviNex.Common;
using QuaviNex.Log;
using BelleRa.AnHuiNongJinPay;
using BelleRa.DelegateModel;
using BelleRa.Model;
using BelleRa.Model.AnHuiNongJin;

namespace BelleRa.AnHuiNongJinPay
{
    ///<summary>
    /// SS:类说明
    /// 1、安徽农金支付的管理类
    /// 2、包含如下方法
    ///           1. ThreadAnHuiNongJinPayCheckIn                  线程方法：安徽农金签到
    ///           2. ThreadAHNongJinBarCodePayMethod               线程方法：安徽农金扫码付
    ///           3. PollingQueryAHNongJinPaymentResult            安徽农金扫码付支付结果轮询方法
    ///           4. ThreadAHNongJinPayQueryMethod                 线程方法：安徽农金商户可控查询
    ///           5. ThreadAHNongJinPayRefundMethod                线程方法：安徽农金商户可控退款
    ///           6. ThreadAHNongJinUserScanQRCodeToPayMethod      线程方法：安徽农金顾客扫码付（包含获取二维码，轮询支付结果）
    /// SE
    ///</summary>
    internal class AHNongJinPayManager: OnlinePaymentManager
    {
        /// <summary>
        /// Terminal state shared by every method here. Sign-in sets it, and every API call reads
        /// its batch_no. Because the field is static, a later sign-in with a new object replaces it
        /// for all operations that follow.
        /// </summary>
        private static AHNongJinTerminalInfo m_terminalInfo;

        #region public methord

        /// <summary>
        /// 线程方法：安徽农金签到
        /// </summary>
        /// <param name="threadObject">签到所需参数终端信息（BelleRa.Model.AnHuiNongJin.AHNongJinTerminalInfo）。</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadAnHuiNongJinPayCheckIn(object threadObject)
        {
            // Stays null when sign-in fails, in which case batch_no and session_id keep whatever
            // values the stored terminal info already had.
            Dictionary<string, string> dictSignInResult = null;      // 签到结果
            // The type check is exact, so a subclass instance, a null argument or any other object
            // is ignored. The previously stored terminal info is then signed in again, if there is
            // one.
            if ((threadObject != null) && (threadObject.GetType() == typeof(AHNongJinTerminalInfo)))
            {
                m_terminalInfo = (AHNongJinTerminalInfo)threadObject;
            }
            if (m_terminalInfo != null)
            {
                // Only the merchant number, terminal number and merchant key are sent; the reply
                // supplies the batch and session identifiers.
                dictSignInResult = AHNongJinPaymentAPI.AHNongJinSignIn(m_terminalInfo.merchant_no, m_terminalInfo.terminal_no, m_terminalInfo.merchant_key);
                if (dictSignInResult != null)
                {
                    // batch_no is the value the other thread methods test to decide whether
                    // sign-in has happened, and it is passed as the first argument of every later
                    // API call in this class.
                    m_terminalInfo.batch_no = dictSignInResult["batch_no"];
                    m_terminalInfo.session_id = dictSignInResult["session_id"];
                }
            }
            // The callback fires whether or not sign-in succeeded. It receives the static terminal
            // info, which may be null or may hold an older batch_no, so the receiver has to check
            // it.
            if (delegateOnlinePaymentAnHuiNongJinPayCheckInResult != null)
            {
                delegateOnlinePaymentAnHuiNongJinPayCheckInResult(m_terminalInfo);
            }
        }

        /// <summary>
        /// 线程方法：安徽农金扫码付
        /// </summary>
        /// <param name="threadObject">顾客条码付款需要调用的参数（类型：BelleRa.Model.PaymentInfo）。</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadAHNongJinBarCodePayMethod(object threadObject)
        {
            // Refuses to pay before a successful sign-in, since the batch_no is required by the
            // barcode payment API.
            if ((m_terminalInfo == null) || String.IsNullOrEmpty(m_terminalInfo.batch_no))
            {
                LogHelper.WriteWarningLog(typeof(AHNongJinPayManager), "安徽农金支付管理类未调用签到函数，无法使用安徽农金扫码付！", null);
                return;
            }
            bool isPaySuccess = false;                                              // 是否支付成功
            // Chooses which reply later supplies the detail fields: false takes them from the
            // direct payment reply, true from the last polling reply.
            bool isGetResultByPayQuery = false;                                     // 支付成功是否是主动查询得来
            string return_msg = "系统异常";                                          // 返回消息
            // Only the polling path sets this; it stays false when the barcode reply itself is
            // final.
            bool timeOut = false;                                                   // 是否超时
            PaymentInfo m_barCodePayInfo = null;                                    // 顾客条码付款需要调用的参数
            Dictionary<string, string> dictBarCodePayResult = null;                 // 顾客条码付款的结果
            Dictionary<string, string> dictPayQueryResult = null;                   // 主动查询的结果
            // Any argument that is not exactly a PaymentInfo leaves m_barCodePayInfo null. No API
            // call is made, and the delegate reports a failure with the default message.
            if ((threadObject != null) && (threadObject.GetType() == typeof(PaymentInfo)))
            {
                m_barCodePayInfo = (PaymentInfo)threadObject;
            }
            if (m_barCodePayInfo != null)
            {
                dictBarCodePayResult = AHNongJinPaymentAPI.AHNongJinBarCodePay(m_terminalInfo.batch_no, 
                    m_barCodePayInfo.m_trace_no, m_barCodePayInfo.m_merchant_no, m_barCodePayInfo.m_terminal_id, m_barCodePayInfo.m_access_token,
                    m_barCodePayInfo.m_terminal_trace, m_barCodePayInfo.m_auth_no, m_barCodePayInfo.m_total_fee);
                // A null or empty reply, or one without return_code, is reported as a failure with
                // the default "系统异常" message.
                if ((dictBarCodePayResult != null) && (dictBarCodePayResult.Count > 0) && dictBarCodePayResult.ContainsKey("return_code"))
                {
                    string return_code = dictBarCodePayResult["return_code"];
                    return_msg = dictBarCodePayResult["return_msg"];
                    // return_code only says whether communication succeeded; the payment outcome
                    // comes from result_code.
                    if (return_code == CommonStringFormat.SUCCESS_STR)
                    {
                        // If return_code is SUCCESS but result_code is absent, neither flag
                        // changes, so the payment is reported as failed with the reply's
                        // return_msg.
                        if (dictBarCodePayResult.ContainsKey("result_code"))
                        {
                            string result_code = dictBarCodePayResult["result_code"];
                            if (result_code == CommonStringFormat.SUCCESS_STR)
                            {
                                isPaySuccess = true;             // 支付成功
                                isGetResultByPayQuery = false;   // 表示支付成功是由本条码支付接口返回
                            }
                            else if (result_code == CommonStringFormat.POSBUSY_STR)
                            {
                                isGetResultByPayQuery = true;    // 表示支付成功是由支付查询得到
                                string out_trade_no = dictBarCodePayResult["pay_platform_no"];
                                isPaySuccess = PollingQueryAHNongJinPaymentResult(m_barCodePayInfo, out_trade_no, out dictPayQueryResult, out return_msg, out timeOut, true);
                            }
                            else
                            {
                                isPaySuccess = false;             // 支付失败
                                isGetResultByPayQuery = false;    // 表示支付成功是由本条码支付接口返回
                            }
                        }
                    }
                    else
                    {
                        isPaySuccess = false;                     // 支付失败
                        isGetResultByPayQuery = false;            // 表示支付成功是由本条码支付接口返回
                    }
                }
            }
            // 调用的外部事件
            if (delegateOnlinePaymentBarCodePayResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                // 共用的部分
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_AnHuiNongJin;
                barCodePayResultInfo.is_pay_success = isPaySuccess;
                barCodePayResultInfo.return_msg = return_msg;
                // timeOut is true only when all fifteen polling attempts ended without a SUCCESS
                // or FAIL result_code; isPaySuccess is then false as well.
                if (timeOut)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }
                if (isPaySuccess)
                {
                    barCodePayResultInfo.result_code = CommonStringFormat.SUCCESS_STR;
                }
                else
                {
                    barCodePayResultInfo.result_code = CommonStringFormat.FAIL_STR;
                }
                // 不同的部分
                if (!isGetResultByPayQuery)  // 表示支付成功是由本条码支付接口返回
                {
                    if ((dictBarCodePayResult != null) && (dictBarCodePayResult.Count > 0))
                    {
                        ParseAHNongJinPaymentResultInfo(dictBarCodePayResult, ref barCodePayResultInfo);
                        barCodePayResultInfo.zenraren_order_number = m_barCodePayInfo.m_terminal_trace;
                    }
                }
                else  // 表示支付成功是由支付查询得到
                {
                    if ((dictPayQueryResult != null) && (dictPayQueryResult.Count > 0))
                    {
                        ParseAHNongJinPaymentResultInfo(dictPayQueryResult, ref barCodePayResultInfo);
                        barCodePayResultInfo.zenraren_order_number = m_barCodePayInfo.m_terminal_trace;
                    }
                }
                // The order number is always the caller's terminal trace, whichever reply supplied
                // the other fields.
                if (m_barCodePayInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = m_barCodePayInfo.m_terminal_trace;
                }
                delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }

        }

        /// <summary>
        /// 本方法内容较多，所以将具体赋值的过程进行了封装
        /// </summary>
        /// <param name="dictBarCodePayResult">主动查询的结果</param>
        /// <param name="barCodePayResultInfo">支付结果信息（总结果）</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParseAHNongJinPaymentResultInfo(Dictionary<string, string> dictBarCodePayResult, ref BarCodePayResult barCodePayResultInfo)
        {
            // 交易银行卡类型
            if (dictBarCodePayResult.ContainsKey("trade_type_code"))
            {
                // Unlisted codes leave pay_type at whatever value it had before this call. The
                // SUCCESS_STR and FAIL_STR constants are reused here as trade type codes.
                string trade_type_code = dictBarCodePayResult["trade_type_code"];
                switch (trade_type_code)
                {
                    case CommonStringFormat.SUCCESS_STR:
                        barCodePayResultInfo.pay_type = PayType.PayType_WeChat;  // 表示为微信
                        break;
                    case CommonStringFormat.FAIL_STR:
                        barCodePayResultInfo.pay_type = PayType.PayType_Alipay;  // 表示为支付宝
                        break;
                    case "0002":
                        barCodePayResultInfo.pay_type = PayType.PayType_CommunityEBank;  // 表示为社保银行天下通
                        break;
                    case "0003":
                        barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;  // 表示为银联二维码
                        break;
                    case "0005":
                        barCodePayResultInfo.pay_type = PayType.PayType_AnHuiNongJin;  // 表示为安徽农金
                        break;
                    case "10000":
                        barCodePayResultInfo.pay_type = PayType.PayType_OwnBankCard;  // 表示为涉及银行/非银联
                        break;
                    case "10001":
                        barCodePayResultInfo.pay_type = PayType.PayType_OtherBankCard;  // 表示为非本地银行/非银联卡
                        break;
                }
            }
            // Each field is copied only when its key is present, so a reply that lacks a key keeps
            // the value already held by the result object. Because the parameter is passed by ref,
            // the assignments reach the caller's variable whether BarCodePayResult is a class or a
            // struct.
            if (dictBarCodePayResult.ContainsKey("channel_order_no"))  // 通道订单号"channel_order_no"
            {
                barCodePayResultInfo.channel_order_no = dictBarCodePayResult["channel_order_no"];
            }
            if (dictBarCodePayResult.ContainsKey("channel_trade_no"))  // 通道交易号"channel_trade_no"
            {
                barCodePayResultInfo.channel_trade_no = dictBarCodePayResult["channel_trade_no"];
            }
            if (dictBarCodePayResult.ContainsKey("merchant_name"))  // 商户名称"merchant_name"
            {
                barCodePayResultInfo.merchant_name = dictBarCodePayResult["merchant_name"];
            }
            if (dictBarCodePayResult.ContainsKey("merchant_no"))    // 商户号码"merchant_no"
            {
                barCodePayResultInfo.merchant_no = dictBarCodePayResult["merchant_no"];
            }
            if (dictBarCodePayResult.ContainsKey("pay_platform_no"))  // 支付平台交易号"pay_platform_no"
            {
                barCodePayResultInfo.pay_platform_no = dictBarCodePayResult["pay_platform_no"];
            }
            if (dictBarCodePayResult.ContainsKey("terminal_id"))    // 终端号码"terminal_id"
            {
                barCodePayResultInfo.terminal_id = dictBarCodePayResult["terminal_id"];
            }
            if (dictBarCodePayResult.ContainsKey("user_id"))        // 用户OpenId"user_id"
            {
                barCodePayResultInfo.user_id = dictBarCodePayResult["user_id"];
            }
            // total_fee is copied as the reply's string, unconverted; per its comment it is the
            // amount actually charged after verification.
            if (dictBarCodePayResult.ContainsKey("total_fee"))      // 验证后实际扣款金额"total_fee"
            {
                barCodePayResultInfo.total_fee = dictBarCodePayResult["total_fee"];
            }
            if (dictBarCodePayResult.ContainsKey("terminal_time"))  // 终端日期时间"terminal_time"
            {
                barCodePayResultInfo.terminal_time = dictBarCodePayResult["terminal_time"];
            }
        }

        /// <summary>
        /// 安徽农金的轮询查询支付结果方法
        /// </summary>
        /// <param name="barCodePayInfo">条码信息</param>
        /// <param name="out_trade_no">外部交易号（pay_platform_no）</param>
        /// <param name="dictPayQueryResult">支付查询结果</param>
        /// <param name="return_msg">返回消息</param>
        /// <param name="timeOut">是否超时</param>
        /// <param name="isBarCodePay">是否条码支付（默认是true）</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool PollingQueryAHNongJinPaymentResult(PaymentInfo barCodePayInfo, string out_trade_no, out Dictionary<string, string> dictPayQueryResult, out string return_msg, out bool timeOut, bool isBarCodePay = true)
        {
            // All out parameters are assigned first so that every exit path leaves them defined.
            dictPayQueryResult = null;           // 支付查询结果
            return_msg = "系统异常";             // 返回消息
            bool isPaySuccess = false;           // 是否支付成功
            int queryIndex = 0;                  // 查询的当前次数
            // Starts as true and is cleared only when a definitive SUCCESS or FAIL result_code
            // arrives, so running out of attempts reports a timeout.
            timeOut = true;                      // 是否超时
            // At most 15 queries. A break skips the sleep, but every non-final attempt, including
            // the fifteenth, is followed by a 5000 ms sleep. A full timeout therefore takes 15 × 5
            // s = 75 s plus request time.
            for (; queryIndex < 15; queryIndex++)
            {
                // Uses the static batch_no, which callers have already checked. isBarCodePay is
                // passed through unchanged: the barcode path passes true and the QR path passes
                // false.
                dictPayQueryResult = AHNongJinPaymentAPI.AHNongJinPayQuery(m_terminalInfo.batch_no, barCodePayInfo.m_trace_no,
                    barCodePayInfo.m_merchant_no, barCodePayInfo.m_terminal_id, barCodePayInfo.m_access_token,
                    barCodePayInfo.m_terminal_trace, out_trade_no, isBarCodePay);
                // A null or empty reply still counts as one of the fifteen attempts, and the loop
                // retries after the sleep.
                if ((dictPayQueryResult != null) && (dictPayQueryResult.Count > 0))
                {
                    string return_code = dictPayQueryResult["return_code"];
                    // return_msg is refreshed on every non-empty reply, so the caller gets the
                    // message from the last reply received.
                    return_msg = dictPayQueryResult["return_msg"];
                    if (return_code == CommonStringFormat.SUCCESS_STR)
                    {
                        if (dictPayQueryResult.ContainsKey("result_code"))
                        {
                            string result_code = dictPayQueryResult["result_code"];
                            if (result_code == CommonStringFormat.SUCCESS_STR)
                            {
                                isPaySuccess = true;             // 支付成功
                                timeOut = false;                 // 不超时
                                break;
                            }
                            else if (result_code == CommonStringFormat.FAIL_STR)
                            {
                                isPaySuccess = false;             // 支付失败
                                timeOut = false;                 // 不超时
                                break;
                            }
                        }
                    }
                }

                Thread.Sleep(5000);
            }
            // Returns true only for a SUCCESS result_code. dictPayQueryResult then holds the last
            // reply, which may be null if the final attempt returned nothing.
            return isPaySuccess;
        }

        /// <summary>
        /// 线程方法：安徽农金商户可控查询
        /// </summary>
        /// <param name="threadObject">支付调用所需参数（BelleRa.Model.PayQueryInfo）。</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadAHNongJinPayQueryMethod(object threadObject)
        {
            // Refuses the query before sign-in, because the query API needs the batch_no.
            if ((m_terminalInfo == null) || String.IsNullOrEmpty(m_terminalInfo.batch_no))
            {
                LogHelper.WriteWarningLog(typeof(AHNongJinPayManager), "安徽农金支付管理类未调用签到函数，无法使用安徽农金可控查询！", null);
                return;
            }
            bool isQuerySuccess = false;               // 是否查询成功
            // Stays FAIL unless a result_code is recognised; it is passed to the caller as
            // result_code.
            string return_code = CommonStringFormat.FAIL_STR;     // 通讯标识，非交易标识，交易是否成功需要查看trade_state来判断
            string return_msg = "系统异常";                       // 返回消息
            PayQueryInfo m_barCodePayInfo = null;                 // 顾客条码付款需要调用的参数
            Dictionary<string, string> dictPayQueryResult = null; // 主动查询的结果
            if ((threadObject != null) && (threadObject.GetType() == typeof(PayQueryInfo)))
            {
                m_barCodePayInfo = (PayQueryInfo)threadObject;
            }
            // A query needs the platform order number; without it no request is sent and a failure
            // with the default message is reported.
            if ((m_barCodePayInfo != null) && (!String.IsNullOrEmpty(m_barCodePayInfo.m_out_trade_no)))
            {
                // A single query with no polling, always flagged as a barcode payment query.
                dictPayQueryResult = AHNongJinPaymentAPI.AHNongJinPayQuery(m_terminalInfo.batch_no, m_barCodePayInfo.m_paymentInfo.m_trace_no,
                    m_barCodePayInfo.m_paymentInfo.m_merchant_no, m_barCodePayInfo.m_paymentInfo.m_terminal_id, m_barCodePayInfo.m_paymentInfo.m_access_token,
                    m_barCodePayInfo.m_paymentInfo.m_terminal_trace, m_barCodePayInfo.m_out_trade_no, true);
                if ((dictPayQueryResult != null) && (dictPayQueryResult.Count > 0))
                {
                    if (dictPayQueryResult["return_code"] == CommonStringFormat.SUCCESS_STR)
                    {
                        if (dictPayQueryResult.ContainsKey("result_code"))
                        {
                            String result_code = dictPayQueryResult["result_code"];
                            // The three recognised result_codes are copied into return_code. Any
                            // other value leaves FAIL and isQuerySuccess false, though return_msg
                            // is still taken from the reply.
                            if (result_code == CommonStringFormat.SUCCESS_STR)
                            {
                                isQuerySuccess = true;
                                return_code = CommonStringFormat.SUCCESS_STR;
                            }
                            else if (result_code == CommonStringFormat.FAIL_STR)
                            {
                                isQuerySuccess = false;
                                return_code = CommonStringFormat.FAIL_STR;
                            }
                            else if (result_code == CommonStringFormat.POSBUSY_STR)
                            {
                                isQuerySuccess = false;
                                return_code = CommonStringFormat.POSBUSY_STR;
                            }
                            // return_msg is taken only when result_code exists; otherwise the
                            // default "系统异常" is reported.
                            return_msg = dictPayQueryResult["return_msg"];
                        }
                    }
                }
            }
            // 调用的外部事件
            if (delegateOnlinePaymentPayQueryResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();  // 支付结果信息（总结果）
                barCodePayResultInfo.is_pay_success = isQuerySuccess;
                barCodePayResultInfo.result_code = return_code;
                barCodePayResultInfo.return_msg = return_msg;
                // Detail fields come from the query reply whenever there is one, including failed
                // or pending queries.
                if (dictPayQueryResult != null)
                {
                    ParseAHNongJinPaymentResultInfo(dictPayQueryResult, ref barCodePayResultInfo);
                }
                // The order number comes from the nested PaymentInfo only when both objects are
                // present.
                if ((m_barCodePayInfo != null) && (m_barCodePayInfo.m_paymentInfo != null))
                {
                    barCodePayResultInfo.zenraren_order_number = m_barCodePayInfo.m_paymentInfo.m_terminal_trace;
                }
                delegateOnlinePaymentPayQueryResult(barCodePayResultInfo);
            }
        }

        /// <summary>
        /// 线程方法：安徽农金商户可控退款
        /// </summary>
        /// <param name="threadObject">支付调用所需参数（BelleRa.Model.PayRefundInfo）。</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadAHNongJinPayRefundMethod(object threadObject)
        {
            // Refuses the refund before sign-in, because the refund API needs the batch_no.
            if ((m_terminalInfo == null) || String.IsNullOrEmpty(m_terminalInfo.batch_no))
            {
                LogHelper.WriteWarningLog(typeof(AHNongJinPayManager), "安徽农金支付管理类未调用签到函数，无法使用安徽农金商户可控退款！", null);
                return;
            }
            bool isRefundSuccess = false;                       // 是否退款成功
            string return_code = CommonStringFormat.FAIL_STR;   // 通讯标识，非交易标识，交易是否成功需要查看trade_state来判断
            // This default tells the operator the outcome is unknown. It is kept when the API
            // returns nothing, so the refund may still have gone through.
            string return_msg = "退款结果未知，请稍后查询退款状态";    // 返回消息
            PayRefundInfo m_payRefundInfo = null;               // 顾客条码付款需要调用的参数
            Dictionary<string, string> dictPayRefundResult = null;     // 主动查询的结果
            if ((threadObject != null) && (threadObject.GetType() == typeof(PayRefundInfo)))
            {
                m_payRefundInfo = (PayRefundInfo)threadObject;
            }
            if (m_payRefundInfo != null)
            {
                // Sends the refund amount together with the original payment's platform order
                // number.
                dictPayRefundResult = AHNongJinPaymentAPI.AHNongJinPayRefund(m_terminalInfo.batch_no, m_payRefundInfo.m_paymentInfo.m_trace_no,
                    m_payRefundInfo.m_paymentInfo.m_merchant_no, m_payRefundInfo.m_paymentInfo.m_terminal_id, m_payRefundInfo.m_paymentInfo.m_access_token,
                    m_payRefundInfo.m_paymentInfo.m_terminal_trace, m_payRefundInfo.m_refund_fee, m_payRefundInfo.m_out_trade_no);
                if ((dictPayRefundResult != null) && (dictPayRefundResult.Count > 0))
                {
                    String return_code_str = dictPayRefundResult["return_code"];
                    if (return_code_str == CommonStringFormat.SUCCESS_STR)
                    {
                        // For refunds, refund_state rather than result_code decides the outcome;
                        // the three recognised states map into return_code in the same way as in
                        // the query method.
                        if (dictPayRefundResult.ContainsKey("refund_state"))
                        {
                            String refund_state = dictPayRefundResult["refund_state"];
                            if (refund_state == CommonStringFormat.SUCCESS_STR)
                            {
                                isRefundSuccess = true;
                                return_code = CommonStringFormat.SUCCESS_STR;
                            }
                            else if (refund_state == CommonStringFormat.FAIL_STR)
                            {
                                isRefundSuccess = false;
                                return_code = CommonStringFormat.FAIL_STR;
                            }
                            else if (refund_state == CommonStringFormat.POSBUSY_STR)
                            {
                                isRefundSuccess = false;
                                return_code = CommonStringFormat.POSBUSY_STR;
                            }
                        }
                    }
                    // return_msg is read from every non-empty reply, whatever return_code says.
                    return_msg = dictPayRefundResult["return_msg"];
                }
            }
            // 调用的外部事件
            if (delegateOnlinePaymentPayRefundResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();  // 支付结果信息（总结果）
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_AnHuiNongJin;
                barCodePayResultInfo.is_pay_success = isRefundSuccess;
                barCodePayResultInfo.return_msg = return_msg;
                barCodePayResultInfo.result_code = return_code;
                // Detail fields such as the channel numbers and fee are copied from the refund
                // reply when it is non-empty.
                if ((dictPayRefundResult != null) && (dictPayRefundResult.Count > 0))
                {
                    ParseAHNongJinPaymentResultInfo(dictPayRefundResult, ref barCodePayResultInfo);
                }
                if ((m_payRefundInfo != null) && (m_payRefundInfo.m_paymentInfo != null))
                {
                    barCodePayResultInfo.zenraren_order_number = m_payRefundInfo.m_paymentInfo.m_terminal_trace;
                }
                delegateOnlinePaymentPayRefundResult(barCodePayResultInfo);
            }
        }

        /// <summary>
        /// 线程方法：安徽农金顾客扫码付（包含获取二维码，轮询支付结果）
        /// </summary>
        /// <param name="threadObject">顾客条码付款需要调用的参数（类型：BelleRa.Model.PaymentInfo）。</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadAHNongJinUserScanQRCodeToPayMethod(object threadObject)
        {
            // Refuses the QR payment before sign-in, because the QR code and polling calls need
            // the batch_no.
            if ((m_terminalInfo == null) || String.IsNullOrEmpty(m_terminalInfo.batch_no))
            {
                LogHelper.WriteWarningLog(typeof(AHNongJinPayManager), "安徽农金支付管理类未调用签到函数，无法使用安徽农金扫码付！", null);
                return;
            }
            bool isPaySuccess = false;                                              // 是否支付成功
            string return_msg = "系统异常";                                          // 返回消息
            // Set only by the polling call; it stays false if no QR code was obtained.
            bool timeOut = false;                                                   // 是否超时
            PaymentInfo m_barCodePayInfo = null;                                    // 顾客条码付款需要调用的参数
            Dictionary<string, string> dictObtainQRCodeResult = null;               // 获取二维码的结果
            // Despite its name, this holds the last polling reply, which supplies the final detail
            // fields.
            Dictionary<string, string> dictBarCodePayResult = null;                 // 顾客条码付款的结果
            if ((threadObject != null) && (threadObject.GetType() == typeof(PaymentInfo)))
            {
                m_barCodePayInfo = (PaymentInfo)threadObject;
            }
            if (m_barCodePayInfo != null)
            {
                // Asks the platform for a QR code for the given amount; the customer scans it, so
                // the result must be polled afterwards.
                dictObtainQRCodeResult = AHNongJinPaymentAPI.AHNongJinNativePayGetQRCode(m_terminalInfo.batch_no, m_barCodePayInfo.m_trace_no, 
                    m_barCodePayInfo.m_merchant_no, m_barCodePayInfo.m_terminal_id, m_barCodePayInfo.m_access_token, 
                    m_barCodePayInfo.m_terminal_trace, m_barCodePayInfo.m_total_fee);
                // A null or empty reply, or one without return_code, goes to the scan-failure
                // branch further down.
                if ((dictObtainQRCodeResult != null) && (dictObtainQRCodeResult.Count > 0) && dictObtainQRCodeResult.ContainsKey("return_code"))
                {
                    string return_code = dictObtainQRCodeResult["return_code"];
                    return_msg = dictObtainQRCodeResult["return_msg"];
                    if (return_code == CommonStringFormat.SUCCESS_STR)
                    {
                        string out_trade_no;
                        // The QR code is handed to the caller before polling starts, so it can be
                        // shown while the customer scans. Polling then blocks this thread for up
                        // to about 75 seconds.
                        if (delegateOnlinePaymentUserScanQRCodePayResult != null)  // 先将二维码返回吧
                        {
                            // The reply carries the code as Base64. It is decoded with UTF-8 into
                            // the string the caller displays.
                            string qrCodeBase64String = dictObtainQRCodeResult["QRCodeBase64"];
                            string qrCodeString = ToolsFunction.DecodeBase64("utf-8", qrCodeBase64String);
                            UserScanQRCodePayResult m_UserScanQRCodePayResult = new UserScanQRCodePayResult();
                            m_UserScanQRCodePayResult.is_scan_qrcode_success = true;
                            m_UserScanQRCodePayResult.return_qrcode = qrCodeString;
                            m_UserScanQRCodePayResult.return_msg = "扫码成功";
                            m_UserScanQRCodePayResult.zenraren_order_number = m_barCodePayInfo.m_terminal_trace;
                            delegateOnlinePaymentUserScanQRCodePayResult(m_UserScanQRCodePayResult);
                        }
                        // The platform order number from the QR reply is what the polling queries
                        // use. Polling runs even when no QR delegate is subscribed, with
                        // isBarCodePay false.
                        out_trade_no = dictObtainQRCodeResult["pay_platform_no"];
                        isPaySuccess = PollingQueryAHNongJinPaymentResult(m_barCodePayInfo, out_trade_no, out dictBarCodePayResult, out return_msg, out timeOut, false);
                    }
                    else
                    {
                        // A non-SUCCESS return_code reports a scan failure with an empty QR
                        // string. No polling happens, so the final result below reports failure.
                        if (delegateOnlinePaymentUserScanQRCodePayResult != null)
                        {
                            UserScanQRCodePayResult m_UserScanQRCodePayResult = new UserScanQRCodePayResult();
                            m_UserScanQRCodePayResult.is_scan_qrcode_success = false;
                            m_UserScanQRCodePayResult.return_qrcode = "";
                            m_UserScanQRCodePayResult.return_msg = "扫码失败";
                            m_UserScanQRCodePayResult.zenraren_order_number = m_barCodePayInfo.m_terminal_trace;
                            delegateOnlinePaymentUserScanQRCodePayResult(m_UserScanQRCodePayResult);
                        }
                    }
                }
                else
                {
                    // Same scan-failure report for a missing or malformed reply.
                    if (delegateOnlinePaymentUserScanQRCodePayResult != null)
                    {
                        UserScanQRCodePayResult m_UserScanQRCodePayResult = new UserScanQRCodePayResult();
                        m_UserScanQRCodePayResult.is_scan_qrcode_success = false;
                        m_UserScanQRCodePayResult.return_qrcode = "";
                        m_UserScanQRCodePayResult.return_msg = "扫码失败";
                        m_UserScanQRCodePayResult.zenraren_order_number = m_barCodePayInfo.m_terminal_trace;
                        delegateOnlinePaymentUserScanQRCodePayResult(m_UserScanQRCodePayResult);
                    }
                }
            }
            // 公用事件调用的外部事件
            if (delegateOnlinePaymentBarCodePayResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                // 共用的部分
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_AnHuiNongJin;
                barCodePayResultInfo.is_pay_success = isPaySuccess;
                barCodePayResultInfo.return_msg = return_msg;
                // The timeout code appears only when polling ran through all fifteen attempts
                // without a definitive result.
                if (timeOut)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }
                if (isPaySuccess)
                {
                    barCodePayResultInfo.result_code = CommonStringFormat.SUCCESS_STR;
                }
                else
                {
                    barCodePayResultInfo.result_code = CommonStringFormat.FAIL_STR;
                }
                // Detail fields are copied only when polling returned a non-empty last reply.
                if (dictBarCodePayResult != null && dictBarCodePayResult.Count > 0)
                {
                    ParseAHNongJinPaymentResultInfo(dictBarCodePayResult, ref barCodePayResultInfo);
                    barCodePayResultInfo.zenraren_order_number = m_barCodePayInfo.m_terminal_trace;
                }
                // As in the barcode method, the order number is always the caller's terminal trace
                // when the payment info is present.
                if (m_barCodePayInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = m_barCodePayInfo.m_terminal_trace;
                }
                delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }

        #endregion

    }
}
