// Names APISmsSaveManager.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.SysParamsManager
{
    public static class AppKeyUtil
    {
        public const string BUYFLOW_COMMON_URL = "BUYFLOW_COMMON_URL";
    }
}
