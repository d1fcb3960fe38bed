 using VeltaVia.Modules.BusinessLogic.PrintBLL.Print80;

using System.Windows;
using System.Windows.Controls;
using ElmeVia.Modules.BussinessServices;
using ElmeVia.Modules.FunctionLibrary;
using VeltaVia.Modules.HardWareControl.InvoicePrinter_80;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.Statements;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt
{
    public partial class Checkout_80 : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Checkout_80()
        {
            // This page only loads its XAML layout. The content and printing of the 80 checkout
            // receipt come from outside this class.
            this.InitializeComponent();
        }
    }
}
