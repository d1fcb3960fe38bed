/*
 * Reads and writes two tables, sys_log and sys_data_backup, through Entity Framework contexts of
 * type zenraren_vip_proEntitiesConn, and is reached through one shared instance. Most methods open
 * their own context in a using block, run one query or SaveChanges, and dispose it, so the
 * entities they return are detached. ZtrzAddForDB and AddSystemLogForTran work on a context the
 * caller supplies instead. A log write flows from AddSystemLog or AddSystemLogForTran, which build
 * the sys_log row, into ZtrzAdd or ZtrzAddForDB. When writing fails, the code tries to repair the
 * sys_log table and sends the text to the local logger instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using GarviTro.BLL.Login;
using System.Data.Entity;
using QuaviNex.Log;

namespace GarviTro.BLL.SystemManagement
{
    public class LoggerAndDataBackupManager
    {
        //声明一个内部的static变量，用来存储该类唯一存在的对象
        private static LoggerAndDataBackupManager instance = new LoggerAndDataBackupManager();

        //定义一个只读属性，当访问该属性时返回内部的仅有的一个对象，这样就了保证该类只产生同一个对象
        public static LoggerAndDataBackupManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// 添加系统日志
        /// </summary>
        /// <param name="model"></param>
        public bool ZtrzAdd(sys_log model)
        {
            bool flag = false;

            try
            {
                using (zenraren_vip_proEntitiesConn dbConn = new zenraren_vip_proEntitiesConn())
                {
                    dbConn.sys_log.Add(model);
                    flag = dbConn.SaveChanges() > 0;
                }
            }
            catch
            {
                try
                {
                    // Fallback path: asks MySqlHelper to repair the sys_log table, then records
                    // the description locally so the text is not lost. Both steps sit in their own
                    // try so that a failure here cannot escape either.
                    Common.MySqlHelper helper = new Common.MySqlHelper();
                    helper.RepairTable("sys_log");

                    // The local logger is set up lazily on the first failure, so it must be
                    // initialised before Write is called.
                    if (!Common.LocalLoggerHelper.IsInitLogger)
                    {
                        Common.LocalLoggerHelper.InitLogger();
                    }
                    // If model is null, reading v_description throws, and the empty catch below
                    // swallows it.
                    Common.LocalLoggerHelper.Write(Common.ZenrarenLoaclLogLevel.NORMAL, model.v_description);
                }
                catch
                {
                }
            }

            return flag;
        }

        /// <summary>
        /// 添加系统日志
        /// </summary>
        /// <param name="model"></param>
        public bool ZtrzAddForDB(sys_log model, zenraren_vip_proEntitiesConn db)
        {
            bool flag = false;

            try
            {
                db.sys_log.Add(model);
                flag = db.SaveChanges() > 0;
            }
            catch
            {
                try
                {
                    Common.MySqlHelper helper = new Common.MySqlHelper();
                    helper.RepairTable("sys_log");

                    if (!Common.LocalLoggerHelper.IsInitLogger)
                    {
                        Common.LocalLoggerHelper.InitLogger();
                    }
                    Common.LocalLoggerHelper.Write(Common.ZenrarenLoaclLogLevel.NORMAL, model.v_description);
                }
                catch
                {
                }
            }

            return flag;
        }

        /// <summary>
        /// 更新系统日志
        /// </summary>
        /// <param name="model"></param>
        public bool ZtrzUpdate(sys_log model)
        {
            if (model == null)
            {
                return false;
            }

            bool flag = false;

            using (zenraren_vip_proEntitiesConn dbConn = new zenraren_vip_proEntitiesConn())
            {
                dbConn.sys_log.Attach(model);
                dbConn.Entry(model).State = EntityState.Modified;
                flag = dbConn.SaveChanges() > 0;
            }
            return flag;
        }

        /// <summary>
        /// 删除系统日志
        /// </summary>
        /// <param name="pk"></param>
        public bool ZtrzDelete(int pk)
        {
            bool flag = false;
            sys_log model = null;

            using (zenraren_vip_proEntitiesConn dbConn = new zenraren_vip_proEntitiesConn())
            {
                model = dbConn.sys_log.FirstOrDefault(q => q.pk == pk);

                if (model == null)
                {
                    return false;
                }

                dbConn.sys_log.Remove(model);
                flag = dbConn.SaveChanges() > 0;
            }

            return flag;
        }

        /// <summary>
        /// 获取系统日志
        /// </summary>
        /// <returns></returns>
        public List<sys_log> GetZtrzList()
        {
            List<sys_log> list = null;

            using (zenraren_vip_proEntitiesConn dbConn = new zenraren_vip_proEntitiesConn())
            {
                list = dbConn.sys_log.ToList();
            }

            return list;
        }

        /// <summary>
        /// 查询系统日志
        /// </summary>
        /// <param name="dtStart"></param>
        /// <param name="dtEnd"></param>
        /// <param name="upk"></param>
        /// <param name="search"></param>
        /// <returns></returns>
        public List<sys_log> GetZtrzList(DateTime dtStart, DateTime dtEnd, int upk, string search)
        {
            List<sys_log> list = null;

            using (zenraren_vip_proEntitiesConn dbConn = new zenraren_vip_proEntitiesConn())
            {
                list = dbConn.sys_log.Where(q => q.t_opera_date >= dtStart && q.t_opera_date <= dtEnd && q.v_description.Contains(search)).OrderByDescending(q => q.pk).ToList();
                if (upk > 0)
                {
                    list = list.Where(q => q.i_operator_pk == upk).ToList();
                }
            }

            return list;
        }

        /// <summary>
        /// 查询系统日志
        /// </summary>
        /// <param name="dtStart"></param>
        /// <param name="dtEnd"></param>
        /// <param name="upk"></param>
        /// <param name="search"></param>
        /// <returns></returns>
        public List<sys_log> GetZtrzList(List<string> pklist, int type, DateTime dtStart, DateTime dtEnd, int upk, string search)
        {
            List<sys_log> list = null;

            using (zenraren_vip_proEntitiesConn dbConn = new zenraren_vip_proEntitiesConn())
            {
                string[] funs = null;

                if (pklist != null && pklist.Count > 0)
                {
                    // Turned into an array so that funs.Contains inside the query can be
                    // translated into a SQL IN list over v_function_no.
                    funs = pklist.ToArray();
                }

                if (funs == null || funs.Length == 0)
                {
                    if (type != 0)
                    {
                        list = dbConn.sys_log.Where(q => q.t_opera_date >= dtStart && q.t_opera_date <= dtEnd && q.i_type == type && q.v_description.Contains(search)).OrderByDescending(q => q.t_opera_date).ToList();
                    }
                    else
                    {
                        list = dbConn.sys_log.Where(q => q.t_opera_date >= dtStart && q.t_opera_date <= dtEnd && q.v_description.Contains(search)).OrderByDescending(q => q.t_opera_date).ToList();
                    }
                }
                else
                {
                    if (type != 0)
                    {
                        list = dbConn.sys_log.Where(q => funs.Contains(q.v_function_no) && q.t_opera_date >= dtStart && q.t_opera_date <= dtEnd && q.i_type == type && q.v_description.Contains(search)).OrderByDescending(q => q.t_opera_date).ToList();
                    }
                    else
                    {
                        list = dbConn.sys_log.Where(q => funs.Contains(q.v_function_no) && q.t_opera_date >= dtStart && q.t_opera_date <= dtEnd && q.v_description.Contains(search)).OrderByDescending(q => q.t_opera_date).ToList();
                    }
                }

                if (upk > 0)
                {
                    // Narrows the already loaded list in memory. For example, upk 5 keeps only
                    // rows whose i_operator_pk is 5, and it re-sorts by date so the newest-first
                    // order holds.
                    list = list.Where(q => q.i_operator_pk == upk).OrderByDescending(q => q.t_opera_date).ToList();
                }
            }

            return list;
        }

        /// <summary>
        /// 查询日志信息
        /// </summary>
        /// <param name="sDate"></param>
        /// <param name="eDate"></param>
        /// <param name="uPk"></param>
        /// <param name="bPk"></param>
        /// <returns></returns>
        public List<sys_log> GetZtrzList(DateTime sDate, DateTime eDate, int uPk, int bPk)
        {
            List<sys_log> list = null;

            using (zenraren_vip_proEntitiesConn dbConn = new zenraren_vip_proEntitiesConn())
            {
                list = dbConn.sys_log.Where(q => q.t_opera_date >= sDate && q.t_opera_date <= eDate && q.i_bills_pk == bPk).ToList();

                if (uPk > 0)
                {
                    list = list.Where(q => q.i_operator_pk == uPk).ToList();
                }
            }

            return list;
        }

        /// <summary>
        /// 获取单据上次添加时间
        /// </summary>
        /// <param name="sDate"></param>
        /// <param name="eDate"></param>
        /// <param name="keyWords"></param>
        /// <returns></returns>
        public sys_log GetZtrzModel(DateTime sDate, DateTime eDate, string keyWords)
        {
            sys_log model = null;

            using (zenraren_vip_proEntitiesConn dbConn = new zenraren_vip_proEntitiesConn())
            {
                model = dbConn.sys_log.FirstOrDefault(q => q.t_opera_date >= sDate && q.t_opera_date <= eDate && q.v_description.Contains(keyWords) == true);
            }

            return model;
        }

        /// <summary>
        /// 获取单据上次添加时间
        /// </summary>
        /// <param name="sDate"></param>
        /// <param name="functionCode"></param>
        /// <param name="keyWords"></param>
        /// <returns></returns>
        public List<sys_log> GetZtrzModel(DateTime sDate, string functionCode, string keyWords)
        {
            List<sys_log> list = null;

            using (zenraren_vip_proEntitiesConn dbConn = new zenraren_vip_proEntitiesConn())
            {
                list = dbConn.sys_log.Where(q => q.t_opera_date >= sDate && q.v_function_no == functionCode && q.v_description.Contains(keyWords) == true).ToList();
            }

            return list;
        }

        /// <summary>
        /// 添加系统日志(非查询)
        /// 修正 记录系统日志长度250,超出安全防护程序导致数据危险[无法发送]
        /// </summary>
        /// <param name="type">类型 1是后台 2是前台</param>
        /// <param name="u_pk">操作人PK</param>
        /// <param name="v_no">功能编号</param>
        /// <param name="logContent">日志详细</param>
        /// <param name="bills_no">相关单据PK</param>
        /// <returns></returns>
        public bool AddSystemLog(int type, int u_pk, string v_no, string logContent, int bills_no)
        {
            bool flag = false;

            try
            {
                if (type == 1)
                {
                    sys_back_func_code model = null;
                    model = AuthorityManager.Instance.GetHTModelByNo(v_no);
                    if (model != null)
                    {
                        string strNo = model.v_no;
                    }
                }
                else
                {
                    sys_front_func_code model = null;
                    model = AuthorityManager.Instance.GetQTModelByNo(v_no);
                    if (model != null)
                    {
                        string strNo = model.v_no;
                    }
                }

                sys_log modelLog = new sys_log();
                modelLog.i_type = type;
                modelLog.i_operator_pk = u_pk;
                // The logged-in user from LoginManager is stored next to the operator passed in as
                // u_pk. The two can differ.
                modelLog.i_power_pk = LoginManager.Instance.getLoginerUserPK();
                modelLog.i_bills_pk = bills_no;
                modelLog.v_function_no = v_no;

                // The function name is looked up among back-end codes first and falls back to
                // front-end codes, whatever type says. If neither lookup finds v_no,
                // v_function_name is left unset.
                sys_back_func_code modelHt = AuthorityManager.Instance.GetHTModelByNo(v_no);

                if (modelHt == null)
                {
                    sys_front_func_code model = AuthorityManager.Instance.GetQTModelByNo(v_no);

                    if (model != null)
                    {
                        modelLog.v_function_name = model.v_name;
                    }
                }
                else
                {
                    modelLog.v_function_name = modelHt.v_name;
                }

                //修复系统日志数据超出长度
                if (logContent.Contains("'"))
                {
                    // Removes every single quote before the length check, so the 250-character cap
                    // applies to the cleaned text.
                    logContent = logContent.Replace("'", "");
                }
                // Long text is cut, not rejected. A 300-character message keeps its first 250
                // characters plus "...", so the stored description is 253 characters. Text of 250
                // or fewer characters is stored as is.
                if (logContent.Length > 250)
                {
                    modelLog.v_description = logContent.Substring(0, 250) + "...";
                }
                else
                {
                    modelLog.v_description = logContent;
                }
                // Records the local machine's name and local clock time, not values from the
                // database server.
                modelLog.v_opera_computer = System.Environment.MachineName;
                modelLog.t_opera_date = DateTime.Now;

                flag = ZtrzAdd(modelLog);
            }
            catch
            {
                try
                {
                    Common.MySqlHelper helper = new Common.MySqlHelper();
                    helper.RepairTable("sys_log");

                    if (!Common.LocalLoggerHelper.IsInitLogger)
                    {
                        Common.LocalLoggerHelper.InitLogger();
                    }
                    // Writes the quote-stripped text if stripping had already happened, otherwise
                    // the text as passed in. This text is not truncated.
                    Common.LocalLoggerHelper.Write(Common.ZenrarenLoaclLogLevel.NORMAL, logContent);
                }
                catch
                {
                }
                // Any failure on this path reports false, even when the local log write succeeded.
                flag = false;
            }

            return flag;
        }

        /// <summary>
        /// 添加系统日志(非查询) 根据数据库连接
        /// 修正 记录系统日志长度250,超出安全防护程序导致数据危险[无法发送]
        /// </summary>
        /// <param name="type">类型 1是后台 2是前台</param>
        /// <param name="u_pk">操作人PK</param>
        /// <param name="v_no">功能编号</param>
        /// <param name="logContent">日志详细</param>
        /// <param name="bills_no">相关单据PK</param>
        /// <param name="dbConn">数据库连接</param>
        /// <returns></returns>
        public bool AddSystemLogForTran(int type, int u_pk, string v_no, string logContent, int bills_no, zenraren_vip_proEntitiesConn dbConn)
        {
            bool flag = false;

            try
            {
                if (type == 1)
                {
                    sys_back_func_code model = null;
                    model = AuthorityManager.Instance.GetHTModelByNo(v_no);
                    if (model != null)
                    {
                        string strNo = model.v_no;
                    }
                }
                else
                {
                    sys_front_func_code model = null;
                    model = AuthorityManager.Instance.GetQTModelByNo(v_no);
                    if (model != null)
                    {
                        string strNo = model.v_no;
                    }
                }

                sys_log modelLog = new sys_log();
                modelLog.i_type = type;
                modelLog.i_operator_pk = u_pk;
                modelLog.i_power_pk = LoginManager.Instance.getLoginerUserPK();
                modelLog.i_bills_pk = bills_no;
                modelLog.v_function_no = v_no;

                // Back-end code first, front-end code as fallback, the same as AddSystemLog. The
                // function name stays unset when neither matches.
                sys_back_func_code modelHt = AuthorityManager.Instance.GetHTModelByNo(v_no);

                if (modelHt == null)
                {
                    sys_front_func_code model = AuthorityManager.Instance.GetQTModelByNo(v_no);

                    if (model != null)
                    {
                        modelLog.v_function_name = model.v_name;
                    }
                }
                else
                {
                    modelLog.v_function_name = modelHt.v_name;
                }

                //修复系统日志数据超出长度
                if (logContent.Contains("'"))
                {
                    logContent = logContent.Replace("'", "");
                }
                if (logContent.Length > 250)
                {
                    modelLog.v_description = logContent.Substring(0, 250) + "...";
                }
                else
                {
                    modelLog.v_description = logContent;
                }

                modelLog.v_opera_computer = System.Environment.MachineName;
                modelLog.t_opera_date = DateTime.Now;

                flag = ZtrzAddForDB(modelLog, dbConn);
            }
            catch
            {
                try
                {
                    Common.MySqlHelper helper = new Common.MySqlHelper();
                    helper.RepairTable("sys_log");

                    if (!Common.LocalLoggerHelper.IsInitLogger)
                    {
                        Common.LocalLoggerHelper.InitLogger();
                    }
                    Common.LocalLoggerHelper.Write(Common.ZenrarenLoaclLogLevel.NORMAL, logContent);
                }
                catch
                {
                }
                flag = false;
            }

            return flag;
        }

        /// <summary>
        /// 删除历史日志信息
        /// </summary>
        /// <returns></returns>
        public bool DeleteSystemLog()
        {
            bool flag = false;

            using (zenraren_vip_proEntitiesConn dbConn = new zenraren_vip_proEntitiesConn())
            {
                // The {0} placeholder is filled by ExecuteSqlCommand as a command parameter from
                // pt1, so the date is not formatted into the SQL text.
                string p0 = "delete from sys_log where t_opera_date < {0};";
                string sqlStr;
                DateTime pt1 = DateTime.Now;
                // AddMonths clamps the day when needed. For example, a run on the 31st of a month
                // whose sixth month back has 30 days uses the 30th as the cutoff.
                pt1 = pt1.AddMonths(-6);
                sqlStr = p0;

                int iLine = dbConn.Database.ExecuteSqlCommand(sqlStr, pt1);

                // Returns true only when at least one row was removed. A run with nothing old
                // enough returns false, even though the statement succeeded. Errors from
                // ExecuteSqlCommand are not caught.
                if (iLine > 0)
                {
                    flag = true;
                    // Each successful purge is written to the debug log with the row count, the
                    // SQL text and the cutoff time.
                    LogHelper.WriteDebugLog(typeof(LoggerAndDataBackupManager),
                    "删除历史日志记录：" + iLine.ToString() + "条，查询条件为：" + sqlStr + " " + pt1.ToString());
                }
            }

            return flag;
        }

        /// <summary>
        /// 添加数据库备份记录
        /// </summary>
        /// <param name="model"></param>
        public bool SjkAdd(sys_data_backup model)
        {
            bool flag = false;

            using (zenraren_vip_proEntitiesConn dbConn = new zenraren_vip_proEntitiesConn())
            {
                dbConn.sys_data_backup.Add(model);
                flag = dbConn.SaveChanges() > 0;
            }

            return flag;
        }

        /// <summary>
        /// 更新数据库备份记录
        /// </summary>
        /// <param name="model"></param>
        public bool SjkUpdate(sys_data_backup model)
        {
            if (model == null)
            {
                return false;
            }

            bool flag = false;

            using (zenraren_vip_proEntitiesConn dbConn = new zenraren_vip_proEntitiesConn())
            {
                dbConn.sys_data_backup.Attach(model);
                dbConn.Entry(model).State = EntityState.Modified;
                flag = dbConn.SaveChanges() > 0;
            }
            return flag;
        }

        /// <summary>
        /// 删除数据库备份记录
        /// </summary>
        /// <param name="pk"></param>
        public bool SjkDelete(int pk)
        {
            bool flag = false;
            sys_data_backup model = null;

            using (zenraren_vip_proEntitiesConn dbConn = new zenraren_vip_proEntitiesConn())
            {
                model = dbConn.sys_data_backup.FirstOrDefault(q => q.pk == pk);

                if (model == null)
                {
                    return false;
                }

                dbConn.sys_data_backup.Remove(model);
                flag = dbConn.SaveChanges() > 0;
            }

            return flag;
        }

        /// <summary>
        /// 获取数据库备份记录model
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public sys_data_backup GetCompanyModel(int pk)
        {
            sys_data_backup model = null;

            using (zenraren_vip_proEntitiesConn dbConn = new zenraren_vip_proEntitiesConn())
            {
                model = dbConn.sys_data_backup.FirstOrDefault(q => q.pk == pk);

                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        /// <summary>
        /// 获取数据库备份记录list
        /// </summary>
        /// <returns></returns>
        public List<sys_data_backup> GetSjkList()
        {
            List<sys_data_backup> list = null;

            using (zenraren_vip_proEntitiesConn dbConn = new zenraren_vip_proEntitiesConn())
            {
                list = dbConn.sys_data_backup.ToList();
            }

            return list;
        }
    }
}
