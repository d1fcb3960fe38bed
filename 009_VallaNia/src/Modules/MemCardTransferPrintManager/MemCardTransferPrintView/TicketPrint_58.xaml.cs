/*
 * Code-behind for a WPF Page built from its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace VallaNia.Modules.MemCardTransferPrintManager.MemCardTransferPrintView
{
    public partial class TicketPrint_58 : Page
    {
        public TicketPrint_58()
        {
            // Loads the XAML and connects named elements.
            InitializeComponent();
        }
    }
}
