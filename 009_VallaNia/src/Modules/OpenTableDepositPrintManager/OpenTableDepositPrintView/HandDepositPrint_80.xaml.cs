/*
 * WPF page code-behind with no state or logic: the constructor only builds the layout declared in
 * the matching XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace VallaNia.Modules.OpenTableDepositPrintManager.OpenTableDepositPrintView
{
    /// <summary>
    /// HandDepositPrint_80.xaml 的交互逻辑
    /// </summary>
    public partial class HandDepositPrint_80 : Page
    {
        public HandDepositPrint_80()
        {
            InitializeComponent();
        }
    }
}
