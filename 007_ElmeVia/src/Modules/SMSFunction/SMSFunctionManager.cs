/*
 * Sends SMS notices to members and queries the SMS account. The account, password, an on/off
 * switch and a message template for each kind of notice are read from member-manager settings.
 * Each notify method reloads those settings and checks the switch and the template. It then packs
 * the recipients, plus any bill number, recharge record or balance figures, into a
 * SendSMSContactsObject and passes it to SendSMSInfo, which starts a background send. On the
 * worker, a template with no known parameter code goes out as one comma-joined batch request;
 * otherwise placeholders are filled per member and each member gets a separate request, and every
 * request is passed to the logging step. Results reach callers only through static callback
 * fields, and the bill number ddNo is static state shared by the calling thread and the worker;
 * the reservation notice alone sends synchronously on the caller's thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using QuaviNex.Log;
using ElmeVia.Modules.StaticVariables;
using ElmeVia.Modules.ParameterSetting;
using GarviTro.BLL.SystemManagement;

namespace ElmeVia.Modules.SMSFunction
{
    /// <summary>
    /// All members are static, so every caller shares the same threads, callbacks and bill number.
    /// </summary>
    public class SMSFunctionManager
    {
        public static string ZENRAREN_JXT_SMS_ACCOUNT = "zenraren";
        /// <summary>
        /// Callback for send results, shared by every send. SendSMSInfo overwrites it on each call,
        /// and the notify methods pass null. The worker reads it only when it reports, so a send
        /// that is still running reports to whatever callback the latest SendSMSInfo call stored.
        /// </summary>
        public static SendSMSInfoResultDelegate delegateSendSMSInfoResult = null;
        /// <summary>
        /// Set by QuerySMSBalance before the thread check and read by GetSMSBalance when the
        /// response arrives. It is replaced even when no new thread starts, so a query already
        /// running reports to the newest callback.
        /// </summary>
        public static QuerySMSBalanceResultDelegate delegateQuerySMSBalanceResult = null;
        /// <summary>
        /// Same pattern as the balance callback, for the account-information query read by
        /// GetSMSUserInfo.
        /// </summary>
        public static QuerySMSUserInfoResultDelegate delegateQuerySMSUserInfoResult = null;

        /// <summary>
        /// At most one send thread runs at a time. A request that arrives while it is alive waits
        /// for it to finish before sending (see StartSendSMSThread).
        /// </summary>
        private static Thread threadSendSMSInfo = null;
        /// <summary>
        /// Holds the running balance query. Unlike the send thread, a second request made while it
        /// is alive starts nothing.
        /// </summary>
        private static Thread threadQuerySMSBalance = null;
        /// <summary>
        /// Holds the running account-information query, under the same one-at-a-time rule as the
        /// balance query.
        /// </summary>
        private static Thread threadQuerySMSUserInfo = null;
        /// <summary>
        /// When true, the batch loop stops before joining any number and the per-member loop stops
        /// before its first send. It starts false and nothing in this class changes it.
        /// </summary>
        private static bool bDebug_QuerySMSBalance = false;
        /// <summary>
        /// Bill number shared across threads. The verification-code methods set it on the caller's
        /// thread. ReplaceSMSContentParameter then overwrites it on the worker from SMSBillsNo,
        /// before the consumption, verification-code and cumulative-time lookups read it.
        /// </summary>
        public static string ddNo = null;

        /// <summary>
        /// bSuccess is true for Send_Sms_Code_OK and false for the listed error codes.
        /// bBatchGroupSend is true when the report comes from the single batch request and false
        /// when it follows the per-member loop.
        /// </summary>
        public delegate void SendSMSInfoResultDelegate(bool bSuccess, bool bBatchGroupSend, SMSHttpAPI.SmsHttpAPIRespondResult sendSMSInfoResult);
        /// <summary>
        /// Receives the balance query outcome; bSuccess is true only for Send_Sms_Code_OK.
        /// </summary>
        public delegate void QuerySMSBalanceResultDelegate(bool bSuccess, SMSHttpAPI.SmsHttpAPIRespondResult queryBalanceAPIResult);
        /// <summary>
        /// Receives the account-information outcome; response codes outside the handled set produce
        /// no callback.
        /// </summary>
        public delegate void QuerySMSUserInfoResultDelegate(bool bSuccess, SMSHttpAPI.SmsHttpAPIRespondResult queryUserInfoAPIResult);

        /// <summary>
        /// 送卡SMS短信通知
        /// </summary>
        /// <param name="allMemberContacts"></param>
        /// <returns></returns>
        public static bool SendSMSNofityForSendCard(List<mem_data> allMemberContacts)
        {
            bool bResult = false;
            if (allMemberContacts == null || allMemberContacts.Count == 0)
            {
                //没有会员,不发送短信
                return bResult;
            }
            // Settings are reloaded from the database on every notice, so changes to the account,
            // switch or template apply from the next notice on.
            MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();
            string memberJxtSmsAccount = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_account);
            string memberJxtSmsPassword = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_password);
            // An empty account or password passes this check; SendSMSInfo later rejects empty
            // strings, so a blank setting stops the send there instead.
            if (memberJxtSmsAccount == null || memberJxtSmsPassword == null)
            {
                return bResult;
            }
            //检查通知开关。
            string strEnableSendCardNotify = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_send_card_notify);
            // A missing switch counts as off. A present switch is parsed as an integer: "0"
            // disables the notice and any other number, such as "1" or "2", enables it. A
            // non-numeric value makes int.Parse throw out of this method.
            if (strEnableSendCardNotify != null)
            {
                int nEnableSendCardNotify = int.Parse(strEnableSendCardNotify);
                if (nEnableSendCardNotify == 0)
                {
                    //开关没有打开，不发送消息。
                    return bResult;
                }
            }
            else
            {
                return bResult;
            }
            string msgContent = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_send_card_sms_content);
            // Without a template there is nothing to send, so an empty content setting also
            // disables the notice.
            if (msgContent == null || msgContent.Length == 0)
            {
                return bResult;
            }

            // Only the member list is set here; the template's placeholders are filled per member
            // later, on the worker thread.
            SendSMSContactsObject groupSendMemberContacts = new SendSMSContactsObject();
            groupSendMemberContacts.m_allMemberContacts = allMemberContacts;
            // SendSMSInfo returns as soon as the worker is started or queued, and passing null
            // clears the shared send callback. The title becomes the title of each log row.
            SendSMSInfo(memberJxtSmsAccount, memberJxtSmsPassword, groupSendMemberContacts, msgContent, "送卡通知", null);

            return bResult;
        }
        /// <summary>
        /// 充值SMS短信通知
        /// </summary>
        /// <param name="allMemberContacts"></param>
        /// <returns></returns>
        public static bool SendSMSNofityForChongZhi(List<mem_data> allMemberContacts)
        {
            bool bResult = false;
            if (allMemberContacts == null || allMemberContacts.Count == 0)
            {
                //没有会员,不发送短信
                return bResult;
            }
            // The whole sequence is wrapped here, so an exception such as int.Parse on a
            // non-numeric switch is caught and the method returns false.
            try
            {
                MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();
                string memberJxtSmsAccount = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_account);
                string memberJxtSmsPassword = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_password);
                if (memberJxtSmsAccount == null || memberJxtSmsPassword == null)
                {
                    return bResult;
                }
                //检查通知开关。
                string strEnableChngZhiNotify = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_chong_zhi_notify);
                if (strEnableChngZhiNotify != null)
                {
                    int nEnableChngZhiNotify = int.Parse(strEnableChngZhiNotify);
                    if (nEnableChngZhiNotify == 0)
                    {
                        //开关没有打开，不发送消息。
                        return bResult;
                    }
                }
                else
                {
                    return bResult;
                }
                string msgContent = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_chong_zhi_sms_content);
                if (msgContent == null || msgContent.Length == 0)
                {
                    return bResult;
                }

                SendSMSContactsObject groupSendMemberContacts = new SendSMSContactsObject();
                groupSendMemberContacts.m_allMemberContacts = allMemberContacts;

                // Exceptions on the worker thread are outside this try block, because the send
                // runs after SendSMSInfo has returned.
                SendSMSInfo(memberJxtSmsAccount, memberJxtSmsPassword, groupSendMemberContacts, msgContent, "充值通知", null);
            }
            catch (Exception err)
            { }
            return bResult;
        }
        /// <summary>
        /// 消费SMS短信通知
        /// </summary>
        /// <param name="allMemberContacts"></param>
        /// <param name="billsNo"></param>
        /// <returns></returns>
        public static bool SendSMSNofityForXiaoFei(List<mem_data> allMemberContacts, string billsNo)
        {
            bool bResult = false;
            if (allMemberContacts == null || allMemberContacts.Count == 0)
            {
                //没有会员,不发送短信
                return bResult;
            }
            MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();
            string memberJxtSmsAccount = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_account);
            string memberJxtSmsPassword = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_password);
            if (memberJxtSmsAccount == null || memberJxtSmsPassword == null)
            {
                return bResult;
            }
            //检查通知开关。
            string strEnableXiaoFeiNotify = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_xiao_fei_notify);
            if (strEnableXiaoFeiNotify != null)
            {
                int nEnableXiaoFeiNotify = int.Parse(strEnableXiaoFeiNotify);
                if (nEnableXiaoFeiNotify == 0)
                {
                    //开关没有打开，不发送消息。
                    return bResult;
                }
            }
            else
            {
                return bResult;
            }
            string msgContent = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_xiao_fei_sms_content);
            if (msgContent == null || msgContent.Length == 0)
            {
                return bResult;
            }

            SendSMSContactsObject groupSendMemberContacts = new SendSMSContactsObject();
            groupSendMemberContacts.m_allMemberContacts = allMemberContacts;
            // The bill number travels with the contacts. ReplaceSMSContentParameter copies it into
            // ddNo, so the consumption-based placeholders find this bill's record for each member.
            groupSendMemberContacts.SMSBillsNo = billsNo;

            SendSMSInfo(memberJxtSmsAccount, memberJxtSmsPassword, groupSendMemberContacts, msgContent, "消费通知", null);
            return bResult;
        }

        /// <summary>
        /// 充时SMS短信通知
        /// </summary>
        /// <param name="allMemberContacts"></param>
        /// <param name="record"></param>
        /// <returns></returns>
        public static bool SendSMSNofityForRechargeTime(List<mem_data> allMemberContacts, mem_recharge_time_record record)
        {
            bool bResult = false;
            if (allMemberContacts == null || allMemberContacts.Count == 0)
            {
                //没有会员,不发送短信
                return bResult;
            }
            MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();
            string memberJxtSmsAccount = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_account);
            string memberJxtSmsPassword = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_password);
            if (memberJxtSmsAccount == null || memberJxtSmsPassword == null)
            {
                return bResult;
            }
            //检查通知开关。
            string strEnableRechargeTimeNotify = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_recharge_times);
            if (strEnableRechargeTimeNotify != null)
            {
                int nEnableRechargeTimeNotify = int.Parse(strEnableRechargeTimeNotify);
                if (nEnableRechargeTimeNotify == 0)
                {
                    //开关没有打开，不发送消息。
                    return bResult;
                }
            }
            else
            {
                return bResult;
            }
            string msgContent = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_recharge_times_content);
            if (msgContent == null || msgContent.Length == 0)
            {
                return bResult;
            }

            SendSMSContactsObject groupSendMemberContacts = new SendSMSContactsObject();
            groupSendMemberContacts.m_allMemberContacts = allMemberContacts;
            // No bill number is set, so ReplaceSMSContentParameter sets ddNo to null. [累计时间] then
            // falls back to this record alone, and [有效期] lists the goods in it.
            groupSendMemberContacts.record = record;

            SendSMSInfo(memberJxtSmsAccount, memberJxtSmsPassword, groupSendMemberContacts, msgContent, "时间充值通知", null);

            return bResult;
        }
        /// <summary>
        /// 套餐充时SMS短信通知
        /// </summary>
        /// <param name="allMemberContacts"></param>
        /// <param name="record"></param>
        /// <returns></returns>
        public static bool SendSMSPackageRechargeTime(List<mem_data> allMemberContacts, mem_recharge_time_record record)
        {
            bool bResult = false;
            // A null record also stops this notice, because [已购套餐] needs the record to list what
            // the package contains.
            if (allMemberContacts == null || allMemberContacts.Count == 0 || record == null)
            {
                //没有会员,不发送短信
                return bResult;
            }
            MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();
            string memberJxtSmsAccount = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_account);
            string memberJxtSmsPassword = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_password);
            if (memberJxtSmsAccount == null || memberJxtSmsPassword == null)
            {
                return bResult;
            }
            //检查通知开关。
            string strEnablePackageTimeNotify = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_package_time_sms_notify);
            if (strEnablePackageTimeNotify != null)
            {
                int nEnablePackageTimeNotify = int.Parse(strEnablePackageTimeNotify);
                if (nEnablePackageTimeNotify == 0)
                {
                    //开关没有打开，不发送消息。
                    return bResult;
                }
            }
            else
            {
                return bResult;
            }
            string msgContent = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_package_time_sms_content);
            if (msgContent == null || msgContent.Length == 0)
            {
                return bResult;
            }

            SendSMSContactsObject groupSendMemberContacts = new SendSMSContactsObject();
            groupSendMemberContacts.m_allMemberContacts = allMemberContacts;
            groupSendMemberContacts.record = record;

            // An empty title is passed, so the log rows for this notice have an empty title.
            SendSMSInfo(memberJxtSmsAccount, memberJxtSmsPassword, groupSendMemberContacts, msgContent, "", null);

            return bResult;
        }
        /// <summary>
        /// 反结账、取款SMS短信通知
        /// </summary>
        /// <param name="allMemberContacts"></param>
        /// <param name="bdMoney"></param>
        /// <param name="beforeBdMoney"></param>
        /// <param name="smsType"></param>
        /// <returns></returns>
        public static bool SendSMSNofityForSpecialSMS(List<mem_data> allMemberContacts, decimal bdMoney, decimal beforeBdMoney, SMSType smsType = SMSType.ReverseCheckoutSMS)
        {
            bool bResult = false;
            if (allMemberContacts == null || allMemberContacts.Count == 0)
            {
                //没有会员,不发送短信
                return bResult;
            }
            MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();
            string memberJxtSmsAccount = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_account);
            string memberJxtSmsPassword = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_password);
            if (memberJxtSmsAccount == null || memberJxtSmsPassword == null)
            {
                return bResult;
            }
            // Both switch strings start empty, and only the switch for the requested type is read.
            string strEnableReverseCheckoutNotify = "";
            string msgContent = "";
            string strEnableWithdrawMoneyNotify = "";
            string msgTitle = "";
            // For any SMSType other than these two, msgContent stays "" and SendSMSInfo rejects
            // it, so nothing is sent.
            if (smsType == SMSType.ReverseCheckoutSMS)
            {
                msgTitle = "";
                strEnableReverseCheckoutNotify = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_reverse_checkout_sms_notify);
                if (strEnableReverseCheckoutNotify != null)
                {
                    int nEnableReverseCheckoutNotify = int.Parse(strEnableReverseCheckoutNotify);
                    if (nEnableReverseCheckoutNotify == 0)
                    {
                        //开关没有打开，不发送消息。
                        return bResult;
                    }
                }
                else
                {
                    return bResult;
                }
                msgContent = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_reverse_checkout_sms_content);
                if (msgContent == null || msgContent.Length == 0)
                {
                    return bResult;
                }
            }
            else if (smsType == SMSType.WithdrawMoneySMS)
            {
                msgTitle = "";
                strEnableWithdrawMoneyNotify = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_withdraw_money_sms_notify);
                if (strEnableWithdrawMoneyNotify != null)
                {
                    int nEnableWithdrawMoneyNotify = int.Parse(strEnableWithdrawMoneyNotify);
                    if (nEnableWithdrawMoneyNotify == 0)
                    {
                        //开关没有打开，不发送消息。
                        return bResult;
                    }
                }
                else
                {
                    return bResult;
                }
                msgContent = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_withdraw_money_sms_content);
                if (msgContent == null || msgContent.Length == 0)
                {
                    return bResult;
                }
            }

            SendSMSContactsObject groupSendMemberContacts = new SendSMSContactsObject();
            groupSendMemberContacts.m_allMemberContacts = allMemberContacts;
            // These two amounts fill [包房余额] and [上次包房余额]. For example, bdMoney 120 and
            // beforeBdMoney 150.5 appear as "120.00" and "150.50".
            groupSendMemberContacts.m_memInfo = new SendSMSContactsObjectForMemInfo();
            groupSendMemberContacts.m_memInfo.bdMoney = bdMoney;
            groupSendMemberContacts.m_memInfo.beforeBdMoney = beforeBdMoney;

            SendSMSInfo(memberJxtSmsAccount, memberJxtSmsPassword, groupSendMemberContacts, msgContent, msgTitle, null);
            return bResult;
        }
        /// <summary>
        /// 扣时SMS短信通知
        /// </summary>
        /// <param name="allMemberContacts"></param>
        /// <param name="billsNo"></param>
        /// <param name="record"></param>
        /// <returns></returns>
        public static bool SendSMSNofityForDeductionTimes(List<mem_data> allMemberContacts, string billsNo, mem_recharge_time_record record)
        {
            bool bResult = false;
            if (allMemberContacts == null || allMemberContacts.Count == 0)
            {
                //没有会员,不发送短信
                return bResult;
            }
            MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();
            string memberJxtSmsAccount = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_account);
            string memberJxtSmsPassword = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_password);
            if (memberJxtSmsAccount == null || memberJxtSmsPassword == null)
            {
                return bResult;
            }
            //检查通知开关。
            string strEnableRechargeTimeNotify = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_deduction_time);
            if (strEnableRechargeTimeNotify != null)
            {
                int nEnableRechargeTimeNotify = int.Parse(strEnableRechargeTimeNotify);
                if (nEnableRechargeTimeNotify == 0)
                {
                    //开关没有打开，不发送消息。
                    return bResult;
                }
            }
            else
            {
                return bResult;
            }
            string msgContent = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_deduction_time_content);
            if (msgContent == null || msgContent.Length == 0)
            {
                return bResult;
            }

            SendSMSContactsObject groupSendMemberContacts = new SendSMSContactsObject();
            groupSendMemberContacts.m_allMemberContacts = allMemberContacts;
            // Both the record and the bill number are set. [累计时间] therefore looks up every
            // time-recharge record for billsNo, and falls back to this record only when billsNo is
            // null or empty.
            groupSendMemberContacts.record = record;
            groupSendMemberContacts.SMSBillsNo = billsNo;

            SendSMSInfo(memberJxtSmsAccount, memberJxtSmsPassword, groupSendMemberContacts, msgContent, "扣时通知", null);
            return bResult;
        }
        /// <summary>
        /// 上机验证码-SMS短信通知
        /// </summary>
        /// <param name="allMemberContacts"></param>
        /// <param name="checkDdNo"></param>
        /// <returns></returns>
        public static bool SendSMSNofityForVerificationCode( List<mem_data> allMemberContacts, string checkDdNo )
        {
            bool bResult = false;
            // ddNo is set before any check, so even a call that ends up sending nothing replaces
            // the shared bill number.
            ddNo = checkDdNo;
            if (allMemberContacts == null || allMemberContacts.Count == 0)
            {
                //没有会员,不发送短信
                return bResult;
            }
            MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();
            string memberJxtSmsAccount = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_account);
            string memberJxtSmsPassword = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_password);
            if (memberJxtSmsAccount == null || memberJxtSmsPassword == null)
            {
                return bResult;
            }
            //检查通知开关。
            string strEnableSendCardNotify = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_verification_code);
            if (strEnableSendCardNotify != null)
            {
                int nEnableSendCardNotify = int.Parse(strEnableSendCardNotify);
                if (nEnableSendCardNotify == 0)
                {
                    //开关没有打开，不发送消息。
                    return bResult;
                }
            }
            else
            {
                return bResult;
            }
            string msgContent = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_verification_code_content);
            if (msgContent == null || msgContent.Length == 0)
            {
                return bResult;
            }

            SendSMSContactsObject groupSendMemberContacts = new SendSMSContactsObject();
            groupSendMemberContacts.m_allMemberContacts = allMemberContacts;
            // The bill number lets [短信内容] fetch the verification code stored for this member and
            // bill.
            groupSendMemberContacts.SMSBillsNo = ddNo;

            SendSMSInfo(memberJxtSmsAccount, memberJxtSmsPassword, groupSendMemberContacts, msgContent, "验证码通知", null);

            return bResult;
        }
        /// <summary>
        /// 预约通知-SMS短信通知
        /// </summary>
        /// <param name="ddxxModel"></param>
        /// <returns></returns>
        public static bool SendSMSNofityForReserve( base_reservation_info ddxxModel)
        {
            bool bResult = false;
            if (ddxxModel == null)
            {
                return bResult;
            }
            mem_data memData = null;
            // Only reservations with i_type 1 and a positive member key are looked up. Any other
            // reservation, or a key that matches no member, ends here without sending.
            if (ddxxModel.i_type == 1 && ddxxModel.i_member_pk > 0)
            {
                memData = (mem_data)((MemberProfileManager)GarviTro.BLL.MemberManagement.MemberProfileManager.Instance).getZLModel(ddxxModel.i_member_pk.Value);
            }
            if (memData == null)
            {
                return bResult;
            }

            // The credential, switch and template checks follow the same order as the other
            // notices, but use the appointment keys.
            MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();
            string memberJxtSmsAccount = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_account);
            string memberJxtSmsPassword = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_password);
            if (memberJxtSmsAccount == null || memberJxtSmsPassword == null)
            {
                return bResult;
            }
            //发送预约消息。
            string strEnableSendCardNotify = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_appointment_sms_notify);
            if (strEnableSendCardNotify != null)
            {
                int nEnableSendCardNotify = int.Parse(strEnableSendCardNotify);
                if (nEnableSendCardNotify == 0)
                {
                    //开关没有打开，不发送预约消息。
                    return bResult;
                }
            }
            else
            {
                return bResult;
            }
            string msgContent = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_appointment_sms_content);
            if (msgContent == null || msgContent.Length == 0)
            {
                return bResult;
            }

            //短信签名处理
            if (msgContent.Contains("[签名]"))
            {
                // The signature is substituted here in the same way SendSMSInfo does it, because
                // this path never goes through SendSMSInfo. A null signature setting leaves the
                // placeholder text in place.
                string msgSignature = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_message_signatures);
                if (msgSignature != null)
                {
                    msgContent = msgContent.Replace("[签名]", msgSignature);
                }
            }
            DateTime now = System.DateTime.Now;

            //短信内容替换
            msgContent = msgContent.Replace("[预约]", ddxxModel.v_yd_name);
            // t_yd_time must have a value, because .Value throws otherwise. The time is formatted
            // to the minute.
            msgContent = msgContent.Replace("[时间]", ddxxModel.t_yd_time.Value.ToString("yyyy-MM-dd HH:mm"));
            // Only the first of the three room placeholders found is replaced. A template that
            // holds both [包房] and [房间] keeps the second one as literal text.
            if (msgContent.Contains("[包房]"))
            {
                msgContent = msgContent.Replace("[包房]", ddxxModel.v_room_name);
            }
            else if (msgContent.Contains("[包厢]"))
            {
                msgContent = msgContent.Replace("[包厢]", ddxxModel.v_room_name);
            }
            else if (msgContent.Contains("[房间]"))
            {
                msgContent = msgContent.Replace("[房间]", ddxxModel.v_room_name);
            }

            #region 插入公司号码
            // [电话] is filled with the phone of the first company record. On the worker-thread
            // path, [电话] becomes the member's masked card number instead.
            bool IsExist = CompanyManager.Instance.isExistGsxx();
            sys_comp_info comMod = null;
            if (IsExist)
            {
                comMod = CompanyManager.Instance.getGsxxLBList().FirstOrDefault();
                if (comMod != null)
                {
                    msgContent = msgContent.Replace("[电话]", comMod.v_company_tel);
                }
            }

            #endregion
            //这里发送很耗时间
            SMSHttpAPI.SmsHttpAPIRespondResult smsHttpAPIRespondResult = SMSHttpAPI.zenrarenToJxtSendSMS(memberJxtSmsAccount, memberJxtSmsPassword, memData.v_mobile, msgContent);
            // On any error code, nothing is logged and false is returned, so a log row is written
            // only after a successful send.
            if (smsHttpAPIRespondResult.errcode != SMSHttpAPI.Send_Sms_Code.Send_Sms_Code_OK)
            {
                return bResult;
            }
            bResult = true;
            // The row is written directly instead of through SaveSendSMSInfoToDB, with the title
            // fixed to the reservation notice and the operator read from the current user.
            mem_sms_log smslog = new mem_sms_log();
            smslog.v_hy_name = memData.v_name;
            smslog.v_hy_no = memData.v_no;
            smslog.v_hy_phone = memData.v_mobile;
            smslog.v_operator_name = ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
            smslog.v_sms_msg_content = msgContent;
            smslog.v_sms_msg_title = "预约通知";
            smslog.i_operator_pk = ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
            if (bResult == true)
            {
                smslog.i_sms_send_status = 1;
            }
            else
            {
                smslog.i_sms_send_status = 0;
            }
            // t_create_time is the moment before the text was composed; t_sms_send_time is taken
            // after the send returned.
            smslog.t_create_time = now;
            smslog.t_sms_send_time = System.DateTime.Now;
            GarviTro.BLL.MemberManagement.SmsGroupSendManager.Instance.smsRzjlAdd(smslog);
            return bResult;
        }

        /// <summary>
        /// 批量发送SMS信息
        /// </summary>
        /// <param name="account"></param>
        /// <param name="password"></param>
        /// <param name="groupSendMemberContacts"></param>
        /// <param name="msgContent"></param>
        /// <param name="msgTitle"></param>
        /// <param name="delegateSendSMSInfo"></param>
        /// <returns></returns>
        public static bool SendSMSInfo(string account, string password, SendSMSContactsObject groupSendMemberContacts, string msgContent, string msgTitle, SendSMSInfoResultDelegate delegateSendSMSInfo)
        {
            bool bResult = false;
            // Null or empty credentials, a null contacts object or empty content return false
            // without starting a thread. The member list itself is not checked here.
            if (account == null || account == "" || password == null || password == "" || groupSendMemberContacts == null || msgContent == null || msgContent.Length == 0)
            {
                //参数错误。
                return bResult;
            }
            // The password is written as asterisks, so the debug log holds the account, content
            // and title but not the password.
            string result = string.Format("SendSMSInfo([account={0}, password=******, groupSendMemberContacts={1}, msgContent={2}, msgTitle={3}, delegateSendSMSInfo={4}])", account, groupSendMemberContacts, msgContent, msgTitle, delegateSendSMSInfo);
            LogHelper.WriteDebugLog(typeof(SMSFunctionManager), result);

            //短信签名处理
            if (msgContent.Contains("[签名]"))
            {
                // The signature is replaced once here, so both the batch path and the per-member
                // path send the signed text. If the setting is null, the placeholder stays.
                string msgSignature = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_message_signatures);
                if (msgSignature != null)
                {
                    msgContent = msgContent.Replace("[签名]", msgSignature);
                }
            }

            // This object is the only state handed to the worker. The create time set here becomes
            // t_create_time in every log row for this send.
            SendSMSInfoObject objectSendSMSInfo = new SendSMSInfoObject();
            objectSendSMSInfo.m_strAccount = account;
            objectSendSMSInfo.m_strPassword = password;
            objectSendSMSInfo.m_groupSendMemberContacts = groupSendMemberContacts;
            objectSendSMSInfo.m_strMsgContent = msgContent;
            objectSendSMSInfo.m_strMsgTitle = msgTitle;
            objectSendSMSInfo.m_timeCreateDateTime = System.DateTime.Now;
            // Stored before the thread starts so the worker sees this callback; a null value
            // clears any earlier one.
            delegateSendSMSInfoResult = delegateSendSMSInfo;

            // True here means only that a thread was started or queued, not that any message was
            // delivered.
            bResult = StartSendSMSThread(objectSendSMSInfo);

            return bResult;
        }
        /// <summary>
        /// 查询短信余额
        /// </summary>
        /// <param name="account"></param>
        /// <param name="password"></param>
        /// <param name="delegateQuerySMSBalance"></param>
        /// <returns></returns>
        public static bool QuerySMSBalance(string account, string password, QuerySMSBalanceResultDelegate delegateQuerySMSBalance)
        {
            // No credential checks are made; the values go straight to the API call on the worker
            // thread.
            bool bResult = false;
            string result = string.Format("GetSmsBalance({0} , ****** , delegateQuerySMSBalance)", account);
            LogHelper.WriteDebugLog(typeof(SMSFunctionManager), result);
            SendSMSInfoObject objectSendSMSInfo = new SendSMSInfoObject();
            objectSendSMSInfo.m_strAccount = account;
            objectSendSMSInfo.m_strPassword = password;
            // The callback is replaced before StartQuerySMSBalanceThread decides whether to start
            // a thread.
            delegateQuerySMSBalanceResult = delegateQuerySMSBalance;

            bResult = StartQuerySMSBalanceThread(objectSendSMSInfo);

            return bResult;
        }
        /// <summary>
        /// 查询短信个人信息
        /// </summary>
        /// <param name="account"></param>
        /// <param name="password"></param>
        /// <param name="delegateQuerySMSUserInfo"></param>
        /// <returns></returns>
        public static bool QuerySMSUserInfo(string account, string password, QuerySMSUserInfoResultDelegate delegateQuerySMSUserInfo)
        {
            bool bResult = false;
            string result = string.Format("GetSmsUserInfo({0} , ****** , delegateQuerySMSUserInfo)", account);
            LogHelper.WriteDebugLog(typeof(SMSFunctionManager), result);
            SendSMSInfoObject objectSendSMSInfo = new SendSMSInfoObject();
            objectSendSMSInfo.m_strAccount = account;
            objectSendSMSInfo.m_strPassword = password;
            // Replaced before the thread check, as with the balance query; a query already running
            // reports to this callback.
            delegateQuerySMSUserInfoResult = delegateQuerySMSUserInfo;

            bResult = StartQuerySMSUserInfoThread(objectSendSMSInfo);

            return bResult;
        }

        /// <summary>
        /// Starts the worker thread. If one is still alive, the new thread first waits for it to
        /// finish, so sends run one after another.
        /// </summary>
        private static bool StartSendSMSThread(object e)
        {
            Boolean bResult;
            LogHelper.WriteDebugLog(typeof(SMSFunctionManager), "StartSendSMSThread begin");
            bResult = false;
            // Example: calls A, B and C arrive in quick succession. A starts directly. B finds A
            // alive and gets a thread that joins A. C finds B's thread alive and joins it. They
            // run A, B, C in turn, while the field holds the newest thread.
            if (threadSendSMSInfo != null && threadSendSMSInfo.IsAlive)
            {
                //线程正在运行
                Thread previousThread = threadSendSMSInfo;
                // previousThread is captured in a local so the lambda joins the thread that was
                // current at this moment, not whatever the field holds later.
                threadSendSMSInfo = new Thread(() => { previousThread.Join(); GetSendSMSInfo(e); });
                threadSendSMSInfo.Start();
                bResult = true;
            }
            else
            {
                LogHelper.WriteDebugLog(typeof(SMSFunctionManager), "StartSendSMSThread, create thread");
                //创建线程
                threadSendSMSInfo = new Thread(new ParameterizedThreadStart(GetSendSMSInfo));
                threadSendSMSInfo.Start(e);
                bResult = true;
                LogHelper.WriteDebugLog(typeof(SMSFunctionManager), "StartSendSMSThread, thread started");
            }

            return bResult;
        }

        static private void GetSendSMSInfo(object e)
        {
            SendSMSInfoObject objectSendSMSInfo = null;
            bool bBatchSend = false;
            List<GarviTro.mem_sms_parameter> listSMSParameter;

            // A null argument or any other object type ends the worker silently, with no callback
            // and no log row.
            if (e == null)
            {
                //参数错误。
                return;
            }
            // The exact runtime type must match, so a subclass of SendSMSInfoObject is rejected
            // too.
            if (e.GetType() != typeof(SendSMSInfoObject))
            {
                //参数错误。
                return;
            }
            objectSendSMSInfo = (SendSMSInfoObject)e;
            bBatchSend = true;

            // The parameter table is read from the database on every send. Its v_code values are
            // the placeholders that ReplaceSMSContentParameter recognises.
            listSMSParameter = GarviTro.BLL.MemberManagement.SmsGroupSendManager.Instance.getAllSmsCsModelList();

            // Any code found in the content forces per-member sending, because the filled text
            // differs per member. For example, a template containing [姓名] goes to
            // SendSMSInfoForEachMember, while plain text goes out as one batch request.
            foreach (GarviTro.mem_sms_parameter str in listSMSParameter)
            {
                if ((objectSendSMSInfo.m_strMsgContent.Contains(str.v_code)))
                {
                    //内容含有参数，逐个会员发送
                    bBatchSend = false;
                    break;
                }
            }
            if (bBatchSend)
            {
                // The return values of both send paths are discarded; callers learn the outcome
                // only through the callback.
                SendSMSInfoForBatch(objectSendSMSInfo);
            }
            else
            {
                SendSMSInfoForEachMember(objectSendSMSInfo);
            }
        }

        static private bool SendSMSInfoForBatch(SendSMSInfoObject objectSendSMSInfo)
        {
            bool bResult = false;
            string strMobiles = null;
            // Only m_listStrMobile is read here; member records in m_allMemberContacts add no
            // numbers to this request.
            if (objectSendSMSInfo != null && objectSendSMSInfo.m_groupSendMemberContacts != null && objectSendSMSInfo.m_groupSendMemberContacts.m_listStrMobile != null)
            {
                List<string> listStrMobile = objectSendSMSInfo.m_groupSendMemberContacts.m_listStrMobile;
                // Numbers are joined with commas and no trailing comma: ["a","b","c"] gives
                // "a,b,c". They are added as given, with no check for empty or repeated entries.
                for (int i = 0; i < listStrMobile.Count; i++)
                {
                    if (bDebug_QuerySMSBalance)
                    {
                        break;
                    }
                    strMobiles = strMobiles + listStrMobile[i];
                    if (i != listStrMobile.Count - 1)
                    {
                        strMobiles = strMobiles + ",";
                    }
                }
            }
            // The content is passed as both the sent text and the log text, because no
            // placeholders are filled in batch mode. bBatchGroupSend true makes SendSMSAndSaveLog
            // report this single response to the callback.
            SMSHttpAPI.SmsHttpAPIRespondResult smsHttpAPIRespondResult = SendSMSAndSaveLog(true, objectSendSMSInfo, strMobiles, objectSendSMSInfo.m_strMsgContent, objectSendSMSInfo.m_strMsgContent);
            if (smsHttpAPIRespondResult.errcode == SMSHttpAPI.Send_Sms_Code.Send_Sms_Code_OK)
            {
                bResult = true;
            }
            return bResult;
        }

        static private bool SendSMSInfoForEachMember(SendSMSInfoObject objectSendSMSInfo)
        {
            bool bResult = false;
            // Starts at the default value, so the final callback has a response to pass even when
            // no member was sent to.
            SMSHttpAPI.SmsHttpAPIRespondResult smsHttpAPIRespondResult = default(SMSHttpAPI.SmsHttpAPIRespondResult);
            // With no member list there is nothing to personalise, and the method returns without
            // calling the callback.
            if (objectSendSMSInfo.m_groupSendMemberContacts == null || objectSendSMSInfo.m_groupSendMemberContacts.m_allMemberContacts == null || objectSendSMSInfo.m_groupSendMemberContacts.m_allMemberContacts.Count == 0)
            {
                return bResult;
            }
            List<mem_data> allMemberContacts = objectSendSMSInfo.m_groupSendMemberContacts.m_allMemberContacts;
            for (int i = 0; i < allMemberContacts.Count; i++)
            {
                if (bDebug_QuerySMSBalance)
                {
                    break;
                }
                mem_data memData = allMemberContacts[i];
                // Members without a mobile number are skipped and get no log row.
                if (memData == null || string.IsNullOrEmpty(memData.v_mobile))
                {
                    continue;
                }
                // Each member's text starts again from the original template, so values filled for
                // one member never carry into the next.
                string msgContent = ReplaceSMSContentParameter(objectSendSMSInfo, memData);
                // [时间] is filled after the other placeholders. The log copy gets the readable time
                // to the minute, and the sent copy gets the same text passed through ToHexString.
                string logContent = msgContent.Replace("[时间]", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
                msgContent = msgContent.Replace("[时间]", ToHexString(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm")));
                // Each SendSMSAndSaveLog call logs a row for this member only.
                SendSMSInfoObject memberSendSMSInfo = new SendSMSInfoObject();
                memberSendSMSInfo.m_strAccount = objectSendSMSInfo.m_strAccount;
                memberSendSMSInfo.m_strPassword = objectSendSMSInfo.m_strPassword;
                // The log row stores logContent rather than this field. Copying the template
                // fields keeps the title and create time the same for every member of this send.
                memberSendSMSInfo.m_strMsgContent = objectSendSMSInfo.m_strMsgContent;
                memberSendSMSInfo.m_strMsgTitle = objectSendSMSInfo.m_strMsgTitle;
                memberSendSMSInfo.m_timeCreateDateTime = objectSendSMSInfo.m_timeCreateDateTime;
                memberSendSMSInfo.m_groupSendMemberContacts = new SendSMSContactsObject();
                memberSendSMSInfo.m_groupSendMemberContacts.m_allMemberContacts = new List<mem_data> { memData };
                // bBatchGroupSend false stops SendSMSAndSaveLog from calling the callback per
                // member, and the loop keeps only the last response.
                smsHttpAPIRespondResult = SendSMSAndSaveLog(false, memberSendSMSInfo, memData.v_mobile, msgContent, logContent);
            }
            // A single report follows the loop, with bSuccess true, bBatchGroupSend false and the
            // last response, whatever the individual members' results were.
            if (delegateSendSMSInfoResult != null)
            {
                delegateSendSMSInfoResult(true, false, smsHttpAPIRespondResult);
            }
            return bResult;
        }

        /// <summary>
        /// Fills the template for one member by walking the parameter table and replacing each code
        /// the content contains. Codes with no case below, and cases whose lookup finds nothing,
        /// leave the placeholder text unchanged.
        /// </summary>
        static private string ReplaceSMSContentParameter(SendSMSInfoObject objectSendSMSInfo, mem_data memData)
        {
            string msgContent = null;
            mem_recharge_time_record m_record = null;
            msgContent = objectSendSMSInfo.m_strMsgContent;
            // The record is present only for the time-recharge, package and deduction notices.
            if (objectSendSMSInfo.m_groupSendMemberContacts != null && objectSendSMSInfo.m_groupSendMemberContacts.record != null)
            {
                m_record = objectSendSMSInfo.m_groupSendMemberContacts.record;
            }
            // ddNo is overwritten with this send's bill number, which is null when the notice set
            // none, so the lookups below use this send's bill rather than one stored by an earlier
            // call.
            if (objectSendSMSInfo.m_groupSendMemberContacts != null)
            {
                ddNo = objectSendSMSInfo.m_groupSendMemberContacts.SMSBillsNo;
            }
            // Codes are handled in table order, not template order, and string.Replace replaces
            // every occurrence of a code at once.
            var listParameter = GarviTro.BLL.MemberManagement.SmsGroupSendManager.Instance.getAllSmsCsModelList();
            foreach (var item in listParameter)
            {
                if (msgContent.Contains(item.v_code))
                {
                    switch (item.v_code)
                    {
                        case "[姓名]":
                            msgContent =  msgContent.Replace("[姓名]", memData.v_name);
                            break;
                        case "[称谓]":
                            // 0 gives 先生 and 1 gives 女士; any other value leaves [称谓] in the text.
                            if (memData.i_sex == 0)
                            {
                                msgContent =  msgContent.Replace("[称谓]", "先生");
                            }
                            else if (memData.i_sex == 1)
                            {
                                msgContent =  msgContent.Replace("[称谓]", "女士");
                            }
                            break;
                        case "[电话]":
                            // Card numbers longer than six characters are masked to their last
                            // four: "12345678" becomes "****5678", while "123456" stays as it is.
                            // The masked value is written back to memData.v_card_no before it
                            // fills [电话].
                            if (string.IsNullOrEmpty(memData.v_card_no) == false)
                            {
                                if (memData.v_card_no.Length > 6)
                                {
                                    string v_card_no = memData.v_card_no.Substring(memData.v_card_no.Length - 4);
                                    memData.v_card_no = "****" + v_card_no;
                                }
                            }
                            msgContent = msgContent.Replace("[电话]", memData.v_card_no);
                            break;
                        case "[充值时间]":
                            // Uses the f_benci_money of the member's last recharge record. With no
                            // record the placeholder stays, unlike the next two cases, which fall
                            // back to "0.00".
                            mem_recharge_record rechargeModel = (mem_recharge_record)((MemberProfileManager)MemberProfileManager.Instance).getLastChongZhiModelForMember(memData.v_no);
                            if (rechargeModel != null)
                            {
                                msgContent = msgContent.Replace("[充值时间]", rechargeModel.f_benci_money.Value.ToString("0.00"));
                            }
                            break;
                        case "[赠送时间]":
                            // The f_donate_money of the same last recharge record, or "0.00" when
                            // the member has none.
                            mem_recharge_record zsModel = (mem_recharge_record)((MemberProfileManager)MemberProfileManager.Instance).getLastChongZhiModelForMember(memData.v_no);
                            if (zsModel != null)
                            {
                                msgContent = msgContent.Replace("[赠送时间]", zsModel.f_donate_money.Value.ToString("0.00"));
                            }
                            else
                            {
                                msgContent = msgContent.Replace("[赠送时间]", "0.00");
                            }
                            break;
                        case "[扣时金额]":
                            // The f_pay_money of the last recharge record, or "0.00" when there is
                            // none.
                            mem_recharge_record kxModel = (mem_recharge_record)((MemberProfileManager)MemberProfileManager.Instance).getLastChongZhiModelForMember(memData.v_no);
                            if (kxModel != null)
                            {
                                msgContent = msgContent.Replace("[扣时金额]", kxModel.f_pay_money.Value.ToString("0.00"));
                            }
                            else
                            {
                                msgContent = msgContent.Replace("[扣时金额]", "0.00");
                            }
                            break;
                        case "[商城金额]":
                            // Looks the member up again with getZLModelByCardInlayNo, using v_no,
                            // and inserts f_sc_money, or "0.00" when no record comes back.
                            mem_data mallModel = (mem_data)((MemberProfileManager)MemberProfileManager.Instance).getZLModelByCardInlayNo(memData.v_no);
                            if (mallModel != null)
                            {
                                msgContent = msgContent.Replace("[商城金额]", mallModel.f_sc_money.Value.ToString("0.00"));
                            }
                            else
                            {
                                msgContent = msgContent.Replace("[商城金额]", "0.00");
                            }
                            break;
                        case "[休闲金额]":
                            // The same lookup as [商城金额], but inserting f_zs_money.
                            mem_data xxModel = (mem_data)((MemberProfileManager)MemberProfileManager.Instance).getZLModelByCardInlayNo(memData.v_no);
                            if (xxModel != null)
                            {
                                msgContent = msgContent.Replace("[休闲金额]", xxModel.f_zs_money.Value.ToString("0.00"));
                            }
                            else
                            {
                                msgContent = msgContent.Replace("[休闲金额]", "0.00");
                            }
                            break;
                        case "[余额]":
                            // Taken from the member record passed in, not re-read from the
                            // database; f_total_money must have a value. It is shown with two
                            // decimals, so 8.5 becomes "8.50".
                            msgContent = msgContent.Replace("[余额]", memData.f_total_money.Value.ToString("0.00"));
                            break;
                        case "[剩余时间]":
                            // Builds "name:minutes分钟" for each item, skipping items with zero or
                            // negative time: A with 30 and B with 0 give "A:30分钟". With no items
                            // at all the placeholder stays; if items exist but all are skipped, it
                            // is replaced with an empty string.
                            List<mem_items_time_data> ItemTimesModelList = ((MemberProfileManager)MemberProfileManager.Instance).GetMemModelListItemsTimeData(memData.v_no);
                            string strYuJi = "";
                            if (ItemTimesModelList != null && ItemTimesModelList.Count > 0)
                            {
                                foreach (var m in ItemTimesModelList)
                                {
                                    if (m.i_total_time <= 0)
                                    {
                                        continue;
                                    }
                                    strYuJi += m.v_good_name + ":" + m.i_total_time + "分钟;";
                                }
                                strYuJi = strYuJi.TrimEnd(new char[] { ';' });
                                msgContent = msgContent.Replace("[剩余时间]", strYuJi);
                            }
                            break;
                        case "[余额补录]":
                            // The four 补录 cases and [积分赠送] each fetch the consumption record for
                            // (ddNo, member number) and insert a different amount:
                            // f_xiaofei_money, f_sc_money, f_zs_money, f_total_money and f_jifen
                            // respectively.
                            mem_consumption xfModel = (mem_consumption)((MemberProfileManager)MemberProfileManager.Instance).GetConsumptionModel(ddNo, memData.v_no);
                            if (xfModel != null)
                            {
                                msgContent = msgContent.Replace("[余额补录]", xfModel.f_xiaofei_money.Value.ToString("0.00"));
                            }
                            break;
                        case "[充值补录]":
                            mem_consumption czModel = (mem_consumption)((MemberProfileManager)MemberProfileManager.Instance).GetConsumptionModel(ddNo, memData.v_no);
                            if (czModel != null)
                            {
                                msgContent = msgContent.Replace("[充值补录]", czModel.f_sc_money.Value.ToString("0.00"));
                            }
                            break;
                        case "[赠送补录]":
                            mem_consumption zsblModel = (mem_consumption)((MemberProfileManager)MemberProfileManager.Instance).GetConsumptionModel(ddNo, memData.v_no);
                            if (zsblModel != null)
                            {
                                msgContent = msgContent.Replace("[赠送补录]", zsblModel.f_zs_money.Value.ToString("0.00"));
                            }
                            break;
                        case "[积分补录]":
                            mem_consumption blModel = (mem_consumption)((MemberProfileManager)MemberProfileManager.Instance).GetConsumptionModel(ddNo, memData.v_no);
                            if (blModel != null)
                            {
                                msgContent = msgContent.Replace("[积分补录]", blModel.f_total_money.Value.ToString("0.00"));
                            }
                            break;
                        case "[积分赠送]":
                            mem_consumption jfModel = (mem_consumption)((MemberProfileManager)MemberProfileManager.Instance).GetConsumptionModel(ddNo, memData.v_no);
                            if (jfModel != null)
                            {
                                msgContent = msgContent.Replace("[积分赠送]", jfModel.f_jifen.Value.ToString("0.00"));
                            }
                            break;
                        case "[总积分]":
                            // f_total_jifen comes from the member record passed in and is shown
                            // with two decimals.
                            msgContent = msgContent.Replace("[总积分]", memData.f_total_jifen.Value.ToString("0.00"));
                            break;
                        case "[累计积分]":
                            // Sums from midnight today up to the current moment.
                            decimal tomoneytjjf = ((MemberProfileManager)MemberProfileManager.Instance).getSumDateTimeHyxfModelForMember(memData.v_no, System.DateTime.Today, System.DateTime.Now);
                            msgContent = msgContent.Replace("[累计积分]", tomoneytjjf.ToString("0.00"));
                            break;
                        case "[累计金额]":
                            // Month window: on the 17th, AddDays(1 - 17) goes back 16 days to the
                            // 1st. Adding one month and subtracting one day then gives the last
                            // day of the current month. Both ends keep the current time of day.
                            DateTime dtT = System.DateTime.Now;
                            DateTime mnF = dtT.AddDays(1 - dtT.Day);
                            DateTime mnE = mnF.AddMonths(1).AddDays(-1);
                            decimal tomonetyjje = ((MemberProfileManager)MemberProfileManager.Instance).getSumDateTimeHyxfModelForMember(memData.v_no, mnF, mnE);
                            msgContent = msgContent.Replace("[累计金额]", tomonetyjje.ToString("0.00"));
                            break;
                        case "[有效期]":
                            // Without a recharge record there are no details to list, so [有效期]
                            // stays in the text.
                            if (m_record == null)
                            {
                                break;
                            }
                            var tmlist = ((MemberProfileManager)MemberProfileManager.Instance).GetModelListRechargeTimeCorrelatePkDetail(m_record.pk);
                            string strTmValidityDate = "";
                            if (tmlist != null && tmlist.Count > 0)
                            {
                                foreach (var m in tmlist)
                                {
                                    // Entries are joined with full-width commas: goods A with 60
                                    // and B with 30 give "A:60分钟，B:30分钟".
                                    strTmValidityDate += m.v_good_name + ":" + m.i_good_time + "分钟，";
                                }
                                strTmValidityDate = strTmValidityDate.TrimEnd(new char[] { '，' });
                                msgContent = msgContent.Replace("[有效期]", strTmValidityDate);
                            }

                            break;
                        case "[时间余额]":
                            // i_total_time is inserted as a plain integer with no unit.
                            msgContent = msgContent.Replace("[时间余额]", memData.i_total_time.Value + "");
                            break;
                        case "[累计时间]":
                            List<mem_recharge_time_record> m_recordlist = new List<mem_recharge_time_record>();
                            // A bill number takes precedence and brings in every time-recharge
                            // record for that bill. Without one, the single record of this send is
                            // used; with neither, the placeholder stays.
                            if (!string.IsNullOrEmpty(ddNo))
                            {
                                m_recordlist = ((MemberProfileManager)MemberProfileManager.Instance).GetTimeRechargeModelListByDdno(ddNo);
                            }
                            else if (m_record != null)
                            {
                                m_recordlist.Add(m_record);

                            }
                            if (m_recordlist != null && m_recordlist.Count > 0)
                            {
                                string strDetailTime = "";
                                foreach (var tm in m_recordlist)
                                {
                                    var tmdetaillist = ((MemberProfileManager)MemberProfileManager.Instance).GetModelListRechargeTimeCorrelatePkDetail(tm.pk);
                                    if (tmdetaillist != null && tmdetaillist.Count > 0)
                                    {
                                        // Details are grouped by goods key, and each group's
                                        // minutes are summed. A leading minus sign is removed, so
                                        // a sum of -30 shows as "补录30分钟". The name comes from the
                                        // group's first row and the running total from its last
                                        // row's i_now_total_time.
                                        foreach (var m in tmdetaillist.GroupBy(p => p.i_good_pk))
                                        {

                                            int yjtime = m.Sum(M => M.i_good_time.Value);
                                            string tmBackTime = yjtime.ToString().TrimStart(new char[] { '-' });
                                            strDetailTime += m.ToList().FirstOrDefault().v_good_name + ":补录" + tmBackTime + "分钟,累计" + m.ToList().LastOrDefault().i_now_total_time + "分钟，";
                                        }
                                        // The trailing full-width comma is removed after each
                                        // record's groups are added.
                                        strDetailTime = strDetailTime.TrimEnd(new char[] { '，' });
                                    }
                                }
                                msgContent = msgContent.Replace("[累计时间]", strDetailTime);
                            }
                            break;

                        case "[短信内容]":
                            // Fetches the stored verification entry for the member number and
                            // ddNo, and inserts its v_veri_code.
                            mem_coms_sms_info pmodel = (mem_coms_sms_info)((GarviTro.BLL.MemberManagement.MemSmsVerificationManager)GarviTro.BLL.MemberManagement.MemSmsVerificationManager.Instance).GetMemComsSMSInfo(memData.v_no, ddNo);
                            if (pmodel != null)
                            {
                                msgContent = msgContent.Replace("[短信内容]", pmodel.v_veri_code);
                            }
                            break;

                        case "[已购套餐]":
                            if (m_record != null)
                            {

                                // Packages bought in this record are matched to time details by
                                // i_package_pk, and packages with no matching details are skipped.
                                // A package P with goods A 60 and B 30 gives "P:A:60分钟,B:30分钟；".
                                var pcrplist = ((MemberProfileManager)MemberProfileManager.Instance).GetModelListRechargePackageCorrelatePkDetail(m_record.pk);
                                var tmdetaillist = ((MemberProfileManager)MemberProfileManager.Instance).GetModelListRechargeTimeCorrelatePkDetail(m_record.pk);
                                if (tmdetaillist == null)
                                {
                                    tmdetaillist = new List<mem_recharge_time_detail_record>();
                                }
                                string strDetailTime = "";
                                if (pcrplist != null && pcrplist.Count > 0)
                                {
                                    foreach (var p in pcrplist)
                                    {

                                        var ac = tmdetaillist.Where(a => a.i_package_pk == p.i_package_pk).ToList();
                                        if (ac == null || ac.Count() == 0)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            strDetailTime += p.v_package_name + ":";
                                            foreach (var m in ac)
                                            {
                                                strDetailTime += m.v_good_name + ":" + m.i_good_time + "分钟" + ",";
                                            }
                                            strDetailTime = strDetailTime.TrimEnd(new char[] { ',' }) + "；";
                                        }
                                    }
                                    strDetailTime = strDetailTime.TrimEnd(new char[] { ',' });
                                }
                                // If no package produced any text, [已购套餐] stays in the message.
                                if (!string.IsNullOrEmpty(strDetailTime))
                                {
                                    msgContent = msgContent.Replace("[已购套餐]", strDetailTime);
                                }
                            }
                            break;
                        case "[包房余额]":
                            // These amounts are set only by the special notice; other notices
                            // leave m_memInfo null, so the placeholder is left unchanged.
                            if (objectSendSMSInfo.m_groupSendMemberContacts != null && objectSendSMSInfo.m_groupSendMemberContacts.m_memInfo != null)
                            {
                                msgContent = msgContent.Replace("[包房余额]", objectSendSMSInfo.m_groupSendMemberContacts.m_memInfo.bdMoney.ToString("0.00"));
                            }
                            break;
                        case "[上次包房余额]":
                            if (objectSendSMSInfo.m_groupSendMemberContacts != null && objectSendSMSInfo.m_groupSendMemberContacts.m_memInfo != null)
                            {
                                msgContent = msgContent.Replace("[上次包房余额]", objectSendSMSInfo.m_groupSendMemberContacts.m_memInfo.beforeBdMoney.ToString("0.00"));
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            return msgContent;
        }

        /// <summary>
        /// Encodes the text as UTF-8 and writes each byte as "0x" plus lowercase hex without
        /// zero-padding. "1-" gives the bytes 0x31 and 0x2D and the result "0x310x2d"; a byte below
        /// 16, such as 0x0A, appears as "0xa".
        /// </summary>
        private static string ToHexString(string text)
        {
            byte[] bytesToHash = Encoding.UTF8.GetBytes(text);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; (i < bytesToHash.Length); i++)
            {
                sb.Append("0x" + Convert.ToString(bytesToHash[i], 16));
            }
            return sb.ToString();
        }

        static private SMSHttpAPI.SmsHttpAPIRespondResult SendSMSAndSaveLog(bool bBatchGroupSend, SendSMSInfoObject objectSendSMSInfo, string strMobile, string msgContent, string logContent)
        {
            bool bSendSuccess = false;
            SMSHttpAPI.SmsHttpAPIRespondResult smsHttpAPIRespondResult;
            // The send time is stamped just before the HTTP call; it becomes t_sms_send_time of
            // every log row written for this request.
            objectSendSMSInfo.m_timeSendDateTime = System.DateTime.Now;
            smsHttpAPIRespondResult = SMSHttpAPI.zenrarenToJxtSendSMS(objectSendSMSInfo.m_strAccount, objectSendSMSInfo.m_strPassword, strMobile, msgContent);
            // Only batch sends report from here; per-member sends report once, from their own
            // loop.
            switch (smsHttpAPIRespondResult.errcode)
            {
                case SMSHttpAPI.Send_Sms_Code.Send_Sms_Code_OK:
                    {
                        bSendSuccess = true;
                        if (bBatchGroupSend == true && delegateSendSMSInfoResult != null)
                        {
                            delegateSendSMSInfoResult(true, bBatchGroupSend, smsHttpAPIRespondResult);
                        }
                        break;
                    }
                case SMSHttpAPI.Send_Sms_Code.Send_Sms_Code_Insufficient_Balance:
                case SMSHttpAPI.Send_Sms_Code.Send_Sms_Code_Unopened_Interface_Authorization:
                case SMSHttpAPI.Send_Sms_Code.Send_Sms_Code_Account_Password_Is_Wrong:
                case SMSHttpAPI.Send_Sms_Code.Send_Sms_Code_IP_Is_Limited:
                case SMSHttpAPI.Send_Sms_Code.Send_Sms_Code_Parameters_Error:
                case SMSHttpAPI.Send_Sms_Code.Send_Sms_Code_Other_Error:
                    {
                        if (bBatchGroupSend == true && delegateSendSMSInfoResult != null)
                        {
                            delegateSendSMSInfoResult(false, bBatchGroupSend, smsHttpAPIRespondResult);
                        }
                        break;
                    }
                // Codes outside the listed set give no callback and are logged as failed, since
                // bSendSuccess stays false.
                default:
                    break;
            }

            // Logging happens whatever the response code was. In per-member mode, logContent holds
            // the text with the readable time.
            SaveSendSMSInfoToDB(objectSendSMSInfo, bSendSuccess, logContent);

            return smsHttpAPIRespondResult;
        }

        static private bool SaveSendSMSInfoToDB(SendSMSInfoObject objectSendSMSInfo, bool bSendSuccess, string logContent)
        {
            bool x = false;
            // Member rows take precedence. When the member list has entries, one row is written
            // per member with logContent. Only when it is empty are plain numbers logged, one row
            // each with the unfilled template text.
            if (objectSendSMSInfo.m_groupSendMemberContacts != null)
            {
                //群发会员
                if (objectSendSMSInfo.m_groupSendMemberContacts.m_allMemberContacts != null && objectSendSMSInfo.m_groupSendMemberContacts.m_allMemberContacts.Count > 0)
                {
                    foreach (mem_data mem in objectSendSMSInfo.m_groupSendMemberContacts.m_allMemberContacts)
                    {
                        mem_sms_log smslog = new mem_sms_log();

                        smslog.v_hy_name = mem.v_name;
                        smslog.v_hy_no = mem.v_no;
                        smslog.v_hy_phone = mem.v_mobile;
                        // The operator is read from the current user at logging time, on the
                        // worker thread.
                        smslog.v_operator_name = ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
                        smslog.v_sms_msg_content = logContent;

                        smslog.v_sms_msg_title = objectSendSMSInfo.m_strMsgTitle;

                        smslog.i_operator_pk = ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                        if (bSendSuccess == true)
                        {
                            smslog.i_sms_send_status = 1;
                        }
                        else
                        {
                            smslog.i_sms_send_status = 0;
                        }

                        smslog.t_create_time = objectSendSMSInfo.m_timeCreateDateTime;

                        smslog.t_sms_send_time = objectSendSMSInfo.m_timeSendDateTime;

                        // x keeps only the result of the last insert; if there is nothing to log,
                        // it stays false.
                        x = GarviTro.BLL.MemberManagement.SmsGroupSendManager.Instance.smsRzjlAdd(smslog);
                    }
                }
                else if (objectSendSMSInfo.m_groupSendMemberContacts.m_listStrMobile != null && objectSendSMSInfo.m_groupSendMemberContacts.m_listStrMobile.Count > 0)
                {
                    //群发非会员
                    foreach (string str in objectSendSMSInfo.m_groupSendMemberContacts.m_listStrMobile)
                    {
                        mem_sms_log smslog2 = new mem_sms_log();

                        // Rows for plain numbers carry an empty member name and number.
                        smslog2.v_hy_name = "";
                        smslog2.v_hy_no = "";
                        smslog2.v_hy_phone = str;
                        smslog2.v_operator_name = ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
                        smslog2.v_sms_msg_content = objectSendSMSInfo.m_strMsgContent;

                        smslog2.v_sms_msg_title = objectSendSMSInfo.m_strMsgTitle;

                        smslog2.i_operator_pk = ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;

                        if (bSendSuccess == true)
                        {
                            smslog2.i_sms_send_status = 1;
                        }
                        else
                        {
                            smslog2.i_sms_send_status = 0;
                        }

                        smslog2.t_create_time = objectSendSMSInfo.m_timeCreateDateTime;

                        smslog2.t_sms_send_time = objectSendSMSInfo.m_timeSendDateTime;

                        x = GarviTro.BLL.MemberManagement.SmsGroupSendManager.Instance.smsRzjlAdd(smslog2);
                    }
                }
            }
            return x;
        }

        public static bool StartQuerySMSBalanceThread(SendSMSInfoObject objectSendSMSInfo)
        {
            bool bResult;
            LogHelper.WriteDebugLog(typeof(SMSFunctionManager), "StartQuerySMSBalanceThread begin");
            bResult = false;
            // While a query is alive, a new request is dropped but still returns true.
            // QuerySMSBalance has already replaced the callback, so the running query reports its
            // own result to the new callback.
            if (threadQuerySMSBalance != null && threadQuerySMSBalance.IsAlive)
            {
                //线程正在运行
                bResult = true;
            }
            else
            {
                LogHelper.WriteDebugLog(typeof(SMSFunctionManager), "StartQuerySMSBalanceThread, create thread");
                //创建线程
                threadQuerySMSBalance = new Thread(new ParameterizedThreadStart(GetSMSBalance));
                // The request object carries only the account and password; the worker reads
                // nothing else from it.
                threadQuerySMSBalance.Start(objectSendSMSInfo);
                bResult = true;
                LogHelper.WriteDebugLog(typeof(SMSFunctionManager), "StartQuerySMSBalanceThread, thread started");
            }
            return bResult;
        }

        static private void GetSMSBalance(object e)
        {
            SendSMSInfoObject objectSendSMSInfo = null;
            // A null argument or any other type ends the query with no callback.
            if (e == null)
            {
                //参数错误。
                return;
            }
            if (e.GetType() != typeof(SendSMSInfoObject))
            {
                //参数错误。
                return;
            }
            objectSendSMSInfo = (SendSMSInfoObject)e;
            // The initial OK is overwritten at once by the code from the response.
            SMSHttpAPI.Send_Sms_Code statusbar = SMSHttpAPI.Send_Sms_Code.Send_Sms_Code_OK;
            SMSHttpAPI.SmsHttpAPIRespondResult smsHttpAPIRespondResult = SMSHttpAPI.zenrarenToJxtBalanceInquiry(objectSendSMSInfo.m_strAccount, objectSendSMSInfo.m_strPassword);
            statusbar = smsHttpAPIRespondResult.errcode;
            // Codes outside the listed ones end the worker without any callback.
            switch (statusbar)
            {
                case SMSHttpAPI.Send_Sms_Code.Send_Sms_Code_OK:
                    {
                        if (delegateQuerySMSBalanceResult != null)
                        {
                            delegateQuerySMSBalanceResult(true, smsHttpAPIRespondResult);
                        }
                        break;
                    }
                case SMSHttpAPI.Send_Sms_Code.Send_Sms_Code_Unopened_Interface_Authorization:
                case SMSHttpAPI.Send_Sms_Code.Send_Sms_Code_Insufficient_Balance:
                case SMSHttpAPI.Send_Sms_Code.Send_Sms_Code_IP_Is_Limited:
                case SMSHttpAPI.Send_Sms_Code.Send_Sms_Code_Account_Password_Is_Wrong:
                case SMSHttpAPI.Send_Sms_Code.Send_Sms_Code_Parameters_Error:
                case SMSHttpAPI.Send_Sms_Code.Send_Sms_Code_Other_Error:
                    {
                        if (delegateQuerySMSBalanceResult != null)
                        {
                            delegateQuerySMSBalanceResult(false, smsHttpAPIRespondResult);
                        }
                        break;
                    }
            }
            return;
        }

        public static bool StartQuerySMSUserInfoThread( SendSMSInfoObject objectSendSMSInfo)
        {
            bool bResult;
            LogHelper.WriteDebugLog(typeof(SMSFunctionManager), "StartQuerySMSUserInfoThread begin");
            bResult = false;
            // Same rule as the balance query: a live query makes this call return true without
            // starting a thread.
            if (threadQuerySMSUserInfo != null && threadQuerySMSUserInfo.IsAlive)
            {
                //线程正在运行
                bResult = true;
            }
            else
            {
                LogHelper.WriteDebugLog(typeof(SMSFunctionManager), "StartQuerySMSUserInfoThread, create thread");
                //创建线程
                threadQuerySMSUserInfo = new Thread(new ParameterizedThreadStart(GetSMSUserInfo));
                threadQuerySMSUserInfo.Start(objectSendSMSInfo);
                bResult = true;
                LogHelper.WriteDebugLog(typeof(SMSFunctionManager), "StartQuerySMSUserInfoThread, thread started");
            }
            return bResult;
        }

        static private void GetSMSUserInfo(object e)
        {

            SendSMSInfoObject objectSendSMSInfo = null;
            if (e == null)
            {
                //参数错误。
                return;
            }
            // Only an object of exactly this type is accepted; anything else ends the worker
            // silently.
            if (e.GetType() != typeof(SendSMSInfoObject))
            {
                //参数错误。
                return;
            }
            objectSendSMSInfo = (SendSMSInfoObject)e;
            SMSHttpAPI.Send_Sms_Code statusbar = SMSHttpAPI.Send_Sms_Code.Send_Sms_Code_OK;
            SMSHttpAPI.SmsHttpAPIRespondResult smsHttpAPIRespondResult = SMSHttpAPI.zenrarenToJxtGetUserInfo(objectSendSMSInfo.m_strAccount, objectSendSMSInfo.m_strPassword);
            statusbar = smsHttpAPIRespondResult.errcode;
            // Each listed error code reports false together with the full response, so callers can
            // read the code themselves. Any other code gives no callback.
            switch (statusbar)
            {
                case SMSHttpAPI.Send_Sms_Code.Send_Sms_Code_OK:
                    if (delegateQuerySMSUserInfoResult != null)
                    {
                        delegateQuerySMSUserInfoResult(true, smsHttpAPIRespondResult);
                    }
                    break;
                case SMSHttpAPI.Send_Sms_Code.Send_Sms_Code_Unopened_Interface_Authorization:
                    if (delegateQuerySMSUserInfoResult != null)
                    {
                        delegateQuerySMSUserInfoResult(false, smsHttpAPIRespondResult);
                    }
                    break;
                case SMSHttpAPI.Send_Sms_Code.Send_Sms_Code_Insufficient_Balance:
                    if (delegateQuerySMSUserInfoResult != null)
                    {
                        delegateQuerySMSUserInfoResult(false, smsHttpAPIRespondResult);
                    }
                    break;
                case SMSHttpAPI.Send_Sms_Code.Send_Sms_Code_IP_Is_Limited:
                    if (delegateQuerySMSUserInfoResult != null)
                    {
                        delegateQuerySMSUserInfoResult(false, smsHttpAPIRespondResult);
                    }
                    break;
                case SMSHttpAPI.Send_Sms_Code.Send_Sms_Code_Account_Password_Is_Wrong:
                    if (delegateQuerySMSUserInfoResult != null)
                    {
                        delegateQuerySMSUserInfoResult(false, smsHttpAPIRespondResult);
                    }
                    break;
                case SMSHttpAPI.Send_Sms_Code.Send_Sms_Code_Parameters_Error:
                    if (delegateQuerySMSUserInfoResult != null)
                    {
                        delegateQuerySMSUserInfoResult(false, smsHttpAPIRespondResult);
                    }
                    break;
                case SMSHttpAPI.Send_Sms_Code.Send_Sms_Code_Other_Error:
                    if (delegateQuerySMSUserInfoResult != null)
                    {
                        delegateQuerySMSUserInfoResult(false, smsHttpAPIRespondResult);
                    }
                    break;
                default:
                    break;
            }
            return;
        }

        /// <summary>
        /// 退款验证码-SMS短信通知
        /// </summary>
        /// <param name="allMemberContacts"></param>
        /// <param name="checkDdNo"></param>
        /// <returns></returns>
        public static bool SendSMSNofityForVerificationCodeTuiKuan(List<mem_data> allMemberContacts, string checkDdNo)
        {
            bool bResult = false;
            // As in the sign-in verification notice, ddNo is replaced before any check.
            ddNo = checkDdNo;
            // Unlike the other notices, this one reads no enable switch and does not check the
            // member list here.
            MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();
            string memberJxtSmsAccount = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_account);
            string memberJxtSmsPassword = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_jxt_sms_password);
            if (memberJxtSmsAccount == null || memberJxtSmsPassword == null)
            {
                return bResult;
            }
            // The refund verification template is a separate setting from the sign-in verification
            // template.
            string msgContent = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_verification_code_content_tuiKuan);
            if (msgContent == null || msgContent.Length == 0)
            {
                return bResult;
            }

            SendSMSContactsObject groupSendMemberContacts = new SendSMSContactsObject();
            groupSendMemberContacts.m_allMemberContacts = allMemberContacts;
            groupSendMemberContacts.SMSBillsNo = ddNo;
            // The title is the same one used by the sign-in verification notice, so log rows from
            // the two cannot be told apart by title.
            SendSMSInfo(memberJxtSmsAccount, memberJxtSmsPassword, groupSendMemberContacts, msgContent, "验证码通知", null);

            return bResult;
        }
    }
}
