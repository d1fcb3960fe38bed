/*
 * Serves as a launcher panel for employee-management dialogs and employee reports, and adapts
 * which roster and shift controls are shown. The constructor builds the XAML tree, then sets
 * control visibility from the running software version and a clock-type parameter read from the
 * database. Two click handlers split the buttons by type: ZenrarenButtonEx buttons open setup
 * dialogs, and NumberButton buttons open reports after a per-report version check. Each handler
 * switches on the clicked button's Name and opens a modal window owned by
 * PublicVariables.CurrentWindow. After the roster parameter dialog closes, visibility is
 * recomputed, so a clock-type value changed while it was open takes effect at once.
 */
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls.Buttons;
using GarviTro.VersionManager;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.CardRechargeCommission;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.CommissionStatisticsForms;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeAttendance;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeCommission;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeInfo;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeParameter;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeSalary;
using VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement
{
    /// <summary>
    /// EmployeeManagementUCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class EmployeeManagementUCtrl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// 员工管理
        /// </summary>
        public EmployeeManagementUCtrl()
        {
            // Must run before the visibility method below, because that method sets properties on
            // named XAML elements such as WordRulesSchedulingScheme and BtnWordRulesFormBtn, which
            // only exist once the tree is built.
            InitializeComponent();
            //指挥系统的行规设置根据不同功能设置显示控件
            Set_WordRulesSchedulingSchemeByFunModuel();
        }

        #region 系统按钮处理

        /// <summary>
        /// Click handler for the system setup buttons. It dispatches on the button's x:Name string,
        /// so renaming a button in XAML without renaming its case here leaves the button doing
        /// nothing when clicked.
        /// </summary>
        private void BtnHandlerEvent(object sender, RoutedEventArgs e)
        {
            // Only ZenrarenButtonEx senders are handled. Any other sender is ignored without notice.
            var button = sender as ZenrarenButtonEx;
            if (button == null)
            {
                return;
            }
            var btnName = button.Name;
            // The string match is exact and case-sensitive, and there is no default case, so a
            // Name that matches no case falls through with no window and no message.
            switch (btnName)
            {
                case "EmployeeParamentBtn"://员工核心参数
                    {
                        var parameterWindow = new BasicParameter();
                        // Setting Owner before ShowDialog ties the dialog to the current main
                        // window. ShowDialog then blocks this handler until the dialog closes, and
                        // the same pattern repeats in every case.
                        parameterWindow.Owner = PublicVariables.CurrentWindow;
                        parameterWindow.ShowDialog();
                        break;
                    }
                case "EmployeeInfoBtn"://员工信息
                    {
                        var employeeInfosWindow = new EmployeeInfos();
                        employeeInfosWindow.Owner = PublicVariables.CurrentWindow;
                        employeeInfosWindow.ShowDialog();
                        break;
                    }
                case "SalaryManagementBtn"://薪资核算管理
                    {
                        var salaryManageWindow = new SalaryManagr();
                        salaryManageWindow.Owner = PublicVariables.CurrentWindow;
                        salaryManageWindow.ShowDialog();
                        break;
                    }
                case "EmployeeServeCommissionBtn"://员工服务提成设置
                    {
                        // The staff-or-duty commission setting is read again on every click. The
                        // value "2" shows the notice and returns before any window is created. Any
                        // other value, including null or empty, goes on to open a dialog; for
                        // example "1" opens the service commission window.
                        var isChooseStafforGood = EmployeeParameterSetting.GetStaffManagerSettingForKey(EmployeeParameterSetting.i_enabled_staff_or_Duty_commission);
                        if (isChooseStafforGood == "2")
                        {
                            MessageBoxHelper.Show("系统参数“嵌套开房业绩分佣”启用为‘按员工提成’,请另选设置。", "提示");
                            return;
                        }
                        // The window class depends on the version. ProSingle_13 and
                        // QingDaoKongZhongKa share EmployeeServeCommission, and every other
                        // version, Pro_12 and Pro_Web_14 included, gets EmployeeServeCommissions.
                        switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
                        {
                            case SoftVersionType.ProSingle_13: //单机版
                            case SoftVersionType.QingDaoKongZhongKa:
                                {
                                    var serveWindow = new EmployeeServeCommission();
                                    serveWindow.Owner = PublicVariables.CurrentWindow;
                                    serveWindow.ShowDialog();
                                    break;
                                }
                            default://网版
                                var serveWindows = new EmployeeServeCommissions();
                                serveWindows.Owner = PublicVariables.CurrentWindow;
                                serveWindows.ShowDialog();
                                break;
                        }
                        break;
                    }
                case "EmployeeGoodsCommissionBtn"://商品提成绩效设置
                    {
                        // This repeats the "2" check from the service commission case, so both
                        // buttons are blocked by the same setting. A change to that rule has to be
                        // made in both places.
                        var isChooseStafforGood = EmployeeParameterSetting.GetStaffManagerSettingForKey(EmployeeParameterSetting.i_enabled_staff_or_Duty_commission);
                        if (isChooseStafforGood == "2")
                        {
                            MessageBoxHelper.Show("系统参数“嵌套开房业绩分佣”启用为‘按员工提成’,请另选设置。", "提示");
                            return;
                        }
                        var goodsWindow = new EmployeeGoodsCommission();
                        goodsWindow.Owner = PublicVariables.CurrentWindow;
                        goodsWindow.ShowDialog();
                        break;
                    }
                case "PerformanceCommissionBtn"://绩效提成设置
                    {
                        var performanceCommissionWindow = new PerformanceCommission();
                        performanceCommissionWindow.Owner = PublicVariables.CurrentWindow;
                        performanceCommissionWindow.ShowDialog();
                        break;
                    }
                case "MemberPushMoneySetBtn"://会员充值推贝设置
                    {
                        var paymentCommissionSetWindow = new MemberPushMoneySet();
                        paymentCommissionSetWindow.Owner = PublicVariables.CurrentWindow;
                        paymentCommissionSetWindow.ShowDialog();
                        break;
                    }
                case "BtnEmpAttendanceManagement"://员工考勤管理
                    {
                        var attendanceManageWindow = new EmpAttendanceManage();
                        attendanceManageWindow.Owner = PublicVariables.CurrentWindow;
                        attendanceManageWindow.ShowDialog();
                        break;
                    }
                case "BtnWordRulesFormBtn"://行规表
                    {
                        // The type is fully qualified because its namespace is not among the
                        // usings above. The same holds for the shift and system settings windows
                        // below.
                        var rosterRolesMainWindow = new VeltaVia.Views.BackgroundViews.BaseInfo.RosterRoles.RosterRolesMainWindow();
                        rosterRolesMainWindow.Owner = PublicVariables.CurrentWindow;
                        rosterRolesMainWindow.ShowDialog();
                        break;
                    }
                case "BtnWordRulesAttendanceShift"://班次
                    {
                        var attendanceShiftInfoWindow = new VeltaVia.Views.BackgroundViews.EmployeeManagement.AttendanceShift.AttendanceShiftInfo();
                        attendanceShiftInfoWindow.Owner = PublicVariables.CurrentWindow;
                        attendanceShiftInfoWindow.ShowDialog();
                        break;
                    }
                case "BtnWordRulesParameters"://行规参数
                    {
                        var systemSettingWindow = new VeltaVia.Views.FrontDeskViews.ClockRoomManager.SystemSettingsWindow();
                        systemSettingWindow.Owner = PublicVariables.CurrentWindow;
                        // The flag is set before ShowDialog so that it is already in place when
                        // the window's modal loop starts.
                        systemSettingWindow.isBackstage = true;
                        // ShowDialog returns only after the window closes, so the refresh below
                        // reads the clock type as it stands after any edits made in the dialog.
                        systemSettingWindow.ShowDialog();
                        //指挥系统的行规设置根据不同功能设置显示控件
                        Set_WordRulesSchedulingSchemeByFunModuel();
                        break;
                    }
            }
        }
        #endregion

        #region 报表按钮处理

        /// <summary>
        /// Click handler for the report buttons. Each case first asks
        /// CurrentVersion.ConditionReportFormExistsByFuncModconditon about a report key, and when
        /// that returns false it exits silently, with no message and no window.
        /// </summary>
        private void btnCommHandlerEvent(object sender, RoutedEventArgs e)
        {
            // Report buttons are NumberButton, not ZenrarenButtonEx. A report button wired to
            // BtnHandlerEvent would be ignored there, and the reverse is also true.
            var button = sender as NumberButton;
            if (button == null)
            {
                return;
            }
            var btnName = button.Name;
            switch (btnName)
            {
                case "BtnServiceComDetail"://服务提成明细表
                    {
                        // The key string is passed verbatim. It must match a key the version
                        // manager recognises, or this report can never be opened.
                        if (!PublicVariables.CurrentVersion.ConditionReportFormExistsByFuncModconditon("yuangongtichengmingxibiao"))
                        {
                            return;
                        }
                        var empComDetailWindow = new EmpComDetailWindow();
                        empComDetailWindow.Owner = PublicVariables.CurrentWindow;
                        empComDetailWindow.ShowDialog();
                        break;
                    }
                case "BtnStaffCommissionCollect"://员工提成汇总表
                    {
                        if (!PublicVariables.CurrentVersion.ConditionReportFormExistsByFuncModconditon("yonghutichehuizongbiao"))
                        {
                            return;
                        }
                        // Each case body has its own braces, so the repeated local name
                        // empComDetailWindow is scoped to its block and does not clash.
                        var empComDetailWindow = new EmployeeComCollectWindow();
                        empComDetailWindow.Owner = PublicVariables.CurrentWindow;
                        empComDetailWindow.ShowDialog();
                        break;
                    }
                case "BtnStaffGoodsComDetail":
                    {
                        if (!PublicVariables.CurrentVersion.ConditionReportFormExistsByFuncModconditon("yonggongpintichengmingxibiao"))
                        {
                            return;
                        }
                        var empComDetailWindow = new EmpGoodsComDetailWindow();
                        empComDetailWindow.Owner = PublicVariables.CurrentWindow;
                        empComDetailWindow.ShowDialog();
                        break;
                    }
                case "BtnStaffServiceComDetail":
                    {
                        if (!PublicVariables.CurrentVersion.ConditionReportFormExistsByFuncModconditon("yonghufuwutichengmingxibiao"))
                        {
                            return;
                        }
                        var empComDetailWindow = new EmpServiceComDetailWindow();
                        empComDetailWindow.Owner = PublicVariables.CurrentWindow;
                        empComDetailWindow.ShowDialog();
                        break;
                    }
                case "BtnStaffPerforManceComDetail":
                    {
                        if (!PublicVariables.CurrentVersion.ConditionReportFormExistsByFuncModconditon("yonghujixiaotichengmingxibiao"))
                        {
                            return;
                        }
                        var empComDetailWindow = new EmpPerformanceCollectWindow();
                        empComDetailWindow.Owner = PublicVariables.CurrentWindow;
                        empComDetailWindow.ShowDialog();
                        break;
                    }
                case "BtnStaffSalaryComCollect"://员工薪资提成汇总
                    {
                        if (!PublicVariables.CurrentVersion.ConditionReportFormExistsByFuncModconditon("yuangonggongzitichehuizongbiao"))
                        {
                            return;
                        }
                        var empComDetailWindow = new EmployeeSalaryComCollectWindow();
                        empComDetailWindow.Owner = PublicVariables.CurrentWindow;
                        empComDetailWindow.ShowDialog();
                        break;
                    }
                case "BtnStaffAddtendance"://员工考勤记录
                    {
                        if (!PublicVariables.CurrentVersion.ConditionReportFormExistsByFuncModconditon("yuangongtichengmingxibiao"))
                        {
                            return;
                        }
                        var empAttendanceWindow = new EmpAttendanceRecordWindow();
                        empAttendanceWindow.Owner = PublicVariables.CurrentWindow;
                        empAttendanceWindow.ShowDialog();
                        break;
                    }
                case "btnStaffWorkDetail"://员工工作明细
                    {
                        if (!PublicVariables.CurrentVersion.ConditionReportFormExistsByFuncModconditon("baobiao_yuangongkongzhongwork"))
                        {
                            return;
                        }
                        // As in the other report cases, the dialog is modal and owned by the
                        // current window, so the panel stays blocked until the report closes.
                        var empAttendanceWindow = new EmpWorkServeWindow();
                        empAttendanceWindow.Owner = PublicVariables.CurrentWindow;
                        empAttendanceWindow.ShowDialog();
                        break;
                    }
            }
        }
        #endregion

        #region 内部方法
        /// <summary>
        /// 指挥系统的行规设置根据不同功能设置显示控件
        /// </summary>
        private void Set_WordRulesSchedulingSchemeByFunModuel()
        {
            // Collapsing the section first sets its default. Versions whose branch never makes it
            // visible (Pro_12, Pro_Web_14, ChengDuKongZhongKa_21 and any version without a case)
            // end with it hidden. This also resets the result of an earlier run when the method is
            // called again after the parameter dialog.
            WordRulesSchedulingScheme.Visibility = Visibility.Collapsed; //指挥系统模块行规方案
            // The clock type is fetched on every call rather than kept in a field, which is what
            // lets the refresh after the parameter dialog pick up a new value.
            string v_clock_type = WorkParamenterSetting.GetSystemParameterSettingForKeyFromDB
               (WorkParamenterSetting.v_row_clock_type);
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                // Pro_12 and Pro_Web_14 leave everything as set above. The section stays
                // collapsed, and the two inner buttons keep whatever visibility they already had.
                case SoftVersionType.Pro_12://后台版
                    break;
                case SoftVersionType.ProSingle_13: //单机版
                    WordRulesSchedulingScheme.Visibility = Visibility.Visible;
                    // Only the exact string "0" shows the roster form button and hides the shift
                    // button. Any other value, including null or empty, does the reverse; for
                    // example "1" shows BtnWordRulesAttendanceShift and hides BtnWordRulesFormBtn.
                    if (v_clock_type == "0")
                    {
                        //普通
                        BtnWordRulesFormBtn.Visibility = Visibility.Visible;
                        BtnWordRulesAttendanceShift.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        //班次制
                        BtnWordRulesFormBtn.Visibility = Visibility.Collapsed;
                        BtnWordRulesAttendanceShift.Visibility = Visibility.Visible;
                    }
                    break;
                case SoftVersionType.Pro_Web_14://网络版
                    break;
                // This uses the same logic as ProSingle_13. The two branches must be kept in step
                // if the clock-type rule changes.
                case SoftVersionType.QingDaoKongZhongKa:
                    WordRulesSchedulingScheme.Visibility = Visibility.Visible;
                    if (v_clock_type == "0")
                    {
                        //普通
                        BtnWordRulesFormBtn.Visibility = Visibility.Visible;
                        BtnWordRulesAttendanceShift.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        //班次制
                        BtnWordRulesFormBtn.Visibility = Visibility.Collapsed;
                        BtnWordRulesAttendanceShift.Visibility = Visibility.Visible;
                    }
                    break;
                // For this version the section stays collapsed from the first line. Only the shift
                // button is hidden explicitly, and BtnWordRulesFormBtn keeps its current
                // visibility.
                case SoftVersionType.ChengDuKongZhongKa_21:
                    BtnWordRulesAttendanceShift.Visibility = Visibility.Collapsed;
                    // The report button's caption is replaced with fixed text only for this
                    // version. Every other version keeps the caption defined in XAML.
                    btnStaffWorkDetail.Content = "员工工作明细";
                    break;
            }

        }
        #endregion
    }
}
