/*
 * Provides a WPF window for editing member SMS notice settings, covering ten kinds of notice. Each
 * notice has an on/off checkbox and an editable message text. On load, built-in default texts fill
 * the boxes. RefreshView then replaces each box and checkbox with the stored member setting where
 * one exists, and caches every loaded value in a private field. RefreshWordNumber keeps the
 * character counters, and the enabled state of each box and template button, in step with the
 * checkboxes. On OK, the window checks that no enabled notice has empty text, then
 * RecordAndUploadData saves and uploads only the values that differ from the cached fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules;
using FenteTia.Template;
using CalneZa.UI;
using QuaviNex.Common;
using GarviTro.BLL.MemberManagement;
using GarviTro.Common;
using GarviTro;
using ElmeVia.Modules.WebManager;
using VeltaVia.Views.BackgroundViews.MemberManagement.ParameterSetting;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.SmsReminder
{
    /// <summary>
    /// SmsReminderWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SmsReminderWindow : FenteTia.Template.WindowBase
    {
        //发卡通知
        private String v_send_card_sms_content = "";
        /// <summary>
        /// Each notice keeps a pair of fields: a content string and an int flag, both holding the
        /// last value loaded from or written to the member settings. When a setting is missing, the
        /// content stays empty and the flag stays 0. So on the first save, any non-empty box text
        /// or any checked box counts as a change and is written.
        /// </summary>
        private int i_enable_send_card_notify = 0;
        //充值通知
        private String v_chong_zhi_sms_content = "";
        /// <summary>
        /// Recharge notice flag; the same load, compare and save rules apply as for the send-card
        /// pair above.
        /// </summary>
        private int i_enable_chong_zhi_notify = 0;
        //消费通知
        private String v_xiao_fei_sms_content = "";
        /// <summary>
        /// Consumption notice flag; its text box also gets a matching SMS parameter row when its
        /// checkbox is turned on.
        /// </summary>
        private int i_enable_xiao_fei_notify = 0;

        //充次
        private String v_recharge_times_content = "";
        /// <summary>
        /// Recharge-times flag; turning on either the recharge-times or the deduction checkbox
        /// makes sure a recharge-times SMS parameter row exists.
        /// </summary>
        private int i_enable_recharge_times = 0;
        //消次
        private String v_deduction_time_content = "";
        /// <summary>
        /// Deduction flag; the matching text is the only one whose saved value can differ from what
        /// the box shows, because of the asterisk expansion in RecordAndUploadData.
        /// </summary>
        private int i_enable_deduction_time = 0;
        //验证码
        private String v_verification_code_content = "";
        /// <summary>
        /// Verification-code flag; it is bound to CheckBoxsVerificationCode rather than to a
        /// control with the tzx prefix.
        /// </summary>
        private int i_enable_verification_code = 0;

        private String v_appointment_sms_content = "";
        /// <summary>
        /// Appointment flag; from this notice on, RefreshView converts stored flags with
        /// DataExtensions.ConvertStringToInt instead of int.Parse.
        /// </summary>
        private int i_appointment_sms_notify = 0;

        //期限卡通知
        private String v_package_time_sms_content = "";
        /// <summary>
        /// The package-time, reverse-checkout and withdraw boxes get empty defaults in LoadedEvent.
        /// With no stored text, saving finds no change for them, and OK rejects them while their
        /// checkbox is on.
        /// </summary>
        private int i_package_time_sms_notify = 0;

        //反结账
        private String v_reverse_checkout_sms_content = "";
        /// <summary>
        /// Reverse-checkout flag; its checkbox handler tests for true rather than false, unlike
        /// most other notices.
        /// </summary>
        private int i_reverse_checkout_sms_notify = 0;

        //提款通知
        private String v_withdraw_money_sms_content = "";
        /// <summary>
        /// Withdraw flag; like the reverse-checkout pair, it has a template button but no SMS
        /// parameter row is added when it is enabled.
        /// </summary>
        private int i_withdraw_money_sms_notify = 0;

        /// <summary>
        /// No settings are read here; boxes and checkboxes get their values in LoadedEvent.
        /// </summary>
        public SmsReminderWindow()
        {
            // Builds the controls named in the XAML; every handler below refers to them by name.
            InitializeComponent();
        }

        /// <summary>
        /// Fills every box with a built-in default text, in which placeholders are wrapped in
        /// double asterisks. It then loads stored settings over the defaults and refreshes counters
        /// and enabled states. The order matters: running RefreshView first would let the defaults
        /// overwrite stored templates.
        /// </summary>
        private void LoadedEvent(object sender, RoutedEventArgs e)
        {
            //发卡通知
            tzxTextBoxExSendCardSMSContent.Text = "**姓名**您好，欢迎成为尊贵的会员，你的充值卡卡号为**卡号**(**备注**)，卡内余额为**余额**，如有任何疑问请联系**店名**电话：**电话**地址：**地址**";
            //充值通知
            tzxTextBoxExChongZhiSMSContent.Text = "**姓名**您好，欢迎光临**店名**，您此次充值**充值金额**，赶米赠送**赠送米**，实得**实得米**，您的充值卡卡号为**卡号**(**备注1**)，卡内余额为**余额**米，如有任何疑问请联系**店名**电话：**电话**地址：**地址**";
            //消费通知
            tzxTextBoxExXiaoFeiSMSContent.Text = "**姓名**您好，您此次在**店名**消费**消费金额**，您的会员卡卡号为**卡号**(**备注1**)，卡内余额为**余额**米，如有任何疑问请联系**店名**电话：**电话**地址：**地址**";
            //充次通知
            tzxTextBoxExRechargeTimesSMSContent.Text = "**姓名**您好，欢迎光临**店名**，您此次充值**变化次数**次，充值次数规则为：**充值次数明细**。您的会员卡卡号为**卡号**(**备注1**)，剩余**卡内次数**次，如有任何疑问请联系**店名**电话：**电话**地址：**地址**";
            //消次通知
            tzxTextBoxExDeductionTimesSMSContent.Text = "**姓名**您好，您此次在**店名**消费**消费次数**次，会员卡卡号为**卡号**(**备注1**)，剩余**卡内次数**次，消费日期**日期****时间**，如有任何疑问请联系**店名**电话：**电话**地址：**地址**。";
            //验证码通知
            tzxTextBoxExVerificationCodeSMSContent.Text = @"【ralretia】本次的验证码是****，如非本人操作，请忽略！";
            //预约通知
            tzxTextBoxExAppointmentSMSContent.Text = @"【ralretia】尊敬的**姓名**，卡号为**卡号**（**备注**），预约成功（请准时到店），预约项目**预约项目**，预约时间**日期****时间**，魅力指数**魅力**，您已经连续预约**次次预约**次了！";
            //期限卡通知
            tzxTextBoxExRechargePackageTimesSMSContent.Text = "";
            //反结账通知
            tzxTextBoxExReverseCheckoutSMSContent.Text = "";
            //提款通知
            tzxTextBoxExWithdrawMoneySMSContent.Text = "";

            // Runs after the defaults, so stored values win. Where a setting is null, the default
            // stays in the box while its cached field stays empty.
            RefreshView();
            // Runs last, so the counters measure the final text and each box's enabled state
            // matches the checkbox values RefreshView just set.
            RefreshWordNumber();
        }

        //获取参数，并设置参数
        private void RefreshView()
        {
            //getMemberManagerSettingForKey
            String e_send_card_notify = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_send_card_notify);
            // A null result means no stored flag. The checkbox then keeps its current state and
            // the field stays 0.
            if (e_send_card_notify != null)
            {
                // A stored value that is not an integer makes int.Parse throw, which stops
                // RefreshView before any later setting is loaded.
                i_enable_send_card_notify = int.Parse(e_send_card_notify);
                // Only 0 and 1 change the checkbox. Another number, for example 2, is cached but
                // leaves the checkbox as it was. On save, the checkbox then gives 0 or 1, which
                // differs from 2, so that value is written back.
                if (i_enable_send_card_notify == 0)
                {
                    tzxCheckBoxEnableSendCardNotify.IsChecked = false;
                }
                else if (i_enable_send_card_notify == 1)
                {
                    tzxCheckBoxEnableSendCardNotify.IsChecked = true;
                }
            }
            // Any non-null stored text replaces the default, even an empty string. In that case
            // the box shows nothing, and OK refuses to save while its checkbox is on.
            String e_send_card_sms_content = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_send_card_sms_content);
            if (e_send_card_sms_content != null)
            {
                v_send_card_sms_content = e_send_card_sms_content;
                tzxTextBoxExSendCardSMSContent.Text = v_send_card_sms_content;
            }

            // The same flag-then-text pattern repeats for each notice. The key constants are read
            // from MemberManagerParameterSetting and carry the same names as this class's fields.
            String isEnableChongZhiNotify = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_chong_zhi_notify);
            if (isEnableChongZhiNotify != null)
            {
                i_enable_chong_zhi_notify = int.Parse(isEnableChongZhiNotify);
                if (i_enable_chong_zhi_notify == 0)
                {
                    tzxCheckBoxEnableChongZhiNotify.IsChecked = false;
                }
                else if (i_enable_chong_zhi_notify == 1)
                {
                    tzxCheckBoxEnableChongZhiNotify.IsChecked = true;
                }
            }
            String getv_chong_zhi_sms_content = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_chong_zhi_sms_content);
            if (getv_chong_zhi_sms_content != null)
            {
                v_chong_zhi_sms_content = getv_chong_zhi_sms_content;
                tzxTextBoxExChongZhiSMSContent.Text = v_chong_zhi_sms_content;
            }

            // Consumption flag and text load the same way as the recharge pair.
            String isEnableXiaoFeiNotify = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_xiao_fei_notify);
            if (isEnableXiaoFeiNotify != null)
            {
                i_enable_xiao_fei_notify = int.Parse(isEnableXiaoFeiNotify);
                if (i_enable_xiao_fei_notify == 0)
                {
                    tzxCheckBoxEnableXiaoFeiNotify.IsChecked = false;
                }
                else if (i_enable_xiao_fei_notify == 1)
                {
                    tzxCheckBoxEnableXiaoFeiNotify.IsChecked = true;
                }
            }
            String getv_xiao_fei_sms_content = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_xiao_fei_sms_content);
            if (getv_xiao_fei_sms_content != null)
            {
                v_xiao_fei_sms_content = getv_xiao_fei_sms_content;
                tzxTextBoxExXiaoFeiSMSContent.Text = v_xiao_fei_sms_content;
            }

            // Recharge-times settings load into the tzxCheckBoxEnableRechargeTimesNotify checkbox
            // and the matching text box.
            String isEnableRechargeTimes = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_recharge_times);
            if (isEnableRechargeTimes != null)
            {
                i_enable_recharge_times = int.Parse(isEnableRechargeTimes);
                if (i_enable_recharge_times == 0)
                {
                    tzxCheckBoxEnableRechargeTimesNotify.IsChecked = false;
                }
                else if (i_enable_recharge_times == 1)
                {
                    tzxCheckBoxEnableRechargeTimesNotify.IsChecked = true;
                }
            }
            String getv_recharge_times_content = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_recharge_times_content);
            if (getv_recharge_times_content != null)
            {
                v_recharge_times_content = getv_recharge_times_content;
                tzxTextBoxExRechargeTimesSMSContent.Text = v_recharge_times_content;
            }

            // The deduction flag drives CheckBoxsDeductionTimes, the same checkbox that
            // RecordAndUploadData, RefreshWordNumber and buttonOK_Click read.
            String isEnableDeductionTimes = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_deduction_time);
            if (isEnableDeductionTimes != null)
            {
                i_enable_deduction_time = int.Parse(isEnableDeductionTimes);
                if (i_enable_deduction_time == 0)
                {
                    CheckBoxsDeductionTimes.IsChecked = false;
                }
                else if (i_enable_deduction_time == 1)
                {
                    CheckBoxsDeductionTimes.IsChecked = true;
                }
            }
            // The stored deduction text already carries any **日期****时间** expansion made at save
            // time, so reloading shows the expanded form in the box.
            String v_deduction_time_content2 = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_deduction_time_content);
            if (v_deduction_time_content2 != null)
            {
                v_deduction_time_content = v_deduction_time_content2;
                tzxTextBoxExDeductionTimesSMSContent.Text = v_deduction_time_content;
            }

            // Verification-code settings use CheckBoxsVerificationCode and follow the same
            // int.Parse rule as the notices above.
            String enableVerificationCode = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_verification_code);
            if (enableVerificationCode != null)
            {
                i_enable_verification_code = int.Parse(enableVerificationCode);
                if (i_enable_verification_code == 0)
                {
                    CheckBoxsVerificationCode.IsChecked = false;
                }
                else if (i_enable_verification_code == 1)
                {
                    CheckBoxsVerificationCode.IsChecked = true;
                }
            }
            String v_verification_code_content2 = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_verification_code_content);
            if (v_verification_code_content2 != null)
            {
                v_verification_code_content = v_verification_code_content2;
                tzxTextBoxExVerificationCodeSMSContent.Text = v_verification_code_content;
            }

            String enableAppointMentNotify = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_appointment_sms_notify);
            if (enableAppointMentNotify != null)
            {
                // Converted with DataExtensions.ConvertStringToInt rather than int.Parse, as are
                // the three flags that follow. The 0 and 1 checks below still decide the checkbox.
                i_appointment_sms_notify = DataExtensions.ConvertStringToInt(enableAppointMentNotify);
                if (i_appointment_sms_notify == 0)
                {
                    tzxCheckBoxEnableAppointmentNotify.IsChecked = false;
                }
                else if (i_appointment_sms_notify == 1)
                {
                    tzxCheckBoxEnableAppointmentNotify.IsChecked = true;
                }
            }

            // Appointment text replaces the default that LoadedEvent put in the box, whenever the
            // stored value is non-null.
            String v_appointment_sms_content2 = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_appointment_sms_content);
            if (v_appointment_sms_content2 != null)
            {
                v_appointment_sms_content = v_appointment_sms_content2;
                tzxTextBoxExAppointmentSMSContent.Text = v_appointment_sms_content;
            }

            //期限卡通知
            String isEnablePackageTimeSMSNotify = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_package_time_sms_notify);
            // Package-time settings drive tzxCheckBoxEnableRechargePackageTimesNotify. Its default
            // text is empty, so a missing setting leaves the box blank.
            if (isEnablePackageTimeSMSNotify != null)
            {
                i_package_time_sms_notify = DataExtensions.ConvertStringToInt(isEnablePackageTimeSMSNotify);
                if (i_package_time_sms_notify == 0)
                {
                    tzxCheckBoxEnableRechargePackageTimesNotify.IsChecked = false;
                }
                else if (i_package_time_sms_notify == 1)
                {
                    tzxCheckBoxEnableRechargePackageTimesNotify.IsChecked = true;
                }
            }

            // An empty stored string and a missing one look the same here, since both leave the
            // box blank.
            String v_package_time_sms_content2 = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_package_time_sms_content);
            if (v_package_time_sms_content2 != null)
            {
                v_package_time_sms_content = v_package_time_sms_content2;
                tzxTextBoxExRechargePackageTimesSMSContent.Text = v_package_time_sms_content;
            }

            //反结账
            String enableReverseCheckoutSMSNotice = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_reverse_checkout_sms_notify);
            // Reverse-checkout flag and text load like the package-time pair.
            if (enableReverseCheckoutSMSNotice != null)
            {
                i_reverse_checkout_sms_notify = DataExtensions.ConvertStringToInt(enableReverseCheckoutSMSNotice);
                if (i_reverse_checkout_sms_notify == 0)
                {
                    tzxCheckBoxEnableReverseCheckoutSMSNotice.IsChecked = false;
                }
                else if (i_reverse_checkout_sms_notify == 1)
                {
                    tzxCheckBoxEnableReverseCheckoutSMSNotice.IsChecked = true;
                }
            }

            String v_reverse_checkout_sms_content2 = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_reverse_checkout_sms_content);
            if (v_reverse_checkout_sms_content2 != null)
            {
                v_reverse_checkout_sms_content = v_reverse_checkout_sms_content2;
                tzxTextBoxExReverseCheckoutSMSContent.Text = v_reverse_checkout_sms_content;
            }

            // Withdraw flag and text are the last pair loaded; a parse error earlier in this
            // method would stop them from loading.
            String isEnableWithdrawMoneySMSNotice = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_withdraw_money_sms_notify);
            if (isEnableWithdrawMoneySMSNotice != null)
            {
                i_withdraw_money_sms_notify = DataExtensions.ConvertStringToInt(isEnableWithdrawMoneySMSNotice);
                if (i_withdraw_money_sms_notify == 0)
                {
                    tzxCheckBoxEnableWithdrawMoneySMSNotice.IsChecked = false;
                }
                else if (i_withdraw_money_sms_notify == 1)
                {
                    tzxCheckBoxEnableWithdrawMoneySMSNotice.IsChecked = true;
                }
            }

            String v_withdraw_money_sms_content2 = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_withdraw_money_sms_content);
            if (v_withdraw_money_sms_content2 != null)
            {
                v_withdraw_money_sms_content = v_withdraw_money_sms_content2;
                tzxTextBoxExWithdrawMoneySMSContent.Text = v_withdraw_money_sms_content;
            }
        }

        //设置信息保存本地，并上传云端
        private void RecordAndUploadData()
        {
            // A null (indeterminate) IsChecked counts as 0 here, the same as unchecked. Each
            // changed value is saved with SetMemberManagerSettingForKey and then passed to
            // UpdateMemberParams, which receives only the key, not the value.
            int isEnableSendCardNotify = tzxCheckBoxEnableSendCardNotify.IsChecked == true ? 1 : 0;
            // Writing only on change means untouched settings are neither stored nor uploaded
            // again. The cached field is updated first, so pressing OK twice with the same state
            // writes nothing the second time.
            if (isEnableSendCardNotify != i_enable_send_card_notify)
            {
                i_enable_send_card_notify = isEnableSendCardNotify;
                //setMemberManagerSettingForKey
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_send_card_notify, isEnableSendCardNotify.ToString());
                //upLoadingSingle
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_send_card_notify);
            }
            // Ordinary string equality is used, so a single added space counts as a change and
            // triggers a save and an upload.
            String v_send_card_sms_content2 = tzxTextBoxExSendCardSMSContent.Text;
            // Example: the setting was missing at load, so the field is empty while the box shows
            // the default template. On OK the two differ, so the default is stored and uploaded
            // even if the user never edited it.
            if (v_send_card_sms_content2 != v_send_card_sms_content)
            {
                v_send_card_sms_content = v_send_card_sms_content2;
                //setMemberManagerSettingForKey
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.v_send_card_sms_content, v_send_card_sms_content2);
                //upLoadingSingle
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.v_send_card_sms_content);
            }

            // Recharge flag and text follow the same compare, store and upload steps as the
            // send-card pair.
            int isEnableChongZhiNotify = tzxCheckBoxEnableChongZhiNotify.IsChecked == true ? 1 : 0;
            if (isEnableChongZhiNotify != i_enable_chong_zhi_notify)
            {
                i_enable_chong_zhi_notify = isEnableChongZhiNotify;
                //setMemberManagerSettingForKey
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_chong_zhi_notify, isEnableChongZhiNotify.ToString());
                //upLoadingSingle
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_chong_zhi_notify);
            }
            String v_chong_zhi_sms_content2 = tzxTextBoxExChongZhiSMSContent.Text;
            if (v_chong_zhi_sms_content2 != v_chong_zhi_sms_content)
            {
                v_chong_zhi_sms_content = v_chong_zhi_sms_content2;
                //setMemberManagerSettingForKey
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.v_chong_zhi_sms_content, v_chong_zhi_sms_content2);
                //upLoadingSingle
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.v_chong_zhi_sms_content);
            }

            // Consumption pair; tzxTextBoxExXiaoFeiSMSContent2 holds the box text taken for
            // comparison.
            int isEnableXiaoFeiNotify = tzxCheckBoxEnableXiaoFeiNotify.IsChecked == true ? 1 : 0;
            if (isEnableXiaoFeiNotify != i_enable_xiao_fei_notify)
            {
                i_enable_xiao_fei_notify = isEnableXiaoFeiNotify;
                //setMemberManagerSettingForKey
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_xiao_fei_notify, isEnableXiaoFeiNotify.ToString());
                //upLoadingSingle
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_xiao_fei_notify);
            }
            String tzxTextBoxExXiaoFeiSMSContent2 = tzxTextBoxExXiaoFeiSMSContent.Text;
            if (tzxTextBoxExXiaoFeiSMSContent2 != v_xiao_fei_sms_content)
            {
                v_xiao_fei_sms_content = tzxTextBoxExXiaoFeiSMSContent2;
                //setMemberManagerSettingForKey
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.v_xiao_fei_sms_content, tzxTextBoxExXiaoFeiSMSContent2);
                //upLoadingSingle
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.v_xiao_fei_sms_content);
            }

            // Recharge-times pair; memberManagerSettingForKeyYYOPP holds the box text taken for
            // comparison.
            int isEnableRechargeTimesNotify = tzxCheckBoxEnableRechargeTimesNotify.IsChecked == true ? 1 : 0;
            if (isEnableRechargeTimesNotify != i_enable_recharge_times)
            {
                i_enable_recharge_times = isEnableRechargeTimesNotify;
                //setMemberManagerSettingForKey
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_recharge_times, isEnableRechargeTimesNotify.ToString());
                //upLoadingSingle
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_recharge_times);
            }
            String memberManagerSettingForKeyYYOPP = tzxTextBoxExRechargeTimesSMSContent.Text;
            if (memberManagerSettingForKeyYYOPP != v_recharge_times_content)
            {
                v_recharge_times_content = memberManagerSettingForKeyYYOPP;
                //setMemberManagerSettingForKey
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.v_recharge_times_content, memberManagerSettingForKeyYYOPP);
                //upLoadingSingle
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.v_recharge_times_content);
            }

            // Deduction flag is read from CheckBoxsDeductionTimes and saved like the others.
            int isEnableDeductionTimesNotify = CheckBoxsDeductionTimes.IsChecked == true ? 1 : 0;
            if (isEnableDeductionTimesNotify != i_enable_deduction_time)
            {
                i_enable_deduction_time = isEnableDeductionTimesNotify;
                //setMemberManagerSettingForKey
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_deduction_time, isEnableDeductionTimesNotify.ToString());
                //upLoadingSingle
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_deduction_time);
            }
            String deductionTimesSmsContent = tzxTextBoxExDeductionTimesSMSContent.Text;
            // Before comparing and saving, every run of four asterisks in the deduction text is
            // replaced with "**日期****时间**", unless the text already holds that pair. The stored
            // value can therefore differ from what the box shows. The comparison below runs
            // against the replaced text, not the raw box text.
            if (deductionTimesSmsContent.Contains("****") && !deductionTimesSmsContent.Contains("**日期****时间**"))
            {
                // Example: "消费日期****" becomes "消费日期**日期****时间**". Replace handles non-overlapping
                // runs from left to right, so six asterisks in a row become the pair followed by
                // "**".
                deductionTimesSmsContent = deductionTimesSmsContent.Replace("****", "**日期****时间**");
            }
            // After an expansion the box still shows the short form. On a later save in the same
            // window the text expands again, matches the cache, and nothing is written again.
            if (deductionTimesSmsContent != v_deduction_time_content)
            {
                v_deduction_time_content = deductionTimesSmsContent;
                //setMemberManagerSettingForKey
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.v_deduction_time_content, deductionTimesSmsContent);
                //upLoadingSingle
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.v_deduction_time_content);
            }

            // Verification-code flag is read from CheckBoxsVerificationCode.
            int isEnableVerificationCodeNotify = CheckBoxsVerificationCode.IsChecked == true ? 1 : 0;
            if (isEnableVerificationCodeNotify != i_enable_verification_code)
            {
                i_enable_verification_code = isEnableVerificationCodeNotify;
                //setMemberManagerSettingForKey
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_verification_code, isEnableVerificationCodeNotify.ToString());
                //upLoadingSingle
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_verification_code);
            }
            // Verification text is compared and stored as typed, with no asterisk expansion.
            String v_verification_code_content_content = tzxTextBoxExVerificationCodeSMSContent.Text;
            if (v_verification_code_content_content != v_verification_code_content)
            {
                v_verification_code_content = v_verification_code_content_content;
                //setMemberManagerSettingForKey
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.v_verification_code_content, v_verification_code_content_content);
                //upLoadingSingle
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.v_verification_code_content);
            }

            // From the appointment notice on, each local variable shares its name with the text
            // box control it reads.
            int isEnableAppointmentNotify = tzxCheckBoxEnableAppointmentNotify.IsChecked == true ? 1 : 0;
            if (isEnableAppointmentNotify != i_appointment_sms_notify)
            {
                i_appointment_sms_notify = isEnableAppointmentNotify;
                //setMemberManagerSettingForKey
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_appointment_sms_notify, isEnableAppointmentNotify.ToString());
                //upLoadingSingle
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_appointment_sms_notify);
            }
            // The local variable hides the control of the same name, so this. is needed to reach
            // the text box.
            String tzxTextBoxExAppointmentSMSContent = this.tzxTextBoxExAppointmentSMSContent.Text;
            if (tzxTextBoxExAppointmentSMSContent != v_appointment_sms_content)
            {
                v_appointment_sms_content = tzxTextBoxExAppointmentSMSContent;
                //setMemberManagerSettingForKey
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.v_appointment_sms_content, tzxTextBoxExAppointmentSMSContent);
                //upLoadingSingle
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.v_appointment_sms_content);
            }

            // Package-time flag; an indeterminate checkbox is saved as 0.
            int isEnablePackageTimeSMSNotify = tzxCheckBoxEnableRechargePackageTimesNotify.IsChecked == true ? 1 : 0;
            if (isEnablePackageTimeSMSNotify != i_package_time_sms_notify)
            {
                i_package_time_sms_notify = isEnablePackageTimeSMSNotify;
                //setMemberManagerSettingForKey
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_package_time_sms_notify, isEnablePackageTimeSMSNotify.ToString());
                //upLoadingSingle
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_package_time_sms_notify);
            }
            // The same this. qualification is needed because the local variable hides the control.
            String tzxTextBoxExRechargePackageTimesSMSContent = this.tzxTextBoxExRechargePackageTimesSMSContent.Text;
            if (tzxTextBoxExRechargePackageTimesSMSContent != v_package_time_sms_content)
            {
                v_package_time_sms_content = tzxTextBoxExRechargePackageTimesSMSContent;
                //setMemberManagerSettingForKey
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.v_package_time_sms_content, tzxTextBoxExRechargePackageTimesSMSContent);
                //upLoadingSingle
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.v_package_time_sms_content);
            }

            // Reverse-checkout flag is compared with the value cached at load and written only
            // when they differ.
            int isEnableReverseCheckoutSMSNotice = tzxCheckBoxEnableReverseCheckoutSMSNotice.IsChecked == true ? 1 : 0;
            if (isEnableReverseCheckoutSMSNotice != i_reverse_checkout_sms_notify)
            {
                i_reverse_checkout_sms_notify = isEnableReverseCheckoutSMSNotice;
                //setMemberManagerSettingForKey
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_reverse_checkout_sms_notify, isEnableReverseCheckoutSMSNotice.ToString());
                //upLoadingSingle
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_reverse_checkout_sms_notify);
            }
            // Reverse-checkout text is compared as typed against the cached field.
            String tzxTextBoxExReverseCheckoutSMSContent = this.tzxTextBoxExReverseCheckoutSMSContent.Text;
            if (tzxTextBoxExReverseCheckoutSMSContent != v_reverse_checkout_sms_content)
            {
                v_reverse_checkout_sms_content = tzxTextBoxExReverseCheckoutSMSContent;
                //setMemberManagerSettingForKey
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.v_reverse_checkout_sms_content, tzxTextBoxExReverseCheckoutSMSContent);
                //upLoadingSingle
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.v_reverse_checkout_sms_content);
            }

            // Withdraw flag is the last setting processed; each earlier write has already happened
            // by this point.
            int isEnableWithdrawMoneySMSNotice = tzxCheckBoxEnableWithdrawMoneySMSNotice.IsChecked == true ? 1 : 0;
            if (isEnableWithdrawMoneySMSNotice != i_withdraw_money_sms_notify)
            {
                i_withdraw_money_sms_notify = isEnableWithdrawMoneySMSNotice;
                //setMemberManagerSettingForKey
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_withdraw_money_sms_notify, isEnableWithdrawMoneySMSNotice.ToString());
                //upLoadingSingle
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_withdraw_money_sms_notify);
            }
            // Withdraw text is the last value compared; the local variable again hides the control
            // of the same name.
            String tzxTextBoxExWithdrawMoneySMSContent = this.tzxTextBoxExWithdrawMoneySMSContent.Text;
            if (tzxTextBoxExWithdrawMoneySMSContent != v_withdraw_money_sms_content)
            {
                v_withdraw_money_sms_content = tzxTextBoxExWithdrawMoneySMSContent;
                //setMemberManagerSettingForKey
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.v_withdraw_money_sms_content, tzxTextBoxExWithdrawMoneySMSContent);
                //upLoadingSingle
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.v_withdraw_money_sms_content);
            }
        }

        /// <summary>
        /// Shows each box's length as a count followed by 字, then sets each box's IsEnabled and its
        /// template button's Visibility from the checkbox. Length counts UTF-16 characters,
        /// asterisks included: "**姓名**您好" counts as 8.
        /// </summary>
        private void RefreshWordNumber()
        {
            // Guards each Length call against a null Text; an empty box shows 0.
            if (tzxTextBoxExSendCardSMSContent.Text != null)
            {
                labelSendCardWordNumber.Content = string.Format("{0}字", tzxTextBoxExSendCardSMSContent.Text.Length);
            }
            if (tzxTextBoxExChongZhiSMSContent.Text != null)
            {
                labelChongZhiWordNumber.Content = string.Format("{0}字", tzxTextBoxExChongZhiSMSContent.Text.Length);
            }
            if (tzxTextBoxExXiaoFeiSMSContent.Text != null)
            {
                labelXiaoFeiWordNumber.Content = string.Format("{0}字", tzxTextBoxExXiaoFeiSMSContent.Text.Length);
            }
            if (tzxTextBoxExRechargeTimesSMSContent.Text != null)
            {
                labelRechargeTimesWordNumber.Content = string.Format("{0}字", tzxTextBoxExRechargeTimesSMSContent.Text.Length);
            }
            if (tzxTextBoxExDeductionTimesSMSContent.Text != null)
            {
                labelDeductionTimesWordNumber.Content = string.Format("{0}字", tzxTextBoxExDeductionTimesSMSContent.Text.Length);
            }
            if (tzxTextBoxExVerificationCodeSMSContent.Text != null)
            {
                labelVerificationCodeWordNumber.Content = string.Format("{0}字", tzxTextBoxExVerificationCodeSMSContent.Text.Length);
            }
            if (tzxTextBoxExAppointmentSMSContent.Text != null)
            {
                labelAppointmentWordNumber.Content = string.Format("{0}字", tzxTextBoxExAppointmentSMSContent.Text.Length);
            }
            if (tzxTextBoxExRechargePackageTimesSMSContent.Text != null)
            {
                labelRechargePackageTimesWordNumber.Content = string.Format("{0}字", tzxTextBoxExRechargePackageTimesSMSContent.Text.Length);
            }
            if (tzxTextBoxExReverseCheckoutSMSContent.Text != null)
            {
                labelReverseCheckoutWordNumber.Content = string.Format("{0}字", tzxTextBoxExReverseCheckoutSMSContent.Text.Length);
            }
            if (tzxTextBoxExWithdrawMoneySMSContent.Text != null)
            {
                labelWithdrawMoneyWordNumber.Content = string.Format("{0}字", tzxTextBoxExWithdrawMoneySMSContent.Text.Length);
            }
            // Only an explicit false disables the box; a null IsChecked falls into the else branch
            // and enables it. Hidden keeps the button's layout space, whereas Collapsed would not.
            if (tzxCheckBoxEnableSendCardNotify.IsChecked == false)
            {
                tzxTextBoxExSendCardSMSContent.IsEnabled = false;
                buttonSendCardTemplate.Visibility = Visibility.Hidden;
            }
            else
            {
                tzxTextBoxExSendCardSMSContent.IsEnabled = true;
                buttonSendCardTemplate.Visibility = Visibility.Visible;
            }

            if (tzxCheckBoxEnableChongZhiNotify.IsChecked == false)
            {
                tzxTextBoxExChongZhiSMSContent.IsEnabled = false;
                buttonChongZhiTemplate.Visibility = Visibility.Hidden;
            }
            else
            {
                tzxTextBoxExChongZhiSMSContent.IsEnabled = true;
                buttonChongZhiTemplate.Visibility = Visibility.Visible;
            }

            if (tzxCheckBoxEnableXiaoFeiNotify.IsChecked == false)
            {
                tzxTextBoxExXiaoFeiSMSContent.IsEnabled = false;
                buttonXiaoFeiTemplate.Visibility = Visibility.Hidden;
            }
            else
            {
                tzxTextBoxExXiaoFeiSMSContent.IsEnabled = true;
                buttonXiaoFeiTemplate.Visibility = Visibility.Visible;
            }
            if (tzxCheckBoxEnableRechargeTimesNotify.IsChecked == false)
            {
                tzxTextBoxExRechargeTimesSMSContent.IsEnabled = false;
                buttonRechargeTime.Visibility = Visibility.Hidden;

            }
            else
            {
                tzxTextBoxExRechargeTimesSMSContent.IsEnabled = true;
                buttonRechargeTime.Visibility = Visibility.Visible;
            }
            // The deduction box follows CheckBoxsDeductionTimes, the same checkbox its click
            // handler reads.
            if (CheckBoxsDeductionTimes.IsChecked == false)
            {
                tzxTextBoxExDeductionTimesSMSContent.IsEnabled = false;
                buttonDeductionTime.Visibility = Visibility.Hidden;
            }
            else
            {
                tzxTextBoxExDeductionTimesSMSContent.IsEnabled = true;
                buttonDeductionTime.Visibility = Visibility.Visible;
            }
            // The verification template button's visibility follows CheckBoxsVerificationCode.
            if (CheckBoxsVerificationCode.IsChecked == false)
            {
                tzxTextBoxExVerificationCodeSMSContent.IsEnabled = false;
                buttonVerificationCode.Visibility = Visibility.Hidden;
            }
            else
            {
                tzxTextBoxExVerificationCodeSMSContent.IsEnabled = false;
                buttonVerificationCode.Visibility = Visibility.Visible;
            }
            if (tzxCheckBoxEnableAppointmentNotify.IsChecked == false)
            {
                tzxTextBoxExAppointmentSMSContent.IsEnabled = false;
                buttonAppointmentTemplate.Visibility = Visibility.Hidden;
            }
            else
            {
                tzxTextBoxExAppointmentSMSContent.IsEnabled = true;
                buttonAppointmentTemplate.Visibility = Visibility.Visible;
            }
            // Package-time box and button follow tzxCheckBoxEnableRechargePackageTimesNotify.
            if (tzxCheckBoxEnableRechargePackageTimesNotify.IsChecked == false)
            {
                tzxTextBoxExRechargePackageTimesSMSContent.IsEnabled = false;
                buttonRechargePackageTime.Visibility = Visibility.Hidden;

            }
            else
            {
                tzxTextBoxExRechargePackageTimesSMSContent.IsEnabled = true;
                buttonRechargePackageTime.Visibility = Visibility.Visible;
            }
            if (tzxCheckBoxEnableReverseCheckoutSMSNotice.IsChecked == false)
            {
                tzxTextBoxExReverseCheckoutSMSContent.IsEnabled = false;
                buttonReverseCheckoutTemplate.Visibility = Visibility.Hidden;

            }
            else
            {
                tzxTextBoxExReverseCheckoutSMSContent.IsEnabled = true;
                buttonReverseCheckoutTemplate.Visibility = Visibility.Visible;
            }
            if (tzxCheckBoxEnableWithdrawMoneySMSNotice.IsChecked == false)
            {
                tzxTextBoxExWithdrawMoneySMSContent.IsEnabled = false;
                buttonWithdrawMoneyTemplate.Visibility = Visibility.Hidden;

            }
            else
            {
                tzxTextBoxExWithdrawMoneySMSContent.IsEnabled = true;
                buttonWithdrawMoneyTemplate.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Toggles the send-card box and its template button. On enabling it also moves focus to
        /// the box so the user can type at once. No SMS parameter row is checked for this notice.
        /// </summary>
        private void tzxCheckBoxEnableSendCardNotify_Click(object sender, RoutedEventArgs e)
        {
            if (tzxCheckBoxEnableSendCardNotify.IsChecked == false)
            {
                tzxTextBoxExSendCardSMSContent.IsEnabled = false;
                buttonSendCardTemplate.Visibility = Visibility.Hidden;
            }
            else
            {
                tzxTextBoxExSendCardSMSContent.IsEnabled = true;
                tzxTextBoxExSendCardSMSContent.Focus();
                buttonSendCardTemplate.Visibility = Visibility.Visible;
            }
        }

        private void tzxCheckBoxEnableChongZhiNotify_Click(object sender, RoutedEventArgs e)
        {
            if (tzxCheckBoxEnableChongZhiNotify.IsChecked == false)
            {
                tzxTextBoxExChongZhiSMSContent.IsEnabled = false;
                buttonChongZhiTemplate.Visibility = Visibility.Hidden;
            }
            else
            {
                // Before focusing, makes sure the SMS parameter list has a row whose v_code is
                // v_chong_zhi_sms_content.
                tzxTextBoxExChongZhiSMSContent.IsEnabled = true;
                //判断短信是否存在
                List<mem_sms_parameter> smsCsModelList = SmsGroupSendManager.Instance.getAllSmsCsModelList();
                // When the list is null or empty, no row is checked or added, and only the box
                // state and focus change.
                if (smsCsModelList != null && smsCsModelList.Count > 0)
                {
                    // FirstOrDefault returns null when no row matches. Only that case adds a row
                    // with a name and description; an existing row is left unchanged.
                    mem_sms_parameter getV_chong_zhi_sms_feature = smsCsModelList.Where((Func<mem_sms_parameter, bool>)(tempmodel => tempmodel.v_code == "v_chong_zhi_sms_content")).FirstOrDefault<mem_sms_parameter>();
                    if (getV_chong_zhi_sms_feature == null)
                    {
                        mem_sms_parameter smsCsModelV_chong_zhi_sms_feature = new mem_sms_parameter();
                        smsCsModelV_chong_zhi_sms_feature.v_code = "v_chong_zhi_sms_content";
                        smsCsModelV_chong_zhi_sms_feature.v_description = "充值短信内容";
                        smsCsModelV_chong_zhi_sms_feature.v_name = "充值通知";
                        // smsCsAdd gets a new object whose v_code equals the settings key, so
                        // later calls find it and skip the add.
                        SmsGroupSendManager.Instance.smsCsAdd(smsCsModelV_chong_zhi_sms_feature);
                    }
                }
                tzxTextBoxExChongZhiSMSContent.Focus();
                buttonChongZhiTemplate.Visibility = Visibility.Visible;
            }
        }

        private void tzxCheckBoxEnableXiaoFeiNotify_Click(object sender, RoutedEventArgs e)
        {
            if (tzxCheckBoxEnableXiaoFeiNotify.IsChecked == false)
            {
                tzxTextBoxExXiaoFeiSMSContent.IsEnabled = false;
                buttonXiaoFeiTemplate.Visibility = Visibility.Hidden;
            }
            else
            {
                // The consumption toggle makes sure a row exists for v_xiao_fei_sms_content, using
                // the same lookup-then-add steps as the recharge toggle.
                tzxTextBoxExXiaoFeiSMSContent.IsEnabled = true;
                //判断短信是否存在
                List<mem_sms_parameter> smsCsModelList = SmsGroupSendManager.Instance.getAllSmsCsModelList();
                if (smsCsModelList != null && smsCsModelList.Count > 0)
                {
                    mem_sms_parameter getV_chong_zhi_sms_feature = smsCsModelList.Where((Func<mem_sms_parameter, bool>)(tempmodel => tempmodel.v_code == "v_xiao_fei_sms_content")).FirstOrDefault<mem_sms_parameter>();
                    if (getV_chong_zhi_sms_feature == null)
                    {
                        mem_sms_parameter smsCsModelV_chong_zhi_sms_feature = new mem_sms_parameter();
                        smsCsModelV_chong_zhi_sms_feature.v_code = "v_xiao_fei_sms_content";
                        smsCsModelV_chong_zhi_sms_feature.v_description = "消费短信内容";
                        smsCsModelV_chong_zhi_sms_feature.v_name = "消费通知";
                        SmsGroupSendManager.Instance.smsCsAdd(smsCsModelV_chong_zhi_sms_feature);
                    }
                }
                tzxTextBoxExXiaoFeiSMSContent.Focus();
                buttonXiaoFeiTemplate.Visibility = Visibility.Visible;
            }
        }
        private void tzxCheckBoxEnableVerificationCode_Click(object sender, RoutedEventArgs e)
        {
            if (CheckBoxsVerificationCode.IsChecked == false)
            {
                tzxTextBoxExVerificationCodeSMSContent.IsEnabled = false;
                buttonVerificationCode.Visibility = Visibility.Hidden;
            }
            else
            {
                // Verification toggle: when checked, it makes sure a v_verification_code_content
                // row exists before focusing the box.
                tzxTextBoxExVerificationCodeSMSContent.IsEnabled = false;
                List<mem_sms_parameter> getAllSmsCsModelList = SmsGroupSendManager.Instance.getAllSmsCsModelList();
                if (getAllSmsCsModelList != null && getAllSmsCsModelList.Count > 0)
                {
                    mem_sms_parameter mem_sms_parameter = getAllSmsCsModelList.Where((Func<mem_sms_parameter, bool>)(tempmodel => tempmodel.v_code == "v_verification_code_content")).FirstOrDefault();
                    if (mem_sms_parameter == null)
                    {
                        mem_sms_parameter mem_sms_parameter2 = new mem_sms_parameter();
                        mem_sms_parameter2.v_code = "v_verification_code_content";
                        mem_sms_parameter2.v_description = "验证码内容";
                        mem_sms_parameter2.v_name = "验证码通知";
                        SmsGroupSendManager.Instance.smsCsAdd(mem_sms_parameter2);
                    }
                }
                tzxTextBoxExVerificationCodeSMSContent.Focus();
                buttonVerificationCode.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Enabling the deduction notice makes sure rows exist for both v_deduction_time_content
        /// and v_recharge_times_content, adding whichever is missing.
        /// </summary>
        private void tzxCheckBoxEnableWchamferTimesNotify_Click(object sender, RoutedEventArgs e)
        {
            if (CheckBoxsDeductionTimes.IsChecked == false)
            {
                tzxTextBoxExDeductionTimesSMSContent.IsEnabled = false;
                buttonDeductionTime.Visibility = Visibility.Hidden;
            }
            else
            {
                tzxTextBoxExDeductionTimesSMSContent.IsEnabled = true;
                //判断短信是否存在
                List<mem_sms_parameter> smsCsModelList = SmsGroupSendManager.Instance.getAllSmsCsModelList();
                if (smsCsModelList != null && smsCsModelList.Count > 0)
                {
                    mem_sms_parameter getV_consume_sms_feature = smsCsModelList.Where((Func<mem_sms_parameter, bool>)(tempmodel => tempmodel.v_code == "v_deduction_time_content")).FirstOrDefault<mem_sms_parameter>();
                    if (getV_consume_sms_feature == null)
                    {
                        mem_sms_parameter smsCsModelV_consume_sms_feature = new mem_sms_parameter();
                        smsCsModelV_consume_sms_feature.v_code = "v_deduction_time_content";
                        smsCsModelV_consume_sms_feature.v_description = "消次内容";
                        smsCsModelV_consume_sms_feature.v_name = "消次";
                        SmsGroupSendManager.Instance.smsCsAdd(smsCsModelV_consume_sms_feature);
                    }

                    // The lookup runs over the list fetched at the start, so a row added just
                    // above is not seen here. The two keys differ, so each is checked on its own.
                    mem_sms_parameter getV_recharge_times_sms_content = smsCsModelList.Where((Func<mem_sms_parameter, bool>)(tempmodel => tempmodel.v_code == "v_recharge_times_content")).FirstOrDefault<mem_sms_parameter>();
                    if (getV_recharge_times_sms_content == null)
                    {
                        mem_sms_parameter smsCsModelV_recharge_times_sms_content = new mem_sms_parameter();
                        smsCsModelV_recharge_times_sms_content.v_code = "v_recharge_times_content";
                        smsCsModelV_recharge_times_sms_content.v_description = "充次内容";
                        smsCsModelV_recharge_times_sms_content.v_name = "充次";
                        SmsGroupSendManager.Instance.smsCsAdd(smsCsModelV_recharge_times_sms_content);
                    }
                }
                tzxTextBoxExDeductionTimesSMSContent.Focus();
                buttonDeductionTime.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Enabling recharge-times reuses an old row under consume_sms_feature if there is one. It
        /// then makes sure rows exist for v_recharge_times_content and v_xiao_fei_sms_content.
        /// </summary>
        private void tzxCheckBoxEnableRechargeTimesNotify_Click(object sender, RoutedEventArgs e)
        {
            if (tzxCheckBoxEnableRechargeTimesNotify.IsChecked == false)
            {
                tzxTextBoxExRechargeTimesSMSContent.IsEnabled = false;
                buttonRechargeTime.Visibility = Visibility.Hidden;

            }
            else
            {
                tzxTextBoxExRechargeTimesSMSContent.IsEnabled = true;
                //判断短信是否存在
                List<mem_sms_parameter> smsCsModelList = SmsGroupSendManager.Instance.getAllSmsCsModelList();
                if (smsCsModelList != null && smsCsModelList.Count > 0)
                {
                    // A row found under consume_sms_feature is renamed in place to
                    // v_recharge_times_content and saved with smsCsUpdate, instead of adding a new
                    // row.
                    mem_sms_parameter getV_recharge_times_sms_content = smsCsModelList.Where((Func<mem_sms_parameter, bool>)(tempmodel => tempmodel.v_code == "consume_sms_feature")).FirstOrDefault<mem_sms_parameter>();
                    if (getV_recharge_times_sms_content != null)
                    {
                        getV_recharge_times_sms_content.v_code = "v_recharge_times_content";
                        getV_recharge_times_sms_content.v_description = "充次内容";
                        getV_recharge_times_sms_content.v_name = "充次";
                        SmsGroupSendManager.Instance.smsCsUpdate(getV_recharge_times_sms_content);
                        smsCsModelList.Add(getV_recharge_times_sms_content);
                    }
                    // The renamed row is the same object already in the list, so this lookup finds
                    // it by its new v_code and no second recharge-times row is added.
                    mem_sms_parameter getConsume_sms_feature = smsCsModelList.Where((Func<mem_sms_parameter, bool>)(tempmodel => tempmodel.v_code == "v_recharge_times_content")).FirstOrDefault<mem_sms_parameter>();
                    if (getConsume_sms_feature == null)
                    {
                        mem_sms_parameter smsCsModelConsume_sms_feature = new mem_sms_parameter();
                        smsCsModelConsume_sms_feature.v_code = "v_recharge_times_content";
                        smsCsModelConsume_sms_feature.v_description = "充次内容";
                        smsCsModelConsume_sms_feature.v_name = "充次";
                        SmsGroupSendManager.Instance.smsCsAdd(smsCsModelConsume_sms_feature);
                    }
                    // Consumption row check; it adds the row only when no row in the list has
                    // v_code v_xiao_fei_sms_content.
                    mem_sms_parameter getV_xiao_fei_sms_content = smsCsModelList.Where((Func<mem_sms_parameter, bool>)(tempmodel => tempmodel.v_code == "v_xiao_fei_sms_content")).FirstOrDefault<mem_sms_parameter>();
                    if (getV_xiao_fei_sms_content == null)
                    {
                        mem_sms_parameter smsCsModelConsume_sms_feature = new mem_sms_parameter();
                        smsCsModelConsume_sms_feature.v_code = "v_xiao_fei_sms_content";
                        smsCsModelConsume_sms_feature.v_description = "消费短信内容";
                        smsCsModelConsume_sms_feature.v_name = "消费通知";
                        SmsGroupSendManager.Instance.smsCsAdd(smsCsModelConsume_sms_feature);
                    }
                }
                tzxTextBoxExRechargeTimesSMSContent.Focus();
                buttonRechargeTime.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Every TextChanged handler reruns the whole RefreshWordNumber, which recomputes all ten
        /// counters and enabled states, not just this box's.
        /// </summary>
        private void tzxTextBoxExSendCardSMSContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.RefreshWordNumber();
        }

        private void tzxTextBoxExChongZhiSMSContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.RefreshWordNumber();
        }

        private void tzxTextBoxExXiaoFeiSMSContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.RefreshWordNumber();
        }

        private void tzxTextBoxExDeductionTimesSMSContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.RefreshWordNumber();
        }

        private void tzxTextBoxExVerificationCodeSMSContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.RefreshWordNumber();
        }

        private void tzxTextBoxExRechargeTimesSMSContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.RefreshWordNumber();
        }

        /// <summary>
        /// Checks the notices in a fixed order and stops at the first enabled one with empty text:
        /// it shows that notice's message and saves nothing. Text made only of spaces has a length
        /// above zero and passes.
        /// </summary>
        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            if (tzxCheckBoxEnableSendCardNotify.IsChecked == true && tzxTextBoxExSendCardSMSContent.Text.Length == 0)
            {
                MessageBoxHelper.MessageToBoxTishi("发卡短信内容不能为空！");
                return;
            }
            else if (tzxCheckBoxEnableChongZhiNotify.IsChecked == true && tzxTextBoxExChongZhiSMSContent.Text.Length == 0)
            {
                MessageBoxHelper.MessageToBoxTishi("充值短信内容不能为空！");
                return;
            }
            else if (tzxCheckBoxEnableXiaoFeiNotify.IsChecked == true && tzxTextBoxExXiaoFeiSMSContent.Text.Length == 0)
            {
                MessageBoxHelper.MessageToBoxTishi("消费短信内容不能为空！");
                return;
            }
            else if (tzxCheckBoxEnableRechargeTimesNotify.IsChecked == true && tzxTextBoxExRechargeTimesSMSContent.Text.Length == 0)
            {
                MessageBoxHelper.MessageToBoxTishi("充次通知短信内容不能为空！");
                return;
            }
            else if (CheckBoxsDeductionTimes.IsChecked == true && tzxTextBoxExDeductionTimesSMSContent.Text.Length == 0)
            {
                MessageBoxHelper.MessageToBoxTishi("消次通知短信内容不能为空！");
                return;
            }
            else if (CheckBoxsVerificationCode.IsChecked == true && tzxTextBoxExVerificationCodeSMSContent.Text.Length == 0)
            {
                MessageBoxHelper.MessageToBoxTishi("验证码短信内容不能为空！");
                return;
            }
            else if (tzxCheckBoxEnableAppointmentNotify.IsChecked == true && tzxTextBoxExAppointmentSMSContent.Text.Length == 0)
            {
                MessageBoxHelper.MessageToBoxTishi("预约短信内容不能为空！");
                return;
            }
            else if (tzxCheckBoxEnableRechargePackageTimesNotify.IsChecked == true && tzxTextBoxExRechargePackageTimesSMSContent.Text.Length == 0)
            {
                MessageBoxHelper.MessageToBoxTishi("期限卡通知短信内容不能为空！");
                return;
            }
            else if (tzxCheckBoxEnableReverseCheckoutSMSNotice.IsChecked == true && tzxTextBoxExReverseCheckoutSMSContent.Text.Length == 0)
            {
                MessageBoxHelper.MessageToBoxTishi("反结账通知短信内容不能为空！");
                return;
            }
            else if (tzxCheckBoxEnableWithdrawMoneySMSNotice.IsChecked == true && tzxTextBoxExWithdrawMoneySMSContent.Text.Length == 0)
            {
                MessageBoxHelper.MessageToBoxTishi("提款通知短信内容不能为空！");
                return;
            }
            else
            {
                // Runs only after every check has passed; all changed settings are saved and
                // uploaded before the account check below.
                RecordAndUploadData();
                // The message and the log entry appear only when the SMS account or password
                // setting is null. When both are set, the window closes without either.
                if (MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_account) == null
                    || MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_password) == null)
                {
                    MessageBoxHelper.MessageToBoxTishi("保存成功");
                    // The log text names the current user by v_name and v_no, read from
                    // PublicVariables.CurrentUser.
                    String systemLog = string.Format("操作人【{0}】工号【{1}】在【提醒设置】修改通知信息", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem("提示", systemLog, 0);
                }
                
                // Once the checks have passed, the window closes whether or not the message was
                // shown.
                this.Close();
            }
        }

        /// <summary>
        /// Opens the SMS account settings window modally. Setting Owner keeps it above this window,
        /// and nothing here rereads the settings after it closes.
        /// </summary>
        private void buttonMobileMgr_Click(object sender, RoutedEventArgs e)
        {
            MemberSMSSettingWindow paramSetinWindow = new MemberSMSSettingWindow();
            paramSetinWindow.Owner = this;
            paramSetinWindow.ShowDialog();
        }
        /// <summary>
        /// Closes without calling RecordAndUploadData, so edited text and checkbox changes are
        /// dropped with the window.
        /// </summary>
        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void tzxTextBoxExAppointmentSMSContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.RefreshWordNumber();
        }

        /// <summary>
        /// Appointment toggle: it only switches the box and button and moves focus; no SMS
        /// parameter row is checked.
        /// </summary>
        private void tzxCheckBoxEnableAppointmentNotify_Click(object sender, RoutedEventArgs e)
        {
            if (tzxCheckBoxEnableAppointmentNotify.IsChecked == false)
            {
                tzxTextBoxExAppointmentSMSContent.IsEnabled = false;
                buttonAppointmentTemplate.Visibility = Visibility.Hidden;
            }
            else
            {
                tzxTextBoxExAppointmentSMSContent.IsEnabled = true;
                buttonAppointmentTemplate.Visibility = Visibility.Visible;
                tzxTextBoxExAppointmentSMSContent.Focus();
            }
        }

        /// <summary>
        /// Opens the template picker modally for the send-card type. GetValueOrDefault treats a
        /// null DialogResult as false, and a null or empty strContent is ignored, so the box keeps
        /// its text unless a template was picked.
        /// </summary>
        private void ButtonfaceCardTemplateClick(object sender, RoutedEventArgs e)
        {
            SmsTemplateListWindow smsTemplateListWindow = new SmsTemplateListWindow();
            smsTemplateListWindow.TemplateType = SmsTemplateListWindow.SmeTemplateType.SendCardSMS;
            smsTemplateListWindow.Owner = this;
            smsTemplateListWindow.ShowDialog();
            if (smsTemplateListWindow.DialogResult.GetValueOrDefault() && !string.IsNullOrEmpty(smsTemplateListWindow.strContent))
            {
                // Picking a template replaces the whole box text rather than inserting at the
                // cursor.
                tzxTextBoxExSendCardSMSContent.Text = smsTemplateListWindow.strContent;
                RefreshWordNumber();
            }
        }

        /// <summary>
        /// Recharge template picker: it uses the RechargeSMS type and applies the same result check
        /// before replacing the text.
        /// </summary>
        private void ButtonChongZhiTemplateClick(object sender, RoutedEventArgs e)
        {
            SmsTemplateListWindow smsTemplateListWindow = new SmsTemplateListWindow();
            smsTemplateListWindow.TemplateType = SmsTemplateListWindow.SmeTemplateType.RechargeSMS;
            smsTemplateListWindow.Owner = this;
            smsTemplateListWindow.ShowDialog();
            if (smsTemplateListWindow.DialogResult.GetValueOrDefault() && !string.IsNullOrEmpty(smsTemplateListWindow.strContent))
            {
                tzxTextBoxExChongZhiSMSContent.Text = smsTemplateListWindow.strContent;
                RefreshWordNumber();
            }
        }

        /// <summary>
        /// Recharge-times picker: it uses RechargeTimeSMS and fills
        /// tzxTextBoxExRechargeTimesSMSContent.
        /// </summary>
        private void ButtonRechargeTimeClick(object sender, RoutedEventArgs e)
        {
            SmsTemplateListWindow smsTemplateListWindow = new SmsTemplateListWindow();
            smsTemplateListWindow.TemplateType = SmsTemplateListWindow.SmeTemplateType.RechargeTimeSMS;
            smsTemplateListWindow.Owner = this;
            smsTemplateListWindow.ShowDialog();
            if (smsTemplateListWindow.DialogResult.GetValueOrDefault() && !string.IsNullOrEmpty(smsTemplateListWindow.strContent))
            {
                tzxTextBoxExRechargeTimesSMSContent.Text = smsTemplateListWindow.strContent;
                RefreshWordNumber();
            }
        }

        /// <summary>
        /// Consumption picker: it uses ConsumptionSMS and fills tzxTextBoxExXiaoFeiSMSContent.
        /// </summary>
        private void ButtonXiaoFeiTemplateClick(object sender, RoutedEventArgs e)
        {
            SmsTemplateListWindow smsTemplateListWindow = new SmsTemplateListWindow();
            smsTemplateListWindow.TemplateType = SmsTemplateListWindow.SmeTemplateType.ConsumptionSMS;
            smsTemplateListWindow.Owner = this;
            smsTemplateListWindow.ShowDialog();
            if (smsTemplateListWindow.DialogResult.GetValueOrDefault() && !string.IsNullOrEmpty(smsTemplateListWindow.strContent))
            {
                tzxTextBoxExXiaoFeiSMSContent.Text = smsTemplateListWindow.strContent;
                RefreshWordNumber();
            }
        }

        /// <summary>
        /// Deduction picker: a chosen template goes into the box as is, and any asterisk expansion
        /// happens only later in RecordAndUploadData.
        /// </summary>
        private void ButtonDeductionTimeClick(object sender, RoutedEventArgs e)
        {
            SmsTemplateListWindow smsTemplateListWindow = new SmsTemplateListWindow();
            smsTemplateListWindow.TemplateType = SmsTemplateListWindow.SmeTemplateType.DeductionTimesSMS;
            smsTemplateListWindow.Owner = this;
            smsTemplateListWindow.ShowDialog();
            if (smsTemplateListWindow.DialogResult.GetValueOrDefault() && !string.IsNullOrEmpty(smsTemplateListWindow.strContent))
            {
                tzxTextBoxExDeductionTimesSMSContent.Text = smsTemplateListWindow.strContent;
                RefreshWordNumber();
            }
        }

        /// <summary>
        /// Verification picker: it uses VerificationCodeSMS and fills
        /// tzxTextBoxExVerificationCodeSMSContent.
        /// </summary>
        private void ButtonVerificationCodeClick(object sender, RoutedEventArgs e)
        {
            SmsTemplateListWindow smsTemplateListWindow = new SmsTemplateListWindow();
            smsTemplateListWindow.TemplateType = SmsTemplateListWindow.SmeTemplateType.VerificationCodeSMS;
            smsTemplateListWindow.Owner = this;
            smsTemplateListWindow.ShowDialog();
            if (smsTemplateListWindow.DialogResult.GetValueOrDefault() && !string.IsNullOrEmpty(smsTemplateListWindow.strContent))
            {
                tzxTextBoxExVerificationCodeSMSContent.Text = smsTemplateListWindow.strContent;
                RefreshWordNumber();
            }
        }

        /// <summary>
        /// Appointment picker: it uses AppointmentSMS and fills tzxTextBoxExAppointmentSMSContent.
        /// </summary>
        private void ButtonAppointmentTemplateClick(object sender, RoutedEventArgs e)
        {
            SmsTemplateListWindow smsTemplateListWindow = new SmsTemplateListWindow();
            smsTemplateListWindow.TemplateType = SmsTemplateListWindow.SmeTemplateType.AppointmentSMS;
            smsTemplateListWindow.Owner = this;
            smsTemplateListWindow.ShowDialog();
            if (smsTemplateListWindow.DialogResult.GetValueOrDefault() && !string.IsNullOrEmpty(smsTemplateListWindow.strContent))
            {
                tzxTextBoxExAppointmentSMSContent.Text = smsTemplateListWindow.strContent;
                RefreshWordNumber();
            }
        }

        /// <summary>
        /// Package-time toggle: no SMS parameter row is checked or added, unlike the recharge,
        /// consumption, recharge-times, deduction and verification toggles.
        /// </summary>
        private void tzxCheckBoxEnableRechargePackageTimesNotify_Click(object sender, RoutedEventArgs e)
        {
            if (tzxCheckBoxEnableRechargePackageTimesNotify.IsChecked == false)
            {
                tzxTextBoxExRechargePackageTimesSMSContent.IsEnabled = false;
                buttonRechargePackageTime.Visibility = Visibility.Hidden;

            }
            else
            {
                tzxTextBoxExRechargePackageTimesSMSContent.IsEnabled = true;
                tzxTextBoxExRechargePackageTimesSMSContent.Focus();
                buttonRechargePackageTime.Visibility = Visibility.Visible;
            }
        }

        private void tzxTextBoxExRechargePackageTimesSMSContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.RefreshWordNumber();
        }

        /// <summary>
        /// Package-time picker: it uses RechargePackageTimeSMS, so an empty default box can be
        /// filled from a template.
        /// </summary>
        private void ButtonRechargePackageTimeClick(object sender, RoutedEventArgs e)
        {
            SmsTemplateListWindow smsTemplateListWindow = new SmsTemplateListWindow();
            smsTemplateListWindow.TemplateType = SmsTemplateListWindow.SmeTemplateType.RechargePackageTimeSMS;
            smsTemplateListWindow.Owner = this;
            smsTemplateListWindow.ShowDialog();
            if (smsTemplateListWindow.DialogResult.GetValueOrDefault() && !string.IsNullOrEmpty(smsTemplateListWindow.strContent))
            {
                tzxTextBoxExRechargePackageTimesSMSContent.Text = smsTemplateListWindow.strContent;
                RefreshWordNumber();
            }
        }

        /// <summary>
        /// This handler tests IsChecked == true, so an indeterminate checkbox disables the box
        /// here. RefreshWordNumber tests for false, so it would enable the box in that same state.
        /// </summary>
        private void tzxCheckBoxEnableReverseCheckoutSMSNotice_Click(object sender, RoutedEventArgs e)
        {
            if (tzxCheckBoxEnableReverseCheckoutSMSNotice.IsChecked == true)
            {
                this.tzxTextBoxExReverseCheckoutSMSContent.IsEnabled = true;
                this.buttonReverseCheckoutTemplate.Visibility = Visibility.Visible;
            }
            else
            {
                this.tzxTextBoxExReverseCheckoutSMSContent.IsEnabled = false;
                this.buttonReverseCheckoutTemplate.Visibility = Visibility.Hidden;
            }
        }

        private void tzxTextBoxExReverseCheckoutSMSContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.RefreshWordNumber();
        }

        /// <summary>
        /// Reverse-checkout picker: it uses ReverseCheckoutSMS and fills
        /// tzxTextBoxExReverseCheckoutSMSContent.
        /// </summary>
        private void ButtonReverseCheckoutTemplateClick(object sender, RoutedEventArgs e)
        {
            SmsTemplateListWindow smsTemplateListWindow = new SmsTemplateListWindow();
            smsTemplateListWindow.TemplateType = SmsTemplateListWindow.SmeTemplateType.ReverseCheckoutSMS;
            smsTemplateListWindow.Owner = this;
            smsTemplateListWindow.ShowDialog();
            if (smsTemplateListWindow.DialogResult.GetValueOrDefault() && !string.IsNullOrEmpty(smsTemplateListWindow.strContent))
            {
                tzxTextBoxExReverseCheckoutSMSContent.Text = smsTemplateListWindow.strContent;
                RefreshWordNumber();
            }
        }

        /// <summary>
        /// Like the reverse-checkout toggle, this tests for true, so an indeterminate state
        /// disables the withdraw box and hides its button.
        /// </summary>
        private void tzxCheckBoxEnableWithdrawMoneySMSNotice_Click(object sender, RoutedEventArgs e)
        {
            if (tzxCheckBoxEnableWithdrawMoneySMSNotice.IsChecked == true)
            {
                this.tzxTextBoxExWithdrawMoneySMSContent.IsEnabled = true;
                this.buttonWithdrawMoneyTemplate.Visibility = Visibility.Visible;
            }
            else
            {
                this.tzxTextBoxExWithdrawMoneySMSContent.IsEnabled = false;
                this.buttonWithdrawMoneyTemplate.Visibility = Visibility.Hidden;
            }
        }

        private void tzxTextBoxExWithdrawMoneySMSContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.RefreshWordNumber();
        }

        /// <summary>
        /// Withdraw picker: it uses WithdrawMoneySMS; an empty result or a cancelled dialog leaves
        /// the box as it was.
        /// </summary>
        private void ButtonWithdrawMoneyTemplateClick(object sender, RoutedEventArgs e)
        {
            SmsTemplateListWindow smsTemplateListWindow = new SmsTemplateListWindow();
            smsTemplateListWindow.TemplateType = SmsTemplateListWindow.SmeTemplateType.WithdrawMoneySMS;
            smsTemplateListWindow.Owner = this;
            smsTemplateListWindow.ShowDialog();
            if (smsTemplateListWindow.DialogResult.GetValueOrDefault() && !string.IsNullOrEmpty(smsTemplateListWindow.strContent))
            {
                tzxTextBoxExWithdrawMoneySMSContent.Text = smsTemplateListWindow.strContent;
                RefreshWordNumber();
            }
        }
    }
}
