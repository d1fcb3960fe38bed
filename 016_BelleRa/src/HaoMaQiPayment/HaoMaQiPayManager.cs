/*
 * Runs HaoMaQi payment operations on worker threads: bar-code payment, QR-code payment, single
 * order query and refund. Each one receives its request object as an untyped thread argument.
 * Every entry point calls HaoMaQiPaymentAPI, reads the reply dictionary through HaoMaQiPayKey
 * keys, and reports the outcome through the static delegates on OnlinePaymentManager, skipping the
 * report when that delegate is null. Bar-code and QR-code payments that are still pending go to
 * PollingQueryHaoMaQiPaymentResult, which blocks the calling thread for up to fifteen queries five
 * seconds apart. ParseHaoMaQiPaymentResultInfo copies common reply fields into the result, and
 * each caller then sets zenraren_order_number from the local terminal trace.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading;

using BelleRa.DelegateModel;
using BelleRa.Model;

namespace BelleRa.HaoMaQiPayment
{
    /// <summary>
    /// Holds only static thread entry points and helpers, with no instance state. The only shared
    /// state is the delegate fields on OnlinePaymentManager, which are read at callback time.
    /// </summary>
    class HaoMaQiPayManager : OnlinePaymentManager
    {
        #region 条码支付实现（子线程）

        /// <summary>
        /// Thread entry for a bar-code payment. It sends one pay request and decides from
        /// return_code and result_code. HaoMaQiPayKey.PAYERROR is reported as paid at once,
        /// HaoMaQiPayKey.success switches to polling by out_trade_no, and anything else is a
        /// failure. When delegateOnlinePaymentBarCodePayResult is set it is invoked once at the end
        /// whatever the outcome, including when the argument is not a PaymentInfo.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadHaoMaQiBarCodePayMethod(Object threadObject)
        {
            // 线程传递过来的对象
            bool isPaySuccess = false;
            // Records whether the outcome came from polling, which decides which reply dictionary
            // is parsed into the callback result.
            bool isTimePay = false;
            string return_msg = Constant.Space;
            // Becomes true only through polling; a direct reply leaves it false.
            bool timeOut = false;
            PaymentInfo barCodePayInfo = null;

            // Both replies are kept so the callback can parse whichever one decided the outcome.
            Dictionary<string, string> dictBarCodePayResult = null;
            Dictionary<string, string> dictPayQueryResult = null;
            // The exact-type check rejects null and any other type, subclasses of PaymentInfo
            // included. In that case no request is sent, but a failure result is still reported.
            if (threadObject != null && threadObject.GetType() == typeof(PaymentInfo))
            {
                barCodePayInfo = (PaymentInfo)threadObject;
            }
            if (barCodePayInfo != null)
            {
                // m_auth_no is sent as the payer's code. The call blocks this thread until the
                // provider replies.
                dictBarCodePayResult = HaoMaQiPaymentAPI.HaoMaQiBarCodePay(barCodePayInfo.m_merchant_no, barCodePayInfo.m_access_token, barCodePayInfo.m_terminal_trace,
                                                                           barCodePayInfo.m_auth_no, barCodePayInfo.m_total_fee, barCodePayInfo.m_operatorIdAndName);
                // A null, empty or return_code-less reply leaves isPaySuccess and isTimePay false,
                // so whatever reply exists is parsed later.
                if (dictBarCodePayResult != null && dictBarCodePayResult.Count > 0 && dictBarCodePayResult.ContainsKey(HaoMaQiPayKey.return_code))
                {
                    string return_code = dictBarCodePayResult[HaoMaQiPayKey.return_code];
                    // The provider message replaces the default Constant.Space and reaches the
                    // callback unless a later branch overwrites it.
                    if (dictBarCodePayResult.ContainsKey(HaoMaQiPayKey.return_msg))
                    {
                        return_msg = dictBarCodePayResult[HaoMaQiPayKey.return_msg];
                    }
                    // return_code only says the request was processed; the payment state itself is
                    // carried in result_code.
                    if (return_code == HaoMaQiPayKey.success)
                    {
                        // 先判断支付交易是否成功（预支付付款成功）dictBarCodePayResult
                        if (dictBarCodePayResult.ContainsKey(HaoMaQiPayKey.result_code))
                        {
                            string result_code = dictBarCodePayResult[HaoMaQiPayKey.result_code];
                            // In this code HaoMaQiPayKey.PAYERROR is the value taken as a
                            // completed payment, and the message becomes
                            // Constant.Txt_BarCodePaySuccess.
                            if (result_code == HaoMaQiPayKey.PAYERROR)
                            {
                                // 直接付款成功
                                return_msg = Constant.Txt_BarCodePaySuccess;
                                isPaySuccess = true;
                                isTimePay = false;
                            }
                            else if (result_code == HaoMaQiPayKey.success)
                            {
                                // isTimePay is set before the out_trade_no check. If that key is
                                // missing, no poll runs, isPaySuccess stays false, and the later
                                // parse step finds dictPayQueryResult still null.
                                isTimePay = true;
                                if (dictBarCodePayResult.ContainsKey(HaoMaQiPayKey.out_trade_no))
                                {
                                    string out_trade_no = dictBarCodePayResult[HaoMaQiPayKey.out_trade_no];
                                    // Polling overwrites return_msg and timeOut through out
                                    // parameters and leaves the last query reply in
                                    // dictPayQueryResult. This call can block for over a minute.
                                    isPaySuccess = PollingQueryHaoMaQiPaymentResult(barCodePayInfo, out_trade_no, out dictPayQueryResult, out return_msg, out timeOut);
                                }
                            }
                            else
                            {
                                // 预支付付款失败
                                isPaySuccess = false;
                                // Any other result_code is a failure, and return_msg keeps the
                                // provider text.
                                isTimePay = false;
                            }
                        }
                    }
                    else
                    {
                        // A non-success return_code is a failure. isTimePay stays false, so this
                        // reply is still parsed into the callback result.
                        isPaySuccess = false;
                    }
                }
            }

            // 回调返回结果
            if (OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult != null)
            {
                // BarCodePayResult
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_HaoMaQi;
                barCodePayResultInfo.is_pay_success = isPaySuccess;
                barCodePayResultInfo.return_msg = return_msg;
                // The timeout code is added alongside the failure result code, so a timed-out poll
                // reads as an unknown error plus a timeout.
                if (timeOut)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }
                // This path reports only success or Constant.UnknownErrorPayResultCode and never a
                // pending state.
                if (isPaySuccess)
                {
                    barCodePayResultInfo.result_code = Constant.PaySuccessResultCode; // 支付成功
                }
                else
                {
                    barCodePayResultInfo.result_code = Constant.UnknownErrorPayResultCode; // 未知错误
                }
                // Order matters here: the parsed dictionary is applied before zenraren_order_number
                // is assigned from m_terminal_trace. That way the local trace always replaces any
                // terminal_trace taken from the provider reply.
                if (!isTimePay)
                {
                    // 待前台确认支付结果 dictBarCodePayResult
                    if (dictBarCodePayResult != null && dictBarCodePayResult.Count > 0)
                    {
                        // Copies pay_way, fees, trade number and times onto the result. The next
                        // line overwrites any terminal trace it set.
                        ParseHaoMaQiPaymentResultInfo(dictBarCodePayResult, ref barCodePayResultInfo);
                        barCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                    }
                }
                else
                {
                    // 待前台确认支付结果 dictPayQueryResult
                    if (dictPayQueryResult != null && dictPayQueryResult.Count > 0)
                    {
                        // Parses the last polling reply, which may hold FAIL or a still-pending
                        // state when polling ended without success.
                        ParseHaoMaQiPaymentResultInfo(dictPayQueryResult, ref barCodePayResultInfo);
                        barCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                    }
                }
                // barCodePayInfo is null only when the thread argument was not a PaymentInfo. Both
                // dictionaries are then null, so the guarded assignments above are never reached
                // without it.
                if (barCodePayInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                }
                // The callback runs on whatever thread executes this method, not on the thread
                // that started the payment.
                OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }

        /// <summary>
        /// Copies optional reply fields into the result and touches only keys that are present, so
        /// fields the caller set earlier survive when a key is absent. pay_way codes map to pay
        /// types, and an unmatched code leaves pay_type unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParseHaoMaQiPaymentResultInfo(Dictionary<string, string> dictBarCodePayResult, ref BarCodePayResult barCodePayResultInfo)
        {
            if (dictBarCodePayResult.ContainsKey(HaoMaQiPayKey.pay_way))
            {
                string pay_way = dictBarCodePayResult[HaoMaQiPayKey.pay_way];
                // pay_way is compared as an exact string, so "20" matches but "020" or " 20" falls
                // through and leaves pay_type as it was.
                if (pay_way == "20")
                {
                    barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                }
                else if (pay_way == "40")
                {
                    barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                }
                else if (pay_way == "50")
                {
                    barCodePayResultInfo.pay_type = PayType.PayType_BestPay;
                }
                else if (pay_way == "10")
                {
                    barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
                }
            }
            if (dictBarCodePayResult.ContainsKey(HaoMaQiPayKey.real_cash_fee))
            {
                barCodePayResultInfo.total_fee = dictBarCodePayResult[HaoMaQiPayKey.real_cash_fee];
            }
            // Written after real_cash_fee, so total_fee wins when both keys exist. For example,
            // real_cash_fee "90" with total_fee "100" leaves total_fee "100".
            if (dictBarCodePayResult.ContainsKey(HaoMaQiPayKey.total_fee))
            {
                barCodePayResultInfo.total_fee = dictBarCodePayResult[HaoMaQiPayKey.total_fee];
            }
            // Every caller shown overwrites zenraren_order_number from the local trace after this
            // returns, so this value does not reach their callbacks.
            if (dictBarCodePayResult.ContainsKey(HaoMaQiPayKey.terminal_trace))
            {
                barCodePayResultInfo.zenraren_order_number = dictBarCodePayResult[HaoMaQiPayKey.terminal_trace];
            }
            if (dictBarCodePayResult.ContainsKey(HaoMaQiPayKey.out_trade_no))
            {
                barCodePayResultInfo.pay_platform_no = dictBarCodePayResult[HaoMaQiPayKey.out_trade_no];
            }
            if (dictBarCodePayResult.ContainsKey(HaoMaQiPayKey.terminal_time))
            {
                barCodePayResultInfo.terminal_time = dictBarCodePayResult[HaoMaQiPayKey.terminal_time];
            }
            // Refund fields go through the same helper, so pay, query and refund replies share one
            // parser.
            if (dictBarCodePayResult.ContainsKey(HaoMaQiPayKey.refund_id))
            {
                barCodePayResultInfo.refund_id = dictBarCodePayResult[HaoMaQiPayKey.refund_id];
            }
            if (dictBarCodePayResult.ContainsKey(HaoMaQiPayKey.refund_time))
            {
                barCodePayResultInfo.refund_time = dictBarCodePayResult[HaoMaQiPayKey.refund_time];
            }
        }

        #endregion

        #region 轮询跟踪查询支付结果

        /// <summary>
        /// 轮询跟踪查询支付结果（放在子线程中执行）
        /// </summary>
        /// <param name="barCodePayInfo"></param>
        /// <param name="out_trade_no">原支付结果中返回的平台订单号</param>
        /// <param name="dictPayQueryResult"></param>
        /// <param name="return_msg"></param>
        /// <param name="timeOut"></param>
        /// <param name="isBarCodePay"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool PollingQueryHaoMaQiPaymentResult(PaymentInfo barCodePayInfo, string out_trade_no, out Dictionary<string, string> dictPayQueryResult,
                                                            out string return_msg, out bool timeOut, bool isBarCodePay = true)
        {
            // Out parameters must be assigned before the method returns. Starting them at null and
            // Constant.Space means a poll with no usable reply returns these values.
            dictPayQueryResult = null;
            return_msg = Constant.Space;

            bool isPaySuccess = false;
            int queryTime = 0;
            // Starts true and is cleared only by a decisive PAYERROR or FAIL reply, so using up
            // all 15 attempts reports a timeout.
            timeOut = true;
            // Runs up to 15 queries, each followed by a 5000 ms sleep unless it breaks out. An
            // undecided payment therefore holds the thread about 75 seconds plus request time.
            for (queryTime = 0; queryTime < 15; queryTime++)
            {
                // Overwritten each round, so after the loop it holds the last reply, which is null
                // if that last query failed.
                dictPayQueryResult = HaoMaQiPaymentAPI.HaoMaQiPayQuery(barCodePayInfo.m_merchant_no, barCodePayInfo.m_access_token,
                                                                       barCodePayInfo.m_terminal_trace, out_trade_no);
                // An unusable reply does not stop the loop; the loop waits and retries.
                if (dictPayQueryResult != null && dictPayQueryResult.Count > 0 && dictPayQueryResult.ContainsKey(HaoMaQiPayKey.return_code))
                {
                    string return_code = dictPayQueryResult[HaoMaQiPayKey.return_code];
                    // return_msg follows the latest reply's message, even on rounds that decide
                    // nothing.
                    if (dictPayQueryResult.ContainsKey(HaoMaQiPayKey.return_msg))
                    {
                        return_msg = dictPayQueryResult[HaoMaQiPayKey.return_msg];
                    }
                    if (return_code == HaoMaQiPayKey.success)
                    {
                        // 再去判断订单中订单支付交易是否成功dictPayQueryResult
                        if (dictPayQueryResult.ContainsKey(HaoMaQiPayKey.result_code))
                        {
                            // Values other than PAYERROR and FAIL, including success, count as
                            // still pending and keep the loop going.
                            string result_code = dictPayQueryResult[HaoMaQiPayKey.result_code];
                            if (result_code == HaoMaQiPayKey.PAYERROR)
                            {
                                // PAYERROR ends polling as paid, matching how the bar-code path
                                // reads the same value.
                                return_msg = Constant.Txt_PaySuccess;
                                isPaySuccess = true;
                                timeOut = false;
                                break;
                            }
                            else if (result_code == HaoMaQiPayKey.FAIL)
                            {
                                // FAIL ends polling as not paid and not timed out, and return_msg
                                // keeps the provider text.
                                isPaySuccess = false;
                                timeOut = false;
                                break;
                            }
                        }
                    }
                }

                // 每隔5秒钟去轮询查询本次交易一次
                Thread.Sleep(5000);
            }

            // Returns false both for FAIL and for a timeout; callers tell them apart by timeOut.
            return isPaySuccess;
        }

        #endregion

        #region 扫码转账订单查询支付结果

        /// <summary>
        /// 扫码转账订单查询支付结果
        /// </summary>
        /// <param name="threadObject"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadHaoMaQiPayQueryMethod(Object threadObject)
        {
            // 线程传递过来的对象
            bool isPaySucess = false;
            // A single query with no polling. result_code starts as unknown error and becomes
            // success, unknown error or Constant.PayStateSending from the reply, so unlike the
            // bar-code path a pending payment is visible here.
            string result_code = Constant.UnknownErrorPayResultCode;
            string return_msg = Constant.Space;

            PayQueryInfo payQueryInfo = null;
            Dictionary<string, string> dictQueryResult = null;

            // Same exact-type check as the payment threads: any other argument skips the query,
            // but the callback still fires with the defaults.
            if (threadObject != null && threadObject.GetType() == typeof(PayQueryInfo))
            {
                payQueryInfo = (PayQueryInfo)threadObject;
            }
            // An empty m_out_trade_no skips the query and reports the unknown-error defaults.
            // m_paymentInfo supplies credentials and the terminal trace.
            if (payQueryInfo != null && !String.IsNullOrEmpty(payQueryInfo.m_out_trade_no))
            {
                dictQueryResult = HaoMaQiPaymentAPI.HaoMaQiPayQuery(payQueryInfo.m_paymentInfo.m_merchant_no, payQueryInfo.m_paymentInfo.m_access_token,
                                                                    payQueryInfo.m_paymentInfo.m_terminal_trace, payQueryInfo.m_out_trade_no);
                if (dictQueryResult != null && dictQueryResult.Count > 0 && dictQueryResult.ContainsKey(HaoMaQiPayKey.return_code))
                {
                    string return_code = dictQueryResult[HaoMaQiPayKey.return_code];
                    if (return_code == HaoMaQiPayKey.success)
                    {
                        if (dictQueryResult.ContainsKey(HaoMaQiPayKey.result_code))
                        {
                            string resultCode = dictQueryResult[HaoMaQiPayKey.result_code];
                            // PAYERROR again stands for paid. A result_code outside the three
                            // checked values keeps the unknown-error default.
                            if (resultCode == HaoMaQiPayKey.PAYERROR)
                            {
                                isPaySucess = true;
                                result_code = Constant.PaySuccessResultCode;
                            }
                            else if (resultCode == HaoMaQiPayKey.FAIL)
                            {
                                isPaySucess = false;
                                result_code = Constant.UnknownErrorPayResultCode;
                            }
                            else if (resultCode == HaoMaQiPayKey.success)
                            {
                                isPaySucess = false;
                                // The provider still reports the order as in progress, so success
                                // is false but the code marks it pending rather than failed.
                                result_code = Constant.PayStateSending; // 待付款确认（支付中）
                            }
                            // return_msg is read only when result_code is present, so a reply
                            // without it reports Constant.Space.
                            if (dictQueryResult.ContainsKey(HaoMaQiPayKey.return_msg))
                            {
                                return_msg = dictQueryResult[HaoMaQiPayKey.return_msg];
                            }
                        }
                    }
                }
            }
            // 回调返回结果
            if (OnlinePaymentManager.delegateOnlinePaymentPayQueryResult != null)
            {
                // OnlinePaymentPayQueryResult
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.is_pay_success = isPaySucess;
                barCodePayResultInfo.result_code = result_code;
                barCodePayResultInfo.return_msg = return_msg;
                // 解析订单查询结果
                if (dictQueryResult != null && dictQueryResult.Count > 0)
                {
                    // Parsing runs even when return_code was not success, so fields from an error
                    // reply may still be copied.
                    ParseHaoMaQiPaymentResultInfo(dictQueryResult, ref barCodePayResultInfo);
                }
                if (payQueryInfo != null && payQueryInfo.m_paymentInfo != null)
                {
                    // The local terminal trace replaces any trace parsed from the reply.
                    barCodePayResultInfo.zenraren_order_number = payQueryInfo.m_paymentInfo.m_terminal_trace;
                }
                OnlinePaymentManager.delegateOnlinePaymentPayQueryResult(barCodePayResultInfo);
            }
        }

        #endregion

        #region 条码、扫码订单退款实现

        /// <summary>
        /// 好码钱订单退款（子线程中）
        /// </summary>
        /// <param name="threadObject"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadHaoMaQiPayRefundMethod(Object threadObject)
        {
            // 线程传递过来的对象
            bool isRefundSuccess = false;
            // Refund success is judged on return_code alone. The reply's result_code is not read.
            string result_code = Constant.UnknownErrorPayResultCode;
            // Starts as the refund-failure text, so a missing or unusable reply reports failure
            // with this message.
            string return_msg = Constant.Refund_RefundFail;

            PayRefundInfo payRefundInfo = null;
            if (threadObject != null && threadObject.GetType() == typeof(PayRefundInfo))
            {
                payRefundInfo = (PayRefundInfo)threadObject;
            }

            Dictionary<string, string> dictRefundResult = null;
            if (payRefundInfo != null)
            {
                // Sends the refund fee, the original out_trade_no and m_refund_request_no, with
                // m_paymentInfo supplying merchant, token and trace.
                dictRefundResult = HaoMaQiPaymentAPI.HaoMaQiPayRefund(payRefundInfo.m_paymentInfo.m_merchant_no, payRefundInfo.m_paymentInfo.m_access_token,
                                                                      payRefundInfo.m_paymentInfo.m_terminal_trace, payRefundInfo.m_refund_fee,
                                                                      payRefundInfo.m_out_trade_no, payRefundInfo.m_refund_request_no,
                                                                      payRefundInfo.m_operatorIdAndName);
                if (dictRefundResult != null && dictRefundResult.Count > 0 && dictRefundResult.ContainsKey(HaoMaQiPayKey.return_code))
                {
                    string return_code = dictRefundResult[HaoMaQiPayKey.return_code];
                    // The provider message is shown on failure; on success it is replaced by
                    // Constant.Refund_RefundSuccess.
                    if (dictRefundResult.ContainsKey(HaoMaQiPayKey.return_msg))
                    {
                        return_msg = dictRefundResult[HaoMaQiPayKey.return_msg];
                    }
                    // 判断退款订单状态
                    if (return_code == HaoMaQiPayKey.success)
                    {
                        return_msg = Constant.Refund_RefundSuccess;
                        isRefundSuccess = true;
                        result_code = Constant.PaySuccessResultCode;
                    }
                    else
                    {
                        isRefundSuccess = false;
                        result_code = Constant.UnknownErrorPayResultCode;
                    }
                }
            }

            // 回调返回结果
            if (OnlinePaymentManager.delegateOnlinePaymentPayRefundResult != null)
            {
                // BarCodePayResult
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_HaoMaQi;
                // In this result is_pay_success carries the refund outcome, not a payment outcome.
                barCodePayResultInfo.is_pay_success = isRefundSuccess;
                barCodePayResultInfo.return_msg = return_msg;
                barCodePayResultInfo.result_code = result_code;
                // 订单退款tzx_order_number
                if (dictRefundResult != null && dictRefundResult.Count > 0)
                {
                    // Picks up refund_id and refund_time when the reply has them.
                    ParseHaoMaQiPaymentResultInfo(dictRefundResult, ref barCodePayResultInfo);
                }
                if (payRefundInfo != null && payRefundInfo.m_paymentInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = payRefundInfo.m_paymentInfo.m_terminal_trace;
                }
                OnlinePaymentManager.delegateOnlinePaymentPayRefundResult(barCodePayResultInfo);
            }
        }

        #endregion

        #region 扫码支付实现（子线程）

        /// <summary>
        /// QR payment thread. It requests a QR code for m_total_fee and hands it to the UI through
        /// delegateOnlinePaymentUserScanQRCodePayResult. It then polls until the payer pays or the
        /// poll ends, and finally reports through the same bar-code result delegate as the bar-code
        /// path. A successful QR request therefore triggers two callbacks, first the code and later
        /// the payment result. A failed request triggers a failure QR callback and then an unpaid
        /// payment result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadHaoMaQiUserScanQRCodeToPayMethod(Object threadObject)
        {
            // 线程传递过来的对象
            bool isPaySucess = false;
            string return_msg = Constant.Space;
            // Stays false when no QR code was obtained, so that failure is not marked as a
            // timeout.
            bool timeOut = false;
            PaymentInfo barCodePayInfo = null;

            Dictionary<string, string> dictUserScanQRCodePay = null;
            Dictionary<string, string> dictBarCodePayResult = null;
            if (threadObject != null && threadObject.GetType() == typeof(PaymentInfo))
            {
                barCodePayInfo = (PaymentInfo)threadObject;
            }
            if (barCodePayInfo != null)
            {
                // Blocks until the provider returns the code reply. return_url and the operator
                // are passed along with the order data.
                dictUserScanQRCodePay = HaoMaQiPaymentAPI.HaoMaQiNativePayGetQRCode(barCodePayInfo.m_merchant_no, barCodePayInfo.m_access_token,
                                                                                    barCodePayInfo.m_terminal_trace, barCodePayInfo.m_total_fee,
                                                                                    barCodePayInfo.return_url, barCodePayInfo.m_operatorIdAndName);
                if (dictUserScanQRCodePay != null && dictUserScanQRCodePay.Count > 0 && dictUserScanQRCodePay.ContainsKey(HaoMaQiPayKey.return_code))
                {
                    string return_code = dictUserScanQRCodePay[HaoMaQiPayKey.return_code];
                    if (dictUserScanQRCodePay.ContainsKey(HaoMaQiPayKey.return_msg))
                    {
                        return_msg = dictUserScanQRCodePay[HaoMaQiPayKey.return_msg];
                    }
                    if (return_code == HaoMaQiPayKey.success)
                    {
                        // 成功
                        if (OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult != null)
                        {
                            // The code is sent to the UI before polling starts, so the payer can
                            // scan while this thread waits.
                            string qrcode = dictUserScanQRCodePay[HaoMaQiPayKey.qrcode];

                            UserScanQRCodePayResult result = new UserScanQRCodePayResult();
                            result.is_scan_qrcode_success = true;
                            result.return_qrcode = qrcode;
                            result.return_msg = Constant.UserScanQRCodeSuccess;
                            result.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                            OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult(result);
                        }
                        // 支付中：获取扫码支付结果
                        string out_trade_no = "";
                        // An empty out_trade_no is passed, so each query names the order by
                        // m_terminal_trace alone.
                        isPaySucess = PollingQueryHaoMaQiPaymentResult(barCodePayInfo, out_trade_no, out dictBarCodePayResult, out return_msg, out timeOut, false);
                    }
                    else
                    {
                        // The provider rejected the request. The UI gets a failure with an empty
                        // code, and no polling happens.
                        if (OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult != null)
                        {
                            // 回调返回扫码交易失败信息
                            UserScanQRCodePayResult result = new UserScanQRCodePayResult();
                            result.is_scan_qrcode_success = false;
                            result.return_qrcode = "";
                            result.return_msg = Constant.UserScanQRCodeFail;
                            result.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                            OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult(result);
                        }
                    }
                }
                else
                {
                    // A null, empty or return_code-less reply is reported the same way as a
                    // rejected request.
                    if (OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult != null)
                    {
                        // 回调返回扫码交易失败信息
                        UserScanQRCodePayResult result = new UserScanQRCodePayResult();
                        result.is_scan_qrcode_success = false;
                        result.return_qrcode = "";
                        result.return_msg = Constant.UserScanQRCodeFail;
                        result.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                        OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult(result);
                    }
                }
            }

            // 回调返回支付结果
            if (OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult != null)
            {
                // BarCodePayResult
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_HaoMaQi;
                barCodePayResultInfo.is_pay_success = isPaySucess;
                barCodePayResultInfo.return_msg = return_msg;
                if (timeOut)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }
                if (isPaySucess)
                {
                    barCodePayResultInfo.result_code = Constant.PaySuccessResultCode; // 支付成功
                }
                else
                {
                    barCodePayResultInfo.result_code = Constant.UnknownErrorPayResultCode; // 未知错误
                }
                // Only the polling reply is parsed; fields of the QR request reply are not copied
                // into the payment result.
                if (dictBarCodePayResult != null && dictBarCodePayResult.Count > 0)
                {
                    ParseHaoMaQiPaymentResultInfo(dictBarCodePayResult, ref barCodePayResultInfo);
                    barCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                }
                if (barCodePayInfo != null)
                {
                    // Set whenever barCodePayInfo exists, so the payment result carries the same
                    // order number as the earlier QR callback.
                    barCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                }
                OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }

        #endregion
    }
}
