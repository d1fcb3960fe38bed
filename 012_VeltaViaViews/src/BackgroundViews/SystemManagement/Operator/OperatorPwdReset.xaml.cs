/*
 * Resets the password of the account the caller places in m_AccountModel before Save is clicked.
 * If the checkbox is ticked, the typed old password is first checked against the stored MD5 hash.
 * The new password must then be entered twice, identically. It is hashed with MD5Helper, written
 * into the model, and saved through LoginManager.UpdateAccount. On success, the reset is logged
 * under two categories, and the app either restarts or the dialog simply closes, depending on
 * m_QuitLogin.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Diagnostics;

using VeltaVia.Modules.Common;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;

using GarviTro;
using GarviTro.BLL.Login;


namespace VeltaVia.Views.BackgroundViews.SystemManagement.Operator
{
    /// <summary>
    /// OperatorPwdReset.xaml 的交互逻辑
    /// </summary>
    public partial class OperatorPwdReset : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// 待修改账户对象模型
        /// </summary>
        public base_user_account m_AccountModel = null;

        /// <summary>
        /// 重置密码成功后,是否退出登录到锁屏界面
        ///     -- 主要用于切换账户系统自动登录时使用
        /// </summary>
        public bool m_QuitLogin = true;

        public OperatorPwdReset()
        {
            this.InitializeComponent();
            // These settings give a fixed-size dialog with no maximize or minimize buttons.
            this.ShowMaximize = false;
            this.ShowMin = false;
            this.MinHeight = 360;
            this.MinWidth = 400;
            this.ResizeMode = System.Windows.ResizeMode.NoResize;

            this.textBoxOldPwd.Focus();
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // All three inputs are trimmed, so leading or trailing spaces never reach the hash.
            string oldPwd = this.textBoxOldPwd.Password.Trim();
            string newPwd = this.textBoxNewPwd.Password.Trim();
            string lastPwd = this.textBoxLastPwd.Password.Trim();

            // A null IsChecked counts as unchecked, and then the old password is neither required
            // nor verified.
            if (this.checkdPwd.IsChecked.GetValueOrDefault())
            {
                if (string.IsNullOrEmpty(oldPwd))
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("请先输入账户原始登录密码!", "密码重置");
                    return;
                }

                // The stored value is compared with the MD5 string of the typed old password, so
                // v_password must hold a hash in the same format.
                if (this.m_AccountModel.v_password != MD5Helper.MD5ToString(oldPwd))
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("账户原始密码对比失败,请检查后重试!", "密码重置");
                    return;
                }
            }
            

            if (string.IsNullOrEmpty(newPwd) || string.IsNullOrEmpty(lastPwd))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("请先输入需重置的新密码!", "密码重置");
                return;
            }

            // This is an exact, case-sensitive match of the two trimmed entries.
            if (newPwd != lastPwd)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("新密码前后输入不一样,请确认后输入!", "密码重置");
                return;
            }

            // The model is changed in place before saving, so the caller's object holds the new
            // hash whatever UpdateAccount returns; on false, no message is shown and the dialog
            // stays open.
            this.m_AccountModel.v_password = MD5Helper.MD5ToString(lastPwd);
            if (LoginManager.Instance.UpdateAccount(m_AccountModel))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("密码重置成功!", "密码重置");

                // The log names both the signed-in user and the target account, each by name and
                // number.
                string log = string.Format("用户({0},{1})完成对({2},{3})的密码重置操作", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_AccountModel.v_name, m_AccountModel.v_no);
                SystemLogger.InsertLoggerToSystem("SystemManagementSystem", log, 0);
                SystemLogger.InsertLoggerToSystem("OperatorManager", log, 0);

                if (this.m_QuitLogin)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.ShowWarning("密码重置成功,请使用重置后的密码重新登录系统!", "密码重置");
                    string exeLogginPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VeltaVia.exe");
                    Process.Start(exeLogginPath);
                    Environment.Exit(0);
                }
                this.Close();
            }
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Marking Space as handled in the preview stage stops the key before the password box
            // receives it, so spaces cannot be typed.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }
    }
}
