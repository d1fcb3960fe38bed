using System.Windows.Controls;

namespace FenteTia.Controls.Buttons
{
    public class ZenrarenButton : Button
    {
    }
}
