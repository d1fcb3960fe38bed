/*
 * Pairs a parameter key with its version, and both start as empty strings.
 */
namespace ObleTra.ParamManager.ResultParam
{
    public class HardwareParam
    {
        public string paramKey = "";
        public string version = "";
    }
}
