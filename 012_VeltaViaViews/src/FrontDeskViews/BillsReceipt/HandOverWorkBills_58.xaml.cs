/*
 * Code-behind for a WPF page whose constructor only runs InitializeComponent, so the page's
 * elements and bindings all come from XAML.
 */
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt
{
    public partial class HandOverWorkBills_58 : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public HandOverWorkBills_58()
        {
            this.InitializeComponent();
        }
    }
}
