/*
 * One detail row naming a type and a goods item, with a category and three enable flags, all kept
 * as strings.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace ObleTra.ParamManager.ResultParam
{
    public class CouponsAstrictDetail
    {
        public string typeNo = "";

        public string typeName = "";

        public string goodsNo = "";

        public string goodsName = "";

        public string goodType = "";

        public string type = "";

        public string category = "";

        /// <summary>
        /// The flags are strings rather than bools, so readers compare text values.
        /// </summary>
        public string enableServerComm = "";

        public string enableMarkComm = "";

        public string enableMemDiscount = "";
    }
}
