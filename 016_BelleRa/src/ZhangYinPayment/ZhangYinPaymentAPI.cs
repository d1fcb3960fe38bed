/*
 * Wraps five HTTPS payment endpoints (pay submit, pay query, scan_user, refund, refund query)
 * behind static methods that each return a deserialized result object. Every method follows the
 * same pipeline: build a string dictionary of request fields, sign it with getSign using the
 * caller's access_token, add the signature as "sign", serialize to JSON, POST it, log the request
 * and response, then parse the reply. The protocol, host and app code come from static fields set
 * once in the static constructor and shared by all calls. Callers must be ready for a null result
 * as well as a fallback object whose errorDesc holds the raw reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using BelleRa.Model.ZhangYin;

namespace BelleRa.ZhangYinPayment
{
    /// <summary>
    /// Stateless apart from the three static fields, so its methods can be called in any order and
    /// need no instance.
    /// </summary>
    internal class ZhangYinPaymentAPI
    {
        #region 字段
        /// <summary>
        /// Scheme and host are joined as "{protocol}://{host}/openapi/pay/..." by every method, so
        /// changing either redirects all five endpoints at once.
        /// </summary>
        private static string ZENRAREN_HTTP_API_PROTOCOL;
        private static string ZENRAREN_HTTP_API_ADDRESS;
        /// <summary>
        /// Sent as app_code in every request and therefore always part of the signed string.
        /// </summary>
        private static string m_appCode;
        #endregion
        #region 构造方法
        /// <summary>
        /// Runs once before the first static member is used, so every method sees these values
        /// already assigned.
        /// </summary>
        static ZhangYinPaymentAPI()
        {
            ZENRAREN_HTTP_API_PROTOCOL = "https";
            ZENRAREN_HTTP_API_ADDRESS = "payment-test.example";
            m_appCode = "YOUR_APP_CODE";
        }
        #endregion

        /// <summary>
        /// 条码支付
        /// 付款方扫描商户展示的二维码对订单进行付款
        /// </summary>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static ZYBarCodePayReturnInfo ZhangYinBarCodePay(
            string merchant_no, string terminal_id, string access_token,
            string terminal_trace, string auth_no, string total_fee)
        {
            // Submits a payment against auth_no; the reply is parsed as ZYBarCodePayReturnInfo.
            string url = string.Format("{0}://{1}/openapi/pay/submit", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);
            ZYBarCodePayReturnInfo zyBarCodePayReturnInfo = null;
            Dictionary<string, string> dt = new Dictionary<string, string>();
            Random ran = new Random();
            // Random.Next(1000, 9999) has an exclusive upper bound, so nonce_str is a four-digit
            // value from 1000 to 9998.
            int RandKey = ran.Next(1000, 9999);
            // This endpoint and scan_user take a millisecond timestamp, while query, refund and
            // refund query send "yyyy-MM-dd HH:mm:ss" in the same timespan field.
            string timespan = QuaviNex.Common.ToolsFunction.timeToTimeStampForMilliseconds(DateTime.Now);
            dt.Add("app_code", m_appCode);
            dt.Add("auth_no", auth_no);
            dt.Add("terminal_trace", terminal_trace);
            dt.Add("total_fee", total_fee);
            dt.Add("default_bank_type", "BANK");
            dt.Add("merchant_no", merchant_no);
            dt.Add("terminal_id", terminal_id);
            dt.Add("nonce_str", RandKey.ToString());
            dt.Add("timespan", timespan);
            // The signature must be computed before "sign" is added, so the sign field itself is
            // never part of the signed string; moving this below the next line would change the
            // hash.
            string sign = getSign(dt, access_token);
            dt.Add("sign", sign);
            // The body is the whole dictionary, sign included, serialized as a flat JSON object.
            string postDataStr = QuaviNex.Common.JsonHelper.ToJson(dt);
            // If serialization yields null or empty, no request is sent and the method returns
            // null.
            if (postDataStr != null && postDataStr.Length > 0)
            {
                // Starts as empty, so when the POST throws the parse step below still runs with ""
                // instead of null.
                string result = "";
                try
                {
                    string logMsg = string.Format("张银支付-条码支付-请求地址：{0}\r\n请求体：{1}", url, postDataStr);
                    QuaviNex.Log.LogHelper.WriteDebugLog(MethodInfo.GetCurrentMethod().DeclaringType, logMsg);
                    // The network call sits in its own try so that a transport failure is only
                    // logged and does not stop the fallback object from being built.
                    result = QuaviNex.Core.HttpHelper.PostDataGetHtml(url, postDataStr, true);
                    logMsg = string.Format("张银支付-条码支付-请求地址：{0}\r\n请求体：{1}\r\n返回结果：{2}", url, postDataStr, result);
                    QuaviNex.Log.LogHelper.WriteDebugLog(MethodInfo.GetCurrentMethod().DeclaringType, logMsg);
                }
                catch (Exception e)
                {
                    // Swallowed on purpose: control falls through to parsing with result still "".
                    QuaviNex.Log.LogHelper.WriteErrorLog(MethodInfo.GetCurrentMethod().DeclaringType, "异常：" + e.Message, e);
                }
                try
                {
                    // Only null is excluded here, so an empty reply is still handed to FromJson;
                    // the query methods skip empty replies instead.
                    if (result != null)
                    {
                        zyBarCodePayReturnInfo = QuaviNex.Common.JsonHelper.FromJson<ZYBarCodePayReturnInfo>(result);
                    }
                    // Covers a reply that parsed to null: the caller gets resultCode "N" and the
                    // raw reply text in errorDesc rather than null.
                    if (zyBarCodePayReturnInfo == null)
                    {
                        zyBarCodePayReturnInfo = new ZYBarCodePayReturnInfo();
                        zyBarCodePayReturnInfo.resultCode = "N";
                        zyBarCodePayReturnInfo.errorDesc = result;
                    }
                }
                catch (Exception e)
                {
                    // A parse exception returns null, not the fallback, so callers must check for
                    // null as well as resultCode "N".
                    QuaviNex.Log.LogHelper.WriteErrorLog(MethodInfo.GetCurrentMethod().DeclaringType, "异常：" + e.Message, e);
                    zyBarCodePayReturnInfo = null;
                }
            }
            // Three outcomes are possible: the parsed reply, the "N" fallback, or null when the
            // body was empty or parsing threw.
            return zyBarCodePayReturnInfo;

        }

        /// <summary>
        /// 查询
        /// 此产品支持扫码支付、授权支付的订单查询操作
        /// </summary>
        /// <param name="merchant_no"></param>
        /// <param name="access_token"></param>
        /// <param name="out_order_no">['订单号']</param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static ZYPayQueryReturnInfo ZhangYinPayQuery(string merchant_no, string access_token, string out_order_no)
        {
            // Looks up an order by its terminal_trace; out_order_no is sent under that key.
            string url = string.Format("{0}://{1}/openapi/pay/query", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);
            ZYPayQueryReturnInfo zyPayQueryReturnInfo = null;
            Dictionary<string, string> dt = new Dictionary<string, string>();
            // Local wall-clock time as text, not a numeric timestamp; a different format changes
            // the signed string.
            string timeStamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            dt.Add("app_code", m_appCode);
            dt.Add("timespan", timeStamp);
            dt.Add("merchant_no", merchant_no);
            dt.Add("terminal_trace", out_order_no);
            // Four fields are signed; with an empty out_order_no, terminal_trace is dropped from
            // the sign string by getParamSrc but is still sent in the JSON body.
            string sign = getSign(dt, access_token);
            dt.Add("sign", sign);
            string postDataStr = QuaviNex.Common.JsonHelper.ToJson(dt);
            if (postDataStr != null && postDataStr.Length > 0)
            {
                string result = "";
                try
                {
                    string logMsg = string.Format("张银支付-订单查询-请求地址：{0}\r\n请求体：{1}", url, postDataStr);
                    QuaviNex.Log.LogHelper.WriteDebugLog(MethodInfo.GetCurrentMethod().DeclaringType, logMsg);
                    result = QuaviNex.Core.HttpHelper.PostDataGetHtml(url, postDataStr, true);
                    logMsg = string.Format("张银支付-订单查询-请求地址：{0}\r\n请求体：{1}\r\n返回结果：{2}", url, postDataStr, result);
                    QuaviNex.Log.LogHelper.WriteDebugLog(MethodInfo.GetCurrentMethod().DeclaringType, logMsg);
                }
                catch (Exception e)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(MethodInfo.GetCurrentMethod().DeclaringType, "异常：" + e.Message, e);
                }
                try
                {
                    // An empty reply, including the "" left after a failed POST, is not parsed and
                    // goes straight to the fallback.
                    if (result != null && result.Length > 0)
                    {
                        zyPayQueryReturnInfo = QuaviNex.Common.JsonHelper.FromJson<ZYPayQueryReturnInfo>(result);
                    }
                    if (zyPayQueryReturnInfo == null)
                    {
                        zyPayQueryReturnInfo = new ZYPayQueryReturnInfo();
                        // Unlike the pay, scan_user and refund methods, the fallback leaves
                        // resultCode null, so callers telling failure apart must test for null
                        // here, not "N".
                        zyPayQueryReturnInfo.resultCode = null;
                        zyPayQueryReturnInfo.errorDesc = result;
                    }

                }
                catch (Exception e)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(MethodInfo.GetCurrentMethod().DeclaringType, "异常：" + e.Message, e);
                    // As in the other methods, a parse exception yields null instead of the
                    // fallback object.
                    zyPayQueryReturnInfo = null;
                }
            }
            return zyPayQueryReturnInfo;

        }

        /// <summary>
        /// 调取二维码
        /// 生成支付订单,并返回支付二维码
        /// </summary>
        /// <param name="merchant_no"></param>
        /// <param name="terminal_id"></param>
        /// <param name="access_token"></param>
        /// <param name="terminal_trace"></param>
        /// <param name="total_fee"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static ZYUserScanQRCodeReturnInfo ZhangYinUserScanQRCodeToPay(string merchant_no, string terminal_id, string access_token, string terminal_trace, string total_fee)
        {
            // Creates an order at scan_user with no auth_no or nonce_str, so only six fields go
            // into the signature.
            string url = string.Format("{0}://{1}/openapi/pay/scan_user", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);
            ZYUserScanQRCodeReturnInfo zyUserScanQRCodeReturnInfo = null;
            Dictionary<string, string> dt = new Dictionary<string, string>();
            // Same millisecond timestamp helper as the barcode pay call.
            string timespan = QuaviNex.Common.ToolsFunction.timeToTimeStampForMilliseconds(DateTime.Now);
            dt.Add("app_code", m_appCode);
            dt.Add("merchant_no", merchant_no);
            dt.Add("terminal_id", terminal_id);
            dt.Add("total_fee", total_fee);
            dt.Add("terminal_trace", terminal_trace);
            dt.Add("timespan", timespan);
            // Keys are sorted inside getParamSrc, so the order of the Add calls above does not
            // affect the signature.
            string sign = getSign(dt, access_token);
            dt.Add("sign", sign);
            string postDataStr = QuaviNex.Common.JsonHelper.ToJson(dt);
            if (postDataStr != null && postDataStr.Length > 0)
            {
                string result = "";
                try
                {
                    string logMsg = string.Format("张银支付-条码支付-请求地址：{0}\r\n请求体：{1}", url, postDataStr);
                    QuaviNex.Log.LogHelper.WriteDebugLog(MethodInfo.GetCurrentMethod().DeclaringType, logMsg);
                    result = QuaviNex.Core.HttpHelper.PostDataGetHtml(url, postDataStr, true);
                    logMsg = string.Format("张银支付-条码支付-请求地址：{0}\r\n请求体：{1}\r\n返回结果：{2}", url, postDataStr, result);
                    QuaviNex.Log.LogHelper.WriteDebugLog(MethodInfo.GetCurrentMethod().DeclaringType, logMsg);
                }
                catch (Exception e)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(MethodInfo.GetCurrentMethod().DeclaringType, "异常：" + e.Message, e);
                }
                try
                {
                    // Same parsing rule as the barcode pay method: null is skipped but an empty
                    // reply still reaches FromJson.
                    if (result != null)
                    {
                        zyUserScanQRCodeReturnInfo = QuaviNex.Common.JsonHelper.FromJson<ZYUserScanQRCodeReturnInfo>(result);
                    }
                    // A reply that parsed to null becomes resultCode "N" with the raw text in
                    // errorDesc.
                    if (zyUserScanQRCodeReturnInfo == null)
                    {
                        zyUserScanQRCodeReturnInfo = new ZYUserScanQRCodeReturnInfo();
                        zyUserScanQRCodeReturnInfo.resultCode = "N";
                        zyUserScanQRCodeReturnInfo.errorDesc = result;
                    }
                }
                catch (Exception e)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(MethodInfo.GetCurrentMethod().DeclaringType, "异常：" + e.Message, e);
                    // Null return on a parse exception, matching the other methods.
                    zyUserScanQRCodeReturnInfo = null;
                }
            }
            return zyUserScanQRCodeReturnInfo;

        }

        /// <summary>
        /// 退款
        /// 需对此次支付订单进行退款操作
        /// <param name="merchant_no"></param>
        /// <param name="access_token"></param>
        /// <param name="out_order_no">['订单号']</param>
        /// </summary>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static ZYPayRefundReturnInfo ZhangYinPayRefund(
            string merchant_no, string terminal_id, string access_token,
            string terminal_trace, string out_order_no, string total_fee)
        {
            // Refunds an existing order identified by out_order_no; the reply uses
            // ZYPayRefundReturnInfo, shared with the refund query.
            string url = string.Format("{0}://{1}/openapi/pay/refund", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);
            ZYPayRefundReturnInfo zyPayRefundReturnInfo = null;
            Dictionary<string, string> dt = new Dictionary<string, string>();
            // Text date-time format, the same one the query calls use.
            string timeStamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            dt.Add("app_code", m_appCode);
            dt.Add("timespan", timeStamp);
            // The terminal_trace parameter is sent as refund_trace, which ZhangYinPayRefundQuery
            // later uses to look the refund up.
            dt.Add("refund_trace", terminal_trace);
            dt.Add("out_order_no", out_order_no);
            // The total_fee argument is sent as refund_fee, so callers pass the amount to refund,
            // not the order total.
            dt.Add("refund_fee", total_fee);
            dt.Add("merchant_no", merchant_no);
            dt.Add("terminal_id", terminal_id);
            string sign = getSign(dt, access_token);
            dt.Add("sign", sign);
            string postDataStr = QuaviNex.Common.JsonHelper.ToJson(dt);
            if (postDataStr != null && postDataStr.Length > 0)
            {
                string result = "";
                try
                {
                    string logMsg = string.Format("张银支付-退款-请求地址：{0}\r\n请求体：{1}", url, postDataStr);
                    QuaviNex.Log.LogHelper.WriteDebugLog(MethodInfo.GetCurrentMethod().DeclaringType, logMsg);
                    result = QuaviNex.Core.HttpHelper.PostDataGetHtml(url, postDataStr, true);
                    logMsg = string.Format("张银支付-退款-请求地址：{0}\r\n请求体：{1}\r\n返回结果：{2}", url, postDataStr, result);
                    QuaviNex.Log.LogHelper.WriteDebugLog(MethodInfo.GetCurrentMethod().DeclaringType, logMsg);
                }
                catch (Exception e)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(MethodInfo.GetCurrentMethod().DeclaringType, "异常：" + e.Message, e);
                }
                try
                {
                    // Empty replies skip parsing here, as in the query methods, but the fallback
                    // below still uses resultCode "N".
                    if (result != null && result.Length > 0)
                    {
                        zyPayRefundReturnInfo = QuaviNex.Common.JsonHelper.FromJson<ZYPayRefundReturnInfo>(result);
                    }
                    if (zyPayRefundReturnInfo == null)
                    {
                        // Fallback for an empty or null-parsing reply: resultCode "N", with the
                        // raw reply kept in errorDesc for diagnosis.
                        zyPayRefundReturnInfo = new ZYPayRefundReturnInfo();
                        zyPayRefundReturnInfo.resultCode = "N";
                        zyPayRefundReturnInfo.errorDesc = result;
                    }
                }
                catch (Exception e)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(MethodInfo.GetCurrentMethod().DeclaringType, "异常：" + e.Message, e);
                    zyPayRefundReturnInfo = null;
                }
            }
            return zyPayRefundReturnInfo;

        }

        /// <summary>
        /// 查询退款订单
        /// </summary>
        /// <param name="merchant_no"></param>
        /// <param name="access_token"></param>
        /// <param name="terminal_trace"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static ZYPayRefundReturnInfo ZhangYinPayRefundQuery(string merchant_no, string access_token, string terminal_trace)
        {
            // Looks up a refund by the refund_trace sent with the earlier refund request.
            string url = string.Format("{0}://{1}/openapi/pay/refund_query", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);
            ZYPayRefundReturnInfo zyPayRefundReturnInfo = null;
            Dictionary<string, string> dt = new Dictionary<string, string>();
            // Same text format as the refund call that created the trace.
            string timeStamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            dt.Add("app_code", m_appCode);
            dt.Add("timespan", timeStamp);
            // Must match the refund_trace value given to ZhangYinPayRefund for the same refund.
            dt.Add("refund_trace", terminal_trace);
            dt.Add("merchant_no", merchant_no);
            string sign = getSign(dt, access_token);
            dt.Add("sign", sign);
            string postDataStr = QuaviNex.Common.JsonHelper.ToJson(dt);
            if (postDataStr != null && postDataStr.Length > 0)
            {
                string result = "";
                try
                {
                    string logMsg = string.Format("张银支付-订单查询-请求地址：{0}\r\n请求体：{1}", url, postDataStr);
                    QuaviNex.Log.LogHelper.WriteDebugLog(MethodInfo.GetCurrentMethod().DeclaringType, logMsg);
                    result = QuaviNex.Core.HttpHelper.PostDataGetHtml(url, postDataStr, true);
                    logMsg = string.Format("张银支付-订单查询-请求地址：{0}\r\n请求体：{1}\r\n返回结果：{2}", url, postDataStr, result);
                    QuaviNex.Log.LogHelper.WriteDebugLog(MethodInfo.GetCurrentMethod().DeclaringType, logMsg);
                }
                catch (Exception e)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(MethodInfo.GetCurrentMethod().DeclaringType, "异常：" + e.Message, e);
                }
                try
                {
                    // Empty replies, including the "" left after a failed POST, bypass FromJson.
                    if (result != null && result.Length > 0)
                    {
                        zyPayRefundReturnInfo = QuaviNex.Common.JsonHelper.FromJson<ZYPayRefundReturnInfo>(result);
                    }
                    if (zyPayRefundReturnInfo == null)
                    {
                        zyPayRefundReturnInfo = new ZYPayRefundReturnInfo();
                        // As in ZhangYinPayQuery, this fallback leaves resultCode null rather than
                        // "N".
                        zyPayRefundReturnInfo.resultCode = null;
                        zyPayRefundReturnInfo.errorDesc = result;
                    }

                }
                catch (Exception e)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(MethodInfo.GetCurrentMethod().DeclaringType, "异常：" + e.Message, e);
                    zyPayRefundReturnInfo = null;
                }
            }
            return zyPayRefundReturnInfo;
        }
        #region 签名及字典排序
        /// <summary>
        /// NoInlining keeps MethodInfo.GetCurrentMethod() reporting this method, so the logged
        /// declaring type is this class rather than an inlining caller.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static string getSign(Dictionary<string, string> dictionary, string key)
        {
            // Builds the sorted "k=v&k=v" string without the key; example: {merchant_no=M1,
            // app_code=A} gives "app_code=A&merchant_no=M1".
            string sPara = getParamSrc(dictionary);
            // The key is appended directly with no separator, e.g. "app_code=A&merchant_no=M1"
            // plus key "K" becomes "app_code=A&merchant_no=M1K".
            string srcStr = sPara + key;
            QuaviNex.Log.LogHelper.WriteDebugLog(MethodInfo.GetCurrentMethod().DeclaringType, "签名原串：" + sPara);
            // The 32-character MD5 hex digest is upper-cased, so the sent sign is always
            // upper-case hex.
            sPara = QuaviNex.DataAlgorithm.MessageDigestAlgorithm5.GetMd5_32(srcStr).ToUpper();
            QuaviNex.Log.LogHelper.WriteDebugLog(MethodInfo.GetCurrentMethod().DeclaringType, "签名结果：" + sPara);
            return sPara;
        }
        /// <summary>
        /// Public, so other code can rebuild the same canonical string to check a signature.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string getParamSrc(Dictionary<string, string> dictionary)
        {
            // Orders pairs by key with the default string comparer, which is culture-sensitive
            // rather than ordinal, so the order of underscored keys follows the current culture's
            // rules.
            var sortedDic = from objDic in dictionary orderby objDic.Key ascending select objDic;

            StringBuilder prestr = new StringBuilder();
            foreach (var objDic in sortedDic)
            {
                string k = objDic.Key;
                object v = objDic.Value;
                // Pairs with null or empty values are left out of the signed string entirely,
                // though they stay in the dictionary and the request body.
                if (!string.IsNullOrEmpty(objDic.Value))
                {
                    prestr.Append(k + "=" + v + "&");
                }

            }
            // Drops the trailing "&"; app_code is always present and non-empty from the static
            // constructor, so at least one pair is appended and the builder here is never empty,
            // since Substring(0, -1) would throw.
            return prestr.ToString().Substring(0, prestr.ToString().Length - 1);
        }
        #endregion


    }
}
