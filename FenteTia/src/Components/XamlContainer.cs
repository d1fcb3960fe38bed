using System.Windows;
using System.Windows.Controls;

namespace FenteTia.Components
{
    /// <summary>
    /// 内容容器，TzxStyle 作为样式套用。
    /// </summary>
    public class XamlContainer : ContentControl
    {
        public static readonly DependencyProperty TzxStyleProperty = DependencyProperty.Register("TzxStyle", typeof(Style), typeof(XamlContainer), new PropertyMetadata(null, OnTzxStyleChanged));

        public Style TzxStyle
        {
            get { return (Style)GetValue(TzxStyleProperty); }
            set { SetValue(TzxStyleProperty, value); }
        }

        private static void OnTzxStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XamlContainer)d).Style = (Style)e.NewValue;
        }
    }
}
