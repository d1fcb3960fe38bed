/*
 * Calls a remote payment gateway for barcode payment, customer-scanned QR orders, order queries,
 * refunds, refund queries and cancellation. Every public request method follows the same path: it
 * serializes its business fields to one JSON string, passes that string to
 * JingDongPublicParameters to get a timestamp and SHA1 signature, and posts the same string with
 * those parameters to one handler URL. The reply is then deserialized into a typed result. Both
 * PEM key fields are static state shared by every call, so SetJingDongAppIDAndSecret must run
 * before any request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Security.Cryptography;
using System.IO;
using BelleRa.Model.JingDong;

namespace BelleRa.JingDongPayment
{
    /// <summary>
    /// 京东支付
    /// 接入文档
    //https://hpe-open.jd.com/#/apiSingleDoc/284/4909
    //项目具体上线步骤：https://hpe-open.jd.com/#/product/detail/25/SN4104
    /// 
    /// </summary>
    class JingDongPaymentAPI
    {
        /// <summary>
        /// These three fields combine into every request URL as protocol + "://" + address + path.
        /// The path also prefixes each api_method, so changing it alters both the post target and
        /// the string that gets signed.
        /// </summary>
        static string ZENRAREN_HTTP_API_PROTOCOL = "http";
        static string ZENRAREN_HTTP_API_ADDRESS = "payment.example/";
        static string ZENRAREN_HTTP_API_PATH = "JingDongPay/Handler.ashx";

        /// <summary>
        /// 京东应用公钥
        /// </summary>
        static string m_publicKeyPem = "";
        /// <summary>
        /// 京东应用私钥
        /// </summary>
        static string m_privateKeyPem = "";

        /// <summary>
        /// 设置京东公钥和私钥
        /// </summary>
        /// <param name="publicKeyPem"></param>
        /// <param name="privateKeyPem"></param>
        public static void SetJingDongAppIDAndSecret(string publicKeyPem, string privateKeyPem)
        {
            // Nothing is validated or copied per request; each request method reads both fields at
            // call time. A later call to this setter therefore changes the keys used by every
            // subsequent request from any caller.
            m_publicKeyPem = publicKeyPem;
            m_privateKeyPem = privateKeyPem;
        }

        /// <summary>
        /// 京东被扫支付
        /// </summary>
        /// <param name="merchant_no"></param>
        /// <param name="terminal_id"></param>
        /// <param name="access_token"></param>
        /// <param name="out_trade_no"></param>
        /// <param name="auth_no"></param>
        /// <param name="total_fee"></param>
        /// <returns></returns>
        public static JDBarcodePayReturnInfo JingDongBarCodePay(string merchant_no,
            string terminal_id, string access_token, string out_trade_no,
            string auth_no, string total_fee)
        {
            // api_url is where the body is posted, while api_method is only fed into the
            // signature. The two differ, so the server side must rebuild the same method string to
            // verify the sign.
            string api_url = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ZENRAREN_HTTP_API_PATH);
            string api_method = string.Format("{0}/jd/trade/barcodePay", ZENRAREN_HTTP_API_PATH);

            // Stays null if the JSON body is empty or if deserialization throws. Otherwise it is
            // filled either from the reply or with the fallback error object below.
            JDBarcodePayReturnInfo returnResult = null;
            Dictionary<string, object> paramDic = new Dictionary<string, object>();

            //生成防重标识：6位
            string antiREPEAT = "";
            // The anti-repeat tag is the last six characters of auth_no. For example,
            // "134567890123456789" gives "456789". An auth_no of six characters or fewer, or a
            // null one, leaves the tag empty.
            if (!string.IsNullOrEmpty(auth_no) && auth_no.Length > 6)
            {
                antiREPEAT = auth_no.Substring(auth_no.Length - 6, 6);
            }
            // This nested map is why paramDic is typed Dictionary<string, object>. It serializes
            // as a JSON object inside the body rather than as a string.
            var reflect = new Dictionary<string, string>()
            {
                {"REPEAT", "PHONE"},
                {"BUSI_CODE", "苹果 一代 16g"},
                {"ANTI_REPEAT",antiREPEAT  }
            };
            //金额
            decimal total_fee_dec = 0.0M;
            // total_fee arrives in the smallest currency unit and is divided by 100. "1234"
            // becomes 12.34M; "0" or empty keeps 0.0M. A non-numeric string makes decimal.Parse
            // throw FormatException before any request is built, and nothing here catches it.
            if (!string.IsNullOrEmpty(total_fee) && decimal.Parse(total_fee) != 0.0M)
            {
                total_fee_dec = decimal.Parse(total_fee) / 100M;
            }
            paramDic.Add("serviceUrl", "open.unspay.com");
            paramDic.Add("merchantNum", merchant_no);
            paramDic.Add("terminalNum", terminal_id);
            paramDic.Add("authNo", auth_no);
            //对外支付流水号
            paramDic.Add("tradeNum", out_trade_no);
            // The "f2" format always gives two decimals, so 1234 becomes "12.34" and 0 becomes
            // "0.00".
            paramDic.Add("amount", total_fee_dec.ToString("f2"));//"0.01"
            paramDic.Add("settleType", "T0");
            paramDic.Add("reflect", reflect);


            //请求参数转出JSON字符串
            string strJSONBarCodePayData = QuaviNex.Common.JsonHelper.ToJson(paramDic);
            // If serialization yields nothing, no request is signed or sent and the method returns
            // null.
            if (strJSONBarCodePayData!=null && strJSONBarCodePayData.Length>0)
            {
                // The signature covers this exact JSON text. The same string object is posted
                // below, so any edit to the body after this point would no longer match the sign.
                var paramCollection = JingDongPublicParameters(m_publicKeyPem, m_privateKeyPem, strJSONBarCodePayData, api_method);

                string postData = QuaviNex.Common.JsonHelper.ToJson(paramCollection);
                string strLog = string.Format("京东被扫支付,请求数据 url:{0},CommonHeaderPramaters:{1},content:{2}", api_url, postData, strJSONBarCodePayData);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(JingDongPaymentAPI), strLog);

                string strJD_Pay_BarCodePayJSON = "";
                try
                {
                    // The signed public parameters travel as a separate argument from the JSON
                    // body. Both must come from the same call so that timestamp and sign stay
                    // paired.
                    strJD_Pay_BarCodePayJSON = QuaviNex.Core.HttpHelper.PostDataGetHtml(api_url, strJSONBarCodePayData, true, paramCollection, 30);
                }
                catch (Exception excPost)
                {
                    // A failed post is only logged. The response stays "" and falls through to the
                    // fallback result below, so callers see an error object instead of an
                    // exception.
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(JingDongPaymentAPI), "发生错误:" + excPost.Message, excPost);
                }
                try
                {
                    // Deserialization is attempted only on a non-empty reply. An empty reply goes
                    // straight to the fallback.
                    if (strJD_Pay_BarCodePayJSON != null && strJD_Pay_BarCodePayJSON.Length > 0)
                        returnResult = QuaviNex.Common.JsonHelper.FromJson<JDBarcodePayReturnInfo>(strJD_Pay_BarCodePayJSON);
                    // The fallback marks the result as a system/network error and copies the raw
                    // reply into error.errorMsg. That raw reply is "" when the post failed.
                    if (returnResult == null)
                    {
                        returnResult = new JDBarcodePayReturnInfo();
                        returnResult.result = "系统异常：直通网络错误";
                        returnResult.error = new JDReturnInfoError();
                        returnResult.error.errorMsg = strJD_Pay_BarCodePayJSON;
                    }
                }
                catch (Exception exc)
                {
                    // If FromJson throws, the fallback above is skipped because it sits in the
                    // same try block. The method then returns null, not an error object.
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(JingDongPaymentAPI), "发生错误:" + exc.Message, exc);
                }
                strLog = string.Format("rUrl:{0}, inData: {1},Result:{2}", api_url, strJSONBarCodePayData, strJD_Pay_BarCodePayJSON);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(JingDongPaymentAPI), strLog);
            }
            return returnResult;
        }

        /// <summary>
        /// 京东查询订单
        /// </summary>(穿透的话：跳过token这步，非穿透的话需要先获取token，在手动添加到参数里)
        /// <param name="merchant_no"></param>
        /// <param name="terminal_id"></param>
        /// <param name="access_token"></param>
        /// <param name="out_trade_no"></param>
        /// <returns></returns>
        public static JDOrderQueryDataInfo JingDongPayQuery(string merchant_no,
            string terminal_id, string access_token, string out_trade_no)
        {
            string api_url = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ZENRAREN_HTTP_API_PATH);
            // Signs against the orderQuery method string. The URL, error handling and fallback
            // follow the same pattern as the barcode payment.
            string api_method = string.Format("{0}/jd/trade/orderQuery",ZENRAREN_HTTP_API_PATH);

            JDOrderQueryDataInfo returnResult = null;
            Dictionary<string, string> paramDic = new Dictionary<string, string>();
            paramDic.Add("merchantNum", merchant_no);
            paramDic.Add("terminalNum", terminal_id);
            // tradeNum is optional here. When out_trade_no is null or empty, the key is absent
            // from the JSON, not sent as an empty value.
            if (!string.IsNullOrEmpty(out_trade_no))
            {
                paramDic.Add("tradeNum", out_trade_no);//对外支付流水号
            }
                

            string strJSONNotificationData = QuaviNex.Common.JsonHelper.ToJson(paramDic);

            if (strJSONNotificationData != null && strJSONNotificationData.Length > 0)
            {
                // The query body is a flat string dictionary, so the signed text holds only two or
                // three string fields.
                var paramCollection = JingDongPublicParameters(m_publicKeyPem, m_privateKeyPem, strJSONNotificationData, api_method);

                string postData = QuaviNex.Common.JsonHelper.ToJson(paramCollection);
                string strLog = string.Format("京东查询订单：url:{0},CommonHeaderPramaters:{1},content:{2}", api_url, postData, strJSONNotificationData);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(JingDongPaymentAPI), strLog);

                string strJD_Pay_BarCodePayJSON = "";
                try
                {
                    strJD_Pay_BarCodePayJSON = QuaviNex.Core.HttpHelper.PostDataGetHtml(api_url, strJSONNotificationData, true, paramCollection, 30);
                }
                catch (Exception excPost)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(JingDongPaymentAPI), "发生错误:" + excPost.Message, excPost);
                }
                try
                {
                    if (strJD_Pay_BarCodePayJSON != null && strJD_Pay_BarCodePayJSON.Length > 0)
                        returnResult = QuaviNex.Common.JsonHelper.FromJson<JDOrderQueryDataInfo>(strJD_Pay_BarCodePayJSON);
                    if (returnResult == null)
                    {
                        returnResult = new JDOrderQueryDataInfo();
                        returnResult.result = "系统异常：直通网络错误";
                        returnResult.error = new JDReturnInfoError();
                        returnResult.error.errorMsg = strJD_Pay_BarCodePayJSON;
                    }
                }
                catch (Exception exc)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(JingDongPaymentAPI), "发生错误:" + exc.Message, exc);
                }
                strLog = string.Format("rUrl:{0}, inData: {1},Result:{2}", api_url, paramDic, strJD_Pay_BarCodePayJSON);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(JingDongPaymentAPI), strLog);
            }
            return returnResult;
        }


        /// <summary>
        /// 京东退款
        /// </summary>
        /// <param name="merchant_no"></param>
        /// <param name="terminal_id"></param>
        /// <param name="access_token"></param>
        /// <param name="out_order_no"></param>
        /// <param name="refund_fee"></param>
        /// <param name="out_refund_trade_no"></param>
        /// <returns></returns>
        public static JDPayRefundReturnInfo JingDongPayRefund(string merchant_no,
            string terminal_id, string access_token, string out_order_no,
            string refund_fee, string out_refund_trade_no)
        {
            string api_url = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ZENRAREN_HTTP_API_PATH);
            // Signs against the refund method string. Posting, logging and the fallback result
            // match the other request methods.
            string api_method = string.Format("{0}/jd/refund/pAliRefund", ZENRAREN_HTTP_API_PATH);

            JDPayRefundReturnInfo returnResult = null;
            Dictionary<string, string> paramDic = new Dictionary<string, string>();

            //金额
            decimal total_fee_dec = 0.0M;
            // This uses the same conversion as the payment amount. For example, refund_fee "150"
            // becomes 1.5M, and a non-numeric value throws from decimal.Parse before any request.
            if (!string.IsNullOrEmpty(refund_fee) && decimal.Parse(refund_fee) != 0.0M)
            {
                total_fee_dec = decimal.Parse(refund_fee) / 100M;
            }

            paramDic.Add("merchantNum", merchant_no);
            paramDic.Add("terminalNum", terminal_id);
            
            paramDic.Add("tradeNum", out_order_no);
            // Unlike the payment methods, no format string is used, so the text keeps only the
            // decimal's own digits. 150 gives "1.5", not "1.50".
            paramDic.Add("amount", total_fee_dec.ToString());//退款金额"0.11"
            paramDic.Add("tradeRefundNum", out_refund_trade_no);

            string strJSONRefundData = QuaviNex.Common.JsonHelper.ToJson(paramDic);

            if (strJSONRefundData != null && strJSONRefundData.Length > 0)
            {
                // The refund body has exactly four keys: merchantNum, terminalNum, tradeNum and
                // tradeRefundNum.
                var paramCollection = JingDongPublicParameters(m_publicKeyPem, m_privateKeyPem, strJSONRefundData, api_method);

                string postData = QuaviNex.Common.JsonHelper.ToJson(paramCollection);
                string strLog = string.Format("京东退款：url:{0},CommonHeaderPramaters:{1},content:{2}", api_url, postData, strJSONRefundData);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(JingDongPaymentAPI), strLog);

                string strJD_Pay_BarCodePayJSON = "";
                try
                {
                    strJD_Pay_BarCodePayJSON = QuaviNex.Core.HttpHelper.PostDataGetHtml(api_url, strJSONRefundData, true, paramCollection, 30);
                }
                catch (Exception excPost)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(JingDongPaymentAPI), "发生错误:" + excPost.Message, excPost);
                }
                try
                {
                    if (strJD_Pay_BarCodePayJSON != null && strJD_Pay_BarCodePayJSON.Length > 0)
                        returnResult = QuaviNex.Common.JsonHelper.FromJson<JDPayRefundReturnInfo>(strJD_Pay_BarCodePayJSON);
                    if (returnResult == null)
                    {
                        returnResult = new JDPayRefundReturnInfo();
                        returnResult.result = "系统异常：直通网络错误";
                        returnResult.error = new JDReturnInfoError();
                        returnResult.error.errorMsg = strJD_Pay_BarCodePayJSON;
                    }
                }
                catch (Exception exc)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(JingDongPaymentAPI), "发生错误:" + exc.Message, exc);
                }
                strLog = string.Format("rUrl:{0}, inData: {1},Result:{2}", api_url, strJSONRefundData, strJD_Pay_BarCodePayJSON);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(JingDongPaymentAPI), strLog);
            }
            return returnResult;
        }

        /// <summary>
        /// 京东退款查询
        /// </summary>
        /// <param name="merchant_no"></param>
        /// <param name="terminal_id"></param>
        /// <param name="out_order_no"></param>
        /// <param name="orderNum"></param>
        /// <param name="out_refund_trade_no"></param>
        /// <returns></returns>
        public static JDPayQueryRefundReturnInfo JingDongPayRefundQuery(string merchant_no,
            string terminal_id, string out_order_no, string orderNum, string out_refund_trade_no)
        {
            string api_url = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ZENRAREN_HTTP_API_PATH);
            string api_method = string.Format("{0}/jd/trade/queryRefund", ZENRAREN_HTTP_API_PATH);


            JDPayQueryRefundReturnInfo returnResult = null;

            // All five keys are always present. A null argument stays in the dictionary as a null
            // value, and the JSON helper decides how it is written.
            string jsonBody = QuaviNex.Common.JsonHelper.ToJson(new Dictionary<string, string>()
            {
                { "merchantNum", merchant_no },//{merchantNum}：商户号
                { "terminalNum", terminal_id},
                { "tradeNum",out_order_no },
                { "outRequestNo", orderNum},
                {"tradeRefundNum",out_refund_trade_no }
            });
        
            if (jsonBody != null && jsonBody.Length > 0)
            {
                // Signing, posting and the fallback result follow the same path as
                // JingDongPayRefund, only with the queryRefund method string.
                var paramCollection = JingDongPublicParameters(m_publicKeyPem, m_privateKeyPem, jsonBody, api_method);

                string postData = QuaviNex.Common.JsonHelper.ToJson(paramCollection);
                string strLog = string.Format("京东退款查询：url:{0},CommonHeaderPramaters:{1},content:{2}", api_url, postData, jsonBody);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(JingDongPaymentAPI), strLog);

                string strJD_Pay_BarCodePayJSON = "";
                try
                {
                    strJD_Pay_BarCodePayJSON = QuaviNex.Core.HttpHelper.PostDataGetHtml(api_url, jsonBody, true, paramCollection, 30);
                }
                catch (Exception excPost)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(JingDongPaymentAPI), "发生错误:" + excPost.Message, excPost);
                }
                try
                {
                    if (strJD_Pay_BarCodePayJSON != null && strJD_Pay_BarCodePayJSON.Length > 0)
                        returnResult = QuaviNex.Common.JsonHelper.FromJson<JDPayQueryRefundReturnInfo>(strJD_Pay_BarCodePayJSON);
                    if (returnResult == null)
                    {
                        returnResult = new JDPayQueryRefundReturnInfo();
                        returnResult.result = "系统异常：直通网络错误";
                        returnResult.error = new JDReturnInfoError();
                        returnResult.error.errorMsg = strJD_Pay_BarCodePayJSON;
                    }
                }
                catch (Exception exc)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(JingDongPaymentAPI), "发生错误:" + exc.Message, exc);
                }
                strLog = string.Format("rUrl:{0}, inData: {1},Result:{2}", api_url, jsonBody, strJD_Pay_BarCodePayJSON);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(JingDongPaymentAPI), strLog);
            }
            return returnResult;
        }

        /// <summary>
        /// 京东主扫支付（C扫支付）
        /// </summary>
        /// <param name="merchant_no"></param>
        /// <param name="terminal_id"></param>
        /// <param name="access_token">用户token，跳过token这步，非穿透的话需要先获取token，再手动添加到参数里</param>
        /// <param name="terminal_trace">商户订单号(穿透：jd)</param>
        /// <param name="total_fee"></param>
        /// <returns></returns>
        public static JDUserScanQRCodeReturnInfo JingDongUserScanQRCodeToPay(string merchant_no,
      string terminal_id, string access_token, string terminal_trace,
            string total_fee)
        {
            string api_url = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ZENRAREN_HTTP_API_PATH);
            // Signs against the placeOrder method. The request carries no authorization code,
            // since here the customer scans a code instead of presenting one.
            string api_method = string.Format("{0}/jd/trade/placeOrder", ZENRAREN_HTTP_API_PATH);


            JDUserScanQRCodeReturnInfo returnResult = null;
            Dictionary<string, string> paramDic = new Dictionary<string, string>();

            //金额
            decimal total_fee_dec = 0.0M;
            // Amount handling matches JingDongBarCodePay: the value is in smallest units divided
            // by 100, e.g. "1" becomes 0.01M and then "0.01" after f2 formatting.
            if (!string.IsNullOrEmpty(total_fee) && decimal.Parse(total_fee) != 0.0M)
            {
                total_fee_dec = decimal.Parse(total_fee) / 100M;
            }
            paramDic.Add("merchantNum", merchant_no);
            paramDic.Add("terminalNum", terminal_id);
            // terminal_trace is sent as the external trade number, so later query, refund or
            // cancel calls must pass the same value as their order number.
            paramDic.Add("tradeNum", terminal_trace);//对外支付流水号
            paramDic.Add("amount", total_fee_dec.ToString("f2"));//"0.01"
            // This body is flat strings only. Unlike the barcode payment, it has no authNo,
            // reflect or serviceUrl entries.
            paramDic.Add("settleType", "T0");

            //生成JSON
            string strJSONBarCodePayData = QuaviNex.Common.JsonHelper.ToJson(paramDic);

            if (strJSONBarCodePayData != null && strJSONBarCodePayData.Length > 0)
            {
                var paramCollection = JingDongPublicParameters(m_publicKeyPem, m_privateKeyPem, strJSONBarCodePayData, api_method);

                string postData = QuaviNex.Common.JsonHelper.ToJson(paramCollection);
                string strLog = string.Format("京东主扫交易：url:{0},CommonHeaderPramaters:{1},content:{2}", api_url, postData, strJSONBarCodePayData);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(JingDongPaymentAPI), strLog);

                string strJD_Pay_BarCodePayJSON = "";
                try
                {
                    strJD_Pay_BarCodePayJSON = QuaviNex.Core.HttpHelper.PostDataGetHtml(api_url, strJSONBarCodePayData, true, paramCollection, 30);
                }
                catch (Exception excPost)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(JingDongPaymentAPI), "发生错误:" + excPost.Message, excPost);
                }
                try
                {
                    if (strJD_Pay_BarCodePayJSON != null && strJD_Pay_BarCodePayJSON.Length > 0)
                        returnResult = QuaviNex.Common.JsonHelper.FromJson<JDUserScanQRCodeReturnInfo>(strJD_Pay_BarCodePayJSON);
                    if (returnResult == null)
                    {
                        returnResult = new JDUserScanQRCodeReturnInfo();
                        returnResult.result = "系统异常：直通网络错误";
                        returnResult.error = new JDReturnInfoError();
                        returnResult.error.errorMsg = strJD_Pay_BarCodePayJSON;
                    }
                }
                catch (Exception exc)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(JingDongPaymentAPI), "发生错误:" + exc.Message, exc);
                }
                strLog = string.Format("rUrl:{0}, inData: {1},Result:{2}", api_url, strJSONBarCodePayData, strJD_Pay_BarCodePayJSON);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(JingDongPaymentAPI), strLog);
            }
            return returnResult;
        }


        /// <summary>
        /// 京东扫码撤销订单
        /// </summary>
        /// <param name="merchant_no"></param>
        /// <param name="terminal_id"></param>
        /// <param name="access_token"></param>
        /// <param name="out_order_no"></param>
        /// <returns></returns>
        public static JDRevokeInfo JingDongCancel(string merchant_no,
            string terminal_id, string access_token, string out_order_no)
        {
            string api_url = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ZENRAREN_HTTP_API_PATH);
            string api_method = string.Format("{0}/jd/trade/cancel", ZENRAREN_HTTP_API_PATH);

            JDRevokeInfo returnResult = null;
            // The cancel body has only merchantNum and tradeNum, with no terminal number.
            string jsonBody = QuaviNex.Common.JsonHelper.ToJson(new Dictionary<string, string>()
            {
               { "merchantNum", merchant_no },
                { "tradeNum", out_order_no }
            });

            if (jsonBody != null && jsonBody.Length > 0)
            {
                // The public parameters are built the same way as for the other requests, signing
                // this two-field body with the cancel method string.
                var paramCollection = JingDongPublicParameters(m_publicKeyPem, m_privateKeyPem, jsonBody, api_method);
                string postData = QuaviNex.Common.JsonHelper.ToJson(paramCollection);
                string strLog = string.Format("京东扫码撤销订单：url:{0},CommonHeaderPramaters:{1},content:{2}", api_url, postData, jsonBody);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(JingDongPaymentAPI), strLog);

                // This method has no try/catch around the post or the parse. Exceptions from
                // either reach the caller instead of being logged here.
                string strJD_Pay_BarCodePayJSON = QuaviNex.Core.HttpHelper.PostDataGetHtml(api_url, jsonBody, true, paramCollection, 30);
                // An empty reply leaves returnResult null. There is no fallback error object in
                // this method, so callers must check for null.
                if (strJD_Pay_BarCodePayJSON != null && strJD_Pay_BarCodePayJSON.Length > 0)
                {
                    returnResult = QuaviNex.Common.JsonHelper.FromJson<JDRevokeInfo>(strJD_Pay_BarCodePayJSON);
                }
                strLog = string.Format("rUrl:{0}, inData: {1},Result:{2}", api_url, jsonBody, strJD_Pay_BarCodePayJSON);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(JingDongPaymentAPI), strLog);
            }
            return returnResult;
        }


        /// <summary>
        /// 获取公共参数
        /// </summary>
        /// <param name="publicKeyPem">系统分配商户应用公钥 加密后的应用公钥，首次调用时会将此公钥上传京东开放平台，平台会获取加密前的公钥内容，用于后续的通信验签。</param>
        /// <param name="privateKeyPem"></param>
        /// <param name="strJSONBarCodePayData">请求参数:请求参数：json格式。</param>
        /// <param name="strUrl"></param>
        /// <returns></returns>
        static Dictionary<string, string> JingDongPublicParameters(string publicKeyPem, string privateKeyPem, string strJSONBarCodePayData, string strUrl)
        {
            // Builds the three public parameters that accompany every request. They are computed
            // fresh on each call from the keys and body passed in.
            Dictionary<string, string> paramCollection = new Dictionary<string, string>();
            // The timestamp is computed once and used in both the sign and the "timestamp" entry.
            // Recomputing it separately could make the two disagree, and verification would fail.
            string timestamp = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);
            //sign 京东签名
            string singContent = SHA1(string.Format("{0}#{1}#{2}#{3}", privateKeyPem, timestamp, strUrl, strJSONBarCodePayData));

            //基础参数
            paramCollection.Add("pub_key", publicKeyPem);
            // Three entries go out: pub_key, timestamp and sign. The private key itself is never
            // sent, only mixed into the hash.
            paramCollection.Add("timestamp", timestamp);
            paramCollection.Add("sign", singContent);

            return paramCollection;
        }

        /// <summary>
        /// SHA1加密算法
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static string SHA1(string content)
        {
            //SHA1算法
            System.Security.Cryptography.SHA1 sha = System.Security.Cryptography.SHA1.Create();
            // The content is UTF-8 encoded, so non-ASCII text in the body (such as the Chinese
            // BUSI_CODE value) hashes by its UTF-8 bytes.
            byte[] bytes_in = System.Text.Encoding.UTF8.GetBytes(content);
            // SHA1 produces a 20-byte digest regardless of input length.
            byte[] bytes_out = sha.ComputeHash(bytes_in);
            // Each byte becomes two lowercase hex digits and the whole string is then uppercased.
            // The result is always 40 characters, e.g. byte 0x0a ends up as "0A".
            string result = string.Join("", bytes_out.Select(b => string.Format("{0:x2}", b)).ToArray()).ToUpper();
            return result;
        }
    }
}
