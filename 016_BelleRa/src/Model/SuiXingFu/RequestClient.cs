using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace BelleRa.Model.SuiXingFu
{
    /// <summary>
    /// 支付接口的HTTP请求
    /// </summary>
    public static class RequestClient
    {
        /// <summary>
        /// 以JSON方式POST请求，返回应答文本
        /// </summary>
        public static string Post(string url, string postData, Dictionary<string, string> headers = null)
        {
            return Send(url, "POST", postData, "application/json;charset=utf-8", headers);
        }

        /// <summary>
        /// 易宝接口请求：POST时参数在表单中，GET时参数在地址中
        /// </summary>
        public static string YiBaoPost(string url, string method, string paramStr, Dictionary<string, string> headers)
        {
            if (method == "GET")
            {
                if (!string.IsNullOrEmpty(paramStr))
                {
                    url += "?" + paramStr;
                }
                return Send(url, method, null, null, headers);
            }
            return Send(url, method, paramStr, "application/x-www-form-urlencoded;charset=utf-8", headers);
        }

        /// <summary>
        /// 彩客多接口请求：参数以表单方式POST
        /// </summary>
        public static string CaiKeDuoPost(string url, string paramSrc)
        {
            return Send(url, "POST", paramSrc, "application/x-www-form-urlencoded;charset=utf-8", null);
        }

        private static string Send(string url, string method, string body, string contentType, Dictionary<string, string> headers)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.Timeout = 30000;
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> header in headers)
                {
                    request.Headers[header.Key] = header.Value;
                }
            }
            if (body != null)
            {
                byte[] data = Encoding.UTF8.GetBytes(body);
                request.ContentType = contentType;
                request.ContentLength = data.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
