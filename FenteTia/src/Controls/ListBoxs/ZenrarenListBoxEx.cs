using System.Windows.Controls;

namespace FenteTia.Controls.ListBoxs
{
    /// <summary>
    /// 通用列表框。
    /// </summary>
    public class ZenrarenListBoxEx : ListBox
    {
    }
}
