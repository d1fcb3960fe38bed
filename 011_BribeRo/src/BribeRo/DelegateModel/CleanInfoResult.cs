namespace BribeRo.DelegateModel
{
    /// <summary>
    /// 清理信息返回结果信息
    /// </summary>
    public class CleanInfoResult
    {
        /// <summary>
        /// 当前设备信息
        /// </summary>
        public BellDeviceInfo bellDeviceInfo;
        /// <summary>
        /// 当前房间号
        /// </summary>
        public string strRoomNumber;
        /// <summary>
        /// 当前床位号
        /// </summary>
        public string strBedNumber;
        /// <summary>
        /// 服务员IC卡，为空代表回车键取消清理信息操作
        /// </summary>
        public string strWaiterCardID;

        /// <summary>
        /// Fields start empty. An empty waiter card is itself meaningful here: it marks a cancel by
        /// the enter key, so any reset to "" reads as a cancellation.
        /// </summary>
        public CleanInfoResult()
        {
            this.bellDeviceInfo = new BellDeviceInfo();
            this.strRoomNumber = "";
            this.strBedNumber = "";
            this.strWaiterCardID = "";
        }
    }
}
