/*
 * Each time it loads, the status bar widens to the width of the primary screen's work area, which
 * leaves out the taskbar.
 */
using System.Windows;
using System.Windows.Controls;

namespace VeltaVia.Views.BackgroundViews.MainView.UserControls
{
    /// <summary>
    /// StatusBarUControl.xaml 的交互逻辑
    /// </summary>
    public partial class StatusBarUControl : UserControl
    {
        public StatusBarUControl()
        {
            InitializeComponent();
        }

        private void StatusBarUControl_Loaded(object sender, RoutedEventArgs e)
        {
            Width = SystemParameters.WorkArea.Width;
        }
    }
}
