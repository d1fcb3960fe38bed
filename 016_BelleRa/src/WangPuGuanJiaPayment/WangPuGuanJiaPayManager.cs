/*
 * Runs the WangPuGuanJia payment flows on worker threads: bar-code pay, a single payment query,
 * customer-scanned QR pay and refund, each taking its request object as an Object argument. Each
 * thread method calls WangPuGuanJiaPaymentAPI and reads the reply's status field to decide whether
 * the outcome is final. If it is not, it hands off to PollingQueryPaymentResult or
 * PollingRefundQueryPaymentResult, which query again every five seconds for at most fifteen
 * rounds. The outcome is packed into a BarCodePayResult, and one of the Parse methods fills its
 * detail fields from whichever reply decided it. The result goes to a static delegate such as
 * delegateOnlinePaymentBarCodePayResult, only when that delegate is set. Polling sleeps on the
 * calling thread, so each method blocks its thread until a final answer or the polling limit.
 */
using System;
using QuaviNex.Log;
using BelleRa.DelegateModel;
using BelleRa.Model;
using BelleRa.Model.WangPuGuanJia;

namespace BelleRa.WangPuGuanJiaPayment
{
    partial class WangPuGuanJiaPayManager : OnlinePaymentManager
    {
        /// <summary>
        /// 旺铺管家条码支付线程方法
        /// </summary>
        /// <param name="threadObject">线程参数</param>
        public static void ThreadWangPuGuanJiaBarCodePayMethod(Object threadObject)
        {
            // The flags and message default to an unsuccessful, non-polled outcome with message
            // stringEmpty. This is what gets reported when threadObject is not a PaymentInfo or
            // the API returns null.
            Boolean isSuccessful = false;
            // isPaymentQuery records which reply the detail fields must be parsed from: the direct
            // pay reply when false, the last polled query reply when true.
            Boolean isPaymentQuery = false;
            String returnMsg = stringEmpty;
            Boolean timeOut = false;

            PaymentInfo barCodePayInfo = null;
            WPGJBarCodePayReturnInfo baCodePayResult = null;
            WPGJQueryPaymentResult payQueryResult = null;

            // The exact-type check means a subclass of PaymentInfo is not accepted, and such a
            // request leads to the empty failure report below.
            if ((threadObject != null) && (threadObject.GetType() == typeof(PaymentInfo)))
            {
                barCodePayInfo = (PaymentInfo)threadObject;
            }

            if (barCodePayInfo != null)
            {
                // One synchronous bar-code pay request keyed by m_terminal_trace; the poller later
                // uses the same trace to look the order up.
                baCodePayResult = WangPuGuanJiaPaymentAPI.WangPuGuanJiaBarCodePay(barCodePayInfo.m_merchant_no, barCodePayInfo.m_terminal_id,
                                barCodePayInfo.m_access_token, barCodePayInfo.m_terminal_trace, barCodePayInfo.m_auth_no, barCodePayInfo.m_total_fee, barCodePayInfo.m_subject);
                // Only an empty code sends the reply to the msg branch; a null code still passes
                // this test because null differs from String.Empty.
                if (baCodePayResult != null && baCodePayResult.code != String.Empty)
                {
                    returnMsg = baCodePayResult.msg;
                    // order_status picks the outcome: SUCCESS and FAIL are final, while any other
                    // value, including null, is treated as still open and is polled.
                    switch (baCodePayResult.order_status)
                    {
                        case "SUCCESS":
                            isPaymentQuery = false;
                            isSuccessful = true;
                            break;
                        case "FAIL":
                            isPaymentQuery = false;
                            isSuccessful = false;
                            // For a FAIL reply whose msg equals the eHEYLKrShjxf(22030) string,
                            // the message is blanked so that text is not passed on as the failure
                            // reason.
                            if (returnMsg == eHEYLKrShjxf(22030))
                            {
                                returnMsg = stringEmpty;
                            }
                            break;
                        default:
                            isPaymentQuery = true;
                            // Polling replaces returnMsg and sets timeOut. This call can block for
                            // up to fifteen rounds, with a five-second sleep after each round that
                            // does not settle.
                            isSuccessful = PollingQueryPaymentResult(barCodePayInfo, out payQueryResult, out returnMsg, out timeOut);
                            break;
                    }
                }
                else if (baCodePayResult != null && !String.IsNullOrEmpty(baCodePayResult.msg))
                {
                    // With no code but a message, the message is wrapped between the
                    // eHEYLKrShjxf(7354) and eHEYLKrShjxf(7360) strings. IsPaymentQuery then
                    // decides from that wrapped text whether to poll; if it declines, the call is
                    // reported as failed with the wrapped message.
                    returnMsg = eHEYLKrShjxf(7354) + baCodePayResult.msg + eHEYLKrShjxf(7360);
                    if (IsPaymentQuery(returnMsg))
                    {
                        isPaymentQuery = true;
                        isSuccessful = PollingQueryPaymentResult(barCodePayInfo, out payQueryResult, out returnMsg, out timeOut);
                    }
                }
            }

            // Nothing is reported when no listener is set, but the payment call and any polling
            // have still run.
            if (delegateOnlinePaymentBarCodePayResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_WangPuGuanJia;
                barCodePayResultInfo.is_pay_success = isSuccessful;
                barCodePayResultInfo.return_msg = returnMsg;
                // Only polling sets timeOut, so the timeout error code appears only when the
                // poller used all rounds without seeing a SUCCESS or FAIL status.
                if (timeOut)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }
                if (isSuccessful)
                {
                    // result_code is the eHEYLKrShjxf(7366) string on success and plus otherwise;
                    // the query and refund methods use the same pair.
                    barCodePayResultInfo.result_code = eHEYLKrShjxf(7366);
                }
                else
                {
                    barCodePayResultInfo.result_code = plus;
                }
                // The detail fields come from whichever reply decided the outcome. If polling ran
                // but its last reply was null, they stay unset.
                if (!isPaymentQuery)
                {
                    if (baCodePayResult != null)
                    {
                        ParsePaymentResultInfo(baCodePayResult, ref barCodePayResultInfo, barCodePayInfo.m_terminal_trace);
                    }
                }
                else
                {
                    if (payQueryResult != null)
                    {
                        ParseQueryPaymentResultInfo(payQueryResult, ref barCodePayResultInfo, barCodePayInfo.m_terminal_trace);
                    }
                }
                // zenraren_order_number is set last, after the parse methods, so it always comes
                // from the request's terminal_trace.
                if (barCodePayInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                }
                delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }

        /// <summary>
        /// 分析支付结果
        /// </summary>
        /// <param name="queryPaymentResult">支付查询结果</param>
        /// <param name="barCodePayResultInfo">支付结果信息</param>
        /// <param name="zenraren_order_number">订单号</param>
        private static void ParsePaymentResultInfo(WPGJBarCodePayReturnInfo queryPaymentResult, ref BarCodePayResult barCodePayResultInfo, String zenraren_order_number)
        {
            // A null reply leaves the result untouched, so callers may pass a reply that was never
            // received.
            if (queryPaymentResult == null)
            {
                return;
            }

            // Known payway codes map by exact match. The default branch compares against four more
            // strings, two counted as Alipay and two as WeChat; any other code leaves pay_type as
            // it was.
            switch (queryPaymentResult.payway_code)
            {
                case "UNIONPAY_QRCODE":
                    barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
                    break;
                case "ALIPAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                    break;
                case "WECHAT_OFFLINE_GATEWAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                    break;
                case "UNION":
                    barCodePayResultInfo.pay_type = PayType.PayType_UNION;
                    break;
                case "ENTPAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_ENTPAY;
                    break;
                default:
                    if (queryPaymentResult.payway_code == eHEYLKrShjxf(22082) || queryPaymentResult.payway_code == eHEYLKrShjxf(22118))
                    {
                        barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                    }
                    else if (queryPaymentResult.payway_code == eHEYLKrShjxf(22156) || queryPaymentResult.payway_code == eHEYLKrShjxf(22192))
                    {
                        barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                    }
                    break;
            }
            // channel_order_no is the caller's own order number, while trade_no and order_id come
            // from the platform reply; the amount and time are copied as given.
            barCodePayResultInfo.channel_order_no = zenraren_order_number;
            barCodePayResultInfo.channel_trade_no = queryPaymentResult.trade_no;
            barCodePayResultInfo.pay_platform_no = queryPaymentResult.order_id;
            barCodePayResultInfo.total_fee = queryPaymentResult.order_amt;
            barCodePayResultInfo.terminal_time = queryPaymentResult.trade_time;
        }

        /// <summary>
        /// 分析查询支付结果
        /// </summary>
        /// <param name="queryPaymentResult">查询支付结果</param>
        /// <param name="barCodePayResultInfo">支付结果信息</param>
        /// <param name="zenraren_order_number">订单号</param>
        private static void ParseQueryPaymentResultInfo(WPGJQueryPaymentResult queryPaymentResult, ref BarCodePayResult barCodePayResultInfo, String zenraren_order_number)
        {
            // Same mapping as ParsePaymentResultInfo, applied to a polled query reply, which
            // carries the same payway_code, trade_no, order_id, order_amt and trade_time fields.
            if (queryPaymentResult == null)
            {
                return;
            }

            // Keep this switch in step with ParsePaymentResultInfo and the two refund parsers,
            // which repeat it case for case.
            switch (queryPaymentResult.payway_code)
            {
                case "UNIONPAY_QRCODE":
                    barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
                    break;
                case "ALIPAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                    break;
                case "WECHAT_OFFLINE_GATEWAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                    break;
                case "UNION":
                    barCodePayResultInfo.pay_type = PayType.PayType_UNION;
                    break;
                case "ENTPAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_ENTPAY;
                    break;
                default:
                    if (queryPaymentResult.payway_code == eHEYLKrShjxf(22082) || queryPaymentResult.payway_code == eHEYLKrShjxf(22118))
                    {
                        barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                    }
                    else if (queryPaymentResult.payway_code == eHEYLKrShjxf(22156) || queryPaymentResult.payway_code == eHEYLKrShjxf(22192))
                    {
                        barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                    }
                    break;
            }
            barCodePayResultInfo.channel_order_no = zenraren_order_number;
            barCodePayResultInfo.channel_trade_no = queryPaymentResult.trade_no;
            barCodePayResultInfo.pay_platform_no = queryPaymentResult.order_id;
            barCodePayResultInfo.total_fee = queryPaymentResult.order_amt;
            barCodePayResultInfo.terminal_time = queryPaymentResult.trade_time;
        }

        /// <summary>
        /// 轮询系统结果
        /// </summary>
        /// <param name="barCodePayInfo">扫码支付信息</param>
        /// <param name="payQueryResult">支付查询结果</param>
        /// <param name="return_msg">返回结果</param>
        /// <returns>查询结果</returns>
        public static Boolean PollingQueryPaymentResult(PaymentInfo barCodePayInfo, out WPGJQueryPaymentResult payQueryResult, out String return_msg, out bool timeOut)
        {
            // All out values are assigned up front, so they are defined even if no usable reply
            // ever arrives. timeOut starts true and is cleared only by a final status.
            payQueryResult = null;
            return_msg = stringEmpty;
            Boolean isLoop = true;
            Boolean isSuccessful = false;
            int count = 0;
            timeOut = true;
            // At most 15 queries, and each round that does not end the loop sleeps five seconds. A
            // payment that never settles therefore costs 15 × 5 = 75 seconds of sleep plus query
            // time.
            while (count < 15)
            {
                // Each round queries by merchant number and m_terminal_trace and overwrites the
                // variable, so after the loop payQueryResult holds the last reply, possibly null.
                payQueryResult = WangPuGuanJiaPaymentAPI.WangPuGuanJiaPayQuery(barCodePayInfo.m_merchant_no, barCodePayInfo.m_terminal_trace);
                if (payQueryResult != null && payQueryResult.code != String.Empty)
                {
                    // return_msg follows the latest reply with a code; a null reply leaves the
                    // previous round's message in place.
                    return_msg = payQueryResult.msg;
                    // SUCCESS and FAIL end polling; any other status keeps it going.
                    switch (payQueryResult.order_status)
                    {
                        case "SUCCESS":
                            isSuccessful = true;
                            timeOut = false;
                            isLoop = false;
                            break;
                        case "FAIL":
                            isSuccessful = false;
                            timeOut = false;
                            isLoop = false;
                            if (return_msg == eHEYLKrShjxf(22030))
                            {
                                return_msg = stringEmpty;
                            }
                            break;
                        default:
                            break;
                    }
                    if (!isLoop)
                    {
                        // The log line is written only when a final status was seen, and the loop
                        // then exits without the sleep.
                        LogHelper.WriteDebugLog(typeof(WangPuGuanJiaPayManager), eHEYLKrShjxf(7406));
                        break;
                    }
                }
                else if (payQueryResult != null && !String.IsNullOrEmpty(payQueryResult.msg))
                {
                    // A reply with no code but a message is wrapped the same way as in the thread
                    // methods, and polling continues.
                    return_msg = eHEYLKrShjxf(7354) + payQueryResult.msg + eHEYLKrShjxf(7360);
                }

                System.Threading.Thread.Sleep(1000 * 5);
                count++;
            }

            // Example: a non-final status for two rounds, then SUCCESS on the third, returns true
            // with timeOut false after 10 seconds of sleep. Fifteen non-final rounds return false
            // with timeOut true.
            return isSuccessful;
        }

        /// <summary>
        /// 旺铺管家支付查询线程方法
        /// </summary>
        /// <param name="threadObject">线程对象</param>
        public static void ThreadWangPuGuanJiaPayQueryMethod(Object threadObject)
        {
            // This query is one-shot, with no polling and no timeout flag. Anything other than
            // SUCCESS, including FAIL or a null reply, is reported as unsuccessful with
            // result_code plus.
            Boolean isSuccessful = false;
            String result_code = plus;
            String return_msg = stringEmpty;

            PayQueryInfo payQueryInfo = null;

            if ((threadObject != null) && (threadObject.GetType() == typeof(PayQueryInfo)))
            {
                payQueryInfo = (PayQueryInfo)threadObject;
            }

            WPGJQueryPaymentResult payQueryResult = null;
            // m_out_trade_no only gates the query; the lookup itself uses the merchant number and
            // terminal trace from m_paymentInfo.
            if (payQueryInfo != null && !String.IsNullOrEmpty(payQueryInfo.m_out_trade_no))
            {
                payQueryResult = WangPuGuanJiaPaymentAPI.WangPuGuanJiaPayQuery(payQueryInfo.m_paymentInfo.m_merchant_no, payQueryInfo.m_paymentInfo.m_terminal_trace);
                if (payQueryResult != null)
                {
                    // Unlike the pay path, the code field is not checked here, and msg is taken
                    // from any non-null reply.
                    return_msg = payQueryResult.msg;
                    switch (payQueryResult.order_status)
                    {
                        case "SUCCESS":
                            isSuccessful = true;
                            result_code = eHEYLKrShjxf(7366);
                            break;
                        default:
                            break;
                    }
                }
            }

            if (delegateOnlinePaymentPayQueryResult != null)
            {
                // The result is built even when no query ran, so a listener receives a failure
                // with empty detail fields for a missing or mistyped request.
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.is_pay_success = isSuccessful;
                barCodePayResultInfo.result_code = result_code;
                barCodePayResultInfo.return_msg = return_msg;

                if (payQueryResult != null)
                {
                    // Detail fields are filled only from a non-null reply, and
                    // zenraren_order_number is set from the request after parsing.
                    ParseQueryPaymentResultInfo(payQueryResult, ref barCodePayResultInfo, payQueryInfo.m_paymentInfo.m_terminal_trace);
                }
                if (payQueryInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = payQueryInfo.m_paymentInfo.m_terminal_trace;
                }

                delegateOnlinePaymentPayQueryResult(barCodePayResultInfo);
            }
        }

        /// <summary>
        /// 用户扫码支付
        /// </summary>
        /// <param name="threadObject">线程参数</param>
        public static void ThreadWangPuGuanJiaUserScanQRCodeToPayMethod(Object threadObject)
        {
            // Success, message and timeout come from polling once a QR code was issued; otherwise
            // they keep these failure defaults.
            Boolean isSuccessful = false;
            String returnMsg = stringEmpty;
            Boolean timeOut = false;

            PaymentInfo barCodePayInfo = null;
            
            if ((threadObject != null) && (threadObject.GetType() == typeof(PaymentInfo)))
            {
                barCodePayInfo = (PaymentInfo)threadObject;
            }
            WPGJQueryPaymentResult payResult = null;
            if (barCodePayInfo != null)
            {
                // Requests a payment code for the customer to scan. Unlike the bar-code request,
                // no subject or auth number is sent.
                WPGJUserScanQRCodeReturnInfo codePayResult = WangPuGuanJiaPaymentAPI.WangPuGuanJiaUserScanQRCodeToPay(barCodePayInfo.m_merchant_no, barCodePayInfo.m_terminal_id, barCodePayInfo.m_access_token, barCodePayInfo.m_terminal_trace, barCodePayInfo.m_total_fee);
                // The QR step counts as successful only when code equals the eHEYLKrShjxf(22302)
                // string and payUrl is non-empty.
                if (codePayResult != null && codePayResult.code == eHEYLKrShjxf(22302) && !String.IsNullOrEmpty(codePayResult.payUrl))
                {
                    // The QR listener is told first, with payUrl as return_qrcode, so the code can
                    // be shown before this thread blocks in polling.
                    if (delegateOnlinePaymentUserScanQRCodePayResult != null)
                    {
                        UserScanQRCodePayResult payResultInfo = new UserScanQRCodePayResult();
                        payResultInfo.is_scan_qrcode_success = true;
                        payResultInfo.return_qrcode = codePayResult.payUrl;
                        payResultInfo.return_msg = eHEYLKrShjxf(7478);
                        payResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                        delegateOnlinePaymentUserScanQRCodePayResult(payResultInfo);
                    }

                    // Polling then waits for the customer's payment under the same terminal trace,
                    // and its result feeds the final report below.
                    isSuccessful = PollingQueryPaymentResult(barCodePayInfo, out payResult, out returnMsg, out timeOut);
                }
                else 
                {
                    if (codePayResult != null)
                    {
                        // A failed QR request wraps msg between the eHEYLKrShjxf(7496) and
                        // eHEYLKrShjxf(7360) strings; with a null reply, returnMsg stays
                        // stringEmpty.
                        returnMsg = eHEYLKrShjxf(7496) + codePayResult.msg + eHEYLKrShjxf(7360);
                    }

                    // Both branches notify the QR listener when one is set, so it hears once for
                    // every accepted request.
                    if (delegateOnlinePaymentUserScanQRCodePayResult != null)
                    {
                        UserScanQRCodePayResult payResultInfo = new UserScanQRCodePayResult();
                        payResultInfo.is_scan_qrcode_success = false;
                        payResultInfo.return_qrcode = String.Empty;
                        payResultInfo.return_msg = returnMsg;
                        payResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                        delegateOnlinePaymentUserScanQRCodePayResult(payResultInfo);
                    }
                }
            }

            // The final pay result is reported after the QR notice, including when the QR step
            // failed and no polling ran.
            if (delegateOnlinePaymentBarCodePayResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_WangPuGuanJia;
                barCodePayResultInfo.is_pay_success = isSuccessful;
                barCodePayResultInfo.return_msg = returnMsg;
                if (timeOut)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }
                if (isSuccessful)
                {
                    barCodePayResultInfo.result_code = eHEYLKrShjxf(7366);
                }
                else
                {
                    barCodePayResultInfo.result_code = plus;
                    if (barCodePayInfo != null)
                    {
                        // Any unsuccessful end, whether FAIL, a polling timeout or a failed QR
                        // request, sends a cancel for the trace, and its reply is not inspected.
                        // The cancel sits inside the listener check, so it runs only when
                        // delegateOnlinePaymentBarCodePayResult is set.
                        WangPuGuanJiaPaymentAPI.WangPuGuanJiaPayCancel(barCodePayInfo.m_merchant_no, barCodePayInfo.m_terminal_trace);
                    }
                }
                // payResult is non-null only when polling ran, so the detail fields come from a
                // query reply and never from the QR reply.
                if (payResult != null)
                {
                    ParseQueryPaymentResultInfo(payResult, ref barCodePayResultInfo, barCodePayInfo.m_terminal_trace);
                }
                if (barCodePayInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                }

                delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }

        /// <summary>
        /// 支付退款
        /// </summary>
        /// <param name="threadObject">线程参数</param>
        public static void ThreadWangPuGuanJiaPayRefundMethod(Object threadObject)
        {
            // return_msg starts as the eHEYLKrShjxf(7516) string, which is the message reported
            // when no usable refund reply arrives.
            Boolean isSuccessful = false;
            String result_code = plus;
            String return_msg = eHEYLKrShjxf(7516);

            PayRefundInfo payRefundInfo = null;
            WPGJPayRefundReturnInfo payRefundResult = null;
            WPGJPayRefundQueryInfo payRefundQueryResult = null;
            Boolean timeOut = false;
            Boolean isPaymentRefundQuery = false;

            if ((threadObject != null) && (threadObject.GetType() == typeof(PayRefundInfo)))
            {
                payRefundInfo = (PayRefundInfo)threadObject;
            }

            if (payRefundInfo != null)
            {
                // The refund request is keyed by the original payment's terminal trace together
                // with m_out_trade_no, the refund amount and m_refund_request_no.
                payRefundResult = WangPuGuanJiaPaymentAPI.WangPuGuanJiaPayRefund(payRefundInfo.m_paymentInfo.m_merchant_no, payRefundInfo.m_paymentInfo.m_terminal_id,
                                payRefundInfo.m_paymentInfo.m_access_token, payRefundInfo.m_paymentInfo.m_terminal_trace, payRefundInfo.m_out_trade_no, payRefundInfo.m_refund_fee, payRefundInfo.m_refund_request_no);
                // Here both an empty and a null code count as no code, unlike the pay path.
                if (payRefundResult != null && !String.IsNullOrEmpty(payRefundResult.code))
                {
                    return_msg = payRefundResult.msg;
                    switch (payRefundResult.refund_status)
                    {
                        // A SUCCESS reply is final, so no query runs and the detail fields below
                        // are filled from the refund reply itself.
                        case "SUCCESS":
                            isSuccessful = true;
                            isPaymentRefundQuery = false;
                            break;
                        // REFUND_PROGRESS is the only status that triggers polling. Any status
                        // other than SUCCESS or REFUND_PROGRESS is treated as a final failure.
                        case "REFUND_PROGRESS":
                            isPaymentRefundQuery = true;
                            isSuccessful = PollingRefundQueryPaymentResult(payRefundInfo, out payRefundQueryResult, out return_msg, out timeOut);
                            break;
                        default:
                            isSuccessful = false;
                            isPaymentRefundQuery = false;
                            break;
                    }
                    // On success the platform's message is replaced by the eHEYLKrShjxf(7528)
                    // string, whether success came from the reply or from polling.
                    if (isSuccessful)
                    {
                        result_code = eHEYLKrShjxf(7366);
                        return_msg = eHEYLKrShjxf(7528);
                    }
                    else
                    {
                        result_code = plus;
                    }
                }
                else if (payRefundResult != null && !String.IsNullOrEmpty(payRefundResult.msg))
                {
                    // A reply without a code is handled as in the pay path. The success code and
                    // message are set here directly because the block above is skipped.
                    return_msg = eHEYLKrShjxf(7354) + payRefundResult.msg + eHEYLKrShjxf(7360);
                    if (IsPaymentQuery(return_msg))
                    {
                        isPaymentRefundQuery = true;
                        if (PollingRefundQueryPaymentResult(payRefundInfo, out payRefundQueryResult, out return_msg, out timeOut))
                        {
                            result_code = eHEYLKrShjxf(7366);
                            return_msg = eHEYLKrShjxf(7528);
                            isSuccessful = true;
                        }
                    }
                }
            }

            if (delegateOnlinePaymentPayRefundResult != null)
            {
                BarCodePayResult payRefundResultInfo = new BarCodePayResult();
                payRefundResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_WangPuGuanJia;
                payRefundResultInfo.is_pay_success = isSuccessful;
                payRefundResultInfo.return_msg = return_msg;
                payRefundResultInfo.result_code = result_code;
                if (timeOut)
                {
                    payRefundResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }
                
                // Detail fields come from the refund reply or, when polling ran, from the last
                // refund query reply. Either way pay_type is then overwritten with the request's
                // m_pay_type, so the parsers' payway mapping does not reach the listener.
                if (!isPaymentRefundQuery)
                {
                    if (payRefundResult != null)
                    {
                        ParsePaymentRefundResultInfo(payRefundResult, ref payRefundResultInfo, payRefundInfo.m_paymentInfo.m_terminal_trace);
                        payRefundResultInfo.pay_type = payRefundInfo.m_pay_type;
                    }
                }
                else
                {
                    if (payRefundQueryResult != null)
                    {
                        ParsePaymentRefundResultQueryInfo(payRefundQueryResult, ref payRefundResultInfo, payRefundInfo.m_paymentInfo.m_terminal_trace);
                        payRefundResultInfo.pay_type = payRefundInfo.m_pay_type;
                    }
                }
                if (payRefundInfo != null)
                {
                    payRefundResultInfo.zenraren_order_number = payRefundInfo.m_paymentInfo.m_terminal_trace;
                }
                delegateOnlinePaymentPayRefundResult(payRefundResultInfo);
            }
        }

        /// <summary>
        /// 分析支付退款结果
        /// </summary>
        /// <param name="queryPaymentResult">查询支付结果</param>
        /// <param name="barCodePayResultInfo">支付结果信息</param>
        /// <param name="zenraren_order_number">订单号</param>
        private static void ParsePaymentRefundResultInfo(WPGJPayRefundReturnInfo queryPaymentResult, ref BarCodePayResult barCodePayResultInfo, String zenraren_order_number)
        {
            // Same payway mapping as the payment parsers, but total_fee and terminal_time take the
            // refund amount and refund time, so the listener sees the refunded sum rather than the
            // order total.
            if (queryPaymentResult == null)
            {
                return;
            }

            switch (queryPaymentResult.payway_code)
            {
                case "UNIONPAY_QRCODE":
                    barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
                    break;
                case "ALIPAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                    break;
                case "WECHAT_OFFLINE_GATEWAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                    break;
                case "UNION":
                    barCodePayResultInfo.pay_type = PayType.PayType_UNION;
                    break;
                case "ENTPAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_ENTPAY;
                    break;
                default:
                    if (queryPaymentResult.payway_code == eHEYLKrShjxf(22082) || queryPaymentResult.payway_code == eHEYLKrShjxf(22118))
                    {
                        barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                    }
                    else if (queryPaymentResult.payway_code == eHEYLKrShjxf(22156) || queryPaymentResult.payway_code == eHEYLKrShjxf(22192))
                    {
                        barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                    }
                    break;
            }
            barCodePayResultInfo.channel_order_no = zenraren_order_number;
            barCodePayResultInfo.channel_trade_no = queryPaymentResult.trade_no;
            barCodePayResultInfo.pay_platform_no = queryPaymentResult.order_id;
            barCodePayResultInfo.total_fee = queryPaymentResult.refund_amt;
            barCodePayResultInfo.terminal_time = queryPaymentResult.refund_time;
        }

        /// <summary>
        /// 分析查询退款支付结果
        /// </summary>
        /// <param name="queryPaymentResult">查询退款支付结果</param>
        /// <param name="barCodePayResultInfo">支付结果信息</param>
        /// <param name="zenraren_order_number">订单号</param>
        private static void ParsePaymentRefundResultQueryInfo(WPGJPayRefundQueryInfo queryPaymentResult, ref BarCodePayResult barCodePayResultInfo, String zenraren_order_number)
        {
            // Refund-query counterpart of ParsePaymentRefundResultInfo, reading the same
            // refund_amt and refund_time fields from a polled reply.
            if (queryPaymentResult == null)
            {
                return;
            }

            switch (queryPaymentResult.payway_code)
            {
                case "UNIONPAY_QRCODE":
                    barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
                    break;
                case "ALIPAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                    break;
                case "WECHAT_OFFLINE_GATEWAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                    break;
                case "UNION":
                    barCodePayResultInfo.pay_type = PayType.PayType_UNION;
                    break;
                case "ENTPAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_ENTPAY;
                    break;
                default:
                    if (queryPaymentResult.payway_code == eHEYLKrShjxf(22082) || queryPaymentResult.payway_code == eHEYLKrShjxf(22118))
                    {
                        barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                    }
                    else if (queryPaymentResult.payway_code == eHEYLKrShjxf(22156) || queryPaymentResult.payway_code == eHEYLKrShjxf(22192))
                    {
                        barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                    }
                    break;
            }
            barCodePayResultInfo.channel_order_no = zenraren_order_number;
            barCodePayResultInfo.channel_trade_no = queryPaymentResult.trade_no;
            barCodePayResultInfo.pay_platform_no = queryPaymentResult.order_id;
            barCodePayResultInfo.total_fee = queryPaymentResult.refund_amt;
            barCodePayResultInfo.terminal_time = queryPaymentResult.refund_time;
        }

        /// <summary>
        /// 轮询支付退款查询系统结果
        /// </summary>
        /// <param name="barCodePayInfo">扫码支付信息</param>
        /// <param name="payQueryResult">支付查询结果</param>
        /// <param name="return_msg">返回结果</param>
        /// <returns>查询结果</returns>
        public static Boolean PollingRefundQueryPaymentResult(PayRefundInfo barCodePayInfo, out WPGJPayRefundQueryInfo payQueryResult, out String return_msg, out bool timeOut)
        {
            // Mirrors PollingQueryPaymentResult: up to 15 refund queries five seconds apart, with
            // timeOut true until a SUCCESS or FAIL refund status is seen.
            payQueryResult = null;
            return_msg = stringEmpty;
            Boolean isLoop = true;
            Boolean isSuccessful = false;
            timeOut = true;
            int count = 0;
            while (count < 15)
            {
                // The refund query is keyed by the original payment's terminal trace, not by the
                // refund request number, and also sends the terminal id and access token.
                payQueryResult = WangPuGuanJiaPaymentAPI.WangPuGuanJiaPayRefundQuery(barCodePayInfo.m_paymentInfo.m_merchant_no, barCodePayInfo.m_paymentInfo.m_terminal_id, barCodePayInfo.m_paymentInfo.m_access_token, barCodePayInfo.m_paymentInfo.m_terminal_trace);
                if (payQueryResult != null && !String.IsNullOrEmpty(payQueryResult.code))
                {
                    return_msg = payQueryResult.msg;
                    switch (payQueryResult.refund_status)
                    {
                        case "SUCCESS":
                            isSuccessful = true;
                            timeOut = false;
                            isLoop = false;
                            break;
                        // On FAIL the platform message is kept as is; this loop does not blank the
                        // eHEYLKrShjxf(22030) string as the payment poller does.
                        case "FAIL":
                            isSuccessful = false;
                            timeOut = false;
                            isLoop = false;
                            break;
                        default:
                            break;
                    }
                    if(!isLoop)
                    {
                        LogHelper.WriteDebugLog(typeof(WangPuGuanJiaPayManager), eHEYLKrShjxf(7406));
                        break;
                    }
                }
                else if (payQueryResult != null && !String.IsNullOrEmpty(payQueryResult.msg))
                {
                    // A reply with no code but a message is wrapped as elsewhere, and polling
                    // continues.
                    return_msg = eHEYLKrShjxf(7354) + payQueryResult.msg + eHEYLKrShjxf(7360);
                }
                System.Threading.Thread.Sleep(1000 * 5);
                count++;
            }

            // The caller reads timeOut and the last reply alongside this flag. A false return with
            // timeOut false means the platform reported the refund as failed.
            return isSuccessful;
        }
    }
}
