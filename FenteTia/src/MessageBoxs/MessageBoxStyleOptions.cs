namespace FenteTia.MessageBoxs
{
    /// <summary>
    /// 提示框的按钮组合。
    /// </summary>
    public enum MessageBoxStyleOptions
    {
        /// <summary>确定</summary>
        OK,
        /// <summary>是、否</summary>
        YesNo
    }
}
