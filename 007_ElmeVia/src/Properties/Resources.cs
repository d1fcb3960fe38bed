// The part's string resources that the face-device protocol classes read (version, command,
// module, URI and host texts under scrambled names). The resource file is not shipped and its
// texts are kept hidden, so this decodes nothing: every entry is an empty string.
namespace ElmeVia.Properties
{
    internal static class Resources
    {
        internal static string J { get { return string.Empty; } }
        internal static string eQ { get { return string.Empty; } }
        internal static string fQ { get { return string.Empty; } }
        internal static string fV { get { return string.Empty; } }
        internal static string fX { get { return string.Empty; } }
        internal static string fY { get { return string.Empty; } }
        internal static string fZ { get { return string.Empty; } }
        internal static string gh { get { return string.Empty; } }
    }
}
