/*
 * Links a model number to a type and a start and end money range, with a web identifier and
 * version, all as strings.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace ObleTra.ParamManager.ResultParam
{
    public class EmpCardComCopyParam
    {
        public string webId = "";

        public string type = "";

        public string modelNo = "";

        public string startMoney = "";

        public string endMoney = "";

        public string version = "";
    }
}
