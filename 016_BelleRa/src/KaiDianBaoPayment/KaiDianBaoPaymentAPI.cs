/*
 * Builds, signs and posts JSON requests to a payment gateway for four operations: paying with a
 * customer's barcode, creating a QR code for the customer to scan, querying an order and refunding
 * one. Each public request method fills a dictionary with the static channel code and its own
 * fields. KaiDianBaoPublicParameters then sorts and joins the non-empty fields and signs them with
 * the private key, and the method adds that signature as the last field, serializes the
 * dictionary, posts it through RequestClient and deserializes the reply into its own result type.
 * Channel code and keys are static state shared by all calls and replaced through
 * SetKaiDianBaoPayOtherInfo, which has to run before requests that should use the configured
 * values. The barcode payment alone also DES-encrypts the auth code with a fresh random
 * eight-character key and RSA-encrypts that key with the public key.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using QuaviNex.Common;
using QuaviNex.Log;
using BelleRa.Model.KaiDianBao;
using BelleRa.Model.SuiXingFu;

namespace BelleRa.KaiDianBaoPayment
{
    /// <summary>
    /// Has only static members, so every caller in the process shares one configuration.
    /// </summary>
    class KaiDianBaoPaymentAPI
    {

        private static String ZENRAREN_HTTP_API_PROTOCOL = "https";
        private static String ZENRAREN_HTTP_API_ADDRESS = "payment-api.example/v2";
        /// <summary>
        /// The query request posts to this address as is, with no path appended.
        /// </summary>
        private static String ZENRAREN_HTTP_API_ADDRESS_Query = "payment-api.example/v2/query";

        /// <summary>
        /// Signs the joined parameter string of every request.
        /// </summary>
        private static String privateKey = "YOUR_PRIVATE_KEY";
        /// <summary>
        /// Wraps the per-request DES key in barcode payments only.
        /// </summary>
        private static String publicKey = "YOUR_PUBLIC_KEY";
        /// <summary>
        /// Sent as channel_code in every request.
        /// </summary>
        private static String channelCode = "YOUR_CHANNEL_CODE";


        #region 初始化接口地址
        /// <summary>
        /// 设置开店宝渠道号及密钥
        /// </summary>
        public static void SetKaiDianBaoPayOtherInfo(string chCode, string puKey, string prKey)
        {
            // Values are stored as given with no check. A null or empty channel code would still
            // appear in the posted JSON but is left out of the signed string, because getParamSrc
            // skips empty values.
            channelCode = chCode;
            publicKey = puKey;
            privateKey = prKey;
        }

        #endregion

        #region 开店宝主扫接口

        /// <summary>
        /// 开店宝-付款码支付
        /// </summary>
        public static KDBBarCodePayReturnInfo KaiDianBaoBarCodePay(
           string merchant_no,
           string terminal_id, string terminal_trace, string auth_no, string total_fee)
        {


            // Returns null when serialization yields nothing or when parsing the reply throws.
            // When the post fails, or the reply parses to null, it returns a new result with an
            // empty status and the raw reply text, possibly empty, in msg.
            String URL = String.Format("{0}://{1}/unified_barcode", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);

            KDBBarCodePayReturnInfo ZENRARENOrderMomentInfo = null;

            Dictionary<String, String> dictionaryDT = new Dictionary<String, String>();
            dictionaryDT.Add("channel_code", channelCode);
            dictionaryDT.Add("merchant_no", merchant_no);
            dictionaryDT.Add("terminal_trace", terminal_trace);
            // Local clock time as 14 digits, from year down to second.
            dictionaryDT.Add("terminal_time", DateTime.Now.ToString("yyyyMMddHHmmss"));
            dictionaryDT.Add("total_fee", total_fee);
            dictionaryDT.Add("client_ip", "127.0.0.1");
            // Eight characters drawn from digits and both letter cases. DesEncrypt uses exactly
            // the first eight characters as its key, so this length must stay at least 8.
            String randomString = GetRandomString(8, true, true, true, false, "");
            dictionaryDT.Add("auth_code", DesEncrypt(auth_no, randomString));
            // The same random string goes out twice: once as the DES key behind auth_code, and
            // once RSA-wrapped under the public key as the key field. Both fields must come from
            // this one string.
            dictionaryDT.Add("key", encryptBody(randomString, KaiDianBaoPaymentAPI.publicKey));

            // The signature is computed before the signature entry is added, so it covers every
            // other field but not itself. Any field added after this line would be posted
            // unsigned.
            String strMD5 = KaiDianBaoPublicParameters(dictionaryDT, KaiDianBaoPaymentAPI.privateKey);

            dictionaryDT.Add("signature", strMD5);
            var dataContent = QuaviNex.Common.JsonHelper.ToJson(dictionaryDT);


            if (dataContent != null && dataContent.Length > 0)
            {

                String content = "";
                try
                {
                    string JsonPara = String.Format("Submit POST \"{0}\", Req {1} ", URL, dataContent);
                    LogHelper.WriteDebugLog(typeof(KaiDianBaoPaymentAPI), JsonPara);

                    // Any exception from logging or posting is logged and swallowed. content then
                    // stays an empty string, and the parsing block below still runs.
                    content = RequestClient.Post(URL, dataContent, null);
                    JsonPara = String.Format("Submit POST \"{0}\", Req {1}, {2} ", URL, dataContent, content);
                    LogHelper.WriteDebugLog(typeof(KaiDianBaoPaymentAPI), JsonPara);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(KaiDianBaoPaymentAPI), "开店宝支付请求 : " + ex.Message, ex);
                }

                try
                {

                    if (content != null && content.Length > 0)
                    {

                        ZENRARENOrderMomentInfo = QuaviNex.Common.JsonHelper.FromJson<KDBBarCodePayReturnInfo>(content);
                    }

                    // Handles both an empty reply and one that deserializes to null. The empty
                    // status marks that no gateway status came back, and msg carries the raw text.
                    if (ZENRARENOrderMomentInfo == null)
                    {
                        ZENRARENOrderMomentInfo = new KDBBarCodePayReturnInfo();
                        ZENRARENOrderMomentInfo.status = "";
                        ZENRARENOrderMomentInfo.msg = content;
                    }

                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(KaiDianBaoPaymentAPI), "开店宝支付请求 : " + ex.Message, ex);
                    // A parse exception makes the method return null instead of a filler object.
                    ZENRARENOrderMomentInfo = null;
                }
            }
            return ZENRARENOrderMomentInfo;
        }
        #endregion


        #region 开店宝H5支付

        /// <summary>
        /// 开店宝-用户扫描商户二维码支付
        /// </summary>
        public static KDBUserScanQRCodeReturnInfo KaiDianBaoUserScanQRCodeToPay(
           string merchant_no,
           string terminal_id, string terminal_trace, string total_fee)
        {

            // Follows the same flow and return rules as the barcode payment. It sends no encrypted
            // auth code or key, and it fixes pay_method to qrcode.
            String URL = String.Format("{0}://{1}/unified_pay", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);

            KDBUserScanQRCodeReturnInfo ZENRARENOrderMomentInfo = null;
            Dictionary<String, String> dictionaryDT = new Dictionary<String, String>();
            dictionaryDT.Add("channel_code", channelCode);
            dictionaryDT.Add("merchant_no", merchant_no);
            dictionaryDT.Add("terminal_trace", terminal_trace);
            dictionaryDT.Add("terminal_time", DateTime.Now.ToString("yyyyMMddHHmmss"));
            dictionaryDT.Add("total_fee", total_fee);
            dictionaryDT.Add("pay_method", "qrcode");

            // Signed before the signature entry is added, as in every request here.
            String strMD5 = KaiDianBaoPublicParameters(dictionaryDT, KaiDianBaoPaymentAPI.privateKey);

            dictionaryDT.Add("signature", strMD5);

            var dataContent = QuaviNex.Common.JsonHelper.ToJson(dictionaryDT);


            if (dataContent != null && dataContent.Length > 0)
            {


                String content = "";
                try
                {
                    string JsonPara = String.Format("Submit POST \"{0}\", Req {1} ", URL, dataContent);
                    LogHelper.WriteDebugLog(typeof(KaiDianBaoPaymentAPI), JsonPara);

                    content = RequestClient.Post(URL, dataContent, null);

                    JsonPara = String.Format("Submit POST \"{0}\", Req {1}, {2} ", URL, dataContent, content);
                    LogHelper.WriteDebugLog(typeof(KaiDianBaoPaymentAPI), JsonPara);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(KaiDianBaoPaymentAPI), "开店宝支付请求 : " + ex.Message, ex);
                }

                try
                {



                    if (content != null && content.Length > 0)
                    {

                        ZENRARENOrderMomentInfo = QuaviNex.Common.JsonHelper.FromJson<KDBUserScanQRCodeReturnInfo>(content);
                    }

                    if (ZENRARENOrderMomentInfo == null)
                    {
                        ZENRARENOrderMomentInfo = new KDBUserScanQRCodeReturnInfo();
                        ZENRARENOrderMomentInfo.status = "";
                        ZENRARENOrderMomentInfo.msg = content;
                    }

                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(KaiDianBaoPaymentAPI), "开店宝支付请求 : " + ex.Message, ex);
                    ZENRARENOrderMomentInfo = null;
                }
            }
            return ZENRARENOrderMomentInfo;
        }
        #endregion


        #region 开店宝交易查询
        /// <summary>
        /// 开店宝-交易查询
        /// </summary>
        public static KDBQueryPaymentResult KaiDianBaoPayQuery(string merchant_no,
           string terminal_id, string terminal_trace)
        {

            // Posts to the query address itself, with no path suffix.
            String URL = String.Format("{0}://{1}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS_Query);

            KDBQueryPaymentResult ZENRARENOrderMomentInfo = null;
            Dictionary<String, String> dictionaryDT = new Dictionary<String, String>();
            dictionaryDT.Add("channel_code", channelCode);
            dictionaryDT.Add("merchant_no", merchant_no);
            Random random = new Random();
            // Each query gets a fresh trace: 14 timestamp digits plus Random.Next(100000, 999999).
            // That call yields 100000 to 999998, so the trace is always 20 characters long. The
            // caller's terminal_trace is sent as store_order_no instead.
            dictionaryDT.Add("terminal_trace", DateTime.Now.ToString("yyyyMMddHHmmss") + random.Next(100000, 999999).ToString());
            dictionaryDT.Add("pay_method", "509");
            dictionaryDT.Add("store_order_no", terminal_trace);



            // Unlike the other requests, this signed set has no terminal_time and no total_fee.
            String strMD5 = KaiDianBaoPublicParameters(dictionaryDT, KaiDianBaoPaymentAPI.privateKey);

            dictionaryDT.Add("signature", strMD5);

            var dataContent = QuaviNex.Common.JsonHelper.ToJson(dictionaryDT);

            if (dataContent != null && dataContent.Length > 0)
            {


                String content = "";
                try
                {
                    string JsonPara = String.Format("Submit POST \"{0}\", Req {1} ", URL, dataContent);
                    LogHelper.WriteDebugLog(typeof(KaiDianBaoPaymentAPI), JsonPara);

                    content = RequestClient.Post(URL, dataContent, null);
                    JsonPara = String.Format("Submit POST \"{0}\", Req {1}, {2} ", URL, dataContent, content);
                    LogHelper.WriteDebugLog(typeof(KaiDianBaoPaymentAPI), JsonPara);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(KaiDianBaoPaymentAPI), "开店宝支付请求 : " + ex.Message, ex);
                }

                try
                {



                    if (content != null && content.Length > 0)
                    {

                        ZENRARENOrderMomentInfo = QuaviNex.Common.JsonHelper.FromJson<KDBQueryPaymentResult>(content);
                    }

                    if (ZENRARENOrderMomentInfo == null)
                    {
                        ZENRARENOrderMomentInfo = new KDBQueryPaymentResult();
                        ZENRARENOrderMomentInfo.status = "";
                        ZENRARENOrderMomentInfo.msg = content;
                    }

                }
                catch (Exception ex)
                {
                    // The result is not reset here, but a throw from FromJson leaves it null, so a
                    // parse failure still returns null.
                    LogHelper.WriteErrorLog(typeof(KaiDianBaoPaymentAPI), "开店宝支付请求 : " + ex.Message, ex);
                }
            }
            return ZENRARENOrderMomentInfo;
        }
        #endregion

        #region 开店宝扫码退款
        /// <summary>
        /// 开店宝-交易退款
        /// </summary>
        public static KDBPayRefundReturnInfo KaiDianBaoPayRefund(string merchant_no,
           string terminal_id, string terminal_trace, string out_trade_no, string total_fee)
        {

            // Refunds out_trade_no for total_fee under the caller's terminal_trace and the current
            // time. The amount is sent exactly as the caller's string.
            String URL = String.Format("{0}://{1}/unified_refund", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);

            KDBPayRefundReturnInfo ZENRARENOrderMomentInfo = null;
            Dictionary<String, String> dictionaryDT = new Dictionary<String, String>();
            dictionaryDT.Add("channel_code", channelCode);
            dictionaryDT.Add("merchant_no", merchant_no);
            dictionaryDT.Add("terminal_trace", terminal_trace);
            dictionaryDT.Add("terminal_time", DateTime.Now.ToString("yyyyMMddHHmmss"));
            dictionaryDT.Add("pay_method", "509");
            dictionaryDT.Add("total_fee", total_fee);
            dictionaryDT.Add("out_trade_no", out_trade_no);


            String strMD5 = KaiDianBaoPublicParameters(dictionaryDT, KaiDianBaoPaymentAPI.privateKey);

            dictionaryDT.Add("signature", strMD5);



            var dataContent = QuaviNex.Common.JsonHelper.ToJson(dictionaryDT);


            if (dataContent != null && dataContent.Length > 0)
            {


                String content = "";
                try
                {
                    string JsonPara = String.Format("Submit POST \"{0}\", Req {1} ", URL, dataContent);
                    LogHelper.WriteDebugLog(typeof(KaiDianBaoPaymentAPI), JsonPara);

                    content = RequestClient.Post(URL, dataContent, null);
                    JsonPara = String.Format("Submit POST \"{0}\", Req {1}, {2} ", URL, dataContent, content);
                    LogHelper.WriteDebugLog(typeof(KaiDianBaoPaymentAPI), JsonPara);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(KaiDianBaoPaymentAPI), "开店宝支付请求 : " + ex.Message, ex);
                }

                try
                {



                    if (content != null && content.Length > 0)
                    {

                        ZENRARENOrderMomentInfo = QuaviNex.Common.JsonHelper.FromJson<KDBPayRefundReturnInfo>(content);
                    }

                    if (ZENRARENOrderMomentInfo == null)
                    {
                        ZENRARENOrderMomentInfo = new KDBPayRefundReturnInfo();
                        ZENRARENOrderMomentInfo.status = "";
                        ZENRARENOrderMomentInfo.msg = content;
                    }

                }
                catch (Exception ex)
                {
                    // As in the query, a throw during deserialization leaves the result null.
                    LogHelper.WriteErrorLog(typeof(KaiDianBaoPaymentAPI), "开店宝支付请求 : " + ex.Message, ex);
                }
            }
            return ZENRARENOrderMomentInfo;
        }
        #endregion


        #region 参数加密签名
        /// <summary>
        /// Returns what RSAUtil.RSASign produces for the canonical string from getParamSrc and the
        /// given key. The dictionary must not yet hold a signature entry, or that entry would be
        /// signed too.
        /// </summary>
        private static String KaiDianBaoPublicParameters(Dictionary<String, String> dictionary, String key)
        {
            String strMD5 = "";


            String context = getParamSrc(dictionary);
            strMD5 = RSAUtil.RSASign(context, key);


            return strMD5;
        }

        /// <summary>
        /// Builds the canonical string to sign. Keys are sorted ordinally, pairs with null or empty
        /// values are dropped, and the rest are joined as key=value with &amp;, with no URL
        /// encoding. Example: total_fee=100, channel_code=c1 and an empty msg sort to channel_code,
        /// msg, total_fee, and the result is channel_code=c1&amp;total_fee=100.
        /// </summary>
        public static String getParamSrc(Dictionary<String, String> dic)
        {
            var keys = dic.Keys.ToArray();
            // Ordinal comparison sorts by UTF-16 code unit, so uppercase sorts before lowercase
            // and underscore (0x5F) before any lowercase letter. For example, pay_method precedes
            // payment.
            Array.Sort(keys, string.CompareOrdinal);

            var map = new Dictionary<string, string>();
            foreach (var key in keys)
            {
                var value = dic[key];
                map.Add(key, value);
            }

            var list = new List<string>();
            foreach (var param in map)
            {
                // Empty and null values are left out of the signed string but stay in the posted
                // JSON.
                if (!string.IsNullOrEmpty(param.Value))
                {
                    string str = param.Key + "=" + param.Value;
                    list.Add(str);
                }
            }

            var context = string.Join("&", list);
            return context;
        }
        #endregion

        #region 加密
        /// <summary>
        /// Base64-encodes the UTF-8 body, then RSA-encrypts the UTF-8 bytes of that Base64 text
        /// with the given public key through RSAUtil.RSAEncrypt, then Base64-encodes the
        /// ciphertext. For the 8-character key from GetRandomString, the inner Base64 text is 12
        /// characters. Exceptions reach the caller.
        /// </summary>
        public static string encryptBody(string body, string publicKey)
        {
            string res = "";
            try
            {
                var byBody = Convert.ToBase64String(Encoding.GetEncoding("utf-8").GetBytes(body));
                res = Convert.ToBase64String(RSAUtil.RSAEncrypt(Encoding.GetEncoding("utf-8").GetBytes(byBody), publicKey));
            }
            catch (Exception e)
            {
                throw e;
            }
            return res;
        }
        #endregion

        /// <summary>
        /// DES-encrypts the UTF-8 bytes of the input in ECB mode with PKCS7 padding and returns the
        /// ciphertext as lowercase hex.
        /// </summary>
        public static string DesEncrypt(string strEncryptString, string key)
        {
            StringBuilder sb = new StringBuilder();

            // A key shorter than 8 characters throws in Substring. DES needs exactly 8 key bytes,
            // so non-ASCII characters in those 8 would give a key of the wrong size.
            byte[] Key = System.Text.Encoding.UTF8.GetBytes(key.Substring(0, 8));
            // Padding always adds 1 to 8 bytes, so an n-byte input gives (n / 8 + 1) * 8 bytes. An
            // 18-digit code gives 24 bytes, which is 48 hex characters.
            byte[] Data = System.Text.Encoding.UTF8.GetBytes(strEncryptString);


            DESCryptoServiceProvider descsp = new DESCryptoServiceProvider();
            descsp.Mode = CipherMode.ECB;
            descsp.Padding = PaddingMode.PKCS7;

            descsp.Key = Key;
            MemoryStream MStream = new MemoryStream();
            CryptoStream CStream = new CryptoStream(MStream, descsp.CreateEncryptor(), CryptoStreamMode.Write);
            CStream.Write(Data, 0, Data.Length);
            CStream.FlushFinalBlock();

            foreach (byte b in MStream.ToArray())
            {
                // Each byte becomes two lowercase hex digits.
                sb.AppendFormat("{0:x2}", b);
            }
            return sb.ToString().ToLower();
        }


        #region 生成随机字符串
        /// <summary>
        /// 生成随机字符串
        /// </summary>
        /// <param name="length">目标字符串的长度</param>
        /// <param name="useNum">是否包含数字，默认为包含</param>
        /// <param name="useLow">是否包含小写字母，默认为包含</param>
        /// <param name="useUpp">是否包含大写字母，默认为包含</param>
        /// <param name="useSpe">是否包含特殊字符，默认为不包含</param>
        /// <param name="custom">要包含的自定义字符，直接输入要包含的字符列表</param>
        /// <returns>指定长度的随机字符串</returns>
        private static string GetRandomString(int length, bool useNum = true, bool useLow = true, bool useUpp = true, bool useSpe = false, string custom = "")
        {
            // Builds the alphabet from custom plus each enabled group. For each position it draws
            // four random bytes, reads them as an unsigned integer and takes that modulo the
            // alphabet length to pick one character. With the defaults the alphabet has 62
            // characters, so a draw of 100 gives index 38, which is the character C.
            byte[] b = new byte[4];
            // s starts as null, so a length of 0 returns null rather than an empty string.
            string s = null, str = custom;
            if (useNum == true) { str += "0123456789"; }
            if (useLow == true) { str += "abcdefghijklmnopqrstuvwxyz"; }
            if (useUpp == true) { str += "ABCDEFGHIJKLMNOPQRSTUVWXYZ"; }
            if (useSpe == true) { str += "!\"#$%&()*+,-./:;<=>?@[\\]^_`{|}~"; }
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                for (int i = 0; i < length; i++)
                {
                    rng.GetBytes(b);
                    // With every group off and no custom characters, str.Length is zero and the
                    // modulo throws DivideByZeroException.
                    s += str.Substring((int)(BitConverter.ToUInt32(b, 0) % (uint)str.Length), 1);
                }
            }
            return s;
        }
        #endregion
    }
}
