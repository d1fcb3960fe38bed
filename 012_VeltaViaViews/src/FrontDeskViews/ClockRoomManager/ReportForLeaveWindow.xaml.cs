/*
 * Puts an employee into leave status from a WPF dialog. Save first repeats the lookup by the
 * employee number typed in the search box. It then rejects staff whose i_type is not 0 and, in day
 * mode, an end time that is not after the start. Next it sets the leave range, marks i_type 2 and
 * i_status 3, and saves the record through EmployeeManager. Only after a successful update does it
 * write the personnel log, the attendance record and the system log, then close.
 */
using System;
using ElmeVia.Modules.EmployeeManagerMCB;
using FenteTia.Controls.TextBoxs;
using System.Windows;
using System.Windows.Controls.Primitives;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using GarviTro;

namespace VeltaVia.Views.FrontDeskViews.ClockRoomManager
{
    /// <summary>
    /// ReportForLeaveWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ReportForLeaveWindow
    {
     
        /// <summary>
        /// Optional; when set before the window loads, its StaffModel.v_no prefills the search box
        /// in Window_Loaded.
        /// </summary>
        public AttendanceStaffInfo EmpStaffModel;

        /// <summary>
        /// Result of the most recent lookup; null after an empty or unmatched number, which makes
        /// BtnSave_Click return without saving.
        /// </summary>
        private emp_staff_info _empStaffInfo;

        public ReportForLeaveWindow()
        {
            InitializeComponent();
        }

        private void BtnSave_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            //1.获取所有的数据源
            TzxTextBoxEx_OnSearch(null, null);
            //2.验证数据
            if (_empStaffInfo == null) return;
            //判断员工是否离职状态
            if (_empStaffInfo.i_type != 0)
            {
                MessageBoxHelper.Show("该员工目前不是在职状态 不是可收银人员 请确认", "");
                return;
            }
            // Only day mode is checked here, because hour mode builds its own range from the
            // current time.
            if (dtpEndDate.SelectedDateTime <= dtpStartDate.SelectedDateTime && radioDay.IsChecked == true)
            {
                MessageBoxHelper.Show("请假的开始时间不能大于或等于结束时间", "");
                return;
            }
            //3.更新数据库
            if (radioDay.IsChecked == true)
            {
                _empStaffInfo.t_qj_ks_time = dtpStartDate.SelectedDateTime;
                _empStaffInfo.t_qj_js_time = dtpEndDate.SelectedDateTime;
            }
            else
            {
                _empStaffInfo.t_qj_ks_time = DateTime.Now;
                // For example, choosing 3 gives a range from now to three hours later.
                _empStaffInfo.t_qj_js_time = DateTime.Now.AddHours(cmbHour.SelectedValue.ConvertObjectToInt());
            }

            _empStaffInfo.i_type = 2;//请假状态

            _empStaffInfo.i_status = 3;//设置请假为外出

            // If the update fails, nothing is logged, no message is shown and the window stays
            // open.
            var isSuc = EmployeeManager.Instance.UpdateEmployeeInfo(_empStaffInfo);
            if (isSuc)
            {
                //记录人事记录表
                EmpMcbManager.EmpSystemLoggerMessage(_empStaffInfo, null, "请假");
                //保存请假外出记录数据表
                EmpMcbManager.AddAttendanceRecord(_empStaffInfo, 3, 0, txtRemark.Text, true);
                var strMsg = string.Format("当前操作人工号:{0}姓名:{1}操作了工号:{2}姓名:{3}请假操作", PublicVariables.CurrentUser.v_no, PublicVariables.CurrentUser.v_name, _empStaffInfo.v_no, _empStaffInfo.v_name);
                SystemLogger.InsertLoggerToSystem("请假", strMsg, 0);
                MessageBoxHelper.Show("该员工已设置为请假状态 请假成功", "");
                Close();
            }
        }

        /// <summary>
        /// 获取该员工的信息
        /// </summary>
        private void TzxTextBoxEx_OnSearch(object sender, SearchEventArgs e)
        {
            // Trimmed, so input made only of spaces counts as empty.
            var empno = tzxTextBoxExSearch.Text.Trim();
            if (string.IsNullOrEmpty(empno))
            {
                // Cleared so that an earlier lookup cannot be saved after the box was emptied.
                _empStaffInfo = null;
                MessageBoxHelper.Show("员工编号不能为空", "");
                return;
            }
            _empStaffInfo = EmployeeManager.Instance.GetNoEmployeeCaedInfoModel(empno);
            if (_empStaffInfo == null)
            {
                MessageBoxHelper.Show("该员工编号不存在或重复 该员工工号是>>" + empno, "");
                return;
            }
        }
       

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Checked can fire while InitializeComponent is still building the window, before
            // these panels exist.
            if (WrapPanelDay == null || WrapPanelHour == null)
                return;
            if (radioDay.IsChecked == true)
            {
                WrapPanelDay.Visibility = Visibility.Visible;
                WrapPanelHour.Visibility = Visibility.Collapsed;
            }
            else
            {
                WrapPanelDay.Visibility = Visibility.Collapsed;
                WrapPanelHour.Visibility = Visibility.Visible;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Formatting to a date string and parsing it back drops the time, so the default range
            // runs from midnight today to midnight tomorrow.
            dtpStartDate.SelectedDateTime = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd"));
            dtpEndDate.SelectedDateTime = Convert.ToDateTime(DateTime.Now.AddDays(1).ToString("yyyy-MM-dd"));
            // Adds the hours 1 to 23, and index 0 then selects 1 hour.
            for (var i = 0; i < 23; i++)
            {
                cmbHour.Items.Add(i + 1);
            }
            cmbHour.SelectedIndex = 0;
            tzxTextBoxExSearch.GetFocus();
            if (EmpStaffModel != null)
                tzxTextBoxExSearch.Text = EmpStaffModel.StaffModel.v_no;
        }
    }
}
