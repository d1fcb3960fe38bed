/*
 * Holds six string fields that default to empty, plus a list of ItemUpdateModelClassEmpList
 * entries.
 */
using System.Collections.Generic;

namespace ElmeVia.Models.Model.APPManagerParameter
{
    public class ItemUpdateModelClass
    {
        public string itemKey = "";
        public string clockType = "";
        public string yxNo = "";
        public string yxName = "";
        /// <summary>
        /// amount is kept as text, and nothing here checks that it is numeric.
        /// </summary>
        public string amount = "";
        public string bizNo = "";
        /// <summary>
        /// This field has no initializer, so it stays null until a caller assigns it, and readers
        /// must handle null.
        /// </summary>
        public List<ItemUpdateModelClassEmpList> empList;
    }
}
