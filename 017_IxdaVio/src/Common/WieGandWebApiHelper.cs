/*
 * Sends a string as a UTF-8 JSON POST body to the given URL with a synchronous HttpWebRequest,
 * logs the request and the unescaped reply, and returns the raw response body, or an empty string
 * if any step throws.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using QuaviNex.Log;

namespace IxdaVio.Common
{
    public class WieGandWebApiHelper
    {
        public static string PushDateToWebApi(string url, string data, int TimeoutMs = 10 * 1000)
        {
            string result = "";
            LogHelper.WriteInfoLog(typeof(WieGandWebApiHelper), "请求数据:" + "\r" + data + "\r" + url);
            try
            {
                //转化
                string httpUrl = url;
                Encoding encoding = Encoding.UTF8;
                byte[] bytes = Encoding.UTF8.GetBytes(data);

                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(new Uri(httpUrl));
                req.SendChunked = false;
                req.KeepAlive = false;
                req.Timeout = TimeoutMs;
                req.Method = "POST";
                req.ContentType = "application/json; charset=utf-8";
                // Uses the UTF-8 byte count rather than the string length, since Chinese
                // characters take three bytes each and chunking is off.
                req.ContentLength = bytes.Length;

                using (Stream reqStream = req.GetRequestStream())
                {
                    reqStream.Write(bytes, 0, bytes.Length);
                    reqStream.Close();
                }

                string strValue = new StreamReader(req.GetResponse().GetResponseStream(), encoding).ReadToEnd();
                result = strValue;
                string jrl = Regex.Unescape(strValue);
                LogHelper.WriteInfoLog(typeof(WieGandWebApiHelper), "返回数据:" + jrl);
            }
            catch (Exception e)
            {

                // A timeout, or an HTTP error status raised by GetResponse as a WebException, ends
                // here and leaves the result empty.
                Console.WriteLine(e.ToString());
            }
            return result;
        }
    }
}
