/*
 * Code-behind for a WPF page whose constructor only calls InitializeComponent, leaving the page's
 * entire layout and content to the paired XAML.
 */
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt
{
    public partial class HandOverWorkBills_80 : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public HandOverWorkBills_80()
        {
            this.InitializeComponent();
        }
    }
}
