/*
 * Header record with identifiers, exchange settings and a version, owning a list of
 * CouponsAstrictDetail rows.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
namespace ObleTra.ParamManager.ResultParam
{
    public class CouponsAstrictParam
    {
        public string id = "";

        public string ccode = "";

        public string scode = "";

        public string cashierWayNo = "";

        public string category = "";

        public string memIntegralExchange = "";

        public string integralExchange = "";

        public string version = "";

        /// <summary>
        /// Has no initializer, so it is null until set and code iterating it must check first.
        /// </summary>
        public List<CouponsAstrictDetail> details;
    }
}
