/*
 * One discount row: scheme number, type number and name, type and value, each a string that starts
 * empty.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace ObleTra.ParamManager.ResultParam
{
    public class DiscountDetail
    {
        public string discountSchemeNo = "";

        public string typeNo = "";

        public string discountValue = "";

        public string type = "";

        public string typeName = "";
    }
}
