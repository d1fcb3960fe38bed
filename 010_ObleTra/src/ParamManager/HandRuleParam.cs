/*
 * Flat record of one rule's settings; every field is a string that defaults to empty, so an absent
 * value never reads as null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace ObleTra.ParamManager
{
    public class HandRuleParam
    {
        public string id = "";

        public string no = "";

        public string name = "";

        public string version = "";

        public string enableComsRoles = "";

        public string type = "";

        /// <summary>
        /// The money, minute and time values are strings, so any arithmetic on them needs parsing
        /// first and must handle the empty default.
        /// </summary>
        public string amount = "";

        public string lockHand = "";

        public string remark = "";

        public string enableOvertimeRoles = "";

        public string gyfStartTime = "";

        public string gyfEntTime = "";

        public string overTime = "";

        public string serverNo = "";

        public string addSecond = "";

        public string associatedRoomFailure = "";

        public string enableConsumptionRoles = "";

        public string consumptionExceedMinute = "";

        public string consumptionRolesMinute = "";

        public string consumptionServerNo = "";

        public string consumptionCappingMoney = "";

        public string overnightCappingMoney = "";
    }
}
