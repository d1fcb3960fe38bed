/*
 * A WPF page whose content comes wholly from its XAML markup.
 */
using System.Printing; //打印接口
using System.Windows;
using System.Windows.Controls;

namespace VallaNia.Modules.CheckOutPrintManager.CheckOutPrintView
{
    public partial class ManyHandCheckout_58 : Page
    {
        public ManyHandCheckout_58()
        {
            // Loads that markup; named elements stay null until this runs.
            this.InitializeComponent();
        }
    }
}
