/*
 * WPF page code-behind with no state or logic; all its content comes from the XAML markup.
 */
using QuaviNex;
using System.Windows;
using System.Windows.Controls;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.PrintReportView
{
    /// <summary>
    /// 58mm
    /// </summary>
    public partial class ReceptionPrint_58 : Page
    {
        public ReceptionPrint_58()
        {
            // Without this call, the elements declared in the XAML are never created.
            InitializeComponent();

        }
    }
}
