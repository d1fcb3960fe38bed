/*
 * Pairs the calling bell device's record with the room number of the device it calls.
 */
namespace BribeRo.DelegateModel
{
    /// <summary>
    /// 设备呼叫deviceInfo设备信息
    /// </summary>
    public class DeviceCallDeviceInfo
    {
        /// <summary>
        /// 当前设备信息
        /// </summary>
        public BellDeviceInfo bellDeviceInfo;
        /// <summary>
        /// 目的设备房间号
        /// </summary>
        public string strDstRoomNumber;

        /// <summary>
        /// Leaves no field null: each instance gets its own new device record and an empty target
        /// room.
        /// </summary>
        public DeviceCallDeviceInfo()
        {
            this.bellDeviceInfo = new BellDeviceInfo();
            this.strDstRoomNumber = "";
        }
    }
}
