/*
 * Code-behind for a WPF page whose constructor only runs InitializeComponent, leaving all elements
 * and bindings to the paired XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt
{
    public partial class Checkout_58 : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Checkout_58()
        {
            this.InitializeComponent();
        }
    }
}
