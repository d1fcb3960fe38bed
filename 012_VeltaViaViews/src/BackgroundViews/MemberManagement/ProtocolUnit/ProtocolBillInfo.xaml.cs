using Microsoft.Win32;
using NPOI.HSSF.Util;
using NPOI.SS.Util;
using System.Windows;
using System.Windows.Controls;
using TZXWebApp.Areas._041_YPZ.ViewModel;
using FenteTia.Controls.Panels;
using FenteTia.Controls.ToggleButtons;
using ElmeVia.Service;
using ElmeVia.Service.HYZ;
using VeltaVia.Common;
using VeltaVia.ViewModel;
using VeltaVia.ViewModel.FrontendViewModels;
using TzxWpfResources.SyncScrollwheelDemo;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.ProtocolUnit
{
    /// <summary>
    /// ProtocolBillInfo.xaml 的交互逻辑
    /// </summary>
    public partial class ProtocolBillInfo : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// All layout lives in the XAML: a data grid wrapped in a loading mask inside gridData.
        /// </summary>
        public ProtocolBillInfo()
        {
            // Must run first; the named elements tzxDataGrid and LoadingMask are null until it
            // returns.
            this.InitializeComponent();
        }
    }
}
