/*
 * Pairs an scode and a startMoney to endMoney range with a list of MemberTypeZsCoupon entries.
 */
using System.Collections.Generic;

namespace ObleTra.ParamManager.ResultParam
{
    public class MemberTypeCoupon
    {
        public string scode = "";

        public string startMoney = "";

        public string endMoney = "";

        public List<MemberTypeZsCoupon> coupons;
    }
}
