/*
 * Runs one payment gateway's barcode payment, QR-code payment, order query and refund, each as a
 * static method that takes a single object argument so it can be started as a thread entry point.
 * Each thread method calls the gateway API and reads its status codes. When the gateway reports a
 * pending or unknown state, it blocks in a polling loop that re-queries every five seconds for up
 * to fifteen attempts. It then fills a DelegateModel result and hands it to the matching delegate
 * field inherited from OnlinePaymentManager. The parse helpers copy response fields into that
 * result, and whether the first response or the last poll response is parsed depends on whether
 * polling happened.
 */
using BelleRa.Model;
using QuaviNex.Log;
using BelleRa.Model.YiShengZhiFu;
using System.Threading;
using System.Runtime.CompilerServices;

namespace BelleRa.YiShengZhiFuPayment
{
    /// <summary>
    /// Holds no instance state: every method is static, and results leave only through the
    /// inherited delegate fields, so nothing is returned to the thread starter.
    /// </summary>
    internal class YiShengZhiFuPayManager : OnlinePaymentManager
    {
        /// <summary>
        /// 异生支付 处理条码扫描后进行扫码支付的线程
        /// </summary>
        /// <param name="threadObject"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadYiShengZhiFuBarCodePayMethod(object threadObject)
        {
            // Flow: check the argument, submit the scanned code once, poll if the gateway says the
            // outcome is pending, then report exactly one BarCodePayResult if a subscriber is
            // attached.
            bool is_success = false;
            bool isPaymentQuery = false;
            string return_msg = "";
            bool isTimeOut = false;
            PaymentInfo barCodePayInfo = null;

            YSZFBarCodePayReturnInfo payResult = null;
            YSZFQueryPaymentResult queryPaymentResult = null;

            // The exact-type check rejects subclasses of PaymentInfo as well as null. In that case
            // no gateway call is made, and the callback still fires with is_success false, an
            // empty message and no order number.
            if (threadObject != null && threadObject.GetType() == typeof(PaymentInfo))
            {
                barCodePayInfo = (PaymentInfo)threadObject;
            }

            if (barCodePayInfo != null)
            {
                // m_auth_no is the code scanned from the customer and m_total_fee the amount;
                // m_terminal_trace is the key later reused for polling and for the reported order
                // number.
                payResult = YiShengZhiFuPaymentAPI.YiShengZhiFuBarCodePay(barCodePayInfo.m_merchant_no, barCodePayInfo.m_terminal_id, barCodePayInfo.m_terminal_trace,
                                                                          barCodePayInfo.m_auth_no, barCodePayInfo.m_total_fee);
                // A response counts as readable only when sysRetcode is "0000" and data is
                // present; the business outcome is then decided separately by finRetcode.
                if (payResult != null && payResult.sysRetcode != null && payResult.sysRetcode == "0000" && payResult.data != null)
                {
                    string finRetcode = payResult.data.finRetcode;
                    return_msg = payResult.data.appendRetmsg;
                    //0000 成功 , 5002 交易失败 , 5003 交易初始 , 5004 交易处理中 ,5098 交易部份成功 ,5099 交易未知，请调用查询 
                    if (finRetcode == "0000")
                    {
                        isPaymentQuery = false;
                        is_success = true;
                    }
                    else if ((finRetcode == "5003") || (finRetcode == "5004") || (finRetcode == "5099"))
                    {
                        isPaymentQuery = true;
                        is_success = PollingQueryPaymentResult(barCodePayInfo, out queryPaymentResult, out return_msg, out isTimeOut);
                    }
                    else
                    {
                        isPaymentQuery = false;
                        is_success = false;
                    }
                }
                else if (payResult != null && !string.IsNullOrEmpty(payResult.sysRetmsg))
                {
                    return_msg = "响应错误: " + payResult.sysRetmsg + ".";
                    if (OnlinePaymentManager.IsPaymentQuery(return_msg))
                    {
                        isPaymentQuery = true;
                        is_success = PollingQueryPaymentResult(barCodePayInfo, out queryPaymentResult, out return_msg, out isTimeOut);
                    }
                }
            }

            // With no subscriber, the payment and any polling still happen, but the outcome is
            // dropped silently.
            if (delegateOnlinePaymentBarCodePayResult != null)
            {
                DelegateModel.BarCodePayResult barCodePayResultInfo = new DelegateModel.BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_YiShengZhiFu;
                barCodePayResultInfo.is_pay_success = is_success;
                barCodePayResultInfo.return_msg = return_msg;
                // isTimeOut becomes true only when polling ran all fifteen attempts without a
                // final code, so callers can tell an unresolved payment from a declined one.
                if (isTimeOut)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }

                if (is_success)
                {
                    barCodePayResultInfo.result_code = "success";
                }
                else
                {
                    barCodePayResultInfo.result_code = "fail";
                }

                // The isPaymentQuery flag picks which response fills the detail fields. If polling
                // ran, the last poll response is parsed, even if it was an error response with no
                // data, in which case the parser leaves the fields empty.
                if (!isPaymentQuery)
                {
                    if (payResult != null)
                    {
                        //进行支付结果解析
                        ParsePaymentResultInfo(payResult, ref barCodePayResultInfo);
                    }
                }
                else
                {
                    if (queryPaymentResult != null)
                    {
                        //进行支付查询结果解析
                        ParseQueryPaymentResultInfo(queryPaymentResult, ref barCodePayResultInfo);
                    }
                }

                // The terminal trace set here is the same identifier the polling loop queries
                // with, so the caller can match this result to its own order.
                if (barCodePayInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                }

                delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }

        /// <summary>
        /// 进行处理具体的扫码返回结果解析
        /// </summary>
        /// <param name="barCodePayResultInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParsePaymentResultInfo(YSZFBarCodePayReturnInfo queryPaymentResult, ref DelegateModel.BarCodePayResult barCodePayResultInfo)
        {
            // Returns without touching the result when the response or its data is missing, so the
            // fields keep whatever the caller set before.
            if (queryPaymentResult == null || queryPaymentResult.data == null)
            {
                return;
            }

            string payment_api = queryPaymentResult.data.tradeCode;

            // Only tradeCode "11" maps to WeChat and "2" or "12" map to Alipay. Any other value
            // leaves pay_type at whatever the result already held.
            if (payment_api == "11")
            {
                barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
            }
            else if ((payment_api == "2") || (payment_api == "12"))
            {
                barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
            }

            // outTrace is written to both channel_order_no and pay_platform_no, while pcTrace goes
            // to channel_trade_no.
            barCodePayResultInfo.channel_order_no = queryPaymentResult.data.outTrace;
            barCodePayResultInfo.channel_trade_no = queryPaymentResult.data.pcTrace;
            barCodePayResultInfo.pay_platform_no = queryPaymentResult.data.outTrace;
            barCodePayResultInfo.total_fee = queryPaymentResult.data.tradeAmt;
            barCodePayResultInfo.terminal_time = queryPaymentResult.data.timeEnd;
        }

        /// <summary>
        /// 进行处理具体的支付查询返回结果解析
        /// </summary>
        /// <param name="barCodePayResultInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParseQueryPaymentResultInfo(YSZFQueryPaymentResult queryPaymentResult, ref DelegateModel.BarCodePayResult barCodePayResultInfo)
        {
            // Same field mapping as ParsePaymentResultInfo, but it reads the query response type,
            // which carries the same field names.
            if (queryPaymentResult == null || queryPaymentResult.data == null)
            {
                return;
            }

            string payment_api = queryPaymentResult.data.tradeCode;

            if (payment_api == "11")
            {
                barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
            }
            else if ((payment_api == "2") || (payment_api == "12"))
            {
                barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
            }

            barCodePayResultInfo.channel_order_no = queryPaymentResult.data.outTrace;
            barCodePayResultInfo.channel_trade_no = queryPaymentResult.data.pcTrace;
            barCodePayResultInfo.pay_platform_no = queryPaymentResult.data.outTrace;
            barCodePayResultInfo.total_fee = queryPaymentResult.data.tradeAmt;
            barCodePayResultInfo.terminal_time = queryPaymentResult.data.timeEnd;
        }

        /// <summary>
        /// 异生支付轮询查询支付结果
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool PollingQueryPaymentResult(PaymentInfo barCodePayInfo, out YSZFQueryPaymentResult payQueryResult, out string return_msg, out bool timeOut)
        {
            // Blocks the calling thread while it re-queries the payment until a final code arrives
            // or the attempts run out. The out values always describe the last query made.
            payQueryResult = null;
            return_msg = "";
            bool pollingQuery = true;
            bool is_success = false;
            int q_cnt = 0;
            // timeOut starts true and is cleared only when a final finRetcode arrives, so running
            // out of attempts or getting only error responses leaves it set.
            timeOut = true;

            // Fifteen attempts with a five-second sleep after each non-final one. For example, a
            // payment that stays at 5004 gives 15 queries and 15 sleeps, about 75 seconds, then
            // returns false with timeOut true.
            while (q_cnt < 15)
            {
                // The query is keyed by merchant, terminal and terminal trace only, so it finds
                // the payment submitted under the same m_terminal_trace.
                payQueryResult = YiShengZhiFuPaymentAPI.YiShengZhiFuPayQuery(barCodePayInfo.m_merchant_no, barCodePayInfo.m_terminal_id, barCodePayInfo.m_terminal_trace);
                if (payQueryResult != null && payQueryResult.sysRetcode != null && payQueryResult.sysRetcode == "0000" && payQueryResult.data != null)
                {
                    string finRetcode = payQueryResult.data.finRetcode;
                    return_msg = payQueryResult.data.appendRetmsg;
                    //0000 成功 , 5002 交易失败 , 5003 交易初始 , 5004 交易处理中 ,5098 交易部份成功 ,5099 交易未知，请调用查询 
                    if (finRetcode == "0000")
                    {
                        is_success = true;
                        timeOut = false;
                        pollingQuery = false;
                    }
                    else if ((finRetcode == "5003") || (finRetcode == "5004") || (finRetcode == "5099"))
                    {
                        // A pending code keeps the loop going; payQueryResult and return_msg keep
                        // the latest pending response.
                        pollingQuery = true;
                    }
                    else
                    {
                        is_success = false;
                        timeOut = false;
                        pollingQuery = false;
                    }

                    //如果没有超时，就不循环支付查询了
                    if (pollingQuery == false)
                    {
                        LogHelper.WriteDebugLog(typeof(YiShengZhiFuPayManager), "异生支付：完成轮询支付结果的查询.");
                        return is_success;
                    }
                }
                else if (payQueryResult != null && !string.IsNullOrEmpty(payQueryResult.sysRetmsg))
                {
                    // An error response does not end polling. Its message is kept and the loop
                    // sleeps and tries again, so a temporary gateway error can still be followed
                    // by a final code.
                    return_msg = "响应错误: " + payQueryResult.sysRetmsg + ".";
                }
                Thread.Sleep(5 * 1000);
                q_cnt++;
            }

            // Reached only after all attempts: is_success is still false here, and timeOut stays
            // true.
            return is_success;
        }

        /// <summary>
        /// 异生支付 处理查询订单交易结果的线程
        /// </summary>
        /// <param name="threadObject"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadYiShengZhiFuPayQueryMethod(object threadObject)
        {
            // Makes a single query with no polling and reports it through the pay-query delegate.
            // Success is reported only for finRetcode "0000", so a pending payment is reported as
            // "fail".
            bool is_success = false;
            string result_code = "fail";
            string return_msg = "";
            PayQueryInfo payQueryInfo = null;

            YSZFQueryPaymentResult queryPaymentResult = null;

            if (threadObject != null && threadObject.GetType() == typeof(PayQueryInfo))
            {
                payQueryInfo = (PayQueryInfo)threadObject;
            }

            // The guard tests m_out_trade_no, but the query itself uses the fields of
            // m_paymentInfo.
            if (payQueryInfo != null && !string.IsNullOrEmpty(payQueryInfo.m_out_trade_no))
            {
                queryPaymentResult = YiShengZhiFuPaymentAPI.YiShengZhiFuPayQuery(payQueryInfo.m_paymentInfo.m_merchant_no, payQueryInfo.m_paymentInfo.m_terminal_id, payQueryInfo.m_paymentInfo.m_terminal_trace);
                if (queryPaymentResult != null && queryPaymentResult.sysRetcode != null && queryPaymentResult.sysRetcode == "0000" && queryPaymentResult.data != null)
                {
                    string finRetcode = queryPaymentResult.data.finRetcode;
                    return_msg = queryPaymentResult.data.appendRetmsg;
                    //0000 成功 , 5002 交易失败 , 5003 交易初始 , 5004 交易处理中 ,5098 交易部份成功 ,5099 交易未知，请调用查询 
                    if (finRetcode == "0000")
                    {
                        is_success = true;
                        result_code = "success";
                    }
                }
                else if (queryPaymentResult != null && !string.IsNullOrEmpty(queryPaymentResult.sysRetmsg))
                {
                    return_msg = "响应错误: " + queryPaymentResult.sysRetmsg + ".";
                }
            }

            if (delegateOnlinePaymentPayQueryResult != null)
            {
                // Unlike the payment callbacks, this result does not set pay_platform_type or
                // pay_error_code.
                DelegateModel.BarCodePayResult barCodePayQueryResultInfo = new DelegateModel.BarCodePayResult();
                barCodePayQueryResultInfo.is_pay_success = is_success;
                barCodePayQueryResultInfo.result_code = result_code;
                barCodePayQueryResultInfo.return_msg = return_msg;
                
                if (queryPaymentResult != null)
                {
                    //进行查询结果解析
                    ParseQueryPaymentResultInfo(queryPaymentResult, ref barCodePayQueryResultInfo);
                }

                if (payQueryInfo != null)
                {
                    barCodePayQueryResultInfo.zenraren_order_number = payQueryInfo.m_paymentInfo.m_terminal_trace;
                }

                delegateOnlinePaymentPayQueryResult(barCodePayQueryResultInfo);
            }
        }

        /// <summary>
        /// 异生支付 处理获取用户扫码支付的二维码的方法
        /// </summary>
        /// <param name="threadObject"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadYiShengZhiFuUserScanQRCodeToPayMethod(object threadObject)
        {
            // Two callbacks fire in order: first the QR-code result, then, after polling ends, the
            // final payment result through the barcode-pay delegate.
            bool is_success = false;
            string return_msg = "";
            bool isTimeOut = false;
            PaymentInfo barCodePayInfo = null;

            YSZFQueryPaymentResult queryPaymentResult = null;

            YSZFUserScanQRCodeReturnInfo userScanQRCodeReturnInfo = null;

            if (threadObject != null && threadObject.GetType() == typeof(PaymentInfo))
            {
                barCodePayInfo = (PaymentInfo)threadObject;
            }

            if (barCodePayInfo != null)
            {
                userScanQRCodeReturnInfo = YiShengZhiFuPaymentAPI.YiShengZhiFuUserScanQRCodeToPay(barCodePayInfo.m_merchant_no, barCodePayInfo.m_terminal_id, barCodePayInfo.m_terminal_trace, barCodePayInfo.m_total_fee);
                // A QR code is treated as obtained only when the response, its data and
                // data.qrCode are all present; sysRetcode is not checked on this path.
                if (userScanQRCodeReturnInfo != null && userScanQRCodeReturnInfo.data != null && userScanQRCodeReturnInfo.data.qrCode != null)
                {
                    //返回二维码图片字符串，并开始轮询查询结果
                    if (delegateOnlinePaymentUserScanQRCodePayResult != null)
                    {
                        DelegateModel.UserScanQRCodePayResult userScanQRCodePayResultInfo = new DelegateModel.UserScanQRCodePayResult();
                        userScanQRCodePayResultInfo.is_scan_qrcode_success = true;
                        userScanQRCodePayResultInfo.return_qrcode = userScanQRCodeReturnInfo.data.qrCode;
                        userScanQRCodePayResultInfo.return_msg = "获取支付二维码成功.";
                        userScanQRCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                        delegateOnlinePaymentUserScanQRCodePayResult(userScanQRCodePayResultInfo);
                    }

                    //异生支付通过连续查询确认支付成功与否
                    is_success = PollingQueryPaymentResult(barCodePayInfo, out queryPaymentResult, out return_msg, out isTimeOut);
                }
                else
                {
                    // When the response itself is null, return_msg stays empty. When sysRetmsg is
                    // null, the message is just the prefix and the period.
                    if (userScanQRCodeReturnInfo != null)
                    {
                        return_msg = "响应错误: " + userScanQRCodeReturnInfo.sysRetmsg + ".";
                    }

                    if (delegateOnlinePaymentUserScanQRCodePayResult != null)
                    {
                        DelegateModel.UserScanQRCodePayResult userScanQRCodePayResultInfo = new DelegateModel.UserScanQRCodePayResult();
                        userScanQRCodePayResultInfo.is_scan_qrcode_success = false;
                        userScanQRCodePayResultInfo.return_qrcode = "";
                        userScanQRCodePayResultInfo.return_msg = return_msg;
                        userScanQRCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                        delegateOnlinePaymentUserScanQRCodePayResult(userScanQRCodePayResultInfo);
                    }

                }
            }

            // The final result is sent even when the QR code could not be obtained. In that case
            // is_success is false, no query result exists, and only the message and order number
            // are filled.
            if (delegateOnlinePaymentBarCodePayResult != null)
            {
                DelegateModel.BarCodePayResult barCodePayResultInfo = new DelegateModel.BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_YiShengZhiFu;
                barCodePayResultInfo.is_pay_success = is_success;
                barCodePayResultInfo.return_msg = return_msg;
                if (isTimeOut)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }

                if (is_success)
                {
                    barCodePayResultInfo.result_code = "success";
                }
                else
                {
                    barCodePayResultInfo.result_code = "fail";
                }

                if (queryPaymentResult != null)
                {
                    //进行支付查询结果解析
                    ParseQueryPaymentResultInfo(queryPaymentResult, ref barCodePayResultInfo);
                }

                if (barCodePayInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                }

                delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }

        /// <summary>
        /// 异生支付 处理原路退款的方法
        /// </summary>
        /// <param name="threadObject"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadYiShengZhiFuPayRefundMethod(object threadObject)
        {
            // Submits a refund against the original payment. If the gateway reports a pending or
            // unknown state, it polls the refund status, then reports one result through the
            // refund delegate.
            bool is_success = false;
            string result_code = "fail";
            // This default message is reported unchanged when the argument is missing, the
            // response is null, or it has an empty sysRetMsg.
            string return_msg = "支付失败";
            PayRefundInfo payRefundInfo = null;

            YSZFPayRefundReturnInfo payRefundReturn = null;
            YSZFPayRefundReturnInfo queryPaymentRefundResult = null;
            bool isTimeOut = false;
            bool isPaymentQuery = false;

            if (threadObject != null && threadObject.GetType() == typeof(PayRefundInfo))
            {
                payRefundInfo = (PayRefundInfo)threadObject;
            }

            if (payRefundInfo != null)
            {
                // The refund is identified by the original payment's merchant, terminal and trace
                // plus m_out_trade_no, with m_refund_fee as the amount and m_refund_request_no as
                // the refund request number.
                payRefundReturn = YiShengZhiFuPaymentAPI.YiShengZhiFuPayRefund(payRefundInfo.m_paymentInfo.m_merchant_no,
                                                                               payRefundInfo.m_paymentInfo.m_terminal_id,
                                                                               payRefundInfo.m_paymentInfo.m_terminal_trace,
                                                                               payRefundInfo.m_out_trade_no,
                                                                               payRefundInfo.m_refund_fee,
                                                                               payRefundInfo.m_refund_request_no);
                // Refund responses use different field names (sysRetCode, bizData, tradeRetCode),
                // but the same "0000" rule and the same pending codes as payments.
                if (payRefundReturn != null && payRefundReturn.sysRetCode != null && payRefundReturn.sysRetCode == "0000" && payRefundReturn.bizData != null)
                {
                    string tradeRetCode = payRefundReturn.bizData.tradeRetCode;
                    return_msg = payRefundReturn.bizData.tradeRetMsg;

                    if (tradeRetCode == "0000")
                    {
                        isPaymentQuery = false;
                        
                        is_success = true;
                    }
                    else if ((tradeRetCode == "5003") || (tradeRetCode == "5004") || (tradeRetCode == "5099"))
                    {
                        isPaymentQuery = true;

                        is_success = PollingRefundQueryPaymentResult(payRefundInfo, out queryPaymentRefundResult, out return_msg, out isTimeOut);
                    }
                    else
                    {
                        isPaymentQuery = false;

                        is_success = false;
                    }

                    // On success the gateway message is replaced by a fixed success message. On
                    // failure the reported message is tradeRetMsg, or the last poll message if
                    // polling ran.
                    if (is_success)
                    {
                        result_code = "success";
                        return_msg = "交易成功.";
                    }
                    else
                    {
                        result_code = "fail";
                    }
                }
                else if (payRefundReturn != null && !string.IsNullOrEmpty(payRefundReturn.sysRetMsg))
                {
                    return_msg = "响应错误: " + payRefundReturn.sysRetMsg + ".";
                    // As in the barcode payment, the base-class message check decides whether an
                    // error response may hide a completed refund; only a successful poll turns it
                    // into success.
                    if (OnlinePaymentManager.IsPaymentQuery(return_msg))
                    {
                        isPaymentQuery = true;
                        if (PollingRefundQueryPaymentResult(payRefundInfo, out queryPaymentRefundResult, out return_msg, out isTimeOut))
                        {
                            result_code = "success";
                            return_msg = "交易成功.";
                            is_success = true;
                        }
                    }
                }
            }

            if (delegateOnlinePaymentPayRefundResult != null)
            {
                DelegateModel.BarCodePayResult barCodePayRefundResultInfo = new DelegateModel.BarCodePayResult();
                barCodePayRefundResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_YiShengZhiFu;
                barCodePayRefundResultInfo.is_pay_success = is_success;
                barCodePayRefundResultInfo.return_msg = return_msg;
                barCodePayRefundResultInfo.result_code = result_code;
                if (isTimeOut)
                {
                    barCodePayRefundResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }

                // The refund response or the last refund query response is parsed, depending on
                // whether polling ran; both share the same type.
                if (!isPaymentQuery)
                {
                    if (payRefundReturn != null)
                    {
                        //进行查询结果解析
                        ParsePaymentRefundResultInfo(payRefundReturn, ref barCodePayRefundResultInfo);
                    }
                }
                else
                {
                    if (queryPaymentRefundResult != null)
                    {
                        //进行查询结果解析
                        ParsePaymentRefundResultInfo(queryPaymentRefundResult, ref barCodePayRefundResultInfo);
                    }
                }

                if (payRefundInfo != null)
                {
                    barCodePayRefundResultInfo.zenraren_order_number = payRefundInfo.m_paymentInfo.m_terminal_trace;
                }

                delegateOnlinePaymentPayRefundResult(barCodePayRefundResultInfo);
            }
        }

        /// <summary>
        /// 进行处理具体的支付查询返回结果解析
        /// </summary>
        /// <param name="barCodePayResultInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParsePaymentRefundResultInfo(YSZFPayRefundReturnInfo queryPaymentResult, ref DelegateModel.BarCodePayResult barCodePayResultInfo)
        {
            // Needs bizData, and does nothing without it.
            if (queryPaymentResult == null || queryPaymentResult.bizData == null)
            {
                return;
            }

            // pay_type is always set to WeChat here, whatever the payment channel.
            // channel_order_no and terminal_time are not set, and the amount comes from transAmt.
            barCodePayResultInfo.pay_type = PayType.PayType_WeChat;

            barCodePayResultInfo.channel_trade_no = queryPaymentResult.bizData.pcTrace;
            barCodePayResultInfo.pay_platform_no = queryPaymentResult.bizData.outTrace;
            barCodePayResultInfo.total_fee = queryPaymentResult.bizData.transAmt;
        }

        /// <summary>
        /// 异生支付轮询查询支付结果
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool PollingRefundQueryPaymentResult(PayRefundInfo barCodePayInfo, out YSZFPayRefundReturnInfo payQueryResult, out string return_msg, out bool timeOut)
        {
            // Same loop shape, limits and out-value meanings as PollingQueryPaymentResult, applied
            // to the refund query and its tradeRetCode.
            payQueryResult = null;
            return_msg = "";
            bool pollingQuery = true;
            bool is_success = false;
            int q_cnt = 0;
            timeOut = true;

            while (q_cnt < 15)
            {
                // Only the original payment's merchant, terminal and trace are sent; the refund
                // request number is not part of the query.
                payQueryResult = YiShengZhiFuPaymentAPI.YiShengZhiFuPayRefundQuery(barCodePayInfo.m_paymentInfo.m_merchant_no, barCodePayInfo.m_paymentInfo.m_terminal_id, barCodePayInfo.m_paymentInfo.m_terminal_trace);
                if (payQueryResult != null && payQueryResult.sysRetCode != null && payQueryResult.sysRetCode == "0000" && payQueryResult.bizData != null)
                {
                    string tradeRetCode = payQueryResult.bizData.tradeRetCode;
                    return_msg = payQueryResult.bizData.tradeRetMsg;
                    //0000 成功 , 5002 交易失败 , 5003 交易初始 , 5004 交易处理中 ,5098 交易部份成功 ,5099 交易未知，请调用查询 
                    if (tradeRetCode == "0000")
                    {
                        is_success = true;
                        timeOut = false;
                        pollingQuery = false;
                    }
                    else if ((tradeRetCode == "5003") || (tradeRetCode == "5004") || (tradeRetCode == "5099"))
                    {
                        pollingQuery = true;
                    }
                    else
                    {
                        is_success = false;
                        timeOut = false;
                        pollingQuery = false;
                    }

                    //如果没有超时，就不循环支付查询了
                    if (pollingQuery == false)
                    {
                        LogHelper.WriteDebugLog(typeof(YiShengZhiFuPayManager), "异生支付：完成轮询支付结果的查询.");
                        return is_success;
                    }
                }
                else if (payQueryResult != null && !string.IsNullOrEmpty(payQueryResult.sysRetMsg))
                {
                    // An error response is recorded and polling goes on, as in the payment loop.
                    return_msg = "响应错误: " + payQueryResult.sysRetMsg + ".";
                }

                //无论结果如何休眠5秒再查询
                Thread.Sleep(5 * 1000);

                q_cnt++;
            }

            // Reached only after fifteen non-final responses: returns false with timeOut still
            // true, and payQueryResult holds the last response.
            return is_success;
        }
    }
}
