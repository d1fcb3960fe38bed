/*
 * Runs payment flows against the YiBaoPaymentAPI calls on worker threads: bar-code payment,
 * user-scans-QR payment, a single status query, and refund. Each thread method receives its
 * request as an Object and unpacks it only when the runtime type matches exactly. It then makes
 * the first API call and, when the outcome is still pending or the failure text passes
 * OnlinePaymentManager.IsPaymentQuery, hands off to a polling helper that queries up to 15 times,
 * 5 seconds apart. The outcome is packed into a BarCodePayResult by one of the Parse helpers and
 * passed to the matching static delegate on OnlinePaymentManager, if one is set.
 */
using System;
using QuaviNex.Log;
using BelleRa.DelegateModel;
using BelleRa.Model;
using BelleRa.Model.YiBao;

namespace BelleRa.YiBaoPayment
{
    /// <summary>
    /// Holds only static methods and no fields. The handlers it reports to are
    /// OnlinePaymentManager's static delegates, read at the moment a result is ready.
    /// </summary>
    class YiBaoPayManager : OnlinePaymentManager
    {
        /// <summary>
        /// 易宝条码支付线程方法
        /// </summary>
        /// <param name="threadObject"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ThreadYiBaoBarCodePayMethod(Object threadObject)
        {
            bool is_pay_success = false;
            // Chooses which response fills the channel fields of the result: false uses the
            // bar-code payment response, true uses the last response from polling.
            bool is_query_success = false;
            String return_msg = "";
            // Stays false unless polling ran and ended without any final status.
            Boolean timeOut = false;
            PaymentInfo barCodePayInfo = null;
            YBBarCodePayReturnInfo barCodePayResultInfo = null;
            YBQueryPaymentResult payQueryResult = null;


            // Exact type match, so null or a subclass of PaymentInfo leaves barCodePayInfo null.
            // The API call is then skipped, but a failure with an empty message is still reported
            // below.
            if (threadObject != null && threadObject.GetType() == typeof(PaymentInfo))
            {
                barCodePayInfo = (PaymentInfo)threadObject;
            }

            if (barCodePayInfo != null) /** 请求条码支付 **/
            {
                // Sends the payment once. The terminal trace is the key that polling later queries
                // by, and it is copied into the reported result.
                barCodePayResultInfo = YiBaoPaymentAPI.YiBaoBarCodePay(barCodePayInfo.m_merchant_no,barCodePayInfo.m_terminal_id,barCodePayInfo.m_access_token, barCodePayInfo.m_terminal_trace, barCodePayInfo.m_auth_no, barCodePayInfo.m_total_fee,barCodePayInfo.m_subject);

                // The status field is read only when the code is P000000. Any other code, or a
                // null response, goes to the message branch or keeps the failure defaults.
                if (barCodePayResultInfo != null && barCodePayResultInfo.code == "P000000") //条码支付接口返回正确
                {
                    return_msg = barCodePayResultInfo.message;
                    switch (barCodePayResultInfo.status)
                    {
                        case "SUCCESS": //支付成功
                            is_query_success = false;
                            is_pay_success = true;
                            break;
                        case "FAILURE":  //支付失败
                            is_query_success = false;
                            is_pay_success = false;
                            break;
                        // PAYING and UNKNOW both defer to polling. return_msg is replaced by the
                        // polling out value, so the message from the payment response is dropped.
                        case "PAYING":   //支付中
                        case "UNKNOW":   //支付结果未知
                            is_query_success = true;
                            is_pay_success = PollingQueryPaymentResult(barCodePayInfo,out payQueryResult, out return_msg, out timeOut);
                            break;
                        // Unrecognised status strings count as a failure without polling, and the
                        // payment response itself is parsed into the result.
                        default:
                            is_query_success = false;
                            is_pay_success = false;
                            break;
                    }
                }
                else if (barCodePayResultInfo != null && !String.IsNullOrEmpty(barCodePayResultInfo.message))
                {
                    // IsPaymentQuery tests this prefixed text, not the raw service message.
                    return_msg = "支付失败(" + barCodePayResultInfo.message + ")";
                    // When IsPaymentQuery accepts the text, polling decides success. Otherwise
                    // both flags stay false, and the failed payment response is parsed into the
                    // result.
                    if (OnlinePaymentManager.IsPaymentQuery(return_msg))
                    {
                        is_query_success = true;

                        is_pay_success = PollingQueryPaymentResult(barCodePayInfo,out payQueryResult, out return_msg, out timeOut);
                    }
                }
            }

            // With no handler attached nothing is reported, but the API calls and polling above
            // have already run.
            if (OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult != null)
            {
                BarCodePayResult barCodePayResultInfo1 = new BarCodePayResult();
                barCodePayResultInfo1.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_YiBao;

                barCodePayResultInfo1.is_pay_success = is_pay_success;

                barCodePayResultInfo1.return_msg = return_msg;

                // A timeout is flagged only after polling used all 15 queries without a final
                // status. A plain failure leaves pay_error_code at its default.
                if (timeOut == true)
                {
                    barCodePayResultInfo1.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }

                // result_code depends only on is_pay_success: 000000 when paid, 999999 for every
                // other outcome, including timeout.
                if (is_pay_success == true)
                {
                    barCodePayResultInfo1.result_code = "000000"; //支付成功
                }
                else
                {
                    barCodePayResultInfo1.result_code = "999999"; //支付未知错误
                }

                // When the chosen source response is null, the channel fields keep their defaults.
                // A null bar-code response means the request never got an answer.
                if (is_query_success == false)
                {
                    if (barCodePayResultInfo != null)
                    {
                        ParsePaymentResultInfo(barCodePayResultInfo, ref barCodePayResultInfo1,barCodePayInfo.m_terminal_trace);
                    }
                }
                else
                {
                    if (payQueryResult!=null)
                    {
                        ParseQueryPaymentResultInfo(payQueryResult,ref barCodePayResultInfo1,barCodePayInfo.m_terminal_trace);
                    }
                }

                // Set after parsing, so it holds the terminal trace whichever branch ran. It is
                // left unset when the thread argument was not a PaymentInfo.
                if(barCodePayInfo!=null)
                    barCodePayResultInfo1.zenraren_order_number = barCodePayInfo.m_terminal_trace;

                // Invoked synchronously on this worker thread.
                OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo1);
            }
        }


        /// <summary>
        /// 条码支付结果转换
        /// </summary>
        /// <param name="queryPaymentResult"></param>
        /// <param name="barCodePayResultInfo"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void ParsePaymentResultInfo(YBBarCodePayReturnInfo queryPaymentResult, ref BarCodePayResult barCodePayResultInfo,string zenraren_order_number)
        {
            // A null response leaves every field of the result untouched.
            if(queryPaymentResult == null)
            {
                return;
            }
            // payBank values not listed leave pay_type at whatever it already held. WECHAT and
            // WXPAYSDK both give PayType_WeChat.
            switch (queryPaymentResult.payBank)
            {
                case "ALIPAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                    break;
                case "WECHAT":
                case "WXPAYSDK":
                    barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                    break;
                case "UPOP":
                    barCodePayResultInfo.pay_type = PayType.PayType_UNION;
                    break;
                case "CCBPAYSDK":
                    barCodePayResultInfo.pay_type = PayType.PayType_ICBC;
                    break;
            }
            // channelTrxId goes into channel_order_no and uniqueOrderNo into channel_trade_no. The
            // query variant fills channel_order_no from channelOrderId instead.
            barCodePayResultInfo.channel_order_no = queryPaymentResult.channelTrxId;
            barCodePayResultInfo.channel_trade_no = queryPaymentResult.uniqueOrderNo;
            // pay_platform_no comes from the caller's order number, not from any field of the
            // response.
            barCodePayResultInfo.pay_platform_no = zenraren_order_number;
            barCodePayResultInfo.total_fee = queryPaymentResult.orderAmount;
            barCodePayResultInfo.terminal_time = queryPaymentResult.paySuccessTime;
        }

        /// <summary>
        /// 查询支付结果转换
        /// </summary>
        /// <param name="queryPaymentResult"></param>
        /// <param name="barCodePayResultInfo"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void ParseQueryPaymentResultInfo(YBQueryPaymentResult queryPaymentResult, ref BarCodePayResult barCodePayResultInfo, string zenraren_order_number)
        {
            if (queryPaymentResult == null)
            {
                return;
            }
            // Matches on the channel field rather than payBank. CCBPAY and CCBPAYSDK both give
            // PayType_DCPAY, and unlisted values leave pay_type unchanged.
            switch (queryPaymentResult.channel)
            {
                case "UNIONPAYSCAN":
                    barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
                    break;
                case "ALIPAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                    break;
                case "WECHAT":
                    barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                    break;
                case "UPOP":
                    barCodePayResultInfo.pay_type = PayType.PayType_UNION;
                    break;
                case "CCBPAY":
                    barCodePayResultInfo.pay_type = PayType.PayType_DCPAY;
                    break;
                case "CCBPAYSDK":
                    barCodePayResultInfo.pay_type = PayType.PayType_DCPAY;
                    break;
            }
            barCodePayResultInfo.channel_order_no = queryPaymentResult.channelOrderId;
            barCodePayResultInfo.channel_trade_no = queryPaymentResult.uniqueOrderNo;
            barCodePayResultInfo.pay_platform_no = zenraren_order_number;
            barCodePayResultInfo.total_fee = queryPaymentResult.orderAmount;
            // terminal_time comes from paySuccessDate here, against paySuccessTime in the bar-code
            // response mapping.
            barCodePayResultInfo.terminal_time = queryPaymentResult.paySuccessDate;
        }

        /// <summary>
        /// 轮询查询支付结果
        /// </summary>
        /// <param name="barCodePayInfo"></param>
        /// <param name="payQueryResult"></param>
        /// <param name="return_msg"></param>
        /// <param name="timeOut"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool PollingQueryPaymentResult(PaymentInfo barCodePayInfo, out YBQueryPaymentResult payQueryResult, out String return_msg, out Boolean timeOut)
        {
            // The out parameters are assigned first, since C# requires this before any return
            // path.
            payQueryResult = null;
            return_msg = "";
            Boolean is_continue_query = true;
            Boolean is_success = false;
            // timeOut starts true and is cleared only when a final status arrives, so running out
            // of attempts reports a timeout.
            timeOut = true;

            //轮询15次
            for (int i = 0; i < 15; i++)
            {
                // Each pass queries by merchant number and terminal trace. With 15 passes and a 5
                // s sleep after every pass that does not finish, giving up takes 15 × 5 = 75 s of
                // sleep plus the time of the queries.
                payQueryResult = YiBaoPaymentAPI.YiBaoPayQuery(barCodePayInfo.m_merchant_no, barCodePayInfo.m_terminal_trace);   //查询支付结果

                // A null response, or a code other than P000000, counts as no answer and the loop
                // carries on.
                if (payQueryResult != null && payQueryResult.code == "P000000") //支付结果查询接口返回正确
                {
                    return_msg = payQueryResult.message;
                    switch (payQueryResult.status)
                    {
                        case "SUCCESS": //支付成功
                            is_success = true;
                            timeOut = false;
                            is_continue_query = false;
                            break;
                        // WAIT_PAY ends polling as a failure, the same as FAILURE and REVERSAL,
                        // instead of waiting further.
                        case "WAIT_PAY":  //等待支付
                        case "FAILURE":  //支付失败
                        case "REVERSAL":  //支付已撤销
                            is_success = false;
                            timeOut = false;
                            is_continue_query = false;
                            break;
                        case "PAYING":  //支付中
                            is_continue_query = true;
                            break;
                        // Any other status string keeps polling, the same as PAYING.
                        default:
                            is_continue_query = true;
                            break;
                    }
                    //支付完成
                    if (is_continue_query == false)
                    {
                        LogHelper.WriteDebugLog(typeof(YiBaoPayManager), "支付完成");
                        // A final status returns at once, without the sleep.
                        return is_success;
                    }
                }
                else if (payQueryResult != null && !String.IsNullOrEmpty(payQueryResult.message))
                {
                    // An error response overwrites return_msg with the prefixed message, but
                    // polling continues; a later valid response replaces that message.
                    return_msg = "支付失败(" + payQueryResult.message + ")";
                }
                // The sleep also runs after the 15th pass, so a timeout returns 5 s after the last
                // query.
                System.Threading.Thread.Sleep(5 * 1000); //等待5秒后查询
            }

            // Reached only when no final status arrived. is_success is still false, timeOut is
            // true, and payQueryResult holds the last response or null.
            return is_success;
        }


        /// <summary>
        /// 易宝支付查询线程方法
        /// </summary>
        /// <param name="threadObject"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ThreadYiBaoPayQueryMethod(Object threadObject)
        {
            bool is_pay_success = false;
            // Stays 999999 unless the query reports SUCCESS.
            string resultCode = "999999";
            String return_msg = "";
           
            PayQueryInfo payQueryInfo = null;
            YBQueryPaymentResult payQueryResult = null;


            if (threadObject != null && threadObject.GetType() == typeof(PayQueryInfo))
            {
                payQueryInfo = (PayQueryInfo)threadObject;
            }

            // Needs a non-empty m_out_trade_no to proceed, but the query itself is keyed by the
            // merchant number and terminal trace held in m_paymentInfo.
            if (payQueryInfo != null && !String.IsNullOrEmpty(payQueryInfo.m_out_trade_no)) /** 请求支付结果查询 **/
            {
                // A single query with no polling, so a payment still in progress is reported as
                // not paid.
                payQueryResult = YiBaoPaymentAPI.YiBaoPayQuery(payQueryInfo.m_paymentInfo.m_merchant_no, payQueryInfo.m_paymentInfo.m_terminal_trace);

                // The code field is not checked here, unlike in the polling helper. The message is
                // taken as it is, and only status SUCCESS counts as paid.
                if (payQueryResult != null) 
                {
                    return_msg = payQueryResult.message;
                    switch (payQueryResult.status)
                    {
                        case "SUCCESS": //支付成功
                            is_pay_success = true;
                            resultCode = "000000";
                            break;
                    }
                }
            }
            
            if (OnlinePaymentManager.delegateOnlinePaymentPayQueryResult != null)
            {
                BarCodePayResult payQueryResultInfo = new BarCodePayResult();

                payQueryResultInfo.is_pay_success = is_pay_success;

                payQueryResultInfo.result_code = resultCode;

                payQueryResultInfo.return_msg = return_msg;
                // Channel fields are parsed from any non-null response, including one whose status
                // is not SUCCESS.
                if (payQueryResult != null)
                {
                    ParseQueryPaymentResultInfo(payQueryResult,ref payQueryResultInfo, payQueryInfo.m_paymentInfo.m_terminal_trace);
                }

                if (payQueryInfo != null)
                    payQueryResultInfo.zenraren_order_number = payQueryInfo.m_paymentInfo.m_terminal_trace;

                // Reported through the pay-query delegate, not the bar-code payment delegate.
                OnlinePaymentManager.delegateOnlinePaymentPayQueryResult(payQueryResultInfo);
            }
        }



        /// <summary>
        /// 易宝扫描二维码支付线程方法
        /// </summary>
        /// <param name="threadObject"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ThreadYiBaoUserScanQRCodeToPayMethod(Object threadObject)
        {
            bool is_pay_success = false;
            string return_msg="";
            bool timeOut = false;
            PaymentInfo payInfo = null;
            YBQueryPaymentResult payQueryResult = null;
            YBUserScanQRCodeReturnInfo scanQRCodeResult = null;

            if (threadObject != null && threadObject.GetType() == typeof(PaymentInfo))
            {
                payInfo = (PaymentInfo)threadObject;
            }

            if (payInfo != null) /** 请求扫描二维码支付 **/
            {
                // Asks for a QR code for the amount, keyed by the terminal trace that polling
                // later queries by. No subject is sent.
                scanQRCodeResult = YiBaoPaymentAPI.YiBaoUserScanQRCodeToPay(payInfo.m_merchant_no, payInfo.m_terminal_id, payInfo.m_access_token, payInfo.m_terminal_trace, payInfo.m_total_fee);

                // A non-empty qrCodeUrl is the only test of success. The response code is not
                // consulted.
                if ( scanQRCodeResult!=null && !String.IsNullOrEmpty(scanQRCodeResult.qrCodeUrl)) //扫描二维码成功
                {
                    // The QR code goes to the scan delegate before polling starts, so that handler
                    // receives it while this thread is still waiting for the payment.
                    if (OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult != null)
                    {
                        UserScanQRCodePayResult userScanQRCodePayResultInfo = new UserScanQRCodePayResult();

                        userScanQRCodePayResultInfo.is_scan_qrcode_success = true;

                        userScanQRCodePayResultInfo.return_qrcode = scanQRCodeResult.qrCodeUrl;

                        userScanQRCodePayResultInfo.return_msg = "扫描二维码成功";

                        userScanQRCodePayResultInfo.zenraren_order_number = payInfo.m_terminal_trace;

                        OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult(userScanQRCodePayResultInfo);
                    }

                    // Polling sets is_pay_success, return_msg and timeOut. It blocks this thread
                    // for up to about 75 s.
                    is_pay_success=PollingQueryPaymentResult(payInfo,out payQueryResult, out return_msg, out timeOut);
                }
                else
                {
                    // On failure, return_msg becomes the response message in parentheses, or stays
                    // empty when there was no response.
                    if(scanQRCodeResult!=null)
                        return_msg = "(" + scanQRCodeResult.message + ")";

                    if (OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult != null)
                    {
                        UserScanQRCodePayResult userScanQRCodePayResultInfo = new UserScanQRCodePayResult();

                        userScanQRCodePayResultInfo.is_scan_qrcode_success = false;

                        userScanQRCodePayResultInfo.return_qrcode = "";

                        userScanQRCodePayResultInfo.return_msg = return_msg;

                        userScanQRCodePayResultInfo.zenraren_order_number = payInfo.m_terminal_trace;

                        OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult(userScanQRCodePayResultInfo);
                    }
                }
            }

            // Every path ends with a payment result through the bar-code delegate, including a
            // failed QR request, which reports is_pay_success false.
            if (OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult != null)
            {
                BarCodePayResult barCodePayResultInfo1 = new BarCodePayResult();
                barCodePayResultInfo1.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_YiBao;

                barCodePayResultInfo1.is_pay_success = is_pay_success;

                barCodePayResultInfo1.return_msg = return_msg;

                if (timeOut == true)
                {
                    barCodePayResultInfo1.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }

                if (is_pay_success == true)
                {
                    barCodePayResultInfo1.result_code = "000000"; //支付成功
                }
                else
                {
                    barCodePayResultInfo1.result_code = "999999"; //支付未知错误

                    // When this block runs and the payment did not succeed, any non-null QR
                    // response leads to YiBaoPayCancel with its uniqueOrderNo. This covers a
                    // failed QR request, a polling failure and a timeout. The cancel's return
                    // value is ignored, and it runs before the result is reported.
                    if(scanQRCodeResult != null)
                    YiBaoPaymentAPI.YiBaoPayCancel(payInfo.m_merchant_no, payInfo.m_terminal_trace, scanQRCodeResult.uniqueOrderNo);

                }

                // Filled only when polling produced a response, so pay_type and the channel fields
                // come from the last query.
                if (payQueryResult != null)
                {
                    ParseQueryPaymentResultInfo(payQueryResult,ref barCodePayResultInfo1,payInfo.m_terminal_trace);
                }

                if (payInfo != null)
                    barCodePayResultInfo1.zenraren_order_number = payInfo.m_terminal_trace;

                OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo1);
            }
        }


        /// <summary>
        /// 易宝支付退款线程方法
        /// </summary>
        /// <param name="threadObject"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ThreadYiBaoPayRefundMethod(Object threadObject)
        {
            bool is_pay_success = false;
            string resultCode = "999999";
            String return_msg = "";
           
            PayRefundInfo refundInfo = null;
            YBPayRefundReturnInfo payRefundResult = null; //退款返回结果
            YBPayRefundQueryInfo refundQueryResult = null; //退款查询
            Boolean timeOut = false;
            // Chooses which response fills the result: false uses the refund response, true uses
            // the refund query response.
            Boolean is_refund_query = false;

            if (threadObject != null && threadObject.GetType() == typeof(PayRefundInfo))
            {
                refundInfo = (PayRefundInfo)threadObject;
            }

            if (refundInfo != null) /** 请求退款 **/
            {
                // Sends one refund request for m_refund_fee against the original trade, identified
                // by terminal trace and m_out_trade_no, under the refund request number.
                payRefundResult = YiBaoPaymentAPI.YiBaoPayRefund(refundInfo.m_paymentInfo.m_merchant_no, refundInfo.m_paymentInfo.m_terminal_id, refundInfo.m_paymentInfo.m_access_token,refundInfo.m_paymentInfo.m_terminal_trace,refundInfo.m_out_trade_no,refundInfo.m_refund_fee,refundInfo.m_refund_request_no);

                if (payRefundResult != null && payRefundResult.code == "P000000") //退款结果查询接口返回正确
                {
                    return_msg = payRefundResult.message;
                    Boolean is_refund_success = false;
                    switch (payRefundResult.status)
                    {
                        case "SUCCESS": //退款成功
                            is_refund_success = true;
                            is_refund_query = true;
                            break;
                        // PAYING means the refund is still processing, so the outcome is left to
                        // refund polling.
                        case "PAYING": //处理中
                            is_refund_query = true;
                            is_refund_success = PollingRefundQueryPaymentResult(refundInfo, out refundQueryResult, out return_msg, out timeOut);
                            break;
                        // Any other status fails without polling. The refund response itself is
                        // then parsed into the result.
                        default:
                            is_refund_success = false;
                            is_refund_query = false;
                            break;
                    }

                    // On success return_msg is replaced by a fixed success text. On failure it
                    // keeps the response message or the polling message.
                    if (is_refund_success)
                    {
                        resultCode = "000000";
                        return_msg = "退款成功";
                        is_pay_success = true;
                    }
                    else
                    {
                        resultCode = "999999";
                        is_pay_success = false;
                    }
                }
                else if (payRefundResult != null && !string.IsNullOrEmpty(payRefundResult.message))
                {
                    // The prefixed text is what IsPaymentQuery inspects to decide whether polling
                    // is worth trying.
                    return_msg = "支付失败(" + payRefundResult.message + ")";
                    if (OnlinePaymentManager.IsPaymentQuery(return_msg) == true)
                    {
                        is_refund_query = true;

                        // If polling fails or times out, resultCode stays 999999 and return_msg
                        // holds the polling message.
                        if (PollingRefundQueryPaymentResult(refundInfo, out refundQueryResult, out return_msg, out timeOut))
                        {
                            resultCode = "000000";
                            return_msg = "退款成功";
                            is_pay_success = true;
                        }
                    }
                }
            }

            if (OnlinePaymentManager.delegateOnlinePaymentPayRefundResult != null)
            {
                BarCodePayResult refundResult = new BarCodePayResult();
                refundResult.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_YiBao;
                refundResult.is_pay_success = is_pay_success;
                refundResult.return_msg = return_msg;
                refundResult.result_code = resultCode;
                // Set only when refund polling ran all 15 queries without a final status.
                if (timeOut)
                {
                    refundResult.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }
                // Neither parse helper sets pay_type. It is copied from the request's m_pay_type,
                // and only when a parse step ran.
                if (is_refund_query == false)
                {
                    if (payRefundResult != null)
                    {
                        ParsePaymentRefundResultInfo(payRefundResult, ref refundResult, refundInfo.m_paymentInfo.m_terminal_trace);
                        refundResult.pay_type = refundInfo.m_pay_type;
                    }
                }
                else if (refundQueryResult != null)
                {
                    ParsePaymentRefundResultQueryInfo(refundQueryResult, ref refundResult, refundInfo.m_paymentInfo.m_terminal_trace);
                    refundResult.pay_type = refundInfo.m_pay_type;
                }

                // Left unset when the thread argument was not a PayRefundInfo.
                if (refundInfo != null)
                    refundResult.zenraren_order_number = refundInfo.m_paymentInfo.m_terminal_trace;

                // Reported through the refund delegate.
                OnlinePaymentManager.delegateOnlinePaymentPayRefundResult(refundResult);
            }
        }

        /// <summary>
        /// 条码支付退款结果转换
        /// </summary>
        /// <param name="queryPaymentResult"></param>
        /// <param name="barCodePayResultInfo"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void ParsePaymentRefundResultInfo(YBPayRefundReturnInfo queryPaymentResult, ref BarCodePayResult barCodePayResultInfo, string zenraren_order_number)
        {
            if (queryPaymentResult == null)
            {
                return;
            }
            // uniqueRefundNo goes into channel_order_no and refundRequestId into channel_trade_no.
            // total_fee carries the refunded amount, not the original order amount.
            barCodePayResultInfo.channel_order_no = queryPaymentResult.uniqueRefundNo;
            barCodePayResultInfo.channel_trade_no = queryPaymentResult.refundRequestId;
            barCodePayResultInfo.pay_platform_no = zenraren_order_number;
            barCodePayResultInfo.total_fee = queryPaymentResult.refundAmount;
            // terminal_time comes from refundCsFinishDate. The query variant uses
            // refundSuccessDate instead; the other fields map the same way.
            barCodePayResultInfo.terminal_time = queryPaymentResult.refundCsFinishDate;
        }

        /// <summary>
        /// 条码支付退款查询支付结果转换
        /// </summary>
        /// <param name="queryPaymentResult"></param>
        /// <param name="barCodePayResultInfo"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void ParsePaymentRefundResultQueryInfo(YBPayRefundQueryInfo queryPaymentResult, ref BarCodePayResult barCodePayResultInfo, string zenraren_order_number)
        {
            if (queryPaymentResult == null)
            {
                return;
            }
            barCodePayResultInfo.channel_order_no = queryPaymentResult.uniqueRefundNo;
            barCodePayResultInfo.channel_trade_no = queryPaymentResult.refundRequestId;
            barCodePayResultInfo.pay_platform_no = zenraren_order_number;
            barCodePayResultInfo.total_fee = queryPaymentResult.refundAmount;
            barCodePayResultInfo.terminal_time = queryPaymentResult.refundSuccessDate;
        }


        /// <summary>
        /// 轮询查询退款支付结果
        /// </summary>
        /// <param name="barCodePayInfo"></param>
        /// <param name="payQueryResult"></param>
        /// <param name="return_msg"></param>
        /// <param name="timeOut"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool PollingRefundQueryPaymentResult(PayRefundInfo barCodePayInfo, out YBPayRefundQueryInfo payQueryResult, out String return_msg, out Boolean timeOut)
        {
            // Same structure as PollingQueryPaymentResult, but it calls the refund query API and
            // uses its own set of statuses.
            payQueryResult = null;
            return_msg = "";
            Boolean is_continue_query = true;
            Boolean is_success = false;
            // As in payment polling, only a final status clears the timeout flag.
            timeOut = true;

            //轮询15次
            for (int i = 0; i < 15; i++)
            {
                // Queried by merchant number, the original trade number and the terminal trace,
                // with no refund request number.
                payQueryResult = YiBaoPaymentAPI.YiBaoPayRefundQuery(barCodePayInfo.m_paymentInfo.m_merchant_no, barCodePayInfo.m_out_trade_no,barCodePayInfo.m_paymentInfo.m_terminal_trace);   //查询支付结果

                if (payQueryResult != null && payQueryResult.code == "P000000") //支付结果查询接口返回正确
                {
                    // return_msg takes failReason for every valid response, SUCCESS included.
                    // Callers replace it with their own text on success.
                    return_msg = payQueryResult.failReason;
                    switch (payQueryResult.status)
                    {
                        case "SUCCESS": //支付成功
                            is_success = true;
                            timeOut = false;
                            is_continue_query = false;
                            break;
                        // FAILREFUND and FAILURE are the only failure statuses that stop polling.
                        case "FAILREFUND":  //支付失败
                        case "FAILURE":  //支付失败
                            is_success = false;
                            timeOut = false;
                            is_continue_query = false;
                            break;
                        // Every other status, including an unknown one, keeps polling.
                        default:
                            is_continue_query = true;
                            break;
                    }
                    //支付完成
                    if (is_continue_query == false)
                    {
                        LogHelper.WriteDebugLog(typeof(YiBaoPayManager), "支付完成");
                        return is_success;
                    }
                }
                else if (payQueryResult != null && !String.IsNullOrEmpty(payQueryResult.message))
                {
                    // An error response sets the prefixed message, but polling continues until a
                    // final status or the 15th pass.
                    return_msg = "支付失败(" + payQueryResult.message + ")";
                }
                // Runs after every unfinished pass, the 15th included, which adds 5 s before a
                // timeout returns.
                System.Threading.Thread.Sleep(5 * 1000); //等待5秒后查询
            }

            // Reached only on timeout: false is returned, timeOut is true, and payQueryResult
            // holds the last response or null.
            return is_success;
        }
    }
}
