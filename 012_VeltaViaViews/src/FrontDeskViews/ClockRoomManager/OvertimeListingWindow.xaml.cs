/*
 * Registers overtime for an employee after their shift has ended. The search handler looks up an
 * employee by number into _empStaffModel, and the save handler re-runs it, then checks in order:
 * status 0, an attendance-shift assignment, the shift itself, and that the current time is not
 * before the shift's off-work time. After these checks it marks the matching
 * SchedulingWorkManager.m_trueWorkList entry, if one exists, as on overtime in memory. It also
 * sets the employee record's start time, status and overtime flag and saves it. On success it
 * builds a remark from the chosen overtime type and text, then writes an employee log, an
 * attendance record and a system log. It shows a message and closes only after these succeed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.SchedulingManager;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.ClockRoomManager
{
    /// <summary>
    /// 加班登记
    /// </summary>
    public partial class OvertimeListingWindow : WindowBase
    {
        /// <summary>
        /// 传入员工信息
        /// </summary>
        public AttendanceStaffInfo EmpStaffModel;
        /// <summary>
        /// 员工实体
        /// </summary>
        private emp_staff_info _empStaffModel;

        public OvertimeListingWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 打卡工作班次确定按钮触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxButtonSave_OnClick(object sender, RoutedEventArgs e)
        {
            // Re-running the search makes the save use the number now in the text box; a null
            // _empStaffModel means the lookup already showed its warning.
            TzxTextBoxExSearch_OnSearch(null, null);
            if (_empStaffModel == null)
            {
                return;
            }
            // Any status other than 0 stops registration with a warning.
            if(_empStaffModel.i_status!=0)
            {
                ShowMsgBox("员工没有没有在岗！", "警告信息");
                return;
            }
            //获取班次ID
            var shiftUserModel =
                AttendanceShiftManager.Instance.GetEmpPkToAttendanceShitModel(_empStaffModel.pk);
            if (shiftUserModel == null)
            {
                ShowMsgBox("操作失败!请配置该人员的考勤班次", "警告信息");
                return;
            }
            //获取班次信息
            var shiftModel = AttendanceShiftManager.Instance.GetAllCouponsModel(shiftUserModel.i_attendance_pk.Value);
            if (shiftModel == null)
            {
                ShowMsgBox("操作失败!员工考勤班次信息为空", "警告信息");
                return;
            }
            //下班时间大于当前时间
            if (DateTime.Now < shiftModel.t_after_work_time)
            {
                ShowMsgBox("操作失败!只有下班才能加班", "警告信息");
                return;
            }
             // With status 3 the reset call is made and the handler returns without registering
             // overtime.
             if (_empStaffModel.i_status == 3)
             {
                 //员工存在走钟 停免检清除走钟信息
                 GarviTro.BLL.Login.LoginManager.ChangeEmployeeOnDutyResetState(_empStaffModel);
                 return;
             }
            //查询人员工作表是否存在改员工
            WordStaffInfo wordStaffModel = SchedulingWorkManager.m_trueWorkList.FirstOrDefault(a => a.empData.pk == _empStaffModel.pk);
            // Only the in-memory entry changes here, with type 0, overtime flag 1 and WorkFlag 1.
            // Employees who are not in the work list skip this step, and only their record is
            // saved.
            if (wordStaffModel != null)
            {
                wordStaffModel.empData.i_type = 0;
                wordStaffModel.empData.i_overtime_flag = 1;
                wordStaffModel.WorkFlag = 1;
            }
            // Type 2 is reset to 0, and any other type is kept.
            if (_empStaffModel.i_type == 2)
            {
                _empStaffModel.i_type = 0;
            }
            _empStaffModel.t_sb_time = DateTime.Now;
            _empStaffModel.i_status = 1;
            _empStaffModel.i_overtime_flag = 1;

            // Only _empStaffModel is persisted; the work-list entry changed above is not passed to
            // this call.
            bool result = EmployeeManager.Instance.UpdateEmployeeInfo(_empStaffModel);
            if (result)
            {
                // If no radio button is checked, remarkContent stays empty, so the logs and
                // attendance record carry no overtime type or remark text.
                string remarkContent = "";
                if (radioRegularOvertime.IsChecked==true)
                {
                    remarkContent = "加班类型：正常加班 备注信息："+txtRemark.Text;
                }
                else if (radioRestDayOvertime.IsChecked == true)
                {
                    remarkContent = "加班类型：法定休息日加班 备注信息：" + txtRemark.Text;
                }
                else if (radioHolidayVacationsOvertime.IsChecked == true)
                {
                    remarkContent = "加班类型：法定节假日加班 备注信息：" + txtRemark.Text;
                }
                //添加挂钟记录
                EmpMcbManager.EmpSystemLoggerMessage(_empStaffModel, (bill_prestore_item)null, "加班操作 " + remarkContent);
                // The attendance record is written with amount 0.00 and the same remark as the
                // employee log.
                EmpMcbManager.AddAttendanceRecord(_empStaffModel, 4, 0.00M,remarkContent, true);
                string warehouseoutrecEx = string.Format("操作员:{0}({1}),员工编号:{2},员工姓名:{3}",
                    PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, _empStaffModel.v_no,
                    _empStaffModel.v_name);
                SystemLogger.InsertLoggerToSystem("20260", warehouseoutrecEx,0);
                ShowMsgBox("加班登记成功成功！", "警告信息");
                // Close runs only on success; a failed update leaves the window open with no
                // message, so the operator can try again.
                Close();
            }
        }

        /// <summary>
        /// 文本框搜索触发Enter事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxTextBoxExSearch_OnSearch(object sender, SearchEventArgs e)
        {
            string temporarilyNoCode = tzxTextBoxExSearch.Text.Trim();
            if (temporarilyNoCode == null)
            {
                ShowMsgBox("员工编号为空", "警告信息");
                return;
            }
            _empStaffModel =
                EmployeeManager.Instance.GetNoEmployeeCaedInfoModel(temporarilyNoCode);
            if (_empStaffModel == null)
            {
                ShowMsgBox("员工不存在", "警告信息");
                return;
            }
        }

        /// <summary>
        /// 窗体加载时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OvertimeListingWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            tzxTextBoxExSearch.GetFocus();
            if (EmpStaffModel != null)
            {
                tzxTextBoxExSearch.Text = EmpStaffModel.StaffModel.v_no;
            }
        }
    }
}
