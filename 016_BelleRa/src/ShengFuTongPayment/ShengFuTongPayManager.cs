/*
 * Runs ShengFuTong payment operations as worker-thread entry points: bar code pay, QR code pay
 * where the customer scans, a single status query, and refunds. Each entry method casts its Object
 * argument and calls ShengFuTongPaymentAPI. It sorts the response by returnCode, resultCode and a
 * status string, and for pending statuses hands off to a polling loop that re-queries every 5
 * seconds, up to 15 times. The outcome is filled into a BarCodePayResult by the Parse helpers and
 * passed to a static result delegate from the base class. Apart from those delegates, every method
 * keeps its state in locals and blocks its thread while polling.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using QuaviNex.Log;
using BelleRa.DelegateModel;
using BelleRa.Model;
using BelleRa.Model.ShengFuTong;

namespace BelleRa.ShengFuTongPayment
{
    /// <summary>
    /// All members are static and self-contained; none relies on an earlier call having been made.
    /// </summary>
    internal class ShengFuTongPayManager : OnlinePaymentManager
    {
        #region 成员函数
        /// <summary>
        /// Charges a scanned bar code and reports the final outcome through
        /// delegateOnlinePaymentBarCodePayResult. The Object parameter fits the
        /// ParameterizedThreadStart shape. Statuses known to be pending are resolved by
        /// PollingQueryPaymentResult, so this method can block for over a minute.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadShengFuTongBarCodePayMethod(Object threadObject)
        {
            // isPaymentQuery records whether polling ran, which later decides whether the result
            // fields come from the pay response or from the last query response.
            bool isPaySuccess = false;
            bool isPaymentQuery = false;
            //返回支付结果描述
            string return_msg = OnlinePaymentPubTermCfg.ZENRARENPay_OnlinePay_Failed;
            // Receives the timeOut flag from polling; it becomes true only when all polling
            // attempts end without a final status, and it is then reported as a timeout error
            // code.
            bool pay_error_code = false;
            PaymentInfo barCodePayInfo = null;
            SFTBarCodePayReturnInfo barCodePayResult = null;
            SFTQueryPaymentResult payQueryResult = null;
            // The check compares exact runtime types, so a subclass of PaymentInfo is treated the
            // same as null input and no request is sent.
            if ((threadObject != null) && (threadObject.GetType() == typeof(PaymentInfo)))
            {
                barCodePayInfo = (PaymentInfo)threadObject;
            }

            if (barCodePayInfo != null)
            {
                barCodePayResult = ShengFuTongPaymentAPI.ShengFuTongBarCodePay(barCodePayInfo.m_merchant_no,
                                                            barCodePayInfo.m_terminal_id,
                                                            barCodePayInfo.m_access_token,
                                                            barCodePayInfo.m_terminal_trace,
                                                            barCodePayInfo.m_auth_no,
                                                            barCodePayInfo.m_total_fee,
                                                            barCodePayInfo.m_subject);
            }

            // Only when both codes are "0" is the status field read as the trade's business state;
            // the two else-if branches below handle transport-level and business-level errors.
            if ((barCodePayResult != null) && (barCodePayResult.returnCode == "0") && (barCodePayResult.resultCode == "0"))
            {
                string status = barCodePayResult.status;
                // The gateway's description becomes the message; in the pending branch polling
                // replaces it with its own.
                return_msg = barCodePayResult.errorCodeDes;
                switch (status)
                {
                    // "00", "10" and "09" count as paid, and no query follows.
                    case "00":
                    case "10":
                    case "09":
                        isPaySuccess = true;
                        isPaymentQuery = false;
                        break;
                    // These statuses are final failures and are reported without polling.
                    case "0000":
                    case "03":
                    case "06":
                    case "07":
                        isPaySuccess = false;
                        isPaymentQuery = false;
                        break;
                    // These statuses mean the outcome is not yet known; polling fills
                    // payQueryResult, return_msg and the timeout flag. For example, status "04"
                    // followed by "00" on the second query yields success after one 5 second wait.
                    case "01":
                    case "02":
                    case "04":
                    case "05":
                    case "99":
                        isPaymentQuery = true;
                        isPaySuccess = PollingQueryPaymentResult(barCodePayInfo, out payQueryResult, out return_msg, out pay_error_code);
                        break;
                    // An unrecognised status is reported as a failure straight away; only the
                    // refund polling loop keeps waiting on unknown statuses.
                    default:
                        isPaymentQuery = false;
                        isPaySuccess = false;
                        break;
                }
            }
            else if ((barCodePayResult != null) && (barCodePayResult.returnCode != "0"))
            {
                // The message is the failure prefix, then the gateway's returnMsg, then the
                // separator constant.
                return_msg = OnlinePaymentPubTermCfg.ZENRARENPay_OnlinePay_Failed + barCodePayResult.returnMsg + OnlinePaymentPubTermCfg.ZENRARENPay_Separator_Colon;
                // IsPaymentQuery, from the base class, inspects the composed message to decide
                // whether the trade may still be in progress; if it is, the polling output
                // replaces this message.
                if (IsPaymentQuery(return_msg))
                {
                    isPaymentQuery = true;
                    isPaySuccess = PollingQueryPaymentResult(barCodePayInfo, out payQueryResult, out return_msg, out pay_error_code);
                }
            }
            else if ((barCodePayResult != null) && (barCodePayResult.resultCode != "0"))
            {
                // A business-level error is final and is not polled.
                return_msg = OnlinePaymentPubTermCfg.ZENRARENPay_OnlinePay_Failed + barCodePayResult.errorCodeDes + OnlinePaymentPubTermCfg.ZENRARENPay_Separator_Colon;
            }

            // With no listener registered, the outcome is computed but not delivered anywhere.
            if (delegateOnlinePaymentBarCodePayResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.pay_platform_type            = ZENRARENPaymentPlatformEnum.ZENRARENPay_ShengFuTong;
                barCodePayResultInfo.is_pay_success               = isPaySuccess;
                barCodePayResultInfo.return_msg                   = return_msg;
                // The error code is set only on timeout; otherwise it keeps whatever
                // BarCodePayResult starts with.
                if (pay_error_code)
                {
                    barCodePayResultInfo.pay_error_code           = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }
                if (isPaySuccess)
                {
                    barCodePayResultInfo.result_code              = OnlinePaymentPubTermCfg.ZENRARENPay_Result_Code_Success;
                }
                else
                {
                    barCodePayResultInfo.result_code              = OnlinePaymentPubTermCfg.ZENRARENPay_Result_Code_Failed;
                }
                // The detail fields come from whichever response reflects the final state: the pay
                // response when no polling took place, otherwise the last query response.
                if (!isPaymentQuery)
                {
                    if (barCodePayResult != null)
                    {
                        // barCodePayInfo cannot be null here, because barCodePayResult is only
                        // assigned when barCodePayInfo was set.
                        ParsePaymentResultInfo(barCodePayResult, ref barCodePayResultInfo, barCodePayInfo.m_terminal_trace);
                    }
                }
                else
                {
                    if (payQueryResult != null)
                    {
                        ParseQueryPaymentResultInfo(payQueryResult, ref barCodePayResultInfo, barCodePayInfo.m_terminal_trace);
                    }
                }
                // The order number is always the terminal trace sent with the request, even when
                // no response carried detail fields.
                if (barCodePayInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                }
                delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }            
        }

        /// <summary>
        /// Copies detail fields from a bar code pay response into the result. The pay type is read
        /// from the JSON string in attach, not from a typed field.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParsePaymentResultInfo(SFTBarCodePayReturnInfo queryPaymentResult, ref BarCodePayResult barCodePayResultInfo, string zenraren_order_number)
        {
            if (queryPaymentResult == null)
            {
                return;
            }
            // With an empty attach, pay_type keeps its previous value and only the fields below
            // are filled.
            if (!string.IsNullOrEmpty(queryPaymentResult.attach))
            {
                // Invalid JSON, or JSON with no tradeType key, throws here; JObject's indexer then
                // returns null and ToString fails. The catch discards the error and leaves
                // pay_type unchanged.
                try
                {
                    JObject json = JObject.Parse(queryPaymentResult.attach);
                    // The parsed trade type is also written back into the response object passed
                    // in.
                    queryPaymentResult.tradeType = json["tradeType"].ToString();

                    // Maps trade type codes to a pay type: "1005", "1006" and "1008" give WeChat;
                    // "10" to "12" and the listed 100x codes give Alipay; "98", "99" and "2001" to
                    // "2014" give UnionPay QR; "9080" to "9082" give JD Wallet. Any other code
                    // leaves pay_type unchanged.
                    switch (queryPaymentResult.tradeType)
                    {
                        case "1005":
                        case "1006":
                        case "1008":
                            barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                            break;
                        //微收银    
                        case "10":
                        case "11":
                        case "12":
                        //支付宝  
                        case "1001":
                        case "1002":
                        case "1003":
                        case "1004":
                        case "1007":
                        case "1009":
                        case "1010":
                        case "1011":
                        case "1012":
                            barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                            break;
                        //银联二维码
                        case "98":
                        case "99":
                        case "2001":
                        case "2002":
                        case "2003":
                        case "2004":
                        case "2005":
                        case "2006":
                        case "2007":
                        case "2008":
                        case "2009":
                        //信用卡
                        case "2010":
                        case "2011":
                        case "2012":
                        case "2013":
                        case "2014":
                            barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
                            break;
                        //京东钱包
                        case "9080":
                        case "9081":
                        case "9082":
                            barCodePayResultInfo.pay_type = PayType.PayType_JDWallet;
                            break;
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
            }

            // These copies run whether or not the attach parsing succeeded. The pay response's
            // payTime becomes terminal_time.
            barCodePayResultInfo.channel_order_no   = queryPaymentResult.outTradeNo;
            barCodePayResultInfo.channel_trade_no   = queryPaymentResult.transactionId;
            barCodePayResultInfo.pay_platform_no    = zenraren_order_number;
            barCodePayResultInfo.total_fee          = queryPaymentResult.totalFee;
            barCodePayResultInfo.terminal_time      = queryPaymentResult.payTime;
        }

        /// <summary>
        /// Fills the result from a payment query response, using the same trade type table as
        /// ParsePaymentResultInfo. Here tradeType is read directly from the typed field, with no
        /// JSON step.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParseQueryPaymentResultInfo(SFTQueryPaymentResult queryPaymentResult, ref BarCodePayResult barCodePayResultInfo, string zenraren_order_number)
        {
            if (queryPaymentResult == null)
            {
                return;
            }
            // An unlisted trade type leaves pay_type unchanged; there is no default branch.
            switch (queryPaymentResult.tradeType)
            {
                case "1005":
                case "1006":
                case "1008":
                    barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                    break;
                //微收银    
                case "10":
                case "11":
                case "12":
                //支付宝  
                case "1001":
                case "1002":
                case "1003":
                case "1004":
                case "1007":
                case "1009":
                case "1010":
                case "1011":
                case "1012":
                    barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                    break;
                //银联二维码
                case "98":
                case "99":
                case "2001":
                case "2002":
                case "2003":
                case "2004":
                case "2005":
                case "2006":
                case "2007":
                case "2008":
                case "2009":
                //信用卡
                case "2010":
                case "2011":
                case "2012":
                case "2013":
                case "2014":
                    barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
                    break;
                //京东钱包
                case "9080":
                case "9081":
                case "9082":
                    barCodePayResultInfo.pay_type = PayType.PayType_JDWallet;
                    break;
            }
            barCodePayResultInfo.channel_order_no   = queryPaymentResult.outTradeNo;
            barCodePayResultInfo.channel_trade_no   = queryPaymentResult.transactionId;
            barCodePayResultInfo.pay_platform_no    = zenraren_order_number;
            barCodePayResultInfo.total_fee          = queryPaymentResult.totalFee;
            // The query response carries the completion time in timeEnd, where the pay response
            // used payTime.
            barCodePayResultInfo.terminal_time      = queryPaymentResult.timeEnd;
        }

        /// <summary>
        /// Re-queries a payment by merchant number, terminal id and terminal trace until it reaches
        /// a final status or 15 attempts pass. Returns true only for a paid status. barCodePayInfo
        /// is dereferenced without a null check, so callers must pass a non-null value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool PollingQueryPaymentResult(PaymentInfo barCodePayInfo, out SFTQueryPaymentResult payQueryResult, out string return_msg, out bool timeOut)
        {
            payQueryResult = null;
            return_msg = OnlinePaymentPubTermCfg.ZENRARENPay_OnlinePay_Failed;
            bool isPolling = true;
            bool pollingPayResult = false;
            // timeOut starts true and is cleared only when a final status arrives, so running out
            // of attempts, or getting only null or error responses, reports a timeout.
            timeOut = true;

            // At most 15 queries with a 5000 ms sleep after each non-final one, so about 75
            // seconds of waiting, plus request time, before giving up.
            for (int i = 0; i < 15; i++)
            {
                payQueryResult = ShengFuTongPaymentAPI.ShengFuTongPayQuery(barCodePayInfo.m_merchant_no,
                                                                            barCodePayInfo.m_terminal_id,
                                                                            barCodePayInfo.m_terminal_trace);
                // Only a response with both codes "0" can end the loop; error responses update
                // return_msg and polling continues.
                if ((payQueryResult != null) && (payQueryResult.returnCode == "0") && (payQueryResult.resultCode == "0"))
                {
                    string tradeState = payQueryResult.status;
                    return_msg = payQueryResult.errorCodeDes;
                    switch (tradeState)
                    {
                        // A paid status ends the loop with true.
                        case "00":
                        case "10":
                        case "09":
                            pollingPayResult = true;
                            timeOut = false;
                            isPolling = false;
                            break;
                        // A final failure status ends the loop with false.
                        case "0000":
                        case "03":
                        case "06":
                        case "07":
                            pollingPayResult = false;
                            timeOut = false;
                            isPolling = false;
                            break;
                        // A pending status leaves isPolling true, so the loop sleeps and queries
                        // again.
                        case "01":
                        case "02":
                        case "04":
                        case "05":
                        case "99":
                            isPolling = true;
                            break;
                        // An unknown status ends the loop as a failure without a timeout; refund
                        // polling treats the same case differently.
                        default:
                            pollingPayResult = false;
                            timeOut = false;
                            isPolling = false;
                            break;
                    }
                    // The debug log entry is written when polling ends with a final status, just
                    // before returning.
                    if (!isPolling)
                    {
                        LogHelper.WriteDebugLog(typeof(ShengFuTongPayManager), "轮询付款结果中……");
                        return pollingPayResult;
                    }
                }
                else if ((payQueryResult != null) && (payQueryResult.returnCode != "0"))
                {
                    // Transport-level error: the message is rebuilt from returnMsg but polling
                    // goes on, so the last failed attempt's text is what the caller sees.
                    return_msg = OnlinePaymentPubTermCfg.ZENRARENPay_OnlinePay_Failed + payQueryResult.returnMsg + OnlinePaymentPubTermCfg.ZENRARENPay_Separator_Colon;
                }
                else if ((payQueryResult != null) && (payQueryResult.resultCode != "0"))
                {
                    return_msg = OnlinePaymentPubTermCfg.ZENRARENPay_OnlinePay_Failed + payQueryResult.errorCodeDes + OnlinePaymentPubTermCfg.ZENRARENPay_Separator_Colon;
                }
                // The sleep also runs after the fifteenth query, so a full timeout waits 15 times
                // before returning.
                Thread.Sleep(5000);
            }
            // Reached only after all attempts; pollingPayResult is still false here, because every
            // path that sets it true returns earlier.
            return pollingPayResult;
        }

        /// <summary>
        /// Performs one payment status query with no polling and reports through
        /// delegateOnlinePaymentPayQueryResult. A pending status is reported as not paid.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadShengFuTongPayQueryMethod(Object threadObject)
        {
            bool isPaySuccess = false;
            string return_msg = OnlinePaymentPubTermCfg.ZENRARENPay_OnlinePay_Failed;
            string result_code = OnlinePaymentPubTermCfg.ZENRARENPay_Result_Code_Failed;
            PayQueryInfo payQueryInfoMessage = null;
            SFTQueryPaymentResult payQueryResult = null;

            // As in the pay method, only an object whose runtime type is exactly PayQueryInfo is
            // accepted.
            if ((threadObject != null) && (threadObject.GetType() == typeof(PayQueryInfo)))
            {
                payQueryInfoMessage = (PayQueryInfo)threadObject;
            }
            
            // m_out_trade_no must be non-empty for the query to be sent, yet the request itself
            // uses the merchant, terminal and trace of m_paymentInfo.
            if ((payQueryInfoMessage != null) && !string.IsNullOrEmpty(payQueryInfoMessage.m_out_trade_no))
            {
                payQueryResult = ShengFuTongPaymentAPI.ShengFuTongPayQuery(payQueryInfoMessage.m_paymentInfo.m_merchant_no,
                                                                payQueryInfoMessage.m_paymentInfo.m_terminal_id,
                                                                payQueryInfoMessage.m_paymentInfo.m_terminal_trace);
                if ((payQueryResult != null) && (payQueryResult.returnCode == "0") && (payQueryResult.resultCode == "0"))
                {
                    string tradeState = payQueryResult.status;
                    return_msg = payQueryResult.errorCodeDes;
                    // Only "00", "10" and "09" count as paid; every other status keeps the failure
                    // result code while still carrying the gateway description.
                    if ((tradeState == "00")
                        || (tradeState == "10")
                        || (tradeState == "09"))
                    {
                        isPaySuccess = true;
                        result_code = OnlinePaymentPubTermCfg.ZENRARENPay_Result_Code_Success;
                    }
                }
                else if ((payQueryResult != null) && (payQueryResult.returnCode != "0"))
                {
                    return_msg = OnlinePaymentPubTermCfg.ZENRARENPay_OnlinePay_Failed + payQueryResult.returnMsg + OnlinePaymentPubTermCfg.ZENRARENPay_Separator_Colon;
                }
                else if ((payQueryResult != null) && (payQueryResult.resultCode != "0"))
                {
                    return_msg = OnlinePaymentPubTermCfg.ZENRARENPay_OnlinePay_Failed + payQueryResult.errorCodeDes + OnlinePaymentPubTermCfg.ZENRARENPay_Separator_Colon;
                }
            }

            // The result built here leaves pay_platform_type and pay_error_code at their defaults.
            if (delegateOnlinePaymentPayQueryResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.is_pay_success   = isPaySuccess;
                barCodePayResultInfo.result_code      = result_code;
                barCodePayResultInfo.return_msg       = return_msg;
                // payQueryResult is non-null only when payQueryInfoMessage was valid, so
                // dereferencing it inside this block cannot see a null message.
                if (payQueryResult != null)
                {
                    ParseQueryPaymentResultInfo(payQueryResult, ref barCodePayResultInfo, payQueryInfoMessage.m_paymentInfo.m_terminal_trace);
                }
                if (payQueryInfoMessage != null)
                {
                    barCodePayResultInfo.zenraren_order_number = payQueryInfoMessage.m_paymentInfo.m_terminal_trace;
                }
                delegateOnlinePaymentPayQueryResult(barCodePayResultInfo);
            }
        }

        /// <summary>
        /// Requests a QR code for the customer to scan and returns it through
        /// delegateOnlinePaymentUserScanQRCodePayResult. It then polls for payment and reports the
        /// final outcome through the bar code result delegate. A trade that does not end in success
        /// is cancelled at the gateway.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadShengFuTongUserScanQRCodeToPayMethod(Object threadObject)
        {
            bool isPaySuccess = false;
            string return_msg = OnlinePaymentPubTermCfg.ZENRARENPay_OnlinePay_Failed;
            bool pay_error_code = false;
            PaymentInfo userScanQRCodePayInfo = null;
            // The QR response carries no payment state; payQueryResult holds the only detail
            // source for the final result.
            SFTQueryPaymentResult payQueryResult = null;
            SFTUserScanQRCodeReturnInfo userScanQRCodeResult = null;
            if ((threadObject != null) && (threadObject.GetType() == typeof(PaymentInfo)))
            {
                userScanQRCodePayInfo = (PaymentInfo)threadObject;
            }

            if (userScanQRCodePayInfo != null)
            {
                // No bar code or auth number is sent here, unlike the bar code pay request.
                userScanQRCodeResult = ShengFuTongPaymentAPI.ShengFuTongUserScanQRCodeToPay(userScanQRCodePayInfo.m_merchant_no,
                                                            userScanQRCodePayInfo.m_terminal_id,
                                                            userScanQRCodePayInfo.m_access_token,
                                                            userScanQRCodePayInfo.m_terminal_trace,
                                                            userScanQRCodePayInfo.m_total_fee,
                                                            userScanQRCodePayInfo.m_subject);
                // Only a response with both codes "0" yields a QR code. Any other outcome,
                // including a null response, reports a failed QR step and skips polling.
                if ((userScanQRCodeResult != null) && (userScanQRCodeResult.returnCode == "0") && (userScanQRCodeResult.resultCode == "0"))
                {
                    if (delegateOnlinePaymentUserScanQRCodePayResult != null)
                    {
                        UserScanQRCodePayResult userScanQRCodePayResult   = new UserScanQRCodePayResult();
                        userScanQRCodePayResult.is_scan_qrcode_success    = true;
                        // payInfo from the gateway is passed through as the QR content to display.
                        userScanQRCodePayResult.return_qrcode             = userScanQRCodeResult.payInfo;
                        userScanQRCodePayResult.return_msg                = OnlinePaymentPubTermCfg.ZENRARENPay_OnlinePay_Success;
                        userScanQRCodePayResult.zenraren_order_number          = userScanQRCodePayInfo.m_terminal_trace;
                        delegateOnlinePaymentUserScanQRCodePayResult(userScanQRCodePayResult);
                    }
                    
                    // Polling starts only after the QR listener has been notified, so the code can
                    // be shown while the customer pays.
                    isPaySuccess = PollingQueryPaymentResult(userScanQRCodePayInfo, out payQueryResult, out return_msg, out pay_error_code);
                }
                else
                {
                    // Failed QR messages use the QR failure prefix, not the payment failure
                    // prefix. A null response keeps the generic failure text set at the top.
                    if ((userScanQRCodeResult != null) && (userScanQRCodeResult.returnCode != "0"))
                    {
                        return_msg = OnlinePaymentPubTermCfg.ZENRARENPay_OnlinePay_QRCode_Failed + userScanQRCodeResult.returnMsg + OnlinePaymentPubTermCfg.ZENRARENPay_Separator_Colon;
                    }
                    else if ((userScanQRCodeResult != null) && (userScanQRCodeResult.resultCode != "0"))
                    {
                        return_msg = OnlinePaymentPubTermCfg.ZENRARENPay_OnlinePay_QRCode_Failed + userScanQRCodeResult.errorCodeDes + OnlinePaymentPubTermCfg.ZENRARENPay_Separator_Colon;
                    }
                    if (delegateOnlinePaymentUserScanQRCodePayResult != null)
                    {
                        UserScanQRCodePayResult userScanQRCodePayResult   = new UserScanQRCodePayResult();
                        userScanQRCodePayResult.is_scan_qrcode_success    = false;
                        userScanQRCodePayResult.return_qrcode             = "";
                        userScanQRCodePayResult.return_msg                = return_msg;
                        userScanQRCodePayResult.zenraren_order_number          = userScanQRCodePayInfo.m_terminal_trace;
                        delegateOnlinePaymentUserScanQRCodePayResult(userScanQRCodePayResult);
                    }
                }
            }

            // The final payment result goes to the same delegate the bar code flow uses, tagged
            // with the ShengFuTong platform type.
            if (delegateOnlinePaymentBarCodePayResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_ShengFuTong;
                barCodePayResultInfo.is_pay_success = isPaySuccess;
                barCodePayResultInfo.return_msg = return_msg;
                if (pay_error_code)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }
                if (isPaySuccess)
                {
                    barCodePayResultInfo.result_code = OnlinePaymentPubTermCfg.ZENRARENPay_Result_Code_Success;
                }
                else
                {
                    barCodePayResultInfo.result_code = OnlinePaymentPubTermCfg.ZENRARENPay_Result_Code_Failed;
                    // Whenever any QR response came back and the payment did not succeed, a cancel
                    // is sent for the terminal trace. Because this sits inside the delegate check,
                    // no cancel is sent when no bar code result listener is registered.
                    if (null != userScanQRCodeResult)
                    {
                        ShengFuTongPaymentAPI.ShengFuTongPayCancel(userScanQRCodePayInfo.m_merchant_no,
                                                                    userScanQRCodePayInfo.m_terminal_id,
                                                                    userScanQRCodePayInfo.m_terminal_trace);
                    }
                }
                // payQueryResult is set only after polling, which needs userScanQRCodePayInfo, so
                // the trace dereference here has a non-null source.
                if (payQueryResult != null)
                {
                    ParseQueryPaymentResultInfo(payQueryResult, ref barCodePayResultInfo, userScanQRCodePayInfo.m_terminal_trace);
                }
                if (userScanQRCodePayInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = userScanQRCodePayInfo.m_terminal_trace;
                }
                delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }

        /// <summary>
        /// Requests a refund and, when its state is pending, polls the refund query. The outcome
        /// goes to delegateOnlinePaymentPayRefundResult. The refund result reuses the
        /// BarCodePayResult type and its success flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadShengFuTongPayRefundMethod(Object threadObject)
        {
            bool isPaySuccess = false;
            string result_code = OnlinePaymentPubTermCfg.ZENRARENPay_Result_Code_Failed;          
            // The default message is the refund failure text, but the error branches below build
            // theirs with the general payment failure prefix.
            string return_msg = OnlinePaymentPubTermCfg.ZENRARENPay_Pay_Refund_Failed;
            PayRefundInfo payRefundInfo = null;
            SFTPayRefundReturnInfo payRefundResult = null;
            SFTPayRefundQueryInfo payRefundQuery = null;
            // This becomes true when refund polling runs out of attempts without a final refund
            // status; it is reported as a timeout error code.
            bool pollingQueryPayingResultTimeOut = false;
            bool isPaymentRefundQuery = false;
            if ((threadObject != null) && (threadObject.GetType() == typeof(PayRefundInfo)))
            {
                payRefundInfo = (PayRefundInfo)threadObject;
            }

            if (payRefundInfo != null)
            {
                // The refund is tied to the original trade by m_out_trade_no, and
                // m_refund_request_no distinguishes this refund request.
                payRefundResult = ShengFuTongPaymentAPI.ShengFuTongPayRefund(payRefundInfo.m_paymentInfo.m_merchant_no,
                                                                payRefundInfo.m_paymentInfo.m_terminal_id,
                                                                payRefundInfo.m_paymentInfo.m_access_token,
                                                                payRefundInfo.m_paymentInfo.m_terminal_trace,
                                                                payRefundInfo.m_out_trade_no,
                                                                payRefundInfo.m_refund_fee,
                                                                payRefundInfo.m_refund_request_no);
                if ((payRefundResult != null) && (payRefundResult.returnCode == "0") && (payRefundResult.resultCode == "0"))
                {
                    // The refund response uses the same status codes as payments, read from
                    // refundStatus.
                    string               refundStatus   = payRefundResult.refundStatus;
                    return_msg                          = payRefundResult.errorCodeDes;
                    // For example, refundStatus "02" starts polling; a later "00" turns into a
                    // success code and the refund success message.
                    switch (refundStatus)
                    {
                        case "00":
                        case "10":
                        case "09":
                            isPaySuccess = true;
                            isPaymentRefundQuery = false;
                            break;
                        case "0000":
                        case "03":
                        case "06":
                        case "07":
                            isPaySuccess = false;
                            isPaymentRefundQuery = false;
                            break;
                        case "01":
                        case "02":
                        case "04":
                        case "05":
                        case "99":
                            isPaymentRefundQuery = true;
                            // Polling replaces return_msg with the last query's description or
                            // error text.
                            isPaySuccess = PollingRefundQueryPaymentResult(payRefundInfo, out payRefundQuery, out return_msg, out pollingQueryPayingResultTimeOut);
                            break;
                        default:
                            isPaySuccess = false;
                            isPaymentRefundQuery = false;
                            break;
                    }
                    // On success the gateway description is replaced by the fixed refund success
                    // text; on failure the description is kept.
                    if (isPaySuccess)
                    {
                        result_code = OnlinePaymentPubTermCfg.ZENRARENPay_Result_Code_Success;
                        return_msg  = OnlinePaymentPubTermCfg.ZENRARENPay_Pay_Refund_Success;
                        isPaySuccess = true;
                    }
                    else
                    {
                        result_code = OnlinePaymentPubTermCfg.ZENRARENPay_Result_Code_Failed;
                        isPaySuccess = false;
                    }
                }
                else if ((payRefundResult != null) && (payRefundResult.returnCode != "0"))
                {
                    // Same pattern as bar code pay: a transport-level error may still lead to
                    // polling if IsPaymentQuery accepts the composed message.
                    return_msg = OnlinePaymentPubTermCfg.ZENRARENPay_OnlinePay_Failed + payRefundResult.returnMsg + OnlinePaymentPubTermCfg.ZENRARENPay_Separator_Colon;
                    if (IsPaymentQuery(return_msg))
                    {
                        isPaymentRefundQuery = true;
                        // When this polling fails, result_code stays failed and return_msg holds
                        // polling's last message.
                        if (PollingRefundQueryPaymentResult(payRefundInfo, out payRefundQuery, out return_msg, out pollingQueryPayingResultTimeOut))
                        {
                            result_code = OnlinePaymentPubTermCfg.ZENRARENPay_Result_Code_Success;
                            return_msg = OnlinePaymentPubTermCfg.ZENRARENPay_Pay_Refund_Success;
                            isPaySuccess = true;
                        }
                    }
                }
                else if ((payRefundResult != null) && (payRefundResult.resultCode != "0"))
                {
                    // A business-level error is final and is not polled.
                    return_msg = OnlinePaymentPubTermCfg.ZENRARENPay_OnlinePay_Failed + payRefundResult.errorCodeDes + OnlinePaymentPubTermCfg.ZENRARENPay_Separator_Colon;
                }
            }
            if (delegateOnlinePaymentPayRefundResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.pay_platform_type   = ZENRARENPaymentPlatformEnum.ZENRARENPay_ShengFuTong;
                barCodePayResultInfo.is_pay_success = isPaySuccess;
                barCodePayResultInfo.return_msg = return_msg;
                barCodePayResultInfo.result_code = result_code;
                if (pollingQueryPayingResultTimeOut)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }
                // Detail fields come from the refund response when no polling ran, otherwise from
                // the last refund query response.
                if (!isPaymentRefundQuery)
                {
                    if (payRefundResult != null)
                    {
                        ParsePaymentRefundResultInfo(payRefundResult, ref barCodePayResultInfo, payRefundInfo.m_paymentInfo.m_terminal_trace);
                        // The pay type comes from the request's m_pay_type, because neither refund
                        // parser sets it. It is only set when a response object exists.
                        barCodePayResultInfo.pay_type = payRefundInfo.m_pay_type;
                    }
                }
                else
                {
                    if (payRefundQuery != null)
                    {
                        // payRefundQuery is non-null only after polling, which needs
                        // payRefundInfo, so its fields here come from a valid request.
                        ParsePaymentRefundResultQueryInfo(payRefundQuery, ref barCodePayResultInfo, payRefundInfo.m_paymentInfo.m_terminal_trace);
                        barCodePayResultInfo.pay_type = payRefundInfo.m_pay_type;
                    }
                }
                if (payRefundInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = payRefundInfo.m_paymentInfo.m_terminal_trace;
                }
                delegateOnlinePaymentPayRefundResult(barCodePayResultInfo);
            }
        }

        /// <summary>
        /// Maps refund response fields into the result. The refund number and refund id fill the
        /// channel numbers, and the refunded amount fills total_fee. This response gives no time,
        /// so terminal_time is left unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParsePaymentRefundResultInfo(SFTPayRefundReturnInfo queryPaymentResult, ref BarCodePayResult barCodePayResultInfo, string zenraren_order_number)
        {
            if (queryPaymentResult == null)
            {
                return;
            }

            barCodePayResultInfo.channel_order_no   = queryPaymentResult.outRefundNo;
            barCodePayResultInfo.channel_trade_no   = queryPaymentResult.refundId;
            barCodePayResultInfo.pay_platform_no    = zenraren_order_number;
            barCodePayResultInfo.total_fee          = queryPaymentResult.refundFee;
        }

        /// <summary>
        /// Same mapping as ParsePaymentRefundResultInfo, but for a refund query response, which
        /// also supplies refundTime as terminal_time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParsePaymentRefundResultQueryInfo(SFTPayRefundQueryInfo queryPaymentResult, ref BarCodePayResult barCodePayResultInfo, string zenraren_order_number)
        {
            if (queryPaymentResult == null)
            {
                return;
            }

            barCodePayResultInfo.channel_order_no   = queryPaymentResult.outRefundNo;
            barCodePayResultInfo.channel_trade_no   = queryPaymentResult.refundId;
            barCodePayResultInfo.pay_platform_no    = zenraren_order_number;
            barCodePayResultInfo.total_fee          = queryPaymentResult.refundFee;
            barCodePayResultInfo.terminal_time      = queryPaymentResult.refundTime;
        }

        /// <summary>
        /// Re-queries a refund, using the original trade number and terminal trace, until a final
        /// refund status or 15 attempts pass. Returns true only for a refunded status.
        /// barCodePayInfo and its m_paymentInfo must be non-null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool PollingRefundQueryPaymentResult(PayRefundInfo barCodePayInfo, out SFTPayRefundQueryInfo payQueryResult, out string return_msg, out bool timeOut)
        {
            payQueryResult = null;
            return_msg = OnlinePaymentPubTermCfg.ZENRARENPay_OnlinePay_Failed;
            bool isPolling = true;
            bool pollingPayResult = false;
            timeOut = true;

            // The limits match payment polling: 15 queries and 5 seconds between them, so roughly
            // 75 seconds of waiting at most.
            for (int i = 0; i < 15; i++)
            {
                payQueryResult = ShengFuTongPaymentAPI.ShengFuTongPayRefundQuery(barCodePayInfo.m_paymentInfo.m_merchant_no,
                                                                            barCodePayInfo.m_paymentInfo.m_terminal_id,
                                                                            barCodePayInfo.m_out_trade_no,
                                                                            barCodePayInfo.m_paymentInfo.m_terminal_trace);
                if ((payQueryResult != null) && (payQueryResult.returnCode == "0") && (payQueryResult.resultCode == "0"))
                {
                    string refundStatus = payQueryResult.refundStatus;
                    return_msg = payQueryResult.errorCodeDes;
                    // Success and failure statuses match the payment table: "00", "10" and "09"
                    // succeed, while "0000", "03", "06" and "07" fail.
                    switch (refundStatus)
                    {
                        case "00":
                        case "10":
                        case "09":
                            pollingPayResult    = true;
                            timeOut             = false;
                            isPolling           = false;
                            break;
                        case "0000":
                        case "03":
                        case "06":
                        case "07":
                            pollingPayResult    = false;
                            timeOut             = false;
                            isPolling           = false;
                            break;
                        // Any other status, including unknown ones, keeps polling; payment polling
                        // stops on unknown statuses instead.
                        default:
                            isPolling = true;
                            break;
                    }
                    if (!isPolling)
                    {
                        // This debug log text is shared with payment polling and is written only
                        // when a final refund status ends the loop.
                        LogHelper.WriteDebugLog(typeof(ShengFuTongPayManager), "轮询付款结果中……");
                        return pollingPayResult;
                    }
                }
                else if ((payQueryResult != null) && (payQueryResult.returnCode != "0"))
                {
                    return_msg = OnlinePaymentPubTermCfg.ZENRARENPay_OnlinePay_Failed + payQueryResult.returnMsg + OnlinePaymentPubTermCfg.ZENRARENPay_Separator_Colon;
                }
                else if ((payQueryResult != null) && (payQueryResult.resultCode != "0"))
                {
                    return_msg = OnlinePaymentPubTermCfg.ZENRARENPay_OnlinePay_Failed + payQueryResult.errorCodeDes + OnlinePaymentPubTermCfg.ZENRARENPay_Separator_Colon;
                }
                // The sleep runs after every non-final attempt, including the last one.
                Thread.Sleep(5000);
            }
            // Reached only after all attempts, with pollingPayResult false and timeOut still true.
            return pollingPayResult;
        }
        #endregion
    }
}
