/*
 * Data access for the payment tables zenraren_pay_basic_setting, zenraren_pay_orders and
 * zenraren_pay_other. It also reads selected sys_basic_parameter rows and issues a trace number
 * that resets each day. Callers reach every method through the shared Instance. Each method
 * creates its own entity context in a using block, runs its query and any SaveChanges, and
 * disposes the context before returning, so returned entities are no longer tracked. An edit is
 * saved by passing the object back to the matching Update method. Writes report success as
 * SaveChanges affecting at least one row, and lookups give null or an empty list when nothing
 * matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Entity;

namespace GarviTro.BLL.SystemManagement
{
    public class ZENRARENPaymentManager
    {
        #region 单例
        /// <summary>
        /// Created once when the type is initialised, so every caller of Instance gets this same
        /// object. It has no instance fields, so concurrent callers share no context; each call
        /// opens its own.
        /// </summary>
        private static ZENRARENPaymentManager instance = new ZENRARENPaymentManager();
        public static ZENRARENPaymentManager Instance
        {
            get
            {
                return instance;
            }
        }
        #endregion

        #region 自动生成的基础方法

        #region 添加 zenraren_pay_basic_setting
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddPayBasicSetting(zenraren_pay_basic_setting model)
        {
            // There is no null guard here, unlike the Update methods, so a null model makes
            // DbSet.Add throw ArgumentNullException. The flag is true when the insert writes at
            // least one row.
            bool flag = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                db.zenraren_pay_basic_setting.Add(model);
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }

        #endregion

        #region 修改 zenraren_pay_basic_setting
        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdatePayBasicSetting(zenraren_pay_basic_setting model)
        {
            if (model == null)
            {
                return false;
            }
            bool flag = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Attaching and then setting the state to Modified makes EF write every mapped
                // column from the passed object, not just the changed ones. A model with unset
                // properties therefore overwrites stored values with defaults or nulls. The row is
                // matched by its key pk, and if no row has that key EF6 raises
                // DbUpdateConcurrencyException.
                db.zenraren_pay_basic_setting.Attach(model);
                db.Entry<zenraren_pay_basic_setting>(model).State = System.Data.Entity.EntityState.Modified;
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }

        #endregion

        #region 删除 zenraren_pay_basic_setting
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeletePayBasicSetting(int pk)
        {
            bool flag = false;
            zenraren_pay_basic_setting model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded first because Remove needs a tracked entity. A missing pk
                // returns false without writing, so deleting the same pk twice gives true and then
                // false.
                model = db.zenraren_pay_basic_setting.FirstOrDefault(p => p.pk == pk);
                if (model == null)
                {
                    return false;
                }
                db.zenraren_pay_basic_setting.Remove(model);
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }

        #endregion

        #region 获取 zenraren_pay_basic_setting
        public zenraren_pay_basic_setting GetPayBasicSettingModel(int pk)
        {
            zenraren_pay_basic_setting model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The using block disposes the context on return, so the entity reaches the caller
                // detached. Pass it to UpdatePayBasicSetting to save changes.
                model = db.zenraren_pay_basic_setting.FirstOrDefault(p => p.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        public sys_basic_parameter GetPayBasicSettingParam()
        {
            sys_basic_parameter model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Reads the settings row keyed "pay_setting" from the general parameter table, not
                // from zenraren_pay_basic_setting. The query has no ordering, so if several rows
                // share the key, which one FirstOrDefault picks is not fixed.
                model = db.sys_basic_parameter.FirstOrDefault(p => p.v_key == "pay_setting");
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }


        public sys_basic_parameter GetPayBasicSettingPaycode()
        {
            sys_basic_parameter model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Same lookup as GetPayBasicSettingParam but for the key "paycode". The result is
                // null when the key is absent.
                model = db.sys_basic_parameter.FirstOrDefault(p => p.v_key == "paycode");
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }
        #endregion

        #region 获取 zenraren_pay_basic_setting列表
        public List<zenraren_pay_basic_setting> GetPayBasicSettingModelList()
        {
            List<zenraren_pay_basic_setting> modelList = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Loads the whole table with no filter or paging. An empty table gives an empty
                // list, not null.
                modelList = db.zenraren_pay_basic_setting.ToList();
            }

            return modelList;
        }
        #endregion

        #region  根据mac地址查找基础配置表
        /// <summary>
        /// 根据mac地址查找基础配置表
        /// </summary>
        /// <returns></returns>
        public zenraren_pay_basic_setting getJCSJModel(string macAddress)
        {
            zenraren_pay_basic_setting model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Matches v_mac exactly as passed, so an address written with different case or
                // separators finds nothing. The result is the first matching row, or null.
                model = db.zenraren_pay_basic_setting.FirstOrDefault(p => p.v_mac == macAddress);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }
        #endregion

        #region 添加 zenraren_pay_orders
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddOrders(zenraren_pay_orders model)
        {
            bool flag = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Same pattern as AddPayBasicSetting: one insert, true when at least one row is
                // written.
                db.zenraren_pay_orders.Add(model);
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }

        #endregion

        #region 修改 zenraren_pay_orders
        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateOrders(zenraren_pay_orders model)
        {
            if (model == null)
            {
                return false;
            }
            bool flag = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // As in UpdatePayBasicSetting, every column is written from model. Pass a fully
                // loaded order, for example one from GetOrdersModel, after changing it.
                db.zenraren_pay_orders.Attach(model);
                db.Entry<zenraren_pay_orders>(model).State = System.Data.Entity.EntityState.Modified;
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }

        #endregion

        #region 删除 zenraren_pay_orders
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteOrders(int pk)
        {
            bool flag = false;
            zenraren_pay_orders model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Removes one order by its key. deleteDDModelByNo below removes every row that
                // shares an order number.
                model = db.zenraren_pay_orders.FirstOrDefault(p => p.pk == pk);
                if (model == null)
                {
                    return false;
                }
                db.zenraren_pay_orders.Remove(model);
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }

        #endregion

        #region 获取 zenraren_pay_orders
        public zenraren_pay_orders GetOrdersModel(int pk)
        {
            zenraren_pay_orders model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                model = db.zenraren_pay_orders.FirstOrDefault(p => p.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }
        #endregion

        #region 获取 zenraren_pay_orders列表
        public List<zenraren_pay_orders> GetOrdersModelList()
        {
            List<zenraren_pay_orders> modelList = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Loads every order row with no filter. The result is empty, not null, when the
                // table is empty.
                modelList = db.zenraren_pay_orders.ToList();
            }
            return modelList;
        }

        #region 根据订单号获取支付成功但未退款的订单集合
        /// <summary>
        /// 根据订单号获取支付成功但未退款的订单集合
        /// </summary>
        /// <param name="vDDNo"></param>
        /// <returns></returns>
        public List<zenraren_pay_orders> getDDModelList(string vDDNo)
        {
            List<zenraren_pay_orders> list = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Filters on v_dd_no together with i_status 0, the state the summary calls paid
                // but not refunded. Several rows can share one v_dd_no, and no match gives an
                // empty list.
                list = db.zenraren_pay_orders.Where(p => p.v_dd_no == vDDNo && p.i_status == 0).ToList();
            }
            return list;
        }
        #endregion

        #region 根据订单号与支付金额获取在数据库中存在的记录，用于做数据同步
        /// <summary>
        /// 根据订单号与支付金额获取在数据库中存在的记录，用于做数据同步
        /// </summary>
        /// <param name="vDDNo">订单号</param>
        /// <param name="f_total_money">支付金额</param>
        /// <returns></returns>
        public zenraren_pay_orders getDDModelByDdnoMoney(string vDDNo,decimal f_total_money)
        {
            List<zenraren_pay_orders> list = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Both the order number and the amount must match exactly. Decimal equality treats
                // 10.00 and 10.0 as equal, but 10.01 does not match.
                list = db.zenraren_pay_orders.Where(p => p.v_dd_no == vDDNo && p.f_total_money == f_total_money).ToList();
            }

            zenraren_pay_orders model = null;
            if (list != null)
            {
                // LastOrDefault runs in memory on the fetched list. With no OrderBy, "last" means
                // whichever row the database returned last: for two matching rows it returns the
                // second, and for none it returns null.
                model = list.LastOrDefault();
            }
            return model;
        }
        #endregion

        #region 根据订单号获取支付成功且退款的订单集合
        /// <summary>
        /// 根据订单号获取支付成功且退款的订单集合
        /// </summary>
        /// <param name="vDDNo"></param>
        /// <returns></returns>
        public List<zenraren_pay_orders> getReturnDDModelList(string vDDNo)
        {
            List<zenraren_pay_orders> list = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The argument is compared with v_return_no, not v_dd_no. Rows whose v_trade_no is
                // null or empty are left out.
                list = db.zenraren_pay_orders.Where(p => p.v_return_no == vDDNo && string.IsNullOrEmpty(p.v_trade_no)==false).ToList();
            }
            return list;
        }
        #endregion

        #region 根据订单号获取支付成功但未退款的当前订单记录
        /// <summary>
        /// 根据订单号获取支付成功但未退款的订单记录
        /// </summary>
        /// <param name="v_out_trade_no"></param>
        /// <returns></returns>
        public zenraren_pay_orders getDDModel(string v_out_trade_no)
        {
            zenraren_pay_orders model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Keyed by v_out_trade_no rather than v_dd_no, with i_status 0. Returns the first
                // match, or null.
                model = db.zenraren_pay_orders.FirstOrDefault(p => p.v_out_trade_no == v_out_trade_no && p.i_status == 0);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }
        #endregion

        #region 根据订单号删除相关数据记录
        /// <summary>
        /// 根据订单号删除相关数据记录
        /// </summary>
        /// <param name="vDDNo"></param>
        /// <returns></returns>
        public bool deleteDDModelByNo(string vDDNo)
        {
            bool flag = false;
            List<zenraren_pay_orders> model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Collects every order row sharing v_dd_no, whatever its i_status, and removes
                // them all in one SaveChanges. With no rows, nothing is removed, SaveChanges
                // returns 0 and the method returns false.
                model = db.zenraren_pay_orders.Where(p => p.v_dd_no == vDDNo).ToList();
                if (model == null)
                {
                    return flag;
                }
                db.zenraren_pay_orders.RemoveRange(model);
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }
        #endregion

        #endregion

        #region 添加 zenraren_pay_other
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddPayOther(zenraren_pay_other model)
        {
            bool flag = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Same insert pattern as the other Add methods, applied to zenraren_pay_other.
                db.zenraren_pay_other.Add(model);
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }

        #endregion

        #region 修改 zenraren_pay_other
        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdatePayOther(zenraren_pay_other model)
        {
            if (model == null)
            {
                return false;
            }
            bool flag = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Writes every column of model back to the row with the same pk, as the other
                // Update methods do.
                db.zenraren_pay_other.Attach(model);
                db.Entry<zenraren_pay_other>(model).State = System.Data.Entity.EntityState.Modified;
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }

        #endregion

        #region 删除 zenraren_pay_other
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeletePayOther(int pk)
        {
            bool flag = false;
            zenraren_pay_other model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                model = db.zenraren_pay_other.FirstOrDefault(p => p.pk == pk);
                if (model == null)
                {
                    return false;
                }
                db.zenraren_pay_other.Remove(model);
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }

        #endregion

        #region 获取 zenraren_pay_other
        public zenraren_pay_other GetPayOtherModel(int pk)
        {
            zenraren_pay_other model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                model = db.zenraren_pay_other.FirstOrDefault(p => p.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        public zenraren_pay_other getOtherModel(int type,string macAddress)
        {
            zenraren_pay_other model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Picks the row for one type on one terminal address. getTypeOtherModel ignores
                // the address, and the getOtherModel(int) overload returns rows for all addresses.
                model = db.zenraren_pay_other.FirstOrDefault(p => p.i_type == type && p.v_mac == macAddress);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        public List<zenraren_pay_other> getOtherModel(int type)
        {
            List<zenraren_pay_other> model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Returns all rows of the given type across every v_mac. The list is empty, not
                // null, when none exist.
                model = db.zenraren_pay_other.Where(p => p.i_type == type).ToList();
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        public zenraren_pay_other getTypeOtherModel(int type)
        {
            zenraren_pay_other model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Takes the first row of the type with no address filter and no ordering. When
                // several terminals have rows of that type, which one comes back is not fixed by
                // this query.
                model = db.zenraren_pay_other.FirstOrDefault(p => p.i_type == type);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }
        #endregion

        #endregion

        #region 获取系统跟踪序号（按日重置的自增序号）
        /// <summary>
        /// 获取系统跟踪序号（按日重置的自增序号）
        /// </summary>
        /// <returns></returns>
        public string getSystemTraceNoOfAHNJ()
        {
            // Counter rule, worked through: a stored "5" with today's date is saved as "6" and
            // returned as "3207716". If the stored date is an earlier day, the counter restarts at
            // 1 and the date moves to now. If no row exists, one is created holding "1".
            // Every terminal reads and writes the same stored counter, so a named server lock,
            // held on this context's open connection, keeps other terminals and threads out until
            // the next number is stored.
            using (zenraren_vip_proEntitiesConn lockDb = new zenraren_vip_proEntitiesConn())
            {
                // Opening the connection by hand keeps it open for the life of lockDb, so GET_LOCK
                // and RELEASE_LOCK run on one session. A MySQL named lock belongs to the session
                // that took it.
                lockDb.Database.Connection.Open();
                // GET_LOCK waits up to 10 seconds for the lock named sys_trace_no. The counter
                // reads and writes below go through SystemParameterSettingManager rather than
                // lockDb, and only this lock serialises them.
                lockDb.Database.SqlQuery<long?>("SELECT GET_LOCK('sys_trace_no', 10)").FirstOrDefault();
                try
                {
                    // Stays 1 for a newly created row, a new day, or an empty stored value. Only
                    // the same-day branch raises it.
                    int index = 1;
                    //优先从配置表中获取序列号（更容易实现递增效果），如果没有值再自动生成一个
                    sys_basic_parameter model = SystemParameterSettingManager.Instance.jccsKeyGetModelList("sys_trace_no").FirstOrDefault();
                    if (model == null)
                    {
                        model = new sys_basic_parameter();
                        model.v_key = "sys_trace_no";
                        model.v_value = "1";
                        // The counter row is written with this fixed v_mac rather than the
                        // caller's address, so one row serves every terminal.
                        model.v_mac = "0000000000000";
                        SystemParameterSettingManager.Instance.jccsAdd(model);
                    }
                    else if (model != null && !string.IsNullOrEmpty(model.v_value))
                    {
                        // Formatting both times as yyyy-MM-dd and parsing them back strips the
                        // time of day, so only calendar dates are compared. A row with a null
                        // t_create_time throws InvalidOperationException at .Value. When v_value
                        // is null or empty this branch is skipped, nothing is stored and the
                        // result is "3207711".
                        DateTime t = DateTime.Parse(model.t_create_time.Value.ToString("yyyy-MM-dd"));
                        DateTime n = DateTime.Parse((DateTime.Now).ToString("yyyy-MM-dd"));
                        //日期不同，需要重置序号
                        if (DateTime.Compare(t, n) != 0)
                        {
                            // On a new day index stays 1, so the stored value becomes "1" with the
                            // current timestamp.
                            model.t_create_time = DateTime.Now;
                        }
                        else
                        {
                            // int.Parse throws FormatException for a non-numeric stored value.
                            // That exception still passes through the finally block, which
                            // releases the lock.
                            index = int.Parse(model.v_value);
                            index++;
                        }
                        model.v_value = index.ToString();
                        // Saved while the lock is still held and before the return, so the next
                        // caller reads this value.
                        SystemParameterSettingManager.Instance.jccsUpdate(model);
                    }
                    // The index is appended without padding: index 9 gives "3207719" and index 10
                    // gives "32077110", so the result gains a digit at each power of ten.
                    return string.Format("320771{0}", index);
                }
                finally
                {
                    // Runs after the return value is built, and also on any exception, freeing the
                    // lock for the next caller. It runs on lockDb's still-open connection, the
                    // session that took the lock.
                    lockDb.Database.SqlQuery<long?>("SELECT RELEASE_LOCK('sys_trace_no')").FirstOrDefault();
                }
            }
        }
        #endregion
    }
}
