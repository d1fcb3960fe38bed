/*
 * Adds to the partial operation class a delegate type that passes an int Type with room, hand,
 * prestore-item list and staff records.
 */
using System.Collections.Generic;
using GarviTro;

namespace ElmeVia.Modules.ClockTelegraph
{
    /// <summary>
    /// 钟台操作相关
    /// </summary>
    public partial class ClockTelegraphOperation
    {
        /// <summary>
        /// Any void method taking these five parameters, in this order, can be assigned to it.
        /// </summary>
        public delegate void BaoZhongQiItemDataDalegate(int Type, base_room_Info roomModel, base_hand_info handModel, List<bill_prestore_item> prestoreItemList, emp_staff_info empModel);
    }
}
