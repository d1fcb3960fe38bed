using GarviTro;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    /// <summary>
    /// 提成记录按商品搜索
    /// </summary>
    public static class EmpSearchMethods
    {
        /// <summary>
        /// True when the record's goods name contains the text. The record carries no other goods
        /// text, so every search mode matches on the name.
        /// </summary>
        public static bool GoodsSearchBy(int searchBy, emp_commission_record record, string text)
        {
            return record.v_goods_name != null && record.v_goods_name.Contains(text);
        }
    }
}
