/*
 * Runs LiMaFu payment operations (barcode pay, payment query, refund, and a QR code the customer
 * scans) as thread entry points that each take one object argument, then reports each outcome
 * through the static delegates inherited from OnlinePaymentManager. Each thread method calls
 * LiMaFuPaymentAPI once and checks return_code before result_code. When the reply carries the
 * out-trade-no query status, it hands off to a polling helper that re-queries up to 15 times with
 * a 5-second sleep between tries. The ParsePaymentResultInfo overloads copy the reply into a
 * BarCodePayResult. The request's own terminal trace then overwrites the order number copied from
 * the reply. The QR flow stores the trace time in the PaymentInfo it receives, and the polling
 * query later reads that value.
 */
using System;
using System.Threading;
using System.Runtime.CompilerServices;
using BelleRa.Model;
using BelleRa.Model.LiMaFu;
using BelleRa.DelegateModel;

namespace BelleRa.LiMaFuPayment
{
    /// <summary>
    /// Every member is static, so the class holds no per-instance state; the only shared state is
    /// the result delegates declared on OnlinePaymentManager.
    /// </summary>
    internal class LiMaFuPayManager : OnlinePaymentManager
    {
        /// <summary>
        /// Thread entry for a barcode payment; threadObject must be exactly a PaymentInfo, because
        /// the GetType comparison rejects null, other types and subclasses. In that case no API
        /// call is made, and a failed result with an empty message and no parsed reply is still
        /// sent if a listener is attached.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadLiMaFuBarCodePayMethod(Object threadObject)
        {
            // Chooses which reply fills the result: false keeps the first pay reply, true takes
            // the last reply seen by polling.
            bool is_pay_success = false;
            bool is_zenraren_order_query = false;
            String return_msg = "";
            // Becomes true only through polling that never reaches a terminal status.
            bool timeOut = false;

            PaymentInfo barCodePayInfo = null;
            LMFBarCodePayReturnInfo barCodePayResult = null;
            LMFBarCodePayReturnInfo payQueryResult = null;

            if (threadObject != null && threadObject.GetType() == typeof(PaymentInfo))
            {
                barCodePayInfo = (PaymentInfo)threadObject;
            }

            if (barCodePayInfo != null)
            {
                // A single pay call with no retry here; a null reply skips the whole status check
                // below and leaves return_msg empty.
                barCodePayResult = LiMaFuPaymentAPI.LiMaFuBarCodePay(barCodePayInfo.m_merchant_no,
                    barCodePayInfo.m_terminal_id, barCodePayInfo.m_access_token, barCodePayInfo.m_terminal_trace,
                    barCodePayInfo.m_auth_no, barCodePayInfo.m_total_fee, barCodePayInfo.m_terminalIP);

                // A successful return_code only means the request was handled; result_code then
                // says whether the money moved, is pending, or failed.
                if (barCodePayResult != null && !String.IsNullOrEmpty(barCodePayResult.return_code)
                    && barCodePayResult.return_code == ZENRARENPaymentManager.TZXW_Common_SucceedCode)
                {
                    switch (barCodePayResult.result_code)
                    {
                        case ZENRARENPaymentManager.TZXW_Common_SucceedCode:
                            {
                                is_pay_success = true;
                                is_zenraren_order_query = false;
                                return_msg = barCodePayResult.return_msg;
                                break;
                            }
                        // The payment is pending, so its outcome comes from polling, keyed by the
                        // out_trade_no in the reply; polling also overwrites return_msg.
                        case ZENRARENPaymentManager.TZXW_OutTrdNoQueryStatusCode:
                            {
                                is_zenraren_order_query = true;
                                return_msg = barCodePayResult.return_msg;
                                String payOutTrdNo = barCodePayResult.out_trade_no;

                                //查询支付结果
                                is_pay_success = PollingQueryPaymentResult(barCodePayInfo, payOutTrdNo, out payQueryResult,
                                    out return_msg, out timeOut);

                                break;
                            }
                        // Any other result_code counts as a failed payment, and the server's
                        // message is passed through unchanged.
                        default:
                            {
                                is_zenraren_order_query = false;
                                is_pay_success = false;
                                return_msg = barCodePayResult.return_msg;
                                break;
                            }
                    }
                }
                else if (barCodePayResult != null)
                {
                    // return_code is missing or not success, so the server's return_msg is wrapped
                    // in a request-failed notice that asks the user to check the bill.
                    return_msg = "网络请求失败！" + barCodePayResult.return_msg + "请查询账单！";
                }
            }

            // With no listener attached, nothing is reported and the outcome of the call is lost.
            if (delegateOnlinePaymentBarCodePayResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_LiMaFu;
                barCodePayResultInfo.is_pay_success = is_pay_success;
                
                barCodePayResultInfo.return_msg = return_msg;

                // pay_error_code stays at its default unless polling was exhausted.
                if (timeOut)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }
                if (is_pay_success)
                {
                    barCodePayResultInfo.result_code = ZENRARENPaymentManager.TZXW_Common_SucceedCode;
                }
                else
                {
                    barCodePayResultInfo.result_code = ZENRARENPaymentManager.TZXW_Common_FailedCode;
                }

                // The polled reply is preferred after a pending status because it holds the final
                // pay_type and amounts, not the pending ones.
                if (!is_zenraren_order_query)
                {
                    if (barCodePayResult != null)
                    {
                        ParsePaymentResultInfo(barCodePayResult, ref barCodePayResultInfo);
                    }
                }
                else
                {
                    if (payQueryResult != null)
                    {
                        ParsePaymentResultInfo(payQueryResult, ref barCodePayResultInfo);
                    }
                }

                if (barCodePayInfo != null)
                {
                    // Set after parsing because ParsePaymentResultInfo copies terminal_trace from
                    // the reply; this keeps the order number the caller sent.
                    barCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                }

                // Called on the worker thread that ran the payment, so the handler must marshal
                // any UI work itself.
                delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }

        /// <summary>
        /// Copies a pay or query reply into the result object. A pay_type outside the six listed
        /// values leaves the result's pay_type unchanged, and every other field below is copied
        /// regardless of it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParsePaymentResultInfo(LMFBarCodePayReturnInfo barCodePayResult, 
            ref BarCodePayResult barCodePayResultInfo)
        {
            if (barCodePayResult == null)
            {
                return;
            }

            switch (barCodePayResult.pay_type)
            {
                case PayType_Value.PayType_WeChat_Value:
                    {
                        barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                        break;
                    }
                case PayType_Value.PayType_Alipay_Value:
                    {
                        barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                        break;
                    }
                case PayType_Value.PayType_QQWallet_Value:
                    {
                        barCodePayResultInfo.pay_type = PayType.PayType_QQWallet;
                        break;
                    }
                case PayType_Value.PayType_JDWallet_Value:
                    {
                        barCodePayResultInfo.pay_type = PayType.PayType_JDWallet;
                        break;
                    }
                case PayType_Value.PayType_PublicPraise_Value:
                    {
                        barCodePayResultInfo.pay_type = PayType.PayType_PublicPraise;
                        break;
                    }
                case PayType_Value.PayType_UnionpayQRCode_Value:
                    {
                        barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
                        break;
                    }
            }

            barCodePayResultInfo.channel_order_no = barCodePayResult.channel_order_no;
            barCodePayResultInfo.channel_trade_no = barCodePayResult.channel_trade_no;
            barCodePayResultInfo.merchant_name = barCodePayResult.merchant_name;
            barCodePayResultInfo.merchant_no = barCodePayResult.merchant_no;
            // The provider's out_trade_no is stored as pay_platform_no, which a later query or
            // refund needs to identify the payment.
            barCodePayResultInfo.pay_platform_no = barCodePayResult.out_trade_no;
            barCodePayResultInfo.terminal_id = barCodePayResult.terminal_id;
            barCodePayResultInfo.user_id = barCodePayResult.user_id;
            barCodePayResultInfo.zenraren_order_number = barCodePayResult.terminal_trace;
            barCodePayResultInfo.total_fee = barCodePayResult.total_fee;
            barCodePayResultInfo.terminal_time = barCodePayResult.terminal_time;
        }

        /// <summary>
        /// Refund counterpart of the overload above; it differs only in the reply type and in
        /// reporting refund_fee as total_fee.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParsePaymentResultInfo(LMFPayRefundReturnInfo payRefundResult,
            ref BarCodePayResult barCodePayResultInfo)
        {
            if (payRefundResult == null)
            {
                return;
            }

            switch (payRefundResult.pay_type)
            {
                case PayType_Value.PayType_WeChat_Value:
                    {
                        barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                        break;
                    }
                case PayType_Value.PayType_Alipay_Value:
                    {
                        barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                        break;
                    }
                case PayType_Value.PayType_QQWallet_Value:
                    {
                        barCodePayResultInfo.pay_type = PayType.PayType_QQWallet;
                        break;
                    }
                case PayType_Value.PayType_JDWallet_Value:
                    {
                        barCodePayResultInfo.pay_type = PayType.PayType_JDWallet;
                        break;
                    }
                case PayType_Value.PayType_PublicPraise_Value:
                    {
                        barCodePayResultInfo.pay_type = PayType.PayType_PublicPraise;
                        break;
                    }
                case PayType_Value.PayType_UnionpayQRCode_Value:
                    {
                        barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
                        break;
                    }
            }

            barCodePayResultInfo.channel_order_no = payRefundResult.channel_order_no;
            barCodePayResultInfo.channel_trade_no = payRefundResult.channel_trade_no;
            barCodePayResultInfo.merchant_name = payRefundResult.merchant_name;
            barCodePayResultInfo.merchant_no = payRefundResult.merchant_no;
            barCodePayResultInfo.pay_platform_no = payRefundResult.out_trade_no;
            barCodePayResultInfo.terminal_id = payRefundResult.terminal_id;
            barCodePayResultInfo.user_id = payRefundResult.user_id;
            barCodePayResultInfo.zenraren_order_number = payRefundResult.terminal_trace;
            // For a refund, total_fee carries the refunded amount, not the original payment
            // amount.
            barCodePayResultInfo.total_fee = payRefundResult.refund_fee;
            barCodePayResultInfo.terminal_time = payRefundResult.terminal_time;
        }

        /// <summary>
        /// Polls the pay-query API until a terminal status or 15 attempts. It returns true only
        /// when a query reports success. For example, if the first query is pending and the second
        /// succeeds, it returns true after one 5-second sleep with timeOut false. If all 15 queries
        /// are pending, it returns false after about 75 seconds of sleeping with timeOut true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool PollingQueryPaymentResult(PaymentInfo barCodePayInfo, String out_trade_no, 
            out LMFBarCodePayReturnInfo payQueryResult, out String return_msg, out bool timeOut)
        {
            payQueryResult = null;
            return_msg = "";
            // Inside this loop the flag means "keep polling", not payment success; the terminal
            // cases set it false to leave the loop.
            bool is_pay_success = true;
            bool result_code = false;

            int querycount = 0;
            // Assumed true until a response gives any recognised or unrecognised status; only a
            // null reply or a failed return_code leaves it true.
            timeOut = true;

            while (querycount < 15)
            {
                // The lookup uses the caller's terminal trace and trace time, plus out_trade_no;
                // the QR flow passes an empty out_trade_no, so there only the trace identifies the
                // order.
                payQueryResult = LiMaFuPaymentAPI.LiMaFuPayQuery(barCodePayInfo.m_merchant_no,
                    barCodePayInfo.m_terminal_id, barCodePayInfo.m_access_token, barCodePayInfo.m_terminal_trace,
                    out_trade_no, barCodePayInfo.m_terminal_trace_time);

                if (payQueryResult != null && !String.IsNullOrEmpty(payQueryResult.return_code)
                    && payQueryResult.return_code == ZENRARENPaymentManager.TZXW_Common_SucceedCode)
                {
                    var tempPayStatus = payQueryResult.result_code;
                    if (!String.IsNullOrEmpty(payQueryResult.return_msg))
                    {
                        // Overwritten on every accepted reply, so the message returned is the
                        // latest one the server gave.
                        return_msg = "（" + payQueryResult.return_msg + "）";
                    }

                    switch (tempPayStatus)
                    {
                        case ZENRARENPaymentManager.TZXW_Common_DealingCode:
                            {
                                is_pay_success = true;
                                break;
                            }
                        case ZENRARENPaymentManager.TZXW_Common_FailedCode:
                            {
                                result_code = false;
                                timeOut = false;
                                is_pay_success = false;
                                break;
                            }
                        case ZENRARENPaymentManager.TZXW_Common_SucceedCode:
                            {
                                result_code = true;
                                timeOut = false;
                                is_pay_success = false;
                                break;
                            }
                        // An unknown status clears timeOut but keeps polling; if the loop then
                        // runs out, the method returns false with timeOut false.
                        default:
                            {
                                result_code = false;
                                timeOut = false;
                                is_pay_success = true;
                                break;
                            }
                    }

                    // Leaves at once on success or failure, skipping the sleep.
                    if (!is_pay_success)
                    {
                        return result_code;
                    }
                }
                else if (payQueryResult != null && payQueryResult.return_msg != null)
                {
                    return_msg = "网络请求失败！" + payQueryResult.return_msg + "请查询账单！";
                }

                // Blocks the calling thread, which is why callers run this on their own worker
                // thread.
                Thread.Sleep(5000);

                querycount += 1;
            }

            // Reached only after 15 attempts without a terminal status, so the value here is
            // always false.
            return result_code;
        }

        /// <summary>
        /// Thread entry for a single, non-polling payment query; threadObject must be exactly a
        /// PayQueryInfo with a non-empty m_out_trade_no, and its m_paymentInfo must then be set.
        /// Otherwise no query is made and a failed result is reported.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadLiMaFuPayQueryMethod(Object threadObject)
        {
            bool pay_status = false;
            // Failure is the default; only a query that reports success changes it.
            String result_code = ZENRARENPaymentManager.TZXW_Common_FailedCode;
            String return_msg = "";

            PayQueryInfo payQueryInfo = null;
            LMFBarCodePayReturnInfo payQueryResult = null;
            if (threadObject != null && threadObject.GetType() == typeof(PayQueryInfo))
            {
                payQueryInfo = (PayQueryInfo)threadObject;
            }

            if (payQueryInfo!=null && !String.IsNullOrEmpty(payQueryInfo.m_out_trade_no))
            {
                // The trace time is sent empty, so this lookup relies on the trace and
                // out_trade_no alone.
                var terminal_time = "";
                payQueryResult = LiMaFuPaymentAPI.LiMaFuPayQuery(payQueryInfo.m_paymentInfo.m_merchant_no,
                    payQueryInfo.m_paymentInfo.m_terminal_id, payQueryInfo.m_paymentInfo.m_access_token, 
                    payQueryInfo.m_paymentInfo.m_terminal_trace, payQueryInfo.m_out_trade_no, terminal_time);

                if (payQueryResult != null && !String.IsNullOrEmpty(payQueryResult.return_code) 
                    && payQueryResult.return_code == ZENRARENPaymentManager.TZXW_Common_SucceedCode)
                {
                    var tempPayStatus = payQueryResult.result_code;
                    if (!String.IsNullOrEmpty(payQueryResult.return_msg))
                    {
                        return_msg = "（" + payQueryResult.return_msg + "）";
                    }
                    
                    // Pending and failed statuses both leave the failed defaults, so a pending
                    // payment is reported as not paid.
                    if (tempPayStatus == ZENRARENPaymentManager.TZXW_Common_SucceedCode)
                    {
                        pay_status = true;
                        result_code = ZENRARENPaymentManager.TZXW_Common_SucceedCode;
                    }
                }
                else if (payQueryResult != null && payQueryResult.return_msg != null)
                {
                    // Unlike the pay paths, a failed return_code here only wraps the server
                    // message in parentheses.
                    return_msg = "（" + payQueryResult.return_msg + "）";
                }
            }
            
            if (delegateOnlinePaymentPayQueryResult != null)
            {
                BarCodePayResult payQueryResultInfo = new BarCodePayResult();
                payQueryResultInfo.is_pay_success = pay_status;
                payQueryResultInfo.result_code = result_code;
                payQueryResultInfo.return_msg = return_msg;
                
                if (payQueryResult != null)
                {
                    ParsePaymentResultInfo(payQueryResult, ref payQueryResultInfo);
                }

                if (payQueryInfo != null && payQueryInfo.m_paymentInfo != null)
                {
                    // Overrides the trace copied from the reply so the caller's order number is
                    // reported.
                    payQueryResultInfo.zenraren_order_number = payQueryInfo.m_paymentInfo.m_terminal_trace;
                }

                delegateOnlinePaymentPayQueryResult(payQueryResultInfo);
            }
        }

        /// <summary>
        /// Thread entry for a refund; threadObject must be exactly a PayRefundInfo, whose
        /// m_paymentInfo must be set. A pending refund is polled by
        /// PollingQueryPaymentRefundResult, and the outcome goes to the refund delegate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadLiMaFuPayRefundMethod(Object threadObject)
        {
            bool is_pay_success = false;
            String result_code = ZENRARENPaymentManager.TZXW_Common_FailedCode;
            // This default message is reported when no refund request is made at all.
            String return_msg = "退款失败";
            bool is_zenraren_order_query = false;

            PayRefundInfo payRefundInfo = null;
            LMFPayRefundReturnInfo payRefundResult = null;
            LMFPayRefundReturnInfo refundQueryResult = null;

            if (threadObject != null && threadObject.GetType() == typeof(PayRefundInfo))
            {
                payRefundInfo = (PayRefundInfo)threadObject;
            }

            if (payRefundInfo != null)
            {
                // The refund is addressed by the original payment's out_trade_no, with the pay
                // type and refund amount taken from the request.
                payRefundResult = LiMaFuPaymentAPI.LiMaFuPayRefund(payRefundInfo.m_pay_type, 
                    payRefundInfo.m_paymentInfo.m_merchant_no, 
                    payRefundInfo.m_paymentInfo.m_terminal_id, 
                    payRefundInfo.m_paymentInfo.m_access_token, 
                    payRefundInfo.m_paymentInfo.m_terminal_trace, payRefundInfo.m_refund_fee, 
                    payRefundInfo.m_out_trade_no);
                
                if (payRefundResult != null && !String.IsNullOrEmpty(payRefundResult.return_code) 
                    && payRefundResult.return_code == ZENRARENPaymentManager.TZXW_Common_SucceedCode)
                {
                    String s_result_code = payRefundResult.result_code;
                    Boolean s_pay_status = false;
                    switch (s_result_code)
                    {
                        case ZENRARENPaymentManager.TZXW_Common_SucceedCode:
                            {
                                s_pay_status = true;
                                break;
                            }
                        // The refund is pending, so polling uses out_refund_no from this reply.
                        // Its return_msg and timeout outputs land in return_msg and
                        // is_pay_success, and the branch below overwrites both.
                        case ZENRARENPaymentManager.TZXW_OutTrdNoQueryStatusCode:
                            {
                                is_zenraren_order_query = true;
                                String refundTrdNo = payRefundResult.out_refund_no;
                                s_pay_status = PollingQueryPaymentRefundResult(payRefundInfo, refundTrdNo,
                                    out refundQueryResult, out return_msg, out is_pay_success);
                                break;
                            }
                        default:
                            {
                                s_pay_status = false;
                                break;
                            }
                    }

                    // Only a direct success or a polled success counts; the failure message always
                    // quotes the first refund reply, not the polled one.
                    if (s_pay_status)
                    {
                        result_code = ZENRARENPaymentManager.TZXW_Common_SucceedCode;
                        return_msg = "退款成功";
                        is_pay_success = true;
                    }
                    else
                    {
                        result_code = ZENRARENPaymentManager.TZXW_Common_FailedCode;
                        is_pay_success = false;
                        return_msg = "网络请求失败！" + payRefundResult.return_msg + "请查询账单！";
                    }
                }
                else if (payRefundResult != null && payRefundResult.return_msg != null)
                {
                    return_msg = "网络请求失败！" + payRefundResult.return_msg + "请查询账单！";
                }
            }

            if (delegateOnlinePaymentPayRefundResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_LiMaFu;
                barCodePayResultInfo.is_pay_success = is_pay_success;
                barCodePayResultInfo.return_msg = return_msg;
                barCodePayResultInfo.result_code = result_code;
                // As in the pay flow, the last polled reply supplies the details when polling ran.
                if (!is_zenraren_order_query)
                {
                    if (payRefundResult != null)
                    {
                        ParsePaymentResultInfo(payRefundResult, ref barCodePayResultInfo);
                    }
                }
                else
                {
                    if (refundQueryResult != null)
                    {
                        ParsePaymentResultInfo(refundQueryResult, ref barCodePayResultInfo);
                    }
                }

                if (payRefundInfo != null && payRefundInfo.m_paymentInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = payRefundInfo.m_paymentInfo.m_terminal_trace;
                }

                delegateOnlinePaymentPayRefundResult(barCodePayResultInfo);
            }
        }

        /// <summary>
        /// Polls the refund-query API with the same 15-attempt, 5-second pattern and return meaning
        /// as PollingQueryPaymentResult. It differs in three ways: it keeps no message from
        /// accepted replies, it appends the failure messages, and it forces timeOut true once all
        /// attempts run out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool PollingQueryPaymentRefundResult(PayRefundInfo payRefundInfo, String out_trade_no,
            out LMFPayRefundReturnInfo payQueryResult, out String return_msg, out bool timeOut)
        {
            payQueryResult = null;
            return_msg = "退款失败";
            bool is_pay_success = true;
            bool result_code = false;
            int querycount = 0;
            timeOut = true;

            while (querycount < 15)
            {
                // The caller's terminal trace is passed both as the trace and as the last
                // argument; out_trade_no here is the refund number from the refund reply.
                payQueryResult = LiMaFuPaymentAPI.LiMaFuPayRefundQuery(payRefundInfo.m_paymentInfo.m_merchant_no,
                    payRefundInfo.m_paymentInfo.m_terminal_id, payRefundInfo.m_paymentInfo.m_access_token, 
                    payRefundInfo.m_paymentInfo.m_terminal_trace, out_trade_no,
                    payRefundInfo.m_paymentInfo.m_terminal_trace);

                if (payQueryResult != null && !String.IsNullOrEmpty(payQueryResult.return_code)
                    && payQueryResult.return_code == ZENRARENPaymentManager.TZXW_Common_SucceedCode)
                {
                    var tempPayStatus = payQueryResult.result_code;
                    
                    switch (tempPayStatus)
                    {
                        case ZENRARENPaymentManager.TZXW_Common_DealingCode:
                            {
                                is_pay_success = true;
                                break;
                            }
                        case ZENRARENPaymentManager.TZXW_Common_FailedCode:
                            {
                                result_code = false;
                                timeOut = false;
                                is_pay_success = false;
                                break;
                            }
                        case ZENRARENPaymentManager.TZXW_Common_SucceedCode:
                            {
                                result_code = true;
                                timeOut = false;
                                is_pay_success = false;
                                break;
                            }
                        default:
                            {
                                result_code = false;
                                timeOut = false;
                                is_pay_success = true;
                                break;
                            }
                    }

                    if (!is_pay_success)
                    {
                        return result_code;
                    }
                }
                else if (payQueryResult != null && !String.IsNullOrEmpty(payQueryResult.return_msg))
                {
                    // Appends rather than replaces, so after two failed replies the message holds
                    // the default text followed by two wrapped server messages.
                    return_msg = return_msg + "网络请求失败！" + payQueryResult.return_msg + "请查询账单！";
                }

                Thread.Sleep(5000);

                querycount += 1;

                // Marks the poll as timed out even when an unrecognised status had cleared timeOut
                // during the run.
                if (querycount == 15)
                {
                    timeOut = true;
                }
            }

            return result_code;
        }

        /// <summary>
        /// Thread entry for a payment where the customer scans a QR code. The QR delegate first
        /// receives the code URL or a failure notice. On success, polling then waits for the
        /// payment, and the barcode result delegate receives the final outcome. Both delegates can
        /// fire for one call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadLiMaFuUserScanQRCodeToPayMethod(Object threadObject)
        {
            bool is_pay_success = false;
            String return_msg = "";

            bool timeOut = false;

            PaymentInfo barCodePayInfo = null;
            LMFUserScanQRCodeToPayReturnInfo userScanQRCodeToPayReturnInfo = null;
            LMFBarCodePayReturnInfo payQueryResult = null;

            if (threadObject != null && threadObject.GetType() == typeof(PaymentInfo))
            {
                barCodePayInfo = (PaymentInfo)threadObject;
            }

            if (barCodePayInfo != null)
            {
                // The API writes the trace time into barCodePayInfo.m_terminal_trace_time.
                // PollingQueryPaymentResult reads that field, so this call must come before
                // polling.
                userScanQRCodeToPayReturnInfo = LiMaFuPaymentAPI.LiMaFuUserScanQRCodeToPay(barCodePayInfo.m_merchant_no,
                    barCodePayInfo.m_terminal_id, barCodePayInfo.m_access_token, barCodePayInfo.m_terminal_trace,
                    barCodePayInfo.m_total_fee, out barCodePayInfo.m_terminal_trace_time);

                if (userScanQRCodeToPayReturnInfo != null && !String.IsNullOrEmpty(userScanQRCodeToPayReturnInfo.return_code)
                    && userScanQRCodeToPayReturnInfo.return_code == ZENRARENPaymentManager.TZXW_Common_SucceedCode)
                {
                    // The QR code exists only when both return_code and result_code are success.
                    if (userScanQRCodeToPayReturnInfo.result_code == ZENRARENPaymentManager.TZXW_Common_SucceedCode)
                    {
                        //生成二维码成功
                        if (delegateOnlinePaymentUserScanQRCodePayResult != null)
                        {
                            //调用收到二维码代理
                            UserScanQRCodePayResult userScanQRCodePayResult = new UserScanQRCodePayResult();
                            userScanQRCodePayResult.is_scan_qrcode_success = true;
                            userScanQRCodePayResult.return_qrcode = userScanQRCodeToPayReturnInfo.qr_url;
                            userScanQRCodePayResult.return_msg = "请用户扫码支付";
                            userScanQRCodePayResult.zenraren_order_number = barCodePayInfo.m_terminal_trace;

                            delegateOnlinePaymentUserScanQRCodePayResult(userScanQRCodePayResult);
                        }

                        // The empty out_trade_no means the payment is looked up by terminal trace
                        // and trace time; this blocks for up to 15 polls while the customer pays.
                        is_pay_success = PollingQueryPaymentResult(barCodePayInfo, "", out payQueryResult,
                            out return_msg, out timeOut);
                    }
                    else
                    {
                        if (delegateOnlinePaymentUserScanQRCodePayResult != null)
                        {
                            UserScanQRCodePayResult userScanQRCodePayResult = new UserScanQRCodePayResult();
                            userScanQRCodePayResult.is_scan_qrcode_success = false;
                            userScanQRCodePayResult.return_qrcode = "";
                            userScanQRCodePayResult.return_msg = "生成支付链接失败";
                            userScanQRCodePayResult.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                            delegateOnlinePaymentUserScanQRCodePayResult(userScanQRCodePayResult);
                        }
                    }
                }
                else
                {
                    // A null reply leaves return_msg empty in both the QR notice and the final
                    // result.
                    if (userScanQRCodeToPayReturnInfo != null)
                    {
                        return_msg = "生成支付链接失败" + userScanQRCodeToPayReturnInfo.return_msg + "请查询账单！";
                    }

                    if (delegateOnlinePaymentUserScanQRCodePayResult != null)
                    {
                        UserScanQRCodePayResult userScanQRCodePayResult = new UserScanQRCodePayResult();
                        userScanQRCodePayResult.is_scan_qrcode_success = false;
                        userScanQRCodePayResult.return_qrcode = "";
                        userScanQRCodePayResult.return_msg = return_msg;
                        userScanQRCodePayResult.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                        delegateOnlinePaymentUserScanQRCodePayResult(userScanQRCodePayResult);
                    }
                }
            }

            // Sent after any QR notice, so listeners see the QR outcome before the payment
            // outcome.
            if (delegateOnlinePaymentBarCodePayResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_LiMaFu;
                barCodePayResultInfo.is_pay_success = is_pay_success;

                barCodePayResultInfo.return_msg = return_msg;

                if (timeOut)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }
                if (is_pay_success)
                {
                    barCodePayResultInfo.result_code = ZENRARENPaymentManager.TZXW_Common_SucceedCode;
                }
                else
                {
                    barCodePayResultInfo.result_code = ZENRARENPaymentManager.TZXW_Common_FailedCode;
                }

                // Only the polled reply is parsed, because the QR reply is a different type;
                // without polling, pay_type and the amounts stay at their defaults.
                if (payQueryResult != null)
                {
                    ParsePaymentResultInfo(payQueryResult, ref barCodePayResultInfo);
                }

                if (barCodePayInfo != null)
                {
                    // Keeps the caller's order number rather than the trace copied from the polled
                    // reply.
                    barCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                }

                delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }
    }
}
