/*
 * Runs barcode payment, payment query and refund against the QinHuangDao bank API. Each operation
 * is a thread entry method that takes an untyped object and blocks its thread until it is done.
 * Each entry method calls the bank API, maps respCode and tradeStatus to success or failure and,
 * for payment and refund, may poll by re-querying every 5 seconds. It then fills a
 * BarCodePayResult through one of three ParseQinHuangDaoBankPaymentResultInfo overloads. Finally
 * it passes the result to a static callback delegate not declared in this class; nothing is
 * reported while that delegate is null, though the bank calls still run.
 */
using System;
using System.Threading;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;
using QuaviNex;
using BelleRa.Model;
using BelleRa.DelegateModel;
using BelleRa.Model.QinHuangDaoBank;

namespace BelleRa.QinHuangDaoBankPayment
{
    /// <summary>
    /// 秦皇岛银行支付管理
    /// </summary>
    internal class QinHuangDaoBankPayManager : OnlinePaymentManager
    {
        /// <summary>
        /// QinHuangDaoBankBarCodePayMethod
        /// </summary>
        /// <param name="threadObject"></param>
        public static void ThreadQinHuangDaoBankBarCodePayMethod(Object threadObject)
        {
            // is_pay_success becomes the reported outcome. isPayQuery records whether polling ran,
            // which later decides whether the direct pay response or the polled query response
            // fills the result.
            bool is_pay_success = false;
            bool isPayQuery = false;

            string return_msg = "";
            // Only the polling helper sets this. It ends up true only when all polling rounds ran
            // out without a final status.
            bool timeOut = false;

            PaymentInfo paymentInfo = null;
            QHDBankBarcodePayReturnInfo qhdBarCodePayResult = null;
            // The check is for the exact type, so a subclass or any other object leaves
            // paymentInfo null. In that case no bank call is made and a registered callback still
            // gets a failure with an empty message.
            if ((threadObject != null) && (threadObject.GetType() == typeof(PaymentInfo)))
            {
                paymentInfo = (PaymentInfo)threadObject;
            }
            QHDBankOrderQueryDataInfo payQueryResult = null;
            if (paymentInfo != null)
            {
                qhdBarCodePayResult = QinHuangDaoBankPayAPI.QinHuangDaoBankBarCodePay(
                    paymentInfo.m_merchant_no, paymentInfo.m_terminal_id, paymentInfo.m_access_token,
                    paymentInfo.m_terminal_trace, paymentInfo.m_auth_no, paymentInfo.m_total_fee);

                // respCode "00" only means the bank accepted the request. The payment outcome
                // comes from tradeStatus.
                if ((qhdBarCodePayResult != null) && (!String.IsNullOrEmpty(qhdBarCodePayResult.respCode)) &&
                    qhdBarCodePayResult.respCode == "00")
                {
                    //这里根据状态判断支付结果
                    String tradeStatus = qhdBarCodePayResult.tradeStatus;
                    // Polling in the "P" branch replaces this message with its own out value.
                    return_msg = qhdBarCodePayResult.respDesc;
                    switch (tradeStatus)
                    {
                        case "S":
                            //支付成功
                            is_pay_success = true;
                            isPayQuery = false;
                            break;
                        // "R" and "C" count as failure without polling, the same as "F" and any
                        // unknown status.
                        case "R":
                        case "C":
                            is_pay_success = false;
                            isPayQuery = false;
                            break;
                        // "P" is the one status here that is polled. The polling uses the bank's
                        // outOrderNo, and the helper's out values replace return_msg,
                        // payQueryResult and timeOut.
                        case "P":
                            //轮询查询结果解析
                            isPayQuery = true;
                            String qhdOutOrderNo = qhdBarCodePayResult.outOrderNo;
                            is_pay_success = PollingQueryQinHuangDaoBankPaymentResult(paymentInfo, qhdOutOrderNo, out payQueryResult, out return_msg, out timeOut);
                            break;
                        case "F":
                            is_pay_success = false;
                            isPayQuery = false;
                            break;
                        default:
                            is_pay_success = false;
                            isPayQuery = false;
                            break;
                    }
                }
                else if ((qhdBarCodePayResult != null) && (!String.IsNullOrEmpty(qhdBarCodePayResult.respDesc)))
                {
                    // return_msg is still empty at this point. So a respDesc of "X" gives
                    // "，后台返回描述为：X，", and that composed text is what IsPaymentQuery receives.
                    return_msg = return_msg + "，" + "后台返回描述为：" + qhdBarCodePayResult.respDesc + "，";

                    // When IsPaymentQuery returns true, the order is polled by the local terminal
                    // trace, because no bank order number is used on this path.
                    if (IsPaymentQuery(return_msg))
                    {
                        isPayQuery = true;
                        String qhdPayTerminalTrace = paymentInfo.m_terminal_trace;
                        is_pay_success = PollingQueryQinHuangDaoBankPaymentResult(paymentInfo, qhdPayTerminalTrace, out payQueryResult, out return_msg, out timeOut);
                    }
                }
            }
            // Every field below is filled only when a callback is registered. Otherwise the
            // computed outcome is dropped.
            if (delegateOnlinePaymentBarCodePayResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_QinHuangDaoBank;
                barCodePayResultInfo.is_pay_success = is_pay_success;
                barCodePayResultInfo.return_msg = return_msg;
                // This marks the case where the polling loop used up all its rounds.
                if (timeOut)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }

                // result_code depends only on is_pay_success: "0000" for success, "9999" for
                // everything else, including a timeout.
                if (is_pay_success)
                {
                    barCodePayResultInfo.result_code = "0000";
                }
                else
                {
                    barCodePayResultInfo.result_code = "9999";
                }
                // Without polling, the direct pay response fills the result. After polling, the
                // query response is used, but only when it has a non-empty orderNo.
                if (!isPayQuery)
                {
                    if (qhdBarCodePayResult != null)
                    {
                        ParseQinHuangDaoBankPaymentResultInfo(qhdBarCodePayResult, ref barCodePayResultInfo);
                    }
                }
                else
                {
                    if ((payQueryResult != null) && (!String.IsNullOrEmpty(payQueryResult.orderNo)))
                    {
                        ParseQinHuangDaoBankPaymentResultInfo(payQueryResult, ref barCodePayResultInfo, false);
                    }
                }

                // Overwrites the zenraren_order_number set by the parser, so the callback always
                // carries the local terminal trace when paymentInfo exists.
                if (paymentInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = paymentInfo.m_terminal_trace;
                }

                // The callback runs on this worker thread, after up to about 75 seconds of
                // polling.
                delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
            return;
        }

        /// <summary>
        /// ParseQinHuangDaoBankPaymentResultInfo
        /// </summary>
        /// <param name="qhdBarCodePayResult"></param>
        /// <param name="barCodePayResultInfo"></param>
        private static void ParseQinHuangDaoBankPaymentResultInfo(QHDBankBarcodePayReturnInfo qhdBarCodePayResult, ref BarCodePayResult barCodePayResultInfo)
        {
            // A null response or a null orderNo leaves every field of the result untouched, as set
            // by the caller.
            if ((qhdBarCodePayResult == null) || (qhdBarCodePayResult.orderNo == null))
            {
                return;
            }

            // "EC" maps to WeChat and "A" to Alipay. Any other non-empty code leaves pay_type
            // unchanged.
            if (qhdBarCodePayResult.paySource.Length > 0)
            {
                switch (qhdBarCodePayResult.paySource)
                {
                    case "EC":
                        barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                        break;
                    case "A":
                        barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                        break;
                    default:
                        break;
                }
            }
            // zenraren_order_number receives the same value as pay_platform_no. Callers may
            // overwrite it afterwards.
            barCodePayResultInfo.pay_platform_no = qhdBarCodePayResult.outOrderNo;
            barCodePayResultInfo.channel_order_no = qhdBarCodePayResult.orderNo;
            barCodePayResultInfo.zenraren_order_number = qhdBarCodePayResult.outOrderNo;
            // Amount and time are copied exactly as the bank returned them, with no conversion.
            barCodePayResultInfo.total_fee = qhdBarCodePayResult.transAmt;
            barCodePayResultInfo.terminal_time = qhdBarCodePayResult.payTime;
        }

        /// <summary>
        /// ParseQinHuangDaoBankPaymentResultInfo
        /// </summary>
        /// <param name="qhdPayQueryResult"></param>
        /// <param name="barCodePayResultInfo"></param>
        /// <param name="isRefund"></param>
        private static void ParseQinHuangDaoBankPaymentResultInfo(QHDBankOrderQueryDataInfo qhdPayQueryResult, ref BarCodePayResult barCodePayResultInfo, bool isRefund)
        {
            // This uses the same guard as the pay-response overload: a null response or a null
            // orderNo changes nothing.
            if ((qhdPayQueryResult == null) || (qhdPayQueryResult.orderNo == null))
            {
                return;
            }

            if (qhdPayQueryResult.paySource.Length > 0)
            {
                switch (qhdPayQueryResult.paySource)
                {
                    case "EC":
                        barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                        break;
                    case "A":
                        barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                        break;
                    default:
                        break;
                }
            }
            barCodePayResultInfo.pay_platform_no = qhdPayQueryResult.outOrderNo;
            barCodePayResultInfo.channel_order_no = qhdPayQueryResult.orderNo;
            barCodePayResultInfo.zenraren_order_number = qhdPayQueryResult.outOrderNo;
            // The refund flow passes true so that refund amount and time are reported. The pay and
            // query flows pass false and get the transaction amount and pay time.
            if (isRefund)
            {
                barCodePayResultInfo.total_fee = qhdPayQueryResult.refundAmt;
                barCodePayResultInfo.terminal_time = qhdPayQueryResult.refundTime;
            }
            else
            {
                barCodePayResultInfo.total_fee = qhdPayQueryResult.transAmt;
                barCodePayResultInfo.terminal_time = qhdPayQueryResult.payTime;
            }
        }

        /// <summary>
        /// ParseQinHuangDaoBankPaymentResultInfo
        /// </summary>
        /// <param name="qhdPayRefundResult"></param>
        /// <param name="barCodePayResultInfo"></param>
        private static void ParseQinHuangDaoBankPaymentResultInfo(QHDBankPayRefundReturnInfo qhdPayRefundResult, ref BarCodePayResult barCodePayResultInfo)
        {
            // This overload sets no pay_type, because the refund response is not mapped to a
            // payment source.
            if ((qhdPayRefundResult == null) || (qhdPayRefundResult.orderNo == null))
            {
                return;
            }
            // zenraren_order_number takes the refund number here, not outOrderNo as in the payment
            // parsers.
            barCodePayResultInfo.channel_order_no = qhdPayRefundResult.orderNo;
            barCodePayResultInfo.pay_platform_no = qhdPayRefundResult.outOrderNo;
            barCodePayResultInfo.zenraren_order_number = qhdPayRefundResult.refundNo;
            barCodePayResultInfo.total_fee = qhdPayRefundResult.refundAmt;
            barCodePayResultInfo.terminal_time = qhdPayRefundResult.refundTime;
        }

        /// <summary>
        /// PollingQueryQinHuangDaoBankPayResult
        /// </summary>
        /// <param name="barCodePayInfo"></param>
        /// <param name="out_trade_no"></param>
        /// <param name="qhdPayQueryResult"></param>
        /// <param name="return_msg"></param>
        /// <param name="timeOut"></param>
        public static bool PollingQueryQinHuangDaoBankPaymentResult(PaymentInfo barCodePayInfo, String out_trade_no,
            out QHDBankOrderQueryDataInfo qhdPayQueryResult, out String return_msg, out bool timeOut)
        {
            // The out parameters are assigned first because the loop can return in any round.
            qhdPayQueryResult = null;
            return_msg = "";

            // In this loop is_pay_success works as a "keep polling" flag: true goes on to the next
            // round, false makes the loop return pay_result at once.
            bool is_pay_success = true;
            bool pay_result = false;
            Int32 pollingIndex = 0;//轮询开始...
            // timeOut starts true. Any "00" response clears it, and it is forced true again after
            // the fifteenth round.
            timeOut = true;
            // There are at most 15 queries, each followed by a 5-second sleep. In the worst case
            // the thread is blocked for about 75 seconds, and it still sleeps after the last
            // query.
            while (pollingIndex < 15)
            {
                qhdPayQueryResult = QinHuangDaoBankPayAPI.QinHuangDaoBankPayQuery(barCodePayInfo.m_merchant_no, barCodePayInfo.m_terminal_id, barCodePayInfo.m_access_token, out_trade_no);
                if ((qhdPayQueryResult != null) && (!String.IsNullOrEmpty(qhdPayQueryResult.respCode)) &&
                     qhdPayQueryResult.respCode == "00")
                {
                    //这里根据状态判断支付结果
                    String tradeStatus = qhdPayQueryResult.tradeStatus;
                    return_msg = qhdPayQueryResult.respDesc;
                    switch (tradeStatus)
                    {

                        // "S" is the only status that ends the polling with true.
                        case "S":
                            //支付成功
                            pay_result = true;
                            timeOut = false;
                            is_pay_success = false;
                            break;
                        // In this loop "F" keeps polling.
                        case "F":
                            //支付中
                            is_pay_success = true;
                            break;
                        // "C", "R" and "P" end the polling at once with false and no timeout.
                        case "C":
                        case "R":
                        case "P":
                            pay_result = false;
                            timeOut = false;
                            is_pay_success = false;
                            break;
                        // An unrecognized status keeps polling. The cleared timeOut is set true
                        // again if the rounds run out.
                        default:
                            pay_result = false;
                            timeOut = false;
                            is_pay_success = true;
                            break;
                    }
                    if (!is_pay_success)
                    {
                        return pay_result;
                    }
                }
                else if ((qhdPayQueryResult != null) && (!String.IsNullOrEmpty(qhdPayQueryResult.respDesc)))
                {
                    // Messages from responses that are not "00" pile up across rounds. With "A"
                    // and then "B", the message becomes "，后台返回描述为：A，，后台返回描述为：B，". A later "00"
                    // response replaces it with its respDesc, and a null response changes nothing.
                    return_msg = return_msg + "，" + "后台返回描述为：" + qhdPayQueryResult.respDesc + "，";
                }
                //5000毫秒是5秒，轮询交易间隔时间，每隔5秒查询一次，直到银行返回交易成功或失败为止。
                Thread.Sleep(5000);
                pollingIndex++;
                // When the loop runs out of rounds it always reports a timeout, whatever statuses
                // came before.
                if (pollingIndex == 15)
                {
                    timeOut = true;
                }
            }
            // This line is reached only when the rounds run out, so pay_result is false here; the
            // only path that sets it true returns at once.
            return pay_result;
        }

        /// <summary>
        /// ThreadQinHuangDaoBankPayQueryMethod
        /// </summary>
        /// <param name="threadObject"></param>
        public static void ThreadQinHuangDaoBankPayQueryMethod(Object threadObject)
        {
            bool is_pay_success = false;
            // The query is reported as failed unless the bank returns "S".
            String result_code = "9999";//默认交易失败
            String return_msg = "";

            PayQueryInfo payQueryInfo = null;
            // The check is for the exact type, and m_out_trade_no must also be non-empty.
            // m_paymentInfo is then dereferenced for the credentials without a check of its own.
            if ((threadObject != null) && (threadObject.GetType() == typeof(PayQueryInfo)))
            {
                payQueryInfo = (PayQueryInfo)threadObject;
            }
            QHDBankOrderQueryDataInfo qhdPayQueryResult = null;
            if ((payQueryInfo != null) && (!String.IsNullOrEmpty(payQueryInfo.m_out_trade_no)))
            {
                // This is a single query with no polling. Any status other than "S" leaves the
                // defaults of failure and "9999".
                qhdPayQueryResult =
                    QinHuangDaoBankPayAPI.QinHuangDaoBankPayQuery(payQueryInfo.m_paymentInfo.m_merchant_no, payQueryInfo.m_paymentInfo.m_terminal_id, payQueryInfo.m_paymentInfo.m_access_token, payQueryInfo.m_out_trade_no);
                if ((qhdPayQueryResult != null) && (!String.IsNullOrEmpty(qhdPayQueryResult.respCode)) &&
                     qhdPayQueryResult.respCode == "00")
                {
                    //这里根据状态判断支付结果
                    String tradeStatus = qhdPayQueryResult.tradeStatus;
                    return_msg = qhdPayQueryResult.respDesc;
                    switch (tradeStatus)
                    {
                        case "S":
                            //支付成功
                            is_pay_success = true;
                            result_code = "0000";
                            break;
                        // "F", "C", "R", "P" and unknown statuses all keep the failure defaults.
                        // Only return_msg takes the bank's description.
                        case "F":
                            //支付中
                            break;
                        case "C":
                        case "R":
                        case "P":
                            break;
                        default:
                            break;
                    }
                }
                else if ((qhdPayQueryResult != null) && (!String.IsNullOrEmpty(qhdPayQueryResult.respDesc)))
                {
                    // On a response that is not "00", return_msg starts out empty, so the message
                    // begins with "，".
                    return_msg = return_msg + "，" + "后台返回描述为：" + qhdPayQueryResult.respDesc + "，";
                }
            }

            if (delegateOnlinePaymentPayQueryResult != null)
            {
                // Unlike the pay and refund callbacks, this result gets no pay_platform_type.
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.is_pay_success = is_pay_success;
                barCodePayResultInfo.result_code = result_code;
                barCodePayResultInfo.return_msg = return_msg;

                // Any non-null response is passed on, and the parser itself skips responses
                // without an orderNo.
                if (qhdPayQueryResult != null)
                {
                    ParseQinHuangDaoBankPaymentResultInfo(qhdPayQueryResult, ref barCodePayResultInfo, false);
                }

                if ((payQueryInfo != null) && (payQueryInfo.m_paymentInfo != null))
                {
                    // The local terminal trace replaces the outOrderNo that the parser put here.
                    barCodePayResultInfo.zenraren_order_number = payQueryInfo.m_paymentInfo.m_terminal_trace;
                }
                delegateOnlinePaymentPayQueryResult(barCodePayResultInfo);
            }
            return;
        }

        /// <summary>
        /// ThreadQinHuangDaoBankPayRefundMethod
        /// </summary>
        /// <param name="threadObject"></param>
        public static void ThreadQinHuangDaoBankPayRefundMethod(Object threadObject)
        {
            bool is_pay_success = false;

            // The refund is reported as failed unless one of the branches below sets success.
            String result_code = "9999";//默认交易失败
            String return_msg = "";
            PayRefundInfo payRefundInfo = null;
            if ((threadObject != null) && (threadObject.GetType() == typeof(PayRefundInfo)))
            {
                payRefundInfo = (PayRefundInfo)threadObject;
            }

            QHDBankPayRefundReturnInfo qhdPayRefundResult = null;
            QHDBankOrderQueryDataInfo qhdPayQueryResult = null;
            bool isRefundQuery = false;
            bool timeOut = false;
            if (payRefundInfo != null)
            {
                // The refund request sends the original order number, the refund amount and the
                // terminal trace. payRefundInfo.m_paymentInfo is dereferenced without a null
                // check.
                qhdPayRefundResult =
                    QinHuangDaoBankPayAPI.QinHuangDaoBankPayRefund(payRefundInfo.m_paymentInfo.m_merchant_no, payRefundInfo.m_paymentInfo.m_terminal_id, payRefundInfo.m_paymentInfo.m_access_token, payRefundInfo.m_out_trade_no,
                         payRefundInfo.m_refund_fee, payRefundInfo.m_paymentInfo.m_terminal_trace);
                if ((qhdPayRefundResult != null) && (!String.IsNullOrEmpty(qhdPayRefundResult.respCode)) &&
                     qhdPayRefundResult.respCode == "00")
                {
                    //这里根据状态判断退款结果
                    String tradeStatus = qhdPayRefundResult.tradeStatus;
                    // At first return_msg holds the raw tradeStatus code, not a description. It is
                    // replaced by "退款成功" on success or by the polling output in the "F" case.
                    return_msg = qhdPayRefundResult.tradeStatus;
                    switch (tradeStatus)
                    {
                        // For a refund, "C" means success, while the pay flow treats "S" as
                        // success.
                        case "C":
                            is_pay_success = true;
                            result_code = "0000";
                            break;
                        // An "F" refund response starts polling through the refund query. That
                        // query's last response and message become the reported ones.
                        case "F":
                            isRefundQuery = true;
                            is_pay_success = PollingQueryQinHuangDaoBankPaymentRefundResult(payRefundInfo, payRefundInfo.m_out_trade_no,
                                out qhdPayQueryResult, out return_msg, out timeOut);
                            break;
                        // "P" and unknown statuses count as refund failure without polling.
                        case "P":
                            is_pay_success = false;
                            break;
                        default:
                            is_pay_success = false;
                            break;

                    }
                    // This normalizes the result after the switch. The fixed success text
                    // overwrites whatever message the bank or the polling gave.
                    if (is_pay_success)
                    {
                        result_code = "0000";
                        return_msg = "退款成功";
                        is_pay_success = true;
                    }
                    else
                    {
                        result_code = "9999";
                        is_pay_success = false;
                    }
                }
                else if ((qhdPayRefundResult != null) && (!String.IsNullOrEmpty(qhdPayRefundResult.respDesc)))
                {
                    return_msg = return_msg + "，" + "后台返回描述为：" + qhdPayRefundResult.respDesc + "，";
                    // IsPaymentQuery decides whether this error response leads to polling. If the
                    // polling does not succeed, result_code stays "9999" and the last polled
                    // message is kept.
                    if (IsPaymentQuery(return_msg))
                    {
                        isRefundQuery = true;
                        is_pay_success = PollingQueryQinHuangDaoBankPaymentRefundResult(payRefundInfo, payRefundInfo.m_out_trade_no,
                            out qhdPayQueryResult, out return_msg, out timeOut);
                        if (is_pay_success)
                        {
                            result_code = "0000";
                            return_msg = "退款成功";
                            is_pay_success = true;
                        }
                    }
                }
            }

            if (delegateOnlinePaymentPayRefundResult != null)
            {
                BarCodePayResult payRefundResult = new BarCodePayResult();
                payRefundResult.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_QinHuangDaoBank;
                payRefundResult.is_pay_success = is_pay_success;
                payRefundResult.return_msg = return_msg;
                payRefundResult.result_code = result_code;

                // timeOut is true only when refund polling used up all its rounds.
                if (timeOut)
                {
                    payRefundResult.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }
                // After polling, the query response fills the result with isRefund true, so refund
                // amount and refund time are reported instead of the transaction amount and pay
                // time.
                if (!isRefundQuery)
                {
                    if (qhdPayRefundResult != null)
                    {
                        ParseQinHuangDaoBankPaymentResultInfo(qhdPayRefundResult, ref payRefundResult);
                    }
                }
                else
                {
                    //组建查询信息结果
                    if (qhdPayQueryResult != null)
                    {
                        ParseQinHuangDaoBankPaymentResultInfo(qhdPayQueryResult, ref payRefundResult, true);
                    }
                }

                if ((payRefundInfo != null) && (payRefundInfo.m_paymentInfo != null))
                {
                    // The local terminal trace replaces the refund number or outOrderNo that the
                    // parser set.
                    payRefundResult.zenraren_order_number = payRefundInfo.m_paymentInfo.m_terminal_trace;
                }
                delegateOnlinePaymentPayRefundResult(payRefundResult);
            }
            return;
        }

        /// <summary>
        /// 轮询退款查询结果
        /// </summary>
        /// <param name="payRefundInfo"></param>
        /// <param name="out_trade_no"></param>
        /// <param name="qhdPayQueryResult"></param>
        /// <param name="return_msg"></param>
        /// <param name="timeOut"></param>
        /// <returns></returns>
        public static bool PollingQueryQinHuangDaoBankPaymentRefundResult(PayRefundInfo payRefundInfo, String out_trade_no,
            out QHDBankOrderQueryDataInfo qhdPayQueryResult, out String return_msg, out bool timeOut)
        {
            // The out parameters are assigned first because the loop can return in any round.
            qhdPayQueryResult = null;
            return_msg = "";

            // This works as a "keep polling" flag, as in the payment poller: false makes the loop
            // return pay_result.
            bool is_pay_success = true;
            bool pay_result = false;
            Int32 pollingIndex = 0;//轮询开始...
            timeOut = true;
            while (pollingIndex < 15)
            {
                // Every round sends the same refund query, built from the order number, refund
                // amount and terminal trace taken from payRefundInfo.
                qhdPayQueryResult = QinHuangDaoBankPayAPI.QinHuangDaoBankPayRefundQuery(payRefundInfo.m_paymentInfo.m_merchant_no, payRefundInfo.m_paymentInfo.m_terminal_id,
                    payRefundInfo.m_paymentInfo.m_access_token, payRefundInfo.m_out_trade_no, payRefundInfo.m_refund_fee, payRefundInfo.m_paymentInfo.m_terminal_trace);
                if ((qhdPayQueryResult != null) && (!String.IsNullOrEmpty(qhdPayQueryResult.respCode)) &&
                     qhdPayQueryResult.respCode == "00")
                {
                    //这里根据状态判断支付结果
                    String tradeStatus = qhdPayQueryResult.tradeStatus;
                    return_msg = qhdPayQueryResult.respDesc;
                    switch (tradeStatus)
                    {

                        // "C" is the only status that ends refund polling with true.
                        case "C":
                            //退款成功
                            pay_result = true;
                            timeOut = false;
                            is_pay_success = false;
                            break;
                        // "F" keeps polling.
                        case "F":
                            //支付中
                            is_pay_success = true;
                            break;
                        // "P" ends the polling at once with failure and no timeout.
                        case "P":
                            pay_result = false;
                            timeOut = false;
                            is_pay_success = false;
                            break;
                        // Any other status, including "R", keeps polling. The cleared timeOut is
                        // set true again if the rounds run out.
                        default:
                            pay_result = false;
                            timeOut = false;
                            is_pay_success = true;
                            break;
                    }
                    if (!is_pay_success)
                    {
                        return pay_result;
                    }
                }
                else if ((qhdPayQueryResult != null) && (!String.IsNullOrEmpty(qhdPayQueryResult.respDesc)))
                {
                    // Messages from responses that are not "00" pile up across rounds, in the same
                    // way as in the payment poller.
                    return_msg = return_msg + "，" + "后台返回描述为：" + qhdPayQueryResult.respDesc + "，";
                }
                //5000毫秒是5秒，轮询交易间隔时间，每隔5秒查询一次，直到银行返回交易成功或失败为止。
                Thread.Sleep(5000);
                // After the fifteenth round timeOut is forced true, so a loop that runs out of
                // rounds always reports a timeout.
                pollingIndex++;
                if (pollingIndex == 15)
                {
                    timeOut = true;
                }
            }
            // This line is reached only when the rounds run out, so pay_result is false here.
            return pay_result;
        }
    }
}
