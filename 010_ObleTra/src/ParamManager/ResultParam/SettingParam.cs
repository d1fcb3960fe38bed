/*
 * Holds one paramKey and paramValue pair with its version, all as strings.
 */
namespace ObleTra.ParamManager.ResultParam
{
    public class SettingParam
    {
        public string paramKey = "";

        public string paramValue = "";

        public string version = "";
    }
}
