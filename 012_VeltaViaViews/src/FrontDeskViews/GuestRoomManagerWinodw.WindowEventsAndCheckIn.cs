/*
 * Runs the guest room manager window's lifecycle and its check-in menu and room tile actions.
 * Closing asks for confirmation; once closed, the window starts a server logout without waiting
 * for it and ends the process. Loading runs the setup and room data steps in a fixed order, then
 * sets filter defaults and refreshes the room display. Menu clicks are routed by button Name to
 * modal dialogs, most of them checked against the room currently held in SelectRoomInfo, and the
 * room display is refreshed unless a check returns early. Tapping a room tile replaces
 * SelectRoomInfo and opens check-in for a TableStateKongXian or TableStateYuDing room, or the
 * shared consumption window for a TableStateZaiZhu room, while mouse enter and leave pause and
 * resume the periodic refresh timer.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using QuaviNex.Core;
using FenteTia.Template;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.ResourceManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.GuestRoomWindow;
using VeltaVia.Views.FrontDeskViews.HandOperation;
using VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation;
using FenteTia.Controls.Buttons;
using System.Printing;
using System.Speech.Synthesis;
using System.Windows.Media.Effects;
using System.Windows.Media.TextFormatting;
using System.Windows.Shell;
using QuaviNex.Log;
using System.Windows.Media.Animation;
using FenteTia;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.TextBoxs;
using GarviTro.Common;
using QuaviNex.Common;
using QuaviNex.Log;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.ResourceManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.GuestRoomWindow;
using VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation;
using FenteTia.Controls;
using FenteTia.Controls.ListBoxs;
using QuaviNex;
using ElmeVia.Models.Model;
using VeltaVia.Views.FrontDeskViews.HandOperation;
using VeltaVia.Views.FrontDeskViews.RoomTableOperation;

namespace VeltaVia.Views.FrontDeskViews
{
    /// <summary>
    /// GuestRoomManagerWinodw.xaml 的交互逻辑
    /// </summary>
    public partial class GuestRoomManagerWinodw : WindowBase
    {
        #region 窗口方法
        /// <summary>
        /// 窗体关闭
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            #region 退出登录
            // Any result other than true cancels the close, so dismissing the prompt keeps the
            // window open just as declining does.
            if (MessageBoxHelper.Show(LanauageManager.GetStringByKey("M_ExitWindow", "M_ExitWindowTip"), "M_MessageBoxTitle") != true)
            {
                // Cancelling here stops the close, so Window_Closed and its logout and process
                // exit do not run.
                e.Cancel = true;
                return;
            }
            #endregion
        }

        /// <summary>
        /// 程序启动以后UI加载完成
        /// </summary>
        private void LoadGuestRoomManagerWindow()
        {

            //加载数据
            LoadingCommpent();
            // The steps run one after another on the calling thread: settings first, then the room
            // list fetch, then the cached tree view. Only after all of them are the filter
            // defaults set and the display refreshed.
            InitGuestRoomManagerWindowSetting();
            GetRsRoomList();
            LoadCacheRoomInfoTreeView();

            //设置筛选下拉框缺省值
            cmbTouristSource.SelectedIndex = 0;
            // Index 0 picks the first entry of each filter box. In WPF a changed SelectedIndex
            // raises SelectionChanged, so any filter handlers attached to these boxes run before
            // ReFreshTables.
            cmbOccupancyType.SelectedIndex = 0;

            //刷新客房信息
            ReFreshTables();

        }


        /// <summary>
        /// 窗体关闭
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            #region 关闭WEBAPI服务器连接
            // The logout is a Begin call with no callback and no state, so its result is never
            // collected. Any exception thrown while starting it is swallowed so the process exit
            // below still happens.
            try
            {
                DataServerHelper.IServer.BeginLogoutServer(PublicVariables.CurrentClientStation, null, null);
            }
            catch (Exception)
            {
            }
            #endregion

            // Environment.Exit ends the whole process with code 0 right after the logout is
            // started, without waiting for that call to finish.
            Environment.Exit(0);
        }

        /// <summary>
        /// 鼠标进入时暂停定时刷新
        /// </summary>
        private void RoomPanel_MouseEnter(object sender, MouseEventArgs e)
        {
            // The IsEnabled check means Stop is only called on a running timer. Repeated enter
            // events leave it stopped.
            if (regularUpdateTimer.IsEnabled)
            {
                regularUpdateTimer.Stop();
            }
        }

        /// <summary>
        /// 鼠标离开时恢复定时刷新
        /// </summary>
        private void RoomPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            // Only a stopped timer is started, so a leave event without a matching enter does not
            // call Start again.
            if (!regularUpdateTimer.IsEnabled)
            {
                regularUpdateTimer.Start();
            }
        }
        #endregion

        #region 菜单栏及托盘双击响应
        //菜单入住响应
        private void BtnCheckInRequest_Click(object sender, RoutedEventArgs e)
        {
            // Only ZenrarenButtonEx senders are handled, and the action is chosen by the control's
            // Name, so renaming a button in XAML silently disables its case.
            ZenrarenButtonEx button = sender as ZenrarenButtonEx;

            if (button == null)
            {
                return;
            }
            // logStr stays null on the btnGuestMigration path and when no case matches, and
            // neither of those writes a log entry.
            string logStr = null;

            switch (button.Name)
            {
                //客房直接入住
                case "btnDirectCheck":
                    // A room is passed to check-in only when one is selected and its status is
                    // TableStateKongXian or TableStateYuDing. Any other selection, or none, falls
                    // to the else branch, which opens the same dialog with no room set.
                    if (SelectRoomInfo != null && SelectRoomInfo.RoomInfoModel != null && (SelectRoomInfo.RoomInfoModel.i_status == (int)RoomTableState.TableStateKongXian || SelectRoomInfo.RoomInfoModel.i_status == (int)RoomTableState.TableStateYuDing))
                    {
                        var windows = new GuestCheckInWindow();
                        windows.Owner = PublicVariables.CurrentWindow;
                        windows.SelectRoomInfo = SelectRoomInfo;
                        windows.ShowDialog();
                        // The log entry is written after the modal dialog closes, whatever the
                        // operator did inside it.
                        logStr = string.Format("操作员{0}-{1},客房{2}进入入住操作界面。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectRoomInfo.RoomInfoModel.v_no);
                        SystemLogger.InsertLoggerToSystem(Constants.I004000048, logStr);
                    }
                    else
                    {
                        var windows = new GuestCheckInWindow();
                        windows.Owner = PublicVariables.CurrentWindow;
                        windows.ShowDialog();
                        logStr = string.Format("操作员{0}-{1}进入快速入住操作界面。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem(Constants.I004000048, logStr);
                    }
                    break;
                //散客预登记
                case "btnReservationCheck":
                    // Pre-registration has no selection or status check and opens for any state of
                    // SelectRoomInfo.
                    var window = new GuestRoomReserveWindow();
                    window.Owner = PublicVariables.CurrentWindow;
                    window.ShowDialog();
                    logStr = string.Format("操作员{0}-{1}进入预登记操作界面。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem(Constants.I004000050, logStr);
                    break;
                //续住客房
                case "btnContinueCheck":
                    // Renewal checks three things in order: a selected room, status
                    // TableStateZaiZhu, and a present RoomCheckInfo. Each failure shows its own
                    // message and returns, which also skips ReFreshTables.
                    if (SelectRoomInfo == null || SelectRoomInfo.RoomInfoModel == null)
                    {
                        MessageBoxHelper.Show("M_SelectGuestRoom", "M_MessageBoxTitle");
                        return;
                    }
                    if (SelectRoomInfo.RoomInfoModel.i_status != (int)RoomTableState.TableStateZaiZhu)
                    {
                        MessageBoxHelper.Show("M_GuestRoomBusy", "M_MessageBoxTitle");
                        return;
                    }
                    if (SelectRoomInfo.RoomCheckInfo == null)
                    {
                        MessageBoxHelper.Show("M_GuestRoomStayInfo", "M_MessageBoxTitle");
                        return;
                    }
                    var checkWindow = new RoomRenewalWindow();
                    checkWindow.Owner = PublicVariables.CurrentWindow;
                    checkWindow.roomInfo = SelectRoomInfo;
                    checkWindow.ShowDialog();
                    logStr = string.Format("操作员{0}-{1},客房{2}进入续住操作界面。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectRoomInfo.RoomInfoModel.v_no);
                    SystemLogger.InsertLoggerToSystem(Constants.I004000054, logStr);
                    break;
                //客房电子卡\钥匙
                case "btnRoomCardMake":
                    // The door lock parameter is read as an int. A value of 0 blocks card making
                    // with a message, and any other value lets it proceed.
                    var num = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_door_lock).ConvertStringToInt();
                    if (num == 0)
                    {
                        MessageBoxHelper.Show("M_CannotProduceElectronicKeysID", "M_MessageBoxTitle");
                        return;
                    }
                    // The list holds at most one entry, the selected room. With nothing selected,
                    // the card dialog receives an empty list.
                    var cachedRooms = new ObservableCollection<GuestTreeViewModel>();
                    if (SelectRoomInfo != null && SelectRoomInfo.RoomInfoModel != null)
                    {
                        var model = new GuestTreeViewModel();
                        model.Name = SelectRoomInfo.RoomInfoModel.v_name;
                        model.Pk = SelectRoomInfo.RoomInfoModel.pk;
                        model.No = SelectRoomInfo.RoomInfoModel.v_no;

                        // Stay times are attached only for a check-in record whose pk is above 0.
                        // Both times are read through .Value, so this path expects them to be set
                        // for such a record.
                        if (SelectRoomInfo.RoomCheckInfo != null && SelectRoomInfo.RoomCheckInfo.pk > 0)
                        {
                            var giModel = new GuestRoomInfoClass();
                            giModel.LeaveTime = SelectRoomInfo.RoomCheckInfo.t_end_time.Value;
                            giModel.OccupancyTime = SelectRoomInfo.RoomCheckInfo.t_start_time.Value;
                            model.GuestRoomInfoClassModel = giModel;
                        }

                        cachedRooms.Add(model);
                    }

                    var doorCardMaking = new DoorCardMaking();
                    doorCardMaking.Owner = PublicVariables.CurrentWindow;
                    // The ObservableCollection constructor copies the entries, so the dialog gets
                    // its own list rather than cachedRooms itself.
                    doorCardMaking.m_roomInfoTreeLists = new ObservableCollection<GuestTreeViewModel>(cachedRooms);
                    doorCardMaking.ShowDialog();

                    logStr = string.Format("操作员{0}-{1}进入电子钥匙制作界面。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem(Constants.I004000012, logStr);
                    break;
                //客房合住
                case "btnCombinedLease":
                    // Shared rooms, room changes and guest migration all use the same two checks,
                    // a selected room and status TableStateZaiZhu. Unlike renewal, they do not
                    // require RoomCheckInfo.
                    if (SelectRoomInfo == null || SelectRoomInfo.RoomInfoModel == null)
                    {
                        MessageBoxHelper.Show("M_SelectGuestRoom", "M_MessageBoxTitle");
                        return;
                    }
                    if (SelectRoomInfo.RoomInfoModel.i_status != (int)RoomTableState.TableStateZaiZhu)
                    {
                        MessageBoxHelper.Show("M_GuestRoomBusy", "M_MessageBoxTitle");
                        return;
                    }
                    var uux = new UnitedRoomWindow();
                    uux.SelectRoomInfo = SelectRoomInfo;
                    uux.Owner = PublicVariables.CurrentWindow;
                    uux.ShowDialog();
                    logStr = string.Format("操作员{0}-{1},客房{2}进入客房合住界面。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectRoomInfo.RoomInfoModel.v_no);
                    SystemLogger.InsertLoggerToSystem(Constants.I004000056, logStr);
                    break;
                //客房换房
                case "btnChangeRoom":
                    if (SelectRoomInfo == null || SelectRoomInfo.RoomInfoModel == null)
                    {
                        MessageBoxHelper.Show("M_SelectGuestRoom", "M_MessageBoxTitle");
                        return;
                    }
                    if (SelectRoomInfo.RoomInfoModel.i_status != (int)RoomTableState.TableStateZaiZhu)
                    {
                        MessageBoxHelper.Show("M_GuestRoomBusy", "M_MessageBoxTitle");
                        return;
                    }
                    var xcp = new ExchangeHousesWindow();
                    xcp.SelectRoomInfoModel = SelectRoomInfo;
                    xcp.Owner = PublicVariables.CurrentWindow;
                    xcp.ShowDialog();
                    logStr = string.Format("操作员{0}-{1},客房{2}进入客房换房界面。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectRoomInfo.RoomInfoModel.v_no);
                    SystemLogger.InsertLoggerToSystem(Constants.I004000055, logStr);

                    break;
                //客房客情转移
                case "btnGuestMigration":
                    if (SelectRoomInfo == null || SelectRoomInfo.RoomInfoModel == null)
                    {
                        MessageBoxHelper.Show("M_SelectGuestRoom", "M_MessageBoxTitle");
                        return;
                    }
                    if (SelectRoomInfo.RoomInfoModel.i_status != (int)RoomTableState.TableStateZaiZhu)
                    {
                        MessageBoxHelper.Show("M_GuestRoomBusy", "M_MessageBoxTitle");
                        return;
                    }
                    // Guest migration writes no log entry after its dialog closes, unlike the
                    // other cases.
                    var updateGuestRoomWindow = new UpdateGuestRoomWindow();
                    updateGuestRoomWindow.SelectRoomInfoModel = SelectRoomInfo;
                    updateGuestRoomWindow.Owner = PublicVariables.CurrentWindow;
                    updateGuestRoomWindow.ShowDialog();
                    break;
            }
            //刷新客房树，窗体统一视野
            ReFreshTables();
        }
        #endregion

        #region 功能方法
        /// <summary>
        /// 点击托盘弹出房态详情
        /// </summary>
        private void Wrp_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)   //弹出详情信息
        {
            var wrap = sender as WrapPanel;
            if (wrap == null || wrap.DataContext == null)
            {
                return;
            }
            // SelectRoomInfo is assigned before the null check. A DataContext that is not a
            // RoomInforClass therefore clears the shared selection to null, which the menu actions
            // then see.
            SelectRoomInfo = wrap.DataContext as RoomInforClass;
            if (SelectRoomInfo == null)
            {
                return;
            }
            // The TableStateYuDing and TableStateKongXian branches do the same thing. Both set
            // this window as Owner rather than PublicVariables.CurrentWindow and refresh the
            // display after the dialog closes.
            if (SelectRoomInfo.RoomInfoModel.i_status == (int)RoomTableState.TableStateYuDing)
            {
                var windows = new GuestCheckInWindow();
                windows.SelectRoomInfo = SelectRoomInfo;
                windows.Owner = this;
                windows.ShowDialog();
                ReFreshTables();
            }
            else if (SelectRoomInfo.RoomInfoModel.i_status == (int)RoomTableState.TableStateKongXian)
            {
                var windows = new GuestCheckInWindow();
                windows.SelectRoomInfo = SelectRoomInfo;
                windows.Owner = this;
                windows.ShowDialog();
                ReFreshTables();
            }
            //客房已入住，直接餐厅点菜
            else if (SelectRoomInfo.RoomInfoModel.i_status == (int)RoomTableState.TableStateZaiZhu)
            {
                // Staff info stays null unless the consumption item setting is exactly "1". In
                // that case the operator first picks a staff member, and a false dialog result
                // returns without opening consumption or refreshing.
                GarviTro.emp_staff_info m_empInfo = null;
                var sysSetting = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_consumption_item_set);
                if (sysSetting != null && sysSetting == "1")
                {
                    var handWindows = new HandSelectEmpWindow();
                    handWindows.Owner = PublicVariables.CurrentWindow;
                    handWindows.ShowDialog();
                    if (handWindows.DialogResult == false)
                    {
                        return;
                    }
                    m_empInfo = handWindows.m_empInfo;
                }
                // Retries until the consumption dialog opens. A shared window that throws from
                // ShowDialog, for example because it was already closed, is dropped and rebuilt on
                // the next pass. The loop ends after a ShowDialog call returns normally, or after a
                // freshly built window also throws from it, so a window whose constructor or load
                // keeps throwing is never retried here.
                while (true)
                {
                    bool freshWindow = false;
                    // The window stored in PublicVariables.RoomTableConsView is reused unless it
                    // is null or its state is VideClosed. freshWindow records whether this pass
                    // built it, which decides between giving up and retrying if ShowDialog throws.
                    if (PublicVariables.RoomTableConsView == null
                        || PublicVariables.RoomTableConsView.CurrentViewState == ViewState.VideClosed)
                    {
                        PublicVariables.RoomTableConsView = new RoomTableConsumptionWindow();
                        freshWindow = true;
                    }
                    // The window is reloaded on every pass with the selected room, the staff
                    // member and the full RoomInforClassList. This happens outside the try, so an
                    // exception here leaves the handler instead of causing a retry.
                    PublicVariables.RoomTableConsView.LoadConsumptionWindow(SelectRoomInfo.RoomInfoModel,
                        SelectRoomInfo,
                        m_empInfo, RoomInforClassList);
                    PublicVariables.RoomTableConsView.Owner = this;
                    try
                    {
                        PublicVariables.RoomTableConsView.ShowDialog();
                    }
                    catch
                    {
                        // Clearing the shared reference makes the next pass build a new window.
                        PublicVariables.RoomTableConsView = null;
                        if (freshWindow)
                        {
                            break;
                        }
                        continue;
                    }
                    break;
                }
                // The refresh runs whether the loop ended after a normal ShowDialog return or
                // after a freshly built window threw from it.
                ReFreshTables();
            }



        }
        #endregion
    }
}
