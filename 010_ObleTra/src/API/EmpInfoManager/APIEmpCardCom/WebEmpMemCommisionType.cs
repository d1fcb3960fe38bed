// Names APIUpdateEmpCardRechargeCommissionCopy.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.EmpInfoManager.APIEmpCardCom
{
    public static class WebEmpMemCommisionType
    {
        public const string 职位比例提成 = "职位比例提成";
    }
}
