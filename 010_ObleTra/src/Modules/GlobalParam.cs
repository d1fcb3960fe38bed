// Names MemberDataManager.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.Modules
{
    public static class GlobalParam
    {
        public const string DB_SAAS_MEMBERCORE_W_VERSION_COLUMN_NAME = "DB_SAAS_MEMBERCORE_W_VERSION_COLUMN_NAME";
        public const string OR2_RESPONSE_PARAM_CODE_3 = "OR2_RESPONSE_PARAM_CODE_3";
    }
}
