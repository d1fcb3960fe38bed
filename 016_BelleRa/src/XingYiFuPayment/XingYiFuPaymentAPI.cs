/*
 * Sends aggregate-payment requests (barcode pay, customer-scanned QR pay, payment query, refund
 * and refund query) to a remote HTTPS endpoint and parses the JSON replies. Each public call
 * method puts its fields into a string dictionary. XingYiFuPublicParameters then sorts those
 * fields into a key=value string, hashes it with SHA-256 and RSA-encrypts the hex digest, using
 * the caller's access_token as a Base64 public key. That result is added as enc_body before the
 * whole dictionary is serialized and posted. Transport and parse errors are logged rather than
 * thrown, so callers must inspect code and msg, or a null return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using QuaviNex.Common;
using QuaviNex.Core;
using QuaviNex.Log;
using BelleRa.Model.XingYiFu;

namespace BelleRa.XingYiFuPayment
{
    partial class XingYiFuPaymentAPI
    {
        //http协议
        private static string ZENRAREN_HTTP_API_PROTOCOL = "https";
        //http域名
        private static string ZENRAREN_HTTP_API_ADDRESS = "open.17pays.com";

        #region 付款
        /// <summary>
        /// 付款接口定义
        /// </summary>
        /// <param name="merchant_no">商户号</param>
        /// <param name="terminal_id">终端号</param>
        /// <param name="access_token">授权码</param>
        /// <param name="terminal_trace">终端流水号</param>
        /// <param name="auth_no">授权码（用户扫描出的二维码）</param>
        /// <param name="total_fee">支付金额</param>
        /// <returns></returns>
        public static XYFBarCodePayReturnInfo XingYiFuBarCodePay(string merchant_no, string terminal_id, string access_token, string terminal_trace, string auth_no, string total_fee, string terminal_ip)
        {
            // Every endpoint URL is built from the two static protocol and host fields, so
            // changing either one redirects all five calls.
            string URL = String.Format(@"{0}://{1}/aggregatepay/barcodePay", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);
            XYFBarCodePayReturnInfo barCodePayReturnInfo = null;
            Dictionary<string, string> stringsList = new Dictionary<string, string>();
            // A null or empty terminal_ip is replaced with a fixed default before it enters the
            // signed fields.
            if (String.IsNullOrEmpty(terminal_ip))
            {
                terminal_ip = "172.37.75.44";
            }
            // Key names are part of the signed string, so renaming any key changes enc_body as
            // well as the posted field.
            stringsList.Add("terminal_id", terminal_id);
            stringsList.Add("merchant_no", merchant_no);
            stringsList.Add("terminal_trace", terminal_trace);
            stringsList.Add("total_fee", total_fee);
            stringsList.Add("auth_no", auth_no);
            stringsList.Add("termnail_ip", terminal_ip);
            stringsList.Add("goods_notes", "外出费");
            // Local clock time as 14 digits, year through second, taken fresh on each call and
            // covered by the signature.
            stringsList.Add("terminal_time", DateTime.Now.ToString("yyyyMMddHHmmss"));
            stringsList.Add("version", "1.0");
            // enc_body has to be computed before it is added. The signature covers every other
            // entry, and adding it first would fold it into its own hash.
            String encBody = XingYiFuPublicParameters(stringsList, access_token);
            stringsList.Add("enc_body", encBody);
            // The posted JSON holds the plain fields plus enc_body, so the receiver can rebuild
            // the same sorted string and check it.
            String postData = JsonHelper.ToJson(stringsList);
            if (postData != null && postData.Length > 0)
            {
                String response = "";
                //提交商户订单至第三方
                try
                {
                    string decodeUrl = string.Format(@"向第三方提交的URL:{0}, 请求参数:{1}", URL, postData);
                    LogHelper.WriteDebugLog(typeof(XingYiFuPaymentAPI), decodeUrl);
                    // 30 is passed as the shared HTTP helper's timeout argument. If the post
                    // throws, the error is logged and response stays the empty string.
                    response = HttpHelper.PostDataGetHtml(URL, postData, true, null, 30);
                    decodeUrl = string.Format(@"第三方响应的URL:{0}, 请求参数:{1}, 响应参数:{2}", URL, postData, response);
                    LogHelper.WriteDebugLog(typeof(XingYiFuPaymentAPI), decodeUrl);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(XingYiFuPaymentAPI), "请求异常:" + ex.Message, ex);
                }

                try
                {
                    if (response != null && response.Length > 0)
                    {
                        barCodePayReturnInfo = JsonHelper.FromJson<XYFBarCodePayReturnInfo>(response);
                    }
                    // A failed post or an empty reply reaches here with response empty, so the
                    // caller gets an object whose code and msg are both empty strings rather than
                    // null.
                    if (barCodePayReturnInfo == null)
                    {
                        barCodePayReturnInfo = new XYFBarCodePayReturnInfo();
                        barCodePayReturnInfo.code = "";
                        barCodePayReturnInfo.msg = response;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(XingYiFuPaymentAPI), "请求异常:" + ex.Message, ex);
                    // Only an exception during deserialization makes this method return null.
                    barCodePayReturnInfo = null;
                }
            }
            return barCodePayReturnInfo;
        }

        /// <summary>
        /// 用户扫描商户二维码 付款接口定义  扫码支付支持支付宝、微信、银联支付
        /// </summary>
        /// <param name="merchant_no">商户号</param>
        /// <param name="terminal_id">终端号</param>
        /// <param name="access_token">授权码</param>
        /// <param name="terminal_trace">终端流水号</param>
        /// <param name="total_fee">支付金额</param>
        /// <returns></returns>
        public static XYFUserScanQRCodeReturnInfo XingYiFuUserScanQRCodeToPay(string merchant_no, string terminal_id, string access_token, string terminal_trace, string total_fee, string terminal_ip)
        {
            // Same request, sign, post and parse flow as the barcode call, but against the
            // scan-pay path and without an auth_no.
            string URL = String.Format(@"{0}://{1}/aggregatepay/scanPay", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);
            XYFUserScanQRCodeReturnInfo barCodePayReturnInfo = null;
            Dictionary<string, string> stringsList = new Dictionary<string, string>();
            if (String.IsNullOrEmpty(terminal_ip))
            {
                terminal_ip = "172.37.75.44";
            }
             stringsList.Add("terminal_id", terminal_id);
             stringsList.Add("merchant_no", merchant_no);
             stringsList.Add("terminal_trace", terminal_trace);
             stringsList.Add("total_fee", total_fee);
             stringsList.Add("terminal_ip", terminal_ip);
             // The method name is always the literal alipay here, whatever the caller's payment
             // type is.
             stringsList.Add("method_name", "alipay");    //'可传值为:alipay,wxpay,unionpay',
             stringsList.Add("pay_due_second", "alipay"); //默认支付宝支付  
             stringsList.Add("terminal_time", DateTime.Now.ToString("yyyyMMddHHmmss"));
             stringsList.Add("version", "1.0");
             String encBody = XingYiFuPublicParameters(stringsList, access_token);
             stringsList.Add("enc_body", encBody);
            String postData = JsonHelper.ToJson(stringsList);
            if (postData != null && postData.Length > 0)
            {
                String response = "";
                //提交商户订单至第三方
                try
                {
                    string decodeUrl = string.Format(@"向第三方提交的URL:{0}, 请求参数:{1}", URL, postData);
                    LogHelper.WriteDebugLog(typeof(XingYiFuPaymentAPI), decodeUrl);
                    response = HttpHelper.PostDataGetHtml(URL, postData, true, null, 30);
                    decodeUrl = string.Format(@"第三方响应的URL:{0}, 请求参数:{1}, 响应参数:{2}", URL, postData, response);
                    LogHelper.WriteDebugLog(typeof(XingYiFuPaymentAPI), decodeUrl);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(XingYiFuPaymentAPI), "请求异常:" + ex.Message, ex);
                }

                try
                {
                    if (response != null && response.Length > 0)
                    {
                        barCodePayReturnInfo = JsonHelper.FromJson<XYFUserScanQRCodeReturnInfo>(response);
                    }
                    // An empty or failed reply yields an object with code set to "" and msg
                    // holding the raw response, which is empty in that case.
                    if (barCodePayReturnInfo == null)
                    {
                        barCodePayReturnInfo = new XYFUserScanQRCodeReturnInfo();
                        barCodePayReturnInfo.code = "";
                        barCodePayReturnInfo.msg = response;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(XingYiFuPaymentAPI), "请求异常:" + ex.Message, ex);
                    // A parse exception discards any partial result and returns null.
                    barCodePayReturnInfo = null;
                }
            }
            return barCodePayReturnInfo;
        }
        #endregion

        #region 付款查询
        /// <summary>
        /// 付款查询查询接口
        /// </summary>
        /// <param name="merchant_no">商户号</param>
        /// <param name="terminal_id">终端号</param>
        /// <param name="access_token">授权码</param>
        /// <param name="terminal_trace">终端流水号</param>
        /// <returns></returns>
        public static XYFQueryPaymentResult XingYiFuPayQuery(string merchant_no, string terminal_id, string access_token, string terminal_trace)
        {
            // Query needs only the three identity fields plus memo, time and version. The
            // terminal_trace must match the one sent with the original payment.
            string URL = String.Format(@"{0}://{1}/aggregatepay/query", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);
            XYFQueryPaymentResult queryPaymentResult = null;
            Dictionary<string, string> stringsList = new Dictionary<string, string>()
            {
                {"terminal_id",terminal_id},
                {"merchant_no",merchant_no},
                {"terminal_trace",terminal_trace}
             };
            // The Chinese text and dashes in this format string are copied literally around the
            // date fields. The memo is part of the signed string.
            stringsList.Add("memo", DateTime.Now.ToString("付款查询--yyyy年MM月dd HH时mm分ss秒"));
            stringsList.Add("terminal_time", DateTime.Now.ToString("yyyyMMddHHmmss"));
            stringsList.Add("version", "1.0");
             String encBody = XingYiFuPublicParameters(stringsList, access_token);
             stringsList.Add("enc_body", encBody);
            String postData = JsonHelper.ToJson(stringsList);
            if (postData != null && postData.Length > 0)
            {
                String response = "";
                //提交商户订单至第三方
                try
                {
                    string decodeUrl = string.Format(@"向第三方提交的URL:{0}, 请求参数:{1}", URL, postData);
                    LogHelper.WriteDebugLog(typeof(XingYiFuPaymentAPI), decodeUrl);
                    response = HttpHelper.PostDataGetHtml(URL, postData, true, null, 30);
                    decodeUrl = string.Format(@"第三方响应的URL:{0}, 请求参数:{1}, 响应参数:{2}", URL, postData, response);
                    LogHelper.WriteDebugLog(typeof(XingYiFuPaymentAPI), decodeUrl);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(XingYiFuPaymentAPI), "请求异常:" + ex.Message, ex);
                }

                try
                { 
                    if (response != null && response.Length > 0)
                    {
                        queryPaymentResult = JsonHelper.FromJson<XYFQueryPaymentResult>(response);
                    }
                    // As in the pay calls, an empty reply becomes an object with empty code and
                    // msg instead of null.
                    if (queryPaymentResult == null)
                    {
                        queryPaymentResult = new XYFQueryPaymentResult();
                        queryPaymentResult.code = "";
                        queryPaymentResult.msg = response;
                    }
                }
                catch (Exception ex)
                {
                    // This catch does not reset the result, but when FromJson itself throws the
                    // assignment never happened, so the method still returns null.
                    LogHelper.WriteErrorLog(typeof(XingYiFuPaymentAPI), "请求异常:" + ex.Message, ex);
                }
            }
            return queryPaymentResult;
        }
        #endregion

        #region 退款
        /// <summary>
        /// 退款接口
        /// </summary>
        /// <param name="merchant_no"></param>
        /// <param name="terminal_id"></param>
        /// <param name="access_token"></param>
        /// <param name="terminal_trace"></param>
        /// <param name="out_trade_no"></param>
        /// <param name="total_fee"></param>
        /// <returns></returns>
        public static XYFPayRefundReturnInfo XingYiFuPayRefund(string merchant_no, string terminal_id, string access_token, string terminal_trace, string out_trade_no, string total_fee, PayType m_payType)
        {
            // The refund amount is sent under refund_fee, and out_trade_no identifies the payment
            // being refunded.
            string URL = String.Format(@"{0}://{1}/aggregatepay/refund", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);
            XYFPayRefundReturnInfo payRefundReturnInfo = null;
            Dictionary<string, string> stringsList = new Dictionary<string, string>()
            {
                {"terminal_id",terminal_id},
                {"merchant_no",merchant_no},
                {"terminal_trace",terminal_trace},
                {"out_trade_no",out_trade_no},
                {"refund_fee",total_fee}
             };
            stringsList.Add("terminal_time", DateTime.Now.ToString("yyyyMMddHHmmss"));
            // Defaults to alipay. For example, PayType_WeChat maps to wxpay,
            // PayType_UnionpayQRCode to unionpay, and any other PayType value keeps alipay.
            string method_name = "alipay";
            if (m_payType == PayType.PayType_Alipay)
            {
                method_name = "alipay";
            }
            else if (m_payType == PayType.PayType_WeChat)
            {
                method_name = "wxpay";
            }
            else if (m_payType == PayType.PayType_UnionpayQRCode)
            {
                method_name = "unionpay";
            }
            // method_name is added before signing, so the chosen channel is covered by enc_body.
            stringsList.Add("method_name", method_name);
            stringsList.Add("version", "1.0");
            String encBody = XingYiFuPublicParameters(stringsList, access_token);
            stringsList.Add("enc_body", encBody);
            String postData = JsonHelper.ToJson(stringsList);
            if (postData != null && postData.Length > 0)
            {
                String response = "";
                //提交商户订单至第三方
                try
                {
                    string decodeUrl = string.Format(@"向第三方提交的URL:{0}, 请求参数:{1}", URL, postData);
                    LogHelper.WriteDebugLog(typeof(XingYiFuPaymentAPI), decodeUrl);
                    response = HttpHelper.PostDataGetHtml(URL, postData, true, null, 30);
                    decodeUrl = string.Format(@"第三方响应的URL:{0}, 请求参数:{1}, 响应参数:{2}", URL, postData, response);
                    LogHelper.WriteDebugLog(typeof(XingYiFuPaymentAPI), decodeUrl);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(XingYiFuPaymentAPI), "请求异常:" + ex.Message, ex);
                }

                try
                {
                    if (response != null && response.Length > 0)
                    {
                        payRefundReturnInfo = JsonHelper.FromJson<XYFPayRefundReturnInfo>(response);
                    }
                    if (payRefundReturnInfo == null)
                    {
                        // An empty or failed reply becomes an object with empty code and msg. A
                        // parse exception below leaves this null.
                        payRefundReturnInfo = new XYFPayRefundReturnInfo();
                        payRefundReturnInfo.code = "";
                        payRefundReturnInfo.msg = response;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(XingYiFuPaymentAPI), "请求异常:" + ex.Message, ex);
                }
            }
            return payRefundReturnInfo;
        }
        #endregion

        #region 退款查询

        /// <summary>
        /// 退款查询
        /// </summary>
        /// <param name="merchant_no"></param>
        /// <param name="terminal_id"></param>
        /// <param name="access_token"></param>
        /// <param name="terminal_trace"></param>
        /// <returns></returns>
        public static XYFPayRefundQueryInfo XingYiFuPayRefundQuery(string merchant_no, string terminal_id, string access_token, string terminal_trace)
        {
            // Refund query posts to its own path with only identity, time and version fields.
            string URL = String.Format(@"{0}://{1}/aggregatepay/corporateScanRefundQuery", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS);
            XYFPayRefundQueryInfo payRefundQueryInfo = null;
            Dictionary<string, string> stringsList = new Dictionary<string, string>()
            {
                {"terminal_id",terminal_id},
                {"merchant_no",merchant_no},
                {"terminal_trace",terminal_trace}
             };
            stringsList.Add("terminal_time", DateTime.Now.ToString("yyyyMMddHHmmss"));
            stringsList.Add("version", "1.0");
            String encBody = XingYiFuPublicParameters(stringsList, access_token);
            stringsList.Add("enc_body", encBody);
            String postData = JsonHelper.ToJson(stringsList);
            if (postData != null && postData.Length > 0)
            {
                String response = "";
                //提交商户订单至第三方
                try
                {
                    string decodeUrl = string.Format(@"向第三方提交的URL:{0}, 请求参数:{1}", URL, postData);
                    LogHelper.WriteDebugLog(typeof(XingYiFuPaymentAPI), decodeUrl);
                    response = HttpHelper.PostDataGetHtml(URL, postData, true, null, 30);
                    decodeUrl = string.Format(@"第三方响应的URL:{0}, 请求参数:{1}, 响应参数:{2}", URL, postData, response);
                    LogHelper.WriteDebugLog(typeof(XingYiFuPaymentAPI), decodeUrl);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(XingYiFuPaymentAPI), "请求异常:" + ex.Message, ex);
                }

                try
                {
                    if (response != null && response.Length > 0)
                    {
                        payRefundQueryInfo = JsonHelper.FromJson<XYFPayRefundQueryInfo>(response);
                    }
                    // When response is empty, the returned msg is the empty string, so an empty
                    // code together with an empty msg signals that no reply was received.
                    if (payRefundQueryInfo == null)
                    {
                        payRefundQueryInfo = new XYFPayRefundQueryInfo();
                        payRefundQueryInfo.code = "";
                        payRefundQueryInfo.msg = response;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(XingYiFuPaymentAPI), "请求异常:" + ex.Message, ex);
                }
            }
            return payRefundQueryInfo;
        }
        #endregion
        #region 新结算签名算法

        /// <summary>
        /// The publicKey argument receives the caller's access_token. The output is the Base64 RSA
        /// ciphertext of the SHA-256 hex digest of the sorted parameter string.
        /// </summary>
        private static string XingYiFuPublicParameters(Dictionary<string, string> dictionary, string publicKey)
        {
            // Order matters: first the canonical string, then the hash, and only the hex text of
            // the hash is encrypted.
            string strEncBase64 = SHA256Encrypt(getParamSrc(dictionary));
            return EncryptByPublicKey(publicKey, strEncBase64, "UTF-8");
        }

        public static string getParamSrc(Dictionary<string, string> dic)
        {
            // Keys are sorted by ordinal code point, so "_" (0x5F) sorts before lowercase letters.
            // For example, {version:"1.0", auth_no:"A", merchant_no:"M1"} gives
            // auth_no=A&merchant_no=M1&version=1.0. A null value is written as key=null via JSON
            // serialization, and values are not URL-encoded.
            var paramList = dic.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => (p.Value != null) ? p.Key + "=" + p.Value : p.Key + "=" + Newtonsoft.Json.JsonConvert.SerializeObject(p.Value));
            return String.Join("&", paramList);
        }

        /// <summary>
        /// SHA256
        /// </summary>
        /// <returns></returns>
        public static string SHA256Encrypt(string data)
        {
            // The input is hashed as UTF-8, so Chinese values such as goods_notes contribute their
            // multi-byte encodings.
            byte[] strRes = System.Text.Encoding.UTF8.GetBytes(data);
            HashAlgorithm iSHA = SHA256.Create();
            byte[] hashBytes = iSHA.ComputeHash(strRes);
            string enText = "";
            for (int i = 0; i < hashBytes.Length; i++)
            {
                // Convert.ToString with base 16 drops leading zeros, so the pad restores two
                // digits per byte. For example, byte 0x0A gives "a", which is padded to "0a".
                enText += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
            }
            // The 32-byte hash already yields 64 lowercase hex characters, so the pad to 32 and
            // ToLower leave it unchanged.
            return enText.PadLeft(32, '0').ToLower();
        }


        /// <summary>
        /// 公钥加密
        /// </summary>
        /// <param name="publicKey"></param>
        /// <param name="enptStr"></param>
        /// <returns></returns>
        public static string EncryptByPublicKey(string publicKey, string enptStr, string encoding = "UTF-8")
        {
            // The key is trimmed so surrounding whitespace does not break Base64 decoding, then
            // converted to the XML form that RSACryptoServiceProvider reads.
            var m_pKey = RSAPublicKeyJava2DotNet(publicKey.Trim());
            using (var rsaProvider = new RSACryptoServiceProvider())
            {
                rsaProvider.FromXmlString(m_pKey);
                // false selects PKCS#1 v1.5 padding. Its random padding makes the ciphertext
                // differ on every call for the same digest. The 64-byte digest fits within the
                // modulus size minus 11 bytes, which is 117 bytes for a 1024-bit key.
                return Convert.ToBase64String(rsaProvider.Encrypt(Encoding.GetEncoding(encoding).GetBytes(enptStr), false));
            }
        }

        /// <summary>
        /// RSA格式转换
        /// </summary>
        /// <param name="publicKey"></param>
        /// <returns></returns>
        private static string RSAPublicKeyJava2DotNet(string publicKey)
        {
            // Expects Base64 of a DER SubjectPublicKeyInfo, the encoding Java produces for public
            // keys. The cast throws if the key is not RSA, and bad Base64 throws FormatException.
            Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters key = (Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters)Org.BouncyCastle.Security.PublicKeyFactory.CreateKey(Convert.FromBase64String(publicKey));

            // ToByteArrayUnsigned drops BigInteger's leading sign byte, giving the unsigned
            // big-endian values that the RSAKeyValue XML expects.
            return string.Format("<RSAKeyValue><Modulus>{0}</Modulus><Exponent>{1}</Exponent></RSAKeyValue>", Convert.ToBase64String(key.Modulus.ToByteArrayUnsigned()), Convert.ToBase64String(key.Exponent.ToByteArrayUnsigned()));

        }

        /// <summary>
        /// The body is Base64-encoded first, and those ASCII bytes, not the raw UTF-8 body, are
        /// passed to RSAUtil.RSAEncrypt. The result is Base64-encoded again.
        /// </summary>
        public static string encryptBody(string body ,string publicKey)
        {

            string sign = "";
            try
            {
                String str = Convert.ToBase64String(Encoding.GetEncoding("UTF-8").GetBytes(body));
                sign = Convert.ToBase64String(global::BelleRa.Model.SuiXingFu.RSAUtil.RSAEncrypt(Encoding.GetEncoding("UTF-8").GetBytes(str), publicKey));
            }
            catch (Exception e)
            {
                // Any failure propagates to the caller. sign is only returned when both encoding
                // steps succeed.
                throw e;
            }
            return sign;
        }


        /// <summary>
        /// Encrypts a string with single DES in ECB mode and returns lowercase hex of the
        /// ciphertext.
        /// </summary>
        public static String DesEncrypt(string strEncryptString, String key)
        {
            System.Text.StringBuilder result = new System.Text.StringBuilder();
            // Only the first eight characters of key are used. A key shorter than eight characters
            // makes Substring throw. Non-ASCII characters encode to more than eight bytes, which
            // the DES Key setter rejects.
            byte[] rgbKey = System.Text.Encoding.UTF8.GetBytes(key.Substring(0, 8));
            // Despite its name, this array holds the plaintext. ECB mode uses no IV.
            byte[] rgbIV = System.Text.Encoding.UTF8.GetBytes(strEncryptString);
            
            DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
            dCSP.Mode = CipherMode.ECB;
            // PKCS7 always pads to the next 8-byte block, adding a whole block when the input is
            // already aligned. A 5-byte input gives 8 bytes of ciphertext, and an 8-byte input
            // gives 16.
            dCSP.Padding = PaddingMode.PKCS7;

            dCSP.Key = rgbKey;
            System.IO.MemoryStream mStream = new System.IO.MemoryStream();
            CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(), CryptoStreamMode.Write);
            cStream.Write(rgbIV, 0, rgbIV.Length);
            // FlushFinalBlock writes the padded last block. Without it, the final partial block
            // would be missing from mStream.
            cStream.FlushFinalBlock();
            foreach (byte b in mStream.ToArray())
            {
                // Each byte becomes two hex digits, so 16 ciphertext bytes yield a 32-character
                // string.
                result.AppendFormat("{0:X2}", b);
            }
            return result.ToString().ToLower();
        }
        #endregion
    }
}
