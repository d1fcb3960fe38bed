namespace FenteTia.Controls.TextBoxs
{
    /// <summary>
    /// 输入编号的搜索框。
    /// </summary>
    public class ZenrarenSearchNumberTextBoxEx : ZenrarenSearchTextBoxEx
    {
    }
}
