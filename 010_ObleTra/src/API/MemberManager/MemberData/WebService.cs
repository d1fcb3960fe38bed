// Names APISelectMemeberCheckOut.cs (and, for the platform types APIThirdPartyPlatform sends,
// the third-party platform window) uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.MemberManager.MemberData
{
    public static class WebService
    {
        public const string API_MEMBERMANAGER_SELECTMEMCHECKOUT = "API_MEMBERMANAGER_SELECTMEMCHECKOUT";
        public const string ThirdPartyPlatformMeituan = "ThirdPartyPlatformMeituan";
        public const string ThirdPartyPlatformTiktok = "ThirdPartyPlatformTiktok";
    }
}
