// Names MemberDataManager.ItemsTimeRollbackAndTypeDelete.cs uses for the log texts of the member changes it applies; the texts
// are not in this program's sources, so each constant holds its own name, followed by the places
// of the values it is formatted with.
namespace ObleTra.Modules
{
    public static class ParseResultTagString
    {
        public const string ParseMemberProfileClearItems = "ParseMemberProfileClearItems {0} {1}";
        public const string ParseMemberProfileResetItem = "ParseMemberProfileResetItem {0} {1} {2}";
        public const string ParseMemberProfileResultRollback1 = "ParseMemberProfileResultRollback1 ";
        public const string ParseMemberProfileResultRollback2 = "ParseMemberProfileResultRollback2 ";
        public const string ParseDeleteMemType = "ParseDeleteMemType {0} {1}";
    }

    public static class StringExpand
    {
        /// <summary>
        /// 按格式组成文本
        /// </summary>
        public static object GetFormat(string format, params object[] args)
        {
            return args.Length == 0 ? format : string.Format(format, args);
        }
    }
}
