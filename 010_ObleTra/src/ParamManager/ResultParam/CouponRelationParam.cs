/*
 * Record of a coupon with two money values, two SKU identifiers, operator details and a version,
 * all strings that start empty.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace ObleTra.ParamManager.ResultParam
{
    public class CouponRelationParam
    {
        public string id = "";

        public string platform = "";

        public string couponName = "";

        /// <summary>
        /// Both money values are strings, so they need parsing before any comparison or sum.
        /// </summary>
        public string realMoney = "";

        public string offsetMoney = "";

        public string relationType = "";

        public string skuMeituanId = "";

        public string skuDouyinId = "";

        public string optAccountId = "";

        public string optName = "";

        public string version = "";

        public string packageCode = "";
    }
}
