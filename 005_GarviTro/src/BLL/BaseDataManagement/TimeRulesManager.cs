/*
 * Gives create, read, update and delete access to four Entity Framework tables: base_time_rules,
 * base_time_rules_fee, base_time_rules_session and base_time_rules_exceed_billing, where the last
 * three are filtered and bulk-deleted by an i_jfgz_pk column. Callers reach every method through
 * the shared Instance. Every method opens its own zenraren_vip_proEntitiesConn, runs one query or
 * one SaveChanges, and disposes the context before returning. Returned entities are therefore
 * detached, and a caller edits them and passes them back whole to an Update method. Calls that
 * touch several tables each commit on their own, with no transaction spanning them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace GarviTro.BLL.BaseDataManagement
{
    /// <summary>
    /// 时间规则管理类
    /// </summary>
    public class TimeRulesManager
    {
        /// <summary>
        /// Built once when the class is first initialized; the class holds no other fields, so
        /// callers sharing it share no per-call data.
        /// </summary>
        private static TimeRulesManager instance = new TimeRulesManager();
        /// <summary>
        /// 单例获取对象方法
        /// </summary>
        public static TimeRulesManager Instance
        {
            get
            {
                return instance;
            }
        }

        #region 时间规则操作

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="model"></param>
        public int AddTimeRules(base_time_rules model)
        {
            // A fresh context per call means nothing tracked by earlier calls can conflict with
            // the added model.
            using (var context =  new zenraren_vip_proEntitiesConn ())
            {
                try
                {
                    context.base_time_rules.Add(model);
                    // SaveChanges runs inside its own database transaction, so if it throws, no
                    // row from this call is committed.
                    context.SaveChanges();
                }
                catch (Exception ex)
                {
                    // Any failure from Add or SaveChanges reaches the caller as an exception
                    // rather than as a return value.
                    throw ex;
                }
            }
            // After SaveChanges, Entity Framework copies store-generated key values back into the
            // entity. If pk is generated by the database, this returns the new row's key;
            // otherwise it returns whatever the caller put in pk.
            return model.pk;
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="model"></param>
        public bool UpdateTimeRules(base_time_rules model)
        {
            // A null model returns false before any context is opened.
            if (model == null)
                return false;

            bool result = false;
            using (var context =  new zenraren_vip_proEntitiesConn ())
            {
                // Attach begins tracking the detached model as Unchanged. Marking it Modified then
                // makes SaveChanges send an UPDATE of every mapped column, keyed on pk. Columns
                // the caller left at default values overwrite the stored ones: a model with only
                // pk and v_name set writes nulls or zeros into the rest. If no row has that pk,
                // Entity Framework 6 throws DbUpdateConcurrencyException instead of returning
                // false.
                context.base_time_rules.Attach(model);
                context.Entry(model).State = System.Data.Entity.EntityState.Modified;
                // True when at least one row was written.
                result = context.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="pk">主键</param>
        public bool DeleteTimeRules(int pk)
        {
            bool result = false;
            base_time_rules entity = null;
            using (var context =  new zenraren_vip_proEntitiesConn ())
            {
                // The row is loaded first because Remove needs a tracked entity. A missing pk
                // returns false without issuing a delete. Only this one row is removed here; the
                // fee, session and exceed-billing delete methods each save in their own separate
                // context.
                entity = (from f in context.base_time_rules where f.pk == pk select f).FirstOrDefault();
                if (entity == null)
                    return false;
                context.base_time_rules.Remove(entity);
                result = context.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 通过主键获取实体
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public base_time_rules GetTimeRulesModel(int pk)
        {
            base_time_rules entity = null;
            using (var context =  new zenraren_vip_proEntitiesConn ())
            {
                // Returning from inside the using block still disposes the context. The entity
                // comes back detached, or null when no row has that pk.
                entity = (from f in context.base_time_rules where f.pk == pk select f).FirstOrDefault();
                if (entity == null)
                    return null;
            }
            return entity;
        }

        /// <summary>
        /// 获取计费规则实体集合
        /// </summary>
        /// <returns></returns>
        public List<base_time_rules> GetTimeRulesModelList()
        {
            // Any exception during the query, including a connection failure, is turned into a
            // null return rather than thrown. Callers must therefore treat null as failure and an
            // empty list as a table with no rows. The other list methods in this class let
            // exceptions propagate instead.
            try
            {
                 List<base_time_rules> list = null;
                using (var context =  new zenraren_vip_proEntitiesConn ())
                {
                    // Loads the whole table into memory.
                    list = (from f in context.base_time_rules select f).ToList();
                }
                return list;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 根据计费规则名称获取规则实体
        /// </summary>
        /// <param name="jfgzName">计费规则名称</param>
        /// <returns></returns>
        public base_time_rules getJfgzModel(string jfgzName)
        {
            base_time_rules entity = null;
            using (var context =  new zenraren_vip_proEntitiesConn ())
            {
                // Matches on v_name by equality. If several rows share a name, FirstOrDefault has
                // no ordering to rely on, so which of them is returned is unspecified.
                entity = (from f in context.base_time_rules where f.v_name == jfgzName select f).FirstOrDefault();
                if (entity == null)
                    return null;
            }
            return entity;
        }

        /// <summary>
        /// 根据计费主键获取计费规则实体
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public base_time_rules getJfgzModel(int pk)
        {
            base_time_rules entity = null;
            using (var context =  new zenraren_vip_proEntitiesConn ())
            {
                // Same lookup as GetTimeRulesModel, returning null when pk matches nothing.
                entity = (from f in context.base_time_rules where f.pk == pk select f).FirstOrDefault();
                if (entity == null)
                    return null;
            }
            return entity;
        }

        #endregion

        #region 时段费率操作

        /// <summary>
        /// 添加时段费率
        /// </summary>
        /// <param name="model">基础数据_计费规则_时段费率实体</param>
        public bool AddTimeRulesFee(base_time_rules_fee model)
        {
            bool result = false;
            using (var context =  new zenraren_vip_proEntitiesConn ())
            {
                context.base_time_rules_fee.Add(model);
                // True when the insert wrote a row; exceptions from SaveChanges propagate to the
                // caller.
                result = context.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="model"></param>
        public bool UpdateTimeRulesFee(base_time_rules_fee model)
        {
            if (model == null)
                return false;

            bool result = false;
            using (var context =  new zenraren_vip_proEntitiesConn ())
            {
                // Same attach-and-mark-Modified update as UpdateTimeRules: every column is written
                // from the model, keyed on its pk.
                context.base_time_rules_fee.Attach(model);
                context.Entry(model).State = System.Data.Entity.EntityState.Modified;
                result = context.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="jfgzPk">时间规则主键</param>
        public bool DeleteTimeRulesFee(int jfgzPk)
        {
            bool result = false;
            List<base_time_rules_fee> list = null;
            using (var context =  new zenraren_vip_proEntitiesConn ())
            {
                // Loads every fee row whose i_jfgz_pk equals the argument and deletes all of them
                // in one SaveChanges. For example, three matching rows make SaveChanges return 3,
                // so the method returns true.
                list = (from f in context.base_time_rules_fee where f.i_jfgz_pk == jfgzPk select f).ToList();
                // ToList never yields null, so it is the Count check that returns false when
                // nothing matches, skipping the save entirely.
                if (list == null || list.Count() == 0)
                    return false;
                context.base_time_rules_fee.RemoveRange(list);
                result = context.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 通过主键获取实体
        /// </summary>
        /// <param name="pk"></param>
        public base_time_rules_fee GetTimeRulesFeeModel(int pk)
        {
            base_time_rules_fee entity = null;
            using (var context =  new zenraren_vip_proEntitiesConn ())
            {
                // Looks up the fee row by its own pk, not by i_jfgz_pk; returns null when absent.
                entity = (from f in context.base_time_rules_fee where f.pk == pk select f).FirstOrDefault();
                if (entity == null)
                    return null;
            }
            return entity;
        }

        /// <summary>
        /// 获取计费规则实体集合
        /// </summary>
        /// <returns></returns>
        public List<base_time_rules_fee> GetTimeRulesFeeModelList()
        {
            List<base_time_rules_fee> list = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Unlike GetTimeRulesModelList, errors are thrown, and an empty table yields an
                // empty list rather than null.
                list = (from f in context.base_time_rules_fee select f).ToList();
            }
            return list;
        }

        /// <summary>
        /// 根据计费规则主键获取服务费用集合
        /// </summary>
        /// <param name="jfgzPK">计费规则主键</param>
        /// <returns></returns>
        public List<base_time_rules_fee> getFwfModelList(int jfgzPK)
        {
            List<base_time_rules_fee> feeList = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
				// Returns every fee row for the given i_jfgz_pk, as an empty list when none match.
				feeList=context.base_time_rules_fee.Where(m=>m.i_jfgz_pk==jfgzPK).ToList();
            }
            return feeList;
        }

        /// <summary>
        /// 根据条件查找服务费用规则实体
        /// </summary>
        /// <param name="jfgzPK"></param>
        /// <param name="jfgzType"></param>
        /// <param name="fsdjType"></param>
        public base_time_rules_fee getFwfModel(int jfgzPK, int jfgzType, int fsdjType)
        {
            base_time_rules_fee feeModel = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // All three columns must match. When more than one row does, an unspecified one is
                // returned, and null is returned when none do.
                feeModel=context.base_time_rules_fee.Where(m=>m.i_jfgz_pk==jfgzPK && m.i_jfgz_type==jfgzType && m.i_fsdjf_type==fsdjType).FirstOrDefault();
                if (feeModel == null)
                    return null;
            }
            return feeModel;
        }

        #endregion
        #region 时段控制操作

        /// <summary>
        /// 添加时段控制
        /// </summary>
        /// <param name="model">基础数据_计费规则_时段控制实体</param>
        public bool AddTimeSession(base_time_rules_session model)
        {
            bool result = false;
            using (var context =  new zenraren_vip_proEntitiesConn ())
            {
                context.base_time_rules_session.Add(model);
                // True when the insert wrote a row; failures propagate as exceptions.
                result = context.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="model"></param>
        public bool UpdateTimeSession(base_time_rules_session model)
        {
            if (model == null)
                return false;

            bool result = false;
            using (var context =  new zenraren_vip_proEntitiesConn ())
            {
                // Same full-column update as the other Update methods; a pk with no row makes
                // SaveChanges throw.
                context.base_time_rules_session.Attach(model);
                context.Entry(model).State = System.Data.Entity.EntityState.Modified;
                result = context.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="jfgzPk">时间规则主键</param>
        public bool DeleteTimeSession(int jfgzPk)
        {
            bool result = false;
            List<base_time_rules_session> list = null;
            using (var context =  new zenraren_vip_proEntitiesConn ())
            {
                // Removes every session row for the key in one save. An empty match returns false
                // before SaveChanges is called.
                list = (from f in context.base_time_rules_session where f.i_jfgz_pk == jfgzPk select f).ToList();
                if (list == null || list.Count() == 0)
                    return false;
                context.base_time_rules_session.RemoveRange(list);
                result = context.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 通过主键获取实体
        /// </summary>
        /// <param name="pk"></param>
        public base_time_rules_session GetTimeSessionModel(int pk)
        {
            base_time_rules_session entity = null;
            using (var context =  new zenraren_vip_proEntitiesConn ())
            {
                // Lookup by the session row's own pk; null when absent.
                entity = (from f in context.base_time_rules_session where f.pk == pk select f).FirstOrDefault();
                if (entity == null)
                    return null;
            }
            return entity;
        }

        /// <summary>
        /// 获取计费规则实体集合
        /// </summary>
        /// <returns></returns>
        public List<base_time_rules_session> GetTimeSessionModelList()
        {
            List<base_time_rules_session> list = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Loads the entire session table, with errors propagating to the caller.
                list = (from f in context.base_time_rules_session select f).ToList();
            }
            return list;
        }

        /// <summary>
        /// 根据计费规则主键获取出场时段控制集合
        /// </summary>
        /// <param name="jfgzPK">计费规则主键</param>
        /// <returns></returns>
        public List<base_time_rules_session> getCCModelList(int jfgzPK)
        {
            List<base_time_rules_session> feeList = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Returns session rows for the key with any i_cclx value; the overload below
                // narrows the result to one i_cclx value.
                feeList = (from f in context.base_time_rules_session where f.i_jfgz_pk == jfgzPK select f).ToList();
            }
            return feeList;
        }

        /// <summary>
        /// 根据条件查找时段控制实体
        /// </summary>
        /// <param name="jfgzPK"></param>
        /// <param name="ccType"></param>
        public List<base_time_rules_session> getCCModelList(int jfgzPK, int ccType)
        {
            List<base_time_rules_session> feeList = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Both conditions must hold. The result is a list, possibly empty, never null.
                feeList = (from f in context.base_time_rules_session where f.i_jfgz_pk == jfgzPK && f.i_cclx == ccType select f).ToList();
            }
            return feeList;
        }

        #endregion

        #region 超出计费操作

        /// <summary>
        /// 添加超出计费
        /// </summary>
        /// <param name="model">基础数据_计费规则_超出计费实体</param>
        public bool AddTimeExceedBilling(base_time_rules_exceed_billing model)
        {
            bool result = false;
            using (var context =  new zenraren_vip_proEntitiesConn ())
            {
                context.base_time_rules_exceed_billing.Add(model);
                // True when the insert wrote a row; failures propagate as exceptions.
                result = context.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="model"></param>
        public bool UpdateTimeExceedBilling(base_time_rules_exceed_billing model)
        {
            if (model == null)
                return false;

            bool result = false;
            using (var context =  new zenraren_vip_proEntitiesConn ())
            {
                // Same full-column update, keyed on pk, as the other Update methods.
                context.base_time_rules_exceed_billing.Attach(model);
                context.Entry(model).State = System.Data.Entity.EntityState.Modified;
                result = context.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="jfgzPk">时间规则主键</param>
        public bool DeleteTimeExceedBilling(int jfgzPk)
        {
            bool result = false;
            List<base_time_rules_exceed_billing> list = null;
            using (var context =  new zenraren_vip_proEntitiesConn ())
            {
                list = (from f in context.base_time_rules_exceed_billing where f.i_jfgz_pk == jfgzPk select f).ToList();
                // Only null is checked here. With no matching rows, RemoveRange removes nothing,
                // SaveChanges writes nothing and returns 0, and the method still returns false.
                if (list == null)
                    return false;
                context.base_time_rules_exceed_billing.RemoveRange(list);
                result = context.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 通过主键获取实体
        /// </summary>
        /// <param name="pk"></param>
        public base_time_rules_exceed_billing GetTimeExceedBillingModel(int pk)
        {
            base_time_rules_exceed_billing entity = null;
            using (var context =  new zenraren_vip_proEntitiesConn ())
            {
                // Lookup by the exceed-billing row's own pk; null when absent.
                entity = (from f in context.base_time_rules_exceed_billing where f.pk == pk select f).FirstOrDefault();
                if (entity == null)
                    return null;
            }
            return entity;
        }

        /// <summary>
        /// 获取计费规则实体集合
        /// </summary>
        /// <returns></returns>
        public List<base_time_rules_exceed_billing> GetTimeExceedBillingModelList()
        {
            List<base_time_rules_exceed_billing> list = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Loads the entire exceed-billing table, with errors propagating to the caller.
                list = (from f in context.base_time_rules_exceed_billing select f).ToList();
            }
            return list;
        }

        /// <summary>
        /// 根据计费规则主键获取超出计费集合
        /// </summary>
        /// <param name="jfgzPK">计费规则主键</param>
        /// <returns></returns>
        public List<base_time_rules_exceed_billing> getCcjfModelList(int jfgzPK)
        {
            List<base_time_rules_exceed_billing> ccjfList = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Returns every exceed-billing row for the given i_jfgz_pk, as an empty list when
                // none match.
                ccjfList = (from f in context.base_time_rules_exceed_billing where f.i_jfgz_pk == jfgzPK select f).ToList();
            }
            return ccjfList;
        }

        /// <summary>
        /// 根据条件查找超出计费实体
        /// </summary>
        /// <param name="jfgzPK"></param>
        /// <param name="jfgzType"></param>
        /// <param name="fsdjType"></param>
        public List<base_time_rules_exceed_billing> getCcjfModelList(int jfgzPK, int jfgzType, int fsdjType)
        {
            List<base_time_rules_exceed_billing> ccjFeeList = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // Rows are matched on i_jfgz_pk and i_jfgz_type and returned as a list, empty when
                // none match.
                ccjFeeList = (from f in context.base_time_rules_exceed_billing
                              where f.i_jfgz_pk == jfgzPK
                              && f.i_jfgz_type == jfgzType
                              select f).ToList();
            }
            return ccjFeeList;
        }

        #endregion
    }
}
