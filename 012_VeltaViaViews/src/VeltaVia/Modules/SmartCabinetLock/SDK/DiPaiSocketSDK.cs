/*
 * Reads a JSON list of lock servers, each with a range of lock numbers, from a config file. When
 * at least one server is configured, it starts a background loop that works through a queue of
 * open requests, handling at most one request per pass. Callers add requests through OperDoor,
 * which maps a lock code to a hand number. On each pass the loop takes the first task that is not
 * completed and finds the server whose range covers that number. It builds an 11-byte frame with
 * the number and an XOR checksum, reconnects the shared static socket to that server and sends the
 * frame. The queue list is the lock object shared by callers and the loop, and InitLock must run
 * first because OperDoor does nothing until InitLock has turned the feature on.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;
using System.Threading.Tasks;
using ElmeVia.Common;

namespace VeltaVia.Modules.SmartCabinetLock.SDK
{
    /// <summary>
    /// 恩隐特储物柜开门，智能锁猫眼打开
    /// </summary>
    public class DiPaiSocketSDK
    {
        /// <summary>
        /// 是否需要锁开门
        /// </summary>
        public static bool NeedOperShowDoor = false;
        /// <summary>
        /// 是否需要开助手
        /// </summary>
        private static bool OpenAssistant = false;
        /// <summary>
        /// 智能猫眼开门自动开助手的任务队列
        /// </summary>
        public static List<HandTask> OpenHandTasks = new List<HandTask>();
        /// <summary>
        /// 智能猫眼的地址列表
        /// </summary>
        static List<LockServerInfo> smartLockServerList = new List<LockServerInfo>();


        /// <summary>
        /// Holds the one current connection; InitSocket replaces it on every send, so only one lock
        /// server is connected at a time.
        /// </summary>
        static Socket _Socket = null;
        /// <summary>
        /// Receive buffer reused by every BeginReceive; each callback decodes only the bytes
        /// EndReceive reports, up to 1024.
        /// </summary>
        static byte[] _Data = new byte[1024];
        /// <summary>
        /// 智能锁猫眼初始化，获取服务器，端口，柜号区间，并启动线程用于自动根据存取物品时间关柜子
        /// </summary>
        public static void InitLock()
        {
            // The config is looked up next to the executable; without the file NeedOperShowDoor
            // stays false and every later OperDoor call returns at once.
            var jsonFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"EnyunSmartLockConfig.json");
            if (!File.Exists(jsonFile))
                return;

            // OpenAssistant becomes true only once the loop has started, so further InitLock calls
            // after a successful start read nothing and never start a second loop.
            if (!OpenAssistant)
            {
                string jsonContent = File.ReadAllText(jsonFile);
                if (string.IsNullOrEmpty(jsonContent))
                {
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(DiPaiSocketSDK), "加载恩隐智能猫眼系统的服务端IP配置为空");
                    return;
                }

                JObject jObject = JsonConvert.DeserializeObject(jsonContent) as JObject;
                if (jObject != null)
                {
                    // The array is turned back into text and parsed again; an empty array prints
                    // as "[]" and leaves the feature off without any log entry.
                    string _str = jObject["smartLockServerList"].ToString();
                    if (_str != "[]")
                    {
                        JArray jArray = JsonConvert.DeserializeObject(_str) as JArray;
                        if (jArray != null && jArray.Count > 0)
                        {
                            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(DiPaiSocketSDK), "获取智能锁猫眼的配置信息：" + _str);
                            foreach (JToken item in jArray)
                            {
                                // Each element maps by field name onto server, port, minno and
                                // maxno; elements that deserialize to null are skipped.
                                LockServerInfo smartLockServerInfo = JsonConvert.DeserializeObject<LockServerInfo>(item.ToString());
                                if (smartLockServerInfo != null)
                                {
                                    smartLockServerList.Add(smartLockServerInfo);
                                }
                            }

                            if (smartLockServerList.Count > 0)
                            {
                                NeedOperShowDoor = true;
                            }
                            else
                            {
                                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(DiPaiSocketSDK), "无法获取智能猫眼服务配置，无需自动开关猫眼助手");
                            }
                        }
                        else
                        {
                            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(DiPaiSocketSDK), "加载恩隐智能猫眼系统的服务端IP配置为空" + _str);
                            return;
                        }

                        if (NeedOperShowDoor)
                        {
                            // The flag is set before the loop starts so this branch runs once;
                            // AutoOpenMchineAssistant is async void and returns at its first
                            // await, so InitLock does not block.
                            OpenAssistant = true;
                            //开启线程自动打开助手
                            AutoOpenMchineAssistant();
                            QuaviNex.Log.LogHelper.WriteInfoLog(typeof(DiPaiSocketSDK), "已启动自动开助手，用于自动关门");
                        }
                    }
                }

            }
        }

        /// <summary>
        /// 智能锁猫眼加入开门任务队列
        /// </summary>
        /// <param name="lockCode"></param>
        public static void OperDoor(string lockCode, bool clearFlag = false, bool isHandNo = false)
        {
            // This method only adds to the queue; the frame is built and sent later by the loop,
            // so an early return here means nothing is sent and the caller gets no signal.
            if (!NeedOperShowDoor)
                return;

            if (string.IsNullOrEmpty(lockCode))
                return;

            string handNo = "";
            // By default lockCode is resolved through HandManager to the hand's v_no, and an
            // unknown code drops the request; with isHandNo the value is queued as given.
            if (!isHandNo)
            {
                base_hand_info info = HandManager.Instance.GetLockHandModel(lockCode);
                if (info == null)
                    return;
                handNo = info.v_no;
            }
            else
            {
                handNo = lockCode;
            }

            HandTask task = new HandTask();
            task.LockNo = handNo;
            task.OpenCompleted = false;
            task.OpenTime = DateTime.Now;
            task.ClearMode = clearFlag;
            // Each task gets a fresh GUID, so queuing the same hand twice gives two tasks that are
            // each sent; the loop later removes tasks by this id.
            task.TaskId = Guid.NewGuid().ToString();
            // The list itself is the lock object the loop also uses, so adding a task and scanning
            // the queue never overlap.
            lock (OpenHandTasks)
            {
                OpenHandTasks.Add(task);
                QuaviNex.Log.LogHelper.WriteInfoLog(typeof(DiPaiSocketSDK), "智能猫眼进入开门队列：" + handNo);
            }
        }

        /// <summary>
        /// 打开柜子
        /// </summary>
        private async static void AutoOpenMchineAssistant()
        {
            // Runs for the life of the process; each pass waits a second and handles at most one
            // task, so a queue of n tasks needs at least n passes.
            while (true)
            {
                await Task.Delay(1000);
                try
                {
                    // Count is read outside the lock; any exception from that read just skips the
                    // pass.
                    if (OpenHandTasks.Count == 0)
                        continue;
                }
                catch
                {
                    continue;
                }

                try
                {
                    HandTask task = null;
                    int totalTaskCount = 0;
                    lock (OpenHandTasks)
                    {
                        // Picks the earliest-added task not yet marked completed; completed tasks
                        // still in the list are passed over.
                        task = OpenHandTasks.Where(t => !t.OpenCompleted).FirstOrDefault();
                        if (OpenHandTasks != null)
                        {
                            totalTaskCount = OpenHandTasks.Count;
                        }
                    }
                    if (task != null)
                    {
                        string taskId = task.TaskId;
                        string lockCode = task.LockNo;
                        int lockNo = 0;
                        // A code that does not parse gives 0, which then matches only a server
                        // whose range includes 0.
                        int.TryParse(lockCode, out lockNo);
                        // The first server whose minno..maxno range, both ends inclusive, contains
                        // the number wins. If none matches, the task is removed from the queue
                        // without sending.
                        LockServerInfo lockServerInfo = smartLockServerList.Where(l => lockNo >= l.minno && lockNo <= l.maxno).FirstOrDefault();
                        if (lockServerInfo == null)
                        {
                            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(DiPaiSocketSDK), "智能猫眼编号不在任何服务端区间内，移出队列：" + lockCode);
                            lock (OpenHandTasks)
                            {
                                OpenHandTasks.Remove(task);
                            }
                            continue;
                        }

                        string serverIP = lockServerInfo.server;
                        string serverPort = lockServerInfo.port;
                        int serverPortInt = 0;
                        // A port that does not parse becomes 0, so the connect inside InitSocket
                        // fails, the error is swallowed and SendData returns 0.
                        int.TryParse(serverPort, out serverPortInt);

                        byte[] sendMessageToServer = new byte[11];
                        sendMessageToServer[0] = 0xE8;
                        sendMessageToServer[1] = 0x0B;
                        sendMessageToServer[2] = 0x04;

                        string sendCommand = "";
                        //编号不够的前部补0
                        if (lockCode.Length < 4)
                        {
                            // Short codes are padded on the left to four characters, so "42"
                            // becomes "0042"; longer codes keep the first four characters, so
                            // "12345" becomes "1234".
                            lockCode = lockCode.PadLeft(4, '0');
                        }
                        //只取前部，过滤掉超过4位的编号
                        if (lockCode.Length > 4)
                        {
                            lockCode = lockCode.Substring(0, 4);
                        }

                        // Each character becomes one byte holding its own hex value in slots 3 to
                        // 6, so "0042" gives 00 00 04 02. A character that is not a hex digit
                        // makes Convert.ToByte throw; the outer catch logs the error and the task
                        // stays in the queue.
                        int index = 0;
                        foreach (char s in lockCode)
                        {
                            byte _r = 0;
                            string sHex = "0x" + s.ToString();
                            _r = Convert.ToByte(sHex, 16);
                            sendMessageToServer[3 + index] = _r;
                            index += 1;
                        }

                        sendMessageToServer[7] = 0x0E;
                        sendMessageToServer[8] = 0x1E;

                        //0C 代表开助手
                        sendMessageToServer[9] = 0x0C;

                        // Get_XOR runs while slot 10 is still zero, so the checksum covers slots 0
                        // to 9. For "0042" the XOR is 0xFD, which is above 0x80 and so becomes
                        // 0x7D; the frame then logs as E8 0B 04 00 00 04 02 0E 1E 0C 7D.
                        byte x = DiPaiSocketSDK.Get_XOR(sendMessageToServer);
                        byte x1 = 0x00;
                        if (x > 0x80)
                        {
                            x1 = (byte)(x - 0x80);
                        }
                        else
                        {
                            x1 = x;
                        }

                        sendMessageToServer[10] = x1;
                        sendCommand = ToHexStrFromByte(sendMessageToServer);
                        //超过3次将标记为打开完成
                        task.SendTimes += 1;
                        // SendTimes counts the passes that reached this point, so the fourth pass
                        // marks the task completed and removes it; that same pass still goes on to
                        // the reachability check and the send below.
                        if (task.SendTimes > 3)
                        {
                            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(DiPaiSocketSDK), "智能猫眼打开异常->发送命令" + sendCommand + "至服务端：" + lockServerInfo.server + ":" + serverPortInt + "，打开编号：" + lockCode + "开门模式：" + task.ClearMode.ToString() + "当前已经开门" + task.SendTimes.ToString() + "次,标记为开门完成");
                            task.OpenCompleted = true;
                            lock (OpenHandTasks)
                            {
                                var t = OpenHandTasks.FirstOrDefault(tk => tk.TaskId == taskId);
                                if (t != null)
                                {
                                    OpenHandTasks.Remove(t);
                                }

                                t = null;
                            }
                        }

                        //检查服务端网络是否连通
                        bool isLock = WinodwsIPUtils.GetIPConnectionState(serverIP);
                        // When the server cannot be reached, the pass ends with the task still
                        // queued, so the next pass tries it again until the counter above removes
                        // it.
                        if (!isLock)
                        {
                            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(DiPaiSocketSDK), "智能猫眼打开异常->发送命令" + sendCommand + "至服务端：" + lockServerInfo.server + ":" + serverPortInt + "，服务端网络不通");
                            continue;
                        }

                        // Each send closes the previous connection and opens a fresh one into the
                        // shared static _Socket; a failed connect is swallowed, and SendData then
                        // returns 0.
                        InitSocket(serverIP, serverPortInt.ToString());
                        //调试打开柜子
                        int sendReuslt = SendData(sendMessageToServer);
                        // Only a positive byte count marks success; a result of 0 or -1 leaves
                        // OpenCompleted false, but the task is removed below in either case.
                        if (sendReuslt > 0)
                        {
                            task.OpenCompleted = true;
                            try
                            {
                                // Writing to the success log is best-effort; any failure is
                                // ignored, so it cannot affect the task.
                                if (!QuaviNex.Common.Logger.IsInitLogger)
                                {
                                    QuaviNex.Common.Logger.InitLogger("智能猫眼开门");
                                }
                                QuaviNex.Common.Logger.Write(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + "->发送命令" + sendCommand + "至服务端：" + lockServerInfo.server + ":" + serverPortInt + "，打开编号：" + lockCode + "开门模式：" + task.ClearMode.ToString() + "，打开任务队列任务数：" + totalTaskCount);
                            }
                            catch
                            {
                            }
                        }

                        // The pause comes before removal, so together with the loop's own delay
                        // each sent task takes about two seconds.
                        await Task.Delay(1000);
                        //将任务移出队列
                        {
                            try
                            {
                                lock (OpenHandTasks)
                                {
                                    // Removal is by TaskId inside the lock, so a task already
                                    // removed by the retry limit is simply not found.
                                    var t = OpenHandTasks.FirstOrDefault(tk => tk.TaskId == taskId);
                                    if (t != null)
                                    {
                                        OpenHandTasks.Remove(t);
                                    }

                                    t = null;
                                }
                            }
                            catch
                            {
                            }
                        }

                        task = null;
                        serverIP = null;
                        lockServerInfo = null;
                        serverIP = null;
                        serverPort = null;
                        sendMessageToServer = null;
                        sendCommand = null;
                    }

                }
                catch (Exception ex)
                {
                    // Any other exception is logged and the loop goes on; the current task is not
                    // removed here, so the next pass picks it again.
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(DiPaiSocketSDK), "智能猫眼设备开始消费打开队列时出错：" + ex?.ToString(), ex);
                    continue;
                }

            }
        }


        /// <summary>
        /// 打开智能锁猫眼助手
        /// </summary>
        /// <param name="lockCode"></param>
        public static void OpenHandLockDoor(string lockCode, bool clearFlag = false, bool isHandNo = false)
        {
            if (!NeedOperShowDoor)
                return;

            if (string.IsNullOrEmpty(lockCode))
                return;

            string handNo = "";
            if (!isHandNo)
            {
                base_hand_info info = HandManager.Instance.GetLockHandModel(lockCode);
                if (info == null)
                    return;
                handNo = info.v_no;
            }
            else
            {
                handNo = lockCode;
            }
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="s"></param>
        /// <param name="str"></param>
        private static void SendDataPack(Socket s, string str)
        {
            byte[] m = System.Text.Encoding.ASCII.GetBytes(str);
            s.BeginSend(m, 0, m.Length, SocketFlags.None, new AsyncCallback(SendCallBack), s);
        }

        /// <summary>
        /// 发送回调
        /// </summary>
        /// <param name="ar"></param>
        private static void SendCallBack(IAsyncResult ar)
        {
            Socket s = (Socket)ar.AsyncState;
            int bytes_sent = s.EndSend(ar);
            Console.WriteLine("共向零售系统发送数据：{0}", bytes_sent);
            s.Shutdown(SocketShutdown.Both);
            s.Close();
        }

        /// <summary>
        /// 初始化猫眼默认连接
        /// </summary>
        /// <param name="serverIp">服务端IP</param>
        /// <param name="serverPort">服务端端口</param>
        public static void InitSocket(string serverIp, string serverPort)
        {
            try
            {
                if (_Socket != null)
                {
                    try
                    {
                        _Socket.Close();
                    }
                    catch
                    {
                    }
                }
                // Parse and Connect run synchronously and throw on a bad address, a refused
                // connection or an invalid port; the catch below swallows these, leaving _Socket
                // set to a socket that is not connected.
                _Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                IPAddress ip = IPAddress.Parse(serverIp);
                IPEndPoint point = new IPEndPoint(ip, Convert.ToInt32(serverPort));
                _Socket.Connect(point);

                WriteLogAndWriteMessage("连接智能锁服务器成功");
                // Receiving starts right after the connect, so replies from the lock server are
                // read through ReceiveData into the shared _Data buffer.
                _Socket.BeginReceive(_Data, 0, _Data.Length, SocketFlags.None, new AsyncCallback(ReceiveData), _Socket);//开始异步接收数据

            }
            catch
            {

            }
        }

        private static void ConnectCallBack(IAsyncResult ar)
        {
            Socket _Socket = ar.AsyncState as Socket;
            if (_Socket != null)
            {
                _Socket.EndConnect(ar);
            }
        }

        /// <summary>
        /// 智能猫眼监听返回数据
        /// </summary>
        /// <param name="ar"></param>
        private static void ReceiveData(IAsyncResult ar)
        {
            try
            {
                // A reply is read only while the socket still looks connected; once the peer
                // closes, or InitSocket closes this socket, the chain of receives stops and any
                // exception is swallowed.
                Socket clientSocket = ar.AsyncState as Socket;
                if (clientSocket != null && SocketConnected(clientSocket))
                {
                    int receiveNumber = clientSocket.EndReceive(ar);
                    // Only the receiveNumber bytes just filled are decoded, using
                    // Encoding.Default.
                    string receiveString = Encoding.Default.GetString(_Data, 0, receiveNumber);

                    WriteLogAndWriteMessage(receiveString);
                }
                if (clientSocket != null && SocketConnected(clientSocket))
                {
                    clientSocket.BeginReceive(_Data, 0, _Data.Length, SocketFlags.None, new AsyncCallback(ReceiveData), clientSocket);//开始监听
                }
            }
            catch (Exception)
            {
            }
        }


        private static bool SocketConnected(Socket s)
        {
            if (s == null)
                return false;

            // Poll waits up to 1000 microseconds; a socket that is readable but has no bytes
            // available means the peer has closed, so it counts as disconnected, as does Connected
            // being false.
            return !((s.Poll(1000, SelectMode.SelectRead) && (s.Available == 0)) || !s.Connected);
        }

        private static void WriteLogAndWriteMessage(string value)
        {
        }



        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="dataMsg">数据包</param>
        /// <returns></returns>
        public static int SendData(byte[] dataMsg)
        {
            // Returns the byte count from Send, 0 when there is no live connection and -1 when
            // Send throws.
            int sendLen = 0;

            //检测Socket的TCP连接是否正常
            if (_Socket != null && SocketConnected(_Socket))
            {
                try
                {
                    sendLen = _Socket.Send(dataMsg);
                }
                catch
                {
                    sendLen = -1;
                }
            }

            return sendLen;
        }


        /// <summary>
        /// 校验码是异或命令中所有异或字节
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private static byte Get_XOR(byte[] Data)
        {
            // XOR over every byte; a slot still zero leaves the result unchanged, and 0xE8 ^ 0x0B,
            // for example, gives 0xE3.
            byte Result = 0x00;
            foreach (byte b in Data)
            {
                Result = (byte)(Result ^ b);
            }
            return Result;
        }

        /// <summary>
        /// 将hex格式字符串按字节转化成byte数组
        /// </summary>
        /// <param name="hexString">两位数HEX进制字符串</param>
        /// <returns></returns>
        public static byte[] ToBytesFromHexString(string hexString)
        {
            try
            {
                // Splits on spaces, drops empty entries and reads each token as base 16, so "E8
                // 0B" gives {0xE8, 0x0B}; a bad token or null input returns null.
                string[] chars = hexString.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                byte[] returnBytes = new byte[chars.Length];
                for (int i = 0; i < chars.Length; i++)
                    returnBytes[i] = Convert.ToByte(chars[i], 16);
                return returnBytes;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        ///  将hex格式字符串按字节转化成string
        /// </summary>        
        public static string ToStringFromHexString(string hexString, Encoding encode)
        {
            // A null from ToBytesFromHexString makes Encoding.GetString throw
            // ArgumentNullException to the caller.
            byte[] bytes = ToBytesFromHexString(hexString);
            return encode.GetString(bytes);
        }

        /// <summary>
        /// 将byte数组转换成16进制的hex字符字符串
        /// </summary>
        /// <param name="byteDatas"></param>
        /// <returns></returns>
        public static string ToHexStrFromByte(byte[] byteDatas)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < byteDatas.Length; i++)
            {
                // Writes two uppercase digits and a space for each byte and trims the last space,
                // so the output parses back through ToBytesFromHexString; an empty array gives an
                // empty string.
                builder.Append(string.Format("{0:X2} ", byteDatas[i]));
            }
            return builder.ToString().Trim();
        }

    }

    /// <summary>
    /// One queued open request; OperDoor creates it, and within this code only the loop changes
    /// OpenCompleted and SendTimes.
    /// </summary>
    public class HandTask
    {
        //柜体号
        public string LockNo;
        //存取物品打卡是否完成
        public bool OpenCompleted;
        //柜门打开时间
        public DateTime OpenTime;
        //是否清物模式
        public bool ClearMode = false;
        //任务标识
        public string TaskId;
        //发送次数
        public int SendTimes;
    }

    /// <summary>
    /// One server entry from the config; minno and maxno are inclusive bounds on the parsed lock
    /// number, and port is kept as text and parsed with int.TryParse before use.
    /// </summary>
    public class LockServerInfo
    {
        //智能猫眼服务器
        public string server;
        //智能猫眼服务端端口
        public string port;
        //智能锁起始编号
        public int minno;
        //智能锁结束编号
        public int maxno;
    }
}
