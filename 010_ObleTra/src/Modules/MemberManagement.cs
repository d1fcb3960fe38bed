// Names MemberDataManager.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.Modules
{
    public static class MemberManagement
    {
        public static class MemberLog
        {
            public const string UPDATE_MEM_WEB_DELETE_TYPE = "UPDATE_MEM_WEB_DELETE_TYPE";
            public const string UPDATE_MEM_WEB_DELETE_TYPE_FORMAT = "UPDATE_MEM_WEB_DELETE_TYPE_FORMAT";
            public const string UPDATE_MEM_WEB_TYPE_DESCRIBE = "UPDATE_MEM_WEB_TYPE_DESCRIBE";
        }
    }
}
