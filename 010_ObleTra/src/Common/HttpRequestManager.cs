/*
 * Sends signed JSON requests to the reporting service and recovers from expired tokens and from
 * transient failures. Each POST helper merges the caller's JSON with operator fields, a
 * millisecond timestamp and a random string, signs the result with getSign, and sends it with
 * headers built from the stored token and the client version. When a reply carries v_status
 * "TokenInvalid", getToken fetches and stores a fresh token, and the same body is resent up to
 * three times with a rebuilt header. AutoPostDataGetHtml turns timeouts and HTTP 503 into JSON
 * status replies so that HttpPostAutoRequest can retry them. The static encryptKey is filled by
 * getToken and is later read by AESPWDEncrypt through decodeKey and decode.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using ObleTra.EvsaNo;
using Newtonsoft.Json;
using QuaviNex.Common;
using QuaviNex.Core;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;

namespace ObleTra.Common
{
    /// <summary>
    /// 上报http请求类
    /// </summary>
    public class HttpRequestManager
    {
        public static string encryptIv;
        /// <summary>
        /// Holds the v_key value from the last token reply, which begins with an encoded prefix
        /// that decodeKey strips. It stays empty until getToken succeeds with a reply that carries
        /// v_key.
        /// </summary>
        public static string encryptKey;

        #region post

        /// <summary>
        /// 上报请求方法-post接口
        /// </summary>
        /// <param name="param">入参值</param>
        /// <param name="apiString">接口地址</param>
        /// <returns></returns>
        public static string HttpPostRequest(HttpRequestParam param, string apiString)
        {
            // Fields supplied by the caller win, and only missing operator, time and random fields
            // are filled in, so the signature covers exactly what is sent.
            Dictionary<string, object> jsonDict = buildRequestParams(param.jsonParam, param.jlModel);
            // The signature is computed before v_signature is added, so it never covers itself.
            // getSign leaves out null and empty values.
            jsonDict.Add("v_signature", getSign(jsonDict));
            string json = JsonHelper.ToJson(jsonDict);
            // The body is serialized once and reused on every retry, so each retry resends the
            // original v_request_time and v_random_str and only the header changes.
            string result = HttpHelper.PostDataGetHtml(apiString, json, true, getHttpHeader(), 100);
            if (string.IsNullOrEmpty(result))
            {
                return result;
            }
            Dictionary<string, object> jsonResultObj = JsonHelper.FromJson<Dictionary<string, object>>(result);
            // Only the "TokenInvalid" status starts recovery. Any other reply, including text that
            // does not parse, is returned unchanged.
            if (jsonResultObj != null && jsonResultObj.Count > 0 && getDicValue(jsonResultObj, "v_status") == "TokenInvalid")
            {
                // If the token refresh fails, the call ends with an empty string instead of the
                // server's reply.
                if (!getToken())
                {
                    return "";
                }
                // A single refresh is followed by up to three resends. If all three still report
                // TokenInvalid or fail to parse, the last reply is returned as it is.
                int i = 0;
                while (i < 3)
                {
                    // getHttpHeader is called again so that the header carries the token that
                    // getToken just stored.
                    result = HttpHelper.PostDataGetHtml(apiString, json, true, getHttpHeader(), 100);
                    jsonResultObj = JsonHelper.FromJson<Dictionary<string, object>>(result);
                    if (jsonResultObj != null && jsonResultObj.Count > 0 && getDicValue(jsonResultObj, "v_status") != "TokenInvalid")
                    {
                        break;
                    }
                    i++;
                }
            }
            return result;
        }
        #endregion

        #region get

        /// <summary>
        /// get请求
        /// </summary>
        /// <param name="apiString"></param>
        /// <returns></returns>
        public static string HttpGetRequest(string apiString)
        {
            // Follows the same token recovery as HttpPostRequest, but a GET has no body or
            // signature, so only the header changes between attempts.
            string result = HttpHelper.GetDataGetHtml(apiString, getHttpHeader());
            if (string.IsNullOrEmpty(result))
            {
                return result;
            }
            Dictionary<string, object> jsonResultObj = JsonHelper.FromJson<Dictionary<string, object>>(result);
            if (jsonResultObj != null && jsonResultObj.Count > 0 && getDicValue(jsonResultObj, "v_status") == "TokenInvalid")
            {
                if (!getToken())
                {
                    return "";
                }
                int i = 0;
                while (i < 3)
                {
                    result = HttpHelper.GetDataGetHtml(apiString, getHttpHeader());
                    jsonResultObj = JsonHelper.FromJson<Dictionary<string, object>>(result);
                    if (jsonResultObj != null && jsonResultObj.Count > 0 && getDicValue(jsonResultObj, "v_status") != "TokenInvalid")
                    {
                        break;
                    }
                    i++;
                }
            }
            return result;
        }
        #endregion

        #region 上报请求方法-post接口
        /// <summary>
        /// 上报请求方法-post接口
        /// </summary>
        /// <param name="param">入参值</param>
        /// <param name="apiString">接口地址</param>
        /// <returns></returns>
        public static string HttpPostAutoRequest(HttpRequestParam param, string apiString)
        {
            Dictionary<string, object> jsonDict = buildRequestParams(param.jsonParam, param.jlModel);
            jsonDict.Add("v_signature", getSign(jsonDict));
            string json = JsonHelper.ToJson(jsonDict);
            // The first attempt goes through AutoPostDataGetHtml, which reports a timeout or HTTP
            // 503 as a JSON reply instead of an error string. This lets the status check below see
            // those cases.
            string result = AutoPostDataGetHtml(apiString, json, true, getHttpHeader());
            if (string.IsNullOrEmpty(result))
            {
                return result;
            }
            Dictionary<string, object> jsonResultObj = JsonHelper.FromJson<Dictionary<string, object>>(result);
            // A reply that does not parse into a non-empty dictionary is returned without any
            // retry.
            if (jsonResultObj == null || jsonResultObj.Count == 0)
            {
                return result;
            }
            string status = getDicValue(jsonResultObj, "v_status");
            if (status == "TokenInvalid")
            {
                if (!getToken())
                {
                    return "";
                }
                int i = 0;
                while (i < 3)
                {
                    // Token retries use HttpHelper.PostDataGetHtml with its 100 argument, not
                    // AutoPostDataGetHtml.
                    result = HttpHelper.PostDataGetHtml(apiString, json, true, getHttpHeader(), 100);
                    jsonResultObj = JsonHelper.FromJson<Dictionary<string, object>>(result);
                    if (jsonResultObj != null && jsonResultObj.Count > 0 && getDicValue(jsonResultObj, "v_status") != "TokenInvalid")
                    {
                        break;
                    }
                    i++;
                }
            }
            else if (status == "OverTimeTokenInvalid" || status == "SIGETimeLabel")
            {
                // Timeout (OverTimeTokenInvalid) and 503 (SIGETimeLabel) replies are resent up to
                // three times without a token refresh. The loop stops at the first reply that has
                // any other status, and a reply that fails to parse counts as one more failed
                // attempt.
                int i = 0;
                while (i < 3)
                {
                    result = AutoPostDataGetHtml(apiString, json, true, getHttpHeader());
                    jsonResultObj = JsonHelper.FromJson<Dictionary<string, object>>(result);
                    if (jsonResultObj != null && jsonResultObj.Count > 0)
                    {
                        string retryStatus = getDicValue(jsonResultObj, "v_status");
                        if (retryStatus != "OverTimeTokenInvalid" && retryStatus != "SIGETimeLabel")
                        {
                            break;
                        }
                    }
                    i++;
                }
            }
            return result;
        }
        #endregion

        #region AutoPostDataGetHtml
        /// <summary>
        /// Posts a body with HttpWebRequest and logs both the request and the reply. Failures come
        /// back as returned strings instead of exceptions: a timeout becomes a JSON reply with
        /// v_status OverTimeTokenInvalid, HTTP 503 becomes SIGETimeLabel, and name-resolution or
        /// other failures become "error:" followed by the message.
        /// </summary>
        public static string AutoPostDataGetHtml(string url, string postData, bool isJson, Dictionary<string, string> dictHeader = null)
        {
            string apikey = url.Substring(url.IndexOf("://") + 2);
            string infn = apikey.Substring(apikey.IndexOf("/") + 1);
            try
            {
                GC.Collect();
                LogHelper.WriteInfoLog(typeof(HttpRequestManager), "【接口名称】：" + infn + "【上报参数】" + postData);

                byte[] bytes = null;
                if (postData != null)
                {
                    // The bytes come from the body as it was passed in. The later "{}"
                    // substitution for empty JSON bodies does not change them.
                    bytes = Encoding.UTF8.GetBytes(postData);
                }
                Uri uri = new Uri(url);
                HttpWebRequest request = WebRequest.Create(uri) as HttpWebRequest;
                // ServerCertificateValidationCallback is process-wide, so setting it here affects
                // every later HTTPS call in the process, not only this request.
                if (url.ToLower().Contains("https://"))
                {
                    //验证服务器证书回调自动验证
                    ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
                    if (request == null)
                    {
                        string res1 = "error:" + new ArgumentNullException("request").Message;
                        LogHelper.WriteInfoLog(typeof(HttpRequestManager), "【接口请求结果】" + res1);
                        return res1;
                    }
                }

                // This is a 20 second timeout. When it expires, GetRequestStream or GetResponse
                // throws a WebException with Status Timeout, which the first catch below handles.
                request.Timeout = 20000;
                request.Method = "POST";
                request.KeepAlive = false;
                // Bodies longer than 5000 characters are sent as HTTP/1.0 requests.
                if (postData.Length > 5000)
                {
                    request.ProtocolVersion = HttpVersion.Version10;
                }
                // DefaultConnectionLimit is also process-wide and applies to service points
                // created after this point.
                ServicePointManager.DefaultConnectionLimit = 200;
                if (isJson)
                {
                    request.ContentType = "application/json;charset=utf-8";
                    if (string.IsNullOrEmpty(postData))
                    {
                        postData = "{}";
                    }
                }
                else
                {
                    request.ContentType = "text/plain;charset=utf-8";
                }

                //把http头加入header
                if (dictHeader != null && dictHeader.Count > 0)
                {
                    foreach (var key in dictHeader.Keys)
                    {
                        // HttpWebRequest rejects restricted header names such as Content-Type in
                        // Headers.Add. Such an exception ends in the general catch with an
                        // "error:" result.
                        request.Headers.Add(key, dictHeader[key]);
                    }
                }

                if (bytes != null && bytes.Length != 0)
                {
                    // ContentLength is set only for a non-empty body.
                    request.ContentLength = bytes.Length;
                }
                request.AllowAutoRedirect = true;
                Stream requestStream = request.GetRequestStream();
                requestStream.Write(bytes, 0, bytes.Length);
                string result = "";
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    if (response == null)
                    {
                        string res = "error:" + new ArgumentNullException("response").Message;
                        LogHelper.WriteInfoLog(typeof(HttpRequestManager), "【接口请求结果】" + res);
                        RecordTime(infn, postData, res);
                        return res;
                    }

                    Stream stream = response.GetResponseStream();

                    StreamReader sr = new StreamReader(stream, Encoding.UTF8);
                    result = sr.ReadToEnd();
                    sr.Close();
                    stream.Close();

                    requestStream.Close();
                }
                LogHelper.WriteInfoLog(typeof(HttpRequestManager), "【接口响应】" + result);
                try
                {
                    // On success, only JSON replies are recorded, and replies that begin exactly
                    // with {"status":"-1" are left out. The match is on the raw text, so a reply
                    // with different key order or spacing is still recorded.
                    if (result.StartsWith("{") && !result.StartsWith("{\"status\":\"-1\""))
                    {
                        RecordTime(infn, postData, result);
                    }
                    // Errors from recording or aborting are swallowed so that a reply already read
                    // is still returned.
                    request?.Abort();
                }
                catch
                {
                }
                GC.Collect();

                return result;
            }
            catch (WebException e) when (e.Status == WebExceptionStatus.Timeout)
            {
                // The filters are tried in order: timeout first, then a 503 response, then
                // name-resolution failure, and anything else falls to the general Exception
                // handler. The JSON built here has the same shape as a server reply, so
                // HttpPostAutoRequest retries it.
                Dictionary<string, object> dicFailedstatus = new Dictionary<string, object>();
                dicFailedstatus.Add("v_status", "OverTimeTokenInvalid");
                dicFailedstatus.Add("v_message", "请求上报接口超时");
                string failedstatus = JsonHelper.ToJson(dicFailedstatus);
                LogHelper.WriteErrorLog(typeof(HttpRequestManager), "【接口请求结果】" + failedstatus + "【返回异常】" + e.ToString() + "【超时提示】" + e.Message, e);
                RecordTime(infn, postData, failedstatus);
                return failedstatus;
            }
            catch (WebException e) when ((e.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.ServiceUnavailable)
            {
                // A 503 Service Unavailable response maps to SIGETimeLabel, which
                // HttpPostAutoRequest also retries.
                Dictionary<string, object> dicFailedstatus = new Dictionary<string, object>();
                dicFailedstatus.Add("v_status", "SIGETimeLabel");
                dicFailedstatus.Add("v_message", "签名超时");
                string failedstatus = JsonHelper.ToJson(dicFailedstatus);
                LogHelper.WriteErrorLog(typeof(HttpRequestManager), "【接口请求结果】" + failedstatus + "【返回异常】" + e.ToString() + "【超时提示】" + e.Message, e);
                RecordTime(infn, postData, failedstatus);
                return failedstatus;
            }
            catch (WebException e) when (e.Status == WebExceptionStatus.NameResolutionFailure)
            {
                // Name-resolution failures get the plain "error:" prefix, which the callers do not
                // retry.
                string failedstatus = "error:" + e.Message;
                LogHelper.WriteErrorLog(typeof(HttpRequestManager), "【接口请求结果】" + failedstatus + "【返回异常】" + e.ToString() + "【超时提示】" + e.Message, e);
                RecordTime(infn, postData, failedstatus);
                return failedstatus;
            }
            catch (Exception ex)
            {
                string failedstatus = "error:" + ex.Message;
                LogHelper.WriteErrorLog(typeof(HttpRequestManager), "【接口请求结果】" + failedstatus + "【返回异常】" + ex.ToString() + "【超时提示】" + ex.Message, ex);
                RecordTime(infn, postData, failedstatus);
                return failedstatus;
            }
        }
        #endregion
        #region  自定义证书证书自动验证
        /// <summary>
        /// Serves as the HTTPS certificate callback. It accepts a certificate only when the
        /// platform reports no SSL policy errors, so any chain, name or availability error rejects
        /// the connection.
        /// </summary>
        public static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None;
        }
        #endregion
        #region 上报接口执行时间记录
        /// <summary>
        /// Writes one info line per call to a dedicated logger, which is created under the name
        /// "UploadHttpManager" on first use. All exceptions are swallowed so that logging never
        /// changes the outcome of a request.
        /// </summary>
        private static void RecordTime(object apiString, object param, object result)
        {
            try
            {
                if (!HttpLogerHelper.IsInitLogger)
                {
                    HttpLogerHelper.InitLogger("UploadHttpManager");
                }
                string msg = $"【执行接口】{apiString}【上报参数】{param}【执行结果】{result}";
                HttpLogerHelper.Write(QuaviNex.Common.LogLevel.Info, msg);
            }
            catch
            {

            }
        }
        #endregion
        #region 转换方法
        /// <summary>
        /// 时间戳DateTime转换
        /// </summary>
        /// <param name="time">DateTime对象</param>
        /// <returns></returns>
        public static string DateTimeToLongTimeStamp(DateTime time)
        {
            TimeZone localZone = TimeZone.CurrentTimeZone;
            // The epoch is built with Kind Unspecified, which ToLocalTime treats as UTC. dtStart
            // is therefore the epoch in local wall time, and subtracting it from a local time
            // gives elapsed milliseconds since the Unix epoch.
            DateTime dtStart = localZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0));
            // There are 10,000 ticks per millisecond. For example, one second after the epoch is
            // 10,000,000 ticks, which gives "1000".
            string timestamp = ((time.Ticks - dtStart.Ticks) / 10000).ToString();
            return timestamp;
        }

        /// <summary>
        /// 时间戳long转换
        /// </summary>
        /// <param name="timeStamp">long类型时间戳</param>
        /// <returns></returns>
        public static DateTime LongTimeStampToDateTime(long timeStamp)
        {
            TimeZone localZone = TimeZone.CurrentTimeZone;
            // This is the inverse of DateTimeToLongTimeStamp: 1000 gives the local wall time of
            // the epoch plus one second. getToken uses it to turn v_channel_time into
            // t_token_time.
            DateTime dtStart = localZone.ToLocalTime(new DateTime(1970, 1, 1));
            DateTime dt = dtStart.AddMilliseconds(timeStamp);
            return dt;
        }
        #endregion

        #region Token

        /// <summary>
        /// 获取Token
        /// </summary>
        /// <returns></returns>
        public static bool getToken()
        {
            bool result = true;

            // The scode is loaded on demand before the body is built, because v_scode is part of
            // the signed token request.
            if (string.IsNullOrEmpty(WebSystemManager.Instance.getScode()))
            {
                WebSystemManager.Instance.getCCodeAndSCode();
            }

            Dictionary<string, object> jsonDict = new Dictionary<string, object>();
            jsonDict.Add("v_appid", WebSystemManager.Instance.getAppid());
            jsonDict.Add("v_scode", WebSystemManager.Instance.getScode());
            jsonDict.Add("v_request_time", DateTimeToLongTimeStamp(DateTime.Now));
            string randomNumber = GenerateRandomNumber(6);
            jsonDict.Add("v_random_str", randomNumber);
            // The token request is signed the same way as other requests: the time and random
            // string are added first, then the signature over them.
            jsonDict.Add("v_signature", getSign(jsonDict));
            string strJsonData = JsonHelper.ToJson(jsonDict);
            // The URL joins the WebSystemManager protocol and address values with "/api/gettoken".
            string tokenpostUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/api/gettoken";
            string strResultData = HttpHelper.PostDataGetHtml(tokenpostUrl, strJsonData, true, getHttpHeader(), 100);
            if (string.IsNullOrEmpty(strResultData))
            {
                return result;
            }

            web_fw websjxx = WebUploadRecordManager.Instance.GetWebFwModel();
            Dictionary<string, object> jsonResultObj = JsonHelper.FromJson<Dictionary<string, object>>(strResultData);
            // "-1" is the only status treated as success here. Any other status clears the stored
            // token and returns false, which makes HttpPostRequest and HttpGetRequest return ""
            // and makes AESPWDEncrypt call again.
            if (jsonResultObj != null && jsonResultObj.Count > 0 && getDicValue(jsonResultObj, "v_status") != "-1")
            {
                if (websjxx != null)
                {
                    websjxx.v_token = "";
                    WebUploadRecordManager.Instance.UpdateWebFwModel(websjxx);
                }
                return false;
            }

            if (websjxx != null && jsonResultObj != null)
            {
                try
                {
                    // getDicValue returns the value's ToString(), and that text for "data" is
                    // parsed again here as a JSON object.
                    Dictionary<string, object> dataJson = JsonHelper.FromJson<Dictionary<string, object>>(getDicValue(jsonResultObj, "data"));
                    // A reply without v_token throws here. The catch below swallows it, so none of
                    // the later fields are updated.
                    websjxx.v_token = dataJson["v_token"].ToString();
                    string channelTime = "";
                    if (dataJson.ContainsKey("v_key"))
                    {
                        // encryptKey keeps its previous value when the reply has no v_key.
                        encryptKey = dataJson["v_key"].ToString();
                    }
                    if (dataJson.ContainsKey("v_channel_time"))
                    {
                        channelTime = dataJson["v_channel_time"].ToString();
                    }
                    // The record, including the new token set above, is saved only when
                    // v_channel_time is present. v_channel_time is read as a millisecond
                    // timestamp.
                    if (!string.IsNullOrEmpty(channelTime))
                    {
                        websjxx.t_token_time = LongTimeStampToDateTime(GarviTro.Common.DataExtensions.ConvertStringTolong(channelTime));
                        websjxx.v_ccode = WebSystemManager.getDicValue(dataJson, "v_ccode");
                        WebUploadRecordManager.Instance.UpdateWebFwModel(websjxx);
                    }
                    if (dataJson.ContainsKey("v_heartbeatInterval"))
                    {
                        // The heartbeat interval is updated only when the reply carries
                        // v_heartbeatInterval.
                        WebSystemManager.heartbeatInterval = GarviTro.Common.DataExtensions.ConvertStringToInt(dataJson["v_heartbeatInterval"].ToString());
                    }
                }
                catch (Exception)
                {
                }
            }
            return result;
        }


        /// <summary>
        /// The header is built fresh for each request and reads the stored token every time, which
        /// is why the retry loops call this method again after getToken.
        /// </summary>
        private static Dictionary<string, string> getHttpHeader()
        {
            string v_token = WebUploadRecordManager.Instance.GetWebFwToken();
            Dictionary<string, string> httpHeader = new Dictionary<string, string>();
            httpHeader.Add("Token", v_token);
            httpHeader.Add("v_appid", "YOUR_APP_ID");
            httpHeader.Add("v_version", getClientVersion());
            return httpHeader;
        }

        /// <summary>
        /// 获取客户端版本号
        /// </summary>
        /// <returns></returns>
        private static string getClientVersion()
        {
            // Builds a letter followed by a number. For example, VersionType "TypeC" with
            // VersionNumber "12" gives "C12". A missing or unknown type gives "B", a missing
            // number appends "0", and no version data at all gives "0.0.0".
            string version = "";
            Dictionary<string, string> versionModel = VersionHelperManager.GetClientVersionModel();
            if (versionModel == null || versionModel.Count == 0)
            {
                version = "0.0.0";
                return version;
            }
            // version.ini gives Client and Server only (VersionHelperManager); a key it does not
            // hold counts as empty.
            string versionType;
            versionModel.TryGetValue("VersionType", out versionType);
            if (string.IsNullOrEmpty(versionType))
            {
                version = "B";
            }
            else if (versionType == "TypeA")
            {
                version = "A";
            }
            else if (versionType == "TypeB")
            {
                version = "B";
            }
            else if (versionType == "TypeC")
            {
                version = "C";
            }
            else if (versionType == "TypeD")
            {
                version = "D";
            }
            else if (versionType == "TypeE")
            {
                version = "E";
            }
            else if (versionType == "TypeF")
            {
                version = "F";
            }
            else
            {
                version = "B";
            }
            string versionNumber;
            versionModel.TryGetValue("VersionNumber", out versionNumber);
            if (!string.IsNullOrEmpty(versionNumber))
            {
                version = version + versionNumber;
            }
            else
            {
                version = version + "0";
            }
            return version;
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 报文入参处理
        /// </summary>
        /// <param name="o"></param>
        /// <param name="s"></param>
        /// <returns></returns>
        private static Dictionary<string, object> buildRequestParams(object o, object s)
        {
            // o is the caller's JSON text and is cast to string. Null or empty text starts from an
            // empty dictionary. When s is not null, it is cast to web_sjscjl for the operator
            // fields.
            Dictionary<string, object> jsonDict = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty((string)o))
            {
                jsonDict = JsonConvert.DeserializeObject<Dictionary<string, object>>((string)o);
            }
            if (s != null)
            {
                if (!jsonDict.ContainsKey("v_operator_name"))
                {
                    jsonDict.Add("v_operator_name", ((web_sjscjl)s).v_operator_name);
                }
                if (!jsonDict.ContainsKey("i_operator_pk"))
                {
                    jsonDict.Add("i_operator_pk", ((web_sjscjl)s).i_operator_pk);
                }
            }
            // The time and random string are added only when the caller did not provide them, so a
            // caller can fix both values, for example to reproduce a signature.
            if (!jsonDict.ContainsKey("v_request_time"))
            {
                jsonDict.Add("v_request_time", DateTimeToLongTimeStamp(DateTime.Now));
            }
            if (!jsonDict.ContainsKey("v_random_str"))
            {
                string randomNumber = GenerateRandomNumber(6);
                jsonDict.Add("v_random_str", randomNumber);
            }
            return jsonDict;
        }
        /// <summary>
        /// 生成签名
        /// </summary>
        /// <param name="jsonDict">Dictionary对象</param>
        /// <returns>请求签名</returns>
        public static string getSign(Dictionary<string, object> jsonDict)
        {
            // At the top level, keys are sorted ordinally and null or empty values are dropped.
            // Values that contain arrays are normalized. The JSON round trip turns values into the
            // types Newtonsoft produces, so JSON strings come back as strings and get quotes
            // below, while numbers do not. Example: {"b":"x","a":1,"c":""} becomes "a=1&b='x'"
            // before hashing.
            Dictionary<string, object> sortDic = traversalDict(jsonDict, true);
            string business_param_json = JsonHelper.ToJson(sortDic);
            sortDic = JsonConvert.DeserializeObject<Dictionary<string, object>>(business_param_json);
            // The joined, whitespace-free text is passed to ParamsSignUtil.SHA1, and the returned
            // string becomes v_signature.
            string sign = ParamsSignUtil.SHA1(appendKeyValue(sortDic));
            return sign;
        }

        /// <summary>
        /// 遍历字典，排序字典
        /// </summary>
        /// <param name="o"></param>
        /// <param name="s"></param>
        /// <returns></returns>
        private static Dictionary<string, object> traversalDict(Dictionary<string, object> o, bool s = false)
        {
            string[] keyArray = o.Keys.ToArray<string>();
            if (s)
            {
                // Ordinal comparison sorts by character code, so uppercase keys come before
                // lowercase ones, for example "Z" before "a".
                Array.Sort(keyArray, string.CompareOrdinal); //排序
            }
            Dictionary<string, object> res = new Dictionary<string, object>();
            List<Dictionary<string, object>> jsonlist = null;
            Dictionary<string, object> jsonDict = null;
            foreach (var key in keyArray)
            {
                object dictValue = o[key];
                //字段排序过滤为空的字段data
                if (s)
                {
                    // Sorted mode, used only at the top level, drops both null and empty-string
                    // values. Nested mode drops only nulls and keeps the keys in their given
                    // order.
                    if (dictValue == null || dictValue.ToString() == "")
                    {
                        continue;
                    }
                }
                else
                {
                    if (dictValue == null)
                    {
                        continue;
                    }
                }

                try
                {
                    // Values whose text has no "[" are kept as they are. Only values that contain
                    // arrays are normalized.
                    if (!dictValue.ToString().Contains("["))
                    {
                        res.Add(key, dictValue);
                        continue;
                    }
                    string subJson = JsonHelper.ToJson(dictValue);
                    // Text with both braces is treated as an array of objects, and each object
                    // passes through sortListItem.
                    if (dictValue.ToString().Contains("{") && dictValue.ToString().Contains("}"))
                    {
                        List<Dictionary<string, object>> sortingList = new List<Dictionary<string, object>>();
                        string jsonData = JsonHelper.ToJson(dictValue);
                        jsonlist = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(jsonData);
                        if (jsonlist != null && jsonlist.Count > 0)
                        {
                            foreach (Dictionary<string, object> item in jsonlist)
                            {
                                Dictionary<string, object> res1 = sortListItem(item);
                                sortingList.Add(res1);
                            }
                            dictValue = sortingList;
                        }
                    }
                    else
                    {
                        // Otherwise the value is parsed as an object, and recursion happens only
                        // when it has more than one key. A parse failure lands in the catch, which
                        // tries the array-of-objects path.
                        jsonDict = JsonConvert.DeserializeObject<Dictionary<string, object>>(subJson);
                        if (jsonDict != null && jsonDict.Keys.Count > 1)
                        {
                            dictValue = traversalDict(jsonDict, false);
                        }
                    }
                }
                catch
                {
                    try
                    {
                        List<Dictionary<string, object>> sortingList = new List<Dictionary<string, object>>();
                        string jsonData = JsonHelper.ToJson(dictValue);
                        jsonlist = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(jsonData);
                        if (jsonlist != null && jsonlist.Count > 0)
                        {
                            foreach (Dictionary<string, object> item in jsonlist)
                            {
                                Dictionary<string, object> res1 = sortListItem(item);
                                sortingList.Add(res1);
                            }
                            dictValue = sortingList;
                        }
                    }
                    catch
                    {

                    }
                }
                // If every normalization attempt fails, the original value is kept under its key.
                res.Add(key, dictValue);
            }
            return res;
        }

        /// <summary>
        /// Copies one array element and drops null values. If any value contains "[", the copy is
        /// discarded and the element is rebuilt through traversalDict in nested mode so its inner
        /// arrays are normalized. Keys are not sorted in either case.
        /// </summary>
        private static Dictionary<string, object> sortListItem(Dictionary<string, object> o)
        {
            Dictionary<string, object> res = new Dictionary<string, object>();
            bool isCompleted = true;
            foreach (KeyValuePair<string, object> kv in o)
            {
                var val = kv.Value;
                if (val == null)
                {
                    continue;
                }
                else
                {
                    if (val.ToString().Contains("["))
                    {
                        isCompleted = false;
                    }
                    res.Add(kv.Key, kv.Value);
                }
            }
            if (!isCompleted)
            {
                res.Clear();
                res = traversalDict(o, false);
            }
            return res;
        }


        /// <summary>
        /// 拼接排序字典
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static string appendKeyValue(Dictionary<string, object> o)
        {
            // Writes key='value' for strings and key=value for other types, joined by "&". Null
            // values cannot appear here because traversalDict removed them.
            StringBuilder sb1 = new StringBuilder();
            foreach (var item in o)
            {
                var dictValue = item.Value;
                if (dictValue.GetType() == typeof(string))
                {
                    sb1.Append(item.Key).Append("='").Append(dictValue).Append("'");
                }
                else
                {
                    sb1.Append(item.Key).Append("=").Append(dictValue);
                }
                sb1.Append("&");
            }
            // Drops the trailing "&", then removes all whitespace, including spaces inside values,
            // so "a b" is signed as "ab".
            var requestStr = sb1.Remove(sb1.Length - 1, 1).ToString();
            string requestStrDelSpace = System.Text.RegularExpressions.Regex.Replace(requestStr, @"\s", "");
            LogHelper.WriteDebugLog(typeof(HttpRequestManager), "【当前请求报文参数顺序】" + requestStrDelSpace);
            return requestStrDelSpace;
        }

        #region 生成随机数
        /// <summary>
        /// These 62 letters and digits match the modulus used in GenerateRandomNumber.
        /// </summary>
        private static char[] randomChars = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();
        /// <summary>
        /// 生成随机数
        /// </summary>
        /// <param name="Length"></param>
        /// <returns></returns>
        public static string GenerateRandomNumber(int Length)
        {
            // Draws Length characters from a cryptographic generator. Each step reads four bytes
            // as a uint and takes it modulo 62 to index randomChars, so a Length of 6 gives six
            // letters or digits. The 62 passed to StringBuilder is only its initial capacity.
            StringBuilder newRandom = new StringBuilder(62);
            using (RandomNumberGenerator rd = RandomNumberGenerator.Create())
            {
                byte[] buffer = new byte[4];
                for (int i = 0; i < Length; i++)
                {
                    rd.GetBytes(buffer);
                    newRandom.Append(randomChars[BitConverter.ToUInt32(buffer, 0) % 62]);
                }
            }
            return newRandom.ToString();
        }
        #endregion
        #endregion

        #region getDicValue

        /// <summary>
        /// 获取字典valude
        /// </summary>
        /// <param name="indentDic">Token</param>
        /// <param name="key">data</param>
        /// <returns></returns>
        public static string getDicValue(Dictionary<string, object> indentDic, string key)
        {
            // Returns null for a null or empty dictionary, an empty key or a missing key.
            // Otherwise it returns the value's ToString().
            if (indentDic == null || indentDic.Count == 0 || string.IsNullOrEmpty(key))
            {
                return null;
            }
            if (!indentDic.ContainsKey(key))
            {
                return null;
            }
            return indentDic[key].ToString();
        }

        /// <summary>
        /// Returns "" for empty input. If no key can be obtained after up to four getToken calls
        /// (one plus three retries), it returns null. Any exception returns "". Otherwise it passes
        /// the text and the decoded key to ParamsSignUtil.AESDecrypt.
        /// </summary>
        public static string AESPWDEncrypt(string pwdText)
        {
            string str = null;
            try
            {
                if (string.IsNullOrEmpty(pwdText))
                {
                    return "";
                }
                if (string.IsNullOrEmpty(HttpRequestManager.encryptKey))
                {
                    bool tokenResult = getToken();
                    for (int i = 0; !tokenResult && i < 3; i++)
                    {
                        tokenResult = getToken();
                    }
                    if (!tokenResult)
                    {
                        return str;
                    }
                }
                string key = HttpRequestManager.decodeKey(HttpRequestManager.encryptKey);
                str = ParamsSignUtil.AESDecrypt(pwdText, key);
            }
            catch (Exception e)
            {
                LogHelper.WriteDebugLog(typeof(HttpRequestManager), "【加密错误】" + e.Message);
                str = "";
            }
            return str;
        }
        private static string decodeKey(string o)
        {
            // The prefix length is taken from encrypt applied to the current millisecond
            // timestamp. Each digit encodes to two hex characters, so a 13-digit timestamp strips
            // 26 characters before decode runs on the rest.
            string timeStamp = DateTimeToLongTimeStamp(DateTime.Now);
            o = o.Substring(HttpRequestManager.encrypt(timeStamp).Length);
            string str = decode(o);
            return str;
        }
        #endregion

        #region Encrypt/Decrypt

        /// <summary>
        /// Writes each character's code plus one in lowercase hex without padding, so "12" (0x31,
        /// 0x32) becomes "3233". Only characters whose codes are below 0xFF produce the two-digit
        /// pairs that decode reads.
        /// </summary>
        public static string encrypt(string content)
        {
            char[] chArray = content.ToCharArray();
            StringBuilder stringBuilder = new StringBuilder();
            int index = 0;
            while (index < chArray.Length)
            {
                char ch = chArray[index];
                int int32 = (int) ch + 1;
                stringBuilder.Append(Convert.ToString((int) int32, 16));
                ++index;
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Reads hex pairs and subtracts one from each, so "3233" becomes "12". An odd trailing
        /// character is ignored because the loop runs Length / 2 times.
        /// </summary>
        public static string decode(string content)
        {
            StringBuilder stringBuilder1 = new StringBuilder();
            int index;
            for (index = 0; index < content.Length / 2; ++index)
            {
                StringBuilder stringBuilder2 = new StringBuilder();
                for (int startIndex = 0; startIndex < 2; ++startIndex)
                    stringBuilder2.Append(content[index * 2 + startIndex]);
                stringBuilder1.Append((char) (Convert.ToInt16(stringBuilder2.ToString(), 16) - (short) 1));
            }
            return stringBuilder1.ToString();
        }

        #endregion
        #region md5加密转大写方法

        /// <summary>
        /// 32位MD5加密
        /// </summary>
        /// <param name="argString">加密前字符串</param>
        /// <returns>加密后的字符串</returns>
        public static string MD5ToString(string argString)
        {
            try
            {
                // Hashes the string's bytes in Encoding.Default and writes each byte as two
                // uppercase hex digits, giving 32 characters. Any exception is logged and returns
                // "".
                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] bytValue, bytHash;
                bytValue = System.Text.Encoding.Default.GetBytes(argString);
                bytHash = md5.ComputeHash(bytValue);
                string sTemp = "";
                for (int i = 0; i < bytHash.Length; i++)
                {
                    sTemp += bytHash[i].ToString("X").PadLeft(2, '0');
                }
                return sTemp.ToString();
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog(typeof(HttpRequestManager), "Func:MD5ToString,Encoding:UTF-8," + "Error:" + ex.Message, ex);
                return "";
            }
        }

        #endregion
    }
}
