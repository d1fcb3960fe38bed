// Names APIUpdateBaseZenrarenPay.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.ZenrarenPayManager.APIZenrarenPay
{
    public static class RCKeys
    {
        public const string kHttpOperatorName = "kHttpOperatorName";
        public const string kHttpOperatorPk = "kHttpOperatorPk";
        public const string kHttpSjCode = "kHttpSjCode";
    }
}
