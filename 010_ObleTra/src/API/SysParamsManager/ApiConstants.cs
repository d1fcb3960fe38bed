// Names APIAddSysParams.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.SysParamsManager
{
    public static class ApiConstants
    {
        public const string CS_KEY_CCODE = "CS_KEY_CCODE";
        public const string CS_KEY_F_LOGIN = "CS_KEY_F_LOGIN";
        public const string CS_KEY_OPERATOR_NAME = "CS_KEY_OPERATOR_NAME";
        public const string CS_KEY_OPERATOR_PK = "CS_KEY_OPERATOR_PK";
        public const string CS_KEY_PARAMS = "CS_KEY_PARAMS";
        public const string CS_KEY_SCODE = "CS_KEY_SCODE";
        public const string CS_KEY_SYSPARAM_KEY = "CS_KEY_SYSPARAM_KEY";
        public const string CS_URL_PATH_ADD_PARAMS = "CS_URL_PATH_ADD_PARAMS";
        public const string CS_URL_PATH_AUTH_EDITION = "CS_URL_PATH_AUTH_EDITION";
        public const string ZENRAREN_HTTP_API_FIELD_CCODE = "ZENRAREN_HTTP_API_FIELD_CCODE";
        public const string ZENRAREN_HTTP_API_FIELD_MESSAGE = "ZENRAREN_HTTP_API_FIELD_MESSAGE";
    }
}
