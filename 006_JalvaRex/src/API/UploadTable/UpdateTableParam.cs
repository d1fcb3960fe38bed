/*
 * Holds descriptive fields as plain strings; the constructor sets every one to an empty string, so
 * none start out null.
 */
namespace JalvaRex.API.UploadTable
{
    public class UpdateTableParam
    {  
        public string name;
        public string no;
        public string czlxNo;
        public string czlxName;
        public string czqyNo;
        public string czqyName;
        /// <summary>
        /// Head count is stored as text, not a number.
        /// </summary>
        public string numPeople;
        public string disable;        
        public UpdateTableParam() { no = ""; czlxNo = ""; czlxName = ""; czqyNo = ""; czqyName = ""; numPeople = ""; name = ""; disable = ""; }
    }
}
