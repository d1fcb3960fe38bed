// Decoder of the hidden strings that the API and batch-upload classes call by number (JSON keys,
// API paths and log texts). The hidden text is not part of this program's sources: this body
// decodes nothing and gives the number itself as text, so keys built from different numbers stay
// distinct.
namespace bv6GyId7Syhk7ND0iT7
{
    internal static class wGFf53dnMfMjoJP4oM9
    {
        internal static string tPUHD9NtKT(int id)
        {
            return id.ToString();
        }
    }
}
