// Names APIAddMemberProfile.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.MemberManager.MemberData
{
    public static class WEB_SJSCJL_DATA_TYPE
    {
        public const string MEMBER_INFO = "MEMBER_INFO";
    }
}
