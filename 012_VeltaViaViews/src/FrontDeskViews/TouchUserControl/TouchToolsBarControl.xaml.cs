/*
 * Handles clicks from the touch-screen toolbar by switching on the clicked button's Name. Some
 * buttons open a modal dialog owned by PublicVariables.CurrentWindow. Others hand the button name
 * back to the host through the delegateTouchToop callback, one opens a popup, and one ends the
 * process. Most branches write a system log entry with the current operator's name and number from
 * PublicVariables.CurrentUser, keyed by a Constants value for the action. Because ShowDialog
 * blocks, a log written before it is recorded even if the dialog is cancelled, while one written
 * after it appears only once the dialog closes.
 */
using GarviTro.BLL.MemberManagement;
namespace VeltaVia.Views.FrontDeskViews.TouchUserControl
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using static QuaviNex.Core.DataServerHelper;
    using static GarviTro.BLL.MemberManagement.MemberProfileManager;
    using ElmeVia.Modules.ParameterSetting;
    using VeltaVia.Modules;
    using VeltaVia.Modules.StaticVariables;
    using VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance;
    using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;
    using VeltaVia.Views.BackgroundViews.MemberManagement.StatusManager;
    using VeltaVia.Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry;
    using VeltaVia.Views.FrontDeskViews.AlarmStatusInquire;
    using VeltaVia.Views.FrontDeskViews.DocumentsQuery;
    using VeltaVia.Views.FrontDeskViews.HandOverWork;
    using VeltaVia.Views.FrontDeskViews.MemberPage;
    using VeltaVia.Views.FrontDeskViews.MeteringConsumption;

    /// <summary>
    /// TouchToolsBarControl.xaml 的交互逻辑
    /// </summary>
    public partial class TouchToolsBarControl : UserControl
    {
        /// <summary>
        /// Callback signature the host implements. It receives the Name of the clicked button, such
        /// as btnReserve or btnConsumption, and the host decides what to do with it.
        /// </summary>
        public delegate void TouchToopDelegate(string btnName);

        /// <summary>
        /// Stays null until the host assigns it. While it is null, the callback buttons
        /// (btnReserve, btnConsumption, btnFastConsumption, btnMembercard, btnCheckReturn and
        /// btnBusinessParameterSetting) neither log nor do anything.
        /// </summary>
        public TouchToopDelegate delegateTouchToop = null;

        public TouchToolsBarControl()
        {
            // Builds the XAML-defined buttons and the PopopMoreAccountMem popup that btn_Click
            // refers to.
            InitializeComponent();
        }

        /// <summary>
        /// Shared Click handler for the toolbar. The switch matches the x:Name given in XAML and
        /// has no default branch, so if a button is renamed there without updating its case here,
        /// its click is silently ignored.
        /// </summary>
        private void btn_Click(object sender, RoutedEventArgs e)
        {
            // Every button wired here is a ZenrarenButtonEx; if that type ever stops deriving from
            // Button, the cast gives null and the click is ignored.
            var button = sender as Button;
            // A sender that is not a Button is ignored, since this branch is empty.
            if (button == null)
            {
                
            }
            else
            {
                var btnName = button.Name;
                switch (btnName)
                {
                    // Hands control back to the host only when a callback is set. It writes the
                    // shift log entry first, so the log exists even if the host's handler throws.
                    case "btnReserve":
                        if (delegateTouchToop != null)
                        {
                            var storyBuilder = new StringBuilder();
                            // The log text is the operator's name followed by their number in
                            // parentheses. Every logging branch below builds the same text and
                            // differs only in the Constants key.
                            storyBuilder.Append("当前操作人 ：").Append(PublicVariables.CurrentUser.v_name).Append(" (编号 :").Append(PublicVariables.CurrentUser.v_no).Append(")");
                            Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.SystemShift, storyBuilder.ToString(), 0);
                       
                            delegateTouchToop(btnName);
                        }
                        break;
                    case "btnAddMember":
                        // Constructed with an empty string. The card-sending path further down
                        // instead passes a member number, an operation and a card number.
                        var windowMemberAdd=new MemberAddWindow("");
                        windowMemberAdd.Owner = PublicVariables.CurrentWindow;
                        var storyBuilder1 = new StringBuilder();
                        storyBuilder1.Append("当前操作人 ：").Append(PublicVariables.CurrentUser.v_name).Append(" (编号 :").Append(PublicVariables.CurrentUser.v_no).Append(")");
                        // Logged before ShowDialog, so the entry is written even if adding the
                        // member is cancelled.
                        Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.AddMember, storyBuilder1.ToString(), 0);
                       
                        windowMemberAdd.ShowDialog();
                        break;
                    case "btnUpdateMemberPwd":
                        var windowMemberPassword =new MembenEditPwd();
                        windowMemberPassword.Owner = PublicVariables.CurrentWindow;
                        var storyBuilder2 = new StringBuilder();
                        storyBuilder2.Append("当前操作人 ：").Append(PublicVariables.CurrentUser.v_name).Append(" (编号 :").Append(PublicVariables.CurrentUser.v_no).Append(")");
                        Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.MemberModifyPwd, storyBuilder2.ToString(), 0);
                       
                        windowMemberPassword.ShowDialog();
                        break;
                    case "btnAddMoney":
                        // Reads the parameter as a string. Only the exact value "1" selects
                        // MemberChargeNewWindow; any other value, including null or empty, falls
                        // back to MemberChargeWindow.
                        var enableTimeChongZhiZengSong = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_chong_zhi_zeng_song);
                        if (enableTimeChongZhiZengSong == "1")
                        {
                            var windowChongZhiZengSong = new MemberChargeNewWindow();
                            windowChongZhiZengSong.Owner = PublicVariables.CurrentWindow;
                            windowChongZhiZengSong.ShowDialog();
                        }
                        else
                        {
                            var windowMemberCharge = new MemberChargeWindow();
                            windowMemberCharge.Owner = PublicVariables.CurrentWindow;
                            windowMemberCharge.ShowDialog();
                        }

                        // Logged only after whichever charge dialog has closed, and it is written
                        // whether or not a charge was actually made.
                        var storyBuilder3 = new StringBuilder();
                        storyBuilder3.Append("当前操作人 ：").Append(PublicVariables.CurrentUser.v_name).Append(" (编号 :").Append(PublicVariables.CurrentUser.v_no).Append(")");
                        Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.MemberCharge, storyBuilder3.ToString(), 0);
                        break;
                    case "btnAddTime":
                        var windowMemRecharge = new RechargeTimeWindow();
                        windowMemRecharge.Owner = PublicVariables.CurrentWindow;
                        var storyBuilder4 = new StringBuilder();
                        storyBuilder4.Append("当前操作人 ：").Append(PublicVariables.CurrentUser.v_name).Append(" (编号 :").Append(PublicVariables.CurrentUser.v_no).Append(")");
                        Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.RechargeMemberTime, storyBuilder4.ToString(), 0);
                        // Here the log is written before the dialog opens, unlike the package
                        // branch below.
                        windowMemRecharge.ShowDialog();
                        break;
                    case "btnAddPackage":
                        var window6 = new MemPackageTimeWindow();
                        window6.Owner = PublicVariables.CurrentWindow;
                        // ShowDialog blocks, so this branch writes its log only after the package
                        // window closes.
                        window6.ShowDialog();
                        var storyBuilder5 = new StringBuilder();
                        storyBuilder5.Append("当前操作人 ：").Append(PublicVariables.CurrentUser.v_name).Append(" (编号 :").Append(PublicVariables.CurrentUser.v_no).Append(")");
                        Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.RechargeMemberTimePacage, storyBuilder5.ToString(), 0);
                        break;
                    case "MemJiCiHistory":
                        // No log entry is written for this branch.
                        var memberJiCiKuDialog = new MemberSubtractTimeWindow();
                        memberJiCiKuDialog.Owner = PublicVariables.CurrentWindow;
                        memberJiCiKuDialog.ShowDialog();
                        break;
                    case "MemRushRed"://会员充值冲红
                        // First asks for a member. The reversal window opens only if the search
                        // dialog returns a member.
                        var memberConfirmDialog = new SeekMemberWindow();
                        memberConfirmDialog.Owner = PublicVariables.CurrentWindow;
                        memberConfirmDialog.ShowDialog();
                        if (memberConfirmDialog.MemberData != null)
                        {
                            MemberRushRedWindow window8 = new MemberRushRedWindow();
                            window8.Owner = PublicVariables.CurrentWindow;
                            // The chosen member is set before ShowDialog, because nothing more
                            // runs here until the dialog closes.
                            window8.m_currentMemberModel = memberConfirmDialog.MemberData;
                            window8.ShowDialog();
                        }
                        break;
                    case "btnConsumption":
                        // Same callback pattern as btnReserve, but logged under
                        // Constants.Consumption.
                        if (delegateTouchToop != null)
                        {
                            var storyBuilder7 = new StringBuilder();
                            storyBuilder7.Append("当前操作人 ：").Append(PublicVariables.CurrentUser.v_name).Append(" (编号 :").Append(PublicVariables.CurrentUser.v_no).Append(")");
                            Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.Consumption, storyBuilder7.ToString(), 0);
                            delegateTouchToop(btnName);
                        }
                        break;
                    case "btnFastConsumption":
                        // Same callback pattern, logged under Constants.FastConsumption.
                        if (delegateTouchToop != null)
                        {
                            var storyBuilder8 = new StringBuilder();
                            storyBuilder8.Append("当前操作人 ：").Append(PublicVariables.CurrentUser.v_name).Append(" (编号 :").Append(PublicVariables.CurrentUser.v_no).Append(")");
                            Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.FastConsumption, storyBuilder8.ToString(), 0);
                            delegateTouchToop(btnName);
                        }
                        break;
                    case "btnTimeConsumption":
                        // Logs before showing the dialog, so the entry records that the window was
                        // opened, not what was done in it.
                        var windowTimeConsumption = new MeteringConsumptionWindow();
                        windowTimeConsumption.Owner = PublicVariables.CurrentWindow;
                        var storyBuilder9 = new StringBuilder();
                        storyBuilder9.Append("当前操作人 ：").Append(PublicVariables.CurrentUser.v_name).Append(" (编号 :").Append(PublicVariables.CurrentUser.v_no).Append(")");
                        Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.MeteringConsumption, storyBuilder9.ToString(), 0);
                        windowTimeConsumption.ShowDialog();
                        break;
                    case "btnConsumerReturn":
                        var consumerReturnWindow = new ConsumerReturnWindow();
                        consumerReturnWindow.Owner = PublicVariables.CurrentWindow;
                        var storyBuilder10 = new StringBuilder();
                        storyBuilder10.Append("当前操作人 ：").Append(PublicVariables.CurrentUser.v_name).Append(" (编号 :").Append(PublicVariables.CurrentUser.v_no).Append(")");
                        Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.ConsumptionRefund, storyBuilder10.ToString(), 0);
                        consumerReturnWindow.ShowDialog();
                        break;
                    case "btnMembercard":
                        // Same callback pattern, logged under Constants.MemberCardBinding.
                        if (delegateTouchToop != null)
                        {
                            var storyBuilder11 = new StringBuilder();
                            storyBuilder11.Append("当前操作人 ：").Append(PublicVariables.CurrentUser.v_name).Append(" (编号 :").Append(PublicVariables.CurrentUser.v_no).Append(")");
                            Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.MemberCardBinding, storyBuilder11.ToString(), 0);
                            delegateTouchToop(btnName);
                        }
                        break;
                    case "btnMemberSearch":
                        var windowMemberInfo = new MemberInfoWindow();
                        windowMemberInfo.Owner = PublicVariables.CurrentWindow;
                        var storyBuilder12 = new StringBuilder();
                        storyBuilder12.Append("当前操作人 ：").Append(PublicVariables.CurrentUser.v_name).Append(" (编号 :").Append(PublicVariables.CurrentUser.v_no).Append(")");
                        Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.MemberQuery, storyBuilder12.ToString(), 0);
                        windowMemberInfo.ShowDialog();
                        break;
                    case "btnDocumentsQuery":
                        var windowDocumentsQuery = new BusinessDocumentsWindow();
                        windowDocumentsQuery.Owner = PublicVariables.CurrentWindow;
                        var storyBuilder13 = new StringBuilder();
                        storyBuilder13.Append("当前操作人 ：").Append(PublicVariables.CurrentUser.v_name).Append(" (编号 :").Append(PublicVariables.CurrentUser.v_no).Append(")");
                        Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.DocQuery, storyBuilder13.ToString(), 0);
                        windowDocumentsQuery.ShowDialog();
                        break;
                    case "btnConsumptionHistoryEnquiry"://消费历史查询
                        // Logs under Constants.AlertStatusQuery before opening the dialog.
                        ConsumptionHistoryWindow xxfl_window = new ConsumptionHistoryWindow();
                        xxfl_window.Owner = PublicVariables.CurrentWindow;
                        var storyBuilder14 = new StringBuilder();
                        storyBuilder14.Append("当前操作人 ：").Append(PublicVariables.CurrentUser.v_name).Append(" (编号 :").Append(PublicVariables.CurrentUser.v_no).Append(")");
                        Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.AlertStatusQuery, storyBuilder14.ToString(), 0);
                        xxfl_window.ShowDialog();
                        break;
                    case "btnCheckReturn":
                        // Same callback pattern, logged under Constants.AlertStatusCheckBackout.
                        if (delegateTouchToop != null)
                        {
                            var storyBuilder15 = new StringBuilder();
                            storyBuilder15.Append("当前操作人 ：").Append(PublicVariables.CurrentUser.v_name).Append(" (编号 :").Append(PublicVariables.CurrentUser.v_no).Append(")");
                            Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.AlertStatusCheckBackout, storyBuilder15.ToString(), 0);
                            delegateTouchToop(btnName);
                        }
                        break;
                    case "btnCheckOut":
                        HandOverWorkWindow windowHandOut = new HandOverWorkWindow();
                        windowHandOut.Owner = PublicVariables.CurrentWindow;
                        var storyBuilder16 = new StringBuilder();
                        storyBuilder16.Append("当前操作人 ：").Append(PublicVariables.CurrentUser.v_name).Append(" (编号 :").Append(PublicVariables.CurrentUser.v_no).Append(")");
                        Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.HandOverWork, storyBuilder16.ToString(), 0);
                        windowHandOut.ShowDialog();
                        break;
                    case "btnBusinessParameterSetting":
                        // Same callback pattern, logged under Constants.ParameterSetting.
                        if (delegateTouchToop != null)
                        {
                            var storyBuilder17 = new StringBuilder();
                            storyBuilder17.Append("当前操作人 ：").Append(PublicVariables.CurrentUser.v_name).Append(" (编号 :").Append(PublicVariables.CurrentUser.v_no).Append(")");
                            Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.ParameterSetting, storyBuilder17.ToString(), 0);
                            delegateTouchToop(btnName);
                        }
                        break;
                    case "btnAlarmStatusInquire":
                        AlarmStatusInquireWindow window_check = new AlarmStatusInquireWindow();
                        window_check.Owner = PublicVariables.CurrentWindow;
                        var storyBuilder18 = new StringBuilder();
                        storyBuilder18.Append("当前操作人 ：").Append(PublicVariables.CurrentUser.v_name).Append(" (编号 :").Append(PublicVariables.CurrentUser.v_no).Append(")");
                        Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.DevStatusQuery, storyBuilder18.ToString(), 0);
                        window_check.ShowDialog();
                        break;
                    case "btnMemberManage":
                        // Opens the popup in place without a dialog or a log entry, and returns at
                        // once because the popup does not block.
                        PopopMoreAccountMem.IsOpen = true;
                        break;
                    case "btnExit":
                        // Asks for confirmation with a message that names
                        // PublicVariables.SoftClientName. Answering no leaves everything running
                        // and skips the logout and the log entry.
                        if (MessageBoxHelper.ShowConfirmDialog("确定退出" + PublicVariables.SoftClientName + "吗？", Constants.Error))
                        {
                            try
                            {
                                // Starts an asynchronous logout for this client station, with no
                                // callback or state. Any exception while starting it is swallowed
                                // so the exit still goes ahead, and the process does not wait for
                                // the logout to finish.
                                IServer.BeginLogoutServer(PublicVariables.CurrentClientStation, null, null);
                            }
                            catch { }
                            var studyBuilder = new StringBuilder();
                            // Unlike the other entries, this one also appends the current local
                            // time from DateTime.Now after the operator number.
                            studyBuilder.Append("当前操作人 ：").Append(PublicVariables.CurrentUser.v_name).Append(" (编号 :").Append(PublicVariables.CurrentUser.v_no).Append(" 下班时间 :").Append(DateTime.Now).Append(")");
                            // Written before Environment.Exit, because nothing after that call
                            // runs.
                            Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.SystemLogout, studyBuilder.ToString(), 0);
                            // Exit code 0 ends the whole process at once, rather than closing this
                            // window or the owning windows one by one.
                            Environment.Exit(0);
                        }
                        break;
                    case "btnAlreadyMemberFillingTimes":
                        // Opens the same ConsumptionHistoryWindow type as
                        // btnConsumptionHistoryEnquiry, but writes no log entry.
                        var fillingTimesWindow = new ConsumptionHistoryWindow();
                        fillingTimesWindow.Owner = PublicVariables.CurrentWindow;
                        fillingTimesWindow.ShowDialog();
                        break;
                    case "btnAlreadyMemberConsumption":
                        var windowSoc = new SeekMemberWindow();
                        windowSoc.Owner = PublicVariables.CurrentWindow;
                        // Set before ShowDialog so the search dialog is in this mode while it
                        // runs; what the flag changes is handled inside SeekMemberWindow.
                        windowSoc.m_IsHairpin = true;
                        windowSoc.ShowDialog();

                        // Card sending goes on only if a member was returned and the dialog also
                        // set m_IsConfirm. In every other case the branch just breaks without a
                        // message.
                        if (windowSoc.MemberData != null)
                        {
                            if (windowSoc.m_IsConfirm)
                            {
                                // A member row whose status is null is treated as not made and
                                // gets the error below.
                                var memberCardStatus = (MemberCardStatus?)windowSoc.MemberData.i_card_status;
                                // Only a member whose status is MemberCardStatusHaveCard gets the
                                // send-card form. Any other status, for example a different enum
                                // value, leads to the error message below.
                                if (memberCardStatus == MemberCardStatus.MemberCardStatusHaveCard)
                                {
                                    // Passes the member number, EMemberOperate.SendCard and the
                                    // member's card number. This gives the add form the member and
                                    // card to act on, instead of the empty start used by
                                    // btnAddMember.
                                    var memberAddWindow = new MemberAddWindow(windowSoc.MemberData.v_no, EMemberOperate.SendCard, windowSoc.MemberData.v_card_no);
                                    // The owner here is PublicVariables.CurrentShowWindow, whereas
                                    // the other branches use PublicVariables.CurrentWindow.
                                    memberAddWindow.Owner = PublicVariables.CurrentShowWindow;                                   
                                    memberAddWindow.ShowDialog();
                                }
                                else
                                {
                                    MessageBoxHelper.ShowDialog(Constants.CardSendErrorDesc,Constants.Error);
                                    // Leaves the handler. Nothing follows the switch, so this ends
                                    // the click the same way break would.
                                    return;
                                }
                            }
                        }
                        break;
                    case "btnFavourableSituationQuery":
                        // Opens MemberInfoWindow as btnMemberSearch does, but writes no log entry.
                        var memWindow = new MemberInfoWindow();
                        memWindow.Owner = PublicVariables.CurrentWindow;
                        memWindow.ShowDialog();
                        break;
                    case "btnMemberRechargeTimeSummary":
                        // Opens the summary dialog directly. No member lookup and no log entry
                        // come first.
                        MemFillingTimesWindow memFillingTimesWindow = new MemFillingTimesWindow();
                        memFillingTimesWindow.Owner = PublicVariables.CurrentWindow;
                        memFillingTimesWindow.ShowDialog();
                        break;
                }
            }
        }
    }
}
