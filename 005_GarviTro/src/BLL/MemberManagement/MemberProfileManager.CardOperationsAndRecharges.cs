/*
 * Reads and writes two Entity Framework tables, mem_manage_operation and mem_recharge_record, by
 * member number, time range, operation type or primary key. Each method opens its own
 * zenraren_vip_proEntitiesConn in a using block, runs one query or one SaveChanges call, and
 * disposes the context before returning. Because of this, the entities handed back are detached
 * and the methods share no state, so they can be called in any order. The delete-by-number methods
 * report success when there is nothing to delete.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;

namespace GarviTro.BLL.MemberManagement
{
    public partial class MemberProfileManager
    {
        /// <summary>
        /// 会员增加、修改、取消历史数据
        /// </summary>
        /// <returns></returns>
        public List<mem_manage_operation> GetModelList()
        {
            List<mem_manage_operation> dt = null;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // ToList runs the query while the context is still open. It returns every row,
                // with no filter on i_delete.
                dt = conn.mem_manage_operation.ToList();
            }
            return dt;
        }

        /// <summary>
        /// 根据会员信息修改的操作人自增id进行删除
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        public bool hykCzDeleteByNo(string no)
        {
            bool flag = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Only rows with i_delete equal to 0 are selected, and they are then physically
                // removed rather than flagged.
                var list = conn.mem_manage_operation.Where(w => w.v_hy_no == no && w.i_delete == 0).ToList();
                if (list == null || list.Count == 0)
                {
                    // Finding no matching rows counts as success, so the caller gets true even
                    // though nothing was written.
                    flag = true;
                    return flag;
                }
                conn.mem_manage_operation.RemoveRange(list);
                // SaveChanges returns the number of rows affected, so the result is true only if
                // at least one row was deleted.
                flag = conn.SaveChanges() > 0;
            }
            return flag;
        }

        public mem_manage_operation GetModelMemNoStatusHykcz(string hyNo, int status)
        {
            mem_manage_operation model = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                //取会员的最后一次登记
                List<mem_manage_operation> listM = GetModelMemNoStatusHykczList(hyNo, status);

                if (listM != null)
                {
                    // LastOrDefault takes the final element of the list in the order it was
                    // materialised. The query applies no OrderBy.
                    model = listM.LastOrDefault();
                    if (model == null)
                    {
                        // When the member has no rows of this type, the result is null.
                        return null;
                    }
                }
            }
            return model;
        }

        public List<mem_manage_operation> GetModelMemNoStatusHykczList(string hyNo, int status)
        {
            List<mem_manage_operation> listM = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // The status argument is matched against i_operation_type. When nothing matches,
                // the result is an empty list, not null.
                listM = conn.mem_manage_operation.Where(w => w.v_hy_no == hyNo && w.i_operation_type == status).ToList();
            }
            return listM;
        }

        /// <summary>
        /// 日期段
        /// </summary>
        /// <param name="hyNo"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public List<mem_manage_operation> GetMemOperateList(string hyNo, DateTime startTime, DateTime endTime)
        {
            List<mem_manage_operation> listMO = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Both bounds are inclusive. An endTime at 00:00 excludes records created later
                // that same day.
                listMO = conn.mem_manage_operation.Where(w => w.t_create_time >= startTime && w.t_create_time <= endTime && w.v_hy_no == hyNo).ToList();
            }

            return listMO;
        }

        public List<mem_manage_operation> GetMemOperateListByTime(DateTime startTime, DateTime endTime)
        {
            List<mem_manage_operation> listMO = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // This uses the same inclusive range as GetMemOperateList but covers all members.
                listMO = conn.mem_manage_operation.Where(w => w.t_create_time >= startTime && w.t_create_time <= endTime).ToList();
            }

            return listMO;
        }

        /// <summary>
        /// 按结算日期获取充值交易记录信息
        /// </summary>
        /// <param name="swhere"></param>
        /// <returns></returns>
        public DataSet Get_hy_chognzhi_jiesuan(string swhere)
        {
            return null;
        }

        /// <summary>
        /// 新增一条模型记录,保存充值记录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool hyCzjlAdd(mem_recharge_record model)
        {
            bool flag = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Add marks the passed instance as new, so the caller's object itself is tracked
                // and inserted.
                conn.mem_recharge_record.Add(model);
                flag = conn.SaveChanges() > 0;
            }
            return flag;
        }

        public bool hyCzjlUpdate(mem_recharge_record model)
        {
            if (model == null)
            {
                return false;
            }
            bool flag = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Attaching the detached model and then setting Modified makes EF write every
                // column from the model, not just the changed ones. Any property left at its
                // default overwrites the stored value.
                conn.mem_recharge_record.Attach(model);
                conn.Entry(model).State = EntityState.Modified;
                flag = conn.SaveChanges() > 0;
            }
            return flag;
        }

        public bool hyCzjlDelete(int pk)
        {
            bool flag = false;
            mem_recharge_record model = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // The record is looked up by primary key pk. A missing key returns false without
                // calling SaveChanges.
                model = conn.mem_recharge_record.FirstOrDefault(w => w.pk == pk);
                if (model == null)
                {
                    return false;
                }
                conn.mem_recharge_record.Remove(model);
                flag = conn.SaveChanges() > 0;
            }
            return flag;
        }

        public bool hyCzjlDeleteByNo(string no)
        {
            bool flag = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Like hykCzDeleteByNo, only rows with i_delete equal to 0 are removed, and an
                // empty match returns true.
                var list = conn.mem_recharge_record.Where(w => w.v_hy_no == no && w.i_delete == 0).ToList();
                if (list == null || list.Count == 0)
                {
                    flag = true;
                    return flag;
                }
                conn.mem_recharge_record.RemoveRange(list);
                flag = conn.SaveChanges() > 0;
            }
            return flag;
        }

        /// <summary>
        /// 获取会员充值记录
        /// </summary>
        /// <returns></returns>
        public List<mem_recharge_record> GetRechargeModelList()
        {
            List<mem_recharge_record> dt = null;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // All recharge rows are loaded into memory, with no filter by member or deletion
                // flag.
                dt = conn.mem_recharge_record.ToList();
            }
            return dt;
        }
    }
}
