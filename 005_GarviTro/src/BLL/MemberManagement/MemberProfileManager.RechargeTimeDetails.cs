/*
 * Reads and writes member time-recharge records, their detail rows and per-item time data through
 * the zenraren_vip_proEntitiesConn Entity Framework context. Most methods open their own context
 * in a using block, run one query or one SaveChanges, and return lists or entities that are
 * detached once that context is disposed. The two ForTran delete methods instead work on a context
 * the caller passes in, so they share its change tracker and any transaction open on it, and the
 * caller disposes it. Detail rows point to their recharge record through i_correlate_pk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using GarviTro.Common;
using System.Runtime.CompilerServices;


namespace GarviTro.BLL.MemberManagement
{
    public partial class MemberProfileManager
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public mem_recharge_time_record GetRechargeMemberNoModelList(string strMemberNo, int Type)
        {
            // A null or empty member number returns null without opening a database connection.
            if (strMemberNo == null || strMemberNo.Length == 0) { return null; }
            mem_recharge_time_record model = null;

            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Type 0 matches records whose i_type is 0 or 3, while Types 1 and 2 each match
                // only their own i_type. Any other Type value leaves model null. Sorting by pk
                // descending picks the record with the highest key, so with rows pk 5 (i_type 3)
                // and pk 8 (i_type 0), Type 0 returns pk 8.
                switch (Type)
                {
                    case 0:
                        model = db.mem_recharge_time_record.Where(e => e.v_hy_no == strMemberNo && (e.i_type == 0 || e.i_type == 3)).OrderByDescending(w => w.pk).FirstOrDefault();
                        break;
                    case 1:
                        model = db.mem_recharge_time_record.Where(e => e.v_hy_no == strMemberNo && e.i_type == 1).OrderByDescending(w => w.pk).FirstOrDefault();
                        break;
                    case 2:
                        model = db.mem_recharge_time_record.Where(e => e.v_hy_no == strMemberNo && e.i_type == 2).OrderByDescending(w => w.pk).FirstOrDefault();
                        break;
                }
            }
            return model;
        }

        /// <summary>
        /// 根据订单号获取充值记录
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_recharge_time_record> GetTimeRechargeModelListByDdno(string ddno)
        {
            List<mem_recharge_time_record> model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Returns every record with this order number, or an empty list when none match.
                model = db.mem_recharge_time_record.Where(e => e.v_dd_no == ddno).ToList();
            }
            return model;
        }

        //根据主键获取充值详情
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_recharge_time_detail_record> GetTimeRechargeModelByRecordPk(int recordPk)
        {
            List<mem_recharge_time_detail_record> model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {

                // recordPk is matched against i_rechage_record_pk, not against the time record's
                // own pk. Only the first matching time record is used, and the query sets no
                // ordering.
                var rechargeModel = db.mem_recharge_time_record.FirstOrDefault(e => e.i_rechage_record_pk == recordPk);
                // The result is null when no time record matches, and an empty list when the
                // record exists but has no detail rows.
                if (rechargeModel != null)
                {
                    // Detail rows are linked to the time record's own pk through i_correlate_pk.
                    model = db.mem_recharge_time_detail_record.Where(e => e.i_correlate_pk == rechargeModel.pk).ToList();
                }
            }
            return model;
        }

        /// <summary>
        /// 获取指定时间范围内的充值记录
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_recharge_time_record> GetTimeRechargeModelList(DateTime startTime, DateTime endTime)
        {
            List<mem_recharge_time_record> model = null;

            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Both ends of the range are inclusive, so a record paid exactly at endTime is
                // included.
                model = db.mem_recharge_time_record.Where(e => e.t_pay_time >= startTime && e.t_pay_time <= endTime).ToList();
            }
            return model;
        }

        /// <summary>
        /// 会员时长中某商品（classify 1）或服务项目（classify 0）的记录
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_items_time_data> GetChagerMemTimeGoodsPkData(int classify, int goodsPk)
        {
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // ToList loads all rows before the return leaves the using block and disposes the
                // context.
                return db.mem_items_time_data.Where(e => e.i_type == classify && e.i_good_pk == goodsPk).ToList();
            }
        }

        /// <summary>
        /// 删除会员时长中某商品（classify 1）或服务项目（classify 0）的记录
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool hyTimeDataDeleteByGoodsPk(int classify, int goodsPk)
        {
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The matching rows are loaded and marked for removal, then deleted together by
                // one SaveChanges call. When no rows match, SaveChanges reports zero and the
                // method returns false.
                db.mem_items_time_data.RemoveRange(db.mem_items_time_data.Where(e => e.i_type == classify && e.i_good_pk == goodsPk));
                return db.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// 班次内的次卡充值记录（交班统计用）
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_recharge_time_record> GetTimeRechargeModelListByShiftPk(int jbPk)
        {
            List<mem_recharge_time_record> model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Returns all time-recharge records whose i_jb_pk equals the shift key.
                model = db.mem_recharge_time_record.Where(e => e.i_jb_pk == jbPk).ToList();
            }
            return model;
        }

        /// <summary>
        /// 根据主键获取充值记录
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_recharge_time_record> GetTimeRechargeModelListByPk(List<Int32> pkList)
        {
            List<mem_recharge_time_record> model = null;
            // The keys are copied into an array so that the Contains call inside the query can be
            // translated into a set test in SQL. An empty key list gives an empty result.
            int[] ddpks = pkList.ToArray();
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                model = db.mem_recharge_time_record.Where(e => ddpks.Contains(e.pk)).ToList();
            }
            return model;
        }


        #region 时间充值明细

        /// <summary>
        /// 添加
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddRechargeTimeDetail(mem_recharge_time_detail_record model)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The passed entity becomes tracked by this short-lived context, and SaveChanges
                // fills in any key the database generates.
                db.mem_recharge_time_detail_record.Add(model);
                result = db.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 更新
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateRechargeTimeDetail(mem_recharge_time_detail_record model)
        {
            if (model == null)
            {
                return false;
            }
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Attaching the entity and marking it Modified writes every column from the passed
                // object without loading the row first. The entity's pk must therefore identify an
                // existing row. In Entity Framework, an update that affects zero rows raises a
                // concurrency exception rather than returning false.
                db.mem_recharge_time_detail_record.Attach(model);
                db.Entry(model).State = EntityState.Modified;
                result = db.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 删除
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteRechargeTimeDetail(Int32 pk)
        {
            bool tag = false;
            mem_recharge_time_detail_record model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded first so Remove has a tracked entity. A missing pk returns
                // false and nothing is deleted.
                model = db.mem_recharge_time_detail_record.FirstOrDefault(e => e.pk == pk);
                if (model == null)
                {
                    return false;
                }
                db.mem_recharge_time_detail_record.Remove(model);
                tag = db.SaveChanges() > 0;
            }
            return tag;
        }

        /// <summary>
        /// 删除
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteRechargeTimeDetail(List<mem_recharge_time_detail_record> modelList)
        {
            bool tag = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // This check runs after the context is created, so a null or empty list still
                // opens and disposes a context before returning false.
                if (modelList == null || modelList.Count == 0)
                {
                    return false;
                }
                // BulkDelete is called on the context with the whole list.
                db.BulkDelete(modelList);
                // The list is non-empty at this point, so the method returns true whatever count
                // SaveChanges reports.
                tag = db.SaveChanges() > 0 || modelList.Count > 0;
            }
            return tag;
        }


        /// <summary>
        /// 直接删除
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteRechargeTimeDetailForTran(List<mem_recharge_time_detail_record> modelList, zenraren_vip_proEntitiesConn db)
        {
            // The context belongs to the caller and is not disposed here. Any transaction on it
            // commits or rolls back under the caller's control.
            if (modelList == null || modelList.Count == 0)
            {
                return false;
            }
            // As in the non-transactional overload, a non-empty list always makes the result true.
            db.BulkDelete(modelList);
            return db.SaveChanges() > 0 || modelList.Count > 0;
        }

        /// <summary>
        /// 直接删除计次充值记录（调用方的事务中）
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteRechargeTimeRecordForTran(List<mem_recharge_time_record> modelList, zenraren_vip_proEntitiesConn db)
        {
            // Same pattern as DeleteRechargeTimeDetailForTran, but for recharge records. When both
            // run on one context, the caller decides the order in which detail rows and records
            // are removed.
            if (modelList == null || modelList.Count == 0)
            {
                return false;
            }
            // BulkDelete runs on the caller's context with the given records.
            db.BulkDelete(modelList);
            return db.SaveChanges() > 0 || modelList.Count > 0;
        }

        /// <summary>
        /// 获取一个
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public mem_recharge_time_detail_record GetModelRechargeTimeDetail(Int32 pk)
        {
            mem_recharge_time_detail_record model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The returned entity is detached once the context is disposed. Changes made to it
                // later are saved only through UpdateRechargeTimeDetail.
                model = db.mem_recharge_time_detail_record.FirstOrDefault(e => e.pk == pk);
                // Returning null here gives the same result as falling through, since model is
                // already null.
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 获取一个列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_recharge_time_detail_record> GetModelListRechargeTimeDetail()
        {
            List<mem_recharge_time_detail_record> model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Loads the entire detail table into memory with no filter, so the size of the
                // result grows with the table.
                model = db.mem_recharge_time_detail_record.ToList();
            }
            return model;
        }
        #endregion
    }
}
