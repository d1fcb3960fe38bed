namespace JalvaRex.API.Common
{
    /// <summary>
    /// Key of the reply code in the owner-app service's JSON answers.
    /// </summary>
    public class APIConstType
    {
        public const string META_CODE = "code";
    }

    /// <summary>
    /// Method names the owner-app service takes after ZENRAREN_HTTP_API_PATH.
    /// </summary>
    public class APIDefined
    {
        public const string OPEN_TABLE = "/openTable";
    }

    /// <summary>
    /// Method names of the session and business-time calls.
    /// </summary>
    public class APIMethodNameCollection
    {
        public const string APIMETHODNAME_SET_BUSINESS = "/setBusinessTime";

        public const string APIMETHODNAME_GET_SESSIONID = "/getSessionId";
    }
}
