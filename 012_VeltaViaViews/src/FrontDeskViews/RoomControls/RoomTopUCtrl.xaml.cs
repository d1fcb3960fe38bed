/*
 * Drives the top menu bar of the room view. MenuItem_Click handles every menu click and switches
 * on the clicked item's Name. Most cases check an authority key through AuthorityChecker and then
 * open a window owned by PublicVariables.CurrentWindow; others pass the name to roomTopBarDalegate
 * so the hosting view can act. UserControl_Loaded sets menu item visibility once, from system
 * parameters, the current software version and whether App.m_GuestRoomManagerWinodw is set. The
 * public LoadLamp method sets the lamp items and the device menu again for a given room, reading
 * the same parameter stores.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using ElmeVia.Modules.ParameterSetting;
using System.Windows.Threading;
using VeltaVia.Modules.StaticVariables;
using GarviTro;
using VeltaVia.Modules.LogManager;
using VeltaVia.Views.FrontDeskViews.GuestRoomWindow;
using VeltaVia.Views.FrontDeskViews.ClockRoomManager;
using VeltaVia.Views.FrontDeskViews.StorageService;
using VeltaVia.Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry;
using VeltaVia.Views.BackgroundViews.ReportsCenter.CashierAndShift;
using VeltaVia.Views.FrontDeskViews.DocumentsQuery;
using VeltaVia.Views.BackgroundViews.ReportsCenter.GuestRoomRecord;
using VeltaVia.Views.BackgroundViews.MemberManagement.StatusManager;
using VeltaVia.Views.BackgroundViews.MemberManagement.Reports;
using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;
using VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance;
using VeltaVia.Views.FrontDeskViews.MemberPage;
using VeltaVia.Views.FrontDeskViews.MeteringConsumption;
using VeltaVia.Views.BackgroundViews.PointManagement.PointUpdate;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeInfo;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.CommissionStatisticsForms;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeAttendance;
using VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms;
using VeltaVia.Views.BackgroundViews.SystemManagement.Operator;
using VeltaVia.Views.FunctionViews;
using VeltaVia.Views.FrontDeskViews.AlarmStatusInquire;
using VeltaVia.Views.FrontDeskViews.EmployeeWindow;
using VeltaVia.Views.FrontDeskViews.HandOperation;
using VeltaVia.Views.FrontDeskViews.HandOverWork;
using VeltaVia.Views.BackgroundViews.FrontManagement.PassageGate;
using VeltaVia.Views.FrontDeskViews.LadderPlayer;
using VeltaVia.Views.BackgroundViews.ReportsCenter.LadderPlayerRecord;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Views.FrontDeskViews.OrderBills;
using VeltaVia.Views.BackgroundViews.ReportsCenter.SalesFlowStatement;
using NPOI.OpenXmlFormats.Vml;
using System.Windows.Media.Animation;
using static QuaviNex.Core.DataServerHelper;

namespace VeltaVia.Views.FrontDeskViews.RoomControls
{
    /// <summary>
    /// RoomTopUCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class RoomTopUCtrl : UserControl
    {

        /// <summary>
        /// 房台顶部折叠按钮事件
        /// </summary>
        /// <param name="topBtnName"></param>
        public delegate void RoomTopBarDalegate(string topBtnName);

        /// <summary>
        /// 房台顶部折叠按钮事件
        /// </summary>
        public RoomTopBarDalegate roomTopBarDalegate;

        /// <summary>
        /// 构造
        /// </summary>
        public RoomTopUCtrl()
        {
            // The field starts cleared and stays so until the host assigns a handler; every
            // forwarding branch checks it for null, so a forwarded click does nothing until then.
            roomTopBarDalegate = null;
            InitializeComponent();
        }

        /// <summary>
        /// 顶部菜单处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Only MenuItem senders are handled. The item's x:Name from the XAML is the dispatch
            // key, so renaming an item in the markup changes which case runs, and an unmatched
            // name falls through to the default forwarding branch.
            MenuItem mi = sender as MenuItem;
            if (mi == null)
                return;
            string itemName = mi.Name;
            bool yesOrNo;
            // Shared by the cases that first ask the operator to pick a member. Each such case
            // creates a new search window, shows it modally and reads MemberData after it closes,
            // going on only when a member came back.
            SeekMemberWindow seek = null;
            switch (itemName)
            {
                /*****************住客预约*************************************/
                case "ServeBook": if (!Modules.Authority.AuthorityChecker.CheckAuthority("ServeBook")) return; if (roomTopBarDalegate != null) { roomTopBarDalegate(itemName); }; break;
                // After the authority check, booking management and the imprest case below are not
                // opened here; the item name is handed to the host through the delegate, the same
                // way as for booking itself.
                case "ServeBookManage": if (!Modules.Authority.AuthorityChecker.CheckAuthority("ServeBookManage")) return; if (roomTopBarDalegate != null) { roomTopBarDalegate(itemName); }; break;
                // Opened with Show instead of ShowDialog, so the report window stays open without
                // blocking, and this handler returns at once.
                case "ServeBookStatisticsReport": ServeBookStatisticsReportWindow bookStatisticsReportWindow = new ServeBookStatisticsReportWindow(); bookStatisticsReportWindow.Owner = PublicVariables.CurrentWindow; bookStatisticsReportWindow.Show(); break;
                // A failed authority check returns from the whole handler, not just from the case;
                // every case that calls CheckAuthority follows the same pattern.
                case "ServeDeposit": if (!Modules.Authority.AuthorityChecker.CheckAuthority("ServeDeposit")) return; var t = new StorageServiceWindow(); t.Owner = PublicVariables.CurrentWindow; t.ShowDialog(); break;
                case "ServeImprestManage": if (!Modules.Authority.AuthorityChecker.CheckAuthority("ServeImprestManage")) return; if (roomTopBarDalegate != null) { roomTopBarDalegate(itemName); }; break;
                case "ServeShiftReconciliation": if (!Modules.Authority.AuthorityChecker.CheckAuthority("ServeShiftReconciliation")) return; HandOverWorkWindow handOverView = new HandOverWorkWindow(); handOverView.Owner = PublicVariables.CurrentWindow; handOverView.ShowDialog(); break;
                case "ServeFrontDeskCheck": break;
                // Sends a card to an existing member. The search window runs with m_IsHairpin set,
                // and a returned member's i_card_status is cast to the nullable MemberCardStatus
                // enum. Only MemberCardStatusHaveCard opens MemberAddWindow in SendCard mode, with
                // the member's v_no and v_card_no. Any other status, including null, shows an
                // error and returns. This dialog is owned by CurrentShowWindow rather than
                // CurrentWindow.
                case "MemTuckComb": if (!Modules.Authority.AuthorityChecker.CheckAuthority("MemTuckComb")) return; seek = new SeekMemberWindow(); seek.Owner = PublicVariables.CurrentWindow; seek.m_IsHairpin = true; seek.ShowDialog(); if (seek.MemberData != null) { GarviTro.BLL.MemberManagement.MemberProfileManager.MemberCardStatus? status = (GarviTro.BLL.MemberManagement.MemberProfileManager.MemberCardStatus?)seek.MemberData.i_card_status; if (status == GarviTro.BLL.MemberManagement.MemberProfileManager.MemberCardStatus.MemberCardStatusHaveCard) { MemberAddWindow addwindow = new MemberAddWindow(seek.MemberData.v_no, EMemberOperate.SendCard, seek.MemberData.v_card_no); addwindow.Owner = PublicVariables.CurrentShowWindow; addwindow.ShowDialog(); } else { MessageBoxHelper.ShowException("该会员账号不是空白会员账号！", "错误提示！"); return; } } break;
                // MemberAddWindow is created here with an empty string, while the card-sending
                // case above passes a member number, an operation mode and a card number.
                case "MemAddComb": if (!Modules.Authority.AuthorityChecker.CheckAuthority("MemAddComb")) return; MemberAddWindow memberwindow = new MemberAddWindow(""); memberwindow.Owner = PublicVariables.CurrentWindow; memberwindow.ShowDialog(); break;
                /************************临时计时开房***********************/
                case "MitemTimeRoomManager": if (!Modules.Authority.AuthorityChecker.CheckAuthority("ServeImprestManage")) return; TimeManageWindow timeManage = new TimeManageWindow(); timeManage.Owner = PublicVariables.CurrentWindow; timeManage.ShowDialog(); break;
                /************************会员刷卡***********************/
                case "MemRushRed": if (!Modules.Authority.AuthorityChecker.CheckAuthority("MemRushRed")) return; seek = new SeekMemberWindow(); seek.Owner = PublicVariables.CurrentWindow; seek.ShowDialog(); if (seek.MemberData != null) { MemberRushRedWindow mrw = new MemberRushRedWindow(); mrw.Owner = PublicVariables.CurrentWindow; mrw.m_currentMemberModel = seek.MemberData; mrw.ShowDialog(); } break;
                // The member-management setting i_enable_chong_zhi_zeng_song selects the recharge
                // window: exactly "1" opens MemberChargeNewWindow, and any other value, null
                // included, opens MemberChargeWindow.
                case "MemRecharge": if (!Modules.Authority.AuthorityChecker.CheckAuthority("MemRecharge")) return; var serviceTyperCharge = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_chong_zhi_zeng_song); if (serviceTyperCharge == "1") { MemberChargeNewWindow chargeNewWindow = new MemberChargeNewWindow() { Owner = PublicVariables.CurrentWindow }; chargeNewWindow.ShowDialog(); } else { MemberChargeWindow charge = new MemberChargeWindow(); charge.Owner = PublicVariables.CurrentWindow; charge.ShowDialog(); } break;
                case "MemRechargeTimes": if (!Modules.Authority.AuthorityChecker.CheckAuthority("MemRechargeTimes")) return; RechargeTimeWindow rechargeTime = new RechargeTimeWindow(); rechargeTime.Owner = PublicVariables.CurrentWindow; rechargeTime.ShowDialog(); break; //充值钟

                case "MemRechargeSererTimes": if (!Modules.Authority.AuthorityChecker.CheckAuthority("MemRechargeSererTimes")) return; MemRechargePackageWindow window = new MemRechargePackageWindow(); window.Owner = PublicVariables.CurrentWindow; window.ShowDialog(); break;
                case "MemRechargePageTimes": if (!Modules.Authority.AuthorityChecker.CheckAuthority("MemRechargeSererTimes")) return; MemPackageTimeWindow memPackageWindow = new MemPackageTimeWindow(); memPackageWindow.Owner = PublicVariables.CurrentWindow; memPackageWindow.ShowDialog(); break;
                case "MemRechargePageItemTimes": if (!Modules.Authority.AuthorityChecker.CheckAuthority("MemRechargePageItemTimes")) return; ServiceTypeTimesWindow serviceTypeCharge = new ServiceTypeTimesWindow(); serviceTypeCharge.Owner = PublicVariables.CurrentWindow; serviceTypeCharge.ShowDialog(); break;
                case "MemReverseChargingTimes": if (!Modules.Authority.AuthorityChecker.CheckAuthority("MemReverseChargingTimes")) return; MemberSubtractTimeWindow memSubtractTime = new MemberSubtractTimeWindow(); memSubtractTime.Owner = PublicVariables.CurrentWindow; memSubtractTime.ShowDialog(); break;
                // As in most cases, each click creates a new window instance and shows it modally,
                // so this handler does not return until that window closes.
                case "MemTimesConsumption": if (!Modules.Authority.AuthorityChecker.CheckAuthority("MemTimesConsumption")) return; MeteringConsumptionWindow consumptionNumWin = new MeteringConsumptionWindow(); consumptionNumWin.Owner = PublicVariables.CurrentWindow; consumptionNumWin.ShowDialog(); break; //计次消费

                /*************************会员转卡***********************/
                case "MemReturnCard": if (!Modules.Authority.AuthorityChecker.CheckAuthority("MemReturnCard")) return; seek = new SeekMemberWindow(); seek.Owner = PublicVariables.CurrentWindow; seek.ShowDialog(); if (seek.MemberData != null) { MemberCancelCardWindow mr = new MemberCancelCardWindow(); mr.Owner = PublicVariables.CurrentWindow; mr.m_currentMemberModel = seek.MemberData; mr.ShowDialog(); } break;
                case "MemberCardTransfer": if (!Modules.Authority.AuthorityChecker.CheckAuthority("MemberCardTransfer")) return; MemberCardTransferWindow memberTransferCart = new MemberCardTransferWindow(); memberTransferCart.Owner = PublicVariables.CurrentWindow; memberTransferCart.ShowDialog(); break;
                case "MemDebtRecharge": break;
                /***************************积分***********************/
                case "MemIntegralManage": if (!Modules.Authority.AuthorityChecker.CheckAuthority("MemIntegralManage")) return; PointIncreaseOrDecreaseForm window6 = new PointIncreaseOrDecreaseForm(); window6.Owner = PublicVariables.CurrentWindow; window6.ShowDialog(); break;
                /************************会员 查询***********************/
                case "MemInquireInfo": if (!Modules.Authority.AuthorityChecker.CheckAuthority("MemInquireInfo")) return; MemberInfoWindow member = new MemberInfoWindow(); member.Owner = PublicVariables.CurrentWindow; member.ShowDialog(); break;
                // These query cases follow the common pattern: an authority check on the item
                // name, a new window owned by CurrentWindow, then a modal ShowDialog.
                case "MemConsumptionInfo": if (!Modules.Authority.AuthorityChecker.CheckAuthority("MemConsumptionInfo")) return; ConsumptionHistoryWindow consum = new ConsumptionHistoryWindow(); consum.Owner = PublicVariables.CurrentWindow; consum.ShowDialog(); break;
                case "MemBalanceInfo": break;
                case "MemRechargeInfo": if (!Modules.Authority.AuthorityChecker.CheckAuthority("MemRechargeInfo")) return; MemberChargeReports report = new MemberChargeReports(); report.Owner = PublicVariables.CurrentWindow; report.ShowDialog(); break;
                /************************会员 其它***********************/
                case "MemberCardEditPwd": if (!Modules.Authority.AuthorityChecker.CheckAuthority("MemberCardEditPwd")) return; MembenEditPwd pwd = new MembenEditPwd(); pwd.Owner = PublicVariables.CurrentWindow; pwd.ShowDialog(); break;
                case "MemberSignIn": if (!Modules.Authority.AuthorityChecker.CheckAuthority("MemberSignIn")) return; MemberSignInWindow signIn = new MemberSignInWindow(); signIn.Owner = PublicVariables.CurrentWindow; signIn.ShowDialog(); break;
                /************************报表 查询***********************/
                case "InquireBusinessDocuments": if (!Modules.Authority.AuthorityChecker.CheckAuthority("InquireBusinessDocuments")) return; BusinessDocumentsWindow bdwind = new BusinessDocumentsWindow(); bdwind.Owner = PublicVariables.CurrentWindow; bdwind.ShowDialog(); break;
                case "InquireSynthesizeRevenue": if (!Modules.Authority.AuthorityChecker.CheckAuthority("InquireSynthesizeRevenue")) return; OpenStatisticsDetailReport os = new OpenStatisticsDetailReport(); os.Owner = PublicVariables.CurrentWindow; os.ShowDialog(); break;
                case "InquireCashierSituation": if (!Modules.Authority.AuthorityChecker.CheckAuthority("InquireCashierSituation")) return; CashierSummaryWindow cs = new CashierSummaryWindow(); cs.Owner = PublicVariables.CurrentWindow; cs.ShowDialog(); break;
                // Unlike the one-line cases, this one writes a system log entry with the
                // operator's v_name and v_no before the window opens, so the entry exists even if
                // the dialog is closed without doing anything.
                case "BtnReceptionBillsSearch":
                    if (!Modules.Authority.AuthorityChecker.CheckAuthority("BtnReceptionBillsSearch"))
                        return;
                    string logMsgBills = string.Format("{0}于{1}操作前台单据查询窗口", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem("BtnReceptionBillsSearch", logMsgBills, 0);
                    ReceptionBillsSearch bill = new ReceptionBillsSearch("前台单据查询");
                    bill.Owner = PublicVariables.CurrentWindow;
                    // Both properties are set before ShowDialog because ShowDialog blocks until
                    // the window closes; anything assigned after it would only touch a closed
                    // window.
                    bill.tCgzFlag = false;
                    bill.WindowTitle = bill.Title = "前台单据查询";
                    bill.ShowDialog();
                    break;
                case "ChargeConsumption": if (!Modules.Authority.AuthorityChecker.CheckAuthority("ChargeConsumption")) return; MemFillingTimesWindow fill = new MemFillingTimesWindow(); fill.Owner = PublicVariables.CurrentWindow; fill.ShowDialog(); break;
                /************************报表 会员***********************/
                case "InquireRefundItem": break;
                case "RechargeChargeManage": if (!Modules.Authority.AuthorityChecker.CheckAuthority("RechargeChargeManage")) return; MemberActionRevocationReports re = new MemberActionRevocationReports(); re.Owner = PublicVariables.CurrentWindow; re.ShowDialog(); break;
                /************************报表 房态***********************/
                case "OrderMonitors": if (!Modules.Authority.AuthorityChecker.CheckAuthority("OrderMonitors")) return; OrderStatueMonitor orderMonitor = new OrderStatueMonitor(); orderMonitor.Owner = PublicVariables.CurrentWindow; orderMonitor.ShowDialog(); break;
                case "HistoricalOccupancy": if (!Modules.Authority.AuthorityChecker.CheckAuthority("HistoricalOccupancy")) return; GuestRoomLiveInRecordWindow liveInRecord = new GuestRoomLiveInRecordWindow(); liveInRecord.Owner = PublicVariables.CurrentWindow; liveInRecord.ShowDialog(); break;
                /************************报表 员工***********************/
                case "EmployeeInquire": if (!Modules.Authority.AuthorityChecker.CheckAuthority("EmployeeInquire")) return; EmployeeInfos employeeInfo = new EmployeeInfos(); employeeInfo.Owner = PublicVariables.CurrentWindow; employeeInfo.ShowDialog(); break;
                case "EmployeeCommissionInquire": if (!Modules.Authority.AuthorityChecker.CheckAuthority("EmployeeCommissionInquire")) return; EmpComDetailWindow empComDetail = new EmpComDetailWindow(); empComDetail.Owner = PublicVariables.CurrentWindow; empComDetail.ShowDialog(); break;
                /************************其他***********************/
                case "btnEmpAttendance": if (!Modules.Authority.AuthorityChecker.CheckAuthority("btnEmpAttendance")) return; EmpAttendanceManage empAttendanceManage = new EmpAttendanceManage(); empAttendanceManage.Owner = PublicVariables.CurrentWindow; empAttendanceManage.ShowDialog(); break;
                case "btnEmpPosition": if (!Modules.Authority.AuthorityChecker.CheckAuthority("btnEmpPosition")) return; MarkAdjustmentWindow markAdjusthment = new MarkAdjustmentWindow(); markAdjusthment.Owner = PublicVariables.CurrentWindow; markAdjusthment.ShowDialog(); break;
                case "btnStaffWorkDetail": if (!Modules.Authority.AuthorityChecker.CheckAuthority("btnStaffWorkDetail")) return; EmpWorkServeWindow empWorkServe = new EmpWorkServeWindow(); empWorkServe.Owner = PublicVariables.CurrentWindow; empWorkServe.ShowDialog(); break;
                case "btnClockUpControl": if (!Modules.Authority.AuthorityChecker.CheckAuthority("btnClockUpControl")) return; ClockUpControlWindow clockUpControl = new ClockUpControlWindow(); clockUpControl.Owner = PublicVariables.CurrentWindow; clockUpControl.ShowDialog(); break;
                // The dialog receives the signed-in account object from
                // PublicVariables.CurrentUser through m_AccountModel before it is shown.
                case "SysChangePassword": if (!Modules.Authority.AuthorityChecker.CheckAuthority("SysChangePassword")) return; OperatorPwdReset editOperatorWindow = new OperatorPwdReset(); editOperatorWindow.m_AccountModel = PublicVariables.CurrentUser; editOperatorWindow.ShowDialog(); break;
                /************************系统***********************/
                case "SysFeedback": FeedbackView feedbackView = new FeedbackView(); if (PublicVariables.CurrentWindow != null) feedbackView.Owner = PublicVariables.CurrentWindow; feedbackView.ShowDialog(); break;
                case "SysLogout":
                    // This case checks authority under a literal key that differs from the item
                    // name, while most other cases pass the item name itself.
                    if (!Modules.Authority.AuthorityChecker.CheckAuthority("退出登录"))
                        return;
                    yesOrNo = MessageBoxHelper.DialogBox(PublicVariables.SoftClientName + "软件提醒" + "\r\n" + "你确定要退出登录吗？", "疑问提醒");//退出提示
                    if (yesOrNo)
                    {
                        // Logging out works by starting a fresh copy of the client and then ending
                        // this process. The executable path is SoftClientName plus ".exe" in the
                        // application base directory; for example, a SoftClientName of "Client"
                        // starts BaseDirectory\Client.exe.
                        string exeFileName = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, PublicVariables.SoftClientName + ".exe");
                        System.Diagnostics.Process.Start(exeFileName);
                        // The log entry must be written before Environment.Exit(0), because Exit
                        // ends the process and nothing after it runs.
                        string logMessage2 = string.Format("{0}于{1}操作退出登录", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem("退出登录", logMessage2, 0);
                        Environment.Exit(0);
                    }
                    break;
                case "SysQuit":
                    if (!Modules.Authority.AuthorityChecker.CheckAuthority("SysQuit"))
                        return;
                    // Quitting differs from logging out: no new process is started, the server is
                    // asked to log this station out, and then the process exits.
                    yesOrNo = MessageBoxHelper.DialogBox(PublicVariables.SoftClientName + "软件提醒" + "\r\n" + "你确定要退出系统吗？", "疑问提醒");
                    if (yesOrNo)
                    {
                        try
                        {
                            // BeginLogoutServer is the asynchronous Begin form, called with no
                            // callback and no state, so quitting does not wait for the server. Any
                            // exception it throws is swallowed, so a failed logout call does not
                            // stop the log entry and the exit below.
                            IServer.BeginLogoutServer(PublicVariables.CurrentClientStation, null, null);
                        }
                        catch { }
                        string logMessage2 = string.Format("{0}于{1}操作退出系统", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem("SysQuit", logMessage2, 0);
                        Environment.Exit(0);
                    }
                    break;
                case "AlarmStatusInquire":
                    if (!Modules.Authority.AuthorityChecker.CheckAuthority("AlarmStatusInquire"))
                        return;
                    // The alarm query is gated by the clock setting
                    // i_start_clock_treasure_function. Only the exact value "1" opens the window;
                    // null, empty or any other value shows an error and returns. The log entry is
                    // written after the window is created but before it is shown.
                    string i_start_clock_treasure_function = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_start_clock_treasure_function);
                    if (!string.IsNullOrEmpty(i_start_clock_treasure_function) && i_start_clock_treasure_function == "1")
                    {
                        AlarmStatusInquireWindow alarmStatusInquireWindow = new AlarmStatusInquireWindow();
                        alarmStatusInquireWindow.Owner = PublicVariables.CurrentWindow;
                        string logMessage3 = string.Format("{0}于{1}操作告警状态", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem("AlarmStatusInquire", logMessage3, 0);
                        alarmStatusInquireWindow.ShowDialog();
                    }
                    else
                    {
                        MessageBoxHelper.ShowException("请您先登录到计时宝再授权！", "错误提示！");
                        return;
                    }
                    break;
                case "SendMessage":
                    if (!Modules.Authority.AuthorityChecker.CheckAuthority("SendMessage"))
                        return;
                    // Uses the same setting and the same exact-"1" rule as the alarm case. The
                    // setting is read again on this click rather than reused from another case.
                    string i_start_clock_treasure_functionMessage = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_start_clock_treasure_function);
                    if (!string.IsNullOrEmpty(i_start_clock_treasure_functionMessage) && i_start_clock_treasure_functionMessage == "1")
                    {
                        SendMessageWindow sendMessageWindow = new SendMessageWindow();
                        sendMessageWindow.Owner = PublicVariables.CurrentWindow;
                        string logMessage5 = string.Format("{0}于{1}操作发送短信", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem("SendMessage", logMessage5, 0);
                        sendMessageWindow.ShowDialog();
                    }
                    else
                    {
                        MessageBoxHelper.ShowException("请您先登录到计时宝再授权！", "错误提示！");
                        return;
                    }

                    break;
                // Opens the employee dispatch window and logs the action. UserControl_Loaded shows
                // this item when i_waitfor_clock is "1" and hides it whenever
                // App.m_GuestRoomManagerWinodw is set.
                case "btnEmpDispatchSequence":
                    if (!Modules.Authority.AuthorityChecker.CheckAuthority("btnEmpDispatchSequence"))
                        return;
                    EmpDispatchSequenceWindow empDispatchSequenceWindow = new EmpDispatchSequenceWindow();
                    empDispatchSequenceWindow.Owner = PublicVariables.CurrentWindow;

                    string logMsg2221 = string.Format("{0}于{1}操作员工排钟窗口", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem("btnEmpDispatchSequence", logMsg2221, 0);
                    empDispatchSequenceWindow.ShowDialog();
                    break;
                // UserControl_Loaded shows this item only when the passage gate setting is "1";
                // the case itself does not read that setting again before opening the window.
                case "TemporaryOpen":
                    if (!Modules.Authority.AuthorityChecker.CheckAuthority("TemporaryOpen"))
                        return;
                    TemporaryOpenDoorWindow temporaryOpenDoor = new TemporaryOpenDoorWindow();
                    temporaryOpenDoor.Owner = PublicVariables.CurrentWindow;
                    temporaryOpenDoor.ShowDialog();
                    break;

                // Both ladder queries log before creating their windows. UserControl_Loaded makes
                // both items visible only for the LadderPlayerVer software version.
                case "btnLadderPlayerQuery":
                    if (!Modules.Authority.AuthorityChecker.CheckAuthority("btnLadderPlayerQuery"))
                        return;
                    string logMessage = string.Format("{0}于{1}操作梯位统计查询窗口", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem("btnLadderPlayerQuery", logMessage, 0);
                    LadderPlayerStatisticsQueryWindow ladderPlayerStatisticsQuery = new LadderPlayerStatisticsQueryWindow();
                    ladderPlayerStatisticsQuery.Owner = PublicVariables.CurrentWindow;
                    ladderPlayerStatisticsQuery.ShowDialog();
                    break;
                case "btnLadderPlayerTimeQuery":
                    if (!Modules.Authority.AuthorityChecker.CheckAuthority("btnLadderPlayerTimeQuery"))
                        return;
                    string logMessage1 = string.Format("{0}于{1}操作梯位计费报表明细查询窗口", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem("btnLadderPlayerTimeQuery", logMessage1, 0);
                    LadderPlayerDetailWindow ladderPlayerStatistics = new LadderPlayerDetailWindow();
                    ladderPlayerStatistics.Owner = PublicVariables.CurrentWindow;
                    ladderPlayerStatistics.ShowDialog();
                    break;

                // Any item name not listed above is forwarded to the host through
                // roomTopBarDalegate, with no authority check in this handler. With no delegate
                // assigned, the click is ignored.
                default:
                    if (roomTopBarDalegate != null)
                    { roomTopBarDalegate(itemName); };
                    break;
            }
        }

        /// <summary>
        /// Runs when the control loads and sets item visibility in three passes whose order
        /// matters. Parameter-driven items come first, then the software version, then the guest
        /// room manager override, and each later pass wins over an earlier one. For example, with
        /// the passage gate setting "1" under ClockTelegraphVersion, TemporaryOpen stays visible
        /// but SeparatorTemporaryOpen is collapsed again by the version switch.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

            // Only the value "1" changes anything here; any other value leaves the item as the
            // XAML declares it.
            var key = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_waitfor_clock);
            if (key == "1")
            {
                btnEmpDispatchSequence.Visibility = Visibility.Visible;
            }

            // Both the TemporaryOpen item and its separator are shown only when this value equals
            // "1"; null and any other value leave them untouched.
            var i_enable_passage_gate = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_passage_gate);
            if (i_enable_passage_gate != null && i_enable_passage_gate == "1")
            {
                TemporaryOpen.Visibility = Visibility.Visible;
                SeparatorTemporaryOpen.Visibility = Visibility.Visible;
            }

            // Both clock telegraph versions and the ladder player version hide the alarm, message,
            // status-dispose and clock-up items and rename the staff work item. The ladder version
            // also hides the timed room manager and shows the two ladder queries. The single- and
            // multiple-user clock versions hide the repair item, and every other version only
            // shows btnEmpPosition.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.ClockTelegraphVersion:
                case GarviTro.VersionManager.SoftVersionType.WifiClockTelegraphVersion:
                    AlarmStatusInquire.Visibility = Visibility.Collapsed;
                    SendMessage.Visibility = Visibility.Collapsed;
                    SeparatorTemporaryOpen.Visibility = Visibility.Collapsed;
                    btnEmpStatusDispose.Visibility = Visibility.Collapsed;
                    btnClockUpControl.Visibility = Visibility.Collapsed;
                    SeparatorKq.Visibility = Visibility.Collapsed;
                    btnStaffWorkDetail.Header = "员工工时查看";
                    btnEmpPosition.Visibility = Visibility.Collapsed;
                    break;
                case GarviTro.VersionManager.SoftVersionType.LadderPlayerVer:
                    AlarmStatusInquire.Visibility = Visibility.Collapsed;
                    SendMessage.Visibility = Visibility.Collapsed;
                    SeparatorTemporaryOpen.Visibility = Visibility.Collapsed;
                    btnEmpStatusDispose.Visibility = Visibility.Collapsed;
                    btnClockUpControl.Visibility = Visibility.Collapsed;
                    btnStaffWorkDetail.Header = "员工工时查看";
                    MitemTimeRoomManager.Visibility = Visibility.Collapsed;
                    SeparatorKq.Visibility = Visibility.Collapsed;
                    btnLadderPlayerQuery.Visibility = Visibility.Visible;
                    btnLadderPlayerTimeQuery.Visibility = Visibility.Visible;
                    btnEmpPosition.Visibility = Visibility.Collapsed;
                    break;
                case GarviTro.VersionManager.SoftVersionType.ClockTelegraphSingleUserVersion:
                case GarviTro.VersionManager.SoftVersionType.ClockTelegraphMultipleUsersVersion:
                    MenuItemRepair.Visibility = Visibility.Collapsed;
                    btnEmpPosition.Visibility = Visibility.Visible;
                    break;
                default:
                    btnEmpPosition.Visibility = Visibility.Visible;
                    break;
            }

            // Applied last, so it overrides both earlier passes. When a guest room manager window
            // exists, the alarm, message and dispatch items are hidden even if their settings
            // enabled them, and the room manage, occupancy history and booking statistics items
            // are shown.
            if (App.m_GuestRoomManagerWinodw != null)
            {
                AlarmStatusInquire.Visibility = Visibility.Collapsed;
                SendMessage.Visibility = Visibility.Collapsed;
                SeparatorTemporaryOpen.Visibility = Visibility.Collapsed;
                btnEmpDispatchSequence.Visibility = Visibility.Collapsed;
                MenuItenRoomManage.Visibility = Visibility.Visible;
                HistoricalOccupancy.Visibility = Visibility.Visible;
                ServeBookStatisticsReport.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 加载灯控菜单
        /// </summary>
        /// <param name="roomModel"></param>
        public void LoadLamp(base_room_Info roomModel)
        {
            // The lamp items are shown only when all four conditions hold: a room is given, it has
            // a non-empty v_lamp_switch_no, the version is LadderPlayerVer, and the lamp control
            // setting is "1". A null roomModel is accepted and simply hides them.
            bool isEnableLamp = false;
            // Read only inside the LadderPlayerVer branch for a room that has a lamp switch
            // number; otherwise it stays null, and the device menu test at the end then ignores
            // lamp control.
            string i_enable_lamp_control_falg = null;
            if (roomModel != null && !string.IsNullOrEmpty(roomModel.v_lamp_switch_no))
            {
                if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.LadderPlayerVer)
                {

                    // Read through DeviceParamenterSettingManager.Instance, while the passage gate
                    // value further down comes from the static DeviceParamenterSetting accessor.
                    i_enable_lamp_control_falg = DeviceParamenterSettingManager.Instance.GetJccsValueByKey(DeviceParamenterSetting.i_enable_lamp_control);

                    if (i_enable_lamp_control_falg != null && i_enable_lamp_control_falg == "1")
                    {
                        isEnableLamp = true;
                    }
                }
            }

            // Both branches set all three items explicitly, so calling LoadLamp again for another
            // room fully replaces the previous room's lamp menu state.
            if (!isEnableLamp)
            {
                SeparatorLamp.Visibility = Visibility.Collapsed;
                OpenLamp.Visibility = Visibility.Collapsed;
                shutLamp.Visibility = Visibility.Collapsed;
            }
            else
            {
                SeparatorLamp.Visibility = Visibility.Visible;
                OpenLamp.Visibility = Visibility.Visible;
                shutLamp.Visibility = Visibility.Visible;
            }

            var i_enable_passage_gate = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_passage_gate);
            string i_start_clock_treasure_function = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey("i_start_clock_treasure_function");
            // The device menu appears when any one of the passage gate, lamp control or clock
            // function values is "1". For example, a room with a lamp switch number under
            // ClockTelegraphVersion has its lamp items hidden, yet miDevices is still visible if
            // the passage gate setting is "1".
            if (i_enable_passage_gate == "1" || i_enable_lamp_control_falg == "1" || i_start_clock_treasure_function == "1")
            {
                miDevices.Visibility = Visibility.Visible;
            }
            else
            {
                miDevices.Visibility = Visibility.Collapsed;
            }
        }
    }
}
