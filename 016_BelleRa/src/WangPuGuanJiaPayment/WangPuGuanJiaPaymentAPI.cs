/*
 * Sends acquiring requests (bar-code payment, user-scan payment, order query, refund, refund query
 * and order cancel) to one HTTP payment service as encrypted JSON envelopes, and turns the
 * encrypted replies back into typed result objects. Each request method follows the same path. It
 * builds a field dictionary, passes it to getPaymentData, and POSTs the envelope. It then parses
 * the reply envelope, passes its signature and privateKey to AesRsaUtil.RSADecrypt to get the key
 * for AesRsaUtil.decryptData, deserializes the plaintext, and copies code and msg from the outer
 * envelope. All calls share the static key and organization fields, so
 * SetWangPuGuanJiaPayOtherInfo must run before the first request for configured values to be used.
 * Network and reply errors are logged and not rethrown, but the amount parse and envelope building
 * run outside any try block.
 */
namespace BelleRa.WangPuGuanJiaPayment
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography;
    using System.Text;
    using QuaviNex.Common;
    using QuaviNex.Core;
    using QuaviNex.Log;
    using BelleRa.Model.SuiXingFu;
    using BelleRa.Model.WangPuGuanJia;

    /// <summary>
    /// Static-only wrapper with no instance state, so the configuration fields below are shared by
    /// every caller in the process.
    /// </summary>
    internal class WangPuGuanJiaPaymentAPI
    {
        /// <summary>
        /// Joined with ZENRAREN_HTTP_API_ADDRESS as "{0}://{1}" and then an
        /// /acquiring/&lt;operation&gt; path in each request method.
        /// </summary>
        private static string ZENRAREN_HTTP_API_PROTOCOL = "http";
        /// <summary>
        /// Host and base path only; each method appends its own operation, e.g.
        /// /acquiring/orderQuery for the order query.
        /// </summary>
        private static string ZENRAREN_HTTP_API_ADDRESS = "203.0.113.10:8100/paymentService/wpay/hmsPayment";
        /// <summary>
        /// Handed by each method to getPaymentData, which passes it to RSASign to encrypt the
        /// per-request AES key; replaced by SetWangPuGuanJiaPayOtherInfo.
        /// </summary>
        private static string publicKey = "YOUR_PUBLIC_KEY";
        /// <summary>
        /// Used only on replies, where it turns the response signature back into the key that
        /// decrypts the response data.
        /// </summary>
        private static string privateKey = "YOUR_PRIVATE_KEY";
        /// <summary>
        /// Sent as pay_return_url by the user-scan request only; no setter in this class changes
        /// it.
        /// </summary>
        private static string m_strZenrarenCallback_Url = "http://XXXXXX/xxxx_path.aspx";
        /// <summary>
        /// Sent twice per request: inside the encrypted data by each method's dictionary, and in
        /// clear in the outer envelope built by getPaymentData.
        /// </summary>
        private static string organiz_no = "YOUR_ORGANIZ_NO";

        /// <summary>
        /// Overwrites the organization number and both keys for all later requests from any caller;
        /// the endpoint and callback address stay fixed. Nothing is validated, so empty or null
        /// values are passed on as they are.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetWangPuGuanJiaPayOtherInfo(string organizNo, string puKey, string prKey)
        {
            organiz_no = organizNo;
            publicKey = puKey;
            privateKey = prKey;
        }

        /// <summary>
        /// 王铺管家支付宝、微信 条码支付   付款码推送商户收款并验单接口 付款码推送商户收款并验单接口
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WPGJBarCodePayReturnInfo WangPuGuanJiaBarCodePay(string merchant_no, string terminal_id, string access_token, string terminal_trace, string auth_no, string total_fee, string terminal_ip)
        {
            string zenraren_unifiedorder_url = string.Format("{0}://{1}/acquiring/barCodePay", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);
            WPGJBarCodePayReturnInfo responseData = null;
            Dictionary<string, string> requestData = new Dictionary<string, string>();
            requestData.Add("organiz_no", organiz_no);
            requestData.Add("merchant_no", merchant_no);
            requestData.Add("access_token", access_token);
            requestData.Add("terminal_id", terminal_id);
            requestData.Add("auth_no", auth_no);
            requestData.Add("terminal_trace", terminal_trace);
            // total_fee arrives as text in hundredths and is sent in whole units with two
            // decimals: "1234" becomes 12.34 and "5" becomes 0.05. decimal.Parse sits outside any
            // try, so an empty or non-numeric amount throws to the caller before anything is sent.
            decimal fValue = decimal.Parse(total_fee) / 100;
            requestData.Add("total_fee", fValue.ToString("############0.00"));

            // terminal_ip is optional: when null or empty the key is left out of the request
            // entirely rather than sent blank.
            if (!string.IsNullOrEmpty(terminal_ip))
            {
                requestData.Add("terminal_ip", terminal_ip);
            }
          
            // If the envelope comes back null or empty, the request is skipped and the method
            // returns null.
            string postDataJson = getPaymentData(requestData, publicKey);
            if (postDataJson != null && postDataJson.Length > 0)
            {
                // Starts empty so that a failed POST still reaches the fallback below, which then
                // returns an object with empty code and msg instead of null.
                string postResultJson = "";

                try
                {
                    string logData = string.Format("发起统一下单请求。api_url:{0},接收到HTTP POST请求内容,Data={1}", zenraren_unifiedorder_url, postDataJson);
                    LogHelper.WriteDebugLog(typeof(WangPuGuanJiaPaymentAPI), logData);
                    // An exception from the POST is logged in the catch below and leaves
                    // postResultJson empty; the parse block still runs afterwards.
                    postResultJson = HttpHelper.PostDataGetHtml(zenraren_unifiedorder_url, postDataJson, true, null, 30);
                    logData = string.Format("发起统一下单请求。api_url:{0},接收到HTTP POST请求内容,Data={1},VALUE={2}。", zenraren_unifiedorder_url, postDataJson, postResultJson);
                    LogHelper.WriteDebugLog(typeof(WangPuGuanJiaPaymentAPI), logData);

                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(WangPuGuanJiaPaymentAPI), "获取支付信息请求报错。" + ex.Message, ex);
                }

                try
                {

                    if (postResultJson != null && postResultJson.Length > 0)
                    {
                        // Outer reply envelope; its code and msg are copied onto the typed result
                        // later because the decrypted payload is deserialized on its own.
                        WPGJReturnInfo responseJsonData = new WPGJReturnInfo();
                        responseJsonData = JsonHelper.FromJson<WPGJReturnInfo>(postResultJson);

                        // Only an envelope with data is decrypted. Without data, postResultJson
                        // keeps the raw reply text, which is then deserialized straight into the
                        // typed result, e.g. a reply carrying only code and msg.
                        if (responseJsonData.data != null)
                        {                          
                            // Mirror of getPaymentData: outgoing keys are encrypted with
                            // publicKey, and the key inside the reply's signature is recovered
                            // with privateKey.
                            string response_signature = AesRsaUtil.RSADecrypt(responseJsonData.signature, privateKey);
                            // Replaces the raw reply with the decrypted payload, so both the typed
                            // parse and the fallback msg below see the plaintext.
                            postResultJson = AesRsaUtil.decryptData(responseJsonData.data.ToString(), response_signature);

                            string logData = string.Format("发起统一下单请求。api_url:{0},返回内容DATA={1}。", zenraren_unifiedorder_url, postResultJson);
                            LogHelper.WriteDebugLog(typeof(WangPuGuanJiaPaymentAPI), logData);
                        }

                        if (postResultJson != null && postResultJson.Length > 0)
                        {
                            responseData = JsonHelper.FromJson<WPGJBarCodePayReturnInfo>(postResultJson);
                            if (responseData != null)
                            {
                                // The envelope's status overrides any code or msg fields that the
                                // decrypted payload may also contain.
                                responseData.code = responseJsonData.code;
                                responseData.msg = responseJsonData.msg;
                            }
                        }
                    }
                    // Fallback when nothing was deserialized. An empty code marks it, and msg
                    // holds the remaining text: the raw or decrypted reply, or an empty string
                    // after a failed POST.
                    if (responseData == null)
                    {
                        responseData = new WPGJBarCodePayReturnInfo();
	                    responseData.code = "";
                        responseData.msg = postResultJson;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(WangPuGuanJiaPaymentAPI), "获取支付信息请求报错。" + ex.Message, ex);
                    // A parse or decryption exception yields null, unlike a failed POST, so
                    // callers must handle both null and an empty code.
                    responseData = null;
                }
            }
            return responseData;
        }



        /// <summary>
        /// 统一收单下单并支付页面接口-支付宝、微信等
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WPGJUserScanQRCodeReturnInfo WangPuGuanJiaUserScanQRCodeToPay(string merchant_no, string terminal_id, string access_token, string terminal_trace, string total_fee)
        {
            // Same request and reply pipeline as the bar-code method, aimed at /acquiring/userScan
            // and carrying a return address.
            string zenraren_unifiedorder_url = string.Format("{0}://{1}/acquiring/userScan", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);
            WPGJUserScanQRCodeReturnInfo responseData = null;
            Dictionary<string, string> requestData = new Dictionary<string, string> { 
                { "organiz_no", organiz_no },
                { "merchant_no", merchant_no },
                { "access_token", access_token },
                { "terminal_id", terminal_id}
            };

            // Same hundredths-to-units conversion as the bar-code method: "100" is sent as "1.00",
            // and a non-numeric value throws here before any request.
            decimal fValue = decimal.Parse(total_fee) / 100;
            requestData.Add("total_fee", fValue.ToString("############0.00"));
            requestData.Add("terminal_trace", terminal_trace);
            // Only this request carries the fixed callback address from m_strZenrarenCallback_Url.
            requestData.Add("pay_return_url", m_strZenrarenCallback_Url);
            
            // Null or empty envelope means no request and a null return.
            string postDataJson = getPaymentData(requestData, publicKey);

            if (postDataJson != null && postDataJson.Length > 0)
            {
                string postResultJson = "";

                try
                {
                    string logData = string.Format("发起统一下单请求。api_url:{0},接收到HTTP POST请求内容,Data={1}", zenraren_unifiedorder_url, postDataJson);
                    LogHelper.WriteDebugLog(typeof(WangPuGuanJiaPaymentAPI), logData);
                    postResultJson = HttpHelper.PostDataGetHtml(zenraren_unifiedorder_url, postDataJson, true, null, 30);
                    logData = string.Format("发起统一下单请求。api_url:{0},接收到HTTP POST请求内容,Data={1},VALUE={2}。", zenraren_unifiedorder_url, postDataJson, postResultJson);
                    LogHelper.WriteDebugLog(typeof(WangPuGuanJiaPaymentAPI), logData);

                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(WangPuGuanJiaPaymentAPI), "获取支付信息请求报错。" + ex.Message, ex);
                }

                try
                {
                    if (postResultJson != null && postResultJson.Length > 0)
                    {
                        WPGJReturnInfo responseJsonData = JsonHelper.FromJson<WPGJReturnInfo>(postResultJson);

                        // Without data, the raw reply text stays in postResultJson and is
                        // deserialized directly into the user-scan result.
                        if (responseJsonData.data != null)
                        {
                           
                            // The reply key is recovered with privateKey before the data can be
                            // decrypted, so the order of these two calls matters.
                            string response_signature = AesRsaUtil.RSADecrypt(responseJsonData.signature, privateKey);
                            postResultJson = AesRsaUtil.decryptData(responseJsonData.data.ToString(), response_signature);

                            string logData = string.Format("发起统一下单请求。api_url:{0},返回内容DATA={1}。", zenraren_unifiedorder_url, postResultJson);
                            LogHelper.WriteDebugLog(typeof(WangPuGuanJiaPaymentAPI), logData);
              
                        }

                        if (postResultJson != null && postResultJson.Length > 0)
                        {
                            responseData = JsonHelper.FromJson<WPGJUserScanQRCodeReturnInfo>(postResultJson);
                            if (responseData != null)
                            {
                                // Outer envelope status wins over any code or msg inside the
                                // payload.
                                responseData.code = responseJsonData.code;
                                responseData.msg = responseJsonData.msg;
                            }
                        }
                    }
                    // Non-null fallback with empty code; msg is the leftover text, empty when the
                    // POST failed.
                    if (responseData == null)
                    {
                        responseData = new WPGJUserScanQRCodeReturnInfo();
                        responseData.code = "";
                        responseData.msg = postResultJson;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(WangPuGuanJiaPaymentAPI), "获取支付信息请求报错。" + ex.Message, ex);
                    // Parse or decryption exceptions give null here, as in the bar-code method.
                    responseData = null;
                }
            }

            return responseData;
        }


        /// <summary>
        /// 王铺管家支付宝、微信 订单查询接口
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WPGJQueryPaymentResult WangPuGuanJiaPayQuery(string merchant_no, string terminal_trace)
        {
            // Sends no amount, so nothing before the request can fail on parsing; only the
            // organization, merchant and terminal_trace fields go out.
            string zenraren_queryTradePayment_url = string.Format("{0}://{1}/acquiring/orderQuery", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);
            WPGJQueryPaymentResult responseData = null;
            Dictionary<string, string> requestData = new Dictionary<string, string> { 
                { "organiz_no", organiz_no },
                { "merchant_no", merchant_no },
                { "terminal_trace", terminal_trace }
            };

            // Null or empty envelope skips the request and returns null.
            string postDataJson = getPaymentData(requestData, publicKey);
            if (postDataJson != null && postDataJson.Length > 0)
            {
                string postResultJson = "";

                try
                {
                    string logData = string.Format("发起统一下单请求。api_url:{0},接收到HTTP POST请求内容,Data={1}", zenraren_queryTradePayment_url, postDataJson);
                    LogHelper.WriteDebugLog(typeof(WangPuGuanJiaPaymentAPI), logData);
                    postResultJson = HttpHelper.PostDataGetHtml(zenraren_queryTradePayment_url, postDataJson, true, null, 30);
                    logData = string.Format("发起统一下单请求。api_url:{0},接收到HTTP POST请求内容,Data={1},VALUE={2}。", zenraren_queryTradePayment_url, postDataJson, postResultJson);
                    LogHelper.WriteDebugLog(typeof(WangPuGuanJiaPaymentAPI), logData);

                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(WangPuGuanJiaPaymentAPI), "获取支付信息请求报错。" + ex.Message, ex);
                }

                try
                {
                    if (postResultJson != null && postResultJson.Length > 0)
                    {
                        WPGJReturnInfo responseJsonData = new WPGJReturnInfo();
                        responseJsonData = JsonHelper.FromJson<WPGJReturnInfo>(postResultJson);

                        // Without data the raw reply is deserialized as the query result directly.
                        if (responseJsonData.data != null)
                        {
                            string response_signature = AesRsaUtil.RSADecrypt(responseJsonData.signature, privateKey);                        
                            postResultJson = AesRsaUtil.decryptData(responseJsonData.data.ToString(), response_signature);

                            string logData = string.Format("发起统一下单请求。api_url:{0},返回内容DATA={1}。", zenraren_queryTradePayment_url, postResultJson);
                            LogHelper.WriteDebugLog(typeof(WangPuGuanJiaPaymentAPI), logData);
                        }
                        if (postResultJson != null && postResultJson.Length > 0)
                        {
                            responseData = JsonHelper.FromJson<WPGJQueryPaymentResult>(postResultJson);
                            if (responseData != null)
                            {
                                // Status from the outer envelope replaces the payload's own code
                                // and msg.
                                responseData.code = responseJsonData.code;
                                responseData.msg = responseJsonData.msg;
                            }
                        }
                    }
                    // Fallback with empty code and the leftover text as msg, which is empty after
                    // a failed POST.
                    if (responseData == null)
                    {
                        responseData = new WPGJQueryPaymentResult();
                        responseData.code = "";
                        responseData.msg = postResultJson;
                    }
                }
                catch (Exception ex)
                {
                    // This catch only logs: responseData keeps what it held, which is null if the
                    // exception came before the typed deserialize and the parsed object if it came
                    // after.
                    LogHelper.WriteErrorLog(typeof(WangPuGuanJiaPaymentAPI), "获取支付信息请求报错。" + ex.Message, ex);
                }
            }

            return responseData;
        }

        /// <summary>
        /// 王铺管家 统一收单退款接口
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WPGJPayRefundReturnInfo WangPuGuanJiaPayRefund(string merchant_no, string terminal_id, string access_token, string terminal_trace, string out_trade_no, string total_fee, string mer_order_id)
        {
            // Refund request through the same envelope pipeline; terminal_id and access_token are
            // accepted but not placed in the request fields.
            string zenraren__pay_refund_url = string.Format("{0}://{1}/acquiring/payRefund", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);
            WPGJPayRefundReturnInfo responseData = null;
            Dictionary<string, string> requestData = new Dictionary<string, string> { 
                { "organiz_no", organiz_no },
                { "merchant_no", merchant_no },
                { "out_trade_no", out_trade_no },
                { "terminal_trace", mer_order_id },
                { "mer_order_id", terminal_trace }
            };

            // Refund amount uses the same conversion: "250" is sent as "2.50", and a non-numeric
            // value throws before any request.
            decimal fValue = decimal.Parse(total_fee) / 100;
            requestData.Add("total_fee", fValue.ToString("############0.00"));

            // Null or empty envelope skips the request and returns null.
            string postDataJson = getPaymentData(requestData, publicKey);
            if (postDataJson != null && postDataJson.Length > 0)
            {
                string postResultJson = "";

                try
                {
                    string logData = string.Format("发起统一下单请求。api_url:{0},接收到HTTP POST请求内容,Data={1}", zenraren__pay_refund_url, postDataJson);
                    LogHelper.WriteDebugLog(typeof(WangPuGuanJiaPaymentAPI), logData);
                    postResultJson = HttpHelper.PostDataGetHtml(zenraren__pay_refund_url, postDataJson, true, null, 30);
                    logData = string.Format("发起统一下单请求。api_url:{0},接收到HTTP POST请求内容,Data={1},VALUE={2}。", zenraren__pay_refund_url, postDataJson, postResultJson);
                    LogHelper.WriteDebugLog(typeof(WangPuGuanJiaPaymentAPI), logData);

                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(WangPuGuanJiaPaymentAPI), "获取支付信息请求报错。" + ex.Message, ex);
                }

                try
                {
                    if (postResultJson != null && postResultJson.Length > 0)
                    {
                        WPGJReturnInfo responseJsonData = JsonHelper.FromJson<WPGJReturnInfo>(postResultJson);

                        // Without data the raw reply is deserialized as the refund result
                        // directly.
                        if (responseJsonData.data != null)
                        {
                            string response_signature = AesRsaUtil.RSADecrypt(responseJsonData.signature, privateKey);
                            postResultJson = AesRsaUtil.decryptData(responseJsonData.data.ToString(), response_signature);

                            string logData = string.Format("发起统一下单请求。api_url:{0},返回内容DATA={1}。", zenraren__pay_refund_url, postResultJson);
                            LogHelper.WriteDebugLog(typeof(WangPuGuanJiaPaymentAPI), logData);
                      
                        }

                        if (postResultJson != null && postResultJson.Length > 0)
                        {
                            responseData = JsonHelper.FromJson<WPGJPayRefundReturnInfo>(postResultJson);
                            if (responseData != null)
                            {
                                // Outer envelope status overrides the payload's code and msg.
                                responseData.code = responseJsonData.code;
                                responseData.msg = responseJsonData.msg;
                            }
                        }
                    }
                    // Fallback with empty code; msg carries the raw, decrypted or empty reply
                    // text.
                    if (responseData == null)
                    {
                        responseData = new WPGJPayRefundReturnInfo();
                        responseData.code = "";
                        responseData.msg = postResultJson;
                    }
                }
                catch (Exception ex)
                {
                    // Only logs; responseData is not reset, so the value at the time of the
                    // exception is returned.
                    LogHelper.WriteErrorLog(typeof(WangPuGuanJiaPaymentAPI), "获取支付信息请求报错。" + ex.Message, ex);
                }
            }
            return responseData;
        }

        /// <summary>
        /// 王铺管家 统一收单退款查询接口
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WPGJPayRefundQueryInfo WangPuGuanJiaPayRefundQuery(string merchant_no, string terminal_id, string access_token, string terminal_trace)
        {
            // Refund status lookup by merchant and terminal_trace; like the refund, terminal_id
            // and access_token are not sent.
            string zenraren_queryRefund_url = string.Format("{0}://{1}/acquiring/refundQuery", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);
            WPGJPayRefundQueryInfo responseData = null;
            Dictionary<string, string> requestData = new Dictionary<string, string> { 
                { "organiz_no", organiz_no },
                { "merchant_no", merchant_no },
                { "terminal_trace", terminal_trace },
            };

            // Null or empty envelope skips the request and returns null.
            string postDataJson = getPaymentData(requestData, publicKey);
            if (postDataJson != null && postDataJson.Length > 0)
            {
                string postResultJson = "";

                try
                {
                    string logData = string.Format("发起统一下单请求。api_url:{0},接收到HTTP POST请求内容,Data={1}", zenraren_queryRefund_url, postDataJson);
                    LogHelper.WriteDebugLog(typeof(WangPuGuanJiaPaymentAPI), logData);
                    postResultJson = HttpHelper.PostDataGetHtml(zenraren_queryRefund_url, postDataJson, true, null, 30);
                    logData = string.Format("发起统一下单请求。api_url:{0},接收到HTTP POST请求内容,Data={1},VALUE={2}。", zenraren_queryRefund_url, postDataJson, postResultJson);
                    LogHelper.WriteDebugLog(typeof(WangPuGuanJiaPaymentAPI), logData);
                                 
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(WangPuGuanJiaPaymentAPI), "获取支付信息请求报错。" + ex.Message, ex);
                }
                
                try
                {
                    if (postResultJson != null && postResultJson.Length > 0)
                    {
                        WPGJReturnInfo responseJsonData = new WPGJReturnInfo();
                        responseJsonData = JsonHelper.FromJson<WPGJReturnInfo>(postResultJson);

                        // Without data the raw reply is deserialized as the refund query result
                        // directly.
                        if (responseJsonData.data != null)
                        {
                            string response_signature = AesRsaUtil.RSADecrypt(responseJsonData.signature, privateKey);
                            postResultJson = AesRsaUtil.decryptData(responseJsonData.data.ToString(), response_signature);

                            string logData = string.Format("发起统一下单请求。api_url:{0},返回内容DATA={1}。", zenraren_queryRefund_url, postResultJson);
                            LogHelper.WriteDebugLog(typeof(WangPuGuanJiaPaymentAPI), logData);
                        }

                        if (postResultJson != null && postResultJson.Length > 0)
                        {
                            responseData = JsonHelper.FromJson<WPGJPayRefundQueryInfo>(postResultJson);
                            if (responseData != null)
                            {
                                // Outer envelope status replaces the payload's own fields.
                                responseData.code = responseJsonData.code;
                                responseData.msg = responseJsonData.msg;
                            }
                        }
                    }
                    // Fallback with empty code and the leftover reply text as msg.
                    if (responseData == null)
                    {
                        responseData = new WPGJPayRefundQueryInfo();
                        responseData.code = "";
                        responseData.msg = postResultJson;
                    }
                }
                catch (Exception ex)
                {
                    // Only logs; responseData keeps its value at the moment of the exception.
                    LogHelper.WriteErrorLog(typeof(WangPuGuanJiaPaymentAPI), "获取支付信息请求报错。" + ex.Message, ex);
                }
                
            }

            return responseData;
        }

        /// <summary>
        /// 王铺管家 支付撤销接口
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WangPuGuanJiaPayCancel(string merchant_no, string terminal_trace)
        {
            // Cancel request for the given terminal_trace. The method returns nothing, and the
            // decrypted reply only reaches the debug log, so the caller gets no result from it.
            string zenraren_queryRefund_url = string.Format("{0}://{1}/acquiring/merOrderCancel", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);
            Dictionary<string, string> requestData = new Dictionary<string, string> { 
                { "organiz_no", organiz_no },
                { "merchant_no", merchant_no },
                { "terminal_trace", terminal_trace },
            };

            // Null or empty envelope means nothing is posted.
            string postDataJson = getPaymentData(requestData, publicKey);
            if (postDataJson != null && postDataJson.Length > 0)
            {
                string postResultJson = "";

                try
                {
                    string logData = string.Format("发起统一下单请求。api_url:{0},接收到HTTP POST请求内容,Data={1}", zenraren_queryRefund_url, postDataJson);
                    LogHelper.WriteDebugLog(typeof(WangPuGuanJiaPaymentAPI), logData);
                    postResultJson = HttpHelper.PostDataGetHtml(zenraren_queryRefund_url, postDataJson, true, null, 30);
                    logData = string.Format("发起统一下单请求。api_url:{0},接收到HTTP POST请求内容,Data={1},VALUE={2}。", zenraren_queryRefund_url, postDataJson, postResultJson);
                    LogHelper.WriteDebugLog(typeof(WangPuGuanJiaPaymentAPI), logData);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(WangPuGuanJiaPaymentAPI), "获取支付信息请求报错。" + ex.Message, ex);
                }

                try
                {
                    if (postResultJson != null && postResultJson.Length > 0)
                    {
                        WPGJReturnInfo responseJsonData = JsonHelper.FromJson<WPGJReturnInfo>(postResultJson);

                        // Reply data is decrypted with the key recovered from signature only to
                        // log the plaintext.
                        if (responseJsonData.data != null)
                        {
                            string response_signature = AesRsaUtil.RSADecrypt(responseJsonData.signature, privateKey);
                            postResultJson = AesRsaUtil.decryptData(responseJsonData.data.ToString(), response_signature);

                            string logData = string.Format("发起统一下单请求。api_url:{0},返回内容DATA={1}。", zenraren_queryRefund_url, postResultJson);
                            LogHelper.WriteDebugLog(typeof(WangPuGuanJiaPaymentAPI), logData);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions while reading the reply are logged and not passed to the caller.
                    LogHelper.WriteErrorLog(typeof(WangPuGuanJiaPaymentAPI), "获取支付信息请求报错。" + ex.Message, ex);
                }
            }

        }



        /// <summary>
        /// Builds the wire envelope. The field dictionary is serialized to JSON and encrypted under
        /// a fresh random key, that key is encrypted with the given public key into signature, and
        /// both go into an outer JSON object with nonce, version, flag and organiz_no. Because the
        /// key is new on every call, two identical requests produce different data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string getPaymentData(Dictionary<string, string> dataDictionary, string publicKey)
        {
            string jsonStr = JsonHelper.ToJson(dataDictionary);
            // 16 characters from the default 62-character alphabet of digits and letters, used as
            // the AES key text for this request only.
            string aesKey = GetRandomString(16);


            // nonce is 20 random characters, version is fixed, and flag is a 17-digit local
            // timestamp down to milliseconds.
            Dictionary<string,string> sendData = new Dictionary<string,string> { 
                { "nonce", GetRandomString(20) },
                { "version", "1.0.0" },
                { "flag", DateTime.Now.ToString("yyyyMMddHHmmssfff") },
                { "data",AesRsaUtil.encryptData(jsonStr,aesKey) }, 
                { "signature", RSASign(publicKey,aesKey) },
                { "callback_url", null },
                { "organiz_no", organiz_no }
            };
            return  JsonHelper.ToJson(sendData).Replace("&", "\\u0026");    
                    
        }

        #region

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string StringToUnicode(string s)
        {
            //unicode编码          
            char[] charbuffers = s.ToCharArray();
            byte[] buffer;
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < charbuffers.Length; i++)
            {
                if (charbuffers[i].ToString() == "&")
                {
                    // Encoding.Unicode is UTF-16 little-endian, so & gives bytes 0x26, 0x00;
                    // printing buffer[1] then buffer[0] as two hex digits each yields 0026, the
                    // big-endian code unit.
                    buffer = System.Text.Encoding.Unicode.GetBytes(charbuffers[i].ToString());
                    sb.Append(String.Format("\\u{0:X2}{1:X2}", buffer[1], buffer[0]));
                }
                else
                {
                    sb.Append(charbuffers[i].ToString());
                }
            }
            return sb.ToString();

        }
        /// <summary>
        /// Encodes enptStr with the named encoding (UTF-8 by default), passes those bytes with
        /// publicKey to RSAUtil.RSAEncrypt, and returns the result as base64. An unknown encoding
        /// name makes Encoding.GetEncoding throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RSASign(string publicKey, string enptStr, string encoding = "UTF-8")
        {

            enptStr = Convert.ToBase64String(RSAUtil.RSAEncrypt(Encoding.GetEncoding(encoding).GetBytes(enptStr), publicKey));

            return enptStr;
        }

        /// <summary>
        /// Builds a string of length characters. Each character is picked from the chosen alphabet
        /// using 4 bytes from a cryptographic random generator, which is disposed when the string
        /// is done.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetRandomString(int length, bool useNum = true, bool useLow = true, bool useUpp = true, bool useSpe = false, string custom = "")
        {
            byte[] b = new byte[4];
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                // custom characters come first, then the enabled sets. The default flags give 10 +
                // 26 + 26 = 62 characters, and useSpe adds 32 ASCII punctuation marks. s starts
                // null, so a length of 0 returns null rather than an empty string.
                string s = null, str = custom;
                if (useNum == true) { str += "0123456789"; }
                if (useLow == true) { str += "abcdefghijklmnopqrstuvwxyz"; }
                if (useUpp == true) { str += "ABCDEFGHIJKLMNOPQRSTUVWXYZ"; }
                if (useSpe == true) { str += "!\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~"; }
                for (int i = 0; i < length; i++)
                {
                    rng.GetBytes(b);
                    // The 4 random bytes are read as an unsigned integer and reduced modulo the
                    // alphabet size; e.g. a value of 125 with 62 characters gives index 1, the
                    // digit 1. An empty alphabet (all flags off and no custom) makes the modulo
                    // throw DivideByZeroException.
                    s += str.Substring((int)(BitConverter.ToUInt32(b, 0) % (uint)str.Length), 1);
                }
                return s;
            }
        }
        #endregion



    }
}
