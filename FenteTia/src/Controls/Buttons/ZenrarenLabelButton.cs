using System.Windows.Controls;

namespace FenteTia.Controls.Buttons
{
    /// <summary>
    /// 像标签一样显示的按钮（模块列表用）。
    /// </summary>
    public class ZenrarenLabelButton : Button
    {
    }
}
