/*
 * Holds one coupon's check result: type, usage status, deduction-rate type, deadline and
 * verification time, all as strings that start empty.
 */
using GarviTro;

namespace ElmeVia.Models.Model.CouponVerification
{
    public class ThirdPartyPlatformResultModel
    {
        public string fwType = "";      //卡券类型：代金红包卡券类

        public string status = "";      //使用状态：可核销、已核销、冻结（已下单未核销）、未生效、已失效和未知

        public string zfType = "";      //抵扣率类型：抵扣100%（全店通券种）、特定券种以及non_dj

        public string outDate = "";     //使用截止日期

        public string overtime = "";    //已核销过品券库中的时间
    }
}
