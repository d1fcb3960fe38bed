namespace ObleTra.ParamManager.ResultParam
{
    /// <summary>
    /// 查询会员类型积分规则返回参数_商品类型
    /// </summary>
    public class MemberTypeIntegralRulegGoodType
    {
        /// <summary>
        /// 商品类型编号
        /// </summary>
        public string typeNo;
        /// <summary>
        /// 商品类型名称 
        /// </summary>
        public string type;
        /// <summary>
        /// 消费金额
        /// </summary>
        public string xiaofeiMoney;
        /// <summary>
        /// 积分系数 0-1,000
        /// </summary>
        public string jifeiValue;
    } // 查询会员类型积分规则返回参数_商品类型
}
