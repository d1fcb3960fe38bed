/*
 * A flat record of one type entry, with each field defaulting to an empty string.
 */
namespace JalvaRex.API.UploadMember
{
    public class MemberTypeParam
    {
        public string name = "";

        public string no = "";

        public string type = "";

        public string yhType = "";

        public string integralKind = "";
    }
}
