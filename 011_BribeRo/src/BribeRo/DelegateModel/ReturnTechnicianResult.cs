namespace BribeRo.DelegateModel
{
    /// <summary>
    /// 技师下钟返回结果
    /// </summary>
    public class ReturnTechnicianResult
    {
        /// <summary>
        /// Device fields also start as a new instance, so a result never carries a null device.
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
        public string strBuZhangNumber = "";

        /// <summary>
        /// 顾客员工卡ID号
        /// </summary>
        public string strKeRenCardID = "";

        /// <summary>
        /// 技师工牌号
        /// </summary>
        public string strJiShiNumber = "";
    }
}
