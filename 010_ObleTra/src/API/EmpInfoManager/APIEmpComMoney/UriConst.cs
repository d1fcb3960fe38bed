// Names APIEmpCommissionRecord.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.EmpInfoManager.APIEmpComMoney
{
    public static class UriConst
    {
        public const string URI_API_EMPLOYEE_COMMISSION = "URI_API_EMPLOYEE_COMMISSION";
    }
}
