/*
 * Exposes the static entry points for the gate controller. InitSmartGateDevice stores the host and
 * port and opens the WebSocket; the other calls either send JSON commands over that socket or post
 * them over HTTP through WieGandWebApiHelper. Each command is a JObject with type, cmd, an
 * optional data array and a numeric key. The HTTP calls build their URL from logUrl and secretKey,
 * so they depend on InitSmartGateDevice having run first. Connection state and the device list
 * live in static fields shared with the socket handlers of the partial class, so every caller and
 * thread sees one connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Sockets;
using WebSocketSharp;
using IxdaVio.Common;
using IxdaVio.Enum;
using System.Threading;
using QuaviNex.Log;
using IxdaVio.Model;
using IxdaVio.SDK;
using System.Text.RegularExpressions;

namespace IxdaVio.SDK
{
    /// <summary>
    /// 韦根广告门禁控制器的SDK
    /// </summary>
    public partial class WieGandSDK
    {
        /// <summary>
        /// This is the single shared socket. It stays null until SetWebSocket runs and is set back
        /// to null when a connect throws or ReConnect rebuilds it.
        /// </summary>
        private static WebSocket webSocket = null;
        /// <summary>
        /// 连接广告机的url
        /// </summary>
        private static string logUrl = "";

        /// <summary>
        /// 密钥
        /// </summary>
        private static string secretKey = "";

        /// <summary>
        /// 连接端口
        /// </summary>
        private static int gatePort = 0;

        /// <summary>
        /// 获取广告状态信息的代理
        /// </summary>
        public static SmartAccessGateManager.GateMessageDelegate NoticeGateMessageDelegate;

        /// <summary>
        /// 获取门禁连接状态的代理
        /// </summary>
        public static SmartAccessGateManager.AccessGateConnResDelegate NoticeAccessGateConnResDelegate;
        /// <summary>
        /// 重新连接次数
        /// </summary>
        private static int reConnectTimes = 0;

        /// <summary>
        /// 门禁连接状态
        /// </summary>
        private static bool isAutoReconnect = false;

        /// <summary>
        /// 广告机控制板的集合
        /// </summary>
        private static List<ControlDevice> controlDeviceList = new List<ControlDevice>();

        /// <summary>
        /// 初始化门禁
        /// </summary>
        /// <param name="url"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public static bool InitSmartGateDevice(string url, int port)
        {
            // Once the socket has opened, later calls return true and ignore the url and port
            // passed in. A new address only takes effect after an error or close has cleared the
            // flag.
            if (isAutoReconnect)
            {
                Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ffffff") + " 开始：已经连接过门禁，返回即可");
                return true;
            }
            else
            {
                Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ffffff") + " 开始：准备初始加载门禁" + "   hostIp=" + url + " port=" + port);
                logUrl = url;
                gatePort = port;
                secretKey = "YOUR_SECRET_KEY";
                // The result only shows whether Connect threw; isAutoReconnect becomes true later,
                // in OnOpen.
                return ConnectWebSocket();
            }
        }

        /// <summary>
        /// 门禁的开关机操作
        /// </summary>
        /// <param name="deviceNo">控制号</param>
        /// <param name="gateNo">门禁号</param>
        /// <param name="gateState">操作门禁的状态</param>
        /// <returns></returns>
        public static bool ManualOperateGate(string deviceNo, string gateNo, SmartAccessGateState gateState)
        {
            bool returnResult = false;

            try
            {
                string url = ("{0}" + "/api/ZenrarenSmartGateCommon/OperateGate" + "?key={1}");
                url = string.Format(url, logUrl, secretKey);

                string remark = "设置6个分钟常开";
                // AllaysOpen and AllaysClose each get their own remark, while Normal and any other
                // value keep the default text.
                switch (gateState)
                {
                    case SmartAccessGateState.AllaysOpen:
                        remark = "设置1分钟常开";
                        break;
                    case SmartAccessGateState.AllaysClose:
                        remark = "设置1分钟常闭";
                        break;
                    case SmartAccessGateState.Normal:
                        remark = "设置6个分钟常开";
                        break;
                }

                long tempDeviceNo = 0;
                int tempGateNo = 0;

                // Numbers that fail to parse are sent as 0 rather than rejected.
                Int64.TryParse(deviceNo, out tempDeviceNo);
                int.TryParse(gateNo, out tempGateNo);
                var controlMode = 3;

                JObject gateCommand = new JObject();
                gateCommand.Add(new JProperty("type", "DK"));
                gateCommand.Add(new JProperty("cmd", "ManualOperateGate"));
                gateCommand.Add(new JProperty("data", new JArray(new JObject(new JProperty("DeviceNo", tempDeviceNo), new JProperty("GateNo", tempGateNo), new JProperty("Remark", remark), new JProperty("ControlMode", controlMode)))));
                gateCommand.Add(new JProperty("key", 1004));
                string param = gateCommand.ToString();


                string content = WieGandWebApiHelper.PushDateToWebApi(url, param, 10000);

                // Success depends only on the reply not containing INVALID_KEY, so any other reply
                // text counts as success.
                if (content.Contains("INVALID_KEY"))
                {
                    returnResult = false;
                }
                else
                {
                    returnResult = true;
                }
                // The unescaped reply is only logged and has no effect on the result.
                string strResult = System.Text.RegularExpressions.Regex.Unescape(content);
                Console.WriteLine("开关门禁的返回值=" + strResult);

            }
            catch (Exception)
            {
                returnResult = false;
            }

            return returnResult;
        }

        /// <summary>
        /// 开门
        /// </summary>
        /// <returns></returns>
        public static bool OpenAccessGate(GateCardInfo gateCardInfo)
        {

            bool returnResult = false;

            // Without a socket nothing is sent, so InitSmartGateDevice must have been called
            // first.
            if (webSocket == null)
            {
                return returnResult;
            }

            // A dead socket triggers a blocking reconnect attempt, but the call still returns
            // false, so the caller has to try again. This Connect sits outside the try block, so
            // any exception it throws reaches the caller.
            if (!webSocket.IsAlive)
            {
                webSocket.Connect();
                return returnResult;
            }

            try
            {
                long cardCode = 0;
                long deviceNo = 0;
                int gateNo = 0;

                // Any field that fails to parse is sent as 0.
                Int64.TryParse((string)gateCardInfo.DeviceNo, out deviceNo);
                Int64.TryParse((string)gateCardInfo.CardNo, out cardCode);
                int.TryParse((string)gateCardInfo.GateNo, out gateNo);

                JObject gateCommand = new JObject();
                gateCommand.Add(new JProperty("type", "DK"));
                gateCommand.Add(new JProperty("cmd", "SwipeCardToCloudApi"));
                // SwipeMode is sent under the name cardOverTime.
                gateCommand.Add(new JProperty("data", new JArray(new JObject(new JProperty("DeviceNo", deviceNo), new JProperty("GateNo", gateNo), new JProperty("cardOverTime", gateCardInfo.SwipeMode), new JProperty("cardCode", cardCode)))));
                gateCommand.Add(new JProperty("key", 1001));
                string strJsonData = gateCommand.ToString();
                // A true result only means that Send returned; any reply arrives later through
                // OnMessage.
                webSocket.Send(strJsonData);

                returnResult = true;

            }
            catch
            {
                returnResult = false;
            }

            return returnResult;
        }

        
        /// <summary>
        /// 制作二维码中带有开门信息的二维码
        /// </summary>
        /// <param name="gateCardInfo"></param>
        /// <returns></returns>
        public static string MakeGateQrCode(QrCodeCardInfo gateCardInfo)
        {
            string urlStr = ("{0}" + "/api/ZenrarenSmartGateCommon/OperateGate" + "?key={1}");
            urlStr = string.Format(urlStr, logUrl, secretKey);
            string strResult = "";

            // As in OpenAccessGate, no socket exists until InitSmartGateDevice has run, so an
            // empty result is returned.
            if (webSocket == null)
            {
                return strResult;
            }

            // The request itself goes over HTTP, but it is still refused unless the socket is
            // alive.
            if (!webSocket.IsAlive)
            {
                webSocket.Connect();
                return strResult;
            }

            try
            {
                long tempDeviceNo = 0;

                // CardNo is parsed into a long, so a non-numeric card number is sent as 0.
                Int64.TryParse((string)gateCardInfo.CardNo, out tempDeviceNo);

                JObject gateCommand = new JObject();
                gateCommand.Add(new JProperty("type", "DK"));
                gateCommand.Add(new JProperty("cmd", "MakeGateQrCode"));
                gateCommand.Add(new JProperty("data", new JArray(new JObject(new JProperty("CardNo", tempDeviceNo), new JProperty("CardOverTime", gateCardInfo.CardOverTime)))));
                gateCommand.Add(new JProperty("key", 4006));

                string param = gateCommand.ToString();


                string content = WieGandWebApiHelper.PushDateToWebApi(urlStr, param, 10000);

                if (content.Contains("INVALID_KEY"))
                {
                    strResult = "";
                }
                string result = System.Text.RegularExpressions.Regex.Unescape(content);
                Console.WriteLine("开关门禁的返回值=" + result);

                try
                {
                    var o = (JObject)JsonConvert.DeserializeObject(result);
                    // The reply must be an object with exactly three properties, one of which,
                    // message, holds a JSON string that is parsed again.
                    if (o == null || o.Count != 3)
                    {
                        strResult = "";
                        return strResult;
                    }

                    JObject obj = JObject.Parse(o["message"].ToString());
                    if (obj == null || obj.Property("encryptedValue") == null)
                    {
                        strResult = "";
                        return strResult;
                    }

                    var encryptedValue = (string)obj["encryptedValue"];
                    // A missing CardOverTime or CardNo makes ToString throw on null, and the inner
                    // catch turns that into an empty result.
                    var cardOverTime = obj["CardOverTime"].ToString();
                    var cardNo = obj["CardNo"].ToString();

                    // A blank card number yields an empty result even when encryptedValue is
                    // present.
                    if (string.IsNullOrEmpty(cardNo))
                    {
                        strResult = "";
                        var time = DateTime.Now;
                        Console.WriteLine(time.ToString("yyyy-MM-dd HH:mm:ss ffffff") + "二维码卡号为空");
                    }
                    else
                    {
                        strResult = encryptedValue;
                        return strResult;
                    }
                }
                catch (Exception ex)
                {
                    strResult = "";

                    var time = DateTime.Now;

                    Console.WriteLine(time.ToString("yyyy-MM-dd HH:mm:ss ffffff") + "Ex异常：" + ex.Message);
                }

            }
            catch
            {
                strResult = "";
            }
            return strResult;

        }

        /// <summary>
        /// 通过WebAPI远程开门
        /// </summary>
        /// <param name="deviceNo">控制号</param>
        /// <param name="gateNo">门禁号</param>
        /// <returns></returns>
        public static bool OperateGateWebAPI(string deviceNo, string gateNo)
        {
            bool result = false;
            string urlStr = ("{0}" + "/api/ZenrarenSmartGateCommon/OperateGate" + "?key={1}");
            urlStr = string.Format(urlStr, logUrl, secretKey);

            try
            {
                long tempDeviceNo = 0;
                int tempGateNo = 0;

                Int64.TryParse(deviceNo, out tempDeviceNo);
                int.TryParse(gateNo, out tempGateNo);

                JObject gateCommand = new JObject();
                gateCommand.Add(new JProperty("type", "DK"));
                gateCommand.Add(new JProperty("cmd", "SwipeCardToCloudApi"));
                gateCommand.Add(new JProperty("data", new JArray(new JObject(new JProperty("DeviceNo", tempDeviceNo), new JProperty("GateNo", tempGateNo)))));
                gateCommand.Add(new JProperty("key", 1001));
                string param = gateCommand.ToString();

                // The reply is unescaped before both the INVALID_KEY test and the parsing.
                string strResult = System.Text.RegularExpressions.Regex.Unescape(WieGandWebApiHelper.PushDateToWebApi(urlStr, param, 10000));

                if (strResult.Contains("INVALID_KEY"))
                {
                    result = false;
                }
                else
                {
                    // message is itself a JSON string, so it is parsed a second time.
                    var o = (JObject)JsonConvert.DeserializeObject(strResult);
                    if (o != null && o.Property("message") != null)
                    {
                        var message = (JObject)JsonConvert.DeserializeObject(o["message"].ToString());
                        if (message != null && message["status"] != null)
                        {
                            // The call succeeds if status equals success after trimming and
                            // lower-casing, as with " Success ", or if code is "0". If status is
                            // something else and code is missing, ToString throws on null and the
                            // catch returns false.
                            if (message["status"].ToString().Trim().ToLower() == "success" || message["code"].ToString() == "0")
                            {
                                result = true;
                            }
                        }
                    }
                }

                if (result)
                {
                    LogHelper.WriteInfoLog(typeof(WieGandSDK), "远程开门成功");
                }
                else
                {
                    LogHelper.WriteInfoLog(typeof(WieGandSDK), "远程开门失败");
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteInfoLog(typeof(WieGandSDK), "执行增加门禁接口异常-----" + ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// 获取门禁控制板信息
        /// </summary>
        /// <returns></returns>
        public static List<ControlDevice> GetAccessGateData()
        {
            JObject gateCommand = new JObject();
            gateCommand.Add(new JProperty("type", "DK"));
            gateCommand.Add(new JProperty("cmd", "GetAccessGateData"));
            gateCommand.Add(new JProperty("key", 1001));
            string param = gateCommand.ToString();
            // Without a socket, the last cached list is returned unchanged.
            if (webSocket == null)
            {
                return controlDeviceList.ToList();
            }
            // The reply is handled by the status branch of OnMessage, which rebuilds
            // controlDeviceList. The 500 ms sleep is the only wait, so a slower reply leaves the
            // previous contents in the snapshot.
            webSocket.Send(param);
            Thread.Sleep(500);
            // ToList hands out a copy, so callers never share the list that the receive thread
            // clears and refills.
            return controlDeviceList.ToList();
        }


        /// <summary>
        /// 设置门的二维码参数（新增二维码用户进门）
        /// </summary>
        /// <param name="deviceNo"></param>
        /// <returns></returns>
        public static bool EnableGateQRParams(string deviceNo)
        {
            bool result = false;
            string urlStr = ("{0}" + "/api/ZenrarenSmartGateCommon/OperateGate" + "?key={1}");
            urlStr = string.Format(urlStr, logUrl, secretKey);
            string strResult = "";

            try
            {
                long tempDeviceNo = 0;

                Int64.TryParse(deviceNo, out tempDeviceNo);

                JObject gateCommand = new JObject();
                gateCommand.Add(new JProperty("type", "DK"));
                gateCommand.Add(new JProperty("cmd", "SetOpenMode"));
                gateCommand.Add(new JProperty("data", new JArray(new JObject(new JProperty("DeviceNo", tempDeviceNo), new JProperty("OpenMode", "opX0XXXXXX")))));
                gateCommand.Add(new JProperty("key", 1004));
                string param = gateCommand.ToString();

                strResult = System.Text.RegularExpressions.Regex.Unescape(WieGandWebApiHelper.PushDateToWebApi(urlStr, param, 10000));

                if (strResult.Contains("INVALID_KEY"))
                {
                    result = false;
                }
                else
                {
                    var o = (JObject)JsonConvert.DeserializeObject(strResult);
                    if (o != null && o.Property("message") != null)
                    {
                        var message = (JObject)JsonConvert.DeserializeObject(o["message"].ToString());
                        if (message != null && message["status"] != null)
                        {
                            // This uses the same success rule as OperateGateWebAPI.
                            if (message["status"].ToString().Trim().ToLower() == "success" || message["code"].ToString() == "0")
                            {
                                result = true;
                            }
                        }
                    }
                }
                // This line runs only when no exception occurred, and it logs the reply whether
                // the result is true or false.
                LogHelper.WriteInfoLog(typeof(WieGandSDK), "开关门禁的返回值=" + strResult);

            }
            catch(Exception ex)
            {
                LogHelper.WriteInfoLog(typeof(WieGandSDK), "执行增加门禁接口异常-----" + ex.Message);
                return false;
            }

            return result;
        }
        /// <summary>
        /// 获取AlicloudServer连接状态
        /// </summary>
        /// <returns></returns>
        public static bool GetAccessGateConnStatus()
        {
            // This reports whether the socket has opened since the last error or close; it does
            // not check webSocket.IsAlive.
            return isAutoReconnect;
        }
    }
}
