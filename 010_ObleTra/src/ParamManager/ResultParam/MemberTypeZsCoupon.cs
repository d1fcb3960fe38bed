/*
 * Holds one coupon's amount and cashierWayNo as strings, both empty by default.
 */
namespace ObleTra.ParamManager.ResultParam
{
    public class MemberTypeZsCoupon
    {
        public string amount = "";

        public string cashierWayNo = "";
    }
}
