/*
 * Sends barcode payment, order query, refund and user-scan QR payment requests as signed JSON
 * posts to one remote HTTP endpoint and turns each reply into an operation-specific result object.
 * Each public operation puts its business fields in a string dictionary, serializes it to JSON,
 * and passes that exact string to HeZiHaoDaPublicParameters, which hashes it with the current
 * timestamp and the app secret into a header dictionary. The body and headers are then posted, the
 * exchange is logged before and after, and the reply is deserialized. The app ID and secret are
 * static fields shared by every call, so SetHeZiHaoDaAppIDAndSecret has to run before any
 * operation or the headers are built from empty values. Errors from the post and from reply
 * parsing are logged instead of thrown.
 */
using System;
using System.Text;
using System.Collections.Generic;
using QuaviNex.Common;
using QuaviNex.Log;
using QuaviNex.Core;
using BelleRa.Model.HeZiHaoDa;

namespace BelleRa.HeZiHaoDaPayment
{
    /// <summary>
    /// Every member is static, so the only state that lives between calls is the app ID and secret.
    /// </summary>
    class HeZiHaoDaPaymentAPI
    {
        private static string ZENRAREN_HTTP_API_PROTOCOL = "http";
        private static string ZENRAREN_HTTP_API_ADDRESS = "hdpos.joypay.cn";
        private static string ZENRAREN_HTTP_API_PATH = "/userBarcodePay";
        /// <summary>
        /// Read by every request when its header is built; stays empty until
        /// SetHeZiHaoDaAppIDAndSecret assigns it.
        /// </summary>
        private static string m_strHDAppID = "";
        private static string m_strHDAppSecret = "";

        /// <summary>
        /// 设置合众合大AppID和秘钥
        /// </summary>
        /// <param name="appID"></param>
        /// <param name="appSecret"></param>
        public static void SetHeZiHaoDaAppIDAndSecret(string appID, string appSecret)
        {
            // The assignment is process-wide: a later call replaces the credentials for every
            // request built after it, on any thread.
            m_strHDAppID = appID;
            m_strHDAppSecret = appSecret;
        }

        /// <summary>
        /// 合众合大 条码支付
        /// </summary>
        /// <param name="merchant_no"></param>
        /// <param name="terminal_id"></param>
        /// <param name="access_token"></param>
        /// <param name="out_trade_no"></param>
        /// <param name="auth_no"></param>
        /// <param name="total_fee"></param>
        /// <returns></returns>
        public static HDBarcodePayReturnInfo HeZiHaoDaBarCodePay(string merchant_no, string terminal_id, string access_token, string out_trade_no, string auth_no, string total_fee)
        {
            //合众合大POST支付的url
            string strReqUrl = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ZENRAREN_HTTP_API_PATH);
            // Stays null, and is returned as null, when the serialized body is empty or when
            // deserializing the reply throws; otherwise it ends up holding a parsed or fallback
            // result.
            HDBarcodePayReturnInfo hdCardReturnInfo = null;

            #region 待签名字符串

            Dictionary<string, string> requestParamList = new Dictionary<string, string>();

            Random r = new Random();
            // Next's upper bound is exclusive, so the value is 1000 to 9998; sent as mix_str, it
            // usually makes two otherwise identical pay requests produce different JSON and so
            // different signatures.
            int nMixStr = r.Next(1000, 9999);
            // The caller's strings go in unchanged; each key is a distinct constant, so Add never
            // hits its duplicate-key exception here.
            requestParamList.Add("merchant_no", merchant_no);
            requestParamList.Add("terminal_id", terminal_id);
            requestParamList.Add("auth_no", auth_no);
            requestParamList.Add("out_trade_no", out_trade_no);
            requestParamList.Add("total_fee", total_fee);
            requestParamList.Add("mix_str", nMixStr.ToString());

            // This one string is both the text the signature is computed over and the body that is
            // posted, so it must not be rebuilt or altered between signing and sending.
            string strRequestJsonStr = JsonHelper.ToJson(requestParamList);
            #endregion
            // When serialization yields null or empty, nothing is signed or sent and the method
            // returns null.
            if (strRequestJsonStr != null && strRequestJsonStr.Length > 0)
            {
                // The timestamp inside these headers is taken now, so the signature and timestamp
                // header always describe this exact body.
                Dictionary<string, string> requestHeaderDic = HeZiHaoDaPublicParameters(m_strHDAppID, m_strHDAppSecret, strRequestJsonStr);

                //请求头Json
                string strRequestHeaderJsonStr = JsonHelper.ToJson(requestHeaderDic);
                //请求Url格式化
                string strTrace = string.Format("合众合大请求URL：{0}；头部数据：{1}；请求参数：{2}",
                strReqUrl, strRequestHeaderJsonStr, strRequestJsonStr);
                // Logs URL, headers (signature included) and body before sending, so a post that
                // fails still leaves a record of what was attempted.
                LogHelper.WriteDebugLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, strTrace);

                // Starting from an empty string means a failed post falls through to the parse
                // step with nothing to parse, giving a blank fallback result.
                string strRespJsonData = "";

                try
                {
                    // An exception here is logged and swallowed, and strRespJsonData keeps its
                    // empty value because the assignment never completes.
                    strRespJsonData = HttpHelper.PostDataGetHtml(strReqUrl, strRequestJsonStr, true, requestHeaderDic, 30);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, "合众合大请求出现异常:" + ex.Message, ex);
                }

                try
                {
                    if (strRespJsonData != null && strRespJsonData.Length > 0)
                    {
                        // A reply that is not valid JSON for this type makes FromJson throw; the
                        // catch below logs it and the method returns null.
                        hdCardReturnInfo = JsonHelper.FromJson<HDBarcodePayReturnInfo>(strRespJsonData);
                    }
                    // Example: an empty reply skips parsing, so a new object is returned whose
                    // errorDesc is the empty string; a literal null reply parses to null and gives
                    // errorDesc "null".
                    if (hdCardReturnInfo == null)
                    {
                        hdCardReturnInfo = new HDBarcodePayReturnInfo();
                        hdCardReturnInfo.errorDesc = strRespJsonData;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, "合众合大请求出现异常:" + ex.Message, ex);
                }

                // The second log leaves out the headers but records the raw reply, even when it is
                // empty.
                strTrace = string.Format("合众合大请求URL：{0}；请求参数：{1}；响应参数：{2}", strReqUrl, strRequestJsonStr, strRespJsonData);
                LogHelper.WriteDebugLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, strTrace);
            }
            return hdCardReturnInfo;
        }

        /// <summary>
        /// Order query: the body holds only merchant_no and out_trade_no with no mix_str, so two
        /// queries for the same order within one second produce the same body, timestamp and
        /// signature.
        /// </summary>
        public static HDOrderQueryDataInfo HeZiHaoDaPayQuery(string merchant_no, string terminal_id, string access_token, string out_trade_no)
        {
            //合众合大POST支付的url
            string strReqUrl = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ZENRAREN_HTTP_API_PATH);
            // Same null and fallback rules as the pay method: null only for an empty body or a
            // reply that fails to deserialize.
            HDOrderQueryDataInfo hdCardReturnInfo = null;



            #region 待签名字符串

            Dictionary<string, string> requestParamList = new Dictionary<string, string>();

            requestParamList.Add("merchant_no", merchant_no);
            requestParamList.Add("out_trade_no", out_trade_no);

            string strRequestJsonStr = JsonHelper.ToJson(requestParamList);
            #endregion
            if (strRequestJsonStr != null && strRequestJsonStr.Length > 0)
            {
                Dictionary<string, string> requestHeaderDic = HeZiHaoDaPublicParameters(m_strHDAppID, m_strHDAppSecret, strRequestJsonStr);

                //请求头Json
                string strRequestHeaderJsonStr = JsonHelper.ToJson(requestHeaderDic);
                //请求Url格式化
                string strTrace = string.Format("合众合大请求URL：{0}；头部数据：{1}；请求参数：{2}",
                strReqUrl, strRequestHeaderJsonStr, strRequestJsonStr);
                LogHelper.WriteDebugLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, strTrace);

                string strRespJsonData = "";

                try
                {
                    // Posted to the same URL, with the same argument values, as the pay request;
                    // only the body fields differ.
                    strRespJsonData = HttpHelper.PostDataGetHtml(strReqUrl, strRequestJsonStr, true, requestHeaderDic, 30);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, "合众合大请求出现异常:" + ex.Message, ex);
                }

                try
                {
                    if (strRespJsonData != null && strRespJsonData.Length > 0)
                    {
                        // Parsed into HDOrderQueryDataInfo, the query's own result type, whose
                        // errorDesc carries the raw reply on the fallback path.
                        hdCardReturnInfo = JsonHelper.FromJson<HDOrderQueryDataInfo>(strRespJsonData);
                    }
                    if (hdCardReturnInfo == null)
                    {
                        hdCardReturnInfo = new HDOrderQueryDataInfo();
                        hdCardReturnInfo.errorDesc = strRespJsonData;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, "合众合大请求出现异常:" + ex.Message, ex);
                }

                // Logs the query body and raw reply after the exchange, whether or not the post
                // succeeded.
                strTrace = string.Format("合众合大请求URL：{0}；请求参数：{1}；响应参数：{2}", strReqUrl, strRequestJsonStr, strRespJsonData);
                LogHelper.WriteDebugLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, strTrace);
            }
            return hdCardReturnInfo;
        }

        /// <summary>
        /// 实时退款接口
        /// </summary>
        /// <param name="merchant_no"></param>
        /// <param name="terminal_id"></param>
        /// <param name="access_token"></param>
        /// <param name="out_order_no">原订单号</param>
        /// <param name="refund_fee">退款金额</param>
        /// <param name="out_refund_trade_no">退款订单号</param>
        /// <returns></returns>
        public static HDPayRefundReturnInfo HeZiHaoDaPayRefund(string merchant_no, string terminal_id, string access_token, string out_order_no, string refund_fee, string out_refund_trade_no)
        {
            //合众合大POST支付的url
            string strReqUrl = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ZENRAREN_HTTP_API_PATH);
            HDPayRefundReturnInfo hdCardReturnInfo = null;

            #region 待签名字符串

            // Refund: the body has no mix_str, so repeating a refund with the same numbers within
            // one second yields an identical body and signature.
            Dictionary<string, string> requestParamList = new Dictionary<string, string>();

            //业务支付时间戳
            string strTimeStamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Field order mirrors the other operations; keys are distinct constants, so Add cannot
            // throw for a duplicate.
            requestParamList.Add("merchant_no", merchant_no);
            requestParamList.Add("terminal_id", terminal_id);
            requestParamList.Add("out_refund_trade_no", out_refund_trade_no);
            // The caller's out_order_no (the original payment number) is sent under the key
            // out_trade_no, while the refund's own number goes under out_refund_trade_no.
            requestParamList.Add("out_trade_no", out_order_no);
            requestParamList.Add("refund_fee", refund_fee);

            string strRequestJsonStr = JsonHelper.ToJson(requestParamList);
            #endregion
            if (strRequestJsonStr != null && strRequestJsonStr.Length > 0)
            {
                Dictionary<string, string> requestHeaderDic = HeZiHaoDaPublicParameters(m_strHDAppID, m_strHDAppSecret, strRequestJsonStr);

                //请求头Json
                string strRequestHeaderJsonStr = JsonHelper.ToJson(requestHeaderDic);
                //请求Url格式化
                string strTrace = string.Format("合众合大请求URL：{0}；头部数据：{1}；请求参数：{2}",
                strReqUrl, strRequestHeaderJsonStr, strRequestJsonStr);
                LogHelper.WriteDebugLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, strTrace);

                string strRespJsonData = "";

                try
                {
                    strRespJsonData = HttpHelper.PostDataGetHtml(strReqUrl, strRequestJsonStr, true, requestHeaderDic, 30);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, "合众合大请求出现异常:" + ex.Message, ex);
                }

                try
                {
                    if (strRespJsonData != null && strRespJsonData.Length > 0)
                    {
                        // Parsed into HDPayRefundReturnInfo; a parse exception leaves the result
                        // null, and an empty reply gives a blank object with errorDesc set.
                        hdCardReturnInfo = JsonHelper.FromJson<HDPayRefundReturnInfo>(strRespJsonData);
                    }
                    if (hdCardReturnInfo == null)
                    {
                        hdCardReturnInfo = new HDPayRefundReturnInfo();
                        hdCardReturnInfo.errorDesc = strRespJsonData;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, "合众合大请求出现异常:" + ex.Message, ex);
                }

                // Logs the refund body and raw reply together so a refund outcome can be matched
                // to its request.
                strTrace = string.Format("合众合大请求URL：{0}；请求参数：{1}；响应参数：{2}", strReqUrl, strRequestJsonStr, strRespJsonData);
                LogHelper.WriteDebugLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, strTrace);
            }
            return hdCardReturnInfo;
        }

        /// <summary>
        /// 用户扫品牌贴码收款
        /// </summary>
        /// <param name="merchant_no"></param>
        /// <param name="terminal_id"></param>
        /// <param name="access_token"></param>
        /// <param name="terminal_trace"></param>
        /// <param name="total_fee"></param>
        /// <returns></returns>
        public static HDUserScanQRCodeReturnInfo HeZiHaoDaUserScanQRCodeToPay(string merchant_no, string terminal_id, string access_token, string terminal_trace, string total_fee)
        {
            //合众合大POST支付的url
            string strReqUrl = string.Format("{0}://{1}{2}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS, ZENRAREN_HTTP_API_PATH);
            // Null is returned only for an empty body or a reply that throws while being
            // deserialized.
            HDUserScanQRCodeReturnInfo hdCardReturnInfo = null;

            #region 代签名字符串

            Dictionary<string, string> requestParamList = new Dictionary<string, string>();

            Random r = new Random();
            // Same 1000 to 9998 mix_str as the barcode payment.
            int nMixStr = r.Next(1000, 9999);
            requestParamList.Add("merchant_no", merchant_no);
            requestParamList.Add("terminal_id", terminal_id);
            // The caller's terminal_trace is sent under the key out_trade_no; unlike the barcode
            // payment there is no auth_no in the body.
            requestParamList.Add("out_trade_no", terminal_trace);
            requestParamList.Add("total_fee", total_fee);
            requestParamList.Add("mix_str", nMixStr.ToString());

            string strRequestJsonStr = JsonHelper.ToJson(requestParamList);
            #endregion
            if (strRequestJsonStr != null && strRequestJsonStr.Length > 0)
            {
                Dictionary<string, string> requestHeaderDic = HeZiHaoDaPublicParameters(m_strHDAppID, m_strHDAppSecret, strRequestJsonStr);

                //请求头Json
                string strRequestHeaderJsonStr = JsonHelper.ToJson(requestHeaderDic);
                //请求Url格式化
                string strTrace = string.Format("合众合大请求URL：{0}；头部数据：{1}；请求参数：{2}",
                strReqUrl, strRequestHeaderJsonStr, strRequestJsonStr);
                LogHelper.WriteDebugLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, strTrace);

                string strRespJsonData = "";

                try
                {
                    strRespJsonData = HttpHelper.PostDataGetHtml(strReqUrl, strRequestJsonStr, true, requestHeaderDic, 30);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, "合众合大请求出现异常:" + ex.Message, ex);
                }

                try
                {
                    if (strRespJsonData != null && strRespJsonData.Length > 0)
                    {
                        // Parsed into HDUserScanQRCodeReturnInfo; the fallback below stores the
                        // raw reply text in errorDesc.
                        hdCardReturnInfo = JsonHelper.FromJson<HDUserScanQRCodeReturnInfo>(strRespJsonData);
                    }
                    if (hdCardReturnInfo == null)
                    {
                        hdCardReturnInfo = new HDUserScanQRCodeReturnInfo();
                        hdCardReturnInfo.errorDesc = strRespJsonData;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, "合众合大请求出现异常:" + ex.Message, ex);
                }

                // After the exchange the trace holds the URL, the body and the raw reply text,
                // even when that reply is empty.
                strTrace = string.Format("合众合大请求URL：{0}；请求参数：{1}；响应参数：{2}", strReqUrl, strRequestJsonStr, strRespJsonData);
                LogHelper.WriteDebugLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, strTrace);
            }
            return hdCardReturnInfo;
        }
        /// <summary>
        /// 返回合众合达交易请求需要的请求头参数
        /// </summary>
        /// <param name="appID"></param>
        /// <param name="appSecret"></param>
        /// <param name="strRequestJsonStr"></param>
        /// <returns></returns>
        private static Dictionary<string, string> HeZiHaoDaPublicParameters(string appID, string appSecret, string strRequestJsonStr)
        {


            // Built fresh on each call, so headers from one request never carry into another.
            Dictionary<string, string> paramDic = new Dictionary<string, string>();


            // Local machine time with second precision; the same string is hashed and sent in the
            // header, so it is computed once and reused.
            string timestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // The parts are joined with no separators: for a secret abc and a body {} the hashed
            // text is the timestamp followed directly by abc{}. Any change in order or spacing
            // yields a different signature.
            string signatureStr = timestamp + appSecret + strRequestJsonStr;
            System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            // UTF-8 is used, so any non-ASCII characters in the body are hashed as their UTF-8
            // bytes.
            byte[] byteTemp = Encoding.UTF8.GetBytes(signatureStr);
            //md5签名
            string signature = Convert.ToBase64String(md5.ComputeHash(byteTemp));
            // These five headers are the only request metadata; appid and timestamp let the
            // receiver rebuild the same hash input.
            paramDic.Add("appid", appID);
            paramDic.Add("timestamp", timestamp);
            paramDic.Add("signature_method", "md5");
            paramDic.Add("signature", signature);
            paramDic.Add("format", "json");
            return paramDic;
        }
    }
}
