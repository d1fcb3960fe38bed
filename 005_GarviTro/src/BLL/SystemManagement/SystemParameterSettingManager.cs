/*
 * Reads and writes rows of the sys_basic_parameter table, each holding a key, a value and a v_mac
 * scope that is either one machine's MAC address or shared ("ALL" or empty). Every method opens
 * its own context and disposes it before returning, so the class keeps no state between calls and
 * returned entities are no longer tracked. Lookups come in three kinds: by key alone, by key with
 * an exact v_mac, and by key with the shared-row rule of xtszGetModelValue. jccsAdd and
 * jccsGetModel(string) catch every exception and answer false or null, while the other methods let
 * database errors reach the caller.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Data;
using System.Data.Common;

namespace GarviTro.BLL.SystemManagement
{
    /// <summary>
    /// 系统参数设置管理类
    /// </summary>
    public class SystemParameterSettingManager
    {
        /// <summary>
        /// Created once when the type is first used; the class holds no other fields, so all
        /// callers can share this one instance.
        /// </summary>
        private static SystemParameterSettingManager instance = new SystemParameterSettingManager();

        /// <summary>
        /// 获得业务类实例
        /// </summary>
        public static SystemParameterSettingManager Instance
        {
            get
            {
                return SystemParameterSettingManager.instance;
            }
        }

        /// <summary>
        /// 新建
        /// </summary>
        /// <param name="model">要新建的实体Model</param>
        /// <returns>成功返回true，失败或已经存在返回false</returns>
        public bool jccsAdd(sys_basic_parameter model)
        {
            bool bResult = false;
            try
            {
                using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
                {
                    // The duplicate check looks at v_key only, so a key already stored under any
                    // v_mac, shared or machine-specific, blocks the insert and the method returns
                    // false without writing.
                    if (entity.sys_basic_parameter.FirstOrDefault(r => r.v_key == model.v_key) == null)
                    {
                        entity.sys_basic_parameter.Add(model);
                        // SaveChanges reports the number of rows written, so true means the insert
                        // reached the database; a database error falls into the empty catch and
                        // leaves the result false.
                        bResult = entity.SaveChanges() > 0;
                    }
                }
            }
            catch
            {

            }

            return bResult;
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="model">要修改的实体Model</param>
        /// <returns>成功返回true，失败或已经存在返回false -------需要有主键</returns>
        public bool jccsUpdate(sys_basic_parameter model)
        {
            if (model == null)
            {
                return false;
            }

            bool bResult = false;

            using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
            {
                // Attaching and then marking the entry Modified makes the save update every mapped
                // column from the model, keyed by its pk, with no read first, so properties left
                // unset in the model overwrite the stored values. If no row has that pk, Entity
                // Framework throws on save rather than returning zero, and this method does not
                // catch it.
                entity.sys_basic_parameter.Attach(model);
                entity.Entry(model).State = EntityState.Modified;
                bResult = entity.SaveChanges() > 0;
            }

            return bResult;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="modelPk">要删除的实体主键</param>
        /// <returns>成功返回true，失败或已经存在返回false</returns>
        public bool jccsDelete(int modelPk)
        {
            bool bResult = false;
            using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded first because Remove needs a tracked entity; a pk with no row
                // skips the save and returns false.
                var guidInfo = entity.sys_basic_parameter.FirstOrDefault(r => r.pk == modelPk);

                if (guidInfo != null)
                {
                    entity.sys_basic_parameter.Remove(guidInfo);
                    bResult = entity.SaveChanges() > 0;
                }
            }

            return bResult;
        }

        /// <summary>
        /// 得到实体
        /// </summary>
        /// <param name="pk">主键</param>
        /// <returns>Model实体</returns>
        public sys_basic_parameter jccsGetModel(int pk)
        {
            sys_basic_parameter model = null;
            using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
            {
                // Gives null when no row has this pk.
                model = entity.sys_basic_parameter.FirstOrDefault(r => r.pk == pk);
            }

            return model;
        }

        /// <summary>
        /// 得到实体
        /// </summary>
        /// <param name="key">key</param>
        /// <returns>Model实体</returns>
        public sys_basic_parameter jccsGetModel(string key)
        {
            sys_basic_parameter model = null;
            try
            {
                using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
                {
                    // Matches the key under any v_mac; when one key has several rows, which one
                    // comes back is not fixed because the query has no ordering.
                    model = entity.sys_basic_parameter.FirstOrDefault(r => r.v_key == key);
                }
            }
            catch
            {

            }

            return model;
        }

        public sys_basic_parameter jccsGetModelByKeymMac(string key, string strMacAddress = "ALL")
        {
            sys_basic_parameter model = null;
            using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
            {
                // An exact comparison: the default "ALL" finds only rows stored as "ALL", not the
                // empty-v_mac shared rows that xtszGetModelValue also accepts.
                model = entity.sys_basic_parameter.FirstOrDefault(r => r.v_key == key && r.v_mac == strMacAddress);
            }

            return model;
        }

        /// <summary>
        /// 更据key获取属性的 值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetJccsValueByKey(string key)
        {
            sys_basic_parameter model = null;

            using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
            {
                // Same lookup as jccsGetModel(string) but without the catch, so a database error
                // propagates; a missing key gives null rather than an empty string.
                model = entity.sys_basic_parameter.FirstOrDefault(r => r.v_key == key);
            }

            if (model != null)
            {
                return model.v_value;
            }
            return null;
        }

        /// <summary>
        /// 获得业务实体列表
        /// </summary>
        /// <param name="strMacAddress">MAC地址</param>
        /// <returns>list类型</returns>
        public List<sys_basic_parameter> jccsGetModelList(string strMacAddress)
        {
            List<sys_basic_parameter> list = null;
            using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
            {
                // The result mixes the machine's own rows with the shared rows ("ALL", or empty as
                // the start seeds them), so the same key can appear twice. Callers choose which wins.
                list = entity.sys_basic_parameter.Where(r => r.v_mac == strMacAddress || r.v_mac=="ALL" || r.v_mac == "").ToList();
            }

            return list;
        }

        /// <summary>
        /// 根据key获取实体列表
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public List<sys_basic_parameter> jccsKeyGetModelList(string key)
        {
            List<sys_basic_parameter> list = null;
            using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
            {
                // Returns every row for the key across all v_mac values, as an empty list when
                // none exist.
                list = entity.sys_basic_parameter.Where(r => r.v_key == key).ToList();
            }

            return list;
        }

        /// <summary>
        /// 判断指定key的参数是否存在数据
        /// </summary>
        /// <param name="strKey"></param>
        public bool jccsIsExistDataByKey(string strKey)
        {
            List<sys_basic_parameter> list = null;
            using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
            {
                // True when at least one row for the key exists under any v_mac; the method below
                // narrows this to one exact v_mac.
                list = entity.sys_basic_parameter.Where(r => r.v_key == strKey).ToList();
            }

            if (list == null || list.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 判断指定key的参数是否存在数据
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="strMacAddress"></param>
        /// <returns></returns>
        public bool jccsIsExistDataByKeyAndMac(string strKey,string strMacAddress)
        {
            List<sys_basic_parameter> list = null;
            using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
            {
                // Exact v_mac match, so asking with "ALL" does not count rows stored with an empty
                // v_mac.
                list = entity.sys_basic_parameter.Where(r => r.v_key == strKey && r.v_mac==strMacAddress).ToList();
            }

            if (list == null || list.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 根据key和MAC地址获取   精灵天气的相关的环境变量 属性信息
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        public string xtszGetModelValue(string strKey,string strMacAddress="ALL")
        {
            // Null or empty is mapped to "ALL" here, which the optional default alone does not
            // cover. "ALL" also finds the shared rows the start seeds with an empty v_mac.
            if (string.IsNullOrEmpty(strMacAddress))
            {
                strMacAddress = "ALL";  //默认全部所有管理局
            }
            string result = null;

            using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
            {
                // Because && binds tighter than ||, the filter reads: v_mac equals strMacAddress,
                // or strMacAddress is "ALL" and v_mac is empty. For key "K" and MAC "AA-BB", only
                // rows stored under "AA-BB" qualify, and with none the result is null, since
                // shared rows are not used as a fallback. For a null MAC, the value becomes "ALL"
                // above, and rows stored as "ALL" or "" both qualify.
                List<sys_basic_parameter> list =  entity.sys_basic_parameter.Where(r => r.v_key == strKey && (r.v_mac==strMacAddress || strMacAddress == "ALL" && r.v_mac == "")).ToList();
                if (list!=null && list.Count>0)
                {
                    // When several rows qualify, the first one the unordered query returns
                    // supplies the value.
                    result = list[0].v_value;
                }
            }

            return result;
        }
    }
}
