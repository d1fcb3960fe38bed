// Names APIBatchUpdateGoodInfo.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.GoodInfoManager
{
    public static class Tz
    {
        public static class EvsaNo
        {
            public static class Resource
            {
                public static class Strings
                {
                    public const string API_RESULT_CODE = "API_RESULT_CODE";
                    public const string API_RESULT_DATA = "API_RESULT_DATA";
                    public const string API_RESULT_INFO = "API_RESULT_INFO";
                    public const string API_RESULT_OK = "API_RESULT_OK";
                }
            }
        }
    }
}
