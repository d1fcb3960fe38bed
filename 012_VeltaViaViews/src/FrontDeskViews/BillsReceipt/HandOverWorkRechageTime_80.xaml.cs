/*
 * Code-behind for a WPF page whose constructor only calls InitializeComponent, so everything
 * displayed comes from the paired XAML markup and its bindings.
 */
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt
{
    public partial class HandOverWorkRechageTime_80 : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public HandOverWorkRechageTime_80()
        {
            this.InitializeComponent();
        }
    }
}
