// Path of the cloud's member-profile change that APIUpdateMemberProfile posts to. The cloud's own
// path is not in this program's sources: it is "api/" and the lower-cased path name.
namespace ObleTra.API.MemberManager.MemberData
{
    public static class modifyCard
    {
        public const string URL = "api/modifycard";
    }
}
