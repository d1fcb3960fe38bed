/*
 * Keeps one static WebSocket connection to the gate controller and turns what it pushes into
 * callbacks and a cached device list. ConnectWebSocket has SetWebSocket build the socket only when
 * none exists, attaching open, error, close and message handlers, and then connects synchronously.
 * Open, error and close set isAutoReconnect and report through NoticeAccessGateConnResDelegate.
 * Error and close also hand off to ReConnect, which waits, reconnects asynchronously and, if that
 * call throws, rebuilds the socket. Each message frame is a JSON array whose elements go either to
 * NoticeGateMessageDelegate as swipe records or, for status frames, into controlDeviceList, which
 * GetAccessGateData reads.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Sockets;
using WebSocketSharp;
using IxdaVio.Common;
using IxdaVio.Enum;
using QuaviNex.Log;
using IxdaVio.SDK;
using IxdaVio.Model;
using System.Threading;
using System.Threading.Tasks;
using System.Text.RegularExpressions;

namespace IxdaVio.SDK
{
    /// <summary>
    /// 广告机SDK提供的接口类
    /// </summary>
    public partial class WieGandSDK
    {
        // 1 while a ReConnect call is waiting to reconnect; other calls return at once.
        private static int reConnectPending;

        /// <summary>
        /// 连接信息智能门禁
        /// </summary>
        /// <returns></returns>
        private static bool ConnectWebSocket()
        {
            bool IsOK = false;
            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ffffff") + " 操作：调用初始化字符串初始化门禁后的变量 logUrl=" + logUrl);
            // SetWebSocket builds a socket only when the field is null, so a repeat call reuses
            // the existing socket and its handlers and simply connects it again.
            SetWebSocket();
            try
            {
                if (webSocket != null)
                {
                    // Connect blocks while the handshake runs, and any exception it throws lands
                    // in the catch below. The OnOpen handler, not this method, sets
                    // isAutoReconnect, so a true return here only means that Connect did not
                    // throw.
                    webSocket.Connect();
                    IsOK = true;

                }
            }
            catch (Exception ex)
            {
                // Clearing the field makes the next ConnectWebSocket or SetWebSocket call build a
                // fresh socket with new handlers instead of reusing this one.
                webSocket = null;
                Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ffffff") + "Ex异常：" + ex.Message);
                IsOK = false;
            }
            return IsOK;
        }

        /// <summary>
        /// 创建webSocket对象并设置超时时间
        /// </summary>
        private static void SetWebSocket()
        {
            if (webSocket == null)
            {
                // The address comes from logUrl and gatePort, which InitSmartGateDevice stores
                // before it calls ConnectWebSocket. The empty array means that no subprotocols are
                // requested.
                webSocket = new WebSocket("ws://" + logUrl + ":" + gatePort.ToString(), new string[] { });
                // WaitTime limits how long the library waits for protocol replies such as a pong
                // or a close.
                webSocket.WaitTime = TimeSpan.FromSeconds(10);

                // Handlers are attached only here, once for each socket object, so building a new
                // socket is the only way they get attached again.
                webSocket.OnOpen += (o, y) =>
                {
                    var time = DateTime.Now;
                    Console.WriteLine(time.ToString("yyyy-MM-dd HH:mm:ss ffffff") + "线程：ConnectionMethod内 openSocket成功");
                    if (y != null && NoticeAccessGateConnResDelegate != null)
                    {
                        NoticeAccessGateConnResDelegate(true, "");
                    }
                    // GetAccessGateConnStatus reports this flag, and InitSmartGateDevice returns
                    // early while it is true.
                    isAutoReconnect = true;
                };
                webSocket.OnError += (o, y) =>
                {
                    var IsConnectedBool = false;
                    // Clearing the flag lets a later InitSmartGateDevice call run a full connect
                    // again instead of returning early.
                    isAutoReconnect = false;
                    if (y != null && NoticeAccessGateConnResDelegate != null)
                    {
                        // If the error carries no Exception, its message is passed instead.
                        NoticeAccessGateConnResDelegate(IsConnectedBool, y.Exception != null ? y.Exception.ToString() : y.Message);
                    }
                    // Both error and close call ReConnect; ReConnect lets only one pending
                    // attempt wait at a time.
                    ReConnect();
                };
                webSocket.OnClose += (o, y) =>
                {
                    var IsConnectedBool = false;
                    isAutoReconnect = false;
                    if (y != null && NoticeAccessGateConnResDelegate != null)
                    {
                        // A close passes its reason text, which may be empty, as the failure
                        // message.
                        NoticeAccessGateConnResDelegate(IsConnectedBool, y.Reason);
                    }
                    ReConnect();
                };
                // Empty frames and pings are dropped before any parsing. Everything else is parsed
                // element by element, with per-element exceptions caught and logged.
                webSocket.OnMessage += (o, y) =>
                {
                    var time = DateTime.Now;

                    if (y == null)
                    {
                        Console.WriteLine(time.ToString("yyyy-MM-dd HH:mm:ss ffffff") + "ConnectResult.Exception：返回空");
                        return;
                    }

                    if (y.Data == null)
                    {
                        Console.WriteLine(time.ToString("yyyy-MM-dd HH:mm:ss ffffff") + "ConnectResult.Exception：返回数据为空");
                        return;
                    }

                    if (y.IsPing)
                    {
                        return;
                    }

                    var strData = Regex.Unescape(y.Data);

                    // The frame is expected to be a JSON array at the top level, because the
                    // result of DeserializeObject is cast straight to JArray.
                    var resJArray = (JArray)JsonConvert.DeserializeObject(strData);

                    if (resJArray != null && resJArray.Count > 0)           //服务器发送过来的数组中元素的个数大于0
                    {
                        foreach (JToken token in resJArray)
                        {
                            JObject o1 = JObject.Parse(token.ToString());
                            // Elements that carry a "key" property are treated as swipe records.
                            // Every other element goes to the board-info test and, failing that,
                            // to the status branch.
                            if (o1 != null && o1.Property("key") != null)
                            {
                                time = DateTime.Now;
                                Console.WriteLine(time.ToString("yyyy-MM-dd HH:mm:ss ffffff") + "服务器发送命令：" + strData);

                                try
                                {
                                    var obj = (JObject)JsonConvert.DeserializeObject(token.ToString());

                                    if (obj == null)
                                    {
                                        time = DateTime.Now;
                                        Console.WriteLine(time.ToString("yyyy-MM-dd HH:mm:ss ffffff") + "解析数据为空：" + token.ToString());
                                    }
                                    else
                                    {
                                        // The indexer returns null for a missing field, so a
                                        // record without cardCode throws here and is logged by the
                                        // catch below, and the delegate is never called.
                                        var cardCode = obj["cardCode"].ToString();
                                        time = DateTime.Now;
                                        Console.WriteLine(time.ToString("yyyy-MM-dd HH:mm:ss ffffff") + "卡号：" + cardCode);
                                        // These two int casts are not stored in the model, but
                                        // they make a record whose deviceNo or GateNo is missing
                                        // or not an integer throw before any callback runs.
                                        // swipeMode is read as a string, so both the number 1 and
                                        // the string "1" compare equal to "1".
                                        var deviceNo = (int)obj["deviceNo"];
                                        var gateNo = (int)obj["GateNo"];
                                        var swipeMode = (string)obj["swipeMode"];

                                        var swipeCardModelInfo = new SwipeCardModelInfo();
                                        swipeCardModelInfo.CardNo = cardCode;
                                        swipeCardModelInfo.Description = "刷卡";
                                        swipeCardModelInfo.DeviceNo = obj["deviceNo"].ToString();
                                        swipeCardModelInfo.Efficient = "";
                                        swipeCardModelInfo.GateNo = obj["GateNo"].ToString();
                                        swipeCardModelInfo.MsgTime = DateTime.Now;
                                        // Any swipeMode other than "1", including a missing one,
                                        // maps to 2.
                                        swipeCardModelInfo.SwipeMode = (swipeMode == "1" ? 1 : 2);   //1为韦根  2为电脑远程

                                        if (NoticeGateMessageDelegate != null)
                                        {
                                            // The delegate receives the whole unescaped frame, not
                                            // just this element.
                                            NoticeGateMessageDelegate(strData, swipeCardModelInfo);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    time = DateTime.Now;
                                    Console.WriteLine(time.ToString("yyyy-MM-dd HH:mm:ss ffffff") + "异常信息：" + ex.Message);
                                }
                            }
                            else
                            {
                                var callbackData = "";
                                try
                                {

                                    var obj = (JObject)JsonConvert.DeserializeObject(token.ToString());

                                    #region 同步门的控制板信息
                                    // Board-info records need both CardNo and description. An
                                    // element that fails this test, including one whose
                                    // description contains SwipeCardToCloudApi, falls into the
                                    // status branch instead.
                                    if (obj != null && obj["CardNo"] != null && obj["description"] != null && (obj["description"].ToString() != null && !obj["description"].ToString().Contains("SwipeCardToCloudApi")))
                                    {
                                        var swipeCardModelInfo = new SwipeCardModelInfo();

                                        Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ffffff") + "推送API的基本信息" + strData + " 数据：" + obj.ToString());

                                        // Each field is copied in its own try block. A missing
                                        // field makes ToString throw on null, which only leaves
                                        // that property unset and appends a tag to callbackData.
                                        // The delegate is still called with the remaining fields.
                                        try
                                        {
                                            swipeCardModelInfo.CardNo = obj["CardNo"].ToString();
                                        }
                                        catch
                                        {
                                            callbackData = callbackData + ":SwipeCardModelInfo-CardNo出错";
                                        }

                                        try
                                        {
                                            swipeCardModelInfo.Description = obj["description"].ToString();
                                        }
                                        catch
                                        {
                                            callbackData = callbackData + ":SwipeCardModelInfo-Description出错";
                                        }

                                        try
                                        {
                                            swipeCardModelInfo.DeviceNo = obj["deviceNo"].ToString();
                                        }
                                        catch
                                        {
                                            callbackData = callbackData + ":SwipeCardModelInfo-DeviceNo出错";
                                        }

                                        try
                                        {
                                            swipeCardModelInfo.Efficient = obj["efficient"].ToString();
                                        }
                                        catch
                                        {
                                            callbackData = callbackData + ":SwipeCardModelInfo-Efficient出错";
                                        }


                                        try
                                        {
                                            swipeCardModelInfo.GateNo = obj["GateNo"].ToString();
                                        }
                                        catch
                                        {
                                            callbackData = callbackData + ":SwipeCardModelInfo-GateNo出错";
                                        }

                                        try
                                        {
                                            // msgTime is parsed with Convert.ToDateTime under the
                                            // current culture. If parsing fails, the receive time
                                            // is used instead.
                                            swipeCardModelInfo.MsgTime = Convert.ToDateTime(obj["msgTime"].ToString());
                                        }
                                        catch
                                        {
                                            callbackData = callbackData + ":SwipeCardModelInfo-msgTime出错";
                                            swipeCardModelInfo.MsgTime = DateTime.Now;
                                        }

                                        try
                                        {
                                            swipeCardModelInfo.SwipeMode = (obj["swipeMode"].ToString() == "1" ? 1 : 2);   //1为韦根  2为电脑远程
                                        }
                                        catch
                                        {
                                            callbackData = callbackData + ":SwipeCardModelInfo-SwipeMode出错";
                                        }

                                        try
                                        {
                                            if (NoticeGateMessageDelegate != null)
                                            {
                                                NoticeGateMessageDelegate(strData, swipeCardModelInfo);
                                            }

                                        }
                                        catch
                                        {
                                            callbackData = callbackData + ":NoticeGateMessageDelegate出错";
                                        }
                                    }
                                    #endregion

                                    #region 同步门状态
                                    else
                                    {
                                        // The list is cleared only once the frame is seen to
                                        // carry status data.

                                        JArray jarrayStatus = (JArray)JArray.Parse(y.Data);

                                        // A frame counts as status data only if its first element
                                        // has refreshTime. This branch runs once for each element
                                        // that reaches it, and each run clears the list and
                                        // rebuilds it from the whole frame, so the result is the
                                        // same as a single pass.
                                        if (jarrayStatus!=null && jarrayStatus.Count > 0 && jarrayStatus[0]["refreshTime"]!=null)
                                        {
                                            controlDeviceList.Clear();

                                            for (var iLimit = 0; iLimit < jarrayStatus.Count; iLimit++)
                                            {
                                                // DateTime.Parse uses the current culture. A bad
                                                // value throws out of the loop after the list has
                                                // already been cleared, which leaves the list partly
                                                // filled.
                                                var refreshTime = DateTime.Parse((string)jarrayStatus[iLimit]["refreshTime"]);

                                                var controlSN = (int)jarrayStatus[iLimit]["deviceNo"];

                                                // The gate count is the device number divided by
                                                // 100000000, rounded down. For example, 412345678
                                                // gives 4 entries with GateIndex 1 to 4, while any
                                                // number under 100000000 adds no entries.
                                                for (var i = 1; i <= (int)Math.Floor((decimal)controlSN / 100000000); i++)
                                                {
                                                    ControlDevice controlDevice = new ControlDevice();

                                                    controlDevice.ControlSN = controlSN.ToString();

                                                    controlDevice.GateIndex = i;

                                                    controlDevice.RefreshTime = refreshTime.ToString();

                                                    controlDeviceList.Add(controlDevice);
                                                }

                                            }
                                        }

                                    }
                                    #endregion
                                }
                                catch (Exception ex)
                                {
                                    // callbackData only appears in this log line, so the field
                                    // errors collected above are not reported unless a later
                                    // exception occurs.
                                    Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ffffff") + "Ex获取门禁板上初始信息异常" + ex.Message + " callbackData：" + callbackData);
                                }
                            }
                        }
                    }
                };

                // The retry count restarts only when a new socket is built, and that includes the
                // rebuild done in ReConnect.
                reConnectTimes = 0;
            }
        }

        /// <summary>
        /// 重连
        /// </summary>
        private static async void ReConnect()
        {
            // Math.Pow(2, 2000) overflows to positive infinity, so Math.Min always yields 60000
            // and every wait is 60 seconds, whatever the random term adds.
            var delay = (int)Math.Min(60000, 1000 * Math.Pow(2, 2000) + new Random().Next(0, 1000));
            var isFailed = false;
            // Only the caller that changes the flag from 0 to 1 goes on; every concurrent caller
            // returns at once.
            if (Interlocked.CompareExchange(ref reConnectPending, 1, 0) != 0)
            {
                return;
            }
            try
            {
                // After 10000 attempts, the flag is released and nothing more is tried until
                // SetWebSocket builds a new socket, which resets the count.
                if (reConnectTimes >= 10000)
                {
                    Console.WriteLine("reConnect次数已达上限");
                    Interlocked.Exchange(ref reConnectPending, 0);
                    return;
                }
                reConnectTimes++;
                Console.WriteLine(string.Format("重连第{0}次", reConnectTimes));
                await Task.Delay(delay);
                // The flag is released before connecting, so an error or close raised by this
                // attempt can start the next wait.
                Interlocked.Exchange(ref reConnectPending, 0);
                // ConnectAsync is not awaited. Its outcome is reported through the socket
                // handlers, and only an exception thrown by the call itself, for example on a null
                // socket, reaches the catch.
                webSocket.ConnectAsync();
            }
            catch
            {
                isFailed = true;
            }

            if (isFailed)
            {
                var isRetry = false;
                try
                {
                    // The old socket is dropped without being closed. SetWebSocket then builds a
                    // new one with fresh handlers and a zero retry count.
                    webSocket = null;
                    SetWebSocket();
                    webSocket.ConnectAsync();
                }
                catch
                {
                    isRetry = true;
                }

                if (isRetry)
                {
                    // If even the rebuild throws, the method waits another delay and starts over.
                    // The recursive call passes through the same pending-flag check.
                    await Task.Delay(delay);
                    ReConnect();
                }
            }
        }
    }
}
