namespace BribeRo.DelegateModel
{
    /// <summary>
    /// 服务员手牌信息
    /// </summary>
    public class ShouPaiInfo
    {
        /// <summary>
        /// 手牌号码
        /// </summary>
        public string strShouPaiNumber;
        /// <summary>
        /// 当前房间号
        /// </summary>
        public string strRoomNumber;
        /// <summary>
        /// 当前床位号
        /// </summary>
        public string strBedNumber;

        /// <summary>
        /// Unlike the other holders, this one has no device info field. All three strings start
        /// empty, not null.
        /// </summary>
        public ShouPaiInfo()
        {
            this.strShouPaiNumber = "";
            this.strRoomNumber = "";
            this.strBedNumber = "";
        }
    }
}
