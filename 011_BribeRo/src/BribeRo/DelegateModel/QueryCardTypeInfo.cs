namespace BribeRo.DelegateModel
{
    /// <summary>
    /// 请求卡类型信息
    /// </summary>
    public class QueryCardTypeInfo
    {
        /// <summary>
        /// 当前设备信息
        /// </summary>
        public BellDeviceInfo bellDeviceInfo;
        /// <summary>
        /// 泊知卡顾客ic卡工号
        /// </summary>
        public string strBzCardID;
        /// <summary>
        /// 技师工号
        /// </summary>
        public string strTechnicianStaffCardID;

        /// <summary>
        /// Both card IDs start empty, so a caller can tell which of the two the device supplied by
        /// checking which one is non-empty.
        /// </summary>
        public QueryCardTypeInfo()
        {
            this.bellDeviceInfo = new BellDeviceInfo();
            this.strBzCardID = "";
            this.strTechnicianStaffCardID = "";
        }
    }
}
