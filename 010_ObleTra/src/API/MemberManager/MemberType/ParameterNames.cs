// Names APIDeleteMemberType.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.MemberManager.MemberType
{
    public static class ParameterNames
    {
        public const string infos = "infos";
        public const string operatorName = "operatorName";
        public const string operatorPK = "operatorPK";
        public const string password = "password";
    }
}
