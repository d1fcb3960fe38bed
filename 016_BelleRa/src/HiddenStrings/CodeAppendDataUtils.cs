// Decoder of the hidden strings that Model/YiBao/YiBaoManager calls by number. The hidden text is
// not part of this program's sources: this body decodes nothing and gives an empty string for
// every number.
namespace BelleRa
{
    internal static class CodeAppendDataUtils
    {
        internal static string TransformMontageTrueProcess(int id)
        {
            return string.Empty;
        }
    }
}
