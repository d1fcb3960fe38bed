// The cloud's own code values are not in this program's sources, so the constant holds its own name.
namespace ObleTra.Common
{
    public static class ZenrarenError
    {
        public const string ZENRAREN_POLICY_WITH_KEY_SUCCESS = "ZENRAREN_POLICY_WITH_KEY_SUCCESS";
    }
}
