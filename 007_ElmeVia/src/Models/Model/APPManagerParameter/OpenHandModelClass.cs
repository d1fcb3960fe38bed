/*
 * Groups string fields with a list of OpenHandModelClassDataHandList entries. Every string starts
 * empty, so a field the caller never sets reads as "" rather than null.
 */
using System.Collections.Generic;

namespace ElmeVia.Models.Model.APPManagerParameter
{
    public class OpenHandModelClass
    {
        /// <summary>
        /// The deposit stays as text, so conversion and checks are left to whatever code reads it.
        /// </summary>
        public string depositMoney = "";

        public string cashierNo = "";

        public string cashierName = "";

        public string jfgzName = "";

        public string mark = "";

        public string memberCard = "";

        public string memberNo = "";

        public string memberName = "";


        public string roomNo = "";

        public string roomName = "";

        public string bizNo = "";

        /// <summary>
        /// This list stays null until assigned.
        /// </summary>
        public List<OpenHandModelClassDataHandList> handList;

        
        public string operNo = "";
        public string operName = "";

    }
}
