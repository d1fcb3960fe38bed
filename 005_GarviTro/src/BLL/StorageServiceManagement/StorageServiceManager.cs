/*
 * Reads and writes three entity sets through Entity Framework: storage items, item types and item
 * locations. Each method opens its own context, does one query or one save, and disposes the
 * context before returning, so no connection or tracked entity is kept between calls. Adds,
 * updates and deletes return true when SaveChanges reports at least one affected row. The item
 * queries load every non-deleted row and then narrow it in memory by status, date range, text or
 * expiry. Two helpers build the next number for a type or location from the row with the highest
 * key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;

namespace GarviTro.BLL.StorageServiceManagement
{
    /// <summary>
    /// Holds no state of its own, so the shared instance can serve concurrent callers; each call
    /// works on a fresh context.
    /// </summary>
    public class StorageServiceManager
    {
        /// <summary>
        /// Created once by the static initializer when the class is first used, and handed out
        /// through Instance.
        /// </summary>
        private static StorageServiceManager instance = new StorageServiceManager();

        public static StorageServiceManager Instance
        {
            get { return instance; }
        }

        #region 增改查删 常规方法
        /// <summary>
        /// 增加模型实体
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddStorageItems(storage_items model)
        {
            // Stays false if SaveChanges affects no rows. An exception from the database
            // propagates rather than turning into false.
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The key and any defaults come from the database on save; the passed model is
                // updated in place.
                db.storage_items.Add(model);
                result = db.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 修改实体
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateStorageItems(storage_items model)
        {
            if (model == null)
            {
                return false;
            }
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Attach followed by the Modified state marks every property as changed, so every
                // column is written from the model, including ones the caller left unset.
                db.storage_items.Attach(model);
                db.Entry(model).State = System.Data.Entity.EntityState.Modified;

                result = db.SaveChanges() > 0;
            }
            return result;
        }


        /// <summary>
        /// 按PK删除
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteStorageItems(int pk)
        {
            bool result = false;
            storage_items model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The row has to be loaded and tracked before Remove can delete it.
                model = db.storage_items.FirstOrDefault(q => q.pk == pk);
                if (model == null)
                {
                    // An unknown key returns false without calling SaveChanges.
                    return false;
                }
                db.storage_items.Remove(model);
                result = db.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 按PK获取模型
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public storage_items GetStorageItemsModel(int pk)
        {
            storage_items model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The context is disposed before the entity is returned, so the caller gets an
                // object the context no longer tracks.
                model = db.storage_items.FirstOrDefault(q => q.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 获取全部列表
        /// </summary>
        /// <returns></returns>
        public List<storage_items> getStorageItemsList()
        {
            List<storage_items> modelList = null;

            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Includes rows whose i_delete flag is set, unlike the filtered queries below.
                modelList = db.storage_items.ToList();
            }
            return modelList;
        }

        /// <summary>
        /// 查询货物
        /// </summary>
        /// <returns></returns>
        public List<storage_items> getStorageStatesAllGoods(bool isAll, int status = 0)
        {
            List<storage_items> tabLeEntitiess = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Only rows with i_delete equal to 0 count as live. The status filter after this
                // runs in memory on the loaded list.
                tabLeEntitiess = db.storage_items.Where(q => q.i_delete == 0).ToList();
                // When isAll is true, status is ignored and every live row is returned. For
                // example, isAll false with the default status 0 keeps only rows whose i_status is
                // 0.
                if (!isAll)
                {
                    tabLeEntitiess = tabLeEntitiess.Where(q => q.i_status == status).ToList();
                }
            }
            return tabLeEntitiess;
        }
        
        /// <summary>
        /// 查询储位货物
        /// </summary>
        /// <returns></returns>
        public List<storage_items> getStorageLocationAllGoods(int pk)
        {
            List<storage_items> tabLeEntitiess = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Both conditions go into the query, so only the live rows for that location are
                // loaded.
                tabLeEntitiess = db.storage_items.Where(q => q.i_wp_wz_pk == pk && q.i_delete == 0).ToList();
            }
            return tabLeEntitiess;
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="status"></param>
        /// <param name="startDateTime"></param>
        /// <param name="endDateTime"></param>
        /// <returns></returns>
        public List<storage_items> getDataSearch(int status, DateTime startDateTime, DateTime endDateTime, string str)
        {
            List<storage_items> tabLeEntitiess = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // All live rows are loaded first, and every filter below runs in memory on this
                // list.
                tabLeEntitiess = db.storage_items.Where(q => q.i_delete == 0).ToList();
                // A status of 2 or less filters by exact status. Any larger value, such as 3,
                // skips the status filter and keeps all statuses.
                if (status <= 2)
                {
                    tabLeEntitiess = tabLeEntitiess.Where(q => q.i_status == status).ToList();
                }
                // With a null or empty str, only the date window applies: an item must start on or
                // after startDateTime and end on or before endDateTime.
                if (string.IsNullOrEmpty(str))
                {
                    tabLeEntitiess = tabLeEntitiess.Where(q => q.t_start_time >= startDateTime && q.t_end_time <= endDateTime).ToList();
                }
                else
                {
                    // A non-empty str additionally keeps rows where the customer name, location
                    // name or item number contains it. The match is in-memory string Contains,
                    // which is ordinal and case-sensitive.
                    tabLeEntitiess = tabLeEntitiess.Where(q => q.t_start_time >= startDateTime && q.t_end_time <= endDateTime &&
                        (q.v_kh_name.Contains(str) || q.v_wp_wz_name.Contains(str) || q.v_wp_no.Contains(str))).ToList();
                }            
            }
            return tabLeEntitiess;
        }

        /// <summary>
        /// 到期
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public List<storage_items> getDataSearchOverDate(bool flag)
        {
            List<storage_items> tabLeEntitiess = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Works only on live rows, like the other queries.
                tabLeEntitiess = db.storage_items.Where(q => q.i_delete == 0).ToList();
                if (!flag)
                {
                    // With flag false, an item is overdue once the current time is past
                    // t_end_time, whatever its status.
                    tabLeEntitiess = tabLeEntitiess.Where(q => DateTime.Now > q.t_end_time).ToList<storage_items>();
                }
                else
                {
                    // With flag true, only rows with i_status 2 are kept, and they are compared
                    // against t_baocun_time instead of t_end_time. DateTime.Now is read again for
                    // each row.
                    tabLeEntitiess = tabLeEntitiess.Where(q => DateTime.Now > q.t_baocun_time && q.i_status == 2).ToList<storage_items>();
                }
            }
            return tabLeEntitiess;
        }

        /// <summary>
        /// Builds the eight-digit local date in yyyyMMdd form and appends code with no padding or
        /// separator.
        /// </summary>
        public string getAutogenerationCode(int code)
        {
            // For example, code 7 yields the date digits followed by "7", and code 12 yields the
            // same digits followed by "12", so the two results differ in length.
            return DateTime.Now.ToString("yyyyMMdd") + code;
        }
        #endregion

        #region  物品类型增删改查

        /// <summary>
        /// 增加模型实体
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddItemsType(storage_items_type model)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Follows the same pattern as AddStorageItems, but for the item type table.
                db.storage_items_type.Add(model);
                result = db.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 修改实体
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateItemsType(storage_items_type model)
        {
            if (model == null)
            {
                return false;
            }
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Overwrites every column of the type row from the model, as in
                // UpdateStorageItems.
                db.storage_items_type.Attach(model);
                db.Entry(model).State = System.Data.Entity.EntityState.Modified;

                result = db.SaveChanges() > 0;
            }
            return result;
        }


        /// <summary>
        /// 按PK删除
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteItemsType(int pk)
        {
            bool result = false;
            storage_items_type model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // A missing key returns false. Otherwise the loaded row is removed and saved.
                model = db.storage_items_type.FirstOrDefault(q => q.pk == pk);
                if (model == null)
                {
                    return false;
                }
                db.storage_items_type.Remove(model);
                result = db.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 按PK获取模型
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public storage_items_type GetItemsTypeModel(int pk)
        {
            storage_items_type model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Returns null for an unknown key. A found entity comes back detached from the
                // disposed context.
                model = db.storage_items_type.FirstOrDefault(q => q.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 获取全部列表
        /// </summary>
        /// <returns></returns>
        public List<storage_items_type> getItemsTypeList()
        {
            List<storage_items_type> modelList = null;

            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Returns every type row, with no delete filter.
                modelList = db.storage_items_type.ToList();
            }
            return modelList;
        }

        /// <summary>
        /// Returns "0" when the table is empty. Otherwise it returns the v_no of the row with the
        /// highest pk, plus one, as a string.
        /// </summary>
        public string GetItemsTypeMaxNo()
        {
            string no = "0";
            storage_items_type model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The row is chosen by the highest pk, not the highest v_no, so the result depends
                // on the latest inserted row.
                model = db.storage_items_type.OrderByDescending(q => q.pk).ToList().FirstOrDefault();
                if (model == null)
                {
                    return no;
                }  
            }
            // Convert.ToInt32 turns a null v_no into 0, which gives "1". A non-numeric v_no throws
            // a FormatException. For example, a v_no of "41" yields "42".
            no = (Convert.ToInt32(model.v_no) + 1).ToString();
            return no;
        }
        #endregion

        #region 储位增删改查

        /// <summary>
        /// 增加模型实体
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddItemsLocation(storage_items_location model)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Same pattern as AddStorageItems, applied to the location table.
                db.storage_items_location.Add(model);
                result = db.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 修改实体
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateItemsLocation(storage_items_location model)
        {
            if (model == null)
            {
                return false;
            }
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // All columns of the location row are written from the model.
                db.storage_items_location.Attach(model);
                db.Entry(model).State = System.Data.Entity.EntityState.Modified;

                result = db.SaveChanges() > 0;
            }
            return result;
        }


        /// <summary>
        /// 按PK删除
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteItemsLocation(int pk)
        {
            bool result = false;
            storage_items_location model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // An unknown key returns false. Otherwise the row is removed and saved.
                model = db.storage_items_location.FirstOrDefault(q => q.pk == pk);
                if (model == null)
                {
                    return false;
                }
                db.storage_items_location.Remove(model);
                result = db.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 按PK获取模型
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public storage_items_location GetItemsLocationModel(int pk)
        {
            storage_items_location model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The entity is returned after the context is disposed.
                model = db.storage_items_location.FirstOrDefault(q => q.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 获取全部列表
        /// </summary>
        /// <returns></returns>
        public List<storage_items_location> getItemsLocationList()
        {
            List<storage_items_location> modelList = null;

            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Returns every location row, with no delete filter.
                modelList = db.storage_items_location.ToList();
            }
            return modelList;
        }

        /// <summary>
        /// Uses the same numbering rule as GetItemsTypeMaxNo, applied to locations: "0" when the
        /// table is empty, otherwise the v_no of the latest row plus one.
        /// </summary>
        public string GetItemsLocationMaxNo()
        {
            string no = "0";
            storage_items_location model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The latest row is picked by descending pk.
                model = db.storage_items_location.OrderByDescending(q => q.pk).ToList().FirstOrDefault();
                if (model == null)
                {
                    return no;
                }
            }
            // A null v_no becomes 0, which gives "1". Text that is not a number throws a
            // FormatException.
            no = (Convert.ToInt32(model.v_no) + 1).ToString();
            return no;
        }
        #endregion


    }
}
