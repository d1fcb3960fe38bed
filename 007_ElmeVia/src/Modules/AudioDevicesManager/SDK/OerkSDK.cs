/*
 * Talks to a device over UDP. InitServerUDP binds a local datagram socket and starts a thread-pool
 * loop that parses incoming text replies into a shared name-to-bool table. The query methods send
 * text commands to a device and read that table after a fixed 500 ms wait. The table is cleared
 * before each query, so a query returns only replies that arrive within that wait. InitServerUDP
 * must run before any send, because LocalSocket is null until then.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ElmeVia.Modules.AudioDevicesManager.SDK
{
    public class OerkSDK
    {
        /// <summary>
        /// Written by the receive thread and read by the query methods, so every access locks on
        /// the dictionary itself.
        /// </summary>
        private static Dictionary<string, bool> result;
        /// <summary>
        /// Destination port for every send, set to 51201 by the static constructor.
        /// </summary>
        public static int CurrentDeivcePort;
        public static Socket LocalSocket { get; private set; }

        public static EndPoint LocalDeviceServer { get; set; }

        /// <summary>
        ///     创建UDP服务端
        /// </summary>
        public static void InitServerUDP(string ipString,int port)
        {
            // IPAddress.Parse throws on a malformed address string, before any socket is created.
            LocalDeviceServer=new IPEndPoint(IPAddress.Parse(ipString), port);
            BindLocalSocket(LocalDeviceServer);
        }

        private static void BindLocalSocket(object e)
        {
            LocalSocket =
                new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            LocalSocket.Bind((EndPoint)e);
            StartReceive();
        }

        private static bool StartReceive()
        {
            if (LocalSocket == null) return false;
            try
            {
                // Returns true once the loop is queued, not once data has been received.
                ThreadPool.QueueUserWorkItem(new WaitCallback(ReceiveLoop));
                return true;
            }
            catch
            {
                return false;
            }
        }


        private static void ReceiveLoop(object e)
        {
            // Runs until LocalSocket is null or a read returns zero bytes; any exception inside an
            // iteration is swallowed and the loop keeps reading.
            while (LocalSocket != null)
                try
                {
                    var buffer = new byte[10240];
                    EndPoint Remote = new IPEndPoint(IPAddress.Any, 0);
                    var length = LocalSocket.ReceiveFrom(buffer, ref Remote);
                    if (length <= 0)
                        break;
                    string message = Encoding.GetEncoding(DecryptString(99870)).GetString(buffer, 0, length);
                    message = message.Replace(DecryptString(99886), DecryptString(69438));
                    if (message.ToLower() == DecryptString(99892)) continue;
                    if (!message.ToLower().Contains(DecryptString(99900))) continue;
                    message = message.Substring(message.IndexOf(DecryptString(99906)));
                    message = message.Replace(DecryptString(99886), DecryptString(69438));
                    // One datagram may carry several replies, one per line.
                    string[] strs = message.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries); //格式发送或上次多条指令
                    foreach (string item in strs)
                    {
                        string[] arg = item.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);//键值内容
                        // Only lines with exactly nine non-empty ';' fields count: field 0 becomes
                        // the key and field 2 decides the bool, so a later reply for the same key
                        // overwrites the earlier one.
                        if (arg.Length != 9) continue;
                        string key = arg[0];
                        bool value = arg[2] == DecryptString(99912);
                        lock (result)
                        {
                            if (result.ContainsKey(key))
                                result[key] = value;
                            else
                                result.Add(key, value);
                        }
                    }
                }
                catch
                {
                }
        }

        /// <summary>
        ///     发送数据
        /// </summary>
        /// <param name="hostIp"></param>
        /// <param name="stringBuilder"></param>
        public static void SendTxtData(string hostIp, string stringBuilder)
        {
            var data = Encoding.GetEncoding(DecryptString(99870)).GetBytes(stringBuilder);
            IPEndPoint Remote = new IPEndPoint(IPAddress.Parse(hostIp), CurrentDeivcePort);
            // Throws if InitServerUDP has not yet created LocalSocket.
            LocalSocket.SendTo(data, Remote);
        }

        /// <summary>
        ///     获得设备单个状态
        /// </summary>
        /// <returns></returns>
        public static bool GetDeviceState(string hostIp, string deviceName, string stringBuilder)
        {
            // A false result means either that the device reported false or that no reply for
            // deviceName arrived within 500 ms.
            lock (result) result.Clear();
            bool g = false;
            SendTxtData(hostIp, stringBuilder);
            Thread.Sleep(500);
            lock (result)
            {
                if (result.ContainsKey(deviceName))
                {
                    g = result[deviceName];
                }
            }
            return g;

        }

        /// <summary>
        ///     获取设备所有节点状态
        /// </summary>
        /// <param name="hostIp"></param>
        /// <returns></returns>
        public static Dictionary<string, bool> GetAllDeviceState(string hostIp,List<string> statusString)
        {
            lock (result) result.Clear();
            // The collected entries are copied into this new dictionary, so the caller's result is
            // not affected when the receive thread later changes result.
            var states = new Dictionary<string, bool>();
            foreach (var item in statusString)
            {
                SendTxtData(hostIp, item);
            }
            Thread.Sleep(500);
            lock (result)
            {
                if (result != null && result.Count > 0)
                {
                    foreach (var item in result)
                        if (states.ContainsKey(item.Key))
                            states.Add(item.Key, item.Value);
                        else
                            states[item.Key] = item.Value;
                }
            }
            return states;
        }

        static OerkSDK()
        {
            result = new Dictionary<string, bool>();
            CurrentDeivcePort = 51201;
        }

        private static string DecryptString(int id)
        {
            // Looks up the string for id through
            // VxD7baY7Ab3TZhuo4x8.fh9VKdYqUooUTNT3Tmd.fqVfoPEHkE and casts the returned object to
            // string.
            return (string)VxD7baY7Ab3TZhuo4x8.fh9VKdYqUooUTNT3Tmd.fqVfoPEHkE(id);
        }
    }
}
