/*
 * Carries message and session ids, a type and a TableInfoParam payload; sortNum defaults to "130"
 * and tableInfo starts null.
 */
namespace JalvaRex.API.UploadTable
{
    public class UploadTableParam 
    {
        public string msgId;
        public string sessionId;
        public string type;
        public string sortNum;        
        public TableInfoParam tableInfo;
        public UploadTableParam() { sortNum="130";}
    }
}
