using System.Windows.Controls;

namespace FenteTia.Controls.ComboBoxs
{
    public class TzxWrapComboBox : ComboBox
    {
    }
}
