using System.Windows;
using System.Windows.Controls;
using ElmeVia.Modules.BussinessServices;
using ElmeVia.Modules.FunctionLibrary;
using VeltaVia.Modules.BillPrintControl;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.Statements;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt.GuestRoomPrint
{
    public partial class RenewalDocumentPrint_A4 : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public RenewalDocumentPrint_A4()
        {
            // The constructor only loads the XAML. Filling and printing the A4 renewal document
            // are done outside this page.
            this.InitializeComponent();
        }
    }
}
