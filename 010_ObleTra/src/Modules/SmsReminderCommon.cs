// Keys MemberDataManager.SmsAndMemberParams.cs stores the member SMS settings under in mem_basic_parameter: the
// names the member parameter settings of this program read them by.
namespace ObleTra.Modules
{
    public static class SmsReminderCommon
    {
        public const string SmsAccount = "v_member_jxt_sms_account";
        public const string SmsPassword = "v_member_jxt_sms_password";
        public const string SmsSign = "v_member_jxt_sms_message_signatures";
    }
}
