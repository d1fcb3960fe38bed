using System.Windows;
using System.Windows.Controls;

namespace FenteTia.Controls.CheckBoxs
{
    /// <summary>
    /// 通用复选框。
    /// </summary>
    public class ZenrarenCheckBox : CheckBox
    {
        public static readonly DependencyProperty BlockMouseClickedEventsProperty = DependencyProperty.Register("BlockMouseClickedEvents", typeof(bool), typeof(ZenrarenCheckBox), new PropertyMetadata(false));

        public bool BlockMouseClickedEvents
        {
            get { return (bool)GetValue(BlockMouseClickedEventsProperty); }
            set { SetValue(BlockMouseClickedEventsProperty, value); }
        }
    }
}
