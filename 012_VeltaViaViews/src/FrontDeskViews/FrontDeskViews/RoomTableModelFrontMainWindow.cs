/*
 * Front-desk menu actions for the room table window. Each one takes the selected room, either
 * wrapped in a ListBoxsModel or as a base_room_Info. It returns early on null, then asks a manager
 * (MergeRoomManager, TableInfoManager) whether the operation is allowed, which hands back a
 * message to show when it is not. Most actions then confirm with the user, perform the change and
 * call UpdateTableInfoListUIControl so the table list reflects the new room state. The hand-card
 * actions branch on PublicVariables.CurrentReceptionPattern and the room's i_status before
 * reaching OperateShowManager.HandConsumptionBooked, and every dialog opened here is owned by
 * PublicVariables.CurrentWindow.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using VeltaVia.Modules.OperateShow;
using ElmeVia.Models.Model;
using FenteTia.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using ElmeVia.Modules.RoomManager;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.FrontDeskViews
{
    /// <summary>
    /// RoomTableModelMainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RoomTableModelFrontMainWindow : FenteTia.Template.WindowBase
    {
        #region 菜单动作

        /// <summary>
        /// 并桌
        /// </summary>
        /// <param name="e"></param>
        private void MergeTablesOperation(ListBoxsModel e, bool IsWrite = false)
        {
            // Merging is the only action here that warns on an empty selection; the other actions
            // return silently.
            if (e == null || e.Data == null)
            {
                MessageBoxHelper.ShowWarning("请选择一个包厢");
                return;
            }

            string msg = "";
            // When the merge is refused, msg holds the reason; IsWrite is passed through unchanged
            // to the check.
            if (!MergeRoomManager.MergeTablesMessage(e.Data, out msg, IsWrite))
            {
                MessageBoxHelper.ShowInformation(msg);
                return;
            }

            var MergeTablesWindowView = new VeltaVia.Views.FrontDeskViews.RoomTableOperation.TableOperation.MergeTablesWindow();
            MergeTablesWindowView.Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow;
            // The dialog gets the room it starts from before ShowDialog, because ShowDialog blocks
            // until the dialog closes.
            MergeTablesWindowView.m_modeCurrentUseRoom = e.Data;
            // The redraw below runs whatever the dialog returns.
            var res = MergeTablesWindowView.ShowDialog();

            //界面重绘
            UpdateTableInfoListUIControl();
        }

        /// <summary>
        /// 切桌
        /// </summary>
        /// <param name="e"></param>
        private void CutTablesOperation(ListBoxsModel e)
        {
            if (e == null || e.Data == null)
            {
                return;
            }

            string msg = "";
            // The order is: check the cut is allowed, confirm with the user, separate the table,
            // then log it.
            if (!TableInfoManager.CutTableMessage(e.Data, out msg))
            {
                MessageBoxHelper.ShowInformation(msg);
                return;
            }

            if (!MessageBoxHelper.ShowQuestion("是否切换包厢?"))
                return;

            TableInfoManager.SeparateUsingSelectTable(e.Data);

            //更新操作日志
            string strLogDetail = string.Format("{0}的工号{1} 将【包厢:{2},{3}】切桌", PublicVariables.CurrentUser.v_name,
          PublicVariables.CurrentUser.v_no, e.RoomId, e.RoomName);
            // The log line records the operator's name and number with the room id and name. After
            // that the main screen is sent the room pk, and only then is the list redrawn.
            SystemLogger.InsertLoggerToSystem(Constants.包厢操作日志, strLogDetail);

            //向服务器发送修改消息
            ElmeVia.Modules.BellDeviceMsgManager.BellMessageManager.Instance.SendMainScreenInfo(e.Data.pk);

            //界面重绘
            UpdateTableInfoListUIControl();
        }

        /// <summary>
        /// 取消预定
        /// </summary>
        /// <param name="e"></param>
        private void CancelOrderOperation(ListBoxsModel e)
        {
            if (e == null || e.Data == null)
            {
                return;
            }

            // The room model is looked up by e.Data.pk from RoomInfoManager, and that model, not
            // e.Data, is what the check and the cancel receive.
            var roomInfo = RoomInfoManager.Instance.GetRoomInfoModel(e.Data.pk);

            string msg = "";
            // A refused cancel is shown as a warning, whereas refused cut and sweep are shown as
            // information.
            if (!TableInfoManager.IsCancelRoomMessage(roomInfo, out msg))
            {
                MessageBoxHelper.ShowWarning(msg);
                return;
            }

            if (!MessageBoxHelper.ShowQuestion("是否取消预定?"))
                return;

            TableInfoManager.CancelUsingSelectTable(roomInfo);

            UpdateTableInfoListUIControl();
        }

        /// <summary>
        ///  清桌
        /// </summary>
        /// <param name="e"></param>
        private void StripButtonSweepTable(ListBoxsModel e)
        {
            if (e == null || e.Data == null)
            {
                return;
            }

            string msg = "";
            // The same check-confirm-act pattern as cutting: a refused sweep shows msg and changes
            // nothing.
            if (!TableInfoManager.IsStripButtonSweepTable(e.Data, out msg))
            {
                MessageBoxHelper.ShowInformation(msg);
                return;
            }
            if (!MessageBoxHelper.ShowQuestion("是否清台?"))
                return;

            TableInfoManager.StripButtonSweepTable(e.Data);

            UpdateTableInfoListUIControl();
        }

        /// <summary>
        /// 排队
        /// </summary>
        /// <param name="roomInfo"></param>
        private void ToBookingAndQueuingUpOperation(base_room_Info roomInfo)
        {
            // Reached from HandNoOperation with e.Data, so an unselected room ends here.
            if (roomInfo == null)
                return;

            // The dialog and the redraw after it are wrapped in one action so the redraw happens
            // only once the booking window has closed.
            Action method = () =>
            {
                VeltaVia.Views.FrontDeskViews.RoomTableOperation.BookingAndQueuingUp.TableBookingAndQueuing window = new VeltaVia.Views.FrontDeskViews.RoomTableOperation.BookingAndQueuingUp.TableBookingAndQueuing();
                window.Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow;
                window.roomInfoModel = roomInfo;
                window.ShowDialog();

                UpdateTableInfoListUIControl();
            };

            // BeginInvoke queues the action on the application dispatcher, so the window opens
            // after the current handler has returned rather than inside it.
            Application.Current.Dispatcher.BeginInvoke(method);
        }

        /// <summary>
        ///呼手牌
        /// </summary>
        private void HandNoOperation(ListBoxsModel e, bool IsQueuing)
        {
            // Only a null wrapper is rejected here; a null e.Data is handled separately by each
            // branch below.
            if (e == null)
            {
                return;
            }

            // Queuing skips the authority check and goes straight to the booking and queuing
            // window.
            if (IsQueuing)
            {
                ToBookingAndQueuingUpOperation(e.Data);
                return;
            }

            if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority("HandNoOperation"))
                return;

            switch (PublicVariables.CurrentReceptionPattern)
            {
                // In the foot-tech help pattern a room with i_status 5 is blocked; any other
                // status goes to SendInOperation, which applies its own status and order-number
                // rules.
                case PublicVariables.RoomHandPattern.FootTechHelpPattern:

                    //下单后的房间、桌号不能修改
                    if (e.Data != null && e.Data.i_status == 5)
                    {
                        MessageBoxHelper.ShowInformation("当前包厢已入厢/已下手牌，不能选择手牌");
                        return;
                    }

                    SendInOperation(e);
                    break;

                default:

                    // SendOutHandWin reads roomInfo.i_status without a null check, so a null
                    // e.Data stops here.
                    if (e.Data == null)
                        return;
                    // Both branches call SendOutHandWin. App.m_isHandPattern only adds the
                    // status-5 block; for example, a status-5 room with the flag false still
                    // reaches SendOutHandWin and, since 5 is not 0, ends in
                    // RoomHandConsumptionBooked.
                    if (App.m_isHandPattern)
                    {
                        if (e.Data != null && e.Data.i_status == 5)
                        {
                            MessageBoxHelper.ShowInformation("当前包厢已入厢/已下手牌，不能选择手牌");
                            return;
                        }

                        SendOutHandWin(e.Data);
                    }
                    else
                    {
                        SendOutHandWin(e.Data);
                    }
                    break;
            }
        }

        /// <summary>
        /// 发手牌
        /// </summary>
        /// <param name="roomInfo"></param>
        private void SendOutHandWin(base_room_Info roomInfo)
        {
            // Status 0 opens a hand-issuing window for the room number; any other status goes to
            // consumption booking instead.
            if (roomInfo.i_status == 0)
            {
                // The window type depends on the running software version: HandWindowVersion uses
                // SendOutHandWindow, and every other version uses SendOutHandView.
                if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.HandWindowVersion)
                {
                    var sendOutHandWindow = new VeltaVia.Views.FrontDeskViews.HandOperation.SendOutHandWindow();
                    sendOutHandWindow.Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow;
                    sendOutHandWindow.m_strRoomNo = roomInfo.v_no;
                    sendOutHandWindow.ShowDialog();
                }
                else
                {
                    var sendOutHandView = new VeltaVia.Views.FrontDeskViews.HandOperation.SendOutHandView();
                    sendOutHandView.Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow;
                    sendOutHandView.m_strRoomNo = roomInfo.v_no;
                    sendOutHandView.ShowDialog();
                }
            }
            else
            {
                RoomHandConsumptionBooked(roomInfo);
            }

            //界面重绘
            UpdateTableInfoListUIControl();
        }

        /// <summary>
        /// 包厢手牌下单
        /// </summary>
        /// <param name="roomInfo"></param>
        private void RoomHandConsumptionBooked(base_room_Info roomInfo)
        {
            // handInfo is set only when the room has exactly one hand record; zero or two or more
            // leave it null.
            base_hand_info handInfo = null;
            if (roomInfo != null)
            {
                List<base_hand_info> handList = HandManager.Instance.GetRoomPkHandInfoModelList(roomInfo.pk);
                if (handList != null && handList.Count == 1)
                {
                    handInfo = handList[0];
                }
            }

            // The room-hand pattern books against the room; other patterns book against the single
            // hand found, which may be null.
            if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.RooomHandPattern)
            {
                VeltaVia.Modules.OperateShow.OperateShowManager.HandConsumptionBooked(null, roomInfo);
            }
            else
            {
                VeltaVia.Modules.OperateShow.OperateShowManager.HandConsumptionBooked(handInfo, null);
            }
        }

        /// <summary>
        /// 入厢
        /// </summary>
        /// <param name="e"></param>
        private void SendInOperation(ListBoxsModel e)
        {
            if (e == null || e.Data == null)
            {
                return;
            }

            // Only statuses 1 and 2 may place an order; every other status, including 0 and 5, is
            // refused with a warning.
            switch (e.Data.i_status)
            {
                case 1:
                case 2:
                    break;
                default:
                    MessageBoxHelper.ShowWarning("当前包厢不允许下单。");
                    return;
            }
            // A room in an allowed status still needs a non-empty order number before booking.
            if (String.IsNullOrEmpty(e.Data.v_dd_no))
            {
                MessageBoxHelper.ShowWarning("当前包厢不允许下单,没有订单号。");
                return;
            }

            // Passing null for the hand and the room itself books consumption against the room.
            VeltaVia.Modules.OperateShow.OperateShowManager.HandConsumptionBooked(null, e.Data);
        }

        public void ShowUsingItemsSelectTable(ListBoxsModel RoomDataModel)
        {
            // An empty selection and a room without an order share the same warning text.
            if (RoomDataModel == null || RoomDataModel.Data == null)
            {

                MessageBoxHelper.ShowWarning("选择手牌后，可以入厢");

                return;
            }

            this.ShowUsingItemsSelectTable(RoomDataModel.Data);
        }

        public void ShowUsingItemsSelectTable(base_room_Info RoomDataModel)
        {
            // A null order number or status 0 both stop here with the first warning.
            if (RoomDataModel == null || RoomDataModel.v_dd_no == null || RoomDataModel.i_status == 0)
            {
                MessageBoxHelper.ShowWarning("选择手牌后，可以入厢");
                return;
            }

            if (RoomDataModel.i_status == 0)
            {
                MessageBoxHelper.ShowWarning("无订单的厢房，不能下手牌");

                return;
            }

            // Books consumption against the room; the list is redrawn afterwards.
            VeltaVia.Modules.OperateShow.OperateShowManager.HandConsumptionBooked(null, RoomDataModel);

            //界面重绘
            UpdateTableInfoListUIControl();

            // Activate brings this window back to the foreground after the booking screen.
            this.Activate();

        }


        /// <summary>
        /// 添加预约
        /// </summary>
        private void ShowAppointmentManageWindow()
        {
            // Opens appointment management through OperateShowManager with the arguments true and
            // null; nothing here refreshes the list afterwards.
            VeltaVia.Modules.OperateShow.OperateShowManager.ShowAppointmentManageWindow(true, null);
        }

        #endregion

       }
}
