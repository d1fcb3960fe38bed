using System.Collections.Generic;

namespace ObleTra.ParamManager.ResultParam
{
    /// <summary>
    /// Full setup of one membership type. Top-up bonuses come as three separate lists for money
    /// tiers, gift items and coupons, so each list can be empty or null.
    /// </summary>
    public class MemberTypeParam
    {
        /// <summary>
        /// 会员类型基本设置
        /// </summary>
        public MemberTypeBasicSetting basicSetting;
        /// <summary>
        /// 会员类型积分规则
        /// </summary>
        public MemberTypeIntegralRule integralRule;
        /// <summary>
        /// 会员类型充值赠送金额标准
        /// </summary>
        public List<MemberTypeRechargeZsMoney> rechargeZsMoney;
        /// <summary>
        /// 会员类型充值赠送项目
        /// </summary>
        public List<MemberTypeRechargeZsItem> rechargeZsItem;
        /// <summary>
        /// 会员类型充值赠送优惠券
        /// </summary>
        public List<MemberTypeCoupon> rechargeZsCouponV2;
    }
}
