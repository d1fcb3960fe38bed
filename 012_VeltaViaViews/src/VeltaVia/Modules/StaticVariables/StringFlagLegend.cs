namespace VeltaVia.Modules.StaticVariables
{
    /// <summary>
    /// 设置中保存的是/否标记的取值
    /// </summary>
    public static class StringFlagLegend
    {
        public const string IS_TRUE = "1";
        public const string IS_FALSE = "0";
    }

    /// <summary>
    /// 预存项目列表类型（bill_prestore_item.i_item_list_type）的取值
    /// </summary>
    public static class General
    {
        /// <summary>赠送行（结账时名称带【赠】、金额为 0）；超时项目合并显示也按此类型</summary>
        public const string i_item_list_7 = "7";
        /// <summary>赠送的麻将台费</summary>
        public const string i_item_list_11 = "11";
    }
}
