/*
 * An empty WPF page standing as the 80 paper slip template; it builds no content.
 */
using System.Windows;
using System.Windows.Controls;

namespace VallaNia.Modules.EmployeeNextBellPrintManager.EmpNextBellPrintView
{
    /// <summary>
    /// 单据模版——80纸单据
    /// </summary>
    public class AdvanceBill_80 : Page
    {
        public AdvanceBill_80()
        {
        }
    }
}
