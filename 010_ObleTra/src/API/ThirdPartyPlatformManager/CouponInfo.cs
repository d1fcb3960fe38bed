/*
 * Carries a trade number and a coupon code as two string properties.
 */
namespace ObleTra.API.ThirdPartyPlatformManager
{
    public class CouponInfo
    {
        //交易单号
        public string tradeNo { get; set; }

        //券码
        public string couponCode { get; set; }
    }
}
