// Names APIUpdateMemberType.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.MemberManager.MemberType
{
    public static class Cons_HttpResultCode
    {
        public const string RESULT_SUCCESS = "RESULT_SUCCESS";
    }
}
