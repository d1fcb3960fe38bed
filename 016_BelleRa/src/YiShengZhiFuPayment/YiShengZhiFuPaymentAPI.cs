/*
 * Wraps a payment gateway's JSON-over-HTTPS API in static calls for barcode payment,
 * customer-scanned QR payment, payment query, refund and refund query. Every request reads the
 * organisation id, private key and subject from static fields that SetYiShengZhiFuPayOtherInfo
 * fills, so that method must run first. Each call builds a properties dictionary of business
 * fields and signs it through YiShengZhiFuPublicParameters, which sorts and joins the dictionary
 * with getParamSrc and signs the text with LKLRSAUtil.RSASign. It then wraps properties with the
 * org, merchant and terminal fields and the signature, serializes the whole to JSON, posts it and
 * deserializes the reply into a result model. An empty or unreadable reply, including one left
 * empty after a failed post, comes back as a result object whose code is empty and whose message
 * holds the raw reply text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuaviNex.Common;
using QuaviNex.Log;
using BelleRa.Model.YiShengZhiFu;
using BelleRa.Model.LaKaLa;

namespace BelleRa.YiShengZhiFuPayment
{
    /// <summary>
    /// All methods share the static configuration fields, so every caller in the process uses
    /// whatever SetYiShengZhiFuPayOtherInfo stored last.
    /// </summary>
    class YiShengZhiFuPaymentAPI
    {
        //生产环境
        private static string ZENRAREN_HTTP_API_PROTOCOL = "https";
        /// <summary>
        /// Refund and refund query build their URLs from ZENRAREN_HTTP_API_ADDRESS_Tui. The other
        /// calls use this address.
        /// </summary>
        private static string ZENRAREN_HTTP_API_ADDRESS = "pay.gateway.example/PaynetApiProject";

        //生产环境
        private static string ZENRAREN_HTTP_API_ADDRESS_Tui = "pay.gateway.example/PaynetApiProject";

        /// <summary>
        /// Sent as subject by the barcode and QR-code calls and signed with their properties; when
        /// it is empty, getParamSrc leaves it out of the signed text, but it is still sent in the
        /// JSON.
        /// </summary>
        private static string m_subject = "";

        //客户的orgId,由系统颁发,正式使用
        private static string orgId = "";
        //"MD5withRSA" 请带上签名类型
        //privateKey  客户端的私钥，注意，此处是客户端的。
        private static string privateKey = "";
        /// <summary>
        /// Sent as notify_url only by the QR-code call, and signed there because it sits in
        /// properties.
        /// </summary>
        private static string m_strZenrarenCallback_Url = "http://callback.gateway.example/rzp_callback";

        /// <summary>
        /// Stores the subject, organisation id and private key in the static fields that every
        /// request method reads; call it before any of them. A later call replaces the values for
        /// all later requests.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetYiShengZhiFuPayOtherInfo(string subject, string orid, string puKey, string prKey)
        {
            m_subject = subject;
            orgId = orid;
            privateKey = prKey;
        }

        /// <summary>
        /// Sends a barcode payment (trans_type 80) for the customer's code auth_no. Returns the
        /// parsed reply; an object with an empty sysRetcode and the raw text when the reply is
        /// empty or parses to null; or null when deserialization throws.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static YSZFBarCodePayReturnInfo YiShengZhiFuBarCodePay(string merchant_no, string terminal_id, string terminal_trace, string auth_no, string total_fee)
        {
            //build url
            string strUrl = string.Format("{0}://{1}/api/execute/pay/trans", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);
            YSZFBarCodePayReturnInfo lklApiReturnData = null;

            //business_params
            Dictionary<string, object> properties = new Dictionary<string, object>();
            properties.Add("auth_no", auth_no);
            // long.Parse sits outside the try blocks, so a non-numeric total_fee throws
            // FormatException to the caller before anything is posted. The amount is stored as a
            // number, so "0100" is sent and signed as 100.
            properties.Add("total_fee", long.Parse(total_fee));
            properties.Add("trans_type", 80);
            properties.Add("subject", m_subject);

            //to request parms
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
            dataDictionary.Add("org_id", orgId);
            dataDictionary.Add("merchant_no", merchant_no);
            dataDictionary.Add("terminal_id", terminal_id);
            dataDictionary.Add("terminal_trace", terminal_trace);
            // terminal_time is the same literal in every request and lies outside the signature,
            // which covers only properties.
            dataDictionary.Add("terminal_time", "20170223191010");
            dataDictionary.Add("properties", properties);

            //build public params
            string strPublicParm = YiShengZhiFuPublicParameters(properties, privateKey);
            dataDictionary.Add("sign", strPublicParm);

            //build request params into json
            string strPost = JsonHelper.ToJson(dataDictionary);

            //Request and get result
            if (strPost != null && strPost.Length > 0)
            {
                // strResult starts empty so that when the post throws, the parsing step below
                // still runs and yields an object with empty code and message instead of null.
                string strResult = "";
                try
                {
                    string strLog = string.Format("request: url:{0} data:{1}", strUrl, strPost);
                    LogHelper.WriteDebugLog(typeof(YiShengZhiFuPaymentAPI), strLog);

                    // Both this request body and the reply are written to the debug log in full,
                    // signature included.
                    strResult = BelleRa.Model.SuiXingFu.RequestClient.Post(strUrl, strPost, null);

                    strLog = string.Format("request:success; url:{0}; data:{1}; result:{2}", strUrl, strPost, strResult);
                    LogHelper.WriteDebugLog(typeof(YiShengZhiFuPaymentAPI), strLog);
                }
                catch (Exception ex)
                {
                    // The exception is logged and swallowed; control falls through to parsing with
                    // strResult still empty.
                    LogHelper.WriteErrorLog(typeof(YiShengZhiFuPaymentAPI), "request has exception" + ex.Message, ex);
                }
                try
                {
                    if (strResult != null && strResult.Length > 0)
                    {
                        // If deserialization throws, the catch below logs it and the method
                        // returns null.
                        lklApiReturnData = JsonHelper.FromJson<YSZFBarCodePayReturnInfo>(strResult);
                    }
                    // Reached with null when the reply was empty (including after a failed post)
                    // or deserialized to null.
                    if (lklApiReturnData == null)
                    {
                        lklApiReturnData = new YSZFBarCodePayReturnInfo();
                        lklApiReturnData.sysRetcode = "";
                        lklApiReturnData.sysRetmsg = strResult;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(YiShengZhiFuPaymentAPI), "request has exception" + ex.Message, ex);
                    // Any exception in parsing, including one from building the fallback object,
                    // makes the whole call return null.
                    lklApiReturnData = null;
                }
            }
            return lklApiReturnData;
        }


        /// <summary>
        /// Requests a QR code that the customer scans to pay (busi_code 010502, trans_type 60),
        /// passing the callback URL as notify_url. total_fee must parse as a long, and the reply
        /// handling and null rules match the barcode call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static YSZFUserScanQRCodeReturnInfo YiShengZhiFuUserScanQRCodeToPay(string merchant_no, string terminal_id, string terminal_trace, string total_fee)
        {
            //build url
            string strUrl = string.Format("{0}://{1}/api/execute/pay/customerQrcoderef", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);
            YSZFUserScanQRCodeReturnInfo lklApiReturnData = null;

            //business_params
            Dictionary<string, object> properties = new Dictionary<string, object>();
            properties.Add("busi_code", "010502");
            properties.Add("total_fee", long.Parse(total_fee));
            properties.Add("trans_type", 60);
            properties.Add("subject", m_subject);
            // Signed order here is busi_code, notify_url, subject, total_fee, trans_type, so a
            // change to the callback URL changes the signature.
            properties.Add("notify_url", m_strZenrarenCallback_Url);

            //to request parms
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
            dataDictionary.Add("org_id", orgId);
            dataDictionary.Add("merchant_no", merchant_no);
            dataDictionary.Add("terminal_id", terminal_id);
            dataDictionary.Add("terminal_trace", terminal_trace);
            dataDictionary.Add("terminal_time", "20170223191010");
            dataDictionary.Add("properties", properties);

            //build public params
            string strPublicParm = YiShengZhiFuPublicParameters(properties, privateKey);
            dataDictionary.Add("sign", strPublicParm);

            //build request params into json
            string strPost = JsonHelper.ToJson(dataDictionary);

            //Request and get result
            if (strPost != null && strPost.Length > 0)
            {
                string strResult = "";
                try
                {
                    string strLog = string.Format("request: url:{0} data:{1}", strUrl, strPost);
                    LogHelper.WriteDebugLog(typeof(YiShengZhiFuPaymentAPI), strLog);

                    strResult = BelleRa.Model.SuiXingFu.RequestClient.Post(strUrl, strPost, null);

                    strLog = string.Format("request:success; url:{0}; data:{1}; result:{2}", strUrl, strPost, strResult);
                    LogHelper.WriteDebugLog(typeof(YiShengZhiFuPaymentAPI), strLog);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(YiShengZhiFuPaymentAPI), "request has exception" + ex.Message, ex);
                }
                try
                {
                    if (strResult != null && strResult.Length > 0)
                    {
                        lklApiReturnData = JsonHelper.FromJson<YSZFUserScanQRCodeReturnInfo>(strResult);
                    }
                    if (lklApiReturnData == null)
                    {
                        lklApiReturnData = new YSZFUserScanQRCodeReturnInfo();
                        lklApiReturnData.sysRetcode = "";
                        lklApiReturnData.sysRetmsg = strResult;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(YiShengZhiFuPaymentAPI), "request has exception" + ex.Message, ex);
                    lklApiReturnData = null;
                }
            }
            return lklApiReturnData;
        }

        /// <summary>
        /// Looks up a payment by the caller's terminal_trace, which is sent inside properties as
        /// trace_no, while the outer terminal_trace gets a freshly generated number. If
        /// deserialization throws, the exception is only logged and the method returns null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static YSZFQueryPaymentResult YiShengZhiFuPayQuery(string merchant_no, string terminal_id, string terminal_trace)
        {
            //build url
            string strUrl = string.Format("{0}://{1}/api/execute/pay/qrycustomer", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);
            YSZFQueryPaymentResult lklApiReturnData = null;

            //business_params
            //trace_no 和tz_no特别要注意，一定要以唯一标识该笔订单的方式生成，比方机构号(4)/时间(8)/6位随机数   
            Dictionary<string, object> properties = new Dictionary<string, object>();
            properties.Add("trace_no", terminal_trace);

            System.Random ranGen = new Random();

            // The generated trace is the first four and last four characters of orgId, the current
            // date as yyyyMMdd, and a random number from Next(100000, 999999); the upper bound is
            // exclusive, so that part is always six digits and the whole is 22 characters. orgId
            // must have at least four characters, or Substring throws ArgumentOutOfRangeException
            // to the caller.
            string strTraceNo = orgId.Substring(0, 4) + orgId.Substring(orgId.Length - 4, 4) + DateTime.Now.ToString("yyyyMMdd") + ranGen.Next(100000, 999999).ToString();

            //to request parms
            //trace_no 和tz_no特别要注意，一定要以唯一标识该笔订单的方式生成，比方机构号(4)/时间(8)/6位随机数   

            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
            dataDictionary.Add("org_id", orgId);
            dataDictionary.Add("merchant_no", merchant_no);
            dataDictionary.Add("terminal_id", terminal_id);
            // The generated value, not the caller's terminal_trace, goes here; the caller's value
            // is the one signed, as trace_no.
            dataDictionary.Add("terminal_trace", strTraceNo);

            dataDictionary.Add("terminal_time", "20170223191010");
            dataDictionary.Add("properties", properties);

            //build public params
            string strPublicParm = YiShengZhiFuPublicParameters(properties, privateKey);
            dataDictionary.Add("sign", strPublicParm);

            //build request params into json
            string strPost = JsonHelper.ToJson(dataDictionary);

            //Request and get result
            if (strPost != null && strPost.Length > 0)
            {
                string strResult = "";
                try
                {
                    string strLog = string.Format("request: url:{0} data:{1}", strUrl, strPost);
                    LogHelper.WriteDebugLog(typeof(YiShengZhiFuPaymentAPI), strLog);

                    strResult = BelleRa.Model.SuiXingFu.RequestClient.Post(strUrl, strPost, null);

                    strLog = string.Format("request:success; url:{0}; data:{1}; result:{2}", strUrl, strPost, strResult);
                    LogHelper.WriteDebugLog(typeof(YiShengZhiFuPaymentAPI), strLog);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(YiShengZhiFuPaymentAPI), "request has exception" + ex.Message, ex);
                }
                try
                {
                    if (strResult != null && strResult.Length > 0)
                    {
                        lklApiReturnData = JsonHelper.FromJson<YSZFQueryPaymentResult>(strResult);
                    }
                    if (lklApiReturnData == null)
                    {
                        lklApiReturnData = new YSZFQueryPaymentResult();
                        lklApiReturnData.sysRetcode = "";
                        lklApiReturnData.sysRetmsg = strResult;
                    }
                }
                catch (Exception ex)
                {
                    // Unlike the pay calls, the result is not reset here; it is still null when
                    // FromJson threw.
                    LogHelper.WriteErrorLog(typeof(YiShengZhiFuPaymentAPI), "request has exception" + ex.Message, ex);
                }
            }
            return lklApiReturnData;
        }


        /// <summary>
        /// Refunds the order identified by out_trade_no, sent as req_sn. total_fee is not parsed
        /// here; its text is signed and sent as ref_amount exactly as passed. A deserialization
        /// exception leaves the result null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static YSZFPayRefundReturnInfo YiShengZhiFuPayRefund(string merchant_no, string terminal_id, string terminal_trace, string out_trade_no, string total_fee, string oriBizDate)
        {
            //build url
            string strUrl = string.Format("{0}://{1}/api/execute/pay/orderref", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS_Tui);
            YSZFPayRefundReturnInfo lklApiReturnData = null;

            //business_params
            Dictionary<string, object> properties = new Dictionary<string, object>();
            properties.Add("req_sn", out_trade_no);//out_trade_no
            properties.Add("ref_amount", total_fee);//total_fee 原订单总金额 必填
            // Signed order is oriBizDate, ref_amount, req_sn. Any of these left empty is dropped
            // from the signed text but still sent in the JSON.
            properties.Add("oriBizDate", oriBizDate);//trade_date 原订单交易日期格式yyyyMMdd 必填 


            //to request parms
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
            dataDictionary.Add("org_id", orgId);
            dataDictionary.Add("merchant_no", merchant_no);
            dataDictionary.Add("terminal_id", terminal_id);
            dataDictionary.Add("terminal_trace", terminal_trace);
    
            dataDictionary.Add("terminal_time", "20170223191010");
            dataDictionary.Add("properties", properties);

            //build public params
            string strPublicParm = YiShengZhiFuPublicParameters(properties, privateKey);
            dataDictionary.Add("sign", strPublicParm);

            //build request params into json
            string strPost = JsonHelper.ToJson(dataDictionary);

            //Request and get result
            if (strPost != null && strPost.Length > 0)
            {
                string strResult = "";
                try
                {
                    string strLog = string.Format("request: url:{0} data:{1}", strUrl, strPost);
                    LogHelper.WriteDebugLog(typeof(YiShengZhiFuPaymentAPI), strLog);

                    strResult = BelleRa.Model.SuiXingFu.RequestClient.Post(strUrl, strPost, null);

                    strLog = string.Format("request:success; url:{0}; data:{1}; result:{2}", strUrl, strPost, strResult);
                    LogHelper.WriteDebugLog(typeof(YiShengZhiFuPaymentAPI), strLog);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(YiShengZhiFuPaymentAPI), "request has exception" + ex.Message, ex);
                }
                try
                {
                    if (strResult != null && strResult.Length > 0)
                    {
                        lklApiReturnData = JsonHelper.FromJson<YSZFPayRefundReturnInfo>(strResult);
                    }
                    if (lklApiReturnData == null)
                    {
                        lklApiReturnData = new YSZFPayRefundReturnInfo();
                        // The refund reply type names these fields sysRetCode and sysRetMsg, with
                        // capital C and M, unlike the pay and query types.
                        lklApiReturnData.sysRetCode = "";
                        lklApiReturnData.sysRetMsg = strResult;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(YiShengZhiFuPaymentAPI), "request has exception" + ex.Message, ex);
                }
            }
            return lklApiReturnData;
        }

        /// <summary>
        /// Refund query following the same pattern as YiShengZhiFuPayQuery: the caller's
        /// terminal_trace is signed as trace_no in properties, a generated number fills the outer
        /// terminal_trace, and the reply is read as the refund result type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static YSZFPayRefundReturnInfo YiShengZhiFuPayRefundQuery(string merchant_no, string terminal_id, string terminal_trace)
        {
            //build url
            string strUrl = string.Format("{0}://{1}/api/execute/pay/refquery", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS_Tui);
            YSZFPayRefundReturnInfo lklApiReturnData = null;

            //business_params
            //trace_no 和tz_no特别要注意，一定要以唯一标识该笔订单的方式生成，比方机构号(4)/时间(8)/6位随机数   
            Dictionary<string, object> properties = new Dictionary<string, object>();
            properties.Add("trace_no", terminal_trace);

            System.Random ranGen = new Random();

            // Built as in YiShengZhiFuPayQuery: 22 characters from orgId's first and last four
            // characters, the date and a six-digit random number, with the same four-character
            // minimum on orgId.
            string strTraceNo = orgId.Substring(0, 4) + orgId.Substring(orgId.Length - 4, 4) + DateTime.Now.ToString("yyyyMMdd") + ranGen.Next(100000, 999999).ToString();

            //to request parms
            //trace_no 和tz_no特别要注意，一定要以唯一标识该笔订单的方式生成，比方机构号(4)/时间(8)/6位随机数   

            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
            dataDictionary.Add("org_id", orgId);
            dataDictionary.Add("merchant_no", merchant_no);
            dataDictionary.Add("terminal_id", terminal_id);
            dataDictionary.Add("terminal_trace", strTraceNo);

            dataDictionary.Add("terminal_time", "20170223191010");
            dataDictionary.Add("properties", properties);

            //build public params
            string strPublicParm = YiShengZhiFuPublicParameters(properties, privateKey);
            dataDictionary.Add("sign", strPublicParm);

            //build request params into json
            string strPost = JsonHelper.ToJson(dataDictionary);

            //Request and get result
            if (strPost != null && strPost.Length > 0)
            {
                string strResult = "";
                try
                {
                    string strLog = string.Format("request: url:{0} data:{1}", strUrl, strPost);
                    LogHelper.WriteDebugLog(typeof(YiShengZhiFuPaymentAPI), strLog);

                    strResult = BelleRa.Model.SuiXingFu.RequestClient.Post(strUrl, strPost, null);

                    strLog = string.Format("request:success; url:{0}; data:{1}; result:{2}", strUrl, strPost, strResult);
                    LogHelper.WriteDebugLog(typeof(YiShengZhiFuPaymentAPI), strLog);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(YiShengZhiFuPaymentAPI), "request has exception" + ex.Message, ex);
                }
                try
                {
                    if (strResult != null && strResult.Length > 0)
                    {
                        lklApiReturnData = JsonHelper.FromJson<YSZFPayRefundReturnInfo>(strResult);
                    }
                    if (lklApiReturnData == null)
                    {
                        lklApiReturnData = new YSZFPayRefundReturnInfo();
                        lklApiReturnData.sysRetCode = "";
                        lklApiReturnData.sysRetMsg = strResult;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(YiShengZhiFuPaymentAPI), "request has exception" + ex.Message, ex);
                }
            }
            return lklApiReturnData;
        }

        /// <summary>
        /// Signs a properties dictionary: getParamSrc yields the sorted key=value text and
        /// LKLRSAUtil.RSASign signs it with the given key. The signature is also written to the
        /// debug log.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string YiShengZhiFuPublicParameters(Dictionary<string, object> dictionary, string key)
        {
            string strSign = LKLRSAUtil.RSASign(getParamSrc(dictionary), key);
            LogHelper.WriteDebugLog(typeof(YiShengZhiFuPaymentAPI), "\r\n sign: " + strSign);
            return strSign;
        }
   
        /// <summary>
        /// Builds the text to sign: entries sorted by key, those whose value is null or prints as
        /// empty skipped, each written as key=value followed by &amp;, and the last &amp; cut off.
        /// Example: {total_fee=100, auth_no=A1, subject=""} gives "auth_no=A1&amp;total_fee=100".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string getParamSrc(Dictionary<string, object> dictionary)
        {
            // Sorting makes the signed text independent of the order in which the callers add
            // properties.
            var objDic = from entry in dictionary orderby entry.Key select entry;
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> item in objDic)
            {
                string k = item.Key;
                // Values are written with ToString, so a long amount appears as plain digits.
                if (item.Value != null && !string.IsNullOrEmpty(item.Value.ToString()))
                {
                    string v = item.Value.ToString();
                    sb.Append(k + "=" + v + "&");
                }
            }
            // When the dictionary is empty or every value was skipped, the builder is empty and
            // Substring(0, -1) throws ArgumentOutOfRangeException.
            return sb.ToString().Substring(0, sb.ToString().Length - 1);
        }
    }
}
