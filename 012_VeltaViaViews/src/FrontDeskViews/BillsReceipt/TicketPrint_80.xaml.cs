/*
 * Code-behind for a WPF page whose constructor only runs InitializeComponent, leaving the page's
 * entire content and bindings to the paired XAML.
 */
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt
{
    public partial class TicketPrint_80 : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TicketPrint_80()
        {
            this.InitializeComponent();
        }
    }
}
