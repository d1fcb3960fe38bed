using System.Windows.Controls;

namespace FenteTia.Template
{
    /// <summary>
    /// 嵌在窗口里的内容容器。
    /// </summary>
    public class ZenrarenZeroSizeWindow : ContentControl
    {
    }
}
