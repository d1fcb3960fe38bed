/*
 * Carries a client's web id, client key and version as three public strings.
 */
namespace ObleTra.ParamManager.ResultParam
{
    public class DataClientIdParam
    {
        /// <summary>
        /// webid
        /// </summary>
        public string webId;
        /// <summary>
        /// client端的key
        /// </summary>
        public string clientId;
        /// <summary>
        /// client端的版本
        /// </summary>
        public string version;

        /// <summary>
        /// Starts every field as an empty string rather than null, until a caller assigns it.
        /// </summary>
        public DataClientIdParam()
        {
            webId = "";
            clientId = "";
            version = "";
        }
    }
}
