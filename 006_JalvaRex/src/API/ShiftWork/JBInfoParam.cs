namespace JalvaRex.API.ShiftWork
{
    /// <summary>
    /// 交班信息参数
    /// </summary>
    public class JBInfoParam
    {
        /// <summary>
        /// 交班人主键
        /// </summary>
        public string jbPK = "";
        /// <summary>
        /// 交班人姓名
        /// </summary>
        public string jbName = "";
        /// <summary>
        /// 交班人编号
        /// </summary>
        public string jbNo = "";
    }
}
