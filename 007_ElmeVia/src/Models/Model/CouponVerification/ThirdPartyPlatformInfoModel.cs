/*
 * Describes one third-party account: its provider, account keys and IDs, service status and
 * expiry, all kept as strings.
 */
using GarviTro;

namespace ElmeVia.Models.Model.CouponVerification
{
    public class ThirdPartyPlatformInfoModel
    {
        public string status = "";              //业务状态

        public string provider = "";            //服务商标识（                          
                                                //   飒邦:SaBangApi：SaBangApi            
                                                //   美团：MeiTuanApi：MeiTuanApi     
                                                //   霸王餐：BaWangService：BaWangService   
                                                //   云祥：CloudAuspiciousApi:CloudAuspiciousApi）

        public string solutionKey = "";         //三方账户solutionKey

        /// <summary>
        /// This field and the ones after it have no initializer, so they are null until set, unlike
        /// the fields above.
        /// </summary>
        public string poiId;               //三方账户poiId

        public string accountId;           //三方账户accountId

        public string serviceStatus;       //服务启用状态

        /// <summary>
        /// Kept as a string, so no date parsing happens here.
        /// </summary>
        public string expirationDate;      //过期时间
    }
}
