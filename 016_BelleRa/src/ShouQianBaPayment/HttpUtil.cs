/*
 * Sends a text body as an HTTP request with an Authorization header and returns the whole response
 * as a string. The one static method follows a fixed order: it encodes the body, sets the request
 * headers, writes and closes the request stream, and only then reads the response.
 */
using System;
using Newtonsoft.Json;
using System.Web;
using System.Data;
using System.Text;
using System.Net;
using System.Security.Cryptography;
using System.IO;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using System.Runtime.CompilerServices;
using Path = System.IO.Path;

namespace BelleRa.ShouQianBaPayment
{
    /// <summary>
    /// POST请求
    /// </summary>
    class HttpUtil
    {
        /// <summary>
        /// 请求指定的URL,获取响应报文
        /// </summary>
        /// <param name="url"></param>
        /// <param name="body"></param>
        /// <param name="sign"></param>
        /// <param name="vendor_sn"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string httpPost(string url, string body, string sign, string vendor_sn)
        {
            // Every exception, including network faults and HTTP error statuses, is caught, logged
            // and rethrown, so callers never mistake failure text for a response.
            try
            {
                HttpWebRequest httpWebRequest = null;
                // The body is encoded once so one byte array both sets ContentLength and is
                // written; "abc" gives 3 bytes, but each non-ASCII character adds two or more.
                byte[] bytes = new UTF8Encoding().GetBytes(body);
                if (url.StartsWith(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(3706), StringComparison.OrdinalIgnoreCase) == true)
                {
                    httpWebRequest = (WebRequest.Create(url) as HttpWebRequest);
                }
                else
                {
                    httpWebRequest = (WebRequest.Create(url) as HttpWebRequest);
                }


                httpWebRequest.Method = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(14596);
                httpWebRequest.ContentType = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(33222);
                // The header value is vendor_sn, then a looked-up separator, then sign, joined in
                // that order.
                httpWebRequest.Headers.Add(HttpRequestHeader.Authorization, vendor_sn + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(33258) + sign);
                // ContentLength must be set before GetRequestStream, because the headers can no
                // longer change once the stream is open.
                httpWebRequest.ContentLength = bytes.Length;
                Stream requestStream = httpWebRequest.GetRequestStream();
                requestStream.Write(bytes, 0, bytes.Length);
                requestStream.Close();
                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                // The response is decoded with a fixed, looked-up encoding, not one read from the
                // response headers.
                Encoding encoding = Encoding.GetEncoding(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(15280));
                return new StreamReader(httpWebResponse.GetResponseStream(), encoding).ReadToEnd();
            }
            catch (Exception ex)
            {
                Console.WriteLine(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(33264), ex.Message, ex);
                throw;
            }
        }
    }

   
}
