using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using QuaviNex.Log;

namespace QuaviNex.Core
{
    /// <summary>
    /// Plain HTTP requests to the cloud APIs. The reply body comes back as text (UTF-8). When the
    /// request cannot be made or the server answers with an error status, the text returned
    /// starts with "Network error" followed by the reason.
    /// </summary>
    public static class HttpHelper
    {
        public const string NETWORK_ERROR = "Network error";

        /// <summary>
        /// POSTs postData to url, as application/json when isJson is true, otherwise as a form
        /// body (application/x-www-form-urlencoded). headers are added to the request as given.
        /// timeout is in seconds.
        /// </summary>
        public static string PostDataGetHtml(string url, string postData, bool isJson = true, Dictionary<string, string> headers = null, int timeout = 30)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = isJson ? "application/json;charset=utf-8" : "application/x-www-form-urlencoded;charset=utf-8";
                request.Timeout = timeout * 1000;
                AddHeaders(request, headers);
                byte[] body = Encoding.UTF8.GetBytes(postData ?? "");
                request.ContentLength = body.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
                return ReadResponse(request);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog(typeof(HttpHelper), "POST " + url + " failed", ex);
                return NETWORK_ERROR + ":" + ex.Message;
            }
        }

        /// <summary>
        /// GETs url with the given headers added to the request.
        /// </summary>
        public static string GetDataGetHtml(string url, Dictionary<string, string> headers = null)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "GET";
                AddHeaders(request, headers);
                return ReadResponse(request);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog(typeof(HttpHelper), "GET " + url + " failed", ex);
                return NETWORK_ERROR + ":" + ex.Message;
            }
        }

        private static void AddHeaders(HttpWebRequest request, Dictionary<string, string> headers)
        {
            if (headers == null)
            {
                return;
            }
            foreach (KeyValuePair<string, string> header in headers)
            {
                request.Headers[header.Key] = header.Value;
            }
        }

        private static string ReadResponse(HttpWebRequest request)
        {
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
