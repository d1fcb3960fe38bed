/*
 * Provides create, read, update and delete access to the sys_data_backup table through one shared
 * instance. Every method opens and disposes its own zenraren_vip_proEntitiesConn context, so calls
 * share no state and returned rows are not attached to any live context. Updates overwrite the
 * whole row by key, and deletes look the row up before removing it.
 */
using System.Collections.Generic;
using System.Linq;

namespace GarviTro.BLL.SystemManagement
{
    /// <summary>
    ///  数据库管理功能类
    /// </summary>
    public class DataBaseManager
    {
        /// <summary>
        /// Built once at type initialization and returned by Instance; it holds no data of its own.
        /// </summary>
        private static DataBaseManager instance=new DataBaseManager();
        public static DataBaseManager Instance
        {
            get {
                return instance; 
            }
        }

//************数据备份**************

        /// <summary>
        ///  添加数据备份
        /// </summary>
        /// <param name="model">sys_data_backup 实体</param>
        /// <returns>成功或失败</returns>
        public bool AddDataBackupModel(sys_data_backup model)
        {
            bool b = false;
            using (zenraren_vip_proEntitiesConn DB=new zenraren_vip_proEntitiesConn()) {
                DB.sys_data_backup.Add(model);
                // SaveChanges counts the rows written, so a successful insert of one backup record
                // yields 1 and true.
                b=DB.SaveChanges()>0;
            }
            return b;
        }

        /// <summary>
        ///  修改数据备份
        /// </summary>
        /// <param name="model">sys_data_backup 实体</param>
        /// <returns>成功或失败</returns>
        public bool UpdateDataBackupModel(sys_data_backup model)
        {
            if (model == null)
                return false;
            bool b = false;
            using (zenraren_vip_proEntitiesConn DB=new zenraren_vip_proEntitiesConn()) {
                // Attaching and marking the entity Modified updates all columns for the model's pk
                // without reading the row first, so a partly filled model overwrites stored values
                // with its defaults.
                DB.sys_data_backup.Attach(model);
                DB.Entry(model).State = System.Data.Entity.EntityState.Modified;
                b = DB.SaveChanges() > 0;
            }
            return b;
        }

        /// <summary>
        ///  删除数据备份
        /// </summary>
        /// <param name="pk">主键</param>
        /// <returns>成功或失败</returns>
        public bool DeleteDataBackupModel(int pk)
        {
            bool b = false;
            sys_data_backup model = null;
            using (zenraren_vip_proEntitiesConn DB=new zenraren_vip_proEntitiesConn()) {
                // A missing pk returns false without calling SaveChanges; otherwise the loaded row
                // is removed and deleted on save.
                model = (from n in DB.sys_data_backup where n.pk == pk select n).FirstOrDefault<sys_data_backup>();
                if (model == null)
                    return false;
                DB.sys_data_backup.Remove(model);
                b = DB.SaveChanges() > 0;
            }
            return b;
        }

        /// <summary>
        /// 获取数据备份
        /// </summary>
        /// <param name="pk">主键</param>
        /// <returns>sys_data_backup 实体</returns>
        public sys_data_backup GetDataBackupModel(int pk)
        {
            sys_data_backup model = null;
            using (zenraren_vip_proEntitiesConn DB=new zenraren_vip_proEntitiesConn())
            {
                model = (from n in DB.sys_data_backup where n.pk == pk select n).FirstOrDefault<sys_data_backup>();
                if (model == null)
                    return null;
            }
            return model;
        }
        
        /// <summary>
        /// 获取数据备份列表
        /// </summary>
        /// <returns>sys_data_backup 实体列表或Null</returns>
        public List<sys_data_backup> GetDataBackupModelList()
        {
            List<sys_data_backup> list = null;
            using (zenraren_vip_proEntitiesConn DB=new zenraren_vip_proEntitiesConn()) {
                // ToList runs the query before the context is disposed, so the list holds every
                // backup row and is empty, not null, when the table has none.
                list = DB.sys_data_backup.ToList();
            }
            return list;
        }
    }
}
