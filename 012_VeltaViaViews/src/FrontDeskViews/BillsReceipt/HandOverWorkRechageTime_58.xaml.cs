/*
 * Code-behind for a WPF page whose constructor only runs InitializeComponent, so all layout and
 * content come from XAML; the compiler-services import only backs the attribute.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt
{
    public partial class HandOverWorkRechageTime_58 : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public HandOverWorkRechageTime_58()
        {
            this.InitializeComponent();
        }
    }
}
