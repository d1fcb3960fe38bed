using GarviTro.Common;
using GarviTro.VersionManager;

namespace ElmeVia.Common
{
    /// <summary>
    /// WebSocket中Url设置
    /// </summary>
    public class WebSocketUtil
    {
        /// <summary>
        /// 获取WebSocket链接
        /// </summary>
        /// <param name="clientFlag">客户端标志</param>
        /// <returns>Websocket Url</returns>
        public static string GetWebSocketUrl(bool clientFlag = false)
        {
            // Created fresh on each call only to read CurrentSoftVersion below.
            VersionManage _versionFuc = new VersionManage();
            var httpUrl = "";
            string port = EfConstantHelper.GetServerPort();
            // The unset marker counts as no port, so the edition defaults below can apply; any
            // other string, valid or not, is used as the port.
            if (port == "<unset-port>")
            {
                port = "";
            }
            // A configured port is used as it is; with none, a listed edition takes its fixed port.
            var realPort = port;
            SoftVersionType type = _versionFuc.CurrentSoftVersion;
            // Each listed edition keeps a configured port and only fills in its own fixed port
            // when the string is empty.
            switch (type)
            {
                case SoftVersionType.almeren:
                    if (string.IsNullOrEmpty(port))
                    {
                        realPort = "<port-a>";
                    }
                    break;
                case SoftVersionType.思灵:
                    if (string.IsNullOrEmpty(port))
                    {
                        realPort = "<port-b>";
                    }
                    break;
                case SoftVersionType.佩星:
                    if (string.IsNullOrEmpty(port))
                    {
                        realPort = "<port-c>";
                    }
                    break;
                case SoftVersionType.柳职:
                    if (string.IsNullOrEmpty(port))
                    {
                        realPort = "<port-d>";
                    }
                    break;
                case SoftVersionType.游猫:
                    if (string.IsNullOrEmpty(port))
                    {
                        realPort = "<port-e>";
                    }
                    break;
                case SoftVersionType.云端计时:
                    if (string.IsNullOrEmpty(port))
                    {
                        realPort = "<port-f>";
                    }
                    break;
                // Editions not named above get <port-b>, which replaces even a configured port.
                default:
                    realPort = "<port-b>";
                    break;
            }
            if (clientFlag)
            {
                httpUrl = "ws://127.0.0.1:" + realPort;
            }
            else
            {
                httpUrl = "ws://127.0.0.1:" + realPort;
            }
            return httpUrl;
        }
    }
}
