/*
 * Routes clicks from the member-management panel's buttons to modal dialogs, picking the window by
 * the clicked button's Name string. MouseDownHandlerView serves ZenrarenButtonEx buttons and opens
 * its windows without checks, except that the top-up button reads a parameter setting to choose
 * between two charge windows. MouseDownHandlerReportView serves NumberButton report buttons and
 * first passes a per-report menu key to PublicVariables.Instance.FindMenuVisibility, opening
 * nothing when that returns false. Each click builds a new window, takes its Owner from
 * PublicVariables and blocks in ShowDialog until it closes. Check_Loaded changes the visibility of
 * two buttons according to the current software version type.
 */
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls.Buttons;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance;
using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;
using VeltaVia.Views.BackgroundViews.MemberManagement.ParameterSetting;
using VeltaVia.Views.BackgroundViews.MemberManagement.ProtocolUnit;
using VeltaVia.Views.BackgroundViews.MemberManagement.Reports;
using VeltaVia.Views.BackgroundViews.MemberManagement.SmsReminder;
using VeltaVia.Views.BackgroundViews.MemberManagement.StatusManager;
using VeltaVia.Views.BackgroundViews.MemberManagement.TypesChanges;

namespace VeltaVia.Views.BackgroundViews.MemberManagement
{
    /// <summary>
    /// MemberManagementUCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class MemberManagementUCtrl : UserControl
    {
        /// <summary>
        /// Builds the panel. The handlers below hold no state of their own, so each click depends
        /// only on the sender and the shared PublicVariables values.
        /// </summary>
        public MemberManagementUCtrl()
        {
            // Must run before anything touches the named elements such as
            // btnMemberReturnVisitRecord and Btn_memTimePackage, because these fields are only
            // assigned while the markup loads.
            InitializeComponent();
        }

        /// <summary>
        /// 按钮按下触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseDownHandlerView(object sender, RoutedEventArgs e)
        {
            // Only ZenrarenButtonEx senders are handled, so wiring this handler to another button
            // type does nothing, even if the names match.
            if (sender is ZenrarenButtonEx)
            {
                // The type test above guarantees the cast succeeds, so btn is never null here.
                ZenrarenButtonEx btn = sender as ZenrarenButtonEx;
                // Dispatch goes by the element's Name, so renaming a button in markup drops it
                // into no case, and the click then does nothing with no error.
                switch (btn.Name)
                {
                    #region  参数设置

                    // Each case follows the same three steps: create a new window on every click,
                    // set its Owner, then open it modally. No instance is cached, so reopening a
                    // dialog always starts from a fresh window.
                    case "Btn_ParameterSetting":
                        ParamemterSettingWindow paraSettingWindow = new ParamemterSettingWindow();
                        // Owner is set before ShowDialog so the dialog is tied to the current main
                        // window. Setting it afterwards would have no effect until the dialog had
                        // already closed.
                        paraSettingWindow.Owner = PublicVariables.CurrentWindow;
                        // ShowDialog blocks this handler until the user closes the dialog, so only
                        // one dialog from this panel can be open at a time.
                        paraSettingWindow.ShowDialog();
                        break;

                    #endregion

                    #region 数据维护

                    // The Btn_MemType button opens the member type manager even though its
                    // trailing comment gives a different label.
                    case "Btn_MemType"://高级设置
                        MemberTypeManagerWindow memTypeWindow = new MemberTypeManagerWindow();
                        memTypeWindow.Owner = PublicVariables.CurrentWindow;
                        memTypeWindow.ShowDialog();
                        break;
                    // This name has no Btn_ prefix, unlike most cases here, so the markup must use
                    // exactly this spelling.
                    case "MemberDataMaintainBtn"://会员数据维护
                        DataMaintainanceWindow dataMaintainanceWindow = new DataMaintainanceWindow();
                        dataMaintainanceWindow.Owner = PublicVariables.CurrentWindow;
                        dataMaintainanceWindow.ShowDialog();
                        break;

                    // Opens the status manager window from the StatusManager namespace.
                    case "Btn_stateManage"://规则管理
                        StatusManagerWindow statusManager = new StatusManagerWindow();
                        statusManager.Owner = PublicVariables.CurrentWindow;
                        statusManager.ShowDialog();
                        break;
                    // MemberBatchManagement is opened like the others, through Owner and
                    // ShowDialog, so it must be a Window type.
                    case "Btn_BatchManagement":
                        MemberBatchManagement memberBatchManagement = new MemberBatchManagement();
                        memberBatchManagement.Owner = PublicVariables.CurrentWindow;
                        memberBatchManagement.ShowDialog();
                        break;

                    #endregion

                    #region 会员卡变更
                    // The only card-change entry. It opens TypesChangesWindow with no parameter
                    // check.
                    case "Btn_memTypeChange":
                        TypesChangesWindow typesChangesWindow = new TypesChangesWindow();
                        typesChangesWindow.Owner = PublicVariables.CurrentWindow;
                        typesChangesWindow.ShowDialog();
                        break;
                    #endregion

                    #region 卡操作

                    // Sign-in here opens the operating window. The sign-in report is reached
                    // separately through btnMemberSignIn in the report handler.
                    case "Btn_memSignIn":
                        MemberSignInWindow memberSignInWindow = new MemberSignInWindow();
                        memberSignInWindow.Owner = PublicVariables.CurrentWindow;
                        memberSignInWindow.ShowDialog();
                        break;
                    // Unit protocols and member protocols (next case) use two different manager
                    // windows, even though their button names differ only in the middle word.
                    case "BtnUnitProtocol":
                        ProtocolUnitManager ProtocolUnit = new ProtocolUnitManager();
                        ProtocolUnit.Owner = PublicVariables.CurrentWindow;
                        ProtocolUnit.ShowDialog();
                        break;
                    case "BtnMemProtocol":
                        ProtocolMemberManager ProtocolMem = new ProtocolMemberManager();
                        ProtocolMem.Owner = PublicVariables.CurrentWindow;
                        ProtocolMem.ShowDialog();
                        break;

                    #endregion
                    #region 会员充值

                    // Top-up is the only case in this handler whose target window depends on
                    // configuration.
                    case "Btn_memTopUp":
                        // The setting is read again on every click, so a change to it takes effect
                        // on the next press without reloading this panel.
                        string isEnableZengSong = ElmeVia.Modules.ParameterSetting
                            .MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_enable_chong_zhi_zeng_song);
                        // Only the exact string "1" selects the window with the top-up bonus.
                        // Null, "0", " 1", "true" or any other value falls to the plain charge
                        // window.
                        if(isEnableZengSong == "1")
                        {
                            //会员充值--带充值赠送参数
                            MemberChargeNewWindow memberChargeWindow2 = new MemberChargeNewWindow();
                            // Both branches set Owner in the same way, so the choice of window
                            // does not change how the dialog is parented.
                            memberChargeWindow2.Owner = PublicVariables.CurrentWindow;
                            memberChargeWindow2.ShowDialog();
                        }
                        else
                        {
                            //会员充值--不带充值赠送参数
                            MemberChargeWindow memberChargeWindow = new MemberChargeWindow();
                            memberChargeWindow.Owner = PublicVariables.CurrentWindow;
                            memberChargeWindow.ShowDialog();
                        }
                        // One break serves both branches because the if/else is fully contained in
                        // this case.
                        break;
                    // Opens RechargeTimeWindow, the time-based recharge dialog.
                    case "Btn_memTime":
                        RechargeTimeWindow memberChargePackage13 = new RechargeTimeWindow();
                        memberChargePackage13.Owner = PublicVariables.CurrentWindow;
                        memberChargePackage13.ShowDialog();
                        break;

                    #endregion
                    #region 会员套餐列表按钮
                    case "Btn_ServiceTypeTimesInfo":
                        ServiceTypeTimesWindow ServiceTypeTimes = new ServiceTypeTimesWindow();
                        ServiceTypeTimes.Owner = PublicVariables.CurrentWindow;
                        ServiceTypeTimes.ShowDialog();
                        break;
                    // String cases are matched case-sensitively, so "Btn_memTimePackage" and
                    // "Btn_MemTimePackage" (next case) are two distinct buttons that open
                    // different windows.
                    case "Btn_memTimePackage":
                        MemPackageTimeWindow memTimePackage = new MemPackageTimeWindow();
                        memTimePackage.Owner = PublicVariables.CurrentWindow;
                        memTimePackage.ShowDialog();
                        break;
                    // Reached only by a button whose Name has a capital M. It opens the recharge
                    // package window, not MemPackageTimeWindow.
                    case "Btn_MemTimePackage":
                        MemRechargePackageWindow memRechargePackage = new MemRechargePackageWindow();
                        memRechargePackage.Owner = PublicVariables.CurrentWindow;
                        memRechargePackage.ShowDialog();
                        break;
                    #endregion
                    #region 操作记录查看

                    // Opens the revocation record report from this handler, so it is not subject
                    // to the menu-visibility check the report handler applies.
                    case "Btn_memRevocationRecord":
                        MemberActionRevocationReports memberActionRevocationReports = new MemberActionRevocationReports();
                        memberActionRevocationReports.Owner = PublicVariables.CurrentWindow;
                        memberActionRevocationReports.ShowDialog();
                        break;

                    #endregion
                    #region 会员短信

                    // The three SMS buttons each open their own window. Settings, reminder
                    // management and group sending are independent dialogs.
                    case "Btn_SMSParameterSetting"://会员短信--会员短信参数设置
                        MemberSMSSettingWindow memSMSSettingWindow = new MemberSMSSettingWindow();
                        memSMSSettingWindow.Owner = PublicVariables.CurrentWindow;
                        memSMSSettingWindow.ShowDialog();
                        break;
                    case "Btn_SMSAlerts": //会员短信--会员短信管理
                        SmsReminderWindow SmsReminderWindow = new SmsReminderWindow();
                        SmsReminderWindow.Owner = PublicVariables.CurrentWindow;
                        SmsReminderWindow.ShowDialog();
                        break;
                    // The local name activeCardsForm does not match the type. The window actually
                    // opened is SmsGroupSendsWindow.
                    case "Btn_TextMessagesMems":
                        SmsGroupSendsWindow activeCardsForm = new SmsGroupSendsWindow();
                        activeCardsForm.Owner = PublicVariables.CurrentWindow;
                        activeCardsForm.ShowDialog();
                        // A sender that is a ZenrarenButtonEx but matches no case leaves the
                        // switch and the method without any action.
                        break;

                        #endregion
                }
            }
        }

        /// <summary>
        /// 报表按钮触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseDownHandlerReportView(object sender, RoutedEventArgs e)
        {
            // Report buttons are NumberButton controls and go through this handler. An
            // ZenrarenButtonEx wired here would be ignored.
            if (sender is NumberButton)
            {
                // As in the other handler, the type test makes btn non-null.
                NumberButton btn = sender as NumberButton;
                // Each report case first checks a menu key. When FindMenuVisibility returns false
                // the case ends before any window is created.
                switch (btn.Name)
                {
                    // The break inside the guard leaves the switch, and because nothing follows
                    // the switch the method ends, so no report opens.
                    case "btnMemberSignIn":
                        // The key passed here is fixed per case. The mapping between key and
                        // report lives only in these string literals.
                        if (!PublicVariables.Instance.FindMenuVisibility("Menu_17_1_"))
                            break;
                        MemberSignInReports memberSignInForm = new MemberSignInReports();
                        memberSignInForm.Owner = PublicVariables.CurrentWindow;
                        memberSignInForm.ShowDialog();
                        break;
                    case "btnMemberCharge":
                        if (!PublicVariables.Instance.FindMenuVisibility("Menu_17_2_"))
                            break;
                        MemberChargeReports memberChargeForm = new MemberChargeReports();
                        memberChargeForm.Owner = PublicVariables.CurrentWindow;
                        memberChargeForm.ShowDialog();
                        break;
                    case "btnHandleCardReports":
                        if (!PublicVariables.Instance.FindMenuVisibility("Menu_17_3_"))
                            break;
                        HandleCardReports recordHandleCard = new HandleCardReports();
                        recordHandleCard.Owner = PublicVariables.CurrentWindow;
                        recordHandleCard.ShowDialog();
                        break;
                    case "btnMemberSummary":
                        if (!PublicVariables.Instance.FindMenuVisibility("Menu_17_4_"))
                            break;
                        MemberSummaryReports memberSummaryForm = new MemberSummaryReports();
                        memberSummaryForm.Owner = PublicVariables.CurrentWindow;
                        memberSummaryForm.ShowDialog();
                        break;
                    case "btnMemberDetail":
                        if (!PublicVariables.Instance.FindMenuVisibility("Menu_17_5_"))
                            break;
                        MemberDetailReports memberDetailForm = new MemberDetailReports();
                        memberDetailForm.Owner = PublicVariables.CurrentWindow;
                        memberDetailForm.ShowDialog();
                        break;
                    // Key Menu_17_6_ gates the MemberAChargeReports window.
                    case "btnMemberACharge":
                        if (!PublicVariables.Instance.FindMenuVisibility("Menu_17_6_"))
                            break;
                        MemberAChargeReports memberACChargeForm = new MemberAChargeReports();
                        memberACChargeForm.Owner = PublicVariables.CurrentWindow;
                        memberACChargeForm.ShowDialog();
                        break;
                    // MemberServerTimesWindow is gated by Menu_17_7_.
                    case "btnMemberServerTimes":
                        if (!PublicVariables.Instance.FindMenuVisibility("Menu_17_7_"))
                            break;
                        MemberServerTimesWindow memberServerTimesWindow =
                            new MemberServerTimesWindow();
                        memberServerTimesWindow.Owner = PublicVariables.CurrentWindow;
                        memberServerTimesWindow.ShowDialog();
                        break;
                    // This case checks the same key, Menu_17_7_, as btnMemberServerTimes, so one
                    // result for that key allows or refuses both reports together.
                    case "btnMemberCombo":
                        if (!PublicVariables.Instance.FindMenuVisibility("Menu_17_7_"))
                            break;
                        MemberComboReports memberComboWindow =
                            new MemberComboReports();
                        memberComboWindow.Owner = PublicVariables.CurrentWindow;
                        memberComboWindow.ShowDialog();
                        break;
                    // The button is named for an operate record, but the window opened is
                    // MemberSurplesReports under key Menu_17_8_.
                    case "btnMemberOpertaeRecord":
                        if (!PublicVariables.Instance.FindMenuVisibility("Menu_17_8_"))
                            break;
                        MemberSurplesReports memberSurplesForm = new MemberSurplesReports();
                        memberSurplesForm.Owner = PublicVariables.CurrentWindow;
                        memberSurplesForm.ShowDialog();
                        break;
                    case "btnMemberCardRecommendRecord":
                        if (!PublicVariables.Instance.FindMenuVisibility("Menu_17_9_"))
                            break;
                        MemberCardReCommendReports MemberCardReCommendReports = new MemberCardReCommendReports();
                        MemberCardReCommendReports.Owner = PublicVariables.CurrentWindow;
                        MemberCardReCommendReports.ShowDialog();
                        break;

                    // The Menu_17_10_ through Menu_17_12_ cases take their Owner from
                    // PublicVariables.CurrentShowWindow instead of CurrentWindow, so their dialogs
                    // are parented to whatever window that property holds.
                    case "btnProtocolSummary":
                        if (!PublicVariables.Instance.FindMenuVisibility("Menu_17_10_"))
                            break;
                        ProtocolConsumptionFrm protocolConsumption = new ProtocolConsumptionFrm();
                        // Parent is CurrentShowWindow here, unlike most reports in this handler.
                        protocolConsumption.Owner = PublicVariables.CurrentShowWindow;
                        protocolConsumption.ShowDialog();
                        break;
                   
                    // Key Menu_17_11_ gates the protocol detail form, which also uses
                    // CurrentShowWindow as its owner.
                    case "btnProtocolRecord":
                        if (!PublicVariables.Instance.FindMenuVisibility("Menu_17_11_"))
                            break;
                        ProtocolDetialsForm ProtocolDetialsForm = new ProtocolDetialsForm();
                        ProtocolDetialsForm.Owner = PublicVariables.CurrentShowWindow;
                        ProtocolDetialsForm.ShowDialog();
                        break;
                    // Last of the cases that use CurrentShowWindow as owner, under key
                    // Menu_17_12_.
                    case "btnMemberProjectoOffsetSummary":
                        //计次核销时间查询
                        if (!PublicVariables.Instance.FindMenuVisibility("Menu_17_12_"))
                            break;
                        MemberProjectoOffsetSummaryReports memProjectoOffsetSummaryReports = new MemberProjectoOffsetSummaryReports();
                        memProjectoOffsetSummaryReports.Owner = PublicVariables.CurrentShowWindow;
                        memProjectoOffsetSummaryReports.ShowDialog();
                        break;
                    // Back to CurrentWindow as owner, under key Menu_17_13_.
                    case "btnMemberRedCharge":
                        if (!PublicVariables.Instance.FindMenuVisibility("Menu_17_13_"))
                            break;
                        MemberRedChargeView memberCardAcountRedChargeFrm = new MemberRedChargeView();
                        memberCardAcountRedChargeFrm.Owner = PublicVariables.CurrentWindow;
                        memberCardAcountRedChargeFrm.ShowDialog();
                        break;

                    // The Menu_18_ cases exit with return rather than break. Since the switch is
                    // the last statement, both end the method the same way.
                    case "btnMemberAChargeItemRecord":
                        // A false result returns at once, so MemberOperateReports is never
                        // constructed.
                        if (!PublicVariables.Instance.FindMenuVisibility("Menu_18_1_"))
                            return;
                        MemberOperateReports memberOperateReports = new MemberOperateReports();
                        memberOperateReports.Owner = PublicVariables.CurrentWindow;
                        memberOperateReports.ShowDialog();
                        break;
                    case "btnTimeMemberSummaryCollect":
                        if (!PublicVariables.Instance.FindMenuVisibility("Menu_18_2_"))
                            return;
                        MemberSummaryCollectReports memberSummaryCollectReports = new MemberSummaryCollectReports();
                        memberSummaryCollectReports.Owner = PublicVariables.CurrentWindow;
                        memberSummaryCollectReports.ShowDialog();
                        break;
                    case "btnTimeMemberSummaryDetail":
                        if (!PublicVariables.Instance.FindMenuVisibility("Menu_18_3_"))
                            return;
                        MemberSummaryDetailReports memberSummaryDetailReports = new MemberSummaryDetailReports();
                        memberSummaryDetailReports.Owner = PublicVariables.CurrentWindow;
                        memberSummaryDetailReports.ShowDialog();
                        break;
                    case "btnMemberReturnVisitRecord":
                        if (!PublicVariables.Instance.FindMenuVisibility("Menu_18_4_"))
                            return;
                        MemberReturnVisitRecordWindow memberReturnVisitRecordWindow = new MemberReturnVisitRecordWindow();
                        memberReturnVisitRecordWindow.Owner = PublicVariables.CurrentWindow;
                        memberReturnVisitRecordWindow.ShowDialog();
                        break;
                    case "btnMemberMarketStaffRecord":
                        if (!PublicVariables.Instance.FindMenuVisibility("Menu_18_5_"))
                            return;
                        MemberMarketStaffRecordWindow memberMarketStaffRecordWindow = new MemberMarketStaffRecordWindow();
                        memberMarketStaffRecordWindow.Owner = PublicVariables.CurrentWindow;
                        memberMarketStaffRecordWindow.ShowDialog();
                        break;
                    // This case reuses key Menu_17_1_, the same one btnMemberSignIn checks, so one
                    // visibility result controls both the sign-in and active-member reports.
                    case "btnMemberActiveWindow":
                        if (!PublicVariables.Instance.FindMenuVisibility("Menu_17_1_"))
                            break;
                        MemberActiveReports member_ActiveReports = new MemberActiveReports();
                        member_ActiveReports.Owner = PublicVariables.CurrentWindow;
                        member_ActiveReports.ShowDialog();
                        break;
                }
            }
        }

        /// <summary>
        /// Adjusts button visibility per software version. Only version types Zy and Zj change
        /// anything here.
        /// </summary>
        private void Check_Loaded(object sender, RoutedEventArgs e)
        {
            // Switches on the version type held in PublicVariables.CurrentVersion, so the result
            // depends on that value being set before this runs.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                // Zy shows only the return-visit record button and leaves the time package button
                // as it was.
                case GarviTro.VersionManager.SoftVersionType.Zy:
                    btnMemberReturnVisitRecord.Visibility = System.Windows.Visibility.Visible;
                    break;
                // Zm leaves both buttons with whatever visibility they already had.
                case GarviTro.VersionManager.SoftVersionType.Zm:
                    break;
                // Zj is the only version that changes two buttons: it hides the time package entry
                // and shows the return-visit record.
                case GarviTro.VersionManager.SoftVersionType.Zj:
                    // Collapsed rather than Hidden, so the button takes no layout space and the
                    // buttons around it close the gap.
                    Btn_memTimePackage.Visibility = System.Windows.Visibility.Collapsed;
                    btnMemberReturnVisitRecord.Visibility = System.Windows.Visibility.Visible;
                    break;
                // Zn, like Zm, changes nothing.
                case GarviTro.VersionManager.SoftVersionType.Zn:
                    break;
                // Any other version type also keeps the existing visibility of both buttons.
                default:
                    break;
            }
        }
    }
}
