/*
 * Reads and changes three tables through the entity context: consumption records (count and daily
 * sum per card, delete by member number or order number), member-type alteration records, and
 * member-type discount coupons. Every method creates its own context in a using block, runs one
 * query or one batch of changes, and disposes it before returning, so no state or tracking carries
 * over between calls. Delete and save methods report success as "SaveChanges affected at least one
 * row". Update methods take a detached entity supplied by the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GarviTro.BLL.MemberManagement
{
    /// <summary>
    /// 会员档案管理
    /// </summary>
    public partial class MemberProfileManager
    {
        /// <summary>
        /// 获取老虎机使用次数
        /// </summary>
        /// <param name="vCardNo">卡号</param>
        /// <param name="startDate">开始时间</param>
        /// <param name="endDate">结束时间</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int getSlotCardCountsOfDate(string vCardNo, DateTime startDate, DateTime endDate)
        {
            // A null or empty card number returns 0 without opening a database connection.
            if (string.IsNullOrEmpty(vCardNo))
            {
                return 0;
            }

            int count = 0;
            using (var zenraren_vip_proEntitiesConn = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // The window is half-open: start is included and end is excluded. For example, a
                // start at midnight of one day and an end at midnight of the next covers exactly
                // one day without counting the boundary row twice. Rows whose t_create_time is
                // null fail both comparisons and are not counted.
                count = zenraren_vip_proEntitiesConn.mem_consumption.Count(c => c.t_create_time >= startDate && c.t_create_time < endDate && c.v_card_no == vCardNo);
            }
            return count;
        }

        /// <summary>
        /// 管理人员根据会员卡号删除会员节点流水记录
        /// 根据会员卡号删除已经产生的消费记录，用作修改手机号
        /// </summary>
        /// <param name="membenNo">会员卡号</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool hyXfDeleteByMembenNo(string membenNo)
        {
            bool isReturn = false;
            using (var zenraren_vip_proEntitiesConn = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // Only rows with i_delete equal to 0 are loaded and removed. Rows already flagged
                // as deleted are left in place.
                var model = zenraren_vip_proEntitiesConn.mem_consumption.Where(c => c.v_hy_no == membenNo && c.i_delete == 0).ToList();
                // ToList never yields null, so in practice only the empty case applies. No
                // matching rows counts as success, so callers treat "nothing to delete" as done.
                if (model == null || model.Count == 0)
                {
                    return true;
                }
                zenraren_vip_proEntitiesConn.mem_consumption.RemoveRange(model);
                // All queued deletes are sent in one SaveChanges call. The result is true when at
                // least one row was affected.
                isReturn = zenraren_vip_proEntitiesConn.SaveChanges() > 0;
            }
            return isReturn;
        }

       
        /// <summary>
        /// 获取老虎机流水当日总额
        /// </summary>
        /// <param name="vCardNo">老虎机卡号</param>
        /// <param name="currentDate">当日日期</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public decimal getSlotCardMoneyOfCurrentDay(string vCardNo, DateTime currentDate)
        {
            if (string.IsNullOrEmpty(vCardNo))
            {
                return 0;
            }
            decimal totalMoeny = 0;
            // The date is formatted and parsed back to get midnight and 23:59:59 of the same
            // calendar day, discarding the caller's time of day.
            DateTime start = Convert.ToDateTime(currentDate.ToString("yyyy-MM-dd 00:00:00"));
            DateTime end = Convert.ToDateTime(currentDate.ToString("yyyy-MM-dd 23:59:59"));
            using (var zenraren_vip_proEntitiesConn = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // Both bounds are strict, so records stamped exactly 00:00:00, or at 23:59:59 or
                // later, fall outside the sum. Null amounts are filtered in the query, and the
                // remaining rows are summed in memory. For example, amounts 10.5 and 4.5 give
                // 15.0, and no rows give 0.
                totalMoeny = zenraren_vip_proEntitiesConn.mem_consumption.Where(c => c.t_create_time.Value > start && c.t_create_time.Value < end && c.v_card_no == vCardNo && c.f_total_money != null).ToList().Sum(c => c.f_total_money.Value);
            }
            return totalMoeny;
        }

        /// <summary>
        /// 管理人员根据单号删除会员节点流水记录
        /// </summary>
        /// <param name="ddNo">单号</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool hyXfDeleteByDDNo(string ddNo)
        {
            // A missing order number returns false here, whereas the member-number delete returns
            // true when nothing matches.
            if (string.IsNullOrEmpty(ddNo))
            {
                return false;
            }
            bool isReturn = false;
            using (var zenraren_vip_proEntitiesConn = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // There is no i_delete filter, so every row with this order number is removed. If
                // none match, SaveChanges affects 0 rows and the method returns false.
                var model = zenraren_vip_proEntitiesConn.mem_consumption.Where(c => c.v_dd_no == ddNo).ToList();
                zenraren_vip_proEntitiesConn.mem_consumption.RemoveRange(model);
                isReturn = zenraren_vip_proEntitiesConn.SaveChanges() > 0;
            }
            return isReturn;
        }

        /// <summary>
        /// 添加会员类型转换记录
        /// </summary>
        /// <param name="model">会员类型转换</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool hyLxbgAdd(GarviTro.mem_type_alteration model)
        {
            bool isReturn = false;
            using (var zenraren_vip_proEntitiesConn = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // The entity is marked Added and inserted by SaveChanges. Unlike the update
                // method, there is no null guard before adding.
                zenraren_vip_proEntitiesConn.mem_type_alteration.Add(model);
                isReturn = zenraren_vip_proEntitiesConn.SaveChanges() > 0;
            }
            return isReturn;
        }

        /// <summary>
        /// 更新会员类型转换
        /// </summary>
        /// <param name="model">会员类型转换</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool hyLxbgUpdate(GarviTro.mem_type_alteration model)
        {
            if (model == null)
            {
                return false;
            }
            bool isReturn = false;
            using (var zenraren_vip_proEntitiesConn = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // Attaching and then forcing Modified makes EF write every mapped column from the
                // model. The caller must therefore pass a complete entity whose pk names an
                // existing row, or unchanged columns are overwritten with whatever the object
                // holds. If the update touches no row, EF raises a concurrency exception rather
                // than returning false.
                zenraren_vip_proEntitiesConn.mem_type_alteration.Attach(model);
                zenraren_vip_proEntitiesConn.Entry(model).State = System.Data.Entity.EntityState.Modified;
                isReturn = zenraren_vip_proEntitiesConn.SaveChanges() > 0;
            }
            return isReturn;
        }

        /// <summary>
        /// 删除会员类型转换
        /// </summary>
        /// <param name="pk">会员类型转换pk</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool hyLxbgDelete(int pk)
        {
            bool isReturn = false;
            GarviTro.mem_type_alteration model = null;
            using (var zenraren_vip_proEntitiesConn = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // The row is loaded in the same context so that Remove acts on a tracked entity.
                // An unknown pk returns false without saving.
                model = zenraren_vip_proEntitiesConn.mem_type_alteration.FirstOrDefault(o => o.pk == pk);
                if (model == null)
                {
                    return false;
                }
                zenraren_vip_proEntitiesConn.mem_type_alteration.Remove(model);
                isReturn = zenraren_vip_proEntitiesConn.SaveChanges() > 0;
            }
            return isReturn;
        }

        /// <summary>
        /// 删除会员类型转换
        /// </summary>
        /// <param name="no">会员类型转换号</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool hyLxbgDeleteByNo(string no)
        {
            bool isReturn = false;
            using (var zenraren_vip_proEntitiesConn = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // Same rule as the consumption delete by member number: only rows with i_delete
                // equal to 0 are removed, and an empty match returns true.
                var model = zenraren_vip_proEntitiesConn.mem_type_alteration.Where(o => o.v_hy_no == no && o.i_delete == 0).ToList();
                if (model == null || model.Count == 0)
                {
                    isReturn = true;
                    return isReturn;
                }
                zenraren_vip_proEntitiesConn.mem_type_alteration.RemoveRange(model);
                isReturn = zenraren_vip_proEntitiesConn.SaveChanges() > 0;
            }
            return isReturn;
        }

        /// <summary>
        /// 添加会员类型折扣优惠券
        /// </summary>
        /// <param name="model">会员类型折扣优惠券实体模型</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddMemTypeDiscountCoupon(GarviTro.mem_type_discount_coupon model)
        {
            bool isReturn = false;
            using (var zenraren_vip_proEntitiesConn = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // The coupon is inserted as a new row. Success means SaveChanges reported at least
                // one affected row.
                zenraren_vip_proEntitiesConn.mem_type_discount_coupon.Add(model);
                isReturn = zenraren_vip_proEntitiesConn.SaveChanges() > 0;
            }
            return isReturn;
        }

        /// <summary>
        /// 更新会员类型折扣优惠券
        /// </summary>
        /// <param name="model">会员类型折扣优惠券实体模型</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateMemTypeDiscountCoupon(GarviTro.mem_type_discount_coupon model)
        {
            if (model == null)
            {
                return false;
            }
            bool isReturn = false;
            using (var zenraren_vip_proEntitiesConn = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // Same attach-and-mark-Modified pattern as the type-alteration update, so a
                // partially filled model overwrites stored columns.
                zenraren_vip_proEntitiesConn.mem_type_discount_coupon.Attach(model);
                zenraren_vip_proEntitiesConn.Entry(model).State = System.Data.Entity.EntityState.Modified;
                isReturn = zenraren_vip_proEntitiesConn.SaveChanges() > 0;
            }
            return isReturn;
        }

        /// <summary>
        /// 删除会员类型折扣优惠券
        /// </summary>
        /// <param name="pk">会员类型折扣优惠券pk</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DelMemTypeDiscountCoupon(int pk)
        {
            bool isReturn = false;
            GarviTro.mem_type_discount_coupon model = null;
            using (var zenraren_vip_proEntitiesConn = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // A missing coupon returns false. Otherwise the tracked entity is removed and
                // saved.
                model = zenraren_vip_proEntitiesConn.mem_type_discount_coupon.FirstOrDefault(o => o.pk == pk);
                if (model == null)
                {
                    return false;
                }
                zenraren_vip_proEntitiesConn.mem_type_discount_coupon.Remove(model);
                isReturn = zenraren_vip_proEntitiesConn.SaveChanges() > 0;
            }
            return isReturn;
        }

        /// <summary>
        /// 根据会员类型pk删除会员折扣优惠券数据
        /// </summary>
        /// <param name="typepk">会员类型pk</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteMemTypeDiscountCouponData(int typepk)
        {
            bool isReturn = false;
            List<GarviTro.mem_type_discount_coupon> models = null;
            using (var zenraren_vip_proEntitiesConn = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // All coupons for the member type are removed regardless of any flag. When the
                // type has none, the empty RemoveRange leads to zero affected rows and a false
                // result.
                models = zenraren_vip_proEntitiesConn.mem_type_discount_coupon.Where(o => o.i_mem_type_pk == typepk).ToList();
                zenraren_vip_proEntitiesConn.mem_type_discount_coupon.RemoveRange(models);
                isReturn = zenraren_vip_proEntitiesConn.SaveChanges() > 0;
            }
            return isReturn;
        }

        /// <summary>
        /// 获取会员类型折扣优惠券
        /// </summary>
        /// <param name="pk">会员类型折扣优惠券pk</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GarviTro.mem_type_discount_coupon GetMemTypeDiscountCouponModel(int pk)
        {
            GarviTro.mem_type_discount_coupon model = null;
            using (var zenraren_vip_proEntitiesConn = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // FirstOrDefault yields null for an unknown pk, which is returned as is. A found
                // entity is returned after the context is disposed, so later changes to it are not
                // tracked or saved.
                model = zenraren_vip_proEntitiesConn.mem_type_discount_coupon.FirstOrDefault(o => o.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }   

    }
}
