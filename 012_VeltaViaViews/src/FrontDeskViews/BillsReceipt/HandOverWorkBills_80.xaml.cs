using System.Windows;
using System.Windows.Controls;
using ElmeVia.Modules.BussinessServices;
using ElmeVia.Modules.FunctionLibrary;
using VeltaVia.Modules.BillPrintControl;
using VeltaVia.Modules.HardWareControl.InvoicePrinter_80;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.Statements;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt
{
    public partial class HandOverWorkBills_80 : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public HandOverWorkBills_80()
        {
            // This page only builds its XAML layout. Filling and printing the 80 handover receipt
            // are done by code outside this class.
            this.InitializeComponent();
        }
    }
}
