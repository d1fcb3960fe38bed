/*
 * Reads and writes shortcut-key setting rows through an Entity Framework context, using one shared
 * instance of the manager. Each method opens its own zenraren_vip_proEntitiesConn, does one query
 * or one change, and disposes the context before returning. As a result, entities handed out are
 * no longer tracked, so edits must be sent back through UpdateShortcutKeySet. Lookups are by
 * primary key, by module number plus key, by key alone, by module alone, or by the value resolved
 * from this machine's MAC address.
 */
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using QuaviNex.Common;

namespace GarviTro.BLL.BaseDataManagement
{
    public class ShortCutKeyManager
    {
        /// <summary>
        /// The instance is created eagerly when the type loads, and the class keeps no other
        /// fields, so every caller shares one stateless object.
        /// </summary>
        static ShortCutKeyManager instance = new ShortCutKeyManager(); public static ShortCutKeyManager Instance { get { return instance; } }

        #region 基本操作
        /// <summary>
        /// 新增
        /// </summary>
        public bool AddShortcutKeySet(base_shortcut_key_set model)
        {
            bool result = false;
            // SaveChanges returns the number of rows written, so one inserted row gives true;
            // database errors surface as exceptions rather than as false.
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                db.base_shortcut_key_set.Add(model);
                if (db.SaveChanges() > 0) { result = true; }
            }
            return result;
        }
        /// <summary>
        /// 修改
        /// </summary>
        public bool UpdateShortcutKeySet(base_shortcut_key_set model)
        {
            if (model == null) { return false; }
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Attaching and then marking the entity Modified writes every column from model
                // without loading the row first, so unset properties overwrite stored values. The
                // row is located by the model's key.
                db.base_shortcut_key_set.Attach(model);
                db.Entry<base_shortcut_key_set>(model).State = System.Data.Entity.EntityState.Modified;
                if (db.SaveChanges() > 0) { result = true; }
            }
            return result;
        }
        /// <summary>
        /// 删除
        /// </summary>
        public bool DeleteShortcutKeySet(int pk)
        {
            bool result = false;
            base_shortcut_key_set model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The row must be loaded before Remove can act on it. An unknown pk returns false,
                // and the using block still disposes the context on that early return.
                model = db.base_shortcut_key_set.FirstOrDefault(t => t.pk == pk);
                if (model == null) { return false; }
                db.base_shortcut_key_set.Remove(model);
                if (db.SaveChanges() > 0) { result = true; }
            }
            return result;
        }
        /// <summary>
        /// 获取一个model
        /// </summary>
        public base_shortcut_key_set GetShortcutKeySetModel(int pk)
        {
            base_shortcut_key_set model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The returned entity is detached once the context is disposed, and null means no
                // row has that pk.
                model = db.base_shortcut_key_set.FirstOrDefault(t => t.pk == pk);
                if (model == null) { return null; }
            }
            return model;
        }
        /// <summary>
        /// 根据本机站点查询快捷键集合
        /// </summary>
        public List<base_shortcut_key_set> GetShortcutKeySetModelList()
        {
            // The MAC address is turned into a value through ClientSiteManager, and that value is
            // matched against the v_mac_address column below.
            string strLocalAddress = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
            List<base_shortcut_key_set> list = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Rows with a null or empty v_mac_address are always excluded. If the resolved
                // value is null or empty, the result is an empty list rather than null.
                list = db.base_shortcut_key_set.Where(t => string.IsNullOrEmpty(t.v_mac_address) == false && t.v_mac_address == strLocalAddress).ToList();
            }
            return list;
        }
        #endregion
        #region 业务操作
        /// <summary>
        /// 根据模块编号和快捷键查询快捷键
        /// </summary>
        /// <param name="gnmkNo">模块编号</param>
        /// <param name="kjj">快捷键</param>
        public base_shortcut_key_set GetShortcutKeySetModelByNoKjj(string gnmkNo, string kjj)
        {
            base_shortcut_key_set model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The module number and the key must both match. If several rows match,
                // FirstOrDefault has no ordering, so which row comes back is not fixed.
                model = db.base_shortcut_key_set.FirstOrDefault(t => t.v_gnmk_no == gnmkNo && t.v_kjj == kjj);
                if (model == null) { return null; }
            }
            return model;
        }
        #endregion
        /// <summary>
        /// 根据快捷键查询对象
        /// </summary>
        /// <param name="kjj">快捷键</param>
        public base_shortcut_key_set getkjjszModelByKjj(string kjj)
        {
            base_shortcut_key_set model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Only the key is compared, so a key assigned in several modules yields just one
                // of those rows, in no set order.
                model = db.base_shortcut_key_set.FirstOrDefault(t => t.v_kjj == kjj);
                if (model == null) { return null; }
            }
            return model;
        }
        /// <summary>
        /// 根据功能编码查询对象
        /// </summary>
        /// <param name="gnmkNo">功能编码</param>
        public base_shortcut_key_set getkjjszModelByGnmkNo(string gnmkNo)
        {
            base_shortcut_key_set model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Only the module number is compared. A module with several keys yields one
                // arbitrary row, and null means none was found.
                model = db.base_shortcut_key_set.FirstOrDefault(t => t.v_gnmk_no == gnmkNo);
                if (model == null) { return null; }
            }
            return model;
        }
    }
}
