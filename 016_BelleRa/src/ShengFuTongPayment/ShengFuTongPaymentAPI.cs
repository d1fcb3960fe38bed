/*
 * Builds signed JSON requests for a remote scan-to-pay HTTPS service and turns its JSON replies
 * into typed result objects. It covers barcode payment, QR-code payment, payment query, refund,
 * refund query and cancel. SetPayInfo fills static fields (goods name and signing key) that every
 * request method reads, so it must run before any request, and a later call changes them for all
 * callers. Each request method follows the same path: fill a string dictionary, add a signature
 * from SignParameters over the fields added so far, serialize, post with HttpHelper, log, then
 * deserialize. Network and parse failures are logged rather than thrown, so callers must check the
 * returned object or null.
 */
using System;
using System.Collections.Generic;
using QuaviNex.Common;
using QuaviNex.Core;
using QuaviNex.Log;
using BelleRa.Model.ShengFuTong;
using Newtonsoft.Json;
using System.Security.Cryptography.X509Certificates;
using System.Linq;
using BelleRa.Model.SuiXingFu;

namespace BelleRa.ShengFuTongPayment
{
    /// <summary>
    /// 扫码支付-API接口类
    /// </summary>
    class ShengFuTongPaymentAPI
    {
        /// <summary>
        /// 接口请求协议，http/https
        /// </summary>
        private static string ZENRAREN_HTTP_API_PROTOCOL = "https";
        /// <summary>
        /// 接口服务器地址
        /// </summary>
        private static string ZENRAREN_HTTP_API_ADDRESS = "qrt.qianbaojiajia.com";
        /// <summary>
        /// 商品名称
        /// </summary>
        private static string m_goodsName = "";
        /// <summary>
        /// 支付接口秘钥
        /// </summary>
        private static string privateKey = "";
        /// <summary>
        /// 支付接口公钥
        /// </summary>
        private static string publicKey = "";
        /// <summary>
        /// 支付成功后，支付服务器回调通知的服务器地址
        /// </summary>
        private static string m_strZenrarenCallback_Url = "http://payment-callback.example/clientapi/NotifyZENRARENFinancecyPayment";


        /// <summary>
        /// 设置必要参数
        /// </summary>
        /// <param name="goodsName">支付订单名称</param>
        /// <param name="strPrivateKey">支付接口秘钥</param>
        /// <param name="strPublicKey">支付接口公钥</param>
        public static void SetPayInfo(string goodsName, string strPrivateKey, string strPublicKey)
        {
            // These values land in static fields shared by every request method: the goods name is
            // sent by the two payment calls, and the private key signs every request. Calling
            // again replaces them for all later requests.
            m_goodsName = goodsName;
            privateKey = strPrivateKey;
            publicKey = strPublicKey;
        }

        /// <summary>
        /// 扫码支付接口-条码支付
        /// </summary>
        /// <param name="merchant_no">商户号(与terinal_id二者填其一，不可同时为空)</param>
        /// <param name="terminal_id">终端号(终端号和物理信息合起来唯一确定一台终端)</param>
        /// <param name="access_token">授权码(开通审核通过后返回的授权码会有有效期，开发者需要判断有效性后再发起请求)</param>
        /// <param name="terminal_trace">终端流水号(终端流水号和终端号(merchant_no,terminal_id)确保分账业务全局唯一性)</param>
        /// <param name="auth_no">微众终端号(微众系统自动分配)</param>
        /// <param name="total_fee">订单金额</param>
        /// <param name="terminal_ip">请求IP(默认127.0.0.1,建议送终端机IP[但实际客户端并不一定可以取到IP，如输出异常则传固定值127.0.0.1，因为IP不传的话，某些支付方式可能进不来支付页面])</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static SFTBarCodePayReturnInfo ShengFuTongBarCodePay(string merchant_no, string terminal_id, string access_token, string terminal_trace, string auth_no, string total_fee, string terminal_ip)
        {
            // Each method joins its own path onto the shared protocol and host fields, so changing
            // those two fields moves every endpoint at once.
            string strApiPath = "/api/offline-apps/fintech/micro-pay/v1/apply";
            string strApiUrl = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, strApiPath);

            SFTBarCodePayReturnInfo returnObj = null;

            // Keys are added one at a time with Dictionary.Add, which throws ArgumentException on
            // a repeated key, so a new field must use a name not already present.
            Dictionary<string, string> dicParams = new Dictionary<string, string>();
            // When terminal_id is null or empty, the merchant number is sent under the terminal_id
            // key and no merchant_no field goes out. Otherwise both fields are sent.
            if (String.IsNullOrEmpty(terminal_id))
            {
                dicParams.Add("terminal_id", merchant_no);
            }
            else
            {
                dicParams.Add("terminal_id", terminal_id);
                dicParams.Add("merchant_no", merchant_no);
            }
            dicParams.Add("terminal_trace", terminal_trace);
            // Local clock plus two minutes in 24-hour form; for example, a request made at
            // 10:15:30 sends an expire_time ending 10:17:30.
            dicParams.Add("expire_time", DateTime.Now.AddMinutes(2).ToString("yyyy-MM-dd HH:mm:ss"));
            dicParams.Add("notify_url", m_strZenrarenCallback_Url);
            dicParams.Add("req_time", ToolsFunction.timeToTimeStamp(DateTime.Now));
            dicParams.Add("total_fee", total_fee);
            // A null or empty auth_no is still added here, but SignParameters skips empty values,
            // so it is not part of the signed text.
            dicParams.Add("auth_no", auth_no);
            dicParams.Add("goods_name", m_goodsName);
            dicParams.Add("access_type", "1");
            // Empty or null IP is replaced with loopback so the field always has a value and is
            // always covered by the signature.
            if (String.IsNullOrEmpty(terminal_ip))
            {
                terminal_ip = "127.0.0.1";
            }
            dicParams.Add("terminal_ip", terminal_ip);
            dicParams.Add("version", "v1.0");
            // The signature must be added last. SignParameters reads the dictionary as it stands,
            // so any field added after this line would be sent but left out of the signed string.
            dicParams.Add("sign", SignParameters(dicParams, privateKey));


            // The whole dictionary, sign included, is serialized. If that yields null or empty, no
            // request is made and the method returns null.
            string strPostData = JsonHelper.ToJson(dicParams);
            if ((strPostData != null) && (strPostData.Length > 0))
            {
                string strResult = "";
                // A failed post is logged and swallowed. strResult then stays an empty string, and
                // the next block turns it into a placeholder result instead of null.
                try
                {
                    LogHelper.WriteDebugLog(typeof(ShengFuTongPaymentAPI), "颁布条码-请求地址:" + strApiUrl);
                    LogHelper.WriteDebugLog(typeof(ShengFuTongPaymentAPI), "颁布条码-请求参数:" + strPostData);

                    // The same extra HttpHelper arguments (true, null, 30) are used by every call
                    // here except cancel, which passes 100 as the last one.
                    strResult = HttpHelper.PostDataGetHtml(strApiUrl, strPostData, true, null, 30);
                    LogHelper.WriteDebugLog(typeof(ShengFuTongPaymentAPI), "颁布条码-请求返回:" + strResult);
                }
                catch (Exception error)
                {
                    LogHelper.WriteErrorLog(typeof(ShengFuTongPaymentAPI), "HTTP请求错误:" + error.Message, error);
                }

                try
                {
                    // Deserialization is tried only on a non-empty reply; an empty reply skips
                    // straight to the placeholder below.
                    if ((strResult != null) && (strResult.Length > 0))
                    {
                        returnObj = JsonHelper.FromJson<SFTBarCodePayReturnInfo>(strResult);
                    }
                    // A null object here means either no reply or a reply that deserialized to
                    // null. Callers get returnCode "" with the raw reply (possibly "") in
                    // returnMsg, so an empty returnCode marks a call that produced no usable
                    // answer.
                    if (returnObj == null)
                    {
                        returnObj = new SFTBarCodePayReturnInfo();
                        returnObj.returnCode = "";
                        returnObj.returnMsg = strResult;
                    }
                }
                catch (Exception error)
                {
                    LogHelper.WriteErrorLog(typeof(ShengFuTongPaymentAPI), "HTTP请求错误:" + error.Message, error);
                    // Only an exception from deserialization or from building the placeholder
                    // reaches here. The caller then gets null, unlike the HTTP-failure case above.
                    returnObj = null;
                }
            }

            return returnObj;
        }

        /// <summary>
        ///  微众银行-扫码支付接口-扫用户二维码接口
        /// </summary>
        /// <param name="merchant_no">商户号(与terinal_id二者填其一，不可同时为空)</param>
        /// <param name="terminal_id">终端号(终端号和物理信息合起来唯一确定一台终端)</param>
        /// <param name="access_token">授权码(开通审核通过后返回的授权码会有有效期，开发者需要判断有效性后再发起请求)</param>
        /// <param name="terminal_trace">终端流水号(终端流水号和终端号(merchant_no,terminal_id)确保分账业务全局唯一性)</param>
        /// <param name="total_fee">订单金额</param>
        /// <param name="terminal_ip">请求IP(默认127.0.0.1,建议送终端机IP[但实际客户端并不一定可以取到IP，如输出异常则传固定值127.0.0.1，因为IP不传的话，某些支付方式可能进不来支付页面])</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static SFTUserScanQRCodeReturnInfo ShengFuTongUserScanQRCodeToPay(string merchant_no, string terminal_id, string access_token, string terminal_trace, string total_fee, string terminal_ip)
        {
            // Same flow as the barcode payment, but on a different path; it sends a fixed pay_type
            // and no auth_no field.
            string strApiPath = "/api/offline-apps/fintech/micro-pay/v1/active";
            string strApiUrl = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, strApiPath);

            SFTUserScanQRCodeReturnInfo returnObj = null;

            Dictionary<string, string> dicParams = new Dictionary<string, string>();
            // Same terminal rule as the barcode call: with no terminal_id, merchant_no fills that
            // key and merchant_no itself is not sent.
            if (String.IsNullOrEmpty(terminal_id))
            {
                dicParams.Add("terminal_id", merchant_no);
            }
            else
            {
                dicParams.Add("terminal_id", terminal_id);
                dicParams.Add("merchant_no", merchant_no);
            }
            dicParams.Add("terminal_trace", terminal_trace);
            dicParams.Add("expire_time", DateTime.Now.AddMinutes(2).ToString("yyyy-MM-dd HH:mm:ss"));
            dicParams.Add("notify_url", m_strZenrarenCallback_Url);
            dicParams.Add("req_time", ToolsFunction.timeToTimeStamp(DateTime.Now));
            dicParams.Add("total_fee", total_fee);
            // Fixed value sent with every request of this kind; being non-empty, it is always part
            // of the signed string.
            dicParams.Add("pay_type", "1001");
            dicParams.Add("goods_name", m_goodsName);
            dicParams.Add("access_type", "1");
            if (String.IsNullOrEmpty(terminal_ip))
            {
                terminal_ip = "127.0.0.1";
            }
            dicParams.Add("terminal_ip", terminal_ip);
            dicParams.Add("version", "v1.0");
            // Signed after every other field so the whole request body except sign is covered.
            dicParams.Add("sign", SignParameters(dicParams, privateKey));


            string strPostData = JsonHelper.ToJson(dicParams);
            if ((strPostData != null) && (strPostData.Length > 0))
            {
                string strResult = "";
                try
                {
                    LogHelper.WriteDebugLog(typeof(ShengFuTongPaymentAPI), "颁布条码-请求地址:" + strApiUrl);
                    LogHelper.WriteDebugLog(typeof(ShengFuTongPaymentAPI), "颁布条码-请求参数:" + strPostData);

                    // Errors here leave strResult empty, giving the caller a placeholder object
                    // with empty returnCode and returnMsg.
                    strResult = HttpHelper.PostDataGetHtml(strApiUrl, strPostData, true, null, 30);
                    LogHelper.WriteDebugLog(typeof(ShengFuTongPaymentAPI), "颁布条码-请求返回:" + strResult);
                }
                catch (Exception error)
                {
                    LogHelper.WriteErrorLog(typeof(ShengFuTongPaymentAPI), "HTTP请求错误:" + error.Message, error);
                }

                try
                {
                    if ((strResult != null) && (strResult.Length > 0))
                    {
                        returnObj = JsonHelper.FromJson<SFTUserScanQRCodeReturnInfo>(strResult);
                    }
                    // Same placeholder rule as the barcode call, so callers of either payment
                    // method can test returnCode the same way.
                    if (returnObj == null)
                    {
                        returnObj = new SFTUserScanQRCodeReturnInfo();
                        returnObj.returnCode = "";
                        returnObj.returnMsg = strResult;
                    }
                }
                catch (Exception error)
                {
                    LogHelper.WriteErrorLog(typeof(ShengFuTongPaymentAPI), "HTTP请求错误:" + error.Message, error);
                    // A parse exception yields null for the caller, separate from the empty-reply
                    // placeholder.
                    returnObj = null;
                }
            }

            return returnObj;
        }


        /// <summary>
        ///  微众银行-扫码支付接口-交易查询
        /// </summary>
        /// <param name="merchant_no">商户号(与terinal_id二者填其一，不可同时为空)</param>
        /// <param name="terminal_id">终端号(终端号和物理信息合起来唯一确定一台终端)</param>
        /// <param name="terminal_trace">终端流水号(终端流水号和终端号(merchant_no,terminal_id)确保分账业务全局唯一性)</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static SFTQueryPaymentResult ShengFuTongPayQuery(string merchant_no, string terminal_id, string terminal_trace)
        {
            // Query requests carry only terminal identity, trace number, time and version, with no
            // amount or callback URL.
            string strApiPath = "/api/offline-apps/open/payment/query/v1.0";
            string strApiUrl = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, strApiPath);

            SFTQueryPaymentResult returnObj = null;

            Dictionary<string, string> dicParams = new Dictionary<string, string>();
            // Unlike the payment calls, merchant_no is never sent under its own key here. It is
            // used only as the terminal_id value when terminal_id is empty.
            if (String.IsNullOrEmpty(terminal_id))
            {
                dicParams.Add("terminal_id", merchant_no);
            }
            else
            {
                dicParams.Add("terminal_id", terminal_id);
            }
            dicParams.Add("terminal_trace", terminal_trace);
            dicParams.Add("req_time", ToolsFunction.timeToTimeStamp(DateTime.Now));
            dicParams.Add("version", "v1.0");
            // Four or five fields at most are signed here; an empty terminal_trace drops out of
            // the signed string but is still serialized.
            dicParams.Add("sign", SignParameters(dicParams, privateKey));

            string strPostData = JsonHelper.ToJson(dicParams);
            if ((strPostData != null) && (strPostData.Length > 0))
            {
                string strResult = "";
                try
                {
                    LogHelper.WriteDebugLog(typeof(ShengFuTongPaymentAPI), "颁布条码-请求地址:" + strApiUrl);
                    LogHelper.WriteDebugLog(typeof(ShengFuTongPaymentAPI), "颁布条码-请求参数:" + strPostData);

                    // The reply is logged at debug level in full before parsing, both here and in
                    // every other method.
                    strResult = HttpHelper.PostDataGetHtml(strApiUrl, strPostData, true, null, 30);
                    LogHelper.WriteDebugLog(typeof(ShengFuTongPaymentAPI), "颁布条码-请求返回:" + strResult);
                }
                catch (Exception error)
                {
                    LogHelper.WriteErrorLog(typeof(ShengFuTongPaymentAPI), "HTTP请求错误:" + error.Message, error);
                }

                try
                {
                    if ((strResult != null) && (strResult.Length > 0))
                    {
                        returnObj = JsonHelper.FromJson<SFTQueryPaymentResult>(strResult);
                    }
                    // An empty or null-deserializing reply again becomes an object with empty
                    // returnCode and the raw reply text.
                    if (returnObj == null)
                    {
                        returnObj = new SFTQueryPaymentResult();
                        returnObj.returnCode = "";
                        returnObj.returnMsg = strResult;
                    }
                }
                catch (Exception error)
                {
                    // returnObj is not reset here. A throw from FromJson leaves it null, since the
                    // assignment never happened, so the caller still sees null.
                    LogHelper.WriteErrorLog(typeof(ShengFuTongPaymentAPI), "HTTP请求错误:" + error.Message, error);
                }
            }

            return returnObj;
        }


        /// <summary>
        ///  微众银行-扫码支付接口-交易申请退款
        /// </summary>
        /// <param name="merchant_no">商户号(记录微众给商户分配的商户号，与terinal_id二者填其一，不可同时为空)</param>
        /// <param name="terminal_id">终端号(记录微众给终端分配的终端号，终端号和设备信息合起来唯一确定一台终端)</param>
        /// <param name="access_token">授权码(开通审核通过后返回的授权码会有有效期，开发者需要判断有效性后再发起请求)</param>
        /// <param name="terminal_trace">终端流水号(终端流水号和终端号(merchant_no,terminal_id)确保分账业务全局唯一性)</param>
        /// <param name="out_trade_no">微众系统生成的交易单号(用于退款交易关联原交易)</param>
        /// <param name="total_fee">订单金额</param>
        /// <param name="mer_order_id">商户系统内部的交易单号(商户系统用于退款交易关联原交易，必须为商户系统唯一订单号。与out_trade_no二者存其一，都存则以out_trade_no关联原交易)</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static SFTPayRefundReturnInfo ShengFuTongPayRefund(string merchant_no, string terminal_id, string access_token, string terminal_trace, string out_trade_no, string total_fee,string mer_order_id)
        {
            // Refund requests add the trade number, amount and callback URL to the terminal fields
            // before signing.
            string strApiPath = "/api/offline-apps/open/order/refund/apply/v1.0";
            string strApiUrl = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, strApiPath);

            SFTPayRefundReturnInfo returnObj = null;

            Dictionary<string, string> dicParams = new Dictionary<string, string>();
            if (String.IsNullOrEmpty(terminal_id))
            {
                dicParams.Add("terminal_id", merchant_no);
            }
            else
            {
                dicParams.Add("terminal_id", terminal_id);
            }
            // Added even when null or empty; in that case it is serialized but skipped by the
            // signature.
            dicParams.Add("out_trade_no", out_trade_no);
            dicParams.Add("terminal_trace", terminal_trace);
            dicParams.Add("total_fee", total_fee);
            dicParams.Add("notify_url", m_strZenrarenCallback_Url);
            // innerParams is serialized to a JSON string first, and that string becomes the value
            // of out_data. The signature therefore covers the serialized text, not separate inner
            // fields.
            Dictionary<string, string> innerParams = new Dictionary<string, string>();
            innerParams.Add("mer_order_id", "pic");
            dicParams.Add("out_data", JsonHelper.ToJson(innerParams));
            dicParams.Add("req_time", ToolsFunction.timeToTimeStamp(DateTime.Now));
            dicParams.Add("version", "v1.0");
            // Signed after out_data, req_time and version, so all of them are covered.
            dicParams.Add("sign", SignParameters(dicParams, privateKey));

            string strPostData = JsonHelper.ToJson(dicParams);
            if ((strPostData != null) && (strPostData.Length > 0))
            {
                string strResult = "";
                try
                {
                    LogHelper.WriteDebugLog(typeof(ShengFuTongPaymentAPI), "颁布条码-请求地址:" + strApiUrl);
                    LogHelper.WriteDebugLog(typeof(ShengFuTongPaymentAPI), "颁布条码-请求参数:" + strPostData);

                    // Failures leave strResult empty, which the next block turns into a
                    // placeholder result.
                    strResult = HttpHelper.PostDataGetHtml(strApiUrl, strPostData, true, null, 30);
                    LogHelper.WriteDebugLog(typeof(ShengFuTongPaymentAPI), "颁布条码-请求返回:" + strResult);
                }
                catch (Exception error)
                {
                    LogHelper.WriteErrorLog(typeof(ShengFuTongPaymentAPI), "HTTP请求错误:" + error.Message, error);
                }

                try
                {
                    if ((strResult != null) && (strResult.Length > 0))
                    {
                        returnObj = JsonHelper.FromJson<SFTPayRefundReturnInfo>(strResult);
                    }
                    if (returnObj == null)
                    {
                        // Placeholder result for an empty or null-deserializing reply, with the
                        // raw text kept in returnMsg.
                        returnObj = new SFTPayRefundReturnInfo();
                        returnObj.returnCode = "";
                        returnObj.returnMsg = strResult;
                    }
                }
                catch (Exception error)
                {
                    // As with the query, a throw from FromJson leaves returnObj null for the
                    // caller.
                    LogHelper.WriteErrorLog(typeof(ShengFuTongPaymentAPI), "HTTP请求错误:" + error.Message, error);
                }
            }

            return returnObj;
        }


        /// <summary>
        ///  微众银行-扫码支付接口-退款查询
        /// </summary>
        /// <param name="merchant_no">商户号(记录微众给商户分配的商户号，与terinal_id二者填其一，不可同时为空)</param>
        /// <param name="terminal_id">终端号(记录微众给终端分配的终端号，终端号和设备信息合起来唯一确定一台终端)</param>
        /// <param name="out_trade_no">微众系统生成的交易单号(用于退款交易关联原交易)</param>
        /// <param name="terminal_trace">终端流水号(终端流水号和终端号(merchant_no,terminal_id)确保分账业务全局唯一性)</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static SFTPayRefundQueryInfo ShengFuTongPayRefundQuery(string merchant_no, string terminal_id,string out_trade_no, string terminal_trace)
        {
            // The refund query signs and sends only terminal identity, trace number, time and
            // version.
            string strApiPath = "/api/offline-apps/open/order/refund/query/v1.0";
            string strApiUrl = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, strApiPath);

            SFTPayRefundQueryInfo returnObj = null;

            Dictionary<string, string> dicParams = new Dictionary<string, string>();
            // Same terminal rule as the query: merchant_no is sent only in place of an empty
            // terminal_id.
            if (String.IsNullOrEmpty(terminal_id))
            {
                dicParams.Add("terminal_id", merchant_no);
            }
            else
            {
                dicParams.Add("terminal_id", terminal_id);
            }
            dicParams.Add("terminal_trace", terminal_trace);
            dicParams.Add("req_time", ToolsFunction.timeToTimeStamp(DateTime.Now));
            dicParams.Add("version", "v1.0");
            // Signed over the four fields above; empty values are not in the signed string.
            dicParams.Add("sign", SignParameters(dicParams, privateKey));

            string strPostData = JsonHelper.ToJson(dicParams);
            if ((strPostData != null) && (strPostData.Length > 0))
            {
                string strResult = "";
                try
                {
                    LogHelper.WriteDebugLog(typeof(ShengFuTongPaymentAPI), "颁布条码-请求地址:" + strApiUrl);
                    LogHelper.WriteDebugLog(typeof(ShengFuTongPaymentAPI), "颁布条码-请求参数:" + strPostData);

                    // Same post arguments as the query and refund calls.
                    strResult = HttpHelper.PostDataGetHtml(strApiUrl, strPostData, true, null, 30);
                    LogHelper.WriteDebugLog(typeof(ShengFuTongPaymentAPI), "颁布条码-请求返回:" + strResult);
                }
                catch (Exception error)
                {
                    LogHelper.WriteErrorLog(typeof(ShengFuTongPaymentAPI), "HTTP请求错误:" + error.Message, error);
                }

                try
                {
                    if ((strResult != null) && (strResult.Length > 0))
                    {
                        returnObj = JsonHelper.FromJson<SFTPayRefundQueryInfo>(strResult);
                    }
                    if (returnObj == null)
                    {
                        // Empty or null-deserializing replies become an object with empty
                        // returnCode.
                        returnObj = new SFTPayRefundQueryInfo();
                        returnObj.returnCode = "";
                        returnObj.returnMsg = strResult;
                    }
                }
                catch (Exception error)
                {
                    // A throw from FromJson leaves returnObj null.
                    LogHelper.WriteErrorLog(typeof(ShengFuTongPaymentAPI), "HTTP请求错误:" + error.Message, error);
                }
            }

            return returnObj;
        }


        /// <summary>
        /// 微众银行统一撤销详见文档
        /// </summary>
        /// <param name="merchant_no">商户号(与terinal_id二者填其一，不可同时为空)</param>
        /// <param name="terminal_id">终端号(终端号和物理信息合起来唯一确定一台终端)</param>
        /// <param name="terminal_trace">终端流水号(终端流水号和终端号(merchant_no,terminal_id)确保分账业务全局唯一性)</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ShengFuTongPayCancel(string merchant_no, string terminal_id, string terminal_trace)
        {
            // Cancel builds and signs the same small field set as the query, but returns nothing.
            string strApiPath = "/api/offline-apps/fintech/cancel/v1.0";
            string strApiUrl = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, strApiPath);

            Dictionary<string, string> dicParams = new Dictionary<string, string>();
            // merchant_no is used only when terminal_id is null or empty, as in the query calls.
            if (String.IsNullOrEmpty(terminal_id))
            {
                dicParams.Add("terminal_id", merchant_no);
            }
            else
            {
                dicParams.Add("terminal_id", terminal_id);
            }

            dicParams.Add("terminal_trace", terminal_trace);
            dicParams.Add("req_time", ToolsFunction.timeToTimeStamp(DateTime.Now));
            dicParams.Add("version", "v1.0");
            // Signature covers terminal_id, terminal_trace, req_time and version, each only if
            // non-empty.
            dicParams.Add("sign", SignParameters(dicParams, privateKey));

            string strPostData = JsonHelper.ToJson(dicParams);
            // With empty serialized data, the method simply returns without posting.
            if ((strPostData != null) && (strPostData.Length > 0))
            {
                string strResult = "";
                try
                {
                    LogHelper.WriteDebugLog(typeof(ShengFuTongPaymentAPI), "颁布条码-请求地址:" + strApiUrl);
                    LogHelper.WriteDebugLog(typeof(ShengFuTongPaymentAPI), "颁布条码-请求参数:" + strPostData);

                    // The reply is never parsed; its only trace is the debug log line below. A
                    // caller that needs the outcome has to issue a query afterwards. The last
                    // HttpHelper argument is 100 here, versus 30 in the other calls.
                    strResult = HttpHelper.PostDataGetHtml(strApiUrl, strPostData, true, null, 100);
                    LogHelper.WriteDebugLog(typeof(ShengFuTongPaymentAPI), "颁布条码-请求返回:" + strResult);
                }
                catch (Exception error)
                {
                    // Failures are logged and swallowed, so the caller cannot tell a failed cancel
                    // from a successful one.
                    LogHelper.WriteErrorLog(typeof(ShengFuTongPaymentAPI), "HTTP请求错误:" + error.Message, error);
                }
            }
        }




        //返回排序好params
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string SignParameters(Dictionary<string, string> dictionary, string key)
        {
            // Drops any existing sign entry and every null or empty value, then orders the rest by
            // key with ordinal comparison. Ordinal order is by character code, so uppercase sorts
            // before lowercase and "terminal_id" comes before "terminal_trace", since 'i' is below
            // 't'. Excluding sign lets the same dictionary be signed again without signing the old
            // signature.
            var sortedParams = dictionary
                .Where(kv => kv.Key != "sign" && !String.IsNullOrEmpty(kv.Value))//排除为空值
                .ToDictionary(kv => kv.Key, kv => kv.Value)
                .OrderBy(kv => kv.Key, StringComparer.Ordinal);//按照字母

            // Pairs are joined as key=value with "&" and no encoding, then signed with the given
            // key. For example, {version="v1.0", terminal_trace="T1", auth_no="", terminal_id="A"}
            // is signed as "terminal_id=A&terminal_trace=T1&version=v1.0".
            return RSAUtil.RSASign(String.Join("&", sortedParams.Select(kv => kv.Key + "=" + kv.Value)), key);
        }
    }
}
