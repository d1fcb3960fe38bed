/*
 * Runs XingYiFu barcode payments, customer-scanned QR payments, single payment queries and refunds
 * on worker threads. Each entry point takes its request as an untyped thread argument and reports
 * a BarCodePayResult through a static delegate inherited from OnlinePaymentManager. Each entry
 * point makes one XingYiFuPaymentAPI call. When the channel says the outcome is still pending, it
 * hands off to a polling helper that repeats the query every five seconds, for at most fifteen
 * attempts. The polling helpers return success and pass back the last response, the message and a
 * timeout flag through out parameters. Parse helpers copy channel numbers, amount and time into
 * the result before the local order number is stamped on and the delegate is invoked.
 */
using System;
using BelleRa.Model;
using BelleRa.Model.XingYiFu;
using BelleRa.DelegateModel;

namespace BelleRa.XingYiFuPayment
{
    //
    // 行业付 支付模块
    //
    internal class XingYiFuPayManager : OnlinePaymentManager
    {
        //
        // 线程型刷卡支付
        //
        public static void ThreadXingYiFuBarCodePayMethod(Object threadObject)
        {
            // The flags start as failure, no polling and no timeout. A path that never reaches the
            // API (null or wrongly typed argument) therefore still reports a failure with an empty
            // message.
            Boolean is_success = false;
            Boolean isQuery = false;
            String return_msg = "";
            Boolean timeOut = false;

            PaymentInfo m_paymentInfo = null;
            XYFBarCodePayReturnInfo barCodePayQueryInfo = null;
            XYFQueryPaymentResult queryPaymentResult = null;

            // The exact GetType() comparison rejects subclasses of PaymentInfo as well as other
            // types, leaving m_paymentInfo null.
            if (threadObject != null && threadObject.GetType() == typeof(PaymentInfo))
            {
                m_paymentInfo = (PaymentInfo)threadObject;
            }

            // WeChat is only the fallback; when a request exists, getPayType derives the type from
            // the scanned auth code.
            BelleRa.PayType paytype = BelleRa.PayType.PayType_WeChat;
            if (m_paymentInfo != null)
            {
                paytype = OnlinePaymentManager.getPayType(m_paymentInfo.m_auth_no);
                barCodePayQueryInfo = XingYiFuPaymentAPI.XingYiFuBarCodePay(m_paymentInfo.m_merchant_no, m_paymentInfo.m_terminal_id, m_paymentInfo.m_access_token,
                    m_paymentInfo.m_terminal_trace, m_paymentInfo.m_auth_no, m_paymentInfo.m_total_fee, m_paymentInfo.m_subject);

                // A reply counts as structured only when both code and data are present. A reply
                // carrying only a message falls to the else-if branch, and a null reply leaves the
                // failure defaults.
                if (barCodePayQueryInfo != null
                    && barCodePayQueryInfo.code != null
                    && barCodePayQueryInfo.data != null)
                {
                    return_msg = barCodePayQueryInfo.msg;

                    // Success settles at once, Error_Querying means the channel has not settled so
                    // polling decides, and any other code is a failure with no query. isQuery
                    // later picks which response object the result fields are parsed from.
                    switch (barCodePayQueryInfo.code)
                    {
                        case XingYiFuPaymentErrCode.XingYiFu_Success:
                            isQuery = false;
                            is_success = true;
                            break;
                        case XingYiFuPaymentErrCode.XingYiFu_Error_Querying:
                            isQuery = true;
                            // Polling overwrites return_msg, queryPaymentResult and timeOut
                            // through its out parameters, so the message from the first call is
                            // lost on this path.
                            is_success = PollingQueryPaymentResult(m_paymentInfo, out queryPaymentResult, out return_msg, out timeOut);
                            break;
                        default:
                            isQuery = false;
                            is_success = false;
                            break;
                    }
                }
                else if (barCodePayQueryInfo != null && !String.IsNullOrEmpty(barCodePayQueryInfo.msg))
                {
                    // The channel message is wrapped in a fixed text. Whether IsPaymentQuery
                    // accepts that composed text decides if the thread still polls; if not, the
                    // result stays a failure with no timeout.
                    return_msg = "行业付客户端返回错误:(" + barCodePayQueryInfo.msg + "),请稍后查看历史交易确认结果.";
                    if (OnlinePaymentManager.IsPaymentQuery(return_msg))
                    {
                        isQuery = true;
                        is_success = PollingQueryPaymentResult(m_paymentInfo, out queryPaymentResult, out return_msg, out timeOut);
                    }
                }
            }

            // Everything below only builds and reports the result; with no delegate registered the
            // outcome is dropped after the API work is already done.
            if (OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_XingYiFu;
                barCodePayResultInfo.is_pay_success = is_success;
                barCodePayResultInfo.return_msg = return_msg;

                // timeOut can only be true when polling used all fifteen attempts without a
                // decisive answer. It therefore marks a payment whose final state is unknown,
                // reported together with a Failure result code.
                if (timeOut)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }

                if (is_success)
                {
                    barCodePayResultInfo.result_code = ZENRARENPaymentResultCode.ZENRARENPayResult_Success;
                }
                else
                {
                    barCodePayResultInfo.result_code = ZENRARENPaymentResultCode.ZENRARENPayResult_Failure;
                }

                // With no polling, the channel fields come from the original pay reply. Otherwise
                // they come from the last polling reply, which after a timeout may be a pending,
                // data-less or null one.
                if (!isQuery)
                {
                    if (barCodePayQueryInfo != null)
                    {
                        ParsePaymentResultInfo(barCodePayQueryInfo, ref barCodePayResultInfo, m_paymentInfo.m_terminal_trace);
                        barCodePayResultInfo.pay_type = paytype;
                    }
                }
                else
                {
                    if (queryPaymentResult != null)
                    {
                        ParseQueryPaymentResultInfo(queryPaymentResult, ref barCodePayResultInfo, m_paymentInfo.m_terminal_trace);
                        // This runs after the parser, so the type derived from the auth code
                        // replaces whatever ParseQueryPaymentResultInfo mapped from payWay.
                        barCodePayResultInfo.pay_type = paytype;
                    }
                }

                if (m_paymentInfo != null)
                {
                    // Set last so the local order number (the terminal trace) is present even when
                    // neither parser ran or a parser returned early.
                    barCodePayResultInfo.zenraren_order_number = m_paymentInfo.m_terminal_trace;
                }

                OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }

        //
        // 解析刷卡支付结果
        //
        private static void ParsePaymentResultInfo(XYFBarCodePayReturnInfo queryPaymentResult, ref BarCodePayResult barCodePayResultInfo, String zenraren_order_number)
        {
            // Copies fields from the immediate barcode-pay reply and stores the passed local order
            // number as pay_platform_no. It does not touch pay_type, and it returns without
            // changes when the reply or its data is null.
            if (queryPaymentResult == null || queryPaymentResult.data == null)
            {
                return;
            }

            barCodePayResultInfo.channel_order_no = queryPaymentResult.data.orderNo;
            barCodePayResultInfo.channel_trade_no = queryPaymentResult.data.threeOrderNo;
            barCodePayResultInfo.pay_platform_no = zenraren_order_number;
            // txamt and orderTime are copied unchanged; no unit or format conversion happens here.
            barCodePayResultInfo.total_fee = queryPaymentResult.data.txamt;
            barCodePayResultInfo.terminal_time = queryPaymentResult.data.orderTime;
        }

        //
        // 解析查询支付结果
        //
        private static void ParseQueryPaymentResultInfo(XYFQueryPaymentResult queryPaymentResult, ref BarCodePayResult barCodePayResultInfo, String zenraren_order_number)
        {
            // Same copy as ParsePaymentResultInfo, but from a query reply, plus a mapping of
            // payWay to a PayType.
            if (queryPaymentResult == null || queryPaymentResult.data == null)
            {
                return;
            }

            // Each platform has a plain payWay code and a cached-code variant, and both map to the
            // same PayType. An unrecognised payWay leaves pay_type as it was, which for a freshly
            // built result is its default.
            switch (queryPaymentResult.data.payWay)
            {
                case XingYiFuPaymentAPI.payType_AliPay:
                case XingYiFuPaymentAPI.payType_AliPayCode_Cache:
                    barCodePayResultInfo.pay_type = BelleRa.PayType.PayType_Alipay;
                    break;
                case XingYiFuPaymentAPI.payType_WinXin:
                case XingYiFuPaymentAPI.payType_WinXinCode_Cache:
                    barCodePayResultInfo.pay_type = BelleRa.PayType.PayType_WeChat;
                    break;
                case XingYiFuPaymentAPI.payType_UnionPay:
                case XingYiFuPaymentAPI.payType_UnionPayCode_Cache:
                    barCodePayResultInfo.pay_type = BelleRa.PayType.PayType_UnionpayQRCode;
                    break;
                default:
                    break;
            }

            barCodePayResultInfo.channel_order_no = queryPaymentResult.data.orderNo;
            barCodePayResultInfo.channel_trade_no = queryPaymentResult.data.threeOrderNo;
            barCodePayResultInfo.pay_platform_no = zenraren_order_number;
            barCodePayResultInfo.total_fee = queryPaymentResult.data.txamt;
            barCodePayResultInfo.terminal_time = queryPaymentResult.data.orderTime;
        }

        //
        // 轮询查询支付结果
        //
        public static Boolean PollingQueryPaymentResult(PaymentInfo barCodePayInfo, out XYFQueryPaymentResult payQueryResult, out String return_msg, out Boolean timeOut)
        {
            // The out parameters are assigned before the loop so every return path has them set.
            // timeOut starts true and is cleared only by a decisive answer, so running out of
            // attempts reports a timeout.
            payQueryResult = null;
            return_msg = "";

            Boolean isRepeat = true;
            Boolean is_success = false;
            int num = 0;

            timeOut = true;

            // 循环执行
            for (; num < 15; num++)
            {
                // The reply is overwritten on every attempt, so after a timeout the caller
                // receives whatever the final call returned, possibly null.
                payQueryResult = XingYiFuPaymentAPI.XingYiFuPayQuery(barCodePayInfo.m_merchant_no,
                    barCodePayInfo.m_terminal_id, barCodePayInfo.m_access_token, barCodePayInfo.m_terminal_trace);

                if (payQueryResult != null && payQueryResult.data != null)
                {
                    string ret_code = payQueryResult.code;
                    return_msg = payQueryResult.msg;

                    // NotDone, NoneTransActions and Payment are treated as still pending. Success
                    // ends polling as a success, and every other code ends it as a failure with
                    // timeOut false.
                    switch (ret_code)
                    {
                        case XingYiFuPaymentErrCode.XingYiFu_Success:
                            is_success = true;
                            timeOut = false;
                            isRepeat = false;
                            break;
                        case XingYiFuPaymentErrCode.XingYiFu_NotDone:
                        case XingYiFuPaymentErrCode.XingYiFu_NoneTransActions:
                        case XingYiFuPaymentErrCode.XingYiFu_Payment:
                            isRepeat = true;
                            break;
                        default:
                            is_success = false;
                            timeOut = false;
                            isRepeat = false;
                            break;
                    }

                    // Returning here skips the sleep, so a decided answer reaches the caller
                    // without an extra five-second delay.
                    if (!isRepeat)
                    {
                        QuaviNex.Log.LogHelper.WriteDebugLog(typeof(XingYiFuPayManager), "行业付 查询支付状态结束...");
                        return is_success;
                    }
                }
                else if (payQueryResult != null && !String.IsNullOrEmpty(payQueryResult.msg))
                {
                    // A data-less reply never ends the loop; only its wrapped message is kept. If
                    // every remaining attempt is also data-less, the caller gets this message
                    // together with timeOut true.
                    return_msg = "行业付客户端返回错误:(" + payQueryResult.msg + "),请稍后查看历史交易确认结果.";
                }

                // 秒钟 去查
                System.Threading.Thread.Sleep(5000);
            }

            // Reached only when every attempt stayed pending or data-less, so is_success is still
            // false here.
            return is_success;
        }

        //
        // 线程型
        //
        public static void ThreadXingYiFuPayQueryMethod(Object threadObject)
        {
            // Performs exactly one status query with no polling. The defaults report failure
            // unless that single query returns Success.
            Boolean is_success = false;
            String result_code = ZENRARENPaymentResultCode.ZENRARENPayResult_Failure;
            String return_msg = "";

            PayQueryInfo queryInfo = null;
            XYFQueryPaymentResult queryPaymentResult = null;

            if (threadObject != null && threadObject.GetType() == typeof(PayQueryInfo))
            {
                queryInfo = (PayQueryInfo)threadObject;
            }

            // The request needs a non-empty m_out_trade_no, yet the query itself is keyed on the
            // nested payment's terminal trace, so the nested m_paymentInfo object is read as well.
            if (queryInfo != null && !String.IsNullOrEmpty(queryInfo.m_out_trade_no))
            {
                queryPaymentResult = XingYiFuPaymentAPI.XingYiFuPayQuery(queryInfo.m_paymentInfo.m_merchant_no,
                    queryInfo.m_paymentInfo.m_terminal_id, queryInfo.m_paymentInfo.m_access_token, queryInfo.m_paymentInfo.m_terminal_trace);

                if (queryPaymentResult != null && queryPaymentResult.data != null)
                {
                    string ret_code = queryPaymentResult.code;
                    return_msg = queryPaymentResult.msg;

                    // Only Success changes the outcome. Any other code, including a pending one,
                    // is reported as a failure carrying the channel's message.
                    switch (ret_code)
                    {
                        case XingYiFuPaymentErrCode.XingYiFu_Success:
                            is_success = true;
                            result_code = ZENRARENPaymentResultCode.ZENRARENPayResult_Success;
                            break;
                    }
                }
                else if (queryPaymentResult != null && !String.IsNullOrEmpty(queryPaymentResult.msg))
                {
                    return_msg = "行业付客户端返回错误:(" + queryPaymentResult.msg + "),请稍后查看历史交易确认结果.";
                }
            }

            if (OnlinePaymentManager.delegateOnlinePaymentPayQueryResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.is_pay_success = is_success;
                barCodePayResultInfo.result_code = result_code;
                barCodePayResultInfo.return_msg = return_msg;

                // queryPaymentResult is non-null only if queryInfo passed the checks above, so
                // queryInfo is set whenever this parse runs. Nothing overrides the payWay-derived
                // pay_type afterwards.
                if (queryPaymentResult != null)
                {
                    ParseQueryPaymentResultInfo(queryPaymentResult, ref barCodePayResultInfo, queryInfo.m_paymentInfo.m_terminal_trace);
                }

                if (queryInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = queryInfo.m_paymentInfo.m_terminal_trace;
                }

                OnlinePaymentManager.delegateOnlinePaymentPayQueryResult(barCodePayResultInfo);
            }

        }

        //
        // 线程型 用户扫码 获得二维码结果
        //
        public static void ThreadXingYiFuUserScanQRCodeToPayMethod(Object threadObject)
        {
            // Requests a QR code for the customer to scan, reports it, then polls until the
            // payment settles or the attempts run out.
            Boolean is_success = false;
            String return_msg = "";
            Boolean timeOut = false;

            PaymentInfo m_paymentInfo = null;

            XYFQueryPaymentResult queryPaymentResult = null;
            XYFUserScanQRCodeReturnInfo xYFUserScanQRCodeReturnInfo = null;

            if (threadObject != null && threadObject.GetType() == typeof(PaymentInfo))
            {
                m_paymentInfo = (PaymentInfo)threadObject;
            }

            if (m_paymentInfo != null)
            {
                xYFUserScanQRCodeReturnInfo = XingYiFuPaymentAPI.XingYiFuUserScanQRCodeToPay(m_paymentInfo.m_merchant_no, m_paymentInfo.m_terminal_id, m_paymentInfo.m_access_token,
                                    m_paymentInfo.m_terminal_trace, m_paymentInfo.m_total_fee, m_paymentInfo.m_subject);

                // Success needs both the Success code and data; data holds the QR content that is
                // forwarded as return_qrcode.
                if (xYFUserScanQRCodeReturnInfo != null && xYFUserScanQRCodeReturnInfo.code == XingYiFuPaymentErrCode.XingYiFu_Success && xYFUserScanQRCodeReturnInfo.data != null)
                {
                    // This first report is sent before polling starts so the code can be shown
                    // while this thread blocks for up to about 75 s. The final outcome comes later
                    // through the barcode-pay delegate, so one order produces two reports.
                    if (OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult != null)
                    {
                        UserScanQRCodePayResult qrCodePayResult = new UserScanQRCodePayResult();
                        qrCodePayResult.is_scan_qrcode_success = true;
                        qrCodePayResult.return_qrcode = xYFUserScanQRCodeReturnInfo.data;
                        qrCodePayResult.return_msg = "扫描二维码成功，正在处理中...";
                        qrCodePayResult.zenraren_order_number = m_paymentInfo.m_terminal_trace;
                        OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult(qrCodePayResult);
                    }

                    // Polling supplies the outcome, message, timeout flag and last query reply
                    // that the parsed fields below are drawn from.
                    is_success = PollingQueryPaymentResult(m_paymentInfo, out queryPaymentResult, out return_msg, out timeOut);
                }
                else
                {
                    // No polling runs on this branch, so timeOut stays false and the final report
                    // is a plain failure. If the API returned null, return_msg stays empty.
                    if (xYFUserScanQRCodeReturnInfo != null)
                    {
                        return_msg = "行业付客户端返回错误:(" + xYFUserScanQRCodeReturnInfo.msg + "),请稍后查看历史交易确认结果.";
                    }

                    if (OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult != null)
                    {
                        UserScanQRCodePayResult qrCodePayResult = new UserScanQRCodePayResult();
                        qrCodePayResult.is_scan_qrcode_success = false;
                        qrCodePayResult.return_qrcode = "";
                        qrCodePayResult.return_msg = return_msg;
                        qrCodePayResult.zenraren_order_number = m_paymentInfo.m_terminal_trace;
                        OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult(qrCodePayResult);
                    }
                }
            }

            // The final report has the same shape as in the barcode thread. pay_type comes only
            // from payWay parsing, since there is no auth code to derive it from.
            if (OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_XingYiFu;
                barCodePayResultInfo.is_pay_success = is_success;
                barCodePayResultInfo.return_msg = return_msg;

                if (timeOut)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }

                if (is_success)
                {
                    barCodePayResultInfo.result_code = ZENRARENPaymentResultCode.ZENRARENPayResult_Success;
                }
                else
                {
                    barCodePayResultInfo.result_code = ZENRARENPaymentResultCode.ZENRARENPayResult_Failure;
                }

                // queryPaymentResult is set only when polling ran, which implies m_paymentInfo was
                // non-null.
                if (queryPaymentResult != null)
                {
                    ParseQueryPaymentResultInfo(queryPaymentResult, ref barCodePayResultInfo, m_paymentInfo.m_terminal_trace);
                }

                if (m_paymentInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = m_paymentInfo.m_terminal_trace;
                }

                OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }

        //
        // 线程型退款
        //
        public static void ThreadXingYiFuPayRefundMethod(Object threadObject)
        {
            // Sends one refund request and polls the refund status when the channel reports the
            // refund as still processing. The result goes to the refund delegate.
            Boolean is_success = false;
            String result_code = ZENRARENPaymentResultCode.ZENRARENPayResult_Failure;
            String return_msg = "";

            PayRefundInfo payrefundInfo = null;
            XYFPayRefundReturnInfo payPayRefundResult = null;
            XYFPayRefundQueryInfo payQueryResult = null;


            Boolean isRepeat = false;// 是否重复查询
            Boolean timeOut = false;// 是否超时


            if (threadObject != null && threadObject.GetType() == typeof(PayRefundInfo))
            {
                payrefundInfo = (PayRefundInfo)threadObject;
            }

            if (payrefundInfo != null)
            {
                // The refund is keyed on the original payment's terminal trace and m_out_trade_no,
                // with the amount and pay type taken from the refund request.
                payPayRefundResult = XingYiFuPaymentAPI.XingYiFuPayRefund(payrefundInfo.m_paymentInfo.m_merchant_no,
                    payrefundInfo.m_paymentInfo.m_terminal_id, payrefundInfo.m_paymentInfo.m_access_token,
                    payrefundInfo.m_paymentInfo.m_terminal_trace, payrefundInfo.m_out_trade_no, payrefundInfo.m_refund_fee, payrefundInfo.m_pay_type);

                if (payPayRefundResult != null && payPayRefundResult.data != null)
                {
                    string ret_code = payPayRefundResult.code;
                    return_msg = payPayRefundResult.msg;

                    Boolean payRefundResult = false;

                    // Success settles at once. XingYiFu_Refund means still processing and hands
                    // off to polling, which also overwrites return_msg and may set timeOut. Any
                    // other code fails.
                    switch (ret_code)
                    {
                        case XingYiFuPaymentErrCode.XingYiFu_Success:
                            payRefundResult = true;
                            isRepeat = false;
                            break;
                        case XingYiFuPaymentErrCode.XingYiFu_Refund:
                            isRepeat = true;
                            payRefundResult = PollingRefundQueryPaymentResult(payrefundInfo, out payQueryResult, out return_msg, out timeOut);
                            break;
                        default:
                            payRefundResult = false;
                            isRepeat = false;
                            break;
                    }


                    // A successful refund always replaces the channel message with a fixed success
                    // text, while a failure keeps the message from the channel or from polling.
                    if (payRefundResult)
                    {
                        result_code = ZENRARENPaymentResultCode.ZENRARENPayResult_Success;
                        return_msg = "退款成功。";
                        is_success = true;
                    }
                    else
                    {
                        result_code = ZENRARENPaymentResultCode.ZENRARENPayResult_Failure;
                        is_success = false;
                    }
                }
                else if (payPayRefundResult != null && !String.IsNullOrEmpty(payPayRefundResult.msg))
                {
                    return_msg = "行业付客户端返回错误:(" + payPayRefundResult.msg + "),请稍后查看历史交易确认结果.";
                    // As in the barcode thread, IsPaymentQuery applied to the wrapped message
                    // decides whether to poll. Only a successful poll changes the failure defaults
                    // set at the top.
                    if (OnlinePaymentManager.IsPaymentQuery(return_msg))
                    {
                        isRepeat = true;
                        if (PollingRefundQueryPaymentResult(payrefundInfo, out payQueryResult, out return_msg, out timeOut))
                        {
                            result_code = ZENRARENPaymentResultCode.ZENRARENPayResult_Success;
                            return_msg = "退款成功。";
                            is_success = true;
                        }
                    }
                }
            }

            if (OnlinePaymentManager.delegateOnlinePaymentPayRefundResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_XingYiFu;
                barCodePayResultInfo.is_pay_success = is_success;
                barCodePayResultInfo.return_msg = return_msg;
                barCodePayResultInfo.result_code = result_code;
                if (timeOut)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }

                // isRepeat picks the parse source. When IsPaymentQuery rejected a data-less reply,
                // isRepeat stays false and the parser below returns early because data is null.
                if (!isRepeat)
                {
                    if (payPayRefundResult != null)
                    {
                        ParsePaymentRefundResultInfo(payPayRefundResult, ref barCodePayResultInfo, payrefundInfo.m_paymentInfo.m_terminal_trace);

                        // The parser sets pay_type to WeChat; this assignment then replaces it
                        // with the pay type from the refund request.
                        barCodePayResultInfo.pay_type = payrefundInfo.m_pay_type;
                    }
                }
                else
                {
                    if (payQueryResult != null)
                    {
                        ParsePaymentRefundResultQueryInfo(payQueryResult, ref barCodePayResultInfo, payrefundInfo.m_paymentInfo.m_terminal_trace);
                        barCodePayResultInfo.pay_type = payrefundInfo.m_pay_type;
                    }
                }

                if (payrefundInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = payrefundInfo.m_paymentInfo.m_terminal_trace;
                }

                OnlinePaymentManager.delegateOnlinePaymentPayRefundResult(barCodePayResultInfo);
            }

        }

        //
        // 解析退款支付结果
        //
        private static void ParsePaymentRefundResultInfo(XYFPayRefundReturnInfo queryPaymentResult, ref BarCodePayResult barCodePayResultInfo, String zenraren_order_number)
        {
            // Copies the threeOrderNo trade number and the refunded amount (refundAmt, not the
            // original total) into the result. channel_order_no and terminal_time are left
            // untouched.
            if (queryPaymentResult == null || queryPaymentResult.data == null)
            {
                return;
            }

            barCodePayResultInfo.pay_type = BelleRa.PayType.PayType_WeChat;
            barCodePayResultInfo.channel_trade_no = queryPaymentResult.data.threeOrderNo;
            barCodePayResultInfo.pay_platform_no = zenraren_order_number;
            barCodePayResultInfo.total_fee = queryPaymentResult.data.refundAmt;
        }

        //
        // 解析退款支付结果
        //
        private static void ParsePaymentRefundResultQueryInfo(XYFPayRefundQueryInfo queryPaymentResult, ref BarCodePayResult barCodePayResultInfo, String zenraren_order_number)
        {
            // Reads data.orderNo into channel_trade_no and refundAmt into total_fee. Like the
            // direct refund parser it sets WeChat, which the caller then overwrites.
            if (queryPaymentResult == null || queryPaymentResult.data == null)
            {
                return;
            }

            barCodePayResultInfo.pay_type = BelleRa.PayType.PayType_WeChat;
            barCodePayResultInfo.channel_trade_no = queryPaymentResult.data.orderNo;
            barCodePayResultInfo.pay_platform_no = zenraren_order_number;
            barCodePayResultInfo.total_fee = queryPaymentResult.data.refundAmt;
        }

        //
        // 轮询查询支付结果
        //
        public static Boolean PollingRefundQueryPaymentResult(PayRefundInfo barCodePayInfo, out XYFPayRefundQueryInfo payQueryResult, out String return_msg, out Boolean timeOut)
        {
            // Same shape as PollingQueryPaymentResult, but it checks refund status: 15 attempts
            // five seconds apart, with timeOut left true only if none of them decides.
            payQueryResult = null;
            return_msg = "";

            Boolean isRepeat = true;
            Boolean is_success = false;
            int num = 0;

            timeOut = true;

            // 循环执行
            for (; num < 15; num++)
            {
                // The refund query is keyed only on the original payment's terminal trace, so it
                // identifies the refund through the payment it belongs to.
                payQueryResult = XingYiFuPaymentAPI.XingYiFuPayRefundQuery(barCodePayInfo.m_paymentInfo.m_merchant_no,
                    barCodePayInfo.m_paymentInfo.m_terminal_id, barCodePayInfo.m_paymentInfo.m_access_token,
                    barCodePayInfo.m_paymentInfo.m_terminal_trace);

                if (payQueryResult != null && payQueryResult.data != null)
                {
                    string ret_code = payQueryResult.code;
                    return_msg = payQueryResult.msg;

                    // Only NotDone keeps polling here, a narrower pending set than the payment
                    // poller's three codes. Every code other than Success ends polling as a
                    // failure.
                    switch (ret_code)
                    {
                        case XingYiFuPaymentErrCode.XingYiFu_Success:
                            is_success = true;
                            timeOut = false;
                            isRepeat = false;
                            break;
                        case XingYiFuPaymentErrCode.XingYiFu_NotDone:
                            isRepeat = true;
                            break;
                        default:
                            is_success = false;
                            timeOut = false;
                            isRepeat = false;
                            break;
                    }

                    if (!isRepeat)
                    {
                        QuaviNex.Log.LogHelper.WriteDebugLog(typeof(XingYiFuPayManager), "行业付 查询支付状态结束...");
                        return is_success;
                    }
                }
                else if (payQueryResult != null && !String.IsNullOrEmpty(payQueryResult.msg))
                {
                    // A data-less reply does not stop the loop; its wrapped message is what the
                    // caller sees if no later attempt decides.
                    return_msg = "行业付客户端返回错误:(" + payQueryResult.msg + "),请稍后查看历史交易确认结果.";
                }

                // 秒钟 去查
                System.Threading.Thread.Sleep(5000);
            }

            // Reached only after all fifteen attempts stayed undecided, so this always returns
            // false with timeOut true.
            return is_success;
        }
    }
}
