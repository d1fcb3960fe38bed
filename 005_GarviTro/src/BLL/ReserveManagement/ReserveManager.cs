/*
 * Handles reservation records and their attached equipment and package-item rows, stored in three
 * tables: it can add, update, delete and look them up. Every method opens its own Entity Framework
 * context in a using block, runs one query or one save, and disposes the context before returning.
 * As a result, no connection, tracking or transaction is shared between calls, and the entities
 * handed back are detached. Reservation records are found by pk or by v_no, while equipment and
 * item rows are grouped by the reservation number in v_yyh_no. Writes report success as
 * SaveChanges affecting at least one row, and the list queries filter reservations by t_yd_time or
 * t_create_time, mostly with status 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarviTro.BLL.ReserveManagement
{
    public class ReserveManager
    {
        #region 实例化

        /// <summary>
        /// Created once when the class is first used; ReserveManager has no other fields, so
        /// callers going through Instance share only this reference and no per-call state.
        /// </summary>
        private static ReserveManager instance = new ReserveManager();
        public static ReserveManager Instance
        {
            get { return instance; }
        }

        #endregion
        #region base_reservation_info-订单信息
        /// <summary>
        /// 添加实体
        /// </summary>
        /// <param name="model">实体</param>
        /// <returns>成功返回true,失败返回false</returns>
        public bool AddReservationInfo(base_reservation_info model)
        {
            bool b = false;
            // A new context per call means the model is tracked only until the using block ends;
            // after return the inserted entity is detached from any context.
            using (zenraren_vip_proEntitiesConn govDB = new zenraren_vip_proEntitiesConn())
            {
                govDB.base_reservation_info.Add(model);
                // SaveChanges returns the number of rows written, so a single insert gives 1 and b
                // is true; database errors surface as exceptions rather than as false.
                b = govDB.SaveChanges() > 0;
            }
            return b;
        }

        /// <summary>
        /// 更新实体的所有属性
        /// </summary>
        /// <param name="model">实体</param>
        /// <returns>成功返回true,失败返回false</returns>
        public bool UpdateReservationInfo(base_reservation_info model)
        {
            // Null is rejected before any context is opened; the add methods have no such check.
            if (model == null)
            {
                return false;
            }
            bool b = false;
            using (zenraren_vip_proEntitiesConn govDB = new zenraren_vip_proEntitiesConn())
            {
                // Attach begins tracking the caller's object as unchanged, and setting Modified
                // then flags every mapped property, so the UPDATE writes all columns from the
                // model and any property the caller left at its default overwrites the stored
                // value; the row is matched by the model's key.
                govDB.base_reservation_info.Attach(model);
                govDB.Entry(model).State = System.Data.Entity.EntityState.Modified;
                // True when the update touched at least one row.
                b = govDB.SaveChanges() > 0;
            }
            return b;
        }

        /// <summary>
        /// 根据实体的pk删除实体
        /// </summary>
        /// <param name="pk">实体的pk</param>
        public bool DeleteReservationInfo(int pk)
        {
            bool b = false;
            base_reservation_info user = null;
            using (zenraren_vip_proEntitiesConn govDB = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded first because Remove needs an entity tracked by this context,
                // so a delete costs a SELECT followed by a DELETE.
                user = govDB.base_reservation_info.FirstOrDefault((base_reservation_info i) => i.pk == pk);
                if (user == null)
                {
                    // An unknown pk returns false with nothing written; returning from inside the
                    // using block still disposes the context.
                    return false;
                }
                govDB.base_reservation_info.Remove(user);
                b = govDB.SaveChanges() > 0;
            }
            return b;
        }

        /// <summary>
        /// 根据编号获取实体信息
        /// </summary>
        /// <param name="pk">编号</param>
        /// <returns>如果编号存在，则实体信息，否则返回NUll</returns>
        public base_reservation_info GetReservationInfoModel(int pk)
        {
            base_reservation_info user = null;
            using (zenraren_vip_proEntitiesConn govDB = new zenraren_vip_proEntitiesConn())
            {
                // FirstOrDefault yields null for an unknown pk, and both the early return and the
                // final return hand that null back to the caller.
                user = govDB.base_reservation_info.FirstOrDefault((base_reservation_info i) => i.pk == pk);
                if (user == null)
                {
                    return null;
                }
            }
            return user;
        }
        /// <summary>
        /// 根据预定编号获取实体信息
        /// </summary>
        /// <param name="ydno">预定编号</param>
        /// <returns>如果编号存在，则实体信息，否则返回NUll</returns>
        public base_reservation_info GetReservationInfoModel(string ydno)
        {
            base_reservation_info user = null;
            using (zenraren_vip_proEntitiesConn govDB = new zenraren_vip_proEntitiesConn())
            {
                // Looks up by v_no instead of pk; if several rows share one v_no, FirstOrDefault
                // returns one of them with no ordering applied, so which one is not fixed.
                user = govDB.base_reservation_info.FirstOrDefault((base_reservation_info i) => i.v_no == ydno);
                if (user == null)
                {
                    return null;
                }
            }
            return user;
        }

        /// <summary>
        /// 获取所有的实体列表
        /// </summary>
        /// <returns>成功返回实体列表,失败返回null</returns>
        public List<base_reservation_info> GetReservationInfoModelList()
        {
            List<base_reservation_info> govUserList = null;
            using (zenraren_vip_proEntitiesConn govDB = new zenraren_vip_proEntitiesConn())
            {
                // Loads the whole table in one query; the result is an empty list, not null, when
                // the table has no rows.
                govUserList = govDB.base_reservation_info.ToList();
            }
            return govUserList;
        }
        /// <summary>
        /// 获取指定时间段的预定单
        /// </summary>
        public List<base_reservation_info> GetTimeReservationInfoModelList()
        {
            List<base_reservation_info> govUserList = null;
            // Window for today in local time: run on day D, start is D 00:00:00 and end is D
            // 23:59:59, both treated as inclusive bounds below.
            DateTime start = DateTime.Today;
            DateTime end = DateTime.Today.AddDays(1).AddSeconds(-1);
            using (zenraren_vip_proEntitiesConn govDB = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // EF translates the lambda to SQL, with start and end sent as parameters, so
                    // only today's status 1 rows leave the database.
                    govUserList = govDB.base_reservation_info.Where(i => i.t_yd_time>=start && i.t_yd_time<=end && i.i_yd_order_status==1).ToList();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            return govUserList;
        }
        /// <summary>
        /// 获取指定时间之后的订单
        /// </summary>
        public List<base_reservation_info> GetTimeAllReservationInfoModelList(DateTime dataTime)
        {
            List<base_reservation_info> govUserList = null;
            using (zenraren_vip_proEntitiesConn govDB = new zenraren_vip_proEntitiesConn())
            {
                // Strict lower bound: a status 1 reservation timed exactly at dataTime is not
                // included.
                govUserList = govDB.base_reservation_info.Where(i => i.t_yd_time >dataTime  && i.i_yd_order_status == 1).ToList();
            }

            return govUserList;
        }
        /// <summary>
        /// 获取指定时间之前的订单
        /// </summary>
        public List<base_reservation_info> GetTimeAllKuiGuQiList(DateTime dataTime)
        {
            List<base_reservation_info> govUserList = null;
            using (zenraren_vip_proEntitiesConn govDB = new zenraren_vip_proEntitiesConn())
            {
                // Strict upper bound, status 1 only; with the previous method, a row timed exactly
                // at dataTime appears in neither list.
                govUserList = govDB.base_reservation_info.Where(i => i.t_yd_time < dataTime && i.i_yd_order_status == 1).ToList();
            }

            return govUserList;
        }

        /// <summary>
        /// 获取指定时间之后的全部订单
        /// </summary>
        public List<base_reservation_info> GetTimeAllReservationInfoList(DateTime dataTime)
        {
            List<base_reservation_info> govUserList = null;
            using (zenraren_vip_proEntitiesConn govDB = new zenraren_vip_proEntitiesConn())
            {
                // Same strict lower bound as GetTimeAllReservationInfoModelList but with no status
                // filter, so rows of every status are returned.
                govUserList = govDB.base_reservation_info.Where(i => i.t_yd_time > dataTime).ToList();
            }
            return govUserList;
        }
        /// <summary>
        /// 获取指定时间段的预定单
        /// </summary>
        public List<base_reservation_info> getAllDdxxListByCondition(DateTime startTime, DateTime endTime)
        {
            List<base_reservation_info> govUserList = null;
            using (zenraren_vip_proEntitiesConn govDB = new zenraren_vip_proEntitiesConn())
            {
                // Both ends inclusive: with startTime 09:00 and endTime 18:00 on the same day,
                // reservations at exactly 09:00 and 18:00 are included; a startTime after endTime
                // gives an empty list.
                govUserList = govDB.base_reservation_info.Where(i => i.t_yd_time >= startTime && i.t_yd_time <= endTime && i.i_yd_order_status == 1).ToList();
            }
            return govUserList;
        }
        /// <summary>
        /// 获取状态为1的预定单
        /// </summary>
        public List<base_reservation_info> getAllDdxxListByJGCondition(DateTime startTime, DateTime endTime)
        {
            List<base_reservation_info> govUserList = null;
            using (zenraren_vip_proEntitiesConn govDB = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    govUserList = govDB.base_reservation_info.Where(i => i.i_yd_order_status == 1).ToList();
                }
                catch
                {
                    // A failed query or connection yields null here instead of an exception, so
                    // callers must check for null as well as for an empty list.
                    govUserList = null;
                }
            }

            return govUserList;
        }
        /// <summary>
        /// 获取指定时间段的预定单(订单创建时间)
        /// </summary>
        public List<base_reservation_info> getAllListByCondition(DateTime startTime, DateTime endTime)
        {
            List<base_reservation_info> govUserList = null;
            using (zenraren_vip_proEntitiesConn govDB = new zenraren_vip_proEntitiesConn())
            {
                // Filters on creation time rather than reservation time, inclusive at both ends,
                // and applies no status filter.
                govUserList = govDB.base_reservation_info.Where(i => i.t_create_time >= startTime && i.t_create_time <= endTime).ToList();
            }

            return govUserList;
        }
        #endregion

        #region base_reservation_com_equipment-装备信息
        /// <summary>
        /// 添加实体
        /// </summary>
        /// <param name="model">实体</param>
        /// <returns>成功返回true,失败返回false</returns>
        public bool AddReservationCom(base_reservation_com model)
        {
            bool b = false;
            // Same insert pattern as AddReservationInfo, against the equipment table.
            using (zenraren_vip_proEntitiesConn govDB = new zenraren_vip_proEntitiesConn())
            {
                govDB.base_reservation_com.Add(model);
                b = govDB.SaveChanges() > 0;
            }
            return b;
        }

        /// <summary>
        /// 更新实体的所有属性
        /// </summary>
        /// <param name="model">实体</param>
        /// <returns>成功返回true,失败返回false</returns>
        public bool UpdateReservationCom(base_reservation_com model)
        {
            // Null is rejected before a context is opened.
            if (model == null)
            {
                return false;
            }
            bool b = false;
            using (zenraren_vip_proEntitiesConn govDB = new zenraren_vip_proEntitiesConn())
            {
                // Full-row update as in UpdateReservationInfo: every column is overwritten from
                // the model, matched by its key.
                govDB.base_reservation_com.Attach(model);
                govDB.Entry(model).State = System.Data.Entity.EntityState.Modified;
                b = govDB.SaveChanges() > 0;
            }
            return b;
        }

        /// <summary>
        /// 根据实体的pk删除实体
        /// </summary>
        /// <param name="pk">实体的pk</param>
        public bool DeleteReservationCom(int pk)
        {
            bool b = false;
            base_reservation_com user = null;
            using (zenraren_vip_proEntitiesConn govDB = new zenraren_vip_proEntitiesConn())
            {
                // Loads the row so Remove has a tracked entity; an unknown pk returns false below
                // with nothing written.
                user = govDB.base_reservation_com.FirstOrDefault((base_reservation_com i) => i.pk == pk);
                if (user == null)
                {
                    return false;
                }
                govDB.base_reservation_com.Remove(user);
                b = govDB.SaveChanges() > 0;
            }
            return b;
        }
        /// <summary>
        /// 根据预约单号删除实体
        /// </summary>
        /// <param name="no">预约单号</param>
        public bool DeleteNoReservationCom(string no)
        {
            bool b = false;
            List<base_reservation_com> user = null;
            using (zenraren_vip_proEntitiesConn govDB = new zenraren_vip_proEntitiesConn())
            {
                // Collects every equipment row carrying the reservation number so the whole group
                // is removed by a single SaveChanges.
                user = govDB.base_reservation_com.Where((base_reservation_com i) => i.v_yyh_no == no).ToList();
                if (user == null||user.Count==0)
                {
                    // When no row carries that number the method returns false and writes nothing.
                    return false;
                }
                govDB.base_reservation_com.RemoveRange(user);
                // SaveChanges sends all the deletes in one transaction, so either the whole group
                // is removed and b is true, or an error throws and none are removed.
                b = govDB.SaveChanges() > 0;
            }
            return b;
        }

        /// <summary>
        /// 根据编号获取实体信息
        /// </summary>
        /// <param name="pk">编号</param>
        /// <returns>如果编号存在，则实体信息，否则返回NUll</returns>
        public base_reservation_com GetReservationComModel(int pk)
        {
            base_reservation_com user = null;
            using (zenraren_vip_proEntitiesConn govDB = new zenraren_vip_proEntitiesConn())
            {
                // Null for an unknown pk, returned from either branch.
                user = govDB.base_reservation_com.FirstOrDefault((base_reservation_com i) => i.pk == pk);
                if (user == null)
                {
                    return null;
                }
            }
            return user;
        }

        /// <summary>
        /// 获取所有的实体列表
        /// </summary>
        /// <returns>成功返回实体列表,失败返回null</returns>
        public List<base_reservation_com> GetReservationComModelList()
        {
            List<base_reservation_com> govUserList = null;
            using (zenraren_vip_proEntitiesConn govDB = new zenraren_vip_proEntitiesConn())
            {
                // Whole equipment table in one query; empty list when the table has no rows.
                govUserList = govDB.base_reservation_com.ToList();
            }
            return govUserList;
        }



        /// <summary>
        /// 根据预约单号获取预约装备信息
        /// </summary>
        /// <param name="No">预约单号</param>
        public List<base_reservation_com> GetNoReservationComModelList(string No)
        {
            List<base_reservation_com> govUserList = null;
            using (zenraren_vip_proEntitiesConn govDB = new zenraren_vip_proEntitiesConn())
            {
                // Exact match on v_yyh_no; the list is empty, not null, when no equipment row
                // carries the number.
                govUserList = govDB.base_reservation_com.Where(i => i.v_yyh_no == No).ToList();
            }

            return govUserList;
        }
        #endregion

        #region base_reservation_item-套餐信息
        /// <summary>
        /// 添加实体
        /// </summary>
        /// <param name="model">实体</param>
        /// <returns>成功返回true,失败返回false</returns>
        public bool AddReservationItem(base_reservation_Item model)
        {
            bool b = false;
            // Same insert pattern as the other add methods, against the package-item table.
            using (zenraren_vip_proEntitiesConn govDB = new zenraren_vip_proEntitiesConn())
            {
                govDB.base_reservation_Item.Add(model);
                b = govDB.SaveChanges() > 0;
            }
            return b;
        }

        /// <summary>
        /// 更新实体的所有属性
        /// </summary>
        /// <param name="model">实体</param>
        /// <returns>成功返回true,失败返回false</returns>
        public bool UpdateReservationItem(base_reservation_Item model)
        {
            // Null is rejected before a context is opened.
            if (model == null)
            {
                return false;
            }
            bool b = false;
            using (zenraren_vip_proEntitiesConn govDB = new zenraren_vip_proEntitiesConn())
            {
                // Full-row update: every mapped column is written from the model, matched by its
                // key.
                govDB.base_reservation_Item.Attach(model);
                govDB.Entry(model).State = System.Data.Entity.EntityState.Modified;
                b = govDB.SaveChanges() > 0;
            }
            return b;
        }

        /// <summary>
        /// 根据实体的pk删除实体
        /// </summary>
        /// <param name="pk">实体的pk</param>
        public bool DeleteReservationItem(int pk)
        {
            bool b = false;
            base_reservation_Item user = null;
            using (zenraren_vip_proEntitiesConn govDB = new zenraren_vip_proEntitiesConn())
            {
                // Loads the row so Remove has a tracked entity; an unknown pk returns false with
                // nothing written.
                user = govDB.base_reservation_Item.FirstOrDefault((base_reservation_Item i) => i.pk == pk);
                if (user == null)
                {
                    return false;
                }
                govDB.base_reservation_Item.Remove(user);
                b = govDB.SaveChanges() > 0;
            }
            return b;
        }

        /// <summary>
        /// 根据编号获取实体信息
        /// </summary>
        /// <param name="pk">编号</param>
        /// <returns>如果编号存在，则实体信息，否则返回NUll</returns>
        public base_reservation_Item GetReservationItemModel(int pk)
        {
            base_reservation_Item user = null;
            using (zenraren_vip_proEntitiesConn govDB = new zenraren_vip_proEntitiesConn())
            {
                // Null for an unknown pk.
                user = govDB.base_reservation_Item.FirstOrDefault((base_reservation_Item i) => i.pk == pk);
                if (user == null)
                {
                    return null;
                }
            }
            return user;
        }

        /// <summary>
        /// 获取所有的实体列表
        /// </summary>
        /// <returns>成功返回实体列表,失败返回null</returns>
        public List<base_reservation_Item> GetReservationItemModelList()
        {
            List<base_reservation_Item> govUserList = null;
            using (zenraren_vip_proEntitiesConn govDB = new zenraren_vip_proEntitiesConn())
            {
                // Whole package-item table in one query; empty list when there are no rows.
                govUserList =govDB.base_reservation_Item.ToList();
            }

            return govUserList;
        }


        /// <summary>
        /// 根据预约单号获取预约套餐信息
        /// </summary>
        /// <param name="No">预约单号</param>
        public List<base_reservation_Item> GetNoReservationItemModelList(string No)
        {
            List<base_reservation_Item> govUserList = null;
            using (zenraren_vip_proEntitiesConn govDB = new zenraren_vip_proEntitiesConn())
            {
                // Exact match on v_yyh_no; empty list, not null, when no item row carries the
                // number.
                govUserList = govDB.base_reservation_Item.Where(i => i.v_yyh_no == No).ToList();
            }

            return govUserList;
        }
        #endregion
    }
}
