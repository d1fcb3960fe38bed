/*
 * Offers two repairs to one employee's service state, each keyed by the number typed into its own
 * search box. tzxButton_Click reads tzxTextBoxExUpClockState and, after confirmation, sets status
 * 1 and type 1. tzxButtonEx_Click reads tzxTextBoxExFreeState and resets the service fields
 * through an update that is given no new status. Each button first reruns its search handler,
 * which fills the field that button then reads, and both hand status 3 to
 * LoginManager.ChangeEmployeeOnDutyResetState instead. Successful saves publish an employee
 * message; only the reset path also logs and closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro.BLL.EmployeeManagement;
using GarviTro;
using FenteTia.Controls.TextBoxs;
using ElmeVia.Modules.EmployeeManagerMCB;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules;
using GarviTro.BLL.Login;

namespace VeltaVia.Views.FrontDeskViews.ClockRoomManager
{
    /// <summary>
    /// ExceptionHandlingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ExceptionHandlingWindow : WindowBase
    {
        /// <summary>
        /// Optional employee from the caller; Loaded copies its StaffModel.v_no into
        /// tzxTextBoxExFreeState only, so only the reset path is prefilled.
        /// </summary>
        public AttendanceStaffInfo EmpStaffModel;

        public ExceptionHandlingWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set from tzxTextBoxExFreeState and read by tzxButtonEx_Click.
        /// </summary>
        emp_staff_info empStaffModelUpClock;
        /// <summary>
        /// Set from tzxTextBoxExUpClockState and read by tzxButton_Click.
        /// </summary>
        emp_staff_info empStaffModelFree;

        /// <summary>
        /// 保存按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 处理服务完毕按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButton_Click(object sender, RoutedEventArgs e)
        {
            // Refreshes empStaffModelFree from its box; empty input leaves the value from any
            // earlier search in place.
            tzxTextBoxExUpClockState_OnSearch(null, null);
            if (empStaffModelFree == null)
                return;
            if (empStaffModelFree.i_status == 3)
            {
                LoginManager.ChangeEmployeeOnDutyResetState(empStaffModelFree);
                return;
            }
            string systemLoggerMsg = String.Format("确定将" + empStaffModelFree.v_name + "的服务状态调整为空闲状态", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            // Nothing is changed unless the operator confirms the prompt.
            if (MessageBoxHelper.Confirm(systemLoggerMsg))
            {
                // 修改服务状态为状态为 空闲
                empStaffModelFree.i_status = 1;
                empStaffModelFree.i_type = 1;
                // Saved with UpdateEmployeeInfo; on success a message is published but no system
                // log is written and the window stays open for further use.
                var result = EmployeeManager.Instance.UpdateEmployeeInfo(empStaffModelFree);
                if (result)
                {
                    // 发布消息队列
                    EmpMcbManager.EmpSystemLoggerMessage(empStaffModelFree, null, Constants.ModifyEmployeeServiceState);
                    MessageBoxHelper.Information("成功！");
                }
                else
                    MessageBoxHelper.Information("失败！");
            }
        }

        /// <summary>
        /// 清空服务事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonEx_Click(object sender, RoutedEventArgs e)
        {

            // Refreshes empStaffModelUpClock from tzxTextBoxExFreeState before acting on it.
            tzxTextBoxExFreeState_OnSearch(null, null);
            if (empStaffModelUpClock == null)
                return;
            if (empStaffModelUpClock.i_status == 3)
            {
                LoginManager.ChangeEmployeeOnDutyResetState(empStaffModelUpClock);
                return;
            }
            string systemLoggerMsg = String.Format("确定清空" + empStaffModelUpClock.v_name + "的服务异常状态", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            if (MessageBoxHelper.Confirm(systemLoggerMsg))
            {
                // Resets type, v_prestore_item_key, t_alone_time, i_service_time, i_serve_state,
                // i_error_state and v_no_dd_no to zero, null or empty, leaving i_status untouched
                // in this method.
                empStaffModelUpClock.i_type = 0;
                empStaffModelUpClock.v_prestore_item_key = "";
                empStaffModelUpClock.t_alone_time = null;
                empStaffModelUpClock.i_service_time = 0;
                empStaffModelUpClock.i_serve_state = 0;
                empStaffModelUpClock.i_error_state = 0;
                empStaffModelUpClock.v_no_dd_no = "";
                // Saved through UpdateEmployeeInfoNoStatus rather than the UpdateEmployeeInfo call
                // used by the idle path.
                var result = EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(empStaffModelUpClock);

                if (result)
                {
                    // 发布消息队列
                    EmpMcbManager.EmpSystemLoggerMessage(empStaffModelUpClock, null, Constants.ModifyEmployeeServiceException);
                    string systemLoggerMsgs = String.Format("[{0}][{1}]将[{2}][{3}]员工服务的异常状态清理。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, empStaffModelUpClock.v_no, empStaffModelUpClock.v_name);
                    // Logged under a fixed title; the window closes only after a successful save,
                    // so on failure it stays open for another try.
                    Modules.LogManager.SystemLogger.InsertLoggerToSystem("清理员工服务异常", systemLoggerMsgs, 0);
                    MessageBoxHelper.Information("成功！");
                    this.Close();
                }
                else
                    MessageBoxHelper.Information("失败！");
            }
        }

        /// <summary>
        /// 搜索事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxTextBoxExFreeState_OnSearch(object sender, SearchEventArgs e)
        {
            // Empty input prompts and returns without changing empStaffModelUpClock; a number with
            // no match sets the field to null and shows a message.
            var clockNo = tzxTextBoxExFreeState.Text.Trim();
            if (string.IsNullOrEmpty(clockNo))
            {
                MessageBoxHelper.Information("请输入参数！");
                return;
            }

            empStaffModelUpClock = EmployeeManager.Instance.GetNoEmployeeCaedInfoModel(clockNo);
            if (empStaffModelUpClock == null)
            {
                MessageBoxHelper.Information("没有该员工！");
            }
        }

        /// <summary>
        /// 搜索事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxTextBoxExUpClockState_OnSearch(object sender, SearchEventArgs e)
        {
            // Same rules as the other search, but it fills empStaffModelFree, which
            // tzxButton_Click reads.
            var clockNo = tzxTextBoxExUpClockState.Text.Trim();
            if (string.IsNullOrEmpty(clockNo))
            {
                MessageBoxHelper.Information("请输入参数！");
                return;
            }

            empStaffModelFree = EmployeeManager.Instance.GetNoEmployeeCaedInfoModel(clockNo);
            if (empStaffModelFree == null)
            {
                MessageBoxHelper.Information("没有该员工！");
            }
        }

        /// <summary>
        /// 加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus starts in the reset path's box, the same box that is prefilled below.
            tzxTextBoxExFreeState.GetFocus();
            if (EmpStaffModel != null)
            {
                tzxTextBoxExFreeState.Text = EmpStaffModel.StaffModel.v_no;
            }
        }
    }
}
