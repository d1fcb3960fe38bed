/*
 * Code-behind for the 80-sized guest room renewal print page; construction only loads its XAML
 * layout.
 */
using System.Windows.Controls;
using System.Windows;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt.GuestRoomPrint
{
    /// <summary>
    /// RenewalDocumentPrint_80.xaml 的交互逻辑
    /// </summary>
    public partial class RenewalDocumentPrint_80 : Page
    {
        public RenewalDocumentPrint_80()
        {
            InitializeComponent();
        }
    }
}
