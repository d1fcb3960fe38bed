using System;
using System.Net.Sockets;
using WebSocketSharp.Server;
using WebSocketSharp;
using System.Runtime.CompilerServices;
using System.Windows;
using GarviTro.VersionManager;
using QuaviNex.Log;
using ElmeVia.Modules.StaticVariables;

namespace ElmeVia.Modules.Modules
{
    /// <summary>
    /// Local relay between the face-recognition device and back-office clients on the /FaceSvr
    /// path.
    /// </summary>
    public class FaceRecognitionWebSocket
    {
        public static WebSocketServer _server;

        /// <summary>
        /// Binds to loopback only, so just processes on this machine can connect.
        /// </summary>
        public static void InitFaceDeviceWebsocketServer()
        {
            // Any failure, such as a port already in use, is logged and leaves _server unset, so the
            // send methods below then send nothing.
            try
            {
                string url = GetFaceWSPort();
                _server = new WebSocketServer("ws://127.0.0.1:" + url);
                _server.AddWebSocketService<CustomWebSocketService>("/FaceSvr");
                _server.Start();
                Console.WriteLine("WebSocket server started on ws://127.0.0.1:"+url+"/FaceSvr");
                LogHelper.WriteDebugLog(typeof(FaceRecognitionWebSocket), "WebSocket server started on ws://127.0.0.1:" + url+ "/FaceSvr" );
            }
            catch (Exception ex)
            {
                LogHelper.WriteDebugLog(typeof(FaceRecognitionWebSocket), "WebSocket server start failed: " + ex);
                _server = null;
            }
            
        }
        /// <summary>
        /// 中转到后台客户端的消息 只会推给人脸识别客户端
        /// </summary>
        /// <param name="clientId"></param>
        /// <param name="message"></param>
        public static void SendMessageToClient(string clientId,string message)
        {
            var host = _server?.WebSocketServices["/FaceSvr"];
            if (host != null && host.Sessions != null)
            {
                host.Sessions.SendTo(message, clientId);
            }
        }
        /// <summary>
        /// 中转到人脸识别客户端的消息 会推给所有的后台客户端
        /// </summary>
        /// <param name="message"></param>
        public static void SendMessageToClient(string message)
        {
            // Sends one copy to every session key in CurrentWSClientMap; the map must hold session
            // IDs of this service. The map is walked under the lock the sessions take to change it.
            var host = _server?.WebSocketServices["/FaceSvr"];
            if (host != null && host.Sessions != null)
            {
                lock (PublicVariables.CurrentWSClientMap)
                {
                    foreach (var client in PublicVariables.CurrentWSClientMap)
                    {
                        host.Sessions.SendTo(message, client.Key);
                    }
                }
            }
        }
        /// <summary>
        /// 获取人脸识别端IP端口号
        /// </summary>
        /// <returns></returns>
        public static string GetFaceWSPort()
        {
            // The port follows the running edition; editions not listed below, and those with
            // empty cases, keep the default 8066.
            VersionManage versionManage = new VersionManage();
            string url = "8066";
            SoftVersionType softVersion = versionManage.CurrentSoftVersion;
            switch (softVersion)
            {
                case SoftVersionType.标准版:
                    url = "8066";
                    break;
                case SoftVersionType.温泉版:
                    url = "8145";
                    break;
                case SoftVersionType.游艇会所版:
                    url = "8163";
                    break;
                case SoftVersionType.招待所专业版:
                    url = "8229";
                    break;
                case SoftVersionType.顺邦1:
                    break;
                case SoftVersionType.顺邦2:
                    break;
                case SoftVersionType.方舱收费:
                    break;
                case SoftVersionType.漫乐居:
                    url = "8166";
                    break;
                case SoftVersionType.顺邦3:
                    break;
                case SoftVersionType.阿恋酒店版:
                    url = "8161";
                    break;
            }
            return url;
        }
    }
}
