/*
 * Lets an operator put staff back on duty. It works either on one employee found by the number
 * typed into the search box, or on every employee assigned to the attendance shift picked in the
 * combo box. The confirm handler picks the path from the selected tab. The single-employee path
 * reruns the search handler, which stores its result in the empStaffModel field, and then acts on
 * that field. Each saved employee gets status 1, type 0 and the current on-duty time, followed by
 * a system log line, an employee message and an attendance record.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.EmployeeManagerMCB;
using VeltaVia.Modules;
using VeltaVia.Modules.StaticVariables;
using FenteTia.Controls.TextBoxs;
using GarviTro.BLL.Login;

namespace VeltaVia.Views.FrontDeskViews.ClockRoomManager
{
    /// <summary>
    /// CircleCancellationWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CircleCancellationWindow : WindowBase
    {
        /// <summary>
        /// Optional employee set by the caller before the window loads; only its StaffModel.v_no is
        /// read, to prefill the search box.
        /// </summary>
        public AttendanceStaffInfo EmpStaffModel;
        public CircleCancellationWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Result of the latest search: null when no employee matches, and left as set by any
        /// earlier search when the box is empty.
        /// </summary>
        emp_staff_info empStaffModel;
        /// <summary>
        /// 确定按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            // Tab 0 handles one searched employee and tab 1 a whole shift; any other index does
            // nothing.
            if (TabControlType.SelectedIndex == 0)
            {
                // Reruns the lookup so the current text is used; the handler ignores both
                // arguments, so nulls are fine.
                tzxTextBoxExSearch_OnSearch(null, null);
                if (empStaffModel == null)
                {
                    return;
                }
                // Status 1 is the value this method writes for on duty, so an employee already in
                // that state is only reported.
                if (empStaffModel.i_status == 1)
                {
                    MessageBoxHelper.Information(Constants.txsbzw_HaveClockOn, Constants.Hint_DropDialogTitle);
                    return;
                }
                // Status 3 is handed to LoginManager.ChangeEmployeeOnDutyResetState instead of
                // being updated here, and the window stays open.
                if (empStaffModel.i_status == 3)
                {
                    LoginManager.ChangeEmployeeOnDutyResetState(empStaffModel);
                    return;
                }
                empStaffModel.i_type = 0;
                empStaffModel.i_status = 1;
                empStaffModel.t_sb_time = DateTime.Now;
                // Logging, messaging and the attendance record all wait on a successful update.
                var result = EmployeeManager.Instance.UpdateEmployeeInfo(empStaffModel);
                if (result)
                {
                    var systemLoggerMsg = String.Format("[{0}][{1}]将[{2}][{3}]员工重置为在岗状态。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, empStaffModel.v_name, empStaffModel.v_no);
                    Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.txsbzw_HaveClockOn, systemLoggerMsg, 0);
                    // 发布消息队列
                    EmpMcbManager.EmpSystemLoggerMessage(empStaffModel, null, Constants.StaffOnBank);
                    // Adds the attendance entry for this employee with the arguments 1, 0 and an
                    // empty string.
                    EmpMcbManager.AddAttendanceRecord(empStaffModel, 1, 0, "");
                    this.Close();
                }
                else
                {
                    MessageBoxHelper.Information(Constants.Ope_Exceptions, Constants.Hint_DropDialogTitle);
                }
            }
            else if (TabControlType.SelectedIndex == 1)
            {
                if (ComboBoxsAttendanceItems.SelectedValue == null)
                {
                    return;
                }
                // The combo box value, filled in the Loaded handler, is cast to int and used as
                // the shift key.
                List<base_attendance_shift_user> listshiftuser = AttendanceShiftManager.Instance.GetAllAttendancePKtoUserModelList((int)ComboBoxsAttendanceItems.SelectedValue);
                if (listshiftuser != null && listshiftuser.Count > 0)
                {
                    foreach (var item in listshiftuser)
                    {
                        // Each shift member is reloaded by key; unknown employees and those with
                        // status 1 or 3 are skipped silently, unlike the single-employee path,
                        // which shows a message or resets.
                        emp_staff_info empStaff = EmployeeManager.Instance.GetEmployeeInfoModel(item.i_staff_pk.Value);
                        if (empStaff == null)
                            continue;
                        if (empStaff.i_status == 1)
                        {
                            continue;
                        }
                        if (empStaff.i_status == 3)
                        {
                            continue;
                        }
                        empStaff.i_type = 0;
                        empStaff.i_status = 1;
                        empStaff.t_sb_time = DateTime.Now;
                        // A failed update is passed over and the loop continues with the next
                        // member.
                        var result = EmployeeManager.Instance.UpdateEmployeeInfo(empStaff);

                        if (result)
                        {
                            var systemLoggerMsg = String.Format("[{0}][{1}]将[{2}][{3}]员工重置为在岗状态。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, empStaff.v_name, empStaff.v_no);
                            Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.txsbzw_HaveClockOn, systemLoggerMsg, 0);

                            // 发布消息队列
                            EmpMcbManager.EmpSystemLoggerMessage(empStaff, null, Constants.StaffOnBank);
                            EmpMcbManager.AddAttendanceRecord(empStaff, 1, 0, "");
                        }
                    }
                    // Closes after the loop even if some updates failed; when the shift has no
                    // members the window stays open.
                    this.Close();
                }
            }
        }
        /// <summary>
        /// 加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus starts in the search box so a number can be entered at once.
            tzxTextBoxExSearch.GetFocus();
            if (EmpStaffModel != null)
            {
                tzxTextBoxExSearch.Text = EmpStaffModel.StaffModel.v_no;
            }

            // The first shift is preselected only for a non-empty list; otherwise SelectedValue
            // stays null and the tab 1 path returns early.
            List<base_attendance_shift> listAttendanceShifts = AttendanceShiftManager.Instance.GetAllCouponsModelList();
            ComboBoxsAttendanceItems.ItemsSource = listAttendanceShifts;
            if (listAttendanceShifts != null && listAttendanceShifts.Count > 0)
            {
                ComboBoxsAttendanceItems.SelectedIndex = 0;
            }
        }

        // 搜索事件响应方法
        private void tzxTextBoxExSearch_OnSearch(object sender, SearchEventArgs e)
        {
            // Empty input after trimming shows a prompt and returns without changing
            // empStaffModel.
            var empNo = tzxTextBoxExSearch.Text.Trim();
            if (string.IsNullOrEmpty(empNo))
            {
                MessageBoxHelper.Information(Constants.Hint_PleachInputFieldInfoCMB);
                return;
            }
            empStaffModel = EmployeeManager.Instance.GetNoEmployeeCaedInfoModel(empNo);
            if (empStaffModel == null)
            {
                MessageBoxHelper.Information(Constants.Hint_StaffNotExist);
                return;
            }
        }
    }
}
