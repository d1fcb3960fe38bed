using System.Windows.Controls;

namespace FenteTia.Controls.RadioButtons
{
    /// <summary>
    /// 通用单选框。
    /// </summary>
    public class ZenrarenRadioButton : RadioButton
    {
    }
}
