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
}
