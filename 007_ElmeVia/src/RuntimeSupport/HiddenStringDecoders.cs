// Hidden-string decoders that the code calls and that are missing from the build. The strings
// they stand for are kept hidden in the shipped program; these bodies decode nothing: each call
// gives back an empty string, whatever key it is passed.
namespace VxD7baY7Ab3TZhuo4x8
{
    internal static class fh9VKdYqUooUTNT3Tmd
    {
        internal static string fqVfoPEHkE(int id)
        {
            return string.Empty;
        }
    }
}

namespace HKlDfRhDGHFCVaNDffQ
{
    internal static class aR4hKZhYIYgnvtGEXQS
    {
        internal static string qunGSl2bIl(int id)
        {
            return string.Empty;
        }
    }
}

namespace ElmeVia.Modules
{
    internal static class McbResources
    {
        internal static string GetString(int id)
        {
            return string.Empty;
        }
    }

    internal static class CptResourceExtensions
    {
        internal static string GetCPTStrFromResource(this string key)
        {
            return string.Empty;
        }
    }
}
