
/*
 * Code-behind for a WPF page whose constructor only calls InitializeComponent, so the page's
 * layout and content live entirely in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt
{
    public partial class Checkout_80 : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Checkout_80()
        {
            this.InitializeComponent();
        }
    }
}
