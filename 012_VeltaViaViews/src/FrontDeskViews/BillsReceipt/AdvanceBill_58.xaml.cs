/*
 * Code-behind for a WPF page whose constructor only runs InitializeComponent, so all layout and
 * content come from the paired XAML.
 */
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt
{
    public partial class AdvanceBill_58 : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AdvanceBill_58()
        {
            this.InitializeComponent();
        }
    }
}
