// Names APIUpdateBaseZenrarenOther.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.ZenrarenPayManager.APIZenrarenOther
{
    public static class APIUrl
    {
        public const string PAYMENT_HTTP_URL = "PAYMENT_HTTP_URL";
    }
}
