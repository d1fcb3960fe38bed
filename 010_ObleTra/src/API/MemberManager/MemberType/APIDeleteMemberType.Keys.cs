// Field names, reply codes and paths APIDeleteMemberType sends and reads. The cloud's own names are not in
// this program's sources: keys and codes hold their own names, a path is "/api/" and the
// lower-cased path name.
namespace ObleTra.API.MemberManager.MemberType
{
    public partial class APIDeleteMemberType
    {
        private const string Code = "Code";
        private const string Code_Success = "Code_Success";
        private const string Return_reason = "Return_reason";
        private const string ZENRAREN_HTTP_API_URL_DeleteMemberType = "/api/deletemembertype";
    }
}
