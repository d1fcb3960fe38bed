/*
 * Code-behind for a WPF page whose constructor only calls InitializeComponent, so layout and
 * content come from XAML; the compiler-services import only backs the attribute.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt
{
    public partial class TicketPrint_58 : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TicketPrint_58()
        {
            this.InitializeComponent();
        }
    }
}
