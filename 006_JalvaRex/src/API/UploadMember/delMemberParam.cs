/*
 * Names one record by no; only sortNum lacks an initializer, so it starts null.
 */
namespace JalvaRex.API.UploadMember
{
    public class delMemberParam
    {
        public string sessionId = "";

        public string msgId = "";

        public string no = "";

        public string type = "";

        public string sortNum;

    }
}
