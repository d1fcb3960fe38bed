namespace ObleTra.ParamManager.ResultParam
{
    /// <summary>
    /// 商品
    /// </summary>
    public class MemberTypeRechargeZsItemGoods
    {
        /// <summary>
        /// 商品类型 
        /// </summary>
        public string goodType;
        /// <summary>
        /// 商品编号 
        /// </summary>
        public string goodsNo;
        /// <summary>
        /// 小计金额 0.00～1,000,000
        /// </summary>
        public string totalMoney;
        /// <summary>
        /// 购买数量 0～99
        /// </summary>
        public string amount;
    } // 商品
}
