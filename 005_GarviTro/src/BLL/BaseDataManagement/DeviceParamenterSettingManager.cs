/*
 * Reads and writes rows of the base_basic_device_parameter table, a key/value store whose rows
 * also carry a v_mac column, through Entity Framework. Every method opens its own
 * zenraren_vip_proEntitiesConn in a using block, runs one query or save, then disposes it, so no
 * context or tracked entity is shared between calls and returned models are detached. Callers
 * reach the methods through the static Instance. Rows whose v_mac is "Local" act as shared values:
 * SetJccsValue creates one when a key is missing, and jccsGetModelList returns them alongside the
 * rows for the requested MAC.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Entity;
using GarviTro;

namespace GarviTro.BLL.BaseDataManagement
{
    /// <summary>
    /// 基础数据设备参数设置管理
    /// </summary>
    public class DeviceParamenterSettingManager
    {
        public static DeviceParamenterSettingManager Instance { get { return instance; } }
        /// <summary>
        /// Built during static initialisation; the class keeps no other state, so the shared
        /// instance only groups the methods.
        /// </summary>
        private static DeviceParamenterSettingManager instance = new DeviceParamenterSettingManager();

        #region 基础数据设备参数设置

        /// <summary>
        /// 添加基础数据设备参数设置数据

        /// </summary>
        /// <param name="model">参数模型</param>
        public bool jccsAdd(base_basic_device_parameter model)
        {
            // Returns true when SaveChanges reports at least one written row; exceptions from the
            // save propagate to the caller instead of becoming false.
            bool resultValue = false;
            using (zenraren_vip_proEntitiesConn dbc = new zenraren_vip_proEntitiesConn())
            {
                dbc.base_basic_device_parameter.Add(model);
                //将数据插入数据库之中
                resultValue = dbc.SaveChanges() > 0;
            }
            return resultValue;

        }

        /// <summary>
        /// 根据设备名称,锁定读头的标识key值，批量移除数据

        /// </summary>
        /// <param name="strKey">锁定读头的标识key值</param>
        public bool jccsRemoveLockReader(string strKey)
        {
            bool resultValue = false;
            using (zenraren_vip_proEntitiesConn dbc = new zenraren_vip_proEntitiesConn())
            {
                //根据条件，搜索得到的数据对应的pk值，进行分组，每组去除第一条元素，保留其他重复元素
                var pks = dbc.base_basic_device_parameter.Where(p => p.v_key == strKey).ToList().GroupBy(d => d.v_mac).Select(d => d.FirstOrDefault()).ToList();

                //将pk值转移到queryPks集合之中
                var queryPks = new List<int>();
                foreach (var p in pks)
                {
                    queryPks.Add(p.pk);
                }

                //最后取得 所有在前面条件筛选下来的结果集 且 不在后面条件中筛选下来的pk值之内 的集合，然后批量移除
                var lockReader = dbc.base_basic_device_parameter.Where(p => p.v_key == strKey && queryPks.Contains(p.pk) == false).ToList();
                if (lockReader != null && lockReader.Count > 0)
                {
                    lockReader.ToList();
                    // BulkDelete runs its own delete statement rather than tracking changes, so
                    // the SaveChanges after it has nothing left to save; the rows are gone once it
                    // returns.
                    dbc.BulkDelete(lockReader);
                    dbc.SaveChanges();
                    // True only when duplicates existed; a key whose rows all have distinct v_mac
                    // values, or no rows at all, returns false.
                    resultValue = true;
                }


            }
            return resultValue;
        }

        /// <summary>
        /// 更新基础数据设备参数设置数据

        /// </summary>
        /// <param name="model">参数模型</param>
        public bool jccsUpdate(base_basic_device_parameter model)
        {
            if (model == null)
            {
                return false;
            }
            bool resultValue = false;
            using (zenraren_vip_proEntitiesConn dbc = new zenraren_vip_proEntitiesConn())
            {
                // Attaching and marking Modified writes every mapped column from the caller's
                // object, so fields left unset on model overwrite stored values; the row is
                // matched by model's key, with no prior read.
                dbc.base_basic_device_parameter.Attach(model);
                dbc.Entry<base_basic_device_parameter>(model).State = EntityState.Modified;
                resultValue = dbc.SaveChanges() > 0;
            }
            return resultValue;

        }

        /// <summary>
        /// 根据基础数据设备参数设置删除
        /// </summary>
        /// <param name="modelPk">模型对应的pk值</param>
        public bool jccsDelete(int modelPk)
        {
            bool resultValue = false;
            using (zenraren_vip_proEntitiesConn dbc = new zenraren_vip_proEntitiesConn())
            {
                // The row is read first so that an unknown pk returns false without issuing a
                // delete.
                base_basic_device_parameter model = dbc.base_basic_device_parameter.FirstOrDefault(p => p.pk == modelPk);
                if (model != null)
                {
                    dbc.base_basic_device_parameter.Remove(model);
                    resultValue = dbc.SaveChanges() > 0;
                }
            }
            return resultValue;

        }

        /// <summary>
        /// 根据pk值获取基础数据设备参数设置数据

        /// </summary>
        /// <param name="pk">模型对应的pk值</param>
        /// <returns>参数模型</returns>
        public base_basic_device_parameter jccsGetModel(int pk)
        {
            base_basic_device_parameter model = null;
            using (zenraren_vip_proEntitiesConn dbc = new zenraren_vip_proEntitiesConn())
            {
                // Null when no row has this pk; the returned entity is no longer tracked once the
                // context is disposed.
                model = dbc.base_basic_device_parameter.FirstOrDefault(p => p.pk == pk);
            }
            return model;
        }

        /// <summary>
        /// 根据参数键获取基础数据设备参数设置数据

        /// </summary>
        /// <param name="key">参数键</param>
        /// <returns>参数模型</returns>
        public base_basic_device_parameter jccsGetModel(string key)
        {
            base_basic_device_parameter model = null;
            using (zenraren_vip_proEntitiesConn dbc = new zenraren_vip_proEntitiesConn())
            {
                // Matches on v_key alone, so when several MAC rows share the key, whichever row
                // the database returns first is used.
                model = dbc.base_basic_device_parameter.FirstOrDefault(p => p.v_key == key);
            }
            return model;
        }

        /// <summary>
        /// 根据参数键获设备参数设置List数据

        /// </summary>
        /// <param name="key">参数键</param>
        /// <returns>参数模型</returns>
        public List<base_basic_device_parameter> jccsGetModelListByKey(string key)
        {
            List<base_basic_device_parameter> modelList = null;
            using (zenraren_vip_proEntitiesConn dbc = new zenraren_vip_proEntitiesConn())
            {
                // Includes rows for every MAC with this key; an unmatched key yields an empty
                // list, not null.
                modelList = dbc.base_basic_device_parameter.Where(p => p.v_key == key).ToList();
            }
            return modelList;
        }

        /// <summary>
        /// 取得基础数据设备参数设置数据
        /// </summary>
        public List<base_basic_device_parameter> jccsGetTotalModelList()
        {
            List<base_basic_device_parameter> modelList = null;
            using (zenraren_vip_proEntitiesConn dbc = new zenraren_vip_proEntitiesConn())
            {
                modelList = dbc.base_basic_device_parameter.ToList();
            }
            return modelList;
        }

        /// <summary>
        /// 根据唯一标识得到对应的值

        /// </summary>
        /// <param name="key">唯一标识</param>
        /// <returns>结果值</returns>
        public string GetJccsValueByKey(string key)
        {
            base_basic_device_parameter model = null;
            using (zenraren_vip_proEntitiesConn dbc = new zenraren_vip_proEntitiesConn())
            {
                model = dbc.base_basic_device_parameter.FirstOrDefault(p => p.v_key == key);
            }
            
            // Null is returned both for a missing key and for a row whose v_value is null, so
            // callers cannot tell these apart.
            if (model != null)
            {
                return model.v_value;
            }

            return null;
        }

        /// <summary>
        /// 根据对应的唯一标识和值设置参数

        /// </summary>
        /// <param name="key">对应的唯一标识</param>
        /// <param name="value">参数的值</param>
        /// <returns>返回成功与否</returns>
        public bool SetJccsValue(string key, string value)
        {
            bool bResult = false;
            base_basic_device_parameter model = null;

            using (zenraren_vip_proEntitiesConn dbc = new zenraren_vip_proEntitiesConn())
            {
                // The lookup ignores v_mac, so an existing row for any MAC, not only a "Local"
                // one, receives the new value.
                model = dbc.base_basic_device_parameter.FirstOrDefault(p => p.v_key == key);
                if (model != null)
                {
                    model.v_value = value;
                    dbc.base_basic_device_parameter.Attach(model);
                    // Marking the entity Modified writes every column back, not just v_value.
                    dbc.Entry<base_basic_device_parameter>(model).State = EntityState.Modified;
                    bResult = dbc.SaveChanges() > 0;
                }
                else
                {
                    model = new base_basic_device_parameter();
                    model.v_value = value;
                    model.v_key = key;
                    // New rows are stored as "Local", which makes them visible to jccsGetModelList
                    // for every MAC.
                    model.v_mac = "Local";


                    dbc.base_basic_device_parameter.Add(model);
                    bResult = dbc.SaveChanges() > 0;
                }
            }
            return bResult;
        }


        /// <summary>
        /// 根据读头mac地址得到基础数据设备参数设置List数据

        /// </summary>
        /// <param name="strMacAddress">读头mac地址</param>
        /// <returns>参数模型</returns>
        public List<base_basic_device_parameter> jccsGetModelList(string strMacAddress)
        {
            List<base_basic_device_parameter> modelList = null;
            using (zenraren_vip_proEntitiesConn dbc = new zenraren_vip_proEntitiesConn())
            {
                // Example: MAC "AA" returns rows tagged "AA" plus all "Local" rows, so the same
                // key can appear twice and the caller must choose between them.
                modelList = dbc.base_basic_device_parameter.Where(p => p.v_mac == strMacAddress || p.v_mac == "Local").ToList();
            }
            return modelList;
        }

        #endregion

        /// <summary>
        /// 查找在基础数据设备参数设置表中中是否存在数据

        /// </summary>
        /// <param name="strKey">设定指标的Key</param>
        /// <returns></returns>
        public bool jccsIsExistDataByKey(string strKey)
        {
            List<base_basic_device_parameter> modelList = null;
            using (zenraren_vip_proEntitiesConn dbc = new zenraren_vip_proEntitiesConn())
            {
                // The full match list is materialised only to test whether it is empty; one or
                // more rows gives true.
                modelList = dbc.base_basic_device_parameter.Where(p => p.v_key == strKey && p.v_mac.ToUpper() == "Local").ToList();
            }
            if (modelList == null || modelList.Count == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 查找在基础数据设备参数设置表中中是否存在数据

        /// </summary>
        /// <param name="strKey">设定指标的Key</param>
        /// <returns></returns>
        public bool jccsIsExistDataByKey(string strKey, string strMacAddress)
        {
            List<base_basic_device_parameter> modelList = null;
            using (zenraren_vip_proEntitiesConn dbc = new zenraren_vip_proEntitiesConn())
            {
                // v_mac must equal strMacAddress exactly, so "Local" rows count only when "Local"
                // itself is passed.
                modelList = dbc.base_basic_device_parameter.Where(p => p.v_key == strKey && p.v_mac == strMacAddress).ToList();
            }
            if (modelList == null || modelList.Count == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 根据唯一标识键和Mac标识获取基础数据设备参数设置数据

        /// </summary>
        /// <param name="strKey">唯一标识键</param>
        /// <param name="strMacAddress">Mac标识</param>
        /// <returns>参数模型</returns>
        public base_basic_device_parameter jccsGetModel(string strKey, string strMacAddress)
        {
            base_basic_device_parameter model = null;
            using (zenraren_vip_proEntitiesConn dbc = new zenraren_vip_proEntitiesConn())
            {
                // No fallback to the "Local" row: an absent key/MAC pair returns null even when a
                // shared value exists for the key.
                model = dbc.base_basic_device_parameter.FirstOrDefault(p => p.v_key == strKey && p.v_mac == strMacAddress);
            }
            return model;
        }
    }
}
