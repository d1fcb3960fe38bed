/*
 * Code-behind for a second point-management panel that only loads its XAML layout. It declares no
 * click handlers of its own, so none of the dialog routing above applies to it.
 */
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.PointManagement.PointExchange;
using VeltaVia.Views.BackgroundViews.PointManagement.PointReportFroms;
using VeltaVia.Views.BackgroundViews.PointManagement.PointUpdate;
using VeltaVia.Views.BackgroundViews.PointManagement.GiftInfoManagement;

namespace VeltaVia.Views.BackgroundViews.PointManagement
{
    /// <summary>
    /// 积分管理界面
    /// </summary>
    public partial class PointManagementUCtrl_KF : UserControl
    {
        /// <summary>
        /// 积分管理界面构造函数
        /// </summary>
        public PointManagementUCtrl_KF()
        {
            this.InitializeComponent();
        }
    }
}
