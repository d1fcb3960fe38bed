/*
 * Runs payment operations against one provider on worker threads: terminal activation, bar-code
 * payment, customer-scanned QR payment, a single payment query and refunds. Each thread entry
 * point takes one untyped argument, checks its exact runtime type, calls the provider API, and
 * reports the outcome through a static delegate inherited from OnlinePaymentManager; when no
 * delegate is set, no result is reported. When a pay or refund response is neither final success
 * ("00") nor final failure ("02"), the code falls back to PollingQueryPaymentResult.
 * ParsePaymentResultInfo and ParsePaymentRefundResultInfo copy response fields into the shared
 * BarCodePayResult shape.
 */
using System;
using QuaviNex.Log;
using BelleRa.DelegateModel;
using BelleRa.Model;
using BelleRa.Model.ShouQianBa;
using BelleRa.Model.YiXinZhiFu;
using BelleRa.YiXinZhiFuPayment;

namespace BelleRa.YiXinZhiFuPayment
{
    //执行翼支付操作
    class YiXinZhiFuPayManager : OnlinePaymentManager
    {
        #region 翼支付
        /// <summary>
        /// Shared by every thread in the process. Activation reads its appid, code, device_id and
        /// vendor_key, so these must be filled in before ThreadYiXinZhiFuPayActivate runs.
        /// </summary>
        public static YXZFServiceProviderInfo m_YXZFServiceProviderInfo = new YXZFServiceProviderInfo();//翼支付服务商信息
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ThreadYiXinZhiFuPayActivate()
        {
            // Created before the API call so the delegate receives an object even when the call
            // returns null; in that case all three fields keep their defaults.
            SQBTerminalInfo terminalInfo = new SQBTerminalInfo();
            // The response arrives as a Newtonsoft JObject. The three keys below are read from its
            // top level.
            Newtonsoft.Json.Linq.JObject resultObj = YiXinZhiFuPaymentAPI.activate(m_YXZFServiceProviderInfo.appid, m_YXZFServiceProviderInfo.code, m_YXZFServiceProviderInfo.device_id, m_YXZFServiceProviderInfo.vendor_key);
            if (resultObj != null)
            {
                //terminal_sn,terminal_key
                terminalInfo.terminal_sn = (string)resultObj.GetValue("terminal_sn");
                terminalInfo.terminal_key = (string)resultObj.GetValue("terminal_key");
                // GetValue returns null for a missing key, and casting a null token to string
                // gives null. An error-only response therefore yields null sn and key with a
                // message set, and a success yields the reverse.
                terminalInfo.errorMsg = (string)resultObj.GetValue("error_message");
            }
            // The terminal info is delivered only through this callback; the method itself returns
            // nothing.
            if (delegateOnlinePaymentYiXinZhiFuPayActivateResult != null)
            {
                delegateOnlinePaymentYiXinZhiFuPayActivateResult(terminalInfo);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ThreadYiXinZhiFuBarCodePayMethod(object threadObject)
        {
            bool isPaySuccess = false;
            bool isOrderEnd = false;
            string return_msg = "";
            bool isTimeOut = false;
            PaymentInfo barCodePayInfo = null;
            YXZFBarCodePayReturnInfo queryPaymentResult = null;//查询支付订单结果
            YXZFBarCodePayReturnInfo payResult = null;//支付结果
            // The check compares exact types, so a subclass of PaymentInfo is treated like null.
            // Nothing is sent, but a FAIL result is still reported below.
            if (threadObject != null && threadObject.GetType() == typeof(PaymentInfo))
            {
                barCodePayInfo = (PaymentInfo)threadObject;
            }
            if (barCodePayInfo != null)
            {
                payResult = YiXinZhiFuPaymentAPI.YiXinZhiFuBarCodePay(barCodePayInfo.m_merchant_no, barCodePayInfo.m_terminal_id, barCodePayInfo.m_terminal_trace, barCodePayInfo.m_auth_no, barCodePayInfo.m_total_fee);
                // result "1" means the request itself was answered; the payment state is then
                // taken from order_status.
                if (payResult != null && payResult.result != null && payResult.result == "1")
                {
                    return_msg = payResult.order_message;
                    // isOrderEnd does not mean the order is finished. It chooses which response is
                    // parsed at the end: false parses payResult, true parses the polled query
                    // result.
                    switch (payResult.order_status)
                    {
                        case "00"://成功状态
                            isOrderEnd = false;
                            {
                                isPaySuccess = true;
                            }
                            break;
                        case "02"://失败状态
                            isOrderEnd = false;
                            {
                                isPaySuccess = false;
                            }
                            break;
                        // Any status other than "00" and "02" counts as undecided. Polling then
                        // sets success, message and timeout, and replaces the pay response's
                        // order_message in return_msg.
                        default:
                            {
                                isOrderEnd = true;
                                {
                                    isPaySuccess = PollingQueryPaymentResult(barCodePayInfo, out queryPaymentResult, out return_msg, out isTimeOut);
                                }
                            }
                            break;
                    }
                }
                else if (payResult != null && !String.IsNullOrEmpty(payResult.error))
                {
                    // When the response carries an error, the message is built first and then
                    // passed to IsPaymentQuery, which decides whether the order state must be
                    // confirmed by polling.
                    return_msg = "获取支付宝支付信息失败:" + payResult.error + "。请稍候重试！";
                    if (IsPaymentQuery(return_msg))//支付查询：查询订单信息
                    {
                        isOrderEnd = true;
                        {
                            isPaySuccess = PollingQueryPaymentResult(barCodePayInfo, out queryPaymentResult, out return_msg, out isTimeOut);
                        }
                    }
                }
            }
            if (delegateOnlinePaymentBarCodePayResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_YiXinZhiFu;
                barCodePayResultInfo.is_pay_success = isPaySuccess;
                barCodePayResultInfo.return_msg = return_msg;
                // Only polling can set isTimeOut. It stays true when all 15 queries end without
                // "00" or "02".
                if (isTimeOut)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }
                if (isPaySuccess)
                {
                    barCodePayResultInfo.result_code = "SUCCESS";
                }
                else
                {
                    barCodePayResultInfo.result_code = "FAIL";
                }
                // When payResult was answered with a final status, its fields describe the order.
                // Otherwise only a non-null query result is parsed, and the reported object keeps
                // just the flags and message.
                if (!isOrderEnd)
                {
                    if (payResult != null)
                    {
                        ParsePaymentResultInfo(payResult, ref barCodePayResultInfo);
                    }
                }
                else if (queryPaymentResult != null)
                {
                    ParsePaymentResultInfo(queryPaymentResult, ref barCodePayResultInfo);
                }
                if (barCodePayInfo != null)
                {
                    // The terminal trace sent with the pay request is echoed back, so the receiver
                    // can match this result to its own order.
                    barCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                }
                delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ParsePaymentResultInfo(YXZFBarCodePayReturnInfo queryPaymentResult, ref BarCodePayResult barCodePayResultInfo)
        {
            if (queryPaymentResult == null)
            {
                return;
            }
            // Only "00" and "01" are mapped. Any other payway leaves pay_type at whatever value
            // the result object already had.
            switch (queryPaymentResult.payway)
            {
                case "00":
                    barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                    break;
                case "01":
                    barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                    break;
            }
            // sn and sn2 are copied without checks, so a query response with empty fields gives
            // empty channel numbers.
            barCodePayResultInfo.channel_order_no = queryPaymentResult.sn;//微信或支付宝订单号
            barCodePayResultInfo.channel_trade_no = queryPaymentResult.sn2;
            barCodePayResultInfo.merchant_no = queryPaymentResult.terminal_sn;//商户号     
            barCodePayResultInfo.pay_platform_no = queryPaymentResult.client_sn;//终端号
            barCodePayResultInfo.total_fee = queryPaymentResult.total_amount;//交易金额           
            barCodePayResultInfo.terminal_time = queryPaymentResult.channel_finish_time;//终端交易时间
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool PollingQueryPaymentResult(PaymentInfo barCodePayInfo, out YXZFBarCodePayReturnInfo payQueryResult,  out string return_msg, out bool timeOut)
        {
            payQueryResult = null;
            return_msg = "";
            bool bCallQueryAgain = true;
            bool bRevoke = false;
            int nQueryCount = 0;
            // Starts as true and is cleared only by a final status. Reaching the end of the loop
            // therefore reports a timeout.
            timeOut = true;
            // 15 attempts with a 5000 ms pause after each non-final attempt. A response that never
            // settles, such as "01" every time, takes at least 75 seconds and returns false with
            // timeOut true.
            for (nQueryCount = 0; nQueryCount < 15; nQueryCount++)
            {
                payQueryResult = YiXinZhiFuPaymentAPI.YiXinZhiFuPayQuery(barCodePayInfo.m_merchant_no, barCodePayInfo.m_terminal_id, barCodePayInfo.m_terminal_trace);
                if (payQueryResult != null && payQueryResult.result != null && payQueryResult.result == "1")
                {
                    return_msg = payQueryResult.order_message;
                    switch (payQueryResult.order_status)
                    {
                        // A paid order ends the loop at once with true. bRevoke is the value
                        // returned to the caller.
                        case "00"://成功
                            {                               
                                bRevoke = true;
                                timeOut = false;
                                bCallQueryAgain = false;
                            }
                            break;
                        // A failed order also ends the loop at once, but returns false with no
                        // timeout.
                        case "02"://失败
                            {
                                bRevoke = false;
                                timeOut = false;
                                bCallQueryAgain = false;                                
                            }
                            break;
                        default:
                            bCallQueryAgain = true;//需要再次查询，直到查询到成功或者失败后停止，或者查询超时
                            break;                          
                    }
                    if (!bCallQueryAgain)
                    {
                        LogHelper.WriteDebugLog(typeof(YiXinZhiFuPayManager), "******查询成功，查询信息：");
                        return bRevoke;
                    }
                }
                else if (payQueryResult != null && !String.IsNullOrEmpty(payQueryResult.error))
                {
                    return_msg = "获取支付宝支付信息失败:" + payQueryResult.error + "。请稍候重试！";
                }
                // This pause also runs after a null response and after the last attempt, before
                // the method returns.
                System.Threading.Thread.Sleep(5000);
            }
            return bRevoke;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ThreadYiXinZhiFuPayQueryMethod(object threadObject)
        {
            bool bOrderPaySuccess = false;
            string result_code = "FAIL";
            string return_msg = "";
            PayQueryInfo payQueryInfo = null;
            YXZFBarCodePayReturnInfo payQueryResult = null;
            if (threadObject != null && threadObject.GetType() == typeof(PayQueryInfo))
            {
                payQueryInfo = (PayQueryInfo)threadObject;
            }
            // An empty m_out_trade_no skips the request entirely. The query itself, however, uses
            // the merchant, terminal and trace from m_paymentInfo, not m_out_trade_no.
            if (payQueryInfo != null && !string.IsNullOrEmpty(payQueryInfo.m_out_trade_no))
            {
                payQueryResult = YiXinZhiFuPaymentAPI.YiXinZhiFuPayQuery(payQueryInfo.m_paymentInfo.m_merchant_no, payQueryInfo.m_paymentInfo.m_terminal_id, payQueryInfo.m_paymentInfo.m_terminal_trace);
                if (payQueryResult != null && payQueryResult.result != null && payQueryResult.result == "1")
                {
                    return_msg = payQueryResult.order_message;
                    switch (payQueryResult.order_status)
                    {
                        // Every other order_status, including pending ones, keeps the initial FAIL
                        // and false values.
                        case "00"://成功
                            bOrderPaySuccess = true;
                            result_code = "SUCCESS";
                            break;
                    }
                }
                else if (payQueryResult != null && !String.IsNullOrEmpty(payQueryResult.error))
                {
                    return_msg = "获取支付宝支付信息失败:" + payQueryResult.error + "。请稍候重试！";
                }
            }

            if (OnlinePaymentManager.delegateOnlinePaymentPayQueryResult != null)
            {
               BarCodePayResult barCodePayResultInfo = new BarCodePayResult();            
                barCodePayResultInfo.is_pay_success = bOrderPaySuccess;
                barCodePayResultInfo.result_code = result_code;
                barCodePayResultInfo.return_msg = return_msg;
                // Even a non-success response is parsed, so channel numbers and amount reach the
                // caller whenever a response exists.
                if (payQueryResult != null)
                {
                    ParsePaymentResultInfo(payQueryResult, ref barCodePayResultInfo);
                }
                if (payQueryInfo != null && payQueryInfo.m_paymentInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = payQueryInfo.m_paymentInfo.m_terminal_trace;
                }
                OnlinePaymentManager.delegateOnlinePaymentPayQueryResult(barCodePayResultInfo);
            }            
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ThreadYiXinZhiFuUserScanQRCodeToPayMethod(object threadObject)
        {
            bool isPaySuccess = false;
            string return_msg = "";
            bool isTimeOut = false;
            PaymentInfo barCodePayInfo = null;
            YXZFBarCodePayReturnInfo queryPaymentResult = null;//查询支付订单结果
            YXZFUserScanQRCodeReturnInfo userScanQRCodeToPayResult = null;//发送网络请求得到的用户扫描二维码信息
            if (threadObject != null && threadObject.GetType() == typeof(PaymentInfo))
            {
                barCodePayInfo = (PaymentInfo)threadObject;
            }
            if (barCodePayInfo != null)
            {
                userScanQRCodeToPayResult = YiXinZhiFuPaymentAPI.YiXinZhiFuUserScanQRCodeToPay(barCodePayInfo.m_merchant_no, barCodePayInfo.m_terminal_id, barCodePayInfo.m_terminal_trace,barCodePayInfo.m_total_fee);
                if (userScanQRCodeToPayResult != null && userScanQRCodeToPayResult.result != null && userScanQRCodeToPayResult.result == "1")
                {
                    // The QR URL is sent out before polling starts, so the customer can scan while
                    // this thread waits for the payment to settle.
                    if (OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult != null)
                    {
                        UserScanQRCodePayResult userScanQRCodePayResult = new UserScanQRCodePayResult();
                        userScanQRCodePayResult.is_scan_qrcode_success = true;
                        userScanQRCodePayResult.return_qrcode = userScanQRCodeToPayResult.qrurl;
                        userScanQRCodePayResult.return_msg = "请用户扫描二维码进行支付";
                        userScanQRCodePayResult.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                        OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult(userScanQRCodePayResult);
                    }
                    // Polling begins right after the QR is issued. A customer who does not pay
                    // within about 75 seconds produces FAIL with the timeout code.
                    isPaySuccess = PollingQueryPaymentResult(barCodePayInfo, out queryPaymentResult, out return_msg, out isTimeOut);
                }
                else
                {
                    // With a null response, return_msg stays empty, yet a failed QR result and a
                    // FAIL payment result are both still reported.
                    if (userScanQRCodeToPayResult != null)
                    {
                        return_msg = "获取支付宝支付信息失败:" + userScanQRCodeToPayResult.error + "。请稍候重试！";
                    }
                    if (OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult != null)
                    {
                        UserScanQRCodePayResult userScanQRCodePayResult = new UserScanQRCodePayResult();
                        userScanQRCodePayResult.is_scan_qrcode_success = false;
                        userScanQRCodePayResult.return_qrcode = "";
                        userScanQRCodePayResult.return_msg = return_msg;
                        userScanQRCodePayResult.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                        OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult(userScanQRCodePayResult);
                    }
                }
            }
            if (OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_YiXinZhiFu;
                barCodePayResultInfo.is_pay_success = isPaySuccess;
                barCodePayResultInfo.return_msg = return_msg;
                if (isTimeOut)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }
                if (isPaySuccess)
                {
                    barCodePayResultInfo.result_code = "SUCCESS";
                }
                else
                {
                    barCodePayResultInfo.result_code = "FAIL";
                }
                // Only the polled query response is parsed. The QR response has a different type
                // and carries no order fields for the final result.
                if (queryPaymentResult != null)
                {
                    ParsePaymentResultInfo(queryPaymentResult, ref barCodePayResultInfo);
                }
                if (barCodePayInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                }
                OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ThreadYiXinZhiFuPayRefundMethod(object threadObject)
        {
            bool isPaySuccess = false;
            string result_code = "FAIL";
            string return_msg = "";
            PayRefundInfo payRefundInfo = null;
            YXZFPayRefundReturnInfo payRefundResult = null;//退款结果
            YXZFBarCodePayReturnInfo queryPaymentResult = null;//查询支付订单结果
            bool bIsTimeOut = false;
            bool isOrderEnd = false;
            if (threadObject != null && threadObject.GetType() == typeof(PayRefundInfo))
            {
                payRefundInfo = (PayRefundInfo)threadObject;
            }
            if (payRefundInfo != null)
            {
                // The refund targets the original payment's merchant, terminal and trace, and also
                // sends m_out_trade_no and the refund amount from the refund info.
                payRefundResult = YiXinZhiFuPaymentAPI.YiXinZhiFuPayRefund(payRefundInfo.m_paymentInfo.m_merchant_no, payRefundInfo.m_paymentInfo.m_terminal_id, payRefundInfo.m_paymentInfo.m_terminal_trace,payRefundInfo.m_out_trade_no,payRefundInfo.m_refund_fee);
                if (payRefundResult != null && payRefundResult.result != null && payRefundResult.result == "1")
                {
                    return_msg = payRefundResult.order_message;
                    // Only a "00" from the refund response sets this flag. The polled query below
                    // never does.
                    bool isRefundSuccess = false;
                    switch (payRefundResult.order_status)
                    {
                        case "00"://成功状态
                            isRefundSuccess = true;
                            isOrderEnd = false;
                            break;
                        case "02"://失败状态
                            isRefundSuccess = false;
                            isOrderEnd = false;
                            break;
                        default:
                            {
                                isOrderEnd = true;
                                // A pending refund polls the original payment order for its
                                // details only; a "00" there (paid) does not confirm the refund.
                                PollingQueryPaymentResult(payRefundInfo.m_paymentInfo, out queryPaymentResult, out return_msg, out bIsTimeOut);
                            }
                            break;
                    }
                    // After polling, return_msg holds the query's message instead of the refund
                    // response's message, while result_code remains FAIL.
                    if (isRefundSuccess)
                    {
                        result_code = "SUCCESS";
                        return_msg = "退款成功";
                        isPaySuccess = true;
                    }
                    else
                    {
                        result_code = "FAIL";
                        isPaySuccess = false;
                    }
                }
                else if (payRefundResult != null && !String.IsNullOrEmpty(payRefundResult.error))
                {
                    return_msg = "获取支付宝支付信息失败:" + payRefundResult.error + "。请稍候重试！";
                    // In the error path, result_code keeps its initial FAIL whether or not polling
                    // runs.
                    if (IsPaymentQuery(return_msg))//支付查询：查询订单信息
                    {
                        isOrderEnd = true;
                        PollingQueryPaymentResult(payRefundInfo.m_paymentInfo, out queryPaymentResult, out return_msg, out bIsTimeOut);
                    }
                }
            }
            if (OnlinePaymentManager.delegateOnlinePaymentPayRefundResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_YiXinZhiFu;
                barCodePayResultInfo.is_pay_success = isPaySuccess;
                barCodePayResultInfo.return_msg = return_msg;
                barCodePayResultInfo.result_code = result_code;
                // A final refund status is described by the refund response. The polled and error
                // paths use the payment query response, whose total_amount is the payment amount
                // rather than the refund amount.
                if (!isOrderEnd)
                {
                    if (payRefundResult != null)
                    {
                        ParsePaymentRefundResultInfo(payRefundResult, ref barCodePayResultInfo);
                    }
                }
                else
                {
                    if (queryPaymentResult != null)
                    {
                        ParsePaymentResultInfo(queryPaymentResult, ref barCodePayResultInfo);
                    }
                }
                if (payRefundInfo != null && payRefundInfo.m_paymentInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = payRefundInfo.m_paymentInfo.m_terminal_trace;
                }
                OnlinePaymentManager.delegateOnlinePaymentPayRefundResult(barCodePayResultInfo);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ParsePaymentRefundResultInfo(YXZFPayRefundReturnInfo queryPaymentResult, ref BarCodePayResult barCodePayResultInfo)
        {
            if (queryPaymentResult == null)
            {
                return;
            }
            barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
            barCodePayResultInfo.channel_trade_no = queryPaymentResult.sn;
            barCodePayResultInfo.merchant_no = queryPaymentResult.terminal_sn;//商户号
            barCodePayResultInfo.pay_platform_no = queryPaymentResult.client_sn;//终端号
            barCodePayResultInfo.total_fee = queryPaymentResult.refund_amount;//将退款金额放在交易金额中
        }
        #endregion
    }
}
