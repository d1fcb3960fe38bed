using System.Windows;
using System.Windows.Controls;
using ElmeVia.Modules.BussinessServices;
using ElmeVia.Modules.FunctionLibrary;
using VeltaVia.Modules.BillPrintControl;
using VeltaVia.Modules.BusinessLogic.PrintBLL.Print58;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.Statements;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt.Receipt
{
    public partial class IncreaseOrder_58 : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IncreaseOrder_58()
        {
            // The file name says 54 but the class is IncreaseOrder_58. It only loads its XAML
            // layout.
            this.InitializeComponent();
        }
    }
}
