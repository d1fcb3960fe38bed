// Decoder of the hidden strings that FuYouPaymentAPI calls by number. The hidden text is not part
// of this program's sources: this body decodes nothing and gives an empty string for every number.
namespace BelleRa
{
    internal static class StringResource
    {
        internal static string Get(int id)
        {
            return string.Empty;
        }
    }
}
