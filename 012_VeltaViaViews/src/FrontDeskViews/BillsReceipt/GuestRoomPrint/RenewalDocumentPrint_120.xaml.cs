/*
 * Code-behind for a WPF page whose constructor only runs InitializeComponent, so all layout, text
 * and bindings of this printed page come from XAML.
 */
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt.GuestRoomPrint
{
    public partial class RenewalDocumentPrint_120 : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public RenewalDocumentPrint_120()
        {
            this.InitializeComponent();
        }
    }
}
