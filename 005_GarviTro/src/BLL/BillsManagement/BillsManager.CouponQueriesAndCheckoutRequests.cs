/*
 * Data-access methods for coupon verification records, order and log time spans, and checkout
 * requests. Each method opens its own zenraren_vip_proEntitiesConn context in a using block, runs
 * one query or one change, and disposes the context before returning. So no context or tracked
 * entity is shared between calls, and they can be made in any order. The lookups return null when
 * nothing matches or when input is unusable, and the write methods return true when SaveChanges
 * reports at least one affected row. The static constructor assigns the shared instance field
 * once.
 */
namespace GarviTro.BLL.BillsManagement
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.Runtime.CompilerServices;

    public partial class BillsManager
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bill_coupon_verification_record GetCouponVerificationModel(string tradeNo)
        {
            // Returns the first record whose v_trade_no equals tradeNo and whose i_status is 0, or
            // null when there is none.
            bill_coupon_verification_record record = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                record = conn.bill_coupon_verification_record.FirstOrDefault<bill_coupon_verification_record>(p => (p.v_trade_no == tradeNo) && (p.i_status == 0));
                if (record == null)
                {
                    return null;
                }
            }
            return record;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<bill_coupon_verification_record> GetOrderCouponVerificationList(DateTime startTime, DateTime endTime, int searchTimeType)
        {
            List<bill_coupon_verification_record> list = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // A searchTimeType of 0 filters on t_order_time, and any other value, such as 1 or
                // -1, filters on t_create_time. Both ends of the range are inclusive.
                if (searchTimeType == 0)
                {
                    list = conn.bill_coupon_verification_record.Where<bill_coupon_verification_record>(p => (p.t_order_time >= startTime) && (p.t_order_time <= endTime)).ToList<bill_coupon_verification_record>();
                }
                else
                {
                    list = conn.bill_coupon_verification_record.Where<bill_coupon_verification_record>(p => (p.t_create_time >= startTime) && (p.t_create_time <= endTime)).ToList<bill_coupon_verification_record>();
                }
                if (list == null)
                {
                    return null;
                }
            }
            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<bill_coupon_verification_record> GetCouponVerificationByDdNoList(string ddno, int i_status)
        {
            List<bill_coupon_verification_record> list = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // A negative i_status drops the status filter, so -1 returns every record with
                    // v_no equal to ddno, while 0 returns only the rows with status 0. Any
                    // exception from the query is caught and turned into null, whereas a query
                    // with no matches gives an empty list.
                    if (i_status < 0)
                    {
                        list = (from p in conn.bill_coupon_verification_record
                            where p.v_no == ddno
                            select p).ToList<bill_coupon_verification_record>();
                    }
                    else
                    {
                        list = (from p in conn.bill_coupon_verification_record
                            where (p.v_no == ddno) && (p.i_status == i_status)
                            select p).ToList<bill_coupon_verification_record>();
                    }
                    if (list == null)
                    {
                        return null;
                    }
                    return list;
                }
                catch
                {
                    return null;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<bill_coupon_verification_record> GetCouponVerificationByDdCouponTypeList(string ddno, int i_coupon_type)
        {
            List<bill_coupon_verification_record> list = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // Works like the status filter above: a negative i_coupon_type returns all
                    // records for ddno, and any other value keeps only that coupon type. A failed
                    // query yields null.
                    if (i_coupon_type < 0)
                    {
                        list = (from p in conn.bill_coupon_verification_record
                            where p.v_no == ddno
                            select p).ToList<bill_coupon_verification_record>();
                    }
                    else
                    {
                        list = (from p in conn.bill_coupon_verification_record
                            where (p.v_no == ddno) && (p.i_coupon_type == i_coupon_type)
                            select p).ToList<bill_coupon_verification_record>();
                    }
                    if (list == null)
                    {
                        return null;
                    }
                    return list;
                }
                catch
                {
                    return null;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<bill_coupon_verification_record> GetBillCoupon_verificationListByBillsList(List<string> strBills)
        {
            List<bill_coupon_verification_record> list = null;
            // A null or empty list returns null without opening a context. Otherwise
            // strBills.Contains becomes a set-membership test on v_no in the generated SQL, and
            // only rows with i_status 0 are kept.
            if ((strBills != null) && (strBills.Count != 0))
            {
                using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
                {
                    list = (from p in conn.bill_coupon_verification_record
                        where strBills.Contains(p.v_no) && (p.i_status == 0)
                        select p).ToList<bill_coupon_verification_record>();
                }
                return list;
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetTableUserDays()
        {
            int day = 0;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Takes the earliest and latest t_pay_time in bill_order_data, and casting
                // TotalDays to int truncates, so a gap of 36.9 days counts as 36. If the table is
                // empty, day stays 0.
                bill_order_data firstData = conn.bill_order_data.OrderBy<bill_order_data, DateTime>(p => p.t_pay_time).FirstOrDefault<bill_order_data>();
                bill_order_data lastData = conn.bill_order_data.OrderByDescending<bill_order_data, DateTime>(p => p.t_pay_time).FirstOrDefault<bill_order_data>();
                if ((firstData != null) && (lastData != null))
                {
                    day = (int) (lastData.t_pay_time - firstData.t_pay_time).TotalDays;
                }
                sys_log sysFirstData = conn.sys_log.Where<sys_log>(p => p.t_opera_date != null).OrderBy<sys_log, DateTime?>(p => p.t_opera_date).FirstOrDefault<sys_log>();
                sys_log sysLastData = conn.sys_log.Where<sys_log>(p => p.t_opera_date != null).OrderByDescending<sys_log, DateTime?>(p => p.t_opera_date).FirstOrDefault<sys_log>();
                int sysDay = 0;
                if ((sysFirstData != null) && (sysLastData != null))
                {
                    // Rows without t_opera_date are skipped above, so .Value is safe on both end
                    // rows. The larger of the two spans wins, e.g. orders 36 days and logs
                    // 40 days gives 40.
                    sysDay = (int) (sysLastData.t_opera_date.Value - sysFirstData.t_opera_date.Value).TotalDays;
                }
                // When both tables are empty, or every log row lacks t_opera_date, both spans stay
                // 0 and the result is 0.
                if (day <= sysDay)
                {
                    day = sysDay;
                }
            }
            return day;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddBillRequest(bill_checkout_request model)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Add marks the entity as new, and SaveChanges returns the number of rows written,
                // so a single insert yields true. Database errors are not caught here and reach
                // the caller.
                conn.bill_checkout_request.Add(model);
                result = conn.SaveChanges() > 0;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateBillRequest(bill_checkout_request model)
        {
            // A null model returns false before any context is opened.
            if (model == null)
            {
                return false;
            }
            bool result = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Attach followed by the Modified state writes every mapped column of the row
                // matched by the model's key. Properties left unset on the model therefore
                // overwrite the stored values.
                conn.bill_checkout_request.Attach(model);
                conn.Entry<bill_checkout_request>(model).State = EntityState.Modified;
                result = conn.SaveChanges() > 0;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteBillRequest(string id)
        {
            bool result = false;
            bill_checkout_request model = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // The row is looked up by v_request_id inside the same context, because Remove
                // needs an entity that this context tracks. A missing id returns false.
                model = conn.bill_checkout_request.FirstOrDefault<bill_checkout_request>(p => p.v_request_id == id);
                if (model == null)
                {
                    return false;
                }
                conn.bill_checkout_request.Remove(model);
                result = conn.SaveChanges() > 0;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<bill_checkout_request> GetBillRequestList()
        {
            List<bill_checkout_request> modelList = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Loads the whole bill_checkout_request table with no filter or ordering.
                modelList = conn.bill_checkout_request.ToList<bill_checkout_request>();
                if (modelList == null)
                {
                    return null;
                }
            }
            return modelList;
        }

        /// <summary>
        /// The constructor is public, so instances other than the one the static constructor
        /// creates can also be made.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BillsManager()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static BillsManager()
        {
            // The runtime runs the static constructor once, before the first use of BillsManager,
            // and here it stores a new instance in the instance field.
            instance = new BillsManager();
        }
    }
}
