/*
 * Code-behind for a WPF page whose constructor only calls InitializeComponent, leaving all content
 * and layout to the paired XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt.Receipt
{
    public partial class Takeshoes_58 : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Takeshoes_58()
        {
            this.InitializeComponent();
        }
    }
}
