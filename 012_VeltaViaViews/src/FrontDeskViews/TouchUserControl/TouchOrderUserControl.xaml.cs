/*
 * Touch order panel whose behaviour lies entirely in its XAML; the code only initializes it.
 */
using System.Windows;
using System.Windows.Controls;

namespace VeltaVia.Views.FrontDeskViews.TouchUserControl
{
    /// <summary>
    /// TouchOrderUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class TouchOrderUserControl : UserControl
    {
        public TouchOrderUserControl()
        {
            InitializeComponent();
        }
    }
}
