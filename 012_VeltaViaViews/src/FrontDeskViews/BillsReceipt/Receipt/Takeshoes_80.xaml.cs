using System.Windows;
using System.Windows.Controls;
using ElmeVia.Modules.BussinessServices;
using ElmeVia.Modules.FunctionLibrary;
using VeltaVia.Modules.BillPrintControl;
using VeltaVia.Modules.BusinessLogic.PrintBLL.Print80;
using VeltaVia.Modules.HardWareControl.InvoicePrinter_80;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.Statements;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt.Receipt
{
    public partial class Takeshoes_80 : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Takeshoes_80()
        {
            // The constructor only builds the XAML layout. Filling and printing the 80 shoe pickup
            // receipt are handled outside this page.
            this.InitializeComponent();
        }
    }
}
