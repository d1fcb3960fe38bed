/*
 * Connects the point-of-sale side to the ShouQianBa gateway through WoSaiPay. It covers terminal
 * activation and check-in, merchant-scanned barcode payment, user-scanned QR payment, single order
 * query and refund. Each thread entry point takes its input as an object and accepts it only when
 * the runtime type matches exactly. It then makes blocking WoSaiPay calls and reports through a
 * static delegate on OnlinePaymentManager, invoked only when non-null. The barcode and QR payments
 * both use PollingQueryShouQianBaPaymentResult, which queries the order every five seconds until
 * it settles. All payment, query and refund results pass through ParseShouQianBaPaymentResultInfo,
 * which copies gateway order data into a BarCodePayResult.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using QuaviNex.Common;
using BelleRa.DelegateModel;
using BelleRa.Model;
using BelleRa.Model.ShouQianBa;

namespace BelleRa.ShouQianBaPayment
{
    /// <summary>
    /// Holds no instance state, since every member shown is static. The only shared state is the
    /// provider info field, which activation reads, plus the result delegates declared on
    /// OnlinePaymentManager.
    /// </summary>
    internal class ShouQianBaPayManager : OnlinePaymentManager
    {
        /// <summary>
        /// server provider info ,must be set when app initiate
        /// </summary>
        public static SQBServiceProviderInfo m_SQBServiceProviderInfo = new SQBServiceProviderInfo();


        #region 接口商调用激活

        #region 接口商调用激活

        /// <summary>
        /// 激活
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadShouQianBaPayActivate()
        {
            // A fresh terminal info object is created on each call and handed to the callback
            // whenever one is attached. If activation returns null, the handler still gets an
            // object, just one whose fields were never filled from a response.
            SQBTerminalInfo m_SQBTerminalInfo = new SQBTerminalInfo();

            // All five activation inputs come from the shared static provider info. If it was not
            // populated before this call, whatever default values it holds are what the gateway
            // receives.
            Newtonsoft.Json.Linq.JObject model = WoSaiPay.activate(ShouQianBaPayManager.m_SQBServiceProviderInfo.vendor_sn,
                ShouQianBaPayManager.m_SQBServiceProviderInfo.vendor_key,
                ShouQianBaPayManager.m_SQBServiceProviderInfo.appid,
                ShouQianBaPayManager.m_SQBServiceProviderInfo.code,
                ShouQianBaPayManager.m_SQBServiceProviderInfo.device_id);

            if (model != null)
            {
                // GetValue returns null for an absent key, and the string cast keeps that null. A
                // response without terminal_sn or terminal_key therefore leaves those fields null,
                // while result_message can still carry the reason.
                m_SQBTerminalInfo.terminal_sn = (string)model.GetValue("terminal_sn");
                m_SQBTerminalInfo.terminal_key = (string)model.GetValue("terminal_key");

                m_SQBTerminalInfo.errorMsg = (string)model.GetValue("result_message");
                // all these form the terminal info
            }

            // The callback fires whether or not activation succeeded. The handler tells the cases
            // apart only by the terminal fields and errorMsg.
            if (OnlinePaymentManager.delegateOnlinePaymentShouQianBaPayActivateResult != null)
            {
                OnlinePaymentManager.delegateOnlinePaymentShouQianBaPayActivateResult(m_SQBTerminalInfo);
            }

        }


        #endregion



        #endregion


        #region 签到



        /// <summary>
        /// 线程操作
        /// </summary>
        /// <param name="threadObject"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadShouQianBaPayCheckIn(object threadObject)
        {
            // Check-in needs the terminal_sn and terminal_key obtained from activation, passed in
            // as the thread argument.
            SQBTerminalInfo m_SQBTerminalInfo = null;

            SQBTerminalInfo m_Return_SQBTerminalInfo = new SQBTerminalInfo();
            // The exact type comparison rejects null and any subclass of SQBTerminalInfo. In those
            // cases no request is sent, but the callback below still receives the empty return
            // object.
            if (threadObject != null && threadObject.GetType() == typeof(SQBTerminalInfo))
            {
                m_SQBTerminalInfo = (SQBTerminalInfo)threadObject;
            }

            if (m_SQBTerminalInfo != null)
            {

                // The reply's terminal_sn and terminal_key are copied into the separate return
                // object, so the caller's input object is left unchanged.
                Newtonsoft.Json.Linq.JObject model = WoSaiPay.checkin(m_SQBTerminalInfo.terminal_sn, m_SQBTerminalInfo.terminal_key);
                if (model != null)
                {

                    m_Return_SQBTerminalInfo.terminal_sn = (string)model.GetValue("terminal_sn");
                    m_Return_SQBTerminalInfo.terminal_key = (string)model.GetValue("terminal_key");

                    m_Return_SQBTerminalInfo.errorMsg = (string)model.GetValue("result_message");
                    // all these form the terminal info
                }
            }
           
            
            // As with activation, the handler is invoked on every path and must inspect the
            // returned fields to learn whether check-in worked.
            if (OnlinePaymentManager.delegateOnlinePaymentShouQianBaPayCheckInResult != null)
            {
                OnlinePaymentManager.delegateOnlinePaymentShouQianBaPayCheckInResult(m_Return_SQBTerminalInfo);
            }

        }

        #endregion



        #region 条码支付（一维码）


        #region 商家扫描用户条码付款

        ///<summary>
        ///商家扫描用户条码付款
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadShouQianBaBarCodePayMethod(object threadObject)
        {
            // These defaults describe a failed, non-polled, non-timed-out payment. They reach the
            // callback unchanged when the input is rejected or the gateway result has no
            // result_code.
            bool is_success = false;
            bool needPolling = false;
            string return_msg = "交易失败";

            bool timeOut = false;
            // m_sqbBarCodePayResult holds the reply to the pay request, and
            // polling_sqbBarCodePayResult holds the last order query if polling ran. The callback
            // later uses one or the other depending on needPolling.
            PaymentInfo m_barCodePayInfo = null;
            SQBBarcodePayReturnInfo m_sqbBarCodePayResult = null;
            SQBBarcodePayReturnInfo polling_sqbBarCodePayResult = null;

            // Only an exact PaymentInfo is accepted. Otherwise no pay request is made and the
            // callback reports failure with the default message.
            if (threadObject != null && threadObject.GetType() == typeof(PaymentInfo))
            {
                m_barCodePayInfo = (PaymentInfo)threadObject;
            }

            if (m_barCodePayInfo != null)
            {
                bool ret_exception = false;
                // The call blocks this thread until the gateway responds, and it sets
                // ret_exception, which selects how the reply is parsed.
                Newtonsoft.Json.Linq.JObject model = WoSaiPay.pay(m_barCodePayInfo.m_terminal_id,
                    m_barCodePayInfo.m_access_token,
                    m_barCodePayInfo.m_terminal_trace,
                    m_barCodePayInfo.m_total_fee,
                    m_barCodePayInfo.m_auth_no,
                    m_barCodePayInfo.m_subject,
                    m_barCodePayInfo.m_operatorIdAndName,
                    out ret_exception);

                // True selects the normal reply shape. Any other value reads the reply as the
                // error shape and copies it into a normal result object, so the rest of the method
                // handles a single type.
                if (ret_exception == true)
                {//无异常
                    m_sqbBarCodePayResult = JsonHelper.FromJson<SQBBarcodePayReturnInfo>(model.ToString());
                }
                else
                {//有异常

                    SQBBarcodePayReturnErrorInfo m_sqbBarCodePayResultError = null;
                    m_sqbBarCodePayResultError = JsonHelper.FromJson<SQBBarcodePayReturnErrorInfo>(model.ToString());

                    m_sqbBarCodePayResult = new SQBBarcodePayReturnInfo();
                    m_sqbBarCodePayResult.result_code = m_sqbBarCodePayResultError.result_code;
                    m_sqbBarCodePayResult.error_code = m_sqbBarCodePayResultError.error_code;
                    m_sqbBarCodePayResult.error_message = m_sqbBarCodePayResultError.error_message;

                    // This message is replaced just below whenever the error reply carries a
                    // result_code. It reaches the callback only when result_code is empty.
                    return_msg = return_msg + ":" + m_sqbBarCodePayResultError.error_message + ".";
                }




                if (m_sqbBarCodePayResult != null && !string.IsNullOrEmpty(m_sqbBarCodePayResult.result_code))
                {
                    string result_code = m_sqbBarCodePayResult.result_code;
                    // The gateway's error_message becomes the reported text, so on SUCCESS it may
                    // well be null or empty.
                    return_msg = m_sqbBarCodePayResult.error_message;

                    // SUCCESS settles at once. USERPAYING, ERROR and FAIL hand over to polling,
                    // which decides the outcome from the order status. Any other code counts as an
                    // immediate failure with no polling.
                    switch (result_code)
                    {
                        case "SUCCESS":
                            is_success = true;
                            needPolling = false;
                            break;
                        // USERPAYING means the customer is still confirming, so the order status
                        // is queried until settled or timed out.
                        case "USERPAYING":
                            // When the reply has no data block an empty order sn is sent. The
                            // query still passes m_terminal_trace alongside it.
                            is_success = PollingQueryShouQianBaPaymentResult(m_barCodePayInfo, m_sqbBarCodePayResult.data != null ? m_sqbBarCodePayResult.data.sn : "", out polling_sqbBarCodePayResult, out return_msg, out timeOut);
                            needPolling = true;
                            break;
                        case "ERROR":
                        case "FAIL":
                            {
                                // ERROR and FAIL are not final here, because the order status
                                // decides. For example, a FAIL reply followed by a query whose
                                // order_status is PAID ends with is_success true.
                                needPolling = true;
                                string out_trade_no = m_sqbBarCodePayResult.data != null ? m_sqbBarCodePayResult.data.sn : "";

                                is_success = PollingQueryShouQianBaPaymentResult(m_barCodePayInfo, out_trade_no, out polling_sqbBarCodePayResult, out return_msg, out timeOut);

                                break;
                            }

                        default:
                            is_success = false;
                            needPolling = false;
                            break;
                    }

                }



            }


            // Nothing is reported when no handler is attached, even though the payment and any
            // polling have already run by this point.
            if (OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_ShouQianBa;
                barCodePayResultInfo.is_pay_success = is_success;
                barCodePayResultInfo.return_msg = return_msg;

                // timeOut can only be true after polling made all fifteen queries without reaching
                // a final status.
                if (timeOut == true)
                {//支付返回超时
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }

                // The result_code given to the caller is reduced to SUCCESS or FAIL from
                // is_success, whichever gateway code produced it.
                if (is_success == true)
                {
                    barCodePayResultInfo.result_code = "SUCCESS";
                }
                else
                {
                    barCodePayResultInfo.result_code = "FAIL";
                }

                // Without polling, the pay reply supplies the order details. After polling, they
                // come from the last query, but only when it names an order sn; otherwise the
                // result keeps just the status fields set above.
                if (needPolling == false)
                {
                    if (m_sqbBarCodePayResult != null)
                    {
                        ParseShouQianBaPaymentResultInfo(m_sqbBarCodePayResult, ref barCodePayResultInfo);
                    }
                   
                }
                else if (polling_sqbBarCodePayResult != null && polling_sqbBarCodePayResult.data != null && !string.IsNullOrEmpty(polling_sqbBarCodePayResult.data.sn))
                {
                    ParseShouQianBaPaymentResultInfo(polling_sqbBarCodePayResult, ref barCodePayResultInfo);
                }

                // This comes after the parse step, so it overwrites the client_sn copied from the
                // gateway and the caller gets back the m_terminal_trace it sent.
                if (m_barCodePayInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = m_barCodePayInfo.m_terminal_trace;
                }

                OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }


        #endregion


        #region private method


        /// <summary>
        /// parse sqb pay result info
        /// </summary>
        /// <param name="sqbBarCodePayResult"></param>
        /// <param name="barCodePayResultInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParseShouQianBaPaymentResultInfo(SQBBarcodePayReturnInfo sqbBarCodePayResult, ref BarCodePayResult barCodePayResultInfo)
        {
            // Returns with the result untouched when there is no data block, so a null or
            // error-only reply adds no order details.
            if (sqbBarCodePayResult == null || sqbBarCodePayResult.data == null)
            {
                return;
            }


            //支付方式
            if (sqbBarCodePayResult.data.payway.Length > 0)
            {
                // Any payway value outside the four cases below leaves pay_type at whatever value
                // it already had.
                string payway = sqbBarCodePayResult.data.payway;
                switch (payway)
                {
                    case "3":
                        barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                        break;

                    case "5":
                        barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                        break;

                    case "8":
                        barCodePayResultInfo.pay_type = PayType.PayType_QQWallet;
                        break;

                    case "9":
                        barCodePayResultInfo.pay_type = PayType.PayType_JDWallet;
                        break;

                }
            }



            //微信订单号
            barCodePayResultInfo.channel_trade_no = sqbBarCodePayResult.data.trade_no;

            //收钱吧平台流水号
            barCodePayResultInfo.pay_platform_no = sqbBarCodePayResult.data.sn;
            //接入时，终端号
            barCodePayResultInfo.terminal_id = sqbBarCodePayResult.data.terminal_sn;

            //渠道用户账号	支付方账号（对应付款渠道的账号）
            barCodePayResultInfo.user_id = sqbBarCodePayResult.data.payer_uid;

            //商户订单号
            barCodePayResultInfo.zenraren_order_number = sqbBarCodePayResult.data.client_sn;

            //总金额 此订单的总金额
            barCodePayResultInfo.total_fee = sqbBarCodePayResult.data.total_amount;

            //订单时间
            barCodePayResultInfo.terminal_time = sqbBarCodePayResult.data.channel_finish_time;

        }

        /// <summary>
        /// 商家扫描用户二维码,轮询查询
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool PollingQueryShouQianBaPaymentResult(PaymentInfo barCodePayInfo,
            string out_trade_no,
            out SQBBarcodePayReturnInfo sqbPayQueryResult,
            out string return_msg,
            out bool timeOut)
        {
            // The out parameters are assigned first so that every return path leaves them set.
            // sqbPayQueryResult ends up holding the reply of the last query made.
            sqbPayQueryResult = null;
            // The error branch below appends the gateway message to this text, unless an earlier
            // SUCCESS reply had already replaced it with that reply's error_message.
            return_msg = "交易";

            bool needRetry = true;
            bool is_success = false;
            int retryCount = 0;
            // timeOut starts true, so only a final order status or an error reply clears it before
            // the loop ends.
            timeOut = true;

            // At most 15 queries are made, each non-final one followed by a 5000 ms pause. For
            // example, an order that stays PAYING is queried 15 times and returns false with
            // timeOut true after about 75 seconds of sleeping plus query time.
            while (retryCount < 15)
            {
                Newtonsoft.Json.Linq.JObject model = WoSaiPay.query(barCodePayInfo.m_terminal_id,
                    barCodePayInfo.m_access_token,
                    out_trade_no,
                    barCodePayInfo.m_terminal_trace);

                // The JObject is turned back into JSON text and re-read into the typed reply, so
                // result_code, error_message and data.order_status can be read as fields.
                string resultModelString = model.ToString();
                sqbPayQueryResult = JsonHelper.FromJson<SQBBarcodePayReturnInfo>(resultModelString);

                // Only a SUCCESS result_code means the query itself worked. In that case
                // data.order_status tells where the payment stands.
                if (sqbPayQueryResult != null && !string.IsNullOrEmpty(sqbPayQueryResult.result_code) && sqbPayQueryResult.result_code.Equals("SUCCESS"))
                {
                    string orderStatus = sqbPayQueryResult.data.order_status;
                    return_msg = sqbPayQueryResult.error_message;
                    switch (orderStatus)
                    {
                        //判断该笔交易的状态：
                        //PAID：支付成功
                        //CANCELED：该笔交易已被撤销 ,未支付
                        case "PAID":
                            is_success = true;
                            timeOut = false;
                            needRetry = false;
                            break;
                        case "CANCELED":
                            is_success = false;
                            timeOut = false;
                            needRetry = false;
                            return_msg = "订单已被撤销";
                            break;

                        //PAYING：该笔交易正在支付中 正支付中
                        case "PAYING":
                            needRetry = true;
                            break;

                        //NOTSURE：不确定交易结果，应该继续查询 未知
                        case "NOTSURE":
                            needRetry = true;
                            break;

                        case "REFUNDED":
                            {
                                is_success = false;
                                timeOut = false;
                                needRetry = false;
                                return_msg = "该笔交易已退款";
                                break;
                            }



                        case "REFUNDING":
                            {
                                is_success = false;
                                timeOut = false;
                                needRetry = false;
                                return_msg = "该笔交易正在退款";
                                break;
                            }

                        case "REVOKED":
                            {
                                is_success = false;
                                timeOut = false;
                                needRetry = false;
                                return_msg = "该笔交易已被撤销";
                                break;
                            }

                        // An unlisted status is retried like PAYING, but it also marks the result
                        // as failed and not timed out.
                        default:
                            is_success = false;
                            timeOut = false;
                            needRetry = true;
                            break;
                    }


                    // Final statuses leave the method here. A status that asks for a retry falls
                    // through to the sleep below.
                    if (!needRetry) return is_success;


                }
                else if (sqbPayQueryResult != null && !string.IsNullOrEmpty(sqbPayQueryResult.error_message))
                {
                    // A reply whose result_code is not SUCCESS but that carries an error_message
                    // ends polling at once, as a failure that is not a timeout. A reply with
                    // neither, or a null parse, is simply queried again.
                    is_success = false;
                    timeOut = false;
                    needRetry = false;
                    return_msg = return_msg + ":" + sqbPayQueryResult.error_message + ".";
                    return is_success;
                }



                // This blocks the calling thread for the full delay, so the payment methods that
                // call this one hold their thread for the whole polling period.
                System.Threading.Thread.Sleep(5000); //延迟五秒重试

                retryCount++;
                // Re-asserts the timeout on the last pass, because an unlisted order status
                // may have cleared it on an earlier query.
                if (retryCount == 15)
                {
                    timeOut = true;
                }

            }
            // is_success becomes true only in the PAID case, which returns directly, so reaching
            // this line always yields false.
            return is_success;
        }
        #endregion



        #endregion






        #region 条码退款查询 订单查询



        /// <summary>
        /// 线程操作
        /// </summary>
        /// <param name="threadObject"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadShouQianBaPayQueryMethod(object threadObject)
        {

            // The defaults describe a failed query. result_code is never reassigned in this
            // method, so it is reported as FAIL and is_pay_success carries the outcome.
            bool isSuccess = false;
            string result_code = "FAIL";
            string return_msg = "订单查询失败";

            PayQueryInfo payQueryInfo = null;
            SQBBarcodePayReturnInfo sqbPayQueryResult = null;

            if (threadObject != null && threadObject.GetType() == typeof(PayQueryInfo))
            {
                payQueryInfo = (PayQueryInfo)threadObject;
            }


            // A rejected input or an empty m_out_trade_no skips the request, and the callback then
            // gets the default failure with no order details.
            if (payQueryInfo != null && !string.IsNullOrEmpty(payQueryInfo.m_out_trade_no))
            {
                // Unlike the payment flows, only one query is made here. m_paymentInfo supplies
                // the terminal credentials and the merchant order number.
                Newtonsoft.Json.Linq.JObject model = WoSaiPay.query(payQueryInfo.m_paymentInfo.m_terminal_id,
                        payQueryInfo.m_paymentInfo.m_access_token,
                        payQueryInfo.m_out_trade_no,
                        payQueryInfo.m_paymentInfo.m_terminal_trace);

                string resultModelString = model.ToString();

                sqbPayQueryResult = JsonHelper.FromJson<SQBBarcodePayReturnInfo>(resultModelString);

                if (sqbPayQueryResult != null && !string.IsNullOrEmpty(sqbPayQueryResult.result_code))
                {
                    string tradeState = sqbPayQueryResult.result_code;
                    return_msg = sqbPayQueryResult.error_message;

                    // Success follows the query call's result_code alone. data.order_status is not
                    // examined here, so a query that finds an unpaid or cancelled order still sets
                    // isSuccess.
                    if (tradeState == "SUCCESS")
                    {
                        isSuccess = true;
                    }


                }
            }

            if (OnlinePaymentManager.delegateOnlinePaymentPayQueryResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.is_pay_success = isSuccess;
                barCodePayResultInfo.result_code = result_code;
                barCodePayResultInfo.return_msg = return_msg;

                // A null reply, or one without data, leaves the order fields unset because the
                // parse method returns early.
                ParseShouQianBaPaymentResultInfo(sqbPayQueryResult, ref barCodePayResultInfo);

                if (payQueryInfo != null && payQueryInfo.m_paymentInfo != null)
                {
                    // This is set after parsing, so the caller's m_terminal_trace replaces the
                    // client_sn taken from the reply.
                    barCodePayResultInfo.zenraren_order_number = payQueryInfo.m_paymentInfo.m_terminal_trace;
                }

                OnlinePaymentManager.delegateOnlinePaymentPayQueryResult(barCodePayResultInfo);
            }

        }
        #endregion


        #region 商家扫描退款

        /// <summary>
        /// 线程操作
        /// </summary>
        /// <param name="threadObject"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadShouQianBaPayRefundMethod(object threadObject)
        {
            // The defaults report a failed refund with a generic message until a gateway reply
            // with a result_code says otherwise.
            bool is_success = false;
            string result_code = "FAIL";
            string return_msg = "退款失败";

            PayRefundInfo payRefundInfo = null;
            SQBBarcodePayReturnInfo sqbBarCodePayResult = null;

            if (threadObject != null && threadObject.GetType() == typeof(PayRefundInfo))
            {
                payRefundInfo = (PayRefundInfo)threadObject;
            }

            if (payRefundInfo != null)
            {
                bool ret_exception = false;

                // The refund names the original order both by m_out_trade_no and by the merchant
                // order number. It passes m_refund_request_no, the operator and m_refund_fee along
                // with them.
                Newtonsoft.Json.Linq.JObject model = WoSaiPay.refund(payRefundInfo.m_paymentInfo.m_terminal_id,
                    payRefundInfo.m_paymentInfo.m_access_token,
                    payRefundInfo.m_out_trade_no,
                    payRefundInfo.m_paymentInfo.m_terminal_trace,
                    payRefundInfo.m_refund_request_no,
                    payRefundInfo.m_operatorIdAndName,
                    payRefundInfo.m_refund_fee,
                    out ret_exception);




                // These are the same two reply shapes as in the barcode payment. The error shape
                // is copied into a normal result so the checks below apply to both.
                if (ret_exception == true)
                {//无异常
                    sqbBarCodePayResult = JsonHelper.FromJson<SQBBarcodePayReturnInfo>(model.ToString());
                }
                else
                {//有异常

                    SQBBarcodePayReturnErrorInfo M_sqbBarCodePayResultError = null;
                    M_sqbBarCodePayResultError = JsonHelper.FromJson<SQBBarcodePayReturnErrorInfo>(model.ToString());

                    sqbBarCodePayResult = new SQBBarcodePayReturnInfo();
                    sqbBarCodePayResult.result_code = M_sqbBarCodePayResultError.result_code;
                    sqbBarCodePayResult.error_code = M_sqbBarCodePayResultError.error_code;
                    sqbBarCodePayResult.error_message = M_sqbBarCodePayResultError.error_message;

                    // This text is overwritten a few lines down whenever the error reply has a
                    // result_code.
                    return_msg = return_msg + ":" + M_sqbBarCodePayResultError.error_message + ".";
                }



                if (sqbBarCodePayResult != null && !string.IsNullOrEmpty(sqbBarCodePayResult.result_code))
                {

                    // Only SUCCESS counts as a refund success. FAIL and every other code map to
                    // FAIL with is_success false.
                    string result_code_sqb = sqbBarCodePayResult.result_code;
                    return_msg = sqbBarCodePayResult.error_message;

                    //业务结果    
                    if (result_code_sqb == "SUCCESS")
                    {
                        result_code = "SUCCESS";
                        is_success = true;
                    }
                    else if (result_code_sqb == "FAIL")
                    {
                        result_code = "FAIL";
                        is_success = false;
                    }
                    else
                    {
                        result_code = "FAIL";
                        is_success = false;
                    }

                }


            }


            if (OnlinePaymentManager.delegateOnlinePaymentPayRefundResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();

                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_ShouQianBa;
                barCodePayResultInfo.is_pay_success = is_success;
                barCodePayResultInfo.return_msg = return_msg;
                barCodePayResultInfo.result_code = result_code;

                // Refund replies go through the same parse method as payments, so fields such as
                // total_fee and pay_type come from the refund reply's data block.
                if (sqbBarCodePayResult != null)
                {
                    ParseShouQianBaPaymentResultInfo(sqbBarCodePayResult, ref barCodePayResultInfo);
                }

                if (payRefundInfo != null && payRefundInfo.m_paymentInfo != null)
                {
                    // Set after parsing so that the merchant order number the caller sent replaces
                    // the parsed client_sn.
                    barCodePayResultInfo.zenraren_order_number = payRefundInfo.m_paymentInfo.m_terminal_trace;
                }

                OnlinePaymentManager.delegateOnlinePaymentPayRefundResult(barCodePayResultInfo);
            }
        }


        #endregion



        #region 用户扫描收钱吧默认二维码


        #region 用户扫描收钱吧默认二维码

        /// <summary>
        /// 用户扫描收钱吧默认二维码
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadShouQianBaUserScanQRCodeToPayMethod(object threadObject)
        {
            // The defaults describe a failed payment. timeOut can become true only through polling
            // after a QR code was issued.
            bool is_success = false;

            string return_msg = "交易失败";

            SQBBarcodePayReturnInfo polling_sqbBarCodePayResult = null;

            bool timeOut = false;
            PaymentInfo m_barCodePayInfo = null;

            SQBBarcodePayReturnInfo m_sqbBarCodePayResult = null;


            if (threadObject != null && threadObject.GetType() == typeof(PaymentInfo))
            {
                m_barCodePayInfo = (PaymentInfo)threadObject;
            }

            if (m_barCodePayInfo != null)
            {

                // Any pay type other than Alipay, including an unset one, results in WeChat. The
                // enum's integer value is then sent to precreate as a string.
                ShouQianBaPayTypeEnum shouqianbapayType = ShouQianBaPayTypeEnum.ShouQianBaPayType_WeChat;
                if (m_barCodePayInfo.m_userPayType == PayType.PayType_WeChat)
                {
                    shouqianbapayType = ShouQianBaPayTypeEnum.ShouQianBaPayType_WeChat;
                }
                else if (m_barCodePayInfo.m_userPayType == PayType.PayType_Alipay)
                {
                    shouqianbapayType = ShouQianBaPayTypeEnum.ShouQianBaPayType_Alipay;
                }



                bool ret_exception = false;
                // precreate requests a code for the customer to scan, for order m_terminal_trace
                // and amount m_total_fee. It sets ret_exception in the same way as the pay call.
                Newtonsoft.Json.Linq.JObject model = WoSaiPay.precreate(m_barCodePayInfo.m_terminal_id,
                    m_barCodePayInfo.m_access_token,
                    m_barCodePayInfo.m_terminal_trace,
                    m_barCodePayInfo.m_total_fee,
                    ((int)shouqianbapayType).ToString(),
                    m_barCodePayInfo.m_subject,
                    m_barCodePayInfo.m_operatorIdAndName,
                    out ret_exception);

                if (ret_exception == true)
                {//无异常
                    m_sqbBarCodePayResult = JsonHelper.FromJson<SQBBarcodePayReturnInfo>(model.ToString());
                }
                else
                {//有异常

                    SQBBarcodePayReturnErrorInfo m_sqbBarCodePayResultError = null;
                    m_sqbBarCodePayResultError = JsonHelper.FromJson<SQBBarcodePayReturnErrorInfo>(model.ToString());

                    m_sqbBarCodePayResult = new SQBBarcodePayReturnInfo();
                    m_sqbBarCodePayResult.result_code = m_sqbBarCodePayResultError.result_code;
                    m_sqbBarCodePayResult.error_code = m_sqbBarCodePayResultError.error_code;
                    m_sqbBarCodePayResult.error_message = m_sqbBarCodePayResultError.error_message;

                    return_msg = return_msg + ":" + m_sqbBarCodePayResultError.error_message + ".";
                }



                // A reply with no result_code skips both QR callbacks inside, so only the final
                // payment result is reported, with is_success false.
                if (m_sqbBarCodePayResult != null && !string.IsNullOrEmpty(m_sqbBarCodePayResult.result_code))
                {
                    string result_code = m_sqbBarCodePayResult.result_code;
                    return_msg = m_sqbBarCodePayResult.error_message;

                    switch (result_code)
                    {
                        // On SUCCESS the QR callback fires first with data.qr_code. This thread
                        // then blocks in polling until the order reaches a final status, an error
                        // reply arrives or about 75 seconds pass.
                        case "SUCCESS":
                            {

                                if (OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult != null)
                                {
                                    UserScanQRCodePayResult userScanScanPayReturnResult = new UserScanQRCodePayResult();

                                    userScanScanPayReturnResult.is_scan_qrcode_success = true;
                                    userScanScanPayReturnResult.return_qrcode = m_sqbBarCodePayResult.data.qr_code;
                                    userScanScanPayReturnResult.return_msg = "生成待扫码成功";
                                    if (!string.IsNullOrEmpty(m_sqbBarCodePayResult.error_message))
                                    {
                                        // This appends to the local return_msg, not to the QR
                                        // result's message, and polling replaces that local value
                                        // right after.
                                        return_msg = return_msg + " (" + m_sqbBarCodePayResult.error_message + ") ";
                                    }

                                    userScanScanPayReturnResult.zenraren_order_number = m_barCodePayInfo.m_terminal_trace;
                                    OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult(userScanScanPayReturnResult);
                                }



                                // The gateway sn of the precreated order is what polling queries
                                // and what a timeout cancels.
                                string out_trade_no = m_sqbBarCodePayResult.data.sn;

                                is_success = PollingQueryShouQianBaPaymentResult(m_barCodePayInfo, out_trade_no, out polling_sqbBarCodePayResult, out return_msg, out timeOut);



                                break;
                            }




                        // Any code other than SUCCESS reports a failed QR creation and skips
                        // polling. The final result is then a failure without timeout.
                        default:
                            {
                                if (OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult != null)
                                {
                                    UserScanQRCodePayResult userScanScanPayReturnResult = new UserScanQRCodePayResult();

                                    userScanScanPayReturnResult.is_scan_qrcode_success = false;
                                    userScanScanPayReturnResult.return_qrcode = "";
                                    userScanScanPayReturnResult.return_msg = "生成待扫码失败";
                                    if (!string.IsNullOrEmpty(m_sqbBarCodePayResult.error_message))
                                    {
                                        // Unlike in the success case, this appended text stays in
                                        // return_msg and reaches the final payment callback.
                                        return_msg = return_msg + " (" + m_sqbBarCodePayResult.error_message + ") ";
                                    }

                                    userScanScanPayReturnResult.zenraren_order_number = m_barCodePayInfo.m_terminal_trace;
                                    OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult(userScanScanPayReturnResult);
                                }
                            }
                            break;
                    }

                }

            }


            // The final outcome goes through the same delegate as merchant-scanned payments, after
            // any QR callback above.
            if (OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_ShouQianBa;
                barCodePayResultInfo.is_pay_success = is_success;
                barCodePayResultInfo.return_msg = return_msg;

                // When polling timed out, the order is cancelled before reporting. Because the
                // cancel sits inside this block, it runs only when a payment handler is attached.
                if (timeOut == true)
                {//支付返回超时
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;


                    //超时时取消交易
                    string out_trade_no = "";

                    if (m_sqbBarCodePayResult != null && m_sqbBarCodePayResult.data != null && !string.IsNullOrEmpty(m_sqbBarCodePayResult.data.sn))
                    {
                        out_trade_no = m_sqbBarCodePayResult.data.sn;
                    }



                    // The cancel uses the precreate sn when there is one and otherwise an empty sn
                    // with the merchant order number. Its reply is not read.
                    WoSaiPay.cancel(m_barCodePayInfo.m_terminal_id,
                        m_barCodePayInfo.m_access_token,
                        out_trade_no,
                        m_barCodePayInfo.m_terminal_trace);

                }

                // As in the barcode flow, result_code is reduced to SUCCESS or FAIL from
                // is_success.
                if (is_success == true)
                {
                    barCodePayResultInfo.result_code = "SUCCESS";
                }
                else
                {
                    barCodePayResultInfo.result_code = "FAIL";
                }



                // Order details come only from the polling reply. The precreate reply is never
                // parsed into this result.
                if (polling_sqbBarCodePayResult != null)
                {
                    ParseShouQianBaPaymentResultInfo(polling_sqbBarCodePayResult, ref barCodePayResultInfo);
                }


                if (m_barCodePayInfo != null)
                {
                    // Set last so that the merchant order number overrides the client_sn copied by
                    // the parse step.
                    barCodePayResultInfo.zenraren_order_number = m_barCodePayInfo.m_terminal_trace;
                }

                OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }


        #endregion


        #endregion








    }
}
