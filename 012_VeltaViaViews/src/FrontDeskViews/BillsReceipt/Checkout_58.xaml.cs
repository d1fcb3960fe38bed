using System.Windows;
using System.Windows.Controls;
using ElmeVia.Modules.BussinessServices;
using ElmeVia.Modules.FunctionLibrary;
using VeltaVia.Modules.BillPrintControl;
using VeltaVia.Modules.BusinessLogic.PrintBLL.Print58;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.Statements;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt
{
    public partial class Checkout_58 : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Checkout_58()
        {
            // The constructor only loads the XAML. The content and printing of the 58 checkout
            // receipt come from outside this class.
            this.InitializeComponent();
        }
    }
}
