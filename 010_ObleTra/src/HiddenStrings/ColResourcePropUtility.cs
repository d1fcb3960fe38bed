// Lookup of the resource properties (API path templates) that APIGetOrderInfo reads by key. The
// resource text is not part of this program's sources: this body decodes nothing and gives the key
// itself as text.
namespace ObleTra.API.CheckoutManager
{
    internal static class ColResourcePropUtility
    {
        internal static string GetProp(string key)
        {
            return key;
        }
    }
}
