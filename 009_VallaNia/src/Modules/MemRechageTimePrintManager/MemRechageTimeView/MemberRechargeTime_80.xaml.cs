/*
 * Code-behind for a WPF Page whose content is declared in XAML, with no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace VallaNia.Modules.MemRechageTimePrintManager.MemRechageTimeView
{
    /// <summary>
    /// MemberRechargeTime_80.xaml 的交互逻辑
    /// </summary>
    public partial class MemberRechargeTime_80 : Page
    {
        public MemberRechargeTime_80()
        {
            // Without this call the page shows none of its XAML elements.
            InitializeComponent();
        }
    }
}
