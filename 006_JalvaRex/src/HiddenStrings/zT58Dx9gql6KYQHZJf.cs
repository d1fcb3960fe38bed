// Decoder of the hidden strings that APIUpdateOrder calls by number (log texts, an API method name
// and a reply key). The hidden text is not part of this program's sources: this body decodes
// nothing and gives an empty string for every number.
namespace XtSwKEIpbWP2aG1SPj
{
    internal static class zT58Dx9gql6KYQHZJf
    {
        internal static string hbfeloZ5Se(int id)
        {
            return string.Empty;
        }
    }
}
