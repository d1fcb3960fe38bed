// Names APISelectMemeberCheckOut.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.MemberManager.MemberData
{
    public static class WebCommon
    {
        public const string MESSAGE = "MESSAGE";
        public const string ZENRAREN_REQ_PARAM_REQUEST = "ZENRAREN_REQ_PARAM_REQUEST";
        public const string ZENRAREN_SCSYNDATA = "ZENRAREN_SCSYNDATA";
    }
}
