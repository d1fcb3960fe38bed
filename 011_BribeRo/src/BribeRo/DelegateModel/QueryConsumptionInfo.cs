namespace BribeRo.DelegateModel
{
    /// <summary>
    /// 设备请求消费信息
    /// </summary>
    public class QueryConsumptionInfo
    {
        /// <summary>
        /// 当前设备信息
        /// </summary>
        public BellDeviceInfo bellDeviceInfo;
        /// <summary>
        /// 当前房间房间号
        /// </summary>
        public string strRoomNumber;
        /// <summary>
        /// 当前房间床位号
        /// </summary>
        public string strBedNumber;
        /// <summary>
        /// 客仁手牌号码
        /// </summary>
        public string strKeRenShouPaiID;

        /// <summary>
        /// Room, bed and hand-tag number all start as empty strings rather than null, and each
        /// result gets its own device info object.
        /// </summary>
        public QueryConsumptionInfo()
        {
            this.bellDeviceInfo = new BellDeviceInfo();
            this.strRoomNumber = "";
            this.strBedNumber = "";
            this.strKeRenShouPaiID = "";
        }
    }
}
