/*
 * Runs the payment gateway's bar code payment, scan-to-pay, single status query and refund flows
 * on worker threads. Each flow takes its request object as the thread argument and reports through
 * static delegates on OnlinePaymentManager. Bar code payment and refund send one request, then
 * hand over to a polling loop when the reply reports TRADE_FAIL or IsPaymentQuery approves the
 * error message. That loop repeats the status query every 5 seconds, up to 15 times. Scan-to-pay
 * reports the QR code through its own delegate first, then polls when the code request succeeded.
 * The reply that decided the outcome is copied into the callback object by a matching Parse
 * method, and the terminal trace from the request is set as the order number.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using QuaviNex.Common;
using QuaviNex.Log;
using BelleRa.Model;
using BelleRa.Model.HaiKeTongRong;

namespace BelleRa.HaiKeTongRongPayment
{
    /// <summary>
    /// Static-only helper that derives from OnlinePaymentManager so it can use IsPaymentQuery and
    /// the shared result delegates; it declares no fields, and every value lives in the locals of
    /// each thread method.
    /// </summary>
    class HaiKeTongRongPayManager : OnlinePaymentManager
    {
        /// <summary>
        /// 条码支付轮询线程
        /// </summary>
        public static void ThreadHaiKeTongRongBarCodePayMethod(object threadObject)
        {
            // These defaults mean failure with no message and no timeout, so a wrong argument type
            // or a null response still produces a FAIL callback with an empty return_msg.
            bool isBarCodePaySuccess = false;
            // Decides later which parser fills the callback: false uses the direct pay response,
            // true uses the last polled query result.
            bool isPollingQuery = false; //标记是否轮询查询
            string tempStr = "";
            bool isTimeout = false;
            PaymentInfo barCodePayInfo = null;
            HKTRBarCodePayReturnInfo barCodePayResult = null;
            HKTRQueryPaymentResult payQueryResult = null;

            //强制类型转换
            if (threadObject != null && threadObject.GetType() == typeof(PaymentInfo))
            {
                // The exact type check (GetType equality) rejects null and any subclass of
                // PaymentInfo; barCodePayInfo then stays null and no request is sent.
                barCodePayInfo = (PaymentInfo)threadObject;
            }

            //参数检测
            if (barCodePayInfo != null)
            {
                //刷卡支付
                barCodePayResult = HaiKeTongRongPaymentAPI.HaiKeTongRongBarCodePay(barCodePayInfo.m_merchant_no, barCodePayInfo.m_terminal_id, barCodePayInfo.m_access_token, barCodePayInfo.m_terminal_trace, barCodePayInfo.m_auth_no, barCodePayInfo.m_total_fee, barCodePayInfo.m_subject);
                // A reply counts as accepted only when result_code equals the success constant;
                // trade_status then picks the case, while a null reply matches neither branch and
                // leaves the defaults.
                if (barCodePayResult != null && barCodePayResult.result_code == HaiKeTongRongPaymentConst.RETURN_CODE_SUCCESS)
                {
                    // An accepted reply's return_msg is passed through without the gateway prefix
                    // that the error branch adds.
                    tempStr = barCodePayResult.return_msg;

                    // TRADE_SUCCESS and TRADE_ING both finish at once and use the direct response
                    // for the callback; only TRADE_FAIL starts polling, so a pending trade is
                    // reported as not successful without further queries.
                    switch (barCodePayResult.trade_status)
                    {
                        //交易成功
                        case HaiKeTongRongPaymentConst.TRADE_SUCCESS:
                            isPollingQuery = false;
                            isBarCodePaySuccess = true;
                            break;

                        //交易进行中
                        case HaiKeTongRongPaymentConst.TRADE_ING:
                            isPollingQuery = false;
                            isBarCodePaySuccess = false;
                            break;

                        //交易失败
                        case HaiKeTongRongPaymentConst.TRADE_FAIL:
                            // Set before polling so the callback reads the polled query result
                            // rather than the pay response, even when the loop ends without any
                            // usable reply.
                            isPollingQuery = true;
                            //轮询查询支付结果
                            isBarCodePaySuccess = PollingQueryPaymentResult(barCodePayInfo, out payQueryResult, out tempStr, out isTimeout);
                            break;

                        // An unknown trade_status is reported as a failure from the direct
                        // response, with no polling.
                        default:
                            isPollingQuery = false;
                            isBarCodePaySuccess = false;
                            break;
                    }
                }
                else if (barCodePayResult != null && !string.IsNullOrEmpty(barCodePayResult.return_msg))
                {
                    // Error branch: a non-empty result_msg replaces return_msg, so the prefix
                    // wraps the more detailed text; return_msg "X" with result_msg "Y" gives the
                    // prefix, then "Y", then the trailing mark.
                    tempStr = "海科通融：" + barCodePayResult.return_msg + "！";

                    if (!string.IsNullOrEmpty(barCodePayResult.result_msg))
                    {
                        tempStr = "海科通融：" + barCodePayResult.result_msg + "！";
                    }

                    // IsPaymentQuery decides from the composed text, prefix included, whether to
                    // poll; when it returns false, the error message is reported with no polling.
                    if (OnlinePaymentManager.IsPaymentQuery(tempStr)) //用判断结果函数判断，是否需要轮询查询
                    {
                        isPollingQuery = true;

                        //轮询查询支付结果
                        isBarCodePaySuccess = PollingQueryPaymentResult(barCodePayInfo, out payQueryResult, out tempStr, out isTimeout);
                    }
                }
            }

            //通知回调方法
            if (OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult != null)
            {
                // The callback fires whenever a listener is set, even for an invalid argument, so
                // the caller gets an answer for every attempt.
                BelleRa.DelegateModel.BarCodePayResult payResult = new DelegateModel.BarCodePayResult();
                payResult.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_HaiKeTongRong;
                payResult.is_pay_success = isBarCodePaySuccess;
                payResult.return_msg = tempStr;

                // isTimeout is assigned only by the polling call, so a timeout code appears only
                // after polling ran out of attempts.
                if (isTimeout)
                {
                    payResult.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }

                // result_code is a plain string derived from the success flag alone, not copied
                // from the gateway reply.
                if (isBarCodePaySuccess)
                {
                    payResult.result_code = "SUCCESS";
                }
                else
                {
                    payResult.result_code = "FAIL";
                }

                // Only one of the two replies feeds the detailed fields; if the chosen one is
                // null, pay_type, amount and trade numbers stay at their defaults.
                if (!isPollingQuery)
                {
                    if (barCodePayResult != null)
                    {
                        ParsePaymentResultInfo(barCodePayResult, ref payResult);
                    }
                }
                else
                {
                    if (payQueryResult != null)
                    {
                        ParseQueryPaymentResultInfo(payQueryResult, ref payResult);
                    }
                }

                // Set after parsing, so the order is identified by the trace number the caller
                // sent, whatever the reply contained.
                if (barCodePayInfo != null)
                {
                    payResult.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                }

                // Invoked on this worker thread, so the listener runs off the thread that started
                // the payment.
                OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult(payResult);
            }
        }

        /// <summary>
        /// 解析支付结果支付
        /// </summary>
        private static void ParsePaymentResultInfo(HKTRBarCodePayReturnInfo queryPaymentResult, ref BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo)
        {
            // A null reply leaves the result object untouched.
            if (queryPaymentResult == null)
            {
                return;
            }

            // pay_type values other than the three known constants leave pay_type as it was and
            // skip attach parsing; the trade numbers at the end are copied for every non-null
            // reply.
            switch (queryPaymentResult.pay_type)
            {
                case HaiKeTongRongPaymentConst.PAY_TYPE_WEIXIN:

                    barCodePayResultInfo.pay_type = PayType.PayType_WeChat;

                    Dictionary<string, string> dicPayTypeWeixin = null;

                    // attach holds a JSON object whose amount key depends on the channel; for
                    // WeChat the values parse as strings and the amount is read from total_fee.
                    if (!string.IsNullOrEmpty(queryPaymentResult.attach))
                    {
                        dicPayTypeWeixin = JsonHelper.FromJson<Dictionary<string, string>>(queryPaymentResult.attach);
                    }

                    if (dicPayTypeWeixin != null)
                    {
                        // A missing total_fee key throws KeyNotFoundException, which is swallowed
                        // here, so total_fee keeps its earlier value.
                        try
                        {
                            barCodePayResultInfo.total_fee = dicPayTypeWeixin["total_fee"];
                        }
                        catch (Exception ex)
                        { }
                    }

                    break;

                case HaiKeTongRongPaymentConst.PAY_TYPE_ALIPAY:

                    barCodePayResultInfo.pay_type = PayType.PayType_Alipay;

                    Dictionary<string, object> dicPayTypeAlipay = null;

                    if (!string.IsNullOrEmpty(queryPaymentResult.attach))
                    {
                        // Alipay attach values may be non-string, so they parse as objects and
                        // transactionFee is turned into text with ToString.
                        dicPayTypeAlipay = JsonHelper.FromJson<Dictionary<string, object>>(queryPaymentResult.attach);
                    }

                    if (dicPayTypeAlipay != null)
                    {
                        try
                        {
                            // A missing transactionFee key, or a null value that makes ToString
                            // throw, is caught here, and total_fee stays unchanged.
                            barCodePayResultInfo.total_fee = dicPayTypeAlipay["transactionFee"].ToString();
                        }
                        catch (Exception ex)
                        { }
                    }

                    break;

                // Union payments get only their pay_type here; no amount is read for them from
                // this reply.
                case HaiKeTongRongPaymentConst.PAY_TYPE_UNION:

                    barCodePayResultInfo.pay_type = PayType.PayType_UNION;

                    break;
            }

            // out_trade_no goes to channel_trade_no and trade_no to pay_platform_no; this parser
            // never sets channel_order_no.
            barCodePayResultInfo.channel_trade_no = queryPaymentResult.out_trade_no;
            barCodePayResultInfo.pay_platform_no = queryPaymentResult.trade_no;
            barCodePayResultInfo.terminal_time = queryPaymentResult.end_time;
        }

        /// <summary>
        /// 解析支付查询结果
        /// </summary>
        private static void ParseQueryPaymentResultInfo(HKTRQueryPaymentResult queryPaymentResult, ref BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo)
        {
            // Same null guard as the pay parser: nothing is written.
            if (queryPaymentResult == null)
            {
                return;
            }

            // Unlike the pay parser, no attach JSON is read; the amount comes straight from
            // total_amount below.
            switch (queryPaymentResult.pay_type)
            {
                case HaiKeTongRongPaymentConst.PAY_TYPE_WEIXIN:

                    barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                    break;

                case HaiKeTongRongPaymentConst.PAY_TYPE_ALIPAY:

                    barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                    break;

                case HaiKeTongRongPaymentConst.PAY_TYPE_UNION:

                    barCodePayResultInfo.pay_type = PayType.PayType_UNION;
                    break;
            }

            // Besides the fields the pay parser copies, this fills channel_order_no from
            // bank_trade_no and total_fee from total_amount.
            barCodePayResultInfo.channel_order_no = queryPaymentResult.bank_trade_no;
            barCodePayResultInfo.channel_trade_no = queryPaymentResult.out_trade_no;
            barCodePayResultInfo.pay_platform_no = queryPaymentResult.trade_no;
            barCodePayResultInfo.total_fee = queryPaymentResult.total_amount;
            barCodePayResultInfo.terminal_time = queryPaymentResult.end_time;
        }

        /// <summary>
        /// 轮询查询支付订单状态
        /// </summary>
        public static bool PollingQueryPaymentResult(PaymentInfo barCodePayInfo, out HKTRQueryPaymentResult payQueryResult, out string return_msg, out bool timeOut)
        {
            // These out values are what the caller gets if no reply ever arrives.
            payQueryResult = null;
            return_msg = "";
            bool isNeedQuery = true;
            bool isPaySuccess = false;
            int curTimeCount = 0;
            // Starts true and is cleared only by a conclusive TRADE_SUCCESS or TRADE_ING, so
            // running out of attempts reports a timeout.
            timeOut = true;

            // At most 15 queries, each inconclusive one followed by a 5000 ms sleep: 15 × 5 s = 75
            // s of sleeping plus request time before giving up, and the last attempt also sleeps
            // before the loop ends.
            for (; curTimeCount < 15; curTimeCount++)
            {
                // The query is keyed by merchant number, terminal id and terminal trace, so
                // barCodePayInfo must be non-null; payQueryResult keeps the latest reply, even a
                // rejected one.
                payQueryResult = HaiKeTongRongPaymentAPI.HaiKeTongRongPayQuery(barCodePayInfo.m_merchant_no, barCodePayInfo.m_terminal_id, barCodePayInfo.m_terminal_trace);
                // Query replies follow the same acceptance rule as the payment: result_code first,
                // then trade_status.
                if (payQueryResult != null && payQueryResult.result_code == HaiKeTongRongPaymentConst.RETURN_CODE_SUCCESS)
                {
                    return_msg = payQueryResult.return_msg;

                    switch (payQueryResult.trade_status)
                    {
                        //交易成功
                        case HaiKeTongRongPaymentConst.TRADE_SUCCESS:
                            isPaySuccess = true;
                            timeOut = false;
                            isNeedQuery = false;
                            break;

                        //交易进行中
                        case HaiKeTongRongPaymentConst.TRADE_ING:
                            // A pending trade ends polling as not successful and not timed out.
                            isPaySuccess = false;
                            timeOut = false;
                            isNeedQuery = false;
                            break;

                        //交易失败
                        case HaiKeTongRongPaymentConst.TRADE_FAIL:
                            // A queried TRADE_FAIL keeps polling, as does any unknown status
                            // below.
                            isNeedQuery = true;
                            break;

                        //未知选择，继续查询
                        default:
                            isNeedQuery = true;
                            break;
                    }

                    // Leaving the loop here skips the sleep, so a conclusive answer returns at
                    // once.
                    if (isNeedQuery == false)
                    {
                        LogHelper.WriteDebugLog(typeof(HaiKeTongRongPayManager), "海科通融：支付查询结束");
                        //已结束查询，跳出循环
                        break;
                    }
                }
                else if (payQueryResult != null && !string.IsNullOrEmpty(payQueryResult.return_msg))
                {
                    // A rejected query only updates the message and polling continues; a null
                    // reply, or one without return_msg, leaves the previous message.
                    return_msg = "海科通融：" + payQueryResult.return_msg + "！";

                    if (!string.IsNullOrEmpty(payQueryResult.result_msg))
                    {
                        return_msg = "海科通融：" + payQueryResult.result_msg + "！";
                    }
                }

                //休眠5秒钟
                Thread.Sleep(5000);
            }

            // True only when some query reported TRADE_SUCCESS; on false, timeOut separates a
            // pending trade from exhausted attempts.
            return isPaySuccess;
        }


        /// <summary>
        /// 扫码支付轮询查询支付结果线程
        /// </summary>
        public static void ThreadHaiKeTongRongPayQueryMethod(object threadObject)
        {
            // These defaults give a FAIL callback with an empty message when the argument is wrong
            // or the query fails without a message.
            bool isTradeSuccess = false;
            // Stays the string FAIL unless the query reports TRADE_SUCCESS.
            string result_code = "FAIL";
            string result_msg = "";
            BelleRa.Model.PayQueryInfo payQueryInfo = null;
            HKTRQueryPaymentResult payQueryResult = null;

            //强制类型转换
            if (threadObject != null && threadObject.GetType() == typeof(BelleRa.Model.PayQueryInfo))
            {
                // Requires exactly PayQueryInfo; m_paymentInfo is dereferenced below without a
                // check, so it must be set.
                payQueryInfo = (BelleRa.Model.PayQueryInfo)threadObject;
            }

            //参数检测
            if (payQueryInfo != null && !string.IsNullOrEmpty(payQueryInfo.m_out_trade_no))
            {
                //支付查询
                payQueryResult = HaiKeTongRongPaymentAPI.HaiKeTongRongPayQuery(payQueryInfo.m_paymentInfo.m_merchant_no, payQueryInfo.m_paymentInfo.m_terminal_id, payQueryInfo.m_paymentInfo.m_terminal_trace);
                // Only one query is sent, with no polling; m_out_trade_no gates the request, but
                // the lookup uses the terminal trace from m_paymentInfo.
                if (payQueryResult != null && payQueryResult.result_code == HaiKeTongRongPaymentConst.RETURN_CODE_SUCCESS)
                {
                    // On an accepted reply this flow reports result_msg, where the other flows
                    // report return_msg.
                    result_msg = payQueryResult.result_msg;

                    // Any status other than TRADE_SUCCESS, pending included, gives is_pay_success
                    // false with result_code FAIL.
                    switch (payQueryResult.trade_status)
                    {
                        //交易成功
                        case HaiKeTongRongPaymentConst.TRADE_SUCCESS:
                            isTradeSuccess = true;
                            result_code = "SUCCESS";
                            break;
                        default:
                            isTradeSuccess = false;
                            break;
                    }
                }
                else if (payQueryResult != null && !string.IsNullOrEmpty(payQueryResult.return_msg))
                {
                    // Builds the same prefixed error text as elsewhere, preferring result_msg;
                    // there is no IsPaymentQuery check because this flow never polls.
                    result_msg = "海科通融：" + payQueryResult.return_msg + "！";

                    if (!string.IsNullOrEmpty(payQueryResult.result_msg))
                    {
                        result_msg = "海科通融：" + payQueryResult.result_msg + "！";
                    }
                }
            }

            //通知回调方法
            if (OnlinePaymentManager.delegateOnlinePaymentPayQueryResult != null)
            {
                BelleRa.DelegateModel.BarCodePayResult payResult = new DelegateModel.BarCodePayResult();
                payResult.is_pay_success = isTradeSuccess;
                payResult.result_code = result_code;
                payResult.return_msg = result_msg;

                // Fills pay_type, trade numbers and amount from any reply that arrived, even a
                // rejected one.
                if (payQueryResult != null)
                {
                    ParseQueryPaymentResultInfo(payQueryResult, ref payResult);
                }

                if (payQueryInfo != null)
                {
                    payResult.zenraren_order_number = payQueryInfo.m_paymentInfo.m_terminal_trace;
                }

                // Reported on the query delegate, separate from the payment result delegate.
                OnlinePaymentManager.delegateOnlinePaymentPayQueryResult(payResult);
            }
        }


        /// <summary>
        /// 扫码支付请求线程
        /// </summary>
        public static void ThreadHaiKeTongRongUserScanQRCodeToPayMethod(object threadObject)
        {
            // The final payment callback reports these; isTimeOut is set only by the polling call.
            bool isTradeSuccess = false;
            string result_msg = "";
            bool isTimeOut = false;
            BelleRa.Model.PaymentInfo userScanQRCodeInfo = null;
            HKTRQueryPaymentResult payQueryResult = null;
            HKTRUserScanQRCodeReturnInfo userScanQRCodeResult = null;

            //强制类型转换
            if (threadObject != null && threadObject.GetType() == typeof(BelleRa.Model.PaymentInfo))
            {
                // Exact type check as in the bar code flow; on a mismatch no request or QR
                // callback is sent, but the final payment callback still fires as FAIL.
                userScanQRCodeInfo = (BelleRa.Model.PaymentInfo)threadObject;
            }

            //参数检测
            if (userScanQRCodeInfo != null)
            {
                //生成提交服务器二维码图片请求
                userScanQRCodeResult = HaiKeTongRongPaymentAPI.HaiKeTongRongUserScanQRCodeToPay(userScanQRCodeInfo.m_merchant_no, userScanQRCodeInfo.m_terminal_id, userScanQRCodeInfo.m_terminal_trace, userScanQRCodeInfo.m_total_fee);
                // The QR request is judged by return_code and no trade_status is read, since this
                // reply only carries the code to display.
                if (userScanQRCodeResult != null && userScanQRCodeResult.return_code == HaiKeTongRongPaymentConst.RETURN_CODE_SUCCESS)
                {
                    // The QR code is delivered before polling starts so it can be shown while the
                    // loop waits; after this call the thread may block for up to 75 s.
                    if (OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult != null)
                    {
                        BelleRa.DelegateModel.UserScanQRCodePayResult payResult = new DelegateModel.UserScanQRCodePayResult();
                        payResult.is_scan_qrcode_success = true;
                        payResult.return_qrcode = userScanQRCodeResult.qr_code;
                        payResult.return_msg = "扫码支付请求成功，请求扫码支付结果！";
                        payResult.zenraren_order_number = userScanQRCodeInfo.m_terminal_trace;
                        OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult(payResult);
                    }

                    //轮询查询支付结果
                    isTradeSuccess = PollingQueryPaymentResult(userScanQRCodeInfo, out payQueryResult, out result_msg, out isTimeOut);
                }
                else
                {
                    // A null reply leaves result_msg empty; otherwise only return_msg is used
                    // here, with no preference for result_msg.
                    if (userScanQRCodeResult != null)
                    {
                        result_msg = "海科通融：" + userScanQRCodeResult.return_msg + "！";
                    }

                    // The failure is reported on the QR delegate with an empty code, and again on
                    // the payment delegate below.
                    if (OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult != null)
                    {
                        BelleRa.DelegateModel.UserScanQRCodePayResult payResult = new DelegateModel.UserScanQRCodePayResult();
                        payResult.is_scan_qrcode_success = false;
                        payResult.return_qrcode = "";
                        payResult.return_msg = result_msg;
                        payResult.zenraren_order_number = userScanQRCodeInfo.m_terminal_trace;
                        OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult(payResult);
                    }
                }
            }

            //通知回调方法
            if (OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult != null)
            {
                // This second callback runs on every path, giving the polled payment outcome, or
                // FAIL when the QR request was not accepted.
                BelleRa.DelegateModel.BarCodePayResult payResult = new DelegateModel.BarCodePayResult();
                payResult.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_HaiKeTongRong;
                payResult.is_pay_success = isTradeSuccess;
                payResult.return_msg = result_msg;

                if (isTimeOut)
                {
                    payResult.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }

                if (isTradeSuccess)
                {
                    payResult.result_code = "SUCCESS";
                }
                else
                {
                    payResult.result_code = "FAIL";
                }

                // Detailed fields come only from the last polled query; when no polling happened
                // they stay unset.
                if (payQueryResult != null)
                {
                    ParseQueryPaymentResultInfo(payQueryResult, ref payResult);
                }

                if (userScanQRCodeInfo != null)
                {
                    payResult.zenraren_order_number = userScanQRCodeInfo.m_terminal_trace;
                }

                OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult(payResult);
            }
        }


        /// <summary>
        /// 交易退款请求线程
        /// </summary>
        public static void ThreadHaiKeTongRongPayRefundMethod(object threadObject)
        {
            // Flag, code and generic error text start as a failure; the callback carries them when
            // the argument is wrong, or the refund reply is null or has no return_msg.
            bool isRefundSuccess = false;
            string result_code = "FAIL";
            string result_msg = "交易退款请求出现异常，请查阅退款结果或咨询技术支持";
            BelleRa.Model.PayRefundInfo payRefundInfo = null;
            HKTRPayRefundReturnInfo payRefundResult = null;
            HKTRPayReturnQueryResult payRefundQueryResult = null;
            bool isTimeOut = false;
            // Chooses the parser as in the bar code flow: false uses the refund reply, true the
            // last refund query result.
            bool isPollingQueryPaymentResult = false;

            //强制类型转换
            if (threadObject != null && threadObject.GetType() == typeof(BelleRa.Model.PayRefundInfo))
            {
                // Exact type check on PayRefundInfo; its m_paymentInfo is dereferenced below
                // without a check.
                payRefundInfo = (BelleRa.Model.PayRefundInfo)threadObject;
            }

            //参数检测
            if (payRefundInfo != null)
            {
                //交易退款请求
                payRefundResult = HaiKeTongRongPaymentAPI.HaiKeTongRongPayRefund(payRefundInfo.m_paymentInfo.m_merchant_no, payRefundInfo.m_paymentInfo.m_terminal_id, payRefundInfo.m_paymentInfo.m_terminal_trace, payRefundInfo.m_out_trade_no, payRefundInfo.m_refund_fee, payRefundInfo.m_refund_request_no);
                // The request carries the original order's merchant, terminal and trace with the
                // out trade number, refund fee and refund request number; acceptance is judged by
                // result_code, then trade_status.
                if (payRefundResult != null && payRefundResult.result_code == HaiKeTongRongPaymentConst.RETURN_CODE_SUCCESS)
                {
                    result_msg = payRefundResult.return_msg;

                    // Same mapping as the payment: success ends at once, pending and unknown
                    // statuses end as not refunded, and only TRADE_FAIL starts refund polling.
                    switch (payRefundResult.trade_status)
                    {
                        //交易成功
                        case HaiKeTongRongPaymentConst.TRADE_SUCCESS:
                            {
                                isPollingQueryPaymentResult = false;
                                isRefundSuccess = true;
                                break;
                            }

                        //交易进行中
                        case HaiKeTongRongPaymentConst.TRADE_ING:
                            {
                                isPollingQueryPaymentResult = false;
                                isRefundSuccess = false;
                                break;
                            }

                        //交易失败
                        case HaiKeTongRongPaymentConst.TRADE_FAIL:
                            {
                                // Set before polling so the callback reads refund query fields;
                                // the polled message replaces the reply's message.
                                isPollingQueryPaymentResult = true;
                                //轮询查询支付结果
                                isRefundSuccess = PollingRefundQueryPaymentResult(payRefundInfo, out payRefundQueryResult, out result_msg, out isTimeOut);
                                break;
                            }

                        default:
                            {
                                isPollingQueryPaymentResult = false;
                                isRefundSuccess = false;
                                break;
                            }
                    }

                    // Success replaces any gateway message with a fixed success text; on failure
                    // the last message from the reply or from polling is kept.
                    if (isRefundSuccess)
                    {
                        result_code = "SUCCESS";
                        result_msg = "交易退款请求成功";
                    }
                    else
                    {
                        result_code = "FAIL";
                    }
                }
                else if (payRefundResult != null && !string.IsNullOrEmpty(payRefundResult.return_msg))
                {
                    // Builds the prefixed message, preferring result_msg, before the polling
                    // decision below reads it.
                    result_msg = "海科通融：" + payRefundResult.return_msg + "！";

                    if (!string.IsNullOrEmpty(payRefundResult.result_msg))
                    {
                        result_msg = "海科通融：" + payRefundResult.result_msg + "！";
                    }

                    //判断结果函数判断，是否需要轮询查询
                    if (OnlinePaymentManager.IsPaymentQuery(result_msg))
                    {
                        // Polling is chosen from the message text, as in the bar code flow; a
                        // failed poll leaves result_code FAIL and the polled message in
                        // result_msg.
                        isPollingQueryPaymentResult = true;

                        //轮询查询支付结果
                        if (PollingRefundQueryPaymentResult(payRefundInfo, out payRefundQueryResult, out result_msg, out isTimeOut))
                        {
                            // Only a polled TRADE_SUCCESS turns a rejected request into a success
                            // with the fixed message.
                            result_code = "SUCCESS";
                            result_msg = "交易退款请求成功";
                            isRefundSuccess = true;
                        }
                    }
                }
            }

            //通知回调方法
            if (OnlinePaymentManager.delegateOnlinePaymentPayRefundResult != null)
            {
                BelleRa.DelegateModel.BarCodePayResult payResult = new DelegateModel.BarCodePayResult();

                payResult.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_HaiKeTongRong;
                payResult.is_pay_success = isRefundSuccess;
                payResult.return_msg = result_msg;
                payResult.result_code = result_code;
                // Only the refund polling helper can set isTimeOut.
                if (isTimeOut)
                {
                    payResult.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }

                // Refund replies use their own parsers, which map refund numbers and refund_amount
                // in place of trade fields.
                if (!isPollingQueryPaymentResult)
                {
                    if (payRefundResult != null)
                    {
                        ParsePaymentRefundResultInfo(payRefundResult, ref payResult);
                    }
                }
                else
                {
                    if (payRefundQueryResult != null)
                    {
                        ParsePaymentRefundQueryResultInfo(payRefundQueryResult, ref payResult);
                    }
                }

                if (payRefundInfo != null)
                {
                    payResult.zenraren_order_number = payRefundInfo.m_paymentInfo.m_terminal_trace;
                }

                // Reported on the refund delegate, not the payment delegate.
                OnlinePaymentManager.delegateOnlinePaymentPayRefundResult(payResult);
            }
        }

        /// <summary>
        /// 解析支付退款结果
        /// </summary>
        private static void ParsePaymentRefundResultInfo(HKTRPayRefundReturnInfo queryPaymentResult, ref BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo)
        {
            // A null reply leaves the result object untouched.
            if (queryPaymentResult == null)
            {
                return;
            }

            // pay_type is set to WeChat for every non-null refund reply; no field of the reply is
            // read to choose it.
            barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
            // out_refund_no goes to channel_trade_no, refund_no to pay_platform_no and
            // refund_amount to total_fee, so the callback's amount is the refunded amount.
            barCodePayResultInfo.channel_trade_no = queryPaymentResult.out_refund_no;
            barCodePayResultInfo.pay_platform_no = queryPaymentResult.refund_no;
            barCodePayResultInfo.total_fee = queryPaymentResult.refund_amount;
        }

        /// <summary>
        /// 解析支付退款查询结果
        /// </summary>
        private static void ParsePaymentRefundQueryResultInfo(HKTRPayReturnQueryResult queryPaymentResult, ref BelleRa.DelegateModel.BarCodePayResult barCodePayResultInfo)
        {
            if (queryPaymentResult == null)
            {
                return;
            }

            // Same mapping as the refund reply parser, applied to the refund query result, with
            // pay_type again fixed to WeChat.
            barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
            barCodePayResultInfo.channel_trade_no = queryPaymentResult.out_refund_no;
            barCodePayResultInfo.pay_platform_no = queryPaymentResult.refund_no;
            barCodePayResultInfo.total_fee = queryPaymentResult.refund_amount;
        }

        /// <summary>
        /// 轮询查询退款订单状态
        /// </summary>
        public static bool PollingRefundQueryPaymentResult(BelleRa.Model.PayRefundInfo barCodePayInfo, out HKTRPayReturnQueryResult payQueryResult, out string return_msg, out bool timeOut)
        {
            // Same defaults as PollingQueryPaymentResult, but each round calls the refund query
            // API.
            payQueryResult = null;
            return_msg = "";
            bool isNeedQuery = true;
            bool isPaySuccess = false;
            int curTimeCount = 0;
            // Cleared only by a conclusive TRADE_SUCCESS or TRADE_ING, so exhausted attempts
            // report a timeout.
            timeOut = true;

            // Up to 15 rounds with 5 s sleeps, about 75 s of waiting, before giving up with
            // timeOut left true.
            for (; curTimeCount < 15; curTimeCount++)
            {
                // The refund query is keyed by the original payment's merchant number, terminal id
                // and terminal trace; the refund request number is not part of it.
                payQueryResult = HaiKeTongRongPaymentAPI.HaiKeTongRongPayRefundQuery(barCodePayInfo.m_paymentInfo.m_merchant_no, barCodePayInfo.m_paymentInfo.m_terminal_id, barCodePayInfo.m_paymentInfo.m_terminal_trace);
                if (payQueryResult != null && payQueryResult.result_code == HaiKeTongRongPaymentConst.RETURN_CODE_SUCCESS)
                {
                    return_msg = payQueryResult.return_msg;

                    // TRADE_SUCCESS counts as refunded, TRADE_ING ends polling as not refunded,
                    // and TRADE_FAIL or any unknown status keeps polling.
                    switch (payQueryResult.trade_status)
                    {
                        //交易成功
                        case HaiKeTongRongPaymentConst.TRADE_SUCCESS:
                            isPaySuccess = true;
                            timeOut = false;
                            isNeedQuery = false;
                            break;

                        //交易进行中
                        case HaiKeTongRongPaymentConst.TRADE_ING:
                            isPaySuccess = false;
                            timeOut = false;
                            isNeedQuery = false;
                            break;

                        //交易失败
                        case HaiKeTongRongPaymentConst.TRADE_FAIL:
                            isNeedQuery = true;
                            break;

                        //未知选择，继续查询
                        default:
                            isNeedQuery = true;
                            break;
                    }

                    if (isNeedQuery == false)
                    {
                        // Logs the same text as payment polling, so entries from the two loops
                        // read alike.
                        LogHelper.WriteDebugLog(typeof(HaiKeTongRongPayManager), "海科通融：支付查询结束");
                        //已结束查询，跳出循环
                        break;
                    }
                }
                else if (payQueryResult != null && !string.IsNullOrEmpty(payQueryResult.return_msg))
                {
                    // A rejected query only updates the prefixed message, preferring result_msg,
                    // and the loop goes on.
                    return_msg = "海科通融：" + payQueryResult.return_msg + "！";

                    if (!string.IsNullOrEmpty(payQueryResult.result_msg))
                    {
                        return_msg = "海科通融：" + payQueryResult.result_msg + "！";
                    }
                }

                //休眠5秒钟
                Thread.Sleep(5000);
            }

            // True only after a polled TRADE_SUCCESS; the caller reads timeOut to tell exhausted
            // attempts from a conclusive non-success.
            return isPaySuccess;
        }
    }
}
