/*
 * Wraps a MemberInfoParam with string msgId, sessionId, type and sortNum fields, none of them
 * initialized.
 */
namespace JalvaRex.API.UploadMember
{
    public class UploadMemberParam
    {
        public string msgId;
        public string sessionId;
        public string type;
        public string sortNum;
        public MemberInfoParam memberInfo;
    }
}
