using System.Windows;
using System.Windows.Controls;
using ElmeVia.Modules.BussinessServices;
using ElmeVia.Modules.FunctionLibrary;
using VeltaVia.Modules.BillPrintControl;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.Statements;
using System.Runtime.CompilerServices;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt
{
    public partial class ProtocolSettleBill : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ProtocolSettleBill()
        {
            // This page only loads its XAML layout. Filling and printing the protocol settlement
            // bill are done outside this class.
            this.InitializeComponent();
        }
    }
}
