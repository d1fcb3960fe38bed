/*
 * Holds one key and value pair as strings, tagged with a version string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace ObleTra.ParamManager
{
    public class BaseParam
    {
        public string paramKey = "";

        public string paramValue = "";

        public string version = "";
    }
}
