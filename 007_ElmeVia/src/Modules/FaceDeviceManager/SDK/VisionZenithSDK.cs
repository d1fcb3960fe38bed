/*
 * Drives a face device over HTTP by posting JSON commands to its /ctrl/ endpoint and reading JSON
 * replies back. httpPostData sends every request, attaches the stored WEB_SESSIONID cookie and
 * captures a new one from any Set-Cookie header, while InitDevice clears that cookie and logs in
 * with encrypted credentials. Each public operation logs in when the cookie is empty, posts one or
 * more commands, counts code "1000" as success, and on resp "timeout" clears the cookie and tries
 * once more after a fresh login. The cookie is a single static field, so every device address and
 * every caller share the same stored session value.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using QuaviNex.Common;
using QuaviNex.Log;
using ElmeVia.Modules.StaticVariables;

namespace ElmeVia.Modules.FaceDeviceManager.SDK
{
    /// <summary>
    /// 视腾智眸SDK
    /// </summary>
    public class VisionZenithSDK
    {
        /// <summary>
        /// cookie
        /// </summary>
        private static string cookieStr = "";

        /// <summary>
        /// 初始化设备
        /// </summary>
        /// <param name="devices"></param>
        /// <returns></returns>
        public static bool InitDevice(FaceDeviceModel devices)
        {
            //清空cookie
            cookieStr = "";
            // Stays false unless the login reply is JSON whose resp field is "1000"; any other
            // reply, including the error text httpPostData returns on an exception, yields false.
            bool result = false;

            #region 初始化参数
            string Url = "http://" + devices.DeviceIP + "/ctrl/";
            FaceLoginParams FaceLogin = new FaceLoginParams();
            FaceLogin.module = "user";
            FaceLogin.type = "login";
            // The account is joined as "name:password", encrypted through FaceTools.EncryptString
            // with the fixed key string, and sent with an "@" prefix in user_info.
            string user_info = FaceTools.EncryptString(devices.DeviceUserName + ":" + devices.DevicePwd, "VSDATA00");
            FaceLogin.user_info = "@" + user_info;
            string FaceLoginJson = JsonConvert.SerializeObject(FaceLogin);
            // The cookie was cleared above, so this request goes out without a Cookie header;
            // httpPostData stores the WEB_SESSIONID from the reply into cookieStr, and every later
            // command reuses it.
            string LoginResult = httpPostData(Url, FaceLoginJson);
            // httpPostData returns plain "错误信息 :" text instead of JSON when a request throws, so
            // parsing is tried only when the reply contains a brace.
            if (LoginResult.IndexOf("{") >= 0)
            {
                JObject jsonObject = (JObject)JsonConvert.DeserializeObject(LoginResult);
                if (jsonObject != null)
                {
                    if (jsonObject["resp"] != null)
                    {
                        // Login success is read from resp, while every other command in this class
                        // reads its success from code.
                        if (jsonObject["resp"].ToString() == "1000")
                        {
                            result = true;
                        }
                    }
                }
            }
            #endregion

            // The cookie is not touched on failure here; callers that see false clear it
            // themselves before returning.
            return result;
        }

        /// <summary>
        /// 添加人脸数据
        /// </summary>
        /// <param name="devices"></param>
        /// <param name="faceData"></param>
        /// <returns></returns>
        public static bool AddFaceData(FaceDeviceModel devices, FaceData faceData)
        {
            // isInit records whether this call did its own login, so a timeout straight after that
            // login ends the call rather than looping. Trace: a stale cookie gets resp "timeout",
            // the cookie is cleared and isInit is false, so the loop repeats, logs in (isInit
            // true) and posts again; a second timeout returns false. The loop therefore runs at
            // most twice.
            bool result = false;
            bool isInit = false;
            while (true)
            {
                //创建并登录一个会话
                if (string.IsNullOrEmpty(cookieStr))
                {
                    //初始化一个会话
                    isInit = VisionZenithSDK.InitDevice(devices);
                    // A failed login wipes any cookie the login reply may have set, so the next
                    // operation starts with a fresh login.
                    if (!isInit)
                    {
                        //清空cookie
                        cookieStr = "";
                        return result;
                    }
                }
                #region 人员信息
                string Url = "http://" + devices.DeviceIP + "/ctrl/";
                // No parameter object is built here; the caller's faceData is serialized whole as
                // the request body.
                string FaceDataStr = JsonConvert.SerializeObject(faceData);
                string AddResult = httpPostData(Url, FaceDataStr);
                // A reply without a brace, such as the error text from httpPostData, returns false
                // at once with no retry.
                if (AddResult.IndexOf("{") < 0)
                {
                    return result;
                }
                JObject jsonObject = (JObject)JsonConvert.DeserializeObject(AddResult);
                if (jsonObject != null)
                {
                    if (jsonObject["code"] != null)
                    {
                        if (jsonObject["code"].ToString() == "1000")
                        {
                            result = true;
                        }
                    }
                    // The timeout check runs after the code check, so a timeout reply sends
                    // control to the retry or the early return below.
                    if (jsonObject["resp"] != null)
                    {
                        if (jsonObject["resp"].ToString() == "timeout")
                        {
                            //清空cookie
                            cookieStr = "";
                            if (isInit)
                            {
                                // A timeout on a session created by this very call is treated as
                                // failure, which bounds the retry to one.
                                return false;
                            }
                            continue;
                        }
                    }
                }
                #endregion

                // Any reply that is neither non-JSON nor a timeout ends the loop with the result
                // from the code check.
                return result;
            }
        }

        /// <summary>
        /// 提取人脸Base64字符串
        /// </summary>
        /// <param name="devices"></param>
        /// <returns></returns>
        public static string GetFaceBase64Data(FaceDeviceModel devices)
        {
            // An empty string is the failure value; callers get it on a failed login, a non-JSON
            // reply, a non-"1000" code or a missing image field.
            string result = "";
            bool isInit = false;
            while (true)
            {
                //创建并登录一个会话
                if (string.IsNullOrEmpty(cookieStr))
                {
                    //初始化一个会话
                    isInit = VisionZenithSDK.InitDevice(devices);
                    if (!isInit)
                    {
                        //清空cookie
                        cookieStr = "";
                        return result;
                    }
                }
                //控制东接口
                string Url = "http://" + devices.DeviceIP + "/ctrl/";
                #region 设置控制信息
                DeviceControlParams ControlParams = new DeviceControlParams();
                // The "caps" command is posted, and its reply carries the image inside the data
                // field.
                ControlParams.cmd = "caps";
                string ControlParamsJson = JsonConvert.SerializeObject(ControlParams);
                #endregion

                //发送控制请求
                string SendResult = httpPostData(Url, ControlParamsJson);

                //分析并获取图片路径
                if (SendResult.IndexOf("{") < 0)
                {
                    return result;
                }
                JObject jsonObject = (JObject)JsonConvert.DeserializeObject(SendResult);
                if (jsonObject != null)
                {
                    if (jsonObject["code"] != null)
                    {
                        if (jsonObject["code"].ToString() == "1000")
                        {
                            if (jsonObject["data"] != null)
                            {
                                // data is turned back into text and parsed again as its own
                                // object, and its image field becomes the returned string as it
                                // stands.
                                JObject dataObject = (JObject)JsonConvert.DeserializeObject(jsonObject["data"].ToString());
                                if (dataObject != null)
                                {
                                    if (dataObject["image"] != null)
                                    {
                                        result = dataObject["image"].ToString();
                                    }
                                }
                            }
                        }
                    }
                    if (jsonObject["resp"] != null)
                    {
                        if (jsonObject["resp"].ToString() == "timeout")
                        {
                            //清空cookie
                            cookieStr = "";
                            if (isInit)
                            {
                                // After a timeout on a fresh session the call returns whatever
                                // result holds rather than retrying.
                                return result;
                            }
                            continue;
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// 删除人脸
        /// </summary>
        /// <param name="devices"></param>
        /// <param name="per_id"></param>
        /// <returns></returns>
        public static bool DeleteFaceData(FaceDeviceModel devices, string per_id)
        {
            // Same login, retry and timeout rules as AddFaceData, with the person id as the only
            // field set on the delete command.
            bool result = false;
            bool isInit = false;
            while (true)
            {
                //创建并登录一个会话
                if (string.IsNullOrEmpty(cookieStr))
                {
                    //初始化一个会话
                    isInit = VisionZenithSDK.InitDevice(devices);
                    if (!isInit)
                    {
                        //清空cookie
                        cookieStr = "";
                        return result;
                    }
                }

                #region 人员信息
                string Url = "http://" + devices.DeviceIP + "/ctrl/";
                DeleteFaceParams DeleteParams = new DeleteFaceParams();
                // per_id is passed through unchecked; a null or empty id is serialized as given.
                DeleteParams.per_id = per_id;
                string DeleteFaceStr = JsonConvert.SerializeObject(DeleteParams);
                string DeleteResult = httpPostData(Url, DeleteFaceStr);
                if (DeleteResult.IndexOf("{") < 0)
                {
                    return result;
                }
                JObject jsonObject = (JObject)JsonConvert.DeserializeObject(DeleteResult);
                if (jsonObject != null)
                {
                    if (jsonObject["code"] != null)
                    {
                        if (jsonObject["code"].ToString() == "1000")
                        {
                            result = true;
                        }
                    }
                    if (jsonObject["resp"] != null)
                    {
                        if (jsonObject["resp"].ToString() == "timeout")
                        {
                            //清空cookie
                            cookieStr = "";
                            // result is reset to false on a timeout, so a "1000" code in the same
                            // reply cannot leak into the return value or into the retry.
                            result = false;
                            if (isInit)
                            {
                                return result;
                            }
                            continue;
                        }
                    }
                }
                #endregion

                return result;
            }
        }

        /// <summary>
        /// 获取人脸数据
        /// </summary>
        /// <param name="per_id"></param>
        /// <returns></returns>
        public static FaceDataReult GetFaceData(FaceDeviceModel devices, string per_id)
        {
            // null is the failure value, returned on a failed login, a non-JSON reply or a code
            // other than "1000".
            FaceDataReult result = null;
            bool isInit = false;
            while (true)
            {
                //创建并登录一个会话
                if (string.IsNullOrEmpty(cookieStr))
                {
                    //初始化一个会话
                    isInit = VisionZenithSDK.InitDevice(devices);
                    if (!isInit)
                    {
                        //清空cookie
                        cookieStr = "";
                        return null;
                    }
                }

                #region 人员信息
                string Url = "http://" + devices.DeviceIP + "/ctrl/";
                GetFaceParams GetFaceParams = new GetFaceParams();
                GetFaceParams.per_id = per_id;
                string GetFaceStr = JsonConvert.SerializeObject(GetFaceParams);
                string GetResult = httpPostData(Url, GetFaceStr);
                if (GetResult.IndexOf("{") < 0)
                {
                    return result;
                }
                JObject jsonObject = (JObject)JsonConvert.DeserializeObject(GetResult);
                if (jsonObject != null)
                {
                    if (jsonObject["code"] != null)
                    {
                        if (jsonObject["code"].ToString() == "1000")
                        {
                            // The whole reply text, not just its data field, is deserialized into
                            // FaceDataReult, so that type maps the top-level fields of the reply.
                            result = Newtonsoft.Json.JsonConvert.DeserializeObject<FaceDataReult>(GetResult);
                        }
                    }
                    if (jsonObject["resp"] != null)
                    {
                        if (jsonObject["resp"].ToString() == "timeout")
                        {
                            //清空cookie
                            cookieStr = "";
                            if (isInit)
                            {
                                // A second timeout after this call's own login returns the current
                                // result, null unless the same reply also carried code "1000".
                                return result;
                            }
                            continue;
                        }
                    }
                }
                #endregion

                return result;
            }
        }

        /// <summary>
        /// Http请求
        /// </summary>
        /// <param name="url"></param>
        /// <param name="postData"></param>
        /// <param name="isJson"></param>
        /// <returns></returns>
        public static string httpPostData(string url, string postData, bool isJson = true, Dictionary<string, string> dictHeader = null)
        {
            string _CallType = url.Substring(url.IndexOf("//") + 2);
            string CallType = _CallType.Substring(_CallType.IndexOf("/") + 1);  // 开始接口
            try
            {
                // Forces a full garbage collection before the request and again after a successful
                // one, so every command pays that cost.
                GC.Collect();
                // Any body containing "user_info", which is the login body, is logged as "***" so
                // the encrypted credentials do not reach the log.
                string logPostData = (postData != null && postData.Contains("user_info")) ? "***" : postData;
                LogHelper.WriteInfoLog(typeof(VisionZenithSDK), "URL=" + CallType + "\nPost:" + logPostData);

                byte[] data = null;
                if (postData != null)
                {
                    // The body is encoded as UTF-8 bytes here, and these bytes are what get
                    // written to the request stream.
                    data = System.Text.Encoding.UTF8.GetBytes(postData);
                }
                Uri uri = new Uri(url);
                HttpWebRequest request = WebRequest.Create(uri) as HttpWebRequest;

                if (!string.IsNullOrEmpty(cookieStr))
                {
                    // The session cookie is sent as WEB_SESSIONID only once a login reply has
                    // supplied one.
                    request.Headers[HttpRequestHeader.Cookie] = "WEB_SESSIONID=" + cookieStr;
                }
                request.Method = "POST";

                // Each request closes its connection after the reply, so no connection is reused
                // between commands.
                request.KeepAlive = false;

                // Bodies longer than 5000 characters, counted in chars and not bytes, are sent as
                // HTTP/1.0.
                if (postData.Length > 5000)
                {
                    request.ProtocolVersion = HttpVersion.Version10;
                }
                // This sets the process-wide default connection limit to 200 on every call, which
                // affects every HttpWebRequest the process makes and not just this device.
                System.Net.ServicePointManager.DefaultConnectionLimit = 200;

                // isJson picks the Content-Type header; every caller in this class relies on the
                // default of true.
                if (isJson)
                {
                    request.ContentType = "application/json";
                    if (string.IsNullOrEmpty(postData))
                    {
                        postData = "{}";
                    }
                }
                else
                {
                    request.ContentType = "application/x-www-form-urlencoded";
                }
                Stream writer;

                // Extra headers from the caller are added after the standard ones, one per
                // dictionary entry.
                if (dictHeader != null && dictHeader.Count > 0)
                {
                    foreach (string key in dictHeader.Keys)
                    {
                        request.Headers.Add(key, dictHeader[key]);
                    }
                }

                if (data != null && data.Length > 0)
                {
                    // ContentLength is the byte count of the UTF-8 body and is set only when there
                    // are bytes to send.
                    request.ContentLength = data.Length;
                }
                request.AllowAutoRedirect = true;
                writer = request.GetRequestStream();
                writer.Write(data, 0, data.Length);
                string result = "";
                // GetResponse throws a WebException for HTTP error status codes, so those replies
                // land in the catch block and come back as error text.
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    if (response == null)
                    {
                        var errorString = "错误信息 :" + new ArgumentNullException("response").Message;
                        LogHelper.WriteInfoLog(typeof(VisionZenithSDK), "Post_result:" + errorString);
                        return errorString;
                    }
                    Stream responseStream = response.GetResponseStream();

                    #region 获取Cookies
                    // The Set-Cookie value is split on ';' and each part on '='. For
                    // "WEB_SESSIONID=abc; path=/" the parts are "WEB_SESSIONID=abc" and "path=/",
                    // and cookieStr becomes "abc"; only the text between the first and second '='
                    // is kept.
                    string setCookieHeader = response.Headers["Set-Cookie"];
                    if (!string.IsNullOrEmpty(setCookieHeader))
                    {
                        Console.WriteLine("JSon:Cookies");
                        Console.WriteLine(setCookieHeader);
                        string[] cookiestr = setCookieHeader.Split(';');
                        foreach (string item in cookiestr)
                        {
                            var cookkis = item.Trim().Split('=');
                            if (cookkis.Length >= 2 && cookkis[0] == "WEB_SESSIONID")
                            {
                                Console.WriteLine("cookkis:" + cookkis[0] + "\ncookis:" + cookkis[1]);
                                cookieStr = cookkis[1];
                            }
                        }
                    }
                    #endregion

                    // The body is decoded as UTF-8 whatever charset the reply declares.
                    using (StreamReader sr = new StreamReader(responseStream, Encoding.UTF8))
                    {
                        result = sr.ReadToEnd();
                        sr.Close();
                        responseStream.Close();
                    }

                    writer.Close();
                }
                // The raw reply is logged in full, including the image data that some commands
                // return.
                LogHelper.WriteInfoLog(typeof(VisionZenithSDK), "Post_result:" + result);
                GC.Collect();
                return result;
            }
            catch (Exception ex)
            {
                // Errors come back as text that starts with "错误信息 :" rather than as an exception,
                // and the callers' brace check then treats them as failure.
                string errorString = "错误信息 :" + ex.Message;
                LogHelper.WriteErrorLog(typeof(VisionZenithSDK), "错误信息 :" + errorString + "\nexception:" + ex.ToString() + "\nerrorInfo:" + ex.Message, ex);
                return errorString;
            }
        }

        #region 设置参数 
        /// <summary>
        /// 发送人脸韦根数据
        /// </summary>
        /// <param name="devices"></param>
        /// <param name="wgData"></param>
        /// <returns></returns>
        public static bool SendFaceWGData(FaceDeviceModel devices, string wgData)
        {
            // Same login, retry and timeout rules as AddFaceData; only body.data is set, and every
            // other field comes from the parameter classes' own defaults.
            bool result = false;
            bool isInit = false;
            while (true)
            {
                //创建并登录一个会话
                if (string.IsNullOrEmpty(cookieStr))
                {
                    //初始化一个会话
                    isInit = VisionZenithSDK.InitDevice(devices);
                    if (!isInit)
                    {
                        //清空cookie
                        cookieStr = "";
                        return result;
                    }
                }
                //控制东接口
                string Url = "http://" + devices.DeviceIP + "/ctrl/";

                #region 设置控制信息
                FaceWGParams SendWGDataParams = new FaceWGParams();
                SendWGDataParams.body = new PublicParams();
                // The Wiegand text is placed in the body's data field exactly as the caller passed
                // it.
                SendWGDataParams.body.data = wgData;
                string SendWGDataJson = JsonConvert.SerializeObject(SendWGDataParams);
                #endregion
                //发送数据
                string SendResult = httpPostData(Url, SendWGDataJson);
                #region 分析参数
                if (SendResult.IndexOf("{") < 0)
                {
                    return result;
                }
                JObject jsonObject = (JObject)JsonConvert.DeserializeObject(SendResult);
                if (jsonObject != null)
                {
                    if (jsonObject["code"] != null)
                    {
                        if (jsonObject["code"].ToString() == "1000")
                        {
                            result = true;
                        }
                    }
                    if (jsonObject["resp"] != null)
                    {
                        if (jsonObject["resp"].ToString() == "timeout")
                        {
                            //清空cookie
                            cookieStr = "";
                            if (isInit)
                            {
                                return result;
                            }
                            continue;
                        }
                    }
                }
                #endregion

                return result;
            }
        }

        /// <summary>
        /// 发送图片
        /// </summary>
        /// <param name="devices"></param>
        /// <param name="data"></param>
        /// <param name="showImage"></param>
        /// <returns></returns>
        public static bool SendImageData(FaceDeviceModel devices, string data, bool showImage)
        {
            // Same login, retry and timeout rules as AddFaceData; the image always comes from the
            // local file and not from a parameter.
            bool result = false;
            bool isInit = false;
            while (true)
            {
                //创建并登录一个会话
                if (string.IsNullOrEmpty(cookieStr))
                {
                    //初始化一个会话
                    isInit = VisionZenithSDK.InitDevice(devices);
                    if (!isInit)
                    {
                        //清空cookie
                        cookieStr = "";
                        return result;
                    }
                }

                //控制东接口
                string Url = "http://" + devices.DeviceIP + "/ctrl/";

                #region 设置控制信息
                DeviceImageParams SendDeviceImageParams = new DeviceImageParams();
                SendDeviceImageParams.body = new DeviceImage();
                if (showImage == false)
                {
                    // enable is set to 0 only when showImage is false; otherwise it keeps whatever
                    // value DeviceImage gives it by default.
                    SendDeviceImageParams.body.enable = 0;  //背景图压栈
                }
                // GetImageBase64 has no catch, so a missing or unreadable file throws out of this
                // method before any request is sent.
                SendDeviceImageParams.body.img_data = GetImageBase64();
                // The image name is sent Base64-encoded, the same encoding used for the callback
                // host below.
                SendDeviceImageParams.body.img_name = GetBase64String("background");

                string SendDeviceImageJson = JsonConvert.SerializeObject(SendDeviceImageParams);
                #endregion
                //发送数据
                string SendResult = httpPostData(Url, SendDeviceImageJson);
                #region 分析参数
                if (SendResult.IndexOf("{") < 0)
                {
                    return result;
                }
                JObject jsonObject = (JObject)JsonConvert.DeserializeObject(SendResult);
                if (jsonObject != null)
                {
                    if (jsonObject["code"] != null)
                    {
                        if (jsonObject["code"].ToString() == "1000")
                        {
                            result = true;
                        }
                    }
                    if (jsonObject["resp"] != null)
                    {
                        if (jsonObject["resp"].ToString() == "timeout")
                        {
                            //清空cookie
                            cookieStr = "";
                            if (isInit)
                            {
                                return result;
                            }
                            continue;
                        }
                    }
                }
                #endregion

                return result;
            }
        }

        /// <summary>
        /// 字符串转Base64
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string GetBase64String(string value)
        {
            // Encodes the text as UTF-8 and then as Base64; for "ab" the bytes 0x61 0x62 give
            // "YWI=".
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            string base64 = Convert.ToBase64String(bytes);
            return base64;
        }

        /// <summary>
        /// 读取图片文件并转Base64
        /// </summary>
        /// <returns></returns>
        private static string GetImageBase64()
        {
            // The relative path resolves against the process's current working directory, not the
            // application folder, so the result depends on where the process was started.
            string path = "Images\\background.png";
            byte[] bytes = File.ReadAllBytes(path);
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// 读取背景图片并转Base64,失败返回空字符串
        /// </summary>
        /// <returns></returns>
        private static string GetBackgroundImageBase64()
        {
            // Reads Images/bg.png under the application base folder, and any failure becomes an
            // empty string, which tells SetZenrarenInitData to skip the background step.
            try
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images", "bg.png");
                byte[] bytes = File.ReadAllBytes(path);
                return Convert.ToBase64String(bytes);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 设置页面为通行页面 
        /// </summary>
        /// <param name="devices"></param>
        /// <returns></returns>
        public static bool SetZenrarenInitData(FaceDeviceModel devices)
        {
            // result is set true by each step that replies "1000" and is never reset, so the
            // method returns true if any one step succeeds, even when others fail.
            bool result = false;
            bool isInit = false;
            // A timeout in any step clears the cookie and jumps back here, so after the fresh
            // login the whole sequence runs again from the background step.
            while (true)
            {
                //创建并登录一个会话
                if (string.IsNullOrEmpty(cookieStr))
                {
                    //初始化一个会话
                    isInit = VisionZenithSDK.InitDevice(devices);
                    if (!isInit)
                    {
                        //清空cookie
                        cookieStr = "";
                        return result;
                    }
                }
                //控制东接口
                string Url = "http://" + devices.DeviceIP + "/ctrl/";

                #region 背景页面
                // The background step runs only when bg.png could be read; otherwise the sequence
                // starts with the callback step.
                string BgimgValue = GetBackgroundImageBase64();
                if (!string.IsNullOrEmpty(BgimgValue))
                {
                    DeviceBgImageParams SetBgImageParams = new DeviceBgImageParams();
                    SetBgImageParams.body = new DeviceBGImage();
                    SetBgImageParams.body.img_data = BgimgValue;
                    // using_usrimg set to 1 goes with the uploaded img_data in the same command.
                    SetBgImageParams.body.using_usrimg = 1;
                    string SetBgImageJson = JsonConvert.SerializeObject(SetBgImageParams);

                    //发送数据
                    string SetBgImageResult = httpPostData(Url, SetBgImageJson);
                    // Unlike the single-command methods, a non-JSON reply here does not end the
                    // call; that step is skipped and the sequence goes on.
                    if (SetBgImageResult.IndexOf("{") >= 0)
                    {
                        JObject jsonObject = (JObject)JsonConvert.DeserializeObject(SetBgImageResult);
                        if (jsonObject != null)
                        {
                            if (jsonObject["code"] != null)
                            {
                                if (jsonObject["code"].ToString() == "1000")
                                {
                                    result = true;
                                }
                            }
                            if (jsonObject["resp"] != null)
                            {
                                if (jsonObject["resp"].ToString() == "timeout")
                                {
                                    //清空cookie
                                    cookieStr = "";
                                    if (isInit)
                                    {
                                        return result;
                                    }
                                    continue;
                                }
                            }
                        }
                    }
                }
                #endregion

                #region 统一回调
                CallBackParams SetCallBackParams = new CallBackParams();
                string CallBackIP = GarviTro.Common.EfConstantHelper.GetServerHost();
                if (string.IsNullOrEmpty(CallBackIP) || CallBackIP == "127.0.0.1")
                {
                    CallBackIP = QuaviNex.Common.Computer.LocalIPAddress;
                }
                // This writes straight into body.centerserver, so it depends on CallBackParams
                // creating both objects in its constructor. The port comes from GetServerPort and
                // so depends on the running software version.
                SetCallBackParams.body.centerserver.port = GetServerPort(); // 平台对应的接口端口号
                #region 转换IP数据到Base64
                // The host text is UTF-8 encoded and then Base64 encoded, the same result
                // GetBase64String would give, and sent as hostname.
                byte[] hexIP = Encoding.UTF8.GetBytes(CallBackIP);
                string CallHeXIP = Convert.ToBase64String(hexIP);
                SetCallBackParams.body.centerserver.hostname = CallHeXIP;
                #endregion

                string SetCallBackParamsJson = JsonConvert.SerializeObject(SetCallBackParams);
                //发送数据
                string SetCallBackResult = httpPostData(Url, SetCallBackParamsJson);
                #region 分析参数
                if (SetCallBackResult.IndexOf("{") >= 0)
                {
                    JObject jsonObject = (JObject)JsonConvert.DeserializeObject(SetCallBackResult);
                    if (jsonObject != null)
                    {
                        if (jsonObject["code"] != null)
                        {
                            if (jsonObject["code"].ToString() == "1000")
                            {
                                result = true;
                            }
                        }
                        if (jsonObject["resp"] != null)
                        {
                            if (jsonObject["resp"].ToString() == "timeout")
                            {
                                //清空cookie
                                cookieStr = "";
                                if (isInit)
                                {
                                    return result;
                                }
                                continue;
                            }
                        }
                    }
                }
                #endregion
                #endregion

                #region 设置设备韦根
                // The Wiegand type command is sent with the values WieGenTypeParams sets itself;
                // no fields are assigned here.
                WieGenTypeParams WieGenParams = new WieGenTypeParams();
                string WieGenParamJson = JsonConvert.SerializeObject(WieGenParams);
                //发送数据
                string WieGenTypeResult = httpPostData(Url, WieGenParamJson);
                if (WieGenTypeResult.IndexOf("{") >= 0)
                {
                    JObject jsonObject = (JObject)JsonConvert.DeserializeObject(WieGenTypeResult);
                    if (jsonObject != null)
                    {
                        if (jsonObject["code"] != null)
                        {
                            if (jsonObject["code"].ToString() == "1000")
                            {
                                result = true;
                            }
                        }
                        if (jsonObject["resp"] != null)
                        {
                            if (jsonObject["resp"].ToString() == "timeout")
                            {
                                //清空cookie
                                cookieStr = "";
                                if (isInit)
                                {
                                    return result;
                                }
                                continue;
                            }
                        }
                    }
                }
                #endregion

                #region 设置输出及输入信号
                // The input and output signal settings likewise come entirely from WieGenIOParams
                // defaults.
                WieGenIOParams WieGenIOParams = new WieGenIOParams();
                string WieGenIOParamJson = JsonConvert.SerializeObject(WieGenIOParams);
                //发送数据
                string WieGenIOResul = httpPostData(Url, WieGenIOParamJson);
                if (WieGenIOResul.IndexOf("{") >= 0)
                {
                    JObject jsonObject = (JObject)JsonConvert.DeserializeObject(WieGenIOResul);
                    if (jsonObject != null)
                    {
                        if (jsonObject["code"] != null)
                        {
                            if (jsonObject["code"].ToString() == "1000")
                            {
                                result = true;
                            }
                        }
                        if (jsonObject["resp"] != null)
                        {
                            if (jsonObject["resp"].ToString() == "timeout")
                            {
                                //清空cookie
                                cookieStr = "";
                                if (isInit)
                                {
                                    return result;
                                }
                                continue;
                            }
                        }
                    }
                }
                #endregion

                #region 设置通过时间
                // The pass-time settings come entirely from SleepSetParams defaults.
                SleepSetParams sleepSetParam = new SleepSetParams();
                string sleepSetParaJson = JsonConvert.SerializeObject(sleepSetParam);
                //发送数据
                string SetSleepResult = httpPostData(Url, sleepSetParaJson);
                if (SetSleepResult.IndexOf("{") >= 0)
                {
                    JObject jsonObject = (JObject)JsonConvert.DeserializeObject(SetSleepResult);
                    if (jsonObject != null)
                    {
                        if (jsonObject["code"] != null)
                        {
                            if (jsonObject["code"].ToString() == "1000")
                            {
                                result = true;
                            }
                        }
                        if (jsonObject["resp"] != null)
                        {
                            if (jsonObject["resp"].ToString() == "timeout")
                            {
                                //清空cookie
                                cookieStr = "";
                                if (isInit)
                                {
                                    return result;
                                }
                                continue;
                            }
                        }
                    }
                }
                #endregion

                #region 设置首页标题
                // The home-page title command is sent with ShowTitleSetParams defaults only.
                ShowTitleSetParams ShowTitleParams = new ShowTitleSetParams();
                string ShowTitleSetParaJson = JsonConvert.SerializeObject(ShowTitleParams);
                //发送数据
                string ShowTitleResult = httpPostData(Url, ShowTitleSetParaJson);
                if (ShowTitleResult.IndexOf("{") >= 0)
                {
                    JObject jsonObject = (JObject)JsonConvert.DeserializeObject(ShowTitleResult);
                    if (jsonObject != null)
                    {
                        if (jsonObject["code"] != null)
                        {
                            if (jsonObject["code"].ToString() == "1000")
                            {
                                result = true;
                            }
                        }
                        if (jsonObject["resp"] != null)
                        {
                            if (jsonObject["resp"].ToString() == "timeout")
                            {
                                //清空cookie
                                cookieStr = "";
                                if (isInit)
                                {
                                    return result;
                                }
                                continue;
                            }
                        }
                    }
                }
                #endregion

                #region 设置人脸识别入库方式
                // The face enrolment mode command is the last step, sent with SetPassDevParams
                // defaults.
                SetPassDevParams SetPassDevParams = new SetPassDevParams();
                string SetPassDevParamJson = JsonConvert.SerializeObject(SetPassDevParams);
                //发送数据
                string SetPassDevResult = httpPostData(Url, SetPassDevParamJson);
                if (SetPassDevResult.IndexOf("{") >= 0)
                {
                    JObject jsonObject = (JObject)JsonConvert.DeserializeObject(SetPassDevResult);
                    if (jsonObject != null)
                    {
                        if (jsonObject["code"] != null)
                        {
                            if (jsonObject["code"].ToString() == "1000")
                            {
                                result = true;
                            }
                        }
                        if (jsonObject["resp"] != null)
                        {
                            if (jsonObject["resp"].ToString() == "timeout")
                            {
                                //清空cookie
                                cookieStr = "";
                                if (isInit)
                                {
                                    return result;
                                }
                                continue;
                            }
                        }
                    }
                }
                #endregion

                // This is reached only when no step timed out in the current pass, and it returns
                // true if at least one step replied "1000".
                return result;
            }
        }

        /// <summary>
        /// 根据软件版本获取平台接口端口号
        /// </summary>
        /// <returns></returns>
        private static int GetServerPort()
        {
            // 17200 is the fallback when the current version matches none of the five cases; for
            // example, SmartParking maps to 17202 and SmartCommunity to 17205.
            int port = 17200;
            switch (ElmeVia.Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.SmartAccess:
                    port = 17201;
                    break;
                case GarviTro.VersionManager.SoftVersionType.SmartParking:
                    port = 17202;
                    break;
                case GarviTro.VersionManager.SoftVersionType.SmartCanteen:
                    port = 17203;
                    break;
                case GarviTro.VersionManager.SoftVersionType.SmartVisitor:
                    port = 17204;
                    break;
                case GarviTro.VersionManager.SoftVersionType.SmartCommunity:
                    port = 17205;
                    break;
            }
            return port;
        }
        #endregion
    }
}
