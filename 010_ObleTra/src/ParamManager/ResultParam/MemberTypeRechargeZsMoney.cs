namespace ObleTra.ParamManager.ResultParam
{
    /// <summary>
    /// 会员类型充值赠送金额标准
    /// </summary>
    public class MemberTypeRechargeZsMoney
    {
        /// <summary>
        /// 开始金额 0-1,000,000
        /// </summary>
        public string startMoney;
        /// <summary>
        /// 赠送金额 0-1,000,000
        /// </summary>
        public string sendMoney;
        /// <summary>
        /// 结束金额 0-1,000,000
        /// </summary>
        public string endMoney;
        /// <summary>
        /// 赠送比例 0-100
        /// </summary>
        public string sendRate;
    } // 会员类型充值赠送金额标准
}
