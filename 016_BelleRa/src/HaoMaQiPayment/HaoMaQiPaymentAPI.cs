/*
 * Sends signed POST requests to a remote payment service for barcode payment, payment status
 * query, refund and QR code creation, returning each reply as a string dictionary. Every method
 * takes the same path: build the URL from the three static parts, make a 32-character nonce, join
 * the fields into a query-style string, sign that string with GetMd5_32 over it plus the app
 * secret, post it, then parse the JSON reply. Transport and parse errors are logged, not thrown. A
 * reply that is empty, or that FromJson turns into null, becomes a dictionary with return_code
 * UNKNOW and the raw text under response.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace BelleRa.HaoMaQiPayment
{
    /// <summary>
    /// Holds no per-call state, so the four methods can be called in any order. Each reads only the
    /// three address fields and its own arguments.
    /// </summary>
    internal class HaoMaQiPaymentAPI
    {
        /// <summary>
        /// Each method joins these as protocol + "://" + address + path + endpoint. For example,
        /// the refund call produces a URL ending in /v1.0/refund.
        /// </summary>
        private static string ZENRAREN_HTTP_API_PROTOCOL;
        private static string ZENRAREN_HTTP_API_ADDRESS;
        private static string ZENRAREN_HTTP_API_PATH;

        /// <summary>
        /// Runs once before the class is first used, so every request URL sees these values already
        /// set. Pointing at another environment means changing these assignments.
        /// </summary>
        static HaoMaQiPaymentAPI()
        {
            //请求协议
            ZENRAREN_HTTP_API_PROTOCOL = "https";
            //请求域名(正式环境)
            ZENRAREN_HTTP_API_ADDRESS = "qr.haomaqi.com";
            //请求路径
            ZENRAREN_HTTP_API_PATH = "/v1.0";
        }

        /// <summary>
        /// 刷卡主扫
        /// </summary>
        /// <param name="appid"></param>
        /// <param name="appsecret"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, string> HaoMaQiBarCodePay(string appid, string appsecret, string terminal_trace, string auth_code, string total_amount, string openid)
        {
            // Endpoint for a payment made with the customer's auth_code.
            string requestUrl = string.Format("{0}://{1}{2}/onlinepay/unionpay/barcode", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ZENRAREN_HTTP_API_PATH);
            // Null is returned only when FromJson throws, because that exception skips the UNKNOW
            // fallback below.
            Dictionary<string, string> result = null;

            // A Guid in its default form is 36 characters, 8-4-4-4-12. Removing the four hyphens
            // leaves 32, so Substring(0, 32) keeps the whole hex string.
            string nonce_str = System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 32);

            // Values are concatenated without any URL escaping, so an argument containing & or =
            // would change how the posted fields split.
            string content = string.Format("appid={0}&auth_code={1}&body={2}&nonce_str={3}&notify_url={4}&outtrace={5}", appid, auth_code, "", "", "", nonce_str);

            // A null or empty openid leaves the field out entirely rather than sending openid with
            // no value. The string that is signed and the string that is posted stay identical in
            // both cases.
            if (!string.IsNullOrEmpty(openid))
            {
                content += string.Format("&openid={0}", openid);
            }
            // mch_user_name is always sent empty, and the caller's total_amount goes out under the
            // name total_fee.
            content += string.Format("&terminal_trace={0}&total_fee={1}&mch_user_name={2}", terminal_trace, total_amount, "");

            // The secret goes only into the digest input, never into the posted data. Example:
            // content ending "...&mch_user_name=" is hashed as "...&mch_user_name=&key=S", and
            // only "&sign=" plus the digest is added to what is sent.
            string sign = QuaviNex.DataAlgorithm.MessageDigestAlgorithm5.GetMd5_32(content + "&key=" + appsecret);

            string param = content + "&sign=" + sign;

            if (param != null && param.Length > 0)
            {
                // Logs the full request, signature included, before it is sent.
                string logdata = string.Format("请求地址：{0};请求数据：{1}", requestUrl, param);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(HaoMaQiPaymentAPI), logdata);

                // Starting empty means a failed post falls through to the UNKNOW fallback with an
                // empty response value.
                string responsedata = "";
                try
                {
                    // A transport exception is caught and logged here, so the method still returns
                    // a dictionary instead of throwing.
                    responsedata = QuaviNex.Core.HttpHelper.PostDataGetHtml(requestUrl, param, false, null, 30);
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(HaoMaQiPaymentAPI), "请求接口异常：" + ex.Message, ex);
                }

                try
                {
                    if (responsedata != null && responsedata.Length > 0)
                    {
                        //结果转换为Dictionary
                        result = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, string>>(responsedata);
                    }

                    // Covers an empty reply and a null parse result. Callers should check
                    // return_code for UNKNOW before relying on other keys.
                    if (result == null)
                    {
                        result = new Dictionary<string, string>();
                        result.Add("return_code", "UNKNOW");
                        result.Add("response", responsedata);
                    }
                }
                catch (Exception ex)
                {
                    // Reached when FromJson throws. The fallback was skipped, so result stays
                    // null.
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(HaoMaQiPaymentAPI), "请求接口异常：" + ex.Message, ex);
                }

                // Pairs the request with the raw reply, which is empty when the post failed.
                logdata = string.Format("请求地址：{0};请求数据：{1};返回数据：{2}", requestUrl, param, responsedata);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(HaoMaQiPaymentAPI), logdata);
            }
            return result;
        }


        /// <summary>
        /// 支付查询
        /// </summary>
        /// <param name="appid"></param>
        /// <param name="appsecret"></param>
        /// <param name="terminal_trace"></param>
        /// <param name="trade_id"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, string> HaoMaQiPayQuery(string appid, string appsecret, string terminal_trace, string trade_id)
        {
            // Status query endpoint. The order is identified by terminal_trace plus trade_id when
            // one is given.
            string requestUrl = string.Format("{0}://{1}{2}/query/qrcodestatus", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ZENRAREN_HTTP_API_PATH);
            Dictionary<string, string> result = null;

            // A fresh value on every call, so two queries for the same order still produce
            // different signed strings.
            string nonce_str = System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 32);

            // With trade_id empty, the digest input is
            // "appid=A&nonce_str=N&terminal_trace=T&mch_user_name=&key=S".
            string content = string.Format("appid={0}&nonce_str={1}&terminal_trace={2}", appid, nonce_str, terminal_trace);
            // An empty trade_id omits the field instead of sending it blank.
            if (!string.IsNullOrEmpty(trade_id))
            {
                content += string.Format("&trade_id={0}", trade_id);
            }

            content += string.Format("&mch_user_name={0}", "");

            string sign = QuaviNex.DataAlgorithm.MessageDigestAlgorithm5.GetMd5_32(content + "&key=" + appsecret);

            string param = content + "&sign=" + sign;

            if (param != null && param.Length > 0)
            {
                string logdata = string.Format("请求地址：{0};请求数据：{1}", requestUrl, param);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(HaoMaQiPaymentAPI), logdata);

                string responsedata = "";
                try
                {
                    // A failure here leaves responsedata empty, which produces the UNKNOW
                    // dictionary below.
                    responsedata = QuaviNex.Core.HttpHelper.PostDataGetHtml(requestUrl, param, false, null, 30);
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(HaoMaQiPaymentAPI), "请求接口异常：" + ex.Message, ex);
                }

                // Same reply handling as the payment call, including a null return when FromJson
                // throws.
                try
                {
                    if (responsedata != null && responsedata.Length > 0)
                    {
                        //结果转换为Dictionary
                        result = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, string>>(responsedata);
                    }

                    if (result == null)
                    {
                        result = new Dictionary<string, string>();
                        result.Add("return_code", "UNKNOW");
                        result.Add("response", responsedata);
                    }
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(HaoMaQiPaymentAPI), "请求接口异常：" + ex.Message, ex);
                }

                // Logs the request together with the reply, or with an empty string after a failed
                // post.
                logdata = string.Format("请求地址：{0};请求数据：{1};返回数据：{2}", requestUrl, param, responsedata);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(HaoMaQiPaymentAPI), logdata);
            }
            return result;
        }

        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="appid"></param>
        /// <param name="appsecret"></param>
        /// <param name="terminal_trace"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, string> HaoMaQiPayRefund(string appid, string appsecret, string terminal_trace, string refund_fee, string trade_id, string out_refund_no, string openid)
        {
            // Refund endpoint.
            string requestUrl = string.Format("{0}://{1}{2}/refund", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ZENRAREN_HTTP_API_PATH);
            Dictionary<string, string> result = null;

            string nonce_str = System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 32);

            string content = string.Format("appid={0}&nonce_str={1}&notify_url={2}&outtrace={3}", appid, "", "", "", nonce_str);
            // openid is included only when non-empty, as in the payment call.
            if (!string.IsNullOrEmpty(openid))
            {
                content += string.Format("&openid={0}", openid);
            }

            // refund_fee is sent exactly as passed; no amount check happens before the request.
            content += string.Format("&out_refund_no={0}&terminal_trace={1}&refund_fee={2}&total_fee={3}&mch_user_name={4}", out_refund_no, terminal_trace, refund_fee, trade_id, "");


            // Signed the same way as the other calls: digest of content plus "&key=" and the
            // secret, with only the digest posted.
            string sign = QuaviNex.DataAlgorithm.MessageDigestAlgorithm5.GetMd5_32(content + "&key=" + appsecret);

            string param = content + "&sign=" + sign;

            if (param != null && param.Length > 0)
            {
                string logdata = string.Format("请求地址：{0};请求数据：{1}", requestUrl, param);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(HaoMaQiPaymentAPI), logdata);

                string responsedata = "";
                try
                {
                    // Post errors are logged and swallowed, leaving responsedata empty.
                    responsedata = QuaviNex.Core.HttpHelper.PostDataGetHtml(requestUrl, param, false, null, 30);
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(HaoMaQiPaymentAPI), "请求接口异常：" + ex.Message, ex);
                }

                try
                {
                    if (responsedata != null && responsedata.Length > 0)
                    {
                        //结果转换为Dictionary
                        result = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, string>>(responsedata);
                    }

                    // An empty or null-parsed reply yields return_code UNKNOW, with the raw text
                    // under response.
                    if (result == null)
                    {
                        result = new Dictionary<string, string>();
                        result.Add("return_code", "UNKNOW");
                        result.Add("response", responsedata);
                    }
                }
                catch (Exception ex)
                {
                    // If FromJson throws, this method returns null.
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(HaoMaQiPaymentAPI), "请求接口异常：" + ex.Message, ex);
                }

                logdata = string.Format("请求地址：{0};请求数据：{1};返回数据：{2}", requestUrl, param, responsedata);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(HaoMaQiPaymentAPI), logdata);
            }
            return result;
        }


        /// <summary>
        /// 获取二维码
        /// </summary>
        /// <param name="appid"></param>
        /// <param name="appsecret"></param>
        /// <param name="terminal_trace"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, string> HaoMaQiNativePayGetQRCode(string appid, string appsecret, string terminal_trace, string total_fee, string return_url, string openid)
        {
            // Endpoint that requests a payment QR code.
            string requestUrl = string.Format("{0}://{1}{2}/onlineqrpay/unionpay/scancode", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ZENRAREN_HTTP_API_PATH);

            // The caller's return_url argument is overwritten before use, so whatever is passed in
            // never reaches the request.
            return_url = "https://domain.com/path/callback";//这里涉及安全 不能返回其他域名地址
            Dictionary<string, string> result = null;

            string nonce_str = System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 32);
            string content = string.Format("appid={0}&nonce_str={1}&notify_url={2}&outtrace={3}", appid, "", "", "", nonce_str);
            if (!string.IsNullOrEmpty(openid))
            {
                content += string.Format("&openid={0}", openid);
            }

            // The fixed return_url is part of the signed content, so the sign covers it.
            content += string.Format("&terminal_trace={0}&return_url={1}&total_fee={2}&mch_user_name={3}", terminal_trace, return_url, total_fee, "");

            string sign = QuaviNex.DataAlgorithm.MessageDigestAlgorithm5.GetMd5_32(content + "&key=" + appsecret);

            string param = content + "&sign=" + sign;

            if (param != null && param.Length > 0)
            {
                string logdata = string.Format("请求地址：{0};请求数据：{1}", requestUrl, param);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(HaoMaQiPaymentAPI), logdata);

                string responsedata = "";
                try
                {
                    // Post errors are logged here and do not propagate to the caller.
                    responsedata = QuaviNex.Core.HttpHelper.PostDataGetHtml(requestUrl, param, false, null, 30);
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(HaoMaQiPaymentAPI), "请求接口异常：" + ex.Message, ex);
                }

                try
                {
                    if (responsedata != null && responsedata.Length > 0)
                    {
                        //结果转换为Dictionary
                        result = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, string>>(responsedata);
                    }

                    // An empty reply, for example after a failed post, gives return_code UNKNOW
                    // with response set to the empty string.
                    if (result == null)
                    {
                        result = new Dictionary<string, string>();
                        result.Add("return_code", "UNKNOW");
                        result.Add("response", responsedata);
                    }
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(HaoMaQiPaymentAPI), "请求接口异常：" + ex.Message, ex);
                }

                // Unlike the other three methods, this closing log records only the URL, leaving
                // out the request and the reply.
                logdata = string.Format("请求地址：{0}", requestUrl);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(HaoMaQiPaymentAPI), logdata);
            }
            // Returns the parsed reply or the UNKNOW fallback, or null when FromJson threw.
            return result;
        }
    }
}
