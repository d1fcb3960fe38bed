/*
 * Reads and writes two Entity Framework tables: recharge time-detail records and recharge package
 * records. Each method that reaches the database opens its own zenraren_vip_proEntitiesConn in a
 * using block, runs one query or one change, and disposes the context before returning. As a
 * result, no state is shared between calls and no call order is required. The time-detail methods
 * select rows by creation-time range, correlated serial number, package number, operation type or
 * card number, and can delete all rows for one correlated number. The package methods add, update,
 * delete, fetch by key, list all rows, or list rows by creation time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GarviTro.BLL.MemberManagement
{
    /// <summary>
    /// 充值关联记录
    /// </summary>
    public partial class MemberProfileManager
    {
        /// <summary>
        /// 获得数据列表(档口与我的超市流水内容详情)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_recharge_time_detail_record> GetModelListRechargeForTimeDetail(DateTime sTime, DateTime eTime)
        {
            List<mem_recharge_time_detail_record> listCorrelate = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Both bounds are inclusive, so a record created exactly at eTime is returned. The
                // filter runs in the database, and ToList materialises the rows before the context
                // is disposed.
                listCorrelate = entities.mem_recharge_time_detail_record.Where(P => P.t_create_time >= sTime && P.t_create_time <= eTime).ToList();
            }
            return listCorrelate;
        }

        /// <summary>
        /// 获得数据列表(收银端充值记录查询)
        /// 通过关联流水号查询充值时间详情
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_recharge_time_detail_record> GetModelListRechargeTimeCorrelatePkDetail(int correlatePk)
        {
            List<mem_recharge_time_detail_record> listCorrelate = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Matches i_correlate_pk exactly, so every time-detail row written under one
                // correlated serial number comes back, whatever its package. An unknown number
                // yields an empty list, not null.
                listCorrelate = entities.mem_recharge_time_detail_record.Where(P => P.i_correlate_pk == correlatePk).ToList();
            }
            return listCorrelate;
        }

        /// <summary>
        /// 获得数据列表(收银端充值记录查询)
        /// 通过关联流水编号与充值套餐编号（如果是充值套餐）查询充值时间详情
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_recharge_time_detail_record> GetModelListRechargeTimeCorrelatePackagePkDetail(int correlatePk, int packagePk)
        {
            List<mem_recharge_time_detail_record> listCorrelate = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // This narrows the previous query by also requiring an exact i_package_pk match.
                // Rows of the same correlated number but another package are left out.
                listCorrelate = entities.mem_recharge_time_detail_record.Where(P => P.i_correlate_pk == correlatePk && P.i_package_pk == packagePk).ToList();
            }
            return listCorrelate;
        }

        /// <summary>
        /// 获得充值记录时间详情列表(超市客户端储值记录)
        /// 通过关联流水编号与充值套餐编号（如果是充值套餐）
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_recharge_time_detail_record> GetModelListRechargeTimeDetailList(DateTime startDate, DateTime endDate, int type, string keyword)
        {
            List<mem_recharge_time_detail_record> listTimeDetailRecord = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // The time range (inclusive on both ends) and the operation type are filtered in
                // the database. The keyword step below then works only on rows already loaded into
                // memory.
                listTimeDetailRecord = entities.mem_recharge_time_detail_record.Where(P => P.t_create_time >= startDate && P.t_create_time <= endDate && P.i_operation_type == type).ToList();
                //关键字查询
                if (!string.IsNullOrEmpty(keyword) && listTimeDetailRecord != null && listTimeDetailRecord.Count > 0)
                {
                    // Because this runs on a materialised list, Contains is the .NET string
                    // method: ordinal and case-sensitive, not translated to SQL LIKE. A null or
                    // empty keyword skips the step and keeps the full type/time result.
                    listTimeDetailRecord = listTimeDetailRecord.Where(P => P.v_detail_information.Contains(keyword)).ToList();
                }
            }
            return listTimeDetailRecord;
        }

        /// <summary>
        /// 获得充值记录时间详情列表(超市端会员储值记录充值详情)
        /// 通过关联流水编号与充值套餐编号（如果是充值套餐）
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_recharge_time_detail_record> GetModelListDetailList(int type, string cardNo)
        {
            List<mem_recharge_time_detail_record> listTimeDetailRecord = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Both conditions must match: the operation type and the exact card number.
                listTimeDetailRecord = entities.mem_recharge_time_detail_record.Where(P => P.i_operation_type == type && P.v_card_no == cardNo).ToList();
                // Sorting happens in memory after loading, newest creation time first. The result
                // order does not depend on the database's default row order.
                listTimeDetailRecord = listTimeDetailRecord.OrderByDescending(P => P.t_create_time).ToList();
            }
            return listTimeDetailRecord;
        }

        /// <summary>
        /// 删除关联流水编号流水所有的内容()
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool deleteCorrelatePkDataList(int correlatePk)
        {
            bool isTrue = false;
            List<mem_recharge_time_detail_record> listCorrelateRecord = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                //查询
                listCorrelateRecord = entities.mem_recharge_time_detail_record.Where(P => P.i_correlate_pk == correlatePk).ToList();
                if (listCorrelateRecord == null)
                {
                    return false;
                }
                entities.mem_recharge_time_detail_record.RemoveRange(listCorrelateRecord);
                // When no row matched, the range is empty, SaveChanges affects zero rows and the
                // method returns false. True means at least one row was deleted.
                isTrue = entities.SaveChanges() > 0;
            }
            return isTrue;
        }

        /// <summary>
        /// 插入数据()
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddRechargePackageDetail(mem_recharge_package_record model)
        {
            bool isTrue = false;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Add marks the whole model as new. Success is reported only if SaveChanges writes
                // at least one row.
                entities.mem_recharge_package_record.Add(model);
                isTrue = entities.SaveChanges() > 0;
            }
            return isTrue;
        }

        /// <summary>
        /// 更新一条数据()
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateRechargePackageDetail(mem_recharge_package_record model)
        {
            // A null model returns false before any context is created.
            if (model == null)
            {
                return false;
            }
            bool isTrue = false;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Attaching and then forcing the Modified state makes SaveChanges write every
                // mapped property of the model to the row with the model's pk. Callers must
                // therefore pass a fully populated record: a field left at its default overwrites
                // the stored value.
                entities.mem_recharge_package_record.Attach(model);
                //标识为修改
                entities.Entry(model).State = System.Data.Entity.EntityState.Modified;
                isTrue = entities.SaveChanges() > 0;
            }
            return isTrue;
        }

        /// <summary>
        /// 删除一条数据()
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteRechargePackageDetail(int pk)
        {
            bool isTrue = false;
            mem_recharge_package_record model = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                //查询
                model = entities.mem_recharge_package_record.FirstOrDefault(P => P.pk == pk);
                if (model == null)
                {
                    // A pk with no matching row returns false without calling SaveChanges.
                    return false;
                }
                entities.mem_recharge_package_record.Remove(model);
                isTrue = entities.SaveChanges() > 0;
            }
            return isTrue;
        }

        /// <summary>
        /// 得到一个对象实体()
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public mem_recharge_package_record GetModelRechargePackageDetail(int pk)
        {
            mem_recharge_package_record model = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // The record comes back detached once the context is disposed. Later changes to it
                // are not saved unless it goes through UpdateRechargePackageDetail.
                model = entities.mem_recharge_package_record.FirstOrDefault(P => P.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 获得数据列表()
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_recharge_package_record> GetModelListRechargePackageDetail()
        {
            List<mem_recharge_package_record> listPackageInfo = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Loads the entire package table with no filter or ordering.
                listPackageInfo = entities.mem_recharge_package_record.ToList();
            }
            return listPackageInfo;
        }

        /// <summary>
        /// 获得数据列表()
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_recharge_package_record> GetModelListRechargePackageByTime(DateTime startTime, DateTime endTime)
        {
            List<mem_recharge_package_record> listPackageInfo = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Same inclusive range rule as the time-detail query: rows created at startTime or
                // endTime are included.
                listPackageInfo = entities.mem_recharge_package_record.Where(P => P.t_create_time >= startTime && P.t_create_time <= endTime).ToList();
            }
            return listPackageInfo;
        }
    }
}
