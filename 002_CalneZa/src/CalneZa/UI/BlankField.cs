using System.Windows;

namespace CalneZa.UI
{
    /// <summary>
    /// 空白占位元素，只占据Width/Height给出的空间
    /// </summary>
    public class BlankField : FrameworkElement
    {
    }
}
