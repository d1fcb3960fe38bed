// Names APIDeleteOperDepartment.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.DepartmentManager
{
    public static class HttpParamConstant
    {
        public const string PARAM_CODE = "PARAM_CODE";
        public const string PARAM_ERROR_MSG = "PARAM_ERROR_MSG";
        public const string PARAM_INFO = "PARAM_INFO";
        public const string PARAM_OPERATOR_TYPE_ID = "PARAM_OPERATOR_TYPE_ID";
        public const string PARAM_PERSON_ID = "PARAM_PERSON_ID";
        public const string PARAM_SCODE = "PARAM_SCODE";
    }
}
