namespace JalvaRex.API.ShiftWork
{
    /// <summary>
    /// 收银统计
    /// </summary>
    public class SytjParam
    {
        /// <summary>
        /// 收银方式名称
        /// </summary>
        public string name = "";
        /// <summary>
        /// 收银方式编号
        /// </summary>
        public string no = "";
        /// <summary>
        /// 收银方式类型（支付:10, 抹零:11, 免零:12, 喜券:15）
        /// </summary>
        public string zfType = "";
        /// <summary>
        /// 应收金额
        /// </summary>
        public string ysMoney = "";
        /// <summary>
        /// 实收金额
        /// </summary>
        public string ssMoney = "";
        /// <summary>
        /// 找零金额
        /// </summary>
        public string zlMoney = "";
        /// <summary>
        /// 收银方式的消费笔数
        /// </summary>
        public string amount = "";
        /// <summary>
        /// 代金券固定金额的消费金额
        /// </summary>
        public string djqSSMoney = "";
        /// <summary>
        ///  代金券固定面额
        /// </summary>
        public string djqDKMoney = "";
        /// <summary>
        /// 代金券消费笔数
        /// </summary>
        public string djqAmount = "";
        /// <summary>
        /// 代金券编号
        /// </summary>
        public string djqNo = "";
        /// <summary>
        /// 代金券名称
        /// </summary>
        public string djqName = "";
        /// <summary>
        /// 营业员姓名
        /// </summary>
        public string operatorName = "";
        /// <summary>
        /// 营业员编号
        /// </summary>
        public string operatorNo = "";
    }
}
