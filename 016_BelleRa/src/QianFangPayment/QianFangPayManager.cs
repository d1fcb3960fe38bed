/*
 * Runs payment operations against the QianFang provider and reports each outcome to the host
 * through the static result delegates on OnlinePaymentManager. Barcode payment and user-scan QR
 * payment both submit an order first. When the provider answers 43 or 44, they hand off to
 * PollingQueryQianFangPaymentResult, which re-queries up to 15 times with 5-second pauses until
 * the order reaches a final state. Payment query, refund and merchant lookup each make a single
 * API call. Payment, query and refund outcomes are built into a BarCodePayResult, optionally
 * filled by ParseQianFangPaymentResultInfo, then stamped with the host's terminal_trace before the
 * delegate is called.
 */
using System;
using QuaviNex;

namespace BelleRa.QianFangPayment
{
    /// <summary>
    /// All members are static. The four Thread... methods taking an Object unpack their own work
    /// item, so each fits a parameterized thread entry, and each blocks its calling thread for the
    /// HTTP round trips and, in the polling paths, for the sleeps.
    /// </summary>
    internal class QianFangPayManager : OnlinePaymentManager
    {
        /// <summary>
        /// Process-wide parameter object. In this class only m_mchid is read, by the merchant
        /// lookup, so it has to be populated before ThreadQianFangMerchantsQueryMethod runs; being
        /// public static, any caller can replace or edit it.
        /// </summary>
        public static Model.QianFang.QianFangParameterInfo m_QFParameterInfo = new Model.QianFang.QianFangParameterInfo();

        #region 匹配银商支付断点处理信息

        /// <summary>
        /// 扫用户QQ钱包/微信钱包/支付宝钱包二维码线程处理模块
        /// </summary>
        /// <param name="threadObject"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ThreadQianFangBarCodePayMethod(Object threadObject)
        {
            // isPaySuccess is the final outcome reported. isBarCodePaySuccess only records that
            // the provider answered 43 or 44 and polling decided the outcome, which later selects
            // the response object that gets parsed.
            bool isPaySuccess = false;
            bool isBarCodePaySuccess = false;
            string return_msg = "";
            // timeout can only become true inside polling, so a direct success or direct failure
            // from the barcode call is never flagged as a timeout.
            bool timeout = false;

            Model.QianFang.QFBarcodePayReturnInfo barCodePayResult = null;
            Model.QianFang.QFPayQueryReturnInfo qfPayQueryResult = null;

            Model.PaymentInfo barCodePayInfo = null;
            // Exact type match via GetType, so a null argument or a subclass of PaymentInfo leaves
            // barCodePayInfo null; the method then skips the API call but still reports a FAIL
            // result with an empty message to the host.
            if (threadObject != null && threadObject.GetType() == typeof(Model.PaymentInfo))
            {
                barCodePayInfo = (Model.PaymentInfo)threadObject;
            }

            if (barCodePayInfo != null)
            {
                // One synchronous barcode pay request. A null response or empty respcd falls
                // through with isPaySuccess false and an empty message.
                barCodePayResult = QianFangPaymentAPI.QianFangBarCodePay(barCodePayInfo.m_merchant_no, barCodePayInfo.m_terminal_id, barCodePayInfo.m_access_token, barCodePayInfo.m_terminal_trace, barCodePayInfo.m_auth_no, barCodePayInfo.m_total_fee);
                if (barCodePayResult != null && !string.IsNullOrEmpty(barCodePayResult.respcd))
                {
                    switch (barCodePayResult.respcd)
                    {
                        // 00 means paid immediately: no query is needed, and the barcode response
                        // itself carries the order details parsed later.
                        case "00":
                            isPaySuccess = true;
                            isBarCodePaySuccess = false;

                            return_msg = "返回支付结果：支付成功；";
                            if (!string.IsNullOrEmpty(barCodePayResult.resperr))
                            {
                                return_msg += "阿拉丁返回提示信息：" + barCodePayResult.resperr + "；";
                            }
                            break;

                        // 43 and 44 are treated as not yet final. This thread blocks in the
                        // polling loop (up to 15 queries, about 75 s of sleep), and the poll
                        // replaces isPaySuccess, return_msg and timeout.
                        case "43":
                        case "44":
                            isBarCodePaySuccess = true;

                            isPaySuccess = PollingQueryQianFangPaymentResult(barCodePayInfo, barCodePayResult.out_trade_no, barCodePayResult.syssn, out qfPayQueryResult, out return_msg, out timeout);
                            break;

                        // Any other code is a definite failure; the message holds only the
                        // provider's resperr text and stays empty when resperr is empty.
                        default:
                            isPaySuccess = false;

                            return_msg = "";
                            if (!string.IsNullOrEmpty(barCodePayResult.resperr))
                            {
                                return_msg += "阿拉丁返回提示信息：" + barCodePayResult.resperr + "；";
                            }
                            break;
                    }
                }
            }

            // With no barcode result handler registered, the outcome is discarded, although the
            // provider call above has already been made.
            if (OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult != null)
            {
                DelegateModel.BarCodePayResult barCodePayResultInfo = new DelegateModel.BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang;
                barCodePayResultInfo.is_pay_success = isPaySuccess;
                barCodePayResultInfo.return_msg = return_msg;
                if (timeout == true)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }

                // result_code follows isPaySuccess alone, so an order that stayed pending until
                // polling gave up is reported as FAIL with the timeout error code set.
                if (isPaySuccess == true)
                {
                    barCodePayResultInfo.result_code = "SUCCESS";
                }
                else
                {
                    barCodePayResultInfo.result_code = "FAIL";
                }

                // The parse source depends on how success was reached: a direct 00 parses the
                // barcode response, a polled success parses the first query record, and failures
                // get no provider fields beyond the message.
                if (isBarCodePaySuccess == false && isPaySuccess == true && barCodePayResult != null)
                {
                    // 直接调用BarCodePay返回成功,不用进行查询操作,就可以直接返回订单支付信息
                    ParseQianFangPaymentResultInfo(barCodePayResult, null, null, ref barCodePayResultInfo);
                }
                else if (isBarCodePaySuccess == true && isPaySuccess == true && qfPayQueryResult != null && qfPayQueryResult.data != null && qfPayQueryResult.data.Count > 0)
                {
                    // Only data[0] is used; any further records in the query response are ignored.
                    ParseQianFangPaymentResultInfo(null, qfPayQueryResult.data[0], null, ref barCodePayResultInfo);
                }

                // The host's terminal_trace always overwrites zenraren_order_number after parsing.
                // The host therefore sees its own order number, not the out_trade_no parsed from
                // the provider response.
                if (barCodePayInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                }
                // The handler is invoked synchronously on the same thread that ran this method.
                OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }

        //用于对不同接口返回的类型进行梳理
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ParseQianFangPaymentResultInfo(Model.QianFang.QFBarcodePayReturnInfo barCodePayResult, Model.QianFang.QFOrderQueryDataInfo qfOrderQueryDataInfo, Model.QianFang.QFPayRefundReturnInfo payRefundResult, ref DelegateModel.BarCodePayResult barCodePayResultInfo)
        {
            // Fills provider fields from exactly one source, checked in the order barcode
            // response, query record, refund response. If several are passed only the first
            // non-null one is used, and if all are null the result is left untouched.
            if (barCodePayResult != null)
            {
                barCodePayResultInfo.pay_platform_no = barCodePayResult.syssn;
                barCodePayResultInfo.zenraren_order_number = barCodePayResult.out_trade_no;
                barCodePayResultInfo.user_id = barCodePayResult.cardcd;
                barCodePayResultInfo.total_fee = barCodePayResult.txamt;
                barCodePayResultInfo.terminal_time = barCodePayResult.txdtm;

                // Codes come in pairs per wallet, e.g. "800108" yields PayType_Alipay. An unlisted
                // or null code reaches default and leaves pay_type at its prior value.
                switch (barCodePayResult.pay_type)
                {
                    case "800201":
                    case "800208":
                        barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                        break;

                    case "800101":
                    case "800108":
                        barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                        break;

                    case "800701":
                    case "800708":
                        barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
                        break;

                    case "800601":
                    case "800608":
                        barCodePayResultInfo.pay_type = PayType.PayType_QQWallet;
                        break;
                    default:
                        break;
                }
            }
            else if (qfOrderQueryDataInfo != null)
            {
                // The query-record branch sets no user_id, so results built from polling or a
                // single query carry whatever user_id the object already had.
                barCodePayResultInfo.pay_platform_no = qfOrderQueryDataInfo.syssn;
                barCodePayResultInfo.zenraren_order_number = qfOrderQueryDataInfo.out_trade_no;
                barCodePayResultInfo.total_fee = qfOrderQueryDataInfo.txamt;
                barCodePayResultInfo.terminal_time = qfOrderQueryDataInfo.txdtm;

                // Same code table as the barcode branch; the two lists must be changed together
                // when a code is added.
                switch (qfOrderQueryDataInfo.pay_type)
                {
                    case "800201":
                    case "800208":
                        barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                        break;

                    case "800101":
                    case "800108":
                        barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                        break;

                    case "800701":
                    case "800708":
                        barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
                        break;

                    case "800601":
                    case "800608":
                        barCodePayResultInfo.pay_type = PayType.PayType_QQWallet;
                        break;
                    default:
                        break;
                }
            }
            else if (payRefundResult != null)
            {
                // Refund responses get no pay_type mapping, so pay_type keeps its prior value.
                barCodePayResultInfo.pay_platform_no = payRefundResult.syssn;
                barCodePayResultInfo.zenraren_order_number = payRefundResult.out_trade_no;
                barCodePayResultInfo.user_id = payRefundResult.cardcd;
                barCodePayResultInfo.total_fee = payRefundResult.txamt;
                barCodePayResultInfo.terminal_time = payRefundResult.txdtm;
            }
        }
        #endregion 匹配银商支付断点处理信息


        #region 轮询支付结果查询或者下单时已经返回支付成功
        /// <summary>
        /// 轮询查询支付结果
        /// </summary>
        /// <param name="barCodePayInfo"></param>
        /// <param name="out_trade_no">商户系统内部的订单号:32个字符内可包含字母, 确保在商户系统唯一</param>
        /// <param name="syssn">阿拉丁交易单号</param>
        /// <param name="payQueryResult"></param>
        /// <param name="return_msg"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool PollingQueryQianFangPaymentResult(Model.PaymentInfo barCodePayInfo, string out_trade_no, string syssn, out Model.QianFang.QFPayQueryReturnInfo payQueryResult, out string return_msg, out bool timeout)
        {
            // Outputs are reset first so every return path leaves them assigned. timeout starts
            // true and is cleared only when a final state, success or definite failure, is seen.
            payQueryResult = null;
            return_msg = "";
            bool isPaySuccess = false;
            timeout = true;

            // At most 15 queries, with a 5000 ms sleep after each non-final one. Example: pending
            // on queries 1 to 3 and 00 on query 4 gives three sleeps (15 s) and a true return;
            // pending on all 15 gives 75 s of sleep, a false return and timeout true.
            for (int i = 0; i < 15; i++)
            {
                // Sends both the out_trade_no and the syssn taken from the submit response.
                // barCodePayInfo has to be non-null here because its fields are read without a
                // check.
                payQueryResult = QianFangPaymentAPI.QianFangPayQuery(barCodePayInfo.m_merchant_no, barCodePayInfo.m_terminal_id, barCodePayInfo.m_access_token, out_trade_no, syssn, null);
                // A null response, empty respcd, outer respcd other than 00, empty data or a null
                // first record all count as not final and simply lead to another sleep and retry.
                if (payQueryResult != null && !string.IsNullOrEmpty(payQueryResult.respcd))
                {
                    if (payQueryResult.respcd == "00" && payQueryResult.data != null && payQueryResult.data.Count > 0)
                    {
                        Model.QianFang.QFOrderQueryDataInfo qfOrderQueryDataInfo = payQueryResult.data[0];
                        if (qfOrderQueryDataInfo != null)
                        {
                            // The per-order respcd inside data[0], not the outer respcd, decides
                            // the order state.
                            switch (qfOrderQueryDataInfo.respcd)
                            {
                                case "00":
                                    isPaySuccess = true;

                                    return_msg = "返回支付结果：支付成功；";
                                    if (!string.IsNullOrEmpty(qfOrderQueryDataInfo.errmsg))
                                    {
                                        return_msg += "阿拉丁返回提示信息：" + qfOrderQueryDataInfo.errmsg + "；";
                                    }
                                    timeout = false;
                                    break;

                                // Pending keeps timeout true, so the loop continues. return_msg is
                                // overwritten each round, so after the last attempt it holds the
                                // most recent pending text.
                                case "43":
                                case "44":
                                    return_msg = "返回支付结果：等待支付中；";
                                    if (!string.IsNullOrEmpty(qfOrderQueryDataInfo.errmsg))
                                    {
                                        return_msg += "阿拉丁返回提示信息：" + qfOrderQueryDataInfo.errmsg + "；";
                                    }
                                    break;
                                    
                                // Any other per-order code ends polling as a failure that is not a
                                // timeout; the message may be empty if errmsg is empty.
                                default:
                                    isPaySuccess = false;

                                    return_msg = "";
                                    if (!string.IsNullOrEmpty(qfOrderQueryDataInfo.errmsg))
                                    {
                                        return_msg += "阿拉丁返回提示信息：" + qfOrderQueryDataInfo.errmsg + "；";
                                    }
                                    timeout = false;
                                    break;
                            }

                            // This break leaves the for loop, not the switch, and so skips the
                            // sleep below.
                            if (timeout == false)
                            {
                                break;
                            }
                        }
                    }
                }

                // Also runs after the fifteenth attempt, so a fully pending order sleeps once more
                // before returning.
                System.Threading.Thread.Sleep(5000);
            }

            return isPaySuccess;
        }
        #endregion 轮询支付结果查询或者下单时已经返回支付成功


        #region 支付结果查询
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ThreadQianFangPayQueryMethod(Object threadObject)
        {
            // A single non-polling query. A pending order is reported with result_code 2222 and
            // is_pay_success false, which keeps it distinct from FAIL.
            bool isSearchSuccess = false;
            string result_code = "FAIL";
            string return_msg = "";

            Model.PayQueryInfo payQueryInfo = null;
            Model.QianFang.QFPayQueryReturnInfo payQueryResult = null;
            Model.QianFang.QFOrderQueryDataInfo orderQueryResult = null;
            // Requires an exact PayQueryInfo with a non-empty m_out_trade_no; otherwise no query
            // is made and FAIL with an empty message is reported.
            if (threadObject != null && threadObject.GetType() == typeof(Model.PayQueryInfo))
            {
                payQueryInfo = (Model.PayQueryInfo)threadObject;
            }

            if (payQueryInfo != null && !string.IsNullOrEmpty(payQueryInfo.m_out_trade_no))
            {
                // 必须以上传给阿拉丁的终端交易流水号为准，而非阿拉丁返回的流水号，因为上送的才是能被查到的
                payQueryResult = QianFangPaymentAPI.QianFangPayQuery(payQueryInfo.m_paymentInfo.m_merchant_no, payQueryInfo.m_paymentInfo.m_terminal_id, payQueryInfo.m_paymentInfo.m_access_token, payQueryInfo.m_paymentInfo.m_terminal_trace, payQueryInfo.m_out_trade_no, null);
                if (payQueryResult != null && !string.IsNullOrEmpty(payQueryResult.respcd))
                {
                    if (payQueryResult.respcd == "00" && payQueryResult.data != null && payQueryResult.data.Count > 0)
                    {
                        orderQueryResult = payQueryResult.data[0];
                        if (orderQueryResult != null)
                        {
                            switch (orderQueryResult.respcd)
                            {
                                case "00":
                                    result_code = "SUCCESS";
                                    isSearchSuccess = true;

                                    return_msg = "返回支付结果：支付成功；";
                                    if (!string.IsNullOrEmpty(orderQueryResult.errmsg))
                                    {
                                        return_msg += "阿拉丁返回提示信息：" + orderQueryResult.errmsg + "；";
                                    }
                                    break;

                                case "43":
                                case "44":
                                    result_code = "2222";

                                    return_msg = "返回支付结果：等待支付中；";
                                    if (!string.IsNullOrEmpty(orderQueryResult.errmsg))
                                    {
                                        return_msg += "阿拉丁返回提示信息：" + orderQueryResult.errmsg + "；";
                                    }
                                    break;

                                default:
                                    result_code = "FAIL";
                                    isSearchSuccess = false;

                                    return_msg = "";
                                    if (!string.IsNullOrEmpty(orderQueryResult.errmsg))
                                    {
                                        return_msg += "阿拉丁返回提示信息：" + orderQueryResult.errmsg + "；";
                                    }
                                    break;
                            }
                        }
                    }
                }
            }

            // Provider fields are parsed from the query record whenever one was read, even for
            // pending or failed orders; pay_platform_type is not assigned on this path.
            if (OnlinePaymentManager.delegateOnlinePaymentPayQueryResult != null)
            {
                DelegateModel.BarCodePayResult barCodePayResultInfo = new DelegateModel.BarCodePayResult();
                barCodePayResultInfo.is_pay_success = isSearchSuccess;
                barCodePayResultInfo.result_code = result_code;
                barCodePayResultInfo.return_msg = return_msg;

                if (orderQueryResult != null)
                {
                    ParseQianFangPaymentResultInfo(null, orderQueryResult, null, ref barCodePayResultInfo);
                }

                if (payQueryInfo != null && payQueryInfo.m_paymentInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = payQueryInfo.m_paymentInfo.m_terminal_trace;
                }
                OnlinePaymentManager.delegateOnlinePaymentPayQueryResult(barCodePayResultInfo);
            }
        }
        #endregion 支付结果查询


        #region 单笔交易退款
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ThreadQianFangPayRefundMethod(Object threadObject)
        {
            // A refund is single-shot: only an outer respcd of 00 counts as success, and there is
            // no pending state or polling.
            bool isRefundSuccess = false;
            string result_code = "FAIL";
            string return_msg = "";

            Model.PayRefundInfo refundInfo = null;
            Model.QianFang.QFPayRefundReturnInfo payRefundResult = null;
            if (threadObject != null && threadObject.GetType() == typeof(Model.PayRefundInfo))
            {
                refundInfo = (Model.PayRefundInfo)threadObject;
            }

            if (refundInfo != null)
            {
                // m_refund_fee and m_out_trade_no are passed straight through. m_paymentInfo has
                // to be non-null since it is read here unchecked.
                payRefundResult = QianFangPaymentAPI.QianFangPayRefund(refundInfo.m_paymentInfo.m_merchant_no, refundInfo.m_paymentInfo.m_terminal_id, refundInfo.m_paymentInfo.m_access_token, refundInfo.m_paymentInfo.m_terminal_trace, refundInfo.m_refund_fee, refundInfo.m_out_trade_no);
                if (payRefundResult != null && !string.IsNullOrEmpty(payRefundResult.respcd))
                {
                    if (payRefundResult.respcd == "00")
                    {
                        result_code = "SUCCESS";
                        isRefundSuccess = true;

                        return_msg = "返回退款结果信息：退款成功；";
                        if (!string.IsNullOrEmpty(payRefundResult.resperr))
                        {
                            return_msg += "阿拉丁返回提示信息：" + payRefundResult.resperr + "；";
                        }
                    }
                    else
                    {
                        return_msg = "";
                        if (!string.IsNullOrEmpty(payRefundResult.resperr))
                        {
                            return_msg += "阿拉丁返回提示信息：" + payRefundResult.resperr + "；";
                        }
                    }
                }
            }

            if (OnlinePaymentManager.delegateOnlinePaymentPayRefundResult != null)
            {
                DelegateModel.BarCodePayResult barCodePayResultInfo = new DelegateModel.BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang;
                barCodePayResultInfo.is_pay_success = isRefundSuccess;
                barCodePayResultInfo.result_code = result_code;
                barCodePayResultInfo.return_msg = return_msg;

                // Provider fields are copied only for successful refunds, so a failed refund
                // reports just the message and the host's order number.
                if (isRefundSuccess == true && payRefundResult != null)
                {
                    ParseQianFangPaymentResultInfo(null, null, payRefundResult, ref barCodePayResultInfo);
                }

                if (refundInfo != null && refundInfo.m_paymentInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = refundInfo.m_paymentInfo.m_terminal_trace;
                }
                OnlinePaymentManager.delegateOnlinePaymentPayRefundResult(barCodePayResultInfo);
            }
        }
        #endregion 单笔交易退款


        #region 用户扫QQ钱包/微信钱包/支付宝钱包二维码支付
        /// <summary>
        /// 用户扫QQ钱包/微信钱包/支付宝钱包二维码线程处理模块
        /// </summary>
        /// <param name="threadObject"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ThreadQianFangUserScanQRCodeToPayMethod(Object threadObject)
        {
            // Runs in two phases. It first submits the order and hands the QR code to the host,
            // then blocks polling until the customer pays or the attempts run out.
            bool isPaySuccess = false;
            string return_msg = "";

            Model.PaymentInfo barCodePayInfo = null;
            Model.QianFang.QFPayQueryReturnInfo qfPayQueryResult = null;

            bool timeout = false;
            if (threadObject != null && threadObject.GetType() == typeof(Model.PaymentInfo))
            {
                barCodePayInfo = (Model.PaymentInfo)threadObject;
            }

            if (barCodePayInfo != null)
            {
                // Only WeChat and Alipay are mapped; any other m_userPayType, such as QQ wallet,
                // falls back to the WeChat default.
                QianFangPayTypeEnum payType = QianFangPayTypeEnum.QianFangPayType_WeChat;
                if (barCodePayInfo.m_userPayType == PayType.PayType_WeChat)
                {
                    payType = QianFangPayTypeEnum.QianFangPayType_WeChat;
                }
                else if (barCodePayInfo.m_userPayType == PayType.PayType_Alipay)
                {
                    payType = QianFangPayTypeEnum.QianFangPayType_Alipay;
                }
                // m_terminal_trace_time is an out argument, so this call writes into the caller's
                // PaymentInfo object.
                Model.QianFang.QFUserScanQRCodeReturnInfo userScanQRCodeResult = QianFangPaymentAPI.QianFangUserScanQRCodeToPay(barCodePayInfo.m_merchant_no, barCodePayInfo.m_terminal_id,
                    barCodePayInfo.m_access_token, barCodePayInfo.m_terminal_trace, barCodePayInfo.m_total_fee, out barCodePayInfo.m_terminal_trace_time, payType);

                if (userScanQRCodeResult != null && !string.IsNullOrEmpty(userScanQRCodeResult.respcd))
                {
                    if (userScanQRCodeResult.respcd == "00")
                    {
                        // The QR code is delivered before polling starts, so the host can display
                        // it while this thread waits for the customer to scan and pay.
                        if (OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult != null)
                        {
                            DelegateModel.UserScanQRCodePayResult userScanQRCodePayResultInfo = new DelegateModel.UserScanQRCodePayResult();
                            userScanQRCodePayResultInfo.is_scan_qrcode_success = true;
                            userScanQRCodePayResultInfo.return_qrcode = userScanQRCodeResult.qrcode;
                            userScanQRCodePayResultInfo.return_msg = "返回扫码结果：扫码成功，请查收；";

                            if (!string.IsNullOrEmpty(userScanQRCodeResult.resperr))
                            {
                                return_msg += "阿拉丁返回提示信息：" + userScanQRCodeResult.resperr + "；";
                            }
                            userScanQRCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;

                            OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult(userScanQRCodePayResultInfo);
                        }

                        // Polling uses the out_trade_no and syssn from the QR order response; its
                        // out return_msg replaces whatever text was built above.
                        isPaySuccess = PollingQueryQianFangPaymentResult(barCodePayInfo, userScanQRCodeResult.out_trade_no, userScanQRCodeResult.syssn, out qfPayQueryResult, out return_msg, out timeout);
                    }
                    else
                    {
                        // A non-00 reply ends the attempt without polling. The host gets a failed
                        // QR result here, then a FAIL payment result with timeout unset.
                        if (OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult != null)
                        {
                            DelegateModel.UserScanQRCodePayResult userScanQRCodePayResultInfo = new DelegateModel.UserScanQRCodePayResult();
                            userScanQRCodePayResultInfo.is_scan_qrcode_success = false;
                            userScanQRCodePayResultInfo.return_qrcode = "";
                            userScanQRCodePayResultInfo.return_msg = "返回扫码结果：扫码失败；";
                            if (!string.IsNullOrEmpty(userScanQRCodeResult.resperr))
                            {
                                return_msg += "阿拉丁返回提示信息：" + userScanQRCodeResult.resperr + "；";
                            }
                            userScanQRCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;

                            OnlinePaymentManager.delegateOnlinePaymentUserScanQRCodePayResult(userScanQRCodePayResultInfo);
                        }
                    }
                }
            }

            // The final payment result is sent even when the QR step failed or the input was
            // invalid. A handler can therefore receive both a QR result and a payment result for
            // one order whenever the QR call returned a respcd.
            if (OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult != null)
            {
                DelegateModel.BarCodePayResult barCodePayResultInfo = new DelegateModel.BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang;
                barCodePayResultInfo.is_pay_success = isPaySuccess;
                barCodePayResultInfo.return_msg = return_msg;
                if (timeout == true)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }

                if (isPaySuccess == true)
                {
                    barCodePayResultInfo.result_code = "SUCCESS";
                }
                else
                {
                    barCodePayResultInfo.result_code = "FAIL";
                }

                // Unlike the barcode path, the first query record is parsed whenever present,
                // regardless of success. A failed, pending or timed-out order therefore still
                // carries the provider fields from the last query read.
                if (qfPayQueryResult != null && qfPayQueryResult.data != null && qfPayQueryResult.data.Count > 0)
                {
                    ParseQianFangPaymentResultInfo(null, qfPayQueryResult.data[0], null, ref barCodePayResultInfo);
                }

                if (barCodePayInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                }
                OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }
        #endregion 用户扫QQ钱包/微信钱包/支付宝钱包二维码支付


        #region 查询阿拉丁商户信息
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ThreadQianFangMerchantsQueryMethod()
        {
            // Starts in the failure state with a default message. A null response, an empty
            // respcd, or a 00 reply without a username all report FAIL with that default text.
            bool isPaySuccess = false;
            string result_code = "FAIL";
            string return_msg = "返回查询结果：商户查询失败；";

            // The merchant id comes from the shared static m_QFParameterInfo, so this entry point
            // needs no parameter.
            Model.QianFang.QFMerchantsQueryReturnInfo merchantsResult = QianFangPaymentAPI.QianFangQueryMerchants(m_QFParameterInfo.m_mchid);
            if (merchantsResult != null && !string.IsNullOrEmpty(merchantsResult.respcd))
            {
                // Success needs both an outer 00 and a non-empty username. A 00 reply with an
                // empty username takes neither branch and keeps the default failure message,
                // without any resperr appended.
                if (merchantsResult.respcd == "00" && merchantsResult.data != null)
                {
                    if (!string.IsNullOrEmpty(merchantsResult.data.username))
                    {
                        isPaySuccess = true;
                        result_code = "SUCCESS";
                        return_msg = "返回查询结果：商户查询成功；";
                    }
                }
                else
                {
                    isPaySuccess = false;
                    result_code = "FAIL";
                    return_msg = "返回查询结果：商户查询失败；";
                    if (!string.IsNullOrEmpty(merchantsResult.resperr))
                    {
                        return_msg += "阿拉丁返回提示信息：" + merchantsResult.resperr + "；";
                    }
                }
            }

            // As with the other entry points, the outcome is dropped when no handler is
            // registered.
            if (OnlinePaymentManager.delegateOnlinePaymentMerchantsQueryResult != null)
            {
                DelegateModel.MerchantsQueryResult merchantsQueryResult = new DelegateModel.MerchantsQueryResult();
                merchantsQueryResult.is_query_success = isPaySuccess;
                merchantsQueryResult.result_code = result_code;
                merchantsQueryResult.return_msg = return_msg;
                OnlinePaymentManager.delegateOnlinePaymentMerchantsQueryResult(merchantsQueryResult);
            }
        }
        #endregion 查询阿拉丁商户信息
    }
}
