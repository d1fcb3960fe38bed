using System.Collections.Generic;

namespace ObleTra.ParamManager.ResultParam
{
    /// <summary>
    /// 会员类型充值赠送项目
    /// </summary>
    public class MemberTypeRechargeZsItem
    {
        /// <summary>
        /// 购买会员卡类型
        /// </summary>
        public string hyLxNo;
        /// <summary>
        /// 开始金额
        /// </summary>
        public string ksMoney;
        /// <summary>
        /// 结束金额
        /// </summary>
        public string jsMoney;
        /// <summary>
        /// 商品
        /// </summary>
        public List<MemberTypeRechargeZsItemGoods> goods;
    } // 会员类型充值赠送项目
}
