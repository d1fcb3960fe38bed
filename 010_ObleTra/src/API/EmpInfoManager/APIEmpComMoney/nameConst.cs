// Names APIEmpCommissionRecord.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.EmpInfoManager.APIEmpComMoney
{
    public static class nameConst
    {
        public const string API_DUTY_NAME = "API_DUTY_NAME";
        public const string API_GUID_NO = "API_GUID_NO";
        public const string API_HFAPI = "API_HFAPI";
        public const string API_MSG = "API_MSG";
        public const string API_NEW_PARENT = "API_NEW_PARENT";
        public const string API_OPERATOR_NO = "API_OPERATOR_NO";
        public const string API_RETURN = "API_RETURN";
        public const string API_RET_MONEY = "API_RET_MONEY";
        public const string API_SCODE = "API_SCODE";
        public const string API_STAFF_NAME = "API_STAFF_NAME";
        public const string API_STAFF_NO = "API_STAFF_NO";
        public const string API_TIME = "API_TIME";
        public const string API_TYPE_NO = "API_TYPE_NO";
    }
}
