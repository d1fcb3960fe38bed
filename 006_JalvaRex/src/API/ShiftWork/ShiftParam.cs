namespace JalvaRex.API.ShiftWork
{
    /// <summary>
    /// 交班参数
    /// </summary>
    public class ShiftParam
    {
        /// <summary>
        /// 会话ID
        /// </summary>
        public string sessionId = "";
        /// <summary>
        /// 消息ID
        /// </summary>
        public string msgId = "";
        /// <summary>
        /// 同一账营业日内流水号
        /// </summary>
        public string sortNum = "";
        /// <summary>
        /// 交班信息
        /// </summary>
        public ShiftInfoParam shiftInfo = null;
    }
}
