// Names APIAddRoomRule.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.RoomRuleManager
{
    public static class APIValueManagement
    {
        public const string API_NAME_NAME_SCODE = "API_NAME_NAME_SCODE";
        public const string API_NAME_VALUE_CODE = "API_NAME_VALUE_CODE";
        public const string API_NAME_VALUE_CODE_OK = "API_NAME_VALUE_CODE_OK";
        public const string API_NAME_VALUE_ITEM_TYPE = "API_NAME_VALUE_ITEM_TYPE";
        public const string API_NAME_VALUE_KF_TIME = "API_NAME_VALUE_KF_TIME";
        public const string API_NAME_VALUE_KX_TIME = "API_NAME_VALUE_KX_TIME";
        public const string API_NAME_VALUE_OPERATOR_NAME = "API_NAME_VALUE_OPERATOR_NAME";
        public const string API_NAME_VALUE_OPERATOR_NO = "API_NAME_VALUE_OPERATOR_NO";
        public const string API_NAME_VALUE_RESPONSE_JSON_DATA = "API_NAME_VALUE_RESPONSE_JSON_DATA";
        public const string API_NAME_VALUE_RESULT = "API_NAME_VALUE_RESULT";
        public const string API_NAME_VALUE_ROOM_RULE = "API_NAME_VALUE_ROOM_RULE";
        public const string API_NAME_VALUE_TIME_BT = "API_NAME_VALUE_TIME_BT";
        public const string API_NAME_VALUE_TIME_ZT = "API_NAME_VALUE_TIME_ZT";
    }
}
