// Stands in for the obfuscator's hidden-string table that BubbleConverter and
// RingProgressBarConverter read their path fragments from. It decodes nothing: every id gives an
// empty string.
namespace CalneZa.UI
{
    internal static class ObjectResolver
    {
        internal static class LiteralTable
        {
            internal static object F8q0W30TCw(int id)
            {
                return string.Empty;
            }

            internal static object Resolve(int id)
            {
                return string.Empty;
            }
        }
    }
}
