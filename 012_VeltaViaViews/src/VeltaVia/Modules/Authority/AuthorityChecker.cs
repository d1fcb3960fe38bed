/*
 * Gates features by function code for the logged-in operator, using the GarviTro login and
 * authority managers. CheckAuthority asks the authority manager and shows a warning when it
 * refuses. CheckSpecialAuthority makes the same check, but when it fails and the operator's record
 * allows special requests, it offers a password dialog. In that dialog a second account can
 * approve the action, and a system log entry then records who approved it. Both methods return
 * true for an empty code and for the one operator number that matches a decrypted constant.
 */
using System.Windows;
using System.Windows.Controls;
using GarviTro;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Modules.Authority
{
    /// <summary>
    /// Holds only static methods and keeps no state between calls; each call reads the current
    /// operator from LoginManager.Instance.
    /// </summary>
    internal class AuthorityChecker
    {
        /// <summary>
        /// 用于判断当前系统操作员是否有权限执行指定的功能
        /// </summary>
        /// <param name="e">功能权限 编码</param>
        /// <returns>True有权限/False无权限</returns>
        public static bool CheckAuthority(string e)
        {
            // A null or empty code needs no permission, so it is allowed without asking the
            // authority manager.
            if (string.IsNullOrEmpty(e))
            {
                return true;
            }
            // The operator whose number equals this decrypted value passes every check without a
            // lookup.
            if (GarviTro.BLL.Login.LoginManager.Instance.getLoginerUserNo() == QuaviNex.Utilities.StringHelper.Decrypt("DTmH/waBwko=")) { return true; }
            // CheckCZYQX is given the code and the operator's primary key, not the operator number
            // used in the line above.
            bool i = GarviTro.BLL.SystemManagement.AuthorityManager.Instance.CheckCZYQX(e, GarviTro.BLL.Login.LoginManager.Instance.getLoginerUserPK());
            if (!i)
            {
                // The warning is shown here before false is returned, so callers need not show
                // their own message.
                FenteTia.MessageBoxs.ZenrarenMessageBox.ShowWarning(QuaviNex.Utilities.StringHelper.Decrypt("h98Qjt+hnguV1lB1340SZQ=="), QuaviNex.Utilities.StringHelper.Decrypt("cGxQ0Bewzhw="));
                return false;
            }
            return true;
        }

        /// <summary>
        /// 用于判断当前功能编码是否需要特批
        /// </summary>
        /// <param name="e">功能权限 编码</param>
        /// <returns>True有权限/False无权限</returns>
        public static bool CheckSpecialAuthority(string e)
        {
            if (string.IsNullOrEmpty(e))
            {
                return true;
            }
            if (GarviTro.BLL.Login.LoginManager.Instance.getLoginerUserNo() == QuaviNex.Utilities.StringHelper.Decrypt("DTmH/waBwko=")) { return true; }
            bool i = GarviTro.BLL.SystemManagement.AuthorityManager.Instance.CheckCZYQX(e, GarviTro.BLL.Login.LoginManager.Instance.getLoginerUserPK());
            if (!i)
            {
                // The operator record is fetched by number to read i_tssq_flag; a null record goes
                // to the warning branch, the same as a flag other than 1.
                sys_oper_info operModel = GarviTro.BLL.SystemManagement.OperatorManager.Instance.GetOperatorModel(GarviTro.BLL.Login.LoginManager.Instance.getLoginerUserNo());
                if (operModel != null && operModel.i_tssq_flag==1)//是否能申请特殊授权
                {
                    // Declining the question returns false without showing the warning from the
                    // else branch.
                    if (!FenteTia.MessageBoxs.ZenrarenMessageBox.ShowQuestion(QuaviNex.Utilities.StringHelper.Decrypt("h98Qjt+hnguV1lB1340SaA=="), QuaviNex.Utilities.StringHelper.Decrypt("cGxQ0Bewzhw="))) { return false; }
                    // functionCode is set before ShowDialog, which blocks until the window closes;
                    // okSave and accountModel are read afterwards as its result.
                    VeltaVia.Views.FunctionViews.InputSystemPWDWindow window = new VeltaVia.Views.FunctionViews.InputSystemPWDWindow();
                    window.Owner = PublicVariables.CurrentWindow;
                    window.functionCode = e;
                    window.ShowDialog();
                    if (window.okSave)
                    {
                        // funcName wraps the function's display name in text used inside both log
                        // messages.
                        string funcName = "执行[" + GarviTro.BLL.SystemManagement.AuthorityManager.Instance.GetFunctionName(e) + "]功能";
                        // One log format is used when the approving account matches the decrypted
                        // number from the earlier check, and another otherwise. The second format
                        // takes eight arguments, repeating the operator and function fields.
                        if (window.accountModel.v_no == QuaviNex.Utilities.StringHelper.Decrypt("DTmH/waBwko="))
                        {
                            string str = string.Format(QuaviNex.Utilities.StringHelper.Decrypt("UJVEF/CjUABE3B5OXk+eEA2VBlpAk/V2+7vay4AlvH2dfgKGSajB+LDwk2fPeZyeECmZECAZJtgegcOw7gPWy4FNV8vhcpPYodw8DUMKA9dmg+iUhBNw+Y2+/V3BQYHzhlSL2kt/wMD518V+3HWSYPBCXMPHCmFnpUby+CosVV78aQ=="), window.accountModel.v_no, window.accountModel.v_name, operModel.v_no, operModel.v_name, funcName);
                            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(QuaviNex.Utilities.StringHelper.Decrypt("uMXNRFo1Cio8jLWhD6TvPg=="), str);
                        }
                        else
                        {
                            string str = string.Format(QuaviNex.Utilities.StringHelper.Decrypt("F0geLTP48BTHLkcaBlc/ePWHSlsc+D7HyY2Andk1XKE95LfbKzzQqNSWn/Fs0PfTKHZWyITsIPhrEd7JrAnXnYZauNds2557sjodqvhZcI3mU/v5o4w/cOrODx7GuXfvpWh+9lLx3Vmb8olZVnd3SbVMlS8o3QjHoGJLYR29RDksnhFe5NZwtI9dpQ4g0SGsE9QbNuWilV/YXhzyHgf44KvTmqr5zz8VNgx30xMJ0yb4RjeTQZvnTgc0DCTP3iRdqhnGTQ/1Ys0D4ILPLp28Fh2rLnZmlRPgefIZv9vb7jOy/p50Bv7wBv8vKyejCj4muJULFnUk5lj7tGR95eFZ1mO7fDwONql41YK03YjX0HmUwLvnyoiLzBnqEnp2sFydIqrCIIrDZSvKIMzDNLGX+8ektw06KXaRgAq77KZREwe9KSHvIAoY5x4PEkoMuQg+745Skrn+SHbYeMKWipFINeucJYXzxA05n/+/7r+BnhYrSTKJnw1fwEJJO1C4gFg8pPEZ11ilbStZ6ttmX7qrUwe5zzH9eGs/saTA/b1sqsWzYcesilaQYdrk2IAkhWW+SkpYot5aKOVhDRO6fsB0XV0XzKqH2uvjVPzb2yH4GcBY7J+IvcMT3YQACIgG3vbf7Kg3NfOm1fzWZTaNONRtcdKMTgQS9TlbTaqu4nMqQ9OjwKYUPsTuvSyeRljNVH09egisAOfTvVFPaw0WwzHt3jDY6u2GRZ4/mZUn/7b0inAxAMtw9pY2KQmywnb0WE6F592K7TpFv13wqDWaGHpbKwmhGTq1Sa8Jz9E8WHSzBQvb+3529jYWIX3mQy/nkg4cr8DW8XxsgHI9"), operModel.v_no, operModel.v_name, funcName, window.accountModel.v_no, window.accountModel.v_name, operModel.v_no, operModel.v_name, funcName);
                            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(QuaviNex.Utilities.StringHelper.Decrypt("uMXNRFo1Cio8jLWhD6TvPg=="), str);
                        }
                        // This method stores nothing about the approval, so a later call goes
                        // through the whole check again.
                        return true;
                    }
                    else
                    {
                        // Closing the dialog without okSave denies the action and writes no log
                        // entry.
                        return false;
                    }
                }
                else
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.ShowWarning(QuaviNex.Utilities.StringHelper.Decrypt("h98Qjt+hnguV1lB1340SZQ=="), QuaviNex.Utilities.StringHelper.Decrypt("cGxQ0Bewzhw="));
                    return false;
                }
            }
            // Reached only when CheckCZYQX granted the code directly.
            return true;
        }
    }
}
