/*
 * Builds signed, URL-encoded XML requests for a set of payment operations (bar code pay, QR code
 * pay, query, refund, cancel, refund query), posts them over HTTPS and maps the XML replies onto
 * result objects. Each public request method fills a key/value map, then calls getSign, which runs
 * paraFilter, createLinkstring and getSignInfo. It adds the signature to the map, wraps everything
 * with getReqBody, posts it through HttpUtils, and turns the reply into JSON with xmlChangeJson
 * before deserializing it. Institution code, private key and goods description live in static
 * fields shared by every call. SetFuYouPayChannelIDAndKey must run first, or the placeholder
 * values are signed and sent.
 */
namespace BelleRa.FuYouPayment
{
    using Org.BouncyCastle.Crypto;
    using Org.BouncyCastle.Crypto.Parameters;
    using Org.BouncyCastle.OpenSsl;
    using Org.BouncyCastle.Security;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Xml;
    using QuaviNex.Common;
    using QuaviNex.Log;
    using BelleRa.FuYouPayment;
    using BelleRa.Model.FuYou;

    /// <summary>
    /// Stateless apart from its static configuration fields, so every method is static and all
    /// callers in the process share one institution code, key and host.
    /// </summary>
    internal class FuYouPaymentAPI
    {
        /// <summary>
        /// Goods description sent by FuYouBarCodePay and FuYouUserScanQRCodeToPay; it stays empty
        /// until SetFuYouPayChannelIDAndKey copies the company name into it.
        /// </summary>
        private static string m_goods_des = "";
        private static string m_publicKey = "MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEA1ZQFfxAidZwBYfcifaZQmeysZAUgdoe21SxE6SU9g99fb0+VM149CpMhWqLdFqH7F3qJT8MsfekWt9tXqqZ+gSIkt0K/Az2xSxw9ZAAnaIqepz4mI1fD8LZ6RODJiZAafw2hLC9Zcl9wKMaDcpiUz3IyudR1zpxB2Dhw354xPD9nuscwKDYFIDNNC539C9sny8A54Q2FYoCEsC9wF+FYKj4DadhnET7CXJL4uCXlIMR00j/0mcN7YGQNxCCKEsMJDLh6k0sw4VIY1yUr2OHMpJWBV7rn/M+KVe2IdATsX6cr/4FUecYwqSthfI+jQ3puHQvYbQaEQfpBRoy+p22JjwIDAQAB";
        /// <summary>
        /// Encoding name used both for the bytes that are RSA-signed and for URL-encoding the
        /// request body, so the two always agree.
        /// </summary>
        public static string charset = "UTF-8";
        /// <summary>
        /// Callback address, sent only by FuYouUserScanQRCodeToPay, where the reply is delivered
        /// asynchronously.
        /// </summary>
        public static string notify_url = "https://203.0.113.10:65500/PayResult.aspx";
        /// <summary>
        /// Private key text that getSign hands to getSignInfo; it must be in the form
        /// RSAConverter.RSAPrivateKeyJava2DotNet accepts, or signing throws before any request is
        /// sent.
        /// </summary>
        public static string m_privateKey = "YOUR_PRIVATE_KEY";
        public static string m_ins_cd = "YOUR_INSTITUTION_CODE";

        /// <summary>
        /// Replaces the institution code, signing key and goods description for all later requests;
        /// it must be called before any request method, and a later call affects every caller at
        /// once.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetFuYouPayChannelIDAndKey(string strInstitutionId, string strKey, string strCompanyName)
        {
            m_ins_cd = strInstitutionId;
            m_privateKey = strKey;
            m_goods_des = strCompanyName;
        }

        /// <summary>
        /// Sends a bar code payment and returns the parsed reply. It returns an object whose
        /// result_msg holds the raw reply (empty if the POST failed) when the reply is not usable
        /// XML, and null if deserializing the JSON throws.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static FYBarCodePayReturnInfo FuYouBarCodePay(string merchant_no, string terminal_id, string access_token, string terminal_trace, string auth_no, string total_fee, string terminal_ip)
        {
            // Base address comes from the two static fields at the end of the class, so changing
            // the host or scheme there redirects every request method.
            string format = "{0}://{1}/FUMAPI/pos/bcdpay";
            string info = String.Format(format, ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);

            FYBarCodePayReturnInfo result = null;
            Dictionary<string, string> map = new Dictionary<string, string>();
            // The payment channel is derived from auth_no itself rather than passed in, and
            // getOrderType turns it into the order type field.
            PayType payType = OnlinePaymentManager.getPayType(auth_no);
            // Timestamp string formatted with a resource pattern; it is sent alongside the
            // separate Unix-style value from ToolsFunction.timeToTimeStamp.
            string str2 = DateTime.Now.ToString(StringResource.Get(3846));
            map.Add(StringResource.Get(19812), StringResource.Get(25702));
            map.Add(StringResource.Get(70568), m_ins_cd);
            map.Add(StringResource.Get(70584), merchant_no);
            // Missing terminal ids are replaced by a fixed resource value, so the field is never
            // empty when signed.
            if (string.IsNullOrEmpty(terminal_id))
            {
                terminal_id = StringResource.Get(70604);
            }
            map.Add(StringResource.Get(70624), terminal_id);
            map.Add(StringResource.Get(70642), ToolsFunction.timeToTimeStamp(DateTime.Now));
            map.Add(StringResource.Get(70666), getOrderType(payType));
            map.Add(StringResource.Get(70690), m_goods_des);
            map.Add(StringResource.Get(70712), terminal_trace);
            map.Add(StringResource.Get(22516), total_fee);
            // One specific IP text from the resources is swapped for another before sending; any
            // other value, including null, is passed through unchanged.
            if (terminal_ip == StringResource.Get(4022))
            {
                terminal_ip = StringResource.Get(4038);
            }
            map.Add(StringResource.Get(70744), terminal_ip);
            map.Add(StringResource.Get(70762), str2);
            map.Add(StringResource.Get(44904), auth_no);
            // Empty fields are still added because paraFilter does not drop empty values, so they
            // take part in the signed string and are sent as empty XML elements.
            map.Add(StringResource.Get(70790), "");
            map.Add(StringResource.Get(70818), "");
            map.Add(StringResource.Get(70838), "");
            map.Add(StringResource.Get(70860), "");
            map.Add(StringResource.Get(70882), "");
            map.Add(StringResource.Get(70896), "");
            map.Add(StringResource.Get(70936), "");
            map.Add(StringResource.Get(70976), "");
            map.Add(StringResource.Get(71024), "");
            map.Add(StringResource.Get(71066), "");
            map.Add(StringResource.Get(71112), "");
            map.Add(StringResource.Get(71154), "");
            map.Add(StringResource.Get(71198), "");
            map.Add(StringResource.Get(71254), "");
            map.Add(StringResource.Get(71296), "");
            map.Add(StringResource.Get(71348), "");
            map.Add(StringResource.Get(71396), "");
            map.Add(StringResource.Get(71448), "");
            // The signature covers only what is in the map at this point; the signature key itself
            // is excluded by paraFilter, so it is added afterwards and any field added later would
            // be unsigned.
            string sign = getSign(map);
            map.Add(StringResource.Get(7898), sign);
            // Sign first, then encode: getReqBody serializes the map including the signature into
            // the single form field that HttpUtils.post sends.
            Dictionary<string, string> reqBody = getReqBody(map);
            string str4 = "";
            try
            {
                LogHelper.WriteDebugLog(typeof(FuYouPaymentAPI), StringResource.Get(14608) + info);
                LogHelper.WriteDebugLog(typeof(FuYouPaymentAPI), StringResource.Get(14624) + JsonHelper.ToJson(map));
                // Transport errors are only logged; str4 stays empty, so the parsing block below
                // falls through to a result carrying an empty result_msg.
                str4 = HttpUtils.post(info, reqBody);
                LogHelper.WriteDebugLog(typeof(FuYouPaymentAPI), StringResource.Get(14650) + str4);
            }
            catch (Exception exception)
            {
                LogHelper.WriteErrorLog(typeof(FuYouPaymentAPI), StringResource.Get(1526) + exception.Message, exception);
            }
            try
            {
                // xmlChangeJson returns null for empty or malformed replies, which skips
                // deserialization and leads to the fallback object below.
                string replyJson = xmlChangeJson(str4);
                if ((replyJson != null) && (replyJson.Length > 0))
                {
                    result = JsonHelper.FromJson<FYBarCodePayReturnInfo>(replyJson);
                }
                // Guarantees a non-null result whenever deserialization did not throw, keeping the
                // raw reply text for diagnosis.
                if (result == null)
                {
                    result = new FYBarCodePayReturnInfo();
                    result.result_msg = str4;
                }
            }
            catch (Exception exception2)
            {
                LogHelper.WriteErrorLog(typeof(FuYouPaymentAPI), StringResource.Get(1526) + exception2.Message, exception2);
            }
            return result;
        }

        /// <summary>
        /// Requests a QR code the customer scans to pay; the request and reply handling matches
        /// FuYouBarCodePay, but the order type comes from the caller and the callback address is
        /// included.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static FYUserScanQRCodeToPayReturnInfo FuYouUserScanQRCodeToPay(string merchant_no, string terminal_id, string access_token, string terminal_trace, string total_fee, string terminal_ip, PayType order_type)
        {
            string format = "{0}://{1}/FUMAPI/pos/qrcpay";
            string info = String.Format(format, ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);
            FYUserScanQRCodeToPayReturnInfo result = null;
            Dictionary<string, string> map = new Dictionary<string, string>();
            string str2 = DateTime.Now.ToString(StringResource.Get(3846));
            map.Add(StringResource.Get(19812), StringResource.Get(25702));
            map.Add(StringResource.Get(70568), m_ins_cd);
            map.Add(StringResource.Get(70584), merchant_no);
            if (string.IsNullOrEmpty(terminal_id))
            {
                terminal_id = StringResource.Get(70604);
            }
            map.Add(StringResource.Get(70624), terminal_id);
            // Unlike FuYouBarCodePay, no auth code exists here, so the caller must supply
            // order_type explicitly.
            map.Add(StringResource.Get(70666), getOrderType(order_type));
            map.Add(StringResource.Get(70690), m_goods_des);
            map.Add(StringResource.Get(70712), terminal_trace);
            map.Add(StringResource.Get(22516), total_fee);
            if (terminal_ip == StringResource.Get(4022))
            {
                terminal_ip = StringResource.Get(4038);
            }
            map.Add(StringResource.Get(70744), terminal_ip);
            map.Add(StringResource.Get(70762), str2);
            // Asynchronous payment result goes to notify_url, so that field must be set to a
            // reachable address before this call.
            map.Add(StringResource.Get(71532), notify_url);
            map.Add(StringResource.Get(70642), ToolsFunction.timeToTimeStamp(DateTime.Now));
            map.Add(StringResource.Get(70790), "");
            map.Add(StringResource.Get(70818), "");
            map.Add(StringResource.Get(70838), "");
            map.Add(StringResource.Get(70860), "");
            map.Add(StringResource.Get(70896), "");
            map.Add(StringResource.Get(70936), "");
            // The only optional field here sent with a fixed resource value instead of an empty
            // string.
            map.Add(StringResource.Get(70976), StringResource.Get(71556));
            map.Add(StringResource.Get(71024), "");
            map.Add(StringResource.Get(71066), "");
            map.Add(StringResource.Get(71112), "");
            map.Add(StringResource.Get(71154), "");
            string sign = getSign(map);
            map.Add(StringResource.Get(7898), sign);
            Dictionary<string, string> reqBody = getReqBody(map);
            string str4 = "";
            try
            {
                LogHelper.WriteDebugLog(typeof(FuYouPaymentAPI), StringResource.Get(14608) + info);
                LogHelper.WriteDebugLog(typeof(FuYouPaymentAPI), StringResource.Get(14624) + JsonHelper.ToJson(map));
                str4 = HttpUtils.post(info, reqBody);
                LogHelper.WriteDebugLog(typeof(FuYouPaymentAPI), StringResource.Get(14650) + str4);
            }
            catch (Exception exception)
            {
                LogHelper.WriteErrorLog(typeof(FuYouPaymentAPI), StringResource.Get(1526) + exception.Message, exception);
            }
            try
            {
                string replyJson = xmlChangeJson(str4);
                if ((replyJson != null) && (replyJson.Length > 0))
                {
                    result = JsonHelper.FromJson<FYUserScanQRCodeToPayReturnInfo>(replyJson);
                }
                if (result == null)
                {
                    result = new FYUserScanQRCodeToPayReturnInfo();
                    result.result_msg = str4;
                }
            }
            catch (Exception exception2)
            {
                LogHelper.WriteErrorLog(typeof(FuYouPaymentAPI), StringResource.Get(1526) + exception2.Message, exception2);
            }
            return result;
        }

        /// <summary>
        /// Queries an earlier payment by its terminal_trace; it signs just the common fields plus
        /// order type and trace, and handles failures like the payment methods.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static FYPayQueryReturnInfo FuYouPayQuery(string merchant_no, string terminal_id, string access_token, string terminal_trace, PayType order_type)
        {
            string format = "{0}://{1}/FUMAPI/pos/trade";
            string info = String.Format(format, ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);
            FYPayQueryReturnInfo result = null;
            Dictionary<string, string> map = new Dictionary<string, string>();
            DateTime.Now.ToString(StringResource.Get(3846));
            map.Add(StringResource.Get(19812), StringResource.Get(25702));
            map.Add(StringResource.Get(70568), m_ins_cd);
            map.Add(StringResource.Get(70584), merchant_no);
            if (string.IsNullOrEmpty(terminal_id))
            {
                terminal_id = StringResource.Get(70604);
            }
            map.Add(StringResource.Get(70624), terminal_id);
            map.Add(StringResource.Get(70666), getOrderType(order_type));
            map.Add(StringResource.Get(70712), terminal_trace);
            map.Add(StringResource.Get(70642), ToolsFunction.timeToTimeStamp(DateTime.Now));
            string sign = getSign(map);
            map.Add(StringResource.Get(7898), sign);
            Dictionary<string, string> reqBody = getReqBody(map);
            string str = "";
            try
            {
                LogHelper.WriteDebugLog(typeof(FuYouPaymentAPI), StringResource.Get(14608) + info);
                LogHelper.WriteDebugLog(typeof(FuYouPaymentAPI), StringResource.Get(14624) + JsonHelper.ToJson(map));
                str = HttpUtils.post(info, reqBody);
                LogHelper.WriteDebugLog(typeof(FuYouPaymentAPI), StringResource.Get(14650) + str);
            }
            catch (Exception exception)
            {
                LogHelper.WriteErrorLog(typeof(FuYouPaymentAPI), StringResource.Get(1526) + exception.Message, exception);
            }
            try
            {
                string replyJson = xmlChangeJson(str);
                if ((replyJson != null) && (replyJson.Length > 0))
                {
                    result = JsonHelper.FromJson<FYPayQueryReturnInfo>(replyJson);
                }
                if (result == null)
                {
                    result = new FYPayQueryReturnInfo();
                    result.result_msg = str;
                }
            }
            catch (Exception exception2)
            {
                LogHelper.WriteErrorLog(typeof(FuYouPaymentAPI), StringResource.Get(1526) + exception2.Message, exception2);
            }
            return result;
        }

        /// <summary>
        /// Requests a refund of an earlier payment. refund_order_no goes under the same key the
        /// other methods use for terminal_trace, while terminal_trace goes under a separate key.
        /// The reply handling matches the other request methods.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static FYPayRefundReturnInfo FuYouPayRefund(string merchant_no, string terminal_id, string access_token, string terminal_trace, string refund_order_no, string total_amt, PayType order_type)
        {
            string format = "{0}://{1}/FUMAPI/pos/refund";
            string info = String.Format(format, ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);
            FYPayRefundReturnInfo result = null;
            Dictionary<string, string> map = new Dictionary<string, string>();
            DateTime.Now.ToString(StringResource.Get(3846));
            map.Add(StringResource.Get(19812), StringResource.Get(25702));
            map.Add(StringResource.Get(70568), m_ins_cd);
            map.Add(StringResource.Get(70584), merchant_no);
            if (string.IsNullOrEmpty(terminal_id))
            {
                terminal_id = StringResource.Get(70604);
            }
            map.Add(StringResource.Get(70624), terminal_id);
            map.Add(StringResource.Get(70666), getOrderType(order_type));
            map.Add(StringResource.Get(70712), refund_order_no);
            map.Add(StringResource.Get(70642), ToolsFunction.timeToTimeStamp(DateTime.Now));
            map.Add(StringResource.Get(71660), terminal_trace);
            // total_amt fills two fields, so one amount is used for both and a partial refund
            // cannot be expressed through this method.
            map.Add(StringResource.Get(71694), total_amt);
            map.Add(StringResource.Get(24384), total_amt);
            map.Add(StringResource.Get(71716), "");
            map.Add(StringResource.Get(71024), "");
            map.Add(StringResource.Get(71742), "");
            map.Add(StringResource.Get(71780), "");
            string sign = getSign(map);
            map.Add(StringResource.Get(7898), sign);
            Dictionary<string, string> reqBody = getReqBody(map);
            string str = "";
            try
            {
                LogHelper.WriteDebugLog(typeof(FuYouPaymentAPI), StringResource.Get(14608) + info);
                LogHelper.WriteDebugLog(typeof(FuYouPaymentAPI), StringResource.Get(14624) + JsonHelper.ToJson(map));
                str = HttpUtils.post(info, reqBody);
                LogHelper.WriteDebugLog(typeof(FuYouPaymentAPI), StringResource.Get(14650) + str);
            }
            catch (Exception exception)
            {
                LogHelper.WriteErrorLog(typeof(FuYouPaymentAPI), StringResource.Get(1526) + exception.Message, exception);
            }
            try
            {
                string replyJson = xmlChangeJson(str);
                if ((replyJson != null) && (replyJson.Length > 0))
                {
                    result = JsonHelper.FromJson<FYPayRefundReturnInfo>(replyJson);
                }
                if (result == null)
                {
                    result = new FYPayRefundReturnInfo();
                    result.result_msg = str;
                }
            }
            catch (Exception exception2)
            {
                LogHelper.WriteErrorLog(typeof(FuYouPaymentAPI), StringResource.Get(1526) + exception2.Message, exception2);
            }
            return result;
        }

        /// <summary>
        /// Cancels an earlier payment, identified by terminal_trace, with refund_order_no sent
        /// under its own key; results and failures are handled as in the other request methods.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static FYPayCancelReturnInfo FuYouPayCancel(string merchant_no, string terminal_id, string access_token, string terminal_trace, string refund_order_no, PayType order_type)
        {
            string format = "{0}://{1}/FUMAPI/pos/void";
            string info = String.Format(format, ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);
            FYPayCancelReturnInfo result = null;
            Dictionary<string, string> map = new Dictionary<string, string>();
            DateTime.Now.ToString(StringResource.Get(3846));
            map.Add(StringResource.Get(19812), StringResource.Get(25702));
            map.Add(StringResource.Get(70568), m_ins_cd);
            map.Add(StringResource.Get(70584), merchant_no);
            if (string.IsNullOrEmpty(terminal_id))
            {
                terminal_id = StringResource.Get(70604);
            }
            map.Add(StringResource.Get(70624), terminal_id);
            map.Add(StringResource.Get(70712), terminal_trace);
            map.Add(StringResource.Get(70642), ToolsFunction.timeToTimeStamp(DateTime.Now));
            map.Add(StringResource.Get(70666), getOrderType(order_type));
            map.Add(StringResource.Get(71864), refund_order_no);
            map.Add(StringResource.Get(71716), "");
            map.Add(StringResource.Get(71024), "");
            string sign = getSign(map);
            map.Add(StringResource.Get(7898), sign);
            Dictionary<string, string> reqBody = getReqBody(map);
            string str = "";
            try
            {
                LogHelper.WriteDebugLog(typeof(FuYouPaymentAPI), StringResource.Get(14608) + info);
                LogHelper.WriteDebugLog(typeof(FuYouPaymentAPI), StringResource.Get(14624) + JsonHelper.ToJson(map));
                str = HttpUtils.post(info, reqBody);
                LogHelper.WriteDebugLog(typeof(FuYouPaymentAPI), StringResource.Get(14650) + str);
            }
            catch (Exception exception)
            {
                LogHelper.WriteErrorLog(typeof(FuYouPaymentAPI), StringResource.Get(1526) + exception.Message, exception);
            }
            try
            {
                string replyJson = xmlChangeJson(str);
                if ((replyJson != null) && (replyJson.Length > 0))
                {
                    result = JsonHelper.FromJson<FYPayCancelReturnInfo>(replyJson);
                }
                if (result == null)
                {
                    result = new FYPayCancelReturnInfo();
                    result.result_msg = str;
                }
            }
            catch (Exception exception2)
            {
                LogHelper.WriteErrorLog(typeof(FuYouPaymentAPI), StringResource.Get(1526) + exception2.Message, exception2);
            }
            return result;
        }

        /// <summary>
        /// Looks up a refund by refund_order_no, sent under the key FuYouPayRefund fills with
        /// terminal_trace; no order type is included in this request.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static FYPayRefundQueryReturnInfo FuYouPayRefundQuery(string merchant_no, string terminal_id, string access_token, string refund_order_no)
        {
            string format = "{0}://{1}/FUMAPI/pos/refund/query";
            string info = String.Format(format, ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);
            FYPayRefundQueryReturnInfo result = null;
            Dictionary<string, string> map = new Dictionary<string, string>();
            DateTime.Now.ToString(StringResource.Get(3846));
            map.Add(StringResource.Get(19812), StringResource.Get(25702));
            map.Add(StringResource.Get(70568), m_ins_cd);
            map.Add(StringResource.Get(70584), merchant_no);
            if (string.IsNullOrEmpty(terminal_id))
            {
                terminal_id = StringResource.Get(70604);
            }
            map.Add(StringResource.Get(70624), terminal_id);
            map.Add(StringResource.Get(70642), ToolsFunction.timeToTimeStamp(DateTime.Now));
            map.Add(StringResource.Get(71660), refund_order_no);
            string sign = getSign(map);
            map.Add(StringResource.Get(7898), sign);
            Dictionary<string, string> reqBody = getReqBody(map);
            string str = "";
            try
            {
                LogHelper.WriteDebugLog(typeof(FuYouPaymentAPI), StringResource.Get(14608) + info);
                LogHelper.WriteDebugLog(typeof(FuYouPaymentAPI), StringResource.Get(14624) + JsonHelper.ToJson(map));
                str = HttpUtils.post(info, reqBody);
                LogHelper.WriteDebugLog(typeof(FuYouPaymentAPI), StringResource.Get(14650) + str);
            }
            catch (Exception exception)
            {
                LogHelper.WriteErrorLog(typeof(FuYouPaymentAPI), StringResource.Get(1526) + exception.Message, exception);
            }
            try
            {
                string replyJson = xmlChangeJson(str);
                if ((replyJson != null) && (replyJson.Length > 0))
                {
                    result = JsonHelper.FromJson<FYPayRefundQueryReturnInfo>(replyJson);
                }
                if (result == null)
                {
                    result = new FYPayRefundQueryReturnInfo();
                    result.result_msg = str;
                }
            }
            catch (Exception exception2)
            {
                LogHelper.WriteErrorLog(typeof(FuYouPaymentAPI), StringResource.Get(1526) + exception2.Message, exception2);
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string getSign(Dictionary<string, string> map)
        {
            // Pipeline order matters: filter out excluded keys, join the rest in sorted order,
            // RSA-sign, then strip one resource substring from the Base64 text before it is added
            // to the map.
            return getSignInfo(createLinkstring(paraFilter(map)), m_privateKey).Replace(StringResource.Get(71944), "");
        }

        /// <summary>
        /// Returns a new map without the signature key and without any key whose first eight
        /// characters match a resource prefix, both compared case-insensitively with the current
        /// culture. Empty values are kept. A null or empty input yields an empty map, and the input
        /// is never modified.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Dictionary<string, string> paraFilter(Dictionary<string, string> map)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            if ((map == null) || (map.Count() <= 0))
            {
                return dictionary;
            }
            foreach (string str in map.Keys)
            {
                string value = map[str];
                // Keys shorter than eight characters skip the prefix test, which avoids an
                // out-of-range Substring call.
                if (!str.Equals(StringResource.Get(7898), StringComparison.CurrentCultureIgnoreCase) && ((str.Length < 8) || !str.Substring(0, 8).Equals(StringResource.Get(71952), StringComparison.CurrentCultureIgnoreCase)))
                {
                    dictionary.Add(str, value);
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Produces the canonical string that is signed: keys sorted, each written as key,
        /// separator, value, with a second separator between pairs and none after the last. For
        /// keys b=2 and a=1 the result is a, sep, 1, pair-sep, b, sep, 2. An empty map gives an
        /// empty string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string createLinkstring(Dictionary<string, string> map)
        {
            List<string> list = new List<string>(map.Keys);
            // List.Sort on strings uses the default culture-aware comparer, so the order, and
            // therefore the signature, depends on the current culture for keys that differ in case
            // or symbols.
            list.Sort();
            string str = "";
            for (int i = 0; i < list.Count; i++)
            {
                string key = list[i];
                string str3 = map[key];
                // The last pair is written without the trailing pair separator, so the string
                // never ends with one.
                if (i == (list.Count - 1))
                {
                    str = str + key + StringResource.Get(9362) + str3;
                }
                else
                {
                    str = str + key + StringResource.Get(9362) + str3 + StringResource.Get(9368);
                }
            }
            return str;
        }

        /// <summary>
        /// Signs srcSignPacket with RSA and returns the signature as Base64; the key text is
        /// converted to .NET XML key format first, and the hash algorithm name comes from a
        /// resource.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string getSignInfo(string srcSignPacket, string privateKey)
        {
            RSACryptoServiceProvider provider = new RSACryptoServiceProvider();
            // Throws if the key cannot be converted, for example when the placeholder key is still
            // set; callers do not catch this, so request methods propagate it.
            provider.FromXmlString(RSAConverter.RSAPrivateKeyJava2DotNet(privateKey));
            byte[] sourceData = Encoding.GetEncoding(charset).GetBytes(srcSignPacket);
            // The text is encoded with charset before hashing, so changing charset changes every
            // signature for non-ASCII values such as the goods description.
            return Convert.ToBase64String(provider.SignData(sourceData, StringResource.Get(44894)));
        }

        /// <summary>
        /// Percent-encodes temp one character at a time with HttpUtility.UrlEncode and upper-cases
        /// the hex. For example, a character UTF-8 encoded as %e4%b8%ad is written as %E4%B8%AD.
        /// Characters that encode to themselves are copied unchanged. Characters matching a
        /// resource regex get special handling when their encoded form is short.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string UrlEncode(string temp, Encoding encoding)
        {
            Regex regex = new Regex(StringResource.Get(71972));
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < temp.Length; i++)
            {
                string str = temp[i].ToString();
                // Each character is encoded on its own, so a character outside the basic plane
                // arrives as two separate surrogate halves.
                string value = HttpUtility.UrlEncode(str, encoding);
                if (regex.IsMatch(str))
                {
                    // For a short encoded form, the first three characters and a fixed resource
                    // suffix are written, then the fourth character is re-encoded in a separate
                    // resource encoding and each byte is formatted with a resource format string.
                    if (value.Length <= 4)
                    {
                        StringBuilder builder2 = new StringBuilder();
                        string str3 = value.Substring(0, 3);
                        string str2 = value.Substring(3, 1);
                        builder2.Append(str3 + StringResource.Get(72006));
                        byte[] buffer = Encoding.GetEncoding(StringResource.Get(21762)).GetBytes(str2);
                        for (int j = 0; j < buffer.Length; j++)
                        {
                            builder2.Append(buffer[j].ToString(StringResource.Get(72012)));
                        }
                        builder.Append(builder2.ToString());
                    }
                    else if (str == value)
                    {
                        builder.Append(str);
                    }
                    else
                    {
                        // ToUpper only changes the hex letters of the escapes; a space encoded as
                        // a plus sign stays a plus sign.
                        builder.Append(value.ToUpper());
                    }
                }
                else if (str == value)
                {
                    builder.Append(str);
                }
                else
                {
                    builder.Append(value.ToUpper());
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Turns the signed map into the single-field form body that HttpUtils.post sends: an XML
        /// document, prefixed with a resource string, then URL-encoded with UrlEncode.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static Dictionary<string, string> getReqBody(Dictionary<string, string> dictBarCodePayParameters)
        {
            XmlDocument document = new XmlDocument();
            // Each map key becomes an element name, so keys must be valid XML names or
            // CreateElement throws outside the request try block.
            XmlElement newChild = document.CreateElement(StringResource.Get(72020));
            document.AppendChild(newChild);
            foreach (KeyValuePair<string, string> pair in dictBarCodePayParameters)
            {
                XmlElement paramElement = document.CreateElement(pair.Key);
                // Setting InnerText escapes XML special characters in values, so values containing
                // angle brackets or ampersands still yield well-formed XML.
                paramElement.InnerText = pair.Value;
                newChild.AppendChild(paramElement);
            }
            // Children appear in the dictionary's enumeration order, not the sorted order used for
            // signing, and the signature element is whatever was added last by the caller.
            string str = StringResource.Get(72030) + document.OuterXml;
            str = UrlEncode(str, Encoding.GetEncoding(charset));
            // The whole encoded XML travels as the value of one form field named by a resource
            // string.
            return new Dictionary<string, string> { { StringResource.Get(72140), str } };
        }

        /// <summary>
        /// Flattens an XML reply into a JSON object of the root's direct children, name to
        /// InnerText, so the result types can be filled by JsonHelper.FromJson.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string xmlChangeJson(string xml)
        {
            Dictionary<string, string> map = new Dictionary<string, string>();
            string str = "";
            try
            {
                XmlDocument document = new XmlDocument();
                document.LoadXml(xml);
                // Only first-level children are read; a nested element contributes the
                // concatenated text of its descendants as a single value.
                XmlNodeList childNodes = document.DocumentElement.ChildNodes;
                int count = childNodes.Count;
                for (int i = 0; i < count; i++)
                {
                    // Dictionary.Add throws on a repeated element name, which sends control to the
                    // catch and makes the whole conversion return null.
                    map.Add(childNodes.Item(i).LocalName, childNodes.Item(i).InnerText);
                }
                str = JsonHelper.ToJson(map);
            }
            catch (Exception exception)
            {
                // Empty input (from a failed POST), malformed XML or duplicate names all end here;
                // callers treat null as "no usable reply" and build a fallback result.
                LogHelper.WriteErrorLog(typeof(FuYouPaymentAPI), StringResource.Get(45274) + exception.Message, exception);
                return null;
            }
            return str;
        }

        /// <summary>
        /// Maps a PayType to the order type value sent in requests; any PayType not listed falls
        /// back to the same value as PayType_WeChat.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string getOrderType(PayType payType)
        {
            // Preset to the WeChat value so unmatched cases still send a value and never send
            // null.
            string str = StringResource.Get(14044);
            switch (payType)
            {
                case PayType.PayType_WeChat:
                    str = StringResource.Get(14044);
                    break;

                case PayType.PayType_Alipay:
                    str = StringResource.Get(14028);
                    break;

                case PayType.PayType_UnionpayQRCode:
                    str = StringResource.Get(14104);
                    break;

                case PayType.PayType_BestPay:
                    str = StringResource.Get(45496);
                    break;

                case PayType.PayType_DCPAY:
                    str = StringResource.Get(72150);
                    break;
            }
            return str;
        }

        /// <summary>
        /// Scheme and host for every request URL; the request methods read these on each call, so
        /// changing them switches all endpoints together.
        /// </summary>
        private static string ZENRAREN_HTTP_API_PROTOCOL = "https";
        private static string ZENRAREN_HTTP_API_ADDRESS = "paytest.fuiou.com";
    }
}
