/*
 * Code-behind for a WPF page whose constructor only runs InitializeComponent, so all content comes
 * from XAML; none of the imported data or logging namespaces is used here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Data.SqlClient;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using System.Runtime.CompilerServices;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt
{
    public partial class ConsumeStatisticsBills_58 : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ConsumeStatisticsBills_58()
        {
            this.InitializeComponent();
        }
    }
}
