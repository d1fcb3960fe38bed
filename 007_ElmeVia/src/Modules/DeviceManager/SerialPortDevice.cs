using System.IO.Ports;

namespace ElmeVia.Modules.DeviceManager
{
    /// <summary>
    /// 智能包房串口设备：桌台订单变更、清台记录经串口通知包房设备。
    /// 串口未打开时 IsSmartRoomOpen 为 false，调用方据此不发送。
    /// </summary>
    public static class SerialPortDevice
    {
        private static SerialPort smartRoomPort;

        /// <summary>
        /// 智能包房串口是否已打开
        /// </summary>
        public static bool IsSmartRoomOpen()
        {
            return smartRoomPort != null && smartRoomPort.IsOpen;
        }

        /// <summary>
        /// 通知订单已变更（订单号）
        /// </summary>
        public static void SendOrderChanged(string orderNo)
        {
            if (IsSmartRoomOpen())
            {
                smartRoomPort.WriteLine(orderNo);
            }
        }

        /// <summary>
        /// 发送清台记录（JSON）
        /// </summary>
        public static void SendClearRecord(string json)
        {
            if (IsSmartRoomOpen())
            {
                smartRoomPort.WriteLine(json);
            }
        }
    }
}
