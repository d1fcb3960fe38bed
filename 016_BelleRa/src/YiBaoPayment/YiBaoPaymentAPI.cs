/*
 * Builds signed HTTP requests to a remote payment API for barcode payment, user-scan payment,
 * payment query, refund, refund query and cancellation, and maps the JSON replies onto model
 * objects. Each public operation starts from getDictBarCodePayParameters and adds its own fields.
 * It then calls getRequestHeader, which adds a "URI" entry and signs the parameters, serializes
 * the dictionary with getParamSrc, and sends it through RequestClient.YiBaoPost. Before
 * deserializing, getReuslt unwraps the reply's "result" member. Every operation reads the static
 * app key, goods name and key strings, which SetYiBaoPayOtherInfo replaces for all later callers,
 * so it has to run before the first request. Errors from the HTTP call and from reply parsing are
 * logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Pkcs;
using System.Security;
using System.Linq;
using BelleRa.Model.YiBao;
using System.Net.Security;
using System.Security.Cryptography;
using QuaviNex.Log;
using QuaviNex.Common;

namespace BelleRa.YiBaoPayment
{
    /// <summary>
    /// Holds no instance state: every member is static, and each call builds a fresh parameter
    /// dictionary, header set, request id and timestamp. Nothing carries over from one request to
    /// the next apart from the configuration fields.
    /// </summary>
    class YiBaoPaymentAPI
    {
        /// <summary>
        /// 通讯协议
        /// </summary>
        private static string ZENRAREN_HTTP_API_PROTOCOL = "https";
        /// <summary>
        /// 通讯地址
        /// </summary>
        private static string ZENRAREN_HTTP_API_ADDRESS = "openapi.example";
        /// <summary>
        /// 公钥证书字符串
        /// </summary>
        private static string publicKey = "PUBLIC_KEY";
        /// <summary>
        /// 私钥证书字符串
        /// </summary>
        private static string privateKey = "PRIVATE_KEY";

        /// <summary>
        /// 平台分配的AppKey
        /// </summary>
        private static string m_appKey = "APP_KEY";
        /// <summary>
        /// 平台分配的商品名称
        /// </summary>
        private static string m_goodsName = "EFPS";
        /// <summary>
        /// 平台提供的SDK_VERSION，用于支撑不同的api版本
        /// </summary>
        private static string m_sdk_version = "001";


        /// <summary>
        /// 设置易宝支付的其他信息
        /// </summary>
        /// <param name="strCompanyName">商户名称</param>
        /// <param name="appKey">appKey</param>
        /// <param name="puKey">puKey</param>
        /// <param name="prKey">prKey</param>
        public static void SetYiBaoPayOtherInfo(string strCompanyName, string appKey, string puKey, string prKey)
        {
            // The four values are stored as given, with no checks, and every signature made after
            // this call uses the new private key. A null appKey would at the latest make
            // getParamSrc throw when it URL-encodes the appKey parameter.
            m_goodsName = strCompanyName;
            m_appKey = appKey;
            publicKey = puKey;
            privateKey = prKey;
        }


        /// <summary>
        /// 易宝支付被扫(用户付款码支付)
        /// </summary>
        public static YBBarCodePayReturnInfo YiBaoBarCodePay(string merchant_no, string terminal_id, string access_token, string terminal_trace, string auth_no, string total_fee, string terminal_ip)
        {
            // 易宝支付被扫(用户付款码支付)
            string canonicalURI = "/prepayH5/barcodePay";
            // The path in canonicalURI is used twice, in this URL and inside the string signed by
            // getRequestHeader, so both uses must stay identical.
            string apiURI = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, canonicalURI);
            YBBarCodePayReturnInfo yBBarCodePayReturnInfo = null;
            // Starts from the common sdkVersion, sdkProvider, timestamp and appKey entries.
            // Dictionary.Add throws ArgumentException on a repeated key, so no field added below
            // may reuse those names or the "URI" key that getRequestHeader adds later.
            Dictionary<string, string> parameters = getDictBarCodePayParameters(canonicalURI);
            // An empty or all-zero payer IP is replaced with a fixed fallback address before it is
            // sent as terminalIp.
            if (terminal_ip == "0.0.0.0" || string.IsNullOrEmpty(terminal_ip))
            {
                terminal_ip = "203.0.113.10";
            }
            #region 请求数据
            // The merchant number goes out under both merchant_no and merchantNo, and both
            // spellings are part of the signed parameter set.
            parameters.Add("merchant_no", merchant_no);//商户区域目录
            parameters.Add("merchantNo", merchant_no);//商户区域目录
            parameters.Add("mer_order_id", terminal_trace);//客户端终端流水号，
            // total_fee is read as an amount in hundredths: "1234" becomes 12.34 after the
            // division, and "5" becomes 0.05. decimal.Parse runs outside every try block, so a
            // null or non-numeric total_fee throws to the caller before any request is made.
            Decimal fee = decimal.Parse(total_fee);
            fee = fee / 100;
            // F2 always writes exactly two decimals, so 100 hundredths is sent as "1.00".
            parameters.Add("amount", fee.ToString("F2"));// 订单总金额 是   STRING(12)    总金额
            parameters.Add("commodity_name", m_goodsName);// 商品名称 是    STRING(32)    易宝系统的商品名称 
            parameters.Add("notify_url", "https");// 通知地址 是   STRING(256)    易宝通知商户地址
            parameters.Add("pos_entry_mode", "724");// 支付方式
            parameters.Add("auth_no", auth_no);//付款授权码或用户付款码
            parameters.Add("terminalIp", terminal_ip);//支付者ip
            // spbill_create_ip takes terminal_id when one is given; otherwise it gets the same
            // fallback address used for terminalIp.
            if (string.IsNullOrEmpty(terminal_id))
            {
                parameters.Add("spbill_create_ip", "203.0.113.10"); //终端设备ip
            }
            else
            {
                parameters.Add("spbill_create_ip", terminal_id);//终端设备ip
            }
            #endregion

            #region 请求头
            // Must run before getParamSrc. It adds the "URI" entry to parameters, so the
            // serialized body carries the path as well. It also builds the canonical query string
            // from the entries present at this moment, so a field added after this call would be
            // sent but not signed.
            Dictionary<string, string> header = getRequestHeader(ref parameters, canonicalURI, "POST");// 生成http头部
            #endregion

            // 将请求数据生成json格式的字符串
            String paramStr = getParamSrc(parameters);
            // getParamSrc always returns at least the base entries here, so this block runs. The
            // method returns null only when the parse step below throws.
            if (paramStr != null && paramStr.Length > 0)
            {
                // 要返回的结果字符串
                string returnString = "";
                // A failed HTTP call is only logged. returnString keeps its empty value, which the
                // next block turns into a result with an empty code and an empty message.
                try
                {
                    LogHelper.WriteDebugLog(typeof(YiBaoPaymentAPI), "请求的url:" + apiURI);// 打印请求について
                    LogHelper.WriteDebugLog(typeof(YiBaoPaymentAPI), "paramStr:" + paramStr);
                    LogHelper.WriteDebugLog(typeof(YiBaoPaymentAPI), "请求的参数:" + JsonHelper.ToJson(header));
                    // "POST" was also passed to getRequestHeader and signed there, so the two
                    // method strings must stay equal.
                    returnString = BelleRa.Model.SuiXingFu.RequestClient.YiBaoPost(apiURI, "POST", paramStr, header); // 请求易宝支付接口
                    LogHelper.WriteDebugLog(typeof(YiBaoPaymentAPI), "return info:" + returnString); // 打印返回について
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(YiBaoPaymentAPI), "处理错误:" + ex.Message, ex);// 异常ログ
                }
                try
                {
                    if (returnString != null && returnString.Length > 0)
                    {
                        // getReuslt first extracts the "result" member of the reply, or hands back
                        // the whole text if that fails; only that text is mapped onto the return
                        // type.
                        yBBarCodePayReturnInfo = JsonHelper.FromJson<YBBarCodePayReturnInfo>(getReuslt(returnString));
                    }
                    // Reached when the reply was empty or deserialized to null. The caller gets an
                    // object with code "" and the raw reply as message instead of null.
                    if (yBBarCodePayReturnInfo == null)
                    {
                        // 进入这儿证明解析json格式数据失败了。
                        yBBarCodePayReturnInfo = new YBBarCodePayReturnInfo();
                        yBBarCodePayReturnInfo.code = "";
                        yBBarCodePayReturnInfo.message = returnString;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(YiBaoPaymentAPI), "处理错误:" + ex.Message, ex);
                    // On a parse exception the caller receives null, not the empty-code object.
                    yBBarCodePayReturnInfo = null;
                }
            }

            // null here means the reply could not be parsed; an unreachable server or an empty
            // reply gives the empty-code object instead.
            return yBBarCodePayReturnInfo;
        }

        /// <summary>
        /// 易宝支付扫用户二维码扣款
        /// </summary>
        public static YBUserScanQRCodeReturnInfo YiBaoUserScanQRCodeToPay(string merchant_no, string terminal_id, string access_token, string terminal_trace, string total_fee)
        {
            // 易宝支付扫用户二维码扣款
            string canonicalURI = "/prepayH5/userScanPay";
            // Same URL construction as the barcode call; only the path differs, and that path is
            // also what gets signed.
            string apiURI = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, canonicalURI);
            YBUserScanQRCodeReturnInfo yBUserScanQRCodeReturnInfo = null;
            Dictionary<string, string> parameters = getDictBarCodePayParameters(canonicalURI);
            #region 请求数据
            // Unlike YiBaoBarCodePay, this call sends no payment code, payer IP, device IP or
            // notify_url; the remaining fields are the same.
            parameters.Add("merchant_no", merchant_no);//商户区域目录
            parameters.Add("merchantNo", merchant_no);//商户区域目录
            parameters.Add("mer_order_id", terminal_trace);//客户端终端流水号，
            // Same hundredths-to-unit conversion as the barcode call, again outside any try block:
            // "250" is sent as "2.50".
            Decimal fee = decimal.Parse(total_fee);
            fee = fee / 100;
            parameters.Add("amount", fee.ToString("F2"));// 订单总金额 是   STRING(12)    总金额
            parameters.Add("commodity_name", m_goodsName);// 商品名称 是    STRING(32)    易宝系统的商品名称 
            parameters.Add("pos_entry_mode", "724");// 支付方式
            #endregion

            #region 请求头
            // Signed as POST, matching the method string passed to YiBaoPost below.
            Dictionary<string, string> header = getRequestHeader(ref parameters, canonicalURI, "POST");// 生成http头部
            #endregion

            // 将请求数据生成json格式的字符串
            String paramStr = getParamSrc(parameters);
            if (paramStr != null && paramStr.Length > 0)
            {
                // 要返回的结果字符串
                string returnString = "";
                try
                {
                    LogHelper.WriteDebugLog(typeof(YiBaoPaymentAPI), "请求的url:" + apiURI);// 打印请求について
                    LogHelper.WriteDebugLog(typeof(YiBaoPaymentAPI), "paramStr:" + paramStr);
                    LogHelper.WriteDebugLog(typeof(YiBaoPaymentAPI), "请求的参数:" + JsonHelper.ToJson(header));
                    returnString = BelleRa.Model.SuiXingFu.RequestClient.YiBaoPost(apiURI, "POST", paramStr, header); // 请求易宝支付接口
                    LogHelper.WriteDebugLog(typeof(YiBaoPaymentAPI), "return info:" + returnString); // 打印返回について
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(YiBaoPaymentAPI), "处理错误:" + ex.Message, ex);// 异常ログ
                }
                try
                {
                    // Same unwrapping and fallback as YiBaoBarCodePay: an empty reply gives code
                    // "" with an empty message, and a throwing parse gives null.
                    if (returnString != null && returnString.Length > 0)
                    {
                        yBUserScanQRCodeReturnInfo = JsonHelper.FromJson<YBUserScanQRCodeReturnInfo>(getReuslt(returnString));
                    }
                    if (yBUserScanQRCodeReturnInfo == null)
                    {
                        // 进入这儿证明解析json格式数据失败了。
                        yBUserScanQRCodeReturnInfo = new YBUserScanQRCodeReturnInfo();
                        yBUserScanQRCodeReturnInfo.code = "";
                        yBUserScanQRCodeReturnInfo.message = returnString;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(YiBaoPaymentAPI), "处理错误:" + ex.Message, ex);
                    yBUserScanQRCodeReturnInfo = null;
                }
            }

            return yBUserScanQRCodeReturnInfo;
        }

        /// <summary>
        /// 易宝支付查询
        /// </summary>
        public static YBQueryPaymentResult YiBaoPayQuery(string merchant_no, string terminal_trace)
        {
            // 易宝支付查询
            string canonicalURI = "/queryPayment";
            string apiURI = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, canonicalURI);
            YBQueryPaymentResult yBQueryPaymentResult = null;
            Dictionary<string, string> parameters = getDictBarCodePayParameters(canonicalURI);
            #region 请求数据
            // Only the merchant number, under both spellings, and the order id are sent; no amount
            // or goods name is needed for a query.
            parameters.Add("merchantNo", merchant_no);//商户编号
            parameters.Add("mer_order_id", terminal_trace);//客户端终端流水号
            parameters.Add("merchant_no", merchant_no);//商户区域目录
            #endregion

            #region 请求头
            // Signed as GET. The same method string goes to YiBaoPost below, so both must change
            // together.
            Dictionary<string, string> header = getRequestHeader(ref parameters, canonicalURI, "GET");// 生成http头部
            #endregion

            // 将请求数据生成json格式的字符串
            String paramStr = getParamSrc(parameters);
            if (paramStr != null && paramStr.Length > 0)
            {
                // 要返回的结果字符串
                string returnString = "";
                try
                {
                    LogHelper.WriteDebugLog(typeof(YiBaoPaymentAPI), "请求的url:" + apiURI);// 打印请求について
                    LogHelper.WriteDebugLog(typeof(YiBaoPaymentAPI), "paramStr:" + paramStr);
                    LogHelper.WriteDebugLog(typeof(YiBaoPaymentAPI), "请求的参数:" + JsonHelper.ToJson(header));
                    returnString = BelleRa.Model.SuiXingFu.RequestClient.YiBaoPost(apiURI, "GET", paramStr, header); // 请求易宝支付接口
                    LogHelper.WriteDebugLog(typeof(YiBaoPaymentAPI), "return info:" + returnString); // 打印返回について
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(YiBaoPaymentAPI), "处理错误:" + ex.Message, ex);// 异常ログ
                }
                try
                {
                    if (returnString != null && returnString.Length > 0)
                    {
                        yBQueryPaymentResult = JsonHelper.FromJson<YBQueryPaymentResult>(getReuslt(returnString));
                    }
                    if (yBQueryPaymentResult == null)
                    {
                        // 进入这儿证明解析json格式数据失败了。
                        yBQueryPaymentResult = new YBQueryPaymentResult();
                        yBQueryPaymentResult.code = "";
                        yBQueryPaymentResult.message = returnString;
                    }
                }
                catch (Exception ex)
                {
                    // This catch does not reset the result, but a throwing FromJson never
                    // completes its assignment, so the caller still receives null in that case.
                    LogHelper.WriteErrorLog(typeof(YiBaoPaymentAPI), "处理错误:" + ex.Message, ex);
                }
            }

            return yBQueryPaymentResult;
        }
        /// <summary>
        /// 易宝支付调用退款
        /// </summary>
        /// <param name="out_trade_no">外部交易号</param>
        /// <param name="mer_order_id">客户端终端流水号</param>
        /// <param name="merchant_no">商户编号</param>
        public static YBPayRefundReturnInfo YiBaoPayRefund(string merchant_no, string terminal_id, string access_token, string terminal_trace, string out_trade_no, string total_fee, string mer_order_id)
        {
            string canonicalURI = "/refund";
            string apiURI = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, canonicalURI);
            YBPayRefundReturnInfo yBPayRefundReturnInfo = null;
            Dictionary<string, string> parameters = getDictBarCodePayParameters(canonicalURI);
            #region 请求参数
            parameters.Add("merchant_no", merchant_no);//商户编号
            parameters.Add("merchantNo", merchant_no);//商户编号
            // mer_order_id is filled from out_trade_no, and refund_no from terminal_trace, which
            // identifies this refund request.
            parameters.Add("mer_order_id", out_trade_no);//外部交易号
            parameters.Add("refund_no", terminal_trace);//客户端终端流水号，32位
            Decimal fee = decimal.Parse(total_fee);
            fee = fee / 100;
            // refund_amount uses plain ToString, so the text shows whatever scale the division
            // leaves: "150" gives "1.5" and "100" gives "1", unlike the fixed two decimals of the
            // payment calls.
            parameters.Add("refund_amount", fee.ToString());//退款金额
            #endregion

            #region 请求头
            // Signed as POST, matching the YiBaoPost call below.
            Dictionary<string, string> header = getRequestHeader(ref parameters, canonicalURI, "POST");// 生成http头部
            #endregion

            // 将请求数据生成json格式的字符串
            String paramStr = getParamSrc(parameters);
            if (paramStr != null && paramStr.Length > 0)
            {
                // 要返回的结果字符串
                string returnString = "";
                try
                {
                    LogHelper.WriteDebugLog(typeof(YiBaoPaymentAPI), "请求的url:" + apiURI);// 打印请求について
                    LogHelper.WriteDebugLog(typeof(YiBaoPaymentAPI), "paramStr:" + paramStr);
                    LogHelper.WriteDebugLog(typeof(YiBaoPaymentAPI), "请求的参数:" + JsonHelper.ToJson(header));
                    returnString = BelleRa.Model.SuiXingFu.RequestClient.YiBaoPost(apiURI, "POST", paramStr, header); // 请求易宝支付接口
                    LogHelper.WriteDebugLog(typeof(YiBaoPaymentAPI), "return info:" + returnString); // 打印返回について
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(YiBaoPaymentAPI), "处理错误:" + ex.Message, ex);// 异常ログ
                }
                try
                {
                    if (returnString != null && returnString.Length > 0)
                    {
                        yBPayRefundReturnInfo = JsonHelper.FromJson<YBPayRefundReturnInfo>(getReuslt(returnString));
                    }
                    if (yBPayRefundReturnInfo == null)
                    {
                        // 进入这儿证明解析json格式数据失败了。
                        yBPayRefundReturnInfo = new YBPayRefundReturnInfo();
                        yBPayRefundReturnInfo.code = "";
                        yBPayRefundReturnInfo.message = returnString;
                    }
                }
                catch (Exception ex)
                {
                    // As in YiBaoPayQuery, the result stays null after a throwing parse.
                    LogHelper.WriteErrorLog(typeof(YiBaoPaymentAPI), "处理错误:" + ex.Message, ex);
                }
            }

            return yBPayRefundReturnInfo;
        }

        /// <summary>
        /// 易宝查询退款
        /// </summary>
        /// <param name="merchant_no">商户编号</param>
        /// <param name="out_trade_no">外部交易号</param>
        /// <param name="terminal_trace">客户端流水号</param>
        public static YBPayRefundQueryInfo YiBaoPayRefundQuery(string merchant_no, string out_trade_no, string terminal_trace)
        {
            // 易宝退款查询
            string canonicalURI = "/query_refund";
            string apiURI = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, canonicalURI);
            YBPayRefundQueryInfo yBPayRefundQueryInfo = null;
            Dictionary<string, string> parameters = getDictBarCodePayParameters(canonicalURI);
            #region 请求数据
            parameters.Add("merchant_no", merchant_no);//商户编号
            parameters.Add("merchantNo", merchant_no);//商户编号
            // refund_no is taken from terminal_trace here too, matching how YiBaoPayRefund fills
            // that field from its own terminal_trace.
            parameters.Add("mer_order_id", out_trade_no);//外部交易号
            parameters.Add("refund_no", terminal_trace);//客户端终端流水号
            #endregion

            #region 请求头
            // Signed as GET, matching the method string handed to YiBaoPost.
            Dictionary<string, string> header = getRequestHeader(ref parameters, canonicalURI, "GET");// 生成http头部
            #endregion

            // 将请求数据生成json格式的字符串
            String paramStr = getParamSrc(parameters);
            if (paramStr != null && paramStr.Length > 0)
            {
                // 要返回的结果字符串
                string returnString = "";
                try
                {
                    LogHelper.WriteDebugLog(typeof(YiBaoPaymentAPI), "请求的url:" + apiURI);// 打印请求について
                    LogHelper.WriteDebugLog(typeof(YiBaoPaymentAPI), "paramStr:" + paramStr);
                    LogHelper.WriteDebugLog(typeof(YiBaoPaymentAPI), "请求的参数:" + JsonHelper.ToJson(header));
                    returnString = BelleRa.Model.SuiXingFu.RequestClient.YiBaoPost(apiURI, "GET", paramStr, header); // 请求易宝支付接口
                    LogHelper.WriteDebugLog(typeof(YiBaoPaymentAPI), "return info:" + returnString); // 打印返回について
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(YiBaoPaymentAPI), "处理错误:" + ex.Message, ex);// 异常ログ
                }
                try
                {
                    if (returnString != null && returnString.Length > 0)
                    {
                        yBPayRefundQueryInfo = JsonHelper.FromJson<YBPayRefundQueryInfo>(getReuslt(returnString));
                    }
                    if (yBPayRefundQueryInfo == null)
                    {
                        // 进入这儿证明解析json格式数据失败了。
                        yBPayRefundQueryInfo = new YBPayRefundQueryInfo();
                        yBPayRefundQueryInfo.code = "";
                        yBPayRefundQueryInfo.message = returnString;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(YiBaoPaymentAPI), "处理错误:" + ex.Message, ex);
                }
            }

            return yBPayRefundQueryInfo;
        }

        /// <summary>
        /// 易宝取消扣款交易 
        /// </summary>
        /// <param name="merchant_no">商户编号</param>
        /// <param name="terminal_trace">对单客户端终端流水号</param>
        /// <param name="uniqueOrderNo">外部交易号</param>
        public static void YiBaoPayCancel(string merchant_no, string terminal_trace, string uniqueOrderNo)
        {
            // 易宝支付取消
            if (string.IsNullOrEmpty(uniqueOrderNo))
            {
                // Without uniqueOrderNo, nothing is built, logged or sent.
                return;
            }
            string canonicalURI = "/cancelPayment";
            string apiURI = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, canonicalURI);
            Dictionary<string, string> parameters = getDictBarCodePayParameters(canonicalURI);
            #region 请求数据
            parameters.Add("merchant_no", merchant_no);//商户编号
            parameters.Add("merchantNo", merchant_no);//商户编号
            parameters.Add("mer_order_id", terminal_trace);//对单客户端终端流水号
            // Sends the order id together with uniqueOrderNo, whose emptiness was checked on
            // entry.
            parameters.Add("uniqueOrderNo", uniqueOrderNo);//外部交易号
            #endregion

            #region 请求头
            Dictionary<string, string> header = getRequestHeader(ref parameters, canonicalURI, "POST");// 生成http头部
            #endregion

            // 将请求数据生成json格式的字符串
            String paramStr = getParamSrc(parameters);
            if (paramStr != null && paramStr.Length > 0)
            {
                // 要返回的结果字符串
                string returnString = "";
                try
                {
                    LogHelper.WriteDebugLog(typeof(YiBaoPaymentAPI), "请求的url:" + apiURI);// 打印请求について
                    LogHelper.WriteDebugLog(typeof(YiBaoPaymentAPI), "paramStr:" + paramStr);
                    LogHelper.WriteDebugLog(typeof(YiBaoPaymentAPI), "请求的参数:" + JsonHelper.ToJson(header));
                    // The reply is only logged, never parsed or returned, so the caller cannot see
                    // whether the cancel was accepted. HTTP errors are caught and logged here as
                    // well.
                    returnString = BelleRa.Model.SuiXingFu.RequestClient.YiBaoPost(apiURI, "POST", paramStr, header); // 请求易宝支付接口
                    LogHelper.WriteDebugLog(typeof(YiBaoPaymentAPI), "return info:" + returnString); // 打印返回について
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(YiBaoPaymentAPI), "处理错误:" + ex.Message, ex);// 异常ログ
                }
            }
        }
        /// <summary>
        /// 获取请求字典集合的基本信息
        /// </summary>
        /// <param name="canonicalURI"></param>
        /// <returns></returns>
        private static Dictionary<string, string> getDictBarCodePayParameters(string canonicalURI)
        {
            // A new dictionary per call, so each request carries its own timestamp from
            // YiBaoManager.GetTimeStamp. m_appKey and m_sdk_version are read now, so changing them
            // later does not alter an already built dictionary.
            Dictionary<string, string> parameters = new Dictionary<string, string>(){
                {"sdkVersion",m_sdk_version}, // SDK_VERSION
                {"sdkProvider","csharp"}, // CSHARP
                {"timestamp",YiBaoManager.GetTimeStamp(DateTime.Now,13)},
                {"appKey",m_appKey},
            };
            return parameters;
        }

        /// <summary>
        /// 获取请求头
        /// </summary>
        /// <returns></returns>
        private static Dictionary<String, String> getRequestHeader(ref Dictionary<string, string> parameters, string canonicalURI, string method)
        {

            // sdk客户端请求id
            string clientId = Guid.NewGuid().ToString("N");
            // UTC时间戳格式化
            string canonicalTimestamp = YiBaoManager.FormatAlternateIso8601Date(DateTime.Now);
            // The returned map is what the caller sends. Only three of its entries are signed, and
            // authorization is added last, after signing.
            Dictionary<string, String> header = new Dictionary<string, String>();
            // The request id is a new GUID in "N" form (32 hex digits, no hyphens), and x-yop-date
            // holds the time from YiBaoManager.FormatAlternateIso8601Date; the same date string
            // goes into authString.
            header.Add("x-yop-request-id", clientId);
            header.Add("x-yop-appkey", m_appKey);
            header.Add("x-yop-sdk-langs", "c#");
            header.Add("x-yop-sdk-version", m_sdk_version);
            header.Add("x-yop-date", canonicalTimestamp);
            // 需要参与签名的请求头部
            List<string> headersToSign = new List<string>();
            // The signature covers only the request id, date and app key headers; x-yop-sdk-langs
            // and x-yop-sdk-version are sent unsigned.
            headersToSign.Add("x-yop-request-id");
            headersToSign.Add("x-yop-date");
            headersToSign.Add("x-yop-appkey");
            // Adds the path to the caller's dictionary before the canonical query string is built,
            // so URI is both signed and later written into the body by getParamSrc. Calling this
            // twice with the same dictionary throws ArgumentException on the duplicate key.
            parameters.Add("URI", canonicalURI);
            // 认证字符串
            string authString = YiBaoManager.getAuthString(m_appKey, canonicalTimestamp);
            // 请求方式
            string httpMethod = method;
            // canonicalQueryString是根据key排序
            String canonicalQueryString = YiBaoManager.getCanonicalQueryString(parameters);
            // 从http请求中选取出需要进行签名的请求头部
            SortedDictionary<String, String> headersToSignEntitys = YiBaoManager.getHeadersToSign(header, headersToSign);
            // 对请求头部进行签名处理，生成`canonicalHeader`
            String canonicalHeader = YiBaoManager.getCanonicalHeaders(headersToSignEntitys);
            // 将authString、httpMethod、canonicalURI、canonicalQueryString、canonicalHeader用"\n"连接起来得到需要签名的原始字符串
            String stringToSign = authString + "\n"
                                    + httpMethod + "\n"
                                    + canonicalURI + "\n"
                                    + canonicalQueryString + "\n"
                                    + canonicalHeader;
            // Collects the names of the signed headers in the sorted dictionary's key order,
            // joined by ';' and lower-cased; three names give "a;b;c". This list becomes the third
            // field of authorization.
            string strHeaderValue = ""; //头汇总信息
            if (headersToSign != null)
            {
                foreach (string x in headersToSignEntitys.Keys)
                {
                    String value = headersToSignEntitys[(String)x];
                    if (strHeaderValue == "")
                        strHeaderValue = strHeaderValue == null ? "" : strHeaderValue;
                    else
                        strHeaderValue += ";";
                    strHeaderValue += x;
                }
                strHeaderValue = strHeaderValue.ToLower();
            }
            // 根据private Key进行签名处理
            string signature = YiBaoManager.sign(stringToSign, privateKey, "SHA256");
            // 将BASE64签名换成URL SAFE
            signature = signature.Replace('+', '-').Replace('/', '_').TrimEnd('=');
            // After the URL-safe rewrite above, a signature such as "ab+/c==" has become "ab-_c",
            // and appending the digest name gives "ab-_c$SHA256".
            signature += "$SHA256";
            // 拼装加密头部内容
            string alg = "sm2";
            // The result has the shape alg::authString:signedHeaders:signature, a literal "sm2::"
            // followed by authString, the ';'-joined header list and the suffixed signature.
            string authorization = $"{alg}::{authString}:{strHeaderValue}:{signature}";
            // 将加密头部加入客户端请求头部`authorization`
            header.Add("authorization", authorization);

            // parameters must not change after this call, or the body sent no longer matches what
            // was signed.
            return header;
        }

        /// <summary>
        /// 请求参数
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        public static String getParamSrc(Dictionary<String, String> dictionary)
        {
            // Builds key=value pairs joined by '&' in the dictionary's enumeration order, with
            // keys written as is and values encoded by setVdfsdg. Entries a="1" and b="x y" give
            // "a=1&b=x%2520y".
            StringBuilder paramBuilder = new StringBuilder();
            // 待请求参数数组
            foreach (var iKey in dictionary.Keys)
            {
                List<string> val = new List<string>();
                string dictVal = setVdfsdg(dictionary[iKey]);
                // The value is already encoded, so a comma arrives as %252C; "a,b" yields the
                // single pair key=a%252Cb.
                var valArray = dictVal == null ? new string[] { "" } : dictVal.Split(',');
                for (var j = 0; j < valArray.Length; j++)
                {
                    val.Add(valArray[j]);
                }
                foreach (string s in val)
                {
                    // The '&' goes before every pair except the first, so the string never starts
                    // or ends with a separator.
                    paramBuilder.Append(paramBuilder.Length == 0 ? "" : "&");
                    paramBuilder.Append(iKey);
                    paramBuilder.Append("=");
                    paramBuilder.Append(s);
                }
            }
            return paramBuilder.ToString();
        }

        /// <summary>
        /// 转换
        /// </summary>
        /// <param name="keyValue">待编码值</param>
        /// <returns></returns>
        public static string setVdfsdg(string keyValue)
        {
            string curValue = "";

            // The one-element array makes the loop run exactly once, so curValue ends as the
            // encoding of keyValue itself.
            var keyvalueList = new string[] { keyValue };

            foreach (var value in keyvalueList)
            {

                // Each value is encoded twice, so the '%' from the first pass becomes %25. A space
                // turns into %20 and then %2520, and "é" into %C3%A9 and then %25C3%25A9. A null
                // keyValue throws NullReferenceException inside UrlEncode.
                curValue = UrlEncode(UrlEncode(value));
            }
            return curValue;
        }
        #region URL编码字符串
        /// <summary>
        /// URL编码
        /// </summary>
        /// <param name="str">待编码字符串</param>
        /// <returns>编码后字符串</returns>
        public static String UrlEncode(String str)
        {
            StringBuilder builder = new StringBuilder();

            // 采用UTF-8字符编码集进行URL编码
            foreach (char c in str)
            {
                // A character is kept when EscapeDataString leaves it as a single character
                // (letters, digits and - _ . ~); any other character is replaced by its UTF-8
                // percent escapes, for example '/' becomes %2F and '=' becomes %3D.
                if (Uri.EscapeDataString(c.ToString()).Length > 1)
                {
                    // ToUpper acts only on the escape text, keeping its hex digits upper-case.
                    builder.Append(Uri.EscapeDataString(c.ToString()).ToUpper());
                }
                else
                {
                    builder.Append(c);
                }
            }
            return builder.ToString();
        }
        #endregion
        /// <summary>
        /// 处理易宝支付的结果
        /// </summary>
        /// <param name="resultString"></param>
        /// <returns></returns>
        private static string getReuslt(string resultString)
        {
            try
            {
                // Tries to read the reply as a JSON object; any failure, including non-JSON text,
                // is swallowed, and the original string is returned below.
                Dictionary<string, object> dicReType = JsonHelper.FromJson<Dictionary<string, object>>(resultString);
                if (dicReType != null && dicReType.Count > 0)
                {
                    // Returns the text of the "result" member for the caller to deserialize. A
                    // reply without that key throws KeyNotFoundException and a null value throws
                    // NullReferenceException; both are caught, so the whole reply is used instead.
                    return dicReType["result"].ToString();
                }
            }
            catch
            {
            }
            // Also reached for an empty JSON object {}, which has no entries to look up.
            return resultString;
        }
    }
}
