/*
 * Runs FuXiaoMan payment operations (plugin activation, barcode payment, customer-scanned QR
 * payment, status query and refund) as static entry points meant for worker threads. Each reports
 * its outcome by invoking a delegate held on OnlinePaymentManager, when that delegate is set. The
 * barcode, QR and refund paths call FuXiaoManPaymentAPI once. If that first reply says the order
 * or refund is still in progress, a polling loop re-queries every five seconds for up to fifteen
 * rounds. Parse helpers then copy the reply that decided the outcome (the first reply or the last
 * poll) into a BarCodePayResult. Plugin activation reads the shared static m_cdkey, so that key
 * must be assigned before the activation thread starts.
 */
using System.Threading;
using QuaviNex.Common;
using QuaviNex.Log;
using BelleRa.DelegateModel;
using BelleRa.Model;
using BelleRa.Model.FuXiaoMan;

namespace BelleRa.FuXiaoManPayment
{
    /// <summary>
    /// Holds only static members; apart from m_cdkey no state is shared, and each thread method
    /// builds its own locals and result object.
    /// </summary>
    class FuXiaoManPayManager : OnlinePaymentManager
    {
        /// <summary>
        /// Activation key read by ThreadFuXiaoManPayActivate; being public and static it is shared
        /// across threads, so it must be set before that thread starts, and it is read a second
        /// time there when the first call yields no data.
        /// </summary>
        public static string m_cdkey = "";

        /// <summary>
        /// 抚小满支付激活线程
        /// </summary>
        public static void ThreadFuXiaoManPayActivate()
        {
            // A null reply, or a reply with null data, counts as a failed first attempt and
            // triggers the second call below.
            FXMPluginActive queryActiveResult = FuXiaoManPaymentAPI.FuXiaoManPluginActive(FuXiaoManPayManager.m_cdkey);
            if (null == queryActiveResult || null == queryActiveResult.data)
            {
                // Fallback call with the same key; its result is passed on unchanged even if it is
                // also null, so the callback must accept a null argument.
                queryActiveResult = FuXiaoManPaymentAPI.FuXiaoManPlugin(FuXiaoManPayManager.m_cdkey);
            }
            //调用回调函数
            if (null != OnlinePaymentManager.delegateOnlinePaymentFuXiaoManPayActivateResult)
            {
                // The callback runs synchronously on this worker thread, not on the thread that
                // started it.
                OnlinePaymentManager.delegateOnlinePaymentFuXiaoManPayActivateResult(queryActiveResult);
            }
        }

        /// <summary>
        /// 抚小满支付条码支付
        /// </summary>
        public static void ThreadFuXiaoManBarCodePayMethod(object threadObject)
        {
            // These start at failure values so that a path that never reaches the API, such as a
            // wrong thread argument, still reports a failed payment through the callback.
            bool is_pay_success = false;
            // Records whether the outcome came from polling; below it chooses which reply the
            // result fields are parsed from.
            bool isPaymentQueryNow = false;
            string return_msg = "";
            //传入一个超时  这一笔交易还需要轮询
            bool isTimeOut = false;

            // Stays null unless the thread argument is exactly a PaymentInfo; everything after the
            // request depends on it being set.
            PaymentInfo barCodePayInfo = null;
            FXMBarCodePayReturnInfo payReturnResult = null;
            FXMQueryPaymentResult queryPaymentResult = null;
            //从线程对象中获取到值
            if (null != threadObject && threadObject.GetType() == typeof(PaymentInfo))
            {
                // The exact-type test rejects null and subclasses of PaymentInfo alike, leaving
                // barCodePayInfo null and skipping the request.
                barCodePayInfo = (PaymentInfo)threadObject;
            }
            if (null != barCodePayInfo)
            {
                // Charges the customer's m_auth_no for m_total_fee; m_terminal_trace is the local
                // order number, reused for polling and reported as zenraren_order_number.
                payReturnResult = FuXiaoManPaymentAPI.FuXiaoManBarCodePay(barCodePayInfo.m_merchant_no,
                        barCodePayInfo.m_terminal_id, barCodePayInfo.m_access_token, barCodePayInfo.m_terminal_trace,
                        barCodePayInfo.m_auth_no, barCodePayInfo.m_total_fee, barCodePayInfo.m_subject);

                // Only a reply whose code equals FuXiaoMan_SUCCESS and that carries Data is
                // treated as a processed order; the order state inside it then decides the
                // outcome.
                if (null != payReturnResult && NetCodeDefine.FuXiaoMan_SUCCESS == payReturnResult.code && null != payReturnResult.Data)
                {
                    string orderstate = payReturnResult.Data.orderState;
                    // errMsg is what gets reported for the SUCCESS and UNPAID states; for states
                    // that poll it is replaced, because PollingQueryPaymentResult resets its
                    // return_msg out parameter.
                    return_msg = payReturnResult.Data.errMsg;
                    //根据抚小满的订单状态的不同 进行一些判断
                    switch (orderstate)
                    {
                        //返回成功了
                        case NetCodeDefine.FuXiaoMan_OrderState_SUCCESS:
                            // SUCCESS is accepted as paid without a follow-up query.
                            is_pay_success = true;
                            break;
                        //订单已经支付
                        case NetCodeDefine.FuXiaoMan_OrderState_PAID:
                        //订单支付中
                        case NetCodeDefine.FuXiaoMan_OrderState_UNKNOW:
                            //主动查一下订单情况
                            isPaymentQueryNow = true;
                            // Blocks this thread for up to about 75 seconds; queryPaymentResult
                            // receives the last poll reply, and isTimeOut stays true if no poll
                            // reached a final state.
                            is_pay_success = PollingQueryPaymentResult(barCodePayInfo, out queryPaymentResult, out return_msg, out isTimeOut);
                            break;
                        //订单未支付
                        case NetCodeDefine.FuXiaoMan_OrderState_UNPAID:
                            // UNPAID is a definite failure; no polling and no cancel happen on
                            // this path.
                            is_pay_success = false;
                            break;
                        // Any unlisted state, including a null orderState, is reported as a
                        // failure without polling.
                        default:
                            //返回一个默认失败
                            isPaymentQueryNow = false;
                            is_pay_success = false;
                            break;
                    }
                }
                else if (null != payReturnResult && !string.IsNullOrEmpty(payReturnResult.msg))
                {
                    // A non-success reply with a message is prefixed and checked; a null reply, or
                    // one with no message, leaves return_msg empty and the payment failed.
                    return_msg = "【抚小满条码返回消息】" + payReturnResult.msg + "\r\n";
                    //拿到返回值一定要判断当前交易是否为特殊的支付中的情况
                    if (IsPaymentQuery(return_msg))
                    {
                        isPaymentQueryNow = true;
                        // When the inherited IsPaymentQuery check matches the prefixed message,
                        // the order is polled just like the in-progress states above, and the
                        // poll's message replaces the prefixed one.
                        is_pay_success = PollingQueryPaymentResult(barCodePayInfo, out queryPaymentResult, out return_msg, out isTimeOut);
                    }
                }
            }
            // Without a registered callback the outcome is dropped, even though the request and
            // any polling have already run.
            if (null != OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult)
            {
                // A fresh result per call; pay_type and the order fields keep their defaults
                // unless a parse helper fills them.
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_FuXiaoMan;
                barCodePayResultInfo.is_pay_success = is_pay_success;
                barCodePayResultInfo.return_msg = return_msg;
                // Timeout is flagged apart from failure, which lets the receiver tell an
                // unresolved order from a refused one; when it is set, is_pay_success is always
                // false.
                if (isTimeOut)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }
                if (is_pay_success)
                {
                    barCodePayResultInfo.result_code = NetCodeDefine.SUCCESS;
                }
                else
                {
                    barCodePayResultInfo.result_code = NetCodeDefine.FAILED;
                }
                // Fields are parsed from the reply that decided the outcome: the payment reply
                // when no polling ran, otherwise the last poll reply.
                if (false == isPaymentQueryNow)
                {
                    if (null != payReturnResult)
                    {
                        // barCodePayInfo is non-null here, because payReturnResult is only
                        // assigned when it is.
                        ParsePaymentResultInfo(payReturnResult, ref barCodePayResultInfo, barCodePayInfo.m_terminal_trace);
                    }
                }
                else
                {
                    if (null != queryPaymentResult)
                    {
                        ParseQueryPaymentResultInfo(queryPaymentResult, ref barCodePayResultInfo, barCodePayInfo.m_terminal_trace);
                    }
                }
                if (null != barCodePayInfo)
                {
                    // Set after parsing, so the order number is present even when there was no
                    // reply to parse.
                    barCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                }
                //调用回调函数
                OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }

        /// <summary>
        /// 解析查询收入请求返回值
        /// </summary>
        private static void ParsePaymentResultInfo(FXMBarCodePayReturnInfo queryPaymentResult, ref BarCodePayResult barCodePayResultInfo, string zenraren_order_number)
        {
            // Returns without touching the result when there is no Data, leaving pay_type and the
            // order fields as the caller had them.
            if (null == queryPaymentResult || null == queryPaymentResult.Data)
            {
                return;
            }
            // payOrderInfo is a JSON string nested in the reply; it is decoded into the same type
            // the query reply carries, so the mapping below matches ParseQueryPaymentResultInfo
            // field for field.
            FXMQueryPaymentResultData payOrderInfoResult = JsonHelper.FromJson<FXMQueryPaymentResultData>(queryPaymentResult.Data.payOrderInfo);
            // A null decode result leaves the result object unchanged.
            if(null == payOrderInfoResult)
            {
                return;
            }
            // wayCode is matched against fixed literals to one of four PayType values; an unlisted
            // code falls to default and leaves pay_type as it was.
            switch (payOrderInfoResult.wayCode)
            {
                case "10":
                case "captcha":
                case "101":
                case "bsc":
                case "raw":
                case "51":
                case "670180101":
                    barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                    break;
                case "20":
                case "security_code":
                case "201":
                case "12":
                case "8":
                case "4":
                case "securityCode":
                    barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                    break;
                case "67":
                    barCodePayResultInfo.pay_type = PayType.PayType_UNION;
                    break;
                case "quickPass":
                    barCodePayResultInfo.pay_type = PayType.PayType_DCPAY;
                    break;
                default:
                    break;
            }
            // payOrderId fills both channel_order_no and pay_platform_no, while channel_trade_no
            // takes the local order number passed in.
            barCodePayResultInfo.channel_order_no = payOrderInfoResult.payOrderId;
            barCodePayResultInfo.channel_trade_no = zenraren_order_number;
            barCodePayResultInfo.pay_platform_no = payOrderInfoResult.payOrderId;
            barCodePayResultInfo.total_fee = payOrderInfoResult.amount;
            // successTime is copied as given, with no parsing or conversion.
            barCodePayResultInfo.terminal_time = payOrderInfoResult.successTime;
        }

        /// <summary>
        /// 解析查询收入请求返回值
        /// </summary>
        private static void ParseQueryPaymentResultInfo(FXMQueryPaymentResult queryPaymentResult,ref BarCodePayResult barCodePayResultInfo, string zenraren_order_number)
        {
            // Same mapping as ParsePaymentResultInfo, but read directly from the query reply's
            // Data with no JSON step; used after polling and by the single status query.
            if(null == queryPaymentResult || null == queryPaymentResult.Data)
            {
                return;
            }
            // These code lists must stay in step with those in ParsePaymentResultInfo, or the two
            // paths would report different pay types for the same wayCode.
            switch (queryPaymentResult.Data.wayCode)
            {
                case "10":
                case "captcha":
                case "101":
                case "bsc":
                case "raw":
                case "51":
                case "670180101":
                    barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                    break;
                case "20":
                case "security_code":
                case "201":
                case "12":
                case "8":
                case "4":
                case "securityCode":
                    barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                    break;
                case "67":
                    barCodePayResultInfo.pay_type = PayType.PayType_UNION;
                    break;
                case "quickPass":
                    barCodePayResultInfo.pay_type = PayType.PayType_DCPAY;
                    break;
                default:
                    break;
            }
            barCodePayResultInfo.channel_order_no = queryPaymentResult.Data.payOrderId;
            barCodePayResultInfo.channel_trade_no = zenraren_order_number;
            barCodePayResultInfo.pay_platform_no = queryPaymentResult.Data.payOrderId;
            barCodePayResultInfo.total_fee = queryPaymentResult.Data.amount;
            barCodePayResultInfo.terminal_time = queryPaymentResult.Data.successTime; 
        }

        /// <summary>
        /// Returns true only when a poll reports PAY_SUCCESS; payQueryResult and return_msg hold
        /// the last reply and message, and timeOut says whether the rounds ran out without a final
        /// state.
        /// </summary>
        public static bool PollingQueryPaymentResult(PaymentInfo barCodePayInfo, out FXMQueryPaymentResult payQueryResult, out string return_msg, out bool timeOut)
        {
            payQueryResult = null;
            return_msg = "";
            bool break_flag = true;
            bool is_pay_success = false;
            //轮询15轮，一轮5秒
            int count = 0;
            // timeOut starts true and is cleared only by a final state, so fifteen failed or
            // pending queries end as a timeout.
            timeOut = true;
            // At most 15 queries, with a 5-second sleep after each round that does not break, so a
            // fully pending order takes about 15 × 5 = 75 seconds plus request time.
            for (; count < 15; count++)
            {
                payQueryResult = FuXiaoManPaymentAPI.FuXiaoManPayQuery(barCodePayInfo.m_merchant_no,
                    barCodePayInfo.m_terminal_id, barCodePayInfo.m_terminal_trace);
                // Only a successful reply with Data is examined; any other reply neither ends nor
                // shortens the loop.
                if (payQueryResult != null && NetCodeDefine.FuXiaoMan_SUCCESS == payQueryResult.code && null != payQueryResult.Data)
                {
                    string state_type = payQueryResult.Data.state;
                    return_msg = payQueryResult.Data.errMsg;
                    switch (state_type)
                    {
                        case "PAY_SUCCESS":
                            is_pay_success = true;
                            timeOut = false;
                            break_flag = false;
                            break;
                        // PAY_DOWN and CANCEL end polling as a definite failure.
                        case "PAY_DOWN":
                        case "CANCEL":
                            is_pay_success = false;
                            timeOut = false;
                            break_flag = false;
                            break;
                        // In-progress states leave break_flag true and keep polling.
                        case "UNKNOW":
                        case "PAYING":
                            break_flag = true;
                            break;
                        // Any other state, null included, ends polling at once as a failure; the
                        // refund poll treats unknown states the opposite way.
                        default:
                            break_flag = false;
                            is_pay_success = false;
                            timeOut = false;
                            break;
                    }
                    // The break comes before the sleep, so a final state returns without waiting.
                    if (false == break_flag)
                    {
                        LogHelper.WriteDebugLog(typeof(FuXiaoManPayManager), "轮询查询打开线程跳出");
                        break;
                    }
                }
                else if (null != payQueryResult && !string.IsNullOrEmpty(payQueryResult.msg))
                {
                    // A failed reply keeps the loop going, but its message replaces return_msg, so
                    // after the loop return_msg holds whatever reply last set it.
                    return_msg = "【抚小满条码返回消息】" + payQueryResult.msg + "\r\n";
                }
                // The sleep also follows the fifteenth round, so a timeout returns only after one
                // more 5-second wait.
                Thread.Sleep(1000 * 5);
            }
            return is_pay_success;
        }

        /// <summary>
        /// 抚小满支付查询线程
        /// </summary>
        public static void ThreadFuXiaoManPayQueryMethod(object threadObject)
        {
            // Performs one status query with no polling; a missing or wrong-typed argument, or an
            // empty m_out_trade_no, makes no request and reports a failure through the callback.
            bool is_pay_success = false;
            string result_code = NetCodeDefine.FAILED;
            string return_msg = "";
            PayQueryInfo payQueryInfo = null;
            FXMQueryPaymentResult payQueryResult = null;

            //从线程对象中获取到值
            if (null != threadObject && threadObject.GetType() == typeof(PayQueryInfo))
            {
                payQueryInfo = (PayQueryInfo)threadObject;
            }

            // m_out_trade_no only gates the request; the query itself is keyed by the merchant,
            // terminal and m_terminal_trace of the nested payment info.
            if (null != payQueryInfo && !string.IsNullOrEmpty(payQueryInfo.m_out_trade_no))
            {
                payQueryResult = FuXiaoManPaymentAPI.FuXiaoManPayQuery(payQueryInfo.m_paymentInfo.m_merchant_no,
                         payQueryInfo.m_paymentInfo.m_terminal_id, payQueryInfo.m_paymentInfo.m_terminal_trace);
                if (null != payQueryResult && NetCodeDefine.FuXiaoMan_SUCCESS == payQueryResult.code && null != payQueryResult.Data)
                {
                    string state_type = payQueryResult.Data.state;
                    return_msg = payQueryResult.Data.errMsg;
                    // Only the NetCodeDefine.PAY_SUCCESS state counts as paid; every other state,
                    // pending ones included, is reported with result_code FAILED.
                    if (state_type == NetCodeDefine.PAY_SUCCESS)
                    {
                        is_pay_success = true;
                        result_code = NetCodeDefine.SUCCESS;
                    }
                }
                else if (null != payQueryResult && !string.IsNullOrEmpty(payQueryResult.msg))
                {
                    return_msg = "【抚小满条码返回消息】" + payQueryResult.msg + "\r\n";
                }
            }

            if (null != OnlinePaymentManager.delegateOnlinePaymentPayQueryResult)
            {
                // Unlike the payment results, this result sets neither pay_platform_type nor
                // pay_error_code.
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.is_pay_success = is_pay_success;
                barCodePayResultInfo.result_code = result_code;
                barCodePayResultInfo.return_msg = return_msg;
                if (null != payQueryResult)
                {
                    // payQueryInfo is non-null here, since payQueryResult is only assigned inside
                    // the guarded block above.
                    ParseQueryPaymentResultInfo(payQueryResult, ref barCodePayResultInfo, payQueryInfo.m_paymentInfo.m_terminal_trace);
                }
                if (null != payQueryInfo)
                {
                    barCodePayResultInfo.zenraren_order_number = payQueryInfo.m_paymentInfo.m_terminal_trace;
                }

                //调用回调函数
                OnlinePaymentManager.delegateOnlinePaymentPayQueryResult(barCodePayResultInfo);
            }
        }

        /// <summary>
        /// 扫码支付-用户扫码（付款方）
        /// </summary>
        /// <param name="threadObject"></param>
        public static void ThreadFuXiaoManUserScanQRCodeToPayMethod(object threadObject)
        {
            // Creates a QR order for the customer to scan, reports the QR content through one
            // callback, then polls and reports the payment through the bar-code result callback,
            // so a receiver may see two callbacks for one order.
            bool is_pay_success = false;
            string return_msg = "";
            //传入一个超时  这一笔交易还需要轮询
            bool isTimeOut = false;

            PaymentInfo barCodePayInfo = null;
            FXMQueryPaymentResult queryPaymentResult = null;
            FXMBarCodePayReturnInfo payReturnResult = null;
            //从线程对象中获取到值
            if (null != threadObject && threadObject.GetType() == typeof(PaymentInfo))
            {
                barCodePayInfo = (PaymentInfo)threadObject;
            }
            if (null != barCodePayInfo)
            {
                // No auth code is sent; the reply's payData carries the content to show as a QR
                // code.
                payReturnResult = FuXiaoManPaymentAPI.FuXiaoManUserScanQRCodeToPay(barCodePayInfo.m_merchant_no,
                        barCodePayInfo.m_terminal_id, barCodePayInfo.m_access_token, barCodePayInfo.m_terminal_trace, barCodePayInfo.m_total_fee);
                // Success also needs non-empty payData, since without it there is no code to show.
                if (null != payReturnResult && NetCodeDefine.FuXiaoMan_SUCCESS == payReturnResult.code && null != payReturnResult.Data &&
                    !string.IsNullOrEmpty(payReturnResult.Data.payData))
                {
                    //返回给商户收款码
                    if (null != OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult)
                    {
                        // The QR callback fires before polling starts, so the code can be shown
                        // while this thread waits up to about 75 seconds for the scan and payment.
                        UserScanQRCodePayResult userScanQRCodePayResult = new UserScanQRCodePayResult();
                        userScanQRCodePayResult.is_scan_qrcode_success = true;
                        userScanQRCodePayResult.return_qrcode = payReturnResult.Data.payData;
                        userScanQRCodePayResult.return_msg = "获得付款方收款码成功";
                        userScanQRCodePayResult.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                        //调用回调函数
                        OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult(userScanQRCodePayResult);
                    }

                    //开启轮训查询
                    is_pay_success = PollingQueryPaymentResult(barCodePayInfo, out queryPaymentResult, out return_msg, out isTimeOut);
                }
                else
                {
                    if (null != payReturnResult && !string.IsNullOrEmpty(payReturnResult.msg))
                    {
                        // Without a reply message, return_msg stays empty and is sent as the
                        // failure text.
                        return_msg = "【抚小满获取付款方收款码失败消息】" + payReturnResult.msg + "\r\n";
                    }
                    //返回给商户获取付款方收款码失败
                    if (null != OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult)
                    {
                        // The failure goes out here through the QR callback and again below as an
                        // unsuccessful payment through the result callback.
                        UserScanQRCodePayResult userScanQRCodePayResult = new UserScanQRCodePayResult();
                        userScanQRCodePayResult.is_scan_qrcode_success = false;
                        userScanQRCodePayResult.return_qrcode = "";
                        userScanQRCodePayResult.return_msg = return_msg;
                        userScanQRCodePayResult.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                        //调用回调函数
                        OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult(userScanQRCodePayResult);
                    }
                }
            }

            // Also runs when barCodePayInfo is null; in that case nothing was requested and a
            // plain failure is reported.
            if (null != OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_FuXiaoMan;
                barCodePayResultInfo.is_pay_success = is_pay_success;
                barCodePayResultInfo.return_msg = return_msg;
                // isTimeOut can only be set by the polling, which runs after a successful QR
                // reply.
                if (isTimeOut)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }
                if (is_pay_success)
                {
                    barCodePayResultInfo.result_code = NetCodeDefine.SUCCESS;
                }
                else
                {
                    barCodePayResultInfo.result_code = NetCodeDefine.FAILED;
                    // Every unsuccessful outcome that got a create reply (a timeout, a refused
                    // payment, or a non-success reply) cancels the order by m_terminal_trace; the
                    // cancel call's return value is ignored, so a failed cancel is not reported.
                    if (null != payReturnResult)
                    {
                        //调用撤销或取消支付，扫码支付-C扫B(用户扫码)模式商户需要撤销订单，B扫C(用户被扫)无需调用
                        FuXiaoManPaymentAPI.FuXiaoManPayCancel(barCodePayInfo.m_merchant_no, barCodePayInfo.m_terminal_id, barCodePayInfo.m_terminal_trace);
                    }           
                }
                // Only poll data is parsed here; the create reply is never parsed, so a failure
                // before polling reports only the basic fields.
                if (null != queryPaymentResult)
                {
                    ParseQueryPaymentResultInfo(queryPaymentResult, ref barCodePayResultInfo, barCodePayInfo.m_terminal_trace);
                }
                if (null != barCodePayInfo)
                {
                    barCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                }
                //调用回调函数
                OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }

        /// <summary>
        /// 抚小满订单退款线程
        /// </summary>
        public static void ThreadFuXiaoManPayRefundMethod(object threadObject)
        {
            // return_msg starts as the FuXiaoMan_REFUND_REQUEST_SUCCESSFUL constant and keeps it
            // when no request is made or the reply has no message; result_code and is_pay_success
            // still report failure in those cases.
            bool is_pay_success = false;
            string result_code = NetCodeDefine.FAILED;
            string return_msg = NetCodeDefine.FuXiaoMan_REFUND_REQUEST_SUCCESSFUL;
            PayRefundInfo payRefundInfo = null;
            FXMPayRefundReturnInfo payRefundReturnResult = null;
            FXMPayRefundQueryInfo payQueryResult = null;
            //传入一个超时  这一笔交易还需要轮询
            bool isTimeOut = false;
            // Chooses whether the result fields come from the refund reply or from the last
            // refund-query poll.
            bool isRefundQuery = false;

            if (null != threadObject && threadObject.GetType() == typeof(PayRefundInfo))
            {
                payRefundInfo = (PayRefundInfo)threadObject;
            }
            if (null != payRefundInfo)
            {
                // Refers to the original order by m_terminal_trace and m_out_trade_no, and sends
                // m_refund_fee and m_refund_request_no along with the merchant credentials.
                payRefundReturnResult = FuXiaoManPaymentAPI.FuXiaoManPayRefund(payRefundInfo.m_paymentInfo.m_merchant_no, payRefundInfo.m_paymentInfo.m_terminal_id, payRefundInfo.m_paymentInfo.m_access_token, payRefundInfo.m_paymentInfo.m_terminal_trace, payRefundInfo.m_out_trade_no, payRefundInfo.m_refund_fee, payRefundInfo.m_refund_request_no);

                if (null != payRefundReturnResult && NetCodeDefine.FuXiaoMan_SUCCESS == payRefundReturnResult.code && payRefundReturnResult.Data != null)
                {
                    string state_type = payRefundReturnResult.Data.state;
                    return_msg = payRefundReturnResult.Data.errMsg;
                    // States not listed in the switch, which has no default, leave this false and
                    // are reported as failures without polling.
                    bool is_refund_success = false;
                    //根据抚小满的订单状态的不同 进行一些判断
                    switch (state_type)
                    {
                        //返回成功了
                        case NetCodeDefine.PAY_REFUND_SUCCESS:
                            is_refund_success = true;
                            break;
                        //订单支付中
                        case NetCodeDefine.FuXiaoMan_OrderState_UNKNOW:
                        //退款中
                        case NetCodeDefine.PAY_PAYING:
                            //主动调用退款查询验证退款结果
                            isRefundQuery = true;
                            // Polls the refund query for up to 15 rounds of 5 seconds; its message
                            // replaces the errMsg just read.
                            is_refund_success = PollingRefundQueryPaymentResult(payRefundInfo, out payQueryResult, out return_msg, out isTimeOut);
                            break;
                        //退款失败
                        case NetCodeDefine.PAY_FAILED:
                            is_refund_success = false;
                            break;                    
                    }
                    // On success the message is reset to the success constant, discarding errMsg;
                    // on failure errMsg or the poll's message is kept.
                    if(is_refund_success)
                    {
                        result_code = NetCodeDefine.SUCCESS;
                        return_msg = NetCodeDefine.FuXiaoMan_REFUND_REQUEST_SUCCESSFUL;
                        is_pay_success = true;
                    }
                    else
                    {
                        result_code = NetCodeDefine.FAILED;
                        is_pay_success = false;
                    }
                }
                else if (payRefundReturnResult != null && !string.IsNullOrEmpty(payRefundReturnResult.msg))
                {
                    //拿到返回值一定要判断当前退款是否为特殊的支付中的情况
                    return_msg = "【抚小满条码返回消息】" + payRefundReturnResult.msg + "\r\n";
                    // Same in-progress check as the payment path; a match leads to polling,
                    // otherwise the prefixed message is reported as a failure.
                    if (OnlinePaymentManager.IsPaymentQuery(return_msg))
                    {
                        isRefundQuery = true;
                        // A failed or timed-out poll leaves result_code FAILED, and return_msg
                        // holds the poll's last message.
                        if (PollingRefundQueryPaymentResult(payRefundInfo, out payQueryResult, out return_msg, out isTimeOut))
                        {
                            result_code = NetCodeDefine.SUCCESS;
                            return_msg = NetCodeDefine.FuXiaoMan_REFUND_REQUEST_SUCCESSFUL;
                            is_pay_success = true;
                        }
                    }
                }
            }

            if (null != OnlinePaymentManager.delegateOnlinePaymentPayRefundResult)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_FuXiaoMan;
                barCodePayResultInfo.is_pay_success = is_pay_success;
                barCodePayResultInfo.return_msg = return_msg;
                barCodePayResultInfo.result_code = result_code;
                if (isTimeOut)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }
                // The parse source follows isRefundQuery, mirroring isPaymentQueryNow in the
                // barcode path.
                if (false == isRefundQuery)
                {
                    if (null != payRefundReturnResult)
                    {
                        // The refund parse helpers set no pay_type, so it is copied from the
                        // request's m_pay_type on both branches.
                        ParsePaymentRefundResultInfo(payRefundReturnResult, ref barCodePayResultInfo, payRefundInfo.m_paymentInfo.m_terminal_trace);
                        barCodePayResultInfo.pay_type = payRefundInfo.m_pay_type;
                    }
                }
                else
                {
                    if (null != payQueryResult)
                    {
                        ParsePaymentRefundResultQueryInfo(payQueryResult, ref barCodePayResultInfo, payRefundInfo.m_paymentInfo.m_terminal_trace);
                        barCodePayResultInfo.pay_type = payRefundInfo.m_pay_type;
                    }
                }
                if (null != payRefundInfo)
                {
                    // Taken from the request, not from any reply, so it is set whenever the
                    // argument was valid.
                    barCodePayResultInfo.zenraren_order_number = payRefundInfo.m_paymentInfo.m_terminal_trace;
                }
                //调用回调函数
                OnlinePaymentManager.delegateOnlinePaymentPayRefundResult(barCodePayResultInfo);
            }
        }

        /// <summary>
        /// 解析退款返回结果
        /// </summary>
        private static void ParsePaymentRefundResultInfo(FXMPayRefundReturnInfo queryPaymentResult, ref BarCodePayResult barCodePayResultInfo, string zenraren_order_number)
        {
            // Maps the immediate refund reply, with channelOrderNo to channel_order_no,
            // refundOrderId to pay_platform_no and refundAmount to total_fee; terminal_time is
            // left unset, unlike the query variant.
            if (null == queryPaymentResult || null == queryPaymentResult.Data)
            {
                return;
            }
            barCodePayResultInfo.channel_order_no = queryPaymentResult.Data.channelOrderNo;
            barCodePayResultInfo.channel_trade_no = zenraren_order_number;
            barCodePayResultInfo.pay_platform_no = queryPaymentResult.Data.refundOrderId;
            barCodePayResultInfo.total_fee = queryPaymentResult.Data.refundAmount;            
        }

        /// <summary>
        /// 解析退款轮询结果
        /// </summary>
        private static void ParsePaymentRefundResultQueryInfo(FXMPayRefundQueryInfo queryPaymentResult, ref BarCodePayResult barCodePayResultInfo, string zenraren_order_number)
        {
            if (null == queryPaymentResult || null == queryPaymentResult.Data)
            {
                return;
            }
             
            // Same fields as ParsePaymentRefundResultInfo, plus successTime as terminal_time.
            barCodePayResultInfo.channel_order_no = queryPaymentResult.Data.channelOrderNo;
            barCodePayResultInfo.channel_trade_no = zenraren_order_number;
            barCodePayResultInfo.pay_platform_no = queryPaymentResult.Data.refundOrderId;
            barCodePayResultInfo.total_fee = queryPaymentResult.Data.refundAmount;
            barCodePayResultInfo.terminal_time = queryPaymentResult.Data.successTime;
        }

        /// <summary>
        /// 轮询退款查询支付结果
        /// </summary>
        public static bool PollingRefundQueryPaymentResult(PayRefundInfo barCodePayInfo, out FXMPayRefundQueryInfo payQueryResult, out string return_msg, out bool timeOut)
        {
            // Mirrors PollingQueryPaymentResult for refunds: up to 15 queries 5 seconds apart,
            // true only on PAY_REFUND_SUCCESS, and timeOut true unless a final state was seen.
            payQueryResult = null;
            return_msg = "";
            bool break_flag = true;
            bool is_pay_success = false;
            //轮询15轮，一轮5秒
            int count = 0;
            timeOut = true;
            for (; count < 15; count++)
            {
                // Queried by the original payment's m_terminal_trace, not by the refund request
                // number.
                payQueryResult = FuXiaoManPaymentAPI.FuXiaoManPayRefundQuery(barCodePayInfo.m_paymentInfo.m_merchant_no, barCodePayInfo.m_paymentInfo.m_terminal_id, barCodePayInfo.m_paymentInfo.m_terminal_trace);
                if (payQueryResult != null && NetCodeDefine.FuXiaoMan_SUCCESS == payQueryResult.code && payQueryResult.Data != null)
                {
                    string state_type = payQueryResult.Data.state;
                    return_msg = payQueryResult.Data.errMsg;
                    switch (state_type)
                    {
                        case NetCodeDefine.PAY_REFUND_SUCCESS:
                            is_pay_success = true;
                            timeOut = false;
                            break_flag = false;
                            break;
                        // PAY_FAILED and PAY_UNSTAFF end polling as a definite failure.
                        case NetCodeDefine.PAY_FAILED:
                        case NetCodeDefine.PAY_UNSTAFF:
                            is_pay_success = false;
                            timeOut = false;
                            break_flag = false;
                            break;
                        // Unlike payment polling, unknown states keep polling here, so an
                        // unexpected state runs all 15 rounds and ends as a timeout.
                        case NetCodeDefine.PAY_PAYING:
                        default:
                            break_flag = true;
                            break;
                    }
                    if (false == break_flag)
                    {
                        LogHelper.WriteDebugLog(typeof(FuXiaoManPayManager), "轮询查询打开线程跳出");
                        break;
                    }
                }
                else if (payQueryResult != null && !string.IsNullOrEmpty(payQueryResult.msg))
                {
                    return_msg = "【抚小满条码返回消息】" + payQueryResult.msg + "\r\n";
                }
                // Sleeps after the final round too, as in the payment poll, adding 5 seconds
                // before a timeout returns.
                Thread.Sleep(1000 * 5);
            }
            return is_pay_success;
        }
    }
}
