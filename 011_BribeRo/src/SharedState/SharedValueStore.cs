/*
 * Holds process-wide reply values in untyped static fields. Any code can read or replace them at
 * any time, and readers must cast each one back to the type that was stored.
 */
namespace SharedState
{
    class SharedValueStore
    {
        public static object EquParamReply;

        public static object EquWelcomeReply;

        public static object EquProposalReply;

        public static object MoShiMainReply;

        public static object MoShiSubReply;

        public static object ShangPinMainReply;

        public static object ShangPinSubReply;

        public static object JiShiTypeReply;

        public static object JiShiLevelReply;

        public static object ShortcutReply;

        public static object FreeShangPinReply;

        public static object RoomNameReply;
    }
}
