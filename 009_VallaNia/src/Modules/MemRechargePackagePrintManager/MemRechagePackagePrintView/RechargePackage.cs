/*
 * Code-behind for a WPF Page whose visible content is all declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using VallaNia.Modules.MemRechargePackagePrintManager.MemRechagePackagePrint;

namespace VallaNia.Modules.MemRechargePackagePrintManager.MemRechagePackagePrintView
{
    /// <summary>
    /// RechargePackage.xaml 的交互逻辑
    /// </summary>
    public partial class RechargePackage : Page
    {
        public RechargePackage()
        {
            // Without this call the page stays empty.
            InitializeComponent();
        }
    }
}
