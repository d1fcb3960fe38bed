/*
 * Commission settings carrying two sets of type, money and rate fields, a start and end money
 * range, identifiers, operator details and a version.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace ObleTra.ParamManager.ResultParam
{
    public class EmpCardRechargeCommissionParam
    {
        public string bktcMoney = "";

        public string bktcRate = "";

        public string bktcType = "";

        public string ccode = "";

        public string cztcMoney = "";

        public string cztcRate = "";

        public string cztcType = "";

        /// <summary>
        /// The range bounds are strings; compared as text, 10 sorts before 9, so parse them before
        /// comparing.
        /// </summary>
        public string endMoney = "";

        public string hyLxNo = "";

        public string id = "";

        public string modelNo = "";

        public string optAccountId = "";

        public string optName = "";

        public string scode = "";

        public string startMoney = "";

        public string type = "";

        public string version = "";
    }
}
