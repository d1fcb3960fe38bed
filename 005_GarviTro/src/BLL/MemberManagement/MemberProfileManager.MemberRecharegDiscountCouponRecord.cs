/*
 * Handles two tables through the Entity Framework context. It bulk-deletes mem_discount_coupon
 * rows by card number, and it adds, updates, deletes and looks up
 * mem_rechage_discount_coupon_record rows. Those record rows are listed by the recharge record
 * they belong to, through i_rechage_record_pk. As in the time-data methods of this class, every
 * method opens and disposes its own context, so returned entities are detached. Writes succeed
 * only when SaveChanges writes at least one entry.
 */
using System.Collections.Generic;
using System.Linq;

namespace GarviTro.BLL.MemberManagement
{
    public partial class MemberProfileManager
    {
        /// <summary>
        ///     删除数据表消费后扣减的优惠券
        /// </summary>
        /// <param name="cardNo"></param>
        /// <returns></returns>
        public bool hyCouponDeleteByMembenNo(string cardNo)
        {
            var result = false;

            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // Coupons are matched on v_mem_card_no, so cardNo must be a card number, whereas
                // hyTimeDataDeleteByMembenNo matches on the member number.
                var list = db.mem_discount_coupon.Where(a => a.v_mem_card_no == cardNo).ToList();
                // A card with no coupons has nothing to delete, which is reported as true without
                // saving.
                if (list == null || list.Count == 0) return true;
                db.mem_discount_coupon.RemoveRange(list);
                result = db.SaveChanges() > 0;
            }

            return result;
        }

        /// <summary>
        ///     添加会员储值后，使用优惠券所花费的记录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddMemRechageDiscountCouponRecord(mem_rechage_discount_coupon_record model)
        {
            var result = false;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                db.mem_rechage_discount_coupon_record.Add(model);
                // Inserts the caller's entity; true only if SaveChanges reports at least one
                // written entry.
                result = db.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        ///     更新会员储值后，使用优惠券所花费的记录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateMemRechageDiscountCouponRecord(mem_rechage_discount_coupon_record model)
        {
            if (model == null) return false;
            var result = false;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                db.mem_rechage_discount_coupon_record.Attach(model);
                // Marking the attached entity Modified updates every mapped column for its key, so
                // fields the caller left unset overwrite the stored values.
                db.Entry(model).State = System.Data.Entity.EntityState.Modified;
                result = db.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        ///     删除会员储值后，使用优惠券所花费的记录
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DelMemRechageDiscountCouponRecord(int pk)
        {
            var result = false;
            mem_rechage_discount_coupon_record model = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // Loads the record by key so Remove has a tracked entity; an unknown pk returns
                // false before any save.
                model = db.mem_rechage_discount_coupon_record.FirstOrDefault(a => a.pk == pk);
                if (model == null) return false;

                db.mem_rechage_discount_coupon_record.Remove(model);
                result = db.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        ///     获取一条会员储值后，使用优惠券所花费的记录
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public mem_rechage_discount_coupon_record GetMemRechageDiscountCouponRecordModel(int pk)
        {
            mem_rechage_discount_coupon_record model = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // Returns the record with this key, or null if none exists.
                model = db.mem_rechage_discount_coupon_record.FirstOrDefault(a => a.pk == pk);
                if (model == null) return null;
            }
            return model;
        }

        /// <summary>
        ///     获取储值记录的优惠券消费记录列表
        /// </summary>
        /// <param name="memRechagePk"></param>
        /// <returns></returns>
        public List<mem_rechage_discount_coupon_record> GetMemRechageDiscountCouponRecordList(int memRechagePk)
        {
            List<mem_rechage_discount_coupon_record> list = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // Gathers every coupon record linked to the given recharge record's key; the
                // result is an empty list when that recharge used no coupons.
                list = db.mem_rechage_discount_coupon_record.Where(a => a.i_rechage_record_pk == memRechagePk).ToList();
                if (list == null) return null;
            }
            return list;
        }
    }
}
