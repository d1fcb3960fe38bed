using System.Windows;
using System.Windows.Controls;
using ElmeVia.Modules.BussinessServices;
using ElmeVia.Modules.FunctionLibrary;
using VeltaVia.Modules.BillPrintControl;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.Statements;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt
{
    public partial class HandOverWorkBills_58 : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public HandOverWorkBills_58()
        {
            // The constructor only loads the XAML. Anything that fills or prints the 58 handover
            // receipt is done outside this page.
            this.InitializeComponent();
        }
    }
}
