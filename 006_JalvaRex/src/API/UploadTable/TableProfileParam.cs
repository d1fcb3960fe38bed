/*
 * Describes one table by no, name, czlx and czqy codes with their names, and numPeople; every
 * string starts empty, so none is null.
 */
namespace JalvaRex.API.UploadTable
{
    public class TableProfileParam
    {
        public string name;
        public string no;
        public string czlxNo;
        public string czlxName;
        public string czqyNo;
        public string czqyName;
        public string numPeople;
        public string disable;

        public TableProfileParam()
        {
            name = "";
            no = "";
            czlxNo = "";
            czlxName = "";
            czqyNo = "";
            czqyName = "";
            numPeople = "";
            // disable defaults to "0", the same value that updateTableInfo sends.
            disable = "0";
        }
    }
}
