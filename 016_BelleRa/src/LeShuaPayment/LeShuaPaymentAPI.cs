/*
 * Sends signed requests to a LeShua payment gateway to pay by barcode or QR code, query payments,
 * refund, query refunds and cancel, and maps the XML replies to model objects. Each public
 * operation fills a key/value dictionary, adds a timestamp, signs it with SignParameters using
 * terminal_id as the key, serialises it with getParamSrc and posts it through Post to one URL
 * built from the static protocol and address. xmlChangeJson flattens the reply from XML to JSON,
 * and JsonHelper then deserialises it. When that yields no object, a placeholder result with an
 * empty resp_code carries the converted text instead. The signature entry must be added after
 * every other parameter, because it covers exactly the entries present when it is computed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using QuaviNex.Common;
using QuaviNex.Core;
using QuaviNex.DataAlgorithm;
using QuaviNex.Log;
using BelleRa.Model.LeShua;

namespace BelleRa.LeShuaPayment
{
    internal partial class LeShuaPaymentAPI
    {
        private const string ApiPath = "UNREADABLE_API_PATH";
        private const string UrlFormat = "UNREADABLE_URL_FORMAT";

        private const string ServiceKey = "UNREADABLE_SERVICE_KEY";
        private const string BarCodePayService = "UNREADABLE_BARCODE_PAY_SERVICE";
        private const string QRCodePayService = "UNREADABLE_QRCODE_PAY_SERVICE";
        private const string PayQueryService = "UNREADABLE_PAY_QUERY_SERVICE";
        private const string RefundService = "UNREADABLE_REFUND_SERVICE";
        private const string RefundQueryService = "UNREADABLE_REFUND_QUERY_SERVICE";
        private const string CancelService = "UNREADABLE_CANCEL_SERVICE";

        private const string PayWayKey = "UNREADABLE_PAY_WAY_KEY";
        private const string PayWayValue = "UNREADABLE_PAY_WAY_VALUE";
        private const string QRCodeTypeKey = "UNREADABLE_QRCODE_TYPE_KEY";
        private const string QRCodeTypeValue = "UNREADABLE_QRCODE_TYPE_VALUE";
        private const string AuthCodeKey = "UNREADABLE_AUTH_CODE_KEY";
        private const string MerchantKey = "UNREADABLE_MERCHANT_KEY";
        private const string TerminalTraceKey = "UNREADABLE_TERMINAL_TRACE_KEY";
        private const string AmountKey = "UNREADABLE_AMOUNT_KEY";
        private const string TimeStampKey = "UNREADABLE_TIMESTAMP_KEY";
        private const string SignKey = "UNREADABLE_SIGN_KEY";
        private const string OrderIdKey = "UNREADABLE_ORDER_ID_KEY";
        private const string RefundTraceKey = "UNREADABLE_REFUND_TRACE_KEY";
        private const string RefundAmountKey = "UNREADABLE_REFUND_AMOUNT_KEY";

        private const string SignKeySeparator = "UNREADABLE_SIGN_KEY_SEPARATOR";
        private const string KeyValueSeparator = "UNREADABLE_KEY_VALUE_SEPARATOR";
        private const string ParamSeparator = "UNREADABLE_PARAM_SEPARATOR";

        private const string LogUrlPrefix = "UNREADABLE_LOG_URL_PREFIX";
        private const string LogParamsPrefix = "UNREADABLE_LOG_PARAMS_PREFIX";
        private const string LogResponsePrefix = "UNREADABLE_LOG_RESPONSE_PREFIX";
        private const string LogErrorPrefix = "UNREADABLE_LOG_ERROR_PREFIX";
        private const string LogXmlErrorPrefix = "UNREADABLE_LOG_XML_ERROR_PREFIX";

        /// <summary>
        /// Set once by the static constructor and read by every operation when it formats the
        /// request URL, so changing them here changes the endpoint for all services.
        /// </summary>
        private static string ZENRAREN_HTTP_API_PROTOCOL;
        private static string ZENRAREN_HTTP_API_ADDRESS;

        static LeShuaPaymentAPI()
        {
            ZENRAREN_HTTP_API_PROTOCOL = "UNREADABLE_PROTOCOL";
            ZENRAREN_HTTP_API_ADDRESS = "UNREADABLE_ADDRESS";
        }

        public static LSBarCodePayReturnInfo LeShuaBarCodePay(string merchant_no, string terminal_id, string access_token, string terminal_trace, string auth_no, string total_fee, string terminal_ip)
        {
            // Every operation posts to this same URL; the gateway tells operations apart only by
            // the service entry in the parameters.
            string url = string.Format(UrlFormat, ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ApiPath);
            LSBarCodePayReturnInfo result = null;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add(ServiceKey, BarCodePayService);
            parameters.Add(PayWayKey, PayWayValue);
            parameters.Add(AuthCodeKey, auth_no);
            parameters.Add(MerchantKey, merchant_no);
            parameters.Add(TerminalTraceKey, terminal_trace);
            parameters.Add(AmountKey, total_fee);
            // The timestamp is added before signing so that it is covered by the signature; any
            // entry added after the next line would be sent but not signed.
            parameters.Add(TimeStampKey, ToolsFunction.timeToTimeStamp(DateTime.Now));
            // SignParameters serialises only the entries present at this point, so the signature
            // never covers itself; getParamSrc is then called again so the body includes the sign
            // entry in its sorted position.
            parameters.Add(SignKey, SignParameters(parameters, terminal_id));
            string postData = getParamSrc(parameters);
            // An empty body skips the network call, and the method then returns null.
            if (postData != null && postData.Length > 0)
            {
                string response = Post(url, postData);
                try
                {
                    // If Post failed it returned an empty string, LoadXml rejects it, and
                    // xmlChangeJson returns null, so the placeholder below ends up with a null
                    // resp_msg.
                    response = xmlChangeJson(response);
                    if (response != null && response.Length > 0)
                    {
                        result = JsonHelper.FromJson<LSBarCodePayReturnInfo>(response);
                    }
                    // A placeholder with an empty resp_code lets callers tell an unparsed or empty
                    // reply apart from a gateway answer, and resp_msg keeps whatever text was
                    // produced.
                    if (result == null)
                    {
                        result = new LSBarCodePayReturnInfo();
                        result.resp_code = "";
                        result.resp_msg = response;
                    }
                }
                catch (Exception ex)
                {
                    // After a deserialisation error the caller receives null, so callers must
                    // handle both null and an empty resp_code as failure.
                    LogHelper.WriteErrorLog(typeof(LeShuaPaymentAPI), LogErrorPrefix + ex.Message, ex);
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Differs from the barcode request by sending a QR code type entry and no customer auth
        /// code; the rest of the flow is the same.
        /// </summary>
        public static LSUserScanQRCodeReturnInfo LeShuaUserScanQRCodeToPay(string merchant_no, string terminal_id, string access_token, string terminal_trace, string total_fee)
        {
            string url = string.Format(UrlFormat, ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ApiPath);
            LSUserScanQRCodeReturnInfo result = null;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add(ServiceKey, QRCodePayService);
            parameters.Add(QRCodeTypeKey, QRCodeTypeValue);
            parameters.Add(PayWayKey, PayWayValue);
            parameters.Add(MerchantKey, merchant_no);
            parameters.Add(TerminalTraceKey, terminal_trace);
            parameters.Add(AmountKey, total_fee);
            parameters.Add(TimeStampKey, ToolsFunction.timeToTimeStamp(DateTime.Now));
            parameters.Add(SignKey, SignParameters(parameters, terminal_id));
            string postData = getParamSrc(parameters);
            if (postData != null && postData.Length > 0)
            {
                string response = Post(url, postData);
                try
                {
                    response = xmlChangeJson(response);
                    if (response != null && response.Length > 0)
                    {
                        result = JsonHelper.FromJson<LSUserScanQRCodeReturnInfo>(response);
                    }
                    if (result == null)
                    {
                        result = new LSUserScanQRCodeReturnInfo();
                        result.resp_code = "";
                        result.resp_msg = response;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(LeShuaPaymentAPI), LogErrorPrefix + ex.Message, ex);
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Identifies the payment by both the terminal trace and the gateway order id; both are
        /// signed along with the timestamp.
        /// </summary>
        public static LSQueryPaymentResult LeShuaPayQuery(string merchant_no, string terminal_id, string terminal_trace, string leshua_order_id)
        {
            string url = string.Format(UrlFormat, ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ApiPath);
            LSQueryPaymentResult result = null;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add(ServiceKey, PayQueryService);
            parameters.Add(MerchantKey, merchant_no);
            parameters.Add(TerminalTraceKey, terminal_trace);
            parameters.Add(OrderIdKey, leshua_order_id);
            parameters.Add(TimeStampKey, ToolsFunction.timeToTimeStamp(DateTime.Now));
            parameters.Add(SignKey, SignParameters(parameters, terminal_id));
            string postData = getParamSrc(parameters);
            if (postData != null && postData.Length > 0)
            {
                string response = Post(url, postData);
                try
                {
                    response = xmlChangeJson(response);
                    if (response != null && response.Length > 0)
                    {
                        result = JsonHelper.FromJson<LSQueryPaymentResult>(response);
                    }
                    if (result == null)
                    {
                        result = new LSQueryPaymentResult();
                        result.resp_code = "";
                        result.resp_msg = response;
                    }
                }
                catch (Exception ex)
                {
                    // The exception can only come from the conversion or FromJson before result is
                    // assigned, so result is still null when it is returned here.
                    LogHelper.WriteErrorLog(typeof(LeShuaPaymentAPI), LogErrorPrefix + ex.Message, ex);
                }
            }
            return result;
        }

        /// <summary>
        /// The refund sends out_trade_no under the order id key, terminal_trace as the refund trace
        /// and total_fee as the refund amount, rather than under the payment trace and amount keys.
        /// </summary>
        public static LSPayRefundReturnInfo LeShuaPayRefund(string merchant_no, string terminal_id, string access_token, string terminal_trace, string out_trade_no, string total_fee, string mer_order_id)
        {
            string url = string.Format(UrlFormat, ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ApiPath);
            LSPayRefundReturnInfo result = null;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add(ServiceKey, RefundService);
            parameters.Add(MerchantKey, merchant_no);
            parameters.Add(OrderIdKey, out_trade_no);
            parameters.Add(RefundTraceKey, terminal_trace);
            parameters.Add(RefundAmountKey, total_fee);
            parameters.Add(TimeStampKey, ToolsFunction.timeToTimeStamp(DateTime.Now));
            parameters.Add(SignKey, SignParameters(parameters, terminal_id));
            string postData = getParamSrc(parameters);
            if (postData != null && postData.Length > 0)
            {
                string response = Post(url, postData);
                try
                {
                    response = xmlChangeJson(response);
                    if (response != null && response.Length > 0)
                    {
                        result = JsonHelper.FromJson<LSPayRefundReturnInfo>(response);
                    }
                    if (result == null)
                    {
                        result = new LSPayRefundReturnInfo();
                        result.resp_code = "";
                        result.resp_msg = response;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(LeShuaPaymentAPI), LogErrorPrefix + ex.Message, ex);
                }
            }
            return result;
        }

        /// <summary>
        /// Looks up a refund by order id and refund trace, which should match the values sent with
        /// LeShuaPayRefund.
        /// </summary>
        public static LSPayRefundQueryInfo LeShuaPayRefundQuery(string merchant_no, string terminal_id, string out_trade_no, string terminal_trace)
        {
            string url = string.Format(UrlFormat, ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ApiPath);
            LSPayRefundQueryInfo result = null;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add(ServiceKey, RefundQueryService);
            parameters.Add(MerchantKey, merchant_no);
            parameters.Add(OrderIdKey, out_trade_no);
            parameters.Add(RefundTraceKey, terminal_trace);
            parameters.Add(TimeStampKey, ToolsFunction.timeToTimeStamp(DateTime.Now));
            parameters.Add(SignKey, SignParameters(parameters, terminal_id));
            string postData = getParamSrc(parameters);
            if (postData != null && postData.Length > 0)
            {
                string response = Post(url, postData);
                try
                {
                    response = xmlChangeJson(response);
                    if (response != null && response.Length > 0)
                    {
                        result = JsonHelper.FromJson<LSPayRefundQueryInfo>(response);
                    }
                    if (result == null)
                    {
                        result = new LSPayRefundQueryInfo();
                        result.resp_code = "";
                        result.resp_msg = response;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(LeShuaPaymentAPI), LogErrorPrefix + ex.Message, ex);
                }
            }
            return result;
        }

        /// <summary>
        /// Sends the cancel and discards the reply, so the caller gets no result and no error; a
        /// follow-up LeShuaPayQuery is the only way to see the outcome.
        /// </summary>
        public static void LeShuaPayCancel(string merchant_no, string terminal_id, string terminal_trace, string leshua_order_id)
        {
            string url = string.Format(UrlFormat, ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ApiPath);
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add(ServiceKey, CancelService);
            parameters.Add(MerchantKey, merchant_no);
            parameters.Add(OrderIdKey, leshua_order_id);
            parameters.Add(TerminalTraceKey, terminal_trace);
            parameters.Add(TimeStampKey, ToolsFunction.timeToTimeStamp(DateTime.Now));
            parameters.Add(SignKey, SignParameters(parameters, terminal_id));
            string postData = getParamSrc(parameters);
            if (postData != null && postData.Length > 0)
            {
                Post(url, postData);
            }
        }

        /// <summary>
        /// Never throws. Network or HTTP errors are logged, and an empty string is returned, which
        /// xmlChangeJson later turns into null. The URL, the full signed body and the reply are all
        /// written to the debug log.
        /// </summary>
        private static string Post(string url, string postData)
        {
            string response = "";
            try
            {
                LogHelper.WriteDebugLog(typeof(LeShuaPaymentAPI), LogUrlPrefix + url);
                LogHelper.WriteDebugLog(typeof(LeShuaPaymentAPI), LogParamsPrefix + postData);
                response = HttpHelper.PostDataGetHtml(url, postData, false, null, 30);
                LogHelper.WriteDebugLog(typeof(LeShuaPaymentAPI), LogResponsePrefix + response);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog(typeof(LeShuaPaymentAPI), LogErrorPrefix + ex.Message, ex);
            }
            return response;
        }

        private static string SignParameters(Dictionary<string, string> dictionary, string key)
        {
            // Builds the sorted parameter string, appends the separator and the terminal key, and
            // returns the 32-character MD5 hex digest in upper case. For {b:2, a:1}, the input is
            // "a", the key/value separator, "1", the parameter separator, "b", the key/value
            // separator, "2", then the sign separator and the terminal id.
            return MessageDigestAlgorithm5.GetMd5_32(getParamSrc(dictionary) + SignKeySeparator + key).ToUpper();
        }

        public static string getParamSrc(Dictionary<string, string> dictionary)
        {
            // Sorting by key with the default string comparer gives the signature and the posted
            // body the same entry order, whatever order the caller added the entries in.
            IOrderedEnumerable<KeyValuePair<string, string>> sorted = dictionary.OrderBy(pair => pair.Key);
            StringBuilder builder = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in sorted)
            {
                string name = pair.Key;
                string value = pair.Value;
                // Values are appended as-is, without URL encoding, so the signed text and the sent
                // text are identical.
                builder.Append(name + KeyValueSeparator + value + ParamSeparator);
            }
            // Removes the final character, the separator left after the last pair; an empty
            // dictionary would make the length -1 and Substring would throw
            // ArgumentOutOfRangeException.
            return builder.ToString().Substring(0, builder.ToString().Length - 1);
        }

        public static string xmlChangeJson(string xml)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            string json = xml;
            try
            {
                XmlDocument document = new XmlDocument();
                // With no resolver, the parser does not fetch external DTDs or entities referenced
                // by the reply.
                document.XmlResolver = null;
                document.LoadXml(xml);
                // Only the direct children of the root element are read, and attributes on the
                // root are ignored.
                XmlNodeList nodes = document.DocumentElement.ChildNodes;
                for (int index = 0; index < nodes.Count; index++)
                {
                    // InnerText merges any nested elements into one string, and a repeated element
                    // name makes Dictionary.Add throw, which sends the method to the catch and
                    // makes it return null.
                    values.Add(nodes.Item(index).LocalName, nodes.Item(index).InnerText);
                }
                // The flat name-to-text map becomes a JSON object whose property names are the
                // element names, which is the shape the model classes are deserialised from.
                json = JsonHelper.ToJson(values);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog(typeof(LeShuaPaymentAPI), LogXmlErrorPrefix + ex.Message, ex);
                // Any parse failure, including an empty or non-XML reply, yields null rather than
                // the original text.
                return null;
            }
            return json;
        }
    }
}
