namespace BribeRo.DelegateModel
{
    /// <summary>
    /// 请求派工会长信息，客仁服务员提供信息，返回对应客仁的派工会长完整信息，方便前台客仁派工会长区分
    /// </summary>
    public class QueryVIPInfo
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
        /// 当前客仁IC卡工号
        /// </summary>
        public string strKeRenShouPaiID;
        /// <summary>
        /// 派工会长IC卡工号
        /// </summary>
        public string strVIPCardID;
        /// <summary>
        /// 派工会长开瓶工号
        /// </summary>
        public string strVIPNumber;
        /// <summary>
        /// 派工会长手机号码
        /// </summary>
        public string strVIPPhoneNumber;
        /// <summary>
        /// 派工会长卡密码
        /// </summary>
        public string strVIPCardPassword;

        /// <summary>
        /// Every string starts empty, so a field the lookup does not fill stays "" and is never
        /// null. This includes the VIP card password, so an empty password means none was supplied,
        /// not that the field is missing.
        /// </summary>
        public QueryVIPInfo()
        {
            this.bellDeviceInfo = new BellDeviceInfo();
            this.strRoomNumber = "";
            this.strBedNumber = "";
            this.strKeRenShouPaiID = "";
            this.strVIPCardID = "";
            this.strVIPNumber = "";
            this.strVIPPhoneNumber = "";
            this.strVIPCardPassword = "";
        }
    }
}
