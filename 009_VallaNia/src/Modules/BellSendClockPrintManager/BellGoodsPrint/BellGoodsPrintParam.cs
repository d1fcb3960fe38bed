/*
 * Holds the inputs for a goods print: a room record and a list of prestore items, both settable.
 */
using System.Collections.Generic;

namespace VallaNia.Modules.BellSendClockPrintManager.BellGoodsPrint
{
    /// <summary>
    /// 商品打印参数
    /// </summary>
    public class BellGoodsPrintParam
    {
        public GarviTro.base_room_Info roomModel {set; get; }

        /// <summary>
        /// Starts null because nothing initializes it, so callers must assign a list before reading
        /// it.
        /// </summary>
        public List<GarviTro.bill_prestore_item> PrestoreList { set; get; }
    }
}
