// Names APIAddRoomRule.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.RoomRuleManager
{
    public static class NetWorkRequestManagement
    {
        public static class InterfaceManager
        {
            public static class InterfaceDefinition
            {
                public static class API_1
                {
                    public const string URL_ROOM_RULE_MANAGEMENT = "URL_ROOM_RULE_MANAGEMENT";
                }
            }
        }
    }
}
