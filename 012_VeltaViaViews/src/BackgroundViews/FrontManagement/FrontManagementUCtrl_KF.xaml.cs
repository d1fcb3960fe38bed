/*
 * Hosts the front-management view; the constructor only loads the XAML-defined layout through
 * InitializeComponent, and there is no code-behind logic.
 */
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Views.BackgroundViews.GuestRoomControls;
using FenteTia.Modules;

namespace VeltaVia.Views.BackgroundViews.FrontManagement
{
    /// <summary>
    /// FrontManagementUCtrl_KF.xaml 的交互逻辑
    /// </summary>
    public partial class FrontManagementUCtrl_KF : UserControl
    {
        public FrontManagementUCtrl_KF()
        {
            InitializeComponent();
        }
    }
}
