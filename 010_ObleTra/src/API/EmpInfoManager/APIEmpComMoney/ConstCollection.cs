// Names APIEmpCommissionRecord.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.EmpInfoManager.APIEmpComMoney
{
    public static class ConstCollection
    {
        public const string REQUEST_SUCCESS = "REQUEST_SUCCESS";
    }
}
