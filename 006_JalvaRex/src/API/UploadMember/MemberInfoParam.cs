/*
 * Pairs a list of profile records with a list of type records; both lists start null.
 */
using System.Collections.Generic;

namespace JalvaRex.API.UploadMember
{
    public class MemberInfoParam
    {
        public List<MemberProfileParam> data;

        public List<MemberTypeParam> type;
        
    }
}
