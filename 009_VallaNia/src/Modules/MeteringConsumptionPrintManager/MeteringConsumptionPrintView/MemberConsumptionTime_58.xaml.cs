/*
 * Code-behind for a WPF page that adds no logic; its visible content comes from the XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace VallaNia.Modules.MeteringConsumptionPrintManager.MeteringConsumptionPrintView
{
    /// <summary>
    /// 会员消费时间58mm
    /// </summary>
    public partial class MemberConsumptionTime_58 : Page
    {
        public MemberConsumptionTime_58()
        {
            // Builds the page's controls from that markup; without it the page shows nothing.
            InitializeComponent();
        }

        
    }
}
