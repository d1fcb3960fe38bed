/*
 * Runs SaoBei payment operations (barcode pay, result polling, payment query, refund, user-scan
 * payment and merchant query) as blocking routines. Each one calls SaoBeiPaymentAPI, reads the
 * returned string dictionary and reports the outcome through a static delegate inherited from
 * OnlinePaymentManager. The object-parameter methods fit ParameterizedThreadStart. Barcode pay and
 * user-scan pay share PollingQuerySaoBeiPaymentResult, and every payment result path copies
 * response fields through ParseSaoBeiPaymentResultInfo. The merchant query takes no argument and
 * reads the static m_merchantsQueryInfo instead.
 */
namespace BelleRa.SaoBeiPayment
{
    using Model;
    using Model.SaoBei;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using BelleRa.DelegateModel;

    internal class SaoBeiPayManager : OnlinePaymentManager
    {
        /// <summary>
        /// Shared, mutable request parameters for ThreadSaoBeiMerchantsQueryMethod. Callers set its
        /// fields before starting that method, and concurrent merchant queries would all read this
        /// same instance.
        /// </summary>
        internal static SaoBeiMerchantsQueryInfo m_merchantsQueryInfo = new SaoBeiMerchantsQueryInfo();

        // Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadSaoBeiBarCodePayMethod(object threadObject)
        {
            // paySuccess and usedPolling are 0/1 flags. usedPolling decides whether the reported
            // fields come from the pay response or from the last polling query response.
            int paySuccess = 0;
            int usedPolling = 0;
            string strReturnMsg = "";
            bool isTimeOut = false;
            PaymentInfo info = null;
            Dictionary<string, string> resultData = null;
            Dictionary<string, string> dictSaoBeiBarCodePayResult = null;
            // The type check is exact, so a null argument or a subclass of PaymentInfo leaves info
            // null. No request is sent then, but a failure result with an empty message is still
            // reported below.
            if ((threadObject != null) && (threadObject.GetType() == typeof(PaymentInfo)))
            {
                info = (PaymentInfo) threadObject;
            }
            if (info != null)
            {
                resultData = SaoBeiPaymentAPI.SaoBeiBarCodePay(info.m_merchant_no, info.m_terminal_id, info.m_access_token, info.m_terminal_trace, info.m_auth_no, info.m_total_fee, info.m_terminalIP);
                // A null or empty dictionary, or one without return_code, leaves paySuccess at 0,
                // which is reported as result code 400002.
                if ((resultData != null) && (resultData.Count > 0) && resultData.ContainsKey("return_code"))
                {
                    string returnCode = resultData["return_code"];
                    strReturnMsg = resultData["return_msg"];
                    // Success needs both return_code and result_code equal to 000000. Any other
                    // return_code skips the result check entirely, so the outcome stays failure.
                    if ((returnCode == "000000") && resultData.ContainsKey("result_code"))
                    {
                        string resultCode = resultData["result_code"];
                        if (resultCode == "000000")
                        {
                            paySuccess = 1;
                            usedPolling = 0;
                        }
                        else if (resultCode == "400002")
                        {
                            // Result 400002 leaves the outcome open. The out_trade_no from this
                            // response is used to poll until result 000000, result 999999 or 15
                            // attempts. If the attempts run out, isTimeOut is set and the outcome
                            // is failure.
                            usedPolling = 1;
                            string zenraren_order_number = resultData["out_trade_no"];
                            paySuccess = PollingQuerySaoBeiPaymentResult(info, zenraren_order_number, out dictSaoBeiBarCodePayResult, out strReturnMsg, out isTimeOut) ? 1 : 0;
                        }
                        else
                        {
                            paySuccess = 0;
                            usedPolling = 0;
                        }
                    }
                }
            }
            // With no subscriber attached, the request is still made but the outcome is dropped.
            if (OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei;
                barCodePayResultInfo.is_pay_success = paySuccess != 0;
                barCodePayResultInfo.return_msg = strReturnMsg;
                // isTimeOut can only become true through polling; a direct answer never marks a
                // timeout.
                if (isTimeOut)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }
                // Only two result codes are reported. 000000 means success, and 400002 covers
                // every other case, including declines, missing responses and timeouts. Callers
                // tell a timeout apart through pay_error_code.
                if (paySuccess != 0)
                {
                    barCodePayResultInfo.result_code = "000000";
                }
                else
                {
                    barCodePayResultInfo.result_code = "400002";
                }
                // When polling ran, fields come from the last query response rather than the first
                // pay response. Example: pay returns 400002 and the third query returns 000000, so
                // pay_type, total_fee and the trade numbers are taken from that third query.
                if (usedPolling == 0)
                {
                    if ((resultData != null) && (resultData.Count > 0))
                    {
                        ParseSaoBeiPaymentResultInfo(resultData, ref barCodePayResultInfo);
                    }
                }
                else if ((dictSaoBeiBarCodePayResult != null) && (dictSaoBeiBarCodePayResult.Count > 0))
                {
                    ParseSaoBeiPaymentResultInfo(dictSaoBeiBarCodePayResult, ref barCodePayResultInfo);
                }
                if (info != null)
                {
                    // This is set after parsing, so the caller's own terminal_trace overrides any
                    // terminal_trace value echoed in the response.
                    barCodePayResultInfo.zenraren_order_number = info.m_terminal_trace;
                }
                OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }

        /// <summary>
        /// Copies known response keys into the result, each only when present, so absent keys keep
        /// whatever the caller set before. pay_type codes are translated into PayType values; an
        /// unmatched code leaves pay_type unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParseSaoBeiPaymentResultInfo(Dictionary<string, string> dictBarCodePayResult, ref BarCodePayResult barCodePayResultInfo)
        {
            if (dictBarCodePayResult.ContainsKey("pay_type"))
            {
                string str = dictBarCodePayResult["pay_type"];
                // Example: pay_type 030 becomes PayType_Alipay and 034 becomes
                // PayType_PublicPraise; the first matching branch wins.
                if (str == "010")
                {
                    barCodePayResultInfo.pay_type = PayType.PayType_WeChat;
                }
                else if (str == "030")
                {
                    barCodePayResultInfo.pay_type = PayType.PayType_Alipay;
                }
                else if (str == "031")
                {
                    barCodePayResultInfo.pay_type = PayType.PayType_QQWallet;
                }
                else if (str == "033")
                {
                    barCodePayResultInfo.pay_type = PayType.PayType_JDWallet;
                }
                else if (str == "034")
                {
                    barCodePayResultInfo.pay_type = PayType.PayType_PublicPraise;
                }
                else if (str == "031")
                {
                    barCodePayResultInfo.pay_type = PayType.PayType_UnionpayQRCode;
                }
            }
            if (dictBarCodePayResult.ContainsKey("channel_order"))
            {
                barCodePayResultInfo.channel_order_no = dictBarCodePayResult["channel_order"];
            }
            if (dictBarCodePayResult.ContainsKey("channel_trade_no"))
            {
                barCodePayResultInfo.channel_trade_no = dictBarCodePayResult["channel_trade_no"];
            }
            if (dictBarCodePayResult.ContainsKey("merchant_name"))
            {
                barCodePayResultInfo.merchant_name = dictBarCodePayResult["merchant_name"];
            }
            if (dictBarCodePayResult.ContainsKey("merchant_no"))
            {
                barCodePayResultInfo.merchant_no = dictBarCodePayResult["merchant_no"];
            }
            // The response's out_trade_no is stored as pay_platform_no, while its terminal_trace
            // goes to zenraren_order_number below.
            if (dictBarCodePayResult.ContainsKey("out_trade_no"))
            {
                barCodePayResultInfo.pay_platform_no = dictBarCodePayResult["out_trade_no"];
            }
            if (dictBarCodePayResult.ContainsKey("terminal_id"))
            {
                barCodePayResultInfo.terminal_id = dictBarCodePayResult["terminal_id"];
            }
            if (dictBarCodePayResult.ContainsKey("user_id"))
            {
                barCodePayResultInfo.user_id = dictBarCodePayResult["user_id"];
            }
            if (dictBarCodePayResult.ContainsKey("terminal_trace"))
            {
                barCodePayResultInfo.zenraren_order_number = dictBarCodePayResult["terminal_trace"];
            }
            if (dictBarCodePayResult.ContainsKey("total_fee"))
            {
                barCodePayResultInfo.total_fee = dictBarCodePayResult["total_fee"];
            }
            if (dictBarCodePayResult.ContainsKey("terminal_time"))
            {
                barCodePayResultInfo.terminal_time = dictBarCodePayResult["terminal_time"];
            }
        }

        /// <summary>
        /// Blocks the calling thread for up to 15 queries, sleeping 5000 ms after each unfinished
        /// one, including the last. A payment that never settles therefore takes about 75 seconds
        /// plus request time. Only result 000000 returns true; 999999 stops early with false. Other
        /// answers, and null or empty responses, count as pending attempts. dictPayQueryResult
        /// holds the last response, which can be null after a failed final query.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool PollingQuerySaoBeiPaymentResult(PaymentInfo barCodePayInfo, string out_trade_no, out Dictionary<string, string> dictPayQueryResult, out string return_msg, out bool timeOut)
        {
            dictPayQueryResult = null;
            return_msg = "";
            bool paid = false;
            int attempt = 0;
            // timeOut starts true and is cleared only by one of the two result codes that end the
            // loop, so running out of attempts reports a timeout.
            timeOut = true;
            while (attempt < 15)
            {
                // Passes m_terminal_trace_time from the original payment, whereas
                // ThreadSaoBeiPayQueryMethod passes null here.
                dictPayQueryResult = SaoBeiPaymentAPI.SaoBeiPayQuery(barCodePayInfo.m_merchant_no, barCodePayInfo.m_terminal_id, barCodePayInfo.m_access_token, barCodePayInfo.m_terminal_trace, out_trade_no, barCodePayInfo.m_terminal_trace_time);
                if ((dictPayQueryResult != null) && (dictPayQueryResult.Count > 0))
                {
                    string returnCode = dictPayQueryResult["return_code"];
                    return_msg = dictPayQueryResult["return_msg"];
                    if ((returnCode == "000000") && dictPayQueryResult.ContainsKey("result_code"))
                    {
                        string resultCode = dictPayQueryResult["result_code"];
                        if (resultCode == "000000")
                        {
                            paid = true;
                            timeOut = false;
                            break;
                        }
                        if (resultCode == "999999")
                        {
                            paid = false;
                            timeOut = false;
                            break;
                        }
                    }
                }
                // Example: answers 400002, 400002, 000000 give three queries, two 5-second sleeps
                // and a true result.
                Thread.Sleep(5000);
                attempt++;
            }
            return paid;
        }

        /// <summary>
        /// One-shot payment query with no polling. It needs a non-empty m_out_trade_no; otherwise
        /// nothing is sent and the default result_code 999999 with an empty message is reported.
        /// Unlike the pay routines, the response's own result_code is passed through unchanged, and
        /// pay_platform_type is not set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadSaoBeiPayQueryMethod(object threadObject)
        {
            bool isPaySuccess = false;
            string result_code = "999999";
            string return_msg = "";
            PayQueryInfo info = null;
            Dictionary<string, string> resultData = null;
            if ((threadObject != null) && (threadObject.GetType() == typeof(PayQueryInfo)))
            {
                info = (PayQueryInfo) threadObject;
            }
            if ((info != null) && !string.IsNullOrEmpty(info.m_out_trade_no))
            {
                resultData = SaoBeiPaymentAPI.SaoBeiPayQuery(info.m_paymentInfo.m_merchant_no, info.m_paymentInfo.m_terminal_id, info.m_paymentInfo.m_access_token, info.m_paymentInfo.m_terminal_trace, info.m_out_trade_no, null);
                // return_msg is read only when return_code is 000000 and result_code exists. Other
                // non-empty responses keep the empty message but still have their fields parsed
                // below.
                if (((resultData != null) && (resultData.Count > 0)) && ((resultData["return_code"] == "000000") && resultData.ContainsKey("result_code")))
                {
                    result_code = resultData["result_code"];
                    if (result_code == "000000")
                    {
                        isPaySuccess = true;
                    }
                    return_msg = resultData["return_msg"];
                }
            }
            if (OnlinePaymentManager.delegateOnlinePaymentPayQueryResult != null)
            {
                BarCodePayResult payQueryResult = new BarCodePayResult();
                payQueryResult.is_pay_success = isPaySuccess;
                payQueryResult.result_code = result_code;
                payQueryResult.return_msg = return_msg;
                if ((resultData != null) && (resultData.Count > 0))
                {
                    ParseSaoBeiPaymentResultInfo(resultData, ref payQueryResult);
                }
                if ((info != null) && (info.m_paymentInfo != null))
                {
                    payQueryResult.zenraren_order_number = info.m_paymentInfo.m_terminal_trace;
                }
                OnlinePaymentManager.delegateOnlinePaymentPayQueryResult(payQueryResult);
            }
        }

        /// <summary>
        /// Sends a single refund request identified by out_trade_no, the original payment's
        /// terminal_trace and the pay_type from PayRefundInfo. Success needs both return_code and
        /// result_code equal to 000000. As in barcode pay, every failure is reported as result code
        /// 400002.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadSaoBeiPayRefundMethod(object threadObject)
        {
            bool isPaySuccess = false;
            string return_msg = "";
            PayRefundInfo info = null;
            Dictionary<string, string> resultData = null;
            // The same exact type check applies here: any other argument sends nothing and reports
            // a failed refund with an empty message.
            if ((threadObject != null) && (threadObject.GetType() == typeof(PayRefundInfo)))
            {
                info = (PayRefundInfo) threadObject;
            }
            if (info != null)
            {
                resultData = SaoBeiPaymentAPI.SaoBeiPayRefund(info.m_pay_type, info.m_paymentInfo.m_merchant_no, info.m_paymentInfo.m_terminal_id, info.m_paymentInfo.m_access_token, info.m_paymentInfo.m_terminal_trace, info.m_refund_fee, info.m_out_trade_no);
                if ((resultData != null) && (resultData.Count > 0))
                {
                    if (((resultData["return_code"] == "000000") && resultData.ContainsKey("result_code")) && (resultData["result_code"] == "000000"))
                    {
                        isPaySuccess = true;
                    }
                    // Unlike the query routine, return_msg is taken from any non-empty response,
                    // including failed ones.
                    return_msg = resultData["return_msg"];
                }
            }
            if (OnlinePaymentManager.delegateOnlinePaymentPayRefundResult != null)
            {
                BarCodePayResult payRefundResult = new BarCodePayResult();
                payRefundResult.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei;
                payRefundResult.is_pay_success = isPaySuccess;
                payRefundResult.return_msg = return_msg;
                if (isPaySuccess)
                {
                    payRefundResult.result_code = "000000";
                }
                else
                {
                    payRefundResult.result_code = "400002";
                }
                if ((resultData != null) && (resultData.Count > 0))
                {
                    ParseSaoBeiPaymentResultInfo(resultData, ref payRefundResult);
                }
                if ((info != null) && (info.m_paymentInfo != null))
                {
                    payRefundResult.zenraren_order_number = info.m_paymentInfo.m_terminal_trace;
                }
                OnlinePaymentManager.delegateOnlinePaymentPayRefundResult(payRefundResult);
            }
        }

        /// <summary>
        /// Sends no pay request of its own; it only waits for a payment completed elsewhere by
        /// polling with an empty out_trade_no. The query therefore depends on the terminal trace
        /// and trace time held in PaymentInfo. Reporting then follows the barcode path, with fields
        /// taken from the last query response.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadSaoBeiUserScanQRCodeToPayMethod(object threadObject)
        {
            bool paid = false;
            string return_msg = "";
            bool timeOut = false;
            PaymentInfo barCodePayInfo = null;
            Dictionary<string, string> dictSaoBeiBarCodePayResult = null;
            if ((threadObject != null) && (threadObject.GetType() == typeof(PaymentInfo)))
            {
                barCodePayInfo = (PaymentInfo) threadObject;
            }
            if (barCodePayInfo != null)
            {
                // This blocks for up to about 75 seconds when the payment never reaches result
                // 000000 or 999999.
                paid = PollingQuerySaoBeiPaymentResult(barCodePayInfo, "", out dictSaoBeiBarCodePayResult, out return_msg, out timeOut);
            }
            if (OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult != null)
            {
                BarCodePayResult barCodePayResultInfo = new BarCodePayResult();
                barCodePayResultInfo.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei;
                barCodePayResultInfo.is_pay_success = paid;
                barCodePayResultInfo.return_msg = return_msg;
                if (timeOut)
                {
                    barCodePayResultInfo.pay_error_code = ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout;
                }
                if (paid)
                {
                    barCodePayResultInfo.result_code = "000000";
                }
                else
                {
                    barCodePayResultInfo.result_code = "400002";
                }
                if ((dictSaoBeiBarCodePayResult != null) && (dictSaoBeiBarCodePayResult.Count > 0))
                {
                    ParseSaoBeiPaymentResultInfo(dictSaoBeiBarCodePayResult, ref barCodePayResultInfo);
                }
                if (barCodePayInfo != null)
                {
                    barCodePayResultInfo.zenraren_order_number = barCodePayInfo.m_terminal_trace;
                }
                OnlinePaymentManager.delegateOnlinePaymentBarCodePayResult(barCodePayResultInfo);
            }
        }

        /// <summary>
        /// Takes no argument and reads m_merchantsQueryInfo, so its fields must be set before the
        /// thread starts. The default result_code 400002 and the fixed default message remain when
        /// no response arrives.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThreadSaoBeiMerchantsQueryMethod()
        {
            bool isQuerySuccess = false;
            string result_code = "400002";
            string return_msg = "查询结果解析异常";
            Dictionary<string, string> dictMerchantsInfo = SaoBeiPaymentAPI.SaoBeiQueryMerchants(m_merchantsQueryInfo.m_inst_no, m_merchantsQueryInfo.m_trace_no, m_merchantsQueryInfo.m_merchant_no, m_merchantsQueryInfo.m_access_token);
            if ((dictMerchantsInfo != null) && (dictMerchantsInfo.Count > 0))
            {
                // With a response, return_msg is always overwritten. result_code is taken only
                // when return_code is 000000 and result_code is present; otherwise it stays
                // 400002.
                if ((dictMerchantsInfo["return_code"] == "000000") && dictMerchantsInfo.ContainsKey("result_code"))
                {
                    result_code = dictMerchantsInfo["result_code"];
                    if (result_code == "000000")
                    {
                        isQuerySuccess = true;
                    }
                }
                return_msg = dictMerchantsInfo["return_msg"];
            }
            if (OnlinePaymentManager.delegateOnlinePaymentMerchantsQueryResult != null)
            {
                // The merchant result carries only the success flag, code and message; no response
                // fields are copied into it.
                MerchantsQueryResult merchantsQueryResult = new MerchantsQueryResult();
                merchantsQueryResult.is_query_success = isQuerySuccess;
                merchantsQueryResult.result_code = result_code;
                merchantsQueryResult.return_msg = return_msg;
                OnlinePaymentManager.delegateOnlinePaymentMerchantsQueryResult(merchantsQueryResult);
            }
        }
    }
}
