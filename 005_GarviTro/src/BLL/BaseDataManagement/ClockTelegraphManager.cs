/*
 * Provides create, read, update and delete access to three tables: the base_bzq_info device rows,
 * the base_bzq_parameter_setting parameter rows, and the base_bzq_emp_operation_record
 * operation-record rows. Each method opens its own zenraren_vip_proEntitiesConn context in a using
 * block, does one query or save, and disposes the context before returning. No state is shared
 * between calls, so they can be made in any order. Entities returned by the getters are no longer
 * tracked by any context. Callers that edit one must pass it back through an Update method so the
 * change is written.
 */
using System.Collections.Generic;
using System.Linq;

namespace GarviTro.BLL.BaseDataManagement
{
    /// <summary>
    /// 钟表电报类
    /// </summary>
    public class ClockTelegraphManager
    {
        #region 单例模式

        /// <summary>
        /// Created once when the type is initialized and handed out by Instance. The class has no
        /// fields besides this one, so the shared instance carries no data between calls.
        /// </summary>
        private static ClockTelegraphManager instance = new ClockTelegraphManager();

        public ClockTelegraphManager()
        {

        }

        public static ClockTelegraphManager Instance
        {
            get
            {
                return instance;
            }
        }

        #endregion

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public  bool AddClockTreasure(base_bzq_info model)
        {
            bool returnValue = false;
            // Add marks the entity for insert. SaveChanges returns the number of entries written,
            // so any count above zero means the insert happened. Database errors are not caught
            // here and reach the caller.
            using (var ClockTreasureDb = new zenraren_vip_proEntitiesConn())
            {
                // 添加实体对象
                ClockTreasureDb.base_bzq_info.Add(model);
                returnValue = ClockTreasureDb.SaveChanges() > 0;
            }
            return returnValue;
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public  bool UpdateClockTreasure(base_bzq_info model)
        {
            if (model == null) return false;
            bool returnValue = false;
            // Attach plus setting the state to Modified makes SaveChanges write every mapped
            // column of the model, not just the ones the caller changed. The model therefore has
            // to be fully populated, and its pk has to name an existing row. Entity Framework
            // raises a concurrency exception when an update touches zero rows, so a missing row
            // surfaces as an exception rather than as false.
            using (var ClockTreasureDb = new zenraren_vip_proEntitiesConn())
            {
                // 更新实体对象
                ClockTreasureDb.base_bzq_info.Attach(model);
                ClockTreasureDb.Entry<base_bzq_info>(model).State = System.Data.Entity.EntityState.Modified;
                returnValue = ClockTreasureDb.SaveChanges() > 0;
            }
            return returnValue;
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteClockTreasure(int pk)
        {
            bool returnValue = false;
            base_bzq_info model = null;
            using (var ClockTreasureDb = new zenraren_vip_proEntitiesConn())
            {
                // Deletion loads the row first so that Remove has a tracked entity to work on.
                // This costs one query plus one delete.
                model = ClockTreasureDb.base_bzq_info.FirstOrDefault(m => m.pk == pk);
                // Returning from inside the using block still disposes the context. An unknown pk
                // gives false without touching the database again.
                if (model == null)
                    return false;
                ClockTreasureDb.base_bzq_info.Remove(model);// 删除实体对象
                returnValue = ClockTreasureDb.SaveChanges() > 0;
            }
            return returnValue;
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public  base_bzq_info GetClockTreasureModel(int pk)
        {
            base_bzq_info model = null;
            using (var ClockTreasureDb = new zenraren_vip_proEntitiesConn())
            {
                // The entity is read through a context that is disposed right after, so the caller
                // gets a detached copy. The null check only returns early and gives the same
                // result as falling through.
                model = ClockTreasureDb.base_bzq_info.FirstOrDefault(m => m.pk == pk);
                if (model == null)
                    return null;
            }
            return model;
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="dericeId"></param>
        /// <returns></returns>
        public  base_bzq_info GetClockTreasureModel(string dericeId)
        {
            base_bzq_info model = null;
            using (var ClockTreasureDb = new zenraren_vip_proEntitiesConn())
            {
                // Matches on v_id. Without an ordering, if several rows share the value the query
                // does not define which one comes back.
                model = ClockTreasureDb.base_bzq_info.FirstOrDefault(m => m.v_id == dericeId);
                if (model == null)
                    return null;
            }
            return model;
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="room_pk"></param>
        /// <returns></returns>
        public base_bzq_info GetBellClockByRoom(int room_pk)
        {
            base_bzq_info model = null;
            using (var ClockTreasureDb = new zenraren_vip_proEntitiesConn())
            {
                // Returns at most one device per room, even if i_room_pk is shared by several
                // rows.
                model = ClockTreasureDb.base_bzq_info.FirstOrDefault(m => m.i_room_pk == room_pk);
                if (model == null)
                    return null;
            }
            return model;
        }

        /// <summary>
        /// 获取所有设备
        /// </summary>
        /// <returns></returns>
        public  List<base_bzq_info> GetClockTreasureModelList()
        {
            List<base_bzq_info> list = null;
            using (var ClockTreasureDb = new zenraren_vip_proEntitiesConn())
            {
                // Loads the whole table into memory with no filter or paging.
                list = ClockTreasureDb.base_bzq_info.ToList();
            }
            return list;
        }

        /// <summary>
        /// 根据IP地址获取设备
        /// </summary>
        /// <param name="IpAddress"></param>
        /// <returns></returns>
        public base_bzq_info GetClockTreasureIpAddressModel(string IpAddress)
        {
            base_bzq_info model = null;
            using (var ClockTreasureDb = new zenraren_vip_proEntitiesConn())
            {
                // Exact string comparison against v_ip_address. A null IpAddress is passed into
                // the query as is.
                model = ClockTreasureDb.base_bzq_info.FirstOrDefault(m => m.v_ip_address == IpAddress);
                if (model == null)
                    return null;
            }
            return model;
        }

        /// <summary>
        /// 添加设备参数
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool Addjccs(base_bzq_parameter_setting model)
        {
            bool returnValue = false;
            using (var ClockTreasureDb = new zenraren_vip_proEntitiesConn())
            {
                // 添加实体对象
                ClockTreasureDb.base_bzq_parameter_setting.Add(model);
                // Inserts one parameter row. Success is reported the same way as in
                // AddClockTreasure, by a positive count from SaveChanges.
                returnValue = ClockTreasureDb.SaveChanges() > 0;
            }
            return returnValue;
        }

        /// <summary>
        /// 修改设备参数
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool Updatejccs(base_bzq_parameter_setting model)
        {
            if (model == null) return false;
            bool returnValue = false;
            using (var ClockTreasureDb = new zenraren_vip_proEntitiesConn())
            {
                // 更新实体对象
                ClockTreasureDb.base_bzq_parameter_setting.Attach(model);
                // Overwrites every mapped column of the parameter row identified by the model's
                // key, as in UpdateClockTreasure.
                ClockTreasureDb.Entry<base_bzq_parameter_setting>(model).State = System.Data.Entity.EntityState.Modified;
                returnValue = ClockTreasureDb.SaveChanges() > 0;
            }
            return returnValue;
        }

        /// <summary>
        /// 删除参数
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool Deletejccs(int pk)
        {
            bool returnValue = false;
            base_bzq_parameter_setting model = null;
            using (var ClockTreasureDb = new zenraren_vip_proEntitiesConn())
            {
                // Loads the parameter row by pk before removing it. An unknown pk returns false.
                model = ClockTreasureDb.base_bzq_parameter_setting.FirstOrDefault(m => m.pk == pk);
                if (model == null)
                    return false;
                ClockTreasureDb.base_bzq_parameter_setting.Remove(model);// 删除实体对象
                returnValue = ClockTreasureDb.SaveChanges() > 0;
            }
            return returnValue;
        }

        /// <summary>
        /// 查找参数
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public base_bzq_parameter_setting GetjccsModel(int pk)
        {
            base_bzq_parameter_setting model = null;
            using (var ClockTreasureDb = new zenraren_vip_proEntitiesConn())
            {
                model = ClockTreasureDb.base_bzq_parameter_setting.FirstOrDefault(m => m.pk == pk);
                if (model == null)
                    return null;
            }
            return model;
        }

        /// <summary>
        /// 根据指令名称查询参数
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public base_bzq_parameter_setting GetjccsModel(string key)
        {
            base_bzq_parameter_setting model = null;
            using (var ClockTreasureDb = new zenraren_vip_proEntitiesConn())
            {
                // Matches only on v_key, so when the same key exists for several v_mac values, the
                // row returned is not fixed by the query.
                model = ClockTreasureDb.base_bzq_parameter_setting.FirstOrDefault(m => m.v_key == key);
                if (model == null)
                    return null;
            }
            return model;
        }

        /// <summary>
        /// 根据MAC地址查询参数
        /// </summary>
        /// <param name="strMacAddress"></param>
        /// <returns></returns>
        public List<base_bzq_parameter_setting> GetjccsModelList(string strMacAddress)
        {
            // Stays null if the query throws. Callers therefore see null on a database failure and
            // an empty list when nothing matches.
            List<base_bzq_parameter_setting> lstmodel = null;

            try
            {
                using (var ClockTreasureDb = new zenraren_vip_proEntitiesConn())
                {
                    // Combines rows set for this one device with rows whose v_mac is the literal
                    // "ALL". For example, with rows for "AA", "ALL" and "BB", passing "AA" returns
                    // the first two. A key present in both sets appears twice in the result.
                    lstmodel = ClockTreasureDb.base_bzq_parameter_setting.Where(part => part.v_mac == strMacAddress || part.v_mac == "ALL").ToList();
                }
            }
            catch
            {
            }

            return lstmodel;
        }

        /// <summary>
        /// 根据指令名称判断参数是否存在
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="strMacAddress"></param>
        /// <returns></returns>
        public bool jccsIsExistDataByKey(string strKey, string strMacAddress = "ALL")
        {
            // Both sides of the v_mac test compare against strMacAddress. Rows match only when
            // v_mac equals that exact value. With the default "ALL", only the shared rows are
            // checked; with a specific MAC, the "ALL" rows are not included.
            List<base_bzq_parameter_setting> lstmodel = null;
            using (var ClockTreasureDb = new zenraren_vip_proEntitiesConn())
            {
                lstmodel = ClockTreasureDb.base_bzq_parameter_setting.Where(part => part.v_key == strKey && (part.v_mac == strMacAddress || part.v_mac == strMacAddress)).ToList();
            }
            // The rows are loaded just to test their count. An empty result gives false, and one
            // or more matches gives true.
            if (lstmodel == null || lstmodel.Count == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }


        /// <summary>
        /// 根据指令名称判断参数是否存在
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="strMacAddress"></param>
        /// <returns></returns>
        public base_bzq_parameter_setting jccsIsExistDataByKeyModel(string strKey, string strMacAddress = "ALL")
        {
            base_bzq_parameter_setting model = null;
            using (var ClockTreasureDb = new zenraren_vip_proEntitiesConn())
            {
                // Same filter as jccsIsExistDataByKey, but it returns the first matching row
                // instead of a flag, or null when none match.
                model = ClockTreasureDb.base_bzq_parameter_setting.FirstOrDefault(m => m.v_key == strKey && (m.v_mac == strMacAddress || m.v_mac == strMacAddress));
            }
            return model;
        }


        /// <summary>
        /// 根据指令名称查询参数
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="strMacAddress"></param>
        /// <returns></returns>
        public base_bzq_parameter_setting GetjccsModelByKey(string strKey, string strMacAddress = "ALL")
        {
            base_bzq_parameter_setting model = null;
            using (var ClockTreasureDb = new zenraren_vip_proEntitiesConn())
            {
                // Runs the same query as jccsIsExistDataByKeyModel, so the two methods return the
                // same row for the same arguments.
                model = ClockTreasureDb.base_bzq_parameter_setting.FirstOrDefault(m => m.v_key == strKey && (m.v_mac == strMacAddress || m.v_mac == strMacAddress));

            }
            return model;
        }

        /// <summary>
        /// Writes a batch of parameter rows through the bulk extension methods in one context,
        /// instead of attaching each row one by one.
        /// </summary>
        public bool UpdateParamsJccs(List<base_bzq_parameter_setting> models)
        {
            bool returnValue = false;
            using (var ClockTreasureDb = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    ClockTreasureDb.BulkUpdate(models);
                    ClockTreasureDb.BulkSaveChanges();
                    // Set only once both bulk calls finish without throwing. True means no
                    // exception occurred, not that any row changed. Any exception is swallowed and
                    // reported as false.
                    returnValue = true;
                }
                catch { }
            }
            return returnValue;
        }

        
        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddClockTreasureEmpBzRecord(base_bzq_emp_operation_record model)
        {
            bool returnValue = false;
            using (var ClockTreasureDb = new zenraren_vip_proEntitiesConn())
            {
                // 添加实体对象
                ClockTreasureDb.base_bzq_emp_operation_record.Add(model);
                // Inserts one operation record. Errors from SaveChanges propagate to the caller.
                returnValue = ClockTreasureDb.SaveChanges() > 0;
            }
            return returnValue;
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateClockTreasureEmpBzRecord(base_bzq_emp_operation_record model)
        {
            if (model == null) return false;
            bool returnValue = false;
            using (var ClockTreasureDb = new zenraren_vip_proEntitiesConn())
            {
                // 更新实体对象
                ClockTreasureDb.base_bzq_emp_operation_record.Attach(model);
                // Replaces all mapped columns of the record identified by the model's key,
                // following the same attach-and-mark pattern as the other Update methods.
                ClockTreasureDb.Entry<base_bzq_emp_operation_record>(model).State = System.Data.Entity.EntityState.Modified;
                returnValue = ClockTreasureDb.SaveChanges() > 0;
            }
            return returnValue;
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteClockTreasureEmpBzRecord(int pk)
        {
            bool returnValue = false;
            base_bzq_emp_operation_record model = null;
            using (var ClockTreasureDb = new zenraren_vip_proEntitiesConn())
            {
                // The record is fetched before removal. A pk with no row returns false, and the
                // context is still disposed.
                model = ClockTreasureDb.base_bzq_emp_operation_record.FirstOrDefault(m => m.pk == pk);
                if (model == null)
                    return false;
                ClockTreasureDb.base_bzq_emp_operation_record.Remove(model);// 删除实体对象
                returnValue = ClockTreasureDb.SaveChanges() > 0;
            }
            return returnValue;
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public base_bzq_emp_operation_record GetClockTreasureModelEmpBzRecord(int pk)
        {
            base_bzq_emp_operation_record model = null;
            using (var ClockTreasureDb = new zenraren_vip_proEntitiesConn())
            {
                // Looks up an operation record by primary key and returns a detached entity, or
                // null.
                model = ClockTreasureDb.base_bzq_emp_operation_record.FirstOrDefault(m => m.pk == pk);
                if (model == null)
                    return null;
            }
            return model;
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public base_bzq_emp_operation_record GetClockTreasureModelEmpBzRecord(string guid)
        {
            base_bzq_emp_operation_record model = null;
            using (var ClockTreasureDb = new zenraren_vip_proEntitiesConn())
            {
                // Searches by v_goods_guid, not by the record's own key. If several records refer
                // to the same goods guid, which one is returned is not fixed by the query.
                model = ClockTreasureDb.base_bzq_emp_operation_record.FirstOrDefault(m => m.v_goods_guid == guid);
                if (model == null)
                    return null;
            }
            return model;
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <returns></returns>
        public List<base_bzq_emp_operation_record> GetClockTreasureModelListEmpBzRecord()
        {
            List<base_bzq_emp_operation_record> list = null;
            using (var ClockTreasureDb = new zenraren_vip_proEntitiesConn())
            {
                // Reads every operation record with no filter.
                list = ClockTreasureDb.base_bzq_emp_operation_record.ToList( );
            }
            return list;
        }


        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<base_bzq_emp_operation_record> GetClockTreasureModelListEmpBzRecord(int type)
        {
            List<base_bzq_emp_operation_record> list = null;
            using (var ClockTreasureDb = new zenraren_vip_proEntitiesConn())
            {
                // Filters on i_type. A type with no records yields an empty list rather than null.
                list = ClockTreasureDb.base_bzq_emp_operation_record.Where(m => m.i_type == type).ToList();
            }
            return list;
        }

    }
}
