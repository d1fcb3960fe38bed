using System.Windows;
using System.Windows.Controls;
using ElmeVia.Modules.BussinessServices;
using ElmeVia.Modules.FunctionLibrary;
using VeltaVia.Modules.BillPrintControl;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.Statements;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt.GuestRoomPrint
{
    public partial class RenewalDocumentPrint_120 : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public RenewalDocumentPrint_120()
        {
            // This page only loads its XAML layout. The 120 renewal document's content and
            // printing come from outside this class.
            this.InitializeComponent();
        }
    }
}
