/*
 * Runs the provider's payment flows (barcode charge, order query, refund, and customer-scans-QR
 * payment) as thread entry points. Each takes its request as an untyped thread argument, calls
 * HeZiHaoDaPaymentAPI, and reports through static delegates inherited from OnlinePaymentManager.
 * The barcode and QR flows fall back to PollingQueryHeZiHaoDaPaymentResult when the outcome is not
 * final; it repeats the query every 5 seconds for up to 15 rounds. Three overloads of
 * ParseHeZiHaoDaPaymentResultInfo copy response fields onto one BarCodePayResult shape before a
 * callback. Each callback is raised only when its delegate is set, and the order number is
 * overwritten with the request's terminal trace whenever request info exists.
 */
using System.Threading;
using BelleRa.DelegateModel;
using BelleRa.Model;
using BelleRa.Model.HeZiHaoDa;

namespace BelleRa.HeZiHaoDaPayment
{
    /// <summary>
    /// All members are static, and the result delegates are used without an instance, so one set of
    /// subscribers receives results from every thread that runs these methods.
    /// </summary>
    class HeZiHaoDaPayManager:OnlinePaymentManager
    {
        public static HeZiHaoDaParameterInfo m_HDParameterInfo = new HeZiHaoDaParameterInfo();
        //贺子大条码扣款业务管理线程
        public static void ThreadHeZiHaoDaBarCodePayMethod(object threadObject)
        {
            // These defaults describe a failed, non-timed-out charge with the default error
            // message. They stand when the argument is not a PaymentInfo, so subscribers still get
            // a failure callback.
            bool is_success = false;
            bool is_polling_query_result = false;
            string return_message = ZENRARENMessageConfig.Default_ErrorMessage;
            bool is_timeout = false;
            PaymentInfo payment_info = null;
            // The exact-type comparison rejects null and also subclasses of PaymentInfo. Any such
            // argument leaves payment_info null and skips the API call entirely.
            if (threadObject != null && threadObject.GetType() == typeof(PaymentInfo))
            {
                payment_info = (PaymentInfo)threadObject;
            }
            //1、请求本次扣款
            HDBarcodePayReturnInfo hd_pay_result = null;
            // Filled only by the polling path. The callback reads it instead of hd_pay_result when
            // is_polling_query_result is true.
            HDOrderQueryDataInfo hd_payquery_result = null;
            if (payment_info != null)
            {
                //请求贺子大二维码扣款
                hd_pay_result = HeZiHaoDaPaymentAPI.HeZiHaoDaBarCodePay(payment_info.m_merchant_no,
                    payment_info.m_terminal_id, payment_info.m_access_token,
                    payment_info.m_terminal_trace, payment_info.m_auth_no,
                    payment_info.m_total_fee);
                //根据返回结果做相应处理
                if (hd_pay_result != null && !string.IsNullOrEmpty(hd_pay_result.resultCode) && hd_pay_result.resultCode == HeZiHaoDaResultCode.resultCode_Success_0000)
                {
                    string trade_status = hd_pay_result.tradeStatus;
                    // The provider's errorDesc becomes the callback message even on a successful
                    // charge, so subscribers see whatever text the provider returned.
                    return_message = hd_pay_result.errorDesc;
                    if (trade_status == HeZiHaoDaTradeStatus.tradeStatus_Success_SUCCESS)
                    {//支付成功
                        is_success = true;
                        is_polling_query_result = false;
                    }
                    else if (trade_status == HeZiHaoDaTradeStatus.tradeStatus_Failed_FAIL)
                    {//支付失败
                        is_success = false;
                        is_polling_query_result = false;
                    }
                    else if (trade_status == HeZiHaoDaTradeStatus.tradeStatus_WaitingForPayment_DEALING)
                    {//交易处理中，需要查询支付结果
                        is_polling_query_result = true;
                        // This branch polls with the provider-returned outOrderNo, while the error
                        // branch below polls with the local terminal trace because no usable
                        // response fields exist there.
                        string zenraren_order_number = hd_pay_result.outOrderNo;
                        // The poll replaces return_message, is_timeout and hd_payquery_result
                        // through its out parameters, so the outcome of the first charge response
                        // is discarded.
                        is_success = PollingQueryHeZiHaoDaPaymentResult(payment_info, zenraren_order_number,
                            out hd_payquery_result, out return_message, out is_timeout);
                    }
                    else
                    {//异常

                        // An unrecognised trade status is reported as a plain failure without any
                        // follow-up query.
                        is_success = false;
                        is_polling_query_result = false;
                    }
                }
                else if(hd_pay_result!= null && !string.IsNullOrEmpty(hd_pay_result.errorDesc))//支付异常
                {
                    // The provider detail is appended to the default message between the start and
                    // end markers, for example Default_ErrorMessage + start + errorDesc + end.
                    return_message += ZENRARENMessageConfig.Message_WeChatAndAliDetailStart
                    + hd_pay_result.errorDesc + ZENRARENMessageConfig.Message_WeChatAndAliDetailEnd;
                    // Only when IsPaymentQuery returns true for the combined message does the flow
                    // poll. Otherwise the failure is reported with the provider text and no query
                    // is made.
                    if (IsPaymentQuery(return_message))
                    {//需要查询
                        is_polling_query_result = true;
                        string zenraren_order_number = payment_info.m_terminal_trace;
                        is_success = PollingQueryHeZiHaoDaPaymentResult(payment_info, zenraren_order_number,
                            out hd_payquery_result, out return_message, out is_timeout);
                    }
                }
            }
            //回调函数输出
            if (delegateOnlinePaymentBarCodePayResult != null)
            {
                // The result object is built only when a subscriber exists, so with no subscriber
                // the whole outcome of the charge is dropped.
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_HeZiHaoDa;
                barCodePayResultInfo.is_pay_success = is_success;
                barCodePayResultInfo.return_msg = return_message;
                if (is_timeout)
                {
                    // is_timeout can become true only through polling. The timeout error code is
                    // then sent alongside Pay_SystemError, which tells subscribers the outcome is
                    // still unknown rather than refused.
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }
                //基本响应结果
                if (is_success)
                {
                    barCodePayResultInfo.result_code = PayResultCode.Pay_Success;
                }
                else
                {
                    barCodePayResultInfo.result_code = PayResultCode.Pay_SystemError;
                }
                // The field source follows the path taken: the charge response for direct
                // outcomes, the last query response for polled ones.
                if (!is_polling_query_result)
                {
                    if (hd_pay_result!= null)
                    {
                        ParseHeZiHaoDaPaymentResultInfo(hd_pay_result, ref barCodePayResultInfo);
                    }
                }
                else
                {
                    // A non-empty orderNo is required here, while the overload itself only rejects
                    // a null orderNo.
                    if (hd_payquery_result != null && !string.IsNullOrEmpty(hd_payquery_result.orderNo))
                    {
                        ParseHeZiHaoDaPaymentResultInfo(hd_payquery_result, ref barCodePayResultInfo);
                    }
                }
                if (payment_info != null)
                {
                    // Overrides the outOrderNo the parser copied, so subscribers always match
                    // results by the terminal trace they supplied.
                    barCodePayResultInfo.zenraren_order_number = payment_info.m_terminal_trace;
                }
                delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }
        /// <summary>
        /// Maps a barcode charge response. It recognises one spelling each for WeChat, Alipay and
        /// UnionPay QR.
        /// </summary>
        static private void ParseHeZiHaoDaPaymentResultInfo(HDBarcodePayReturnInfo hdBarCodePayResult,
            ref BarCodePayResult barCodePayResultInfo)
        {
            // With a null orderNo the result is left untouched, so pay_type, amounts and order
            // numbers keep their defaults.
            if (hdBarCodePayResult == null || hdBarCodePayResult.orderNo == null)
            {
                return;
            }
            //1、处理支付类型
            if (!string.IsNullOrEmpty(hdBarCodePayResult.paymentType))
            {
                // A paymentType matching none of the constants leaves pay_type at whatever value
                // it already held.
                if (hdBarCodePayResult.paymentType == HeZiHaoDaPaymentType.paymentType_Weixin_WECHAT)
                {
                    barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                }
                else if (hdBarCodePayResult.paymentType == HeZiHaoDaPaymentType.paymentType_Alipay_ALIPAY)
                {
                    barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                }
                else if (hdBarCodePayResult.paymentType == HeZiHaoDaPaymentType.paymentType_KuaJie_UPAY)
                {
                    barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
                }
            }
            // The remaining fields are copied as is, including null values.
            barCodePayResultInfo.channel_trade_no = hdBarCodePayResult.payChannelOrderNo;
            barCodePayResultInfo.pay_platform_no = hdBarCodePayResult.orderNo;
            barCodePayResultInfo.zenraren_order_number = hdBarCodePayResult.outOrderNo;
            barCodePayResultInfo.total_fee = hdBarCodePayResult.transAmount;
            barCodePayResultInfo.terminal_time = hdBarCodePayResult.tradeTime;
        }
        /// <summary>
        /// Maps a query response. It accepts more paymentType spellings than the barcode overload,
        /// because query responses can name the same channel in several ways.
        /// </summary>
        static private void ParseHeZiHaoDaPaymentResultInfo(HDOrderQueryDataInfo hdPayQueryResult,
            ref BarCodePayResult barCodePayResultInfo)
        {
            if (hdPayQueryResult == null || hdPayQueryResult.orderNo == null)
            {
                return;
            }
            //1、处理支付类型
            if (!string.IsNullOrEmpty(hdPayQueryResult.paymentType))
            {
                // Any of three constants maps to WeChat. Alipay accepts four constants below.
                if (hdPayQueryResult.paymentType == HeZiHaoDaPaymentType.paymentType_Weixin_WECHAT ||
                    hdPayQueryResult.paymentType == HeZiHaoDaPaymentType.paymentType_WEIXIN ||
                    hdPayQueryResult.paymentType == HeZiHaoDaPaymentType.paymentType_WXPAY)
                {
                    barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                }
                else if (hdPayQueryResult.paymentType == HeZiHaoDaPaymentType.paymentType_Alipay_ALIPAY ||
                    hdPayQueryResult.paymentType == HeZiHaoDaPaymentType.paymentType_ALIPAY ||
                    hdPayQueryResult.paymentType == HeZiHaoDaPaymentType.paymentType_ZFBPAY ||
                    hdPayQueryResult.paymentType == HeZiHaoDaPaymentType.paymentType_ZFBRPAY)
                {
                    barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                }
                else if (hdPayQueryResult.paymentType == HeZiHaoDaPaymentType.paymentType_KuaJie_UPAY)
                {
                    barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
                }
            }
            barCodePayResultInfo.channel_trade_no = hdPayQueryResult.payChannelOrderNo;
            barCodePayResultInfo.pay_platform_no = hdPayQueryResult.orderNo;
            barCodePayResultInfo.zenraren_order_number = hdPayQueryResult.outOrderNo;
            barCodePayResultInfo.total_fee = hdPayQueryResult.transAmount;
            barCodePayResultInfo.terminal_time = hdPayQueryResult.tradeTime;
        }
        //解析贺子大退款返回结果
        static private void ParseHeZiHaoDaPaymentResultInfo(HDPayRefundReturnInfo hdPayRefundResult,
            ref BarCodePayResult barCodePayResultInfo)
        {
            // For refunds, the platform refund number becomes pay_platform_no and the original
            // order number goes into zenraren_order_number. The caller overwrites the latter with
            // the terminal trace when refund info is present.
            if (hdPayRefundResult == null || hdPayRefundResult.orderNo == null)
            {
                return;
            }
            barCodePayResultInfo.pay_platform_no = hdPayRefundResult.refundOrderNo;
            barCodePayResultInfo.zenraren_order_number = hdPayRefundResult.orderNo;
            // For refunds total_fee carries the refunded amount, not the original order total.
            barCodePayResultInfo.total_fee = hdPayRefundResult.refundAmount;
            barCodePayResultInfo.terminal_time = hdPayRefundResult.tradeTime;
        }
        //轮询查询贺子大支付结果，最多轮询15次（1次/5秒）
        static public bool PollingQueryHeZiHaoDaPaymentResult(PaymentInfo barCodePayInfo, string out_trade_no,
            out HDOrderQueryDataInfo hdPayQueryResult, out string return_msg, out bool timeOut)
        {
            // Out parameters are assigned before the loop, so they hold values even if no query
            // ever succeeds.
            hdPayQueryResult = null;
            return_msg = ZENRARENMessageConfig.Default_ErrorMessage; ;
            bool is_polling_continue = true;//是否继续循环
            bool is_success = false;//记录支付是否成功，默认失败
            int nPollingCount = 0;
            // A final status (SUCCESS, FAIL or no-order) sets it to false before returning. If all
            // 15 rounds pass, it is set true again after the last round, so callers see true
            // whenever no final status arrived.
            timeOut = true;//表示到了设定时间（但并不能作为交易超时标准---可能是商户查询接口或网络原因导致的），需要查询最终结果
            // The worst case is 15 queries and 15 five-second sleeps, about 75 seconds plus
            // request time, during which the calling thread is blocked.
            while (nPollingCount < 15)
            {
                hdPayQueryResult = HeZiHaoDaPaymentAPI.HeZiHaoDaPayQuery(barCodePayInfo.m_merchant_no,
                    barCodePayInfo.m_terminal_id, barCodePayInfo.m_access_token, out_trade_no);
                // A null response or a non-success result code does not stop the loop. The round
                // is counted and the query is retried after the sleep.
                if (hdPayQueryResult != null && !string.IsNullOrEmpty(hdPayQueryResult.resultCode) && hdPayQueryResult.resultCode ==HeZiHaoDaResultCode.resultCode_Success_0000)
                {
                    string trade_query_status = hdPayQueryResult.tradeStatus;
                    // Each successful response replaces the message, so only the last round's
                    // provider text survives.
                    return_msg = hdPayQueryResult.errorDesc;
                    if (trade_query_status == HeZiHaoDaTradeStatus.tradeStatus_Success_SUCCESS)
                    {
                        is_success = true;
                        is_polling_continue = false;
                        timeOut = false;
                    }
                    else if (trade_query_status == HeZiHaoDaTradeStatus.tradeStatus_Failed_FAIL)
                    {
                        is_success = false;
                        is_polling_continue = false;
                        timeOut = false;
                        // A FAIL status replaces the provider text with the fixed pay-fail
                        // message.
                        return_msg = ZENRARENMessageConfig.Message_PayFail;
                    }
                    else if (trade_query_status == HeZiHaoDaResultCode.resultCode_Success_0000)
                    {
                        is_polling_continue = true;
                    }
                    else if (trade_query_status == HeZiHaoDaTradeStatus.tradeStatus_WaitingForPayment_DEALING)
                    {
                        is_success = false;
                        is_polling_continue = true;
                    }
                    else if (trade_query_status == HeZiHaoDaTradeStatus.tradeStatus_FailedOrderNoExist_FAILED_NOORDER)
                    {
                        // An order the provider cannot find ends polling as a failure without a
                        // timeout, keeping the provider's errorDesc as the message.
                        is_success = false;
                        is_polling_continue = false;
                        timeOut = false;
                    }
                    else
                    {
                        // Any other status keeps polling. If a later final status arrives, the
                        // timeout flag is set again according to that status.
                        is_success = false;
                        is_polling_continue = true;
                        timeOut = false;
                    }
                    if (!is_polling_continue)
                    {
                        return is_success;
                    }
                }
                else if (hdPayQueryResult != null && !string.IsNullOrEmpty(hdPayQueryResult.errorDesc))
                {
                    // Consecutive error responses accumulate. Three failing rounds in a row append
                    // three bracketed details to the same message.
                    return_msg += ZENRARENMessageConfig.Message_WeChatAndAliDetailStart
                    + hdPayQueryResult.errorDesc + ZENRARENMessageConfig.Message_WeChatAndAliDetailEnd;
                }
                // The sleep also follows the fifteenth round, so the method returns about 5
                // seconds after the last query.
                Thread.Sleep(5000);//线程休息
                nPollingCount++;
                if (nPollingCount == 15)
                {
                    timeOut = true;
                }
            }
            // Reached only after 15 rounds without a final status, and is_success becomes true
            // only in the branch that returns early, so this returns false.
            return is_success;
        }
        //贺子大支付查询管理线程
        public static void ThreadHeZiHaoDaPayQueryMethod(object threadObject)
        {
            // Unlike the charge flows, a single query is made here with no polling, and the result
            // code defaults to Pay_SystemError.
            bool is_success = false;
            string stResultCode = PayResultCode.Pay_SystemError;
            string return_msg = ZENRARENMessageConfig.Default_ErrorMessage;
            PayQueryInfo hd_paymentQueryInfo = null;
            if (threadObject != null && threadObject.GetType() == typeof(PayQueryInfo))
            {
                hd_paymentQueryInfo = (PayQueryInfo)threadObject;
            }
            //1、请求本次支付查询
            HDOrderQueryDataInfo hdQueryResult = null;
            // A query needs a non-empty m_out_trade_no. The merchant credentials come from the
            // nested m_paymentInfo.
            if (hd_paymentQueryInfo != null && !string.IsNullOrEmpty(hd_paymentQueryInfo.m_out_trade_no))
            {
                hdQueryResult = HeZiHaoDaPaymentAPI.HeZiHaoDaPayQuery(hd_paymentQueryInfo.m_paymentInfo.m_merchant_no,
                    hd_paymentQueryInfo.m_paymentInfo.m_terminal_id, hd_paymentQueryInfo.m_paymentInfo.m_access_token,
                    hd_paymentQueryInfo.m_out_trade_no);
                //根据返回结果做相应处理
                if (hdQueryResult != null && !string.IsNullOrEmpty(hdQueryResult.resultCode) && hdQueryResult.resultCode == HeZiHaoDaResultCode.resultCode_Success_0000)
                {
                    string trade_status = hdQueryResult.tradeStatus;
                    return_msg = hdQueryResult.errorDesc;
                    // Only SUCCESS counts as success. DEALING, FAIL and every other status are
                    // reported as Pay_SystemError with the provider's text.
                    if (trade_status == HeZiHaoDaTradeStatus.tradeStatus_Success_SUCCESS)//支付成功
                    {
                        is_success = true;
                        stResultCode = PayResultCode.Pay_Success;
                    }
                }
                else if (hdQueryResult != null && !string.IsNullOrEmpty(hdQueryResult.errorDesc))//支付异常
                {
                    return_msg += ZENRARENMessageConfig.Message_WeChatAndAliDetailStart
                    + hdQueryResult.errorDesc + ZENRARENMessageConfig.Message_WeChatAndAliDetailEnd;
                }
            }
            //回调函数输出
            if (delegateOnlinePaymentPayQueryResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.is_pay_success = is_success;
                barCodePayResultInfo.result_code = stResultCode;
                barCodePayResultInfo.return_msg = return_msg;
                if (hdQueryResult != null)
                {
                    // Parsed whenever a response object exists. The overload itself skips
                    // responses whose orderNo is null.
                    ParseHeZiHaoDaPaymentResultInfo(hdQueryResult, ref barCodePayResultInfo);
                }
                if (hd_paymentQueryInfo != null && hd_paymentQueryInfo.m_paymentInfo != null)
                {
                    // Replaces the provider's outOrderNo, so query results are matched by the
                    // terminal trace of the original payment.
                    barCodePayResultInfo.zenraren_order_number = hd_paymentQueryInfo.m_paymentInfo.m_terminal_trace;
                }
                delegateOnlinePaymentPayQueryResult(barCodePayResultInfo);
            }
        }
        //贺子大退款管理
        public static void ThreadHeZiHaoDaPayRefundMethod(object threadObject)
        {
            bool is_success = false;
            string stResultCode = PayResultCode.Pay_SystemError;
            // The refund flow starts from its own refund-specific error message, not the general
            // default.
            string return_msg = ZENRARENMessageConfig.ErrorMessage_PayRefundSystemWrong;
            PayRefundInfo hd_payRefundInfo = null;
            if (threadObject != null && threadObject.GetType() == typeof(PayRefundInfo))
            {
                hd_payRefundInfo = (PayRefundInfo)threadObject;
            }
            //1、请求本次退款处理
            HDPayRefundReturnInfo hdPayRefundResult = null;
            if (hd_payRefundInfo != null)
            {
                // The original order number, the refund fee and the refund request number are
                // passed so the provider can link the refund to the order.
                hdPayRefundResult = HeZiHaoDaPaymentAPI.HeZiHaoDaPayRefund(hd_payRefundInfo.m_paymentInfo.m_merchant_no,
                    hd_payRefundInfo.m_paymentInfo.m_terminal_id, hd_payRefundInfo.m_paymentInfo.m_access_token,
                    hd_payRefundInfo.m_out_trade_no, hd_payRefundInfo.m_refund_fee, hd_payRefundInfo.m_refund_request_no);
                //根据返回结果做相应处理
                if (hdPayRefundResult != null && !string.IsNullOrEmpty(hdPayRefundResult.resultCode) && hdPayRefundResult.resultCode == HeZiHaoDaResultCode.resultCode_Success_0000)
                {
                    string trade_status = hdPayRefundResult.tradeStatus;
                    return_msg = hdPayRefundResult.errorDesc;
                    if (trade_status == HeZiHaoDaTradeStatus.tradeStatus_Success_SUCCESS)//退款成功
                    {
                        stResultCode = PayResultCode.Pay_Success;
                        // On success the provider text is replaced by the fixed refund-success
                        // message.
                        return_msg = ZENRARENMessageConfig.Message_RefundSuccess;
                        is_success = true;
                    }
                    else
                    {
                        // Any non-SUCCESS status, including one still in progress, is reported as
                        // a system error with the provider's text and no follow-up query.
                        stResultCode = PayResultCode.Pay_SystemError;
                        is_success = false;
                    }
                }
                else if (hdPayRefundResult != null && !string.IsNullOrEmpty(hdPayRefundResult.errorDesc))//支付异常
                {
                    return_msg += ZENRARENMessageConfig.Message_WeChatAndAliDetailStart
                    + hdPayRefundResult.errorDesc + ZENRARENMessageConfig.Message_WeChatAndAliDetailEnd;
                }
            }
            //回调函数输出
            if (delegateOnlinePaymentPayRefundResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_HeZiHaoDa;
                barCodePayResultInfo.is_pay_success = is_success;
                barCodePayResultInfo.return_msg = return_msg;
                barCodePayResultInfo.result_code = stResultCode;
                if (hdPayRefundResult != null)
                {
                    // pay_platform_no receives the provider's refund number, not the original
                    // payment number.
                    ParseHeZiHaoDaPaymentResultInfo(hdPayRefundResult, ref barCodePayResultInfo);
                }
                if (hd_payRefundInfo != null && hd_payRefundInfo.m_paymentInfo != null)
                {
                    // This replaces the order number the refund parser copied whenever the request
                    // carries payment info.
                    barCodePayResultInfo.zenraren_order_number = hd_payRefundInfo.m_paymentInfo.m_terminal_trace;
                }
                delegateOnlinePaymentPayRefundResult(barCodePayResultInfo);
            }
        }
        /// <summary>
        /// Requests a QR code for the customer to scan and reports it through the QR delegate. It
        /// then polls by terminal trace and reports the final outcome through the barcode-pay
        /// delegate, so that delegate's subscribers receive results from both flows.
        /// </summary>
        public static void ThreadHeZiHaoDaUserScanQRCodeToPayMethod(object threadObject)
        {
            bool is_success = false;
            string return_msg = ZENRARENMessageConfig.Default_ErrorMessage;
            bool is_polling_query_result = false;
            bool is_timeout = false;
            PaymentInfo payment_info = null;
            if (threadObject != null && threadObject.GetType() == typeof(PaymentInfo))
            {
                payment_info = (PaymentInfo)threadObject;
            }
            //1、请求本次扣款
            HDUserScanQRCodeReturnInfo hdUserScanQRCodePayResult = null;
            HDOrderQueryDataInfo hdPayQueryResult = null;
            if (payment_info != null)
            {
                //请求贺子大二维码扣款
                hdUserScanQRCodePayResult = HeZiHaoDaPaymentAPI.HeZiHaoDaUserScanQRCodeToPay(
                    payment_info.m_merchant_no, payment_info.m_terminal_id,
                    payment_info.m_access_token, payment_info.m_terminal_trace, payment_info.m_total_fee);
                //根据返回结果做相应处理
                if (hdUserScanQRCodePayResult != null && !string.IsNullOrEmpty(hdUserScanQRCodePayResult.resultCode)
                    && hdUserScanQRCodePayResult.resultCode == HeZiHaoDaResultCode.resultCode_Success_0000)
                {
                    string result_code = hdUserScanQRCodePayResult.resultCode;
                    return_msg = hdUserScanQRCodePayResult.errorDesc;//本次支付请求的构造成功
                    if (result_code == HeZiHaoDaResultCode.resultCode_Success_0000)
                    {//只是表明构造支付请求成功
                        //扫码付获取二维码成功的处理
                        if (delegateOnlinePaymentUserScanQRCodePayResult != null)
                        {
                            UserScanQRCodePayResult userpay_result = new UserScanQRCodePayResult();
                            userpay_result.is_scan_qrcode_success = true;
                            // The QR content is passed on as received, for the subscriber to
                            // display to the customer.
                            userpay_result.return_qrcode = hdUserScanQRCodePayResult.qrCode;
                            userpay_result.return_msg = ZENRARENMessageConfig.Message_GetQRCodeSuccess;
                            userpay_result.zenraren_order_number = payment_info.m_terminal_trace;
                            delegateOnlinePaymentUserScanQRCodePayResult(userpay_result);
                        }
                        // The same terminal trace sent with the QR request is used as the query
                        // key. Polling blocks this thread for up to about 75 seconds while the
                        // customer scans.
                        is_success = PollingQueryHeZiHaoDaPaymentResult(payment_info,
                            payment_info.m_terminal_trace, out hdPayQueryResult, out return_msg, out is_timeout);
                    }
                    else
                    {//只是表明构造支付请求失败
                        if (delegateOnlinePaymentUserScanQRCodePayResult != null)
                        {
                            UserScanQRCodePayResult userpay_result = new UserScanQRCodePayResult();
                            userpay_result.is_scan_qrcode_success = false;
                            userpay_result.return_qrcode = "";
                            userpay_result.return_msg = ZENRARENMessageConfig.Message_GetQRCodeFail;
                            userpay_result.zenraren_order_number = payment_info.m_terminal_trace;
                            delegateOnlinePaymentUserScanQRCodePayResult(userpay_result);
                        }
                    }
                }
                else//构造二维码请求请求没有返回二维码
                {
                    if (hdUserScanQRCodePayResult != null && !string.IsNullOrEmpty(hdUserScanQRCodePayResult.errorDesc))
                    {
                        // The failure message starts with the QR-fail text, followed by the
                        // provider detail and the detail end marker.
                        return_msg = ZENRARENMessageConfig.Message_GetQRCodeFail
                            + hdUserScanQRCodePayResult.errorDesc + ZENRARENMessageConfig.Message_WeChatAndAliDetailEnd;
                    }
                    // The QR delegate is notified of failure even when the response was null, in
                    // which case the message stays the default error.
                    if (delegateOnlinePaymentUserScanQRCodePayResult != null)
                    {
                        UserScanQRCodePayResult userpay_result = new UserScanQRCodePayResult();
                        userpay_result.is_scan_qrcode_success = false;
                        userpay_result.return_qrcode = "";
                        userpay_result.return_msg = return_msg;
                        userpay_result.zenraren_order_number = payment_info.m_terminal_trace;
                        delegateOnlinePaymentUserScanQRCodePayResult(userpay_result);
                    }
                }
            }
            //回调函数输出
            if (delegateOnlinePaymentBarCodePayResult != null)
            {
                // The final callback fires even when the QR code was never issued, reporting
                // failure with no timeout flag.
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_HeZiHaoDa;
                barCodePayResultInfo.is_pay_success = is_success;
                barCodePayResultInfo.return_msg = return_msg;
                if (is_timeout)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }
                //基本响应结果
                if (is_success)
                {
                    barCodePayResultInfo.result_code = PayResultCode.Pay_Success;
                }
                else
                {
                    barCodePayResultInfo.result_code = PayResultCode.Pay_SystemError;
                }
                // There is no path flag here: fields are taken from the last query response
                // whenever polling produced one.
                if (hdPayQueryResult != null)
                {
                    ParseHeZiHaoDaPaymentResultInfo(hdPayQueryResult, ref barCodePayResultInfo);
                }
                if (payment_info != null)
                {
                    barCodePayResultInfo.zenraren_order_number = payment_info.m_terminal_trace;
                }
                delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }
    }
}
