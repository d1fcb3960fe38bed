/*
 * Code-behind for a second WPF page that also gets all its content from markup.
 */
using System.Windows.Controls;
using GarviTro;
using System.Windows;
using VallaNia.Modules.MemRefundPrintManager.MemRefundPrint;

namespace VallaNia.Modules.MemRefundPrintManager.MemRefundPrintView
{
    /// <summary>
    /// MemberCardOperation_80.xaml 的交互逻辑
    /// </summary>
    public partial class MemberCardOperation_80 : Page
    {
        public MemberCardOperation_80()
        {
            // Loads the XAML-declared controls; removing it leaves the page blank.
            InitializeComponent();
        }
    }
}
