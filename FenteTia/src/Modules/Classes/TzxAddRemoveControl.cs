using System.Windows;
using System.Windows.Controls;

namespace FenteTia.Modules.Classes
{
    /// <summary>
    /// 加号或减号图标，IsAdd 为 true 时为加号。
    /// </summary>
    public class TzxAddRemoveControl : Control
    {
        public static readonly DependencyProperty IsAddProperty = DependencyProperty.Register("IsAdd", typeof(bool), typeof(TzxAddRemoveControl), new PropertyMetadata(true));

        public bool IsAdd
        {
            get { return (bool)GetValue(IsAddProperty); }
            set { SetValue(IsAddProperty, value); }
        }
    }
}
