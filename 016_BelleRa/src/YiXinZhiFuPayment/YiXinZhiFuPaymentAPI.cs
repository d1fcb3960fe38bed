/*
 * Builds signed JSON requests for a payment gateway, posts them and turns the replies into typed
 * result objects. Each public call fills a dictionary with a service name and its fields, gets a
 * SHA-1 signature from YiXinZhiFuPublicParameters (which sorts and joins the non-empty fields via
 * getParamSrc, appends the key and hashes with SHA1), adds that signature as "sign", serializes
 * the dictionary and posts it to one shared gateway path. SetYiXinZhiFuPayOtherInfo must run
 * before the two payment calls if they are to carry a subject, because it sets the static
 * m_subject they read. Replies that are empty or can't be deserialized become a fallback object
 * that holds the raw reply text.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using QuaviNex.Common;
using QuaviNex.Core;
using QuaviNex.Log;
using BelleRa.Model.YiXinZhiFu;

namespace BelleRa.YiXinZhiFuPayment
{
    /// <summary>
    /// Stateless apart from m_subject; every method is static and posts to the same URL, with the
    /// "service" field telling the gateway which operation is meant.
    /// </summary>
    class YiXinZhiFuPaymentAPI
    {
        #region 请求URL地址
        /// <summary>
        /// Protocol and address are joined with "/pay/scanPay" in every method, so changing either
        /// one moves all operations at once.
        /// </summary>
        static string ZENRAREN_HTTP_API_PROTOCOL = "https://";
		static string ZENRAREN_HTTP_API_ADDRESS = "payment-gateway.example";
        #endregion

        /// <summary>
        /// Shared by all callers in the process; stays empty until SetYiXinZhiFuPayOtherInfo runs.
        /// An empty subject is still sent in the JSON, but getParamSrc leaves it out of the signed
        /// string.
        /// </summary>
        private static string m_subject = "";
        public static void SetYiXinZhiFuPayOtherInfo(string subject)
        {
            m_subject = subject;
        }

        public static YXZFBarCodePayReturnInfo YiXinZhiFuBarCodePay(string merchant_no, string terminal_id, string terminal_trace, string auth_no, string total_fee)//条码扫码支付
        {
            string url = string.Format(@"{0}{1}/pay/scanPay", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);
            YXZFBarCodePayReturnInfo returnInfo = null;
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            // total_fee arrives in minor units and is sent in major units, e.g. "1234" becomes
            // 12.34m and is sent as "12.34". A non-numeric value throws here, before any try
            // block, so the exception reaches the caller.
            decimal orderPrice = Convert.ToDecimal(total_fee) / 100;
            dictionary.Add("service", "scanpay");
            dictionary.Add("merchant_no", merchant_no);
            dictionary.Add("terminal_trace", terminal_trace);
            dictionary.Add("total_fee", orderPrice.ToString());
            dictionary.Add("auth_no", auth_no);
            dictionary.Add("subject", m_subject);
            // The signature is computed before "sign" is added, so the sign field is never part of
            // its own input; the terminal id serves as the signing key.
            string sign = YiXinZhiFuPublicParameters(dictionary, terminal_id);
            dictionary.Add("sign", sign);
            string jsondata = JsonHelper.ToJson(dictionary);
            // If serialization yields nothing, no request is sent and null is returned.
            if ((jsondata != null) && (jsondata.Length > 0))
            {
                string result = "";
                try
                {
                    string logstr = string.Format("{0}-{1}", url, jsondata);
                    LogHelper.WriteDebugLog(typeof(YiXinZhiFuPaymentAPI), logstr);
                    // A failed post is only logged by the catch below, leaving result as "" so the
                    // fallback branch runs.
                    result = HttpHelper.PostDataGetHtml(url, jsondata, true, null, 30);
                    logstr = string.Format("{0}-{1}-{2}", url, jsondata, result);
                    LogHelper.WriteDebugLog(typeof(YiXinZhiFuPaymentAPI), logstr);

                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(YiXinZhiFuPaymentAPI), "异常：" + ex.Message, ex);
                }
                try
                {
                    if ((result != null) && (result.Length > 0))
                    {
                        returnInfo = JsonHelper.FromJson<YXZFBarCodePayReturnInfo>(result);
                    }
                    // Reached when the reply was empty or deserialized to null; callers then see
                    // result "1" and the raw reply (empty after a failed post) in error.
                    if (returnInfo == null)
                    {
                        returnInfo = new YXZFBarCodePayReturnInfo();
                        returnInfo.result = "1";
                        returnInfo.error = result;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(YiXinZhiFuPaymentAPI), "异常：" + ex.Message, ex);
                    // A reply that throws while parsing gives null instead of the fallback object,
                    // so callers must handle both shapes.
                    returnInfo = null;
                }
            }
            return returnInfo;
        }

        /// <summary>
        /// Same request flow as YiXinZhiFuBarCodePay, but without auth_no and with an extra
        /// limit_pay field that is signed like the others.
        /// </summary>
        public static YXZFUserScanQRCodeReturnInfo YiXinZhiFuUserScanQRCodeToPay(string merchant_no, string terminal_id, string terminal_trace, string total_fee)//用户扫商户二维码支付
        {
            string url = string.Format(@"{0}{1}/pay/scanPay", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);
            YXZFUserScanQRCodeReturnInfo returnInfo = null;
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            decimal orderPrice = Convert.ToDecimal(total_fee) / 100;
            dictionary.Add("service", "merchant_scan_user_payForStatic");
            dictionary.Add("merchant_no", merchant_no);
            dictionary.Add("terminal_trace", terminal_trace);
            dictionary.Add("total_fee", orderPrice.ToString());
            dictionary.Add("subject", m_subject);
            dictionary.Add("limit_pay", "no_credit");
            string sign = YiXinZhiFuPublicParameters(dictionary, terminal_id);
            dictionary.Add("sign", sign);
            string jsondata = JsonHelper.ToJson(dictionary);
            if ((jsondata != null) && (jsondata.Length > 0))
            {
                string result = "";
                try
                {
                    string logstr = string.Format("{0}-{1}", url, jsondata);
                    LogHelper.WriteDebugLog(typeof(YiXinZhiFuPaymentAPI), logstr);
                    result = HttpHelper.PostDataGetHtml(url, jsondata, true, null, 30);
                    logstr = string.Format("{0}-{1}-{2}", url, jsondata, result);
                    LogHelper.WriteDebugLog(typeof(YiXinZhiFuPaymentAPI), logstr);

                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(YiXinZhiFuPaymentAPI), "异常：" + ex.Message, ex);
                }
                try
                {
                    if ((result != null) && (result.Length > 0))
                    {
                        returnInfo = JsonHelper.FromJson<YXZFUserScanQRCodeReturnInfo>(result);
                    }
                    if (returnInfo == null)
                    {
                        returnInfo = new YXZFUserScanQRCodeReturnInfo();
                        returnInfo.result = "1";
                        returnInfo.error = result;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(YiXinZhiFuPaymentAPI), "异常：" + ex.Message, ex);
                    returnInfo = null;
                }
            }
            return returnInfo;
        }

        /// <summary>
        /// Looks up a trade by merchant and terminal trace only; no amount or subject is sent, and
        /// the reply is read into the same type as a barcode payment.
        /// </summary>
        public static YXZFBarCodePayReturnInfo YiXinZhiFuPayQuery(string merchant_no, string terminal_id, string terminal_trace)//交易查询
        {
            string url = string.Format(@"{0}{1}/pay/scanPay", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);
            YXZFBarCodePayReturnInfo returnInfo = null;
            Dictionary<string, string> dictionary = new Dictionary<string, string>() {
                { "service","tradeQuery" }
                ,{ "merchant_no",merchant_no }
                ,{ "terminal_trace",terminal_trace }
            };
            string sign = YiXinZhiFuPublicParameters(dictionary, terminal_id);
            dictionary.Add("sign", sign);
            string jsondata = JsonHelper.ToJson(dictionary);
            if ((jsondata != null) && (jsondata.Length > 0))
            {
                string result = "";
                try
                {
                    string logstr = string.Format("{0}-{1}", url, jsondata);
                    LogHelper.WriteDebugLog(typeof(YiXinZhiFuPaymentAPI), logstr);
                    result = HttpHelper.PostDataGetHtml(url, jsondata, true, null, 30);
                    logstr = string.Format("{0}-{1}-{2}", url, jsondata, result);
                    LogHelper.WriteDebugLog(typeof(YiXinZhiFuPaymentAPI), logstr);

                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(YiXinZhiFuPaymentAPI), "异常：" + ex.Message, ex);
                }
                try
                {
                    if ((result != null) && (result.Length > 0))
                    {
                        returnInfo = JsonHelper.FromJson<YXZFBarCodePayReturnInfo>(result);
                    }
                    if (returnInfo == null)
                    {
                        returnInfo = new YXZFBarCodePayReturnInfo();
                        returnInfo.result = "1";
                        returnInfo.error = result;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(YiXinZhiFuPaymentAPI), "异常：" + ex.Message, ex);
                }
            }
            return returnInfo;
        }

        /// <summary>
        /// Signs with v_key instead of a terminal id and returns the raw JSON reply as a JObject.
        /// </summary>
        public static JObject activate(string app_id, string code, string device_id, string v_key)//邀请码激活设备授权
        {
            JObject returnInfo = null;
            string url = string.Format(@"{0}{1}/pay/scanPay", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);
            Dictionary<string, string> dictionary = new Dictionary<string, string>() {
                { "service","activate" }
                ,{ "app_id",app_id }
                ,{ "code",code }
                ,{ "device_id",device_id }
            };
            string sign = YiXinZhiFuPublicParameters(dictionary, v_key);
            dictionary.Add("sign", sign);
            string jsondata = JsonHelper.ToJson(dictionary);
            if ((jsondata != null) && (jsondata.Length > 0))
            {
                string result = "";
                try
                {
                    string logstr = string.Format("{0}-{1}", url, jsondata);
                    LogHelper.WriteDebugLog(typeof(YiXinZhiFuPaymentAPI), logstr);
                    // This call waits with a timeout of 100 rather than the 30 used by the other
                    // calls.
                    result = HttpHelper.PostDataGetHtml(url, jsondata, true, null, 100);
                    logstr = string.Format("{0}-{1}-{2}", url, jsondata, result);
                    LogHelper.WriteDebugLog(typeof(YiXinZhiFuPaymentAPI), logstr);

                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(YiXinZhiFuPaymentAPI), "异常：" + ex.Message, ex);
                }
                try
                {
                    if ((result != null) && (result.Length > 0))
                    {
                        returnInfo = JsonHelper.FromJson<JObject>(result);
                    }
                    // The fallback keeps the keys merchant_no and client_id present but empty,
                    // with the raw reply under error.
                    if (returnInfo == null)
                    {
                        returnInfo = new JObject();
                        returnInfo.Add("merchant_no", "");
                        returnInfo.Add("client_id", "");
                        returnInfo.Add("error", result);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(YiXinZhiFuPaymentAPI), "异常：" + ex.Message, ex);
                }
            }
            return returnInfo;
        }

        /// <summary>
        /// Amount handling and the fallback match the payment calls; total_fee is sent as
        /// refund_fee after the same division by 100.
        /// </summary>
        public static YXZFPayRefundReturnInfo YiXinZhiFuPayRefund(string merchant_no, string terminal_id, string terminal_trace, string out_trade_no, string total_fee)//退款
        {
            string url = string.Format(@"{0}{1}/pay/scanPay", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);
            YXZFPayRefundReturnInfo returnInfo = null;
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            decimal orderPrice = Convert.ToDecimal(total_fee) / 100;
            dictionary.Add("service", "tradeRefund");
            dictionary.Add("merchant_no", merchant_no);
            dictionary.Add("out_trade_no", terminal_trace);
            dictionary.Add("refund_fee", orderPrice.ToString());
            dictionary.Add("terminal_trace", out_trade_no);
            string sign = YiXinZhiFuPublicParameters(dictionary, terminal_id);
            dictionary.Add("sign", sign);
            string jsondata = JsonHelper.ToJson(dictionary);
            if ((jsondata != null) && (jsondata.Length > 0))
            {
                string result = "";
                try
                {
                    string logstr = string.Format("{0}-{1}", url, jsondata);
                    LogHelper.WriteDebugLog(typeof(YiXinZhiFuPaymentAPI), logstr);
                    result = HttpHelper.PostDataGetHtml(url, jsondata, true, null, 30);
                    logstr = string.Format("{0}-{1}-{2}", url, jsondata, result);
                    LogHelper.WriteDebugLog(typeof(YiXinZhiFuPaymentAPI), logstr);

                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(YiXinZhiFuPaymentAPI), "异常：" + ex.Message, ex);
                }
                try
                {
                    if ((result != null) && (result.Length > 0))
                    {
                        returnInfo = JsonHelper.FromJson<YXZFPayRefundReturnInfo>(result);
                    }
                    if (returnInfo == null)
                    {
                        returnInfo = new YXZFPayRefundReturnInfo();
                        returnInfo.result = "1";
                        returnInfo.error = result;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(YiXinZhiFuPaymentAPI), "异常：" + ex.Message, ex);
                }
            }
            return returnInfo;
        }

        static string YiXinZhiFuPublicParameters(Dictionary<string, string> dictionary, string key)
        {
            // The key is appended after the sorted parameter string, e.g.
            // "merchant_no=M1&service=tradeQuery&terminal_trace=T1&key=K", and that whole string
            // is hashed.
            string temdata = getParamSrc(dictionary) + "&key=" + key;
            // Logs only the parameter string, without the "&key=" suffix.
            LogHelper.WriteDebugLog(typeof(YiXinZhiFuPaymentAPI), "temdata:" + getParamSrc(dictionary));
            return SHA1(temdata);
        }


        /// <summary>
        /// Hashes the UTF-8 bytes and returns 40 lowercase hex characters; BitConverter emits pairs
        /// like "AB-CD", so the dashes are removed before lowercasing.
        /// </summary>
        public static string SHA1(string content)
        {
            System.Security.Cryptography.SHA1 sha1 = System.Security.Cryptography.SHA1.Create();
            //将输入字符串转换成字节数组 
            byte[] bytes = Encoding.UTF8.GetBytes(content);
            //返回SHA1哈希值的小写十六进制字符串 
            return BitConverter.ToString(sha1.ComputeHash(bytes)).Replace("-", "").ToLower();
        }

        /// <summary>
        /// Builds the string to be signed: entries sorted by key, joined as key=value pairs with
        /// "&amp;", and entries whose value is null or empty skipped.
        /// </summary>
        public static string getParamSrc(Dictionary<string, string> dictionary)
        {
            // Sorting makes the signature independent of insertion order: merchant_no, service,
            // terminal_trace are emitted in that order whatever order they were added in.
            var dic = from objDic in dictionary orderby objDic.Key select objDic;
            StringBuilder sb = new StringBuilder();
            foreach (var kv in dic)
            {
                string pkey = kv.Key;
                object pvalue = kv.Value;
                if (!String.IsNullOrEmpty(kv.Value))
                {
                    sb.Append(pkey + "=" + pvalue + "&");
                }
            }
            // Drops the trailing "&". If every value were empty the builder would be empty and
            // Substring(0, -1) would throw, but each caller always adds a non-empty service value.
            return sb.ToString().Substring(0, sb.ToString().Length - 1);
        }
    }
}
