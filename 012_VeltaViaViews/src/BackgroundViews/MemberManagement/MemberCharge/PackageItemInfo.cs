namespace VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge
{
    /// <summary>
    /// Extends the stored package record with display-only state for the top-up screen: selection,
    /// sale count and sold numbers.
    /// </summary>
    public class PackageItemInfo : GarviTro.sale_package_data
    {
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelect { get; set; }
        /// <summary>
        /// 卖出去的次数
        /// </summary>
        public int i_recharge_count { get; set; }
        /// <summary>
        /// 卖出去的编号集合
        /// </summary>
        public string v_mark { get; set; }
    }
}
