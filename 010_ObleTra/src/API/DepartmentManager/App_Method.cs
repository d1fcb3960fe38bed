// Names APIDeleteDepartment.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.DepartmentManager
{
    public static class App_Method
    {
        public const string I_DELETEKEY = "I_DELETEKEY";
        public const string I_OPERATED = "I_OPERATED";
        public const string I_OPERATIONKEY = "I_OPERATIONKEY";
        public const string I_OPERMEMO = "I_OPERMEMO";
        public const string SendMQTasksRequest = "SendMQTasksRequest";
        public const string V_ERROR = "V_ERROR";
        public const string V_ERROR_CODE = "V_ERROR_CODE";
        public const string V_MESSAGE = "V_MESSAGE";
        public const string V_RETCODE = "V_RETCODE";
        public const string V_RETCODE_SUCCESS = "V_RETCODE_SUCCESS";
        public const string ZENRAREN_HTTP_API_Delete_DepartMent = "ZENRAREN_HTTP_API_Delete_DepartMent";
    }
}
