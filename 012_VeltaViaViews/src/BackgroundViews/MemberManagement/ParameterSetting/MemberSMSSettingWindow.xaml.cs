/*
 * A WPF dialog for the member SMS platform account, password and message signature, with a test
 * send and a balance query. On load it refreshes settings from the database, fills the boxes and,
 * if an account and password exist, queries the balance at once. Saving first checks the
 * credentials through SMSFunctionManager.QuerySMSUserInfo and only writes the settings from the
 * callback when the account's dealer matches SMSFunctionManager.ZENRAREN_JXT_SMS_ACCOUNT. Every
 * platform call reports back through a callback that is marshalled onto the UI thread. That
 * handler re-enables the group box and hides the progress ring.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using ElmeVia.Modules.ParameterSetting;
using QuaviNex.Log;
using ElmeVia.Modules.WebManager;
using ElmeVia.Modules.SMSFunction;
using static ElmeVia.Modules.SMSFunction.SMSHttpAPI;


namespace VeltaVia.Views.BackgroundViews.MemberManagement.ParameterSetting
{
    /// <summary>
    /// MemberSMSSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MemberSMSSettingWindow : WindowBase
    {
        /// <summary>
        /// The account and password last loaded from or written to the settings store.
        /// ApplySMSMachineSetting compares the boxes against these so that only changed values are
        /// written.
        /// </summary>
        string m_SMSAccount = null;
        string m_SMSPassword = null;
        /// <summary>
        /// Starts as the localized "None" text. Apply_Setting_Button rejects that same text as a
        /// signature, so this placeholder cannot be saved.
        /// </summary>
        string m_MessageSignaturesOld = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("None");//消息签名

        public MemberSMSSettingWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sends a fixed, localized test message to the single number typed in the test box, using
        /// the credentials currently in the boxes rather than the saved ones.
        /// </summary>
        private void Button_TestSendSMS(object sender, RoutedEventArgs e)
        {
            // The account is trimmed before the empty check, but the password is compared as
            // typed. A password of only spaces therefore passes.
            if (zenrarenTextBoxExSMSAccount.Text.Trim() == "" || zenrarenTextBoxExSMSPassword.Text == "")
            {
                MessageBoxHelper.ShowWarningMessage(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("PleaseInputSMSAccountEtc"));  //请输入短信平台账号、密码等信息
                return;
            }

            if (zenrarenTextBoxTestMobileNumber.Text.Trim() == "")
            {
                MessageBoxHelper.ShowWarningMessage(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("PleaseInputTestMobileNumber"));
                return;
            }

            // The group box stays disabled until SendSMSInfoResult runs on the UI thread.
            MainGroupBox.IsEnabled = false;
            circularProgressLoading.Visibility = Visibility.Visible;

            // Only the explicit mobile list is used. Member contacts are set to null, so the send
            // goes to exactly this one number.
            SendSMSContactsObject sendSMSContactsObject = new SendSMSContactsObject();
            sendSMSContactsObject.m_allMemberContacts = null;
            sendSMSContactsObject.m_listStrMobile = new List<string>();
            sendSMSContactsObject.m_listStrMobile.Add(zenrarenTextBoxTestMobileNumber.Text.Trim());

            SMSFunctionManager.SendSMSInfo(zenrarenTextBoxExSMSAccount.Text, zenrarenTextBoxExSMSPassword.Text, sendSMSContactsObject,
                VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("SMSTestSendContent"), VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("SMSTestSendRemark"),
                SendSMSInfoResultCallBack);
        }

        private delegate void SendSMSInfoResultCallBacker(bool bSuccess, bool bBatchGroupSend, SmsHttpAPIRespondResult sendSMSInfoResult);
        /// <summary>
        /// May be invoked off the UI thread. Dispatcher.Invoke runs SendSMSInfoResult synchronously
        /// on the window's thread, because WPF controls may only be touched from the thread that
        /// owns them.
        /// </summary>
        void SendSMSInfoResultCallBack(bool bSuccess, bool bBatchGroupSend, SmsHttpAPIRespondResult sendSMSInfoResult)
        {
            this.Dispatcher.Invoke(new SendSMSInfoResultCallBacker(SendSMSInfoResult), bSuccess, bBatchGroupSend, sendSMSInfoResult);
        }
        private void SendSMSInfoResult(bool bSuccess,bool bBatchGroupSend, SmsHttpAPIRespondResult sendSMSInfoResult)
        {
            MainGroupBox.IsEnabled = true;
            circularProgressLoading.Visibility = Visibility.Hidden;

            if (bSuccess)
            {
                // The balance string from the platform is shown unparsed with the yuan suffix,
                // e.g. "12.30" becomes "12.30元".
                zenrarenTextBoxExSMSBalance.Text = string.Format("{0}元", sendSMSInfoResult.strBalanceInquiry);

                string strInfo = string.Format(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("SMSTestSendSMSInfoResult"),
                sendSMSInfoResult.strDeductionFee, sendSMSInfoResult.strChargebackAmount, sendSMSInfoResult.strBalanceInquiry);

                // The comparison is inclusive. A balance of "5.00" or "4.80" appends the recharge
                // reminder, while "5.01" does not.
                if (decimal.Parse(sendSMSInfoResult.strBalanceInquiry) <= 5.00m)
                {
                    strInfo += VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("PleaseChargeInTime");
                }
                MessageBoxHelper.ShowSuccessMessage(strInfo);
            }
            else
            {
                // On failure the platform's errmsg is appended to the localized failure text.
                MessageBoxHelper.ShowSuccessMessage(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("TestSendSMSFailed") + sendSMSInfoResult.errmsg);
            }
        }

        /// <summary>
        /// Focus first goes to the account box. If stored credentials are loaded, it moves to the
        /// test number box after the balance query starts.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            zenrarenTextBoxExSMSAccount.Focus();       //获取焦点
            zenrarenTextBoxExSMSAccount.SelectAll();   //全选文本

            GetDefaultSettingWithDB();
            if (zenrarenTextBoxExSMSAccount.Text != "" && zenrarenTextBoxExSMSPassword.Text != "")
            {
                // Reuses the button handler with null arguments, which it does not read. The
                // handler shows its own warning only when a field is empty, and the condition
                // above rules that out.
                Button_QuerySMSBalance(null, null);
                zenrarenTextBoxTestMobileNumber.Focus();       //获取焦点
                zenrarenTextBoxTestMobileNumber.SelectAll();   //全选文本
            }
        }

        /// <summary>
        /// Any exception is logged and swallowed, so the window still opens with whatever boxes
        /// were filled before the failure.
        /// </summary>
        void GetDefaultSettingWithDB()
        {
            try
            {
                // Reloads the cached settings from the database before reading, so values saved by
                // another window or session are picked up.
                MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();

                string strSMSAccount = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_account);
                // A null result means the key is absent. In that case neither the field nor the
                // text box is touched.
                if (strSMSAccount != null)
                {
                    m_SMSAccount = strSMSAccount;
                    zenrarenTextBoxExSMSAccount.Text = strSMSAccount;
                }

                string strSMSPassword = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_password);
                if (strSMSPassword != null)
                {
                    m_SMSPassword = strSMSPassword;
                    zenrarenTextBoxExSMSPassword.Text = m_SMSPassword;
                }

                string strSMSMessageSignatures = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_message_signatures);
                if (strSMSMessageSignatures != null)
                {
                    m_MessageSignaturesOld = strSMSMessageSignatures;
                    zenrarenTextBoxMessageSignatures.Text = m_MessageSignaturesOld;
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred because it usually carries the
                // underlying cause.
                string messageDetail = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("GettingDefaultSettings") + messageDetail, ex);
            }
        }

        /// <summary>
        /// Validates the inputs, then verifies the credentials with the platform. Saving happens in
        /// QuerySMSUserInfoResult, not here, except when the account or password is empty.
        /// </summary>
        private void Apply_Setting_Button(object sender, RoutedEventArgs e)
        {
            // With an empty account or password, the user may confirm to save directly. This skips
            // the signature checks and the platform verification.
            if (string.IsNullOrEmpty(zenrarenTextBoxExSMSAccount.Text) || string.IsNullOrEmpty(zenrarenTextBoxExSMSPassword.Text))
            {
                if (MessageBoxHelper.ShowQuestion(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("SMSAccountEmptyConfirmSave")))
                {
                    ApplySMSMachineSetting();
                }
                return;
            }

            if (string.IsNullOrEmpty(zenrarenTextBoxMessageSignatures.Text))
            {
                MessageBoxHelper.ShowWarningMessage(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("PleaseInputMessageSignatureContent"));  //请输入消息签名内容
                return;
            }
            else if (zenrarenTextBoxMessageSignatures.Text == VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("None"))
            {
                MessageBoxHelper.ShowWarningMessage(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("PleaseInputMessageSignatureContent"));  //请输入消息签名内容
                return;
            }

            // The signature must be wrapped in full-width brackets. "【Shop】" passes, while "Shop】"
            // or "【Shop" shows the format message and stops.
            if(!string.IsNullOrEmpty(zenrarenTextBoxMessageSignatures.Text))
            {
                string strMessageSignatures = zenrarenTextBoxMessageSignatures.Text;
                bool bStart = strMessageSignatures.StartsWith("【");
                bool bEnd = strMessageSignatures.EndsWith("】");
                if(!bStart || !bEnd)
                {
                    MessageBoxHelper.ShowSuccessMessage(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("PleaseKeepMessageConsistentWithFormat"));
                    return;
                }
            }

            MainGroupBox.IsEnabled = false;
            circularProgressLoading.Visibility = Visibility.Visible;
            // The account is trimmed here, but ApplySMSMachineSetting later stores the untrimmed
            // box text.
            SMSFunctionManager.QuerySMSUserInfo(zenrarenTextBoxExSMSAccount.Text.Trim(),
                zenrarenTextBoxExSMSPassword.Text, QuerySMSUserInfoResult);

            // This log entry is written as soon as the query is started, before its result is
            // known.
            string strLog = string.Format(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("StaffSetSMSAccount"), VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name
                , VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
            Modules.LogManager.SystemLogger.InsertLoggerToSystem(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("LogMemberManager"), strLog);
        }

        private void Cancel_Setting_Button(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Writes each setting only when it differs from the cached value, then updates the cache.
        /// Example: if no account was stored, m_SMSAccount is null, so even an empty box ("" !=
        /// null) gets written.
        /// </summary>
        void ApplySMSMachineSetting()
        {
            string accountNew = zenrarenTextBoxExSMSAccount.Text;
            if (accountNew != m_SMSAccount)
            {
                m_SMSAccount = accountNew;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_account, accountNew);
            }

            string passwordNew = zenrarenTextBoxExSMSPassword.Text;
            if (passwordNew != m_SMSPassword)
            {
                m_SMSPassword = passwordNew;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_password, passwordNew);
            }

            string messageSignaturesNew = zenrarenTextBoxMessageSignatures.Text;
            if (messageSignaturesNew != m_MessageSignaturesOld)
            {
                m_MessageSignaturesOld = messageSignaturesNew;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_message_signatures, messageSignaturesNew);
            }

            string strLog = string.Format("员工：[{0}]编号：[{1}]，短信账号：[{2}]。", 
                VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name,
                VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, zenrarenTextBoxExSMSAccount.Text);
            Modules.LogManager.SystemLogger.InsertLoggerToSystem(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("LogMemberManager"), strLog);

            // Called after every save, even when none of the three values changed.
            WebServiceManager.Instance.AddSmsSetting();
        }

        /// <summary>
        /// Runs the whole body through Dispatcher.Invoke because it updates controls. On success
        /// with a matching dealer it saves and closes the window. Otherwise the window stays open
        /// so the user can correct the account.
        /// </summary>
        private void QuerySMSUserInfoResult(bool bSuccess, SmsHttpAPIRespondResult smsHttpAPIRespondResult)
        {
            Dispatcher.Invoke(() =>
            {
                MainGroupBox.IsEnabled = true;
                circularProgressLoading.Visibility = Visibility.Hidden;

                if (bSuccess)
                {
                    string strTip = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("SMSAccountSettingSuccess");

                    // A valid account that belongs to another dealer is reported as such and not
                    // saved.
                    if (smsHttpAPIRespondResult.strAffiliatedDealer == SMSFunctionManager.ZENRAREN_JXT_SMS_ACCOUNT)
                    {
                        ApplySMSMachineSetting();
                        MessageBoxHelper.ShowSuccessMessage(strTip);

                        this.Close();
                    }
                    else
                    {
                        strTip = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("SMSAccountSuccessButNotJXT");
                        MessageBoxHelper.ShowSuccessMessage(strTip);
                    }
                }
                else
                {
                    MessageBoxHelper.ShowSuccessMessage(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("SMSAccountSettingFailed") + smsHttpAPIRespondResult.errmsg +
                        VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("SettingFailedContactPlatform"));
                }
            });
        }

        /// <summary>
        /// Unlike the other actions, this only shows the progress ring and leaves the group box
        /// enabled. QuerySMSBalanceResult still sets it enabled afterwards.
        /// </summary>
        private void Button_QuerySMSBalance(object sender, RoutedEventArgs e)
        {
            if (zenrarenTextBoxExSMSAccount.Text.Trim() == "" || zenrarenTextBoxExSMSPassword.Text == "")
            {
                MessageBoxHelper.ShowWarningMessage(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("PleaseInputSMSAccountEtc"));  //请输入短信平台账号、密码等信息
                return;
            }

            circularProgressLoading.Visibility = Visibility.Visible;
            SMSFunctionManager.QuerySMSBalance(zenrarenTextBoxExSMSAccount.Text.Trim(), 
                zenrarenTextBoxExSMSPassword.Text, QuerySMSBalanceResultCallBack);
        }

        private delegate void QuerySMSBalanceResultCallBacker(bool bSuccess, SmsHttpAPIRespondResult smsHttpApiRespondResult);
        void QuerySMSBalanceResultCallBack(bool bSuccess, SmsHttpAPIRespondResult smsHttpApiRespondResult)
        {
            // Marshals onto the window's thread just as the send callback does, before the
            // controls are updated.
            this.Dispatcher.Invoke(new QuerySMSBalanceResultCallBacker(QuerySMSBalanceResult), bSuccess,smsHttpApiRespondResult);
        }
        private void QuerySMSBalanceResult(bool bSuccess, SmsHttpAPIRespondResult smsHttpApiRespondResult)
        {
            MainGroupBox.IsEnabled = true;
            circularProgressLoading.Visibility = Visibility.Hidden;

            if (bSuccess)
            {
                // Here the balance is parsed to decimal before formatting, unlike the raw string
                // shown after a test send. For example, "12.30" is displayed as "12.30元".
                zenrarenTextBoxExSMSBalance.Text = string.Format("{0}元", decimal.Parse(smsHttpApiRespondResult.strBalanceInquiry));

                string msg = string.Format(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("SMSTestGetBalanceResult"), decimal.Parse(smsHttpApiRespondResult.strBalanceInquiry));

                MessageBoxHelper.ShowSuccessMessage(msg);
            }
            else
            {
                MessageBoxHelper.ShowSuccessMessage(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("GetBalanceFailed") + smsHttpApiRespondResult.errmsg);
            }
        }
    }
}
