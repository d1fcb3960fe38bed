/*
 * Code-behind for a WPF page whose constructor only calls InitializeComponent, so everything on
 * this printed page is defined in the paired XAML.
 */
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt.GuestRoomPrint
{
    public partial class RenewalDocumentPrint_A4 : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public RenewalDocumentPrint_A4()
        {
            this.InitializeComponent();
        }
    }
}
