/*
 * Code-behind for a WPF Page; its content comes from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace VallaNia.Modules.MemCardTransferPrintManager.MemCardTransferPrintView
{
    /// <summary>
    /// MemberCharge_80.xaml 的交互逻辑
    /// </summary>
    public partial class MemberCharge_80 : Page
    {
        public MemberCharge_80()
        {
            // Loads the XAML; named elements stay unset until this runs.
            InitializeComponent();
        }
    }
}
