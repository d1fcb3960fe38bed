// Names APIGetUpdateData.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API
{
    public static class ResultKeyBase
    {
        public const string RESULT_CODE_SUCCESS = "RESULT_CODE_SUCCESS";
        public const string RESULT_KEY_ACHIEVEMENT_COMMISSION = "RESULT_KEY_ACHIEVEMENT_COMMISSION";
        public const string RESULT_KEY_AREA = "RESULT_KEY_AREA";
        public const string RESULT_KEY_CARD_RECHARGE_COMMISSION = "RESULT_KEY_CARD_RECHARGE_COMMISSION";
        public const string RESULT_KEY_CASHIER = "RESULT_KEY_CASHIER";
        public const string RESULT_KEY_CODE = "RESULT_KEY_CODE";
        public const string RESULT_KEY_COUPON_ASTRICT = "RESULT_KEY_COUPON_ASTRICT";
        public const string RESULT_KEY_COUPON_RELATION = "RESULT_KEY_COUPON_RELATION";
        public const string RESULT_KEY_DATA = "RESULT_KEY_DATA";
        public const string RESULT_KEY_DEPARTMENT = "RESULT_KEY_DEPARTMENT";
        public const string RESULT_KEY_DISCOUNT_SCHEME = "RESULT_KEY_DISCOUNT_SCHEME";
        public const string RESULT_KEY_DUTY = "RESULT_KEY_DUTY";
        public const string RESULT_KEY_EMP_INFO = "RESULT_KEY_EMP_INFO";
        public const string RESULT_KEY_EMP_PARAMS = "RESULT_KEY_EMP_PARAMS";
        public const string RESULT_KEY_FW_VERSION = "RESULT_KEY_FW_VERSION";
        public const string RESULT_KEY_GOODS_COMMISSION = "RESULT_KEY_GOODS_COMMISSION";
        public const string RESULT_KEY_GOODS_INFO = "RESULT_KEY_GOODS_INFO";
        public const string RESULT_KEY_GOODS_TYPE = "RESULT_KEY_GOODS_TYPE";
        public const string RESULT_KEY_HAND_INFO = "RESULT_KEY_HAND_INFO";
        public const string RESULT_KEY_HAND_RULE = "RESULT_KEY_HAND_RULE";
        public const string RESULT_KEY_HAND_TYPE = "RESULT_KEY_HAND_TYPE";
        public const string RESULT_KEY_HARDWARE_PARAMETER_SETTING = "RESULT_KEY_HARDWARE_PARAMETER_SETTING";
        public const string RESULT_KEY_MDZ_PARAMETER_SETTING = "RESULT_KEY_MDZ_PARAMETER_SETTING";
        public const string RESULT_KEY_MEMBER_PARAMS = "RESULT_KEY_MEMBER_PARAMS";
        public const string RESULT_KEY_MEMBER_PROFILE = "RESULT_KEY_MEMBER_PROFILE";
        public const string RESULT_KEY_MEMBER_TYPE = "RESULT_KEY_MEMBER_TYPE";
        public const string RESULT_KEY_MESSAGE = "RESULT_KEY_MESSAGE";
        public const string RESULT_KEY_MSG = "RESULT_KEY_MSG";
        public const string RESULT_KEY_OPER_DEPARTMENT = "RESULT_KEY_OPER_DEPARTMENT";
        public const string RESULT_KEY_OPER_DEPARTMENT_DATA = "RESULT_KEY_OPER_DEPARTMENT_DATA";
        public const string RESULT_KEY_OPER_INFO = "RESULT_KEY_OPER_INFO";
        public const string RESULT_KEY_OTHER_SALARY = "RESULT_KEY_OTHER_SALARY";
        public const string RESULT_KEY_PACKAGE_COMBINATION = "RESULT_KEY_PACKAGE_COMBINATION";
        public const string RESULT_KEY_PACKAGE_TIME = "RESULT_KEY_PACKAGE_TIME";
        public const string RESULT_KEY_PAY_OTHER = "RESULT_KEY_PAY_OTHER";
        public const string RESULT_KEY_PAY_ZENRAREN = "RESULT_KEY_PAY_ZENRAREN";
        public const string RESULT_KEY_ROOM_INFO = "RESULT_KEY_ROOM_INFO";
        public const string RESULT_KEY_ROOM_RULE = "RESULT_KEY_ROOM_RULE";
        public const string RESULT_KEY_ROOM_TYPE = "RESULT_KEY_ROOM_TYPE";
        public const string RESULT_KEY_SERIAL_PORT = "RESULT_KEY_SERIAL_PORT";
        public const string RESULT_KEY_SERVICE_COMMISSION = "RESULT_KEY_SERVICE_COMMISSION";
        public const string RESULT_KEY_SERVICE_INFO = "RESULT_KEY_SERVICE_INFO";
        public const string RESULT_KEY_SERVICE_TYPE = "RESULT_KEY_SERVICE_TYPE";
        public const string RESULT_KEY_SMS_SETTING = "RESULT_KEY_SMS_SETTING";
        public const string RESULT_KEY_STATUS = "RESULT_KEY_STATUS";
        public const string RESULT_KEY_SYS_PARAMETER_SETTING = "RESULT_KEY_SYS_PARAMETER_SETTING";
        public const string RESULT_KEY_TIME_RULE = "RESULT_KEY_TIME_RULE";
        public const string RESULT_KEY_UNIT = "RESULT_KEY_UNIT";
        public const string RESULT_KEY_VERSION = "RESULT_KEY_VERSION";
    }
}
