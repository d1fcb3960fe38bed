/*
 * Wraps a native scale-device library behind one shared monitor. The static constructor warms up
 * startup code and builds the shared instance; each constructed monitor registers its two event
 * handlers with the device event hub. StartSession then builds a host and port message,
 * initialises the native layer, hands it the hub's command callback with the caller's window
 * handle, and registers the UDP port; Shutdown uninitialises it, and Transmit forwards messages in
 * between.
 */
using System;
using Startup;

namespace DeviceMonitoring
{
    partial class DeviceMonitor
    {
        /// <summary>
        /// 单例属性
        /// </summary>
        private static DeviceMonitor instance;

        /// <summary>
        /// 单例属性
        /// </summary>
        static public DeviceMonitor GetSharedInstance()
        {
            return instance;
        }

        /// <summary>
        /// Runs once, before first use of the type, so GetSharedInstance returns this instance
        /// rather than null; warm-up is called here and again inside the constructor.
        /// </summary>
        static DeviceMonitor()
        {
            EnsureLoaded();
            instance = new DeviceMonitor();
        }

        /// <summary>
        /// 初始化构造，注册几个事件用于调用
        /// </summary>
        public DeviceMonitor()
        {
            EnsureLoaded();
            InitializeInstance(this);
            SubscribePgEvent(new BribeRo.MelbeToDevice.PGEventHandler(OnPgEvent));
            SubscribeInfoEvent(new BribeRo.MelbeToDevice.InfoEventHandler(OnInfoEvent));
        }


        /// <summary>
        /// 借用事件处理方法，完成信息交换
        /// </summary>
        public void StartSession(IntPtr handle, int port = 8900)
        {
            String info;
            info = GetHostAndPortInfo(port);
            SmartBellInterop.SmartBellNative.Init();
            SmartBellInterop.SmartBellNative.SetMessageCallbackIF8((SmartBellInterop.SmartBellNative.EquipmentMessageCallback)BellDeviceBridge.DeviceEventHub.CommandCallback, handle);
            SmartBellInterop.SmartBellNative.AddEquipmentIpPort((uint)port, 1);
            LogInfo(typeof(DeviceMonitor), "和电子秤预定指定端口成功：" + info);
        }

        /// <summary>
        /// 取消借用
        /// </summary>
        public void Shutdown()
        {
            SmartBellInterop.SmartBellNative.UnInit();
            LogInfo(typeof(DeviceMonitor), "和电子秤取消指定端口借用");
        }

        /// <summary>
        /// Passes all three arguments unchanged to the native send call, with no check of session
        /// state.
        /// </summary>
        public void Transmit(String content, UInt32 command, Int32 flag)
        {
            SmartBellInterop.SmartBellNative.SendUpdateTimeMessage(content, command, flag);
        }

        /// <summary>
        /// 获取主机ip和当前实际绑定的端口
        /// </summary>
        private String GetHostAndPortInfo(int port)
        {
            String info;
            info = "";
            System.Net.IPAddress[] addresses;
            addresses = System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName());
            for (int index = 0; index < addresses.Length; index++)
            {
                System.Net.IPAddress address;
                address = addresses[index];
                if (address.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    continue;
                }
                info = "电脑IP: " + address.ToString();
            }
            if (IsListeningPort(port))
            {
                info = info + "\n";
            }
            else
            {
                info = info + "实际绑定UDP端口: " + port;
            }
            return info;
        }

        /// <summary>
        /// 判断指定端口是否已在监听列表
        /// </summary>
        static bool IsUdpPortListening(Int32 port)
        {
            bool listening;
            listening = false;
            System.Net.IPEndPoint[] endPoints;
            endPoints = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().GetActiveUdpListeners();
            for (int index = 0; index < endPoints.Length; index++)
            {
                if (endPoints[index].Port != port)
                {
                    continue;
                }
                listening = true;
                break;
            }
            return listening;
        }

        /// <summary>
        /// 取字符串的占位数目
        /// </summary>
        static public int CountSingleByteChars(object text)
        {
            String value;
            value = (String)text;
            int width;
            width = 0;
            Int32 index;
            index = 0;
            while (index < value.Length)
            {
                if (System.Text.Encoding.Default.GetBytes(value.Substring(index, 1)).Length > 1)
                {
                    width += 2;
                }
                else
                {
                    width++;
                }
                index++;
            }
            return width;
        }

        /// <summary>
        /// 秤重设备事件处理
        /// </summary>
        void OnPgEvent(int first, int second, int third, String text)
        {
        }

        /// <summary>
        /// 地磅高音喇叭设备事件处理
        /// </summary>
        void OnInfoEvent(String first, String second)
        {
        }

        internal static void EnsureLoaded()
        {
            Bootstrap.StartupHelper.Warmup();
        }

        internal static void SubscribePgEvent(BribeRo.MelbeToDevice.PGEventHandler handler)
        {
            BellDeviceBridge.DeviceEventHub.AddPgListener(handler);
        }

        internal static void SubscribeInfoEvent(BribeRo.MelbeToDevice.InfoEventHandler handler)
        {
            BellDeviceBridge.DeviceEventHub.AddInfoListener(handler);
        }

        internal static void LogInfo(Type type, String message)
        {
            QuaviNex.Log.LogHelper.WriteInfoLog(type, message);
        }

        internal static bool IsListeningPort(int port)
        {
            return IsUdpPortListening(port);
        }
    }
}
