/*
 * Sends a form-encoded POST and returns the response body as a string. post builds the body from
 * the dictionary, encoding each value with FuYouPaymentAPI.UrlEncode in the charset named by
 * FuYouPaymentAPI.charset, then reads and URL-decodes the reply in that same charset. For https
 * URLs it first sets process-wide ServicePointManager settings, which stay in force for later
 * requests. Failures come back as a returned string, not an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;
using BelleRa.FuYouPayment;

namespace BelleRa.Model.FuYou
{
    class HttpUtils
    {
        public static string post(string url, Dictionary<string, string> map)
        {
            try
            {
                // 设置参数
                HttpWebRequest request = null;
                if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    request = WebRequest.Create(url) as HttpWebRequest;
                    request.ProtocolVersion = HttpVersion.Version10;
                }
                else
                {
                    request = WebRequest.Create(url) as HttpWebRequest;
                }

                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                // Timeout is in milliseconds, so 30000 allows 30 seconds.
                request.Timeout = 30000;

                Encoding myEncoding = Encoding.GetEncoding(FuYouPaymentAPI.charset);

                StringBuilder builder = new StringBuilder();
                int i = 0;
                // Keys are written as they are and only values are encoded; every pair after the
                // first gets a leading &, so {a:"1", b:"2"} becomes a=1&b=2, in the dictionary's
                // enumeration order.
                foreach (KeyValuePair<String, String> item in map)
                {
                    if (i > 0)
                        builder.AppendFormat("&{0}={1}", item.Key, FuYouPaymentAPI.UrlEncode(item.Value, Encoding.GetEncoding(FuYouPaymentAPI.charset)));
                    else
                        builder.AppendFormat("{0}={1}", item.Key, FuYouPaymentAPI.UrlEncode(item.Value, Encoding.GetEncoding(FuYouPaymentAPI.charset)));
                    i++;
                }
                byte[] data = myEncoding.GetBytes(builder.ToString());

                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }

                HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                StringBuilder sb = new StringBuilder("");
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream, Encoding.GetEncoding(FuYouPaymentAPI.charset));
                    sb.Append(reader.ReadToEnd());
                }
                // The reply is URL-decoded before returning, so callers receive plain text in the
                // request charset.
                return HttpUtility.UrlDecode(sb.ToString(), Encoding.GetEncoding(FuYouPaymentAPI.charset));
            }
            catch (Exception e)
            {
                Console.WriteLine("{0} Exception caught.", e.Message, e);
                // Callers see any failure as a string starting with error_msg= followed by the
                // exception message.
                return "error_msg=" + e.Message;
            }
        }

        /// <summary>
        /// Accepts the server certificate only when the platform's own checks report no errors.
        /// </summary>
        private static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None;
        }
    }
}
