/*
 * Queries a remote endpoint for the latest client version and turns its JSON reply into a
 * ServerVersionModel. GetSoftVersionOline reads the local client identity from VersionHelper, adds
 * machine details from Computer, encodes them as a form body and posts it through postDataGetHtml.
 * The private request helpers report failures as strings containing "Network error" instead of
 * throwing, and the caller checks for that text before parsing. Two GET helpers return a response
 * body as text or save it to a file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using EvlaVan.Model;
using Newtonsoft.Json.Linq;
using QuaviNex.Common;

namespace EvlaVan.Common
{
    public class HttpHelper
    {
        //获取版本信息
        private static string ZENRAREN_HTTP_API_PROTOCOL = "https";
        /// <summary>
        /// The parts are joined as protocol, "://", then address, path and method with no
        /// separator, so the trailing slashes in the address and path are what separate the
        /// segments.
        /// </summary>
        private static string ZENRAREN_HTTP_API_ADDRESS = "updates.example/";
        private static string ZENRAREN_HTTP_API_PATH = "client/";
        private static string ZENRAREN_HTTP_API_MOTHED = "getSoftVersion.do";
        
        /// <summary>
        /// 获取软件最新版本
        /// </summary>
        /// <returns></returns>
        public static ServerVersionModel GetSoftVersionOline()
        {
            ServerVersionModel versioninfo = null;
            string url = string.Format("{0}://{1}{2}{3}", ZENRAREN_HTTP_API_PROTOCOL, ZENRAREN_HTTP_API_ADDRESS,ZENRAREN_HTTP_API_PATH, ZENRAREN_HTTP_API_MOTHED);

            Dictionary<string, string> dictHeader = new Dictionary<string, string>();
            ClientVersionModel localModel = VersionHelper.GetClientVersionModel();
            // The first three values come from the version.ini fields read by
            // VersionHelper.GetClientVersionModel; the rest describe this machine.
            dictHeader.Add("dogid", localModel.dogid);
            dictHeader.Add("verid", localModel.verid);
            dictHeader.Add("versioninfo", localModel.ver);
            dictHeader.Add("mac", Computer.MacAddress);
            dictHeader.Add("ipaddress", Computer.IpAddress);
            dictHeader.Add("pcname", Computer.ComputerName);
            StringBuilder postData = new StringBuilder();
            String finishData = "";
            foreach (KeyValuePair<String, String> kvp in dictHeader)
            {
                // Dictionary keys are unique, so only the final pair lacks a trailing "&": pairs
                // a=1, b=2, c=3 become "a=1&b=2&c=3".
                if (kvp.Key != dictHeader.LastOrDefault().Key)
                {
                    postData.Append( kvp.Key + "=" + kvp.Value + "&");
                }
                else
                {
                    postData.Append(kvp.Key + "=" + kvp.Value);
                }
            }
            finishData = postData.ToString();
            // The pairs travel in the form body; no header dictionary is passed, so nothing is
            // added to the request headers.
            string val = postDataGetHtml(url,  finishData,false);
            if (val != null && val.Length > 0)
            {
                // Matching in lower case catches both error prefixes the helper can return, the
                // plain one and the one preceded by Chinese text.
                if (val.ToLower().Contains("network error"))
                {
                    return null;
                }
                JObject jsondata = (JObject)JsonConvert.DeserializeObject(val);
                // Only an errcode of "0" counts as success; any other code or a missing errcode
                // leaves the result null.
                if (jsondata != null && jsondata["errcode"] != null && jsondata["errcode"].ToString() == "0")
                {
                    // The payload is the "result" member, turned back into text and then read as a
                    // ServerVersionModel.
                    versioninfo = JsonConvert.DeserializeObject<ServerVersionModel>(jsondata["result"].ToString());
                }
            }
            return versioninfo;
        }
        
        /// <summary>
        /// POST返回字符串
        /// </summary>
        /// <param name="url"></param>
        /// <param name="postData"></param>
        /// <param name="isJson">是否通过JSON发送请求</param>
        /// <param name="dictHeader">请求header</param>
        /// <returns>成功则返回字符串，错误则返回错误信息</returns>
        private static string postDataGetHtml(string url, string postData, bool isJson, Dictionary<string, string> dictHeader = null)
        {            
            try
            {
                byte[] postBytes = null;
                if (postData != null)
                {
                    postBytes = Encoding.UTF8.GetBytes(postData);
                }

                HttpWebRequest httpWebRequest = WebRequest.Create(new Uri(url)) as HttpWebRequest;
                if (httpWebRequest == null)
                {
                    // Error text begins with "Network error:" so callers can detect failure by
                    // content rather than by exception.
                    return "Network error:" + new ArgumentNullException("httpWebRequest").Message;
                }
                httpWebRequest.Method = "POST";
                httpWebRequest.KeepAlive = true;
                if (isJson)
                {
                    httpWebRequest.ContentType = "application/json";
                }
                else
                {
                    httpWebRequest.ContentType = "application/x-www-form-urlencoded";
                }
                if (dictHeader != null && dictHeader.Count > 0)
                {
                    foreach (string key in dictHeader.Keys)
                    {
                        httpWebRequest.Headers.Add(key, dictHeader[key]);
                    }
                }
                if (postBytes != null && postBytes.Length != 0)
                    httpWebRequest.ContentLength = postBytes.Length;
                httpWebRequest.AllowAutoRedirect = true;

                // The body has to be written and the stream closed before GetResponse, which sends
                // the request and waits for the reply.
                Stream newStream = httpWebRequest.GetRequestStream();
                newStream.Write(postBytes, 0, postBytes.Length);
                newStream.Close();

                HttpWebResponse httpWebResponse = httpWebRequest.GetResponse() as HttpWebResponse;
                if (httpWebResponse == null)
                {
                    return "Network error:" + new ArgumentNullException("HttpWebResponse").Message;
                }

                // The reply is decoded as UTF-8 whatever charset the server declares.
                StreamReader sr = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.UTF8);
            
                return sr.ReadToEnd();
            }
            catch (Exception err)
            {
                // Any exception, including an error status that GetResponse raises as a
                // WebException, becomes error text with the Chinese label and "Network error".
                return "网络错误(Network error)：" + err.Message;
            }
        }

        private static string getDataGetHtml(string url, Dictionary<string, string> dictHeader = null)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.ContentType = "application/x-www-form-urlencoded";
                request.Method = "GET";
                request.AllowWriteStreamBuffering = false;
                // The timeout is 300000 ms, five minutes, and turning off Expect100Continue sends
                // the request without first waiting for a 100 Continue reply.
                request.Timeout = 300000;
                request.ServicePoint.Expect100Continue = false;

                if (dictHeader != null && dictHeader.Count > 0)
                {
                    foreach (string key in dictHeader.Keys)
                    {
                        request.Headers.Add(key, dictHeader[key]);
                    }
                }

                //请求返回
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream webStream = response.GetResponseStream();
                if (webStream == null)
                {
                    // Uses the same prefix as the POST helper, so a lower-case "network error"
                    // check also recognises this result.
                    return "网络错误(Network error)：" + new ArgumentNullException("webStream")?.ToString();
                }
                StreamReader responseReader = new StreamReader(webStream, Encoding.UTF8);
                string data = responseReader.ReadToEnd();
                response.Close();
                responseReader.Close();
                return data;
            }
            catch (Exception err)
            {
                return "网络错误(Network error)：" + err.Message;
            }
        }

        private static bool getDataGetHtml(string url, string filePath, ref string mg)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.ContentType = "application/x-www-form-urlencoded";
                request.Method = "GET";
                request.AllowWriteStreamBuffering = false;
                request.Timeout = 300000;
                request.ServicePoint.Expect100Continue = false;

                //请求返回
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream webStream = response.GetResponseStream();
                if (webStream == null)
                    return false;

                // The body is decoded as UTF-8 and later written to the file as UTF-8 bytes, so
                // the file holds the re-encoded text; FileMode.Create replaces any existing file
                // at filePath.
                StreamReader responseReader = new StreamReader(webStream, Encoding.UTF8);
                string data = responseReader.ReadToEnd();
                // mg receives the body before any check, so the caller sees it even when the
                // method returns false because the body contains "null" in any letter case, as
                // {"data":null} does, in which case no file is written.
                mg = data;
                response.Close();
                responseReader.Close();

                //判断字符串是否为空
                if (data.ToUpper().IndexOf("NULL") > -1)
                    return false;
                //创建文件
                FileStream FileStreamObj = new FileStream(filePath, System.IO.FileMode.Create);
                //把 String 转换到 Byte 
                byte[] postBytes = Encoding.UTF8.GetBytes(data);
                //开始写入
                FileStreamObj.Write(postBytes, 0, postBytes.Length);
                FileStreamObj.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
