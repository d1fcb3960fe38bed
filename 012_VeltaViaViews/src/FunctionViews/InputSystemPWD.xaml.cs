/*
 * Collects an account and password in a dialog, checks them, and on success stores the matched
 * account and sets okSave before closing, so the caller can read both after the window closes. An
 * on-screen keypad types into whichever of the two inputs was focused last. The focus events
 * update a status field, and each keypad click refocuses that input and posts a key message to the
 * focused Win32 window. Pressing Enter in the account box moves to the password box, and pressing
 * it in the password box runs the same check as the OK button. The admin account skips the
 * permission check that every other account must pass for functionCode.
 */
using System;
using System.Windows;
using System.Windows.Input;
using FenteTia.Template;
using VeltaVia.Modules.Common;

namespace VeltaVia.Views.FunctionViews
{
    /// <summary>
    /// InputSystemPWD.xaml 的交互逻辑
    /// </summary>
    public partial class InputSystemPWDWindow : WindowBase
    {
        #region 变量

        /// <summary>
        /// 是否确定，
        /// </summary>
        public bool okSave;
        /// <summary>
        /// Set only after a successful check, so it stays null when validation fails or the window
        /// is closed another way.
        /// </summary>
        public GarviTro.base_user_account accountModel;
        /// <summary>
        /// 1 makes the account box the keypad target and 2 the password box; the GotFocus handlers
        /// keep it current, and the keypad and clear buttons read it.
        /// </summary>
        private int _CurrentFocusStatus = 1;
        /// <summary>
        /// Read only when OK is confirmed, as the function key for the permission check on
        /// non-admin accounts.
        /// </summary>
        public string functionCode = "";

        #endregion


        #region 构造函数

        /// <summary>
        /// 初始化
        /// </summary>
        public InputSystemPWDWindow()
        {
            this.okSave = false;
            this.accountModel = null;
            this._CurrentFocusStatus = 1;
            this.InitializeComponent();
        }
        #endregion



        #region   事件

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            // The account is trimmed but the password is taken as typed, so spaces around a
            // password are kept.
            String strPlateNo = ZenrarenTextBoxExNo.Text.Trim();
            String strPWD = textBoxPwd.Password;
            if (string.IsNullOrEmpty(strPlateNo))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("账号不能为空", "提示");
                return;
            }
            if (string.IsNullOrEmpty(strPWD))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("密码不能为空", "提示");
                return;
            }
            // The lookup receives this MD5 string, not the typed password.
            strPWD = MD5Helper.MD5ToString(strPWD);

            // This local shadows the field, and the field is assigned only on the two success
            // paths below.
            GarviTro.base_user_account accountModel = GarviTro.BLL.Login.LoginManager.Instance.GetLoginsModel(strPlateNo, strPWD);

            if (accountModel == null)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("账号或密码错误", "提示");
                return;
            }

            // An account whose v_no is admin is accepted at once, with no permission check for
            // functionCode.
            if (accountModel.v_no == "admin")
            {
                this.accountModel = accountModel;
                this.okSave = true;
                this.Close();
                return;
            }
            else
            {
                Boolean qx = GarviTro.BLL.SystemManagement.AuthorityManager.Instance.CheckCZYQX(functionCode, accountModel.pk);
                if (!qx)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("该账号无权限", "提示");
                    // On a failed permission check the window stays open and unconfirmed, so the
                    // user can retry with another account.
                    this.okSave = false;
                    return;
                }
                this.accountModel = accountModel;
                this.okSave = true;

                this.Close();
                return;
            }
        }

        /// <summary>
        /// 模拟键盘输入事件
        /// </summary>
        /// <param name="vk">对应输入的字符</param>
        private void SendKey(byte vk)
        {
            // Attaches this thread's input to the foreground window's thread so GetFocus can
            // report that thread's focused window; the input is detached again after posting.
            SetThreadInputAttached(true);
            int inputMessageControlIntPtr = Win32API.GetFocus();
            // The message is posted rather than sent, so it is handled after this click handler
            // returns.
            Win32API.PostMessage(inputMessageControlIntPtr, 0x100, vk, 0);

            SetThreadInputAttached(false);
        }

        /// <summary>
        /// 附加或分离前台窗口的输入线程
        /// </summary>
        /// <param name="attach">是否附加</param>
        private void SetThreadInputAttached(bool attach)
        {
            // The flag becomes 1 or 0 for the Win32 call.
            Win32API.AttachThreadInput(Win32API.GetWindowThreadProcessId(Win32API.GetForegroundWindow(), 0), Win32API.GetCurrentThreadId(), Convert.ToInt32(attach));
        }

        /// <summary>
        /// 输入数字、字母等
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonChar_Click(object sender, RoutedEventArgs e)
        {
            // The target input is focused again first because clicking a keypad button may take
            // keyboard focus away from it, and the posted key goes to the focused window.
            switch (this._CurrentFocusStatus)
            {
                case 1:
                    this.ZenrarenTextBoxExNo.Focus();
                    break;
                case 2:
                    this.textBoxPwd.Focus();
                    break;
            }
            System.Windows.Controls.Button oo = (System.Windows.Controls.Button)sender;
            // The button's label picks the byte to post, and labels outside A to J post nothing.
            string cs = oo.Content.ToString();
            switch (cs)
            {
                case "A":
                    SendKey(0x60);
                    break;
                case "B":
                    SendKey(0x61);
                    break;
                case "C":
                    SendKey(0x62);
                    break;
                case "D":
                    SendKey(0x63);
                    break;
                case "E":
                    SendKey(0x64);
                    break;
                case "F":
                    SendKey(0x65);
                    break;
                case "G":
                    SendKey(0x66);
                    break;
                case "H":
                    SendKey(0x67);
                    break;
                case "I":
                    SendKey(0x68);
                    break;
                case "J":
                    SendKey(0x69);
                    break;
            }
        }






        /// <summary>
        /// 退格
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonBackSpace_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the letter buttons, backspace does not refocus the target first, so it
            // reaches whatever window has focus at the time.
            SendKey(0x08);
        }


        /// <summary>
        /// 清空文本框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonClear_Click(object sender, RoutedEventArgs e)
        {
            // Clears only the input named by the focus status and leaves the other one as it is.
            switch (this._CurrentFocusStatus)
            {
                case 1:
                    this.ZenrarenTextBoxExNo.Text = "";
                    break;
                case 2:
                    this.textBoxPwd.Text = "";
                    break;
            }
        }

        /// <summary>
        /// 文本框焦点事件  切换状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxEx_GotFocus(object sender, RoutedEventArgs e)
        {
            this._CurrentFocusStatus = 1;
        }

        /// <summary>
        /// 密码框焦点事件  切换状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxExPwd_GotFocus(object sender, RoutedEventArgs e)
        {
            this._CurrentFocusStatus = 2;
        }


        /// <summary>
        /// 初始化界面 设置默认焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowInput_Loaded(object sender, RoutedEventArgs e)
        {
            // Starting on the account box matches the initial status of 1.
            this.ZenrarenTextBoxExNo.Focus();
        }
        #endregion

        /// <summary>
        /// 文本框 回车事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxEx_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                String strPlateNo = ZenrarenTextBoxExNo.Text.Trim();
                if (string.IsNullOrEmpty(strPlateNo))
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("您好,请输入账号！", "提示");
                }
                else
                {
                    this.textBoxPwd.Focus();
                }
            }
        }

        /// <summary>
        /// 密码框 回车事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxExPwd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                String strPlateNo = ZenrarenTextBoxExNo.Text.Trim();
                if (string.IsNullOrEmpty(strPlateNo))
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("您好,请输入账号！", "提示");
                }
                else
                {
                    // Passing null sender and args works because the OK handler reads neither;
                    // that handler checks the account again before the password.
                    buttonOk_Click(null, null);
                }
            }
        }


    }
}
