/*
 * Hosts the point-management panel and turns its button clicks into modal dialogs. Each of the two
 * click handlers checks the sender's type, reads its Name and switches on it to choose which form
 * or report window to build. Every window gets PublicVariables.CurrentWindow as Owner and is
 * opened with ShowDialog, so the handler blocks until it closes. The three report buttons open
 * their window only after an authority check passes.
 */
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls.Buttons;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.PointManagement.GiftInfoManagement;
using VeltaVia.Views.BackgroundViews.PointManagement.PointExchange;
using VeltaVia.Views.BackgroundViews.PointManagement.PointReportFroms;
using VeltaVia.Views.BackgroundViews.PointManagement.PointUpdate;

namespace VeltaVia.Views.BackgroundViews.PointManagement
{
    /// <summary>
    /// 积分管理界面
    /// </summary>
    public partial class PointManagementUCtrl : UserControl
    {
        /// <summary>
        /// 积分管理界面构造函数
        /// </summary>
        public PointManagementUCtrl()
        {
            // Loads the XAML layout and connects its named elements and event handlers, so it must
            // run before anything in the panel is touched.
            this.InitializeComponent();
        }

        /// <summary>
        /// 功能按钮点击事件
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">触发事件</param>
        private void ZenrarenButtonExBtn_Click(object sender, RoutedEventArgs e)
        {
            // Clicks from any control that is not a ZenrarenButtonEx are ignored, so this handler
            // can be attached broadly without failing.
            if (!(sender is ZenrarenButtonEx btn)) return;
            var sEx = btn.Name;
            // The match is on the Name set in markup. A button whose name is not listed here, for
            // example one renamed in XAML, falls through the switch and opens nothing.
            switch (sEx)
            {
                //积分兑换-礼品信息管理
                case "GiftInfoManagementBtn":
                    {
                        // Setting Owner keeps the dialog above the current main window. ShowDialog
                        // makes it modal, so this window is closed before the next click is
                        // handled.
                        var win = new GiftsInfoManagerForm { Owner = PublicVariables.CurrentWindow };
                        win.ShowDialog();
                    }
                    break;
                //积分兑换-导出积分兑换情况
                case "PointIntegralDumpBtn":
                    {
                        var win = new PointIntegralDumpForm { Owner = PublicVariables.CurrentWindow };
                        win.ShowDialog();
                    }
                    break;
                //积分兑换-礼品兑换
                case "PointsForGiftsBtn":
                    {
                        var win = new PointsForGiftsForm { Owner = PublicVariables.CurrentWindow };
                        win.ShowDialog();
                    }
                    break;
                //积分修改-人工调整积分数据
                case "PointUpdateBtn":
                    {
                        var win = new PointIncreaseOrDecreaseForm { Owner = PublicVariables.CurrentWindow };
                        win.ShowDialog();
                    }
                    break;
                //积分兑换-领取优惠劵
                case "PointIntegralCouponBtn":
                    {
                        var win = new PointsForCouponForm { Owner = PublicVariables.CurrentWindow };
                        win.ShowDialog();
                    }
                    break;
            }
        }

        /// <summary>
        /// 数字按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NumButton_Click(object sender, RoutedEventArgs e)
        {
            // Follows the same type guard and name switch as the function buttons above, but for
            // NumberButton report buttons.
            if (!(sender is NumberButton btn)) return;
            var sEx = btn.Name;
            switch (sEx)
            {
                //汇总表
                case "BtnIntegralCollertReport":
                    {
                        // The report opens only when CheckSpecialAuthority returns true for this
                        // code. On false the case ends without creating a window.
                        if (VeltaVia.Modules.Authority.AuthorityChecker.CheckSpecialAuthority("1132"))
                        {
                            var win = new IntegralCollectReportWindow { Owner = PublicVariables.CurrentWindow };
                            win.ShowDialog();
                        }
                    }
                    break;
                //明细表
                case "BtnIntegralDetailReport":
                    {
                        if (VeltaVia.Modules.Authority.AuthorityChecker.CheckSpecialAuthority("1104"))
                        {
                            var win = new IntegralDetailReportWindow { Owner = PublicVariables.CurrentWindow };
                            win.ShowDialog();
                        }
                    }
                    break;
                //统计表
                case "BtnIntegralForStatisticalReport":
                    {
                        // This check passes a text key rather than a numeric code, and the key is
                        // passed as it stands.
                        if (VeltaVia.Modules.Authority.AuthorityChecker.CheckSpecialAuthority("PointIntegralStatistical"))
                        {
                            var win = new IntegralExchangeStatReportWindow { Owner = PublicVariables.CurrentWindow };
                            win.ShowDialog();
                        }
                    }
                    break;
            }
        }
    }
}
