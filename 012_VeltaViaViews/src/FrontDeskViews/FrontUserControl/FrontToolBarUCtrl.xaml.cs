/*
 * Implements the front-desk toolbar. On load it stretches to the primary work area's width and
 * makes zenrarenBusinessTemporaryOpen visible when the i_enable_passage_gate system setting reads
 * 是. A shared click handler maps each button's name to an action, and most actions create a modal
 * window owned by PublicVariables.CurrentWindow, write an operator log entry through SystemLogger,
 * then block in ShowDialog until it closes. Checkout and reservation are raised to the hosting
 * view through public Action fields. Child windows that clear the main member info or change card
 * auto-reading get callbacks that forward to delegates the host sets on this control. Separate
 * click handlers cover the remaining items, and two exit paths confirm, start a server logout and
 * end the process.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using FenteTia.Controls.Buttons;
using QuaviNex.Core;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;

namespace VeltaVia.Views.FrontDeskViews.FrontUserControl
{
    /// <summary>
    /// 前台工具条用户控件
    /// </summary>
    public partial class FrontToolBarUCtrl : UserControl
    {
        /// <summary>
        /// Signature of the host's auto-read callback; it takes no arguments, so the host learns
        /// only that the parameter setting window invoked it, not what value changed.
        /// </summary>
        public delegate void DelegateAutoReadICCrad();

        /// <summary>
        /// 设置自动读卡
        /// </summary>
        public DelegateAutoReadICCrad AutoReadICCradHandle = null;


        #region structures
        /// <summary>
        /// Same shape as the delegates of this name nested in CommodityExpendWindow and
        /// FastConsumptionWindow, but a distinct type, which is why the control bridges them
        /// through setclearMainMemberInfo instead of passing this field across.
        /// </summary>
        public delegate void DelegateClearMainMemberInfo();
        #endregion

        #region fields
        /// <summary>
        /// Raised when btnCheckOut is clicked; while it is null the click does nothing and writes
        /// no log entry.
        /// </summary>
        public Action Btn_checkout_Click = null;
        /// <summary>
        /// Raised for btnReserve under the same rule: with no handler there is no log entry and no
        /// action.
        /// </summary>
        public Action Btn_Reserve_Click = null;
        /// <summary>
        /// Host handler reached from the commodity and fast consumption windows through
        /// setclearMainMemberInfo; it may stay null.
        /// </summary>
        public DelegateClearMainMemberInfo delegateClearMainMemberInfo = null;
        #endregion

        #region constructor

        public FrontToolBarUCtrl()
        {
            // Must run before anything else, because it creates the named XAML elements, such as
            // zenrarenBusinessTemporaryOpen and the two popups, that the handlers below use.
            InitializeComponent();
        }

        /// <summary>
        /// 控件加载完成
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // SystemParameters.WorkArea is the primary screen minus the taskbar, in
            // device-independent units, so the bar spans the usable width; Loaded can fire again
            // when the control re-enters the visual tree, and the width is then recomputed.
            this.Width = SystemParameters.WorkArea.Width;
            // The setting is read only here, so a change to it shows up only the next time Loaded
            // runs.
            string strIsOpenGatePass = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_passage_gate);
            // Only the exact string 是 shows the button; null or any other text leaves the
            // visibility set in XAML, and nothing in this control hides the button again once it
            // is shown.
            if (strIsOpenGatePass != null && strIsOpenGatePass == "是")
            {
                zenrarenBusinessTemporaryOpen.Visibility = Visibility.Visible;
            }
        }

        #endregion

        #region events

        /// <summary>
        /// 工具栏按钮点击事件
        /// </summary>
        private void ToolBarButtonClick(object sender, RoutedEventArgs e)
        {
            // A sender that isn't a ZenrarenButtonEx is ignored without any effect.
            ZenrarenButtonEx btn = sender as ZenrarenButtonEx;
            if (btn == null)
                return;

            string strBtnName = btn.Name;
            // Dispatch is by the button's x:Name string, so renaming a button in the XAML without
            // renaming its case sends the click to default, where nothing happens. The case a name
            // maps to decides the window, not the name's wording; for example, btnExit opens the
            // timed consumption window and zenrarenBusinessDetial runs the exit prompt.
            switch (strBtnName)
            {
                case "btnReserve":
                    // The log entry is written only when a host handler exists; the host then
                    // decides what reservation does, and this control opens no window for it.
                    if (Btn_Reserve_Click != null)
                    {
                        // Every log text names the operator as name(number) taken from
                        // PublicVariables.CurrentUser, so each logging case reads CurrentUser
                        // before its window opens.
                        string strContentReserve = string.Format("操作员:[{0}({1})]打开了预定窗口", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem(Constants.前台操作, strContentReserve);
                        Btn_Reserve_Click();
                    }
                    break;
                case "btnAddMember":
                    //添加会员
                    VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance.MemberAddWindow memberAddWindow = new VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance.MemberAddWindow("");
                    // Setting Owner keeps the dialog above the current main window; most cases
                    // follow the same order of create, set Owner, log, then ShowDialog.
                    memberAddWindow.Owner = PublicVariables.CurrentWindow;
                    string strContentAddMember = string.Format("操作员:[{0}({1})]打开了添加会员窗口", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem(Constants.会员管理, strContentAddMember);
                    memberAddWindow.ShowDialog();
                    break;
                case "btnUpdateMemberPwd":
                    //修改会员密码
                    VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance.MembenEditPwd memEditWindow = new VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance.MembenEditPwd();
                    memEditWindow.Owner = PublicVariables.CurrentWindow;
                    string strEditMemPwdContent = string.Format("操作员:[{0}({1})]打开了编辑会员密码窗口", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem(Constants.会员管理, strEditMemPwdContent);
                    memEditWindow.ShowDialog();
                    break;
                case "btnAddMoney":
                    // The setting picks one of two charge windows: 是 opens MemberChargeNewWindow,
                    // and anything else, including a missing value, opens MemberChargeWindow. Both
                    // branches log the same text under 会员充值, so the log does not show which window
                    // was used.
                    string isChongZhi = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_chong_zhi_zeng_song);
                    if (isChongZhi == "是")
                    {
                        //会员充值
                        VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge.MemberChargeNewWindow newWindow = new BackgroundViews.MemberManagement.MemberCharge.MemberChargeNewWindow();
                        newWindow.Owner = PublicVariables.CurrentWindow;
                        string strContentCharge = string.Format("操作员:[{0}({1})]打开了会员充值窗口 ", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem(Constants.会员充值, strContentCharge);
                        newWindow.ShowDialog();
                    }
                    else
                    {
                        //会员充值
                        VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge.MemberChargeWindow memChargeWindow = new BackgroundViews.MemberManagement.MemberCharge.MemberChargeWindow();
                        memChargeWindow.Owner = PublicVariables.CurrentWindow;
                        string strContentCharge = string.Format("操作员:[{0}({1})]打开了会员充值窗口 ", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem(Constants.会员充值, strContentCharge);
                        memChargeWindow.ShowDialog();
                    }
                    break;
                case "btnAddTime":
                    //会员增加时长
                    VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge.MemPackageTimeWindow packageWindow = new  BackgroundViews.MemberManagement.MemberCharge.MemPackageTimeWindow();
                    packageWindow.Owner = PublicVariables.CurrentWindow;
                    // Unlike most cases, the log entry is written after ShowDialog returns, so its
                    // time is when the window closed, not when it opened.
                    packageWindow.ShowDialog();
                    string strContentPackageTimeCharge = string.Format("操作员:[{0}({1})]打开了增加时长窗口", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem(Constants.会员增时, strContentPackageTimeCharge);
                    break;
                case "btnAddPackage":
                    //会员充时长
                    VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge.RechargeTimeWindow rechargeTimewindow = new BackgroundViews.MemberManagement.MemberCharge.RechargeTimeWindow();
                    rechargeTimewindow.Owner = PublicVariables.CurrentWindow;
                    string strContentTimeCharge = string.Format("操作员:[{0}({1})]打开了充时长窗口", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem(Constants.会员增时, strContentTimeCharge);
                    rechargeTimewindow.ShowDialog();
                    break;
                // This case and btnMemberSearch, MemTuckComb, MemJiCiHistory, btnConsumption,
                // zenrarenButtonDeposit and zenrarenEmpComDetial open their window without writing
                // a log entry.
                case "btnMemberManager":
                    //会员减时
                    VeltaVia.Views.BackgroundViews.MemberManagement.StatusManager.MemberSubtractTimeWindow memberSubtime = new BackgroundViews.MemberManagement.StatusManager.MemberSubtractTimeWindow();
                    memberSubtime.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                    memberSubtime.ShowDialog();
                    break;
                case "btnMemberSearch":
                    //会员查询
                    VeltaVia.Views.FrontDeskViews.MemberPage.SeekMemberWindow frontMemberManagerWindow = new VeltaVia.Views.FrontDeskViews.MemberPage.SeekMemberWindow();
                    frontMemberManagerWindow.Owner = PublicVariables.CurrentWindow;
                    frontMemberManagerWindow.ShowDialog();
                    // MemberData is read after the search window has closed; when it is non-null a
                    // second window opens for that member, otherwise the case ends with nothing
                    // more shown.
                    if(frontMemberManagerWindow.MemberData != null)
                    {
                        BackgroundViews.MemberManagement.StatusManager.MemberRushRedWindow memberRedWindow = new BackgroundViews.MemberManagement.StatusManager.MemberRushRedWindow();
                        memberRedWindow.Owner = PublicVariables.CurrentWindow;
                        // The member is handed over before ShowDialog so the second window has it
                        // from the moment it appears.
                        memberRedWindow.m_currentMemberModel = frontMemberManagerWindow.MemberData;
                        memberRedWindow.ShowDialog();
                    }
                    break;
                case "MemTuckComb":
                    BackgroundViews.BaseInfo.CommodityProjectInfo.CommodityProjectEdit commodityPro = new BackgroundViews.BaseInfo.CommodityProjectInfo.CommodityProjectEdit();
                    commodityPro.Owner = PublicVariables.CurrentWindow;
                    commodityPro.ShowDialog();
                    break;
                case "MemJiCiHistory":
                    BackgroundViews.BaseInfo.ServicesProjectInfo.AddServicesProject servicesPro = new BackgroundViews.BaseInfo.ServicesProjectInfo.AddServicesProject();
                    servicesPro.Owner = PublicVariables.CurrentWindow;
                    servicesPro.ShowDialog();
                    break;
                case "btnConsumption":
                    VeltaVia.Views.BackgroundViews.MemberManagement.SmsReminder.SmsGroupSendsWindow sms = new BackgroundViews.MemberManagement.SmsReminder.SmsGroupSendsWindow();
                    sms.Owner = PublicVariables.CurrentWindow;
                    sms.ShowDialog();
                    break;
                // This case, btnTimeConsumption, btnMemberSearch1 and btnOther are empty: the
                // click is taken and nothing happens, the same as for an unknown name.
                case "btnFastConsumption":
                    break;
                case "btnTimeConsumption":
                    break;
                case "btnConsumptionHistoryEnquiry":
                    // Unlike the other cases this only opens a popup defined in the XAML; nothing
                    // blocks and no log entry is written.
                    PopopMoreAccount.IsOpen = true;
                    break;
                case "MemRechargeTimes":
                    // Same as above, for the second popup.
                    PopopMoreAccountMem.IsOpen = true;
                    break;
                case "btnConsumerReturn":
                    VeltaVia.Views.FrontDeskViews.CommodityExpend.CommodityExpendWindow CommodityExpendWindow = new VeltaVia.Views.FrontDeskViews.CommodityExpend.CommodityExpendWindow();
                    CommodityExpendWindow.Owner = PublicVariables.CurrentWindow;
                    // The window gets setclearMainMemberInfo rather than the host delegate itself,
                    // so the host handler is looked up when the window calls back: a handler
                    // assigned or replaced later is the one used, and a null one is skipped.
                    CommodityExpendWindow.delegateClearMainMemberInfo = new VeltaVia.Views.FrontDeskViews.CommodityExpend.CommodityExpendWindow.DelegateClearMainMemberInfo(setclearMainMemberInfo);
                    string strContentcommodityExpend = string.Format("操作员:[{0}({1})]打开商品消费窗口", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem(Constants.永久性消费, strContentcommodityExpend);
                    CommodityExpendWindow.ShowDialog();
                    break;
                case "btnMemberSearch1":
                    break;
                case "btnDocumentsQuery":
                    VeltaVia.Views.FrontDeskViews.FastConsumption.FastConsumptionWindow fastConsumptionWindow = new VeltaVia.Views.FrontDeskViews.FastConsumption.FastConsumptionWindow();
                    fastConsumptionWindow.Owner = PublicVariables.CurrentWindow;
                    // Same callback bridge as the commodity consumption window, so both
                    // consumption windows clear the main member info through one host handler.
                    fastConsumptionWindow.delegateClearMainMemberInfo = new VeltaVia.Views.FrontDeskViews.FastConsumption.FastConsumptionWindow.DelegateClearMainMemberInfo(setclearMainMemberInfo);
                    string strContentFast = string.Format("操作员:[{0}({1})]打开快捷消费窗口", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem(Constants.永久性消费, strContentFast);
                    fastConsumptionWindow.ShowDialog();
                    break;
                case "btnExit":
                    VeltaVia.Views.FrontDeskViews.MeteringConsumption.MeteringConsumptionWindow metering = new VeltaVia.Views.FrontDeskViews.MeteringConsumption.MeteringConsumptionWindow();
                    metering.Owner = PublicVariables.CurrentWindow;
                    string strMetering = string.Format("操作员:[{0}({1})]打开计时消费窗口", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem(Constants.临时性消费, strMetering);
                    metering.ShowDialog();
                    break;
                case "btnOther":
                    break;
                case "btnBusinessParameterSetting":
                    VeltaVia.Views.FrontDeskViews.DocumentsQuery.ConsumerReturnWindow consumerReturnWindow = new VeltaVia.Views.FrontDeskViews.DocumentsQuery.ConsumerReturnWindow();
                    consumerReturnWindow.Owner = PublicVariables.CurrentWindow;
                    string strContentreturn = string.Format("操作员:[{0}({1})]打开消费退单窗口", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem(Constants.消费退单, strContentreturn);
                    consumerReturnWindow.ShowDialog();
                    break;
                case "zenrarenButtonMemSignIn":
                    VeltaVia.Views.FrontDeskViews.DocumentsQuery.MemberInfoWindow memberInfoWindow = new VeltaVia.Views.FrontDeskViews.DocumentsQuery.MemberInfoWindow();
                    memberInfoWindow.Owner = PublicVariables.CurrentWindow;
                    string strContentmemberInfo = string.Format("操作员:[{0}({1})]打开会员信息窗口", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem(Constants.会员资料, strContentmemberInfo);
                    memberInfoWindow.ShowDialog();
                    break;
                case "zenrarenAlarmStatus":
                    VeltaVia.Views.FrontDeskViews.DocumentsQuery.BusinessDocumentsWindow businessDocumentsWindow = new VeltaVia.Views.FrontDeskViews.DocumentsQuery.BusinessDocumentsWindow();
                    businessDocumentsWindow.Owner = PublicVariables.CurrentWindow;
                    string strContentbusinessDoc = string.Format("操作员:[{0}({1})]打开营业流水窗口", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem(Constants.营业流水, strContentbusinessDoc);
                    businessDocumentsWindow.ShowDialog();
                    break;
                // This is the element Loaded makes visible; its click here opens the consumption
                // history window, while TemporaryOpenDoorWindow is opened by
                // btnBusinessTemporaryOpen_Click instead.
                case "zenrarenBusinessTemporaryOpen":
                    VeltaVia.Views.FrontDeskViews.DocumentsQuery.ConsumptionHistoryWindow consumptionHistoryWindow = new VeltaVia.Views.FrontDeskViews.DocumentsQuery.ConsumptionHistoryWindow();
                    consumptionHistoryWindow.Owner = PublicVariables.CurrentWindow;
                    string strContenthistory = string.Format("操作员:[{0}({1})]打开消费历史窗口", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem(Constants.消费记录, strContenthistory);
                    consumptionHistoryWindow.ShowDialog();
                    break;
                case "btnReCheckOut":
                    VeltaVia.Views.FrontDeskViews.Checkout.Recheckout.RecheckoutWindow recheckoutWindow = new VeltaVia.Views.FrontDeskViews.Checkout.Recheckout.RecheckoutWindow();
                    recheckoutWindow.Owner = PublicVariables.CurrentWindow;
                    string strContentchange = string.Format("操作员:[{0}({1})]打开重新结账窗口", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem(Constants.会员结账, strContentchange);
                    recheckoutWindow.ShowDialog();
                    break;
                case "btnCheckOut":
                    //消费结账
                    if (Btn_checkout_Click != null)
                    {
                        // Logged under Constants.系统登录, the same category btnOut_Click uses when
                        // exiting, before the host handler runs.
                        string strContentcheckOut = string.Format("操作员:[{0}({1})]打开了会员结账窗口", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem(Constants.系统登录, strContentcheckOut);
                        Btn_checkout_Click();
                    }
                    break;
                case "btnShift":
                    VeltaVia.Views.FrontDeskViews.HandOverWork.HandOverWorkWindow handOverWorkWindow = new VeltaVia.Views.FrontDeskViews.HandOverWork.HandOverWorkWindow();
                    handOverWorkWindow.Owner = PublicVariables.CurrentWindow;
                    string strContentHandOverWork = string.Format("操作员:[{0}({1})]打开了交接班窗口", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem(Constants.交班历史, strContentHandOverWork);
                    handOverWorkWindow.ShowDialog();
                    break;
                case "btnBusinessParameterSetting2":
                    VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.ParameterSettingWindow parameListWindow = new VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.ParameterSettingWindow();
                    parameListWindow.Owner = PublicVariables.CurrentWindow;
                    // Bridged through settingAutoReadICCrad for the same reason as the clear
                    // callback: AutoReadICCradHandle is read at call time and may be null.
                    parameListWindow.AutoSettingAutoReadICCradHandle = new VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.ParameterSettingWindow.DelegateSettingAutoReadICCrad(settingAutoReadICCrad);
                    string strContentPara = string.Format("操作员:[{0}({1})]打开了营业参数设置窗口", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem(Constants.参数设置, strContentPara);
                    parameListWindow.ShowDialog();
                    break;
                case "btnRemoteOpen":
                    VeltaVia.Views.FrontDeskViews.MemberPage.SeekMemberWindow newSeekmemberWindow = new VeltaVia.Views.FrontDeskViews.MemberPage.SeekMemberWindow();
                    newSeekmemberWindow.Owner = PublicVariables.CurrentWindow;
                    // m_IsHairpin is set before ShowDialog so the search window has it for its
                    // whole lifetime; the btnMemberSearch case leaves it unset.
                    newSeekmemberWindow.m_IsHairpin = true;
                    newSeekmemberWindow.ShowDialog();

                    if (newSeekmemberWindow.MemberData!=null)
                    {
                        // Both conditions must hold, a returned member and m_IsConfirm true;
                        // otherwise the case ends without any message.
                        if (newSeekmemberWindow.m_IsConfirm)
                        {
                            // A member with no card status is treated as not normal and gets the
                            // notice. The raw number is cast to
                            // MemberCardStatus, and only 正常卡 continues to the send-card window.
                            GarviTro.BLL.MemberManagement.MemberProfileManager.MemberCardStatus? memberCardStatus =
                                (GarviTro.BLL.MemberManagement.MemberProfileManager.MemberCardStatus?)
                                newSeekmemberWindow.MemberData.i_card_status;
                            if (memberCardStatus == GarviTro.BLL.MemberManagement.MemberProfileManager.MemberCardStatus.MemberCardStatusHaveCard)
                            {
                                VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance.MemberAddWindow loginWindow = new BackgroundViews.MemberManagement.DataMaintainance.MemberAddWindow(newSeekmemberWindow.MemberData.v_no, VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance.EMemberOperate.SendCard, newSeekmemberWindow.MemberData.v_card_no);
                                // Owner here is CurrentShowWindow, not the CurrentWindow used by
                                // the other cases in this handler.
                                loginWindow.Owner = Modules.StaticVariables.PublicVariables.CurrentShowWindow;
                                loginWindow.ShowDialog();
                            }
                            else
                            {
                                // Message and caption are looked up by key through
                                // LanauageManager; G00010 is also the caption both exit prompts
                                // use.
                                MessageBoxHelper.ShowInfo(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("M00025"),
                                    VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("G00010"));
                                // return ends the handler; since nothing follows the switch, it
                                // has the same effect as break.
                                return;
                            }
                        }
                    }
                   
                    break;
                case "zenrarenButtonDeposit":
                    VeltaVia.Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry.MemFillingTimesWindow memFillingTimesWindow = new BackgroundViews.ReportsCenter.OperatingStatementEnquiry.MemFillingTimesWindow();
                    memFillingTimesWindow.Owner = PublicVariables.CurrentWindow;
                    memFillingTimesWindow.ShowDialog();
                    break;
                case "zenrarenBusinessDetial":
                    //退出
                    bool isExit = MessageBoxHelper.ShowConfirm(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("M00002") + PublicVariables.SoftClientName + VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("M00103"),
                        VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("G00010"));
                    // Declining leaves everything running; confirming never returns, because
                    // Environment.Exit ends the process.
                    if (isExit)
                    {
                        try
                        {
                            // BeginLogoutServer only starts the call, with no callback or state,
                            // and nothing waits for it to finish; any exception thrown while
                            // starting it is swallowed so the exit still happens.
                            QuaviNex.Core.DataServerHelper.IServer.BeginLogoutServer(Modules.StaticVariables.PublicVariables.CurrentClientStation, null, null);
                        }
                        catch
                        {

                        }

                        // Exit code 0; the process ends without going through the windows' closing
                        // events, and unlike btnOut_Click this path writes no log entry.
                        System.Environment.Exit(0);
                    }
                    break;
                case "zenrarenEmpComDetial":
                    VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance.MemberSignInWindow memberSignInWindow = new BackgroundViews.MemberManagement.DataMaintainance.MemberSignInWindow();
                    memberSignInWindow.Owner = PublicVariables.CurrentWindow;
                    memberSignInWindow.ShowDialog();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Forwards to delegateClearMainMemberInfo when it is set; it is handed to child windows as
        /// their callback so they never hold the host's delegate directly.
        /// </summary>
        private void setclearMainMemberInfo()
        {
            if (delegateClearMainMemberInfo != null)
            {
                delegateClearMainMemberInfo();
            }
        }

        /// <summary>
        /// 设置自动读卡
        /// </summary>
        private void settingAutoReadICCrad()
        {
            // Forwards the parameter window's call to AutoReadICCradHandle; a null handler makes
            // the call a no-op.
            if (AutoReadICCradHandle != null)
            {
                AutoReadICCradHandle();
            }
        }

        /// <summary>
        /// 关于点击事件
        /// </summary>
        private void btnAbout_Click(object sender, RoutedEventArgs e)
        {
            // Shown without an Owner and without a log entry, unlike most windows opened by this
            // control.
            VeltaVia.Views.BackgroundViews.SystemManagement.About.AboutUsWindow abortuswindow = new BackgroundViews.SystemManagement.About.AboutUsWindow();
            abortuswindow.ShowDialog();
        }

        /// <summary>
        /// 收银员密码修改按钮点击事件
        /// </summary>
        private void btnUpdateOpPassword_Click(object sender, RoutedEventArgs e)
        {
            //收银员密码修改
            VeltaVia.Views.BackgroundViews.SystemManagement.Operator.OperatorPwdReset opPwdEditWindow = new BackgroundViews.SystemManagement.Operator.OperatorPwdReset();
            // Also shown with no Owner and no log entry.
            opPwdEditWindow.ShowDialog();
        }

        /// <summary>
        /// 退出系统点击事件
        /// </summary>
        private void btnOut_Click(object sender, RoutedEventArgs e)
        {
            // Same confirm text and caption as the zenrarenBusinessDetial case in
            // ToolBarButtonClick.
            if (MessageBoxHelper.ShowConfirm(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("M00002") + PublicVariables.SoftClientName + VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("M00103"),
                VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("G00010")))
            {
                try
                {
                    QuaviNex.Core.DataServerHelper.IServer.BeginLogoutServer(Modules.StaticVariables.PublicVariables.CurrentClientStation, null, null);
                }
                catch
                {

                }

                // The exit entry is written after the logout call has started and just before the
                // process ends, so it is the last thing this path logs.
                string strOutContentLogin = string.Format("操作员:[{0}({1})]退出系统", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                SystemLogger.InsertLoggerToSystem(Constants.系统登录, strOutContentLogin);

                System.Environment.Exit(0);
            }
        }

        /// <summary>
        /// 意见反馈
        /// </summary>
        private void btnCustomerService_Click(object sender, RoutedEventArgs e)
        {
            VeltaVia.Views.FunctionViews.FeedbackView feedback = new FunctionViews.FeedbackView();
            // Owner is set only when CurrentWindow exists, while the other handlers here assign it
            // without checking.
            if (Modules.StaticVariables.PublicVariables.CurrentWindow != null)
            {
                feedback.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
            }
            string strleave = string.Format("操作员:[{0}({1})]打开了意见反馈窗口", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem(Constants.意见反馈, strleave);
            feedback.ShowDialog();
        }

        /// <summary>
        /// 寄存业务
        /// </summary>
        private void btnBusinessDeposit_Click(object sender, RoutedEventArgs e)
        {
          VeltaVia.Views.FrontDeskViews.StorageService.StorageServiceWindow StorageWindow = new VeltaVia.Views.FrontDeskViews.StorageService.StorageServiceWindow();
            StorageWindow.Owner = PublicVariables.CurrentWindow;
            string strContentStorage = string.Format("操作员:[{0}({1})]打开了寄存业务窗口", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            // Logged under Constants.会员资料, the same category the zenrarenButtonMemSignIn case
            // uses.
            SystemLogger.InsertLoggerToSystem(Constants.会员资料, strContentStorage);
            StorageWindow.ShowDialog();
        }

        /// <summary>
        /// 营业详情
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBusinessDetial_Click(object sender, RoutedEventArgs e)
        {
            // Follows the create, set Owner, log, ShowDialog order, logging under 营业统计; the
            // handlers below differ only in window type and log category.
            VeltaVia.Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry.OpenStatisticsDetailReport OpenStatisticsDetailReportWindow = new BackgroundViews.ReportsCenter.OperatingStatementEnquiry.OpenStatisticsDetailReport();
            OpenStatisticsDetailReportWindow.Owner = PublicVariables.CurrentWindow;
            string strContentStatistics = string.Format("操作员:[{0}({1})]打开了开房统计明细窗口", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem(Constants.营业统计, strContentStatistics);
            OpenStatisticsDetailReportWindow.ShowDialog();
        }

        /// <summary>
        /// 人员提成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEmployeeCommission_Click(object sender, RoutedEventArgs e)
        {
          VeltaVia.Views.BackgroundViews.EmployeeManagement.CommissionStatisticsForms.EmpComDetailWindow EmpComDetailWindow = new BackgroundViews.EmployeeManagement.CommissionStatisticsForms.EmpComDetailWindow();
            EmpComDetailWindow.Owner = PublicVariables.CurrentWindow;
            string strContentempCommission = string.Format("操作员:[{0}({1})]打开了人员提成统计窗口", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem(Constants.人员提成, strContentempCommission);
            EmpComDetailWindow.ShowDialog();
        }

        /// <summary>
        /// 报警状态
        /// </summary>
        private void btnBusinessReviews_Click(object sender, RoutedEventArgs e)
        {
          VeltaVia.Views.FrontDeskViews.AlarmStatusInquire.AlarmStatusInquireWindow alarmStatusInquire = new VeltaVia.Views.FrontDeskViews.AlarmStatusInquire.AlarmStatusInquireWindow();
            alarmStatusInquire.Owner = PublicVariables.CurrentWindow;
            string strContentAlarmStatus = string.Format("操作员:[{0}({1})]打开了报警状态窗口", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem(Constants.报警状态, strContentAlarmStatus);
            alarmStatusInquire.ShowDialog();
        }
        /// <summary>
        /// 临时开通道
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBusinessTemporaryOpen_Click(object sender, RoutedEventArgs e)
        {
          // The log entry comes before ShowDialog, so it records the opening even if the window is
          // closed straight away.
          VeltaVia.Views.BackgroundViews.FrontManagement.PassageGate.TemporaryOpenDoorWindow temporaryOpenDoorWindow = new BackgroundViews.FrontManagement.PassageGate.TemporaryOpenDoorWindow();
            temporaryOpenDoorWindow.Owner = PublicVariables.CurrentWindow;
            string strContentPassageGate = string.Format("操作员:[{0}({1})]打开了临时开通道窗口", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem(Constants.开道开门, strContentPassageGate);
            temporaryOpenDoorWindow.ShowDialog();
        }



        #endregion
    }
}
