// A member setting name kept beside MemberDataManager.cs; the cloud's own names are not in this
// program's sources, so the constant holds its own name.
namespace ObleTra.Modules
{
    public static class MemberParameterNameParam
    {
        public const string MEMBER_BASIC_SETTING_SILVER_SPECIFIC_VISIT_TIME_INTERVAL = "MEMBER_BASIC_SETTING_SILVER_SPECIFIC_VISIT_TIME_INTERVAL";
    }
}
