// Names APIUpdateMemberParams.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.MemberManager.MemberParams
{
    public static class ConstManageRC
    {
        public static class MemberAPI
        {
            public const string UpdateMemberParams = "UpdateMemberParams";
        }
        public static class WebParamConst
        {
            public const string BusinessPK = "BusinessPK";
            public const string MemChanneMemebrInfo = "MemChanneMemebrInfo";
            public const string MemChanneValue = "MemChanneValue";
            public const string MemChanneValueList = "MemChanneValueList";
            public const string OperatorName = "OperatorName";
            public const string ParamSign = "ParamSign";
            public const string SecretKey = "SecretKey";
        }
        public static class WebSysXmlConst
        {
            public static class TrueFalseString
            {
                public const string sysTrue = "sysTrue";
            }
            public const string URL_RESULT = "URL_RESULT";
            public const string URL_RESULT_SUC = "URL_RESULT_SUC";
        }
    }
}
