/*
 * Code-behind for a 58-sized clock print page; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt.ClockPrint
{
    /// <summary>
    /// ClockNetBell_58.xaml 的交互逻辑
    /// </summary>
    public partial class ClockNetBell_58 : Page
    {
        public ClockNetBell_58()
        {
            InitializeComponent();
        }
    }
}
