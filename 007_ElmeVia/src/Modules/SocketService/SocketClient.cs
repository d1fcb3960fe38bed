using WebSocketSharp;

namespace ElmeVia.Modules.SocketService
{
    /// <summary>
    /// 向其他终端推送消息的套接字客户端（如清扫记录的主键）。
    /// 未建立连接时 IsConnected 为 false，调用方据此不发送。
    /// </summary>
    public class SocketClient
    {
        private static readonly SocketClient instance = new SocketClient();

        private WebSocket socket;

        public static SocketClient Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// 是否已连接
        /// </summary>
        public bool IsConnected
        {
            get { return socket != null && socket.ReadyState == WebSocketState.Open; }
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        public void SendMessage(string message)
        {
            if (IsConnected)
            {
                socket.Send(message);
            }
        }
    }
}
