// Names APIUpdateOperDepartment.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.DepartmentManager
{
    public static class ResultConstants
    {
        public const string RESULT_CODE = "RESULT_CODE";
        public const string RESULT_INFO = "RESULT_INFO";
        public const string RESULT_MSG = "RESULT_MSG";
        public const string RESULT_SUCCESS_CODE = "RESULT_SUCCESS_CODE";
    }
}
