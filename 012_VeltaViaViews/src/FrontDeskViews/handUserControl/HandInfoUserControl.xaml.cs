/*
 * Code-behind for a WPF user control; the constructor only loads the XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace VeltaVia.Views.FrontDeskViews.handUserControl
{
    /// <summary>
    /// HandInfoUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class HandInfoUserControl : UserControl
    {
        public HandInfoUserControl()
        {
            InitializeComponent();
        }
    }
}
