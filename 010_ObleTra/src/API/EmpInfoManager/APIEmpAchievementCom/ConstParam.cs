// Names APIUpdateEmpAchievementComminssionCopy.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.EmpInfoManager.APIEmpAchievementCom
{
    public static class ConstParam
    {
        public const string API_GET_UPDATE_EMP_ACHIEVEMENT_COM = "API_GET_UPDATE_EMP_ACHIEVEMENT_COM";
    }
}
