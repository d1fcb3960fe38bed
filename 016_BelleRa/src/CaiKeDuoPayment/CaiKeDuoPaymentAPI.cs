/*
 * Sends payment requests to one HTTP endpoint and turns the XML replies into typed result objects.
 * Each public operation builds its own parameter dictionary with a timestamp, signs it through
 * CaiKeDuoPublicParameters, serializes it with getParamSrc, and posts it through
 * RequestClient.CaiKeDuoPost. The reply then goes through xmlChangeJson and JsonHelper. The
 * signature must be computed before the "sign" entry is added, because signing runs getParamSrc
 * over whatever the dictionary holds at that moment. The three static address fields are shared by
 * all operations, so every call goes to the same URL and only the parameter set tells the
 * operations apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using QuaviNex.Common;
using QuaviNex.DataAlgorithm;
using QuaviNex.Log;
using BelleRa.Model.CaiKeDuo;
using BelleRa.Model.SuiXingFu;

namespace BelleRa.CaiKeDuoPayment
{
    /// <summary>
    /// A static helper with no per-call state; the only shared state is the three URL fields, which
    /// each request method reads on every call.
    /// </summary>
    class CaiKeDuoPaymentAPI
    {
        /// <summary>
        /// api服务器地址
        /// </summary>
        private static string ZENRAREN_HTTP_API_ADDRESS;
        private static string ZENRAREN_HTTP_API_PROTOCOL;
        /// <summary>
        /// Appended straight after the address with no separator, so address "h" and path "/p" give
        /// "h/p"; any slash between them must come from one of the two values.
        /// </summary>
        private static string ZENRAREN_HTTP_API_PATH;
        /// <summary>
        /// 条码支付/刷卡消费
        /// </summary>
        /// <param name="merchant_no">商户号</param>
        /// <param name="terminal_id">终端号</param>
        /// <param name="access_token">令牌</param>
        /// <param name="terminal_trace">终端流水号</param>
        /// <param name="auth_no">授权码</param>
        /// <param name="total_fee">交易金额</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CKDBarCodePayReturnInfo CaiKeDuoBarCodePay(string merchant_no, string terminal_id, string access_token, string terminal_trace, string auth_no,string total_fee )
        {
            // The URL is rebuilt from the static fields on each call, so a change to them takes
            // effect on the next request.
            string url = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ZENRAREN_HTTP_API_PATH);
            // Stays null if parsing throws below, and in that case the caller receives null rather
            // than a fallback object.
            CKDBarCodePayReturnInfo returnInfo = null;
            //公共参数
            Dictionary<string, string> dictionary = new Dictionary<string, string>
            {
                { "access_token", access_token },
                { "version", "1.0" },

                { "auth_no", auth_no },
                { "merchant_no", merchant_no },
                
                { "terminal_trace", terminal_trace },
                { "total_fee", total_fee },
                { "timestamp", ToolsFunction.timeToTimeStamp(DateTime.Now) }
            };
            // The signature covers every entry above, including the timestamp taken once in the
            // initializer. terminal_id is passed as the signing key and is not itself one of the
            // posted parameters.
            string sign = CaiKeDuoPublicParameters(dictionary, terminal_id);
            // Added only after signing so the sign value is not part of its own input; adding it
            // earlier would change the hashed string.
            dictionary.Add("sign", sign);
            // Keys are sorted again here, so "sign" lands in its alphabetical position in the
            // posted body, not at the end.
            string paramSrc = getParamSrc(dictionary);
            // The dictionary holds at least the sign entry at this point, so getParamSrc returns a
            // non-empty string and this branch is taken.
            if (paramSrc!=null&&paramSrc.Length>0)
            {
                // Remains null when the post throws, and that null flows into xmlChangeJson, which
                // then returns null.
                string result = null;
                try
                {
                    // URL and body are logged before the post so they are recorded even if the
                    // call throws.
                    LogHelper.WriteDebugLog(typeof(CaiKeDuoPaymentAPI), "接口：" + url);
                    LogHelper.WriteDebugLog(typeof(CaiKeDuoPaymentAPI), "发送：" + paramSrc);
                    // Network or server failures are caught and only logged, so the method goes on
                    // to the parsing step instead of throwing.
                    result = RequestClient.CaiKeDuoPost(url, paramSrc);
                    LogHelper.WriteDebugLog(typeof(CaiKeDuoPaymentAPI), "返回：" + result);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(CaiKeDuoPaymentAPI), "异常：" + ex.Message, ex);
                }

                try
                {
                    // The reply is read as XML and flattened to a JSON object, so JsonHelper can
                    // fill the typed result by element name.
                    string strJson = xmlChangeJson(result);
                    if (strJson != null && strJson.Length > 0)
                        returnInfo = JsonHelper.FromJson<CKDBarCodePayReturnInfo>(strJson);
                    // Fallback when the reply was missing or not XML: resp_code is "" and resp_msg
                    // carries the raw reply, which is null if the post failed. Callers can tell
                    // this case from a server answer by the empty code.
                    if (returnInfo == null)
                    {
                        returnInfo = new CKDBarCodePayReturnInfo();
                        returnInfo.resp_code = "";
                        returnInfo.resp_msg = result;
                    }
                }
                catch (Exception ex)
                {
                    // Logged only; returnInfo keeps its current value, which is null if FromJson
                    // threw.
                    LogHelper.WriteErrorLog(typeof(CaiKeDuoPaymentAPI), "异常：" + ex.Message, ex);
                }

                // One combined debug entry with URL, request body and raw reply, written after
                // parsing whether or not the request succeeded.
                string str = string.Format("getFaceQRCode\r\nurl={0}\r\nparamSrc={1}\r\nresult={2}", url, paramSrc, result);
                LogHelper.WriteDebugLog(typeof(CaiKeDuoPaymentAPI), str);
            }
            // Null only if parsing threw; otherwise this is either the parsed reply or the
            // fallback object.
            return returnInfo;
        }
        /// <summary>
        /// 支付查询
        /// </summary>
        /// <param name="merchant_no">商户号</param>
        /// <param name="terminal_id">终端号</param>
        /// <param name="access_token">令牌</param>
        /// <param name="out_trade_no">订单号</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CKDPayQueryReturnInfo CaiKeDuoPayQuery(string merchant_no, string terminal_id, string access_token, string out_trade_no)
        {
            // Same flow as the barcode payment, but the parameter set has no version entry and is
            // keyed by out_trade_no.
            string url = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ZENRAREN_HTTP_API_PATH);
            CKDPayQueryReturnInfo returnInfo = null;
            //公共参数
            Dictionary<string, string> dictionary = new Dictionary<string, string>
            {
                { "access_token", access_token },
                { "merchant_no", merchant_no },
                { "out_trade_no", out_trade_no },
                { "timestamp", ToolsFunction.timeToTimeStamp(DateTime.Now) }
            };
            // As in the payment call, terminal_id is the signing key and the signature covers the
            // four entries above.
            string sign = CaiKeDuoPublicParameters(dictionary, terminal_id);
            dictionary.Add("sign", sign);
            string paramSrc = getParamSrc(dictionary);
            if (paramSrc!=null&&paramSrc.Length>0)
            {
                string result = null;
                try
                {
                    LogHelper.WriteDebugLog(typeof(CaiKeDuoPaymentAPI), "接口：" + url);
                    LogHelper.WriteDebugLog(typeof(CaiKeDuoPaymentAPI), "发送：" + paramSrc);
                    result = RequestClient.CaiKeDuoPost(url, paramSrc);
                    LogHelper.WriteDebugLog(typeof(CaiKeDuoPaymentAPI), "返回：" + result);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(CaiKeDuoPaymentAPI), "异常：" + ex.Message, ex);
                }
                // Unlike the other operations, this parsing step has no try block, so an exception
                // thrown by JsonHelper.FromJson propagates to the caller. xmlChangeJson catches
                // its own errors and returns null.
                string strJson = xmlChangeJson(result);
                if (strJson != null && strJson.Length > 0)
                    returnInfo = JsonHelper.FromJson<CKDPayQueryReturnInfo>(strJson);
                // Also reached when the post failed, giving resp_code "" and resp_msg null.
                if (returnInfo == null)
                {
                    returnInfo = new CKDPayQueryReturnInfo();
                    returnInfo.resp_code = "";
                    returnInfo.resp_msg = result;
                }

                string str = string.Format("getFaceQRCode\r\nurl={0}\r\nparamSrc={1}\r\nresult={2}", url, paramSrc, result);
                LogHelper.WriteDebugLog(typeof(CaiKeDuoPaymentAPI), str);
            }
            // The parsing step here yields either the parsed reply or the fallback object, never
            // null.
            return returnInfo;
        }
        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="merchant_no"></param>
        /// <param name="terminal_id"></param>
        /// <param name="access_token"></param>
        /// <param name="terminal_trace"></param>
        /// <param name="refund_fee"></param>
        /// <param name="out_trade_no"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CKDPayRefundReturnInfo CaiKeDuoPayRefund(string merchant_no, string terminal_id, string access_token, string terminal_trace,string refund_fee, string out_trade_no)
        {
            // Signs and posts refund_fee together with out_trade_no and terminal_trace, then
            // parses the reply the same way as the payment call.
            string url = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ZENRAREN_HTTP_API_PATH);
            CKDPayRefundReturnInfo returnInfo = null;
            //公共参数
            Dictionary<string, string> dictionary = new Dictionary<string, string>
            {
                { "access_token", access_token },
                { "version", "1.0" },
                { "merchant_no", merchant_no },
                { "out_trade_no", out_trade_no },
                { "terminal_trace", terminal_trace },
                { "refund_fee", refund_fee },
                { "timestamp", ToolsFunction.timeToTimeStamp(DateTime.Now) }
            };
            string sign = CaiKeDuoPublicParameters(dictionary, terminal_id);
            dictionary.Add("sign", sign);
            string paramSrc = getParamSrc(dictionary);
            if (paramSrc != null && paramSrc.Length > 0)
            {
                string result = null;
                try
                {
                    LogHelper.WriteDebugLog(typeof(CaiKeDuoPaymentAPI), "接口：" + url);
                    LogHelper.WriteDebugLog(typeof(CaiKeDuoPaymentAPI), "发送：" + paramSrc);
                    result = RequestClient.CaiKeDuoPost(url, paramSrc);
                    LogHelper.WriteDebugLog(typeof(CaiKeDuoPaymentAPI), "返回：" + result);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(CaiKeDuoPaymentAPI), "异常：" + ex.Message, ex);
                }
                // Parsing failures are logged and leave returnInfo null if FromJson threw, so
                // callers must handle a null result as well as the fallback object.
                try
                {
                    string strJson = xmlChangeJson(result);
                    if (strJson != null && strJson.Length > 0)
                        returnInfo = JsonHelper.FromJson<CKDPayRefundReturnInfo>(strJson);
                    if (returnInfo == null)
                    {
                        returnInfo = new CKDPayRefundReturnInfo();
                        returnInfo.resp_code = "";
                        returnInfo.resp_msg = result;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(CaiKeDuoPaymentAPI), "异常：" + ex.Message, ex);
                }

                string str = string.Format("getFaceQRCode\r\nurl={0}\r\nparamSrc={1}\r\nresult={2}", url, paramSrc, result);
                LogHelper.WriteDebugLog(typeof(CaiKeDuoPaymentAPI), str);
            }
            return returnInfo;
        }
        /// <summary>
        /// 退款查询
        /// </summary>
        /// <param name="merchant_no"></param>
        /// <param name="terminal_id"></param>
        /// <param name="access_token"></param>
        /// <param name="terminal_trace"></param>
        /// <param name="refund_fee"></param>
        /// <param name="out_trade_no"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CKDPayRefundQueryReturnInfo CaiKeDuoPayRefundQuery(string merchant_no, string terminal_id, string access_token, string terminal_trace,string refund_fee, string out_trade_no)
        {
            // The signed set contains access_token, merchant_no, out_trade_no, terminal_trace and
            // the timestamp; no version entry is sent.
            string url = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ZENRAREN_HTTP_API_PATH);
            CKDPayRefundQueryReturnInfo returnInfo = null;
            //公共参数
            Dictionary<string, string> dictionary = new Dictionary<string, string>
            {
                { "access_token", access_token },
                { "merchant_no", merchant_no },
                { "out_trade_no", out_trade_no },
                { "terminal_trace", terminal_trace },
                { "timestamp", ToolsFunction.timeToTimeStamp(DateTime.Now) }
            };
            // Signed with terminal_id as the key, before "sign" is added, like every other
            // operation.
            string sign = CaiKeDuoPublicParameters(dictionary, terminal_id);
            dictionary.Add("sign", sign);
            string paramSrc = getParamSrc(dictionary);
            if (paramSrc != null && paramSrc.Length > 0)
            {
                string result = null;
                try
                {
                    LogHelper.WriteDebugLog(typeof(CaiKeDuoPaymentAPI), "接口：" + url);
                    LogHelper.WriteDebugLog(typeof(CaiKeDuoPaymentAPI), "发送：" + paramSrc);
                    result = RequestClient.CaiKeDuoPost(url, paramSrc);
                    LogHelper.WriteDebugLog(typeof(CaiKeDuoPaymentAPI), "返回：" + result);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(CaiKeDuoPaymentAPI), "异常：" + ex.Message, ex);
                }
                try
                {
                    string strJson = xmlChangeJson(result);
                    if (strJson != null && strJson.Length > 0)
                        returnInfo = JsonHelper.FromJson<CKDPayRefundQueryReturnInfo>(strJson);
                    if (returnInfo == null)
                    {
                        returnInfo = new CKDPayRefundQueryReturnInfo();
                        returnInfo.resp_code = "";
                        returnInfo.resp_msg = result;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(CaiKeDuoPaymentAPI), "异常：" + ex.Message, ex);
                }

                string str = string.Format("getFaceQRCode\r\nurl={0}\r\nparamSrc={1}\r\nresult={2}", url, paramSrc, result);
                LogHelper.WriteDebugLog(typeof(CaiKeDuoPaymentAPI), str);
            }
            return returnInfo;
        }
        /// <summary>
        /// 顾客扫码下单付款
        /// </summary>
        /// <param name="merchant_no"></param>
        /// <param name="terminal_id"></param>
        /// <param name="access_token"></param>
        /// <param name="terminal_trace"></param>
        /// <param name="total_fee"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CKDUserScanQRCodeToPayReturnInfo CaiKeDuoUserScanQRCodeToPay(string merchant_no, string terminal_id, string access_token, string terminal_trace, string total_fee)
        {
            // Besides the payment fields, a fixed memo value is included in both the signature and
            // the posted body.
            string url = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ZENRAREN_HTTP_API_PATH);
            CKDUserScanQRCodeToPayReturnInfo returnInfo = null;
            //公共参数
            Dictionary<string, string> dictionary = new Dictionary<string, string>
            {
                { "access_token", access_token },
                { "version", "1.0" },
                { "merchant_no", merchant_no },
                { "terminal_trace", terminal_trace },
                { "total_fee", total_fee },
                { "memo", "head_img" },
                { "timestamp", ToolsFunction.timeToTimeStamp(DateTime.Now) }
            };
            string sign = CaiKeDuoPublicParameters(dictionary, terminal_id);
            dictionary.Add("sign", sign);
            string paramSrc = getParamSrc(dictionary);
            if (paramSrc != null && paramSrc.Length > 0)
            {
                string result = null;
                try
                {
                    LogHelper.WriteDebugLog(typeof(CaiKeDuoPaymentAPI), "接口：" + url);
                    LogHelper.WriteDebugLog(typeof(CaiKeDuoPaymentAPI), "发送：" + paramSrc);
                    result = RequestClient.CaiKeDuoPost(url, paramSrc);
                    LogHelper.WriteDebugLog(typeof(CaiKeDuoPaymentAPI), "返回：" + result);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(CaiKeDuoPaymentAPI), "异常：" + ex.Message, ex);
                }
                try
                {
                    string strJson = xmlChangeJson(result);
                    if (strJson != null && strJson.Length > 0)
                        returnInfo = JsonHelper.FromJson<CKDUserScanQRCodeToPayReturnInfo>(strJson);
                    if (returnInfo == null)
                    {
                        returnInfo = new CKDUserScanQRCodeToPayReturnInfo();
                        returnInfo.resp_code = "";
                        returnInfo.resp_msg = result;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(CaiKeDuoPaymentAPI), "异常：" + ex.Message, ex);
                }

                string str = string.Format("getFaceQRCode\r\nurl={0}\r\nparamSrc={1}\r\nresult={2}", url, paramSrc, result);
                LogHelper.WriteDebugLog(typeof(CaiKeDuoPaymentAPI), str);
            }
            return returnInfo;
        }
        /// <summary>
        /// 系统撤销API
        /// </summary>
        /// <param name="merchant_no"></param>
        /// <param name="terminal_id"></param>
        /// <param name="access_token"></param>
        /// <param name="terminal_trace"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, string> CaiKeDuoPayCancel(string merchant_no, string terminal_id, string access_token, string terminal_trace)
        {
            // Returns the reply fields as a plain string dictionary instead of a typed object.
            string url = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ZENRAREN_HTTP_API_PATH);
            // No fallback object is built here: the result is null when the post fails, the reply
            // is not XML, or parsing throws.
            Dictionary<string , string> returnInfo = null;
            //公共参数
            Dictionary<string, string> dictionary = new Dictionary<string, string>
            {
                { "access_token", access_token },
                { "merchant_no", merchant_no },
                { "terminal_trace", terminal_trace },
                { "timestamp", ToolsFunction.timeToTimeStamp(DateTime.Now) }
            };
            string sign = CaiKeDuoPublicParameters(dictionary, terminal_id);
            dictionary.Add("sign", sign);
            string paramSrc = getParamSrc(dictionary);
            if (paramSrc != null && paramSrc.Length > 0)
            {
                string result = null;
                try
                {
                    LogHelper.WriteDebugLog(typeof(CaiKeDuoPaymentAPI), "接口：" + url);
                    LogHelper.WriteDebugLog(typeof(CaiKeDuoPaymentAPI), "发送：" + paramSrc);
                    result = RequestClient.CaiKeDuoPost(url, paramSrc);
                    LogHelper.WriteDebugLog(typeof(CaiKeDuoPaymentAPI), "返回：" + result);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(CaiKeDuoPaymentAPI), "异常：" + ex.Message, ex);
                }
                try
                {
                    string strJson = xmlChangeJson(result);
                    if (strJson!=null&&strJson.Length>0)
                        returnInfo = JsonHelper.FromJson<Dictionary<string,string>>(strJson);
                }
                catch(Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(CaiKeDuoPaymentAPI), "异常：" + ex.Message, ex);
                }

                string str = string.Format("getFaceQRCode\r\nurl={0}\r\nparamSrc={1}\r\nresult={2}", url, paramSrc, result);
                LogHelper.WriteDebugLog(typeof(CaiKeDuoPaymentAPI), str);
            }
            return returnInfo;
        }







        /// <summary>
        /// 彩科多参数公共使用方法，获取sign签名的使用
        /// </summary>
        /// <param name="dictionary"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string CaiKeDuoPublicParameters(Dictionary<string,string> dictionary,string key)
        {

            // Builds the sorted "k=v&..." string, appends "&key=" plus the key, hashes it with MD5
            // to 32 hex characters and uppercases the result. For example, {b=2, a=1} with key "K"
            // hashes "a=1&b=2&key=K". Call this before adding "sign", or the old sign would be
            // hashed too.
            return MessageDigestAlgorithm5.GetMd5_32(getParamSrc(dictionary) + "&key=" + key).ToUpper();
        }
        /// <summary>
        /// 获取参数字符串
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getParamSrc(Dictionary<string,string > dictionary)
        {
            // Ordered by key with the default string comparer, so signing and posting the same
            // unchanged dictionary produce the same order.
            var ignoreCaseDictionary = from objDic in dictionary orderby objDic.Key select objDic;
            StringBuilder sb = new StringBuilder();
            foreach(KeyValuePair<string,string> objDic in ignoreCaseDictionary)
            {
                string key = objDic.Key;
                string Value = objDic.Value;
                // Values are appended unchanged, without URL encoding, and a null value becomes an
                // empty string through concatenation. For {b=2, a=1} the builder holds "a=1&b=2&".
                sb.Append(key + "=" + Value+"&");
            }
            // Drops the trailing '&' to give "a=1&b=2". An empty dictionary leaves the builder
            // empty, and Substring(0, -1) then throws ArgumentOutOfRangeException.
            return sb.ToString().Substring(0, sb.ToString().Length-1);
        }
        /// <summary>
        /// 彩科多后台返回异常信息，xml格式进行数据转换json格式
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string xmlChangeJson(string xml)
        {
            // Collects the root's direct child nodes, keyed by local name.
            Dictionary<string, string> request_dictionary = new Dictionary<string, string>();
            string jsonRequest = "";
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                // With no resolver, the parser does not fetch external entities or DTDs that the
                // reply refers to.
                xmldoc.XmlResolver = null;
                // A null or malformed reply throws here and ends in the catch below, which returns
                // null.
                xmldoc.LoadXml(xml);
                // Only direct children of the root are read. ChildNodes also includes text and
                // comment nodes, whose LocalName is "#text" or "#comment". For a nested child,
                // InnerText joins the text of all its descendants into one value.
                XmlNodeList xmlnode = xmldoc.DocumentElement.ChildNodes;
                for (int i = 0; i < xmlnode.Count; i++)
                {
                    // A repeated name makes Add throw, which sends the whole conversion to the
                    // catch and returns null. For example,
                    // <xml><resp_code>01</resp_code><resp_msg>ok</resp_msg></xml> yields
                    // resp_code=01 and resp_msg=ok.
                    request_dictionary.Add(xmlnode.Item(i).LocalName, xmlnode.Item(i).InnerText);
                }

                // A root with no children still serializes the empty dictionary, so the caller
                // gets a string rather than null in that case.
                jsonRequest = JsonHelper.ToJson(request_dictionary);
            }
            catch(Exception e)
            {
                // Errors are logged and turned into null; callers treat null or empty JSON as a
                // reply that could not be parsed.
                LogHelper.WriteErrorLog(typeof(CaiKeDuoPaymentAPI), "异常：" + e.Message, e);
                return null;
            }
            return jsonRequest;
        }
    }
}
