/*
 * Runs ZhangYin barcode payment, payment query, QR-code payment and refund on worker threads. Each
 * entry method takes one boxed request object and reports through a static result delegate. A pay
 * or refund call that comes back pending ("0001"/"0002"), or whose bracketed failure message
 * IsPaymentQuery accepts, is handed to a polling loop. That loop re-queries every five seconds, up
 * to fifteen times, while the calling thread blocks. The Parse helpers copy reply fields into the
 * BarCodePayResult that is passed to the delegate, and that result carries the request's
 * m_terminal_trace as the order number.
 */
using System;
using QuaviNex.Log;

namespace BelleRa.ZhangYinPayment
{
    /// <summary>
    /// All members are static, and unqualified access from static methods means the result
    /// delegates read here are static too, so every thread sees the same subscribers.
    /// </summary>
    internal class ZhangYinPayManager : OnlinePaymentManager
    {
        #region Pay
        /// <summary>
        /// Thread entry for a barcode payment: one pay call, optional polling, then one callback.
        /// If the argument is not a PaymentInfo, no API call is made and the delegate still gets a
        /// FAIL result with an empty message and no order number.
        /// </summary>
        public static void ThreadZhangYinBarCodePayMethod(Object threadObject)
        {
            bool payResultSuccess = false;
            // Selects which reply is parsed into the result later: false uses the pay reply, true
            // uses the last polling reply.
            bool isPaymentQuery = false;
            string return_msg = "";
            // Stays false unless polling ran and never received a final code.
            bool timeOut = false;

            BelleRa.Model.PaymentInfo barCodePayInfo = null;
            BelleRa.Model.ZhangYin.ZYBarCodePayReturnInfo barCodePayReturnInfo = null;
            BelleRa.Model.ZhangYin.ZYPayQueryReturnInfo payQueryResult = null;

            // GetType equality rejects subclasses of PaymentInfo as well as null, unlike an "is"
            // test.
            if (threadObject != null && threadObject.GetType() == typeof(BelleRa.Model.PaymentInfo))
            {
                barCodePayInfo = (BelleRa.Model.PaymentInfo)threadObject;
            }
            if (barCodePayInfo != null)
            {
                barCodePayReturnInfo = ZhangYinPaymentAPI.ZhangYinBarCodePay(barCodePayInfo.m_merchant_no, barCodePayInfo.m_terminal_id, barCodePayInfo.m_access_token, barCodePayInfo.m_terminal_trace, barCodePayInfo.m_auth_no, barCodePayInfo.m_total_fee);
                // A reply without resultCode is treated as a failure; only a non-empty errorDesc
                // from it is kept, wrapped in brackets.
                if (barCodePayReturnInfo != null &&
                    barCodePayReturnInfo.resultCode != null)
                {
                    string resultCode = barCodePayReturnInfo.resultCode;
                    return_msg = barCodePayReturnInfo.errorDesc;

                    switch (resultCode)
                    {
                        case "0000": //交易成功
                            isPaymentQuery = false;
                            payResultSuccess = true;
                            break;
                        case "0001": //支付中
                        case "0002": //等待用户补录或确认
                            isPaymentQuery = true;
                            string out_trade_no = barCodePayInfo.m_terminal_trace;
                            // Blocks this thread for up to about 75 seconds. The payment is looked
                            // up by the same terminal trace that was sent as the pay order.
                            payResultSuccess = PollingQueryPaymentResult(barCodePayInfo, out_trade_no, out payQueryResult, out return_msg, out timeOut);
                            break;
                        default:
                            {
                                isPaymentQuery = false;
                                payResultSuccess = false;
                                // The message is bracketed before IsPaymentQuery sees it, so that
                                // check works on the bracketed text, and this text is what gets
                                // reported when no polling follows.
                                return_msg = "[" + barCodePayReturnInfo.errorDesc + "]";
                                if (IsPaymentQuery(return_msg))
                                {
                                    // Polling replaces return_msg, so the reported message comes
                                    // from the last query reply instead of the pay reply.
                                    isPaymentQuery = true;
                                    string trade_no = barCodePayInfo.m_terminal_trace;
                                    payResultSuccess = PollingQueryPaymentResult(barCodePayInfo, trade_no, out payQueryResult, out return_msg, out timeOut);
                                }
                            }
                            break;
                    }
                }
                else if (barCodePayReturnInfo != null &&
                    !string.IsNullOrEmpty(barCodePayReturnInfo.errorDesc))
                {
                    return_msg = "[" + barCodePayReturnInfo.errorDesc + "]";
                }
            }

            // With no subscriber the outcome is discarded, even though the pay call and any
            // polling have already happened.
            if (delegateOnlinePaymentBarCodePayResult != null)
            {
                BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo = new BelleRa.DelegateModel.BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_ZhangYin;
                barCodePayResultInfo.is_pay_success = payResultSuccess;
                barCodePayResultInfo.return_msg = return_msg;
                // The error code is set only on timeout; otherwise it keeps whatever default the
                // result type gives it.
                if (timeOut)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }
                if (payResultSuccess)
                {
                    barCodePayResultInfo.result_code = "SUCCESS";
                }
                else
                {
                    barCodePayResultInfo.result_code = "FAIL";
                }
                // Example: the pay call returns "0001" and the second query returns "0000".
                // isPaymentQuery is then true, so pay type, amounts and order numbers come from
                // that query reply rather than from the pending pay reply.
                if (!isPaymentQuery)
                {
                    if (null != barCodePayReturnInfo)
                    {
                        ParsePaymentResultInfo(barCodePayReturnInfo, ref barCodePayResultInfo);
                    }
                }
                else
                {
                    // payQueryResult holds whatever the last polling call returned, so it can be
                    // null if that call returned nothing.
                    if (null != payQueryResult)
                    {
                        ParsePaymentQueryResultInfo(payQueryResult, ref barCodePayResultInfo);
                    }
                }
                if (barCodePayInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                }
                delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }

        /// <summary>
        /// Copies a pay reply into the result. A null reply or null result body leaves the target
        /// untouched, and an unrecognised methodCode leaves pay_type as it was while the other
        /// fields are still copied.
        /// </summary>
        private static void ParsePaymentResultInfo(BelleRa.Model.ZhangYin.ZYBarCodePayReturnInfo queryPaymentResult, ref BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo)
        {
            if (null == queryPaymentResult || null == queryPaymentResult.result)
            {
                return;
            }
            switch (queryPaymentResult.result.methodCode)
            {
                case "WEIXINPAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                    break;
                case "ALIPAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                    break;
                case "UNIONPAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_UNION;
                    break;
            }
            barCodePayResultInfo.channel_order_no = queryPaymentResult.result.channelOrderNo;
            barCodePayResultInfo.channel_trade_no = queryPaymentResult.result.outOrderNo;
            barCodePayResultInfo.pay_platform_no = queryPaymentResult.result.orderNo;
            // The amount is copied as the platform sent it, with no unit conversion.
            barCodePayResultInfo.total_fee = queryPaymentResult.result.tradeAmount;
            barCodePayResultInfo.terminal_time = queryPaymentResult.result.payTime;
        }

        /// <summary>
        /// Same mapping as ParsePaymentResultInfo but for the query reply type, so the pay and
        /// query paths fill the result identically; keep the two in step.
        /// </summary>
        private static void ParsePaymentQueryResultInfo(BelleRa.Model.ZhangYin.ZYPayQueryReturnInfo queryPaymentResult, ref BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo)
        {
            if (null == queryPaymentResult || null == queryPaymentResult.result)
            {
                return;
            }
            switch (queryPaymentResult.result.methodCode)
            {
                case "WEIXINPAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                    break;
                case "ALIPAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                    break;
                case "UNIONPAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_UNION;
                    break;
            }
            barCodePayResultInfo.channel_order_no = queryPaymentResult.result.channelOrderNo;
            barCodePayResultInfo.channel_trade_no = queryPaymentResult.result.outOrderNo;
            barCodePayResultInfo.pay_platform_no = queryPaymentResult.result.orderNo;
            barCodePayResultInfo.total_fee = queryPaymentResult.result.tradeAmount;
            barCodePayResultInfo.terminal_time = queryPaymentResult.result.payTime;
        }

        /// <summary>
        /// Polls the payment query and returns true only after a "0000" reply. Any other final code
        /// returns false with timeOut cleared. Fifteen pending, empty or code-less replies return
        /// false with timeOut still true, after roughly 75 seconds of sleeping.
        /// </summary>
        public static bool PollingQueryPaymentResult(BelleRa.Model.PaymentInfo barCodePayInfo, string out_trade_no, out BelleRa.Model.ZhangYin.ZYPayQueryReturnInfo payQueryResult, out string return_msg, out bool timeOut)
        {
            payQueryResult = null;
            return_msg = "";
            // Means "keep polling" rather than the payment outcome; a final code flips it to
            // false, which ends the loop.
            bool paymentResult = true;
            bool pollQueryPaymentSuccess = false;
            //轮询15次(75秒钟)
            int nQueryCount = 15;
            timeOut = true;
            for (int nIndex = 0; nIndex < nQueryCount; nIndex++)
            {
                // The query sends only the merchant number, access token and order number, not the
                // terminal id.
                payQueryResult = ZhangYinPaymentAPI.ZhangYinPayQuery(barCodePayInfo.m_merchant_no, barCodePayInfo.m_access_token, out_trade_no);
                if (payQueryResult != null &&
                    payQueryResult.resultCode != null)
                {
                    string resultCode = payQueryResult.resultCode;
                    // Each reply with a code overwrites the message, so the caller sees the text
                    // of the last reply.
                    return_msg = payQueryResult.errorDesc;
                    switch (resultCode)
                    {
                        case "0000": //支付成功
                            pollQueryPaymentSuccess = true;
                            timeOut = false;
                            paymentResult = false;
                            break;
                        case "0001": //支付中
                        case "0002": //等待用户补录或确认
                            paymentResult = true;
                            break;
                        default:
                            {
                                pollQueryPaymentSuccess = false;
                                timeOut = false;
                                paymentResult = false;
                            }
                            break;
                    }
                    // Returns from inside the loop so no sleep follows a final answer.
                    if (!paymentResult)
                    {
                        LogHelper.WriteDebugLog(typeof(ZhangYinPayManager), "中银富登：轮询查询支付结果完毕");
                        return pollQueryPaymentSuccess;
                    }
                }
                else if (payQueryResult != null &&
                    !string.IsNullOrEmpty(payQueryResult.errorDesc))
                {
                    return_msg = "[" + payQueryResult.errorDesc + "]";
                }
                // Runs after every non-final attempt, including the fifteenth. Example: "0001",
                // "0001", "0000" gives two sleeps, about 10 seconds, then true with timeOut false.
                System.Threading.Thread.Sleep(5 * 1000);
            }

            return pollQueryPaymentSuccess;
        }
        #endregion

        #region PayQuery
        /// <summary>
        /// Single payment query with no polling. Only "0000" reports SUCCESS, and pending codes
        /// come back as FAIL with is_pay_success false, so callers must query again themselves.
        /// </summary>
        public static void ThreadZhangYinPayQueryMethod(Object threadObject)
        {
            bool payResultSuccess = false;
            string result_code = "FAIL";
            string return_msg = "";

            BelleRa.Model.PayQueryInfo payQueryInfo = null;

            if (threadObject != null && threadObject.GetType() == typeof(BelleRa.Model.PayQueryInfo))
            {
                payQueryInfo = (BelleRa.Model.PayQueryInfo)threadObject;
            }

            BelleRa.Model.ZhangYin.ZYPayQueryReturnInfo payQueryResult = null;
            // Nothing is sent without an m_out_trade_no. The query itself is keyed by the
            // payment's terminal trace, the same key the pay flows poll on.
            if (payQueryInfo != null && !string.IsNullOrEmpty(payQueryInfo.m_out_trade_no))
            {
                payQueryResult = ZhangYinPaymentAPI.ZhangYinPayQuery(payQueryInfo.m_paymentInfo.m_merchant_no, payQueryInfo.m_paymentInfo.m_access_token, payQueryInfo.m_paymentInfo.m_terminal_trace);
                if (payQueryResult != null &&
                    payQueryResult.resultCode != null)
                {
                    string resultCode = payQueryResult.resultCode;
                    return_msg = payQueryResult.errorDesc;

                    if (resultCode == "0000")   //交易成功
                    {
                        payResultSuccess = true;
                        result_code = "SUCCESS";
                    }
                }
                else if (payQueryResult != null &&
                    !string.IsNullOrEmpty(payQueryResult.errorDesc))
                {
                    return_msg = "[" + payQueryResult.errorDesc + "]";
                }
            }

            if (delegateOnlinePaymentPayQueryResult != null)
            {
                BelleRa.DelegateModel.BarCodePayResult payQueryResultInfo = new BelleRa.DelegateModel.BarCodePayResult();
                payQueryResultInfo.is_pay_success = payResultSuccess;
                payQueryResultInfo.result_code = result_code;
                payQueryResultInfo.return_msg = return_msg;

                // Fields are parsed from any reply, including failed ones; the parser itself
                // ignores replies without a result body.
                if (null != payQueryResult)
                {
                    ParsePaymentQueryResultInfo(payQueryResult, ref payQueryResultInfo);
                }

                if (null != payQueryInfo && null != payQueryInfo.m_paymentInfo)
                {
                    payQueryResultInfo.zenraren_order_number = payQueryInfo.m_paymentInfo.m_terminal_trace;
                }
                delegateOnlinePaymentPayQueryResult(payQueryResultInfo);
            }
        }
        #endregion

        #region UserScanQRCodeToPay
        /// <summary>
        /// QR-code payment in two stages. The QR outcome goes to the user-scan delegate first. Then
        /// the final payment outcome goes to the same barcode-pay delegate that
        /// ThreadZhangYinBarCodePayMethod uses, so subscribers there see QR payments too.
        /// </summary>
        public static void ThreadZhangYinUserScanQRCodeToPayMethod(Object threadObject)
        {
            bool payResultSuccess = false;
            string return_msg = "";
            bool timeOut = false;

            BelleRa.Model.PaymentInfo paymentInfo = null;
            BelleRa.Model.ZhangYin.ZYPayQueryReturnInfo payQueryResult = null;

            if (threadObject != null && threadObject.GetType() == typeof(BelleRa.Model.PaymentInfo))
            {
                paymentInfo = (BelleRa.Model.PaymentInfo)threadObject;
            }
            if (paymentInfo != null)
            {
                BelleRa.Model.ZhangYin.ZYUserScanQRCodeReturnInfo userScanQRCodeReturnInfo = ZhangYinPaymentAPI.ZhangYinUserScanQRCodeToPay(paymentInfo.m_merchant_no, paymentInfo.m_terminal_id, paymentInfo.m_access_token, paymentInfo.m_terminal_trace, paymentInfo.m_total_fee);
                // Only "0000" counts as a created QR code; any other code, including "0001", takes
                // the failure branch and no polling happens.
                if (userScanQRCodeReturnInfo != null && userScanQRCodeReturnInfo.resultCode == "0000")
                {
                    if (delegateOnlinePaymentUserScanQRCodePayResult != null)
                    {
                        BelleRa.DelegateModel.UserScanQRCodePayResult barCodePayResultInfo = new BelleRa.DelegateModel.UserScanQRCodePayResult();
                        barCodePayResultInfo.is_scan_qrcode_success = true;
                        barCodePayResultInfo.return_qrcode = userScanQRCodeReturnInfo.result.qrcodeUrl;
                        barCodePayResultInfo.return_msg = "调用【用户扫描支付C接口】生成二维码成功";
                        barCodePayResultInfo.zenraren_order_number = paymentInfo.m_terminal_trace;
                        // The QR code is delivered before polling starts, because the payer can
                        // only scan it while this thread waits for the payment.
                        delegateOnlinePaymentUserScanQRCodePayResult(barCodePayResultInfo);
                    }

                    string out_trade_no = paymentInfo.m_terminal_trace;
                    // Blocks for up to about 75 seconds waiting for the payer. A QR code that is
                    // never scanned ends as FAIL with the timeout error code.
                    payResultSuccess = PollingQueryPaymentResult(paymentInfo, out_trade_no, out payQueryResult, out return_msg, out timeOut);
                }
                else
                {
                    if (userScanQRCodeReturnInfo != null)
                    {
                        // A null errorDesc concatenates to "[]".
                        return_msg = "[" + userScanQRCodeReturnInfo.errorDesc + "]";
                    }
                    if (delegateOnlinePaymentUserScanQRCodePayResult != null)
                    {
                        BelleRa.DelegateModel.UserScanQRCodePayResult barCodePayResultInfo = new BelleRa.DelegateModel.UserScanQRCodePayResult();
                        barCodePayResultInfo.is_scan_qrcode_success = false;
                        barCodePayResultInfo.return_qrcode = "";
                        barCodePayResultInfo.return_msg = return_msg;
                        barCodePayResultInfo.zenraren_order_number = paymentInfo.m_terminal_trace;
                        delegateOnlinePaymentUserScanQRCodePayResult(barCodePayResultInfo);
                    }
                }
            }

            if (delegateOnlinePaymentBarCodePayResult != null)
            {
                // Only query replies carry payment details here, so no isPaymentQuery switch is
                // needed and the result is filled only when polling returned a reply.
                BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo = new BelleRa.DelegateModel.BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_ZhangYin;
                barCodePayResultInfo.is_pay_success = payResultSuccess;
                barCodePayResultInfo.return_msg = return_msg;
                if (timeOut)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }
                if (payResultSuccess)
                {
                    barCodePayResultInfo.result_code = "SUCCESS";
                }
                else
                {
                    barCodePayResultInfo.result_code = "FAIL";
                }
                if (null != payQueryResult)
                {
                    ParsePaymentQueryResultInfo(payQueryResult, ref barCodePayResultInfo);
                }
                if (paymentInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = paymentInfo.m_terminal_trace;
                }
                delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }
        #endregion

        #region Refund
        /// <summary>
        /// Thread entry for a refund: one refund call, optional polling of the refund query, then
        /// one callback. The default failure text is reported when there is no request or no usable
        /// reply.
        /// </summary>
        public static void ThreadZhangYinPayRefundMethod(Object threadObject)
        {
            bool payResultSuccess = false;
            string result_code = "FAIL";
            string return_msg = "调用【扫码枪/平板手机C接口支付退款】发起退款失败";
            BelleRa.Model.PayRefundInfo payRefundInfo = null;

            if (threadObject != null && threadObject.GetType() == typeof(BelleRa.Model.PayRefundInfo))
            {
                payRefundInfo = (BelleRa.Model.PayRefundInfo)threadObject;
            }
            BelleRa.Model.ZhangYin.ZYPayRefundReturnInfo payRefundReturnInfo = null;
            BelleRa.Model.ZhangYin.ZYPayRefundReturnInfo payRefundQueryResult = null;
            bool timeOut = false;
            // True when polling ran; it selects the polling reply instead of the first refund
            // reply for parsing, as isPaymentQuery does in the pay flow.
            bool refeundQuerySuccess = false;
            if (payRefundInfo != null)
            {
                // The refund is sent under the original payment's terminal trace together with
                // m_out_trade_no and the refund amount.
                payRefundReturnInfo = ZhangYinPaymentAPI.ZhangYinPayRefund(payRefundInfo.m_paymentInfo.m_merchant_no,
					payRefundInfo.m_paymentInfo.m_terminal_id, payRefundInfo.m_paymentInfo.m_access_token,
					payRefundInfo.m_paymentInfo.m_terminal_trace, payRefundInfo.m_out_trade_no, payRefundInfo.m_refund_fee);
                if (payRefundReturnInfo != null &&
                    payRefundReturnInfo.resultCode != null)
                {
                    string resultCode = payRefundReturnInfo.resultCode;
                    return_msg = payRefundReturnInfo.errorDesc;

                    bool paymentRefund = false;
                    switch (resultCode)
                    {
                        case "0000": //交易成功
                            paymentRefund = true;
                            refeundQuerySuccess = false;
                            timeOut = false;
                            break;
                        case "0001":     //支付中
                        case "0002":     //等待用户补录或确认
                            refeundQuerySuccess = true;
                            // While a refund is pending, the refund query is polled. timeOut is
                            // set there and passed on in the reported result.
                            paymentRefund = PollingRefundQueryPaymentResult(payRefundInfo.m_paymentInfo,out payRefundQueryResult,out return_msg, out timeOut);
                            break;
                        default:
                            {
                                paymentRefund = false;
                                refeundQuerySuccess = false;
                                timeOut = false;
                                return_msg = "[" + payRefundReturnInfo.errorDesc + "]";
                                // As in the pay flow, a failure message that IsPaymentQuery
                                // accepts switches to polling instead of failing at once.
                                if (IsPaymentQuery(return_msg))
                                {
                                    refeundQuerySuccess = true;
                                    paymentRefund = PollingRefundQueryPaymentResult(payRefundInfo.m_paymentInfo, out payRefundQueryResult, out return_msg, out timeOut);
                                }
                            }
                            break;
                    }
                    // On success the platform message is replaced by a fixed success text.
                    // Example: the refund returns "0002" and the fourth poll returns "0000", about
                    // 15 seconds later; the result is SUCCESS with timeOut false and fields parsed
                    // from that poll reply.
                    if (paymentRefund)
                    {
                        result_code = "SUCCESS";
                        return_msg = "调用【扫码枪/平板手机C接口支付退款】发起退款成功";
                        payResultSuccess = true;
                    }
                    else
                    {
                        result_code = "FAIL";
                        payResultSuccess = false;
                    }
                }
                else if (payRefundReturnInfo != null &&
                    !string.IsNullOrEmpty(payRefundReturnInfo.errorDesc))
                {
                    return_msg = "[" + payRefundReturnInfo.errorDesc + "]";
                }
            }

            if (delegateOnlinePaymentPayRefundResult != null)
            {
                BelleRa.DelegateModel.BarCodePayResult payRefundResultInfo = new BelleRa.DelegateModel.BarCodePayResult();
                payRefundResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_ZhangYin;
                payRefundResultInfo.is_pay_success = payResultSuccess;
                payRefundResultInfo.return_msg = return_msg;
                payRefundResultInfo.result_code = result_code;
                if (timeOut)
                {
                    payRefundResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }
                // The refund reply and the refund query reply share one type, so the same parser
                // fills the result on both paths.
                if (!refeundQuerySuccess)
                {
                    if (null != payRefundReturnInfo)
                    {
                        ParsePaymentRefundResultInfo(payRefundReturnInfo, ref payRefundResultInfo);
                    }
                }
                else
                {
                    if (null != payRefundQueryResult)
                    {
                        ParsePaymentRefundResultInfo(payRefundQueryResult, ref payRefundResultInfo);
                    }
                }
                if (null != payRefundInfo && null != payRefundInfo.m_paymentInfo)
                {
                    payRefundResultInfo.zenraren_order_number = payRefundInfo.m_paymentInfo.m_terminal_trace;
                }
                delegateOnlinePaymentPayRefundResult(payRefundResultInfo);
            }
        }

        /// <summary>
        /// Mirror of PollingQueryPaymentResult for refunds, with the same 15×5-second limit and
        /// return rules. It queries by the payment's terminal trace, and the last reply, whatever
        /// it was, is returned through payQueryResult.
        /// </summary>
        public static bool PollingRefundQueryPaymentResult(BelleRa.Model.PaymentInfo barCodePayInfo, out BelleRa.Model.ZhangYin.ZYPayRefundReturnInfo payQueryResult, out string return_msg, out bool timeOut)
        {
            payQueryResult = null;
            return_msg = "";
            bool paymentResult = true;
            bool pollQueryPaymentSuccess = false;
            //轮询15次(75秒钟)
            int nQueryCount = 15;
            timeOut = true;
            for (int nIndex = 0; nIndex < nQueryCount; nIndex++)
            {
                // Each attempt sends the merchant number, access token and payment trace; the
                // refund amount is not part of the query.
                payQueryResult = ZhangYinPaymentAPI.ZhangYinPayRefundQuery(barCodePayInfo.m_merchant_no, barCodePayInfo.m_access_token, barCodePayInfo.m_terminal_trace);
                if (payQueryResult != null &&
                    payQueryResult.resultCode != null)
                {
                    string resultCode = payQueryResult.resultCode;
                    return_msg = payQueryResult.errorDesc;
                    switch (resultCode)
                    {
                        case "0000": //退款成功
                            pollQueryPaymentSuccess = true;
                            timeOut = false;
                            paymentResult = false;
                            break;
                        case "0001": //支付中
                        case "0002": //等待用户补录或确认
                            paymentResult = true;
                            break;
                        default:
                            {
                                pollQueryPaymentSuccess = false;
                                timeOut = false;
                                paymentResult = false;
                            }
                            break;
                    }
                    // A final code ends polling immediately and skips the sleep; "0000" returns
                    // true and any other final code returns false.
                    if (!paymentResult)
                    {
                        LogHelper.WriteDebugLog(typeof(ZhangYinPayManager), "中银富登：轮询退款结果完毕");
                        return pollQueryPaymentSuccess;
                    }
                }
                else if (payQueryResult != null &&
                    !string.IsNullOrEmpty(payQueryResult.errorDesc))
                {
                    return_msg = "[" + payQueryResult.errorDesc + "]";
                }
                // Pending and code-less replies both lead here, so fifteen of them in a row return
                // false with timeOut still true.
                System.Threading.Thread.Sleep(5 * 1000);
            }

            return pollQueryPaymentSuccess;
        }

        /// <summary>
        /// Puts refund identifiers and amounts into the same result slots the payment parsers use:
        /// refund number as channel order, outer refund number as channel trade, refund id as
        /// platform number. pay_type is left unchanged.
        /// </summary>
        private static void ParsePaymentRefundResultInfo(BelleRa.Model.ZhangYin.ZYPayRefundReturnInfo queryPaymentResult, ref BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo)
        {
            if (null == queryPaymentResult || null == queryPaymentResult.result)
            {
                return;
            }
            barCodePayResultInfo.channel_order_no = queryPaymentResult.result.refundNo;
            barCodePayResultInfo.channel_trade_no = queryPaymentResult.result.outRefundNo;
            barCodePayResultInfo.pay_platform_no = queryPaymentResult.result.refundId;
            barCodePayResultInfo.total_fee = queryPaymentResult.result.refundAmount;
            barCodePayResultInfo.terminal_time = queryPaymentResult.result.refundTime;
        }
        #endregion
    }
}
