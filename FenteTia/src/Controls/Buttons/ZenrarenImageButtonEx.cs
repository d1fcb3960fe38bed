namespace FenteTia.Controls.Buttons
{
    /// <summary>
    /// 图片按钮（内容由调用方给出）。
    /// </summary>
    public class ZenrarenImageButtonEx : ZenrarenButtonEx
    {
    }
}
