/*
 * WPF page code-behind with no logic of its own; its layout and content live in the XAML.
 */
using QuaviNex;
using System.Windows;
using System.Windows.Controls;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.PrintReportView
{
    /// <summary>
    /// 80mm 
    /// </summary>
    public partial class ReceptionPrint_80 : Page
    {
        public ReceptionPrint_80()
        {
            // This creates the elements declared in the XAML; without it the page shows nothing.
            InitializeComponent();

        }
    }
}
