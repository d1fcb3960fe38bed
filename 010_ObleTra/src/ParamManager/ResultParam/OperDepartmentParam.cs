/*
 * Carries one department record as string fields, including a parentNo next to its own no. Each
 * field starts empty, so an unset value reads as an empty string, not null.
 */
namespace ObleTra.ParamManager.ResultParam
{
    public class OperDepartmentParam
    {
        public string id = "";

        public string clientPk = "";

        public string ccode = "";

        public string scode = "";

        public string no = "";

        public string name = "";	 

        public string sortNum = "";		

        public string optAccountId = "";

        public string optName = "";

        public string parentNo = "";

        public string remark = "";

        public string version = "";

    }
}
