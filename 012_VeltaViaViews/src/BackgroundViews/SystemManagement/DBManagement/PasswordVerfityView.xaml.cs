/*
 * Gates an action behind a password that must equal the current local date written as four-digit
 * year, two-digit month and two-digit day. The caller sets ShowPwdTip before showing the window
 * and reads VerfityPassed after it closes. Pressing Enter in the password box runs the same check
 * as the confirm button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.DBManagement
{
    /// <summary>
    /// PasswordVerfityView.xaml 的交互逻辑
    /// </summary>
    public partial class PasswordVerfityView : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// 密码验证是否通过
        /// </summary>
        public bool VerfityPassed = false;

        public bool isQuit = false;

        /// <summary>
        /// 是否显示提示信息
        /// </summary>
        public bool ShowPwdTip = true;

        public PasswordVerfityView()
        {
            this.InitializeComponent();
            if (this.isQuit)
            {
                this.lbRemark.Visibility = Visibility.Collapsed;
            }
        }

        private void BtnCancle_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void BtnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // The expected password is built at click time, so it changes when the local date
            // rolls over.
            string currentTimePassW = DateTime.Now.ToString("yyyyMMdd");

            string md5 = currentTimePassW;

            // The comparison is exact: the entered text is not trimmed, and surrounding spaces
            // make it fail.
            if(this.tdxtPwd.Password == md5)
            {
                // Only this path sets the flag; cancelling or closing the window leaves it false.
                this.VerfityPassed = true;
                this.Close();
            }
            else
            {
                // With the tip turned off, the error gives a generic refusal that does not mention
                // the date format.
                if (!this.ShowPwdTip)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("您的操作未能通过验证!");
                }
                else
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("请输入需要维护的 日期格式 密码,日期格式密码为YYYYMMDD格式!");
                }
                // Selecting all and refocusing lets the user retype at once without clearing the
                // box.
                this.tdxtPwd.SelectAll();
                this.tdxtPwd.Focus();
            }
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // This is checked on load rather than in the constructor, so a ShowPwdTip value set
            // after construction still takes effect; Hidden keeps the label's layout space.
            if (!this.ShowPwdTip)
            {
                this.lbRemark.Visibility = Visibility.Hidden;
                this.WindowTitle = this.Title = "验证";
            }
        }

        /// <summary>
        /// 控制密码框的回车按钮按下事件
        ///    -- 当按下回车按钮时,同时触发确实按钮点击事件
        /// </summary>
        private void txtVerfityCommand_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Raising Click routes the Enter key through BtnConfirm_Click, so both paths share
                // one check.
                this.btnConfirm.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }
    }
}
