// Field names and reply codes APIUpdateStaffStatusInfo sends and reads. The cloud's own names are
// not in this program's sources: each constant holds its own name.
namespace ObleTra.API.BossUploadManager
{
    public partial class APIUpdateStaffStatusInfo
    {
        private const string API_CODE_KEY = "API_CODE_KEY";
        private const string API_MSG_KEY = "API_MSG_KEY";
        private const string API_POST_KEY_ALONETIME = "API_POST_KEY_ALONETIME";
        private const string API_POST_KEY_CALLINGTIMES = "API_POST_KEY_CALLINGTIMES";
        private const string API_POST_KEY_CARD = "API_POST_KEY_CARD";
        private const string API_POST_KEY_CCODE = "API_POST_KEY_CCODE";
        private const string API_POST_KEY_CHAOCLOCKCOUNT = "API_POST_KEY_CHAOCLOCKCOUNT";
        private const string API_POST_KEY_DIANCLOCKCOUNT = "API_POST_KEY_DIANCLOCKCOUNT";
        private const string API_POST_KEY_ENDTIME = "API_POST_KEY_ENDTIME";
        private const string API_POST_KEY_EPRATORNAME = "API_POST_KEY_EPRATORNAME";
        private const string API_POST_KEY_FOOTID = "API_POST_KEY_FOOTID";
        private const string API_POST_KEY_GENDER = "API_POST_KEY_GENDER";
        private const string API_POST_KEY_INFO = "API_POST_KEY_INFO";
        private const string API_POST_KEY_JIACLOCKCOUNT = "API_POST_KEY_JIACLOCKCOUNT";
        private const string API_POST_KEY_NAME = "API_POST_KEY_NAME";
        private const string API_POST_KEY_NUM = "API_POST_KEY_NUM";
        private const string API_POST_KEY_ONLINECOUNT = "API_POST_KEY_ONLINECOUNT";
        private const string API_POST_KEY_OPERATORCODE = "API_POST_KEY_OPERATORCODE";
        private const string API_POST_KEY_ORIGINALNOCLOCKCOUNT = "API_POST_KEY_ORIGINALNOCLOCKCOUNT";
        private const string API_POST_KEY_PAICLOCKCOUNT = "API_POST_KEY_PAICLOCKCOUNT";
        private const string API_POST_KEY_PROJECTNAME = "API_POST_KEY_PROJECTNAME";
        private const string API_POST_KEY_REALTIMESTATUS = "API_POST_KEY_REALTIMESTATUS";
        private const string API_POST_KEY_RESULT = "API_POST_KEY_RESULT";
        private const string API_POST_KEY_REVOCATIONCOUNT = "API_POST_KEY_REVOCATIONCOUNT";
        private const string API_POST_KEY_SCHEDULEDTIMES = "API_POST_KEY_SCHEDULEDTIMES";
        private const string API_POST_KEY_SCODE = "API_POST_KEY_SCODE";
        private const string API_POST_KEY_SERVESTATE = "API_POST_KEY_SERVESTATE";
        private const string API_POST_KEY_SHIFTNAME = "API_POST_KEY_SHIFTNAME";
        private const string API_POST_KEY_STAFFINFO = "API_POST_KEY_STAFFINFO";
        private const string API_POST_KEY_STAFFNO = "API_POST_KEY_STAFFNO";
        private const string API_POST_KEY_STATUS = "API_POST_KEY_STATUS";
        private const string API_POST_KEY_TODAYCLOCKCOUNT = "API_POST_KEY_TODAYCLOCKCOUNT";
        private const string API_POST_KEY_TODAYCOMEDCOUNT = "API_POST_KEY_TODAYCOMEDCOUNT";
        private const string API_POST_KEY_TYPE = "API_POST_KEY_TYPE";
        private const string API_RES_CODE_SUCCESS = "API_RES_CODE_SUCCESS";
    }
}
