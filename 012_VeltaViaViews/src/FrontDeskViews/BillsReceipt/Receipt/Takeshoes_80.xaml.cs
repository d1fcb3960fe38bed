/*
 * Code-behind for a WPF page whose constructor only runs InitializeComponent, so the page's
 * elements and bindings all come from XAML.
 */
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt.Receipt
{
    public partial class Takeshoes_80 : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Takeshoes_80()
        {
            this.InitializeComponent();
        }
    }
}
