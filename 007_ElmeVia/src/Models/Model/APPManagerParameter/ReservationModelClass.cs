/*
 * Holds string fields that default to empty, plus itemList, a list of
 * ReservationModelClassItemList entries with no initializer.
 */
using System.Collections.Generic;

namespace ElmeVia.Models.Model.APPManagerParameter
{
    public class ReservationModelClass
    {

        public string yyType = "";
        public string hyNo = "";
        public string cardNo = "";
        public string yyNo = "";
        public string name = "";
        public string phone = "";
        public string people = "";
        public string roomAreaNo = "";
        public string roomAreaName = "";
        public string roomNo = "";
        public string roomName = "";
        public string ydsc = "";
        /// <summary>
        /// ddTime and reserveTime are plain strings, and no date or time format is enforced here.
        /// </summary>
        public string ddTime = "";
        public string tqyl = "";
        public string reserveTime = "";
        public string saleNo = "";
        public string saleName = "";

        /// <summary>
        /// This list stays null until assigned, so callers that loop over it must check for null
        /// first.
        /// </summary>
        public List<ReservationModelClassItemList> itemList;

    }
}
