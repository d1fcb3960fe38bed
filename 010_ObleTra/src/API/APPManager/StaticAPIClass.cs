// Names APIAppCombineTable.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.APPManager
{
    public static class StaticAPIClass
    {
        public const string Common_curglno = "Common_curglno";
        public const string Common_curtablename = "Common_curtablename";
        public const string Common_curtableno = "Common_curtableno";
        public const string Common_i_op_status = "Common_i_op_status";
        public const string Common_i_op_type = "Common_i_op_type";
        public const string Common_msg = "Common_msg";
        public const string Common_newtableno = "Common_newtableno";
        public const string Common_oldtablelist = "Common_oldtablelist";
        public const string Common_ret = "Common_ret";
        public const string Common_success = "Common_success";
        public const string Common_tableno = "Common_tableno";
        public const string Common_tablenos = "Common_tablenos";
        public const string URLSplit = "URLSplit";
        public const string api_cmdtype = "api_cmdtype";
        public const string log_ApiPostJsonData = "log_ApiPostJsonData";
        public const string log_ApiRetRetString = "log_ApiRetRetString";
        public const string log_ImportMessage = "log_ImportMessage";
        public const string log_Ret = "log_Ret";
        public const string log_charPara = "log_charPara";
    }
}
