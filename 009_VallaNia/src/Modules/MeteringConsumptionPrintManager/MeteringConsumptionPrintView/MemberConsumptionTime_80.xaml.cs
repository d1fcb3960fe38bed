/*
 * Code-behind for a WPF page with no added logic; everything shown is defined in XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace VallaNia.Modules.MeteringConsumptionPrintManager.MeteringConsumptionPrintView
{
    /// <summary>
    /// 会员消费时间80mm
    /// </summary>
    public partial class MemberConsumptionTime_80 : Page
    {
        public MemberConsumptionTime_80()
        {
            // Loads that markup into the page; leaving it out would leave the page empty.
            InitializeComponent();
        }
    }
}
