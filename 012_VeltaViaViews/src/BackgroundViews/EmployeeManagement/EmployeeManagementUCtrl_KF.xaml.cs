/*
 * Opens the employee-management windows chosen from a module card panel and from report buttons,
 * and gives each window the current main window as its owner. The Loaded handler connects
 * OpenNewForm to the panel, so module clicks do nothing until the control has loaded. OpenNewForm
 * picks a window by the clicked item's ModuleName. EmpServiceComDetail picks one by the sending
 * button's Name after an authority check. One service-commission branch goes through
 * InsertNewWindowIntoTab instead, which reuses an open window tagged with the same page key rather
 * than creating a second one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using FenteTia.Controls.Buttons;
using GarviTro.VersionManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules;
using VeltaVia.ViewModels;
using VeltaVia.Views.BackgroundViews.BaseInfo.RosterRoles;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.AttendanceShift;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.CardRechargeCommission;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.CommissionStatisticsForms;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeAttendance;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeCommission;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeInfo;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeParameter;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeSalary;
using VeltaVia.Views.BackgroundViews.GuestRoomControls;
using VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms;
using VeltaVia.Views.FrontDeskViews.ClockRoomManager;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement
{
    public partial class EmployeeManagementUCtrl_KF : UserControl
    {
        public EmployeeManagementUCtrl_KF()
        {
            InitializeComponent();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler is assigned to ModuleClickedEvent rather than added to it. A second
            // Loaded event therefore replaces the handler instead of adding a duplicate that would
            // open every window twice.
            CardPannelControl.ModuleClickHandle handle = new CardPannelControl.ModuleClickHandle(OpenNewForm);
            moduleControlPanel.ModuleClickedEvent = handle;
        }
        private void OpenNewForm(ModuleItem moduleItem)
        {
            // A null item is ignored. A ModuleName that matches no case falls through the switch
            // and opens nothing, so these strings must match the panel's module names exactly.
            if (moduleItem == null) return;
            switch (moduleItem.ModuleName)
            {
                case "绩效/提成参数":
                    // Every case in this switch builds a new window and calls ShowDialog.
                    // ShowDialog blocks until the user closes the window. Setting Owner keeps the
                    // window above the main window and ties it to the main window when that window
                    // is minimized or closed.
                    EmployeeParameter.BasicParameter basicParameter = new EmployeeParameter.BasicParameter() { Owner = PublicVariables.CurrentWindow };
                    basicParameter.ShowDialog();
                    break;
                case "员工档案":
                    EmployeeInfo.EmployeeInfos employeeInfos = new EmployeeInfo.EmployeeInfos() { Owner = PublicVariables.CurrentWindow };
                    employeeInfos.ShowDialog();
                    break;
                case "员工工资管理":
                    EmployeeSalary.SalaryManagr salary = new EmployeeSalary.SalaryManagr() { Owner = PublicVariables.CurrentWindow };
                    salary.ShowDialog();
                    break;
                case "服务提成":
                    // The setting is compared with the exact string "Y". Any other value,
                    // including null, empty or lowercase "y", falls to the version-based dialogs
                    // in the else branch.
                    string estate = ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.GetStaffManagerSettingForKey(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_enabled_staff_or_Duty_commission);
                    if (estate == "Y")
                    {
                        // This is the modeless path. If a window tagged "staffcommsetting" is
                        // already open, it is brought to the front instead of being opened again.
                        InsertNewWindowIntoTab.AddTabPagesOrUpdate("staffcommsetting", "员工提成设置");
                    }
                    else
                    {
                        // The FastDevelopment and PureDevelopment versions open
                        // EmployeeServeCommission. Every other version opens
                        // EmployeeServeCommissions, the same window type that the modeless path
                        // creates, but here as a modal dialog.
                        switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
                        {
                            case SoftVersionType.FastDevelopment:
                            case SoftVersionType.PureDevelopment:
                                EmployeeServeCommission commissions = new EmployeeServeCommission() { Owner = PublicVariables.CurrentWindow };
                                commissions.ShowDialog();
                                break;
                            default:
                                EmployeeServeCommissions commissions1 = new EmployeeServeCommissions() { Owner = PublicVariables.CurrentWindow };
                                commissions1.ShowDialog();
                                break;
                        }
                    }
                    break;
                case "商品提成":
                    EmployeeGoodsCommission commission = new EmployeeGoodsCommission() { Owner = PublicVariables.CurrentWindow };
                    commission.ShowDialog();
                    break;
                case "绩效提成":
                    PerformanceCommission performance = new PerformanceCommission() { Owner = PublicVariables.CurrentWindow };
                    performance.ShowDialog();
                    break;
                case "会员充值提成":
                    MemberPushMoneySet memberPushMoney = new MemberPushMoneySet() { Owner = PublicVariables.CurrentWindow };
                    memberPushMoney.ShowDialog();
                    break;
                case "员工考勤":
                    EmpAttendanceManage attendanceManage = new EmpAttendanceManage() { Owner = PublicVariables.CurrentWindow };
                    attendanceManage.ShowDialog();
                    break;
                case "排班角色设置":
                    RosterRolesMainWindow rolesMainWindow = new RosterRolesMainWindow() { Owner = PublicVariables.CurrentWindow };
                    rolesMainWindow.ShowDialog();
                    break;
                case "员工排班设置":
                    AttendanceShiftInfo attendanceShiftInfo = new AttendanceShiftInfo() { Owner = PublicVariables.CurrentWindow };
                    attendanceShiftInfo.ShowDialog();
                    break;
                case "考勤机配置":
                    // This window comes from the front-desk views. It is opened with isBackstage
                    // set to true, alongside the usual Owner.
                    SystemSettingsWindow systemSettingsWindow = new SystemSettingsWindow()
                    {
                        Owner = PublicVariables.CurrentWindow,
                        isBackstage = true
                    };
                    systemSettingsWindow.ShowDialog();
                    break;
            }
        }

        #region 功能方法

        /// <summary>
        /// 员工服务提成明细
        /// </summary>
        private void EmpServiceComDetail(object sender, RoutedEventArgs e)
        {
            // Only NumberButton senders are handled. The button's Name chooses the window, so a
            // renamed or unlisted button reaches the default case and opens nothing.
            NumberButton button = sender as NumberButton;
            if (button == null) return;
            string name = button.Name;
            switch (name)
            {
                case "BtnServiceComDetail":
                    // Each case checks an authority key before creating its window. If the check
                    // fails, the method returns without opening anything.
                    if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority("BtnServiceComDetail")) return;
                    EmpComDetailWindow empComDetail = new EmpComDetailWindow() { Owner = PublicVariables.CurrentWindow };
                    empComDetail.ShowDialog();
                    break;
                case "BtnStaffCommissionCollect":
                    if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority("BtnStaffCommissionCollect")) return;
                    EmployeeComCollectWindow comCollect = new EmployeeComCollectWindow() { Owner = PublicVariables.CurrentWindow };
                    comCollect.ShowDialog();
                    break;
                case "BtnStaffGoodsComDetail":
                    if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority("BtnStaffGoodsComDetail")) return;
                    EmpGoodsComDetailWindow goodsCom = new EmpGoodsComDetailWindow() { Owner = PublicVariables.CurrentWindow };
                    goodsCom.ShowDialog();
                    break;
                case "BtnStaffServiceComDetail":
                    if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority("BtnStaffServiceComDetail")) return;
                    EmpServiceComDetailWindow serviceComDetail = new EmpServiceComDetailWindow() { Owner = PublicVariables.CurrentWindow };
                    serviceComDetail.ShowDialog();
                    break;
                case "BtnStaffPerforManceComDetail":
                    if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority("BtnStaffPerforManceComDetail")) return;
                    EmpPerformanceCollectWindow performanceCollectWindow = new EmpPerformanceCollectWindow() { Owner = PublicVariables.CurrentWindow };
                    performanceCollectWindow.ShowDialog();
                    break;
                case "BtnStaffSalaryComCollect":
                    if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority("BtnStaffSalaryComCollect")) return;
                    EmployeeSalaryComCollectWindow salaryCollectWindow = new EmployeeSalaryComCollectWindow() { Owner = PublicVariables.CurrentWindow };
                    salaryCollectWindow.ShowDialog();
                    break;
                case "BtnStaffAddtendance":
                    if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority("BtnServiceComDetail")) return;
                    EmpAttendanceRecordWindow emp = new EmpAttendanceRecordWindow() { Owner = PublicVariables.CurrentWindow };
                    emp.ShowDialog();
                    break;
                default:
                    break;
            }
        }
        #endregion

    }

    /// <summary>
    /// 打开或前置一个功能页面。后台主窗口没有页签区，页面以非模态窗口打开，
    /// 同一页面键只开一个窗口，再次打开时把已开的窗口前置。
    /// </summary>
    public static class InsertNewWindowIntoTab
    {
        /// <summary>
        /// Looks for an open window whose Tag equals pageKey and activates it if found. Otherwise
        /// it builds the window for that key, tags it and shows it modelessly. pageKey must not be
        /// null, because Equals is called on it.
        /// </summary>
        public static void AddTabPagesOrUpdate(string pageKey, string title)
        {
            foreach (Window opened in Application.Current.Windows)
            {
                // string.Equals(object) is true only when Tag is a string with the same
                // characters. Untagged windows, and windows tagged with anything other than a
                // string, never match. For example, a Tag of "staffcommsetting" matches the key
                // "staffcommsetting".
                if (pageKey.Equals(opened.Tag))
                {
                    // The existing window is brought to the front and keeps its current title. The
                    // title passed in is used only for a newly created window.
                    opened.Activate();
                    return;
                }
            }
            Window page = null;
            // "staffcommsetting" is the only key that produces a window. For any other key, page
            // stays null and the method returns without showing anything.
            switch (pageKey)
            {
                case "staffcommsetting":
                    page = new EmployeeServeCommissions();
                    break;
            }
            if (page == null)
            {
                return;
            }
            // The Tag is set before Show, so the next call with the same key finds this window.
            // Show returns at once, unlike the ShowDialog calls above, so the caller continues
            // while the window stays open.
            page.Tag = pageKey;
            page.Title = title;
            page.Owner = PublicVariables.CurrentWindow;
            page.Show();
        }
    }
}
