/*
 * Builds, signs and posts JSON requests to a remote QR-code order API for five operations: reverse
 * scan, active scan, query, refund and cancel. Each request method fills a Hashtable of business
 * fields and wraps it in an ApiRequestBean with the agency number, a fresh request id and a
 * timestamp. It signs the string PackReflectionEntity builds from that bean with the private key,
 * and fillFullRequestMessage serializes the bean together with the signature. The reply's sign
 * entry is verified against the public key before it becomes an ApiResponseBean. All methods read
 * the same static address, agency number and keys, which SetSuiXingFuPayChannelIDAndKey replaces.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using QuaviNex.Log;
using BelleRa.Model;
using BelleRa.Model.SuiXingFu;

namespace BelleRa.SuiXingFuPayment
{
    /// <summary>
    /// Holds no instance state. Every request method reads the static fields below when it builds
    /// its bean, so a change made through the setter applies to every later call in the process.
    /// </summary>
    class SuiXingFuPaymentAPI
    {
        /// <summary>
        /// Base address that each request method prefixes to its endpoint path. Nothing in this
        /// class reassigns it.
        /// </summary>
        private static string ZENRAREN_HTTP_API_ADDRESS = "https://api.laikanghao.com/outer"; //Uat环境
        /// <summary>
        /// Sent as orgId in every request and therefore part of the signed content. Replaced by
        /// SetSuiXingFuPayChannelIDAndKey.
        /// </summary>
        private static String ZENRAREN_AGENCY_NO = "YOUR_AGENCY_NO"; //机构标识
        /// <summary>
        /// 公钥
        /// </summary>
        private static string publicKeyPem = @"YOUR_PUBLIC_KEY";

        /// <summary>
        /// PEM text passed to RSAUtil.RSASign for every outgoing request. It must match the agency
        /// number in use, or the server will receive a signature made with the wrong key.
        /// </summary>
        private static string privateKeyPem = @"YOUR_PRIVATE_KEY";

        /// <summary>
        /// 设置随行付支付渠道号和签名key
        /// </summary>
        public static void SetSuiXingFuPayChannelIDAndKey(String strInstitutionId,
                    String strPrivateKey, String strPublicKey)
        {
            // Both values take effect on the next request of any method, because each method reads
            // these statics at the moment it builds its request bean.
            ZENRAREN_AGENCY_NO = strInstitutionId;
            privateKeyPem = strPrivateKey;
        }

        /// <summary>
        /// 说明:反扫接口
        /// </summary>
        /// <returns>返回ApiResponseBean对象</returns>
        public static ApiResponseBean reverseScan(String merchant_no, String terminal_trace,
                                                  String total_amount, String auth_no,
                                                  String subject, String terminal_ip,
                                                  out bool bRequestSuccess,
                                                  String store_num = "",
                                                  String deviceNo = "")
        {
            //填充返回实体类
            ApiResponseBean responseBeanResult = null;
            // The flag starts false and is set true in only one place: after the reply code is
            // 000000 and the reply's signature verifies.
            bRequestSuccess = false;

            String uri = ZENRAREN_HTTP_API_ADDRESS + "/api/qrcodeOrder/reverseScan";
            Hashtable reqData = new Hashtable();
            reqData.Add("merchant_no", merchant_no);
            reqData.Add("terminal_trace", terminal_trace);
            // Converts an amount given in cents to whole units. For example, "12233" parses to
            // 12233, divides to 122.33m and is sent as "122.33". long.Parse runs outside any try,
            // so a null or non-numeric amount throws to the caller before any request is built.
            decimal numTotal_amout = long.Parse(total_amount) / 100m;
            // The F format uses the current culture's default decimal count and separator, which
            // is two digits with a dot in common cultures. So "5" becomes "0.05".
            String strTotal_amout = String.Format("{0:F}", numTotal_amout);  // "122.33"
            reqData.Add("total_amount", strTotal_amout);
            reqData.Add("auth_no", auth_no);
            reqData.Add("subject", subject);
            // operator_id is always this fixed literal; the caller cannot set it.
            reqData.Add("operator_id", "测试操作员");
            // A loopback address is swapped for a fixed public address before sending. Any other
            // value, including null, is added unchanged.
            if (terminal_ip == "127.0.0.1")
            {
                terminal_ip = "203.0.113.10";
            }

            reqData.Add("terminal_ip", terminal_ip);
            // store_id is added only when a store number is given. With the default empty
            // argument, the key is absent from both the request body and the signed content.
            if (!string.IsNullOrEmpty(store_num))
            {
                reqData.Add("store_id", store_num);
            }
            // terminal_id follows the same rule as store_id: it is left out when deviceNo is null
            // or empty.
            if (!string.IsNullOrEmpty(deviceNo))
            {
                reqData.Add("terminal_id", deviceNo);
            }
            ApiRequestBean requestBean = new ApiRequestBean();
            requestBean.orgId = ZENRAREN_AGENCY_NO;
            // A GUID with its hyphens removed gives a new 32-character hex request id for every
            // call.
            requestBean.reqId = Guid.NewGuid().ToString().Replace("-", "");
            requestBean.signType = "RSA";
            // Local time written as 14 digits, year through second.
            requestBean.timestamp = (DateTime.Now).ToString("yyyyMMddHHmmss");
            requestBean.version = "1.0.0";
            requestBean.reqData = reqData;
            // The signing string is built while sign is still unset on requestBean. The signature
            // is computed first and only attached afterwards, on the copy made by
            // fillFullRequestMessage.
            String signContent = PackReflectionEntity<ApiRequestBean>.GetEntityToString(requestBean);
            LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "签名串 = " + signContent);
            // RSAUtil.RSASign gets the signing string and the current private key. An exception
            // here is not caught in this method and reaches the caller.
            String sign = RSAUtil.RSASign(signContent, privateKeyPem); //签名
            LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "sign = " + sign);

            String strMsg = "";
            // Returns the JSON body with the signature attached. requestBean itself never receives
            // the sign value.
            strMsg = fillFullRequestMessage(sign, requestBean);
            String result = null;
            // If the post throws, the error is logged and result stays null. Execution does not
            // return early; it still falls into the parsing block below.
            try
            {
                LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "请求的地址 = " + uri);
                LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "requestString = " + strMsg);
                result = RequestClient.Post(uri, strMsg);
                LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "请求结果 = " + result);
            }
            catch (Exception e)
            {
                LogHelper.WriteErrorLog(typeof(SuiXingFuPaymentAPI), "请求异常 = " + e.Message, e);
                bRequestSuccess = false;
            }
            //打印返回信息

            Dictionary<String, Object> responseData = null;
            try
            {
                // The reply is parsed twice. Here it becomes a loose dictionary used to rebuild
                // the signed content; later it is parsed into ApiResponseBean once verification
                // passes. A reply without a code key makes the Dictionary indexer throw
                // KeyNotFoundException, which the catch below logs.
                responseData = QuaviNex.Common.JsonHelper.FromJson<Dictionary<String, Object>>(result);
                // Only code 000000 goes on to signature checking. Any other code, or a null parse
                // result, takes the else branch.
                if (responseData != null && responseData["code"].ToString() == "000000") //成功
                {
                    // The signature is read out and then removed, so the signature itself is not
                    // part of the content checked against it.
                    String SheetSign = responseData["sign"].ToString();
                    responseData.Remove("sign");

                    //继续验签
                    String strResponseSign = RSAUtil.GetSignContent(responseData);
                    LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "返回验签串 = " + strResponseSign);
                    // If verification fails, responseBeanResult stays null. The caller then gets
                    // null even though the server reported code 000000.
                    bool bRlt = RSAUtil.Verify(strResponseSign, SheetSign, publicKeyPem);
                    if (bRlt == true)
                    {
                        LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "返回验签成功");
                        // Parsed from the raw result string, not from responseData. The sign field
                        // removed from the dictionary is therefore still present in this text.
                        responseBeanResult = QuaviNex.Common.JsonHelper.FromJson<ApiResponseBean>(result);
                        bRequestSuccess = true;
                    }
                    else
                    {
                        LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "返回验签失败");
                        bRequestSuccess = false;
                    }
                }
                else
                {
                    // A non-success reply is wrapped in a synthetic bean with code 999999 and the
                    // raw reply text in msg. This lets callers tell it apart from a failed
                    // verification or an exception, both of which return null.
                    bRequestSuccess = false;
                    responseBeanResult = new ApiResponseBean();
                    responseBeanResult.code = "999999";
                    responseBeanResult.msg = result;
                }
            }
            catch (Exception e)
            {
                // Any exception thrown while parsing, reading keys or verifying lands here before
                // responseBeanResult is assigned. So this path always returns null with the flag
                // false.
                LogHelper.WriteErrorLog(typeof(SuiXingFuPaymentAPI), "请求异常 = " + e.Message, e);
                bRequestSuccess = false;
            }

            // Three outcomes are possible: a verified bean with the flag true, null with the flag
            // false, or a 999999 bean with the flag false.
            return responseBeanResult;
        }


        /// <summary>
        /// 交易查询
        /// </summary>
        /// <returns></returns>
        public static ApiResponseBean query(String terminal_sn, String uuid,
                String terminal_trace, out bool bRequestSuccess)
        {
            //填充返回实体类
            ApiResponseBean responseBeanResult = null;
            // Looks up an earlier order, using the same request and reply handling as reverseScan.
            bRequestSuccess = false;

            // No amount is sent, so no long.Parse can throw before the request is signed.
            String uri = ZENRAREN_HTTP_API_ADDRESS + "/api/qrcodeOrder/query";
            Hashtable reqData = new Hashtable();
            // The merchant_no key takes its value from the terminal_sn parameter.
            reqData.Add("merchant_no", terminal_sn);

            reqData.Add("terminal_trace", terminal_trace);
            // uuid identifies the order being looked up and is sent as origin_qr_code_ord.
            reqData.Add("origin_qr_code_ord", uuid);

            ApiRequestBean requestBean = new ApiRequestBean();
            requestBean.orgId = ZENRAREN_AGENCY_NO;
            requestBean.reqId = Guid.NewGuid().ToString().Replace("-", "");
            requestBean.signType = "RSA";
            requestBean.timestamp = (DateTime.Now).ToString("yyyyMMddHHmmss");
            requestBean.version = "1.0.0";
            requestBean.reqData = reqData;

            // Signing, posting and reply verification follow the same steps as reverseScan, with
            // the same three outcomes.
            String signContent = PackReflectionEntity<ApiRequestBean>.GetEntityToString(requestBean);
            LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "签名串 = " + signContent);
            String sign = RSAUtil.RSASign(signContent, privateKeyPem); //签名
            LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "sign = " + sign);


            String strMsg = "";
            strMsg = fillFullRequestMessage(sign, requestBean);
            String result = null;
            try
            {
                LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "请求的地址 = " + uri);
                LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "requestString = " + strMsg);
                result = RequestClient.Post(uri, strMsg);
                LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "请求结果 = " + result);

            }
            catch (Exception e)
            {
                LogHelper.WriteErrorLog(typeof(SuiXingFuPaymentAPI), "请求异常 = " + e.Message, e);
                bRequestSuccess = false;
            }
            //打印返回信息

            Dictionary<String, Object> responseData = null;
            try
            {
                // As in reverseScan, a reply without a code key throws here, and the catch below
                // turns it into a null return.
                responseData = QuaviNex.Common.JsonHelper.FromJson<Dictionary<String, Object>>(result);
                if (responseData != null && responseData["code"].ToString() == "000000") //成功
                {
                    String SheetSign = responseData["sign"].ToString();
                    responseData.Remove("sign");

                    //继续验签
                    String strResponseSign = RSAUtil.GetSignContent(responseData);
                    LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "返回验签串 = " + strResponseSign);
                    bool bRlt = RSAUtil.Verify(strResponseSign, SheetSign, publicKeyPem);
                    if (bRlt == true)
                    {
                        LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "返回验签成功");
                        // Only a reply that passes verification is turned into ApiResponseBean,
                        // and it still includes the sign field.
                        responseBeanResult = QuaviNex.Common.JsonHelper.FromJson<ApiResponseBean>(result);
                        bRequestSuccess = true;
                    }
                    else
                    {
                        LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "返回验签失败");
                        bRequestSuccess = false;
                    }
                }
                else
                {
                    bRequestSuccess = false;
                    responseBeanResult = new ApiResponseBean();
                    responseBeanResult.code = "999999";
                    responseBeanResult.msg = result;
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteErrorLog(typeof(SuiXingFuPaymentAPI), "请求异常 = " + e.Message, e);
                bRequestSuccess = false;
            }

            return responseBeanResult;
        }


        /// <summary>
        /// Refunds an earlier order. The refund request number is sent as terminal_trace and
        /// out_trade_no as origin_qr_code_ord.
        /// </summary>
        public static ApiResponseBean refund(String merchant_no, String out_trade_no, String refund_request_no,
        String refund_amount, out bool bRequestSuccess)
        {
            //填充返回实体类
            ApiResponseBean responseBeanResult = null;
            // As in the other methods, the flag becomes true only after a 000000 code and a
            // verified signature.
            bRequestSuccess = false;


            String uri = ZENRAREN_HTTP_API_ADDRESS + "/api/qrcodeOrder/refund";
            Hashtable reqData = new Hashtable();
            reqData.Add("merchant_no", merchant_no);
            reqData.Add("terminal_trace", refund_request_no);
            reqData.Add("origin_qr_code_ord", out_trade_no);


            // Converted from cents the same way as total_amount: "500" becomes 5m and is sent as
            // "5.00". A non-numeric refund_amount throws to the caller before anything is signed.
            decimal numTotal_amout = long.Parse(refund_amount) / 100m;
            String strRefund_amount = String.Format("{0:F}", numTotal_amout);  // "122.33"
            reqData.Add("refund_amount", strRefund_amount);
            ApiRequestBean requestBean = new ApiRequestBean();
            requestBean.orgId = ZENRAREN_AGENCY_NO;
            requestBean.reqId = Guid.NewGuid().ToString().Replace("-", "");
            requestBean.signType = "RSA";
            requestBean.timestamp = (DateTime.Now).ToString("yyyyMMddHHmmss");
            requestBean.version = "1.0.0";
            requestBean.reqData = reqData;
            // The signing string covers reqData, so the refund amount and both trace numbers are
            // all protected by the signature.
            String signContent = PackReflectionEntity<ApiRequestBean>.GetEntityToString(requestBean);
            LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "签名串 = " + signContent);
            String sign = RSAUtil.RSASign(signContent, privateKeyPem); //签名
            LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "sign = " + sign);

            String strMsg = "";
            strMsg = fillFullRequestMessage(sign, requestBean);
            String result = null;
            try
            {
                LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "请求的地址 = " + uri);
                LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "requestString = " + strMsg);
                result = RequestClient.Post(uri, strMsg);
                LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "请求结果 = " + result);
            }
            catch (Exception e)
            {
                LogHelper.WriteErrorLog(typeof(SuiXingFuPaymentAPI), "请求异常 = " + e.Message, e);
                bRequestSuccess = false;
            }
            //打印返回信息

            Dictionary<String, Object> responseData = null;
            try
            {
                responseData = QuaviNex.Common.JsonHelper.FromJson<Dictionary<String, Object>>(result);
                // Reply handling matches reverseScan. A 000000 code with a bad signature returns
                // null, not a 999999 bean.
                if (responseData != null && responseData["code"].ToString() == "000000") //成功
                {
                    String SheetSign = responseData["sign"].ToString();
                    responseData.Remove("sign");

                    //继续验签
                    String strResponseSign = RSAUtil.GetSignContent(responseData);
                    LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "返回验签串 = " + strResponseSign);
                    bool bRlt = RSAUtil.Verify(strResponseSign, SheetSign, publicKeyPem);
                    if (bRlt == true)
                    {
                        LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "返回验签成功");
                        responseBeanResult = QuaviNex.Common.JsonHelper.FromJson<ApiResponseBean>(result);
                        bRequestSuccess = true;
                    }
                    else
                    {
                        LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "返回验签失败");
                        bRequestSuccess = false;
                    }
                }
                else
                {
                    // A rejected refund comes back as code 999999 with the server's raw reply in
                    // msg.
                    bRequestSuccess = false;
                    responseBeanResult = new ApiResponseBean();
                    responseBeanResult.code = "999999";
                    responseBeanResult.msg = result;
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteErrorLog(typeof(SuiXingFuPaymentAPI), "请求异常 = " + e.Message, e);
                bRequestSuccess = false;
            }

            return responseBeanResult;
        }


        /// <summary>
        /// Same flow as reverseScan, but sends payway in place of auth_no. Every other field,
        /// including the loopback replacement and the optional store and terminal ids, is built the
        /// same way.
        /// </summary>
        public static ApiResponseBean activeScan(String merchant_no, String terminal_trace,
               String total_amount, String payway,
               String subject, String terminal_ip,
               out bool bRequestSuccess,
               String store_num = "",
               String deviceNo = "")
        {
            //填充返回实体类
            ApiResponseBean responseBeanResult = null;
            bRequestSuccess = false;

            String uri = ZENRAREN_HTTP_API_ADDRESS + "/api/qrcodeOrder/activeScan";
            Hashtable reqData = new Hashtable();
            reqData.Add("merchant_no", merchant_no);
            reqData.Add("terminal_trace", terminal_trace);
            // "100" parses to 100, divides to 1m and is sent as "1.00". As in the other amount
            // conversions, bad input throws before signing.
            decimal numTotal_amout = long.Parse(total_amount) / 100m;
            String strTotal_amout = String.Format("{0:F}", numTotal_amout);  // "122.33"
            reqData.Add("total_amount", strTotal_amout);
            // payway is added as given. A null value is allowed by Hashtable.Add and is passed on
            // to signing and serialization.
            reqData.Add("payway", payway);
            reqData.Add("subject", subject);
            reqData.Add("operator_id", "测试操作员");
            if (terminal_ip == "127.0.0.1")
            {
                terminal_ip = "203.0.113.10";
            }
            // The replacement above runs before this Add, so the swapped address is the one that
            // gets signed.
            reqData.Add("terminal_ip", terminal_ip);
            if (!string.IsNullOrEmpty(store_num))
            {
                reqData.Add("store_id", store_num);
            }
            if (!string.IsNullOrEmpty(deviceNo))
            {
                reqData.Add("terminal_id", deviceNo);
            }
            ApiRequestBean requestBean = new ApiRequestBean();
            requestBean.orgId = ZENRAREN_AGENCY_NO;
            requestBean.reqId = Guid.NewGuid().ToString().Replace("-", "");
            requestBean.signType = "RSA";
            requestBean.timestamp = (DateTime.Now).ToString("yyyyMMddHHmmss");
            requestBean.version = "1.0.0";
            requestBean.reqData = reqData;
            // Signing, posting and reply verification repeat the reverseScan steps exactly.
            String signContent = PackReflectionEntity<ApiRequestBean>.GetEntityToString(requestBean);
            LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "签名串 = " + signContent);
            String sign = RSAUtil.RSASign(signContent, privateKeyPem); //签名
            LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "sign = " + sign);

            String strMsg = "";
            strMsg = fillFullRequestMessage(sign, requestBean);
            String result = null;
            try
            {
                LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "请求的地址 = " + uri);
                LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "requestString = " + strMsg);
                result = RequestClient.Post(uri, strMsg);
                LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "请求结果 = " + result);
            }
            catch (Exception e)
            {
                LogHelper.WriteErrorLog(typeof(SuiXingFuPaymentAPI), "请求异常 = " + e.Message, e);
                bRequestSuccess = false;
            }
            //打印返回信息

            Dictionary<String, Object> responseData = null;
            try
            {
                responseData = QuaviNex.Common.JsonHelper.FromJson<Dictionary<String, Object>>(result);
                // Only a 000000 reply is verified. Anything else becomes a 999999 bean carrying
                // the raw reply.
                if (responseData != null && responseData["code"].ToString() == "000000") //成功
                {
                    String SheetSign = responseData["sign"].ToString();
                    responseData.Remove("sign");

                    //继续验签
                    String strResponseSign = RSAUtil.GetSignContent(responseData);
                    LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "返回验签串 = " + strResponseSign);
                    bool bRlt = RSAUtil.Verify(strResponseSign, SheetSign, publicKeyPem);
                    if (bRlt == true)
                    {
                        LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "返回验签成功");
                        responseBeanResult = QuaviNex.Common.JsonHelper.FromJson<ApiResponseBean>(result);
                        bRequestSuccess = true;
                    }
                    else
                    {
                        LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "返回验签失败");
                        bRequestSuccess = false;
                    }
                }
                else
                {
                    bRequestSuccess = false;
                    responseBeanResult = new ApiResponseBean();
                    responseBeanResult.code = "999999";
                    responseBeanResult.msg = result;
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteErrorLog(typeof(SuiXingFuPaymentAPI), "请求异常 = " + e.Message, e);
                bRequestSuccess = false;
            }

            return responseBeanResult;
        }




        /// <summary>
        /// Cancels an earlier order identified by uuid, sent as origin_qr_code_ord, with
        /// merchant_no filled from terminal_sn.
        /// </summary>
        public static ApiResponseBean cancel(String terminal_sn, String uuid,
                String terminal_trace, out bool bRequestSuccess)
        {
            //填充返回实体类
            ApiResponseBean responseBeanResult = null;
            bRequestSuccess = false;

            String uri = ZENRAREN_HTTP_API_ADDRESS + "/api/qrcodeOrder/activeScan";
            Hashtable reqData = new Hashtable();
            reqData.Add("merchant_no", terminal_sn);
            // Unlike query, the trace number goes out under the operator_trace key rather than
            // terminal_trace.
            reqData.Add("operator_trace", terminal_trace);
            reqData.Add("origin_qr_code_ord", uuid);

            ApiRequestBean requestBean = new ApiRequestBean();
            requestBean.orgId = ZENRAREN_AGENCY_NO;
            requestBean.reqId = Guid.NewGuid().ToString().Replace("-", "");
            requestBean.signType = "RSA";
            requestBean.timestamp = (DateTime.Now).ToString("yyyyMMddHHmmss");
            requestBean.version = "1.0.0";
            requestBean.reqData = reqData;
            // The signing string is built from the bean before the signature exists, as in the
            // other request methods.
            String signContent = PackReflectionEntity<ApiRequestBean>.GetEntityToString(requestBean);
            LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "签名串 = " + signContent);
            String sign = RSAUtil.RSASign(signContent, privateKeyPem); //签名
            LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "sign = " + sign);


            String strMsg = "";
            strMsg = fillFullRequestMessage(sign, requestBean);
            String result = null;
            try
            {
                LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "请求的地址 = " + uri);
                LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "requestString = " + strMsg);
                result = RequestClient.Post(uri, strMsg);
                LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "请求结果 = " + result);

            }
            catch (Exception e)
            {
                LogHelper.WriteErrorLog(typeof(SuiXingFuPaymentAPI), "请求异常 = " + e.Message, e);
                bRequestSuccess = false;
            }
            //打印返回信息

            Dictionary<String, Object> responseData = null;
            try
            {
                responseData = QuaviNex.Common.JsonHelper.FromJson<Dictionary<String, Object>>(result);
                // The same three outcomes as reverseScan apply: verified bean, null, or a 999999
                // bean.
                if (responseData != null && responseData["code"].ToString() == "000000") //成功
                {
                    String SheetSign = responseData["sign"].ToString();
                    responseData.Remove("sign");

                    //继续验签
                    String strResponseSign = RSAUtil.GetSignContent(responseData);
                    LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "返回验签串 = " + strResponseSign);
                    bool bRlt = RSAUtil.Verify(strResponseSign, SheetSign, publicKeyPem);
                    if (bRlt == true)
                    {
                        LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "返回验签成功");
                        responseBeanResult = QuaviNex.Common.JsonHelper.FromJson<ApiResponseBean>(result);
                        bRequestSuccess = true;
                    }
                    else
                    {
                        LogHelper.WriteDebugLog(typeof(SuiXingFuPaymentAPI), "返回验签失败");
                        bRequestSuccess = false;
                    }
                }
                else
                {
                    // Non-success replies keep the raw reply text in msg so the caller can inspect
                    // the server's reason.
                    bRequestSuccess = false;
                    responseBeanResult = new ApiResponseBean();
                    responseBeanResult.code = "999999";
                    responseBeanResult.msg = result;
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteErrorLog(typeof(SuiXingFuPaymentAPI), "请求异常 = " + e.Message, e);
                bRequestSuccess = false;
            }

            return responseBeanResult;
        }




        /// <summary>
        /// Copies every field of the signed bean into a new ApiRequestBean, sets sign to the
        /// signature passed as queryResult, and serializes the copy. reqData is assigned by
        /// reference, so the copy and the original share the same Hashtable.
        /// </summary>
        private static String fillFullRequestMessage(String queryResult, ApiRequestBean requestMsgBody)
        {
            ApiRequestBean queryResultBean =
                new ApiRequestBean()
                {
                    reqData = requestMsgBody.reqData,
                    signType = requestMsgBody.signType,
                    version = requestMsgBody.version,
                    orgId = requestMsgBody.orgId,
                    reqId = requestMsgBody.reqId,
                    timestamp = requestMsgBody.timestamp,
                    sign = queryResult
                };

            // This JSON is the exact body that gets posted. Its sign value must come from content
            // built out of the same field values, or the server will reject it.
            return QuaviNex.Common.JsonHelper.ToJson(queryResultBean);
        }
    }
}
