/*
 * Code-behind for a WPF page whose constructor only runs InitializeComponent, so every element and
 * binding on the page comes from XAML.
 */
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt.Receipt
{
    public partial class IncreaseOrder_80 : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IncreaseOrder_80()
        {
            this.InitializeComponent();
        }
    }
}
