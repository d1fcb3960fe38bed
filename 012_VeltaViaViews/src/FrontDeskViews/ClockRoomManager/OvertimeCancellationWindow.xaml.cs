/*
 * Cancels an employee's overtime registration. The search handler looks up an employee by number
 * into _empStaffModel, and the save handler re-runs that lookup before it acts. It then finds the
 * matching entry in SchedulingWorkManager.m_trueWorkList and proceeds only when that entry's
 * overtime flag is 1. It resets the entry's overtime, status and service fields, stamps the
 * off-duty time and saves it through EmployeeManager.UpdateEmployeeInfo. On success it writes an
 * employee log, an attendance record and a system log naming the operator; the window closes
 * either way.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ElmeVia.Modules.SchedulingManager;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.EmployeeManagerMCB;


namespace VeltaVia.Views.FrontDeskViews.ClockRoomManager
{
    /// <summary>
    /// 取消加班登记
    /// </summary>
    public partial class OvertimeCancellationWindow : WindowBase
    {
        /// <summary>
        /// 传入员工信息
        /// </summary>
        public AttendanceStaffInfo EmpStaffModel;
        /// <summary>
        /// 员工实体
        /// </summary>
        private emp_staff_info _empStaffModel;

        public OvertimeCancellationWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 窗体加载时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OvertimeCancellationWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Focus goes to the search box first so the operator can type or press Enter at once;
            // when the caller set EmpStaffModel before showing the window, that employee's number
            // is prefilled.
            tzxTextBoxExSearch.GetFocus();
            if (EmpStaffModel != null)
            {
                tzxTextBoxExSearch.Text = EmpStaffModel.StaffModel.v_no;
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
            // The result is kept in _empStaffModel for the save handler; a failed lookup leaves
            // the field null, which the save handler treats as a stop after the warning shown
            // here.
            _empStaffModel =
                EmployeeManager.Instance.GetNoEmployeeCaedInfoModel(temporarilyNoCode);
            if (_empStaffModel == null)
            {
                ShowMsgBox("员工不存在", "警告信息");
                return;
            }
        }

        /// <summary>
        /// 确定按钮点击触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxButtonSave_OnClick(object sender, RoutedEventArgs e)
        {
            // Re-running the search with null arguments makes the save act on the number now in
            // the text box, not on an earlier lookup; the handler does not read sender or e.
            TzxTextBoxExSearch_OnSearch(null, null);
            if (_empStaffModel == null)
            {
                return;
            }
            //查询人员工作表是否存在改员工
            WordStaffInfo wordStaffModel = SchedulingWorkManager.m_trueWorkList.FirstOrDefault(a => a.empData.pk == _empStaffModel.pk);
            if (wordStaffModel == null)
            {
                ShowMsgBox("员工并没有加班！", "警告信息");
                return;
            }
            if (wordStaffModel.empData.i_overtime_flag != 1)
            {
                ShowMsgBox("员工并没有加班！", "警告信息");
                return;
            }
            // These fields are set on the shared work-list object before the update call, so they
            // stay changed in memory even if UpdateEmployeeInfo returns false.
            wordStaffModel.empData.i_overtime_flag = 0;
            wordStaffModel.empData.i_status = 0;
            wordStaffModel.empData.i_type = 2;
            wordStaffModel.empData.t_xb_time = DateTime.Now;
            wordStaffModel.empData.t_alone_time = null;
            wordStaffModel.empData.v_prestore_item_key = null;
            wordStaffModel.empData.i_serve_state = 0;
            wordStaffModel.empData.i_service_time = 0;
            bool result = EmployeeManager.Instance.UpdateEmployeeInfo(wordStaffModel.empData);
            if (result)
            {
                //更新考勤
                EmpMcbManager.EmpSystemLoggerMessage(wordStaffModel.empData, (bill_prestore_item)null, "取消加班记录");
                // The attendance record is written with amount 0.00 and the cancellation remark.
                EmpMcbManager.AddAttendanceRecord(wordStaffModel.empData, 4, 0.00M,"取消加班记录", true);
                ShowMsgBox("取消加班登记成功！", "警告信息");
                string warehouseoutrecEx = string.Format("操作员:{0}({1}),员工编号:{2},员工姓名:{3}",
                    PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, wordStaffModel.empData.v_no,
                    wordStaffModel.empData.v_name);
                SystemLogger.InsertLoggerToSystem("20326", warehouseoutrecEx, 0);
            }
            // Close runs whatever the update result; a failed update shows no message.
            Close();
        }
    }
}
