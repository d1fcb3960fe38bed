using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenteTia.Controls.Loadings
{
    /// <summary>
    /// 加载遮罩：半透明底色上显示一行提示文字（TextBlockShowText）。
    /// </summary>
    public class LoadingMask : UserControl
    {
        public static readonly DependencyProperty LoadVisibilityProperty = DependencyProperty.Register("LoadVisibility", typeof(Visibility), typeof(LoadingMask), new PropertyMetadata(Visibility.Visible, OnLoadVisibilityChanged));

        /// <summary>提示文字</summary>
        public TextBlock TextBlockShowText;

        public LoadingMask()
        {
            TextBlockShowText = new TextBlock
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Foreground = Brushes.White
            };
            Grid grid = new Grid { Background = new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0)) };
            grid.Children.Add(TextBlockShowText);
            Content = grid;
        }

        /// <summary>遮罩的可见性（可绑定）</summary>
        public Visibility LoadVisibility
        {
            get { return (Visibility)GetValue(LoadVisibilityProperty); }
            set { SetValue(LoadVisibilityProperty, value); }
        }

        /// <summary>是否显示遮罩</summary>
        public bool IsBusy
        {
            get { return Visibility == Visibility.Visible; }
            set { Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        private static void OnLoadVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((LoadingMask)d).Visibility = (Visibility)e.NewValue;
        }
    }
}
