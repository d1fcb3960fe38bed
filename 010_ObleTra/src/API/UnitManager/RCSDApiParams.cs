// Names APIDeleteUnit.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.UnitManager
{
    public static class RCSDApiParams
    {
        public const string API_ADDRESS_UPDATE_SJSC = "API_ADDRESS_UPDATE_SJSC";
        public const string API_RERURN_ERRNO = "API_RERURN_ERRNO";
        public const string API_RERURN_MESSAGE = "API_RERURN_MESSAGE";
        public const string API_RETURN_SUCCESS = "API_RETURN_SUCCESS";
        public const string API_SCODE = "API_SCODE";
        public const string SJSCJL_BELONG_OPERATOR = "SJSCJL_BELONG_OPERATOR";
        public const string SJSCJL_DELETE_IDS = "SJSCJL_DELETE_IDS";
        public const string SJSCJL_OPERATOR_NAME = "SJSCJL_OPERATOR_NAME";
    }
}
