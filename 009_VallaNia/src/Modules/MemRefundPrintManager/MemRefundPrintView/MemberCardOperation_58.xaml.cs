/*
 * Code-behind for a WPF page whose content comes entirely from its markup.
 */
using System.Windows.Controls;
using GarviTro;
using System.Windows;
using VallaNia.Modules.MemRefundPrintManager.MemRefundPrint;

namespace VallaNia.Modules.MemRefundPrintManager.MemRefundPrintView
{
    /// <summary>
    /// MemberCardOperation_58.xaml 的交互逻辑
    /// </summary>
    public partial class MemberCardOperation_58 : Page
    {
        public MemberCardOperation_58()
        {
            // Builds the controls declared in the XAML; without this call the page shows nothing.
            InitializeComponent();
           
        }
    }
}
