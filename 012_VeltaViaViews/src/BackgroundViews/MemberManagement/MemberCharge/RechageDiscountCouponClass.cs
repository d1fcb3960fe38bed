namespace VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge
{
    /// <summary>
    /// 充值优惠券
    /// </summary>
    public class RechageDiscountCouponClass
    {
        /// <summary>
        /// 优惠券名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 优惠券额度
        /// </summary>
        public decimal amount { get; set; }
    }
}
