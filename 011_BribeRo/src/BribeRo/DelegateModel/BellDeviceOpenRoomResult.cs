using System.Windows;

namespace BribeRo.DelegateModel
{
    /// <summary>
    /// /语音系统开房间的时候的返回信息
    /// </summary>
    public class BellDeviceOpenRoomResult
    {
        /// <summary>
        /// 设备信息
        /// </summary>
        public BellDeviceInfo bellDeviceInfo = new BellDeviceInfo();

        /// <summary>
        /// 房间号
        /// </summary>
        public string strRoomNumber = "";

        /// <summary>
        /// 床位号
        /// </summary>
        public string strBedNumber = "";

        /// <summary>
        /// 布章卡号
        /// </summary>
        public string strBzCardID = "";

        /// <summary>
        /// 顾客员工卡ID号
        /// </summary>
        public string strKeRenCardID = "";
    }
}
