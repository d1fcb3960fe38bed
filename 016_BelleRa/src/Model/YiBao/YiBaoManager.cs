/*
 * Builds the signing inputs for YiBao requests: UTC timestamps, an RSA-SHA256 signature over a
 * string, a canonical query string, a canonical header block and an auth prefix. getHeadersToSign
 * picks the headers, getCanonicalHeaders turns them into sorted lines, and both it and the header
 * path run values through normalize and UrlEncode. Format strings, separators and excluded names
 * come from CodeAppendDataUtils.TransformMontageTrueProcess lookups. The methods are static and
 * share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Security;
using System.Security.Cryptography;

namespace BelleRa.Model.YiBao
{
    public class YiBaoManager
    {

        /// <summary>
        /// 格式化时间
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static String FormatAlternateIso8601Date(DateTime date) {

            // The time is converted to UTC before formatting, so local and UTC inputs for the same
            // instant give the same text.
            return date.ToUniversalTime().ToString(CodeAppendDataUtils.TransformMontageTrueProcess(2280));

        }


        /// <summary>
        /// 加密算法
        /// </summary>
        /// <param name="content"></param>
        /// <param name="privateKeyString"></param>
        /// <param name="input_charset"></param>
        /// <returns></returns>
        public static String sign(String content, String privateKeyString, String input_charset) {

            // The key must be Base64 of a DER-encoded private key that PrivateKeyFactory can
            // parse; bad Base64 throws FormatException.
            AsymmetricKeyParameter privateKey = PrivateKeyFactory.CreateKey(Convert.FromBase64String(privateKeyString));

            // RsaDigestSigner hashes with SHA-256 and then signs with RSA, so the result is a
            // Base64 PKCS#1 v1.5 signature.
            RsaDigestSigner signer = new RsaDigestSigner(new Sha256Digest());
            signer.Init(true, privateKey);
            // The content is always encoded as UTF-8, whatever input_charset holds.
            byte[] messageBytes = Encoding.UTF8.GetBytes(content);
         
            signer.BlockUpdate(messageBytes, 0, messageBytes.Length);
            return Convert.ToBase64String(signer.GenerateSignature());

        }

        /// <summary>
        /// query参数签名
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static  String getCanonicalQueryString(Dictionary<string, string> parameters) {
            if (parameters == null || parameters.Count == 0) {
                return string.Empty;
            }

            // Each pair is escaped and joined into a single key-separator-value string, and the
            // joined strings are then sorted ordinally. A null value counts as empty, so a
            // parameter with a null value still appears with an empty value after the separator.
            return string.Join(CodeAppendDataUtils.TransformMontageTrueProcess(520), parameters.Select(p => Uri.EscapeDataString(p.Key) + CodeAppendDataUtils.TransformMontageTrueProcess(526) + Uri.EscapeDataString(p.Value ?? "")).OrderBy(s => s, StringComparer.Ordinal));
        }



        public static String getCanonicalHeaders(SortedDictionary<string, string> headers) {
            if (headers == null)
            {
                return ("");
            }
            List<string> headerStrings = new List<string>();
            foreach (string header in headers.Keys)
            {
                string value = headers[header];
                if (header == null)
                {
                    continue;
                }
                if (value == null)
                {
                    value = "";
                }

                // Keys are trimmed and lowercased before encoding, so "Content-Type" and
                // "content-type" produce the same line.
                string key = normalize(header.Trim().ToLower());
                value = normalize(value.Trim());
                headerStrings.Add(key + ":" + value);
            }
            // The lines are sorted again after lowercasing and encoding, because the order of the
            // SortedDictionary keys can differ from ordinal order of the final lines.
            headerStrings.Sort(delegate (String a, String b) {
                return String.CompareOrdinal(a, b);
            });
            String headerString = "";

            foreach (Object header in headerStrings)
            {
                // The first line is added without a separator and each later line gets a leading
                // "\n", so there is no trailing newline. For example, two lines "a:1" and "b:2"
                // give "a:1\nb:2".
                if (headerString == "") headerString = headerString ?? "";
                else
                    headerString += "\n";

                headerString += (String)header;
            }
            return (headerString);
        }

        public static SortedDictionary<string, string> getHeadersToSign(
            Dictionary<string, string> headers, List<string> headersToSign)
        {

            SortedDictionary<string, string> headersToSign2 = new SortedDictionary<string, string>();

            if (headersToSign != null)
            {
                List<string> tempheadersToSign = new List<string>();

                foreach (Object h in headersToSign)
                {
                    // The caller's names are lowercased so that comparing them with lowercased
                    // header keys ignores case.
                    tempheadersToSign.Add(h.ToString().ToLower());
                }
                headersToSign = tempheadersToSign;
            }

            foreach (KeyValuePair<string, string> entry in headers)
            {
                if (entry.Value == null)
                {
                    continue;
                }
                // With no list, the default rule applies. With a list, a header is kept only if
                // its lowercased key is in the list and is not the excluded name. Headers with
                // null values are always skipped.
                if ((headersToSign == null && isDefaultHeaderToSign(entry.Key)) ||
                    (headersToSign != null && headersToSign.Contains(entry.Key.ToString().ToLower()) &&
                    entry.Key.ToString().ToLower() != CodeAppendDataUtils.TransformMontageTrueProcess(534)))
                {
                    headersToSign2.Add(entry.Key, entry.Value);
                }
            }
            return (headersToSign2);

        }

        private static Boolean isDefaultHeaderToSign(String header)
        {
            header = header.Trim().ToLower();

            List<String> defaultHeadersToSign = new List<String> { "host", "content-length", "content-type" };
            // A header qualifies if it starts with the looked-up prefix or is one of the three
            // fixed names.
            return header.StartsWith(CodeAppendDataUtils.TransformMontageTrueProcess(554)) || defaultHeadersToSign.Contains(header);

        }
     
        public static String normalize(String value) {
            // Normalizing always requests uppercase escapes.
            return UrlEncode(value, Encoding.GetEncoding(CodeAppendDataUtils.TransformMontageTrueProcess(522)), true);
        }



        /// <summary>
        /// Encode a URL to conform to RFC 1738.
        /// </summary>
        public static String UrlEncode(String strSrc, Encoding encoding, bool bToUpper) {


            StringBuilder rltResult = new StringBuilder();

            for (int i = 0; i < strSrc.Length; i++) {

                string tmpStr = strSrc[i].ToString();
                // Each character is escaped on its own. A character that comes back unchanged is
                // copied as is; otherwise its escape is used, uppercased when bToUpper is set.
                string tmpEncodedEle = Uri.EscapeDataString(tmpStr);

                if (tmpStr == tmpEncodedEle) {
                    rltResult.Append(tmpStr);
                }
                else if (bToUpper) {
                    rltResult.Append(tmpEncodedEle.ToUpper());
                }
                else {
                    rltResult.Append(tmpEncodedEle);
                }
            }
            if (bToUpper) {
                // In uppercase mode three looked-up replacements are applied; otherwise only the
                // last two are.
                return rltResult.ToString().Replace(CodeAppendDataUtils.TransformMontageTrueProcess(548), CodeAppendDataUtils.TransformMontageTrueProcess(540))
                    .Replace(CodeAppendDataUtils.TransformMontageTrueProcess(546), CodeAppendDataUtils.TransformMontageTrueProcess(544))
                    .Replace(CodeAppendDataUtils.TransformMontageTrueProcess(524), CodeAppendDataUtils.TransformMontageTrueProcess(536));
            }
            else {

                return rltResult.ToString().Replace(CodeAppendDataUtils.TransformMontageTrueProcess(546), CodeAppendDataUtils.TransformMontageTrueProcess(544))
                    .Replace(CodeAppendDataUtils.TransformMontageTrueProcess(524), CodeAppendDataUtils.TransformMontageTrueProcess(536));



            }

        }


        /// <summary>
        /// Standard授权方式
        /// </summary>
        /// <returns></returns>
        public static String getAuthString(string appKey, string timestamp) {

            String SCHEME = CodeAppendDataUtils.TransformMontageTrueProcess(482);

            String VERSION = CodeAppendDataUtils.TransformMontageTrueProcess(334);

            // The format arguments are, in order, the scheme, appKey, timestamp and version.
            return String.Format(CodeAppendDataUtils.TransformMontageTrueProcess(530), SCHEME, appKey, timestamp, VERSION);

        }


        //Timestamp
        public static String GetTimeStamp(DateTime time, int length = 13) {
            // This keeps the leading digits of the millisecond count. The default of 13 keeps them
            // all, and 10 drops the last three, which gives seconds. A length larger than the
            // digit count throws ArgumentOutOfRangeException.
            return ConvertDateTimeToInt(time).ToString().Substring(0, length);
        }

        public static long ConvertDateTimeToInt(System.DateTime time) {
            System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));
            // The epoch is taken in local time, so a local time gives milliseconds since the Unix
            // epoch. There are 10,000 ticks per millisecond.
            return (time.Ticks - startTime.Ticks) / 10000;
        }
    }

}
