/*
 * Code-behind for a WPF page whose constructor only calls InitializeComponent, so the page's
 * layout and content are defined entirely in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt.Receipt
{
    public partial class IncreaseOrder_58 : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IncreaseOrder_58()
        {
            this.InitializeComponent();
        }
    }
}
