/*
 * Holds the values of an open-table upload as strings, each starting as an empty string so unset
 * fields are not null.
 */
namespace JalvaRex.API.OpenTable
{
    public class OpenTableParam
    {
        public string sessionId = "";
        public string czzlNo = "";
        public string ddNo = "";
        public string numPeople = "";
        public string ktTime = "";
        public string serverNo = "";
        public string serverName = "";
        public string operatorNo = "";
        public string operatorName = "";
        public string sbName = "";
        public string czzlName = "";
        public string czlxNo = "";
        public string czlxName = "";
        public string czqyNo = "";
        public string czqyName = "";
        public string people = "";
        public string lshNo = "";
        public string sortNum = "";
        public string baseType = "";
        /// <summary>
        /// msgId has no initializer, so unlike the other fields it stays null until assigned.
        /// </summary>
        public string msgId;
    }
}
