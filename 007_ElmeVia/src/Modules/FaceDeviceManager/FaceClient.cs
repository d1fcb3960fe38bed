/*
 * Keeps a WebSocket link to the server's /Face endpoint and passes each text it receives to
 * GetFaceResultEvent. FaceWSClient checks two system settings, builds and wires the socket,
 * connects, then blocks on console input. The static _linkError flag is set by open and message
 * and cleared by close and error. Close and error both queue ReConnectFace on the thread pool,
 * where _reconnecting lets only one retry loop run at a time.
 */
using System;
using QuaviNex.Log;
using GarviTro.Common;
using ObleTra;
using WebSocketSharp;
using ElmeVia.Modules.ParameterSetting;

namespace ElmeVia.Modules.FaceDeviceManager
{
    /// <summary>
    /// 配置信息
    /// </summary>
    public class FaceDeviceModel
    {
        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName;

        /// <summary>
        /// 设备IP
        /// </summary>
        public string DeviceIP;

        /// <summary>
        /// 设备UserName
        /// </summary>
        public string DeviceUserName;

        /// <summary>
        /// 设备Pwd
        /// </summary>
        public string DevicePwd;
    }


    /// <summary>
    /// 人脸识别WebSocket客户端
    /// </summary>
    public class FaceRecognitionClient
    {
        #region 事件相关

        /// <summary>
        /// 处理人脸识别结果
        /// </summary>
        /// <param name="resultMsg"></param>
        public delegate void GetFaceResultDelegate(string resultMsg);

        /// <summary>
        /// 人脸识别结果对外事件
        /// </summary>
        public static GetFaceResultDelegate GetFaceResultEvent;

        #endregion

        /// <summary>
        /// 防止连接异常
        /// </summary>
        static bool _linkError = false;

        /// <summary>
        /// 重连进行中标记
        /// </summary>
        static int _reconnecting = 0;

        /// <summary>
        /// 启动人脸识别客户端
        /// </summary>
        public static void FaceWSClient()
        {
            string isDoorFaceDevice =
                DeviceParamenterSetting.GetSystemParameterSettingForKey(
                    DeviceParamenterSetting.i_enable_face_device);

            string isVendingFaceDevice =
                DeviceParamenterSetting.GetSystemParameterSettingForKey(
                    DeviceParamenterSetting.i_vending_face_device);

            // Goes on only when the door setting equals "否" or the vending setting has a value;
            // any other door value with a null or empty vending value returns here.
            if (isDoorFaceDevice != "否" && string.IsNullOrEmpty(isVendingFaceDevice))
            {
                return;
            }

            // True after an open or message, so a repeated start makes no second socket while the
            // link is up.
            if (_linkError)
            {
                return;
            }

            string port = ElmeVia.Modules.Modules.FaceRecognitionWebSocket.GetFaceWSPort();

            string host = GarviTro.Common.EfConstantHelper.GetServerHost();

            WebSocket socket = new WebSocket("ws://" + host + ":" + port + "/Face");
            socket.WaitTime = TimeSpan.FromSeconds(30);

            socket.OnOpen += delegate
            {
                _linkError = true;
                System.Console.WriteLine("与管理软件通讯连接成功");
                // Announces this client with the text FaceClient right after the handshake.
                socket.Send("FaceClient");
                LogHelper.WriteInfoLog(typeof(FaceRecognitionClient), "已经与管理软件通讯");
            };

            socket.OnMessage += (sender, e) =>
            {
                _linkError = true;
                LogHelper.WriteInfoLog(typeof(FaceRecognitionClient), "当前对象未绑定人脸识别对象");
                // Messages are dropped when no handler is subscribed.
                if (GetFaceResultEvent != null)
                {
                    //回传识别结果
                    GetFaceResultEvent(e.Data);
                }
            };

            socket.OnClose += (sender, e) =>
            {
                _linkError = false;
                System.Console.WriteLine("与管理软件通讯连接被中断");
                // The same socket object is handed over and reused for reconnecting.
                System.Threading.ThreadPool.QueueUserWorkItem(ReConnectFace, socket);
            };

            socket.OnError += (sender, e) =>
            {
                _linkError = false;
                System.Console.WriteLine("与管理软件通讯连接异常:" + e.Message);
                System.Threading.ThreadPool.QueueUserWorkItem(ReConnectFace, socket);
            };

            socket.Connect();

            // Blocks the calling thread until a console line is read.
            System.Console.ReadLine();
        }

        /// <summary>
        /// 重新链接
        /// </summary>
        /// <param name="obj"></param>
        static void ReConnectFace(object obj)
        {
            WebSocket socket = (WebSocket)obj;

            // An earlier queued call may already have reconnected.
            if (socket.IsAlive)
            {
                return;
            }

            // Close and error can both queue this method; the exchange lets only the caller that
            // finds 0 go on.
            if (System.Threading.Interlocked.Exchange(ref _reconnecting, 1) == 1)
            {
                return;
            }

            try
            {
                // Waits 5 seconds before each attempt and stops once Connect leaves the socket
                // alive.
                while (!socket.IsAlive)
                {
                    System.Threading.Thread.Sleep(5000);
                    socket.Connect();
                }
            }
            finally
            {
                // Reset in finally so an exception from Connect cannot leave the flag at 1 and
                // block later reconnects.
                System.Threading.Interlocked.Exchange(ref _reconnecting, 0);
            }
            // The flag is set once the link is alive again.
            _linkError = true;
        }

    }
}
