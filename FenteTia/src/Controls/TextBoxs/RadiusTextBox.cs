using System.Windows.Controls;

namespace FenteTia.Controls.TextBoxs
{
    public class RadiusTextBox : TextBox
    {
    }
}
