/*
 * Extends base_goods_info with a settable selection flag and two integers, i_count and type.
 */
using GarviTro;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
    public class GoodItemInfo
        : base_goods_info
    {
        public bool IsSelect { get; set; }
        public int i_count { get; set; }
        public int type { get; set; }
    }
}
