/*
 * Reads and writes three Entity Framework tables: mem_type_discount_coupon (tiers keyed by member
 * type and a money range), mem_type_discount_coupon_detail (rows grouped by
 * i_discount_coupon_rule_pk) and mem_discount_coupon (member records keyed by card number and
 * i_discount_coupon_pk). Every method opens its own zenraren_vip_proEntitiesConn in a using block
 * and disposes it before returning, so no context is shared between calls and returned entities
 * are no longer tracked. To save edits, callers pass the entity back to an Update method. Writes
 * report success as SaveChanges affecting at least one row, single lookups return null when
 * nothing matches, and list queries return an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using MySql.Data.MySqlClient;

namespace GarviTro.BLL.MemberManagement
{
   public partial class MemberProfileManager
    {

        /// <summary>
        /// 依据会员类型和金额获取会员优惠优惠详细信息
        /// </summary>
        public mem_type_discount_coupon GetMemTypeDiscountCouponModel(int typePk, decimal rechageMoney)
        {
            mem_type_discount_coupon model = null;
            using (var Context = new zenraren_vip_proEntitiesConn())
            {
                // Both range ends are inclusive. With tiers 0–100 and 100–500, a recharge of 100
                // matches both, and FirstOrDefault without an OrderBy returns whichever row the
                // database yields first. A recharge of 600 matches neither and gives null.
                model = Context.mem_type_discount_coupon.FirstOrDefault(e => e.i_mem_type_pk == typePk
                    && rechageMoney >= e.f_start_money && rechageMoney <= e.f_end_money
                    );

                // This branch and the final return give the same value; the context is disposed on
                // either path before the caller sees the entity.
                if (model == null)
                {
                    return null;
                }

            }

            return model;

        }

        /// <summary>
        /// 获取会员优惠优惠详细列表
        /// </summary>
        public List<mem_type_discount_coupon> GetMemTypeDiscountCouponList()
        {
            List<mem_type_discount_coupon> model = null;
            using (var Context = new zenraren_vip_proEntitiesConn())
            {
                // Loads the entire tier table into memory. When the table has no rows, callers get
                // an empty list, not null.
                model = Context.mem_type_discount_coupon.ToList();

                if (model == null)
                {
                    return null;
                }

            }

            return model;

        }

        /// <summary>
        /// 获取会员优惠优惠详细列表
        /// </summary>
        public List<mem_type_discount_coupon> GetMemTypeDiscountCouponList(int typePk)
        {
            List<mem_type_discount_coupon> model = null;
            using (var Context = new zenraren_vip_proEntitiesConn())
            {
                // Returns every tier of one member type in database order; no sorting by
                // f_start_money is applied.
                model = Context.mem_type_discount_coupon.Where(e => e.i_mem_type_pk == typePk).ToList();

                if (model == null)
                {
                    return null;
                }

            }

            return model;

        }


        /// <summary>
        /// 添加会员折扣优惠券配置详细
        /// </summary>
        public bool AddMemDiscountCouponDetail(mem_type_discount_coupon_detail model)
        {
            bool isTrue = false;
            using (var Context = new zenraren_vip_proEntitiesConn())
            {
                Context.mem_type_discount_coupon_detail.Add(model);
                // SaveChanges returns the number of rows written, so true means the insert
                // produced at least one row.
                isTrue = Context.SaveChanges() > 0;
                
            }
            return isTrue;
        }

        /// <summary>
        /// 更新会员折扣优惠券配置详细
        /// </summary>
        public bool UpdateMemDiscountCouponDetail(mem_type_discount_coupon_detail model)
        {
            // Null is rejected here with false before any context is created; the Add methods have
            // no such check.
            if (model == null)
            {
                return false;
            }
            bool isTrue = false;
            using (var Context = new zenraren_vip_proEntitiesConn())
            {
                // Attach plus Modified makes EF update every mapped column from the passed object,
                // matched by its key, without reading the row first. Properties left at default
                // values overwrite stored data, so pass a fully populated entity, such as one read
                // through GetMemDiscountCouponModelDetail and then edited.
                Context.mem_type_discount_coupon_detail.Attach(model);
                Context.Entry<mem_type_discount_coupon_detail>(model).State = System.Data.Entity.EntityState.Modified;
                isTrue = Context.SaveChanges() > 0;

            }
            return isTrue;

        }

        /// <summary>
        /// 删除会员折扣优惠券配置详细
        /// </summary>
        public bool DelMemDiscountCouponDetail(int pk)
        {
            bool isTrue = false;
            mem_type_discount_coupon_detail model = null;
            using (var Context = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded first because Remove needs an entity tracked by this context.
                // A pk with no row returns false without calling SaveChanges.
                model = Context.mem_type_discount_coupon_detail.FirstOrDefault(e => e.pk == pk);
                if (model == null)
                {
                    return false;
                }
                Context.mem_type_discount_coupon_detail.Remove(model);
                isTrue = Context.SaveChanges() > 0;

            }
            return isTrue;

        }

        /// <summary>
        /// 删除多条会员折扣优惠券配置详细
        /// </summary>
        public bool DeleteMemTypeDiscountCouponDetailData(int pk)
        {
            bool isTrue = false;
            List<mem_type_discount_coupon_detail> models = null;
            using (var Context = new zenraren_vip_proEntitiesConn())
            {
                // Removes every detail row of one rule in a single SaveChanges. When none match,
                // RemoveRange gets an empty list, zero rows are affected and the method returns
                // false, so false can also mean there was nothing to delete.
                models = Context.mem_type_discount_coupon_detail.Where(e => e.i_discount_coupon_rule_pk == pk).ToList();

                Context.mem_type_discount_coupon_detail.RemoveRange(models);
                isTrue = Context.SaveChanges() > 0;

            }
            return isTrue;

        }

        /// <summary>
        /// 获取会员折扣优惠券配置详细详细信息
        /// </summary>
        public mem_type_discount_coupon_detail GetMemDiscountCouponModelDetail(int pk)
        {
            mem_type_discount_coupon_detail model = null;
            using (var Context = new zenraren_vip_proEntitiesConn())
            {
                // Single lookup on the pk column; gives null when no row has that value.
                model = Context.mem_type_discount_coupon_detail.FirstOrDefault(e => e.pk==pk);

                if (model == null)
                {
                    return null;
                }

            }

            return model;

        }

        /// <summary>
        /// 获取会员折扣优惠券配置详细列表信息
        /// </summary>
        public List<mem_type_discount_coupon_detail> GetMemDiscountCouponDetailList()
        {
            List<mem_type_discount_coupon_detail> model = null;
            using (var Context = new zenraren_vip_proEntitiesConn())
            {
                // Loads the whole detail table, with no filter or paging.
                model = Context.mem_type_discount_coupon_detail.ToList();

                if (model == null)
                {
                    return null;
                }

            }

            return model;

        }

        /// <summary>
        /// 获取会员折扣优惠券配置详细详细列表
        /// </summary>
        public List<mem_type_discount_coupon_detail> GetMemDiscountCouponDetailList(int pk)
        {
            List<mem_type_discount_coupon_detail> model = null;
            using (var Context = new zenraren_vip_proEntitiesConn())
            {
                // Uses the same filter as DeleteMemTypeDiscountCouponDetailData, so it lists
                // exactly the rows that method would remove.
                model = Context.mem_type_discount_coupon_detail.Where(e => e.i_discount_coupon_rule_pk == pk).ToList();

                if (model == null)
                {
                    return null;
                }

            }

            return model;

        }

        /// <summary>
        /// 添加会员折扣优惠券
        /// </summary>
        public bool AddMemDiscountCoupon(mem_discount_coupon model)
        {
            bool isTrue = false;
            using (var Context = new zenraren_vip_proEntitiesConn())
            {
                Context.mem_discount_coupon.Add(model);
                // Same insert pattern as AddMemDiscountCouponDetail: true only when at least one
                // row was written.
                isTrue = Context.SaveChanges() > 0;

            }
            return isTrue;
        }

        /// <summary>
        /// 更新会员折扣优惠券
        /// </summary>
        public bool UpdateMemDiscountCoupon(mem_discount_coupon model)
        {
            if (model == null)
            {
                return false;
            }
            bool isTrue = false;
            using (var Context = new zenraren_vip_proEntitiesConn())
            {
                // Same full-row overwrite as UpdateMemDiscountCouponDetail: every mapped column of
                // the passed object is written for its key.
                Context.mem_discount_coupon.Attach(model);
                Context.Entry<mem_discount_coupon>(model).State = System.Data.Entity.EntityState.Modified;
                isTrue = Context.SaveChanges() > 0;

            }
            return isTrue;

        }

        /// <summary>
        /// 删除会员折扣优惠券配置
        /// </summary>
        public bool DelMemDiscountCoupon(int pk)
        {
            bool isTrue = false;
            mem_discount_coupon model = null;
            using (var Context = new zenraren_vip_proEntitiesConn())
            {
                // Loaded before Remove for the same reason as in DelMemDiscountCouponDetail; a
                // missing pk returns false.
                model = Context.mem_discount_coupon.FirstOrDefault(e => e.pk == pk);
                if (model == null)
                {
                    return false;
                }
                Context.mem_discount_coupon.Remove(model);
                isTrue = Context.SaveChanges() > 0;

            }
            return isTrue;

        }

        /// <summary>
        /// 获取会员折扣优惠券配置详细信息
        /// </summary>
        public mem_discount_coupon GetMemDiscountCouponModel(int pk)
        {
            mem_discount_coupon model = null;
            using (var Context = new zenraren_vip_proEntitiesConn())
            {
                // Primary key lookup on pk, unlike the overload below, which matches on
                // i_discount_coupon_pk and card number.
                model = Context.mem_discount_coupon.FirstOrDefault(e => e.pk==pk);

                if (model == null)
                {
                    return null;
                }

            }

            return model;

        }

        /// <summary>
        /// 获取会员折扣优惠券使用详细信息
        /// </summary>
        public mem_discount_coupon GetMemDiscountCouponModel(int cashierPk, string memNo)
        {
            mem_discount_coupon model = null;
            using (var Context = new zenraren_vip_proEntitiesConn())
            {
                // The cashierPk parameter is matched against i_discount_coupon_pk together with
                // the card number. If a card holds several records for the same coupon id, the
                // first row the database returns is used.
                model = Context.mem_discount_coupon.FirstOrDefault(e => e.i_discount_coupon_pk == cashierPk
                    &&e.v_mem_card_no==memNo
                    );

                if (model == null)
                {
                    return null;
                }

            }

            return model;
        }

        /// <summary>
        /// 获取会员折扣优惠券配置详细列表
        /// </summary>
        public List<mem_discount_coupon> GetMemDiscountCouponListByMemCardNo(string card_no)
        {
            List<mem_discount_coupon> model = null;
            using (var Context = new zenraren_vip_proEntitiesConn())
            {
                // Exact match on v_mem_card_no; a card with no records yields an empty list.
                model = Context.mem_discount_coupon.Where(e => e.v_mem_card_no == card_no).ToList();

                if (model == null)
                {
                    return null;
                }

            }

            return model;

        }

        /// <summary>
        /// 获取会员折扣优惠券详细列表
        /// </summary>
        public List<mem_discount_coupon> GetMemDiscountCouponList(int pk)
        {
            List<mem_discount_coupon> model = null;
            using (var Context = new zenraren_vip_proEntitiesConn())
            {
                // Lists the records of all members for one coupon id, in database order.
                model = Context.mem_discount_coupon.Where(e => e.i_discount_coupon_pk == pk).ToList();

                if (model == null)
                {
                    return null;
                }

            }

            return model;

        }

        /// <summary>
        /// 获取会员折扣优惠券详细列表
        /// </summary>
        public List<mem_discount_coupon> GetMemDiscountCouponList()
        {
            List<mem_discount_coupon> model = null;
            using (var Context = new zenraren_vip_proEntitiesConn())
            {
                // Loads every member coupon record into memory at once.
                model = Context.mem_discount_coupon.ToList();

                if (model == null)
                {
                    return null;
                }

            }

            return model;

        }

    }
}
