/*
 * Builds, signs and posts JSON requests to one payment gateway for barcode payment, QR-code
 * payment, payment query, refund and refund query, and parses each reply into its own result
 * model. SetPayInfo fills static fields that every request reads, so it has to run before any
 * call, or the terminal model and signing key stay empty strings. Each public call puts its fields
 * in a dictionary and passes it to HaiKeTongRongPublicParameters, which sorts and joins the fields
 * with getParamSrc and signs that text with RSASign. The call then adds the signature as "sign",
 * serializes the map and posts it. Exceptions from posting and from parsing the reply are logged
 * rather than thrown.
 */
namespace BelleRa.HaiKeTongRongPayment
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Reflection;
    using BelleRa.Model;
    using BelleRa.Model.HaiKeTongRong;
    using QuaviNex.Log;
    using QuaviNex.Common;
    using System.Security.Cryptography;
    using BelleRa.Model.LaKaLa;
    using BelleRa.Model.SuiXingFu;
    /// <summary>
    /// Holds only static members, so the configured key and terminal model are process-wide and
    /// shared by every caller and thread.
    /// </summary>
    class HaiKeTongRongPaymentAPI
    {
        /// <summary>
        /// Protocol and host path are joined with "/service" in every method to form the single
        /// endpoint all five operations post to; the "service" field in the body, not the path,
        /// tells the operations apart.
        /// </summary>
        private static string ZENRAREN_HTTP_API_PROTOCOL = "https";
        private static string ZENRAREN_HTTP_API_ADDRESS = "pay.lcsw.cn/lcsw";

        private static string m_subject = "";

        /// <summary>
        /// Sent as terminal_model in every request and so part of every signed text; it is an empty
        /// string until SetPayInfo runs.
        /// </summary>
        private static string terminal_model = "";

        /// <summary>
        ///  私钥
        /// </summary>
        private static string privateKey = "";
        /// <summary>
        ///  公钥
        /// </summary>
        public static string publicKey = "";

        /// <summary>
        /// 商户填写相关参数
        /// </summary>
        /// <param name="subject">商户名称</param>
        /// <param name="terminal">终端机具型号</param>
        /// <param name="prKey">私钥需与公钥匹配</param>
        /// <param name="puKey">公钥</param>
        public static void SetPayInfo(string subject, string terminal, string prKey, string puKey)
        {
            // Overwrites the shared values with no checks, so a later call changes the key and
            // model used by every request that follows it.
            m_subject = subject;
            terminal_model = terminal;
            privateKey = prKey;
            publicKey = puKey;
        }

        /// <summary>
        /// 条码支付
        /// </summary>
        /// <param name="merchant_no">商户号</param>
        /// <param name="terminal_id"></param>
        /// <param name="access_token"></param>
        /// <param name="terminal_trace"></param>
        /// <param name="auth_no"></param>
        /// <param name="total_fee"></param>
        /// <returns></returns>
        public static HKTRBarCodePayReturnInfo HaiKeTongRongBarCodePay(
            string merchant_no,
            string terminal_id,
            string access_token,
            string terminal_trace,
            string auth_no,
            string total_fee,
            string terminal_ip)
        {
            string strURL = String.Format("{0}://{1}/service", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);

            // outInfo stays null if the serialized body turns out null or empty, in which case
            // nothing is posted.
            HKTRBarCodePayReturnInfo outInfo = null;
            Dictionary<string, object> KeyValue_Map = new Dictionary<string, object>();


            // The amount arrives in the smallest unit and is divided by 100, e.g. "1250" becomes
            // 12.50 and is sent as "12.50". A null or empty total_fee keeps the default 0.1, sent
            // as "0.10", and an input that parses to exactly 0.1 is also kept rather than divided.
            // Non-numeric text makes decimal.Parse throw here, outside any try block, so the
            // exception reaches the caller.
            decimal totalPrice = 0.1M;
            if (!string.IsNullOrEmpty(total_fee) && decimal.Parse(total_fee) != totalPrice)
            {
                totalPrice = decimal.Parse(total_fee) / 100;
            }

            // Millisecond timestamp of the local time from the shared helper; like every other
            // field except "sign", it is part of the signed text.
            KeyValue_Map.Add("request_timestamp", QuaviNex.Common.ToolsFunction.timeToTimeStampForMilliseconds(DateTime.Now));
            KeyValue_Map.Add("auth_no", auth_no);
            KeyValue_Map.Add("terminal_trace", terminal_trace);
            KeyValue_Map.Add("total_fee", totalPrice.ToString("F2"));
            KeyValue_Map.Add("terminal_id", terminal_id);
            Dictionary<string, object> KeyValue_Reserve = new Dictionary<string, object>();
            // A loopback or empty terminal IP is replaced with a fixed address before it goes into
            // the nested reserve object.
            if (terminal_ip == "127.0.0.1" || string.IsNullOrEmpty(terminal_ip))
            {
                terminal_ip = "203.0.113.10";
            }
            KeyValue_Reserve.Add("ip_address", terminal_ip);
            KeyValue_Map.Add("merchant_no", merchant_no);
            KeyValue_Map.Add("service", "P01");
            KeyValue_Map.Add("terminal_model", terminal_model);
            // reserve is a nested dictionary: getParamSrc turns it into JSON inside the signed
            // text, and ToJson nests it as an object in the body.
            KeyValue_Map.Add("reserve", KeyValue_Reserve);

            // Signing must happen before "sign" is added, so the signature covers every other
            // field but not itself; adding "sign" first would put it into its own signed text.
            string param_src = HaiKeTongRongPublicParameters(KeyValue_Map, privateKey);
            KeyValue_Map.Add("sign", param_src);

            string ret_json = JsonHelper.ToJson(KeyValue_Map);

            // Posting only happens when serialization produced text; otherwise the method returns
            // null.
            if (ret_json != null && ret_json.Length > 0)
            {
                string result = "";

                try
                {
                    LogHelper.WriteDebugLog(MethodBase.GetCurrentMethod().DeclaringType, "URL - " + strURL);
                    LogHelper.WriteDebugLog(MethodBase.GetCurrentMethod().DeclaringType, "发送- " + ret_json);
                    // Any exception from the post is logged and result stays "", which the next
                    // block turns into a placeholder reply instead of a null.
                    result = RequestClient.Post(strURL, ret_json, null);
                    LogHelper.WriteDebugLog(MethodBase.GetCurrentMethod().DeclaringType, "返回-" + result);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType, "被捕获的异常信息为：" + ex.Message, ex);
                }
                try
                {
                    if (result != null && result.Length > 0)
                    {
                        outInfo = JsonHelper.FromJson<HKTRBarCodePayReturnInfo>(result);
                    }
                    // When the reply is empty or deserializes to null, a placeholder with an empty
                    // return_code and the raw reply text as return_msg is returned, so callers
                    // still get an object.
                    if (outInfo == null)
                    {

                        outInfo = new HKTRBarCodePayReturnInfo();
                        outInfo.return_code = "";
                        outInfo.return_msg = result;
                    }
                }
                catch (Exception ex)
                {

                    LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType, "被捕获的异常信息为：" + ex.Message, ex);
                    // A reply that throws during deserialization yields null, logged at error
                    // level.
                    outInfo = null;
                }
            }
            return outInfo;
        }


        /// <summary>
        /// 海科用户扫微信，支付宝二维码付款
        /// </summary>
        /// <param name="merchant_no">商户号</param>
        /// <param name="terminal_id">终端号</param>
        /// <param name="terminal_trace">终端流水号</param>
        /// <param name="total_fee">付款金额</param>
        /// <returns></returns>
        public static HKTRUserScanQRCodeReturnInfo HaiKeTongRongUserScanQRCodeToPay(
            string merchant_no,
            string terminal_id,
            string terminal_trace,
            string total_fee)
        {
            string strURL = String.Format("{0}://{1}/service", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);

            HKTRUserScanQRCodeReturnInfo outInfo = null;
            Dictionary<string, object> KeyValue_Map = new Dictionary<string, object>();


            // Same amount rule as the barcode call: divide by 100 unless the input is empty or
            // equals 0.1, then format with two decimals.
            decimal totalPrice = 0.1M;
            if (!string.IsNullOrEmpty(total_fee) && decimal.Parse(total_fee) != totalPrice)
            {
                totalPrice = decimal.Parse(total_fee) / 100;
            }

            // Each method sends its own service code; this request carries no timestamp, auth_no
            // or reserve object, so only these six fields are signed.
            KeyValue_Map.Add("service", "B02");
            KeyValue_Map.Add("terminal_trace", terminal_trace);
            KeyValue_Map.Add("total_fee", totalPrice.ToString("F2"));
            KeyValue_Map.Add("terminal_id", terminal_id);
            KeyValue_Map.Add("merchant_no", merchant_no);
            KeyValue_Map.Add("terminal_model", terminal_model);

            string param_src = HaiKeTongRongPublicParameters(KeyValue_Map, privateKey);
            KeyValue_Map.Add("sign", param_src);

            string ret_json = JsonHelper.ToJson(KeyValue_Map);

            if (ret_json != null && ret_json.Length > 0)
            {
                string result = "";

                try
                {
                    LogHelper.WriteDebugLog(MethodBase.GetCurrentMethod().DeclaringType, "URL - " + strURL);
                    LogHelper.WriteDebugLog(MethodBase.GetCurrentMethod().DeclaringType, "发送- " + ret_json);
                    result = RequestClient.Post(strURL, ret_json, null);
                    LogHelper.WriteDebugLog(MethodBase.GetCurrentMethod().DeclaringType, "返回-" + result);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType, "被捕获的异常信息为：" + ex.Message, ex);
                }
                try
                {
                    if (result != null && result.Length > 0)
                    {
                        // On an empty reply the same placeholder rule as the barcode call applies:
                        // empty return_code, raw text in return_msg.
                        outInfo = JsonHelper.FromJson<HKTRUserScanQRCodeReturnInfo>(result);
                    }
                    if (outInfo == null)
                    {

                        outInfo = new HKTRUserScanQRCodeReturnInfo();
                        outInfo.return_code = "";
                        outInfo.return_msg = result;
                    }
                }
                catch (Exception ex)
                {

                    LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType, "被捕获的异常信息为：" + ex.Message, ex);
                    outInfo = null;
                }
            }
            return outInfo;
        }


        /// <summary>
        /// 支付交易结果查询
        /// </summary>
        /// <param name="merchant_no">商户号</param>
        /// <param name="terminal_id">终端号</param>
        /// <param name="terminal_trace">终端流水号</param>
        /// <returns></returns>
        public static HKTRQueryPaymentResult HaiKeTongRongPayQuery(
            string merchant_no,
            string terminal_id,
            string terminal_trace)
        {
            string strURL = String.Format("{0}://{1}/service", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);

            HKTRQueryPaymentResult outInfo = null;
            Dictionary<string, object> KeyValue_Map = new Dictionary<string, object>();


            // The lookup is driven by merchant_no and terminal_trace; these five fields are all
            // that gets signed and sent.
            KeyValue_Map.Add("request_timestamp", QuaviNex.Common.ToolsFunction.timeToTimeStampForMilliseconds(DateTime.Now));
            KeyValue_Map.Add("merchant_no", merchant_no);
            KeyValue_Map.Add("terminal_trace", terminal_trace);
            KeyValue_Map.Add("service", "T01");
            KeyValue_Map.Add("terminal_model", terminal_model);


            string param_src = HaiKeTongRongPublicParameters(KeyValue_Map, privateKey);
            KeyValue_Map.Add("sign", param_src);

            string ret_json = JsonHelper.ToJson(KeyValue_Map);

            if (ret_json != null && ret_json.Length > 0)
            {
                string result = "";

                try
                {
                    LogHelper.WriteDebugLog(MethodBase.GetCurrentMethod().DeclaringType, "URL - " + strURL);
                    LogHelper.WriteDebugLog(MethodBase.GetCurrentMethod().DeclaringType, "发送- " + ret_json);
                    result = RequestClient.Post(strURL, ret_json, null);
                    LogHelper.WriteDebugLog(MethodBase.GetCurrentMethod().DeclaringType, "返回-" + result);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType, "被捕获的异常信息为：" + ex.Message, ex);
                }
                try
                {
                    if (result != null && result.Length > 0)
                    {
                        outInfo = JsonHelper.FromJson<HKTRQueryPaymentResult>(result);
                    }
                    if (outInfo == null)
                    {

                        outInfo = new HKTRQueryPaymentResult();
                        outInfo.return_code = "";
                        outInfo.return_msg = result;
                    }
                }
                catch (Exception ex)
                {

                    // outInfo is not reset here, but a throwing FromJson never assigns it, so the
                    // method still returns null in that case.
                    LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType, "被捕获的异常信息为：" + ex.Message, ex);
                }
            }
            return outInfo;
        }

        /// <summary>
        /// 海科公共支付退货请求
        /// </summary>
        /// <param name="merchant_no">商户号</param>
        /// <param name="terminal_id">终端号</param>
        /// <param name="terminal_trace">终端流水号</param>
        /// <param name="out_trade_no">原流水号</param>
        /// <param name="total_fee">应退款总金额</param>
        /// <param name="oriBizDate">原给客户订单申请的交易日期</param>
        /// <returns></returns>
        public static HKTRPayRefundReturnInfo HaiKeTongRongPayRefund(
            string merchant_no,
            string terminal_id,
            string terminal_trace,
            string out_trade_no,
            string total_fee,
            string oriBizDate)
        {
            string strURL = String.Format("{0}://{1}/service", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);

            HKTRPayRefundReturnInfo outInfo = null;
            Dictionary<string, object> KeyValue_Map = new Dictionary<string, object>();


            // Refund amount follows the same rule as payment: "500" becomes 5.00 and is sent as
            // "5.00".
            decimal totalPrice = 0.1M;
            if (!string.IsNullOrEmpty(total_fee) && decimal.Parse(total_fee) != totalPrice)
            {
                totalPrice = decimal.Parse(total_fee) / 100;
            }
            KeyValue_Map.Add("request_timestamp", QuaviNex.Common.ToolsFunction.timeToTimeStampForMilliseconds(DateTime.Now));
            KeyValue_Map.Add("merchant_no", merchant_no);
            // out_trade_no carries the caller-supplied number of the original transaction,
            // alongside a new terminal_trace for this refund.
            KeyValue_Map.Add("out_trade_no", out_trade_no);
            KeyValue_Map.Add("terminal_trace", terminal_trace);
            KeyValue_Map.Add("total_fee", totalPrice.ToString("F2"));
            KeyValue_Map.Add("terminal_id", terminal_id);
            KeyValue_Map.Add("service", "R01");
            KeyValue_Map.Add("terminal_model", terminal_model);


            string param_src = HaiKeTongRongPublicParameters(KeyValue_Map, privateKey);
            // As in every call, "sign" is added only after the signature over the other fields has
            // been computed.
            KeyValue_Map.Add("sign", param_src);

            string ret_json = JsonHelper.ToJson(KeyValue_Map);

            if (ret_json != null && ret_json.Length > 0)
            {
                string result = "";

                try
                {
                    LogHelper.WriteDebugLog(MethodBase.GetCurrentMethod().DeclaringType, "URL - " + strURL);
                    LogHelper.WriteDebugLog(MethodBase.GetCurrentMethod().DeclaringType, "发送- " + ret_json);
                    result = RequestClient.Post(strURL, ret_json, null);
                    LogHelper.WriteDebugLog(MethodBase.GetCurrentMethod().DeclaringType, "返回-" + result);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType, "被捕获的异常信息为：" + ex.Message, ex);
                }
                try
                {
                    if (result != null && result.Length > 0)
                    {
                        outInfo = JsonHelper.FromJson<HKTRPayRefundReturnInfo>(result);
                    }
                    if (outInfo == null)
                    {

                        outInfo = new HKTRPayRefundReturnInfo();
                        outInfo.return_code = "";
                        outInfo.return_msg = result;
                    }
                }
                catch (Exception ex)
                {

                    // As in the payment query, a deserialization exception leaves outInfo null, so
                    // null is returned.
                    LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType, "被捕获的异常信息为：" + ex.Message, ex);
                }
            }
            return outInfo;
        }
        /// <summary>
        /// 海科公共支付退货结果查询
        /// </summary>
        /// <param name="merchant_no">商户号</param>
        /// <param name="terminal_id">终端号</param>
        /// <param name="terminal_trace">终端流水号</param>
        /// <returns></returns>
        public static HKTRPayReturnQueryResult HaiKeTongRongPayRefundQuery(
            string merchant_no,
            string terminal_id,
            string terminal_trace)
        {
            string strURL = String.Format("{0}://{1}/service", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);

            HKTRPayReturnQueryResult outInfo = null;
            Dictionary<string, object> KeyValue_Map = new Dictionary<string, object>();


            KeyValue_Map.Add("request_timestamp", QuaviNex.Common.ToolsFunction.timeToTimeStampForMilliseconds(DateTime.Now));
            KeyValue_Map.Add("merchant_no", merchant_no);
            KeyValue_Map.Add("terminal_trace", terminal_trace);
            // Same shape as the payment query; only the service code differs.
            KeyValue_Map.Add("service", "T02");
            KeyValue_Map.Add("terminal_model", terminal_model);


            string param_src = HaiKeTongRongPublicParameters(KeyValue_Map, privateKey);
            KeyValue_Map.Add("sign", param_src);

            string ret_json = JsonHelper.ToJson(KeyValue_Map);

            if (ret_json != null && ret_json.Length > 0)
            {
                string result = "";

                try
                {
                    LogHelper.WriteDebugLog(MethodBase.GetCurrentMethod().DeclaringType, "URL - " + strURL);
                    LogHelper.WriteDebugLog(MethodBase.GetCurrentMethod().DeclaringType, "发送- " + ret_json);
                    result = RequestClient.Post(strURL, ret_json, null);
                    LogHelper.WriteDebugLog(MethodBase.GetCurrentMethod().DeclaringType, "返回-" + result);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType, "被捕获的异常信息为：" + ex.Message, ex);
                }
                try
                {
                    if (result != null && result.Length > 0)
                    {
                        // An empty reply or a null deserialization again produces a placeholder
                        // with an empty return_code and the raw text as return_msg.
                        outInfo = JsonHelper.FromJson<HKTRPayReturnQueryResult>(result);
                    }
                    if (outInfo == null)
                    {

                        outInfo = new HKTRPayReturnQueryResult();
                        outInfo.return_code = "";
                        outInfo.return_msg = result;
                    }
                }
                catch (Exception ex)
                {

                    LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType, "被捕获的异常信息为：" + ex.Message, ex);
                }
            }
            return outInfo;
        }


        /// <summary>
        /// 生成海科私有参数
        /// </summary>
        /// <param name="dictionary"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private static string HaiKeTongRongPublicParameters(Dictionary<string, object> dictionary, string key)
        {
            // Sorts and joins the fields, signs the joined text with the given key, and writes the
            // Base64 signature to the debug log before returning it.
            string param_url;
            param_url = RSASign(getParamSrc(dictionary), key);
            LogHelper.WriteDebugLog(MethodBase.GetCurrentMethod().DeclaringType, "签名值为：" + param_url);

            return param_url;
        }
        /// <summary>
        /// 使用私钥进行签名
        /// </summary>
        /// <param name="reqbody"></param>
        /// <param name="privateKey"></param>
        /// <returns></returns>
        public static string RSASign(String reqbody, String privateKey)
        {
            // The joined text is signed as UTF-8 bytes with SHA1 through
            // RSACryptoServiceProvider.SignData, which uses PKCS#1 v1.5 padding, and the raw
            // signature is Base64-encoded; this string is what each request sends as "sign".
            byte[] data = System.Text.Encoding.UTF8.GetBytes(reqbody);
            RSACryptoServiceProvider rsa = LKLRSAUtil.LoadPrivateKey(privateKey, "utf8");
            return System.Convert.ToBase64String(rsa.SignData(data, CryptoConfig.MapNameToOID("SHA1")));
        }
        /// <summary>
        /// 将dictionary按key排序,并返回字符串
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        public static string getParamSrc(Dictionary<string, object> dictionary)
        {
            // Keys are sorted ascending with the default string comparer, so the same set of
            // fields always yields the same order regardless of insertion order, e.g. merchant_no,
            // service, terminal_id.
            var keys_arr = from objDic in dictionary orderby objDic.Key ascending select objDic.Key;
            StringBuilder keysb = new StringBuilder();
            foreach (var key in keys_arr)
            {
                // Null values, and values whose text is empty, are left out entirely, so such a
                // field contributes neither its key nor an "=" to the signed text.
                if (dictionary[key] != null)
                {
                    if (!string.IsNullOrEmpty(dictionary[key].ToString()))
                    {
                        String value = dictionary[key].ToString();
                        // reserve holds a dictionary, whose ToString would not show its contents,
                        // so it is written as JSON instead.
                        if (key == ("reserve"))
                        {
                            value = JsonHelper.ToJson(dictionary[key]);
                        }
                        // Each kept pair becomes key=value&, e.g. {service:"T01",
                        // merchant_no:"m1"} gives "merchant_no=m1&service=T01&" before trimming.
                        keysb.Append(key + "=" + value + "&");
                    }
                }

            }

            // Drops the final "&". If every value was null or empty the builder is empty and
            // Substring(0, -1) throws ArgumentOutOfRangeException.
            return keysb.ToString().Substring(0, keysb.ToString().Length - 1);
        }
    }
}
