/*
 * Carries opNo and type alongside the sortNum, sessionId and msgId fields that the update request
 * also sets; all except sortNum start empty.
 */
namespace JalvaRex.API.UploadTable
{
    public class delTableParam
    {
        public string opNo;
        public string type;
        public string sortNum;
        public string sessionId;
        public string msgId;
        public delTableParam()
        {
            opNo = "";
            type = "";
            sortNum = "123";
            sessionId = "";
            msgId = "";
        }
    }
}
