// Names APIMemberProfileReverseTime.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.MemberManager.MemberData
{
    public static class APIConstant
    {
        public const string URL_API_MEMBER_PROFILE_REVERSE_TIME_SYNC_MESSAGE = "URL_API_MEMBER_PROFILE_REVERSE_TIME_SYNC_MESSAGE";
    }
}
