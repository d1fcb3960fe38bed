/*
 * Runs the AiShouYin side of the online payment manager as thread bodies for plugin activation,
 * barcode payment, payment query, customer-scans-QR payment and refund. Each thread method
 * receives its request as an untyped object and makes one AiShouYinPaymentAPI call. When the reply
 * shows a pending or unknown state, the method falls into a polling loop that queries again up to
 * 15 times with 5-second pauses. The outcome is packed into a DelegateModel result, whose details
 * the Parse helpers fill from either the first reply or the last poll reply. That result is handed
 * to a static result delegate such as delegateOnlinePaymentBarCodePayResult, but only when that
 * delegate is set.
 */
using System;
using BelleRa.Model.AiShouYin;
using BelleRa.Model;
using QuaviNex.Log;
using BelleRa.AiShouYinPayment;
using System.Threading;
using QuaviNex.Common;
using System.Runtime.CompilerServices;

namespace BelleRa.AiShouYinPayment
{
    partial class AiShouYinPayManager : OnlinePaymentManager
    {
        //终端密钥CDkey
        public static string m_cdkey = "";

        #region 当前线程为艾收银激活服务
        /// <summary>
        /// 当前线程为艾收银激活服务
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadAiShouYinPayActivate()
        {
            // Asks the service to activate the plugin with the terminal key in the static m_cdkey,
            // which every call of this method reads.
            ASYPluginActive payPlug = AiShouYinPaymentAPI.AiShouYinPluginActive(m_cdkey);

            // A null reply, or one with no data, counts as not activated, and the fallback call
            // below uses the same key. Neither reply is kept or returned, so this method reports
            // nothing about the outcome.
            if (payPlug == null || payPlug.data == null)
            {
                payPlug = AiShouYinPaymentAPI.AiShouYinPlugin(m_cdkey);
            }
        }
        #endregion

        #region 当前线程为艾收银扫码支付服务
        /// <summary>
        /// 当前线程为艾收银扫码支付服务
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadAiShouYinBarCodePayMethod(Object threadObject)
        {
            // success, isPayQuery, return_msg and timeOut collect the outcome across the branches
            // below. They are read only when the result is built at the end.
            bool success = false;
            bool isPayQuery = false;
            string return_msg = "";
            bool timeOut = false;

            PaymentInfo barCodePayInfo = null;
            ASYBarCodePayReturnInfo barCodePayReturnInfo = null;
            ASYQueryPaymentResult queryPaymentResult = null;
            // GetType equality accepts an exact PaymentInfo only, not a subclass. Anything else
            // leaves barCodePayInfo null, so no request is sent, but a failure result with an
            // empty message is still reported.
            if (threadObject != null && threadObject.GetType() == typeof(PaymentInfo))
            {
                barCodePayInfo = (PaymentInfo)threadObject;
            }

            //执行订单支付操作
            if (barCodePayInfo != null)
            {
                // Sends the barcode payment with the trace number, the code in m_auth_no, the
                // amount and the subject. The trace number is later the key for polling and the
                // order number reported back.
                barCodePayReturnInfo = AiShouYinPaymentAPI.AiShouYinBarCodePay(barCodePayInfo.m_merchant_no,
                    barCodePayInfo.m_terminal_id, barCodePayInfo.m_access_token,
                    barCodePayInfo.m_terminal_trace, barCodePayInfo.m_auth_no,
                    barCodePayInfo.m_total_fee, barCodePayInfo.m_subject);

                // Only a reply with the success code and a Data body is judged by orderState. A
                // null reply skips both branches and ends as a failure with an empty message.
                if (barCodePayReturnInfo != null && barCodePayReturnInfo.code == SHOW_API_STATUS_SUCCESS && barCodePayReturnInfo.Data != null)
                {
                    //如果状态是待支付，表示发起子单状态未知，需要调用查询子单的状态
                    if (barCodePayReturnInfo.Data.orderState == STATE_TO_PAY
                        || barCodePayReturnInfo.Data.orderState == STATE_TO_UNKNOWN)
                    {
                        // isPayQuery marks that the result details must come from the poll reply,
                        // not the order reply. PollingQueryPaymentResult sets return_msg as an out
                        // value, so its message is the one reported.
                        isPayQuery = true;
                        return_msg = barCodePayReturnInfo.Data.errMsg;
                        success = PollingQueryPaymentResult(barCodePayInfo, out queryPaymentResult, out return_msg, out timeOut);
                    }

                    //如果状态是已支付，则表示交易成功
                    else if (barCodePayReturnInfo.Data.orderState == STATE_PAY_SUCCESS)
                    {
                        // Paid at once, so there is no polling, and the order reply itself
                        // supplies the details through ParsePaymentResultInfo.
                        success = true;
                        return_msg = barCodePayReturnInfo.Data.errMsg;
                    }
                    //已撤销，已退款，已失效，已进入退款状态均表示交易失败
                    else if (barCodePayReturnInfo.Data.orderState == STATE_PAY_REVOKED
                        || barCodePayReturnInfo.Data.orderState == STATE_PAY_REFUNDED
                        || barCodePayReturnInfo.Data.orderState == STATE_PAY_DISABLE
                        || barCodePayReturnInfo.Data.orderState == STATE_PAY_IN_REFUND)
                    {
                        // A revoked, refunded, disabled or in-refund order ends as a failure
                        // without polling, and the reply's errMsg is passed back.
                        isPayQuery = false;
                        success = false;
                        return_msg = barCodePayReturnInfo.Data.errMsg;
                    }
                    //如果都不符合上面的情况，反馈交易失败
                    else
                    {
                        // Any other orderState is also a failure, so a state value not listed here
                        // is never reported as paid.
                        isPayQuery = false;
                        success = false;
                        return_msg = barCodePayReturnInfo.Data.errMsg;
                    }
                }

                else if (barCodePayReturnInfo != null
                    && !string.IsNullOrEmpty(barCodePayReturnInfo.msg))
                {
                    // Without a success code, the service's msg is wrapped in a message asking for
                    // the payment to be started again. IsPaymentQuery then inspects that built
                    // text, and when it returns true the order is polled as if its state were
                    // unknown.
                    return_msg = "返回的错误信息：" + barCodePayReturnInfo.msg + "，需要重新发起支付请求！";
                    if (IsPaymentQuery(return_msg) == true)
                    {
                        isPayQuery = true;
                        success = PollingQueryPaymentResult(barCodePayInfo, out queryPaymentResult, out return_msg, out timeOut);
                    }
                }
            }

            //反馈支付结果
            if (delegateOnlinePaymentBarCodePayResult != null)
            {
                // The result is built only when a listener is attached. With no delegate the whole
                // outcome, including a finished poll, is dropped.
                DelegateModel.BarCodePayResult barCodePayResultInfo = new DelegateModel.BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_AiShouYin;
                barCodePayResultInfo.is_pay_success = success;
                barCodePayResultInfo.return_msg = return_msg;
                if (timeOut == true)
                {
                    // timeOut is true only after polling ran all 15 rounds without reaching a
                    // final state. This error code therefore separates "still pending" from a
                    // definite failure.
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }

                // result_code mirrors is_pay_success as one of the two RESULT_CODE constants.
                if (success == true)
                {
                    barCodePayResultInfo.result_code = RESULT_CODE_SUCCESS;
                }
                else
                {
                    barCodePayResultInfo.result_code = RESULT_CODE_FAIL;
                }

                //如果不是支付查询，则调用的一般支付信息，否则则调用支付查询信息
                if (isPayQuery == false)
                {
                    // The order reply is parsed only when no poll ran. A non-null
                    // barCodePayReturnInfo also means barCodePayInfo was non-null, so its trace
                    // number can be read.
                    if (barCodePayReturnInfo != null)
                    {
                        //解析支付的返回信息
                        ParsePaymentResultInfo(barCodePayReturnInfo, ref barCodePayResultInfo, barCodePayInfo.m_terminal_trace);
                    }
                }
                else
                {
                    // After polling, the last poll reply is parsed even if it was an error reply.
                    // ParseQueryPaymentResultInfo leaves the result untouched when Data is null.
                    if (queryPaymentResult != null)
                    {
                        //解析支付的返回信息
                        ParseQueryPaymentResultInfo(queryPaymentResult, ref barCodePayResultInfo, barCodePayInfo.m_terminal_trace);
                    }
                }

                if (barCodePayInfo != null)
                {
                    // Set last, so the caller can match the result to its order by trace number
                    // even when nothing was parsed.
                    barCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                }

                delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }
        #endregion

        #region 解析艾收银的支付下单返回的支付结果信息
        /// <summary>
        /// 解析艾收银的支付下单返回的支付结果信息
        /// </summary>
        /// <param name="queryPaymentResult"></param>
        /// <param name="barCodePayResultInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParsePaymentResultInfo(ASYBarCodePayReturnInfo queryPaymentResult, 
            ref DelegateModel.BarCodePayResult barCodePayResultInfo, string zenraren_order_number)
        {
            // The order reply carries the order details as a JSON string in Data.payOrderInfo.
            // That string is deserialized into the same data type that query replies use, so both
            // paths fill the result from the same fields.
            if (queryPaymentResult != null && queryPaymentResult.Data != null)
            {
                ASYQueryPaymentResultData payOrderInfo = QuaviNex.Common.JsonHelper.FromJson<ASYQueryPaymentResultData>(queryPaymentResult.Data.payOrderInfo);

                // If the JSON yields no object, the result keeps only the status fields the caller
                // already set.
                if (payOrderInfo == null)
                {
                    return;
                }

                // Maps each listed wayCode to a pay type, for example ALI_BARCODE to
                // PayType_Alipay and YSF_JSAPI to PayType_UNION. Matching is exact, so an unlisted
                // code falls to the default PayType_DCPAY even if it starts with WX_.
                switch (payOrderInfo.wayCode)
                {
                    case "WX_LITE":
                    case "WX_LITE_XCX":
                    case "WX_NATIVE":
                    case "WX_JSAPI":
                    case "WX_MWEB":
                        {
                            //微信支付
                            barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                        }
                        break;

                    case "ALI_BARCODE":
                    case "ALI_QRCODE":
                    case "ALI_JSAPI":
                    case "ALI_H5":
                    case "ALI_WAP":
                    case "ALI_LITE":
                        {
                            //支付宝支付
                            barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                        }
                        break;

                    case "YSF_BARCODE":
                    case "YSF_JSAPI":
                        {
                            //银联被扫
                            barCodePayResultInfo.pay_type = PayType.PayType_UNION;
                        }
                        break;

                    default: //其他，默认为艾收银支付
                        {
                            barCodePayResultInfo.pay_type = PayType.PayType_DCPAY;
                        }
                        break;

                }
                // payOrderId fills both channel_order_no and pay_platform_no. channel_trade_no
                // takes the local trace number passed in, not a field of the reply.
                barCodePayResultInfo.channel_order_no = payOrderInfo.payOrderId;
                barCodePayResultInfo.channel_trade_no = zenraren_order_number;
                barCodePayResultInfo.pay_platform_no = payOrderInfo.payOrderId;
                // amount and successTime are copied as the service returned them, with no unit or
                // format conversion here.
                barCodePayResultInfo.total_fee = payOrderInfo.amount;
                barCodePayResultInfo.terminal_time = payOrderInfo.successTime;
            }
        }
        #endregion

        #region 解析艾收银的支付查询返回的支付结果信息
        /// <summary>
        /// 解析艾收银的支付查询返回的支付结果信息
        /// </summary>
        /// <param name="queryPaymentResult"></param>
        /// <param name="barCodePayResultInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParseQueryPaymentResultInfo(ASYQueryPaymentResult queryPaymentResult, 
            ref DelegateModel.BarCodePayResult barCodePayResultInfo, string zenraren_order_number)
        {
            // Uses the same mapping as ParsePaymentResultInfo, but the data is already typed in
            // Data, so there is no JSON step. The two switch statements must be kept in step when
            // a wayCode is added.
            if (queryPaymentResult != null && queryPaymentResult.Data != null)
            {
                switch (queryPaymentResult.Data.wayCode)
                {
                    case "WX_LITE":
                    case "WX_LITE_XCX":
                    case "WX_NATIVE":
                    case "WX_JSAPI":
                    case "WX_MWEB":
                        {
                            //微信支付
                            barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                        }
                        break;

                    case "ALI_BARCODE":
                    case "ALI_QRCODE":
                    case "ALI_JSAPI":
                    case "ALI_H5":
                    case "ALI_WAP":
                    case "ALI_LITE":
                        {
                            //支付宝支付
                            barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                        }
                        break;

                    case "YSF_BARCODE":
                    case "YSF_JSAPI":
                        {
                            //银联被扫
                            barCodePayResultInfo.pay_type = PayType.PayType_UNION;
                        }
                        break;

                    default: //其他，默认为艾收银支付
                        {
                            barCodePayResultInfo.pay_type = PayType.PayType_DCPAY;
                        }
                        break;

                }
                // As in the order parser, payOrderId serves as both the channel number and the
                // platform number.
                barCodePayResultInfo.channel_order_no = queryPaymentResult.Data.payOrderId;
                barCodePayResultInfo.channel_trade_no = zenraren_order_number;
                barCodePayResultInfo.pay_platform_no = queryPaymentResult.Data.payOrderId;
                barCodePayResultInfo.total_fee = queryPaymentResult.Data.amount;
                barCodePayResultInfo.terminal_time = queryPaymentResult.Data.successTime;
            }
        }
        #endregion

        #region 轮询获取支付结果
        /// <summary>
        /// 轮询获取支付结果
        /// </summary>
        /// <param name="barCodePayInfo">查询参数信息</param>
        /// <param name="payQueryResult">返回的查询支付结果信息</param>
        /// <param name="return_msg">返回的信息</param>
        /// <param name="timeOut">是否是超时查询</param>
        /// <returns>返回支付是否成功</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool PollingQueryPaymentResult(PaymentInfo barCodePayInfo,
            out ASYQueryPaymentResult payQueryResult, out string return_msg, out bool timeOut)
        {
            // The out values are set before the loop so that they are defined on every return
            // path.
            payQueryResult = null;
            return_msg = "";
            // Here success means "keep polling", not "paid". It is set to false to stop on a final
            // state, and the payment outcome itself is returned through isPayQuery.
            bool success = true;
            bool isPayQuery = false;

            //轮询查询支付结果15次，每次休眠5秒钟
            const int POLLING_QUERY_TIME = 15;
            int i;
            // timeOut starts true and is cleared only when a final state is seen, so running out
            // of rounds leaves it true.
            timeOut = true;
            // Makes at most 15 queries with a 5-second sleep after each non-final one. That is 75
            // seconds of sleeping plus request time before it gives up.
            for (i = 0; i < POLLING_QUERY_TIME; i++)
            {
                // Each round queries by merchant, terminal and trace number. A null reply, an
                // error code or a reply without Data counts as "not known yet", and polling
                // continues.
                payQueryResult = AiShouYinPaymentAPI.AiShouYinPayQuery(barCodePayInfo.m_merchant_no, barCodePayInfo.m_terminal_id, barCodePayInfo.m_terminal_trace);

                if (payQueryResult != null && payQueryResult.code == SHOW_API_STATUS_SUCCESS && payQueryResult.Data != null)
                {
                    return_msg = payQueryResult.Data.errMsg;
                    switch (payQueryResult.Data.state)
                    {
                        // Paid, so the loop returns true at once with timeOut false.
                        case ORDER_STATE_PAY_SUCCESS: //成功
                            {
                                isPayQuery = true;
                                timeOut = false;
                                success = false;
                            }
                            break;

                        //待支付，支付中 继续查询
                        case STATE_TO_PAY:
                        // Pending or unknown, so the loop sleeps and queries again.
                        case STATE_TO_UNKNOWN:
                            {
                                success = true;
                            }
                            break;

                        //失败，关闭，撤退，退款中 均认为是失败
                        case ORDER_STATE_PAY_FAIL:
                        // A failed, closed, revoked or in-refund state, and any unlisted state,
                        // stops polling with false and timeOut false. The caller then sees a
                        // definite failure, not a timeout.
                        case ORDER_STATE_ORDER_CLOSED:
                        case ORDER_STATE_PAY_REVOKED:
                        case ORDER_STATE_IN_REFUND:
                            {
                                isPayQuery = false;
                                timeOut = false;
                                success = false;

                            }
                            break;
                        default: //其他认为是交易失败
                            {
                                isPayQuery = false;
                                timeOut = false;
                                success = false;
                            }
                            break;
                    }

                    // Only final states reach this return. Error replies and pending states fall
                    // through to the sleep.
                    if (success == false)
                    {
                        LogHelper.WriteDebugLog(typeof(AiShouYinPayManager), "轮询查询支付结果结束");
                        return isPayQuery;
                    }
                }
                else
                {
                    // An error reply overwrites return_msg, so after the last round the message is
                    // the latest error text or errMsg seen.
                    if (payQueryResult != null
                        && !string.IsNullOrEmpty(payQueryResult.msg))
                    {
                        return_msg = "返回的错误信息：" + payQueryResult.msg + "，需要重新发起支付请求！";
                    }
                }

                System.Threading.Thread.Sleep(5000);
            }//i<POLLING_QUERY_TIME

            // Reached only after all rounds. It returns false with timeOut still true, and
            // payQueryResult holds the last reply, which may be null.
            return isPayQuery;
        }
        #endregion

        #region 当前线程为艾收银支付查询服务
        /// <summary>
        /// 当前线程为艾收银支付查询服务
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadAiShouYinPayQueryMethod(Object threadObject)
        {
            // result_code stays RESULT_CODE_FAIL unless the query reports ORDER_STATE_PAY_SUCCESS.
            bool success = false;
            string result_code = RESULT_CODE_FAIL;
            string return_msg = "";

            PayQueryInfo payQueryInfo = null;
            if (threadObject != null && threadObject.GetType() == typeof(PayQueryInfo))
            {
                payQueryInfo = (PayQueryInfo)threadObject;
            }

            ASYQueryPaymentResult payQueryResult = null;
            // A request with a null or empty m_out_trade_no is not sent. The query itself is keyed
            // by the payment's trace number, not by m_out_trade_no.
            if (payQueryInfo != null 
                && !string.IsNullOrEmpty(payQueryInfo.m_out_trade_no))
            {
                // Makes a single query with no polling, so an order that is still pending is
                // reported as not successful.
                payQueryResult = AiShouYinPaymentAPI.AiShouYinPayQuery(payQueryInfo.m_paymentInfo.m_merchant_no, payQueryInfo.m_paymentInfo.m_terminal_id, payQueryInfo.m_paymentInfo.m_terminal_trace);

                if (payQueryResult != null && payQueryResult.code == SHOW_API_STATUS_SUCCESS && payQueryResult.Data != null)
                {
                    switch (payQueryResult.Data.state)
                    {
                        case ORDER_STATE_PAY_SUCCESS:
                            {
                                //成功
                                success = true;
                                result_code = RESULT_CODE_SUCCESS;
                            }
                            break;

                        default: //其他，均为交易失败
                            {
                                
                            }
                            break;
                    }
                    // errMsg is kept whatever the state, so a failure carries the service's own
                    // reason.
                    return_msg = payQueryResult.Data.errMsg;
                }
                else
                {
                    if (payQueryResult != null
                        && !string.IsNullOrEmpty(payQueryResult.msg))
                    {
                        return_msg = "返回的错误信息：" + payQueryResult.msg + "，需要重新发起支付请求！";
                    }
                }
            }

            //反馈支付结果
            if (delegateOnlinePaymentPayQueryResult != null)
            {
                DelegateModel.BarCodePayResult barCodePayResultInfo = new DelegateModel.BarCodePayResult();
                barCodePayResultInfo.is_pay_success = success;
                barCodePayResultInfo.result_code = result_code;
                barCodePayResultInfo.return_msg = return_msg;

                // payQueryResult can only be non-null when payQueryInfo was non-null, so the trace
                // number read here exists.
                if (payQueryResult != null)
                {
                    //解析支付的返回信息
                    ParseQueryPaymentResultInfo(payQueryResult, ref barCodePayResultInfo, payQueryInfo.m_paymentInfo.m_terminal_trace);
                }

                if (payQueryInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = payQueryInfo.m_paymentInfo.m_terminal_trace;
                }

                delegateOnlinePaymentPayQueryResult(barCodePayResultInfo);
            }
        }
        #endregion

        #region 当前线程为终端扫终端支付码支付服务
        /// <summary>
        /// 当前线程为终端扫终端支付码支付服务
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadAiShouYinUserScanQRCodeToPayMethod(Object threadObject)
        {
            bool success = false;
            string return_msg = "";
            bool timeOut = false;

            PaymentInfo barCodePayInfo = null;
            ASYQueryPaymentResult payQueryResult = null;
            ASYBarCodePayReturnInfo barCodePayReturnInfo = null;
            if (threadObject != null && threadObject.GetType() == typeof(PaymentInfo))
            {
                barCodePayInfo = (PaymentInfo)threadObject;
            }

            //执行订单支付操作
            if (barCodePayInfo != null)
            {
                // Asks the service for a payment code for the customer to scan. A usable reply
                // must carry that code in Data.payData.
                barCodePayReturnInfo = AiShouYinPaymentAPI.AiShouYinUserScanQRCodeToPay(barCodePayInfo.m_merchant_no, 
                    barCodePayInfo.m_terminal_id, barCodePayInfo.m_access_token, barCodePayInfo.m_terminal_trace, barCodePayInfo.m_total_fee);

                if (barCodePayReturnInfo != null 
                    && barCodePayReturnInfo.code == SHOW_API_STATUS_SUCCESS 
                    && barCodePayReturnInfo.Data != null
                    && !string.IsNullOrEmpty(barCodePayReturnInfo.Data.payData))
                {
                    // The code is handed to the caller first through its own delegate, so it can
                    // be shown while this thread blocks in polling.
                    if (delegateOnlinePaymentUserScanQRCodePayResult != null)
                    {
                        DelegateModel.UserScanQRCodePayResult userScanQRCodePayResultInfo = new DelegateModel.UserScanQRCodePayResult();
                        userScanQRCodePayResultInfo.is_scan_qrcode_success = true;
                        userScanQRCodePayResultInfo.return_qrcode = barCodePayReturnInfo.Data.payData;
                        userScanQRCodePayResultInfo.return_msg = "扫码请求成功！";

                        userScanQRCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                        delegateOnlinePaymentUserScanQRCodePayResult(userScanQRCodePayResultInfo);
                    }

                    //执行支付
                    success = PollingQueryPaymentResult(barCodePayInfo, out payQueryResult, out return_msg, out timeOut);
                }
                else
                {
                    // When the QR request fails, the caller is told the scan request failed and
                    // gets an empty code. return_msg is kept for the later payment result, and no
                    // poll runs.
                    if (barCodePayReturnInfo != null
                        && !string.IsNullOrEmpty(barCodePayReturnInfo.msg))
                    {
                        return_msg = "返回的错误信息：" + barCodePayReturnInfo.msg + "，需要重新发起支付请求！";
                    }

                    if (delegateOnlinePaymentUserScanQRCodePayResult != null)
                    {
                        DelegateModel.UserScanQRCodePayResult userScanQRCodePayResultInfo = new DelegateModel.UserScanQRCodePayResult ();
                        userScanQRCodePayResultInfo.is_scan_qrcode_success = false;
                        userScanQRCodePayResultInfo.return_qrcode = "";

                        userScanQRCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                        delegateOnlinePaymentUserScanQRCodePayResult(userScanQRCodePayResultInfo);
                    }

                }
            }

            //反馈支付结果
            if (delegateOnlinePaymentBarCodePayResult != null)
            {
                // When this delegate is attached, the payment result always follows the QR notice,
                // even after a failed QR request.
                DelegateModel.BarCodePayResult barCodePayResultInfo = new DelegateModel.BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_AiShouYin;
                barCodePayResultInfo.is_pay_success = success;
                barCodePayResultInfo.return_msg = return_msg;
                if (timeOut == true)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }

                if (success == true)
                {
                    barCodePayResultInfo.result_code = RESULT_CODE_SUCCESS;
                }
                else
                {
                    // Any non-success sends a cancel for the trace number, including a timeout or
                    // a failed QR request that still returned a reply. The cancel reply is not
                    // checked.
                    barCodePayResultInfo.result_code = RESULT_CODE_FAIL;
                    if (barCodePayReturnInfo != null)
                    {
                        //支付未成功，进行取消支付
                        AiShouYinPaymentAPI.AiShouYinPayCancel(barCodePayInfo.m_merchant_no, 
                            barCodePayInfo.m_terminal_id, barCodePayInfo.m_terminal_trace);
                    }
                }

                // There is no order-reply parse here, so details come only from the last poll. A
                // failed QR request therefore leaves them empty.
                if (payQueryResult != null)
                {
                    //解析支付的返回信息
                    ParseQueryPaymentResultInfo(payQueryResult, ref barCodePayResultInfo, barCodePayInfo.m_terminal_trace);
                }

                if (barCodePayInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                }

                delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }
        #endregion

        #region 当前线程为艾收银扫码退款服务
        /// <summary>
        /// 当前线程为艾收银扫码退款服务
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadAiShouYinPayRefundMethod(Object threadObject)
        {
            bool success = false;
            string result_code = RESULT_CODE_FAIL;
            string return_msg = "";
            bool timeOut = false;
            bool isRefundQuery = false;

            PayRefundInfo payRefundInfo = null;
            if (threadObject != null && threadObject.GetType() == typeof(PayRefundInfo))
            {
                payRefundInfo = (PayRefundInfo)threadObject;
            }

            // queryPaymentResult here holds the reply of AiShouYinPayRefund. payRefundQueryInfo
            // holds the last refund-query reply when polling runs.
            ASYPayRefundReturnInfo queryPaymentResult = null;
            ASYPayRefundQueryInfo payRefundQueryInfo = null;
            if (payRefundInfo != null)
            {
                // Refunds m_refund_fee under request number m_refund_request_no against the
                // original trace number and m_out_trade_no.
                queryPaymentResult = AiShouYinPaymentAPI.AiShouYinPayRefund(payRefundInfo.m_paymentInfo.m_merchant_no, payRefundInfo.m_paymentInfo.m_terminal_id,
                    payRefundInfo.m_paymentInfo.m_access_token, payRefundInfo.m_paymentInfo.m_terminal_trace, payRefundInfo.m_out_trade_no,
                    payRefundInfo.m_refund_fee, payRefundInfo.m_refund_request_no);

                if (queryPaymentResult != null && queryPaymentResult.code == SHOW_API_STATUS_SUCCESS && queryPaymentResult.Data != null)
                {
                    return_msg = queryPaymentResult.Data.errMsg;
                    // REFUNDED succeeds at once. A processing or unknown state polls the refund
                    // query, and any other state is a failure carrying the reply's errMsg.
                    if (queryPaymentResult.Data.state == REFUND_STATE_REFUNDED)
                    {
                        //退款成功
                        success = true;
                    }
                    else if (queryPaymentResult.Data.state == REFUND_STATE_PAY_IN_PROCESSING
                        || queryPaymentResult.Data.state == REFUND_STATE_PAY_IN_UNKNOWN)
                    {
                        //如果退款的状态是退款处理中或未知的状态，则需要调用查询退款接口获取最终退款状态
                        //执行退款查询操作
                        isRefundQuery = true;
                        success = PollingRefundQueryPaymentResult(payRefundInfo, out payRefundQueryInfo, out return_msg, out timeOut);
                    }
                    else
                    {
                        //退款操作失败
                        success = false;
                        isRefundQuery = false;
                    }

                    // On success the service's message is replaced by a fixed success text. On
                    // failure the last errMsg or polling message is kept.
                    if (success == true)
                    {
                        result_code = RESULT_CODE_SUCCESS;
                        return_msg = "退款请求成功！";
                    }
                    else
                    {
                        result_code = RESULT_CODE_FAIL;
                    }
                }
                else
                {
                    if (queryPaymentResult != null
                        && !string.IsNullOrEmpty(queryPaymentResult.msg))
                    {
                        return_msg = "返回的错误信息：" + queryPaymentResult.msg + "，需要重新发起支付请求！";
                        // As in the barcode flow, an error reply whose wrapped message
                        // IsPaymentQuery accepts is polled. Only a true poll result turns it into
                        // a success; otherwise the poll's message is reported.
                        if (IsPaymentQuery(return_msg) == true)
                        {
                            isRefundQuery = true;
                            if (PollingRefundQueryPaymentResult(payRefundInfo, out payRefundQueryInfo, out return_msg, out timeOut) == true)
                            {
                                success = true;
                                return_msg = "退款请求成功！";
                                result_code = RESULT_CODE_SUCCESS;
                            }
                        }
                    }
                }
            }

            //反馈支付结果
            if (delegateOnlinePaymentPayRefundResult != null)
            {
                DelegateModel.BarCodePayResult barCodePayResultInfo = new DelegateModel.BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_AiShouYin;
                barCodePayResultInfo.is_pay_success = success;
                barCodePayResultInfo.return_msg = return_msg;
                barCodePayResultInfo.result_code = result_code;
                if (timeOut == true)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }
                //如果不是退款查询，则调用的一般退款信息，否则则调用退款查询的信息
                if (isRefundQuery == false)
                {
                    // Refund details come from the refund reply when no poll ran, and otherwise
                    // from the last poll reply. Either way pay_type comes from the request's
                    // m_pay_type, because neither refund parser sets it.
                    if (queryPaymentResult != null)
                    {
                        //解析支付的返回信息
                        ParsePaymentRefundResultInfo(queryPaymentResult, ref barCodePayResultInfo, payRefundInfo.m_paymentInfo.m_terminal_trace);
                        barCodePayResultInfo.pay_type = payRefundInfo.m_pay_type;
                    }
                }
                else
                {
                    if (payRefundQueryInfo != null)
                    {
                        //解析支付的返回信息
                        ParsePaymentRefundResultQueryInfo(payRefundQueryInfo, ref barCodePayResultInfo, payRefundInfo.m_paymentInfo.m_terminal_trace);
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
        #endregion

        #region 解析艾收银的支付操作返回的退款结果信息
        /// <summary>
        /// 解析艾收银的支付操作返回的退款结果信息
        /// </summary>
        /// <param name="queryPaymentResult"></param>
        /// <param name="barCodePayResultInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParsePaymentRefundResultInfo(ASYPayRefundReturnInfo queryPaymentResult,
            ref DelegateModel.BarCodePayResult barCodePayResultInfo, string zenraren_order_number)
        {
            if (queryPaymentResult != null && queryPaymentResult.Data != null)
            {
                // channelOrderNo and refundOrderId come from the refund reply. total_fee here
                // holds the refunded amount, and terminal_time is left unset by this parser.
                barCodePayResultInfo.channel_order_no = queryPaymentResult.Data.channelOrderNo;
                barCodePayResultInfo.channel_trade_no = zenraren_order_number;
                barCodePayResultInfo.pay_platform_no = queryPaymentResult.Data.refundOrderId;
                barCodePayResultInfo.total_fee = queryPaymentResult.Data.refundAmount;
            }
        }
        #endregion

        #region 解析艾收银的支付查询操作返回的退款结果信息
        /// <summary>
        /// 解析艾收银的支付查询操作返回的退款结果信息
        /// </summary>
        /// <param name="queryPaymentResult"></param>
        /// <param name="barCodePayResultInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParsePaymentRefundResultQueryInfo(ASYPayRefundQueryInfo queryPaymentResult, 
            ref DelegateModel.BarCodePayResult barCodePayResultInfo, string zenraren_order_number)
        {
            if (queryPaymentResult != null && queryPaymentResult.Data != null)
            {
                // Copies the same fields as ParsePaymentRefundResultInfo, plus successTime into
                // terminal_time.
                barCodePayResultInfo.channel_order_no = queryPaymentResult.Data.channelOrderNo;
                barCodePayResultInfo.channel_trade_no = zenraren_order_number;
                barCodePayResultInfo.pay_platform_no = queryPaymentResult.Data.refundOrderId;
                barCodePayResultInfo.total_fee = queryPaymentResult.Data.refundAmount;
                barCodePayResultInfo.terminal_time = queryPaymentResult.Data.successTime;
            }
        }
        #endregion

        #region 轮询获取退款查询结果
        /// <summary>
        /// 轮询获取退款查询结果
        /// </summary>
        /// <param name="barCodePayInfo"></param>
        /// <param name="payQueryResult"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool PollingRefundQueryPaymentResult(PayRefundInfo barCodePayInfo,
            out ASYPayRefundQueryInfo payQueryResult, out string return_msg, out bool timeOut)
        {
            payQueryResult = null;
            return_msg = "";
            // As in PollingQueryPaymentResult, success means "keep polling" and isPayQuery carries
            // the outcome.
            bool success = true;
            timeOut = true;
            bool isPayQuery = false;

            //轮询查询退款结果15次，每次休眠5秒钟
            const int POLLING_QUERY_TIME = 15;
            // Makes up to 15 refund queries, 5 seconds apart. They are keyed by the original trace
            // number, not by the refund request number.
            for (int i = 0; i < POLLING_QUERY_TIME; i++)
            {
                payQueryResult = AiShouYinPaymentAPI.AiShouYinPayRefundQuery(barCodePayInfo.m_paymentInfo.m_merchant_no, barCodePayInfo.m_paymentInfo.m_terminal_id, 
                    barCodePayInfo.m_paymentInfo.m_terminal_trace);

                if (payQueryResult != null && payQueryResult.code == SHOW_API_STATUS_SUCCESS && payQueryResult.Data != null)
                {
                    return_msg = payQueryResult.Data.errMsg;
                    switch (payQueryResult.Data.state)
                    {
                        case REFUND_STATE_REFUNDED:
                            {
                                //退款成功
                                isPayQuery = true;
                                timeOut = false;
                                success = false;
                            }
                            break;

                        //退款失败，退款关闭 均认为是失败
                        case REFUND_STATE_PAY_FAIL:
                        case REFUND_STATE_REFUND_CLOSED:
                            {
                                isPayQuery = false;
                                timeOut = false;
                                success = false;
                            }
                            break;
                        // Unlike payment polling, every unlisted refund state keeps the loop
                        // going, not only a pending one. A state value not handled above therefore
                        // runs until timeout.
                        default: //其他状态继续查询
                            {
                                success = true;
                            }
                            break;
                    }

                    if (success == false)
                    {
                        LogHelper.WriteDebugLog(typeof(AiShouYinPayManager), "轮询查询退款结果结束");
                        return isPayQuery;
                    }
                }
                else
                {
                    if (payQueryResult != null
                        && !string.IsNullOrEmpty(payQueryResult.msg))
                    {
                        return_msg = "返回的错误信息：" + payQueryResult.msg + "，需要重新发起支付请求！";
                    }
                }

                System.Threading.Thread.Sleep(5000);
            }//i<POLLING_QUERY_TIME

            // Reached after 15 rounds without a final state, so it returns false and timeOut stays
            // true.
            return isPayQuery;
        }
        #endregion
    }
}
