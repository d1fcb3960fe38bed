using System.Windows;

namespace BribeRo.DelegateModel
{
    /// <summary>
    /// Result of a room mode change. The device and every string field start filled, as in the
    /// other result classes.
    /// </summary>
    public class ChangeModeResult
    {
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
        /// 顾客员工卡ID号
        /// </summary>
        public string strKeRenCardID = "";

        /// <summary>
        /// 新的模式编号
        /// </summary>
        public string strNewModelNo = "";

        /// <summary>
        /// 技师工牌号
        /// </summary>
        public string strJishiCardID = "";
    }
}
