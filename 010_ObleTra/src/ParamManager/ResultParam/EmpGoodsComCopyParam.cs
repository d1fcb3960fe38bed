/*
 * Ties a model number to an item number and model type, with a web identifier and version, as
 * strings.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Concurrent;
namespace ObleTra.ParamManager.ResultParam
{
    public class EmpGoodsComCopyParam
    {
        public string webId = "";

        public string modelNo = "";

        public string itemNo = "";

        public string modelType = "";

        public string version = "";
    }
}
