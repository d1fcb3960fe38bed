/*
 * Code-behind for a report window derived from WindowBase; its constructor only loads the XAML
 * layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    /// <summary>
    /// EmpStatementReport.xaml 的交互逻辑
    /// </summary>
    public partial class EmpStatementReport : FenteTia.Template.WindowBase
    {
        public EmpStatementReport() {
            // Builds the controls declared in the paired XAML; without this call the window shows
            // none of them.
            InitializeComponent();
        }
    }
}
