/*
 * Handles staff card swipes, refresh commands, room selection loading and window activation for
 * the room table window. A swipe looks up the employee by card number and acts on their status.
 * Status 0 clocks them on and writes attendance and system logs. Status 1 with a prestored item
 * may clock them out or down, but only when the matching device setting is on and the operator
 * confirms. Refresh commands arrive as strings and go either to a table reload or to coupon
 * verification, which works differently in hand-card mode and room mode.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls.Buttons;
using GarviTro;
using GarviTro.BLL;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.OperateShow;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.SystemManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Views.FrontDeskViews.FrontDeskViews;
using VeltaVia.Views.FrontDeskViews.HandOperation;
using VeltaVia.Views.FrontDeskViews.handUserControl;
using VeltaVia.Views.FrontDeskViews.RoomControls;
using System.Speech.Synthesis;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using VeltaVia.Views.FrontDeskViews.HandManagementControls;
using BribeRo;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using System.Linq.Expressions;
using Newtonsoft.Json;

namespace VeltaVia.Views.FrontDeskViews.FrontDeskViews
{
    /// <summary>
    /// 包房排钟统计图
    /// </summary>
    public partial class RoomTableModelFrontMainWindow : FenteTia.Template.WindowBase
    {
        #region CCB201802290023，对卡号查找员工信息进行操作按项目功能；
        private void TzxButtonExStaffNo_Click(object sender, RoutedEventArgs e)
        {
            //正确查询输入的号牌
            string staffCardNo = TzxTextBoxExStaffNo.Text.Trim();
            // The text is trimmed first, so input of only spaces is rejected here before any
            // lookup.
            if (string.IsNullOrEmpty(staffCardNo))
            {
                MessageBoxHelper.Show("请输入员工号牌！", "提示");
                return;
            }
            //清空我隐方式
            TzxTextBoxExStaffNo.Text = "";
            // A null result means no employee matches the card number. The input box has already
            // been cleared, so the next swipe starts empty even when the lookup fails.
            emp_staff_info staffInfo = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetNoEmployeeCaedInfoModel(staffCardNo);
            if (staffInfo == null)
            {
                MessageBoxHelper.Show("员工号牌不存在！", "提示");
                TzxTextBoxExStaffNo.SelectAll();
                return;
            }
            // Status 3 returns silently with no message. Statuses other than 0, 1 and 3 also fall
            // through and do nothing.
            if (staffInfo.i_status == 3)
            {
                //员工已预约上钟，不能新接项目
                return;
            }
            // The status, type and start time are set on the record before it is saved, so the
            // saved record and the logs below both show the clock-on state.
            if (staffInfo.i_status == 0)
            {
                //员工接单，处理写入员工接单记录         
                staffInfo.i_status = 1;
                staffInfo.i_type = 0;//按项目刷卡刷卡
                staffInfo.t_sb_time = DateTime.Now;
                GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.UpdateEmployeeInfo(staffInfo);
                //记写系统日志
                EmpMcbManager.EmpSystemLoggerMessage(staffInfo, null, "刷卡上钟");
                //写项目打卡记录
                EmpMcbManager.AddAttendanceRecord(staffInfo, 1, 0, "", true);
                // The log text names both the current operator and the employee, each as number
                // and name, with the swipe time.
                string json = string.Format(@"操作员【{0}-{1}】员工【{2}-{3}】{4}刷卡上钟！", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, staffInfo.v_no, staffInfo.v_name, DateTime.Now);
                SystemLogger.InsertLoggerToSystem("前台刷卡", json, 0);

            }
            else if (staffInfo.i_status == 1)
            {
                // An employee on the clock with no prestored item key is left unchanged.
                if (string.IsNullOrEmpty(staffInfo.v_prestore_item_key))
                {
                    return;
                }
                else
                {
                    //员工下钟，
                    //1=上钟提示音设置，开启返回，
                    if (!staffInfo.t_alone_time.HasValue)
                    {
                        // When t_alone_time has no value, the swipe is treated as going out on a
                        // clock. The prompt appears only if the setting converts to exactly 1; any
                        // other value returns without prompting.
                        var val = DataExtensions.ConvertStringToInt(FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_main_swipe_chime));
                        if (val != 1)
                        {
                            return;
                        }
                        if (MessageBoxHelper.ShowQuestion("员工确认出钟?", "提示"))
                        {
                            // The clock-out runs only when the operator answers yes, and nothing
                            // happens otherwise.
                            ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.empUpClock(staffInfo);
                        }
                    }
                    else
                    {
                        //2=下钟提示音设置，开启返回
                        var val = DataExtensions.ConvertStringToInt(FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_main_swipe_down_bell));
                        // When t_alone_time is set, the swipe is treated as clocking down. This
                        // path is gated the same way by its own setting.
                        if (val != 1)
                        {
                            return;
                        }
                        if (MessageBoxHelper.ShowQuestion("员工确认下钟?", "提示"))
                        {
                            // The clock-down is confirmed only after the operator answers yes.
                            VeltaVia.Modules.SubjectManager.BallManager.ConfirmDownClock(staffInfo);
                        }
                    }
                }
            }
        }
        #endregion
        #region CCB201801200219，TzxDelegateReplaceText新代表在WindowBase中使用
        private void TzxDelegateReplaceText(string str)
        {
            // Command strings other than the two cases below are ignored.
            switch (str)
            {
                //加载房间/钟牌排班
                case "RefreshRoomTableList":
                    // Both branches make the same call, so the hand-pattern flag has no effect on
                    // this refresh.
                    if (!App.m_isHandPattern)  //如果不是手牌模式，则刷新
                        UpdateTableInfoListUIControl();
                    else
                        UpdateTableInfoListUIControl();
                    break;
                //刷新券验证券
                case "RefreshCheckOutCoupon":
                    {
                        AuthenEmployee();
                        break;
                    }
            }
        }

        private void AuthenEmployee()
        {
            string roomID = "";
            // In hand-card mode, the selected room's hands are filtered to those with status 1. A
            // hand is preset in the dialog only when exactly one remains. With zero or several,
            // the dialog opens with no hand, and it also opens when no room is selected.
            if (App.m_isHandPattern)
            {
                base_hand_info item = null;
                if (RoomTableListUCtrls.RoomDataModel != null && RoomTableListUCtrls.RoomDataModel.Data != null)
                {
                    var lst = HandManager.Instance.GetRoomPkHandInfoModelList(RoomTableListUCtrls.RoomDataModel.Data.pk);
                    if (lst != null)
                    {
                        lst = lst.Where(e => e.i_status == 1).ToList();
                    }
                    if (lst != null && lst.Count == 1)
                    {
                        item = lst[0];
                    }
                }
                LockHandWindow lockHandDialog = new LockHandWindow(LockHandWindow.HandType.CouponVerification);
                lockHandDialog.Owner = PublicVariables.CurrentWindow;
                lockHandDialog.m_handInfo = item;
                lockHandDialog.ShowDialog();
            }
            else
            {
                // Room mode needs a selected room and passes its v_dd_no to the coupon
                // verification screen.
                if (RoomTableListUCtrls.RoomDataModel == null || RoomTableListUCtrls.RoomDataModel.Data == null)
                    return;
                roomID = RoomTableListUCtrls.RoomDataModel.Data.v_dd_no;
                OperateShowManager.midwayShowVerifyCoupon(roomID);
            }
        }
        #endregion
        #region 异步更新房间表状态避免主线程卡顿
        /// <summary>
        /// Awaiting inside an async void method means control returns to the caller at the first
        /// incomplete await, so the UI thread is not held while the refresh task runs.
        /// </summary>
        private async void startRefreshTableStatus()
        {
            await refreshTableStatusTask();
        }
        #endregion

        //一次加载加载选中项
        private void loadRoomTabelSelectOrderData(base_room_Info roomModel)
        {
            // The lamp and toolbar are always reloaded. The three pool panels load only on the
            // DiscoLitePlatform version, and the bill panels load only while _isVisibleNav is
            // true.
            RoomTopUCtrl.LoadLamp(roomModel);
            RoomToolBarUCtrl.LoadBtnShow(roomModel);
            if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.DiscoLitePlatform)
            {
                PoolRoomEmpUC.loeadPoolSstaffInfo(roomModel);
                PoolRoomEmpUC.loeadPendingOrderInfo(roomModel);
                PoolRoomEmpUC.loeadEquipmentRentoutInfo(roomModel);
            }

            if (_isVisibleNav)
            {
                RoomBillsInfoUControls.LoadRoomTabelOrderData(roomModel);
                RoomBillListUCtrls.LoadRoomTabelOrderData(roomModel);
            }
        }

        /// <summary>
        /// 将当前显示的窗体激活并置于最前
        /// </summary>
        private void ShowWindowToFront()
        {
            // The target is CurrentShowWindow when it is set, and this window otherwise. If
            // FindTopWindow returns null, the target itself is used.
            Window currentWindow = null;
            Window topWindow = null;
            if (PublicVariables.CurrentShowWindow != null)
            {
                currentWindow = PublicVariables.CurrentShowWindow;
            }
            else
            {
                currentWindow = this;
            }
            topWindow = FindTopWindow(currentWindow);
            if (topWindow == null)
            {
                topWindow = currentWindow;
            }
            if (topWindow != null)
            {
                // Only this window is restored from minimized, even when the window brought
                // forward is a different one.
                if (this.WindowState == WindowState.Minimized)
                {
                    this.WindowState = WindowState.Normal;
                }
                // Topmost is set and then cleared around Activate. This pushes the window in front
                // of others without leaving it pinned above them.
                topWindow.Topmost = true;
                topWindow.ShowInTaskbar = true;
                topWindow.Visibility = Visibility.Visible;
                topWindow.Activate();
                topWindow.Topmost = false;
            }
        }
    }
}
