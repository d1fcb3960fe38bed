namespace BribeRo.DelegateModel
{
    /// <summary>
    /// 技师状态返回结果
    /// </summary>
    public class TechnicianStatusResult
    {
        /// <summary>
        /// Each status result gets its own device object instead of a shared one, so filling one
        /// result never changes another.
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
        /// 技师工牌号
        /// </summary>
        public string strJiShiNumber = "";

        /// <summary>
        /// 顾客员工卡ID号
        /// </summary>
        public string strKeRenCardID = "";
    }
}
