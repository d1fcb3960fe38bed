/*
 * Code-behind for a WPF Page; its content comes from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace VallaNia.Modules.MemCardTransferPrintManager.MemCardTransferPrintView
{
    /// <summary>
    /// TicketPrint_80.xaml 的交互逻辑
    /// </summary>
    public partial class TicketPrint_80 : Page
    {
        public TicketPrint_80()
        {
            // Loads the XAML; named elements stay unset until this runs.
            InitializeComponent();
        }
    }
}
