using System.Windows.Controls;

namespace FenteTia.Controls.TextBoxs
{
    public class InputTextBox : TextBox
    {
    }
}
