/*
 * Code-behind for a window derived from WindowBase. The constructor only builds the XAML-defined
 * content, and the button click handler is empty.
 */
using System.Windows;
using System.Windows.Controls;

namespace VeltaVia.Views.ViewTest
{
    /// <summary>
    /// MainTest.xaml 的交互逻辑
    /// </summary>
    public partial class MainTest : FenteTia.Template.WindowBase
    {
        public MainTest()
        {
            InitializeComponent();

        }

        private void tzxButtonEx1_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
