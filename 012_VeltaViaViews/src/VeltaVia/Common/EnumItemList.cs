using System.Collections.Generic;

namespace VeltaVia
{
    /// <summary>
    /// 下拉框的固定选项
    /// </summary>
    public static class EnumItemList
    {
        /// <summary>
        /// 房间类型的收费标准（餐饮价格），第 n 项存为 i_food_prices = n：
        /// 按商品的零售价、会员价一、会员价二、会员价三收费
        /// </summary>
        public static List<string> FoodPriceDataList = new List<string> { "零售价", "会员价一", "会员价二", "会员价三" };
    }
}
