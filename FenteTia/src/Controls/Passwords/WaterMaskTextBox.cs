using System.Windows.Controls;

namespace FenteTia.Controls.Passwords
{
    public class WaterMaskTextBox : TextBox
    {
    }
}
