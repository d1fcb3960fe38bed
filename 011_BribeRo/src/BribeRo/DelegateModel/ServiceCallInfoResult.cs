namespace BribeRo.DelegateModel
{
    /// <summary>
    /// 客仁或设备申请服务回调返回结果
    /// </summary>
    public class ServiceCallInfoResult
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
        /// 服务请求的类型编号
        /// </summary>
        public string strServiceTypeNumber;

        /// <summary>
        /// The service type number is kept as a string and starts empty, so parse it before any
        /// numeric comparison. Room and bed also start empty.
        /// </summary>
        public ServiceCallInfoResult()
        {
            this.bellDeviceInfo = new BellDeviceInfo();
            this.strRoomNumber = "";
            this.strBedNumber = "";
            this.strServiceTypeNumber = "";
        }
    }
}
