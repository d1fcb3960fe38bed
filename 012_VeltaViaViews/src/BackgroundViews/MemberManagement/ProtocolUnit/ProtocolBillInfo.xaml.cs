/*
 * Code-behind for a window built on FenteTia.Template.WindowBase; its constructor only calls
 * InitializeComponent, which loads the controls declared in the paired XAML.
 */
using Microsoft.Win32;
using NPOI.HSSF.Util;
using NPOI.SS.Util;
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Common;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.ProtocolUnit
{
    /// <summary>
    /// ProtocolBillInfo.xaml 的交互逻辑
    /// </summary>
    public partial class ProtocolBillInfo : FenteTia.Template.WindowBase
    {
        public ProtocolBillInfo()
        {
            this.InitializeComponent();
        }
    }
}
