/*
 * Holds the data for one SMS send in public fields: member records, mobile numbers, a recharge
 * record, before and after balances and a bill number. The constructor sets the bill number to an
 * empty string and the recharge record to null.
 */
using System;
using System.Collections.Generic;
using GarviTro;

namespace ElmeVia.Modules.SMSFunction
{
    public class SendSMSContactsObject
    {
        public List<mem_data> m_allMemberContacts;
        public List<String> m_listStrMobile;
        public mem_recharge_time_record record;
        public SendSMSContactsObjectForMemInfo m_memInfo;

        public string SMSBillsNo;

        public SendSMSContactsObject()
        {
            SMSBillsNo = "";
            this.record = null;
        }
    }

    public class SendSMSContactsObjectForMemInfo
    {
        public decimal beforeBdMoney;
        public decimal bdMoney;
    }
}
