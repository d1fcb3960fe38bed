/*
 * Runs the payment side of checkout on worker threads. Each public Thread… method takes its
 * request as a plain object, makes one SuiXingFuPaymentAPI call and reports a BarCodePayResult (or
 * a UserScanQRCodePayResult) through a static result delegate when one is registered. Barcode and
 * customer-scan payments can end in an unsettled state, so they hand off to
 * PollingQuerySuiXingFuPaymentResult, which re-queries the order every five seconds for at most
 * fifteen rounds. Three ParseSuiXingFuPaymentResultInfo overloads copy channel, trade, amount and
 * time fields from the pay, query or refund reply into the result. The caller then overwrites the
 * order number with the local terminal trace. A missing or wrongly typed request object still
 * produces a failure report.
 */
using System;
using System.Threading;
using QuaviNex.Common;
using BelleRa.Model.SuiXingFu;
using BelleRa.Model;
using BelleRa.DelegateModel;
using BelleRa;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace BelleRa.SuiXingFuPayment

{
    #region 随行付支付管理类

    /// <summary>
    /// Every method here is static, and it holds no fields of its own; the result delegates it
    /// raises are inherited from OnlinePaymentManager.
    /// </summary>
    internal class SuiXingFuPayManager : OnlinePaymentManager
    {
        /// <summary>
        /// 随行付条码支付返回处理方法
        /// </summary>
        /// <param name="threadObject"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadSuiXingFuBarCodePayMethod(object threadObject)
        {
            // These defaults describe a failed payment with no query. The switch below only
            // changes them, and they are reported unchanged when the request object is unusable or
            // the call fails.
            bool payResult = false;
            bool queryFlag = false;
            string returnMsg = String.Empty;
            bool queryIsTimeOut = false;
            BelleRa.Model.PaymentInfo barCodePayInfo = null;
            SXFBarcodePayReturnData sxfBarcodePayResult = null;
            SXFPayQueryReturnData sxfPayQueryResult = null;

            // The exact runtime type is compared, so a null argument or a subclass of PaymentInfo
            // leaves barCodePayInfo null, and the handler then receives a failure with an empty
            // message.
            if (threadObject != null && threadObject.GetType() == typeof(BelleRa.Model.PaymentInfo))
            {
                barCodePayInfo = (BelleRa.Model.PaymentInfo)threadObject;
            }

            if (barCodePayInfo != null)
            {
                bool netOk = false;
                // reverseScan charges the customer's code in m_auth_no for m_total_fee.
                // m_terminal_trace is the local order number that the status query later reuses
                // and the result echoes back.
                ApiResponseBean apiResponse = SuiXingFuPaymentAPI.reverseScan(barCodePayInfo.m_merchant_no, barCodePayInfo.m_terminal_trace,
                    barCodePayInfo.m_total_fee, barCodePayInfo.m_auth_no, barCodePayInfo.m_subject, barCodePayInfo.m_terminalIP, out netOk, barCodePayInfo.m_storeNum, barCodePayInfo.m_terminal_id);

                // Only a reachable server that returns the top-level success code counts as a
                // reply; the business outcome is then read from bizCode inside respData.
                if (netOk && apiResponse != null && !string.IsNullOrEmpty(apiResponse.code) && apiResponse.code == SuiXingFuConstant.API_SUCCESS)
                {
                    // respData is serialized back to JSON text and parsed into
                    // SXFBarcodePayReturnData, which maps it onto the typed fields by property
                    // name.
                    sxfBarcodePayResult = JsonHelper.FromJson<SXFBarcodePayReturnData>(JsonHelper.ToJson(apiResponse.respData));
                    string bizCode = sxfBarcodePayResult.bizCode;
                    returnMsg = sxfBarcodePayResult.bizMsg;
                    switch (bizCode)
                    {
                        case SuiXingFuConstant.API_SUCCESS://支付成功
                            payResult = true;
                            queryFlag = false;
                            break;
                        // A customer who is still paying is reported as a failure without polling;
                        // only UNKNOWN_STATUS starts the status query.
                        case SuiXingFuConstant.PAYING:                        //用户正在支付
                            payResult = false;
                            queryFlag = false;
                            break;
                        // The uuid from this reply identifies the order to the query. Polling can
                        // block this thread for fifteen rounds of five seconds, and it replaces
                        // returnMsg with its own message.
                        case SuiXingFuConstant.UNKNOWN_STATUS://未知状态
                            queryFlag = true;
                            string uuid = sxfBarcodePayResult.uuid;
                            payResult = PollingQuerySuiXingFuPaymentResult(barCodePayInfo, uuid, out sxfPayQueryResult, out returnMsg, out queryIsTimeOut);                
                            break;
                        case SuiXingFuConstant.PAY_FAILED:                    //支付失败
                            payResult = false;
                            queryFlag = false;
                            break;
                        case ZENRARENPaymentResultCode.SXFPAY_UNSUPPORT_AUTH_CODE: //不支持此收款码
                            payResult = false;
                            queryFlag = false;
                            break;
                        default:
                            payResult = false;
                            queryFlag = false;
                            break;
                    }
                }
                else if (apiResponse != null && !string.IsNullOrEmpty(apiResponse.msg))
                {
                    // This is a network failure or an error reply. The server message is appended
                    // with newlines around it, so the text begins with a newline because returnMsg
                    // is still empty here.
                    returnMsg = returnMsg + "\n" + apiResponse.msg + "\n";//网络超时，或报文错误
                }
            }

            // With no handler registered, the outcome is dropped even though the charge request
            // has already been sent.
            if (delegateOnlinePaymentBarCodePayResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                if (barCodePayInfo != null)
                {
                    barCodePayResultInfo.pay_platform_type = barCodePayInfo.m_platformPay;
                }
                barCodePayResultInfo.is_pay_success = payResult;
                barCodePayResultInfo.return_msg = returnMsg;

                // The timeout is flagged apart from result_code, so a caller can tell an unsettled
                // order from a declined one even though both carry SXFPAY_FAIL.
                if (queryIsTimeOut)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }

                if (payResult)
                {
                    barCodePayResultInfo.result_code = ZENRARENPaymentResultCode.SXFPAY_SUCCESS;
                }
                else
                {
                    barCodePayResultInfo.result_code = ZENRARENPaymentResultCode.SXFPAY_FAIL;
                }

                // queryFlag picks where the details come from: the original pay reply when no
                // query ran, or else the last query reply, which is used only when its uuid is
                // non-empty.
                if (!queryFlag)
                {
                    if (sxfBarcodePayResult != null)
                    {
                        ParseSuiXingFuPaymentResultInfo(sxfBarcodePayResult, ref barCodePayResultInfo);
                    }
                }
                else
                {
                    if (sxfPayQueryResult != null && sxfPayQueryResult.uuid.Length > 0)
                    {
                        ParseSuiXingFuPaymentResultInfo(sxfPayQueryResult, ref barCodePayResultInfo);
                    }
                }
                // This runs after parsing, so the local terminal trace replaces the ordNo that the
                // parser copied from the provider reply.
                if (barCodePayInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                }
                delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }

        /// <summary>
        /// 解析随行付支付结果信息
        /// </summary>
        /// <param name="sxfBarCodePayResult"></param>
        private static void ParseSuiXingFuPaymentResultInfo(SXFBarcodePayReturnData sxfBarCodePayResult, ref BarCodePayResult barCodePayResultInfo)
        {
            // Nothing is copied without an order number, so a reply whose ordNo deserialized to
            // null leaves the result exactly as the caller built it.
            if (sxfBarCodePayResult == null || sxfBarCodePayResult.ordNo == null)
            {
                return;
            }

            // An unrecognised payType leaves pay_type at its current value; the three known
            // channel codes map to WeChat, Alipay and UnionPay QR.
            if (sxfBarCodePayResult.payType.Length > 0)
            {
                switch (sxfBarCodePayResult.payType)
                {
                    case SuiXingFuConstant.SXFPAY_WECHAT:
                        barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                        break;
                    case SuiXingFuConstant.SXFPAY_ALI:
                        barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                        break;
                    case SuiXingFuConstant.SXFPAY_UNION:
                        barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
                        break;
                    default:
                        break;
                }
            }
            barCodePayResultInfo.channel_trade_no = sxfBarCodePayResult.transactionId;
            barCodePayResultInfo.pay_platform_no = sxfBarCodePayResult.uuid;

            barCodePayResultInfo.zenraren_order_number = sxfBarCodePayResult.ordNo;
            // For a barcode reply the amount comes from totalOffstAmt; the query overload uses
            // oriTranAmt and the refund overload uses amt.
            barCodePayResultInfo.total_fee = sxfBarCodePayResult.totalOffstAmt;
            barCodePayResultInfo.terminal_time = sxfBarCodePayResult.payTime;
        }

        /// <summary>
        /// 解析随行付支付结果信息
        /// </summary>
        /// <param name="sxfPayQueryResult"></param>
        private static void ParseSuiXingFuPaymentResultInfo(SXFPayQueryReturnData sxfPayQueryResult, ref BarCodePayResult barCodePayResultInfo)
        {
            // This uses the same mapping as the barcode overload, fed from a status-query reply.
            // It runs both after polling and after a one-off query.
            if (sxfPayQueryResult == null || sxfPayQueryResult.ordNo == null)
            {
                return;
            }

            if (sxfPayQueryResult.payType.Length > 0)
            {
                switch (sxfPayQueryResult.payType)
                {
                    case SuiXingFuConstant.SXFPAY_WECHAT:
                        barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                        break;
                    case SuiXingFuConstant.SXFPAY_ALI:
                        barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                        break;
                    case SuiXingFuConstant.SXFPAY_UNION:
                        barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
                        break;
                    default:
                        break;
                }
            }

            barCodePayResultInfo.channel_trade_no = sxfPayQueryResult.transactionId;
            barCodePayResultInfo.pay_platform_no = sxfPayQueryResult.uuid;
            barCodePayResultInfo.zenraren_order_number = sxfPayQueryResult.ordNo;
            barCodePayResultInfo.total_fee = sxfPayQueryResult.oriTranAmt;
            barCodePayResultInfo.terminal_time = sxfPayQueryResult.payTime;
        }

        private static void ParseSuiXingFuPaymentResultInfo(SXFPayRefundReturnData sxfPayRefundResult, ref BarCodePayResult barCodePayResultInfo)
        {
            // Refund replies are keyed by origOrderNo, the order being refunded. They fill the
            // same result fields as payments, with the refunded amt and finishTime.
            if (sxfPayRefundResult == null || sxfPayRefundResult.origOrderNo == null)
            {
                return;
            }

            if (sxfPayRefundResult.payType.Length > 0)
            {
                switch (sxfPayRefundResult.payType)
                {
                    case SuiXingFuConstant.SXFPAY_WECHAT:
                        barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                        break;
                    case SuiXingFuConstant.SXFPAY_ALI:
                        barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                        break;
                    case SuiXingFuConstant.SXFPAY_UNION:
                        barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
                        break;
                    default:
                        break;
                }
            }

            barCodePayResultInfo.channel_trade_no = sxfPayRefundResult.transactionId;
            barCodePayResultInfo.pay_platform_no = sxfPayRefundResult.uuid;
            barCodePayResultInfo.zenraren_order_number = sxfPayRefundResult.origOrderNo;
            barCodePayResultInfo.total_fee = sxfPayRefundResult.amt;
            barCodePayResultInfo.terminal_time = sxfPayRefundResult.finishTime;
        }

        /// <summary>
        /// 轮询查询随行付支付结果
        /// </summary>
        /// <param name="barCodePayInfo"></param>
        /// <param name="sxfPayQueryResult"></param>
        /// <returns>true:支付成功 false:支付失败</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool PollingQuerySuiXingFuPaymentResult(BelleRa.Model.PaymentInfo barCodePayInfo, String out_trade_no, out SXFPayQueryReturnData sxfPayQueryResult, out String return_msg, out bool timeOut)
        {
            // The outputs are set first so that every return path leaves them assigned. timeOut
            // starts true and is cleared only when a reply settles the order or carries a status
            // outside the listed cases.
            sxfPayQueryResult = null;
            return_msg = "";
            bool isNeedPolling = true; //是否需要轮询
            bool payResult = false;

            int pollingQueryTimes = 0;//轮询次数
            timeOut = true;
            // There are at most fifteen queries, each followed by a five-second pause, so an order
            // that stays pending blocks the calling thread for about 75 seconds of sleep plus
            // request time.
            while (pollingQueryTimes < 15)
            {
                bool netOk = false;
                // out_trade_no carries the provider uuid from the earlier reply, and
                // m_terminal_trace the local order number; both identify the order to the query.
                ApiResponseBean apiResponse = SuiXingFuPaymentAPI.query(barCodePayInfo.m_merchant_no, out_trade_no, barCodePayInfo.m_terminal_trace, out netOk);
                if (netOk && apiResponse != null && !string.IsNullOrEmpty(apiResponse.code) && apiResponse.code == SuiXingFuConstant.API_SUCCESS)
                {
                    sxfPayQueryResult = JsonHelper.FromJson<SXFPayQueryReturnData>(apiResponse.respData.ToString());
                    // A query whose business code is not success still uses up a round. This
                    // branch sleeps and continues by itself, so it skips the shared pause at the
                    // loop end and no round sleeps twice.
                    if (sxfPayQueryResult.bizCode == null || sxfPayQueryResult.bizCode != SuiXingFuConstant.API_SUCCESS)
                    {
                        Thread.Sleep(5000);
                        pollingQueryTimes++;
                        if (pollingQueryTimes == 15)
                        {
                            timeOut = true;
                        }
                        continue;
                    }

                    String tranSts = sxfPayQueryResult.tranSts;
                    // Once a business reply arrives, return_msg is replaced rather than appended
                    // to, which drops any earlier network messages.
                    return_msg = sxfPayQueryResult.bizMsg;
                    switch (tranSts)
                    {
                        case SuiXingFuConstant.BUSS_SUCCESS:
                            payResult = true;
                            timeOut = false;
                            isNeedPolling = false;
                            break;
                        // A closed order ends polling as a failure, with a fixed message in place
                        // of bizMsg.
                        case SuiXingFuConstant.TRADE_CLOSED:
                            payResult = false;
                            timeOut = false;
                            isNeedPolling = false;
                            return_msg = "订单交易已关闭";
                            break;
                        // Pending states keep polling and leave timeOut as it was, so an order
                        // still pending after round fifteen is reported as timed out.
                        case SuiXingFuConstant.TO_BE_PAID: //等待用户支付
                        case SuiXingFuConstant.PROCESSING: //交易正在处理中
                            isNeedPolling = true;
                            break;
                        // These states are final failures: polling stops and timeOut is cleared.
                        case SuiXingFuConstant.WAITING_BUYER_ACCEPT:
                        case SuiXingFuConstant.TRADE_CANCELED:
                        case SuiXingFuConstant.TRADE_REVOKED:
                            payResult = false;
                            timeOut = false;
                            isNeedPolling = false;
                            break;
                        // An unlisted status keeps polling but clears timeOut, so if the rounds
                        // run out after such a reply, the caller sees a failure that is not
                        // flagged as a timeout.
                        default:
                            payResult = false;
                            timeOut = false;
                            isNeedPolling = true;
                            break;

                    }
                    if (!isNeedPolling)
                    {
                        return payResult;
                    }
                }
                else if (apiResponse != null && !string.IsNullOrEmpty(apiResponse.msg))
                {
                    // Transport failures and error replies neither stop polling nor change
                    // timeOut. Their messages build up across rounds, each wrapped in newlines.
                    return_msg = return_msg + "\n" + apiResponse.msg + "\n";
                }
                Thread.Sleep(5000);//休眠5秒钟

                pollingQueryTimes++;
                if (pollingQueryTimes == 15)
                {
                    timeOut = true;
                }
            }
            // Getting here means no final status arrived within fifteen rounds. payResult is still
            // false, since only BUSS_SUCCESS sets it and that case returns at once.
            return payResult;
        }

        /// <summary>
        /// 随行付支付系统支付查询返回处理方法
        /// </summary>
        /// <param name="threadObject"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadSuiXingFuPayQueryMethod(object threadObject)
        {
            // This is a one-off status check. Success needs both a business success code and the
            // BUSS_SUCCESS transaction state; every other outcome keeps these SXFPAY_FAIL
            // defaults.
            bool queryResult = false;
            string result_code = ZENRARENPaymentResultCode.SXFPAY_FAIL;
            string returnMsg = String.Empty;
            BelleRa.Model.PayQueryInfo payQueryInfo = null;
            SXFPayQueryReturnData sxfPayQueryResult = null;

            if (threadObject != null && threadObject.GetType() == typeof(BelleRa.Model.PayQueryInfo))
            {
                payQueryInfo = (BelleRa.Model.PayQueryInfo)threadObject;
            }
            // Without an out_trade_no no request is sent and a failure is reported. m_paymentInfo
            // is dereferenced inside and must be set.
            if (payQueryInfo != null && !string.IsNullOrEmpty(payQueryInfo.m_out_trade_no))
            {
                bool netOk = false;
                ApiResponseBean apiResponse = SuiXingFuPaymentAPI.query(payQueryInfo.m_paymentInfo.m_merchant_no, payQueryInfo.m_out_trade_no, payQueryInfo.m_paymentInfo.m_terminal_trace, out netOk);
                if (netOk && apiResponse != null && !string.IsNullOrEmpty(apiResponse.code) && apiResponse.code == SuiXingFuConstant.API_SUCCESS)
                {
                    sxfPayQueryResult = JsonHelper.FromJson<SXFPayQueryReturnData>(apiResponse.respData.ToString());
                    // A business failure still leaves sxfPayQueryResult assigned, so its details
                    // are still copied into the reported result below.
                    if (sxfPayQueryResult.bizCode != null && sxfPayQueryResult.bizCode == SuiXingFuConstant.API_SUCCESS)
                    {
                        string tranSts = sxfPayQueryResult.tranSts;
                        returnMsg = sxfPayQueryResult.bizMsg;
                        // Pending, closed or cancelled states fall through as a failure, with
                        // bizMsg as the message.
                        if (tranSts == SuiXingFuConstant.BUSS_SUCCESS)
                        {
                            queryResult = true;
                            result_code = ZENRARENPaymentResultCode.SXFPAY_SUCCESS;
                        }
                    }
                }
                else if (apiResponse != null && !string.IsNullOrEmpty(apiResponse.msg))
                {
                    returnMsg = returnMsg + "\n" + apiResponse.msg + "\n";//网络超时，或报文错误
                }
            }

            if (delegateOnlinePaymentPayQueryResult != null)
            {
                BarCodePayResult payQueryInfo1 = new BarCodePayResult();
                payQueryInfo1.is_pay_success = queryResult;
                payQueryInfo1.result_code = result_code;
                payQueryInfo1.return_msg = returnMsg;

                if (sxfPayQueryResult != null)
                {
                    ParseSuiXingFuPaymentResultInfo(sxfPayQueryResult, ref payQueryInfo1);
                }

                if (payQueryInfo != null && payQueryInfo.m_paymentInfo != null)
                {
                    // The terminal trace overrides the ordNo that the parser copied.
                    payQueryInfo1.zenraren_order_number = payQueryInfo.m_paymentInfo.m_terminal_trace;
                }
                delegateOnlinePaymentPayQueryResult(payQueryInfo1);
            }
        }

        /// <summary>
        /// Issues a single refund call, with no follow-up query, and reports its outcome through
        /// the refund handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadSuiXingFuPayRefundMethod(object threadObject)
        {
            bool isSuccess = false;
            string result_code = ZENRARENPaymentResultCode.SXFPAY_FAIL;
            // returnMsg starts with a fixed failure text. A network or error reply appends to it
            // rather than replacing it, while a business reply replaces it with bizMsg.
            string returnMsg = "撤销退款失败";
            BelleRa.Model.PayRefundInfo payRefundInfo = null;
            SXFPayRefundReturnData sxfPayRefundResult = null;

            if (threadObject != null && threadObject.GetType() == typeof(BelleRa.Model.PayRefundInfo))
            {
                payRefundInfo = (BelleRa.Model.PayRefundInfo)threadObject;
            }
            if (payRefundInfo != null)
            {
                bool netOk = false;
                // m_out_trade_no names the paid order, m_refund_request_no this refund request,
                // and m_refund_fee the amount. m_paymentInfo must be non-null here.
                ApiResponseBean apiResponse = SuiXingFuPaymentAPI.refund(payRefundInfo.m_paymentInfo.m_merchant_no, payRefundInfo.m_out_trade_no, payRefundInfo.m_refund_request_no, payRefundInfo.m_refund_fee, out netOk);
                if (netOk && apiResponse != null && !string.IsNullOrEmpty(apiResponse.code) && apiResponse.code == SuiXingFuConstant.API_SUCCESS)
                {
                    sxfPayRefundResult = JsonHelper.FromJson<SXFPayRefundReturnData>(apiResponse.respData.ToString());
                    string bizCode = sxfPayRefundResult.bizCode;
                    returnMsg = sxfPayRefundResult.bizMsg;
                    // Refund success is judged by bizCode alone.
                    if (bizCode == SuiXingFuConstant.API_SUCCESS)
                    {
                        result_code = ZENRARENPaymentResultCode.SXFPAY_SUCCESS;
                        isSuccess = true;
                    }
                    else
                    {
                        result_code = ZENRARENPaymentResultCode.SXFPAY_FAIL;
                        isSuccess = false;
                    }
                }
                else if (apiResponse != null && !string.IsNullOrEmpty(apiResponse.msg))
                {
                    returnMsg = returnMsg + "\n" + apiResponse.msg + "\n";//网络超时，或报文错误
                }
            }

            if (delegateOnlinePaymentPayRefundResult != null)
            {
                BarCodePayResult payRefundResultInfo = new BarCodePayResult();
                if (payRefundInfo != null)
                {
                    payRefundResultInfo.pay_platform_type = payRefundInfo.m_platformPay;
                }
                payRefundResultInfo.is_pay_success = isSuccess;
                payRefundResultInfo.return_msg = returnMsg;
                payRefundResultInfo.result_code = result_code;

                // The refund reply fields, including amt as total_fee, are copied whether or not
                // the business code reported success.
                if (sxfPayRefundResult != null)
                {
                    ParseSuiXingFuPaymentResultInfo(sxfPayRefundResult, ref payRefundResultInfo);
                }

                if (payRefundInfo != null && payRefundInfo.m_paymentInfo != null)
                {
                    payRefundResultInfo.zenraren_order_number = payRefundInfo.m_paymentInfo.m_terminal_trace;
                }
                delegateOnlinePaymentPayRefundResult(payRefundResultInfo);
            }
        }

        /// <summary>
        /// Creates a code for the customer to scan and reports it, then polls for the payment
        /// outcome and cancels the order if polling times out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadSuiXingFuUserScanQRCodeToPayMethod(object threadObject)
        {
            bool payResult = false;
            string returnMsg = String.Empty;
            bool queryIsTimeOut = false;
            BelleRa.Model.PaymentInfo userScanQRCodePayInfo = null;
            SXFUserScanQRCodeReturnInfo sxfUserScanQRCodePayResult = null;
            SXFPayQueryReturnData sxfPayQueryResult = null;

            if (threadObject != null && threadObject.GetType() == typeof(BelleRa.Model.PaymentInfo))
            {
                userScanQRCodePayInfo = (BelleRa.Model.PaymentInfo)threadObject;
            }

            if (userScanQRCodePayInfo != null)
            {
                // WeChat is the default channel code, so any m_userPayType other than Alipay or
                // UnionPay QR asks for a WeChat code.
                string sxfUserScanQRCodeType = SuiXingFuConstant.SXFPAY_WECHAT;
                if (userScanQRCodePayInfo.m_userPayType == PayType.PayType_WeChat)
                {
                    sxfUserScanQRCodeType = SuiXingFuConstant.SXFPAY_WECHAT;
                }
                else if (userScanQRCodePayInfo.m_userPayType == PayType.PayType_Alipay)
                {
                    sxfUserScanQRCodeType = SuiXingFuConstant.SXFPAY_ALI;
                }
                else if (userScanQRCodePayInfo.m_userPayType == PayType.PayType_UnionpayQRCode)
                {
                    sxfUserScanQRCodeType = SuiXingFuConstant.SXFPAY_UNION;
                }
                bool netOk = false;
                // activeScan asks the provider for a code that the customer scans. Unlike the
                // barcode flow, it sends a channel code instead of an auth code.
                ApiResponseBean apiResponse = SuiXingFuPaymentAPI.activeScan(userScanQRCodePayInfo.m_merchant_no, userScanQRCodePayInfo.m_terminal_trace,
                    userScanQRCodePayInfo.m_total_fee, sxfUserScanQRCodeType, userScanQRCodePayInfo.m_subject, userScanQRCodePayInfo.m_terminalIP, out netOk, userScanQRCodePayInfo.m_storeNum, userScanQRCodePayInfo.m_terminal_id);

                if (netOk && apiResponse != null && !string.IsNullOrEmpty(apiResponse.code) && apiResponse.code == SuiXingFuConstant.API_SUCCESS)
                {
                    sxfUserScanQRCodePayResult = JsonHelper.FromJson<SXFUserScanQRCodeReturnInfo>(apiResponse.respData.ToString());
                    string bizCode = sxfUserScanQRCodePayResult.bizCode;
                    returnMsg = sxfUserScanQRCodePayResult.bizMsg;
                    // Two separate reports follow. The QR handler first receives the payUrl to
                    // display, and then polling decides the payment result that goes out through
                    // the barcode result handler.
                    if (bizCode == SuiXingFuConstant.API_SUCCESS)
                    {
                        if (delegateOnlinePaymentUserScanQRCodePayResult != null)
                        {
                            UserScanQRCodePayResult userScanQRCodeResultInfo = new UserScanQRCodePayResult();
                            userScanQRCodeResultInfo.is_scan_qrcode_success = true;
                            userScanQRCodeResultInfo.return_qrcode = sxfUserScanQRCodePayResult.payUrl;
                            userScanQRCodeResultInfo.return_msg = "请顾客扫描屏幕二维码进行支付";
                            userScanQRCodeResultInfo.zenraren_order_number = userScanQRCodePayInfo.m_terminal_trace;
                            delegateOnlinePaymentUserScanQRCodePayResult(userScanQRCodeResultInfo);
                        }

                        // Polling starts only after the code has been handed to the QR handler,
                        // and it uses the uuid from the create reply; returnMsg is replaced by the
                        // polling message.
                        payResult = PollingQuerySuiXingFuPaymentResult(userScanQRCodePayInfo, sxfUserScanQRCodePayResult.uuid, out sxfPayQueryResult, out returnMsg, out queryIsTimeOut);
                    }
                    else
                    {
                        if (delegateOnlinePaymentUserScanQRCodePayResult != null)
                        {
                            UserScanQRCodePayResult userScanQRCodeResultInfo = new UserScanQRCodePayResult();
                            userScanQRCodeResultInfo.is_scan_qrcode_success = false;
                            userScanQRCodeResultInfo.return_qrcode = "";
                            userScanQRCodeResultInfo.return_msg = "生成用户扫描二维码失败";
                            userScanQRCodeResultInfo.zenraren_order_number = userScanQRCodePayInfo.m_terminal_trace;
                            delegateOnlinePaymentUserScanQRCodePayResult(userScanQRCodeResultInfo);
                        }
                    }
                }
                else
                {
                    // When there is no server message, returnMsg stays empty, and that empty text
                    // is what the QR handler receives.
                    if (apiResponse != null && !string.IsNullOrEmpty(apiResponse.msg))
                    {
                        returnMsg = "请求扫码二维码错误:" + apiResponse.msg + "\n";//网络超时，或报文错误
                    }

                    if (delegateOnlinePaymentUserScanQRCodePayResult != null)
                    {
                        UserScanQRCodePayResult userScanQRCodeResultInfo = new UserScanQRCodePayResult();
                        userScanQRCodeResultInfo.is_scan_qrcode_success = false;
                        userScanQRCodeResultInfo.return_qrcode = "";
                        userScanQRCodeResultInfo.return_msg = returnMsg;
                        userScanQRCodeResultInfo.zenraren_order_number = userScanQRCodePayInfo.m_terminal_trace;
                        delegateOnlinePaymentUserScanQRCodePayResult(userScanQRCodeResultInfo);
                    }
                }
            }
            // This final report is sent whether or not a code was produced. When creation failed,
            // payResult is still false and there is no query detail to copy.
            if (delegateOnlinePaymentBarCodePayResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                if (userScanQRCodePayInfo != null)
                {
                    barCodePayResultInfo.pay_platform_type = userScanQRCodePayInfo.m_platformPay;
                }
                barCodePayResultInfo.is_pay_success = payResult;
                barCodePayResultInfo.return_msg = returnMsg;

                // A timed-out poll cancels the order using the uuid from the create reply, or an
                // empty uuid if none came back. The cancel outcome in netOk1 is not examined.
                // Because this sits inside the handler check, the cancel is sent only when a
                // barcode result handler is registered.
                if (queryIsTimeOut)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                    String uuid = "";
                    if (sxfUserScanQRCodePayResult != null && !string.IsNullOrEmpty(sxfUserScanQRCodePayResult.uuid))
                    {
                        uuid = sxfUserScanQRCodePayResult.uuid;
                    }

                    bool netOk1 = false;
                    SuiXingFuPaymentAPI.cancel(userScanQRCodePayInfo.m_merchant_no, uuid, userScanQRCodePayInfo.m_terminal_trace, out netOk1);
                }

                if (payResult)
                {
                    barCodePayResultInfo.result_code = ZENRARENPaymentResultCode.SXFPAY_SUCCESS;
                }
                else
                {
                    barCodePayResultInfo.result_code = ZENRARENPaymentResultCode.SXFPAY_FAIL;
                }

                // Details come only from the last query reply; the create reply contributes just
                // the uuid used by the query and the cancel.
                if (sxfPayQueryResult != null)
                {
                    ParseSuiXingFuPaymentResultInfo(sxfPayQueryResult, ref barCodePayResultInfo);
                }
                if (userScanQRCodePayInfo != null)
                {
                    // The local terminal trace replaces the ordNo copied by the parser, matching
                    // what the QR handler was given.
                    barCodePayResultInfo.zenraren_order_number = userScanQRCodePayInfo.m_terminal_trace;
                }
                delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }
    }
    #endregion
}
