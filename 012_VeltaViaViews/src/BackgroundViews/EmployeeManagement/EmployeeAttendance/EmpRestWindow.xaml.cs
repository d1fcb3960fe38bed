/*
 * A WPF dialog that puts one employee on rest for a chosen number of minutes. The caller assigns
 * m_empInfo before showing the window. On load, the window shows the employee's name and number
 * and fills the preset and unit combo boxes. On confirm, it turns the selection into minutes and
 * either starts the rest at once or stores it as pending, depending on the employee's serve state.
 * After a successful save it writes log entries and closes.
 */
#pragma warning disable CS1591

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeAttendance
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using GarviTro;
    using GarviTro.BLL.EmployeeManagement;
    using GarviTro.Common;
    using GarviTro.Enums;
    using ElmeVia.Modules.EmployeeManagerMCB;
    using VeltaVia.Modules.LogManager;
    using VeltaVia.Modules.StaticVariables;
    using FenteTia.MessageBoxs;

    /// <summary>
    /// EmpRestWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EmpRestWindow : Window
    {
        /// <summary>
        /// Must be set before the window loads; the load and confirm handlers both return without
        /// doing anything while it is null.
        /// </summary>
        public emp_staff_info m_empInfo = null;
        public EmpRestWindow()
        {
            InitializeComponent();
            // Binds the window to itself, so XAML bindings resolve against this instance's
            // members.
            DataContext = this;
            ImageBrush imageBrush = new ImageBrush();
            imageBrush.ImageSource = new BitmapImage(new Uri("pack://application:,,,/VeltaVia.AppResources;component/Images/MainWindow/ImageYun.png"));
            imageBrush.Stretch = Stretch.Fill;
            Background = imageBrush;
        }
        private void buttonConfirm_Click(object sender, RoutedEventArgs e)
        {
            if (m_empInfo == null)
            {
                return;
            }
            // Falls back to 15 minutes if the selection matches no case; cases 0, 1 and 2 mirror
            // the 15/30/60 minute presets added on load.
            int restTime = 15;
            switch (zenrarenComboBoxData.SelectedIndex)
            {
                case 0:
                    restTime = 15;
                    break;
                case 1:
                    restTime = 30;
                    break;
                case 2:
                    restTime = 60;
                    break;
                default:
                    // The default case covers index 3 ("other time") and reads the custom value
                    // from the numeric box instead.
                    if (string.IsNullOrEmpty(ZenrarenDecmalRestTime.Text))
                    {
                        ZenrarenMessageBox.Show("请输入休息时间", "提示");
                        ZenrarenDecmalRestTime.Focus();
                        return;
                    }
                    if (ZenrarenDecmalRestTime.InputValue <= 0)
                    {
                        ZenrarenMessageBox.Show("休息时间格式不对", "提示");
                        ZenrarenDecmalRestTime.Focus();
                        return;
                    }
                    if (zenrarenComboTimeUnit.SelectedIndex == 0)
                    {
                        restTime = ZenrarenDecmalRestTime.InputValue.ConvertObjectToInt();
                    }
                    else
                    {
                        // Hours are converted to minutes, e.g. an input of 2 with the hour unit
                        // becomes 120.
                        restTime = (ZenrarenDecmalRestTime.InputValue * 60).ConvertObjectToInt();
                    }
                    break;
            }
            //修改员工信息中服务状态
            if (m_empInfo.i_serve_state == 0)
            {
                // Serve state 0 starts the rest now: the deferred flag is cleared and the rest end
                // is set, e.g. 30 minutes gives Now plus 30 minutes.
                m_empInfo.i_xz_xx_flag = 0;
                m_empInfo.i_xz_xx_time = 0;
                m_empInfo.i_type = 2;
                m_empInfo.i_status = 2;
                m_empInfo.t_xx_time = DateTime.Now.AddMinutes(restTime);
            }
            else
            {
                // In any other serve state, only the deferred flag and its minutes are stored, and
                // the other status fields stay unchanged.
                m_empInfo.i_xz_xx_flag = 1;
                m_empInfo.i_xz_xx_time = restTime;
            }
            bool uol2 = false;
            uol2 = EmployeeManager.Instance.UpdateEmployeeInfo(m_empInfo);
            if (uol2 == true)
            {
                // The flag set above picks the log text: the deferred case logs the stored
                // minutes, and the immediate case also records attendance with restTime.
                if (m_empInfo.i_xz_xx_flag == 1)
                {
                    string message = string.Format("员工:{0}[{1}]设置{2}[{3}] 休假时间为{4}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_empInfo.v_name, m_empInfo.v_no, m_empInfo.i_xz_xx_time);
                    SystemLogger.InsertLoggerToSystem(Constants.EmployeeInfo, message);
                }
                else
                {
                    string message = string.Format("员工:{0}[{1}]取消员工{2}[{3}] 设置自主休假", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_empInfo.v_name, m_empInfo.v_no);
                    SystemLogger.InsertLoggerToSystem(Constants.EmployeeInfo, message);
                    EmpMcbManager.EmpSystemLoggerMessage(m_empInfo, null, "休息");
                    EmpMcbManager.AddAttendanceRecord(m_empInfo, 2, restTime, "", true);
                }
                // The window closes only after a successful update; otherwise it stays open
                // without a message.
                Close();
            }
        }

        /// <summary>
        /// Runs after the caller has set m_empInfo; with no employee, the combo boxes stay empty.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (m_empInfo == null)
            {
                return;
            }
            this.labelEmpName.Content = m_empInfo.v_name;
            this.labelEmpNo.Content = m_empInfo.v_no;
            zenrarenComboBoxData.Items.Clear();
            zenrarenComboBoxData.Items.Add("15分钟");
            zenrarenComboBoxData.Items.Add("30分钟");
            zenrarenComboBoxData.Items.Add("1小时");
            zenrarenComboBoxData.Items.Add("其他时间");
            // Setting the index raises SelectionChanged, which hides the custom time panel for
            // this preset.
            zenrarenComboBoxData.SelectedIndex = 0;
            this.zenrarenComboTimeUnit.Items.Clear();
            this.zenrarenComboTimeUnit.Items.Add("分钟");
            this.zenrarenComboTimeUnit.Items.Add("小时");
            this.zenrarenComboTimeUnit.SelectedIndex = 0;

        }

        private void zenrarenComboBoxData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Guards the case where the event is raised before the combo box field has been
            // assigned.
            if (zenrarenComboBoxData == null)
            {
                return;
            }
            // Indices 0 to 2 are presets, so the custom time panel is shown only for "other time".
            if (zenrarenComboBoxData.SelectedIndex < 3)
            {
                WrapPanelOtherTime.Visibility = Visibility.Hidden;
            }
            else
                WrapPanelOtherTime.Visibility = Visibility.Visible;
        }

        private void ZenrarenDecmalRestTime_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the custom time box raises Click on the save button, as if it had
            // been clicked.
            if (e.Key == Key.Return)
                this.zenrarenButtonSave.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
    }
}
