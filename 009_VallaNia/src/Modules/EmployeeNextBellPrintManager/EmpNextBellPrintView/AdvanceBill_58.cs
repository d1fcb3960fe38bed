/*
 * An empty WPF page standing as the 58 paper slip template; it builds no content.
 */
using System.Windows;
using System.Windows.Controls;

namespace VallaNia.Modules.EmployeeNextBellPrintManager.EmpNextBellPrintView
{
    /// <summary>
    /// 单据模版——58纸单据
    /// </summary>
    public class AdvanceBill_58 : Page
    {
        public AdvanceBill_58()
        {
        }
    }
}
