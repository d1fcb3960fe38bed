// Names APIGetUpdateData.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API
{
    public static class LanguageConstant
    {
        public const string PARSE_BZQ_VERSION_NULL = "PARSE_BZQ_VERSION_NULL";
        public const string PARSE_HARDWARE_PARAM_VERSION_NULL = "PARSE_HARDWARE_PARAM_VERSION_NULL";
        public const string PARSE_JSON_FAILED = "PARSE_JSON_FAILED";
        public const string PARSE_MDZ_VERSION_NULL = "PARSE_MDZ_VERSION_NULL";
        public const string PARSE_SYS_PARAM_VERSION_NULL = "PARSE_SYS_PARAM_VERSION_NULL";
    }
}
