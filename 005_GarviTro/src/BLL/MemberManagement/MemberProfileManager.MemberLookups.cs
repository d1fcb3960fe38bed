/*
 * Looks up a single member record (mem_data) by member, card or inlay number, by mobile number, or
 * by fingerprint text, and also runs a series of SQL statements built from old and new member and
 * card numbers. Each lookup opens its own entity context, queries mem_data, and returns the first
 * match, or null when the input is empty or nothing matches. The update method escapes its four
 * inputs, executes its statements in a fixed order through one helper, and returns the result of
 * the last one.
 */
using System;
using System.Linq;
using GarviTro.Common;
using System.Data;

namespace GarviTro.BLL.MemberManagement
{
    public partial class MemberProfileManager
    {
        public mem_data getZLModelByCardInlayNo(string vNo)
        {
            // Null or empty input returns null before any database context is opened.
            if (string.IsNullOrEmpty(vNo))
            {
                return null;
            }
            mem_data model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                long cardNum = DataExtensions.ConvertStringTolong(vNo);
                // A parsed value of 0L takes the exact-text path: the input must equal the member
                // number, card number or inlay number of a row whose i_status is 0.
                if (cardNum == 0L)
                {
                    model = db.mem_data.FirstOrDefault(p => (p.v_no == vNo || p.v_card_no == vNo || p.v_inlay_no == vNo) && p.i_status == 0);
                }
                else
                {
                    // Substring matching narrows candidates in the database before the numeric
                    // comparison below picks the row whose member number equals the text or whose
                    // card or inlay number equals the parsed value.
                    IQueryable<mem_data> list = db.mem_data.Where(p => (p.v_no == vNo || p.v_card_no.Contains(vNo) == true || p.v_inlay_no.Contains(vNo) == true) && p.i_status == 0);
                    // AsEnumerable moves the remaining filtering into memory, where the conversion
                    // helpers can run; for input 123, a stored card number 91234 passes the
                    // Contains filter but is kept here only if its converted value equals 123, and
                    // the first qualifying row wins.
                    model = list.AsEnumerable().FirstOrDefault(p => p.v_no == vNo || DataExtensions.ConvertObjectToInt(p.v_card_no) == cardNum || (DataExtensions.ConvertObjectToInt(p.v_inlay_no) == cardNum && p.i_status == 0));
                }
            }
            return model;
        }

        public int modifyHyglzlValue(string newNo, string newCardNo, string oldNo, string oldCardNo)
        {
            // Null becomes an empty string, and each value is escaped for MySQL text before it is
            // formatted into the statements.
            newNo = MySql.Data.MySqlClient.MySqlHelper.EscapeString(newNo ?? string.Empty);
            newCardNo = MySql.Data.MySqlClient.MySqlHelper.EscapeString(newCardNo ?? string.Empty);
            oldNo = MySql.Data.MySqlClient.MySqlHelper.EscapeString(oldNo ?? string.Empty);
            oldCardNo = MySql.Data.MySqlClient.MySqlHelper.EscapeString(oldCardNo ?? string.Empty);
            MySqlHelper helper = new MySqlHelper();
            using (new zenraren_vip_proEntitiesConn())
            {
                // The statements execute one after another in this order through the same helper,
                // and only the final ExecuteSql result becomes the return value.
                string sql = string.Format("", newNo, newCardNo, oldNo);
                helper.ExecuteSql(sql);
                sql = string.Format("", newNo, newCardNo, oldNo);
                helper.ExecuteSql(sql);
                sql = string.Format("", newNo, oldNo);
                helper.ExecuteSql(sql);
                sql = string.Format("", newNo, oldNo);
                helper.ExecuteSql(sql);
                sql = string.Format("", newNo, oldNo, newCardNo);
                helper.ExecuteSql(sql);
                sql = string.Format("", newNo, oldNo, newCardNo);
                helper.ExecuteSql(sql);
                sql = string.Format("", newNo, oldNo, newCardNo);
                helper.ExecuteSql(sql);
                sql = string.Format("", newNo, oldNo, newCardNo);
                helper.ExecuteSql(sql);
                sql = string.Format("", newNo, oldNo, newCardNo);
                helper.ExecuteSql(sql);
                sql = string.Format("", newNo, oldNo, newCardNo);
                helper.ExecuteSql(sql);
                sql = string.Format("", newCardNo, oldCardNo);
                helper.ExecuteSql(sql);
                sql = string.Format("", newNo, oldNo);
                return helper.ExecuteSql(sql);
            }
        }

        public mem_data getZLModelByMobile(string mobile)
        {
            if (string.IsNullOrEmpty(mobile))
            {
                return null;
            }
            mem_data model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Matches on the mobile field alone, with no i_status filter, so the first
                // matching row is returned whatever its status.
                model = db.mem_data.FirstOrDefault(p => p.v_mobile == mobile);
            }
            return model;
        }

        public mem_data getZLModelByFinger(string finger)
        {
            if (string.IsNullOrEmpty(finger))
            {
                return null;
            }
            mem_data model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Only rows with i_card_type 2 are searched; the finger text may appear anywhere
                // in any of the three fingerprint columns, and the first such row is returned.
                model = db.mem_data.FirstOrDefault(p => p.i_card_type == 2 && (p.v_zhiwen1.Contains(finger) || p.v_zhiwen2.Contains(finger) || p.v_zhiwen3.Contains(finger)));
            }
            return model;
        }
    }
}
