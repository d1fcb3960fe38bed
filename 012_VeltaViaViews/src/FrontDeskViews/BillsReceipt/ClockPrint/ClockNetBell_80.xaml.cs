/*
 * Code-behind for the 80-sized clock print page, which only loads its XAML markup.
 */
using System.Windows.Controls;
using System.Windows;

namespace VeltaVia.Views.FrontDeskViews.BillsReceipt.ClockPrint
{
    /// <summary>
    /// ClockNetBell_80.xaml 的交互逻辑
    /// </summary>
    public partial class ClockNetBell_80 : Page
    {
        public ClockNetBell_80()
        {
            InitializeComponent();
        }
    }
}
