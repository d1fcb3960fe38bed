/*
 * Lets a second user authorize a bill action for another operator by entering an ID and password,
 * then confirming a prompt. Save trims the ID, passes the password through MD5Helper.MD5ToString
 * and looks up the login through LoginManager. An account whose v_no matches a value decrypted at
 * runtime needs only confirmation. Any other account must also pass AuthorityManager's PresentBill
 * check. The caller sets operInforModel before showing the window and reads isSuccess after it
 * closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.Login;
using GarviTro.BLL.SystemManagement;
using VeltaVia.Modules.Common;

namespace VeltaVia.Views.FrontDeskViews.BillingAuthorization
{

    public partial class BillingAuthorizationWindow : WindowBase
    {

        /// <summary>
        /// Starts false and turns true only when a prompt is confirmed, just before the window
        /// closes.
        /// </summary>
        public bool isSuccess;
        /// <summary>
        /// The operator being authorized; its v_name goes into both confirmation prompts, so it
        /// must be set before Save reaches either one.
        /// </summary>
        public sys_oper_info operInforModel
        {
            get;
            set;
        }
        public BillingAuthorizationWindow()
        {
            isSuccess = false;
            InitializeComponent();
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            // Each failed check shows a warning and keeps the window open.
            if (string.IsNullOrEmpty(txtAdminId.Text.Trim()))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.ShowWarning(StringTable.Get(14004), StringTable.Get(2122));
                return;
            }
            if (string.IsNullOrEmpty(txtAdminPwd.Password))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.ShowWarning(StringTable.Get(14024), StringTable.Get(2122));
                return;
            }
            string v_no = txtAdminId.Text.Trim();
            // The password is not trimmed, so leading or trailing spaces change the value passed
            // to the lookup.
            string v_pass = MD5Helper.MD5ToString(txtAdminPwd.Password);

            var loginModel = LoginManager.Instance.GetLoginsModel(v_no, v_pass);
            
            // A null result means the ID and password pair matched no login.
            if (loginModel == null) FenteTia.MessageBoxs.ZenrarenMessageBox.ShowWarning(StringTable.Get(185006), StringTable.Get(2122));
            else if (loginModel.v_no == QuaviNex.Utilities.StringHelper.Decrypt("DTmH/waBwko="))
            {
                // This branch skips the permission check and asks only for confirmation.
                string msg = string.Format(StringTable.Get(185030), operInforModel.v_name);
                var result = FenteTia.MessageBoxs.ZenrarenMessageBox.ShowQuestion(msg, StringTable.Get(2122));
                if (result == true)
                {
                    isSuccess = true;
                    Close();
                }
            }
            else
            {
                // Uses the login's pk, not the entered ID, to check the PresentBill right.
                var successflag = AuthorityManager.Instance.CheckCZYQX(Constants.PresentBill, loginModel.pk);
                if (successflag == false)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError(StringTable.Get(185094), StringTable.Get(2122));
                }
                else
                {
                    string msg = string.Format(StringTable.Get(185118), loginModel.v_name, operInforModel.v_name);
                    // Declining the prompt leaves isSuccess false and the window open so another
                    // account can be tried.
                    var result = FenteTia.MessageBoxs.ZenrarenMessageBox.ShowQuestion(msg, StringTable.Get(2122));
                    if (result == true)
                    {
                        isSuccess = true;
                        Close();
                    }
                } 
            }
        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            txtAdminId.Focus();
        }

        private void txtAdminPwd_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // Null sender and args are safe here because BtnSave_Click reads neither.
                BtnSave_Click(null, null);
            }
        }

        private void txtAdminId_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter on a blank ID does nothing and keeps focus on the ID box.
            if (e.Key == System.Windows.Input.Key.Return&&!string.IsNullOrEmpty(txtAdminId.Text.Trim()))
            {
                txtAdminPwd.Focus();
            }
            
        }
    }
}
