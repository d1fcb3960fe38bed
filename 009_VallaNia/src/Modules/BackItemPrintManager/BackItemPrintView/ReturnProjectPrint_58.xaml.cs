/*
 * Code-behind for a WPF page that only builds the controls declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace VallaNia.Modules.BackItemPrintManager.BackItemPrintView
{
    /// <summary>
    /// ReturnProjectPrint_58.xaml 的交互逻辑
    /// </summary>
    public partial class ReturnProjectPrint_58 : Page
    {
        public ReturnProjectPrint_58()
        {
            // InitializeComponent loads the page's XAML; without this call the page shows nothing.
            InitializeComponent();
        }
    }
}
