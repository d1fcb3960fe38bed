/*
 * Result code and message pair, both strings that start empty.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace ObleTra.ParamManager.ResultParam
{
    public class BaseResultParam
    {
        public string resNo = "";

        public string resMsg = "";
    }
}
