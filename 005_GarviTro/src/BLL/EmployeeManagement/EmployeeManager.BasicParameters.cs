/*
 * Provides database reads and writes for three settings tables: member commission rows, key/value
 * timing parameters that can be tied to a v_mac value, and performance commission rows. Each
 * method opens its own context in a using block and disposes it before returning, so calls share
 * no state and returned entities outlive the context that loaded them. Because of that, updates
 * attach a caller-supplied entity and mark it Modified instead of editing a tracked one. Write
 * methods report success as SaveChanges affecting at least one row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using System.Runtime.CompilerServices;

namespace GarviTro.BLL.EmployeeManagement
{
    public partial class EmployeeManager
    {
        #region 结算
        /// <summary>
        /// 获取计件课时提成实体
        /// </summary>
        /// <param name="pk">主键</param>
        /// <returns></returns>
        public emp_member_commission GetEmpMemberModel(int pk)
        {
            emp_member_commission result = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // FirstOrDefault yields null when no row has this pk; the early return still
                // leaves the using block, so the context is disposed either way.
                result = conn.emp_member_commission.FirstOrDefault(item => item.pk == pk);
                if (result == null) return null;
            }
            return result;
        }
        /// <summary>
        /// 获取计件课时提成实体列表
        /// </summary>
        /// <returns></returns>
        public List<emp_member_commission> GetEmpMemberModelList()
        {
            List<emp_member_commission> result = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // No filter is applied, so every commission row in the table is loaded into
                // memory.
                result = conn.emp_member_commission.ToList();
            }
            return result;
        }
        /// <summary>
        /// 获取计件课时提成实体列表
        /// </summary>
        /// <param name="pk"></param>
        /// <param name="Type">0-课时提成，1-耗材提成</param>
        /// <returns></returns>
        public List<emp_member_commission> GetEmpMemberCommissionModelLists(int pk, int Type = 0)
        {
            List<emp_member_commission> result = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // A positive pk filters on both i_staff_pk and i_type, e.g. pk=5, Type=1 returns
                // only staff 5's rows of type 1; zero or a negative pk ignores Type as well and
                // returns the whole table.
                if (pk > 0)
                {
                    result = conn.emp_member_commission.Where(item =>
                     item.i_staff_pk == pk
                     && item.i_type == Type).ToList();
                }
                else
                {
                    result = conn.emp_member_commission.ToList();
                }
            }
            return result;
        }
        /// <summary>
        /// 删除计件课时提成设置
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteEmpMemberModelLists(int pk)
        {
            bool bllRck = false;
            List<emp_member_commission> resultlists = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Same split as the list query, but without a type filter: a positive pk removes
                // all of that staff member's rows of every type, while zero or negative removes
                // every row in the table.
                if (pk > 0)
                {
                    resultlists = conn.emp_member_commission.Where(item =>
                     item.i_staff_pk == pk).ToList();
                }
                else
                {
                    resultlists = conn.emp_member_commission.ToList();
                }
                conn.emp_member_commission.RemoveRange(resultlists);
                // SaveChanges returns the count of affected rows, so a staff member with no rows
                // gives an empty RemoveRange, a count of 0 and a false result even though nothing
                // failed.
                bllRck = conn.SaveChanges() > 0;

            }
            return bllRck;
        }
        #endregion

        #region 计时参数设置
        /// <summary>
        /// 新增计时参数设置
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool Addjccs(emp_basic_parameter model)
        {
            bool result = false;
            try
            {
                using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
                {
                    // Add marks the entity as a new row; result becomes true only once the insert
                    // reaches the database.
                    conn.emp_basic_parameter.Add(model);
                    result = conn.SaveChanges() > 0;
                }
            }
            catch (Exception e)
            {

            }

            return result;
        }
        /// <summary>
        /// 更新计时参数设置
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool Updatejccs(emp_basic_parameter model)
        {
            if (model == null) return false;
            bool result = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Attaching and forcing Modified makes EF write every mapped column from the
                // passed object, so fields the caller left unset overwrite stored values; a pk
                // that matches no row makes EF raise a concurrency exception rather than return
                // false.
                conn.emp_basic_parameter.Attach(model);
                conn.Entry<emp_basic_parameter>(model).State = System.Data.Entity.EntityState.Modified;
                result = conn.SaveChanges() > 0;
            }
            return result;
        }
        /// <summary>
        /// 删除计时参数设置
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool Deletejccs(int pk)
        {
            bool state = false;
            emp_basic_parameter model = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // The row has to be loaded first, because Remove only accepts an entity tracked by
                // this context.
                model = conn.emp_basic_parameter.FirstOrDefault(item => item.pk == pk);
                // An unknown pk returns false before anything is deleted.
                if (model == null) return false;
                conn.emp_basic_parameter.Remove(model);
                state = conn.SaveChanges() > 0;
            }
            return state;
        }
        /// <summary>
        /// 获取计时参数设置
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public emp_basic_parameter GetjccsModel(int pk)
        {
            emp_basic_parameter result = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                result = conn.emp_basic_parameter.FirstOrDefault(item => item.pk == pk);
                if (result == null) return null;
            }
            return result;
        }
        /// <summary>
        /// 获取计时参数设置列表
        /// </summary>
        /// <param name="strMacAddress"></param>
        /// <returns></returns>
        public List<emp_basic_parameter> GetjccsModelList(string strMacAddress)
        {
            List<emp_basic_parameter> result = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Returns the rows stored for the given address plus the rows whose v_mac is the
                // empty string, so a caller can receive two rows with the same v_key.
                result = conn.emp_basic_parameter.Where(
                    item => item.v_mac == strMacAddress ||
                    item.v_mac == "").ToList();
            }
            return result;
        }
        /// <summary>
        /// 判断是否存在
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns>false-不存在，true-存在</returns>
        public Boolean jccsIsExistDataByKey(string strKey)
        {
            List<emp_basic_parameter> result = null;
            try
            {
                using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
                {
                    // Every row with the key is loaded just to test its count; the result is true
                    // as soon as at least one row has this v_key, whatever its v_mac.
                    result = conn.emp_basic_parameter.Where(item =>
                    item.v_key == strKey).ToList();
                }
            }
            catch (Exception e)
            {

            }
            if(result==null || result.Count==0)
            {
                return false;
            }
            return true;       
        }
        /// <summary>
        /// 获取计时参数
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        public emp_basic_parameter GetJccsModel(string strKey, string strAddress = "")
        {
            emp_basic_parameter result = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // A null or empty address matches on v_key alone and takes the first row found;
                // with no OrderBy, which row wins when several share a key is left to the
                // database.
                if (string.IsNullOrEmpty(strAddress))
                {
                    result = conn.emp_basic_parameter.FirstOrDefault(item =>
                      item.v_key == strKey);
                    if (result == null) return null;
                }
                else
                {
                    // Here both key and address must match exactly, so a row whose v_mac is empty
                    // is not found, unlike in GetjccsModelList.
                    result = conn.emp_basic_parameter.FirstOrDefault(item =>
                     item.v_key == strKey
                     && item.v_mac == strAddress);
                    if (result == null) return null;
                }

            }
            return result;
        }
        /// <summary>
        /// 获取计时参数值
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        public string GetJccsModelKey(string strKey, string strAddress = "")
        {
            emp_basic_parameter result = null;
            string strResultKey = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Same lookup rules as GetJccsModel, but only the stored v_value is handed back.
                if (string.IsNullOrEmpty(strAddress))
                {
                    result = conn.emp_basic_parameter.FirstOrDefault(item =>
                      item.v_key == strKey);
                    // Null here means no matching row; a row whose v_value is null also gives
                    // null, so callers cannot tell the two cases apart.
                    if (result == null) return null;
                }
                else
                {
                    result = conn.emp_basic_parameter.FirstOrDefault(item =>
                     item.v_key == strKey
                    && item.v_mac == strAddress);
                    if (result == null) return null;
                }
                // The value is read while the context is still open and then returned after the
                // context has been disposed.
                strResultKey = result.v_value;
            }
            return strResultKey;
        }
        #endregion


        #region 新提成设置
        /// <summary>
        /// 添加提成设置明细
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddPerformanceCommission(emp_performance_commission model)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Inserts the detail row as given; result is true only when the insert reaches the
                // database.
                conn.emp_performance_commission.Add(model);
                result = conn.SaveChanges() > 0;
            }
            return result;
        }
        /// <summary>
        /// 修改提成设置明细
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdatePerformanceCommission(emp_performance_commission model)
        {
            if (model == null) return false;
            bool result = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Same attach-and-mark pattern as Updatejccs: every column is overwritten from the
                // passed object.
                conn.emp_performance_commission.Attach(model);
                conn.Entry<emp_performance_commission>(model).State = System.Data.Entity.EntityState.Modified;
                result = conn.SaveChanges() > 0;
            }
            return result;
        }
        /// <summary>
        /// 删除提成设置明细
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeletePerformanceCommission(int pk)
        {
            bool state = false;
            emp_performance_commission model = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                model = conn.emp_performance_commission.FirstOrDefault(item => item.pk == pk);
                // Returns false for an unknown pk; otherwise the loaded row is removed and the
                // save result decides the return value.
                if (model == null) return false;
                conn.emp_performance_commission.Remove(model);
                state = conn.SaveChanges() > 0;
            }
            return state;
        }

        #endregion
    }
}
