// Field names, reply codes and paths APIAddSysParams sends and reads. The cloud's own names are not in
// this program's sources: keys and codes hold their own names, a path is "/api/" and the
// lower-cased path name.
namespace ObleTra.API.SysParamsManager
{
    public partial class APIAddSysParams
    {
        private const string CS_KEY_KEY = "CS_KEY_KEY";
        private const string CS_KEY_VALUE = "CS_KEY_VALUE";
        private const string ZENRAREN_HTTP_API_FIELD_ERRORCODE = "ZENRAREN_HTTP_API_FIELD_ERRORCODE";
        private const string ZENRAREN_HTTP_API_STATUS_VALUE_SUCCESS = "ZENRAREN_HTTP_API_STATUS_VALUE_SUCCESS";
    }
}
