/*
 * Code-behind for a WPF page whose constructor only runs InitializeComponent, so the page holds no
 * logic and all elements and bindings are declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.StaticVariables;
using System.Runtime.CompilerServices;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt
{
    public partial class ProtocolSettleBill : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ProtocolSettleBill()
        {
            this.InitializeComponent();
        }
    }
}
