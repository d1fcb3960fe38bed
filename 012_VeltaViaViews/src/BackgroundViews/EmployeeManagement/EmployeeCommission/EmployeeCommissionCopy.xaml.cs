using System.Windows;
using FenteTia.Template;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeCommission
{
    /// <summary>
    /// EmployeeCommissionCopy.xaml 的交互逻辑
    /// </summary>
    public partial class EmployeeCommissionCopy : WindowBase
    {
    }
}
