/*
 * Code-behind for a WPF page whose constructor only calls InitializeComponent, so everything shown
 * on the page is defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt
{
    public partial class AdvanceBill_80 : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AdvanceBill_80()
        {
            this.InitializeComponent();
        }
    }
}
