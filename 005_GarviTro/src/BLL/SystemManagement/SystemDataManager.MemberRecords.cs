/*
 * Maintains member data: a static constructor creates the shared instance, two private routines
 * repair stored member totals, and two public overloads purge selected record categories. The
 * repair routines read members with status 0 through MemberProfileManager and write back only the
 * members whose values change. Both swallow every exception. Each purge overload opens one context
 * and one transaction, removes the tables chosen by its flags, then saves and commits. It returns
 * true on commit, or false after rolling back on any exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Data.OleDb;
using System.Runtime.CompilerServices;
using System.Data;
using MySql.Data.MySqlClient;
using GarviTro.BLL.MemberManagement;

namespace GarviTro.BLL.SystemManagement
{
    public partial class SystemDataManager
    {
        /// <summary>
        /// Runs once, before the type is first used, so instance is assigned before any static
        /// access reads it.
        /// </summary>
        static SystemDataManager()
        {
            instance = new SystemDataManager();
        }
        public SystemDataManager()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void clearMemCoupon()
        {
            try
            {
                // Loads only members with status 0, so members in other states keep their coupon
                // totals.
                List<mem_data> list = MemberProfileManager.Instance.getZLListByStatus(0);
                foreach (mem_data info in list)
                {
                    // Members already at zero skip the update call, so only changed rows are
                    // written.
                    if (info.i_total_coupon_amount != 0)
                    {
                        info.i_total_coupon_amount = 0;
                        MemberProfileManager.Instance.UpdateMemCouponTimes(info);
                    }
                }
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void checkMemTimes()
        {
            // Exceptions are swallowed with no rollback. Members updated before a failure stay
            // updated, and the rest are skipped.
            try
            {
                StringBuilder sb = new StringBuilder();
                List<mem_data> memList = MemberProfileManager.Instance.getZLListByStatus(0);
                // Loads every item time row once and filters in memory per member, instead of
                // querying once per member.
                List<mem_items_time_data> timeList = MemberProfileManager.Instance.GetModelListItemsTimeData();
                foreach (var data in memList)
                {
                    List<mem_items_time_data> list = timeList.Where(x => x.v_no == data.v_no).ToList();
                    int intTmp = 0;
                    if (list != null && list.Count > 0)
                    {
                        // Example: a member with item rows of 30 and 45 gets 75. A member with no
                        // rows gets 0. A null i_total_time on any matching row throws here, and
                        // the outer catch then ends the whole pass.
                        intTmp = list.Sum(d => d.i_total_time.Value);
                    }
                    // Members whose stored total is null are never updated, even when item rows
                    // exist for them.
                    if (data.i_total_time.HasValue)
                    {
                        // Writes only on a mismatch, so a second run with unchanged data performs
                        // no updates.
                        if (data.i_total_time.Value != intTmp)
                        {
                            int intsource = data.i_total_time.Value;
                            data.i_total_time = intTmp;
                            MemberProfileManager.Instance.UpdateMemTimes(data);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 清除会员资料
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteMemRecord(DateTime start, DateTime end, bool czjlFlag, bool xfjlFlag, bool caozuojlFlag, bool jfjlFlag, bool qdjlFlag, bool ccjlFlag)
        {
            // Stays false unless every step through the commit succeeds.
            bool result = false;
            using (zenraren_vip_proEntitiesConn dbcontext = new zenraren_vip_proEntitiesConn())
            {
                using (var tran = dbcontext.Database.BeginTransaction())
                {
                    try
                    {
                        // Both bounds are inclusive, so a record stamped exactly at start or end
                        // is removed. Recharge and time-recharge records are filtered by pay time,
                        // and the other tables by creation time.
                        if (czjlFlag)
                        {
                            // Matching rows are loaded into memory before they are marked for
                            // removal, so a wide range loads that many entities.
                            var czjlList = dbcontext.mem_recharge_record.Where(x => x.t_pay_time >= start && x.t_pay_time <= end).ToList();
                            dbcontext.mem_recharge_record.RemoveRange(czjlList);
                        }
                        if (xfjlFlag)
                        {
                            var xfjlList = dbcontext.mem_consumption.Where(x => x.t_create_time >= start && x.t_create_time <= end).ToList();
                            dbcontext.mem_consumption.RemoveRange(xfjlList);
                        }
                        if (caozuojlFlag)
                        {
                            var caozuojlList = dbcontext.mem_manage_operation.Where(x => x.t_create_time >= start && x.t_create_time <= end).ToList();
                            dbcontext.mem_manage_operation.RemoveRange(caozuojlList);
                        }
                        if (jfjlFlag)
                        {
                            var jfjlList = dbcontext.mem_integral.Where(x => x.t_create_time >= start && x.t_create_time <= end).ToList();
                            dbcontext.mem_integral.RemoveRange(jfjlList);
                        }
                        if (qdjlFlag)
                        {
                            var qdjlList = dbcontext.mem_signin_record.Where(x => x.t_create_time >= start && x.t_create_time <= end).ToList();
                            dbcontext.mem_signin_record.RemoveRange(qdjlList);
                        }
                        if (ccjlFlag)
                        {
                            var ccjlList = dbcontext.mem_recharge_time_record.Where(x => x.t_pay_time >= start && x.t_pay_time <= end).ToList();
                            dbcontext.mem_recharge_time_record.RemoveRange(ccjlList);
                        }
                        // Nothing is deleted in the database until this call, so all flagged
                        // categories are removed together or not at all. With no flags set, it
                        // still saves, commits and returns true.
                        dbcontext.SaveChanges();
                        tran.Commit();
                        result = true;
                    }
                    catch
                    {
                        // Any failure in a query, in the save or in the commit lands here. The
                        // caller only sees false, with no detail of the cause.
                        tran.Rollback();
                        result = false;
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// 清除会员资料
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteMemRecord(bool czjlFlag, bool xfjlFlag, bool caozuojlFlag, bool jfjlFlag, bool qdjlFlag, bool ccjlFlag)
        {

            // Unlike the ranged overload, this one takes no dates. Each flagged table is passed
            // whole to BulkDelete, so every row in it is targeted.
            bool result = false;
            using (zenraren_vip_proEntitiesConn dbcontext = new zenraren_vip_proEntitiesConn())
            {
                using (var tran = dbcontext.Database.BeginTransaction())
                {
                    try
                    {
                       
                        if (czjlFlag)
                        {
                            // The set itself is passed, not a filtered query, so no row in the
                            // table is excluded.
                            var czjlList = dbcontext.mem_recharge_record;
                            dbcontext.BulkDelete(czjlList);
                        }
                        if (xfjlFlag)
                        {
                            var xfjlList = dbcontext.mem_consumption;
                            dbcontext.BulkDelete(xfjlList);
                        }
                        if (caozuojlFlag)
                        {
                            var caozuojlList = dbcontext.mem_manage_operation;
                            dbcontext.BulkDelete(caozuojlList);
                        }
                        if (jfjlFlag)
                        {
                            var jfjlList = dbcontext.mem_integral;
                            dbcontext.BulkDelete(jfjlList);
                        }
                        if (qdjlFlag)
                        {
                            var qdjlList = dbcontext.mem_signin_record;
                            dbcontext.BulkDelete(qdjlList);
                        }
                        if (ccjlFlag)
                        {
                            var ccjlList = dbcontext.mem_recharge_time_record;
                            dbcontext.BulkDelete(ccjlList);
                        }
                        // Runs even if no flag was set. In that case, the method commits an empty
                        // transaction and returns true.
                        dbcontext.SaveChanges();
                        tran.Commit();
                        result = true;
                    }
                    catch
                    {
                        // Rolls back the transaction opened on this context and reports failure as
                        // false.
                        tran.Rollback();
                        result = false;
                    }
                }
            }
            return result;
        }
    }
}
