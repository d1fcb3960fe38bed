/*
 * Sends signed requests to a payment gateway for barcode payment, payment query, refund and store
 * query, and builds a signed URL for the browser payment flow. Every method builds its target
 * address from the same three static fields, so they must be set before any call. Each signature
 * is the digest from MessageDigestAlgorithm5.GetMd5_32 over chosen field values, concatenated in a
 * fixed order with the caller's access_token appended last. The four posting methods serialize the
 * request dictionary with JsonHelper, post it through HttpHelper, and parse the reply back into a
 * string dictionary. If the reply is empty, or parses to null, they return a synthetic
 * code/message pair instead.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Security.Cryptography;
using BC = Org.BouncyCastle;
using QuaviNex.DataAlgorithm;
using QuaviNex.Core;
using QuaviNex.Log;
using QuaviNex.Common;

namespace BelleRa
{
    internal class SaoBeiPaymentAPI
    {
        /// <summary>
        /// Scheme, host and path are joined as "{0}://{1}{2}" with no separator added between host
        /// and path, so any leading slash must be part of the path value.
        /// </summary>
        private static string ZENRAREN_HTTP_API_PROTOCOL;
        private static string ZENRAREN_HTTP_API_ADDRESS;

        /// <summary>
        /// SaoBeiWapSDKPayGetURL appends its query string directly after this path, adding no
        /// separator of its own.
        /// </summary>
        private static string ZENRAREN_HTTP_API_PATH;

        /// <summary>
        /// Posts a barcode payment and returns the gateway's reply as key/value pairs. It returns
        /// null when serialization yields nothing or the reply cannot be parsed, and returns a
        /// dictionary with code "Fail" when the post produced an empty reply.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Dictionary<string, string> SaoBeiBarCodePay(string merchant_no,string terminal_id,string access_token,
            string terminal_trace,
           string auth_no, string total_fee,
           string terminal_ip)
        {
            string URL = String.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ZENRAREN_HTTP_API_PATH);
            Dictionary<string, string> ReplyData = null;

            Dictionary<string, string> requestMessage = new Dictionary<string, string>();

            // Local time as 14 digits. The same value is sent as terminal_time and included in the
            // signature, so both always agree.
            string dateString = DateTime.Now.ToString("yyyyMMddHHmmss");

            requestMessage.Add("pay_type", "000");
            requestMessage.Add("service", "trade.barcode");
            requestMessage.Add("order_type", "010");
            requestMessage.Add("merchant_no", merchant_no);
            requestMessage.Add("terminal_id", terminal_id);

            // Only an empty string is replaced with the loopback address; a null terminal_ip is
            // added unchanged.
            if (terminal_ip == "")
            {
                terminal_ip = "127.0.0.1";
            }
            requestMessage.Add("terminal_ip", terminal_ip);
            requestMessage.Add("terminal_trace", terminal_trace);
            requestMessage.Add("terminal_time", dateString);
            requestMessage.Add("auth_no", auth_no);
            requestMessage.Add("total_fee", total_fee);
            // The signature order differs from the dictionary order. For example, merchant "M1",
            // terminal "T1", trace "TR1", the 14-digit time, auth_no "A1", fee "100" and token "K"
            // hash the string "M1T1TR1" + time + "A1100K". pay_type, service, order_type and
            // terminal_ip are not signed.
            string orgMessage = merchant_no + terminal_id + terminal_trace + dateString + auth_no + total_fee + access_token;
            string md5 = MessageDigestAlgorithm5.GetMd5_32(orgMessage);
            requestMessage.Add("sign", md5);


            string requestDataString = JsonHelper.ToJson(requestMessage);

            // When serialization returns null or an empty string, no request is sent and the
            // method returns the initial null.
            if (requestDataString != null && requestDataString.Length > 0)
            {
                string responseDataString = "";
                // If the post throws, the exception is only logged and responseDataString keeps
                // its "" value. That empty value then takes the "Fail" branch below rather than
                // returning null.
                try
                {
                    string strDebugLog = String.Format("调用通知拼接URL:{0}:{1}",URL,requestDataString);
                    LogHelper.WriteDebugLog(typeof(SaoBeiPaymentAPI), strDebugLog);
                    responseDataString = HttpHelper.PostDataGetHtml(URL, requestDataString, true, null, 30);

                    strDebugLog = String.Format("调用通知AD:{0}:{1}:{2}", URL, requestDataString, responseDataString);
                    LogHelper.WriteDebugLog(typeof(SaoBeiPaymentAPI), strDebugLog);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(SaoBeiPaymentAPI), "[EXCEPTION]" + ex.Message, ex);
                }

                try
                {
                    if (responseDataString != null && responseDataString.Length > 0)
                    {
                        ReplyData = JsonHelper.FromJson<Dictionary<string, string>>(responseDataString);
                    }
                    // Covers both an empty reply and a parse that yielded null. The raw reply
                    // text, possibly "", is kept under "message" so callers can still inspect it.
                    if (ReplyData == null)
                    {
                        ReplyData = new Dictionary<string, string>();
                        ReplyData.Add("code", "Fail");
                        ReplyData.Add("message", responseDataString);
                    }
                }
                catch (Exception ex)
                {
                    // If parsing throws, ReplyData stays null, so the caller receives null rather
                    // than the "Fail" dictionary.
                    LogHelper.WriteErrorLog(typeof(SaoBeiPaymentAPI), "[EXCEPTION]" + ex.Message, ex);
                }
            }

            return ReplyData;
        }

        /// <summary>
        /// Queries a payment by out_trade_no using order_type "020", with the same send, parse and
        /// fallback handling as SaoBeiBarCodePay.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Dictionary<string, string> SaoBeiPayQuery(string merchant_no, string terminal_id, string access_token,
            string terminal_trace,
           string out_trade_no,string terminal_trace_time)
        {
            string URL = String.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ZENRAREN_HTTP_API_PATH);
            Dictionary<string, string> ReplyData = null;

            Dictionary<string, string> requestMessage = new Dictionary<string, string>();

            // A fresh timestamp for this query call, which is also used in the signature below.
            string dateString = DateTime.Now.ToString("yyyyMMddHHmmss");

            requestMessage.Add("pay_type", "000");
            requestMessage.Add("service", "trade.barcode");
            requestMessage.Add("order_type", "020");

            requestMessage.Add("merchant_no", merchant_no);
            requestMessage.Add("terminal_id", terminal_id);
            requestMessage.Add("terminal_trace", terminal_trace);
            requestMessage.Add("terminal_time", dateString);
            
            // The origin_* pair is added only when terminal_trace_time is non-empty, and
            // origin_terminal_trace takes the same terminal_trace value as the current request.
            // Neither origin field enters the signature.
            if(terminal_trace_time!=null && terminal_trace_time.Length >0)
            {
                requestMessage.Add("origin_terminal_trace", terminal_trace);
                requestMessage.Add("origin_terminal_time", terminal_trace_time);
            }

            requestMessage.Add("out_trade_no", out_trade_no);


            // Signed order: merchant_no, terminal_id, terminal_trace, time, out_trade_no, then the
            // token.
            string orgMessage = merchant_no + terminal_id + terminal_trace + dateString + out_trade_no + access_token;
            string md5 = MessageDigestAlgorithm5.GetMd5_32(orgMessage);
            requestMessage.Add("sign", md5);
            string requestDataString = JsonHelper.ToJson(requestMessage);

            // The failure handling that follows matches SaoBeiBarCodePay: null on empty
            // serialization or a parse exception, and "Fail" on an empty or null-parsing reply.
            if (requestDataString != null && requestDataString.Length > 0)
            {
                string responseDataString = "";
                try
                {
                    string strDebugLog = String.Format("调用通知拼接URL:{0}:{1}", URL, requestDataString);
                    LogHelper.WriteDebugLog(typeof(SaoBeiPaymentAPI), strDebugLog);
                    responseDataString = HttpHelper.PostDataGetHtml(URL, requestDataString, true, null, 30);

                    strDebugLog = String.Format("调用通知AD:{0}:{1}:{2}", URL, requestDataString, responseDataString);
                    LogHelper.WriteDebugLog(typeof(SaoBeiPaymentAPI), strDebugLog);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(SaoBeiPaymentAPI), "[EXCEPTION]" + ex.Message, ex);
                }

                try
                {
                    if (responseDataString != null && responseDataString.Length > 0)
                    {
                        ReplyData = JsonHelper.FromJson<Dictionary<string, string>>(responseDataString);
                    }
                    if (ReplyData == null)
                    {
                        ReplyData = new Dictionary<string, string>();
                        ReplyData.Add("code", "Fail");
                        ReplyData.Add("message", responseDataString);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(SaoBeiPaymentAPI), "[EXCEPTION]" + ex.Message, ex);
                }
            }

            return ReplyData;
        }

        /// <summary>
        /// Requests a refund of refund_fee against out_trade_no. The PayType value chooses a
        /// three-digit code that is sent as "service" and that also leads the signature string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Dictionary<string, string> SaoBeiPayRefund(PayType pay_type,
            string merchant_no, string terminal_id, string access_token,
            string terminal_trace, string refund_fee, string out_trade_no)
        {
            string URL = String.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ZENRAREN_HTTP_API_PATH);
            Dictionary<string, string> ReplyData = null;


            Dictionary<string, string> requestMessage = new Dictionary<string, string>();

            // The code starts as "000", so any PayType without a case below, or PayType_Cash,
            // keeps "000". For example, PayType_Alipay gives "020" and PayType_UnionpayQRCode
            // gives "300".
            string payTypeString = "000";
            switch (pay_type)
            {
                case PayType.PayType_WeChat:
                    payTypeString = "010";
                    break;
                case PayType.PayType_Alipay:
                    payTypeString = "020";
                    break;
                case PayType.PayType_Cash:
                    payTypeString = "000";
                    break;
                case PayType.PayType_QQWallet:
                    payTypeString = "210";
                    break;
                case PayType.PayType_JDWallet:
                    payTypeString = "280";
                    break;
                case PayType.PayType_PublicPraise:
                    payTypeString = "250";
                    break;
                case PayType.PayType_UnionpayQRCode:
                    payTypeString = "300";
                    break;
                default:
                    break;

            }
            string dateString = DateTime.Now.ToString("yyyyMMddHHmmss");

            // The "pay_type" key here is always the literal "000", independent of the pay_type
            // argument.
            requestMessage.Add("pay_type", "000");
            requestMessage.Add("service", payTypeString);

            requestMessage.Add("order_type", "010");

            requestMessage.Add("merchant_no", merchant_no);
            requestMessage.Add("terminal_id", terminal_id);
            requestMessage.Add("terminal_trace", terminal_trace);
            requestMessage.Add("terminal_time", dateString);
            requestMessage.Add("refund_fee", refund_fee);
            requestMessage.Add("out_trade_no", out_trade_no);

            // Unlike the other requests, the signature begins with the mapped code. For example,
            // WeChat, merchant "M1", terminal "T1", trace "TR1", time, refund "50", order "O1" and
            // token "K" give "010M1T1TR1" + time + "50O1K".
            string orgMessage = payTypeString +
                                merchant_no + terminal_id + terminal_trace + dateString + refund_fee +
                                 out_trade_no + access_token;
            string md5 = MessageDigestAlgorithm5.GetMd5_32(orgMessage);
            requestMessage.Add("sign", md5);


            string requestDataString = JsonHelper.ToJson(requestMessage);

            // The send, parse and fallback steps match the other posting methods, with the same
            // null and "Fail" outcomes.
            if (requestDataString != null && requestDataString.Length > 0)
            {
                string responseDataString = "";
                try
                {
                    string strDebugLog = String.Format("调用通知拼接URL:{0}:{1}", URL, requestDataString);
                    LogHelper.WriteDebugLog(typeof(SaoBeiPaymentAPI), strDebugLog);
                    responseDataString = HttpHelper.PostDataGetHtml(URL, requestDataString, true, null, 30);

                    strDebugLog = String.Format("调用通知AD:{0}:{1}:{2}", URL, requestDataString, responseDataString);
                    LogHelper.WriteDebugLog(typeof(SaoBeiPaymentAPI), strDebugLog);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(SaoBeiPaymentAPI), "[EXCEPTION]" + ex.Message, ex);
                }

                try
                {
                    if (responseDataString != null && responseDataString.Length > 0)
                    {
                        ReplyData = JsonHelper.FromJson<Dictionary<string, string>>(responseDataString);
                    }
                    if (ReplyData == null)
                    {
                        ReplyData = new Dictionary<string, string>();
                        ReplyData.Add("code", "Fail");
                        ReplyData.Add("message", responseDataString);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(SaoBeiPaymentAPI), "[EXCEPTION]" + ex.Message, ex);
                }
            }

            return ReplyData;
        }

        /// <summary>
        /// Builds a signed payment URL without contacting the gateway. The timestamp it signs is
        /// returned through strSystemTime so the caller can reuse the exact value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string SaoBeiWapSDKPayGetURL(string merchant_no , string terminal_id ,string access_token ,
            string terminal_trace ,
           string total_fee, out string strSystemTime)
        {
            string URL = String.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ZENRAREN_HTTP_API_PATH);

            // Assigned before anything else, so the out parameter is set on every return path.
            strSystemTime = DateTime.Now.ToString("yyyyMMddHHmmss");

            // Fields are written in name order: merchant_no, terminal_id, terminal_time,
            // terminal_trace, total_fee. The signature covers this exact text with the token
            // appended, so any change to the order or formatting changes the sign. Values are
            // inserted without URL encoding.
            string skipPartUrl = String.Format("merchant_no={0}&terminal_id={1}&terminal_time={2}&terminal_trace={3}&total_fee={4}", merchant_no, terminal_id, strSystemTime, terminal_trace,total_fee);

            string orgMessage = skipPartUrl + access_token;
            string md5 = MessageDigestAlgorithm5.GetMd5_32(orgMessage);

            // The query string is concatenated straight onto the base URL, and the token itself
            // never appears in the result, only its digest.
            string con_callback_url = URL + skipPartUrl + "&sign=" + md5;

            string dSTR = String.Format("SaoBei SDK PayGetURL {0}", con_callback_url);
            LogHelper.WriteDebugLog(typeof(SaoBeiPaymentAPI), dSTR);

            return con_callback_url;
        }

        /// <summary>
        /// 自建门店查询服务
        /// </summary>
        /// <param name="inst_no">机构号</param>
        /// <param name="trace_no">系统跟踪号</param>
        /// <param name="merchant_no">扫呗代理商商户号</param>
        /// <param name="access_token">扫呗分配的token</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Dictionary<string, string> SaoBeiQueryMerchants(string inst_no,string trace_no, string merchant_no,string access_token)
        {
            // Unlike the payment calls, this request carries no timestamp, and its fields go in
            // the JSON body rather than the URL.
            string URL = String.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ZENRAREN_HTTP_API_PATH);

            Dictionary<string, string> ReplyData = null;

            Dictionary<string, string> requestMessage = new Dictionary<string, string>
            {
                { "service", "store.query" },
                { "inst_no", inst_no },
                { "merchant_no", merchant_no },
                { "trace_no", trace_no }
            };

            // Signed order: inst_no, merchant_no, trace_no, then the token. For example, "I1",
            // "M1", "TR1" and "K" hash "I1M1TR1K"; "service" is not signed.
            string orgMessage = inst_no + merchant_no + trace_no + access_token;
            string md5 = MessageDigestAlgorithm5.GetMd5_32(orgMessage);

            requestMessage.Add("sign", md5);

            string requestDataString = JsonHelper.ToJson(requestMessage);

            // Failure handling matches the other posting methods: null when nothing is serialized
            // or parsing throws, and "Fail" with the raw text when the reply is empty or parses to
            // null.
            if (requestDataString != null && requestDataString.Length > 0)
            {
                string responseDataString = "";
                try
                {
                    string strDebugLog = String.Format("调用通知拼接URL:{0}:{1}", URL, requestDataString);
                    LogHelper.WriteDebugLog(typeof(SaoBeiPaymentAPI), strDebugLog);
                    responseDataString = HttpHelper.PostDataGetHtml(URL, requestDataString, true, null, 30);

                    strDebugLog = String.Format("调用通知AD:{0}:{1}:{2}", URL, requestDataString, responseDataString);
                    LogHelper.WriteDebugLog(typeof(SaoBeiPaymentAPI), strDebugLog);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(SaoBeiPaymentAPI), "[EXCEPTION]" + ex.Message, ex);
                }

                try
                {
                    if (responseDataString != null && responseDataString.Length > 0)
                    {
                        ReplyData = JsonHelper.FromJson<Dictionary<string, string>>(responseDataString);
                    }
                    if (ReplyData == null)
                    {
                        ReplyData = new Dictionary<string, string>();
                        ReplyData.Add("code", "Fail");
                        ReplyData.Add("message", responseDataString);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(SaoBeiPaymentAPI), "[EXCEPTION]" + ex.Message, ex);
                }
            }

            return ReplyData;
        }
    }
}
