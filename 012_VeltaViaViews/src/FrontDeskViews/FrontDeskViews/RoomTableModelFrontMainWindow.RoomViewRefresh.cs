using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using FenteTia.Template;
using QuaviNex.Log;
using VeltaVia.Views.FrontDeskViews.RoomControls;

namespace VeltaVia.Views.FrontDeskViews.FrontDeskViews
{
    public partial class RoomTableModelFrontMainWindow : WindowBase
    {
        /// <summary>
        /// Refreshes the staff, statistics and room panels, then the selected room's state, orders
        /// and charges, then the notice area and reminder timers. Any exception is logged, and a
        /// failing step skips every step after it.
        /// </summary>
        /// <summary>
        /// 快速服务提醒：在主界面的提醒弹框中显示提醒内容
        /// </summary>
        private void OnBzqFastServer(string noticeContent)
        {
            popupBzqNotice.Child = new System.Windows.Controls.TextBlock { Text = noticeContent };
            popupBzqNotice.IsOpen = true;
        }

        private async Task RefreshRoomViewAsync()
        {
            try
            {
                //加载员工数据
                RoomBillListUCtrls.LoadYPStaff();

                consumptionStatisticalUser.refreshConsumptionStatistical();
                //刷新信息加载
                RoomInfoUControl.LoadData();

                //加载房间消费与订单信息并且切换显示状态
                if (RoomTableListUCtrls.RoomDataModel != null)
                {
                    // The three room loads run only when a room is selected; otherwise the
                    // room-specific panels keep their previous contents.
                    loadRoomTabelSelectOrderData(RoomTableListUCtrls.RoomDataModel.Data);
                    //加载开房单桌台信息
                    RoomBillsInfoUControls.LoadRoomTabelOrderData(RoomTableListUCtrls.RoomDataModel.Data);
                    //加载消费数据
                    RoomBillListUCtrls.LoadRoomMoneyList(RoomTableListUCtrls.RoomDataModel.Data);
                }
                //更新提示区域数据
                UpdateTableInfoListUIControl();
                // The callback is attached only once, so repeated refreshes reuse the same
                // delegate.
                if (noticeBzqFastServer == null)
                {
                    noticeBzqFastServer = OnBzqFastServer;
                    notificationRemindUserControl.BzqFastServerDelegate = noticeBzqFastServer;
                }
                // Closing the popup on every refresh hides a notice left open from before.
                popupBzqNotice.IsOpen = false;

                notificationRemindUserControl.UpDataRemindTime();
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog(GetType(), "刷新房台界面出现异常:" + ex.Message, ex);
            }

        }
    }
}
