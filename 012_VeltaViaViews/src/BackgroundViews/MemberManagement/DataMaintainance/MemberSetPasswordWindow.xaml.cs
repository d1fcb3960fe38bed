/*
 * Lets an operator change the password of one member record, which is passed in through the
 * constructor. On load, focus goes to the old-password box. A "forgot password" checkbox clears
 * and disables that box and skips the old-password check. Save checks the input, then takes one of
 * two paths. If upload is allowed, it calls the web service first and changes the local record
 * only if that call succeeds; otherwise it changes the local record only. Both paths then notify a
 * second web endpoint with the card number, and a local success ends with a message, a system log
 * entry and closing the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenteTia.Template;
using GarviTro;
using VeltaVia.Modules.LogManager;
using ElmeVia.Modules.WebManager;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
    /// <summary>
    /// MemberSetPasswordWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MemberSetPasswordWindow : WindowBase
    {
        /// <summary>
        /// 会员实体
        /// </summary>
        private mem_data model = null;
        /// <summary>
        /// 是否有老密码的时候保存的老密码
        /// </summary>
        private string oldPwdTxt = "";

        /// <summary>
        /// 构造函数
        /// </summary>
        public MemberSetPasswordWindow() : base()
        {
            model = null;
            oldPwdTxt = "";

            InitializeComponent();
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="model"></param>
        public MemberSetPasswordWindow(mem_data model) : this()
        {
            // this() runs InitializeComponent first, so the controls exist before model is set.
            // The save handler reads model's fields, so the window must be built with this
            // overload to be able to save.
            this.model = model;
        }

        /// <summary>
        /// 窗体加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            this.tbxOldPwd.Focus();
        }
        /// <summary>
        /// 空格键不能输入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Marking the key as handled stops the space from reaching the box, so a space cannot
            // be typed into any box wired to this handler.
            if (e.Key == Key.Space)
            { e.Handled = true; }
        }
        /// <summary>
        /// 忘记密码选择框状态选择改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenCheckPwdCheck_CheckedUnchecked(object sender, RoutedEventArgs e)
        {
            if (this.zenrarenCheckPwdCheck.IsChecked == true)
            {
                // An empty box does not overwrite the stored value. For example, type "abc" and
                // tick the box: "abc" is stored. Untick it and "abc" is restored. Tick it again
                // while the box is empty and "abc" is kept.
                if (!string.IsNullOrEmpty(this.tbxOldPwd.Text.Trim()))
                {
                    oldPwdTxt = this.tbxOldPwd.Text.Trim();
                }
                this.tbxOldPwd.Text = "";
                this.tbxOldPwd.IsEnabled = false;
            }
            else
            {
                this.tbxOldPwd.IsEnabled = true;
                this.tbxOldPwd.Text = oldPwdTxt;
            }
        }
        /// <summary>
        /// 保存按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // This trimmed value is used for the local comparison and is also sent to the web
            // service, including when the forgot checkbox is ticked.
            string oldPwd = this.tbxOldPwd.Password.Trim();
            if (this.zenrarenCheckPwdCheck.IsChecked == false)
            {
                // The stored password is decoded with the same encoder that Encode uses further
                // down, and the result is compared to the plain text the operator typed.
                if (QuaviNex.Common.CEncoder.Decode(model.v_password) != oldPwd)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("旧密码不正确，请重新输入");
                    this.tbxOldPwd.Focus();
                    return;
                }
            }
            if (string.IsNullOrEmpty(this.tbxPwd.Password.Trim()))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请输入新密码，且不能为空");
                this.tbxConfirmPwd.Focus();
                return;
            }
            // Both sides are trimmed, so "ab " and "ab" count as equal.
            if (this.tbxPwd.Password.Trim() != this.tbxConfirmPwd.Password.Trim())
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("两次输入的密码不一致请检查");
                this.tbxConfirmPwd.Focus();
                return;
            }
            bool result = false;
            //如果允许网络上传
            if (WebServiceManager.Instance.isAllowUpload())
            {
                //调用WEB接口保存会员密码信息到云端
                string emsg = "";
                // The flag is 1 when the forgot checkbox is ticked and 0 when it is not. On
                // failure, the service fills emsg, the message is shown, and the local record is
                // left unchanged.
                if (!WebServiceManager.Instance.UpdateMemberProfilePassword(model.v_no, oldPwd, (this.zenrarenCheckPwdCheck.IsChecked == true ? 1 : 0), this.tbxPwd.Password.Trim(), ref emsg))
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show(emsg);
                    return;
                }

                model.v_password = QuaviNex.Common.CEncoder.Encode(this.tbxPwd.Password.Trim());
                model.i_pwd_type = 1;
                //本地数据库保存
                result = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.UpdateMemInfo(model);
                //数据库保存
                if (!result)
                {
                    // The password is already changed remotely at this point. The window stays
                    // open so the operator can retry the local save.
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("密码修改成功，但保存到本地失败，请重试。");
                    //日志 保存会员密码信息至本地
                    string descLog = string.Format("{2}(编号：{3})的密码修改为密码保密，由操作人{0}(工号：{1})操作", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name,
         VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, model.v_name, model.v_no);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("保存会员信息至本地", descLog);
                    return;
                }
            }
            else
            {
                //本地数据库保存
                model.v_password = QuaviNex.Common.CEncoder.Encode(this.tbxPwd.Password.Trim());
                model.i_pwd_type = 1;
                result = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.UpdateMemInfo(model);

            }
            // This call runs after both branches, whether or not the local update succeeded.
            WebServiceManager.Instance.UpdateBossWebMemberInfo(model.v_card_no);
            //数据库保存
            if (result)
            {
                // Only a true result from the local update reaches this message. In the offline
                // branch a false result shows no message and leaves the window open.
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("密码修改成功");
                //日志 保存会员信息至本地
                string descLog = string.Format("{2}(编号：{3})的密码修改为密码保密，由操作人{0}(工号：{1})操作", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name,
     VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, model.v_name, model.v_no);
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("保存会员信息至本地", descLog);
                this.Close();
            }
        }
    }
}
