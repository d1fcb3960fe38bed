/*
 * Builds signed JSON requests for a payment gateway and posts them over HTTP: bar-code payment,
 * QR-code native payment, order query, refund and terminal sign-in. Each public static method
 * follows the same path. It takes a local timestamp once and fills a request dictionary. It
 * appends an MD5 signature made from chosen field values in a method-specific order, then "&" and
 * the access token. It serializes the dictionary to JSON, posts it, and parses the JSON reply into
 * a string dictionary. The three static URL parts are the only shared state; every method joins
 * them with its own endpoint code, so they must hold their values before any call.
 */
namespace BelleRa.AnHuiNongJinPay
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using QuaviNex.Common;
    using QuaviNex.Core;
    using QuaviNex.DataAlgorithm;
    using QuaviNex.Log;

    internal class AHNongJinPaymentAPI
    {
        /// <summary>
        /// Scheme part of the base URL. It is joined directly with the address and path, with no
        /// separator added, so any "://" or "/" must already be inside these strings.
        /// </summary>
        private static string ZENRAREN_HTTP_API_PROTOCOL;
        private static string ZENRAREN_HTTP_API_ADDRESS;
        private static string ZENRAREN_HTTP_API_PATH;

        /// <summary>
        /// Sends a bar-code payment, with auth_no sent as auth_code and trace_no sent as
        /// out_trade_no. Returns null when serialization yields nothing; otherwise it returns the
        /// parsed reply or a fallback whose status is EXCEPTION.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, string> AHNongJinBarCodePay(string batch_no, string trace_no, string merchant_no, string terminal_id, string access_token, string terminal_trace, string auth_no, string total_fee)
        {
            string siteUrl = ((ZENRAREN_HTTP_API_PROTOCOL + ZENRAREN_HTTP_API_ADDRESS) + ZENRAREN_HTTP_API_PATH) + "NH25";
            Dictionary<string, string> dictionary = null;
            Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
            // Read once so that the businessTime field and the signed string carry the same
            // 14-digit local time. Reading the clock twice could make them differ across a second
            // boundary.
            string terminalTime = DateTime.Now.ToString("yyyyMMddHHmmss");
            dictionary2.Add("batch_no", batch_no);
            dictionary2.Add("merchant_no", merchant_no);
            dictionary2.Add("terminal_no", terminal_id);
            dictionary2.Add("out_trade_no", trace_no);
            dictionary2.Add("terminal_trace", terminal_trace);
            dictionary2.Add("auth_code", auth_no);
            dictionary2.Add("amount", total_fee);
            dictionary2.Add("businessTime", terminalTime);
            // The signed string is the eight values joined with no separator, in an order unlike
            // the body's key order, followed by "&" and the token. For example, batch "B",
            // merchant "M", time t, trace "T", auth "A", terminal "N", trace_no "O" and fee "1"
            // with token "K" give "BMtTANO1&K". Changing the order or any value changes the hash.
            string sign = MessageDigestAlgorithm5.GetMd5_32(string.Format("{0}{1}{2}{3}{4}{5}{6}{7}", new object[] { batch_no, merchant_no, terminalTime, terminal_trace, auth_no, terminal_id, trace_no, total_fee }) + "&" + access_token);
            dictionary2.Add("sign", sign);
            string jSON = JsonHelper.ToJson(dictionary2);
            // Everything below runs only when serialization produced text. Otherwise null is
            // returned and no request is sent.
            if ((jSON != null) && (jSON.Length > 0))
            {
                string logText = string.Format("Address:{0},Post:{1}", siteUrl, jSON);
                LogHelper.WriteDebugLog(typeof(AHNongJinPaymentAPI), logText);
                string response = null;
                try
                {
                    // A transport exception is logged and leaves response null. The next block
                    // then turns that null into the EXCEPTION fallback.
                    response = HttpHelper.PostDataGetHtml(siteUrl, jSON, true, null, 30);
                }
                catch (Exception exception)
                {
                    LogHelper.WriteErrorLog(typeof(AHNongJinPaymentAPI), "Error:" + exception.Message, exception);
                }
                try
                {
                    if ((response != null) && (response.Length > 0))
                    {
                        dictionary = JsonHelper.FromJson<Dictionary<string, string>>(response);
                    }
                    // Covers both an empty reply and a reply that deserializes to null. Callers
                    // get status EXCEPTION, with the raw reply (possibly null) as the message,
                    // instead of null.
                    if (dictionary == null)
                    {
                        dictionary = new Dictionary<string, string>();
                        dictionary.Add("status", "EXCEPTION");
                        dictionary.Add("message", response);
                    }
                }
                catch (Exception exception2)
                {
                    LogHelper.WriteErrorLog(typeof(AHNongJinPaymentAPI), "Error:" + exception2.Message, exception2);
                    // A reply that is not valid JSON for a string map also yields the EXCEPTION
                    // fallback, with the raw text kept in message.
                    dictionary = new Dictionary<string, string> { { "status", "EXCEPTION" }, { "message", response } };
                }
                // The second debug entry repeats the request next to the reply, so a single log
                // entry pairs them.
                logText = string.Format("Address:{0},Post:{1}\r\nResponse:{2}", siteUrl, jSON, response);
                LogHelper.WriteDebugLog(typeof(AHNongJinPaymentAPI), logText);
            }
            return dictionary;
        }

        /// <summary>
        /// Requests a QR code for native payment. It matches the bar-code call except that there is
        /// no auth code, so both the body and the signature carry seven values.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, string> AHNongJinNativePayGetQRCode(string batch_no, string trace_no, string merchant_no, string terminal_id, string access_token, string terminal_trace, string total_fee)
        {
            string siteUrl = ((ZENRAREN_HTTP_API_PROTOCOL + ZENRAREN_HTTP_API_ADDRESS) + ZENRAREN_HTTP_API_PATH) + "NS52";
            Dictionary<string, string> dictionary = null;
            Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
            // Shared by businessTime and the signature, for the same reason as in the bar-code
            // call.
            string terminalTime = DateTime.Now.ToString("yyyyMMddHHmmss");
            dictionary2.Add("batch_no", batch_no);
            dictionary2.Add("merchant_no", merchant_no);
            dictionary2.Add("terminal_trace", terminal_trace);
            dictionary2.Add("terminal_no", terminal_id);
            dictionary2.Add("out_trade_no", trace_no);
            dictionary2.Add("businessTime", terminalTime);
            dictionary2.Add("amount", total_fee);
            // Signed order is batch, merchant, time, trace, terminal, trace_no, fee, then "&" and
            // the token. Compared with the bar-code call, terminal_id moves up to replace auth_no.
            string sign = MessageDigestAlgorithm5.GetMd5_32(string.Format("{0}{1}{2}{3}{4}{5}{6}", new object[] { batch_no, merchant_no, terminalTime, terminal_trace, terminal_id, trace_no, total_fee }) + "&" + access_token);
            dictionary2.Add("sign", sign);
            string jSON = JsonHelper.ToJson(dictionary2);
            if ((jSON != null) && (jSON.Length > 0))
            {
                string logText = string.Format("Address:{0},Post:{1}", siteUrl, jSON);
                LogHelper.WriteDebugLog(typeof(AHNongJinPaymentAPI), logText);
                string response = null;
                try
                {
                    response = HttpHelper.PostDataGetHtml(siteUrl, jSON, true, null, 30);
                }
                catch (Exception exception)
                {
                    LogHelper.WriteErrorLog(typeof(AHNongJinPaymentAPI), "Error:" + exception.Message, exception);
                }
                try
                {
                    if ((response != null) && (response.Length > 0))
                    {
                        dictionary = JsonHelper.FromJson<Dictionary<string, string>>(response);
                    }
                    if (dictionary == null)
                    {
                        dictionary = new Dictionary<string, string>();
                        dictionary.Add("status", "EXCEPTION");
                        dictionary.Add("message", response);
                    }
                }
                catch (Exception exception2)
                {
                    LogHelper.WriteErrorLog(typeof(AHNongJinPaymentAPI), "Error:" + exception2.Message, exception2);
                }
                // This closing log entry records only the address and the reply, not the posted
                // JSON.
                logText = string.Format("Address:{0}\r\nResponse:{1}", siteUrl, response);
                LogHelper.WriteDebugLog(typeof(AHNongJinPaymentAPI), logText);
            }
            return dictionary;
        }

        /// <summary>
        /// Looks up an earlier order. isBarCodePay selects one of two endpoint codes and defaults
        /// to the first. The out_trade_no parameter is sent as refer_orderId, while trace_no fills
        /// the body's out_trade_no key, so the parameter and field names do not line up.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, string> AHNongJinPayQuery(string batch_no, string trace_no, string merchant_no, string terminal_id, string access_token, string terminal_trace, string out_trade_no, bool isBarCodePay = true)
        {
            string siteUrl = ((ZENRAREN_HTTP_API_PROTOCOL + ZENRAREN_HTTP_API_ADDRESS) + ZENRAREN_HTTP_API_PATH) + "NS50";
            // Both URLs share the same base; only the trailing endpoint code differs.
            if (!isBarCodePay)
            {
                siteUrl = ((ZENRAREN_HTTP_API_PROTOCOL + ZENRAREN_HTTP_API_ADDRESS) + ZENRAREN_HTTP_API_PATH) + "NH05";
            }
            Dictionary<string, string> dictionary = null;
            Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
            string terminalTime = DateTime.Now.ToString("yyyyMMddHHmmss");
            dictionary2.Add("batch_no", batch_no);
            dictionary2.Add("merchant_no", merchant_no);
            dictionary2.Add("terminal_no", terminal_id);
            dictionary2.Add("out_trade_no", trace_no);
            dictionary2.Add("terminal_trace", terminal_trace);
            dictionary2.Add("refer_orderId", out_trade_no);
            dictionary2.Add("businessTime", terminalTime);
            // The referenced order number is signed second, right after batch_no, even though it
            // is added to the body after terminal_trace. The order is batch, referenced order,
            // merchant, time, trace, terminal, trace_no.
            string sign = MessageDigestAlgorithm5.GetMd5_32(string.Format("{0}{1}{2}{3}{4}{5}{6}", new object[] { batch_no, out_trade_no, merchant_no, terminalTime, terminal_trace, terminal_id, trace_no }) + "&" + access_token);
            dictionary2.Add("sign", sign);
            string jSON = JsonHelper.ToJson(dictionary2);
            if ((jSON != null) && (jSON.Length > 0))
            {
                string logText = string.Format("Address:{0},Post:{1}", siteUrl, jSON);
                LogHelper.WriteDebugLog(typeof(AHNongJinPaymentAPI), logText);
                string response = null;
                try
                {
                    response = HttpHelper.PostDataGetHtml(siteUrl, jSON, true, null, 30);
                }
                catch (Exception exception)
                {
                    LogHelper.WriteErrorLog(typeof(AHNongJinPaymentAPI), "Error:" + exception.Message, exception);
                }
                try
                {
                    if ((response != null) && (response.Length > 0))
                    {
                        dictionary = JsonHelper.FromJson<Dictionary<string, string>>(response);
                    }
                    if (dictionary == null)
                    {
                        dictionary = new Dictionary<string, string>();
                        dictionary.Add("status", "EXCEPTION");
                        dictionary.Add("message", response);
                    }
                }
                catch (Exception exception2)
                {
                    LogHelper.WriteErrorLog(typeof(AHNongJinPaymentAPI), "Error:" + exception2.Message, exception2);
                }
                logText = string.Format("Address:{0},Post:{1}\r\nResponse:{2}", siteUrl, jSON, response);
                LogHelper.WriteDebugLog(typeof(AHNongJinPaymentAPI), logText);
            }
            return dictionary;
        }

        /// <summary>
        /// Requests a refund of refund_fee against the order passed as out_trade_no, which is sent
        /// as refer_orderId; trace_no goes into the body's out_trade_no key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, string> AHNongJinPayRefund(string batch_no, string trace_no, string merchant_no, string terminal_id, string access_token, string terminal_trace, string refund_fee, string out_trade_no)
        {
            string siteUrl = ((ZENRAREN_HTTP_API_PROTOCOL + ZENRAREN_HTTP_API_ADDRESS) + ZENRAREN_HTTP_API_PATH) + "NS51";
            Dictionary<string, string> dictionary = null;
            Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
            string terminalTime = DateTime.Now.ToString("yyyyMMddHHmmss");
            dictionary2.Add("batch_no", batch_no);
            dictionary2.Add("merchant_no", merchant_no);
            dictionary2.Add("terminal_trace", terminal_trace);
            dictionary2.Add("terminal_no", terminal_id);
            dictionary2.Add("out_trade_no", trace_no);
            dictionary2.Add("businessTime", terminalTime);
            dictionary2.Add("refund_fee", refund_fee);
            dictionary2.Add("refer_orderId", out_trade_no);
            // Signed order is batch, referenced order, trace, merchant, time, refund fee,
            // terminal, trace_no, then "&" and the token. This differs from the query and payment
            // orders, so the method's body cannot be reused to build this signature.
            string sign = MessageDigestAlgorithm5.GetMd5_32(string.Format("{0}{1}{2}{3}{4}{5}{6}{7}", new object[] { batch_no, out_trade_no, terminal_trace, merchant_no, terminalTime, refund_fee, terminal_id, trace_no }) + "&" + access_token);
            dictionary2.Add("sign", sign);
            string jSON = JsonHelper.ToJson(dictionary2);
            if ((jSON != null) && (jSON.Length > 0))
            {
                string logText = string.Format("Address:{0},Post:{1}", siteUrl, jSON);
                LogHelper.WriteDebugLog(typeof(AHNongJinPaymentAPI), logText);
                string response = null;
                try
                {
                    response = HttpHelper.PostDataGetHtml(siteUrl, jSON, true, null, 30);
                }
                catch (Exception exception)
                {
                    LogHelper.WriteErrorLog(typeof(AHNongJinPaymentAPI), "Error:" + exception.Message, exception);
                }
                try
                {
                    if ((response != null) && (response.Length > 0))
                    {
                        dictionary = JsonHelper.FromJson<Dictionary<string, string>>(response);
                    }
                    if (dictionary == null)
                    {
                        dictionary = new Dictionary<string, string>();
                        dictionary.Add("status", "EXCEPTION");
                        dictionary.Add("message", response);
                    }
                }
                catch (Exception exception2)
                {
                    LogHelper.WriteErrorLog(typeof(AHNongJinPaymentAPI), "Error:" + exception2.Message, exception2);
                }
                logText = string.Format("Address:{0},Post:{1}\r\nResponse:{2}", siteUrl, jSON, response);
                LogHelper.WriteDebugLog(typeof(AHNongJinPaymentAPI), logText);
            }
            return dictionary;
        }

        /// <summary>
        /// Signs in a terminal by sending only the merchant and terminal numbers, with no
        /// timestamp. The same inputs therefore always produce the same signature. For example,
        /// merchant "M1", terminal "T9" and token "K" hash "M1T9&amp;K".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, string> AHNongJinSignIn(string merchant_no, string terminal_no, string access_token)
        {
            string siteUrl = ((ZENRAREN_HTTP_API_PROTOCOL + ZENRAREN_HTTP_API_ADDRESS) + ZENRAREN_HTTP_API_PATH) + "NS00";
            Dictionary<string, string> dictionary = null;
            Dictionary<string, string> dictionary2 = new Dictionary<string, string> { { 
            "merchant_no", merchant_no }, { 
            "terminal_no", terminal_no }

             };
            string sign = MessageDigestAlgorithm5.GetMd5_32(string.Format("{0}{1}", merchant_no, terminal_no) + "&" + access_token);
            dictionary2.Add("sign", sign);
            string jSON = JsonHelper.ToJson(dictionary2);
            if ((jSON != null) && (jSON.Length > 0))
            {
                string logText = string.Format("Address:{0},Post:{1}", siteUrl, jSON);
                LogHelper.WriteDebugLog(typeof(AHNongJinPaymentAPI), logText);
                string response = null;
                try
                {
                    // Passes 100 as the last argument, where every other method in this class
                    // passes 30.
                    response = HttpHelper.PostDataGetHtml(siteUrl, jSON, true, null, 100);
                }
                catch (Exception exception)
                {
                    LogHelper.WriteErrorLog(typeof(AHNongJinPaymentAPI), "Error:" + exception.Message, exception);
                }
                try
                {
                    // This method has no fallback dictionary. An empty reply, a failed post or a
                    // failed parse returns null, so callers must check for null.
                    if ((response != null) && (response.Length > 0))
                    {
                        dictionary = JsonHelper.FromJson<Dictionary<string, string>>(response);
                    }
                }
                catch (Exception exception2)
                {
                    LogHelper.WriteErrorLog(typeof(AHNongJinPaymentAPI), "Error:" + exception2.Message, exception2);
                }
                // Logs the request and the reply together, as the payment, query and refund calls
                // do.
                logText = string.Format("Address:{0},Post:{1}\r\nResponse:{2}", siteUrl, jSON, response);
                LogHelper.WriteDebugLog(typeof(AHNongJinPaymentAPI), logText);
            }
            return dictionary;
        }
    }
}
