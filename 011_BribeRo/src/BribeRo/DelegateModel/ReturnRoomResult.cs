namespace BribeRo.DelegateModel
{
    /// <summary>
    /// 房间返回结果数据集
    /// </summary>
    public class ReturnRoomResult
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
