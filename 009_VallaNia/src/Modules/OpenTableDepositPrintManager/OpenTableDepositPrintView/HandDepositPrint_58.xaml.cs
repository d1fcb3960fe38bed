/*
 * Code-behind for a WPF page whose constructor only loads the XAML-defined layout through
 * InitializeComponent; it holds no state.
 */
using System.Windows;
using System.Windows.Controls;

namespace VallaNia.Modules.OpenTableDepositPrintManager.OpenTableDepositPrintView
{
    /// <summary>
    /// HandDepositPrint_58.xaml 的交互逻辑
    /// </summary>
    public partial class HandDepositPrint_58 : Page
    {
        public HandDepositPrint_58()
        {
            InitializeComponent();
        }
    }
}
