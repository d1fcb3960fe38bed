/*
 * A WPF page whose content comes wholly from its XAML markup.
 */
using System.Printing; //打印接口
using System.Windows;
using System.Windows.Controls;

namespace VallaNia.Modules.CheckOutPrintManager.CheckOutPrintView
{
    public partial class AdvanceBill_80 : Page
    {
        public AdvanceBill_80()
        {
            // Loads that markup; named elements stay null until this runs.
            this.InitializeComponent();
        }
    }
}
