/*
 * Code-behind for a WPF page whose constructor only runs InitializeComponent, so everything shown
 * on the page is declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt
{
    public partial class RefundStatisticsBills_80 : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public RefundStatisticsBills_80()
        {
            this.InitializeComponent();
        }
    }
}
