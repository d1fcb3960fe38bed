/*
 * Provides add, update, delete and lookup operations for three Entity Framework tables: door
 * groups (base_mdz_info), the devices that belong to a group (base_mdz_device_info, linked through
 * i_mdz_info_pk), and the rows that pair a device with a type (base_mdz_device_info_mem, linked
 * through i_mdz_device_pk and i_mem_type_pk). Every method opens its own
 * zenraren_vip_proEntitiesConn, does its work and disposes it before returning, so no context or
 * tracked entity is shared between calls. Write methods report success as SaveChanges affecting at
 * least one row, and database exceptions are not caught here, so they reach the caller. Entities
 * returned by the lookups come from a context that is already disposed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Entity;

namespace GarviTro.BLL.BaseDataManagement
{
    /// <summary>
    /// 门禁管理
    /// </summary>

    public class AccessGateManager
    {
        /// <summary>
        /// Created once when the class is first used and exposed through Instance; it holds no
        /// per-call data, because each method builds and disposes its own context.
        /// </summary>
        private static AccessGateManager instance = new AccessGateManager();

        /// <summary>
        /// 获取当前对象的静态实例
        /// </summary>
        public static AccessGateManager Instance { get { return instance; } }


        /// <summary>
        /// 门组管理
        /// </summary>
        #region  门组基本信息管理
        /// <summary>
        /// 添加门组
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddMdzInfoSet(base_mdz_info model)
        {
            bool returnValue = false;
            // The model is not checked for null here, unlike in the update methods, so a null
            // model reaches DbSet.Add.
            using (GarviTro.zenraren_vip_proEntitiesConn db = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                db.base_mdz_info.Add(model);
                // Add queues the object as a new row and SaveChanges inserts it; a count of one or
                // more rows written gives true.
                returnValue = db.SaveChanges() > 0;

            }
            return returnValue;
        }

        /// <summary>
        /// 修改门组
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateMdzInfoSet(base_mdz_info model)
        {
            // A null model returns false before any context is opened, so no database call is
            // made.
            if (model == null)
            {
                return false;
            }

            bool returnValue = false;
            using (GarviTro.zenraren_vip_proEntitiesConn db = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // Attaching and then forcing the state to Modified makes EF write every mapped
                // column from the passed object in one UPDATE keyed by its primary key, without
                // reading the row first; any property the caller left at its default overwrites
                // the stored value.
                db.base_mdz_info.Attach(model);
                db.Entry(model).State = System.Data.Entity.EntityState.Modified;
                // If no row has the model's key, EF6 sees zero rows affected and throws a
                // concurrency exception instead of returning false, so false from this method does
                // not mean the key was not found.
                returnValue = db.SaveChanges() > 0;
            }

            return returnValue;
        }


        /// <summary>
        /// 删除门组
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteMdzInfoSet(int pk)
        {
            bool returnValue = false;

            base_mdz_info mdel = null;
            using (GarviTro.zenraren_vip_proEntitiesConn db = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // Loading the row first lets the method return false for an unknown key; a real
                // deletion therefore takes two round trips, a SELECT and then the DELETE.
                mdel = db.base_mdz_info.FirstOrDefault(p => p.pk == pk);

                if ( mdel == null)
                {
                    // Returning from inside the using block still disposes the context.
                    return false;
                }
                else
                {
                    // Only this group row is removed; this method issues no removal for device
                    // rows whose i_mdz_info_pk points at it.
                    db.base_mdz_info.Remove(mdel);
                    returnValue = db.SaveChanges() > 0;
                }



            }

            return returnValue;
        }
        /// <summary>
        /// 根据主键获取记录
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public base_mdz_info GetMdzInfoSetModel(int pk)
        {
            base_mdz_info model = null;

            using (GarviTro.zenraren_vip_proEntitiesConn db = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // FirstOrDefault gives null when no row has this key, and that null is what the
                // caller receives.
                model = db.base_mdz_info.FirstOrDefault(p => p.pk == pk);

                if (model == null)
                {
                    return null;
                }


            }
            return model;
        }

        /// <summary>
        /// 获取全部门组记录
        /// </summary>
        /// <returns></returns>
        public List<base_mdz_info> GetMdzInfoSetModelList()
        {
            List<base_mdz_info> mlist = null;
            using (GarviTro.zenraren_vip_proEntitiesConn db = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // Loads the whole table into memory with no filter or ordering; an empty table
                // gives an empty list.
                mlist = db.base_mdz_info.ToList();

                if (mlist == null)
                {
                    return null;
                }


            }
            return mlist;
        }

        /// <summary>
        /// 根据门组号获取信息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public base_mdz_info GetMdzInfoSetModelByID(string ID)
        {
            base_mdz_info model = null;

            using (GarviTro.zenraren_vip_proEntitiesConn db = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // Matches v_id against ID in the database; if several rows share a v_id, the first
                // one the database returns is used, since no ordering is applied.
                model = db.base_mdz_info.FirstOrDefault(p => p.v_id == ID);

                if (model == null)
                {
                    return null;
                }


            }
            return model;
        }
        #endregion

        /// <summary>
        /// 门组设备管理
        /// </summary>
        #region  门组基设备管理
        /// <summary>
        /// 添加门组设备
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddMdzInfoDeviceSet(base_mdz_device_info model)
        {
            bool returnValue = false;
            using (GarviTro.zenraren_vip_proEntitiesConn db = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                db.base_mdz_device_info.Add(model);
                returnValue = db.SaveChanges() > 0;

            }
            return returnValue;
        }

        /// <summary>
        /// 修改门组设备
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateMdzInfoDeviceSet(base_mdz_device_info model)
        {
            if (model == null)
            {
                return false;
            }

            bool returnValue = false;
            using (GarviTro.zenraren_vip_proEntitiesConn db = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // Same attach-and-mark-Modified update as UpdateMdzInfoSet; i_mdz_info_pk is
                // written from the model too, so a model carrying a different group key moves the
                // device to that group.
                db.base_mdz_device_info.Attach(model);
                db.Entry(model).State = System.Data.Entity.EntityState.Modified;
                returnValue = db.SaveChanges() > 0;
            }

            return returnValue;
        }


        /// <summary>
        /// 删除门组设备
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteMdzInfoDeviceSet(int pk)
        {
            bool returnValue = false;
            base_mdz_device_info mdel = null;

            using (GarviTro.zenraren_vip_proEntitiesConn db = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // As with groups, a missing key gives false without a second query, and an
                // existing row is removed by key.
                mdel = db.base_mdz_device_info.FirstOrDefault(p => p.pk == pk);

                if ( mdel == null)
                {
                    return false;
                }
                else
                {
                    db.base_mdz_device_info.Remove(mdel);
                    returnValue = db.SaveChanges() > 0;
                }



            }

            return returnValue;
        }
        /// <summary>
        /// 根据主键获取记录
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public base_mdz_device_info GetMdzInfoDeviceSetModel(int pk)
        {
            base_mdz_device_info model = null;

            using (GarviTro.zenraren_vip_proEntitiesConn db = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // Returns null when no device row has this key.
                model = db.base_mdz_device_info.FirstOrDefault(p => p.pk == pk);

                if (model == null)
                {
                    return null;
                }


            }
            return model;
        }


        /// <summary>
        /// 获取全部门组设备记录
        /// </summary>
        /// <returns></returns>
        public List<base_mdz_device_info> GetMdzInfoDeviceSetToInfoModelList()
        {
            List<base_mdz_device_info> mlist = null;

            using (GarviTro.zenraren_vip_proEntitiesConn db = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                mlist = db.base_mdz_device_info.ToList();

                if (mlist == null)
                {
                    return null;
                }


            }
            return mlist;
        }

        /// <summary>
        /// 根据门组主键获取设备记录
        /// </summary>
        /// <param name="infoPk"></param>
        /// <returns></returns>
        public List<base_mdz_device_info> GetMdzInfoDeviceSetToInfoModel(int infoPk )
        {
            List<base_mdz_device_info> mlist = null;

            using (GarviTro.zenraren_vip_proEntitiesConn db = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // The filter runs in the database; a group with no devices, or an infoPk that
                // matches no group, gives an empty list rather than null. Example: infoPk = 3
                // returns every device row whose i_mdz_info_pk is 3.
                mlist = db.base_mdz_device_info.Where(p => p.i_mdz_info_pk == infoPk).ToList();

                if (mlist == null)
                {
                    return null;
                }


            }
            return mlist;
        }

        /// <summary>
        /// 根据设备pk和No获取实体
        /// </summary>
        /// <param name="decivepk"></param>
        /// <param name="No"></param>
        /// <param name="door"></param>
        /// <returns></returns>
        public base_mdz_device_info GetMdzInfoDeviceSetModelBypkAndNo(int decivepk,string No, int door)
        {
            base_mdz_device_info model = null;

            using (GarviTro.zenraren_vip_proEntitiesConn db = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // Despite its name, decivepk is compared with i_mdz_info_pk, the group key, so
                // this finds the device numbered No with door flag door inside one group; all
                // three must match, and when several rows do, only the first returned is used.
                model = db.base_mdz_device_info.FirstOrDefault(p => p.i_mdz_info_pk == decivepk && p.v_no == No && p.i_door_flag== door);

                if (model == null)
                {
                    return null;
                }


            }
            return model;
        }
        #endregion
        /// <summary>
        /// 门组设备类型管理
        /// </summary>
        #region  门组基设备类型管理
        /// <summary>
        /// 添加门组设备类型
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddMdzInfoDeviceMemTypeSet(base_mdz_device_info_mem model)
        {
            bool returnValue = false;
            using (GarviTro.zenraren_vip_proEntitiesConn db = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // Nothing here checks whether a row with the same i_mdz_device_pk and
                // i_mem_type_pk pair already exists, so the pair lookups below return only the
                // first of any duplicates.
                db.base_mdz_device_info_mem.Add(model);
                returnValue = db.SaveChanges() > 0;

            }
            return returnValue;
        }

        /// <summary>
        /// 修改门组设备类型
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateMdzInfoDeviceMemTypeSet(base_mdz_device_info_mem model)
        {
            if (model == null)
            {
                return false;
            }

            bool returnValue = false;
            using (GarviTro.zenraren_vip_proEntitiesConn db = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // Same full-row update as the other update methods: every column is taken from the
                // passed model.
                db.base_mdz_device_info_mem.Attach(model);
                db.Entry(model).State = System.Data.Entity.EntityState.Modified;
                returnValue = db.SaveChanges() > 0;
            }

            return returnValue;
        }


        /// <summary>
        /// 删除门组设备类型
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteMdzInfoDeviceMemTypeSet(int pk)
        {
            bool returnValue = false;

            base_mdz_device_info_mem mdel = null;
            using (GarviTro.zenraren_vip_proEntitiesConn db = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // Same load-then-remove sequence as the other delete methods: false for an unknown
                // key, otherwise true when the DELETE affects a row.
                mdel = db.base_mdz_device_info_mem.FirstOrDefault(p => p.pk == pk);

                if ( mdel == null)
                {
                    return false;
                }
                else
                {
                    db.base_mdz_device_info_mem.Remove(mdel);
                    returnValue = db.SaveChanges() > 0;
                }



            }
            return returnValue;
        }
        /// <summary>
        /// 根据主键获取记录
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public base_mdz_device_info_mem GetMdzInfoDeviceMemTypeSetModel(int pk)
        {
            base_mdz_device_info_mem model = null;

            using (GarviTro.zenraren_vip_proEntitiesConn db = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                model = db.base_mdz_device_info_mem.FirstOrDefault(p => p.pk == pk);

                if (model == null)
                {
                    return null;
                }


            }
            return model;
        }

        /// <summary>
        /// 根据基本信息和设备获取实体
        /// </summary>
        /// <param name="pk"></param>
        /// <param name="devicePk"></param>
        /// <returns></returns>
        public base_mdz_device_info_mem GetMdzInfoDeviceMemTypeSetInfo(int pk,int devicePk)
        {
            base_mdz_device_info_mem model = null;

            using (GarviTro.zenraren_vip_proEntitiesConn db = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // Here the first argument is the type key (i_mem_type_pk) and the second the
                // device key (i_mdz_device_pk); for example, (5, 12) finds the row with type 5 on
                // device 12.
                model = db.base_mdz_device_info_mem.FirstOrDefault(p => p.i_mem_type_pk == pk&& p.i_mdz_device_pk==devicePk);

                if (model == null)
                {
                    return null;
                }


            }
            return model;
        }



        /// <summary>
        /// 获取全部门组设备类型记录
        /// </summary>
        /// <returns></returns>
        public List<base_mdz_device_info_mem> GetMdzInfoDeviceMemTypeSetModelList()
        {
            List<base_mdz_device_info_mem> mlist = null;

            using (GarviTro.zenraren_vip_proEntitiesConn db = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // Loads every device-type row with no filter; an empty table gives an empty list.
                mlist = db.base_mdz_device_info_mem.ToList();

                if (mlist == null)
                {
                    return null;
                }


            }
            return mlist;
        }


        /// <summary>
        /// 根据设备主键和类型获取记录
        /// </summary>
        /// <param name="pk"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public base_mdz_device_info_mem GetMdzInfoDeviceMemTypeByTypeAndDevice(int pk, int type)
        {
            base_mdz_device_info_mem mlist = null;

            using (GarviTro.zenraren_vip_proEntitiesConn db = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // Same filter as GetMdzInfoDeviceMemTypeSetInfo with the arguments the other way
                // round: pk is the device key and type the type key, so (12, 5) here finds the
                // same row as (5, 12) there.
                mlist = db.base_mdz_device_info_mem.FirstOrDefault(p => p.i_mdz_device_pk == pk && p.i_mem_type_pk == type);

                if (mlist == null)
                {
                    return null;
                }


            }
            return mlist;
        }
        #endregion

    }
}
