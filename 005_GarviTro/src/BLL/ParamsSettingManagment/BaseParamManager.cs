/*
 * Reads and writes mem_basic_parameter rows through a single shared BaseParamManager instance.
 * Each method opens its own zenraren_vip_proEntitiesConn context and disposes it before returning,
 * so no connection or tracked entity lives between calls. Write methods report success as whether
 * SaveChanges wrote at least one row. Read methods look rows up by pk, by v_key, or by v_mac with
 * an optional key prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Common;


namespace GarviTro.BLL.ParamsSettingManagment
{
    public class BaseParamManager
    {
        /// <summary>
        /// Built once when the type is initialized; the class holds no other state, so callers
        /// share nothing through it beyond this reference.
        /// </summary>
        private static BaseParamManager instance = new BaseParamManager();

        public static BaseParamManager Instance
        {
            get { return instance; }
        }

        public bool AddBaseParameter(mem_basic_parameter model)
        {
            bool bResult = false;
            using (var dbe = new zenraren_vip_proEntitiesConn())
            {
                var baseParam = dbe.mem_basic_parameter.Add(model);
                // SaveChanges returns the number of entries written, so one inserted row gives 1
                // and true.
                int nResult = dbe.SaveChanges();
                bResult = (nResult > 0);
            }
            return bResult;
        }

        public bool UpdateBaseParameter(mem_basic_parameter model)
        {
            if (model == null)
            {
                return false;
            }

            bool bResult = false;
            using (var dbe = new zenraren_vip_proEntitiesConn())
            {
                // Attaching and then marking the entity Modified lets it be updated without
                // loading the row first; every mapped column is written from the model's current
                // values.
                dbe.mem_basic_parameter.Attach(model);
                dbe.Entry(model).State = System.Data.Entity.EntityState.Modified;
                int nResult = dbe.SaveChanges();
                bResult = (nResult > 0);
            }
            return bResult;
        }

        /// <summary>
        /// Inserts or updates a batch in one context with a single SaveChanges call, and returns
        /// false at once for a null or empty list.
        /// </summary>
        public bool UpdateListBaseParameter(List<mem_basic_parameter> models)
        {
            if (models == null || models.Count == 0)
            {
                return false;
            }

            bool bResult = false;
            using (var dbe = new zenraren_vip_proEntitiesConn())
            {
                foreach (mem_basic_parameter model in models)
                {
                    // A pk of 0 marks a row not yet stored. For pks 0, 5 and 7 this gives one
                    // insert and two updates.
                    if (model.pk == 0)
                    {
                        dbe.mem_basic_parameter.Add(model);
                    }
                    else
                    {
                        dbe.mem_basic_parameter.Attach(model);
                        dbe.Entry(model).State = System.Data.Entity.EntityState.Modified;
                    }
                }
                int nResult = dbe.SaveChanges();
                // Any positive count gives true, so the result does not show whether every model
                // in the list was written.
                bResult = (nResult > 0);
            }
            return bResult;
        }

        public bool DeleteBaseParameter(int modelPk)
        {
            bool bResult = false;
            using (var dbe = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded first because Remove works on an entity this context is
                // tracking; a pk with no row returns false without saving.
                mem_basic_parameter model = dbe.mem_basic_parameter.FirstOrDefault(u => u.pk == modelPk);
                if (model == null)
                {
                    return false;
                }
                dbe.mem_basic_parameter.Remove(model);
                int nResult = dbe.SaveChanges();
                bResult = (nResult > 0);
            }
            return bResult;
        }

        public mem_basic_parameter GetBaseParameterModel(int pk)
        {
            mem_basic_parameter retModel = null;
            using (var dbe = new zenraren_vip_proEntitiesConn())
            {
                // The context is disposed before returning, so the returned entity is no longer
                // tracked and changes to it need UpdateBaseParameter to persist.
                retModel = dbe.mem_basic_parameter.FirstOrDefault(u => u.pk == pk);
            }
            return retModel;
        }

        public mem_basic_parameter GetBaseParameterModel(string key)
        {
            mem_basic_parameter retModel = null;
            using (var dbe = new zenraren_vip_proEntitiesConn())
            {
                retModel = dbe.mem_basic_parameter.FirstOrDefault(u => u.v_key == key);
            }
            return retModel;
        }

        public string GetBaseParameterValueByKey(string key)
        {
            mem_basic_parameter retModel = null;
            using (var dbe = new zenraren_vip_proEntitiesConn())
            {
                retModel = dbe.mem_basic_parameter.FirstOrDefault(u => u.v_key == key);
            }
            // Null is returned both when no row has the key and when the stored v_value is itself
            // null.
            if(retModel != null)
            {
                return retModel.v_value;
            }
            return null;
        }

        public List<mem_basic_parameter> GetBaseParameterList(string strMacAddress)
        {
            List<mem_basic_parameter> models = null;
            using (var dbe = new zenraren_vip_proEntitiesConn())
            {
                // Rows whose v_mac is "SuperAdmin" are included for every caller alongside the
                // rows for the given address. No match gives an empty list.
                models = dbe.mem_basic_parameter.Where(u => u.v_mac == strMacAddress || u.v_mac.Equals("SuperAdmin")).ToList();
            }
            return models;
        }

        public List<mem_basic_parameter> GetBaseParameterList(string strMacAddress, string paramsStartStr)
        {
            List<mem_basic_parameter> models = null;
            using (var dbe = new zenraren_vip_proEntitiesConn())
            {
                // Unlike the one-argument overload, this query adds no "SuperAdmin" rows and keeps
                // only keys starting with paramsStartStr.
                models = dbe.mem_basic_parameter.Where(u => u.v_mac == strMacAddress && u.v_key.StartsWith(paramsStartStr) == true).ToList();
            }
            return models;
        }

        public bool BaseParameterIsExistDataByKey(string strKey)
        {
            List<mem_basic_parameter> models = null;
            using (var dbe = new zenraren_vip_proEntitiesConn())
            {
                // All matching rows are loaded only to test whether any exist.
                models = dbe.mem_basic_parameter.Where(u => u.v_key == strKey).ToList();
            }
            if (models == null || models.Count == 0)
            {
                return false;
            }
            return true;
        }

        public bool IsExistValueByKeyAndMac(string strKey, string strMacAddress)
        {
            List<mem_basic_parameter> models = null;
            using (var dbe = new zenraren_vip_proEntitiesConn())
            {
                // A row counts only when both its key and its v_mac match.
                models = dbe.mem_basic_parameter.Where(u => u.v_key == strKey && u.v_mac == strMacAddress).ToList();
            }
            if (models == null || models.Count == 0)
            {
                return false;
            }
            return true;
        }


    }
}
