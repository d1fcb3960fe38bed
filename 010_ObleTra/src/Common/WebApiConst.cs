// Field names, reply values and path parts the member checkout request uses. The cloud's own names
// are not in this program's sources: each constant holds its own name.
namespace ObleTra.Common
{
    public static class WebApiConst
    {
        public const string APP_IRDI_METHOD = "APP_IRDI_METHOD";
        public const string MESSAGE = "MESSAGE";
        public const string NO_FIND_SJS = "NO_FIND_SJS";
        public const string OK = "OK";
        public const string SYNCLASS = "SYNCLASS";
        public const string TYPE = "TYPE";
    }
}
