/*
 * Builds signed JSON requests for a payment gateway's trade endpoints (pay by scanned code, pay by
 * user-scanned QR, query, refund, refund query, cancel) and two plugin calls keyed by a cdkey,
 * then turns each reply into a model object. Each trade method fills a flat string dictionary,
 * adds nonceStr, bizModel and signType, and appends sign last via SignParameters, which sorts and
 * joins the pairs with getParamSrc and MD5-hashes them with the private key. Goods name, key,
 * cdkey and provider live in static fields shared by every call, so SetFuXiaoManPayOtherInfo must
 * run before any request or the initial values are sent. A reply that is empty or deserializes to
 * null becomes a stub with an empty code, a reply whose parsing throws gives null, and cancel
 * returns nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Newtonsoft.Json;
using BelleRa.Model.FuXiaoMan;

using System.Runtime.CompilerServices;

namespace BelleRa.FuXiaoManPayment
{
    /// <summary>
    /// All members are static, so the fields below are process-wide state shared by every caller
    /// and thread.
    /// </summary>
    class FuXiaoManPaymentAPI
    {
        /// <summary>
        /// Each method joins protocol, host and endpoint path as "{0}://{1}{2}", so changing these
        /// two fields redirects every request in the class.
        /// </summary>
        private static string ZENRAREN_HTTP_API_PROTOCOL = "http";
        private static string ZENRAREN_HTTP_API_ADDRESS = "paytest.mochui.com";
        /// <summary>
        /// Used only as the "&amp;key=" suffix of the signing string inside SignParameters; it is
        /// never added to the request body. It keeps its initializer until SetFuXiaoManPayOtherInfo
        /// runs.
        /// </summary>
        private static string privateKey = "";
        /// <summary>
        /// Sent as both goods_name and subject in the two pay requests.
        /// </summary>
        private static string m_goodsName = "电池";
        /// <summary>
        /// Sent inside the biz_extend_params JSON of both pay requests.
        /// </summary>
        private static string m_cdkey = "";
        /// <summary>
        /// When empty at request time, the pay methods overwrite it with "zft", and that value then
        /// persists for every later call.
        /// </summary>
        private static string m_provider = "";

        /// <summary>
        /// Overwrites all four static settings at once; the values apply to every later request in
        /// the process until the next call replaces them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetFuXiaoManPayOtherInfo(string strCompanyName, string prKey, string cdKey, string provider)
        {
            m_goodsName = strCompanyName;
            privateKey = prKey;
            m_cdkey = cdKey;
            m_provider = provider;
        }

        //扫一扫商家支付

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FXMBarCodePayReturnInfo FuXiaoManBarCodePay(string merchant_no, string terminal_id, string access_token, string terminal_trace, string auth_no, string total_fee, string terminal_ip)
        {
            // Same endpoint as FuXiaoManUserScanQRCodeToPay; the two requests differ only in the
            // body JSON (auth_no here, pay_entrance_type there).
            string strResource = "/v1/450/psfp/trade/uniformpay.do";
            string strUrl = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, strResource);

            FXMBarCodePayReturnInfo objPayRe = null;

            // 设置发送数据字典
            Dictionary<string, string> objData = new Dictionary<string, string>();
            // Dictionary.Add throws on a repeated key, so each field name may appear only once in
            // the request.
            objData.Add("merchant_no", merchant_no);
            objData.Add("terminal_id", terminal_id);
            objData.Add("terminal_trace", terminal_trace);
            objData.Add("version", "1.0");

            // The body is serialized to a JSON string and stored as a string value, so the
            // signature covers that exact JSON text, not its individual fields.
            Dictionary<string, string> dicData = new Dictionary<string, string>();
            dicData.Add("auth_no", auth_no);
            objData.Add("body", QuaviNex.Common.JsonHelper.ToJson(dicData));

            dicData = new Dictionary<string, string>();
            dicData.Add("pay_type", "80301");
            dicData.Add("cdkey", m_cdkey);
            // This lazy default writes to the shared static field, not a local, so it also changes
            // what FuXiaoManUserScanQRCodeToPay sends.
            if (string.IsNullOrEmpty(m_provider))
            {
                m_provider = "zft";
            }
            dicData.Add("provider", m_provider);         //第三方
            objData.Add("biz_extend_params", QuaviNex.Common.JsonHelper.ToJson(dicData));

            objData.Add("total_fee", total_fee);
            objData.Add("currency", "156");
            objData.Add("goods_name", m_goodsName);
            objData.Add("subject", m_goodsName);

            // The nonce is the current local time in milliseconds, so two requests built in the
            // same millisecond carry the same nonceStr.
            objData.Add("nonceStr", QuaviNex.Common.ToolsFunction.timeToTimeStampForMilliseconds(DateTime.Now));
            objData.Add("bizModel", "00001");
            objData.Add("signType", "MD5");
            // Sign must be the last field added: SignParameters reads the dictionary as it is at
            // this moment, so any field added afterwards would be sent but not covered by the
            // signature. signType and all earlier fields are part of the signed text, and sign
            // itself is not.
            objData.Add("sign", SignParameters(objData, privateKey));

            // The request is one flat JSON object whose nested parts (body, biz_extend_params) are
            // already strings.
            string strPayData = QuaviNex.Common.JsonHelper.ToJson(objData);
            // If serialization yields nothing, no request is sent and the method returns null.
            if (strPayData != null && strPayData.Length > 0)
            {
                // Starts empty so that a failed post still reaches the handling below, which then
                // builds a stub with an empty msg.
                string strWBE = "";
                try
                {
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(FuXiaoManPaymentAPI), "strUrl=" + strUrl);
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(FuXiaoManPaymentAPI), "strPayData=" + strPayData);

                    strWBE = QuaviNex.Core.HttpHelper.PostDataGetHtml(strUrl, strPayData, true, null, 30);
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(FuXiaoManPaymentAPI), "strWBE=" + strWBE);
                }
                catch (System.Exception ex)
                {
                    // The exception is only logged; control falls through to the reply handling
                    // with strWBE still empty.
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(FuXiaoManPaymentAPI), "Exception : " + ex.Message, ex);
                }
                try
                {
                    if (strWBE != null && strWBE.Length > 0)
                    {
                        objPayRe = QuaviNex.Common.JsonHelper.FromJson<FXMBarCodePayReturnInfo>(strWBE);
                    }

                    // The stub's empty code marks "no usable reply", and msg keeps the raw text
                    // for diagnosis. Example: a network failure leaves strWBE as "", so the caller
                    // gets code "" and msg "".
                    if (objPayRe == null)
                    {
                        objPayRe = new FXMBarCodePayReturnInfo();
                        objPayRe.code = "";
                        objPayRe.msg = strWBE;
                    }
                }
                catch (System.Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(FuXiaoManPaymentAPI), "Exception : " + ex.Message, ex);
                    // A reply whose deserialization throws yields null rather than a stub, so
                    // callers must check for both null and an empty code.
                    objPayRe = null;
                }
            }

            return objPayRe;
        }

        //扫二维码支付

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FXMBarCodePayReturnInfo FuXiaoManUserScanQRCodeToPay(string merchant_no, string terminal_id, string access_token, string terminal_trace, string total_fee)
        {
            // Builds the same signed request as FuXiaoManBarCodePay, except that the body carries
            // pay_entrance_type instead of a scanned auth_no.
            string strResource = "/v1/450/psfp/trade/uniformpay.do";
            string strUrl = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, strResource);

            FXMBarCodePayReturnInfo objPayRe = null;

            // 设置发送数据字典
            Dictionary<string, string> objData = new Dictionary<string, string>();
            objData.Add("merchant_no", merchant_no);
            objData.Add("terminal_id", terminal_id );
            objData.Add("terminal_trace", terminal_trace);
            objData.Add("version", "1.0");

            Dictionary<string, string> dicData = new Dictionary<string, string>();
            // No auth code is sent here; the body only sets the entrance type to "H5".
            dicData.Add("pay_entrance_type", "H5");
            objData.Add("body", QuaviNex.Common.JsonHelper.ToJson(dicData));

            dicData = new Dictionary<string, string>();
            dicData.Add("pay_type", "80301");
            dicData.Add("cdkey", m_cdkey);
            // Shares the static provider default with FuXiaoManBarCodePay.
            if (string.IsNullOrEmpty(m_provider))
            {
                m_provider = "zft";
            }
            dicData.Add("provider", m_provider);         //第三方
            objData.Add("biz_extend_params", QuaviNex.Common.JsonHelper.ToJson(dicData));

            objData.Add("total_fee", total_fee);
            objData.Add("currency", "156");
            objData.Add("goods_name", m_goodsName);
            objData.Add("subject", m_goodsName);

            // Millisecond-timestamp nonce, as in the other trade methods.
            objData.Add("nonceStr", QuaviNex.Common.ToolsFunction.timeToTimeStampForMilliseconds(DateTime.Now));
            objData.Add("bizModel", "00001");
            objData.Add("signType", "MD5");
            // Added last so that every field above is covered by the signature.
            objData.Add("sign", SignParameters(objData, privateKey));

            string strPayData = QuaviNex.Common.JsonHelper.ToJson(objData);
            if (strPayData != null && strPayData.Length > 0)
            {
                string strWBE = "";
                try
                {
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(FuXiaoManPaymentAPI), "strUrl=" + strUrl);
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(FuXiaoManPaymentAPI), "strPayData=" + strPayData);

                    strWBE = QuaviNex.Core.HttpHelper.PostDataGetHtml(strUrl, strPayData, true, null, 30);
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(FuXiaoManPaymentAPI), "strWBE=" + strWBE);
                }
                catch (System.Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(FuXiaoManPaymentAPI), "Exception : " + ex.Message, ex);
                }
                try
                {
                    if (strWBE != null && strWBE.Length > 0)
                    {
                        // Deserializes into the same result type as the bar-code pay.
                        objPayRe = QuaviNex.Common.JsonHelper.FromJson<FXMBarCodePayReturnInfo>(strWBE);
                    }
                    if (objPayRe == null)
                    {
                        objPayRe = new FXMBarCodePayReturnInfo();
                        objPayRe.code = "";
                        objPayRe.msg = strWBE;
                    }
                }
                catch (System.Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(FuXiaoManPaymentAPI), "Exception : " + ex.Message, ex);
                    // A parse failure returns null, as in FuXiaoManBarCodePay.
                    objPayRe = null;
                }
            }

            return objPayRe;
        }

        //支付查询

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FXMQueryPaymentResult FuXiaoManPayQuery(string merchant_no, string terminal_id, string terminal_trace)
        {
            // The query sends only the identifying fields plus nonce, bizModel, signType and sign;
            // unlike the pay requests it has no version, body or amount.
            string strResource = "/v1/450/psfp/trade/query.do";
            string strUrl = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, strResource);

            FXMQueryPaymentResult objPayRe = null;

            // 设置发送数据字典
            Dictionary<string, string> objData = new Dictionary<string, string>();
            objData.Add("merchant_no", merchant_no);
            objData.Add("terminal_id", terminal_id );
            // terminal_trace is the only trade identifier sent, so it must match the value used
            // when the payment was created.
            objData.Add("terminal_trace", terminal_trace);
            objData.Add("nonceStr", QuaviNex.Common.ToolsFunction.timeToTimeStampForMilliseconds(DateTime.Now));
            objData.Add("bizModel", "00001");
            objData.Add("signType", "MD5");
            // The signature covers the three identifiers and the three fixed fields added above.
            objData.Add("sign", SignParameters(objData, privateKey));

            string strPayData = QuaviNex.Common.JsonHelper.ToJson(objData);
            if (strPayData != null && strPayData.Length > 0)
            {
                string strWBE = "";
                try
                {
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(FuXiaoManPaymentAPI), "strUrl=" + strUrl);
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(FuXiaoManPaymentAPI), "strPayData=" + strPayData);

                    strWBE = QuaviNex.Core.HttpHelper.PostDataGetHtml(strUrl, strPayData, true, null, 30);
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(FuXiaoManPaymentAPI), "strWBE=" + strWBE);
                }
                catch (System.Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(FuXiaoManPaymentAPI), "Exception : " + ex.Message, ex);
                }
                try
                {
                    if (strWBE != null && strWBE.Length > 0)
                    {
                        // Deserializes into FXMQueryPaymentResult.
                        objPayRe = QuaviNex.Common.JsonHelper.FromJson<FXMQueryPaymentResult>(strWBE);
                    }

                    if (objPayRe == null)
                    {
                        objPayRe = new FXMQueryPaymentResult();
                        objPayRe.code = "";
                        objPayRe.msg = strWBE;
                    }
                }
                catch (System.Exception ex)
                {
                    // objPayRe is not reset here, but a throwing FromJson never assigns it, so the
                    // method still returns null in this case.
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(FuXiaoManPaymentAPI), "Exception : " + ex.Message, ex);
                }
            }

            return objPayRe;
        }

        //退款

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FXMPayRefundReturnInfo FuXiaoManPayRefund(string merchant_no, string terminal_id, string access_token, string terminal_trace, string out_trade_no, string total_fee, string mer_order_id)
        {
            // Refund request: the amount and the original merchant order id are signed together
            // with the terminal fields.
            string strResource = "/v1/450/psfp/trade/refund.do";
            string strUrl = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, strResource);

            FXMPayRefundReturnInfo objPayRe = null;

            // 设置发送数据字典
            Dictionary<string, string> objData = new Dictionary<string, string>();
            objData.Add("merchant_no", merchant_no);
            objData.Add("terminal_id", terminal_id );
            
            // The out_trade_no argument is sent as out_refund_no, and below, total_fee is sent as
            // refund_fee and mer_order_id as org_mer_order_id.
            objData.Add("out_refund_no", out_trade_no);
            objData.Add("terminal_trace", terminal_trace);

            objData.Add("refund_fee", total_fee);
            objData.Add("currency", "156");

            objData.Add("org_mer_order_id", mer_order_id);    //原始商户订单号

            objData.Add("nonceStr", QuaviNex.Common.ToolsFunction.timeToTimeStampForMilliseconds(DateTime.Now));
            objData.Add("bizModel", "00001");
            objData.Add("signType", "MD5");
            // The signature covers the refund amount, so changing any value after this line would
            // make the request fail verification.
            objData.Add("sign", SignParameters(objData, privateKey));


            string strPayData = QuaviNex.Common.JsonHelper.ToJson(objData);
            if (strPayData != null && strPayData.Length > 0)
            {
                string strWBE = "";
                try
                {
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(FuXiaoManPaymentAPI), "strUrl=" + strUrl);
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(FuXiaoManPaymentAPI), "strPayData=" + strPayData);

                    strWBE = QuaviNex.Core.HttpHelper.PostDataGetHtml(strUrl, strPayData, true, null, 30);
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(FuXiaoManPaymentAPI), "strWBE=" + strWBE);
                }
                catch (System.Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(FuXiaoManPaymentAPI), "Exception : " + ex.Message, ex);
                }
                try
                {
                    if (strWBE != null && strWBE.Length > 0)
                    {
                        // Deserializes into FXMPayRefundReturnInfo.
                        objPayRe = QuaviNex.Common.JsonHelper.FromJson<FXMPayRefundReturnInfo>(strWBE);
                    }

                    if (objPayRe == null)
                    {
                        objPayRe = new FXMPayRefundReturnInfo();
                        objPayRe.code = "";
                        objPayRe.msg = strWBE;
                    }
                }
                catch (System.Exception ex)
                {
                    // As in FuXiaoManPayQuery, a parse failure leaves objPayRe null.
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(FuXiaoManPaymentAPI), "Exception : " + ex.Message, ex);
                }
            }

            return objPayRe;
        }

        //退款查询

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FXMPayRefundQueryInfo FuXiaoManPayRefundQuery(string merchant_no, string terminal_id, string terminal_trace)
        {
            // The refund query sends only the terminal fields plus the signing fields;
            // terminal_trace selects the refund.
            string strResource = "/v1/450/psfp/trade/refund/query.do";
            string strUrl = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, strResource);

            FXMPayRefundQueryInfo objPayRe = null;

            // 设置发送数据字典
            Dictionary<string, string> objData = new Dictionary<string, string>();
            objData.Add("merchant_no", merchant_no);
            objData.Add("terminal_id", terminal_id );
         
            objData.Add("terminal_trace", terminal_trace);

            objData.Add("nonceStr", QuaviNex.Common.ToolsFunction.timeToTimeStampForMilliseconds(DateTime.Now));
            objData.Add("bizModel", "00001");
            objData.Add("signType", "MD5");
            objData.Add("sign", SignParameters(objData, privateKey));

            string strPayData = QuaviNex.Common.JsonHelper.ToJson(objData);
            if (strPayData != null && strPayData.Length > 0)
            {
                string strWBE = "";
                try
                {
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(FuXiaoManPaymentAPI), "strUrl=" + strUrl);
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(FuXiaoManPaymentAPI), "strPayData=" + strPayData);

                    strWBE = QuaviNex.Core.HttpHelper.PostDataGetHtml(strUrl, strPayData, true, null, 30);
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(FuXiaoManPaymentAPI), "strWBE=" + strWBE);
                }
                catch (System.Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(FuXiaoManPaymentAPI), "Exception : " + ex.Message, ex);
                }
                try
                {

                    if (strWBE != null && strWBE.Length > 0)
                    {
                        // Deserializes into FXMPayRefundQueryInfo.
                        objPayRe = QuaviNex.Common.JsonHelper.FromJson<FXMPayRefundQueryInfo>(strWBE);
                    }

                    if (objPayRe == null)
                    {
                        objPayRe = new FXMPayRefundQueryInfo();
                        objPayRe.code = "";
                        objPayRe.msg = strWBE;
                    }
                }
                catch (System.Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(FuXiaoManPaymentAPI), "Exception : " + ex.Message, ex);
                }
            }

            return objPayRe;
        }

        //支付取消

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void FuXiaoManPayCancel(string merchant_no, string terminal_id, string terminal_trace)
        {
            // Cancel builds and signs the request like the query but returns nothing; the reply is
            // only written to the debug log, so the caller cannot learn the outcome.
            string strResource = "/v1/450/psfp/trade/cancel.do";
            string strUrl = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, strResource);

            // 设置发送数据字典
            Dictionary<string, string> objData = new Dictionary<string, string>();
            objData.Add("merchant_no", merchant_no);
            objData.Add("terminal_id", terminal_id );
            objData.Add("terminal_trace", terminal_trace);

            objData.Add("nonceStr", QuaviNex.Common.ToolsFunction.timeToTimeStampForMilliseconds(DateTime.Now));
            objData.Add("bizModel", "00001");
            objData.Add("signType", "MD5");
            // Signed over the three identifiers and the three fixed fields.
            objData.Add("sign", SignParameters(objData, privateKey));

            string strPayData = QuaviNex.Common.JsonHelper.ToJson(objData);
            if (strPayData != null && strPayData.Length > 0)
            {
                string strWBE = "";
                try
                {
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(FuXiaoManPaymentAPI), "strUrl=" + strUrl);
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(FuXiaoManPaymentAPI), "strPayData=" + strPayData);

                    strWBE = QuaviNex.Core.HttpHelper.PostDataGetHtml(strUrl, strPayData, true, null, 30);
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(FuXiaoManPaymentAPI), "strWBE=" + strWBE);
                }
                catch (System.Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(FuXiaoManPaymentAPI), "Exception : " + ex.Message, ex);
                }
            }
        }

        //激活

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FXMPluginActive FuXiaoManPluginActive(string cdkey)
        {
            // Plugin activation does not sign anything; the cdkey travels in the URL path and the
            // request has an empty body.
            string strResource = "/v1/450-801/psfp/plugin/active.do";

            string strUrl = string.Format("{0}://{1}{2}{3}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, strResource, cdkey);

            FXMPluginActive objPayRe = null;
           
            // These entries are passed to the HTTP helper as request headers, not as body fields.
            System.Collections.Generic.Dictionary<string, string> objHeader = new Dictionary<string, string>();
            objHeader.Add("plugin-type", "json");

            // strPayData is computed only to gate the request below; it is never sent.
            string strPayData = QuaviNex.Common.JsonHelper.ToJson(objHeader);
            if (strPayData != null && strPayData.Length > 0)
            {
                string strWBE = "";
                try
                {
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(FuXiaoManPaymentAPI), "strUrl=" + strUrl);

                    // POSTs an empty string as the body together with the plugin-type header.
                    strWBE = QuaviNex.Core.HttpHelper.PostDataGetHtml(strUrl, "", true, objHeader, 30);
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(FuXiaoManPaymentAPI), "strWBE=" + strWBE);
                }
                catch (System.Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(FuXiaoManPaymentAPI), "Exception : " + ex.Message, ex);
                }
                try
                {
                    if (strWBE != null && strWBE.Length > 0)
                    {
                        objPayRe = QuaviNex.Common.JsonHelper.FromJson<FXMPluginActive>(strWBE);
                    }
                    
                    // Same stub rule as the trade methods: an empty code with the raw reply in
                    // msg.
                    if (objPayRe == null)
                    {
                        objPayRe = new FXMPluginActive();
                        objPayRe.code = "";
                        objPayRe.msg = strWBE;
                    }

                }
                catch (System.Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(FuXiaoManPaymentAPI), "Exception : " + ex.Message, ex);
                }
            }

            return objPayRe;
        }

// 获取激活插件包

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FXMPluginActive FuXiaoManPlugin(string cdkey)
        {
            // Fetches the plugin package by cdkey with a GET, using the same header and the same
            // result type as FuXiaoManPluginActive.
            string strResource = "/v1/450-805/psfp/plugin/cdkey.do";

            // The cdkey is appended straight onto the path, as in FuXiaoManPluginActive.
            string strUrl = string.Format("{0}://{1}{2}{3}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, strResource, cdkey);

            FXMPluginActive objPayRe = null;
           
            System.Collections.Generic.Dictionary<string, string> objHeader = new Dictionary<string, string>();
            objHeader.Add("plugin-type", "json");

            string strPayData = QuaviNex.Common.JsonHelper.ToJson(objHeader);

            if (strPayData != null && strPayData.Length > 0)
            {
                string strWBE = "";
                try
                {
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(FuXiaoManPaymentAPI), "strUrl=" + strUrl);

                    // Unlike every other call here, this one uses GET, and it takes only the URL
                    // and headers.
                    strWBE = QuaviNex.Core.HttpHelper.GetDataGetHtml(strUrl, objHeader);
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(FuXiaoManPaymentAPI), "strWBE=" + strWBE);
                }
                catch (System.Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(FuXiaoManPaymentAPI), "Exception : " + ex.Message, ex);
                }
                try
                {
                    if (strWBE != null && strWBE.Length > 0)
                    {
                        objPayRe = QuaviNex.Common.JsonHelper.FromJson<FXMPluginActive>(strWBE);
                    }

                    // An empty or null-deserializing reply becomes a stub with code "" and the raw
                    // text in msg.
                    if (objPayRe == null)
                    {
                        objPayRe = new FXMPluginActive();
                        objPayRe.code = "";
                        objPayRe.msg = strWBE;
                    }

                }
                catch (System.Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(FuXiaoManPaymentAPI), "Exception : " + ex.Message, ex);
                }
            }
            return objPayRe;
        }

        //签名函数
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string SignParameters(Dictionary<string, string> dictionary, string key)
        {
            // Produces the signature. Example: fields {b:"2", a:"1"} with key K give the source
            // "a=1&b=2&key=K", whose MD5 hex digest is uppercased and returned.
            string strSrc = getParamSrc(dictionary);
            // The key is appended after the sorted pairs, so it always comes last in the hashed
            // text regardless of field names.
            string strParam = strSrc + "&key=" + key;
            // Only strSrc is logged here, so the key itself does not appear in this log line.
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(FuXiaoManPaymentAPI), "SignParameters strParam=" + strSrc);

            // The digest is converted to uppercase, so the gateway must compare it in that case.
            string src = QuaviNex.DataAlgorithm.MessageDigestAlgorithm5.GetMd5_32(strParam).ToUpper();
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(FuXiaoManPaymentAPI), "SignParameters 签名 src = " + src);

            return src;
        }

        /// <summary>
        /// Joins the pairs as key=value&amp;key=value in key order. Values are inserted raw,
        /// without URL-encoding, and a null value contributes an empty string after "=".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getParamSrc(Dictionary<String, String> dictionary)
        {
            // OrderBy with the default string comparer orders keys culture-sensitively; the
            // gateway has to compute the same order or the signatures will not match.
            var paramItemOrderDic = dictionary.OrderBy(objDic => objDic.Key);

            StringBuilder paramSrc = new StringBuilder();
            foreach (var objDic in paramItemOrderDic)
            {
                String sParamItemKey = objDic.Key;
                String sParamItemValue = objDic.Value;
                paramSrc.Append(sParamItemKey + "=" + sParamItemValue + "&");
            }

            // Drops the trailing '&'. An empty dictionary would make the length -1, and Substring
            // then throws ArgumentOutOfRangeException; every caller in this class passes at least
            // the fixed signing fields.
            return paramSrc.ToString().Substring(0, paramSrc.ToString().Length-1);
        }
    }
}
