/*
 * Reads and writes rows of the bill_order_emp_time_rules table through Entity Framework, exposed
 * as one shared instance. Every method opens its own zenraren_vip_proEntitiesConn, does one piece
 * of work and disposes it before returning, so no context or tracked state carries over between
 * calls and returned entities are no longer tracked by a live context. Writes report success as a
 * bool that is true when the database reports at least one affected row. Reads filter mainly on
 * v_dd_no, i_emp_pk, i_state and i_ztjf, and four of them turn a query exception into a null
 * result instead of letting it propagate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Entity;
using MySql.Data.MySqlClient;

namespace GarviTro.BLL.BillsManagement
{
    /// <summary>
    /// 单据 工时规则
    /// </summary>
    public class BillOrderEmpTimeRuleManager
    {
        /// <summary>
        /// 对象实例
        /// </summary>
        private static BillOrderEmpTimeRuleManager instance = new BillOrderEmpTimeRuleManager();

        /// <summary>
        /// Created once by the static field initializer; the class holds no other fields, so
        /// callers sharing this instance share no query state or context.
        /// </summary>
        public static BillOrderEmpTimeRuleManager Instance
        {
            get { return BillOrderEmpTimeRuleManager.instance; }
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model">工时规则模型</param>
        public bool AddBillOrderEmpTimeRule(bill_order_emp_time_rules model)
        {
            bool flag = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                conn.bill_order_emp_time_rules.Add(model);
                // SaveChanges returns the number of rows written; a failing insert throws rather
                // than returning false, since nothing here catches it.
                flag = conn.SaveChanges() > 0;
            }
            return flag;
        }

        /// <summary>
        /// 删除
        /// </summary>
        public bool DelBillOrderEmpTimeRule(int pk)
        {
            bool flag = false;
            bill_order_emp_time_rules model = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Loads the row first because Remove needs an entity tracked by this context; a pk
                // with no row returns false and nothing is deleted.
                model = conn.bill_order_emp_time_rules.FirstOrDefault(x => x.pk == pk /*pk*/);
                if (model == null)
                    return false;
                conn.bill_order_emp_time_rules.Remove(model);
                flag = conn.SaveChanges() > 0;
            }
            return flag;
        }

        /// <summary>
        /// 编辑计时规则
        /// </summary>
        public bool UpdateBillOrderEmpTimeRule(bill_order_emp_time_rules model)
        {
            // A null model returns false before any context is opened.
            if (model == null)
                return false;
            bool flag = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Attach plus Modified makes SaveChanges write every mapped column from the model
                // without reading the row first, so the caller must pass a fully populated record;
                // a property left at its default overwrites the stored value, and the row is
                // identified only by the model's key.
                conn.bill_order_emp_time_rules.Attach(model);
                conn.Entry(model).State = System.Data.Entity.EntityState.Modified;

                // If no row has the model's key, EF's concurrency check throws instead of this
                // returning false.
                flag = conn.SaveChanges() > 0;
            }
            return flag;
        }

        /// <summary>
        /// 编辑计时规则(暂停状态 和 时间)
        /// </summary>
        /// <param name="pk">计时记录PK</param>
        /// <param name="i_ztjf">暂停状态</param>
        /// <param name="t_zanting_time">暂停时间</param>
        public bool UpdateTimesRuleZtjf(int pk,int i_ztjf,DateTime t_zanting_time)
        {
            bool flag = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Parameterised SQL that changes only i_ztjf and t_zanting_time, leaving the other
                // columns untouched and bypassing change tracking, unlike
                // UpdateBillOrderEmpTimeRule.
                string sql = @"update bill_order_emp_time_rules set  i_ztjf=@i_ztjf,t_zanting_time=@t_zanting_time where pk=@pk";
                // ExecuteSqlCommand returns the affected row count, so an unknown pk gives false
                // rather than an exception.
                if (conn.Database.ExecuteSqlCommand(sql,
                    new MySqlParameter("@i_ztjf", i_ztjf), 
                    new MySqlParameter("@t_zanting_time", t_zanting_time), 
                    new MySqlParameter("@pk", pk)
                    ) > 0)
                    flag = true;
            }
            return flag;
        }

        /// <summary>
        /// 按主键获取单据工时规则 (仅限制状态下使用，;两边都要加)
        /// </summary>
        /// <returns>无:null</returns>
        public bill_order_emp_time_rules GetBillOrderEmpTimeRuleModel(int pk)
        {
            bill_order_emp_time_rules model = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Returns null when no row has this pk; otherwise the entity is handed back after
                // its context is disposed.
                model = conn.bill_order_emp_time_rules.FirstOrDefault(x => x.pk == pk /*pk*/);
                if (model == null)
                    return null;
            }
            return model;
        }

        /// <summary>
        /// 按  计时主键 和 单号,款数 获取 单据工时模型
        /// </summary>
        /// <param name="pk">计时主键</param>
        /// <param name="ddno">单号</param>
        /// <param name="checkMoney">款数</param>
        public bill_order_emp_time_rules GetBillOrderEmpTimeRuleModel(int pk, string ddno, decimal checkMoney)
        {
            bill_order_emp_time_rules model = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Matches all three values at once; pk is compared with i_emp_pk, not the pk
                // column, and f_checkout_money uses exact decimal equality, so 10.5 matches a
                // stored 10.50 but not 10.49.
                model = conn.bill_order_emp_time_rules.FirstOrDefault(x => x.i_emp_pk == pk/*计时pk*/ && x.v_dd_no == ddno/*单号*/ && x.f_checkout_money == checkMoney/*款数*/);
                if (model == null)
                    return null;
            }
            return model;
        }

        /// <summary>
        /// 获取 计时中的单据(计时状态) 模型
        /// </summary>
        /// <param name="pk">计时记录PK</param>
        /// <param name="ddno">单号</param>
        public bill_order_emp_time_rules GetBillOrderEmpStatusTimeRuleModel(int pk, string ddno)
        {
            bill_order_emp_time_rules model = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Same pairing of i_emp_pk and v_dd_no, restricted to i_state 0; no ordering is
                // applied, so if several rows match, which one FirstOrDefault returns is not
                // fixed.
                model = conn.bill_order_emp_time_rules.FirstOrDefault(x => x.i_emp_pk == pk/*计时pk*/ && x.v_dd_no == ddno/*单号*/ && x.i_state == 0/*计时中*/);
                if (model == null)
                    return null;
            }
            return model;
        }

        /// <summary>
        /// 按单号获取单据工时规则列表
        /// </summary>
        public List<bill_order_emp_time_rules> GetBillOrderEmpTimeRuleList(string ddno)
        {
            List<bill_order_emp_time_rules> list = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // A null result signals a failed query, while an order number with no rows gives
                // an empty list.
                try
                {
                    list = conn.bill_order_emp_time_rules.Where(x => x.v_dd_no == ddno).ToList();
                    if (list == null)
                        return null;
                }
                catch (Exception)
                {
                    return null;
                }
            }
            return list;
        }

        /// <summary>
        /// 按订单号列表获取单号下的计时记录列表
        /// </summary>
        public List<bill_order_emp_time_rules> GetBillOrderEmpTimeRuleList(List<string> ddnos)
        {
            List<bill_order_emp_time_rules> list = new List<bill_order_emp_time_rules>();
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Runs one query per order number; a repeated number adds its rows again, e.g.
                // ["A","A"] with two rows for A yields four items. An empty ddnos gives an empty
                // list, not null.
                foreach (var item in ddnos)
                {
                    List<bill_order_emp_time_rules> models = conn.bill_order_emp_time_rules.Where(x => x.v_dd_no == item).ToList();
                    if (models != null && models.Count > 0)
                    {
                        list.AddRange(models);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 按单号获取单据工时规则列表(非指定员工PK)
        /// </summary>
        public List<bill_order_emp_time_rules> GetBillOrderEmpTimeRuleNoList(string ddno, int empPk)
        {
            List<bill_order_emp_time_rules> list = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Selects empPk's i_state 0 rows whose v_dd_no differs from ddno, so the rows of
                // ddno itself are excluded and only the employee's other orders come back.
                list = conn.bill_order_emp_time_rules.Where(x => x.v_dd_no != ddno && x.i_emp_pk == empPk && x.i_state == 0).ToList();
                if (list == null)
                    return null;
            }
            return list;
        }

        /// <summary>
        /// 获取所有计时中的记录
        /// </summary>
        public List<bill_order_emp_time_rules> GetBillOrderEmpStatusTimeRuleList()
        {
            List<bill_order_emp_time_rules> list = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // Keeps only rows with both i_state and i_ztjf equal to 0; if the query
                    // throws, list is still null and null is returned.
                    list = conn.bill_order_emp_time_rules.Where(x => x.i_state == 0 && x.i_ztjf == 0).ToList();
                }
                catch (Exception)
                {
                    if (list == null)
                        return null;
                }
            }
            return list;
        }

        /// <summary>
        /// 按员工PK获取计时中的记录
        /// </summary>
        public List<bill_order_emp_time_rules> GetBillOrderEmpStatusTimeRuleLists(int empPk)
        {
            List<bill_order_emp_time_rules> list = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Unlike GetBillOrderEmpStatusTimeRuleList, i_ztjf is not tested, so the
                // employee's i_state 0 rows come back whatever their i_ztjf value.
                list = conn.bill_order_emp_time_rules.Where(x => x.i_emp_pk == empPk && x.i_state == 0 ).ToList();
                if (list == null)
                    return null;
            }
            return list;
        }

        /// <summary>
        /// 按订单列表获取暂停状态的计时记录列表
        /// </summary>
        public List<bill_order_emp_time_rules> GetBillOrderEmpStopStatusTimeRules(List<string> dds)
        {
            List<bill_order_emp_time_rules> list = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // dds.Contains becomes a single SQL IN over the order numbers, so one query
                    // covers the whole list; any exception is swallowed and leaves the result
                    // null.
                    list = conn.bill_order_emp_time_rules.Where(x => dds.Contains(x.v_dd_no) && x.i_state == 0 && x.i_ztjf == 1).ToList();
                }
                catch (Exception)
                {
                }
            }
            return list;
        }
        /// <summary>
        /// 按订单列表获取计时中的计时记录列表
        /// </summary>
        public List<bill_order_emp_time_rules> GetNoCheckBillOrderEmpStopStatusTimeRules(List<string> dds)
        {
            List<bill_order_emp_time_rules> list = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // Same query as GetBillOrderEmpStopStatusTimeRules without the i_ztjf test,
                    // returning every i_state 0 row of the listed orders.
                    list = conn.bill_order_emp_time_rules.Where(x => dds.Contains(x.v_dd_no) && x.i_state == 0).ToList();
                }
                catch (Exception)
                {
                }
            }
            return list;
        }
        /// <summary>
        /// 获取计时记录列表(单据计时)
        /// </summary>
        public List<bill_order_emp_time_rules> GetBillOrderEmpTimeRuleSList()
        {
            List<bill_order_emp_time_rules> list = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Loads the whole table into memory with no filter or paging.
                list = conn.bill_order_emp_time_rules.ToList();
            }
            return list;
        }

        /// <summary>
        /// 获取计时记录列表(单据计时)
        /// </summary>
        public List<bill_order_emp_time_rules> GetBillOrderEmpTimeRuleSList(string ddno)
        {
            List<bill_order_emp_time_rules> list = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Same filter as GetBillOrderEmpTimeRuleList(string) but with no try, so a query
                // exception reaches the caller.
                list = conn.bill_order_emp_time_rules.Where(x => x.v_dd_no == ddno).ToList();
            }
            return list;
        }

        /// <summary>
        /// 获取计时记录列表(单据计时)
        /// </summary>
        public List<bill_order_emp_time_rules> GetBillOrderEmpTimeRuleSList(int empPK, string ddno)
        {
            List<bill_order_emp_time_rules> list = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Rows for one employee on one order in any i_state; an empty list when none
                // match.
                list = conn.bill_order_emp_time_rules.Where(x => x.i_emp_pk == empPK && x.v_dd_no == ddno).ToList();
            }
            return list;
        }
    }
}
