using System.Windows;
using System.Windows.Controls;
using ElmeVia.Modules.BussinessServices;
using ElmeVia.Modules.FunctionLibrary;
using VeltaVia.Modules.BillPrintControl;
using VeltaVia.Modules.BusinessLogic.PrintBLL.Print58;
using VeltaVia.Modules.HardWareControl.InvoicePrinter_80;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.Statements;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt.Receipt
{
    public partial class Takeshoes_58 : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Takeshoes_58()
        {
            // This page only loads its XAML layout. Filling and printing the 58 shoe pickup
            // receipt are done outside this class.
            this.InitializeComponent();
        }
    }
}
