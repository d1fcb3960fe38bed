// Names ServiceGoodsDataManager.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.Modules
{
    public static class SYSTEM_LOGGER_MESSAGE
    {
        public const string DATA_SYNC_DELETE_SERVICE = "DATA_SYNC_DELETE_SERVICE";
        public const string DATA_SYNC_SERVICE = "DATA_SYNC_SERVICE";
        public const string DATA_SYNC_WIRTE_LOG = "DATA_SYNC_WIRTE_LOG";
        public const string DELETE_DATA_MESSAGE = "DELETE_DATA_MESSAGE";
        public const string DELETE_SERVICE_MESSAGE = "DELETE_SERVICE_MESSAGE";
        public const string SYN_ADD_DATA_MESSAGE = "SYN_ADD_DATA_MESSAGE";
        public const string SYN_MODIFY_DATA_MESSAGE = "SYN_MODIFY_DATA_MESSAGE";
        public const string SYN_MODIFY_SERVICE_MESSAGE = "SYN_MODIFY_SERVICE_MESSAGE";
    }
}
