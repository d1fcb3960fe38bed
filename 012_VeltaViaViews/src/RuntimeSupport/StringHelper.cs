// Stands for the decoder the program's build used for the encoded texts it passes as
// StringHelper.Decrypt("..."). Those texts are not here, and this decodes nothing: it returns the
// encoded text as it was given.
namespace QuaviNex.Utilities
{
    internal static class StringHelper
    {
        internal static string Decrypt(string text)
        {
            return text;
        }
    }
}
