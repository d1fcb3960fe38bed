/*
 * Plain data holder for one SMS send: account credentials, a contacts object, message text and two
 * timestamps, all public fields.
 */
using System;

namespace ElmeVia.Modules.SMSFunction
{
    public class SendSMSInfoObject
    {
        public string m_strAccount;
        public string m_strPassword;

        public SendSMSContactsObject m_groupSendMemberContacts;

        public string m_strMsgContent;
        public string m_strMsgTitle;

        /// <summary>
        /// Unassigned DateTime fields stay at DateTime.MinValue.
        /// </summary>
        public DateTime m_timeCreateDateTime;
        public DateTime m_timeSendDateTime;
    }
}
