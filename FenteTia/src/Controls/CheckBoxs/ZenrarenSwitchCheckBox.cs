using System.Windows.Controls;

namespace FenteTia.Controls.CheckBoxs
{
    /// <summary>
    /// 开关样式的复选框。
    /// </summary>
    public class ZenrarenSwitchCheckBox : CheckBox
    {
    }
}
