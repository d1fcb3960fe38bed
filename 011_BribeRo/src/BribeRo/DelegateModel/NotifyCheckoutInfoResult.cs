namespace BribeRo.DelegateModel
{
    /// <summary>
    /// 通知离场信息返回结果
    /// </summary>
    public class NotifyCheckoutInfoResult
    {
        /// <summary>
        /// 当前设备信息
        /// </summary>
        public BellDeviceInfo bellDeviceInfo;
        /// <summary>
        /// 是否是离场通知，false表示第一步击打退出客仁开瓶号码
        /// </summary>
        public bool bCheckoutNotify;
        /// <summary>
        /// true表示为派工会长通知离场
        /// </summary>
        public bool bVipCardCheckout;
        /// <summary>
        /// 房间号
        /// </summary>
        public string strRoomNumber;
        /// <summary>
        /// 床位号
        /// </summary>
        public string strBedNumber;
        /// <summary>
        /// 客仁卡ID
        /// </summary>
        public string strKeRenCardID;
        /// <summary>
        /// 派工会长卡ID
        /// </summary>
        public string strVIPCardID;
        /// <summary>
        /// 派工会长开瓶号码
        /// </summary>
        public string strVIPNumber;
        /// <summary>
        /// 派工会长预留手机号码
        /// </summary>
        public string strVIPPhoneNumber;
        /// <summary>
        /// 派工会长卡密码
        /// </summary>
        public string strVIPCardPassword;
        /// <summary>
        /// 可选项，第一个bit：是否接收技师的离场通知
        /// </summary>
        public uint nOptions;

        /// <summary>
        /// Both flags start false, so an untouched result reads as the first step rather than a
        /// checkout notice, and as not a VIP checkout. nOptions starts at 0, so bit 0 (mask 1,
        /// whether technician checkout notices are received) starts cleared. All strings start
        /// empty.
        /// </summary>
        public NotifyCheckoutInfoResult()
        {
            this.bellDeviceInfo = new BellDeviceInfo();
            this.strRoomNumber = "";
            this.strBedNumber = "";
            this.strKeRenCardID = "";
            this.strVIPCardID = "";
            this.strVIPNumber = "";
            this.strVIPPhoneNumber = "";
            this.strVIPCardPassword = "";
        }
    }
}
