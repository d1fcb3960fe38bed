/*
 * One commission band: a type, fixed money and rate values, and a start and end money range, all
 * as strings.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace ObleTra.ParamManager.ResultParam
{
    public class EmpAchievementCommissionParam
    {
        public string id = "";

        public string modelNo = "";

        public string tcType = "";

        public string tcMoney = "";

        public string tcRate = "";

        public string startMoney = "";

        public string endMoney = "";

        public string type = "";

        public string version = "";
    }
}
