/*
 * Code-behind for a WPF page whose constructor only calls InitializeComponent, so the page carries
 * no logic and all content and layout come from XAML.
 */
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.StaticVariables;
using System.Runtime.CompilerServices;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt
{
    public partial class RefundStatisticsBills_58 : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public RefundStatisticsBills_58()
        {
            this.InitializeComponent();
        }
    }
}
