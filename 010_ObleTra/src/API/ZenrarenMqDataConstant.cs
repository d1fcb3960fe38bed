// Names APIGetUpdateData.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API
{
    public static class ZenrarenMqDataConstant
    {
        public const string MQ_HARDWARE_PARAM_UPDATE = "MQ_HARDWARE_PARAM_UPDATE";
        public const string MQ_SYS_PARAM_UPDATE = "MQ_SYS_PARAM_UPDATE";
    }
}
