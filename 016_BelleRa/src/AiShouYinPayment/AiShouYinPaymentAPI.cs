/*
 * Builds signed JSON requests for a payment gateway's bar-code payment, payment query, refund,
 * refund query and cancel endpoints, plus two plugin activation calls keyed by a cdkey in the URL,
 * and maps each reply onto a model object. Each gateway method fills a dictionary of string fields
 * and appends a "sign" entry from SignParameters. SignParameters hashes getParamSrc's key-sorted
 * "k=v&k=v" text together with the private key. The dictionary is then serialized with JsonHelper
 * and posted. privateKey and m_goodsName are static, set through SetAiShouYinPayOtherInfo, and
 * shared by every request. Exceptions are logged, not thrown, so callers receive either null or a
 * placeholder reply object.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BelleRa.AiShouYinPayment
{
    /// <summary>
    /// Has no access modifier, so it is internal to its assembly. All members are static, and the
    /// class holds only process-wide configuration, with no per-request state.
    /// </summary>
    class AiShouYinPaymentAPI
    {
        /// <summary>
        /// The scheme and host below are joined with each method's path by string.Format as
        /// "{0}://{1}{2}". The plugin calls add a fourth "/{3}" segment for the cdkey.
        /// </summary>
        private static string ZENRAREN_HTTP_API_PROTOCOL = "https";
        private static string ZENRAREN_HTTP_API_ADDRESS = "api.payment.example";

        /// <summary>
        /// Appended as "&amp;key=" to the sorted parameter text before hashing, so every signature
        /// depends on it. It is never placed in the request body itself.
        /// </summary>
        private static string privateKey = "";
        /// <summary>
        /// Sent as both "body" and "goods_desc" on the two pay requests. Because it is static, the
        /// last SetAiShouYinPayOtherInfo call wins for every later request in the process.
        /// </summary>
        private static string m_goodsName = "示例多租户系统正式版";

        /// <summary>
        /// Call this before any signed request, so that SignParameters uses the configured key and
        /// the pay requests carry the configured goods name. Otherwise the field initializers above
        /// are used.
        /// </summary>
        public static void SetAiShouYinPayOtherInfo(string strCompanyName, string prKey)
        {
            m_goodsName = strCompanyName;
            privateKey = prKey;
        }

        /// <summary>
        /// 艾收银聚合扫码付款
        /// </summary>
        /// <param name="merchant_no">服务商号</param>
        /// <param name="terminal_id">收银设备号</param>
        /// <param name="access_token">扫码token</param>
        /// <param name="terminal_trace">商家订单号</param>
        /// <param name="auth_no">付款码支付后的条形码或二维码信息，目前通道支持微信/支付宝</param>
        /// <param name="total_fee">金额（分）</param>
        /// <param name="terminal_ip">终端 IP</param>
        /// <returns></returns>
        public static Model.AiShouYin.ASYBarCodePayReturnInfo AiShouYinBarCodePay(string merchant_no, string terminal_id,string access_token,string terminal_trace,string auth_no, string total_fee, string terminal_ip)
        {
            // The same endpoint path is also used by AiShouYinUserScanQRCodeToPay. The two
            // requests differ only in what extend_params carries.
            string AiShouYinApiAddress = "/gateway/pay/barcodeTrade";
            string AiShouYinUrl = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, AiShouYinApiAddress);

            Model.AiShouYin.ASYBarCodePayReturnInfo objAiShouYinBarCodePayReturnInfo = null;

            // Every field must be added before the "sign" entry, because the signature covers only
            // the keys present when SignParameters runs. Dictionary.Add throws on a duplicate key,
            // so each name may appear once.
            Dictionary<string, string> dataDic = new Dictionary<string, string>();
            dataDic.Add("merchant_no", merchant_no);
            dataDic.Add("terminal_id", terminal_id);
            dataDic.Add("terminal_trace", terminal_trace);
            // terminal_time is a fixed literal on both pay requests. The query, refund and cancel
            // requests send a fresh value from timeToTimeStampForMilliseconds instead.
            dataDic.Add("terminal_time", "20160310142415");

            // The nested dictionary is serialized to JSON text first. The outer dictionary
            // therefore holds it as a single string value, and that same text is both signed and
            // sent.
            Dictionary<string, string> extend_params = new Dictionary<string, string>();
            extend_params.Add("auth_no", auth_no);
            dataDic.Add("extend_params", QuaviNex.Common.JsonHelper.ToJson(extend_params));
            dataDic.Add("total_fee", total_fee);
            dataDic.Add("notify_url", "http://www.baidu.com");
            dataDic.Add("body", m_goodsName);
            dataDic.Add("goods_desc", m_goodsName);
            // goods_tag is whatever timeToTimeStampForMilliseconds returns for the current local
            // time, so it changes on every call.
            dataDic.Add("goods_tag", QuaviNex.Common.ToolsFunction.timeToTimeStampForMilliseconds(DateTime.Now));
            dataDic.Add("shop_code", "shop_code");
            dataDic.Add("validate", "ENABLE");
            
            // Computed over every entry added above, sorted by key. The sign key itself is absent
            // at this point, so it is not part of its own hash.
            dataDic.Add("sign", SignParameters(dataDic, privateKey));

            // The body is the full dictionary, sign included, as JSON. The null or empty guard
            // below skips the network call entirely if serialization yields nothing, and the
            // method then returns null.
            string sendData = QuaviNex.Common.JsonHelper.ToJson(dataDic);
            if (sendData != null && sendData.Length > 0)
            {
                // Starts as "" so that, if the HTTP call throws, the fallback below still builds a
                // placeholder with an empty msg instead of seeing an unassigned value.
                string strBackInfo = "";
                try
                {
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(AiShouYinPaymentAPI),"示例支付扫码付款URL:" + AiShouYinUrl);
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(AiShouYinPaymentAPI), "示例支付扫码付款发送的数据:" + sendData);

                    // Posts the JSON body with the arguments true, null and 30. Any exception is
                    // logged and swallowed, leaving strBackInfo as "".
                    strBackInfo = QuaviNex.Core.HttpHelper.PostDataGetHtml(AiShouYinUrl, sendData, true, null, 30);
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(AiShouYinPaymentAPI), "示例支付扫码付款返回数据:" + strBackInfo);
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(AiShouYinPaymentAPI), "示例支付扫码付款异常:" + ex.Message, ex);
                }

                // Parsing is wrapped separately from the HTTP call, so a reply that arrives but
                // fails to deserialize is logged under its own message.
                try
                {
                    if (strBackInfo != null && strBackInfo.Length > 0)
                    {
                        objAiShouYinBarCodePayReturnInfo = QuaviNex.Common.JsonHelper.FromJson<Model.AiShouYin.ASYBarCodePayReturnInfo>(strBackInfo);
                    }

                    // An empty reply, or one that deserializes to null, becomes a placeholder with
                    // code "" and the raw reply text in msg. Callers can tell it apart from a
                    // gateway answer by the empty code.
                    if (objAiShouYinBarCodePayReturnInfo == null)
                    {
                        objAiShouYinBarCodePayReturnInfo = new Model.AiShouYin.ASYBarCodePayReturnInfo();
                        objAiShouYinBarCodePayReturnInfo.code = "";
                        objAiShouYinBarCodePayReturnInfo.msg = strBackInfo;
                    }
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(AiShouYinPaymentAPI), "示例支付扫码付款转换为字典对象异常:" + ex.Message, ex);
                    // When FromJson throws, the method returns null, not a placeholder. Callers
                    // must handle both null and an empty code.
                    objAiShouYinBarCodePayReturnInfo = null;
                }
                
            }

            // Three outcomes are possible: a deserialized gateway reply, a placeholder with empty
            // code, or null (empty serialization or a parse exception).
            return objAiShouYinBarCodePayReturnInfo;
        }


        /// <summary>
        /// 艾收银主扫扫描付款码支付
        /// </summary>
        /// <param name="merchant_no">服务商号</param>
        /// <param name="terminal_id">收银设备号</param>
        /// <param name="access_token">扫码token</param>
        /// <param name="terminal_trace">商家订单号</param>
        /// <param name="total_fee">金额（分）</param>
        /// <returns></returns>
        public static Model.AiShouYin.ASYBarCodePayReturnInfo AiShouYinUserScanQRCodeToPay(string merchant_no, string terminal_id, string access_token, string terminal_trace, string total_fee)
        {
            // Same endpoint as AiShouYinBarCodePay. Apart from the log texts, this method differs
            // only in sending client_type instead of an auth_no inside extend_params.
            string AiShouYinApiAddress = "/gateway/pay/barcodeTrade";

            string AiShouYinUrl = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, AiShouYinApiAddress);

            Model.AiShouYin.ASYBarCodePayReturnInfo objAiShouYinBarCodePayReturnInfo = null;

            Dictionary<string, string> dataDic = new Dictionary<string, string>();
            dataDic.Add("merchant_no", merchant_no);
            dataDic.Add("terminal_id", terminal_id);
            dataDic.Add("terminal_trace", terminal_trace);
            dataDic.Add("terminal_time", "20160310142415");

            Dictionary<string, string> extend_params = new Dictionary<string, string>();
            // The client type comes from ASYClientEnum.ASYClientWechatH5. Because it sits inside
            // extend_params, changing it also changes the signed text.
            extend_params.Add("client_type", Model.AiShouYin.ASYClientEnum.ASYClientWechatH5);
            dataDic.Add("extend_params", QuaviNex.Common.JsonHelper.ToJson(extend_params));
            dataDic.Add("total_fee", total_fee);
            dataDic.Add("notify_url", "http://www.baidu.com");
            dataDic.Add("body", m_goodsName);
            dataDic.Add("goods_desc", m_goodsName);
            dataDic.Add("goods_tag", QuaviNex.Common.ToolsFunction.timeToTimeStampForMilliseconds(DateTime.Now));
            dataDic.Add("shop_code", "shop_code");
            dataDic.Add("validate", "ENABLE");

            // As in the bar-code request, every field must already be in dataDic here, or it would
            // be sent but left unsigned.
            dataDic.Add("sign", SignParameters(dataDic, privateKey));

            string sendData = QuaviNex.Common.JsonHelper.ToJson(dataDic);
            if (sendData != null && sendData.Length > 0)
            {
                string strBackInfo = "";
                try
                {
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(AiShouYinPaymentAPI), "扫易付主扫付款URL:" + AiShouYinUrl);
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(AiShouYinPaymentAPI), "扫易付主扫付款发送的数据:" + sendData);

                    // Posted with the same arguments as the bar-code request. On exception the
                    // reply stays "" and the fallback produces a placeholder with empty msg.
                    strBackInfo = QuaviNex.Core.HttpHelper.PostDataGetHtml(AiShouYinUrl, sendData, true, null, 30);
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(AiShouYinPaymentAPI), "扫易付主扫付款返回数据:" + strBackInfo);
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(AiShouYinPaymentAPI), "扫易付主扫付款异常:" + ex.Message, ex);
                }

                try
                {
                    if (strBackInfo != null && strBackInfo.Length > 0)
                    {
                        // Deserialized into ASYBarCodePayReturnInfo, the same model the bar-code
                        // payment returns, so both pay paths can share caller code.
                        objAiShouYinBarCodePayReturnInfo = QuaviNex.Common.JsonHelper.FromJson<Model.AiShouYin.ASYBarCodePayReturnInfo>(strBackInfo);
                    }

                    if (objAiShouYinBarCodePayReturnInfo == null)
                    {
                        objAiShouYinBarCodePayReturnInfo = new Model.AiShouYin.ASYBarCodePayReturnInfo();
                        objAiShouYinBarCodePayReturnInfo.code = "";
                        objAiShouYinBarCodePayReturnInfo.msg = strBackInfo;
                    }
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(AiShouYinPaymentAPI), "扫易付主扫付款转换为字典对象异常:" + ex.Message, ex);
                    // A parse exception yields null here, the same as in AiShouYinBarCodePay.
                    objAiShouYinBarCodePayReturnInfo = null;
                }

            }

            // Returns the parsed reply, a placeholder with code "", or null.
            return objAiShouYinBarCodePayReturnInfo;
        }


        /// <summary>
        /// 艾收银支付结果查询
        /// </summary>
        /// <param name="merchant_no">服务商号</param>
        /// <param name="terminal_id">收银设备号</param>
        /// <param name="terminal_trace">商家订单号</param>
        /// <returns></returns>
        public static Model.AiShouYin.ASYQueryPaymentResult AiShouYinPayQuery(string merchant_no, string terminal_id, string terminal_trace)
        {
            // The query is identified by merchant_no, terminal_id and terminal_trace.
            // terminal_trace should therefore match the value sent on the original pay request.
            string AiShouYinApiAddress = "/gateway/pay/queryPayTrade";
            string AiShouYinUrl = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, AiShouYinApiAddress);
            Model.AiShouYin.ASYQueryPaymentResult objAiShouYinQueryPaymentResult = null;

            Dictionary<string, string> dataDic = new Dictionary<string, string>();
            dataDic.Add("merchant_no", merchant_no);
            dataDic.Add("terminal_id", terminal_id);
            dataDic.Add("terminal_trace", terminal_trace);
            // Example of the text that gets signed for this request, with values M, T, O and X:
            // "merchant_no=M&shop_code=shop_code&terminal_id=T&terminal_time=X&terminal_trace=O&validate=ENABLE",
            // followed by "&key=" and the private key.
            dataDic.Add("terminal_time", QuaviNex.Common.ToolsFunction.timeToTimeStampForMilliseconds(DateTime.Now));
            dataDic.Add("shop_code", "shop_code");
            dataDic.Add("validate", "ENABLE");

            // Added last, after terminal_time, so the per-call time value is covered by the
            // signature.
            dataDic.Add("sign", SignParameters(dataDic, privateKey));

            string sendData = QuaviNex.Common.JsonHelper.ToJson(dataDic);
            if (sendData != null && sendData.Length > 0)
            {
                string strBackInfo = "";
                try
                {
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(AiShouYinPaymentAPI), "示例支付扫码查询URL:" + AiShouYinUrl);
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(AiShouYinPaymentAPI), "示例支付扫码查询发送的数据:" + sendData);
                    // Uses the same post helper and arguments as the pay requests. A thrown
                    // exception leaves strBackInfo at "".
                    strBackInfo = QuaviNex.Core.HttpHelper.PostDataGetHtml(AiShouYinUrl, sendData, true, null, 30);
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(AiShouYinPaymentAPI), "示例支付扫码查询返回数据:" + strBackInfo);
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(AiShouYinPaymentAPI), "示例支付扫码查询异常:" + ex.Message, ex);
                }

                try
                {
                    if (strBackInfo != null && strBackInfo.Length > 0)
                    {
                        // Unlike the pay methods, the catch below does not reset the result. A
                        // throwing FromJson leaves it at its initial null, so the outcome is the
                        // same.
                        objAiShouYinQueryPaymentResult = QuaviNex.Common.JsonHelper.FromJson<Model.AiShouYin.ASYQueryPaymentResult>(strBackInfo);
                    }

                    if (objAiShouYinQueryPaymentResult == null)
                    {
                        objAiShouYinQueryPaymentResult = new Model.AiShouYin.ASYQueryPaymentResult();
                        objAiShouYinQueryPaymentResult.code = "";
                        objAiShouYinQueryPaymentResult.msg = strBackInfo;
                    }
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(AiShouYinPaymentAPI), "示例支付扫码查询转换为字典对象异常:" + ex.Message, ex);
                }
            }

            // Returns the parsed query result, a placeholder with code "" and the raw reply in
            // msg, or null.
            return objAiShouYinQueryPaymentResult;
        }


        /// <summary>
        /// 艾收银扫码付款退款
        /// </summary>
        /// <param name="merchant_no">服务商号</param>
        /// <param name="terminal_id">收银设备号</param>
        /// <param name="terminal_trace">商家订单号</param>
        /// <param name="out_trade_no">扫易付退款时给出退款款项订单号</param>
        /// <param name="total_fee">金额（分）</param>
        /// <returns></returns>
        public static Model.AiShouYin.ASYPayRefundReturnInfo AiShouYinPayRefund(string merchant_no, string terminal_id, string access_token, string terminal_trace, string out_trade_no,string total_fee, string mer_order_id)
        {
            // Refund request. Unlike the queries, it carries out_trade_no, an amount and a
            // refund_tag, all of which are signed.
            string AiShouYinApiAddress = "/gateway/pay/refund";
            string AiShouYinUrl = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, AiShouYinApiAddress);
            Model.AiShouYin.ASYPayRefundReturnInfo objAiShouYinPayRefundReturnInfo  = null;

            Dictionary<string, string> dataDic = new Dictionary<string, string>();
            dataDic.Add("merchant_no", merchant_no);
            dataDic.Add("terminal_id", terminal_id);
            dataDic.Add("out_trade_no", out_trade_no);
            dataDic.Add("terminal_trace", terminal_trace);
            // The gateway field is refund_fee, but its value comes from the total_fee parameter,
            // in the same fen unit the documentation above gives.
            dataDic.Add("refund_fee", total_fee);
            dataDic.Add("notify_url", "http://www.baidu.com");
            // refund_tag carries the caller's mer_order_id. That parameter and access_token are
            // missing from the XML docs above.
            dataDic.Add("refund_tag", mer_order_id);
            dataDic.Add("terminal_time", QuaviNex.Common.ToolsFunction.timeToTimeStampForMilliseconds(DateTime.Now));
            dataDic.Add("shop_code", "shop_code");
            dataDic.Add("validate", "ENABLE");

            // Signed after every refund field is present, so out_trade_no, refund_fee and
            // refund_tag are all covered by the hash.
            dataDic.Add("sign", SignParameters(dataDic, privateKey));

            string sendData = QuaviNex.Common.JsonHelper.ToJson(dataDic);
            if (sendData != null && sendData.Length > 0)
            {
                string strBackInfo = "";
                try
                {
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(AiShouYinPaymentAPI), "示例支付扫码付款退款URL:" + AiShouYinUrl);
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(AiShouYinPaymentAPI), "示例支付扫码付款退款发送的数据:" + sendData);
                    // A failed post is logged and swallowed. The fallback below then yields a
                    // placeholder whose msg is "".
                    strBackInfo = QuaviNex.Core.HttpHelper.PostDataGetHtml(AiShouYinUrl, sendData, true, null, 30);
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(AiShouYinPaymentAPI), "示例支付扫码付款退款返回数据:" + strBackInfo);
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(AiShouYinPaymentAPI), "示例支付扫码付款退款异常:" + ex.Message, ex);
                }

                try
                {
                    if (strBackInfo != null && strBackInfo.Length > 0)
                    {
                        // Deserialized into ASYPayRefundReturnInfo. A parse exception is logged in
                        // the catch and leaves the result null.
                        objAiShouYinPayRefundReturnInfo = QuaviNex.Common.JsonHelper.FromJson<Model.AiShouYin.ASYPayRefundReturnInfo>(strBackInfo);
                    }

                    if (objAiShouYinPayRefundReturnInfo == null)
                    {
                        objAiShouYinPayRefundReturnInfo = new Model.AiShouYin.ASYPayRefundReturnInfo();
                        objAiShouYinPayRefundReturnInfo.code = "";
                        objAiShouYinPayRefundReturnInfo.msg = strBackInfo;
                    }
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(AiShouYinPaymentAPI), "示例支付扫码付款退款转换为字典对象异常:" + ex.Message, ex);
                }
            }

            // Returns the refund reply, a placeholder with code "", or null.
            return objAiShouYinPayRefundReturnInfo;
        }


        /// <summary>
        /// 艾收银扫码付款退款查询
        /// </summary>
        /// <param name="merchant_no">服务商号</param>
        /// <param name="terminal_id">收银设备号</param>
        /// <param name="terminal_trace">商家订单号</param>
        /// <returns></returns>
        public static Model.AiShouYin.ASYPayRefundQueryInfo AiShouYinPayRefundQuery(string merchant_no, string terminal_id, string terminal_trace)
        {
            // Takes the same three identifiers as AiShouYinPayQuery and posts to a separate
            // refund-query path. The dictionary build and signing steps are the same.
            string AiShouYinApiAddress = "/gateway/pay/queryRefundTrade";
            string AiShouYinUrl = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, AiShouYinApiAddress);
            Model.AiShouYin.ASYPayRefundQueryInfo objAiShouYinPayRefundQueryInfo = null;

            Dictionary<string, string> dataDic = new Dictionary<string, string>();
            dataDic.Add("merchant_no", merchant_no);
            dataDic.Add("terminal_id", terminal_id);
            dataDic.Add("terminal_trace", terminal_trace);
            dataDic.Add("terminal_time", QuaviNex.Common.ToolsFunction.timeToTimeStampForMilliseconds(DateTime.Now));
            dataDic.Add("shop_code", "shop_code");
            dataDic.Add("validate", "ENABLE");

            // The signature covers the six fields above, sorted by key as in the AiShouYinPayQuery
            // example.
            dataDic.Add("sign", SignParameters(dataDic, privateKey));

            string sendData = QuaviNex.Common.JsonHelper.ToJson(dataDic);
            if (sendData != null && sendData.Length > 0)
            {
                string strBackInfo = "";
                try
                {
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(AiShouYinPaymentAPI), "示例支付扫码付款退款查询URL:" + AiShouYinUrl);
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(AiShouYinPaymentAPI), "示例支付扫码付款退款查询发送的数据:" + sendData);
                    strBackInfo = QuaviNex.Core.HttpHelper.PostDataGetHtml(AiShouYinUrl, sendData, true, null, 30);
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(AiShouYinPaymentAPI), "示例支付扫码付款退款查询返回数据:" + strBackInfo);
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(AiShouYinPaymentAPI), "示例支付扫码付款退款查询异常:" + ex.Message, ex);
                }

                try
                {
                    if (strBackInfo != null && strBackInfo.Length > 0)
                    {
                        // Deserialized into ASYPayRefundQueryInfo. An empty or null result falls
                        // through to the placeholder below.
                        objAiShouYinPayRefundQueryInfo = QuaviNex.Common.JsonHelper.FromJson<Model.AiShouYin.ASYPayRefundQueryInfo>(strBackInfo);
                    }

                    if (objAiShouYinPayRefundQueryInfo == null)
                    {
                        objAiShouYinPayRefundQueryInfo = new Model.AiShouYin.ASYPayRefundQueryInfo();
                        objAiShouYinPayRefundQueryInfo.code = "";
                        objAiShouYinPayRefundQueryInfo.msg = strBackInfo;
                    }
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(AiShouYinPaymentAPI), "示例支付扫码付款退款查询转换为字典对象异常:" + ex.Message, ex);
                }
            }

            // Returns the refund-query reply, a placeholder with code "", or null.
            return objAiShouYinPayRefundQueryInfo;
        }

        /// <summary>
        /// 艾收银撤销
        /// </summary>
        /// <param name="merchant_no">服务商号</param>
        /// <param name="terminal_id">收银设备号</param>
        /// <param name="terminal_trace">商家订单号</param>
        public static void AiShouYinPayCancel(string merchant_no, string terminal_id, string terminal_trace)
        {
            // Builds and signs the request the same way as the queries, but returns nothing. The
            // caller cannot learn from this method whether the cancel succeeded.
            string AiShouYinApiAddress = "/gateway/pay/cancel";
            string AiShouYinUrl = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, AiShouYinApiAddress);

            Dictionary<string, string> dataDic = new Dictionary<string, string>();
            dataDic.Add("merchant_no", merchant_no);
            dataDic.Add("terminal_id", terminal_id);
            dataDic.Add("terminal_trace", terminal_trace);
            dataDic.Add("terminal_time", QuaviNex.Common.ToolsFunction.timeToTimeStampForMilliseconds(DateTime.Now));
            dataDic.Add("shop_code", "shop_code");
            dataDic.Add("validate", "ENABLE");

            // Signed the same way as the query requests, over the six fields above.
            dataDic.Add("sign", SignParameters(dataDic, privateKey));

            string sendData = QuaviNex.Common.JsonHelper.ToJson(dataDic);
            if (sendData != null && sendData.Length > 0)
            {
                string strBackInfo = "";
                try
                {
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(AiShouYinPaymentAPI), "示例支付扫码撤销URL:" + AiShouYinUrl);
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(AiShouYinPaymentAPI), "示例支付扫码撤销发送的数据:" + sendData);
                    // The reply is only written to the debug log. It is never parsed, and a
                    // failure shows up only in the error log.
                    strBackInfo = QuaviNex.Core.HttpHelper.PostDataGetHtml(AiShouYinUrl, sendData, true, null, 30);
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(AiShouYinPaymentAPI), "示例支付扫码撤销返回数据:" + strBackInfo);
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(AiShouYinPaymentAPI), "示例支付扫码撤销异常:" + ex.Message, ex);
                }

            }
        }


        /// <summary>
        /// 扫易付开通
        /// </summary>
        /// <param name="cdkey">激活码</param>
        /// <returns></returns>
        public static Model.AiShouYin.ASYPluginActive AiShouYinPluginActive(string cdkey)
        {
            string AiShouYinApiAddress = "/paysystem/tzxemv/active/plugin";
            // The cdkey is inserted raw as the last path segment, with no escaping. Characters
            // that are special in URLs therefore reach the request line as they are.
            string AiShouYinUrl = string.Format("{0}://{1}{2}/{3}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, AiShouYinApiAddress,cdkey);
            Model.AiShouYin.ASYPluginActive objAiShouYinPluginActive = null;

            Dictionary<string, string> dataDic = new Dictionary<string, string>();
            // This request is unsigned: no privateKey, no sign field. It depends only on the cdkey
            // in the path and this one "action" entry.
            dataDic.Add("action", "status");

            // sendData serves only the non-empty guard below. The JSON string itself is never
            // sent, because the post passes "" as its body.
            string sendData = QuaviNex.Common.JsonHelper.ToJson(dataDic);
            if (sendData != null && sendData.Length > 0)
            {
                string strBackInfo = "";
                try
                {
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(AiShouYinPaymentAPI), "示例支付扫码激活URL:" + AiShouYinUrl);
                    // Unlike the gateway calls, this passes an empty body and hands dataDic to
                    // PostDataGetHtml as its fourth argument.
                    strBackInfo = QuaviNex.Core.HttpHelper.PostDataGetHtml(AiShouYinUrl,"", true, dataDic, 30);
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(AiShouYinPaymentAPI), "示例支付扫码激活返回数据:" + strBackInfo);
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(AiShouYinPaymentAPI), "示例支付扫码激活异常:" + ex.Message, ex);
                }

                try
                {
                    if (strBackInfo != null && strBackInfo.Length > 0)
                    {
                        // Deserialized into ASYPluginActive. The same model is used by
                        // AiShouYinPlugin, so both plugin calls can be checked by one routine.
                        objAiShouYinPluginActive = QuaviNex.Common.JsonHelper.FromJson<Model.AiShouYin.ASYPluginActive>(strBackInfo);
                    }

                    if (objAiShouYinPluginActive == null)
                    {
                        objAiShouYinPluginActive = new Model.AiShouYin.ASYPluginActive();
                        objAiShouYinPluginActive.code = "";
                        objAiShouYinPluginActive.msg = strBackInfo;
                    }
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(AiShouYinPaymentAPI), "艾收银扫码激活转换为字典对象异常:" + ex.Message, ex);
                }
            }

            // Returns the plugin reply, a placeholder with code "", or null if parsing threw.
            return objAiShouYinPluginActive;
        }

        /// <summary>
        /// 扫易付激活
        /// </summary>
        /// <param name="cdkey">激活码</param>
        /// <returns></returns>
        public static Model.AiShouYin.ASYPluginActive AiShouYinPlugin(string cdkey)
        {
            // Same shape as AiShouYinPluginActive, but it uses a different path and an HTTP GET
            // through GetDataGetHtml in place of a post.
            string AiShouYinApiAddress = "/paysystem/tzxemv/p/basic";
            string AiShouYinUrl = string.Format("{0}://{1}{2}/{3}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, AiShouYinApiAddress, cdkey);
            Model.AiShouYin.ASYPluginActive objAiShouYinPluginActive = null;

            Dictionary<string, string> dataDic = new Dictionary<string, string>();
            dataDic.Add("action", "status");

            string sendData = QuaviNex.Common.JsonHelper.ToJson(dataDic);
            if (sendData != null && sendData.Length > 0)
            {
                string strBackInfo = "";
                try
                {
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(AiShouYinPaymentAPI), "示例支付扫码激活URL:" + AiShouYinUrl);
                    // dataDic is passed to GetDataGetHtml, and sendData is again used only for the
                    // guard above.
                    strBackInfo = QuaviNex.Core.HttpHelper.GetDataGetHtml(AiShouYinUrl, dataDic);
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(AiShouYinPaymentAPI), "示例支付扫码激活返回数据:" + strBackInfo);
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(AiShouYinPaymentAPI), "示例支付扫码激活异常:" + ex.Message, ex);
                }

                try
                {
                    if (strBackInfo != null && strBackInfo.Length > 0)
                    {
                        // Parsed into the same ASYPluginActive model. An empty or null reply
                        // becomes a placeholder with code "" and msg holding the raw reply.
                        objAiShouYinPluginActive = QuaviNex.Common.JsonHelper.FromJson<Model.AiShouYin.ASYPluginActive>(strBackInfo);
                    }

                    if (objAiShouYinPluginActive == null)
                    {
                        objAiShouYinPluginActive = new Model.AiShouYin.ASYPluginActive();
                        objAiShouYinPluginActive.code = "";
                        objAiShouYinPluginActive.msg = strBackInfo;
                    }
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(AiShouYinPaymentAPI), "艾收银扫码激活转换为字典对象异常:" + ex.Message, ex);
                }
            }

            // Returns the parsed reply, a placeholder with code "", or null if parsing threw.
            return objAiShouYinPluginActive;
        }



        /// <summary>
        /// Produces the "sign" value: the key-sorted parameter text plus "&amp;key=" and the key,
        /// hashed with GetMd5_32 and upper-cased. Example: for {a=1, b=2} and key K, the hashed
        /// text is "a=1&amp;b=2&amp;key=K".
        /// </summary>
        private static string SignParameters(Dictionary<string, string> dictionary, string key)
        {
            // Parameter order, separators and the "&key=" suffix all feed the hash. Changing any
            // of them changes every signature.
            string mdPlaintext = getParamSrc(dictionary) + "&key=" + key;

            // getParamSrc is run a second time here so that the logged text shows "******" in
            // place of the key. The key therefore never reaches the debug log.
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(AiShouYinPaymentAPI), "签名数据:" + getParamSrc(dictionary) + "&key=******");

            // ToUpper upper-cases the hex digest regardless of the case GetMd5_32 produces.
            string mdString = QuaviNex.DataAlgorithm.MessageDigestAlgorithm5.GetMd5_32(mdPlaintext).ToUpper();

            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(AiShouYinPaymentAPI), "得到MD5:" + mdString);

            return mdString;
        }



        /// <summary>
        /// Joins the entries as "key=value", sorted by key with "&amp;" between them. Values are
        /// inserted as they are, with no encoding. A null value becomes empty text, because string
        /// concatenation treats null as "".
        /// </summary>
        public static string getParamSrc(Dictionary<string, string> dictionary)
        {
            // OrderBy uses the default string comparer. Sorting is required so the signed text
            // does not depend on the order the fields were added.
            IOrderedEnumerable<KeyValuePair<string, string>> dd = dictionary.OrderBy(objDic => objDic.Key);
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> objDic in dd)
            {
                String key = objDic.Key;
                String val = objDic.Value;

                // Every entry is followed by "&", so the text always ends with one extra
                // separator, removed below. Example: {terminal_id=T, merchant_no=M} builds
                // "merchant_no=M&terminal_id=T&".
                sb.Append(key + "=" + val + "&");
            }
            // Drops the trailing "&". For an empty dictionary the length is 0, so Substring(0, -1)
            // throws ArgumentOutOfRangeException. Every caller here adds at least one entry.
            return sb.ToString().Substring(0, sb.ToString().Length - 1);
        }
    }
}
