using System.Windows;
using System.Windows.Controls;

namespace FenteTia.Controls.Icons
{
    /// <summary>
    /// 图标，Kind 为图标名（Export、Printer、Close、Search 等）。
    /// </summary>
    public class SemiIcon : Control
    {
        public static readonly DependencyProperty KindProperty = DependencyProperty.Register("Kind", typeof(string), typeof(SemiIcon), new PropertyMetadata(null));

        public string Kind
        {
            get { return (string)GetValue(KindProperty); }
            set { SetValue(KindProperty, value); }
        }
    }
}
