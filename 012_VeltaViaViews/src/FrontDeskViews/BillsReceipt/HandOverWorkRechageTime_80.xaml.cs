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
    public partial class HandOverWorkRechageTime_80 : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public HandOverWorkRechageTime_80()
        {
            // This page only loads its XAML layout. Filling and printing the 80 renewal-time
            // handover receipt are handled outside this class.
            this.InitializeComponent();
        }
    }
}
