/*
 * Code-behind for a WPF Page; its content comes from the paired XAML markup.
 */
using System.Windows.Controls;

namespace VallaNia.Modules.MemBatchRechageTimeManager.MemBatchRechageTimeView
{
    /// <summary>
    /// MemberBatchRechargeTime_80.xaml 的交互逻辑
    /// </summary>
    public partial class MemberBatchRechargeTime_80 : Page
    {
        public MemberBatchRechargeTime_80()
        {
            // Loads the XAML; named elements stay unset until this runs.
            InitializeComponent();
        }
    }
}
