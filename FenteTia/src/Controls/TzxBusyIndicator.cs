using System.Windows;
using System.Windows.Controls;

namespace FenteTia.Controls
{
    /// <summary>
    /// 忙碌指示：包住内容，IsBusyVisibility 为忙碌遮罩的可见性。
    /// </summary>
    public class TzxBusyIndicator : ContentControl
    {
        public static readonly DependencyProperty IsBusyVisibilityProperty = DependencyProperty.Register("IsBusyVisibility", typeof(Visibility), typeof(TzxBusyIndicator), new PropertyMetadata(Visibility.Collapsed));

        public Visibility IsBusyVisibility
        {
            get { return (Visibility)GetValue(IsBusyVisibilityProperty); }
            set { SetValue(IsBusyVisibilityProperty, value); }
        }
    }
}
