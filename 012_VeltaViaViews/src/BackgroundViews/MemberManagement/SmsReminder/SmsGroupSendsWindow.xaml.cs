/*
 * Lets a user compose one text message and send it to a chosen list of members, or send it to a
 * single test number first. On load the window reads the stored signature, lists the insertable
 * parameter codes and binds the contact grid to m_allGroupSendMemberContacts, which the add and
 * delete buttons then change. Both send paths re-read the account and password from the database,
 * check the inputs, mask the window and hand the trimmed content plus signature to
 * SMSFunctionManager.SendSMSInfo with a result callback. Each callback moves back to the UI
 * thread, lifts the mask and reports charges, balance or the error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenteTia.Template;
using GarviTro;
using QuaviNex.Log;
using ElmeVia.Modules.SMSFunction;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Views.BackgroundViews.MemberManagement.ParameterSetting;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.SmsReminder
{
    /// <summary>
    /// 发送短信窗体 (短信群发)
    /// </summary>
    public partial class SmsGroupSendsWindow : WindowBase
    {
        /// <summary>
        /// 存储短信联系人
        /// </summary>
        public List<mem_data> m_allGroupSendMemberContacts = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public SmsGroupSendsWindow()
        {
            //加载主资源
            WindowsHelper.LoadUserResource(this);

            // The list is created before InitializeComponent so it is never null when Loaded binds
            // it to the grid or when the add and send handlers walk it.
            this.m_allGroupSendMemberContacts = new List<mem_data>();

            InitializeComponent();
        }

        /// <summary>
        /// 设置datagrid的序列号
        /// </summary>
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the header is shifted by one: the first row shows 1, the
            // tenth shows 10.
            e.Row.Header = e.Row.GetIndex() + 1;
        }


        #region 窗口事件加载
        /// <summary>
        /// 窗体加载时运行的方法
        /// </summary>
        private void SmsGroupSendsWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler is attached here rather than in the constructor, so the word counter
            // only starts updating once the window has loaded.
            tzxTextBoxExSendSMSTitle.SelectAll(); //全选短信标题
            tzxTextBoxExSendSMSContent.TextChanged += new TextChangedEventHandler(tzxTextBoxExSendSMSContent_TextChanged);

            //获取 短信接口参数
            GetSMSInterfaceParameters();
            //显示短信参数变量
            DisplaySmsParameterList();
            //绑定短信联系人
            BoundSMSContactsList();
        }
        #endregion


        /// <summary>
        /// 获取 短信接口参数
        /// </summary>
        private void GetSMSInterfaceParameters()
        {
            // The settings cache is reloaded from the database first, so values just saved in the
            // settings dialog are picked up here.
            MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();

            //获取 短信签名
            string stringSmsSignature = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_message_signatures);

            // A missing signature leaves the box with whatever text it already holds, which the
            // send checks then treat as no signature if it is empty or the default prompt.
            if (stringSmsSignature != null)
            {
                tzxTextBoxMessageSignatures.Text = stringSmsSignature;
            }

        }
        /// <summary>
        /// 显示短信参数变量
        /// </summary>
        private void DisplaySmsParameterList()
        {
            try
            {
                // These parameter entries are what a double-click on the list appends to the
                // content as their v_code.
                List<mem_sms_parameter> smsParameterList = SmsGroupSendManager.Instance.getAllSmsCsModelList();

                //绑定短信变量参数
                listViewSMSParameter.ItemsSource = smsParameterList;
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred because it usually names the real
                // cause; the full exception is still passed to the log.
                string strInnerException = (ex.InnerException == null) ? (ex.Message) : (ex.InnerException.Message);
                LogHelper.WriteErrorLog(this.GetType(), "显示短信参数变量出错：" + strInnerException, ex);
            }
        }
        /// <summary>
        /// 绑定短信联系人
        /// </summary>
        private void BoundSMSContactsList()
        {
            // ItemsSource is reassigned on every call because adding contacts replaces
            // m_allGroupSendMemberContacts with a new list instance, and the grid would otherwise
            // keep showing the old one.
            try
            {
                //绑定短信联系人
                dataGridViewXSMSContactsList.ItemsSource = m_allGroupSendMemberContacts;
            }
            catch (Exception ex)
            {
                string strInnerException = (ex.InnerException == null) ? (ex.Message) : (ex.InnerException.Message);
                LogHelper.WriteErrorLog(this.GetType(), "绑定短信联系人出错：" + strInnerException, ex);
            }
        }


        #region 事件 - 设置 - 添加联系人 - 删除联系人 - 常用短语 - 短信记录
        /// <summary>
        /// 点击【设置】按钮运行的方法
        /// </summary>
        private void tzxButtonExSMSSetting_Click(object sender, RoutedEventArgs e)
        {
            // The settings dialog is modal, so the signature is re-read only after it closes and
            // any edit shows up straight away.
            MemberSMSSettingWindow memberSMSSettingWindow = new MemberSMSSettingWindow();
            memberSMSSettingWindow.Owner = this;
            memberSMSSettingWindow.ShowDialog();

            //获取 短信接口参数
            GetSMSInterfaceParameters();
        }

        /// <summary>
        /// 点击【添加联系人】按钮运行的方法
        /// </summary>
        private void buttonXAddContacts_Click(object sender, RoutedEventArgs e)
        {
            MemberSelectContactsWindow memberSelectContactsWin = new MemberSelectContactsWindow();

            //【联系人已选好的列表】保存到会员选择中
            MemberSelectModel selectModel = null;
            // Every contact already in the list is passed in as checked, so the selection dialog
            // opens with the current recipients ticked.
            foreach (var item in m_allGroupSendMemberContacts)
            {
                selectModel = new MemberSelectModel();
                selectModel.MemModel = item;
                selectModel.IsChecked = true;
                memberSelectContactsWin.m_SelectItemInfo.Add(selectModel);
            }

            memberSelectContactsWin.Owner = this;
            memberSelectContactsWin.ShowDialog();

            // Only a confirmed dialog replaces the list; cancelling or closing leaves the current
            // recipients as they were.
            if (memberSelectContactsWin.DialogResult == true)
            {
                // A new list is built from each entry's member, so the grid must be rebound rather
                // than refreshed.
                m_allGroupSendMemberContacts = memberSelectContactsWin.m_SelectItemInfo.Select(v => v.MemModel).ToList();

                //绑定短信联系人列表
                BoundSMSContactsList();
            }
        }
        /// <summary>
        /// 点击【删除联系人】按钮运行的方法
        /// </summary>
        private void buttonXDeleteContacts_Click(object sender, RoutedEventArgs e)
        {
            // Only the single selected row is removed per click; with nothing selected the user is
            // told to choose a contact.
            if (this.dataGridViewXSMSContactsList.SelectedItem == null)
            {
                MessageBoxHelper.ShowError("请选择需要删除的联系人", "系统提示");
                return;
            }

            mem_data selectedMemData = (mem_data)this.dataGridViewXSMSContactsList.SelectedItem;
            // List.Remove drops the first entry equal to the selected member and does nothing if
            // none matches.
            m_allGroupSendMemberContacts.Remove(selectedMemData);

            //添加系统日志
            string systemLogContent = string.Format("{0} - ({1})  操作删除了会员 {2} ，从群发短信列表里面", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, selectedMemData.v_name);
            // The removal is written to the system log with the operator's name and number and the
            // removed member's name.
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.Logger_category_SMS_SignResult_Send, systemLogContent);

            // The list does not notify the grid of changes, so the view has to be refreshed by
            // hand after the in-place removal.
            this.dataGridViewXSMSContactsList.Items.Refresh();
        }
        /// <summary>
        /// 点击【常用短语】按钮运行的方法
        /// </summary>
        private void buttonXCommonlyUsedPhrase_Click(object sender, RoutedEventArgs e)
        {
            SMSCommonlyUsedPhraseListWindow sMSCommonlyUsedPhraseListWin = new SMSCommonlyUsedPhraseListWindow();
            sMSCommonlyUsedPhraseListWin.Owner = this;
            sMSCommonlyUsedPhraseListWin.ShowDialog();

            // Both a confirmed dialog and a chosen phrase are required, so confirming without a
            // selection leaves the title and content as typed.
            if (sMSCommonlyUsedPhraseListWin.DialogResult == true && sMSCommonlyUsedPhraseListWin.m_selectedSMSCommonlyUsedPhrase != null)
            {
                //显示选中的常用短语
                tzxTextBoxExSendSMSTitle.Text = sMSCommonlyUsedPhraseListWin.m_selectedSMSCommonlyUsedPhrase.v_title;
                // Setting Text raises TextChanged, so the word counter updates to the phrase's
                // length.
                tzxTextBoxExSendSMSContent.Text = sMSCommonlyUsedPhraseListWin.m_selectedSMSCommonlyUsedPhrase.v_content;
            }
        }
        /// <summary>
        /// 点击【短信记录】按钮运行的方法
        /// </summary>
        private void buttonXSMSLog_Click(object sender, RoutedEventArgs e)
        {
            SMSLogListWindow sMSLogListWin = new SMSLogListWindow();
            sMSLogListWin.Owner = this;
            sMSLogListWin.ShowDialog();
        }
        #endregion


        #region 发送按钮方法 - 短信测试按钮方法
        /// <summary>
        /// 点击【群发】按钮运行的方法
        /// </summary>
        private void tzxButtonExSendGroupSMS_Click(object sender, RoutedEventArgs e)
        {
            // The grid's items mirror the contact list, so an empty grid means there is no one to
            // send to.
            if (this.dataGridViewXSMSContactsList.Items == null || this.dataGridViewXSMSContactsList.Items.Count == 0)
            {
                MessageBoxHelper.ShowError("请选择【添加联系人】按钮，添加联系人", "系统提示");
                return;
            }

            // Only an exactly empty box is rejected here; spaces-only content passes and is
            // trimmed when the message is built.
            if (tzxTextBoxExSendSMSContent.Text == "")
            {
                MessageBoxHelper.ShowError("请输入短信内容", "系统提示");
                return;
            }

            // The literal prompt text counts as no signature, so the default text in the box
            // cannot be sent as the signature.
            if (tzxTextBoxMessageSignatures.Text == "" || tzxTextBoxMessageSignatures.Text == "输入短信签名")
            {
                MessageBoxHelper.ShowError("请输入短信签名", "系统提示");
                return;
            }


            // Credentials are reloaded on each send so changes made through the settings dialog
            // take effect without reopening the window.
            MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();
            string stringJxtSmsAccount = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_account);
            string stringJxtSmsPassword = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_password);

            // A null account or password means the interface has not been configured, and the send
            // stops before the mask is shown.
            if (stringJxtSmsAccount == null || stringJxtSmsPassword == null)
            {
                MessageBoxHelper.ShowError("请选择【设置】按钮，来配置短信接口参数", "系统提示");
                return;
            }


            // The mask stays visible and the dock disabled until the result callback turns them
            // back on, or until the send call fails at once. This blocks a second send while one
            // is running.
            circularProgressLoading.Visibility = Visibility.Visible;
            MainDock.IsEnabled = false;

            //发送联系人
            SendSMSContactsObject sendSmsContactsObject = new SendSMSContactsObject();
            // The full member list goes along with the mobile numbers, while the number list is
            // built separately below.
            sendSmsContactsObject.m_allMemberContacts = this.m_allGroupSendMemberContacts;
            sendSmsContactsObject.m_listStrMobile = new List<string>();
            foreach (mem_data iMemData in m_allGroupSendMemberContacts)
            {
                // Members with a null mobile are skipped, so the number list can be shorter than
                // the contact list; empty strings are still added.
                if (iMemData.v_mobile != null)
                {
                    sendSmsContactsObject.m_listStrMobile.Add(iMemData.v_mobile);
                }
            }

            //发送短信内容
            string sendSMSContent = tzxTextBoxExSendSMSContent.Text.Trim() + tzxTextBoxMessageSignatures.Text;
            // The title is trimmed separately and is not part of the content; the signature is
            // appended to the content untrimmed.
            string sendTitle = tzxTextBoxExSendSMSTitle.Text.Trim();
            //执行发送短信方法
            bool sendIsSuccess = SMSFunctionManager.SendSMSInfo(stringJxtSmsAccount, stringJxtSmsPassword, sendSmsContactsObject, sendSMSContent, sendTitle, this.SendSMSContactsResult);
            //发送失败
            if (!sendIsSuccess)
            {
                // This is the only place the mask is lifted without the callback, restoring the
                // window so the user can try again.
                circularProgressLoading.Visibility = Visibility.Hidden;
                MainDock.IsEnabled = true;
            }
        }

        /// <summary>
        /// 发送短信的结果
        /// </summary>
        private void SendSMSContactsResult(bool bSuccess, bool bBatchGroupSend, SMSHttpAPI.SmsHttpAPIRespondResult sendSMSInfoResult)
        {
            // The window's controls can only be touched on its UI thread, so the whole result
            // handling runs through Dispatcher.Invoke, which blocks the caller until the block
            // finishes.
            this.Dispatcher.Invoke(new Action<bool, bool, SMSHttpAPI.SmsHttpAPIRespondResult>((rBSuccess, rBAtchGroupSend, rSSMSContactsResult) =>
            {
                circularProgressLoading.Visibility = Visibility.Hidden;
                MainDock.IsEnabled = true;

                // The block reads the outer parameters directly; the values passed to Invoke are
                // the same ones, so either gives the same result.
                if (bSuccess)
                {
                    string rStringSendResult;

                    // This full charge, refund and balance summary is always logged, whichever
                    // message the user then sees.
                    string sendResult = string.Format("扣费总数为：{0}，退款总数为：{1}，余额为：{2} ，请在短信记录页面查看详情", sendSMSInfoResult.strDeductionFee, sendSMSInfoResult.strChargebackAmount, sendSMSInfoResult.strBalanceInquiry);

                    //添加系统日志
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.Logger_category_SMS_SignResult_Send, sendResult);

                    // A send not marked as a batch shows only the balance; a batch send shows the
                    // full charge summary.
                    if (!rBAtchGroupSend)
                    {
                        rStringSendResult = string.Format("短信联系人发送成功！余额为：{0}，请在短信记录页面查看详情", sendSMSInfoResult.strBalanceInquiry);
                    }
                    else
                    {
                        rStringSendResult = sendResult;
                    }

                    // The balance is compared as a decimal: a balance of 4.80 or exactly 5.00 adds
                    // the top-up hint, while 12.00 does not.
                    if (sendSMSInfoResult.strBalanceInquiry != null)
                    {
                        if (Decimal.Parse(sendSMSInfoResult.strBalanceInquiry) <= Decimal.Parse("5.00"))
                        {
                            rStringSendResult = rStringSendResult + "\n 提示：您的余额仅有5元，余额已经不多了，请尽快充值";
                        }
                    }

                    // The message box is shown after the mask is lifted, so the window is already
                    // usable while the result is displayed.
                    MessageBoxHelper.ShowSuccess(rStringSendResult, "系统提示");
                }
                else
                {
                    // On failure the interface's errmsg text is shown after the prefix, through
                    // the same message helper as a success.
                    MessageBoxHelper.ShowSuccess("发送失败：" + sendSMSInfoResult.errmsg, "系统提示");
                }
            }), bSuccess, bBatchGroupSend, sendSMSInfoResult);
        }



        /// <summary>
        /// 点击【发送测试短信】按钮运行的方法
        /// </summary>
        private void buttonXSendText_Click(object sender, RoutedEventArgs e)
        {
            // The test send needs only content, a number and a signature; it does not require any
            // contacts in the grid.
            if (tzxTextBoxExSendSMSContent.Text == "")
            {
                MessageBoxHelper.ShowError("请输入短信内容", "系统提示");
                return;
            }

            // The length is checked before trimming and must be exactly 11 characters, so a
            // 10-digit entry or one with a trailing space is rejected.
            if (tzxTextBoxExSendTestMobilePhone.Text == "" || tzxTextBoxExSendTestMobilePhone.Text.Length != 11)
            {
                MessageBoxHelper.ShowError("请录入测试人的手机号码", "系统提示");
                return;
            }

            // The same signature rule as the group send applies, so a test message matches what
            // recipients would get.
            if (tzxTextBoxMessageSignatures.Text == "" || tzxTextBoxMessageSignatures.Text == "输入短信签名")
            {
                MessageBoxHelper.ShowError("请输入短信签名", "系统提示");
                return;
            }


            MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();
            string stringJxtSmsAccount = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_account);
            string stringJxtSmsPassword = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_password);

            if (stringJxtSmsAccount == null || stringJxtSmsPassword == null)
            {
                MessageBoxHelper.ShowError("请选择【设置】按钮，来配置短信接口参数", "系统提示");
                return;
            }

            // The mask and disabled dock block both send buttons until SendSMSTextResult runs or
            // the call fails at once.
            circularProgressLoading.Visibility = Visibility.Visible;
            MainDock.IsEnabled = false;

            //发送联系人
            SendSMSContactsObject sendSmsContactsObject = new SendSMSContactsObject();
            // Only the typed test number is sent to; m_allMemberContacts is not set for a test
            // message.
            sendSmsContactsObject.m_listStrMobile = new List<string>();
            sendSmsContactsObject.m_listStrMobile.Add(tzxTextBoxExSendTestMobilePhone.Text.Trim());

            //发送短信内容
            string sendSMSContent = tzxTextBoxExSendSMSContent.Text.Trim() + tzxTextBoxMessageSignatures.Text;
            string sendTitle = tzxTextBoxExSendSMSTitle.Text.Trim();

            //执行发送短信方法
            bool sendIsSuccess = SMSFunctionManager.SendSMSInfo(stringJxtSmsAccount, stringJxtSmsPassword, sendSmsContactsObject, sendSMSContent, sendTitle, this.SendSMSTextResult);
            //发送失败
            if (!sendIsSuccess)
            {
                // An immediate failure lifts the mask here, since the result callback is not
                // relied on in that case.
                circularProgressLoading.Visibility = Visibility.Hidden;
                MainDock.IsEnabled = true;
            }
        }

        /// <summary>
        /// 发送短信结果
        /// </summary>
        private void SendSMSTextResult(bool bSuccess, bool bBatchGroupSend, SMSHttpAPI.SmsHttpAPIRespondResult sendSMSInfoResult)
        {
            // As with the group result, the UI updates are run on the window's thread through
            // Dispatcher.Invoke.
            this.Dispatcher.Invoke(new Action<bool, bool, SMSHttpAPI.SmsHttpAPIRespondResult>((rBSuccess, rBatchGroupSend, rSendSMSInfoResult) =>
            {
                circularProgressLoading.Visibility = Visibility.Hidden;
                MainDock.IsEnabled = true;

                if (bSuccess)
                {
                    // The test result always shows the full charge summary and, unlike the group
                    // send, is not written to the system log.
                    string strSendResult = string.Format("扣费总数为：{0}，退款总数为：{1}，余额为：{2}", sendSMSInfoResult.strDeductionFee, sendSMSInfoResult.strChargebackAmount, sendSMSInfoResult.strBalanceInquiry);

                    // The null check comes first, so the parse is only attempted when the
                    // interface returned a balance; at 5.00 or below the hint is added.
                    if (sendSMSInfoResult.strBalanceInquiry != null && Decimal.Parse(sendSMSInfoResult.strBalanceInquiry) <= Decimal.Parse("5.00"))
                    {
                        strSendResult = strSendResult + "\n 提示：您的余额仅有5元，余额已经不多了，请尽快充值";
                    }

                    MessageBoxHelper.ShowSuccess(strSendResult, "系统提示");
                }
                else
                {
                    // The interface's errmsg is shown after the failure prefix.
                    MessageBoxHelper.ShowSuccess("发送失败：" + sendSMSInfoResult.errmsg, "系统提示");
                }

            }), bSuccess, bBatchGroupSend, sendSMSInfoResult);
        }
        #endregion


        /// <summary>
        /// 双击短信参数变量，加入到【短信内容】中
        /// </summary>
        private void listViewSMSParameter_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // With nothing selected a double-click does nothing, so clicking empty space in the
            // list leaves the content unchanged.
            if (listViewSMSParameter.SelectedItems != null && listViewSMSParameter.SelectedItems.Count > 0 && listViewSMSParameter.SelectedItems != null)
            {
                //获取选中的项目
                mem_sms_parameter smsItems = ((mem_sms_parameter)listViewSMSParameter.SelectedItem);
                //获取焦点
                tzxTextBoxExSendSMSContent.Focus();
                // The code is always added at the end of the content, not at the caret, and
                // assigning Text also fires the word counter.
                tzxTextBoxExSendSMSContent.Text = tzxTextBoxExSendSMSContent.Text + smsItems.v_code;
            }
        }


        /// <summary>
        /// 短信内容改变事件
        /// </summary>
        private void tzxTextBoxExSendSMSContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tzxTextBoxExSendSMSContent.Text != null)
            {
                // The count is taken from InputValue rather than Text, so a content of 70
                // characters shows as 70个字.
                labelSendCardWordNumber.Content = string.Format("{0}个字", tzxTextBoxExSendSMSContent.InputValue.Length);
            }
        }

        /// <summary>
        /// 点击关闭窗体按钮，运行的方法
        /// </summary>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            // Closing does not wait for a send in progress; the mask only blocks the dock, not
            // this button.
            this.Close();
        }
    }
}
