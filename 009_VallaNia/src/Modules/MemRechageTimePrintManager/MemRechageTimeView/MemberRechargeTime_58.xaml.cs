/*
 * Code-behind for a WPF Page. Its elements are declared in its XAML, and this class adds no logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace VallaNia.Modules.MemRechageTimePrintManager.MemRechageTimeView
{
    /// <summary>
    /// MemberRechargeTime_58.xaml 的交互逻辑
    /// </summary>
    public partial class MemberRechargeTime_58 : Page
    {
        public MemberRechargeTime_58()
        {
            // This loads the XAML markup, so it must run before any named element is used.
            InitializeComponent();
        }
    }
}
