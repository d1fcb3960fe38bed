using System.Windows.Controls;

namespace FenteTia.Controls.TabControls
{
    /// <summary>
    /// 通用选项卡。
    /// </summary>
    public class ZenrarenTabControl : TabControl
    {
    }
}
