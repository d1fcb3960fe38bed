/*
 * Goods record plus a checkbox state, used as one selectable grid row.
 */
using GarviTro;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.CommodityProjectInfo
{
    public class CommodityItemInfo : GarviTro.base_goods_info
    {
        public bool IsChecked { get; set; }
        public int type { get; set; }


    }
}
