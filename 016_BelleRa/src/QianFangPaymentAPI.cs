/*
 * Sends signed requests to a payment gateway for five operations: barcode payment with the
 * customer's payment code, payment query, refund, creating a QR code for the customer to scan, and
 * merchant lookup. Each operation builds its URL from the protocol and host, which environment
 * variables can override. It then builds a form-style parameter string and signs it with an
 * uppercase MD5 of that string followed by the shared key. The operator code and the signature go
 * out as request headers. SetQianFangCodeAndKey fills the static code and key that every operation
 * reads, so it must run before any request. The four form operations use POST and the merchant
 * lookup uses GET; each logs the request and the reply, and turns an empty or unparsed reply into
 * a result whose respcd is "1014".
 */
using System;
using System.Collections.Generic;
using System.Net;
using BelleRa.Model.QianFang;

namespace BelleRa
{
    /// <summary>
    /// 钱方支付接口API
    /// </summary>
    class QianFangPaymentAPI
    {
        //创建接口请求的协议(设置QIANFANG_API_PROTOCOL可改)
        static private string ZENRAREN_HTTP_API_PROTOCOL = Environment.GetEnvironmentVariable("QIANFANG_API_PROTOCOL") ?? "https://";
        //接口的域名地址(设置QIANFANG_API_ADDRESS可改)
        static private string ZENRAREN_HTTP_API_ADDRESS = Environment.GetEnvironmentVariable("QIANFANG_API_ADDRESS") ?? "qfapi.qfpay.com";
        //接口请求路径
        static private string ZENRAREN_HTTP_API_PATH = "qr/58/upop";

        /// <summary>
        /// Operator code sent as the Authorization header of every request. It is static, so one
        /// value serves the whole process, and each later SetQianFangCodeAndKey call replaces it
        /// for all callers.
        /// </summary>
        static private string m_strQFCode = "";
        /// <summary>
        /// Secret appended to the parameter text before hashing. It is never placed in a header or
        /// body itself, only folded into the signature.
        /// </summary>
        static private string m_strQFKey = "";

        /// <summary>
        /// 设置钱方支付的客户操作编码和客户操作秘钥。
        /// </summary>
        /// <param name="code">操作员码</param>
        /// <param name="key">token中申请的秘钥</param>
        static public void SetQianFangCodeAndKey(string code, string key)
        {
            // Values are stored as given with no checks. Requests already built keep what they
            // read; later requests use the new pair.
            m_strQFCode = code;
            m_strQFKey = key;
        }

        /// <summary>
        /// 钱方扫顾客被扫码后生成支付码的方式收款的条码支付。
        /// </summary>
        /// <param name="merchant_no">要支付的商户号</param>
        /// <param name="terminal_id">终端设备的机具编号</param>
        /// <param name="access_token">对方服务绑定后返回给API对方的token</param>
        /// <param name="out_trade_no">订单号</param>
        /// <param name="auth_no">付款码</param>
        /// <param name="total_fee">支付金额</param>
        /// <returns></returns>
        static public QFBarcodePayReturnInfo QianFangBarCodePay(string merchant_no, string terminal_id, string access_token,
            string out_trade_no, string auth_no, string total_fee)
        {
            //拼装成本地访问的接口地址
            string localAPI = string.Format("{0}{1}/{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ZENRAREN_HTTP_API_PATH);

            //定义返回值
            QFBarcodePayReturnInfo barcodePayReturnInfo = null;

            //当前的系统请求时间
            string time = DateTime.Now.ToString("yyMMddHHmmss");

            //填充请求参数文本
            string inputParamsText = string.Format("auth_no={0}&merchant_no={1}&out_trade_no={2}&total_fee={3}&txdtm={4}",
                auth_no, merchant_no, out_trade_no, total_fee, time);
            // terminal_id is optional. When null or empty it is left out of both the body and the
            // signed text, so the signature always covers exactly the text that is sent.
            if (!string.IsNullOrEmpty(terminal_id))
            {
                inputParamsText += "&terminal_id=" + terminal_id;
            }
            // Signature is the MD5 of the parameter text immediately followed by the key, as 32
            // hex characters in uppercase. For example, text "a=1" and key "k" hash the input
            // "a=1k". It has to be computed after terminal_id is appended; computing it earlier
            // would sign text that differs from the body.
            string singnatureCode = QuaviNex.DataAlgorithm.MessageDigestAlgorithm5.GetMd5_32(inputParamsText + m_strQFKey).ToUpper();
            // string.Format always yields non-empty text here, so this branch is always taken and
            // the request is always attempted.
            if (inputParamsText != null && inputParamsText.Length > 0)
            {
                // Header names map to values: Authorization carries the operator code and
                // signature carries the hash. The HTTP helper receives this dictionary directly.
                Dictionary<string, string> heads = new Dictionary<string, string>();
                //创建请求json的httpHead参数
                //Authorization
                heads.Add("Authorization", m_strQFCode);
                //创建请求json的httpHead参数
                //signature
                heads.Add("signature", singnatureCode);

                //序列化请求head头的json字符串
                string httpHead = QuaviNex.Common.JsonHelper.ToJson(heads);

                //记录请求日志
                string log = string.Format("本地调用接口地址:{0},请求json:{1},请求head:{2}", localAPI,
                    httpHead, inputParamsText);
                // httpHead, the JSON form of the headers, is used only in this log line; the
                // request itself receives the dictionary.
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(QianFangPaymentAPI), log);

                // Starts as an empty string so that a failed request leaves an empty reply, which
                // the fallback below turns into a "1014" result rather than null.
                string returnString = "";
                //发起请求返回字符串结果
                try
                {
                    // Exceptions are logged and not rethrown, so a network failure reaches the
                    // caller only through the returned respcd.
                    returnString = QuaviNex.Core.HttpHelper.PostDataGetHtml(localAPI, inputParamsText,
                        false, heads, 30);
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(QianFangPaymentAPI), "发起HTTP请求失败:" + ex.Message, ex);
                }
                //尝试将返回数据反序列化成JSON对象
                try
                {
                    if (returnString != null && returnString.Length > 0)
                    {
                        // Only a non-empty reply is parsed. If the parser returns null, control
                        // falls through to the fallback below.
                        barcodePayReturnInfo = QuaviNex.Common.JsonHelper.FromJson<QFBarcodePayReturnInfo>
                            (returnString);
                    }

                    // Fallback result: respcd "1014" marks a reply that was empty or did not
                    // parse. resperr keeps the raw reply text, which is empty when the request
                    // itself failed.
                    if (barcodePayReturnInfo == null)
                    {
                        //序列化错误
                        barcodePayReturnInfo = new QFBarcodePayReturnInfo();
                        //序列化发生错误
                        barcodePayReturnInfo.respcd = "1014";
                        barcodePayReturnInfo.resperr = returnString;
                    }
                }
                catch (Exception ex)
                {
                    // If deserialization throws, the fallback above is skipped and the method
                    // returns null, so callers need to check for null as well as respcd.
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(QianFangPaymentAPI), "发起HTTP请求失败:" + ex.Message, ex);
                }

                //记录返回日志
                log = string.Format("返回到接口地址:{0};请求JSON：{1};接口返回:{2}", localAPI,
                    inputParamsText, returnString);
                // Runs whatever happened above, so every call logs the raw reply, including empty
                // ones.
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(QianFangPaymentAPI), log);
            }

            // Result is one of three: a parsed reply, a "1014" fallback, or null when parsing
            // threw.
            return barcodePayReturnInfo;
        }

        /// <summary>
        /// 钱方的支付查询
        /// </summary>
        /// <param name="merchant_no">要支付的商户号</param>
        /// <param name="terminal_id">终端设备的机具编号</param>
        /// <param name="access_token">对方服务绑定后返回给API对方的token</param>
        /// <param name="out_trade_no">订单号</param>
        /// <param name="syssn">钱方生成的交易流水号</param>
        /// <param name="terminal_trace_time">外部订单号(client_sn)和外部订单时间(txdtm)必输,两个字段不能传空</param>
        /// <returns></returns>
        static public QFPayQueryReturnInfo QianFangPayQuery(string merchant_no, string terminal_id, string access_token,
            string out_trade_no, string syssn, string terminal_trace_time)
        {
            //拼装成本地访问的接口地址
            string localAPI = string.Format("{0}{1}/txnq/105", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ZENRAREN_HTTP_API_PATH);

            //定义返回值
            QFPayQueryReturnInfo payQueryReturnInfo = null;

            //填充请求参数文本
            string inputParamsText = string.Format("merchant_no={0}&out_trade_no={1}&syssn={2}",
                merchant_no, out_trade_no, syssn);
            // Signed text holds only merchant_no, out_trade_no and syssn, with no timestamp or
            // terminal_id. The URL uses the fixed txnq/105 path rather than the shared request
            // path.
            string singnatureCode = QuaviNex.DataAlgorithm.MessageDigestAlgorithm5.GetMd5_32(inputParamsText + m_strQFKey).ToUpper();
            // As in the other form requests, this condition is always true, so the query is always
            // sent.
            if (inputParamsText != null && inputParamsText.Length > 0)
            {
                Dictionary<string, string> heads = new Dictionary<string, string>();
                //创建请求json的httpHead参数
                //Authorization
                heads.Add("Authorization", m_strQFCode);
                //创建请求json的httpHead参数
                //signature
                heads.Add("signature", singnatureCode);

                //序列化请求head头的json字符串
                string httpHead = QuaviNex.Common.JsonHelper.ToJson(heads);

                //记录请求日志
                string log = string.Format("本地调用接口地址:{0},请求json:{1},请求head:{2}", localAPI,
                    httpHead, inputParamsText);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(QianFangPaymentAPI), log);

                string returnString = "";
                //发起请求返回字符串结果
                try
                {
                    // Same POST call and error handling as the barcode payment. A thrown request
                    // leaves returnString empty, and the result becomes the "1014" fallback.
                    returnString = QuaviNex.Core.HttpHelper.PostDataGetHtml(localAPI, inputParamsText,
                        false, heads, 30);
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(QianFangPaymentAPI), "发起HTTP请求失败:" + ex.Message, ex);
                }
                //尝试将返回数据反序列化成JSON对象
                try
                {
                    if (returnString != null && returnString.Length > 0)
                    {
                        payQueryReturnInfo = QuaviNex.Common.JsonHelper.FromJson<QFPayQueryReturnInfo>
                            (returnString);
                    }

                    if (payQueryReturnInfo == null)
                    {
                        //序列化错误
                        payQueryReturnInfo = new QFPayQueryReturnInfo();
                        //序列化发生错误
                        payQueryReturnInfo.respcd = "1014";
                        // Raw reply kept for diagnosis. It is empty when the POST threw, because
                        // returnString was never reassigned.
                        payQueryReturnInfo.resperr = returnString;
                    }
                }
                catch (Exception ex)
                {
                    // A throw during parsing leaves payQueryReturnInfo null, and that null is what
                    // the method returns.
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(QianFangPaymentAPI), "发起HTTP请求失败:" + ex.Message, ex);
                }

                //记录返回日志
                log = string.Format("返回到接口地址:{0};请求JSON：{1};接口返回:{2}", localAPI,
                    inputParamsText, returnString);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(QianFangPaymentAPI), log);
            }

            // Null only when deserialization threw; otherwise this is a parsed reply or the "1014"
            // fallback.
            return payQueryReturnInfo;
        }

        /// <summary>
        /// 钱方的支付退款
        /// </summary>
        /// <param name="merchant_no">要支付的商户号</param>
        /// <param name="terminal_id">终端设备的机具编号</param>
        /// <param name="access_token">对方服务绑定后返回给API对方的token</param>
        /// <param name="syssn">原支付交易订单返回的syssn</param>
        /// <param name="refund_fee">退款金额</param>
        /// <param name="out_trade_no">原支付订单号</param>
        /// <returns></returns>
        static public QFPayRefundReturnInfo QianFangPayRefund(string merchant_no, string terminal_id, string access_token,
            string syssn, string refund_fee, string out_trade_no)
        {
            //拼装成本地访问的接口地址
            string localAPI = string.Format("{0}{1}/txrefund/200", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ZENRAREN_HTTP_API_PATH);

            //定义返回值
            QFPayRefundReturnInfo payRefundReturnInfo = null;

            //当前的系统请求时间
            string time = DateTime.Now.ToString("yyMMddHHmmss");

            //填充请求参数文本
            string inputParamsText = string.Format("merchant_no={0}&out_trade_no={1}&syssn={2}&total_fee={3}&txdtm={4}",
                merchant_no, out_trade_no, syssn, refund_fee, time);
            if (!string.IsNullOrEmpty(terminal_id))
            {
                inputParamsText += "&terminal_id=" + terminal_id;
            }
            // The refund amount is sent under the total_fee key, and the text includes a fresh
            // txdtm timestamp. Calls made in different seconds therefore sign different text even
            // when the refund is otherwise the same.
            string singnatureCode = QuaviNex.DataAlgorithm.MessageDigestAlgorithm5.GetMd5_32(inputParamsText + m_strQFKey).ToUpper();
            if (inputParamsText != null && inputParamsText.Length > 0)
            {
                Dictionary<string, string> heads = new Dictionary<string, string>();
                //创建请求json的httpHead参数
                //Authorization
                heads.Add("Authorization", m_strQFCode);
                //创建请求json的httpHead参数
                //signature
                heads.Add("signature", singnatureCode);

                //序列化请求head头的json字符串
                string httpHead = QuaviNex.Common.JsonHelper.ToJson(heads);

                //记录请求日志
                string log = string.Format("本地调用接口地址:{0},请求json:{1},请求head:{2}", localAPI,
                    httpHead, inputParamsText);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(QianFangPaymentAPI), log);

                string returnString = "";
                //发起请求返回字符串结果
                try
                {
                    // POSTs to the fixed txrefund/200 path with the same headers and the same 30
                    // argument as the other form requests.
                    returnString = QuaviNex.Core.HttpHelper.PostDataGetHtml(localAPI, inputParamsText,
                        false, heads, 30);
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(QianFangPaymentAPI), "发起HTTP请求失败:" + ex.Message, ex);
                }
                //尝试将返回数据反序列化成JSON对象
                try
                {
                    if (returnString != null && returnString.Length > 0)
                    {
                        payRefundReturnInfo = QuaviNex.Common.JsonHelper.FromJson<QFPayRefundReturnInfo>
                            (returnString);
                    }

                    if (payRefundReturnInfo == null)
                    {
                        //序列化错误
                        payRefundReturnInfo = new QFPayRefundReturnInfo();
                        //序列化发生错误
                        payRefundReturnInfo.respcd = "1014";
                        // resperr holds the unparsed reply, so a non-JSON error page from the
                        // server still reaches the caller.
                        payRefundReturnInfo.resperr = returnString;
                    }
                }
                catch (Exception ex)
                {
                    // A failure while parsing is logged here, and the method then returns null
                    // instead of a result object.
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(QianFangPaymentAPI), "发起HTTP请求失败:" + ex.Message, ex);
                }

                //记录返回日志
                log = string.Format("返回到接口地址:{0};请求JSON：{1};接口返回:{2}", localAPI,
                    inputParamsText, returnString);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(QianFangPaymentAPI), log);
            }

            // Callers receive a parsed refund reply, the "1014" fallback, or null.
            return payRefundReturnInfo;
        }

        /// <summary>
        /// 钱方支付获取系统支付的二维码进行支付。
        /// </summary>
        /// <param name="merchant_no">要支付的商户号</param>
        /// <param name="terminal_id">终端设备的机具编号</param>
        /// <param name="access_token">对方服务绑定后返回给API对方的token</param>
        /// <param name="terminal_trace">外部订单号，纯数字，可做终端流水号；字母，数字，符号</param>
        /// <param name="total_fee">总金额，按分计算，数字</param>
        /// <param name="strSystemTime">输出本次请求时系统的当前时间</param>
        /// <param name="payType">生成支付码的支付模式类型</param>
        /// <returns></returns>
        static public QFUserScanQRCodeReturnInfo QianFangUserScanQRCodeToPay(string merchant_no, string terminal_id, string access_token,
            string terminal_trace, string total_fee, out string strSystemTime, QianFangPayTypeEnum payType)
        {
            //拼装成本地访问的接口地址
            string localAPI = string.Format("{0}{1}/{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ZENRAREN_HTTP_API_PATH);

            //定义返回值
            QFUserScanQRCodeReturnInfo userScanQRCodeReturnInfo = null;

            //当前的系统请求时间
            strSystemTime = DateTime.Now.ToString("yyMMddHHmmss");

            //填充请求参数文本
            string inputParamsText = string.Format("merchant_no={0}&out_trade_no={1}&pay_type={2}&total_fee={3}&txcurrcd={4}&txdtm={5}",
                merchant_no, terminal_trace, ((int)payType).ToString(), total_fee, "CNY", strSystemTime);
            // Here terminal_trace is sent as out_trade_no, pay_type is the integer value of the
            // enum, and the currency is always "CNY". terminal_id is appended only when present.
            if (!string.IsNullOrEmpty(terminal_id))
            {
                inputParamsText += "&terminal_id=" + terminal_id;
            }
            // Signed after terminal_id is appended, so the hash matches the body. strSystemTime
            // returns to the caller the same txdtm value that was signed and sent.
            string singnatureCode = QuaviNex.DataAlgorithm.MessageDigestAlgorithm5.GetMd5_32(inputParamsText + m_strQFKey).ToUpper();
            if (inputParamsText != null && inputParamsText.Length > 0)
            {
                Dictionary<string, string> heads = new Dictionary<string, string>();
                //创建请求json的httpHead参数
                //Authorization
                heads.Add("Authorization", m_strQFCode);
                //创建请求json的httpHead参数
                //signature
                heads.Add("signature", singnatureCode);

                //序列化请求head头的json字符串
                string httpHead = QuaviNex.Common.JsonHelper.ToJson(heads);

                //记录请求日志
                string log = string.Format("本地调用接口地址:{0},请求json:{1},请求head:{2}", localAPI,
                    httpHead, inputParamsText);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(QianFangPaymentAPI), log);

                string returnString = "";
                //发起请求返回字符串结果
                try
                {
                    // Posts to the same path as the barcode payment; the parameters, including
                    // pay_type, are what distinguish this request.
                    returnString = QuaviNex.Core.HttpHelper.PostDataGetHtml(localAPI, inputParamsText,
                        false, heads, 30);
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(QianFangPaymentAPI), "发起HTTP请求失败:" + ex.Message, ex);
                }
                //尝试将返回数据反序列化成JSON对象
                try
                {
                    if (returnString != null && returnString.Length > 0)
                    {
                        userScanQRCodeReturnInfo = QuaviNex.Common.JsonHelper.FromJson<QFUserScanQRCodeReturnInfo>
                            (returnString);
                    }

                    if (userScanQRCodeReturnInfo == null)
                    {
                        //序列化错误
                        userScanQRCodeReturnInfo = new QFUserScanQRCodeReturnInfo();
                        //序列化发生错误
                        userScanQRCodeReturnInfo.respcd = "1014";
                        // Empty or unparsed replies still return an object, so callers can branch
                        // on respcd instead of testing for null. The one exception is a parser
                        // that throws.
                        userScanQRCodeReturnInfo.resperr = returnString;
                    }
                }
                catch (Exception ex)
                {
                    // On a parser exception the fallback is skipped and userScanQRCodeReturnInfo
                    // stays null.
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(QianFangPaymentAPI), "发起HTTP请求失败:" + ex.Message, ex);
                }

                //记录返回日志
                log = string.Format("返回到接口地址:{0};请求JSON：{1};接口返回:{2}", localAPI,
                    inputParamsText, returnString);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(QianFangPaymentAPI), log);
            }

            // strSystemTime has already been set even when the request failed, because it is
            // assigned before anything is sent.
            return userScanQRCodeReturnInfo;
        }

        /// <summary>
        /// 查询应用钱方的商户的信息。
        /// </summary>
        /// <param name="mchid">商户的钱方系统编号</param>
        /// <returns></returns>
        static public QFMerchantsQueryReturnInfo QianFangQueryMerchants(string mchid)
        {
            //拼装成本地访问的接口地址
            string localAPI = string.Format("{0}{1}/mch/qf", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);

            //定义返回值
            QFMerchantsQueryReturnInfo merchantsQueryReturnInfo = null;

            //填充请求参数文本
            string inputParamsText = string.Format("mchid={0}", mchid);
            // Signature covers only the text "mchid=" followed by the id, with no timestamp.
            string singnatureCode = QuaviNex.DataAlgorithm.MessageDigestAlgorithm5.GetMd5_32(inputParamsText + m_strQFKey).ToUpper();
            // The same signed text becomes the query string, so the server sees exactly the signed
            // parameters in the URL, and no body is sent.
            localAPI += "?" + inputParamsText;
            // localAPI is non-empty after the concatenation, so this branch always runs.
            if (localAPI != null && localAPI.Length > 0)
            {
                Dictionary<string, string> heads = new Dictionary<string, string>();
                //创建请求json的httpHead参数
                //Authorization
                heads.Add("Authorization", m_strQFCode);
                //创建请求json的httpHead参数
                //signature
                heads.Add("signature", singnatureCode);

                //序列化请求head头的json字符串
                string httpHead = QuaviNex.Common.JsonHelper.ToJson(heads);

                //记录请求日志
                string log = string.Format("商户号:{0},本地调用接口地址:{1},请求head:{2}", mchid, localAPI, httpHead);
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(QianFangPaymentAPI), log);

                string returnString = "";
                //发起请求返回字符串结果
                try
                {
                    // GET with the two headers only; unlike the POST requests, no timeout argument
                    // is passed to the helper.
                    returnString = QuaviNex.Core.HttpHelper.GetDataGetHtml(localAPI, heads);
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(QianFangPaymentAPI), "发起HTTP请求失败:" + ex.Message, ex);
                }
                //尝试将返回数据反序列化成JSON对象
                try
                {
                    if (returnString != null && returnString.Length > 0)
                    {
                        merchantsQueryReturnInfo = QuaviNex.Common.JsonHelper.FromJson<QFMerchantsQueryReturnInfo>
                            (returnString);
                    }

                    if (merchantsQueryReturnInfo == null)
                    {
                        //序列化错误
                        merchantsQueryReturnInfo = new QFMerchantsQueryReturnInfo();
                        //序列化发生错误
                        merchantsQueryReturnInfo.respcd = "1014";
                        // A failed GET leaves returnString empty, so resperr is empty and respcd
                        // "1014" is the only sign of the failure.
                        merchantsQueryReturnInfo.resperr = returnString;
                    }
                }
                catch (Exception ex)
                {
                    // Parser exceptions end up here, leaving merchantsQueryReturnInfo null.
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(QianFangPaymentAPI), "发起HTTP请求失败:" + ex.Message, ex);
                }

                //记录返回日志
                log = string.Format("商户号:{0};返回到接口地址:{1};接口返回:{2}", mchid, localAPI, returnString);
                // Logs the merchant id next to the full URL and the raw reply, including when the
                // reply is empty.
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(QianFangPaymentAPI), log);
            }

            // Returns a parsed merchant reply, the "1014" fallback, or null when parsing threw.
            return merchantsQueryReturnInfo;
        }
    }
}
