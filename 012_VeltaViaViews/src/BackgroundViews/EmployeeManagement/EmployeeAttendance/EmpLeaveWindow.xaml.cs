/*
 * Modal dialog that records a leave period for the employee the caller puts in m_empInfo before
 * ShowDialog. On load it shows the name and number and proposes a two-hour period starting now.
 * Saving writes the period into that same object, persists it through EmployeeManager, and on
 * success logs the action, adds an attendance record and closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ElmeVia.Modules.EmployeeManagerMCB;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using GarviTro.BLL.EmployeeManagement;
using GarviTro;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeAttendance
{
    /// <summary>
    /// 员工请假弹窗
    /// </summary>
    public partial class EmpLeaveWindow : Window
    {
        #region [字段]

        /// <summary>
        /// Must be set before the window loads, because Window_Loaded reads its fields; Save edits
        /// this object in place, so the caller's row object sees the changes.
        /// </summary>
        public emp_staff_info m_empInfo = null;

        #endregion

        #region [构造]
        /// <summary>
        /// 员工请假弹窗
        /// </summary>
        public EmpLeaveWindow()
        {
            this.InitializeComponent();
            this.DataContext = this;

            ImageBrush bgBrush = new ImageBrush();
            bgBrush.ImageSource = new BitmapImage(new Uri("pack://application:,,,/VeltaVia;component/Resources/横3副本/加载页.png"));
            bgBrush.Stretch = Stretch.Fill;
            this.Background = bgBrush;
        }
        #endregion

        #region [加载]
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.labelEmpName.Content = m_empInfo.v_name;
            this.labelEmpNo.Content = m_empInfo.v_no;

            this.dtpStartDate.SelectedDateTime = DateTime.Now;
            // Default end is two hours after the start.
            this.dtpEndDate.SelectedDateTime = DateTime.Now.AddHours(2);
        }
        #endregion

        #region [请假确认]
        private void zenrarenButtonSave_Click(object sender, RoutedEventArgs e)
        {
            if (m_empInfo == null)
            {
                return;
            }
            m_empInfo.t_qj_ks_time = dtpStartDate.SelectedDateTime;
            m_empInfo.t_qj_js_time = dtpEndDate.SelectedDateTime;
            // The type is set to 2 on every save.
            m_empInfo.i_type = 2;

            // Status becomes 3 only when the period contains the current moment; a leave starting
            // later leaves i_status as it was. Example: start 09:00, end 11:00, now 10:00 gives 3.
            if (this.dtpStartDate.SelectedDateTime < DateTime.Now && this.dtpEndDate.SelectedDateTime > DateTime.Now)
            {
                m_empInfo.i_status = 3;
            }

            bool isok = EmployeeManager.Instance.UpdateEmployeeInfo(m_empInfo);
            
            // On failure nothing is logged and the window stays open.
            if (isok == true)
            {
                string msg = string.Format("员工请假:{0}-{1}请假员工：{2}-{3}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_empInfo.v_name, m_empInfo.v_no);
                SystemLogger.InsertLoggerToSystem("员工考勤管理", msg, 0);
                EmpMcbManager.EmpSystemLoggerMessage(m_empInfo, null, "已请假");
                EmpMcbManager.AddAttendanceRecord(m_empInfo, 3, 0, "", true);
                this.Close();
            }
        }
        #endregion
    }
}
