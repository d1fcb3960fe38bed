/*
 * Reads and writes key/value parameter rows in the business_parameter_setting table, where v_mac
 * scopes a row to one terminal address and an empty v_mac marks the shared row for a key. Every
 * method opens its own context inside a using block and disposes it before returning, so returned
 * entities are detached and calls share no state. Lookups that take an address usually load the
 * shared row first and then replace it with the address-specific row, without falling back.
 * RemoveParamsForKey and DeleteParamByKey remove duplicate rows for a key, and
 * DeleteKeyParameterModelList removes every row for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;

namespace GarviTro.BLL.FrontSettingManagement
{
    /// <summary>
    /// 前端参数配置管理
    /// </summary>
    public class FrontOfficeParameterSettingManager
    {
        /// <summary>
        /// The class has no fields, so this single instance holds no state and concurrent callers
        /// only share the database.
        /// </summary>
        public static FrontOfficeParameterSettingManager Instance { get; } = new FrontOfficeParameterSettingManager();

        /// <summary>
        /// 保存参数
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddParameter(business_parameter_setting model)
        {
            // Exceptions from Add or SaveChanges are not caught here and reach the caller.
            bool result = false;
            // Disposing the context ends tracking, so later changes to model are not saved unless
            // it is passed to UpdateParameter.
            using(zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
            {
                entity.business_parameter_setting.Add(model);
                result = entity.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 移除参数配置
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        public bool RemoveParamsForKey(string strKey)
        {
            bool result = false;
            using(zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
            {
                // Loads every row for the key, groups them in memory by v_mac and keeps the first
                // row of each group. For example, rows pk 1 (m1), 2 (m1) and 3 (m2) keep pks 1 and
                // 3. The query has no ordering, so the database decides which duplicate comes
                // first. Rows with a null v_mac form their own group.
                List<business_parameter_setting> lst = entity.business_parameter_setting.Where(d => d.v_key == strKey).ToList().GroupBy(d => d.v_mac).Select(d => d.FirstOrDefault()).ToList();
                List<int> pks = new List<int>();
                foreach(var model in lst)
                {
                    pks.Add(model.pk);
                }
                // Selects the rows for the key whose pk is not in the kept list. In the example
                // above this is only pk 2.
                List<business_parameter_setting> lstSettings = entity.business_parameter_setting.Where(d => d.v_key == strKey && pks.Contains(d.pk) == false).ToList();
                // When every address has only one row, nothing is deleted and the method returns
                // false.
                if(lstSettings != null && lstSettings.Count > 0)
                {
                   lstSettings.ToList();
                    // BulkDelete is called on the context with the duplicate rows, followed by
                    // SaveChanges. The result is true whenever duplicates were found, whatever
                    // SaveChanges reports.
                    entity.BulkDelete(lstSettings);
                    entity.SaveChanges();
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 更新参数数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateParameter(business_parameter_setting model)
        {
            // A null model returns false before any context is opened.
            if (model == null)
            {
                return false;
            }
            bool result = false;
            using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
            {
                // Attaches the detached model and marks it Modified, so every column is written
                // for the row with model.pk, including fields the caller left at default values.
                // Exceptions from SaveChanges are not caught here.
                entity.business_parameter_setting.Attach(model);
                entity.Entry(model).State = System.Data.Entity.EntityState.Modified;
                result = entity.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 删除参数数据
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteParameter(int pk)
        {
            bool result = false;
            business_parameter_setting model = null;
            using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
            {
                // A missing pk returns false without calling SaveChanges.
                model = entity.business_parameter_setting.FirstOrDefault(d => d.pk == pk);
                if (model == null)
                {
                    return false;
                }
                // The row must be loaded and tracked by this context before Remove can delete it.
                entity.business_parameter_setting.Remove(model);
                result = entity.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 通过键删除参数数据
        /// </summary>
        /// <param name="v_key"></param>
        /// <returns></returns>
        public bool DeleteParamByKey(string v_key)
        {
            bool result = false;
            try
            {
                List<business_parameter_setting> list = null;
                using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
                {
                    // All rows for the key are loaded with no ordering, so the database order
                    // decides which row survives.
                    list = entity.business_parameter_setting.Where(d => d.v_key == v_key).ToList();
                    // Exactly one row means there is nothing to prune, so the method returns
                    // false. Zero rows passes this check, and Skip(1) then yields an empty list,
                    // so the result is false.
                    if (list == null || list.Count == 1)
                    {
                        return false;
                    }
                    // Keeps the first row and queues the rest for deletion. With three rows for a
                    // key, two are deleted.
                    list = list.Skip(1).ToList();
                    if (list.Count > 0)
                    {
                        entity.BulkDelete(list);
                    }
                    // Returns true when rows were queued for deletion, even if SaveChanges reports
                    // no changes. Any exception is swallowed and the method returns false.
                    result = entity.SaveChanges() > 0 || list.Count > 0;
                }
            }
            catch
            {

            }
            return result;
        }

        /// <summary>
        /// 获取参数model
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public business_parameter_setting GetParameterModel(int pk)
        {
            business_parameter_setting model = null;
            using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
            {
                // Returns null when no row has this pk. A found entity is detached once the
                // context is disposed.
                model = entity.business_parameter_setting.FirstOrDefault(d => d.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 获取参数model列表
        /// </summary>
        /// <returns></returns>
        public List<business_parameter_setting> GetParameterModelList()
        {
            List<business_parameter_setting> list = null;
            using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
            {
                // Loads the whole table with no filter or paging.
                list = entity.business_parameter_setting.ToList();
            }
            return list;
        }

        /// <summary>
        /// 根据键 和 iP地址获取列表
        /// </summary>
        /// <param name="key"></param>
        /// <param name="mac"></param>
        /// <returns></returns>
        public List<business_parameter_setting> GetParameterModelList(string key, string mac)
        {
            List<business_parameter_setting> list = null;
            try
            {
                using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
                {
                    // Matches the key and the exact v_mac value. On a database error the method
                    // returns null instead of an empty list.
                    list = entity.business_parameter_setting.Where(d => d.v_key == key && d.v_mac == mac).ToList();
                }
            }
            catch
            {

            }
            return list;
        }

        /// <summary>
        ///  根据键 获取列表参数值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="macAddr"></param>
        /// <returns></returns>
        public business_parameter_setting GetParameterModelByKey(string key, string macAddr="")
        {
            business_parameter_setting model = null;
            try
            {
                using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
                {
                    // With no address, the lookup filters only on the key. It can return any row
                    // for that key, whether shared or terminal-specific, because there is no
                    // ordering.
                    if (string.IsNullOrEmpty(macAddr))
                    { 
                        model = entity.business_parameter_setting.FirstOrDefault(d=>d.v_key==key);
                    }
                    else
                    {
                        model = entity.business_parameter_setting.FirstOrDefault(d => d.v_key == key && d.v_mac == macAddr);
                    }
                    // Both a missing row and a swallowed exception give null.
                    if (model == null)
                    {
                        return null;
                    }
                }
            }
            catch
            {

            }
            return model;
        }

        /// <summary>
        /// 根据key设置 参数
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="macAddr"></param>
        /// <returns></returns>
        public bool SetParameterModelByKey(string key,string value, string macAddr = "")
        {
            bool result = false;
            try
            {
                using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
                {
                    business_parameter_setting model = null;
                    // An empty address matches only the shared row for this key, never a
                    // terminal-specific row.
                    if (string.IsNullOrEmpty(macAddr))
                    {
                        // Matches both the empty-string form and the null form of a shared row,
                        // because the database may store either.
                        model = entity.business_parameter_setting.FirstOrDefault(d => d.v_key == key && (d.v_mac == "" || d.v_mac == null));
                    }
                    else
                    {
                        model = entity.business_parameter_setting.FirstOrDefault(d => d.v_key == key && d.v_mac == macAddr);
                    }
                    if (model == null)
                    {
                        // No matching row, so a new row is inserted. A call with an empty address
                        // stores v_mac as "", not null.
                        model = new business_parameter_setting();
                        model.v_key = key;
                        model.v_value = value;
                        model.v_mac = macAddr;
                        // t_create_time is also reset on update, so it records the time of the
                        // last write rather than the first insert.
                        model.t_create_time = DateTime.Now;
                        entity.business_parameter_setting.Add(model);
                    }
                    else
                    {
                        model.v_value = value;
                        // v_mac is overwritten with the supplied address. When the address is
                        // empty, the matched row is already a shared row.
                        model.v_mac = macAddr;
                        model.t_create_time = DateTime.Now;
                        // The row was loaded by this same context. Marking the whole entity
                        // Modified writes every column, not only the changed ones.
                        entity.business_parameter_setting.Attach(model);
                        entity.Entry(model).State = System.Data.Entity.EntityState.Modified;
                    }
                    // True only when a row was inserted or updated. Any exception is swallowed and
                    // gives false.
                    result = entity.SaveChanges() > 0;
                }
            }
            catch
            {

            }
            return result;
        }

        /// <summary>
        /// 通过键 和IP地址 获取屐面参数配置属性
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="strMacAddress"></param>
        /// <returns></returns>
        public business_parameter_setting GetParameterModelByKeyMacAddress(string strKey, string strMacAddress=null)
        {
            business_parameter_setting model = null;
            try
            {
                using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
                {
                    // Starts from the shared row. The comparison with "" does not match rows whose
                    // v_mac is null.
                    model = entity.business_parameter_setting.FirstOrDefault(d => d.v_key == strKey && d.v_mac == "");
                    // A non-null address replaces the shared result outright. If that address has
                    // no row, the method returns null even when a shared row exists. An empty
                    // address repeats the shared lookup.
                    if(strMacAddress != null)
                    {
                        model = entity.business_parameter_setting.FirstOrDefault(d => d.v_key == strKey && d.v_mac == strMacAddress);
                    }
                    // Null is returned for a missing row. A swallowed exception also returns
                    // whatever model held at the time it was thrown.
                    if (model == null)
                    {
                        return null;
                    }
                }
            }
            catch
            {

            }
            return model;
        }

        /// <summary>
        /// 通过键获取配置值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="strIpAddress"></param>
        /// <returns></returns>
        public string GetParameterValueByKey(string key, string strIpAddress="")
        {
            business_parameter_setting model = null;
            try
            {
                using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
                {
                    // An empty or null address matches on the key alone, which can return a
                    // terminal-specific row. This differs from GetParameterValueDataByKey, which
                    // uses the shared row in that case.
                    if (!string.IsNullOrEmpty(strIpAddress))
                    {
                        model = entity.business_parameter_setting.FirstOrDefault(d => d.v_key == key && d.v_mac == strIpAddress);
                    }
                    else
                    {
                        model = entity.business_parameter_setting.FirstOrDefault(d => d.v_key == key);
                    }

                    if (model == null)
                    {
                        return null;
                    }
                }
            }
            catch
            {
                // Database errors give null, the same result as a missing key, so callers cannot
                // tell the two apart.
                return null;
            }
            return model.v_value;
        }

        /// <summary>
        /// 通过IP地址
        /// </summary>
        /// <param name="strMacAddress"></param>
        /// <returns></returns>
        public List<business_parameter_setting> GetModelListByMac(string strMacAddress)
        {
            List<business_parameter_setting> list = null;
            try
            {
                using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
                {
                    // Returns the rows for this address together with every shared row whose v_mac
                    // is "". The caller must choose between a shared row and a specific row when
                    // both exist for the same key.
                    list = entity.business_parameter_setting.Where(d => d.v_mac == strMacAddress || d.v_mac=="").ToList();
                }
            }
            catch
            {
                // On failure an empty list is returned rather than null, unlike
                // GetParamsListByKey.
                list = new List<business_parameter_setting>();
            }
            return list;
        }

        /// <param name="strKey"></param>
        /// <param name="strMacAddress"></param>
        /// <returns></returns>
        public string GetParameterValueDataByKey(string strKey, string strMacAddress=null)
        {
            string result = null;
            business_parameter_setting model = null;
            try
            {
                using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
                {
                    // Uses the same shared-then-specific lookup as
                    // GetParameterModelByKeyMacAddress and returns only v_value. A null
                    // strMacAddress means the shared value. A non-null address with no matching
                    // row gives null, not the shared value.
                    model = entity.business_parameter_setting.FirstOrDefault(d => d.v_key == strKey && d.v_mac == "");
                    if(strMacAddress != null)
                    {
                        model = entity.business_parameter_setting.FirstOrDefault(d => d.v_key == strKey && d.v_mac == strMacAddress);
                    }
                    if (model == null)
                    {
                        return null;
                    }
                }
                if (model != null)
                {
                    result = model.v_value;
                }
            }
            catch
            {

            }
            return result;
        }

        /// <summary>
        /// 是否存在参数数据
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="strMacAddress"></param>
        /// <returns></returns>
        public bool IsExistParameterDataByKey(string strKey, string strMacAddress = null)
        {
            business_parameter_setting model = null;
            try
            {
                using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
                {
                    // Runs the same lookup as GetParameterValueDataByKey, so true means that call
                    // would find a row. For example, a key with only a shared row gives true for a
                    // null address and false for the address "m1".
                    model = entity.business_parameter_setting.FirstOrDefault(d => d.v_key == strKey && d.v_mac == "");
                    if (strMacAddress != null)
                    {
                        model = entity.business_parameter_setting.FirstOrDefault(d => d.v_key == strKey && d.v_mac == strMacAddress);
                    }
                    if (model == null)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch
            {
                // A database error is reported as false, the same as a missing row.
                return false;
            }
        }

        /// <summary>
        /// 获取参数的列表
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        public List<business_parameter_setting> GetParamsListByKey(string strKey)
        {
            List<business_parameter_setting> list = null;
            try
            {
                using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
                {
                    // Returns every row for the key across all addresses, including shared rows. A
                    // database error gives null.
                    list = entity.business_parameter_setting.Where(d => d.v_key == strKey).ToList();
                }
            }
            catch
            {

            }
            return list;
        }

        /// <summary>
        /// 删除参数列表
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool DeleteKeyParameterModelList(string key)
        {
            bool result = false;
            List<business_parameter_setting> list = null;
            try
            {
                using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
                {
                    // Removes every row for the key, including the shared row, unlike
                    // DeleteParamByKey, which keeps one.
                    list = entity.business_parameter_setting.Where(d => d.v_key == key).ToList();
                    if (list == null)
                    {
                        return false;
                    }
                    entity.business_parameter_setting.RemoveRange(list);
                    // A key with no rows gives SaveChanges a result of 0, so the method returns
                    // false. Exceptions are swallowed and also give false.
                    result = entity.SaveChanges() > 0;
                }
            }
            catch
            {

            }
            return result;
        }
    }
}
