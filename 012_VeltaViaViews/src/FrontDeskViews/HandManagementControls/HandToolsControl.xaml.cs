/*
 * A front desk toolbar control that opens most member, employee, hand and room tools as modal
 * windows and passes the rest to its host. The constructor builds the XAML elements and then calls
 * InitControl. InitControl shows or collapses buttons based on a front-office parameter,
 * PublicVariables.CurrentReceptionPattern, the smart lock state and the online lock parameter. The
 * shared handler btn_OnToolBarBtn_Click switches on the clicked button's Name. A case may open a
 * dialog owned by the current window, run a cabinet-lock card sequence, or hand the name to
 * handToolBarDalegate. Any name without a case also goes to handToolBarDalegate. The popup
 * handlers only open their menus and stop the click from routing further.
 */
using System;
using System.Speech.Synthesis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using FenteTia.Controls.Buttons;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.Common;
using VeltaVia.Models;
using VeltaVia.Modules.ForegroundManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.OperateShow;
using VeltaVia.Modules.SmartCabinetLock;
using VeltaVia.Modules.SmartCabinetLock.SDK;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.CommissionStatisticsForms;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeAttendance;
using VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance;
using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;
using VeltaVia.Views.BackgroundViews.MemberManagement.StatusManager;
using VeltaVia.Views.BackgroundViews.PointManagement.PointUpdate;
using VeltaVia.Views.BackgroundViews.ReportsCenter.SalesFlowStatement;
using VeltaVia.Views.FrontDeskViews.BathCenterLineUp;
using VeltaVia.Views.FrontDeskViews.ClockRoomManager;
using VeltaVia.Views.FrontDeskViews.CommodityExpend;
using VeltaVia.Views.FrontDeskViews.DocumentsQuery;
using VeltaVia.Views.FrontDeskViews.EmployeeWindow;
using VeltaVia.Views.FrontDeskViews.GuestRoomWindow;
using VeltaVia.Views.FrontDeskViews.HandOperation;
using VeltaVia.Views.FrontDeskViews.HandOperation.LockView;
using VeltaVia.Views.FrontDeskViews.MeteringConsumption;
using VeltaVia.Views.FrontDeskViews.MemberPage;
using VeltaVia.Views.FrontDeskViews.OrderBills;
using BusinessParameter = ElmeVia.Modules.ParameterSetting;

namespace VeltaVia.Views.FrontDeskViews.HandManagementControls
{
    /// <summary>
    /// HandToolsControl.xaml 的交互逻辑
    /// </summary>
    public partial class HandToolsControl : UserControl
    {
        /// <summary>
        /// The host gets the Name of the clicked button as a plain string and decides from that
        /// string what to do.
        /// </summary>
        public delegate void HandToolBarDalegate(string toolBtnName);

        /// <summary>
        /// A public field, not an event, so assigning with = replaces any earlier handler. While it
        /// is null, every forwarded click does nothing.
        /// </summary>
        public HandToolBarDalegate handToolBarDalegate = null; // 事件委托接口.

        /// <summary>
        /// InitializeComponent has to run first. InitControl reads named elements, and those fields
        /// stay null until the XAML has been loaded, so reversing the two calls would throw.
        /// </summary>
        public HandToolsControl()
        {
            InitializeComponent();

            this.InitControl();
        }

        /// <summary>
        /// Two independent passes. First, btnPortionCheckout is shown only when
        /// i_show_portion_checkout converts to 1; any other result collapses it. Then the pattern
        /// switch runs, and it can override that first pass. HandLobbyPattern collapses the portion
        /// checkout button even when the setting is 1.
        /// </summary>
        public void InitControl()
        {
            var isShowPortion = DataExtensions.ConvertStringToInt(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_portion_checkout));

            if (isShowPortion == 1)
            {
                this.btnPortionCheckout.Visibility = Visibility.Visible;
            }
            else
            {
                this.btnPortionCheckout.Visibility = Visibility.Collapsed;
            }

            // The switch only shows or collapses specific buttons. A button no case mentions keeps
            // whatever visibility the XAML gave it.
            switch (PublicVariables.CurrentReceptionPattern)
            {
                case PublicVariables.RoomHandPattern.HandPattern:
                    decimal cabinetLockCount = 0;
                    // When the terminal reports an enabled smart lock, both the clear and the
                    // reset lock buttons become visible. Nothing here collapses them when it
                    // doesn't.
                    var result = SmartCabinetLockManagment.HasEnableSmartLock(out cabinetLockCount);
                    if (result)
                    {
                        this.BtnClearHandInfoLock.Visibility = Visibility.Visible;
                        this.BtnResetHandInfoLock.Visibility = Visibility.Visible;
                    }

                    // BtnHandOpenLock can be turned on by this flag or by the online lock
                    // parameter below. Either one is enough, and neither turns it off.
                    if (DiPaiSocketSDK.NeedOperShowDoor)
                    {
                        this.BtnHandOpenLock.Visibility = Visibility.Visible;
                    }


                    String yijiankaipai = BusinessParameter.DeviceParamenterSetting.GetSystemParameterSettingForKey(BusinessParameter.DeviceParamenterSetting.i_Enable_Online_Lock_Cabinet);
                    // The parameter is compared as text: only exactly "1" shows the button, and
                    // null, empty or any other value leaves it as it was.
                    if (yijiankaipai == "1")
                    {
                        this.BtnHandOpenLock.Visibility = Visibility.Visible;
                    }


                    btnRoomtablemanagement.Visibility = Visibility.Collapsed;
                    BorderRoomtablemanagement.Visibility = Visibility.Collapsed;

                    btnRealEstateManager.Visibility = Visibility.Collapsed;
                    break;
                // The lobby pattern checks the smart lock and NeedOperShowDoor but never reads the
                // online lock parameter, so here the open-lock button depends on NeedOperShowDoor
                // alone.
                case PublicVariables.RoomHandPattern.HandLobbyPattern:
                    //手牌大厅
                    this.btnDocumentsQuery.Visibility = Visibility.Collapsed;
                    this.btnSalesQuery.Visibility = Visibility.Visible;
                    this.btnInputKeyBoard.Visibility = Visibility.Visible;

                    decimal cabinetLockCount2 = 0;
                    var result2 = SmartCabinetLockManagment.HasEnableSmartLock(out cabinetLockCount2);
                    if (result2)
                    {
                        this.BtnClearHandInfoLock.Visibility = Visibility.Visible;
                        this.BtnResetHandInfoLock.Visibility = Visibility.Visible;
                    }

                    if (DiPaiSocketSDK.NeedOperShowDoor)
                    {
                        this.BtnHandOpenLock.Visibility = Visibility.Visible;
                    }

                    btnRoomtablemanagement.Visibility = Visibility.Collapsed;
                    BorderRoomtablemanagement.Visibility = Visibility.Collapsed;
                    btnHairhand.Visibility = Visibility.Collapsed;
                    btninhand.Visibility = Visibility.Collapsed;
                    btnhandback.Visibility = Visibility.Collapsed;
                    btnHandtransfer.Visibility = Visibility.Collapsed;
                    Border1.Visibility = Visibility.Collapsed;

                    btnOtheroperating.Visibility = Visibility.Collapsed;
                    btnGoodComs.Visibility = Visibility.Collapsed;
                    btnPortionCheckout.Visibility = Visibility.Collapsed;
                    btncloseanaccount.Visibility = Visibility.Collapsed;
                    btnReCheckOut.Visibility = Visibility.Collapsed;
                    Border2.Visibility = Visibility.Collapsed;
                    Border3.Visibility = Visibility.Collapsed;
                    btnMemberManager.Visibility = Visibility.Collapsed;
                    btnShift.Visibility = Visibility.Collapsed;

                    // In exchange for the hand and checkout buttons collapsed above, the lobby
                    // gets the assistant, bath queue, lock screen, commission and employee status
                    // tools.
                    btnHelperOperation.Visibility = Visibility.Visible;
                    btnBatnCenter.Visibility = Visibility.Visible;
                    btnLockScreen.Visibility = Visibility.Visible;
                    Border4.Visibility = Visibility.Visible;
                    Border5.Visibility = Visibility.Visible;
                    btnCommissionInformation.Visibility = Visibility.Visible;

                    btngroupManagement.Visibility = Visibility.Collapsed;  //房单功能中的按钮
                    btnPreBill.Visibility = Visibility.Collapsed;        //房单功能中的按钮
                    btnGoodComs.Visibility = Visibility.Collapsed;      //房单功能中的按钮
                    // 因为隐藏了  btnMemberManager 中的--会员续费按钮，所以此处的续费 也应该 隐藏 20180720
                    btnMemberPayTime.Visibility = Visibility.Collapsed;

                    btnEmpStatus.Visibility = Visibility.Visible;
                    break;
                // Runs the same three lock checks as HandPattern, then differs by showing the room
                // table management and re-checkout buttons.
                case PublicVariables.RoomHandPattern.RooomHandPattern:
                    //房
                    decimal cabinetLockCount3 = 0;
                    var result3 = SmartCabinetLockManagment.HasEnableSmartLock(out cabinetLockCount3);
                    if (result3)
                    {
                        this.BtnClearHandInfoLock.Visibility = Visibility.Visible;
                        this.BtnResetHandInfoLock.Visibility = Visibility.Visible;
                    }

                    if (DiPaiSocketSDK.NeedOperShowDoor)
                    {
                        this.BtnHandOpenLock.Visibility = Visibility.Visible;
                    }

                    String roomOnlineLock = BusinessParameter.DeviceParamenterSetting.GetSystemParameterSettingForKey(BusinessParameter.DeviceParamenterSetting.i_Enable_Online_Lock_Cabinet);
                    if (roomOnlineLock == "1")
                    {
                        this.BtnHandOpenLock.Visibility = Visibility.Visible;
                    }

                    btnRoomtablemanagement.Visibility = Visibility.Visible;
                    BorderRoomtablemanagement.Visibility = Visibility.Collapsed;
                    btnReCheckOut.Visibility = Visibility.Visible;
                    btnRealEstateManager.Visibility = Visibility.Collapsed;
                    break;
                // Any other pattern runs no lock checks at all, so the lock buttons keep their
                // XAML visibility.
                default:
                    btnRoomtablemanagement.Visibility = Visibility.Visible;
                    BorderRoomtablemanagement.Visibility = Visibility.Collapsed;
                    btnReCheckOut.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// One handler serves many buttons. A sender that isn't a ZenrarenButtonEx is ignored.
        /// Because the case labels use nameof on the generated element fields, renaming a button's
        /// x:Name in XAML without renaming its case breaks the build instead of silently routing
        /// the click to default.
        /// </summary>
        private void btn_OnToolBarBtn_Click(object sender, RoutedEventArgs e)
        {
            var toolBtn = sender as ZenrarenButtonEx;
            if (toolBtn == null)
            {
                return;
            }

            var toolName = toolBtn.Name;

            switch (toolName)
            {
                // The operator's name and number go to the system log before the window opens, so
                // the entry is written even if the dialog is then cancelled.
                case nameof(MemTuckCombAdd): //新增会员
                    {
                        var memberAddWin = new MemberAddWindow("");
                        memberAddWin.Owner = PublicVariables.CurrentWindow;
                        String str = String.Format("\t操作员: 【 {0}, WorkID: 【{1}】 】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem("前台: 点击 新增会员 操作", str, 0);
                        memberAddWin.ShowDialog();
                    }
                    break;
                // Opens the member search in hairpin mode. Nothing follows unless the search
                // returned a member and m_IsConfirm is set; closing the search without a choice
                // simply ends the case.
                case nameof(btnHairhand):   //回头客
                    {
                        var seekMember = new SeekMemberWindow();
                        seekMember.Owner = PublicVariables.CurrentWindow;
                        seekMember.m_IsHairpin = true;
                        seekMember.ShowDialog();
                        if (seekMember.MemberData != null)
                        {
                            if (seekMember.m_IsConfirm)
                            {
                                // The card status is cast to the nullable MemberCardStatus enum so
                                // it can be compared with MemberCardStatusHaveCard.
                                var memberStatus = (GarviTro.BLL.MemberManagement.MemberProfileManager.MemberCardStatus?)seekMember.MemberData.i_card_status;
                                // Only a made but not yet issued card goes on to card issuing; any other status
                                // shows an alert and returns from the handler.
                                if (memberStatus == GarviTro.BLL.MemberManagement.MemberProfileManager.MemberCardStatus.MemberCardStatusHaveCard)
                                {
                                    // Opens the add-member window in SendCard mode, prefilled with
                                    // the found member's number and card number. Unlike most
                                    // cases, its owner is CurrentShowWindow.
                                    var memberAddWin = new MemberAddWindow(seekMember.MemberData.v_no, EMemberOperate.SendCard, seekMember.MemberData.v_card_no);
                                    memberAddWin.Owner = PublicVariables.CurrentShowWindow;
                                    memberAddWin.ShowDialog();
                                }
                                else
                                {
                                    // The return has the same effect as break, because nothing
                                    // runs after the switch.
                                    MessageBoxHelper.AlertTzx("catch_no_no", "info");
                                    return;
                                }
                            }
                        }
                    }
                    break;
                case nameof(btnInputKeyBoard)://手牌管理
                    {
                        // The host performs hand management; this control only reports which
                        // button was pressed.
                        if (handToolBarDalegate != null)
                        {
                            handToolBarDalegate(toolName);
                        }
                    }
                    break;
                case nameof(btninhand):     //入手牌
                    if (handToolBarDalegate != null)
                    {
                        handToolBarDalegate(toolName);
                    }
                    break;
                // Searches for a member first. Only when one was chosen does the rush-red window
                // open, with that member's model assigned before it is shown.
                case nameof(btnhandback):    //退手牌
                    {
                        var seekMemberinfo = new SeekMemberWindow();
                        seekMemberinfo.Owner = PublicVariables.CurrentWindow;
                        seekMemberinfo.ShowDialog();
                        if (seekMemberinfo.MemberData != null)
                        {
                            var rushRedWin = new MemberRushRedWindow();
                            rushRedWin.Owner = PublicVariables.CurrentWindow;
                            rushRedWin.m_currentMemberModel = seekMemberinfo.MemberData;
                            rushRedWin.ShowDialog();
                        }
                    }
                    break;
                case nameof(btnHandtransfer)://手牌转房
                    if (handToolBarDalegate != null)
                    {
                        handToolBarDalegate(toolName);
                    }
                    break;
                case nameof(btngroupManagement): //房单管理
                    if (handToolBarDalegate != null)
                    {
                        handToolBarDalegate(toolName);
                    }
                    break;
                case nameof(MemTimesConsumption): //计次消费
                    {
                        // 消耗
                        var payType = BusinessParameter.MemberManagerParameterSetting.GetMemberManagerSettingForKey(
                            BusinessParameter.MemberManagerParameterSetting.i_enable_chong_zhi_zeng_song);
                        // The setting decides which charge window opens: exactly "1" opens
                        // MemberChargeNewWindow, and any other value, including empty, opens
                        // MemberChargeWindow.
                        if (payType == "1")
                        {
                            var consumerWin = new MemberChargeNewWindow();
                            consumerWin.Owner = PublicVariables.CurrentWindow;
                            consumerWin.ShowDialog();
                        }
                        else
                        {
                            var consumerWin = new MemberChargeWindow();
                            consumerWin.Owner = PublicVariables.CurrentWindow;
                            consumerWin.ShowDialog();
                        }
                    }
                    break;
                case nameof(btnMemberPayTime)://会员记次充值
                    {
                        var memberRechargeTime = new RechargeTimeWindow();
                        memberRechargeTime.Owner = PublicVariables.CurrentWindow;
                        memberRechargeTime.ShowDialog();
                    }
                    break;
                case nameof(btnGoodsComms): //商品领用
                    if (handToolBarDalegate != null)
                    {
                        handToolBarDalegate(toolName);
                    }
                    break;
                case nameof(btnConsumptionReturn): //回退
                    if (handToolBarDalegate != null)
                    {
                        handToolBarDalegate(toolName);
                    }
                    break;
                case nameof(MemRechargeTaoCanTimes): //会员按组来记次
                    {
                        var memberRechargeTypeTime = new MemPackageTimeWindow();
                        memberRechargeTypeTime.Owner = PublicVariables.CurrentWindow;
                        memberRechargeTypeTime.ShowDialog();
                    }
                    break;
                case nameof(MemRechargeTypeTimes): //会员按服务类型来记次
                    {
                        var serviceTypeTimeWin = new ServiceTypeTimesWindow();
                        serviceTypeTimeWin.Owner = PublicVariables.CurrentWindow;
                        serviceTypeTimeWin.ShowDialog();
                    }
                    break;
                case nameof(MemReverseChargingTimes)://反冲预付扣次
                    {
                        var memberSubtractTimeWin = new MemberSubtractTimeWindow();
                        memberSubtractTimeWin.Owner = PublicVariables.CurrentWindow;
                        memberSubtractTimeWin.ShowDialog();
                    }
                    break;
                case nameof(btnTrafficInformation)://计量计时
                    {
                        var consumeWin = new MeteringConsumptionWindow();
                        consumeWin.Owner = PublicVariables.CurrentWindow;
                        consumeWin.ShowDialog();
                    }
                    break;
                case nameof(MemIntegralManage)://积分管理
                    {
                        var pointWin = new PointIncreaseOrDecreaseForm();
                        pointWin.Owner = PublicVariables.CurrentWindow;
                        pointWin.ShowDialog();
                    }
                    break;
                case nameof(btnDocumentsQuery):
                    {
                        var memberInfo = new MemberInfoWindow();
                        memberInfo.Owner = PublicVariables.CurrentWindow;
                        memberInfo.ShowDialog();
                    }
                    break;
                case nameof(btnCommissionInformation): //员工提成
                    {
                        var empcomWin = new EmpComDetailWindow();
                        empcomWin.Owner = PublicVariables.CurrentWindow;
                        empcomWin.ShowDialog();
                    }
                    break;
                case nameof(btnSalesQuery)://消费历史
                    {
                        var consumerHistoryWin = new ConsumptionHistoryWindow();
                        consumerHistoryWin.Owner = PublicVariables.CurrentWindow;
                        consumerHistoryWin.ShowDialog();
                    }
                    break;
                case nameof(MemRechargeInfo):  //会员充值统计
                    {
                        var memberChargeWin = new BackgroundViews.MemberManagement.Reports.MemberChargeReports();
                        memberChargeWin.Owner = PublicVariables.CurrentWindow;
                        memberChargeWin.ShowDialog();
                    }
                    break;
                case nameof(MemberSignIn): //会员签到
                    {
                        var memberSignWin = new MemberSignInWindow();
                        memberSignWin.Owner = PublicVariables.CurrentWindow;
                        memberSignWin.ShowDialog();
                    }
                    break;
                case nameof(MemberCardTransfer):   //会员卡转卡
                    {
                        var memberCardTransferWin = new MemberCardTransferWindow();
                        memberCardTransferWin.Owner = PublicVariables.CurrentWindow;
                        memberCardTransferWin.ShowDialog();
                    }
                    break;
                case nameof(MemberCardEditPwd):
                    {
                        var memberpwdWin = new MembenEditPwd();
                        memberpwdWin.Owner = PublicVariables.CurrentWindow;
                        memberpwdWin.ShowDialog();
                    }
                    break;
                // Both button names fall through to the same employee status window.
                case nameof(btnEmpStatusDispose):
                case nameof(btnEmpStatus): //员工状态
                    {
                        var empLoyeWin = new EmpLoyeeStatusDisposeWindow();
                        empLoyeWin.Owner = PublicVariables.CurrentWindow;
                        empLoyeWin.ShowDialog();
                    }
                    break;
                // The sequence is: confirm; set the lock type; read the card's lock code; find the
                // hand that owns that code; clear it. If the user declines, or the code is empty
                // or "0", the case stops with an alert before any hand lookup.
                case nameof(BtnClearHandInfoLock): //清空关联锁柜
                    {
                        var resu = MessageBoxHelper.ConfirmTzx("face_couch_no_open", "info");
                        if (!resu)
                        {
                            return;
                        }

                        // The lock type is set before the code is read, so the read uses the
                        // current lock type.
                        SmartCabinetLockManagment.SetCurrentLockType();
                        var code = SmartCabinetLockManagment.GetCabinetLockUniqueCode();
                        if (String.IsNullOrEmpty(code) || code == "0")
                        {
                            // 锁柜码为空;
                            MessageBoxHelper.AlertTzx("face_couch_exsit", "info");
                            return;
                        }
                        var handModel = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetLockHandModel(code);

                        if (handModel == null)
                        {
                            MessageBoxHelper.AlertTzx("face_couch_no_info", "info");
                        }
                        // The second argument is true. Whether clearing succeeded only selects
                        // which alert is shown; nothing else here depends on it.
                        var flag = SmartCabinetLockManagment.ClearSmartLockHandInfo(handModel, true);
                        if (!flag)
                        {
                            //手牌操作：锁柜信息清空失败
                            MessageBoxHelper.AlertTzx("face_couch_exsit", "info");
                        }
                        else
                        {
                            //手牌操作：锁柜信息清空成功
                            MessageBoxHelper.AlertTzx("face_clear_couch_success", "info");
                        }
                    }
                    break;
                // The value HasEnableSmartLock puts in index is later written to the card and
                // stored on the hand. A terminal without a smart lock stops here, before the
                // confirm prompt.
                case nameof(BtnResetHandInfoLock): //重置锁类手牌信息锁卡号
                    {
                        decimal index = 0;
                        var result2 = SmartCabinetLockManagment.HasEnableSmartLock(out index);
                        if (!result2)
                        {
                            MessageBoxHelper.AlertTzx("other_hand_no_cabinet_lock", "info"); //该终端没有锁柜
                            return;
                        }

                        var resu = MessageBoxHelper.ConfirmTzx("face_couch_no_open", "info");
                        if (!resu)
                        {
                            return;
                        }

                        // The same steps as clearing come before the write: set the type, read the
                        // code, and find the hand. An empty code, "0", or no matching hand each
                        // end the case with an alert.
                        SmartCabinetLockManagment.SetCurrentLockType();
                        var code = SmartCabinetLockManagment.GetCabinetLockUniqueCode();
                        if (String.IsNullOrEmpty(code) || code == "0")
                        {
                            // 锁柜码为空;
                            MessageBoxHelper.AlertTzx("face_couch_exsit", "info");
                            return;
                        }
                        var handModel = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetLockHandModel(code);
                        if (handModel == null)
                        {
                            MessageBoxHelper.AlertTzx("face_couch_no_info", "info");
                            return;
                        }


                        // Writes index as text to the card and gets the lock code read back. For
                        // example, if index is 5, "5" is written.
                        var currJiaosuoma = SmartCabinetLockManagment.WriteCabinetLockCode(index.ToString());

                        // The write counts only when the code returned equals the hand's stored
                        // v_cabinet_lock_isn. An empty result or a different code shows an alert,
                        // and neither the model nor the database changes.
                        if (String.IsNullOrEmpty(currJiaosuoma) || handModel.v_cabinet_lock_isn != currJiaosuoma)
                        {
                            // 写入md卡;
                            MessageBoxHelper.AlertTzx("face_couch_fail", "info");
                            return;
                        }
                        else
                        {
                            // Only after a matching write is index stored as the hand's lock card
                            // number, first on the model and then persisted by its pk. With index
                            // 5, v_cabinet_lock_card_isn becomes "5".
                            handModel.v_cabinet_lock_card_isn = index.ToString();
                            GarviTro.BLL.BaseDataManagement.HandManager.Instance.UpdateHandLockIsn(handModel.pk, handModel.v_cabinet_lock_card_isn);
                        }
                    }
                    break;
                case nameof(BtnHandOpenLock): //手牌操作：开锁类手牌
                    {
                        // This window is owned by CurrentShowWindow rather than CurrentWindow.
                        OpenHandDoorView openHandDoorView = new OpenHandDoorView();
                        openHandDoorView.Owner = PublicVariables.CurrentShowWindow;
                        openHandDoorView.ShowDialog();
                    }
                    break;
                case nameof(btnEmpAttendance)://员工考勤
                    {
                        var empAttDance = new EmpAttendanceManage();
                        empAttDance.Owner = PublicVariables.CurrentWindow;
                        empAttDance.ShowDialog();
                    }
                    break;
                case nameof(btnEmpClockControl)://钟数控制
                    {
                        var clockWin = new ClockUpControlWindow();
                        clockWin.Owner = PublicVariables.CurrentWindow;
                        clockWin.ShowDialog();
                    }
                    break;
                // The lock screen is modal, so the booking check below runs only after the screen
                // is closed.
                case nameof(btnLockScreen)://锁定屏幕
                    {
                        LockScreenWindow lockScreen = new LockScreenWindow();
                        lockScreen.Owner = PublicVariables.CurrentWindow;
                        lockScreen.ShowDialog();
                        var autoOrder = BusinessParameter.FrontOfficeParameterSetting.GetDeviceSettingForKey(BusinessParameter.FrontOfficeParameterSetting.i_uclock_order);
                        // All five conditions must hold: not a minister login; an employee is
                        // logged in; that employee has a prestore item key and a t_alone_time; and
                        // i_uclock_order is exactly "1". Otherwise unlocking just returns.
                        if (!PublicVariables.CurrentLoginMinister && PublicVariables.CurrentLoginEmp != null
                            && !String.IsNullOrEmpty(PublicVariables.CurrentLoginEmp.v_prestore_item_key)
                            && PublicVariables.CurrentLoginEmp.t_alone_time != null && autoOrder == "1")
                        {
                            var preItem = BillsManager.Instance.GetPrestoreItemModel(PublicVariables.CurrentLoginEmp.v_prestore_item_key);
                            if (preItem != null)
                            {
                                // A hand number on the prestore item takes priority. The room
                                // number is used only when v_sp_no is empty, and a missing model
                                // on either path skips the booking.
                                if (!String.IsNullOrEmpty(preItem.v_sp_no))
                                {
                                    var handModel = HandManager.Instance.GetHandInfoModelToNo(preItem.v_sp_no);
                                    if (handModel != null)
                                    {
                                        // Hand bookings pass the hand model with a null room. The
                                        // room branch below does the reverse, and both pass false.
                                        OperateShowManager.HandConsumptionBooked(handModel, null, false);
                                    }
                                }
                                else if (!String.IsNullOrEmpty(preItem.v_room_no))
                                {
                                    var rModel = RoomInfoManager.Instance.getCzzlLbModelByNo(preItem.v_room_no);
                                    if (rModel != null)
                                    {
                                        OperateShowManager.HandConsumptionBooked(null, rModel, false);
                                    }
                                }
                            }
                        }
                    }
                    break;
                case nameof(btnTechnicianInquiry):  //技师查询
                    {
                        TechnicianInquiryWindow techInfo = new TechnicianInquiryWindow();
                        techInfo.Owner = PublicVariables.CurrentWindow;
                        techInfo.ShowDialog();
                    }
                    break;
                case nameof(btnRoomManager): //房钟管理
                    {
                        RoomDeskManagerWindow roomDesk = new RoomDeskManagerWindow();
                        roomDesk.Owner = PublicVariables.CurrentWindow;
                        roomDesk.ShowDialog();
                    }
                    break;
                case nameof(btnEmployeeStatus):   //员工状态管理
                    {
                        EmpLoyeeStatusDisposeWindow empStDisposeWindow = new EmpLoyeeStatusDisposeWindow();
                        empStDisposeWindow.Owner = PublicVariables.CurrentWindow;
                        empStDisposeWindow.ShowDialog();
                    }
                    break;
                case nameof(btnTicketManagement): //手牌券管理
                    {
                        TicketManagementWindow ticketManagerWindow = new TicketManagementWindow();
                        ticketManagerWindow.Owner = PublicVariables.CurrentWindow;
                        ticketManagerWindow.ShowDialog();
                    }
                    break;
                case nameof(btnConsumerReturn): //消费退单
                    {
                        var consumerReturnWin = new ConsumerReturnWindow();
                        consumerReturnWin.Owner = PublicVariables.CurrentWindow;
                        String str = String.Format("\t操作员: 【 {0}, WorkID: 【{1}】 】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem("前台: 点击 消费退单 操作", str, 0);
                        consumerReturnWin.ShowDialog();
                    }
                    break;
                case nameof(btnFastPosting)://快速记账
                    {
                        var fastPostSet = new CommodityExpendWindow();
                        fastPostSet.Owner = PublicVariables.CurrentWindow;
                        fastPostSet.ShowDialog();
                    }
                    break;
                case nameof(btnBillReportSerach)://账单查询
                    {
                        // The window gets a fixed title string, and tCgzFlag is set false before
                        // it is shown.
                        ReceptionBillsSearch receptionBillWin = new ReceptionBillsSearch("报销明细查询");
                        receptionBillWin.Owner = PublicVariables.CurrentWindow;
                        receptionBillWin.tCgzFlag = false;
                        receptionBillWin.ShowDialog();
                    }
                    break;
                case nameof(btnHandOperate)://手牌操作
                    {
                        HandSelectInput handInput = new HandSelectInput();
                        handInput.Owner = PublicVariables.CurrentWindow;
                        handInput.ShowDialog();
                    }
                    break;
                case nameof(btnOrderSitManager)://预点订单监控
                    {
                        OrderStatueMonitor statuMonitor = new OrderStatueMonitor();
                        statuMonitor.Owner = PublicVariables.CurrentWindow;
                        statuMonitor.ShowDialog();
                    }
                    break;
                case nameof(BtnHandRelevanceRoom):
                    {
                        // Like the new-member and consumer-return cases, this writes an operator
                        // log entry before opening the room window.
                        String str = String.Format("\t操作员: 【 {0}, WorkID: 【{1}】 】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem("前台: 点击 房间管理(BtnHandRelevanceRoom) 操作", str, 0);
                        RoomDeskManagerWindow roomDesk = new RoomDeskManagerWindow();
                        roomDesk.Owner = PublicVariables.CurrentWindow;
                        roomDesk.ShowDialog();
                    }
                    break;
                case nameof(BtnPassengerFlowStatistics)://客流 统计
                    {
                        var passengerFlow = new PassengerFlowStatisticsWindow();
                        passengerFlow.Owner = PublicVariables.CurrentWindow;
                        passengerFlow.ShowDialog();
                    }
                    break;
                case nameof(BtnBeOnTheSceneHand)://手牌当场
                    {
                        var statuMonitor = new BeOnTheSceneHandWindow();
                        statuMonitor.Owner = PublicVariables.CurrentWindow;
                        statuMonitor.ShowDialog();
                    }
                    break;
                case nameof(btnHelperOperation)://助理工程师
                    {
                        // If no employee is logged in, one must be chosen first. Only an explicit
                        // false DialogResult cancels; any other result continues and stores the
                        // selected m_empInfo as the current employee.
                        if (PublicVariables.CurrentLoginEmp == null)
                        {
                            var handfrm = new HandSelectEmpWindow();
                            handfrm.Owner = PublicVariables.CurrentWindow;
                            handfrm.ShowDialog();
                            if (handfrm.DialogResult == false)
                            {
                                return;
                            }
                            PublicVariables.CurrentLoginEmp = handfrm.m_empInfo;
                        }

                        var fastPostSet = new AssistantEngineerWindow();
                        fastPostSet.Owner = PublicVariables.CurrentWindow;
                        fastPostSet.ShowDialog();

                        // Once the assistant window closes, the current employee is cleared
                        // whether it was chosen just now or already set, so the login lasts for
                        // this one window.
                        if (PublicVariables.CurrentLoginEmp != null)
                        {
                            PublicVariables.CurrentLoginEmp = null;
                        }
                    }
                    break;
                case nameof(btnBatnCenter)://排钟叫钟
                    {
                        var fastPostSet = new BathingQueueWindow();
                        fastPostSet.Owner = PublicVariables.CurrentWindow;
                        fastPostSet.ShowDialog();
                    }
                    break;
                // Every name without its own case reaches the host, so a new button wired to this
                // handler works only if the host knows its name.
                default:
                    if (handToolBarDalegate != null)
                    {
                        handToolBarDalegate(toolName);
                    }
                    break;
            }
        }


        /// <summary>
        /// Opens the popup and marks the click handled, so the routed event does not keep bubbling
        /// to ancestor elements after the menu opens.
        /// </summary>
        private void menuPop_ButtonClick(object sender, RoutedEventArgs e)
        {
            this.menuPop.IsOpen = true;
            e.Handled = true;
        }

        /// <summary>
        /// Same pattern as menuPop: open this popup and stop the click from routing further.
        /// </summary>
        private void menuMemPop_ButtonClick(object sender, RoutedEventArgs e)
        {
            this.menuMemPop.IsOpen = true;
            e.Handled = true;
        }

        /// <summary>
        /// Same pattern for the timed-recharge popup.
        /// </summary>
        private void menuMemPopPayTime_ButtonClick(object sender, RoutedEventArgs e)
        {
            this.menuMemPopPayTime.IsOpen = true;
            e.Handled = true;
        }


        /// <summary>
        /// Same pattern for the hand popup.
        /// </summary>
        private void menuHandPop_ButtonClick(object sender, RoutedEventArgs e)
        {
            this.menuHandPop.IsOpen = true;
            e.Handled = true;
        }



    }
}
