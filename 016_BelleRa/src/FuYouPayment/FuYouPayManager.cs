/*
 * Runs one payment gateway's payment, QR-code payment, payment query and refund workflows on
 * worker threads. Each entry point takes a single object argument and reports through a static
 * delegate on OnlinePaymentManager. Each thread method sends one FuYouPaymentAPI request. When the
 * response carries one of a fixed set of result codes, or a message that IsPaymentQuery accepts,
 * the method hands over to a polling helper that repeats the matching query up to 15 times, 5
 * seconds apart. The ParsePaymentResultInfo overloads copy gateway response fields into a
 * BarCodePayResult, and the thread method then overwrites zenraren_order_number with the caller's
 * m_terminal_trace. Results are delivered only when the relevant delegate is set, and polling
 * blocks the calling thread for its whole run.
 */
using System.Threading;

using System.Runtime.CompilerServices;

using BelleRa.Model ;
using BelleRa.Model.FuYou;

namespace BelleRa.FuYouPayment
{
    partial class FuYouPayManager : OnlinePaymentManager
    {
        /// <summary>
        /// 条码支付线程类
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadFuYouBarCodePayMethod(object threadObject)
        {
            // isSuccess and return_msg feed the final report; isQuery picks whether the direct
            // payment response or the polled query response is parsed into that report.
            bool isSuccess = false;
            bool isQuery = false;
            string return_msg = "";
            // Only the polling helper sets this, so it stays false whenever the first response
            // settles the payment.
            bool isTimeout = false;

            BelleRa.Model.PaymentInfo barCodePayInfo = null;

            FYBarCodePayReturnInfo barCodePayResult = null;
            FYPayQueryReturnInfo payQueryResult = null;


            // The check compares exact types, so a subclass of PaymentInfo is rejected. A null or
            // wrong argument still produces a report: a failure with an empty message and result
            // code "E999999".
            if ((threadObject != null) && (threadObject.GetType() == typeof(BelleRa.Model.PaymentInfo)))
            {
                barCodePayInfo = (BelleRa.Model.PaymentInfo)threadObject;
            }

            if (barCodePayInfo != null)
            {
               // One payment request per thread. A null response matches neither branch below, so
               // the outcome is a failure with an empty message.
               barCodePayResult = FuYouPaymentAPI.FuYouBarCodePay(barCodePayInfo.m_merchant_no, barCodePayInfo.m_terminal_id, barCodePayInfo.m_access_token,
                    barCodePayInfo.m_terminal_trace, barCodePayInfo.m_auth_no, barCodePayInfo.m_total_fee, barCodePayInfo.m_terminalIP);

                if ((barCodePayResult != null) && (!string.IsNullOrEmpty(barCodePayResult.result_code)))
                {
                    string resultCode = barCodePayResult.result_code;

                    // The message is left empty when the gateway sends no result_msg.
                    return_msg = "";
                    if (!string.IsNullOrEmpty(barCodePayResult.result_msg))
                    {
                        return_msg = barCodePayResult.result_msg;
                    }

                    // "000000" counts as immediate success. The four listed codes trigger polling,
                    // using m_terminal_trace as the order number and the pay type derived from
                    // m_auth_no. Any other code is a failure without polling.
                    switch (resultCode)
                    {
                        case "000000":
                            isSuccess = true;
                            isQuery = false;
                            break;
                        case "010009":
                        case "010010":
                        case "010009999":
                        case "999999":
                            isQuery = true;
                            string out_trade_no = barCodePayInfo.m_terminal_trace;
                            PayType userPayType = OnlinePaymentManager.getPayType(barCodePayInfo.m_auth_no);
                            // The polling helper overwrites return_msg. The message from the first
                            // response is replaced by the polled one, or by an empty string if no
                            // poll returns a message.
                            isSuccess = PollingQueryPaymentResult(barCodePayInfo, out_trade_no,userPayType, out payQueryResult, out return_msg, out isTimeout);
                            break;

                        default:
                            isSuccess = false;
                            isQuery = false;
                            break;
                    }
                }
                else if (barCodePayResult != null)
                {
                    // Reached when a response arrives without a result_code. IsPaymentQuery
                    // inspects the built message text to decide whether polling should settle the
                    // outcome; otherwise the payment is reported as failed with this message.
                    return_msg = "条码支付失败（支付现象:" + barCodePayResult.result_msg + "）.";


                    if (OnlinePaymentManager.IsPaymentQuery(return_msg))
                    {
                        isQuery = true;
                        string out_trade_no = barCodePayInfo.m_terminal_trace;
                        PayType userPayType = OnlinePaymentManager.getPayType(barCodePayInfo.m_auth_no);
                        isSuccess = PollingQueryPaymentResult(barCodePayInfo, out_trade_no,userPayType, out payQueryResult, out return_msg, out isTimeout);
                    }

                }

            }

            // With no delegate assigned the whole report is skipped, even though the request and
            // any polling have already run.
            if (OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult != null)
            {
                BelleRa.DelegateModel.BarCodePayResult qrCodePayResult = new DelegateModel.BarCodePayResult();

                qrCodePayResult.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_FuYou;
                qrCodePayResult.is_pay_success = isSuccess;
                qrCodePayResult.return_msg = return_msg;

                // The timeout error code is only added when polling ran all 15 attempts without
                // reaching a final status.
                if (isTimeout)
                {
                    qrCodePayResult.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout; //二维码状态超时
                }

                if (isSuccess)
                {
                    // Success uses the shared Success_Result_CODE constant. Failure here uses the
                    // literal "E999999" rather than Fail_Result_CODE, which the query and refund
                    // methods use.
                    qrCodePayResult.result_code = Success_Result_CODE;
                }
                else
                {
                    qrCodePayResult.result_code = "E999999";
                }

                // The direct response is parsed when no polling took place; otherwise the last
                // polled response is parsed. If that last poll returned null, no gateway fields
                // are copied.
                if (!isQuery)
                {
                    if (barCodePayResult != null)
                    {
                        ParsePaymentResultInfo(barCodePayResult, ref qrCodePayResult);
                    }
                }
                else
                {
                    if (payQueryResult != null)
                    {
                        ParsePaymentResultInfo(payQueryResult, ref qrCodePayResult);
                    }
                }

                // This runs after parsing because ParsePaymentResultInfo sets
                // zenraren_order_number from the gateway's order number. This line replaces it
                // with the local trace number.
                if (barCodePayInfo != null)
                {
                    qrCodePayResult.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                }


                // The delegate is invoked on this worker thread, not on the thread that started
                // the payment.
                OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult(qrCodePayResult);
            }
        }


        /// <summary>
        /// Fills a report from a direct payment response, taking the order number from
        /// reserved_mchnt_order_no and the amount from total_amount. A null response leaves the
        /// report untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParsePaymentResultInfo(FYBarCodePayReturnInfo barCodePayResult,ref BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo)
        {
            if (barCodePayResult == null) return;

            // Maps the gateway's order_type text to PayType. An unrecognised order_type leaves
            // pay_type at whatever value the report already held.
            switch( barCodePayResult.order_type)
            {
                case "WXZF":
                    barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                    break;

                case "ZFBZF":
                    barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                    break;

                case "UQRCodePay":
                    barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
                    break;

                case "天翼支付":
                    barCodePayResultInfo.pay_type = PayType.PayType_BestPay;
                    break;

                default:
                    break;
            }

            // The same order number goes into both pay_platform_no and zenraren_order_number;
            // callers may later overwrite the latter.
            barCodePayResultInfo.channel_order_no = barCodePayResult.reserved_channel_order_id;
            barCodePayResultInfo.channel_trade_no = barCodePayResult.reserved_fy_trace_no;
            barCodePayResultInfo.merchant_no = barCodePayResult.mchnt_cd;
            barCodePayResultInfo.pay_platform_no = barCodePayResult.reserved_mchnt_order_no;
            barCodePayResultInfo.zenraren_order_number = barCodePayResult.reserved_mchnt_order_no;
            barCodePayResultInfo.total_fee     =  barCodePayResult.total_amount;
            barCodePayResultInfo.terminal_time = barCodePayResult.reserved_fy_settle_dt;
        }


        /// <summary>
        /// Fills a report from a payment query response. Unlike the payment overload, it reads
        /// mchnt_order_no and order_amt instead of the reserved_ order number and total_amount.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParsePaymentResultInfo(FYPayQueryReturnInfo payQueryResult, ref BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo)
        {
            if (payQueryResult == null) return;

            switch (payQueryResult.order_type)
            {
                case "WXZF":
                    barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                    break;

                case "ZFBZF":
                    barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                    break;

                case "UQRCodePay":
                    barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
                    break;

                case "天翼支付":
                    barCodePayResultInfo.pay_type = PayType.PayType_BestPay;
                    break;

                default:
                    break;
            }

            barCodePayResultInfo.channel_order_no = payQueryResult.reserved_channel_order_id;
            barCodePayResultInfo.channel_trade_no = payQueryResult.reserved_fy_trace_no;
            barCodePayResultInfo.merchant_no = payQueryResult.mchnt_cd;
            barCodePayResultInfo.pay_platform_no = payQueryResult.mchnt_order_no;
            barCodePayResultInfo.zenraren_order_number = payQueryResult.mchnt_order_no;
            barCodePayResultInfo.total_fee = payQueryResult.order_amt;
            barCodePayResultInfo.terminal_time = payQueryResult.reserved_fy_settle_dt;
        }

        /// <summary>
        /// Fills a report from a refund response. channel_order_no comes from refund_id,
        /// zenraren_order_number from refund_order_no, and total_fee holds reserved_refund_amt, the
        /// refunded amount rather than the order total.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParsePaymentResultInfo(FYPayRefundReturnInfo payRefundResult, ref BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo)
        {
            if (payRefundResult == null) return;

            switch (payRefundResult.order_type)
            {
                case "WXZF":
                    barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                    break;

                case "ZFBZF":
                    barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                    break;

                case "UQRCodePay":
                    barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
                    break;

                case "天翼支付":
                    barCodePayResultInfo.pay_type = PayType.PayType_BestPay;
                    break;

                default:
                    break;
            }

            barCodePayResultInfo.channel_order_no = payRefundResult.refund_id;
            barCodePayResultInfo.channel_trade_no = payRefundResult.reserved_fy_trace_no;
            barCodePayResultInfo.merchant_no = payRefundResult.mchnt_cd;
            barCodePayResultInfo.pay_platform_no = payRefundResult.mchnt_order_no;
            barCodePayResultInfo.zenraren_order_number = payRefundResult.refund_order_no;
            barCodePayResultInfo.total_fee     = payRefundResult.reserved_refund_amt;
            barCodePayResultInfo.terminal_time = payRefundResult.reserved_fy_settle_dt;
        }

        /// <summary>
        /// Refund query responses use the same field mapping as the refund overload above.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParsePaymentResultInfo(FYPayRefundQueryReturnInfo payRefundResult, ref BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo)
        {
            if (payRefundResult == null) return;

            switch (payRefundResult.order_type)
            {
                case "WXZF":
                    barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                    break;

                case "ZFBZF":
                    barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                    break;

                case "UQRCodePay":
                    barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
                    break;

                case "天翼支付":
                    barCodePayResultInfo.pay_type = PayType.PayType_BestPay;
                    break;

                default:
                    break;
            }

            barCodePayResultInfo.channel_order_no = payRefundResult.refund_id;
            barCodePayResultInfo.channel_trade_no = payRefundResult.reserved_fy_trace_no;
            barCodePayResultInfo.merchant_no = payRefundResult.mchnt_cd;
            barCodePayResultInfo.pay_platform_no = payRefundResult.mchnt_order_no;
            barCodePayResultInfo.zenraren_order_number = payRefundResult.refund_order_no;
            barCodePayResultInfo.total_fee     =  payRefundResult.reserved_refund_amt;
            barCodePayResultInfo.terminal_time = payRefundResult.reserved_fy_settle_dt;
        }





        /// <summary>
        /// 轮询查询支付订单，查询当前订单状态。
        /// </summary>
        /// <param name="payQueryResult">查询的条码支付返回值</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool PollingQueryPaymentResult(BelleRa.Model.PaymentInfo barCodePayInfo,string out_trade_no,PayType orderType,
                                            out FYPayQueryReturnInfo payQueryResult,
                                            out string return_msg, out bool timeOut)
        {
            // Out parameters are assigned first, so every return path leaves them defined even if
            // the loop never records anything.
            payQueryResult = null;

            return_msg = "";

            // Here success means "keep polling". It turns false only when a final status is seen.
            bool success = true ;
            bool isFind = false;
            int  iCount = 0;

            // Starts true and stays true only if no poll ever reports a final or unrecognised
            // status. For example, 15 responses with status "P" return false with timeOut true.
            timeOut = true;

            // Each query is keyed by barCodePayInfo.m_terminal_trace and the given orderType.
            for (iCount = 0; iCount < 15; iCount++)
            {

               payQueryResult = FuYouPaymentAPI.FuYouPayQuery(barCodePayInfo.m_merchant_no,
                                    barCodePayInfo.m_terminal_id, barCodePayInfo.m_access_token, barCodePayInfo.m_terminal_trace, orderType);

                // Only a "000000" query response has its status inspected. Any other response only
                // records its message before the next attempt.
                if ((payQueryResult != null) && (!string.IsNullOrEmpty(payQueryResult.result_code)) && (payQueryResult.result_code == "000000"))
                {
                    string trans_stat = payQueryResult.trans_stat;

                    if (!string.IsNullOrEmpty(payQueryResult.result_msg))
                    {
                        return_msg = "支付单号轮询查询（支付现象:" + payQueryResult.result_msg + "）.";
                    }

                    // P, W and 01 mean keep waiting. 00 and FAILURE stop with false, and SUCCESS
                    // stops with true. Any other value clears timeOut but keeps polling, so if the
                    // attempts then run out the method returns false with timeOut false.
                    switch (trans_stat)
                    {
                        case "P":
                        case "W":
                        case "01":
                            success = true;
                            break;

                        case "00":
                        case "FAILURE":
                            isFind = false;
                            timeOut = false;
                            success = false;
                            break;

                        case "SUCCESS":
                            isFind = true;
                            timeOut = false;
                            success = false;
                            break;

                        default:
                            isFind = false;
                            timeOut = false;
                            success = true;
                            break;
                    }

                    // Both final outcomes leave here. The return value distinguishes SUCCESS
                    // (true) from 00 or FAILURE (false).
                    if (success == false)  //查询到结果不需要再查询。
                    {
                        QuaviNex.Log.LogHelper.WriteDebugLog(typeof(BelleRa.FuYouPayment.FuYouPayManager), "条码进入轮询查询支付单号失败 payQuery = null,或支付结果为其他");
                        return isFind;
                    }
                }
                else
                {
                    // Each failed query replaces the previous message, so the caller sees only the
                    // latest one.
                    if ((payQueryResult != null) && (payQueryResult.result_msg != null))
                    {
                        return_msg = "支付单号轮询查询（支付现象:" + payQueryResult.result_msg + "）.";
                    }
                }

                // The sleep also follows the fifteenth attempt, so a full run takes at least 15 ×
                // 5 = 75 seconds plus request time.
                System.Threading.Thread.Sleep(5000);         //轮询查询是每隔5秒查询一次
            }

            // isFind becomes true only on the early SUCCESS return, so reaching this line always
            // yields false.
            return isFind;
        }

        /// <summary>
        /// 富友支付查询调用
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadFuYouPayQueryMethod(object threadObject)
        {
            // Defaults describe a failure, which is reported unchanged when the argument is
            // invalid or the query gives no usable answer.
            bool isSuccess = false;
            string result_code = Fail_Result_CODE;
            string return_msg = "";

            BelleRa.Model.PayQueryInfo payQueryInfo = null;

            FYPayQueryReturnInfo payQueryResult = null;

            // The check compares exact types, as in the payment method; anything other than a
            // PayQueryInfo leaves payQueryInfo null.
            if ((threadObject != null) && (threadObject.GetType() == typeof(BelleRa.Model.PayQueryInfo)))
            {
                payQueryInfo = (BelleRa.Model.PayQueryInfo)threadObject;
            }

            // A single query without polling. It needs a non-empty m_out_trade_no and takes
            // credentials and the pay type from m_paymentInfo.
            if ((payQueryInfo != null) && (!string.IsNullOrEmpty(payQueryInfo.m_out_trade_no)))
            {
                payQueryResult = FuYouPaymentAPI.FuYouPayQuery(payQueryInfo.m_paymentInfo.m_merchant_no, payQueryInfo.m_paymentInfo.m_terminal_id,
                    payQueryInfo.m_paymentInfo.m_access_token, payQueryInfo.m_out_trade_no, payQueryInfo.m_paymentInfo.m_userPayType);

                if ((payQueryResult != null) && (!string.IsNullOrEmpty(payQueryResult.result_code)) && (payQueryResult.result_code == "000000"))
                {
                    string trans_stat = payQueryResult.trans_stat;


                    if (!string.IsNullOrEmpty(payQueryResult.result_msg))
                    {
                        return_msg = "支付单号轮询查询（支付现象:" + payQueryResult.result_msg + "）.";
                    }

                    // Only SUCCESS counts. Pending statuses such as P or W are reported with the
                    // failure code, and the caller must query again itself.
                    if (trans_stat == "SUCCESS")
                    {
                        isSuccess = true;
                        result_code = Success_Result_CODE;
                    }
                }
                else
                {
                    if ((payQueryResult != null) && (payQueryResult.result_msg != null))
                    {
                        return_msg = "支付单号轮询查询（支付现象:" + payQueryResult.result_msg + "）.";
                    }
                }
            }

            // This report sets neither pay_platform_type nor a timeout error code, unlike the
            // payment and refund reports.
            if (OnlinePaymentManager.delegateOnlinePaymentPayQueryResult != null)
            {
                BelleRa.DelegateModel.BarCodePayResult barCodePayResult = new DelegateModel.BarCodePayResult();

                barCodePayResult.is_pay_success = isSuccess;
                barCodePayResult.result_code = result_code;
                barCodePayResult.return_msg = return_msg;


                // Gateway fields are copied whenever a response arrived, even a non-"000000" one.
                if (payQueryResult != null)
                {
                    ParsePaymentResultInfo(payQueryResult, ref barCodePayResult);
                }

                // Overrides the order number the parser copied with the caller's own trace number.
                if ((payQueryInfo != null) && (payQueryInfo.m_paymentInfo != null))
                {
                    barCodePayResult.zenraren_order_number = payQueryInfo.m_paymentInfo.m_terminal_trace;
                }


                OnlinePaymentManager.delegateOnlinePaymentPayQueryResult(barCodePayResult);
            }
        }


        /// <summary>
        /// 富友支付退货调用
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadFuYouPayRefundMethod(object threadObject)
        {
            bool isSuccess = false;

            // Defaults hold when the argument is invalid or the refund call returns null, so those
            // cases report a plain refund failure.
            string result_code = Fail_Result_CODE;
            string return_msg = "退货失败。";

            BelleRa.Model.PayRefundInfo payRefundInfo = null;

            FYPayRefundReturnInfo payRefundResult = null;

            FYPayRefundQueryReturnInfo payQueryResult = null;

            // isQuery selects whether the refund response or the polled refund-query response is
            // parsed. timeOut is only changed by polling.
            bool isQuery = false;
            bool timeOut = false;

            if ((threadObject != null) && (threadObject.GetType() == typeof(BelleRa.Model.PayRefundInfo)))
            {
                payRefundInfo = (BelleRa.Model.PayRefundInfo)threadObject;
            }

            if (payRefundInfo != null)
            {
                // Sends one refund request built from the stored payment credentials and trace,
                // m_out_trade_no, m_refund_fee and m_pay_type.
                payRefundResult = FuYouPaymentAPI.FuYouPayRefund(payRefundInfo.m_paymentInfo.m_merchant_no, payRefundInfo.m_paymentInfo.m_terminal_id,
                    payRefundInfo.m_paymentInfo.m_access_token, payRefundInfo.m_paymentInfo.m_terminal_trace, payRefundInfo.m_out_trade_no,
                    payRefundInfo.m_refund_fee, payRefundInfo.m_pay_type);

                if ((payRefundResult != null) && (!string.IsNullOrEmpty(payRefundResult.result_code)))
                {
                    string resultCode = payRefundResult.result_code;

                    // As in payment, "000000" succeeds at once, the four listed codes trigger
                    // polling, and anything else fails with the gateway message.
                    switch (resultCode)
                    {
                        case "000000":
                            isSuccess = true;
                            result_code = Success_Result_CODE;
                            return_msg = "退货成功。";
                            break;
                        case "010009":
                        case "010010":
                        case "010009999":
                        case "999999":

                            isQuery = true;
                            string out_trade_no = payRefundInfo.m_paymentInfo.m_terminal_trace;
                            // The refund status is polled by the original trace number. On failure
                            // the polled message is discarded and rebuilt from the refund
                            // response's result_msg.
                            isSuccess = PollingQueryPaymentRefundResult(payRefundInfo, out_trade_no, out payQueryResult, out return_msg, out timeOut);

                            if (isSuccess)
                            {
                                result_code = Success_Result_CODE;
                                return_msg = "退货成功。";
                            }
                            else
                            {
                                isSuccess = false;
                                result_code = Fail_Result_CODE;
                                return_msg = "退货失败（退货现象:" + payRefundResult.result_msg + "）.";

                            }
                            break;

                        default:
                            isSuccess = false;
                            result_code = Fail_Result_CODE;
                            return_msg = "退货失败（退货现象:" + payRefundResult.result_msg + "）.";
                            break;
                    }
                }
                else if ((payRefundResult != null) && (payRefundResult.result_msg != null))
                {
                    // Reached for a response with no result_code but with a message.
                    // IsPaymentQuery decides from this text whether polling should settle the
                    // refund.
                    return_msg = "退货失败（退货现象:" + payRefundResult.result_msg + "）.";

                    if (OnlinePaymentManager.IsPaymentQuery(return_msg))
                    {
                        isQuery = true;
                        string out_trade_no = payRefundInfo.m_paymentInfo.m_terminal_trace;
                        // When polling does not find SUCCESS, return_msg keeps whatever the
                        // polling helper built, and the refund stays failed.
                        bool bQuery = PollingQueryPaymentRefundResult(payRefundInfo, out_trade_no, out payQueryResult, out return_msg, out timeOut);

                        if (bQuery)
                        {
                            result_code = Success_Result_CODE;
                            return_msg = "退货成功。";
                            isSuccess = true;
                        }
                    }
                }
            }


            // With no delegate assigned, the refund and any polling still run, but nobody is told
            // the outcome.
            if (OnlinePaymentManager.delegateOnlinePaymentPayRefundResult != null)
            {

                BelleRa.DelegateModel.BarCodePayResult barCodePayResult = new DelegateModel.BarCodePayResult();

                barCodePayResult.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_FuYou;
                barCodePayResult.is_pay_success = isSuccess;
                barCodePayResult.return_msg = return_msg;
                barCodePayResult.result_code = result_code;
                // Set only when polling exhausted its 15 attempts, so a caller can tell "unknown"
                // from "refused".
                if (timeOut)
                {
                    barCodePayResult.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }

                // The last polled refund-query response is parsed when polling ran; otherwise the
                // direct refund response is parsed.
                if (!isQuery)
                {
                    if (payRefundResult != null)
                    {
                        ParsePaymentResultInfo(payRefundResult, ref barCodePayResult);
                    }
                }
                else
                {
                    if (payQueryResult != null)
                    {
                        ParsePaymentResultInfo(payQueryResult, ref barCodePayResult);
                    }

                }


                // Runs after parsing so the reported order number is the local trace, not the
                // refund_order_no copied by the parser.
                if ((payRefundInfo != null) && (payRefundInfo.m_paymentInfo != null))
                {
                    barCodePayResult.zenraren_order_number = payRefundInfo.m_paymentInfo.m_terminal_trace;
                }


                OnlinePaymentManager.delegateOnlinePaymentPayRefundResult(barCodePayResult);
            }
        }




        /// <summary>
        /// 轮询查询退货订单，查询当前退货状态。
        /// </summary>
        /// <param name="payQueryResult">查询的退货返回值</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool PollingQueryPaymentRefundResult(BelleRa.Model.PayRefundInfo payRefundInfo, string out_trade_no, 
                                            out FYPayRefundQueryReturnInfo payQueryResult,
                                            out string return_msg, out bool timeOut)
        {
            // Outputs are initialised first. return_msg starts as the plain refund-failure text
            // that later messages are appended to.
            payQueryResult = null;

            return_msg = "退货失败。";

            // success again means "keep polling". timeOut starts true and is cleared by any final
            // or unrecognised status.
            bool success = true;
            bool isFind = false;
            int iCount = 0;

            timeOut = true;

            // Every query uses the original payment's m_terminal_trace; out_trade_no plays no part
            // in the request.
            while (iCount < 15)
            {
                payQueryResult = FuYouPaymentAPI.FuYouPayRefundQuery(payRefundInfo.m_paymentInfo.m_merchant_no, payRefundInfo.m_paymentInfo.m_terminal_id,
                                    payRefundInfo.m_paymentInfo.m_access_token, payRefundInfo.m_paymentInfo.m_terminal_trace);

                // Only "000000" responses have their status checked. Other responses add their
                // message and the loop continues.
                if ((payQueryResult != null) && (!string.IsNullOrEmpty(payQueryResult.result_code)) && (payQueryResult.result_code == "000000"))
                {
                    // The refund status is read from result_msg and matched against the same
                    // status table as the payment poll.
                    string trans_stat = payQueryResult.result_msg;


                    switch (trans_stat)
                    {
                        case "P":
                        case "W":
                        case "01":
                            success = true;
                            break;

                        case "00":
                        case "FAILURE":
                            isFind = false;
                            timeOut = false;
                            success = false;
                            break;

                        case "SUCCESS":
                            isFind = true;
                            timeOut = false;
                            success = false;
                            break;

                        default:
                            isFind = false;
                            timeOut = false;
                            success = true;
                            break;
                    }

                    if (success == false)  //查询到结果不需要再查询。
                    {
                        QuaviNex.Log.LogHelper.WriteDebugLog(typeof(BelleRa.FuYouPayment.FuYouPayManager), "退货的轮询查询失败");
                        return isFind;
                    }
                }
                else
                {
                    // Messages are appended, not replaced. For example, two failed polls give the
                    // starting failure text followed by two bracketed messages.
                    if ((payQueryResult != null) && (!string.IsNullOrEmpty(payQueryResult.result_msg)))
                    {
                        return_msg += "支付单号轮询查询（支付现象:" + payQueryResult.result_msg + "）.";
                    }
                }

                // The sleep runs before the counter check, so a full run also lasts at least 75
                // seconds.
                System.Threading.Thread.Sleep(5000);         //轮询查询是每隔5秒查询一次

                iCount++ ;

                // Unlike the payment poll, exhausting all 15 attempts sets timeOut back to true,
                // even if an unrecognised status cleared it earlier.
                if (iCount == 15)
                {
                    timeOut = true;
                }
            }

            // isFind is only true on the early SUCCESS return, so this line always returns false.
            return isFind;

        }



        /// <summary>
        /// 二维码支付线程类
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadFuYouUserScanQRCodeToPayMethod(object threadObject)
        {
            // isTimeout is only set by polling, which runs only after the QR code was issued.
            bool isSuccess = false;
            string return_msg = "";
            bool isTimeout = false;

            BelleRa.Model.PaymentInfo userScanQRCodeInfo = null;

            FYUserScanQRCodeToPayReturnInfo userScanQRCodeReslut = null;
            FYPayQueryReturnInfo userScanQRCodeQueryReslut = null;


            // The check compares exact types, so only a PaymentInfo instance starts the workflow;
            // otherwise only a failed final report is sent.
            if ((threadObject != null) && (threadObject.GetType() == typeof(BelleRa.Model.PaymentInfo)))
            {
                userScanQRCodeInfo = (BelleRa.Model.PaymentInfo)threadObject;
            }

            if (userScanQRCodeInfo != null)
            {
                // Requests a QR code for the given amount and m_userPayType, keyed by
                // m_terminal_trace.
                userScanQRCodeReslut = FuYouPaymentAPI.FuYouUserScanQRCodeToPay(userScanQRCodeInfo.m_merchant_no, userScanQRCodeInfo.m_terminal_id, userScanQRCodeInfo.m_access_token,
                    userScanQRCodeInfo.m_terminal_trace, userScanQRCodeInfo.m_total_fee, userScanQRCodeInfo.m_terminalIP, userScanQRCodeInfo.m_userPayType);

                if ((userScanQRCodeReslut != null) && (!string.IsNullOrEmpty(userScanQRCodeReslut.result_code)))
                {
                    // On "000000" the QR code is first sent to the caller through the QR delegate,
                    // so it arrives before this thread blocks in up to 75 seconds of payment
                    // polling.
                    if (userScanQRCodeReslut.result_code == "000000")
                    {
                        if (OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult != null)
                        {
                            BelleRa.DelegateModel.UserScanQRCodePayResult payresult = new DelegateModel.UserScanQRCodePayResult();

                            payresult.is_scan_qrcode_success = true;
                            payresult.return_qrcode = userScanQRCodeReslut.qr_code;
                            payresult.return_msg = "扫描成功.";
                            payresult.zenraren_order_number = userScanQRCodeInfo.m_terminal_trace;     //返回的交易流水号

                            OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult(payresult);
                        }

                        //扫描支付成功。
                        isSuccess = PollingQueryPaymentResult(userScanQRCodeInfo, userScanQRCodeInfo.m_terminal_trace, userScanQRCodeInfo.m_userPayType,out userScanQRCodeQueryReslut,
                                                                out return_msg, out isTimeout);

                    }
                    else
                    {
                        // Any other result code gets a fixed failure message and no polling. The
                        // final payment report below still follows, with isSuccess false.
                        if (OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult != null)
                        {
                            BelleRa.DelegateModel.UserScanQRCodePayResult payresult = new DelegateModel.UserScanQRCodePayResult();

                            payresult.is_scan_qrcode_success = false;
                            payresult.return_qrcode = "";
                            payresult.return_msg = "扫描失败.";
                            payresult.zenraren_order_number = userScanQRCodeInfo.m_terminal_trace;

                            OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult(payresult);
                        }
                    }

                }
                else
                {
                    // Covers a null response or an empty result_code; a null response leaves
                    // return_msg empty.
                    if (userScanQRCodeReslut != null)
                    {
                        return_msg = "扫描失败（失败现象:" + userScanQRCodeReslut.result_msg + "）.";
                    }

                    if (OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult != null)
                    {
                        BelleRa.DelegateModel.UserScanQRCodePayResult payresult = new DelegateModel.UserScanQRCodePayResult();

                        payresult.is_scan_qrcode_success = false;
                        payresult.return_qrcode = "";
                        payresult.return_msg = return_msg;
                        payresult.zenraren_order_number = userScanQRCodeInfo.m_terminal_trace;

                        OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult(payresult);
                    }
                }


            }

            // A second, final report goes through the barcode delegate for every outcome,
            // including a failed QR request.
            if (OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult != null)
            {
                BelleRa.DelegateModel.BarCodePayResult qrCodePayResult = new DelegateModel.BarCodePayResult();

                qrCodePayResult.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_FuYou;
                qrCodePayResult.is_pay_success = isSuccess;
                qrCodePayResult.return_msg = return_msg;

                

                if (isTimeout)
                {
                    // On timeout the order is cancelled, passing m_terminal_trace twice; the
                    // cancel result is not checked. The call sits inside the delegate check, so
                    // with no delegate assigned a timed-out order is not cancelled.
                    qrCodePayResult.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout; //二维码状态超时
                    FuYouPaymentAPI.FuYouPayCancel(userScanQRCodeInfo.m_merchant_no, userScanQRCodeInfo.m_terminal_id, userScanQRCodeInfo.m_access_token,
                            userScanQRCodeInfo.m_terminal_trace, userScanQRCodeInfo.m_terminal_trace,userScanQRCodeInfo.m_userPayType); //发送取消信息
                }

                if (isSuccess)
                {
                    qrCodePayResult.result_code = Success_Result_CODE;
                }
                else
                {
                    qrCodePayResult.result_code = "E999999";
                }

                // Only the polled query response is parsed; fields from the QR-code response are
                // not copied into this report.
                if (userScanQRCodeQueryReslut != null)
                {
                    ParsePaymentResultInfo(userScanQRCodeQueryReslut, ref qrCodePayResult);
                }


                if (userScanQRCodeInfo != null)
                {
                    // Replaces the parsed order number with the trace number used for the QR
                    // request.
                    qrCodePayResult.zenraren_order_number = userScanQRCodeInfo.m_terminal_trace;
                }

                OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult(qrCodePayResult);
            }
        }
    }
}
