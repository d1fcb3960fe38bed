/*
 * Runs a password lock dialog that either unlocks the front desk or, in quit mode, confirms
 * leaving the program. Digit buttons fill the password box by posting key codes to whichever
 * control has focus, with the foreground thread's input attached only for each post. The Login
 * button, also fired by Return in the box, checks today's date in quit mode. Otherwise it checks
 * the system parameter n_password and, when card login is set to "1", an employee lookup. Success
 * sets the shared PublicVariables login fields and closes the window, and closing may reopen the
 * hand input dialog.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Views.FrontDeskViews.HandOperation;
using System.Runtime.Remoting;
using FenteTia.Controls.TextBoxs;
using System.Windows.Controls.Primitives;

namespace VeltaVia.Views.FrontDeskViews
{
    public partial class LockScreenWindow
    {
        /// <summary>
        /// Public and false after construction, so quit mode has to be set before Loaded fires;
        /// Window_Loaded reads it to relabel the dialog and buttonLogin_Click to switch to the date
        /// check.
        /// </summary>
        public bool CurrentQuitMode;
        /// <summary>
        /// Becomes 3 once the password box has had focus and never changes back; the digit and
        /// Clear handlers act on the box only in that state.
        /// </summary>
        int focusState = 1;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LockScreenWindow()
        {
            CurrentQuitMode = false;
            InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EventSetter_OnHandler(object sender, RoutedEventArgs e)
        {
            Button btn = (Button) sender;
            // Refocusing first makes the posted key land in the password box rather than on the
            // button just clicked.
            if (focusState == 3)
            {
                textBoxPwd.Focus();//获取焦点
            }
            // Digits map in order to codes 96 to 105, so button "7" posts 96 + 7 = 103; any other
            // label posts nothing.
            switch (btn.Content.ToString())
            {
                case "0":
                    SimulationKeyPress(96);
                    break;
                case "1":
                    SimulationKeyPress(97);
                    break;
                case "2":
                    SimulationKeyPress(98);
                    break;
                case "3":
                    SimulationKeyPress(99);//NUM3
                    break;
                case "4":
                    SimulationKeyPress(100);
                    break;
                case "5":
                    SimulationKeyPress(101);
                    break;
                case "6":
                    SimulationKeyPress(102);
                    break;
                case "7":
                    SimulationKeyPress(103);
                    break;
                case "8":
                    SimulationKeyPress(104);
                    break;
                case "9":
                    SimulationKeyPress(105);
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void textBoxPwd_GotFocus(object sender, RoutedEventArgs e)
        {
            focusState = 3;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ButtonClear_OnClick(object sender, RoutedEventArgs e)
        {
            if (focusState == 3)
            {
                textBoxPwd.Clear();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void buttonBackSpace_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the digits there is no focus check here, so the key goes to whatever control
            // has focus.
            SimulationKeyPress(8);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SimulationKeyPress(byte key)
        {
            // Attaching before reading focus and detaching after posting limits the link to this
            // one keystroke.
            AttachThread(true);
            int active = Win32API.GetFocus();
            // PostMessage queues the key and returns at once, so the box changes only after this
            // handler finishes.
            Win32API.PostMessage(active, 256, key, 0);
            AttachThread(false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AttachThread(bool attach)
        {
            // Links the foreground window thread's input with this thread when attach is true
            // (passed as 1) and unlinks it when false (0).
            var foreThread = Win32API.GetWindowThreadProcessId(Win32API.GetForegroundWindow(), 0);
            var appThread = Win32API.GetCurrentThreadId();
            Win32API.AttachThreadInput(foreThread, appThread, Convert.ToInt32(attach));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void buttonLogin_Click(object sender, RoutedEventArgs e)
        {
            // Quit mode: the expected password is today's date as yyyyMMdd, so the fifth of March
            // needs the four year digits followed by 0305.
            if (CurrentQuitMode)
            {
                string str = DateTime.Now.ToString("yyyyMMdd");
                string staticPwd = str;
                if (textBoxPwd.Password == staticPwd)
                {
                    Close();
                    // Close runs the Closed handler first; Exit then ends the process with code 1.
                    Environment.Exit(1);
                    return;
                }
                // Failed entries stay selected so the next typing replaces them.
                MessageBoxHelper.ShowMessageBoxInfo("操作日志", "密码错误");
                textBoxPwd.SelectAll();//选中所有文本
                textBoxPwd.Focus();//获取焦点
                return;
            }
            //判断是否有总管理员密码
            string v = SystemParameterSetting.GetSystemParameterSettingForKey("n_password");
            // With no master password set, an empty entry unlocks as minister with no employee.
            if (string.IsNullOrEmpty(v))
            {
                if (string.IsNullOrEmpty(textBoxPwd.Password))
                {
                    PublicVariables.CurrentLoginEmp = null;
                    PublicVariables.CurrentLoginMinister = true;
                    Close();
                    return;
                }
                var cardLongMac = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_technician_login_card);
                // Only when this device setting is "1" is the entry looked up as an employee; any
                // other value rejects every non-empty entry.
                if (cardLongMac == "1")
                {
                    emp_staff_info EmpModel =
                        EmployeeManager.Instance.GetEmployeeInfoModel(textBoxPwd.Password);
                    if (EmpModel == null)
                    {
                        MessageBoxHelper.ShowMessageBoxInfo("操作日志", "密码错误");
                        textBoxPwd.SelectAll();//选中所有文本
                        textBoxPwd.Focus();//获取焦点
                        return;
                    }
                    PublicVariables.CurrentLoginEmp = EmpModel;
                    PublicVariables.CurrentLoginMinister = false;
                    //管理员登录成功，生成日志
                    string Content =
                        string.Format(
                            "收银员：{0}({1})执行退出登录系统操作，在登录时管理员：{2}验证退出登录，此操作无销售净额更改。", PublicVariables.CurrentUser.v_name,
                            PublicVariables.CurrentUser.v_no, EmpModel.v_no);
                    // The record names the current user and the verifying employee's number; a
                    // null CurrentUser would throw on the format above.
                    SystemLogger.InsertLoggerToSystem("员工管理",Content, 0);
                    Close();
                    return;
                }
                MessageBoxHelper.ShowMessageBoxInfo("操作日志", "密码错误");
                textBoxPwd.SelectAll();//选中所有文本
                textBoxPwd.Focus();//获取焦点
            }
            else
            {
                // With a master password set and card login on, the employee lookup comes first
                // and the master password is the fallback when no employee matches.
                var cardLongMac = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_technician_login_card);
                if (cardLongMac == "1")
                {
                    emp_staff_info EmpModel =
                        EmployeeManager.Instance.GetEmployeeInfoModel(textBoxPwd.Password);
                    if (EmpModel == null)
                    {
                        if (!textBoxPwd.Password.Equals(v))
                        {
                            MessageBoxHelper.ShowMessageBoxInfo("操作日志", "密码错误");
                            textBoxPwd.SelectAll();//选中所有文本
                            textBoxPwd.Focus();//获取焦点
                            return;
                        }
                        else
                        {
                            PublicVariables.CurrentLoginEmp = null;
                            PublicVariables.CurrentLoginMinister = true;
                            Close();
                            return;
                        }
                    }
                    PublicVariables.CurrentLoginEmp = EmpModel;
                    PublicVariables.CurrentLoginMinister = false;
                    //管理员登录成功，生成日志
                    string Content =
                        string.Format(
                            "收银员：{0}({1})执行退出登录系统操作，在登录时管理员：{2}验证退出登录，此操作无销售净额更改。", PublicVariables.CurrentUser.v_name,
                            PublicVariables.CurrentUser.v_no, EmpModel.v_no);
                    SystemLogger.InsertLoggerToSystem("员工管理",Content, 0);
                    // No return is needed because this is the end of the method.
                    Close();
                }
                else
                {
                    // Card login off: only an exact, case-sensitive match with the master password
                    // unlocks.
                    if (!textBoxPwd.Password.Equals(v))
                    {
                        MessageBoxHelper.ShowMessageBoxInfo("操作日志", "密码错误");
                        textBoxPwd.SelectAll();//选中所有文本
                        textBoxPwd.Focus();//获取焦点
                        return;
                    }
                    else
                    {
                        PublicVariables.CurrentLoginEmp = null;
                        PublicVariables.CurrentLoginMinister = true;
                        Close();
                        return;
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            textBoxPwd.Focus();
            // Quit mode relabels the prompt, button and title and shows the close button, which is
            // otherwise left as the layout defines it.
            if (CurrentQuitMode)
            {
                lbRemark.Text = "请输入今天日期确定退出系统";
                buttonLogin.Content = "确定";
                Title = "退出系统";
                ButtonClose.Visibility = Visibility.Visible;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void textBoxPwd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Passing nulls works because buttonLogin_Click reads neither argument.
                buttonLogin_Click(null, null);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ButtonClose_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LockScreenWindow_OnClosed(object sender, EventArgs e)
        {
            try
            {
                // If the last view recorded by ReadHandLockHelper was HandSelectInput and the
                // device setting is "1", the hand input dialog is shown again modally over the
                // current window; any exception is dropped so the close completes.
                var View = ReadHandLockHelper.GetLastShowView(true);
                if (View != null && View.Name == "HandSelectInput")
                {
                    var ShowHandInputView = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_handInput_view);
                    if (ShowHandInputView == "1")
                    {
                        HandSelectInput handSelectInput = new HandSelectInput(HandInputOperate.HandCardConsumption);
                        handSelectInput.Owner = PublicVariables.CurrentWindow;
                        handSelectInput.ShowDialog();
                    }
                }
            }
            catch
            {
            }
        }
    }
}
