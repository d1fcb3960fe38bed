/*
 * Brings the window the user should see to the front, also creating the shared room list once for
 * the type. It takes the window stored in PublicVariables.CurrentShowWindow, or this window when
 * none is set, and prefers the window that GetTopOwnedWindow returns for it.
 */
using System.Collections.Generic;
using System.Windows;

using VeltaVia.Modules.StaticVariables;

using FenteTia.Template;

namespace VeltaVia.Views.FrontDeskViews {

    /// <summary>
    /// GuestRoomManagerWinodw.xaml 的交互逻辑
    /// </summary>
    public partial class GuestRoomManagerWinodw : WindowBase {

        #region 构造函数
        /// <summary>
        /// 静态构造函数，初始化房间列表
        /// </summary>
        static GuestRoomManagerWinodw()
        {
            // The list is static, so every instance shares it.
            allRoomModelList = new List<RoomInforClass>();
        }
        #endregion

        #region 自定义函数
        /// <summary>
        /// 将当前显示的窗体置前并激活
        /// </summary>
        private void ActivateCurrentShowWindow()
        {
            Window showWindow = null;
            Window activeWindow = null;
            if (PublicVariables.CurrentShowWindow != null)
            {
                showWindow = PublicVariables.CurrentShowWindow;
            }
            else
            {
                showWindow = this;
            }
            // GetTopOwnedWindow may return null, in which case the chosen show window itself is activated
            // instead.
            activeWindow = GetTopOwnedWindow(showWindow);
            if (activeWindow == null)
            {
                activeWindow = showWindow;
            }
            if (activeWindow != null)
            {
                // This window is restored from minimized, even when the activated window is a
                // different one.
                if (this.WindowState == WindowState.Minimized)
                {
                    this.WindowState = WindowState.Normal;
                }
                // Setting Topmost to true and back to false after Activate lifts the window above
                // the others without leaving it pinned on top.
                activeWindow.Topmost = true;
                activeWindow.ShowInTaskbar = true;
                activeWindow.Visibility = Visibility.Visible;
                activeWindow.Activate();
                activeWindow.Topmost = false;
            }
        }
        #endregion
    }
}
