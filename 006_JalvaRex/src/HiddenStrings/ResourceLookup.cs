// Decoder of the hidden strings that BossDataUploader calls by number (log texts and an API method
// name). The hidden text is not part of this program's sources: this body decodes nothing and
// gives an empty string for every number.
namespace ResourceHelper
{
    internal static class ResourceLookup
    {
        internal static object TsDjEQ1djk(int id)
        {
            return string.Empty;
        }
    }
}
