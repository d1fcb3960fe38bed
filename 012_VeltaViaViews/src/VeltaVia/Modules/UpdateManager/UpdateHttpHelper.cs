/*
 * Asks a version service over HTTP for the newest client version. GetSoftVersionOnline reads the
 * local version through VersionHelper and station details from PublicVariables, posts them as a
 * form body to a URL built from the static fields, and turns a successful JSON reply into a
 * ServerVersionModel. The private HTTP helpers catch their exceptions and return error text
 * beginning with "newErr" instead of throwing, so a caller must test that prefix before using a
 * reply. DownFile instead reports failure as false and hands the raw reply back through its ref
 * argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Threading;
using ElmeVia.Models.Model;
using Newtonsoft.Json;
using VeltaVia.Models.Model;
using VeltaVia.Modules.StaticVariables;
using System.Runtime.CompilerServices;

namespace VeltaVia.Modules.UpdateManager
{
    public class UpdateHttpHelper
    {
        /// <summary>
        /// These four values are set once by the static constructor and only read afterwards, to
        /// build the request URL in GetSoftVersionOnline.
        /// </summary>
        private static string serverUrl;
        private static string urlSegment1;
        private static string urlSegment2;
        private static string urlSegment3;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static UpdateHttpHelper()
        {
            serverUrl = "http://update.example";
            urlSegment1 = "URL_SEGMENT_1";
            urlSegment2 = "URL_SEGMENT_2";
            urlSegment3 = "URL_SEGMENT_3";
        }

        /// <summary>
        /// 从接口获取软件版本信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ServerVersionModel GetSoftVersionOnline()
        {
            ServerVersionModel svModel = null;
            // Each segment fills one path slot, giving
            // {server}/mcenter/Version/{seg1}/{seg2}/{seg3}.
            string url = string.Format("{0}/mcenter/Version/{1}/{2}/{3}", serverUrl, urlSegment1, urlSegment2, urlSegment3);

            // The keys are distinct literals, so none of the Add calls can throw on a duplicate; a
            // null value still adds and later prints as an empty string, as in "dogid=".
            Dictionary<string, string> items = new Dictionary<string, string>();
            ClientVersionModel clientVersion = VersionHelper.GetClientVersionModel();
            items.Add("dogid", clientVersion.dogid);
            items.Add("verid", clientVersion.verid);
            items.Add("ver", clientVersion.ver);
            items.Add("mac", PublicVariables.CurrentClientStation.ClientMAC);
            items.Add("ip", PublicVariables.CurrentClientStation.IpAddress);
            items.Add("machinename", PublicVariables.CurrentClientStation.MachineName);

            StringBuilder sb = new StringBuilder();
            foreach (var item in items)
            {
                // Keys are unique, so only the final pair matches the last key and goes without a
                // trailing '&', giving dogid=a&verid=b&...&machinename=f. LastOrDefault walks the
                // dictionary again on every pass.
                if (item.Key != items.LastOrDefault().Key)
                {
                    sb.Append(item.Key + "=" + item.Value + "&");
                }
                else
                {
                    sb.Append(item.Key + "=" + item.Value);
                }
            }
            string strRefRequestData = sb.ToString();

            // Passing false for ishttps makes the body go out as
            // application/x-www-form-urlencoded, which matches the key=value&... string built
            // above.
            string result = HttpPostRequest(url, strRefRequestData, false, null);
            // A failed request returns text starting with "newErr" rather than null; that text
            // yields null here and never reaches the JSON parse below.
            if (result != null && result.Length > 0)
            {
                // A server error page containing "bad request" in any letter case is also turned
                // into null, the same as a transport failure.
                if (result.StartsWith("newErr") || result.ToLower().Contains("bad request"))
                {
                    return null;
                }

                // The direct cast throws if the reply is not a JSON object; this method does not
                // catch it.
                Newtonsoft.Json.Linq.JObject reJson = (Newtonsoft.Json.Linq.JObject)JsonConvert.DeserializeObject(result);
                // Only a reply whose "success" is the JSON true value (ToString gives "True")
                // yields a model; any other reply returns null.
                if (reJson != null && reJson["success"] != null && string.Equals(reJson["success"].ToString(), "true", StringComparison.OrdinalIgnoreCase))
                {
                    // The version data sits under "retData", which is re-serialized to text and
                    // parsed a second time into the model type.
                    svModel = JsonConvert.DeserializeObject<ServerVersionModel>(reJson["retData"].ToString());
                }
            }
            return svModel;
        }


        /// <summary>
        /// http远程请求方法
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string HttpPostRequest(string URI, string RequestData, bool ishttps, Dictionary<string, string> headeritems = null)
        {
            // Every exception, including a WebException for an HTTP error status, is turned into a
            // "newErr" string, so this method never throws to its caller.
            try
            {
                byte[] buffer = null;
                if (RequestData != null)
                {
                    buffer = Encoding.UTF8.GetBytes(RequestData);
                }
                Uri targetUri = new Uri(URI);
                HttpWebRequest webRequest = WebRequest.Create(targetUri) as HttpWebRequest;
                if (webRequest == null)
                {
                    return "newErr" + new ArgumentNullException("webRequest").Message;
                }
                webRequest.Method = "POST";
                webRequest.KeepAlive = true;
                // The flag only picks the content type, JSON when true and form-encoded when
                // false; the scheme still comes from URI.
                if (ishttps)
                {
                    webRequest.ContentType = "application/json";
                }
                else
                {
                    webRequest.ContentType = "application/x-www-form-urlencoded";
                }
                if (headeritems != null && headeritems.Count > 0)
                {
                    foreach (string key in headeritems.Keys)
                    {
                        webRequest.Headers.Add(key, headeritems[key]);
                    }
                }

                // ContentLength is declared only for a non-empty body.
                if (buffer != null && buffer.Length > 0)
                {
                    webRequest.ContentLength = buffer.Length;
                }
                webRequest.AllowAutoRedirect = true;
                var stream = webRequest.GetRequestStream();
                stream.Write(buffer, 0, buffer.Length);
                stream.Close();
                var webResponse = webRequest.GetResponse() as HttpWebResponse;
                if (webResponse == null)
                {
                    return "newErr" + new ArgumentNullException("webResponse").Message;
                }
                // The reply is decoded as UTF-8 whatever charset the server declares.
                var responseStream = webResponse.GetResponseStream();
                StreamReader readStream = new StreamReader(responseStream, Encoding.UTF8);
                string res = readStream.ReadToEnd();
                return res;//返回读取到的字符串
            }
            catch (Exception ex)
            {
                return "newErr" + ex.Message;
            }

        }


        /// <summary>
        /// Sends a GET with buffering off, a 300000 ms (five minute) timeout and no Expect:
        /// 100-continue handshake, and returns the body text or a "newErr"-prefixed message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetHttpRequest(string URI, Dictionary<string, string> headeritems = null)
        {
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(URI);
                webRequest.ContentType = "application/x-www-form-urlencoded";
                webRequest.Method = "GET";
                webRequest.AllowWriteStreamBuffering = false; 
                webRequest.Timeout = 300000;
                webRequest.ServicePoint.Expect100Continue = false;
                if (headeritems != null && headeritems.Count > 0)
                {
                    foreach (string key in headeritems.Keys)
                    {
                        webRequest.Headers.Add(key, headeritems[key]);
                    }
                }
                var webResponse = (HttpWebResponse)webRequest.GetResponse();
                Stream stream = webResponse.GetResponseStream();
                if (stream == null)
                {
                    // This path adds a newline and the exception's full ToString after the prefix,
                    // while the catch below appends only the message.
                    return "newErr\n" + new ArgumentNullException("stream")?.ToString();
                }
                StreamReader streamReader = new StreamReader(stream, Encoding.UTF8);
                string html = streamReader.ReadToEnd();
                webResponse.Close();
                streamReader.Close();
                return html;
            }
            catch (Exception ex)
            {
                return "newErr" + ex.Message;
            }
        }

        /// <summary>
        /// Fetches URI as text and saves it to filepath. On success and on a "GET ERR" reply, err
        /// receives the whole reply body; a null stream or any exception returns false and leaves
        /// err as it was.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool DownFile(string URI, string filepath, ref string err)
        {
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(URI);
                webRequest.ContentType = "application/x-www-form-urlencoded";
                webRequest.Method = "GET";
                webRequest.AllowWriteStreamBuffering = false;
                webRequest.Timeout = 300000;
                webRequest.ServicePoint.Expect100Continue = false;
                var webResponse = (HttpWebResponse)webRequest.GetResponse();
                Stream stream = webResponse.GetResponseStream();
                if (stream == null)
                {
                    return false;
                }
                StreamReader streamReader = new StreamReader(stream, Encoding.UTF8);
                string html = streamReader.ReadToEnd();
                err = html;
                webResponse.Close();
                streamReader.Close();
                // The test ignores case, so a body such as "get err: missing" gives "GET ERR"
                // after ToUpper and returns false without writing the file.
                if (html.ToUpper().IndexOf("GET ERR") > -1)
                {
                    return false;
                }

                // FileMode.Create overwrites an existing file. The bytes written are the decoded
                // text re-encoded as UTF-8, so the file holds the text form of the reply rather
                // than its raw bytes.
                FileStream fs = new FileStream(filepath, FileMode.Create);
                byte[] data = Encoding.UTF8.GetBytes(html);
                fs.Write(data, 0, data.Length);
                fs.Close();

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
