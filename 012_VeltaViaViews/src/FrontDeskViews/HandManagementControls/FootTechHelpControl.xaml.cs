/*
 * A help panel for front-desk foot-bath staff, whose click handler reads the Name of the clicked
 * ZenrarenButtonEx and picks an action from it. Most names open a modal window, some run an
 * employee workflow in place, and the exit and unmatched names are passed to the host through the
 * public delegate field. State is shared only through static members: PublicVariables holds the
 * logged-in employee and the owner window, and RoomTableListUCtrl and HandListUserControl hold the
 * current room and hand selections. The longest branch closes an employee's service session: it
 * checks the session record, may require supervisor authorization, then prints, logs, records
 * workload and scheduling, resets the employee and refreshes room screens.
 */
#region Using Directives

using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using FenteTia.Controls.Buttons;

using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.Common;
using GarviTro.VersionManager;

using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.OperateShow;
using VeltaVia.Modules.StaticVariables;

using QuaviNex.Common;

using ElmeVia.Modules.BellDeviceMsgManager;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Modules.SchedulingManager;

using VeltaVia.Views.BackgroundViews.EmployeeManagement.CommissionStatisticsForms;
using VeltaVia.Views.BackgroundViews.ReportsCenter.SalesFlowStatement;
using VeltaVia.Views.FrontDeskViews.BathCenterLineUp;
using VeltaVia.Views.FrontDeskViews.ClockRoomManager;
using VeltaVia.Views.FrontDeskViews.EmployeeWindow;
using VeltaVia.Views.FrontDeskViews.HandOperation;

using RoomInfoManager = GarviTro.BLL.BaseDataManagement.RoomInfoManager;
using VeltaVia.Views.FrontDeskViews.RoomControls;

#endregion

namespace VeltaVia.Views.FrontDeskViews.HandManagementControls {

    /// <summary>
    /// 足道助采操作帮助控件
    /// 相关操作按钮：
    /// 消费退菜
	///  快速入职
	///  佣金信息
	///  技师查询
	///  销售查询
	///  房间管理 
	///  换房操作 
	///  员工状态 
	///  员工点钟
	///  员工上钟
	///  助理操作
	///  足疗排队
	///  打印单据
	///  业务参数设置
	///  锁定屏幕
	///  退出软件
    /// </summary>
    public partial class FootTechHelpControl : UserControl {

        #region - Fields -

        /// <summary>
        /// 在委托中定义
        /// </summary>
        public FootTechHelpDalegate footTechHelpDalegate = null;

        #endregion

        #region - Constructors -

        /// <summary>
        ///     初始化
        /// </summary>
        public FootTechHelpControl() {
            // Builds the controls declared in the matching XAML. The delegate field stays null
            // until a host assigns it, and until then the exit button and unmatched buttons do
            // nothing.
            InitializeComponent();
        }

        #endregion

        #region - Other Members -

        /// <summary>
        ///     按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandBtn_Click(Object sender, RoutedEventArgs e) {
            // The button's Name alone selects the action, so a button renamed in the XAML falls to
            // the default branch and is forwarded to the host instead of being handled here.
            var ctrlBtn = sender as ZenrarenButtonEx; // 按钮的Name 对应具体的操作
            if (ctrlBtn == null)
                return;
            var name = ctrlBtn.Name;
            switch (name) {
                case "btnCommissionInformation":
                    // 佣金信息
                    var empComDetailWindow = new EmpComDetailWindow();
                    // Every window opened here is modal and owned by
                    // PublicVariables.CurrentWindow, so the handler waits at ShowDialog until the
                    // window closes.
                    empComDetailWindow.Owner = PublicVariables.CurrentWindow;
                    empComDetailWindow.ShowDialog();
                    break;
                case "btnLockScreen":

                    var lockWin = new LockScreenWindow();
                    lockWin.Owner = PublicVariables.CurrentWindow;
                    lockWin.ShowDialog();
                    #region - 判断是否锁定计划任务 -

                    // The schedule-lock check runs only after the lock window has closed, so it
                    // sees whichever employee is logged in at that moment.
                    var lockFlag = FrontOfficeParameterSetting.GetDeviceSettingForKey(
                        FrontOfficeParameterSetting.i_uclock_order);
                    // All five conditions must hold: the login is not a supervisor (minister)
                    // login, an employee is logged in, that employee has a session key and a start
                    // time in t_alone_time, and the device setting i_uclock_order equals
                    // Constants.YES.
                    if (!PublicVariables.CurrentLoginMinister && PublicVariables.CurrentLoginEmp != null &&
                        !string.IsNullOrEmpty(PublicVariables.CurrentLoginEmp.v_prestore_item_key) &&
                        PublicVariables.CurrentLoginEmp.t_alone_time != null && lockFlag == Constants.YES) {
                        var billPrestoreItem =
                            BillsManager.Instance.GetPrestoreItemModel(
                                PublicVariables.CurrentLoginEmp.v_prestore_item_key);
                        if (billPrestoreItem != null) {
                            // A session record with a v_sp_no takes precedence over one with a
                            // room number. Only the matching object is passed to
                            // HandConsumptionBooked, with null for the other argument, and a
                            // record with neither value is skipped.
                            if (!string.IsNullOrEmpty(billPrestoreItem.v_sp_no)) {
                                //用鞋底操作 锁钟 用编号
                                var handInfo = HandManager.Instance.GetHandInfoModelToNo(billPrestoreItem.v_sp_no);
                                if (handInfo != null) {
                                    OperateShowManager.HandConsumptionBooked(handInfo, null, false);
                                }
                            } else if (!string.IsNullOrEmpty(billPrestoreItem.v_room_no)) {
                                //沙发操作 锁钟 用编号
                                var roomInfo = RoomInfoManager.Instance.getCzzlLbModelByNo(
                                    billPrestoreItem.v_room_no);
                                if (roomInfo != null) {
                                    OperateShowManager.HandConsumptionBooked(null, roomInfo, false);
                                }
                            }
                        }
                    }

                    #endregion

                    break;
                case "btnTechnicianInquiry":

                    var techOrderWin = new TechnicianInquiryWindow();
                    techOrderWin.Owner = PublicVariables.CurrentWindow;
                    techOrderWin.ShowDialog();

                    break;
                case "btnRoomManager":
                    var roomDeskManagerWindow = new RoomDeskManagerWindow();
                    roomDeskManagerWindow.Owner = PublicVariables.CurrentWindow;
                    roomDeskManagerWindow.ShowDialog();
                    break;
                case "btnSalesQuery":
                    //显示销售查询
                    var receptionBillsSearch = new ReceptionBillsSearch(Constants.ReportType_TechStatistics);
                    receptionBillsSearch.Owner = PublicVariables.CurrentWindow;
                    receptionBillsSearch.tCgzFlag = false;
                    receptionBillsSearch.ShowDialog();
                    break;
                // Exit is not handled in this control. The button name is handed to the host, and
                // nothing happens if no host has assigned the delegate.
                case "btnExit":
                    if (footTechHelpDalegate != null) {
                        footTechHelpDalegate(name);
                    }
                    break;

                #region - 客户操作 -

                case "btnHandExchangeRoom":
                    ExchangeHandRommWindow exchangeHandRommWindow = null;
                    // A selected room takes precedence. If the room list has a model with Data,
                    // that Data goes to the constructor. Otherwise a selected hand's HandData is
                    // set on m_handInfo after construction, and with neither selection the window
                    // opens empty. For example, with both a room and a hand selected, only the
                    // room is passed.
                    if (RoomTableListUCtrl.m_roomTableModel != null && RoomTableListUCtrl.m_roomTableModel.Data != null) {
                        exchangeHandRommWindow = new ExchangeHandRommWindow(RoomTableListUCtrl.m_roomTableModel.Data);

                    } else if (HandListUserControl.m_selectHandModel != null && HandListUserControl.m_selectHandModel.HandData != null) {
                        exchangeHandRommWindow = new ExchangeHandRommWindow();
                        exchangeHandRommWindow.m_handInfo = HandListUserControl.m_selectHandModel.HandData;

                    }
                    else {
                        exchangeHandRommWindow = new ExchangeHandRommWindow();
                    }

                    exchangeHandRommWindow.Owner = PublicVariables.CurrentWindow;
                    exchangeHandRommWindow.ShowDialog();
                    break;

                #endregion

                case "btnBatnCenter":
                    #region - 足疗排队管理 -

                    var bathingQueueWindow = new BathingQueueWindow();
                    bathingQueueWindow.Owner = PublicVariables.CurrentWindow;
                    bathingQueueWindow.ShowDialog();

                    #endregion

                    break;

                #region - 员工状态修改 -

                case "btnEmployeeStatus":
                    var empStatusWindow = new EmpLoyeeStatusDisposeWindow();
                    empStatusWindow.Owner = PublicVariables.CurrentWindow;
                    empStatusWindow.ShowDialog();
                    break;

                #endregion

                case "btnEmployeeAddClock":

                    #region - 员工加钟 -

                    // The temporary board entry for the logged-in employee is added whatever the
                    // i_add_clock_lock_screen setting is. Locking only follows when that setting
                    // equals YES.
                    VeltaVia.Modules.SubjectManager.BallManager.AddTemporaryBoardForLoginEmp();
                    var addClockLockScreen = FrontOfficeParameterSetting.GetDeviceSettingForKey(
                        FrontOfficeParameterSetting.i_add_clock_lock_screen);
                    if (addClockLockScreen == Constants.YES) {
                        var addClockLockWindow = new LockScreenWindow();
                        addClockLockWindow.Owner = PublicVariables.CurrentWindow;
                        addClockLockWindow.ShowDialog();
                    }

                    #endregion

                    break;
                case "btnHelperOperation":

                    #region - 助理操作 -

                    // An employee must be chosen before the assistant window opens. If the picker
                    // closes with DialogResult false, CurrentLoginEmp is left unchanged and the
                    // assistant window does not open.
                    if (PublicVariables.CurrentLoginEmp == null) {
                        var hSelectEmpWindow = new HandSelectEmpWindow();
                        hSelectEmpWindow.Owner = PublicVariables.CurrentWindow;
                        hSelectEmpWindow.ShowDialog();
                        if (hSelectEmpWindow.DialogResult == false) {
                            return;
                        }
                        // The picked employee becomes the logged-in employee and stays so after
                        // the assistant window closes.
                        PublicVariables.CurrentLoginEmp = hSelectEmpWindow.m_empInfo;
                    }
                    var engineerWindow = new AssistantEngineerWindow();
                    engineerWindow.Owner = PublicVariables.CurrentWindow;
                    engineerWindow.ShowDialog();

                    #endregion

                    break;
                case "btnEmployeeUpClock":
                    // serverState is read again from the employee once the session record is
                    // found, and only that later value decides the rule call further down.
                    int serverState = 0;
                    emp_staff_info hand = null;
                    // 员工下钟
                    if (PublicVariables.CurrentLoginEmp == null) {
                        var empModeWindow1 = new EmployeeStatusUpdateWindow();
                        empModeWindow1.staffInfoModel = null;
                        empModeWindow1.isNextbell = true;
                        empModeWindow1.ShowDialog();
                        if (empModeWindow1.DialogResult == false) {
                            return;
                        }
                        hand = empModeWindow1.staffInfoModel;

                        serverState = hand.i_serve_state.Value;
                    } else {
                        hand = PublicVariables.CurrentLoginEmp;
                        // A logged-in employee must have a session key that resolves to a record.
                        // Otherwise a message is shown and nothing is changed.
                        if (string.IsNullOrEmpty(hand.v_prestore_item_key)) {
                            MessageBoxHelper.ShowMessageDialog(Constants.DialogStateErrorTextStringNull, Constants.DialogConfirmMsg);
                            return;
                        }
                        var item2 = BillsManager.Instance.GetPrestoreItemModel(hand.v_prestore_item_key);
                        if (item2 == null) {
                            MessageBoxHelper.ShowWarningDialog("没有找到员工的单据信息,不允许点钟", Constants.DialogConfirmMsg);
                            return;
                        }
                        // The clock checks and the confirmation apply only to staff of type
                        // 普通员工 (i_type 0). Other types skip straight to ending the service with the
                        // session record as it is.
                        if (hand.i_type.GetValueOrDefault() == (int)VeltaVia.Views.FrontDeskViews.ClockRoomManager.ZenrarenEmploeeTypesCatalog.普通员工) {
                            // The employee is reloaded from the store by pk, so the start-time and
                            // rule checks use current data. Every later step then works on this
                            // reloaded copy rather than on the PublicVariables instance.
                            hand = EmployeeManager.Instance.GetEmployeeInfoModel(hand.pk);
                            if (hand == null) {
                                return;
                            }

                            if (hand.t_alone_time == null) {
                                MessageBoxHelper.ShowMessageDialog("员工还没有上钟,请先进行上钟再进行点钟操作！", Constants.DialogConfirmMsg);
                                return;
                            }

                            // The confirmation text depends on the software version: the Hour
                            // version uses the per-hour message and every other version uses the
                            // default message.
                            var msgSmartWatch = Constants.SMS_SMARTWATCH_MSG_TC;
                            if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.Hour) {
                                msgSmartWatch = Constants.SMS_SMARTWATCH_MSG_PHOUR;
                            }

                            // If the user declines the confirmation, the handler stops without
                            // ending the service.
                            if (MessageBoxHelper.ShowConfirmDialog(msgSmartWatch, Constants.DialogConfirmMsg)) {

                                #region - 钟房数超过最大钟房数 提高下钟权限 -

                                // 判断员工是否违反下钟规则
                                var msgStaffClock = string.Empty;

                                // When JudgeEmpWhetherTheClock returns false, it fills
                                // msgStaffClock with the reason. The employee can then proceed
                                // only if i_clock_down_authorization is YES, the user agrees to
                                // ask for authorization, and LockHandWindow does not leave IsFlag
                                // false. Every other path either shows the reason or returns
                                // silently.
                                if (!ItemsComManager.JudgeEmpWhetherTheClock(hand, ref msgStaffClock, false)) {
                                    // 配置文件员工下钟时需要主管下钟授权
                                    var downManagerAuthorization = FrontOfficeParameterSetting.GetDeviceSettingForKey(
                                        FrontOfficeParameterSetting.i_clock_down_authorization);
                                    if (downManagerAuthorization == Constants.YES) {
                                        if (MessageBoxHelper.ShowQuestionDialog(Constants.Authorization_Down_Clock, Constants.DialogConfirmMsg)) {
                                            var hLockClockWindow = new LockHandWindow(LockHandWindow.HandType.ClockDownAuthorization);
                                            hLockClockWindow.Owner = PublicVariables.CurrentWindow;
                                            hLockClockWindow.ShowDialog();
                                            if (hLockClockWindow.IsFlag == false) {
                                                // 现在超过钟房个数的限制 不允许强制下钟
                                                MessageBoxHelper.ShowMessageDialog(msgStaffClock, Constants.DialogConfirmMsg);
                                                return;
                                            }
                                            // Authorization is written to the system log only when
                                            // the lock window returns the authorizing supervisor's
                                            // record. A passed check with no record proceeds
                                            // without a log entry.
                                            if (hLockClockWindow.authorization != null) {
                                                //主管下钟授权
                                                var logDetail = "下钟授权主管编号：" + hLockClockWindow.authorization.v_no + "授权主管姓名：" +
                                                                hLockClockWindow.authorization.v_name + "下钟授权操作人：" +
                                                                hand.v_name + "下钟授权成功！";

                                                SystemLogger.InsertLoggerToSystem(Constants.O_Other, logDetail);
                                            }
                                        } else {
                                            return;
                                        }
                                    } else {
                                        // 现在超过钟房个数的限制 不允许强制下钟
                                        MessageBoxHelper.ShowMessageDialog(msgStaffClock, Constants.DialogConfirmMsg);
                                        return;
                                    }
                                }

                                #endregion
                            } else {
                                return;
                            }
                        }
                    }

                    // The session record is fetched again here because the no-login path never
                    // loaded it. With a record, the service is printed, logged, counted and pushed
                    // to the room's screen. Without one, xiaClockEmpServeItem runs for the key and
                    // employee, and both paths then continue to the end-of-service steps below.
                    var currentItem = BillsManager.Instance.GetPrestoreItemModel(hand.v_prestore_item_key);
                    if (currentItem != null) {
                        serverState = hand.i_serve_state.Value;
                        var sys_shop_reg_info = SoftShopManagement.Instance.GetShopInfoModel();
                        // The print payload bundles the session item, the employee, the shop info
                        // and the serve state under fixed keys, and NextBellPrint receives it as
                        // one JSON string.
                        Dictionary<string, object> keyValuePairs = new Dictionary<string, object>();
                        keyValuePairs.Add(Constants.KEY_BillPreStoreItem, currentItem);
                        keyValuePairs.Add(Constants.KEY_EmpInfo, hand);
                        keyValuePairs.Add(Constants.KEY_ShopInfo, sys_shop_reg_info);
                        keyValuePairs.Add(Constants.KEY_ServeState, hand.i_serve_state.Value);
                        PrintManager.NextBellPrint(JsonHelper.ToJson(keyValuePairs));

                        // 记录操作员工和上钟员工绑定项目信息
                        var content = "操作员编号：" + PublicVariables.CurrentUser.v_name +
                                      "选择员工" + hand.v_name +
                                      "进行点钟操作！" + currentItem.v_item_name + "，房间编号：" +
                                      currentItem.v_room_no + "，小票号码：" + currentItem.v_bills_no;
                        SystemLogger.InsertLoggerToSystem(Constants.O_Other, content);
                        // 员工工作量确认
                        EmpMcbManager.AddEmpServeItem(hand, currentItem,
                            (int)EmpServeItemClock.TechClockForConsume);

                        // 判断是否是加钟客户按摩泡脚项目需要执行温泡脚规则
                        if (serverState == (int)EmpServeState.hsServing) {
                            // This runs only when the employee's serve state equals
                            // EmpServeState.hsServing (2), and it is given the item's pk and the
                            // employee's pk.
                            VeltaVia.Modules.ClockRowRulesManager.ClockRowRulesManagment.OverSpecifyClock(
                                currentItem.i_item_pk.Value, hand.pk);
                        }

                        var amountAccumulation = WorkParamenterSetting.GetSystemParameterSettingForKey(
                            WorkParamenterSetting.i_add_Clock_Amount_no_accumulate);

                        // A start time is filled in unless the i_add_Clock_Amount_no_accumulate
                        // setting is YES and the item carries ADD_CLOCK_FLAG. For example, an
                        // add-clock item under that setting keeps a null start time, and an
                        // existing t_alone_time is never overwritten.
                        if (amountAccumulation != Constants.YES || currentItem.i_add_clock_flag.GetValueOrDefault() != Constants.ADD_CLOCK_FLAG) {
                            if (hand.t_alone_time == null) {
                                // The current time becomes the start and is written with
                                // EditWorkInfo(false) before the EditWorkInfo(true) call below, so
                                // on this path the end is always recorded after a start exists.
                                hand.t_alone_time = DateTime.Now;
                                SchedulingWorkManager.EditWorkInfo(hand, StaffClockType.Clock, false);
                            }
                        }
                        var roomInfo = RoomInfoManager.Instance.getCzzlLbModelByNo(currentItem.v_room_no);
                        if (roomInfo != null) {
                            BellMessageManager.Instance.SendMainScreenInfo(roomInfo.pk);
                        }
                    } else {
                        EmpMcbManager.xiaClockEmpServeItem(hand.v_prestore_item_key, hand.pk);
                    }

                    // 员工下钟
                    SchedulingWorkManager.EditWorkInfo(hand, StaffClockType.Clock, true);

                    // 重置员工
                    var empTemp1 = hand;
                    // resetEmpInfo takes the employee by ref and may swap the object. The log
                    // entry and the dispatch update therefore use empTemp1, not hand.
                    EmpMcbManager.resetEmpInfo(ref empTemp1);
                    // 记录日志信息
                    EmpMcbManager.EmpSystemLoggerMessage(empTemp1, null, Constants.NEXTBELL_SUCCESS);
                    DispatchSequenceManager.upDataEmpInfo(empTemp1);

                    // 退出主窗体显示
                    PublicVariables.CurrentLoginEmp = null;

                    // 查询实体对象
                    var dataEmp1 = EmployeeManager.Instance.GetEmployeeInfoModel(empTemp1.pk);
                    // The employee is reloaded after the reset. If it still has a session key
                    // whose record has a room number, that room's main screen is refreshed; a
                    // record with no room or a missing employee skips the refresh.
                    if (dataEmp1 != null && !string.IsNullOrEmpty(dataEmp1.v_prestore_item_key)) {
                        var billPrestoreItem1 = BillsManager.Instance.GetPrestoreItemModel(dataEmp1.v_prestore_item_key);
                        if (billPrestoreItem1 != null) {
                            if (!string.IsNullOrEmpty(billPrestoreItem1.v_room_no)) {
                                var roomInfo1 = RoomInfoManager.Instance.getCzzlLbModelByNo(billPrestoreItem1.v_room_no);
                                if (roomInfo1 != null) {
                                    BellMessageManager.Instance.SendMainScreenInfo(roomInfo1.pk);
                                }
                            }
                        }
                    }
                    // When i_lower_bell_lock_screen equals YES, the screen locks as soon as the
                    // service has been closed out.
                    var lowerBellLockingScreen = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_lower_bell_lock_screen);
                    if (lowerBellLockingScreen == Constants.YES) {
                        var lockscreenWindow = new LockScreenWindow();
                        lockscreenWindow.Owner = PublicVariables.CurrentWindow;
                        lockscreenWindow.ShowDialog();
                        #region - 判断是否锁定计划任务 -

                        var lockFlag1 = FrontOfficeParameterSetting.GetDeviceSettingForKey(
                            FrontOfficeParameterSetting.i_uclock_order);
                        // CurrentLoginEmp was cleared above, so this check passes only if an
                        // employee is logged in again by the time the lock window closes. It then
                        // applies the same v_sp_no-before-room rule as the lock-screen button.
                        if (!PublicVariables.CurrentLoginMinister && PublicVariables.CurrentLoginEmp != null &&
                            !string.IsNullOrEmpty(PublicVariables.CurrentLoginEmp.v_prestore_item_key) &&
                            PublicVariables.CurrentLoginEmp.t_alone_time != null && lockFlag1 == Constants.YES) {
                            var billPrestoreItem =
                                BillsManager.Instance.GetPrestoreItemModel(
                                    PublicVariables.CurrentLoginEmp.v_prestore_item_key);
                            if (billPrestoreItem != null) {
                                if (!string.IsNullOrEmpty(billPrestoreItem.v_sp_no)) {
                                    //用鞋底操作 锁钟 用编号
                                    var handInfo = HandManager.Instance.GetHandInfoModelToNo(
                                        billPrestoreItem.v_sp_no);
                                    if (handInfo != null) {
                                        OperateShowManager.HandConsumptionBooked(handInfo, null, false);
                                    }
                                } else if (!string.IsNullOrEmpty(billPrestoreItem.v_room_no)) {
                                    //沙发操作 锁钟 用编号
                                    var roomInfo1 = RoomInfoManager.Instance.getCzzlLbModelByNo(
                                        billPrestoreItem.v_room_no);
                                    if (roomInfo1 != null) {
                                        OperateShowManager.HandConsumptionBooked(null, roomInfo1, false);
                                    }
                                }
                            }
                        }

                        #endregion
                    }

                    break;

                // Every name not matched above is forwarded to the host, which decides what the
                // button does.
                default:
                    if (footTechHelpDalegate != null) {
                        footTechHelpDalegate(name);
                    }
                    break;
            }
        }

        private void UserControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

        private void FootTechHelpClose(object sender, RoutedEventArgs e) {
        }
        #endregion

        #region - Nested Types -

        /// <summary>
        /// The handler passes the clicked button's Name, so the host must compare against the same
        /// names as the XAML, such as btnExit.
        /// </summary>
        public delegate void FootTechHelpDalegate(String toolBtnName);

        #endregion
    }

    /// <summary>
    /// 钟单状态（EmpMcbManager.AddEmpServeItem 的 status：2 为下钟，与 BathHallAloneWindow 下钟时同一取值）
    /// </summary>
    public enum EmpServeItemClock
    {
        /// <summary>
        /// The handler casts this to int and passes it to EmpMcbManager.AddEmpServeItem for the
        /// item being closed.
        /// </summary>
        TechClockForConsume = 2
    }

    /// <summary>
    /// 员工服务状态（emp_staff_info.i_serve_state：2 为点钟，下钟时按此结束点钟规则，同 BathHallAloneWindow）
    /// </summary>
    public enum EmpServeState
    {
        /// <summary>
        /// This is compared with the employee's i_serve_state after printing, and it gates the
        /// OverSpecifyClock rule call.
        /// </summary>
        hsServing = 2
    }
}
