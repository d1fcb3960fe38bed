/*
 * Data carrier pairing message and session ids with an UpdateTableParam payload; sortNum defaults
 * to "130".
 */
namespace JalvaRex.API.UploadTable
{
    public class UpdateTable
    {
        public string msgId;                
        public string sessionId;
        public string sortNum;
        public UpdateTableParam tableInfo;
        public UpdateTable() { sortNum = "130"; }
    }
}
