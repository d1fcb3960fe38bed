/*
 * Code-behind for the 58-sized guest room renewal print page; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt.GuestRoomPrint
{
    /// <summary>
    /// RenewalDocumentPrint_58.xaml 的交互逻辑
    /// </summary>
    public partial class RenewalDocumentPrint_58 : Page
    {
        public RenewalDocumentPrint_58()
        {
            InitializeComponent();
        }
    }
}
