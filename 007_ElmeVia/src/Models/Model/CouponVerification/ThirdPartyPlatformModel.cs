/*
 * Stores a merchant's opening state on a third-party platform, with account identifiers, key,
 * permission keys and authorization URL as strings that each default to empty.
 */
using GarviTro;

namespace ElmeVia.Models.Model.CouponVerification
{
    public class ThirdPartyPlatformModel
    {
        public string scode = "";               //商家编号

        public string poiId = "";               //终端唯一ID

        public string accountId = "";           //账户ID

        public string status = "";              //开通状态

        public string solutionKey = "";         //业务加密秘钥，此参数用于验证请求接口的合法性，无需进行解密

        public string permissionKeys = "";      //已开通的分享码Key列表

        public string authUrl = "";             //授权验证url
    }
}
