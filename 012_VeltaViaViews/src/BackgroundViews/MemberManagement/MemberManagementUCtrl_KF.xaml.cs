/*
 * Routes clicks on a member-management panel to modal dialog windows. It has two entry points.
 * ReportButtonOnClick picks a report by the clicked NumberButton's Name and first checks a
 * matching flag on MemberManagerParameterSetting. ModuleControlOnModuleClicked picks a window by
 * the ModuleName of an item from moduleControlPanel, and OnLoaded attaches it to that panel. Each
 * matched case creates a new window, sets its Owner from PublicVariables and calls ShowDialog, so
 * the handler does not return until that dialog closes; names that match no case do nothing.
 */
using System.Windows;
using System.Windows.Controls;

using FenteTia.Controls.Buttons;
using ElmeVia.Modules.ParameterSetting;

using VeltaVia.Views.BackgroundViews.GuestRoomControls;
using static VeltaVia.Views.BackgroundViews.GuestRoomControls.CardPannelControl;
using VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance;
using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;
using VeltaVia.Views.BackgroundViews.MemberManagement.ParameterSetting;
using VeltaVia.Views.BackgroundViews.MemberManagement.ProtocolUnit;
using VeltaVia.Views.BackgroundViews.MemberManagement.Reports;
using VeltaVia.Views.BackgroundViews.MemberManagement.SmsReminder;
using VeltaVia.Views.BackgroundViews.MemberManagement.StatusManager;
using VeltaVia.Views.BackgroundViews.MemberManagement.TypesChanges;
using VeltaVia.Views.BackgroundViews.PointManagement.GiftInfoManagement;
using VeltaVia.Views.BackgroundViews.PointManagement.PointExchange;
using VeltaVia.Views.BackgroundViews.PointManagement.PointReportFroms;
using VeltaVia.Views.BackgroundViews.PointManagement.PointUpdate;
using VeltaVia.Modules.StaticVariables;





namespace VeltaVia.Views.BackgroundViews.MemberManagement
{
    /// <summary>
    /// MemberManagementUCtrl_KF.xaml 的交互逻辑
    /// </summary>
    public partial class MemberManagementUCtrl_KF : UserControl
    {
        public MemberManagementUCtrl_KF()
        {
            // Builds the XAML-defined tree, including moduleControlPanel and the report buttons,
            // whose Name values must match the string cases below for any click to open a window.
            InitializeComponent();
        }

        /// <summary>
        /// Report-button click handler, presumably wired from XAML. It dispatches on the sender's
        /// Name rather than on separate handlers. When a case's flag is false, it returns before
        /// any window is created and shows no message.
        /// </summary>
        private void ReportButtonOnClick(object sender, RoutedEventArgs e)
        {
            // Any sender that is not a NumberButton, or is null, becomes null here and is ignored
            // by the check below.
            NumberButton button = sender as NumberButton;
            if (button == null)
            {
                return;
            }

            // Matching is an exact, case-sensitive string comparison against the XAML Name, so
            // renaming a button in markup without updating its case here makes that button
            // silently do nothing.
            switch (button.Name)
            {
                case "btnMemberSignIn":

                    // Gate for the sign-in report. The same flag is read again for
                    // btnMemberActiveWindow, so turning it off blocks both reports.
                    if (!MemberManagerParameterSetting.Open_Filter_MemberSignReport)
                    {
                        return;
                    }

                    // A new window is built on every click, so no filter or state carries over
                    // between openings. Setting Owner keeps the dialog above, and minimized with,
                    // the window held in PublicVariables.CurrentWindow.
                    MemberSignInReports _MemberSignInReports = new MemberSignInReports();
                    _MemberSignInReports.Owner = PublicVariables.CurrentWindow;
                    // ShowDialog blocks here until the user closes the report. The break that
                    // follows then ends the handler.
                    _MemberSignInReports.ShowDialog();
                    break;
                case "btnMemberCharge":

                    // Each report case follows the same shape: check its own Open_Filter flag,
                    // return early if false, otherwise open the dialog modally.
                    if (!MemberManagerParameterSetting.Open_Filter_MemberChargeReport)
                    {
                        return;
                    }

                    MemberChargeReports _MemberChargeReports = new MemberChargeReports();
                    _MemberChargeReports.Owner = PublicVariables.CurrentWindow;
                    _MemberChargeReports.ShowDialog();
                    break;
                case "btnHandleCardReports":

                    if (!MemberManagerParameterSetting.Open_Filter_MemberHandleCardReport)
                    {
                        return;
                    }

                    HandleCardReports _HandleCardReports = new HandleCardReports();
                    _HandleCardReports.Owner = PublicVariables.CurrentWindow;
                    _HandleCardReports.ShowDialog();
                    break;
                case "btnMemberSummary":

                    if (!MemberManagerParameterSetting.Open_Filter_MemberConsumptionsSummaryReport)
                    {
                        return;
                    }

                    MemberSummaryReports _MemberSummaryReports = new MemberSummaryReports();
                    _MemberSummaryReports.Owner = PublicVariables.CurrentWindow;
                    _MemberSummaryReports.ShowDialog();
                    break;
                case "btnMemberDetail":
                    if (!MemberManagerParameterSetting.Open_Filter_MemberConsumptionsDetailsReport)
                    {
                        return;
                    }

                    MemberDetailReports _MemberDetailReports = new MemberDetailReports();
                    _MemberDetailReports.Owner = PublicVariables.CurrentWindow;
                    _MemberDetailReports.ShowDialog();
                    break;
                // The button named btnMemberACharge is gated by the continued-operation flag, not
                // by the charge-report flag that btnMemberCharge uses.
                case "btnMemberACharge":
                    if (!MemberManagerParameterSetting.Open_Filter_MemberContinuedOperationReport)
                    {
                        return;
                    }

                    MemberAChargeReports _MemberAChargeReports = new MemberAChargeReports();
                    _MemberAChargeReports.Owner = PublicVariables.CurrentWindow;
                    _MemberAChargeReports.ShowDialog();
                    break;
                case "btnMemberServerTimes":
                    if (!MemberManagerParameterSetting.Open_Filter_MemberConsumptionTimes)
                    {
                        return;
                    }

                    MemberServerTimesWindow _MemberServerTimesWindow = new MemberServerTimesWindow();
                    _MemberServerTimesWindow.Owner = PublicVariables.CurrentWindow;
                    _MemberServerTimesWindow.ShowDialog();
                    break;
                case "btnMemberCombo":
                    if (!MemberManagerParameterSetting.Open_Filter_MemberPackageReport)
                    {
                        return;
                    }
                    MemberComboReports _MemberComboReports = new MemberComboReports();
                    _MemberComboReports.Owner = PublicVariables.CurrentWindow;
                    _MemberComboReports.ShowDialog();
                    break;
                // This button opens MemberSurplesReports and is gated by the balance-report flag,
                // even though its name refers to an item record.
                case "btnMemberAChargeItemRecord":
                    if (!MemberManagerParameterSetting.Open_Filter_MemberBalanceReport)
                    {
                        return;
                    }
                    MemberSurplesReports _MemberSurplesReports = new MemberSurplesReports();
                    _MemberSurplesReports.Owner = PublicVariables.CurrentWindow;
                    _MemberSurplesReports.ShowDialog();
                    break;
                case "btnMemberCardRecommendRecord":
                    if (!MemberManagerParameterSetting.Open_Filter_MemberCardReCommendReport)
                    {
                        return;
                    }
                    MemberCardReCommendReports _MemberCardReCommendReport = new MemberCardReCommendReports();
                    _MemberCardReCommendReport.Owner = PublicVariables.CurrentWindow;
                    _MemberCardReCommendReport.ShowDialog();
                    break;
                // Like the other protocol report and the offset summary below, this case sets
                // Owner from PublicVariables.CurrentShowWindow rather than CurrentWindow, so its
                // dialog is tied to whichever window that property holds.
                case "btnProtocolSummary":
                    if (!MemberManagerParameterSetting.Open_Filter_MemberProtocolSummaryReport)
                    {
                        return;
                    }
                    ProtocolConsumptionFrm PTC = new ProtocolConsumptionFrm();
                    PTC.Owner = PublicVariables.CurrentShowWindow;
                    PTC.ShowDialog();
                    break;
                case "btnProtocolRecord":
                    if (!MemberManagerParameterSetting.Open_Filter_MemberProtocolDetailsReport)
                    {
                        return;
                    }
                    ProtocolDetialsForm PTD = new ProtocolDetialsForm();
                    PTD.Owner = PublicVariables.CurrentShowWindow;
                    PTD.ShowDialog();
                    break;
                // The braces only scope the local variable. The break sits inside them, which
                // behaves the same as the unbraced cases.
                case "btnMemberProjectoOffsetSummary":
                    {
                        if (!MemberManagerParameterSetting.Open_Filter_MemberOffsetReport)
                        {
                            return;
                        }

                        MemberProjectoOffsetSummaryReports PTDS = new MemberProjectoOffsetSummaryReports();
                        PTDS.Owner = PublicVariables.CurrentShowWindow;
                        PTDS.ShowDialog();
                        break;
                    }
                // The break for this case sits after the braced block rather than inside it;
                // control flow is the same either way.
                case "btnMemberRedCharge":
                    {
                        if (!MemberManagerParameterSetting.Open_Filter_MemberRedChargeReport)
                        {
                            return;
                        }

                        MemberRedChargeView redChangeView = new MemberRedChargeView();
                        redChangeView.Owner = PublicVariables.CurrentWindow;
                        redChangeView.ShowDialog();
                    }
                    break;
                // This case checks Open_Filter_MemberRedChargeReport, the same flag as
                // btnMemberRedCharge, so both reports are opened or blocked together by that one
                // setting.
                case "btnMemberOpertaeRecord" :
                    {
                        if (!MemberManagerParameterSetting.Open_Filter_MemberRedChargeReport)
                        {
                            return;
                        }

                        MemberOperateReports memberOperateReport = new MemberOperateReports();
                        memberOperateReport.Owner = PublicVariables.CurrentWindow;
                        memberOperateReport.ShowDialog();
                    }
                    break;
                // The three integral (points) reports have no flag check here, so they open on
                // every click whatever the member-manager settings are.
                case "BtnIntegralCollertReport":
                    IntegralCollectReportWindow _IntegralCollect = new IntegralCollectReportWindow();
                    _IntegralCollect.Owner = PublicVariables.CurrentWindow;
                    _IntegralCollect.ShowDialog();
                    break;
                case "BtnIntegralDetailReport":
                    IntegralDetailReportWindow _PointExchange = new IntegralDetailReportWindow();
                    _PointExchange.Owner = PublicVariables.CurrentWindow;
                    _PointExchange.ShowDialog();
                    break;
                case "BtnIntegralForStatisticalReport":
                    IntegralExchangeStatReportWindow _PointStatistics = new IntegralExchangeStatReportWindow();
                    _PointStatistics.Owner = PublicVariables.CurrentWindow;
                    _PointStatistics.ShowDialog();
                    break;
                // Gated by Open_Filter_MemberSignReport, the sign-in report's flag, so this report
                // is available exactly when the sign-in report is.
                case "btnMemberActiveWindow":
                    if (!MemberManagerParameterSetting.Open_Filter_MemberSignReport)
                    {
                        return;
                    }
                    MemberActiveReports _MemberActiveReports = new MemberActiveReports();
                    _MemberActiveReports.Owner = PublicVariables.CurrentWindow;
                    _MemberActiveReports.ShowDialog();
                    break;
            }
        }

        /// <summary>
        /// Runs when the control is loaded and hands the panel a delegate to call when one of its
        /// module items is clicked.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ModuleClickHandle handle = new ModuleClickHandle(ModuleControlOnModuleClicked);
            // This is a plain assignment, not +=. If Loaded fires more than once, for example when
            // the control is detached and re-attached, the handler is replaced instead of being
            // added again, so each click opens only one window.
            this.moduleControlPanel.ModuleClickedEvent = handle;
        }

        /// <summary>
        /// Called by moduleControlPanel with the clicked item. Unlike the report buttons, none of
        /// these cases checks an Open_Filter flag, so every matched module opens its window
        /// unconditionally.
        /// </summary>
        private void ModuleControlOnModuleClicked(ModuleItem model)
        {
            // A null item is ignored rather than dereferenced for its ModuleName.
            if (model == null)
            {
                return;
            }

            // The #region blocks only group cases by panel section; they have no effect on
            // matching, which is again an exact string comparison with ModuleName.
            switch (model.ModuleName)
            {
                    #region MemberManageContent
                // Opens the member parameter-setting window modally. Settings changed there are
                // read by the flag checks in ReportButtonOnClick on the next click, because those
                // flags are read at click time.
                case "btnMemberParam":
                    ParamemterSettingWindow _ParamemterSettingWindow = new ParamemterSettingWindow();
                    _ParamemterSettingWindow.Owner = PublicVariables.CurrentWindow;
                    _ParamemterSettingWindow.ShowDialog();
                    break;
                case "btnMemberTypes":
                    MemberTypeManagerWindow _MemberTypeManagerWindow = new MemberTypeManagerWindow();
                    _MemberTypeManagerWindow.Owner = PublicVariables.CurrentWindow;
                    _MemberTypeManagerWindow.ShowDialog();
                    break;
                case "btnDataMaintainance":
                    DataMaintainanceWindow _DataMaintainanceWindow = new DataMaintainanceWindow();
                    _DataMaintainanceWindow.Owner = PublicVariables.CurrentWindow;
                    _DataMaintainanceWindow.ShowDialog();
                    break;
                case "btnStateManager":
                    StatusManagerWindow _StatusManagerWindow = new StatusManagerWindow();
                    _StatusManagerWindow.Owner = PublicVariables.CurrentWindow;
                    _StatusManagerWindow.ShowDialog();
                    break;
                case "btnMemberBatchmanager":
                    MemberBatchManagement _MemberBatchManagement = new MemberBatchManagement();
                    _MemberBatchManagement.Owner = PublicVariables.CurrentWindow;
                    _MemberBatchManagement.ShowDialog();
                    break;
                case "btnMemberTroChanges":
                    TypesChangesWindow _TypesChangesWindow = new TypesChangesWindow();
                    _TypesChangesWindow.Owner = PublicVariables.CurrentWindow;
                    _TypesChangesWindow.ShowDialog();
                    break;
                #endregion

                #region MemberSummaryContent

                // The blank lines here carry no code; the case simply opens the sign-in window
                // with no precondition.
                case "btnMemberSignPara":


                    MemberSignInWindow _MemberSignInWindow = new MemberSignInWindow();
                    _MemberSignInWindow.Owner = PublicVariables.CurrentWindow;
                    _MemberSignInWindow.ShowDialog();
                    break;
                case "btnProtocolUnitManger":
                    ProtocolUnitManager ProtocolUnitM = new ProtocolUnitManager();
                    ProtocolUnitM.Owner = PublicVariables.CurrentWindow;
                    ProtocolUnitM.ShowDialog();
                    break;
                case "btnProtocolSign":
                    ProtocolMemberManager ProtocolMemberM = new ProtocolMemberManager();
                    ProtocolMemberM.Owner = PublicVariables.CurrentWindow;
                    ProtocolMemberM.ShowDialog();
                    break;

                #endregion

                #region MemberFillContent
                // Chooses between two recharge windows by reading a setting whose key is
                // i_enable_chong_zhi_zeng_song, as a string.
                case "btnMemberReCharge":
                    //读取充值窗口
                    string ChooseChargeWindowStr = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_chong_zhi_zeng_song);
                    // Only the exact string "1" selects the newer window. Any other value, such as
                    // "0", an empty string, or null if the key is absent, falls through to the
                    // older MemberChargeWindow.
                    if (ChooseChargeWindowStr == "1")
                    {
                        MemberChargeNewWindow _MemberChargeNewWindow = new MemberChargeNewWindow();
                        _MemberChargeNewWindow.Owner = PublicVariables.CurrentWindow;
                        _MemberChargeNewWindow.ShowDialog();
                    }
                    else
                    {
                        // Fallback recharge window, also opened modally with the same owner as the
                        // other dialogs.
                        MemberChargeWindow _MemberChargeWindow = new MemberChargeWindow();
                        _MemberChargeWindow.Owner = PublicVariables.CurrentWindow;
                        _MemberChargeWindow.ShowDialog();
                    }
                    break;
                // The recharge-package case opens a time-based recharge window, while
                // btnRechargePackageInfo below opens a separate package window. The two are
                // distinct module names and distinct windows.
                case "btnRechargePackage":
                    RechargeTimeWindow RechargeTimeWin = new RechargeTimeWindow();
                    RechargeTimeWin.Owner = PublicVariables.CurrentWindow;
                    RechargeTimeWin.ShowDialog();
                    break;
                case "btnServiceTypeTimes":
                    ServiceTypeTimesWindow _ServiceTypeTimesWindow = new ServiceTypeTimesWindow();
                    _ServiceTypeTimesWindow.Owner = PublicVariables.CurrentWindow;
                    _ServiceTypeTimesWindow.ShowDialog();
                    break;
                // The SMS setting, reminder and group-send modules each open their own window.
                // None of them checks a setting first, so availability depends only on whether the
                // panel shows the module.
                case "btnSMSSetting":
                    MemberSMSSettingWindow _MemberSMSSettingWindow = new MemberSMSSettingWindow();
                    _MemberSMSSettingWindow.Owner = PublicVariables.CurrentWindow;
                    _MemberSMSSettingWindow.ShowDialog();
                    break;
                case "btnSMSTips":
                    SmsReminderWindow _SmsReminderWindow = new SmsReminderWindow();
                    _SmsReminderWindow.Owner = PublicVariables.CurrentWindow;
                    _SmsReminderWindow.ShowDialog();
                    break;
                case "btnMemberGroupSend":
                    SmsGroupSendsWindow _SmsGroupSendsWindow = new SmsGroupSendsWindow();
                    _SmsGroupSendsWindow.Owner = PublicVariables.CurrentWindow;
                    _SmsGroupSendsWindow.ShowDialog();
                    break;
                case "btnRechargePackageInfo":
                    MemRechargePackageWindow _MemRechargePackageWindow = new MemRechargePackageWindow();
                    _MemRechargePackageWindow.Owner = PublicVariables.CurrentWindow;
                    _MemRechargePackageWindow.ShowDialog();
                    break;
                // This module opens the action-revocation report from the fill section, not from
                // ReportButtonOnClick, so it bypasses the report flags.
                case "btnActiveList":
                    MemberActionRevocationReports _MemberActionRevocationReports = new MemberActionRevocationReports();
                    _MemberActionRevocationReports.Owner = PublicVariables.CurrentWindow;
                    _MemberActionRevocationReports.ShowDialog();
                    break;
                case "btnMemberPackageTimeSetting":
                    MemPackageTimeWindow _MemPackageTimeWindow = new MemPackageTimeWindow();
                    _MemPackageTimeWindow.Owner = PublicVariables.CurrentWindow;
                    _MemPackageTimeWindow.ShowDialog();
                    break;
                #endregion

                #region MemberPvlgContent
                // The points section opens gift, point-dump, gift-exchange, coupon-exchange and
                // increase/decrease forms, all owned by PublicVariables.CurrentWindow.
                case "btnMemberGiftsManager":
                    GiftsInfoManagerForm _GiftsInfoManagerForm = new GiftsInfoManagerForm();
                    _GiftsInfoManagerForm.Owner = PublicVariables.CurrentWindow;
                    _GiftsInfoManagerForm.ShowDialog();
                    break;
                case "btnMemberJifenManager":
                    PointIntegralDumpForm PointIntegralDumpFrm = new PointIntegralDumpForm();
                    PointIntegralDumpFrm.Owner = PublicVariables.CurrentWindow;
                    PointIntegralDumpFrm.ShowDialog();
                    break;
                case "btnMemberGiftsChange":
                    PointsForGiftsForm PointGiftsForm = new PointsForGiftsForm();
                    PointGiftsForm.Owner = PublicVariables.CurrentWindow;
                    PointGiftsForm.ShowDialog();
                    break;
                case "btnMemberCouponChange":
                    PointsForCouponForm PointCouponForm = new PointsForCouponForm();
                    PointCouponForm.Owner = PublicVariables.CurrentWindow;
                    PointCouponForm.ShowDialog();
                    break;
                // The module name contains an ampersand. It is an ordinary character in a C#
                // string literal, but it would need escaping as &amp; if the same name were ever
                // written in XAML.
                case "btnPointsInCrease&Decrease":
                    // Opens the point increase/decrease form. As with every case, ModuleName must
                    // match the quoted string exactly, including the ampersand, for this form to
                    // open.
                    PointIncreaseOrDecreaseForm PointIncDecFrm = new PointIncreaseOrDecreaseForm();
                    PointIncDecFrm.Owner = PublicVariables.CurrentWindow;
                    PointIncDecFrm.ShowDialog();
                    break;
                    #endregion
            }
        }
    }
}
