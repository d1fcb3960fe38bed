using System.Windows.Controls;

namespace FenteTia.Controls.Buttons
{
    /// <summary>
    /// 数字键盘上的按键。
    /// </summary>
    public class NumberButton : Button
    {
    }
}
