// Lookup of the resource texts (log titles, API paths) that APIUpdateHandRule reads by key. The
// resource text is not part of this program's sources: this body decodes nothing and gives the key
// itself as text.
namespace ObleTra.Common
{
    internal static class ResourceService
    {
        internal static string GetResourceString(string key)
        {
            return key;
        }
    }
}
