// Stands for the string tables the program's build carries in encoded form: the calls pass an
// integer id and get back the text. That text is not here, and these members decode nothing: each
// returns an empty string.
using System.Runtime.CompilerServices;

namespace rx3yOOWEHP65iZQubr8
{
    internal static class QOSgn1Wg85Us8jbLN6h
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string fLIYIYyCOPf(int id)
        {
            return string.Empty;
        }
    }
}

internal static class ProtectedStrings
{
    internal static string Get(int id)
    {
        return string.Empty;
    }
}

internal static class StringDecryptor
{
    internal static string Decrypt(int id)
    {
        return string.Empty;
    }
}

internal static class EncryptedStrings
{
    internal static string Get(int id)
    {
        return string.Empty;
    }
}

internal static class StringTable
{
    internal static string Get(int id)
    {
        return string.Empty;
    }
}

internal static class ResourceStrings
{
    internal static string Get(int id)
    {
        return string.Empty;
    }

    internal static string fLIYIYyCOPf(int id)
    {
        return string.Empty;
    }
}

internal static class CaseHelper
{
    internal static string CNC(int id)
    {
        return string.Empty;
    }
}

// Hidden-string decoder called as a string extension ("...".DesDecryptOrNull()): decodes nothing,
// the text is returned as it is.
internal static class DesDecryptExtensions
{
    internal static string DesDecryptOrNull(this string text)
    {
        return text;
    }
}
