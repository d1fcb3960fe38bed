/*
 * Carries one operator record as strings: identity, contact details, flags and money amounts. Each
 * field starts empty, so an unset value reads as an empty string rather than null.
 */
namespace ObleTra.ParamManager.ResultParam
{
    public class OperInfoParam
    {
        public string id = "";

        public string clientPk = "";

        public string ccode = "";

        public string scode = "";

        public string no = "";

        public string name = "";

        public string xzbmId = "";

        public string dutyNo = "";

        public string phone = "";		

        public string sex = "";

        public string birthday = "";		

        public string idCard = "";		

        public string address = "";	

        public string email = "";		

        public string state = "";

        public string cklsjlFlag = "";		

        public string tssqFlag = "";

        public string zksqFlag = "";		

        public string remove = "";

        public string remark = "";		

        public string version = "";

        public string password = "";

        /// <summary>
        /// zkMoney, zsMoney and yhMoney are strings, so callers must parse them before doing
        /// arithmetic.
        /// </summary>
        public string zkMoney = "";

        public string zsMoney = "";

        public string yhMoney = "";

    }
}
