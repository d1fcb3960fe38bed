/*
 * Stores and reads key/value parameter rows in the mem_basic_parameter table through one shared
 * instance. Each method opens its own entity context in a using block and disposes it before
 * returning, so entities it returns are no longer tracked by any context. A row is found either by
 * pk or by v_key paired with v_mac, where "ALL" marks a row shared by every machine. Lookups by
 * key alone ignore v_mac, while the list and value-with-fallback lookups combine a machine's own
 * rows with its "ALL" rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarviTro.BLL.MemberManagement
{
    /// <summary>
    /// 会员参数设置 对象 操作类
    /// </summary>
    public class MemberParameterSettingManager
    {
        /// <summary>
        /// 静态实例
        /// </summary>
        private static MemberParameterSettingManager instance = new MemberParameterSettingManager();
        /// <summary>
        /// 对象客户化参数设置（会员卡参数设置） 实体对象初始化实例方法
        /// </summary>
        public static MemberParameterSettingManager Instance
        {
            // The instance is created when the type initializes and holds no fields, so every call
            // works on its own and callers share nothing between calls.
            get { return instance; }
        }

        #region 添加 、修改 、删除 、查询

        

        /// <summary>
        /// 添加 会员卡参数实体对象到数据库
        /// </summary>
        /// <param name="model">会员卡参数实体类对象</param>
        /// <returns>true成功 false失败</returns>
        public bool jccsAdd(mem_basic_parameter model)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn ent = new zenraren_vip_proEntitiesConn())
            {
                // Duplicates are judged on the (v_key, v_mac) pair, so key "X" with mac "ALL" and
                // key "X" with mac "M1" can both be stored.
                var param = ent.mem_basic_parameter.FirstOrDefault(u => u.v_key == model.v_key && u.v_mac == model.v_mac);
                if (param == null)
                {
                    // A creation time the caller already set is kept; only a null one is filled
                    // with the current time.
                    if(!model.t_create_time.HasValue)
                    { model.t_create_time = DateTime.Now; }
                    ent.mem_basic_parameter.Add(model);
                    result = ent.SaveChanges() > 0;
                }else
                {
                    // When the pair already exists, the stored row is left unchanged and the call
                    // still reports true, so a different v_value in model is not written.
                    result = true;
                }
              
            }
            return result;
        }

        /// <summary>
        /// 修改会员卡参数对象到数据库
        /// </summary>
        /// <param name="model">需要修改的会员卡参数对象</param>
        /// <returns>true成功 false失败</returns>
        public bool jccsUpdate(mem_basic_parameter model)
        {
            if (model == null)
            {
                return false;
            }
            bool result = false;
            using (zenraren_vip_proEntitiesConn ent = new zenraren_vip_proEntitiesConn())
            {
                // Attaching and marking the entity Modified makes SaveChanges update every column
                // from model without reading the row first, so model must carry the pk of an
                // existing row.
                ent.mem_basic_parameter.Attach(model);
                ent.Entry(model).State = System.Data.Entity.EntityState.Modified;
                // True when at least one row was affected.
                result = ent.SaveChanges() > 0;
            }
            return result;
        }
        /// <summary>
        /// 删除会员卡参数对象到数据库
        /// </summary>
        /// <param name="modelPk">需要删除的会员卡参数对象唯一标识</param>
        /// <returns>true成功 false失败</returns>
        public bool jccsDelete(int modelPk)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn ent = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded first; an unknown pk returns false without calling
                // SaveChanges.
                var model = ent.mem_basic_parameter.FirstOrDefault(p => p.pk == modelPk);
                if (model == null)
                {
                    return false;
                }
                ent.mem_basic_parameter.Remove(model);
                result = ent.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 通过唯一数字标识查询会员卡参数对象
        /// </summary>
        /// <param name="pk">会员卡参数对象的唯一数字标识</param>
        /// <returns>会员卡参数对象</returns>
        public mem_basic_parameter jccsGetModel(int pk)
        {
            mem_basic_parameter result = null;
            using (zenraren_vip_proEntitiesConn ent = new zenraren_vip_proEntitiesConn())
            {
                // FirstOrDefault gives null when no row has this pk.
                result = ent.mem_basic_parameter.FirstOrDefault(c => c.pk == pk);
            }
            return result;
        }
        /// <summary>
        /// 通过key值查询会员卡参数对象
        /// </summary>
        /// <param name="key">会员卡参数对象的key</param>
        /// <returns>会员卡参数对象</returns>
        public mem_basic_parameter jccsGetModel(string key)
        {
            mem_basic_parameter result = null;
            using (zenraren_vip_proEntitiesConn ent = new zenraren_vip_proEntitiesConn())
            {
                // Only the key is matched, so when rows for several machines share the key, the
                // first row the query returns is used.
                result = ent.mem_basic_parameter.FirstOrDefault(c => c.v_key == key);
            }
            return result;
        }

        /// <summary>
        /// With the default mac, a one-argument call reads only the shared "ALL" row and falls back
        /// to nothing else.
        /// </summary>
        public mem_basic_parameter GetMemParamsModel(string key, string mac = "ALL")
        {
            mem_basic_parameter result = null;
            using (zenraren_vip_proEntitiesConn ent = new zenraren_vip_proEntitiesConn())
            {
                result = ent.mem_basic_parameter.FirstOrDefault(c => c.v_key == key && c.v_mac==mac);
            }
            return result;
        }

        /// <summary>
        /// 通过key值查询value
        /// </summary>
        /// <param name="key">会员卡参数对象的key</param>
        /// <returns>value值</returns>
        public string GetJccsValueByKey(string key)
        {
            mem_basic_parameter result = null;
            using (zenraren_vip_proEntitiesConn ent = new zenraren_vip_proEntitiesConn())
            {
                result = ent.mem_basic_parameter.FirstOrDefault(c => c.v_key == key);
            }
            // Null tells the caller that no row exists for the key.
            if(result != null)
            {
                return result.v_value;
            }
            return null;
        }

        /// <summary>
        /// 通过对应的mac地址查询出会员卡参数对象
        /// </summary>
        /// <param name="strMacAddress">查找的mac地址</param>
        /// <returns>会员卡参数对象</returns>
        public List<mem_basic_parameter> jccsGetModelList(string strMacAddress)
        {
            List<mem_basic_parameter> result = null;
            using (zenraren_vip_proEntitiesConn ent = new zenraren_vip_proEntitiesConn())
            {
                // Both the machine's rows and the "ALL" rows are returned, so one key can appear
                // twice; for example, mac "M1" can yield both an M1 row and an ALL row for "X".
                result = ent.mem_basic_parameter.Where(c => c.v_mac == strMacAddress || c.v_mac == "ALL").ToList();
            }
            return result;
        }
        /// <summary>
        /// 根据键值查找是否存在
        /// </summary>
        /// <param name="strKey">要查找出的键值</param>
        public bool jccsIsExistDataByKey(string strKey)
        {
            mem_basic_parameter model = null;
            using (zenraren_vip_proEntitiesConn ent = new zenraren_vip_proEntitiesConn())
            {
                // v_mac is ignored here, so a row stored for any machine makes the key count as
                // existing.
                model = ent.mem_basic_parameter.FirstOrDefault(c => c.v_key == strKey);
            }
            if (model == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 通过键值和mac地址查找是否存在
        /// </summary>
        /// <param name="strKey">要查找的键值</param>
        /// <param name="strMacAddress">查找的mac地址</param>
        public bool jccsIsExistDataByKeyAndMac(string strKey, string strMacAddress)
        {
            mem_basic_parameter model = null;
            using (zenraren_vip_proEntitiesConn ent = new zenraren_vip_proEntitiesConn())
            {
                // Only the exact pair counts; an "ALL" row matches only when strMacAddress is
                // itself "ALL".
                model = ent.mem_basic_parameter.FirstOrDefault(c => c.v_key == strKey && c.v_mac == strMacAddress);
            }
            if (model == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 通过键值和mac地址查找值
        /// </summary>
        /// <param name="strKey">要查找的键值</param>
        /// <param name="strMacAddress">查找的mac地址</param>
        public string jccsIsExistDataByKeyAndMacToValue(string strKey, string strMacAddress)
        {
            mem_basic_parameter model = null;
            using (zenraren_vip_proEntitiesConn ent = new zenraren_vip_proEntitiesConn())
            {
                // The machine's own row takes precedence, and the "ALL" row is read only when no
                // machine-specific row exists.
                model = ent.mem_basic_parameter.FirstOrDefault(c => c.v_key == strKey && c.v_mac == strMacAddress);
                if (model == null)
                {
                    model = ent.mem_basic_parameter.FirstOrDefault(c => c.v_key == strKey && c.v_mac == "ALL");
                }

                if (model == null)
                {
                    // An empty string, not null as in GetJccsValueByKey, is returned when neither
                    // row exists.
                    return "";
                }
            }
            // v_value is read after the context is disposed; the entity was already loaded, so no
            // further query is made.
            return model.v_value;
        }

        #endregion
    }
}
