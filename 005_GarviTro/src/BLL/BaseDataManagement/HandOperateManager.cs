/*
 * Provides add, update, delete and query access to the base_hand_operate table through an Entity
 * Framework context, reached through one shared instance. Each method creates its own context,
 * performs one operation and disposes the context, so entities returned by the queries are no
 * longer tracked and no state is kept between calls. Write methods report success as SaveChanges
 * affecting at least one row.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarviTro.BLL.BaseDataManagement
{
    public class HandOperateManager
    {
        /// <summary>
        /// Created once when the type is first used and returned by Instance.
        /// </summary>
        private static HandOperateManager instance = new HandOperateManager();
        public static HandOperateManager Instance { get { return instance; } }

        #region 新增/修改/删除
        public bool AddHandOperate(base_hand_operate model)
        {
            bool result = false;
            using (var ctx = new zenraren_vip_proEntitiesConn())
            {
                ctx.base_hand_operate.Add(model);
                result = ctx.SaveChanges() > 0;
            }
            return result;
        }

        public bool UpdateHandOperate(base_hand_operate model)
        {
            if (model == null)
            {
                return false;
            }
            bool result = false;
            using (var ctx = new zenraren_vip_proEntitiesConn())
            {
                // Attaching and then marking the entity Modified makes SaveChanges write every
                // column by primary key, without first loading the row.
                ctx.base_hand_operate.Attach(model);
                ctx.Entry<base_hand_operate>(model).State = System.Data.Entity.EntityState.Modified;
                result = ctx.SaveChanges() > 0;
            }
            return result;
        }

        public bool DeleteHandOperate(int pk)
        {
            bool result = false;
            base_hand_operate entity = null;
            using (var ctx = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded first because Remove needs an entity tracked by this context;
                // an unknown pk returns false before any save.
                entity = ctx.base_hand_operate.Where(m => m.pk == pk).FirstOrDefault();
                if (entity == null)
                {
                    return false;
                }
                ctx.base_hand_operate.Remove(entity);
                result = ctx.SaveChanges() > 0;
            }
            return result;
        }
        #endregion

        #region 查询
        public List<base_hand_operate> GetHandOperateModelList()
        {
            List<base_hand_operate> list = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                list = db.base_hand_operate.ToList();
            }
            return list;
        }

        public List<base_hand_operate> GetHandOperateModelList(string ddno)
        {
            List<base_hand_operate> list = null;
            using (var ctx = new zenraren_vip_proEntitiesConn())
            {
                list = ctx.base_hand_operate.Where(m => m.v_out_bill_no == ddno).ToList();

            }
            return list;
        }

        public List<base_hand_operate> GetHandOperateToTimeList(DateTime startTime, DateTime endTime)
        {
            List<base_hand_operate> list = null;
            using (var ctx = new zenraren_vip_proEntitiesConn())
            {
                // Both bounds are inclusive, so a record created exactly at endTime is included; a
                // start later than the end yields an empty list.
                list = ctx.base_hand_operate.Where(m => m.t_create_time >= startTime && m.t_create_time <= endTime).ToList();
            }
            return list;
        }
        #endregion
    }
}
