/*
 * Builds a goods consumption report from bill order items and adds, updates, deletes and lists
 * coupon verification records. Each method opens its own zenraren_vip_proEntitiesConn context and
 * disposes it before returning, so the methods share no state and can be called in any order.
 * Entities returned by the list methods are no longer tracked once their context is disposed. The
 * update method therefore takes such a detached record and attaches it to a new context to save
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using QuaviNex.Common;
using System.Data;
using System.Linq.Expressions;
using System.Data.Entity.Infrastructure;
using System.Runtime.CompilerServices;

namespace GarviTro.BLL.BillsManagement
{
    public partial class BillsManager
    {
        #region 后台调用

        #region 报表相关

        /// <summary>
        /// 获取商品消费情况
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<GoodsConsumerRankModel> GetServerConsumerRankingsModelList(DateTime start, DateTime end)
        {
            List<GoodsConsumerRankModel> resultModel = new List<GoodsConsumerRankModel>();
            GoodsConsumerRankModel addModel = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Both time bounds are strict, so an item created exactly at start or end is left
                // out. Only items with goods type 0 and a status other than 1 are counted. Price
                // is part of the group key, so one goods item sold at 10 and at 12 comes back as
                // two rows, each with its own amount and money totals.
                var query = from item in db.bill_order_item
                            where item.t_create_time > start && item.t_create_time < end
                                  && item.i_goods_type == 0 && item.i_status != 1
                            group item by new { item.i_goods_pk, item.v_goods_no, item.v_goods_name, item.i_type_pk, item.v_type_name, item.f_price } into a
                            select new
                            {
                                a.Key.i_goods_pk,
                                a.Key.v_goods_no,
                                a.Key.v_goods_name,
                                a.Key.i_type_pk,
                                a.Key.v_type_name,
                                a.Key.f_price,
                                GoodsConsumerAmount = a.Sum(m => m.f_amount.Value), // 统计消费数量
                                GoodsConsumerMoney = a.Sum(m => m.f_total_money.Value) // 统计消费金额
                            };

                // ToList runs the grouped query in the database while the context is still open;
                // the mapping below then works on rows in memory.
                foreach (var model in query.ToList())
                {
                    addModel = new GoodsConsumerRankModel();

                    // When the goods or type key is null, the matching model property keeps its
                    // default instead of being set.
                    if (model.i_goods_pk.HasValue)
                        addModel.GoodsPk = model.i_goods_pk.Value;
                    addModel.GoodsNo = model.v_goods_no;
                    addModel.GoodsName = model.v_goods_name;
                    if (model.i_type_pk.HasValue)
                        addModel.GoodsTypePk = model.i_type_pk.Value;
                    addModel.GoodsTypeName = model.v_type_name;
                    // A null price becomes 0 in the report row.
                    addModel.GoodsPrice = model.f_price.HasValue ? model.f_price.Value : 0;
                    addModel.GoodsConsumerAmount = model.GoodsConsumerAmount;
                    addModel.GoodsConsumerMoney = model.GoodsConsumerMoney;
                    resultModel.Add(addModel);
                }
            }
            return resultModel;
        }

        #endregion

        #region 兑换券核销
        /// <summary>
        /// 新增兑换券核销记录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddCouponVerification(bill_coupon_verification_record model)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                db.bill_coupon_verification_record.Add(model);
                // SaveChanges returns the number of entries written, so the result is true when
                // the insert reached the database.
                result = db.SaveChanges() > 0;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateCouponVerification(bill_coupon_verification_record model)
        {
            if (model == null)
                return false;
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    //附加到上下文对象以备修改
                    db.bill_coupon_verification_record.Attach(model);
                    // Marking the whole entity Modified makes the update write every mapped column
                    // from the passed model. The caller must therefore pass a complete record with
                    // its key set, not only the changed fields.
                    db.Entry(model).State = System.Data.Entity.EntityState.Modified;
                    result = db.SaveChanges() > 0;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            return result;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteCouponVerification(int pk)
        {
            bool result = false;
            bill_coupon_verification_record tempOrderModel = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // A pk that matches no record returns false and saves nothing.
                tempOrderModel = db.bill_coupon_verification_record.Where(d => d.pk == pk).FirstOrDefault();
                if (tempOrderModel == null)
                    return false;

                db.bill_coupon_verification_record.Remove(tempOrderModel);
                result = db.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 获取兑换券核销记录列表
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<bill_coupon_verification_record> GetCouponVerificationList(DateTime startTime, DateTime endTime)
        {
            List<bill_coupon_verification_record> resultList = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Unlike the report query, both bounds here are inclusive, so a record created
                // exactly at startTime or endTime is included.
                resultList = db.bill_coupon_verification_record.Where(d => d.t_create_time >= startTime && d.t_create_time <= endTime).ToList();
                if (resultList == null)
                    return null;
            }
            return resultList;
        }

        /// <summary>
        /// 获取兑换券核销记录列表
        /// </summary>
        /// <param name="noList">兑换券交易号</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<bill_coupon_verification_record> GetCouponVerificationList(List<string> noList)
        {
            List<bill_coupon_verification_record> resultList = new List<bill_coupon_verification_record>();
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
                foreach (var item in noList)
                {
                    // Each trade number runs its own query and keeps only the first matching
                    // record. Numbers with no record are skipped, so the result can be shorter
                    // than noList. A number repeated in noList adds the same record again, and
                    // results follow the order of noList.
                    bill_coupon_verification_record tempModel = db.bill_coupon_verification_record.Where(d => d.v_trade_no == item).FirstOrDefault();
                    if (tempModel != null)
                        resultList.Add(tempModel);
                }
            if (resultList == null)
                return null;
            return resultList;
        }
        #endregion

        #endregion
    }
}
