/*
 * Handles the lock quick button and highlights whichever filter button matches a code.
 * BtnLock_OnClick stores code 2 in the shared type field, passes 2 and true to SetDeskDatas, then
 * calls ChangeViewBackGround. ChangeViewBackGround paints the matching button light blue (RGB 153,
 * 204, 255) and makes the other four transparent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using FenteTia.Template;
using VeltaVia.Common;
using VeltaVia.Models;

namespace VeltaVia.Views.FrontDeskViews
{
     /// <summary>
     /// ClockRoomManageMainWindow.xaml 的交互逻辑
     /// </summary>
     public partial class ClockRoomManageMainWindow : WindowBase
    {
        #region 快捷按钮点击事件
        /// <summary>
        /// 锁定房间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnLock_OnClick(object sender, RoutedEventArgs e)
        {
            // Code 2 is the value ChangeViewBackGround maps to BtnLock, so the stored type and the
            // highlight agree.
            type = 2;
            // The literal 2 is passed rather than type; the two hold the same value at this point.
            SetDeskDatas(2, true);
            // The highlight runs only after SetDeskDatas returns, so if that call throws, the
            // button backgrounds are left unchanged.
            ChangeViewBackGround(type);
        }

        #endregion

        /// <summary>
        /// 根据类型切换视图
        /// </summary>
        /// <param name="e"></param>
        private void ChangeViewBackGround(int e)
        {


            // Codes map as 0 to BtnAll, 5 to BtnIdleRoom, 6 to BtnUse, 7 to BtnMaintain and 2 to
            // BtnLock. Any other code matches no case and leaves every background as it was.
            switch (e)
            {
                case 0:
                    // Each highlight creates a new SolidColorBrush rather than reusing one
                    // instance.
                    BtnAll.Background = new SolidColorBrush(Color.FromRgb(153, 204, 255));
                    BtnIdleRoom.Background = Brushes.Transparent;
                    BtnUse.Background = Brushes.Transparent;
                    BtnMaintain.Background = Brushes.Transparent;
                    BtnLock.Background = Brushes.Transparent;
                    break;
                case 5:
                    BtnAll.Background = Brushes.Transparent;
                    BtnIdleRoom.Background = new SolidColorBrush(Color.FromRgb(153, 204, 255));
                    BtnUse.Background = Brushes.Transparent;
                    BtnMaintain.Background = Brushes.Transparent;
                    BtnLock.Background = Brushes.Transparent;
                    break;
                case 6:
                    BtnAll.Background = Brushes.Transparent;
                    BtnIdleRoom.Background = Brushes.Transparent;
                    BtnUse.Background = new SolidColorBrush(Color.FromRgb(153, 204, 255));
                    BtnMaintain.Background = Brushes.Transparent;
                    BtnLock.Background = Brushes.Transparent;
                    break;
                case 7:
                    BtnAll.Background = Brushes.Transparent;
                    BtnIdleRoom.Background = Brushes.Transparent;
                    BtnUse.Background = Brushes.Transparent;
                    BtnMaintain.Background = new SolidColorBrush(Color.FromRgb(153, 204, 255));
                    BtnLock.Background = Brushes.Transparent;
                    break;
                case 2:
                    BtnAll.Background = Brushes.Transparent;
                    BtnIdleRoom.Background = Brushes.Transparent;
                    BtnUse.Background = Brushes.Transparent;
                    BtnMaintain.Background = Brushes.Transparent;
                    BtnLock.Background = new SolidColorBrush(Color.FromRgb(153, 204, 255));
                    break;

            }
        }
    }
}
