/*
 * Bundles handNo and handName with a list of selected entries under one bizNo.
 */
using System.Collections.Generic;

namespace ElmeVia.Models.Model.APPManagerParameter
{
    public class HandGroupCardsModelClass
    {
        public string handNo = "";              //桌位分配

        public string handName = "";            //座位名称

        public string bizNo = "";               //业务单号

        /// <summary>
        /// Starts null, unlike the strings above; check it before iterating.
        /// </summary>
        public List<OpenHandModelClassDataHandList> handList;          //选中的账钟列表
    }
}
