/*
 * Runs JingDong payment operations on worker threads: barcode pay, user-scan QR code pay, a single
 * pay query and a refund. Each Thread* entry point takes a boxed request object and calls
 * JingDongPaymentAPI. When the first reply is pending, or is an error that IsPaymentQuery accepts,
 * it polls the order or refund query up to 15 times, five seconds apart. It then fills a
 * BarCodePayResult through one of the Parse* overloads and passes it to the matching static
 * delegate on OnlinePaymentManager, if one is set. Error replies become text through getJDerrorMsg
 * for "999999", or through the raw errorMsg for "000011".
 */
using System.Runtime.CompilerServices;
using BelleRa.Model;
using BelleRa.Model.JingDong;

namespace BelleRa.JingDongPayment
{
    /// <summary>
    /// Holds only static members. Results leave only through OnlinePaymentManager's static
    /// delegates, which are invoked on the calling worker thread.
    /// </summary>
    class JingDongPayManager : OnlinePaymentManager
    {
        /// <summary>
        /// Static, so one instance is shared by every thread and caller that reaches this class.
        /// </summary>
        public static JingDongParameterInfo m_JDParameterInfo = new JingDongParameterInfo();

        /// <summary>
        /// Takes an object so it can serve as a thread start routine. The argument must be exactly
        /// a PaymentInfo, since a derived type fails the GetType comparison. Anything else skips
        /// the API call, but the pay-result delegate is still invoked with a failure and an empty
        /// message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadJingDongBarCodePayMethod(object threadObject)
        {
            // These locals carry the outcome to the notification step. is_payquery_bool decides
            // whether the direct pay reply or the last polled query reply is parsed.
            // pay_timeout_bool is only ever set by the polling call.
            bool success_bool = false;
            bool is_payquery_bool = false;
            string strReturnXML = "";
            bool pay_timeout_bool = false;

            PaymentInfo barCodePayInfo = null;
            JDBarcodePayReturnInfo jdBarCodePayResult = null;
            JDOrderQueryDataInfo jdPayQueryResult = null;
            if (null != threadObject && threadObject.GetType() == typeof(PaymentInfo))
            {
                barCodePayInfo = (PaymentInfo)threadObject;
            }

            if (null != barCodePayInfo)
            {
                // The terminal trace sent here is later reused as out_trade_no for polling and as
                // the order number returned to the host.
                jdBarCodePayResult
                    = JingDongPaymentAPI.JingDongBarCodePay(
                            barCodePayInfo.m_merchant_no,
                            barCodePayInfo.m_terminal_id,
                            barCodePayInfo.m_access_token,
                            barCodePayInfo.m_terminal_trace,
                            barCodePayInfo.m_auth_no,
                            barCodePayInfo.m_total_fee);

                // Only a "000000" reply that carries data is read for an order status. Any other
                // reply, including null, falls to the error branch or leaves success false with an
                // empty message.
                if (null != jdBarCodePayResult
                    && false == string.IsNullOrEmpty(jdBarCodePayResult.result)
                    && jdBarCodePayResult.result == "000000"
                    && null != jdBarCodePayResult.data)
                {
                    string strOrderStatus = jdBarCodePayResult.data.orderStatus;
                    // The message text comes from data.errorMsg even on success. Polling replaces
                    // it with the query's payRemark whenever polling runs.
                    strReturnXML = jdBarCodePayResult.data.errorMsg;

                    // Both the English status code and its Chinese text are accepted. "支付超时" here
                    // counts as a plain failure, so the timeout error code is reported only when
                    // it comes from polling.
                    switch (strOrderStatus)
                    {
                        case ("SUCCESS"): // 交易成功
                        case ("交易成功"):
                            {
                                success_bool = true;
                                is_payquery_bool = false;
                            }
                            break;
                        case ("FAIL"): // 交易失败
                        case ("交易失败"):
                        case ("支付超时"):
                            {
                                success_bool = false;
                                is_payquery_bool = false;
                            }
                            break;
                        case ("DOPAYING"): // 正在支付
                        case ("正在支付"):
                            {
                                // A pending order is resolved by polling under the same terminal
                                // trace. This blocks the thread for up to about 75 seconds and
                                // overwrites strReturnXML with the query's message.
                                is_payquery_bool = true;
                                string strOutTradeNumber = barCodePayInfo.m_terminal_trace;
                                success_bool = PollingQueryJingDongPaymentResult(barCodePayInfo,
                                        strOutTradeNumber, out jdPayQueryResult, out strReturnXML, out pay_timeout_bool);
                            }
                            break;
                        default:
                            {
                                // An empty status is treated like a pending one and polled. Any
                                // other status not listed above is taken as a final failure, with
                                // no query.
                                if (true == string.IsNullOrEmpty(strOrderStatus))
                                {
                                    is_payquery_bool = true;
                                    string strOutTradeNumber = barCodePayInfo.m_terminal_trace;
                                    success_bool = PollingQueryJingDongPaymentResult(barCodePayInfo,
                                            strOutTradeNumber, out jdPayQueryResult, out strReturnXML, out pay_timeout_bool);
                                }
                                else
                                {
                                    success_bool = false;
                                    is_payquery_bool = false;
                                }
                            }
                            break;
                    }
                }
                else if (null != jdBarCodePayResult && null != jdBarCodePayResult.error)
                {
                    // For "999999", the error code is mapped to a fixed message. For "000011", the
                    // platform's own text is used. Any other result leaves strReturnXML empty
                    // before it is tested below.
                    if (jdBarCodePayResult.result == "999999")
                    {
                        strReturnXML = "支付返回错误：" + getJDerrorMsg(jdBarCodePayResult.error.errorCode, jdBarCodePayResult.error.errorMsg) + "。";
                    }
                    else if (jdBarCodePayResult.result == "000011")
                    {
                        strReturnXML = "支付返回错误：" + jdBarCodePayResult.error.errorMsg + "。";
                    }

                    // 如果调用支付结果出错，则调用支付查询接口
                    if (true == OnlinePaymentManager.IsPaymentQuery(strReturnXML))
                    {
                        // Marks that the notification must be built from the query reply rather
                        // than from the failed pay reply.
                        is_payquery_bool = true;
                        string strOutTradeNumber = barCodePayInfo.m_terminal_trace;
                        success_bool = PollingQueryJingDongPaymentResult(barCodePayInfo,
                                strOutTradeNumber, out jdPayQueryResult, out strReturnXML, out pay_timeout_bool);
                    }
                }
            }

            // 如果用户定义了支付结果返回事件，则通知用户
            if (null != OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult)
            {
                // 向调用者返回支付结果
                BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo = new BelleRa.DelegateModel.BarCodePayResult();
                // The callback object is built even when the request object was missing. In that
                // case it reports failure with whatever message was set.
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_JingDong;
                barCodePayResultInfo.is_pay_success = success_bool;
                barCodePayResultInfo.return_msg = strReturnXML;

                // Polling leaves timeOut true when it exhausts its 15 attempts. It also stays true
                // when polling stops early on a "999999" query error, because only a final status
                // clears it.
                if (true == pay_timeout_bool)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }

                if (true == success_bool)
                {
                    // The result_code is derived only from success_bool, so a pending or unknown
                    // status that ended in timeout reports "交易失败".
                    barCodePayResultInfo.result_code = "交易成功";
                }
                else
                {
                    barCodePayResultInfo.result_code = "交易失败";
                }
                // The Parse overload is picked by the static type of its argument. The direct pay
                // reply fills the fields when no query ran; otherwise the last polled query reply
                // does, and that reply may be an error reply or null.
                if (false == is_payquery_bool)
                {
                    if (null != jdBarCodePayResult)
                    {
                        // Parse returns immediately when data is null, so an error reply leaves
                        // these fields at their defaults.
                        ParseJingDongPaymentResultInfo(jdBarCodePayResult, ref barCodePayResultInfo);
                    }
                }
                else
                {
                    if (null != jdPayQueryResult
                        && null != jdPayQueryResult.data)
                    {
                        ParseJingDongPaymentResultInfo(jdPayQueryResult, ref barCodePayResultInfo);
                    }
                }

                // The terminal trace number set here replaces the requestNum that the parse step
                // wrote into zenraren_order_number, so the host always gets back its own order
                // number.
                if (null != barCodePayInfo)
                {
                    barCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                }

                // The handler runs synchronously on this worker thread, not on the thread that
                // started the payment.
                OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }

        /// <summary>
        /// Copies identifiers, amount and completion time from a direct barcode pay reply into the
        /// caller's result. The object is passed by ref and updated in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParseJingDongPaymentResultInfo(
                            JDBarcodePayReturnInfo jdBarCodePayResult,
                            ref BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo)
        {
            // Without data there is nothing to copy; the result keeps what the caller already set,
            // such as is_pay_success and return_msg.
            if (null == jdBarCodePayResult || null == jdBarCodePayResult.data)
            {
                return;
            }

            // A null or empty value leaves pay_type at its default.
            if (false == string.IsNullOrEmpty(jdBarCodePayResult.data.payWay))
            {
                string strPayType = jdBarCodePayResult.data.payWay;
                barCodePayResultInfo.pay_type = getPayType(strPayType);
            }
            barCodePayResultInfo.channel_trade_no = jdBarCodePayResult.data.orderNum; // 渠道返回的交易流水号，京东与合作伙伴的支付流水号（原交易号）
            barCodePayResultInfo.pay_platform_no = jdBarCodePayResult.data.requestNum; // 电子钱包方的交易流水号（唯一）推荐使用
            barCodePayResultInfo.zenraren_order_number = jdBarCodePayResult.data.requestNum; // 电子钱包方的交易流水号（唯一）
            // total_fee is taken from data.amount here. The query overload reads orderAmount
            // instead, because the two reply types name this field differently.
            barCodePayResultInfo.total_fee = jdBarCodePayResult.data.amount; // 支付金额
            barCodePayResultInfo.terminal_time = jdBarCodePayResult.data.completeTime; // 完成交易时间
        }

        /// <summary>
        /// Same mapping as the pay-reply overload, but for a query reply. The pay method is read
        /// from the first pay record instead of from the top level of data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParseJingDongPaymentResultInfo(
                            JDOrderQueryDataInfo jdPayQueryResult,
                            ref BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo)
        {
            if (null == jdPayQueryResult || null == jdPayQueryResult.data)
            {
                return;
            }

            // The check covers a null list but not an empty one. Indexing [0] assumes at least one
            // pay record; a null or empty payWay leaves pay_type at its default.
            if (null != jdPayQueryResult.data.payRecordList
                && false == string.IsNullOrEmpty(jdPayQueryResult.data.payRecordList[0].payWay))
            {
                string strPayType = jdPayQueryResult.data.payRecordList[0].payWay;
                barCodePayResultInfo.pay_type = getPayType(strPayType);
            }
            barCodePayResultInfo.channel_trade_no = jdPayQueryResult.data.orderNum; // 渠道返回的交易流水号，京东与合作伙伴的支付流水号（原交易号）
            barCodePayResultInfo.pay_platform_no = jdPayQueryResult.data.requestNum; // 电子钱包方的交易流水号（唯一）推荐使用
            barCodePayResultInfo.zenraren_order_number = jdPayQueryResult.data.requestNum; // 电子钱包方的交易流水号（唯一）
            barCodePayResultInfo.total_fee = jdPayQueryResult.data.orderAmount; // 支付金额
            barCodePayResultInfo.terminal_time = jdPayQueryResult.data.completeTime; // 完成交易时间
        }

        /// <summary>
        /// Fills refund identifiers and the refunded amount from a direct refund reply. Unlike the
        /// other overloads, it leaves pay_type, channel_trade_no and terminal_time untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParseJingDongPaymentResultInfo(
                            JDPayRefundReturnInfo jdPayRefundResult,
                            ref BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo)
        {
            if (null == jdPayRefundResult || null == jdPayRefundResult.data)
            {
                return;
            }
            // The refund's bank request number goes to channel_order_no, not channel_trade_no. The
            // refund-query overload writes it into both.
            barCodePayResultInfo.channel_order_no = jdPayRefundResult.data.bankRequestNum; // 渠道流水号
            barCodePayResultInfo.pay_platform_no = jdPayRefundResult.data.orderNum; // 电子钱包系统方的订单编号
            barCodePayResultInfo.zenraren_order_number = jdPayRefundResult.data.refundRequestNum; // 电子钱包的退款流水号
            barCodePayResultInfo.total_fee = jdPayRefundResult.data.refundAmount; // 退款金额
        }


        // 支付结果轮询方法
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static
            bool PollingQueryJingDongPaymentResult(PaymentInfo barCodePayInfo,
                                                   string out_trade_no,
                                                   out JDOrderQueryDataInfo jdPayQueryResult,
                                                   out string return_msg,
                                                   out bool timeOut)
        {
            // Polls the order query until a final status arrives, a "999999" error occurs, or 15
            // attempts have run. It returns true only for a success status. Example: pending on
            // attempts 1 to 3 and "SUCCESS" on attempt 4 gives true, timeOut false, after three
            // 5-second sleeps (about 15 s).
            jdPayQueryResult = null;
            return_msg = "";
            bool loopstate = true;
            bool success_bool = false;
            // Counts attempts that ended in a sleep. The loop condition caps the total at 15
            // queries.
            int queryNum = 0;
            // Starts as true and stays true unless a final success or failure status is seen.
            timeOut = true;

            while (queryNum < 15)
            {
                // Overwritten on each attempt, so the caller receives the reply from the last
                // attempt made, which may be null or an error reply.
                jdPayQueryResult = JingDongPaymentAPI.JingDongPayQuery(
                                    barCodePayInfo.m_merchant_no,
                                    barCodePayInfo.m_terminal_id,
                                    barCodePayInfo.m_access_token,
                                    out_trade_no);

                if (null != jdPayQueryResult
                && false == string.IsNullOrEmpty(jdPayQueryResult.result)
                && jdPayQueryResult.result == "000000"
                && null != jdPayQueryResult.data)
                {
                    string strPayQueryResultState = jdPayQueryResult.data.status;
                    // Each successful query replaces return_msg with payRemark, so the message
                    // reflects the latest reply.
                    return_msg = jdPayQueryResult.data.payRemark;

                    // Only the Chinese pending text is listed as pending here. An English
                    // "DOPAYING" status lands in the default branch.
                    switch (strPayQueryResultState)
                    {
                        // 正在支付
                        case ("正在支付"):
                            {
                                loopstate = true;
                            }
                            break;
                        // 交易失败、支付超时
                        case ("FAIL"):
                        case ("交易失败"):
                        case ("支付超时"):
                            {
                                success_bool = false;
                                timeOut = false;
                                loopstate = false;
                            }
                            break;
                        // 交易成功
                        case ("SUCCESS"):
                        case ("交易成功"):
                            {
                                success_bool = true;
                                timeOut = false;
                                loopstate = false;
                            }
                            break;
                        default:
                            {
                                // An empty status keeps polling. A non-empty unrecognised status
                                // also keeps polling but clears timeOut; the flag is set again
                                // only if the loop reaches its 15th attempt.
                                if (true == string.IsNullOrEmpty(strPayQueryResultState))
                                {
                                    loopstate = true;
                                }
                                else
                                {
                                    success_bool = false;
                                    timeOut = false;
                                    loopstate = true;
                                }
                            }
                            break;
                    }

                    // 得到最终结果时，退出循环。
                    if (false == loopstate)
                    {
                        break;
                    }
                }
                else if (null != jdPayQueryResult && null != jdPayQueryResult.error)
                {
                    if (jdPayQueryResult.result == "999999")
                    {
                        return_msg = "支付返回错误：" + getJDerrorMsg(jdPayQueryResult.error.errorCode, jdPayQueryResult.error.errorMsg) + "。";
                        break;
                    }
                    else if (jdPayQueryResult.result == "000011")
                    {
                        return_msg = "支付返回错误：" + jdPayQueryResult.error.errorMsg + "。";
                    }
                }

                // 间隔5秒重试
                System.Threading.Thread.Sleep(5000);
                // The sleep also follows the final attempt, so 15 non-final attempts hold the
                // thread for about 75 seconds before returning.
                queryNum++;

                // 如果休眠次数大于15次，这里为15次，那么超时时间为75秒，则跳出循环
                if (queryNum == 15)
                {
                    // Restores the timeout flag in case an unrecognised status cleared it on an
                    // earlier attempt.
                    timeOut = true;
                }
            }

            return success_bool;
        }

        /// <summary>
        /// Performs one pay query with no polling and reports it through the pay-query delegate.
        /// The argument must be exactly a PayQueryInfo. The default failure text stays when the
        /// query is skipped, fails without a usable error, or returns an unlisted error code.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadJingDongPayQueryMethod(object threadObject)
        {
            bool success_bool = false;
            string result_code = "交易失败"; //枚举值：1:交易成功 2:交易失败
            string strReturnXML = "示例公司后台未返回支付结果";

            PayQueryInfo payQueryInfo = null;
            if (null != threadObject && threadObject.GetType() == typeof(PayQueryInfo))
            {
                payQueryInfo = (PayQueryInfo)threadObject;
            }

            JDOrderQueryDataInfo jdPayQueryResult = null;
            if (null != payQueryInfo)
            {
                // An empty order number skips the query entirely. The host then gets the default
                // failure result, with only zenraren_order_number filled.
                if (false == string.IsNullOrEmpty(payQueryInfo.m_out_trade_no))
                {
                    // Credentials come from the nested m_paymentInfo. The order is identified by
                    // m_out_trade_no rather than the terminal trace.
                    jdPayQueryResult = JingDongPaymentAPI.JingDongPayQuery(
                                    payQueryInfo.m_paymentInfo.m_merchant_no,
                                    payQueryInfo.m_paymentInfo.m_terminal_id,
                                    payQueryInfo.m_paymentInfo.m_access_token,
                                    payQueryInfo.m_out_trade_no);

                    if (null != jdPayQueryResult
                        && false == string.IsNullOrEmpty(jdPayQueryResult.result)
                        && jdPayQueryResult.result == "000000")
                    {
                        // Unlike the polling path, data is not checked for null on a "000000"
                        // reply. Both the English code and the Chinese text count as paid.
                        string strPayQueryResultState = jdPayQueryResult.data.status;
                        strReturnXML = jdPayQueryResult.data.payRemark;

                        // Any other status, including a pending one, leaves the result as a
                        // failure. This call never polls until a final state arrives.
                        if (strPayQueryResultState == "交易成功" || strPayQueryResultState == "SUCCESS")
                        {
                            success_bool = true;
                            result_code = "交易成功";
                        }
                    }
                    else if (null != jdPayQueryResult && null != jdPayQueryResult.error)
                    {
                        if (jdPayQueryResult.result == "999999")
                        {
                            strReturnXML = "支付返回错误：" + getJDerrorMsg(jdPayQueryResult.error.errorCode, jdPayQueryResult.error.errorMsg) + "。";
                        }
                        else if (jdPayQueryResult.result == "000011")
                        {
                            strReturnXML = "支付返回错误：" + jdPayQueryResult.error.errorMsg + "。";
                        }
                    }
                }
            }

            // 如果用户定义了刷卡付款查询支付结果返回事件，则通知用户
            if (null != OnlinePaymentManager.delegateOnlinePaymentPayQueryResult)
            {
                // 向调用者返回刷卡付款查询支付结果
                BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo = new BelleRa.DelegateModel.BarCodePayResult();
                // pay_platform_type is not set in this method, unlike the pay and refund
                // notifications.
                barCodePayResultInfo.is_pay_success = success_bool;
                barCodePayResultInfo.result_code = result_code;
                barCodePayResultInfo.return_msg = strReturnXML;

                if (null != jdPayQueryResult)
                {
                    // This runs even for an error reply. The overload's own null-data guard then
                    // leaves the identifier fields empty.
                    ParseJingDongPaymentResultInfo(jdPayQueryResult, ref barCodePayResultInfo);
                }

                if (null != payQueryInfo && null != payQueryInfo.m_paymentInfo)
                {
                    // Applied after parsing so that it replaces the requestNum written by the
                    // parse step.
                    barCodePayResultInfo.zenraren_order_number = payQueryInfo.m_paymentInfo.m_terminal_trace;
                }

                OnlinePaymentManager.delegateOnlinePaymentPayQueryResult(barCodePayResultInfo);
            }
        }

        /// <summary>
        /// Sends a refund for m_out_trade_no and confirms it by polling the refund query. It then
        /// notifies the refund delegate with the refund-query record when one was received, or with
        /// the refund reply otherwise. Success is reported only when the polled refund record
        /// reaches "交易成功".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadJingDongPayRefundMethod(object threadObject)
        {
            bool success_bool = false;
            string result_code = "交易失败"; //枚举值：1:交易成功 2:交易失败
            string strReturnXML = "示例公司后台未返回退款结果";

            PayRefundInfo barCodeRefundInfo = null;
            JDPayRefundReturnInfo jdPayRefundResult = null;
            if (null != threadObject && threadObject.GetType() == typeof(PayRefundInfo))
            {
                barCodeRefundInfo = (PayRefundInfo)threadObject;
            }

            JDPayQueryRefundReturnInfo jdPayQueryResult = null;
            // Receives the polling call's timeout flag. The refund notification does not carry a
            // timeout error code.
            bool bStatusIsPhysicalRefunding = false;
            if (null != barCodeRefundInfo)
            {
                jdPayRefundResult = JingDongPaymentAPI.JingDongPayRefund(
                                                            barCodeRefundInfo.m_paymentInfo.m_merchant_no,
                                                            barCodeRefundInfo.m_paymentInfo.m_terminal_id,
                                                            barCodeRefundInfo.m_paymentInfo.m_access_token,
                                                            barCodeRefundInfo.m_out_trade_no,
                                                            barCodeRefundInfo.m_refund_fee,
                                                            barCodeRefundInfo.m_paymentInfo.m_terminal_trace);

                // A non-empty result always enters the switch, so every result code, success or
                // error, is handled there.
                if (null != jdPayRefundResult && (false == string.IsNullOrEmpty(jdPayRefundResult.result)))
                {
                    string strPayRefundResult = jdPayRefundResult.result;

                    switch (strPayRefundResult)
                    {
                        case ("000000"): // 交易成功
                            {
                                // The refund reply's data.orderNum and data.refundRequestNum are
                                // what the refund query looks up. An accepted refund is therefore
                                // confirmed by polling rather than trusted directly.
                                success_bool = PollingQueryJingDongPaymentRefundResult(barCodeRefundInfo,
                                                    jdPayRefundResult,
                                                    out jdPayQueryResult,
                                                    out strReturnXML,
                                                    out bStatusIsPhysicalRefunding);

                                // On success the polled failReason message is replaced with fixed
                                // success text. On failure, return_msg is whatever the polling
                                // left, such as failReason or an error text.
                                if (true == success_bool)
                                {
                                    strReturnXML = "退款成功";
                                    result_code = "交易成功";
                                }
                            }
                            break;
                        // Error text is built the same way as elsewhere. Polling is attempted only
                        // when the error reply still carries data, because the query needs the
                        // order number and refund request number from it.
                        default: // 交易失败
                            {
                                result_code = "交易失败";
                                success_bool = false;
                                if (null != jdPayRefundResult.error)
                                {
                                    if (strPayRefundResult == "999999")
                                    {
                                        strReturnXML = "支付返回错误：" + getJDerrorMsg(jdPayRefundResult.error.errorCode, jdPayRefundResult.error.errorMsg) + "。";
                                    }
                                    else if (strPayRefundResult == "000011")
                                    {
                                        strReturnXML = "支付返回错误：" + jdPayRefundResult.error.errorMsg + "。";
                                    }
                                }

                                // 如果调用支付结果出错，则调用支付查询接口
                                if (null != jdPayRefundResult.data && true == OnlinePaymentManager.IsPaymentQuery(strReturnXML))
                                {
                                    success_bool = PollingQueryJingDongPaymentRefundResult(barCodeRefundInfo,
                                                        jdPayRefundResult,
                                                        out jdPayQueryResult,
                                                        out strReturnXML,
                                                        out bStatusIsPhysicalRefunding);

                                    if (true == success_bool)
                                    {
                                        strReturnXML = "退款成功";
                                        result_code = "交易成功";
                                    }
                                }
                            }
                            break;
                    }
                }
                else if (null != jdPayRefundResult && null != jdPayRefundResult.error)
                {
                    if (jdPayRefundResult.result == "999999")
                    {
                        strReturnXML = "支付返回错误：" + getJDerrorMsg(jdPayRefundResult.error.errorCode,
                            jdPayRefundResult.error.errorMsg) + "。";
                    }
                    else if (jdPayRefundResult.result == "000011")
                    {
                        strReturnXML = "支付返回错误：" + jdPayRefundResult.error.errorMsg + "。";
                    }
                }
            }

            // 如果用户定义了刷卡付款退款支付结果返回事件，则通知用户
            if (null != OnlinePaymentManager.delegateOnlinePaymentPayRefundResult)
            {
                // 向调用者返回支付结果
                BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo = new BelleRa.DelegateModel.BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_JingDong;
                barCodePayResultInfo.is_pay_success = success_bool;
                barCodePayResultInfo.return_msg = strReturnXML;
                barCodePayResultInfo.result_code = result_code;


                // A refund-query reply, even an unsuccessful one, takes precedence over the refund
                // reply for filling identifiers and amount.
                if (null != jdPayQueryResult)
                {
                    // 退款查询解析
                    ParseJingDongPaymentQueryResultInfo(jdPayQueryResult, ref barCodePayResultInfo);
                }
                else
                {
                    if (null != jdPayRefundResult)
                    {
                        // 退款解析
                        ParseJingDongPaymentResultInfo(jdPayRefundResult, ref barCodePayResultInfo);
                    }
                }

                if (null != barCodeRefundInfo && null != barCodeRefundInfo.m_paymentInfo)
                {
                    // Overrides the refundRequestNum written by either parse step with the host's
                    // own terminal trace.
                    barCodePayResultInfo.zenraren_order_number = barCodeRefundInfo.m_paymentInfo.m_terminal_trace;
                }

                OnlinePaymentManager.delegateOnlinePaymentPayRefundResult(barCodePayResultInfo);
            }
        }

        // 轮询退款查询支付结果
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static
            bool PollingQueryJingDongPaymentRefundResult(
                        PayRefundInfo barCodePayInfo,
                        JDPayRefundReturnInfo jdPayRefundResult,
                        out JDPayQueryRefundReturnInfo jdPayQueryResult,
                        out string return_msg,
                        out bool timeOut)
        {
            // Has the same loop shape, limits and timeout rules as the payment poll, but reads the
            // status and failReason from the first refund record. Only the Chinese status texts
            // are recognised, so an English status keeps polling until the 15 attempts run out.
            jdPayQueryResult = null;
            return_msg = "";
            bool loopstate = true;
            bool success_bool = false;
            int queryNum = 0;
            timeOut = true;

            while (queryNum < 15)
            {
                // Looks up the refund by the original terminal trace, plus the order number and
                // refund request number taken from the refund reply.
                jdPayQueryResult = JingDongPaymentAPI.JingDongPayRefundQuery(
                                    barCodePayInfo.m_paymentInfo.m_merchant_no,
                                    barCodePayInfo.m_paymentInfo.m_terminal_id,
                                    barCodePayInfo.m_paymentInfo.m_terminal_trace,
                                    jdPayRefundResult.data.orderNum,
                                    jdPayRefundResult.data.refundRequestNum);

                if (null != jdPayQueryResult
                && false == string.IsNullOrEmpty(jdPayQueryResult.result)
                && jdPayQueryResult.result == "000000"
                && null != jdPayQueryResult.data)
                {
                    // Only the first refund record is examined, whatever the list holds.
                    JDPayQueryRefundReturnInfoDataRecordList recordList = jdPayQueryResult.data.refundRecordList[0];
                    string strPayQueryResultState = recordList.status;
                    return_msg = recordList.failReason;

                    switch (strPayQueryResultState)
                    {
                        // 处理中
                        case ("正在支付"):
                            {
                                loopstate = true;
                            }
                            break;
                        // 失败
                        case ("交易失败"):
                            {
                                success_bool = false;
                                timeOut = false;
                                loopstate = false;
                            }
                            break;
                        // 成功
                        case ("交易成功"):
                            {
                                success_bool = true;
                                timeOut = false;
                                loopstate = false;
                            }
                            break;
                        default:
                            {
                                if (true == string.IsNullOrEmpty(strPayQueryResultState))
                                {
                                    loopstate = true;
                                }
                                else
                                {
                                    // An unrecognised non-empty status clears timeOut but keeps
                                    // polling. Reaching 15 attempts sets timeOut back to true.
                                    success_bool = false;
                                    timeOut = false;
                                    loopstate = true;
                                }
                            }
                            break;
                    }

                    // 得到最终结果时，退出循环。
                    if (false == loopstate)
                    {
                        break;
                    }
                }
                else if (null != jdPayQueryResult && null != jdPayQueryResult.error)
                {
                    // As in the payment poll, "999999" stops immediately with timeOut still true,
                    // while "000011" only records its text and retries.
                    if (jdPayQueryResult.result == "999999")
                    {
                        return_msg = "支付返回错误："
                            + getJDerrorMsg(jdPayQueryResult.error.errorCode, jdPayQueryResult.error.errorMsg)
                            + "。";
                        break;
                    }
                    else if (jdPayQueryResult.result == "000011")
                    {
                        return_msg = "支付返回错误：" + jdPayQueryResult.error.errorMsg + "。";
                    }
                }

                // 间隔5秒重试
                System.Threading.Thread.Sleep(5000);
                queryNum++;

                // 如果休眠次数大于15次，这里为15次，那么超时时间为75秒，则跳出循环
                if (queryNum == 15)
                {
                    timeOut = true;
                }
            }

            return success_bool;
        }

        /// <summary>
        /// Maps the first refund record of a refund-query reply into the result. It returns without
        /// changes when the reply, its data or the record list is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParseJingDongPaymentQueryResultInfo(
                    JDPayQueryRefundReturnInfo jdPayRefundResult,
                    ref BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo)
        {
            if (null == jdPayRefundResult || null == jdPayRefundResult.data
                || null == jdPayRefundResult.data.refundRecordList)
            {
                return;
            }

            // The same bankRequestNum fills both channel_order_no and channel_trade_no, whereas
            // the direct refund overload fills only channel_order_no.
            barCodePayResultInfo.channel_order_no = jdPayRefundResult.data.refundRecordList[0].bankRequestNum;// 退款渠道流水号：微信退款的单号或支付宝退款的批次号
            barCodePayResultInfo.channel_trade_no = jdPayRefundResult.data.refundRecordList[0].bankRequestNum;// 退款渠道返回的交易流水号，微信退款的单号或支付宝退款的批次号
            barCodePayResultInfo.pay_platform_no = jdPayRefundResult.data.refundRecordList[0].orderNum; // 电子钱包系统方的订单编号
            barCodePayResultInfo.zenraren_order_number = jdPayRefundResult.data.refundRecordList[0].refundRequestNum; // 电子钱包的退款流水号
            barCodePayResultInfo.total_fee = jdPayRefundResult.data.refundRecordList[0].refundAmount; // 退款金额
            barCodePayResultInfo.terminal_time = jdPayRefundResult.data.refundRecordList[0].refundTime; // 退款时间
        }

        /// <summary>
        /// Requests a QR code and reports it at once through the QR-code delegate. It then polls
        /// the payment under the terminal trace while the customer scans, and finally reports the
        /// outcome through the pay-result delegate. A poll that ends with timeOut true triggers a
        /// cancel of the order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadJingDongUserScanQRCodeToPayMethod(object threadObject)
        {
            bool success_bool = false;
            // Keeps this default text when the QR request fails without a recognised error code.
            // Polling overwrites it on the success path.
            string strReturnXML = "示例公司后台未返回支付结果";
            bool bTimeout = false;

            PaymentInfo userScanQRCodeToPayInfo = null;
            JDOrderQueryDataInfo jdPayQueryResult = null;
            if (null != threadObject && threadObject.GetType() == typeof(PaymentInfo))
            {
                userScanQRCodeToPayInfo = (PaymentInfo)threadObject;
            }

            if (null != userScanQRCodeToPayInfo)
            {
                JDUserScanQRCodeReturnInfo jdUserScanQRCodeResult
                    = JingDongPaymentAPI.JingDongUserScanQRCodeToPay(
                                            userScanQRCodeToPayInfo.m_merchant_no,
                                            userScanQRCodeToPayInfo.m_terminal_id,
                                            userScanQRCodeToPayInfo.m_access_token,
                                            userScanQRCodeToPayInfo.m_terminal_trace,
                                            userScanQRCodeToPayInfo.m_total_fee);

                // A "000000" reply is required before the QR url is read. Any other reply takes
                // the failure branch, which reports is_scan_qrcode_success false.
                if (null != jdUserScanQRCodeResult && false == string.IsNullOrEmpty(jdUserScanQRCodeResult.result)
                    && jdUserScanQRCodeResult.result == "000000")  // 向京东支付发送扫码支付请求成功
                {
                    if (jdUserScanQRCodeResult.result == "000000")// 向京东支付发送扫码支付请求成功
                    {
                        // 如果用户定义了扫码结果返回给用户的事件，则通知用户
                        if (null != OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult)
                        {
                            // 向调用者返回扫码支付结果
                            BelleRa.DelegateModel.UserScanQRCodePayResult userScanQRCodePayResult
                                        = new BelleRa.DelegateModel.UserScanQRCodePayResult();

                            userScanQRCodePayResult.is_scan_qrcode_success = true;
                            userScanQRCodePayResult.return_qrcode = jdUserScanQRCodeResult.data.url; // 二维码图片地址

                            userScanQRCodePayResult.return_msg = "获取二维码图片成功";

                            userScanQRCodePayResult.zenraren_order_number = userScanQRCodeToPayInfo.m_terminal_trace;

                            // The QR-code handler is invoked before polling starts, so the host
                            // can show the code while this thread waits up to about 75 seconds for
                            // the result.
                            OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult(userScanQRCodePayResult);
                        }

                        // 支付后，检查支付服务器支付结果
                        string strOutTradeNumber = userScanQRCodeToPayInfo.m_terminal_trace;
                        // The QR path reuses the barcode payment poll, so its status handling and
                        // timeout rules apply unchanged.
                        success_bool = PollingQueryJingDongPaymentResult(userScanQRCodeToPayInfo,
                                                                            strOutTradeNumber,
                                                                            out jdPayQueryResult,
                                                                            out strReturnXML,
                                                                            out bTimeout);
                    }
                }
                else
                {
                    // Error text is built only when the reply has both an error and a result.
                    // Otherwise the default "未返回支付结果" message is reported.
                    if (null != jdUserScanQRCodeResult && null != jdUserScanQRCodeResult.error
                        && false == string.IsNullOrEmpty(jdUserScanQRCodeResult.result))
                    {
                        if (jdUserScanQRCodeResult.result == "999999")
                        {
                            strReturnXML = "用户扫码返回错误：" + getJDerrorMsg(jdUserScanQRCodeResult.error.errorCode,
                                jdUserScanQRCodeResult.error.errorMsg) + "。";
                        }
                        else if (jdUserScanQRCodeResult.result == "000011")
                        {
                            strReturnXML = "用户扫码返回错误：" + jdUserScanQRCodeResult.error.errorMsg + "。";
                        }
                    }

                    // 如果用户定义了扫码结果返回给用户的事件，则通知用户
                    if (null != OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult)
                    {
                        // 向调用者返回扫码支付结果
                        BelleRa.DelegateModel.UserScanQRCodePayResult userScanQRCodePayResult
                                    = new BelleRa.DelegateModel.UserScanQRCodePayResult();

                        userScanQRCodePayResult.is_scan_qrcode_success = false;
                        userScanQRCodePayResult.return_qrcode = "";
                        userScanQRCodePayResult.return_msg = strReturnXML;

                        // The QR failure is reported through the QR-code delegate here. The
                        // pay-result delegate below is also invoked with a failure.
                        userScanQRCodePayResult.zenraren_order_number = userScanQRCodeToPayInfo.m_terminal_trace;

                        OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult(userScanQRCodePayResult);
                    }
                }
            }

            // 如果用户定义了支付结果返回事件，则通知用户
            if (null != OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult)
            {
                // 向调用者返回支付结果
                BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo = new BelleRa.DelegateModel.BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_JingDong;
                barCodePayResultInfo.is_pay_success = success_bool;
                barCodePayResultInfo.return_msg = strReturnXML;

                // bTimeout can only be true after polling, so the QR failure branch never cancels.
                // Because this check sits inside the delegate check, the cancel is issued only
                // when a pay-result handler is registered.
                if (true == bTimeout)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;

                    // 调用撤销交易
                    JingDongPaymentAPI.JingDongCancel(
                                            userScanQRCodeToPayInfo.m_merchant_no,
                                            userScanQRCodeToPayInfo.m_terminal_id,
                                            userScanQRCodeToPayInfo.m_access_token,
                                            userScanQRCodeToPayInfo.m_terminal_trace);
                }
                if (true == success_bool)
                {
                    barCodePayResultInfo.result_code = "交易成功";
                }
                else
                {
                    barCodePayResultInfo.result_code = "交易失败";
                }

                // Fills identifiers from the last polled query reply. When no polling happened,
                // the result carries only the flags, message and order number.
                if (null != jdPayQueryResult)
                {
                    ParseJingDongPaymentResultInfo(jdPayQueryResult, ref barCodePayResultInfo);
                }

                if (null != userScanQRCodeToPayInfo)
                {
                    barCodePayResultInfo.zenraren_order_number = userScanQRCodeToPayInfo.m_terminal_trace;
                }

                OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }

        /// <summary>
        /// Maps a known error code to a fixed message, ignoring the platform's text. An unknown
        /// code returns strErrorMsg unchanged. Example: errorCode "10004" gives "订单不存在", which
        /// callers wrap as "支付返回错误：订单不存在。". The "000006" text is returned with its "{0}"
        /// placeholder unformatted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string getJDerrorMsg(string errorCode, string strErrorMsg)
        {
            string reMsg = strErrorMsg;
            switch (errorCode)
            {
                case ("000001"):
                    reMsg = "待支付";
                    break;
                case ("000002"):
                    reMsg = "系统繁忙，请稍后重试";
                    break;
                case ("000003"):
                    reMsg = "签名验签失败";
                    break;
                case ("000004"):
                    reMsg = "协议非法";
                    break;
                case ("000005"):
                    reMsg = "系统异常";
                    break;
                case ("000006"):
                    reMsg = "参数{0}不合法";
                    break;
                case ("000007"):
                    reMsg = "交易超时";
                    break;
                case ("10001"):
                    reMsg = "商户非法";
                    break;
                case ("10002"):
                    reMsg = "收银请求支付失败";
                    break;
                case ("10003"):
                    reMsg = "交易信息不一致";
                    break;
                case ("10004"):
                    reMsg = "订单不存在";
                    break;
                case ("10005"):
                    reMsg = "交易成功，不可退款";
                    break;
                case ("10006"):
                    reMsg = "订单状态退款失败";
                    break;
                case ("10007"):
                    reMsg = "支付失败";
                    break;
                case ("10008"):
                    reMsg = "退款失败";
                    break;
                case ("10009"):
                    reMsg = "已操作";
                    break;
                case ("10010"):
                    reMsg = "量子密钥不足";
                    break;
                case ("10011"):
                    reMsg = "修改失败";
                    break;
                case ("10012"):
                    reMsg = "交易关闭";
                    break;
                case ("10013"):
                    reMsg = "无交易১";
                    break;
                case ("10014"):
                    reMsg = "本次撤销未产生退款";
                    break;
                case ("10015"):
                    reMsg = "绑定用户不能为空";
                    break;
                case ("10016"):
                    reMsg = "绑定状态与请求不符";
                    break;
                case ("10017"):
                    reMsg = "用户未绑定";
                    break;
                case ("10018"):
                    reMsg = "退款金额超出原交易金额";
                    break;
                case ("10019"):
                    reMsg = "无退款记录";
                    break;
                case ("10020"):
                    reMsg = "该退款单号已退款，无需继续退款";
                    break;
                case ("10021"):
                    reMsg = "该退款单号已存在，只能发起退款查询";
                    break;
                case ("10022"):
                    reMsg = "订单退款中";
                    break;
                case ("10023"):
                    reMsg = "交易金额小于撤销单未退款的金额";
                    break;
                case ("10024"):
                    reMsg = "余额不足";
                    break;
                default:
                    break;
            }

            // For an unmapped code this is the caller's errorMsg, possibly null. String
            // concatenation in the callers then treats null as empty.
            return reMsg;
        }


        /// <summary>
        /// Converts the payWay text from a reply into PayType. Both "微信" and any unrecognised or
        /// unlisted value yield PayType_WeChat. Example: "支付宝" gives PayType_Alipay, while an
        /// unlisted value gives PayType_WeChat.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static PayType getPayType(string strPayType)
        {
            PayType payType = PayType.PayType_WeChat;
            switch (strPayType)
            {
                case ("微信"):
                    break;
                case ("支付宝"):
                    payType = PayType.PayType_Alipay;
                    break;
                case ("银联扫码"):
                    payType = PayType.PayType_UnionpayQRCode;
                    break;
                case ("京东钱包"):
                    payType = PayType.PayType_JDWallet;
                    break;
                case ("红包账户"):
                    payType = PayType.PayType_RED_PACKET;
                    break;
                case ("余额账户"):
                    payType = PayType.PayType_ACCOUNT;
                    break;
                default:
                    break;
            }

            // Callers invoke this only for a non-empty payWay, so an empty value never reaches
            // here and leaves pay_type unchanged in the result.
            return payType;
        }
    }

}
