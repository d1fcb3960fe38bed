/*
 * Code-behind for a WPF page whose constructor only calls InitializeComponent, so its content
 * comes from XAML; the imported data and logging namespaces are not used here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Data.SqlClient;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;



namespace VeltaVia.Views.FrontDeskViews.BillsReceipt
{
    public partial class ConsumeStatisticsBills_80 : Page
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ConsumeStatisticsBills_80()
        {
            this.InitializeComponent();
        }
    }
}
