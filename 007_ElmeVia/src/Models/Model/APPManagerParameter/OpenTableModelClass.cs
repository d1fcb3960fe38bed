/*
 * Flat set of string fields, each set to an empty string, with no list members and no behaviour.
 */
namespace ElmeVia.Models.Model.APPManagerParameter
{
    public class OpenTableModelClass
    {

        public string roomNo = "";

        public string roomName = "";

        public string saleNo = "";

        public string saleName = "";

        /// <summary>
        /// The commission is stored as a string, so any parsing or range check falls to the code
        /// that reads it.
        /// </summary>
        public string saleCommission = "";

        public string people = "";

        public string depositMoney = "";

        public string cashierNo = "";

        public string cashierName = "";

        public string rule = "";

        public string mark = "";

        public string hyNo = "";

        public string cardNo = "";

        public string ydNo = "";

        public string bizNo = "";

        /// <summary>
        /// These also default to empty, so an unset operator reads as "" rather than null.
        /// </summary>
        public string operNo = "";
        public string operName = "";


    }
}
