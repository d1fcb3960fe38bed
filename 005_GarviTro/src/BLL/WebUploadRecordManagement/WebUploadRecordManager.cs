/*
 * A singleton data-access class over Entity Framework that reads and writes three tables:
 * web_sjscjl records, the web_fw account row and web_upgrade_record rows. Most methods open their
 * own zenraren_vip_proEntitiesConn context, do one query or save and dispose it, so returned
 * entities are detached and updates re-attach them with every column marked modified. AddWebSjscjl
 * first asks GetLastNoOperatePK for a status-0 row with the same type and info, then inserts or
 * overwrites. OperRemoteWebSjscjlNoCheckout and UpdateWebSjscjlSql move rows back to status 0, and
 * DeleteWebSjscjlByTime purges rows by age using a front-office setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using QuaviNex;
using QuaviNex.Log;
namespace GarviTro.BLL.WebUploadRecordManagement
{
    public class WebUploadRecordManager
    {
        /// <summary>
        /// Created eagerly once. The class declares no constructor, so the default public one still
        /// allows separate instances, which hold no state of their own.
        /// </summary>
        private static WebUploadRecordManager instance = new WebUploadRecordManager();
        public static WebUploadRecordManager Instance
        {
            get
            {
                return instance;
            }
        }
        #region 供前置查询的方法

        #region 添加web-sjscjl数据

        /// <summary>
        /// 添加web-sjscjl数据，存在就累加。
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddWebSjscjl(web_sjscjl model)
        {
            bool returnBool = false;
            // Reading i_type.Value throws when i_type is null. A result of 0 means no pending row
            // matched, or the lookup failed, because GetLastNoOperatePK swallows errors.
            int LastPK = GetLastNoOperatePK(model.i_type.Value, model.v_info);
            if (LastPK == 0)
            {
                // A new row returns the insert result.
                returnBool = AddWebData(model);
            }
            else
            {
                // Copying the found key makes UpdateWebSjscjl overwrite that existing row with
                // every value of the incoming model; nothing is summed with the stored values.
                model.pk = LastPK;
                returnBool = UpdateWebSjscjl(model);
            }
            return returnBool;
        }
        #endregion

        #region 添加web-sjscjl独立数据

        /// <summary>
        /// 添加web-sjscjl数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddWebData(web_sjscjl model)
        {
            bool returnBool = false;
            using (zenraren_vip_proEntitiesConn con = new zenraren_vip_proEntitiesConn())
            {
                con.web_sjscjl.Add(model);
                // SaveChanges returns the number of entries written, so one inserted row gives
                // true.
                returnBool = con.SaveChanges() > 0;
            }
            return returnBool;
        }

        #endregion

        #region 根据信息类型，信息内容）获取最后未处理的(主键)
        /// <summary>
        /// Matches only rows with status 0 and the exact type and info. The query has no ordering,
        /// so with several matches the row returned is whichever the database yields first. Any
        /// exception is caught and turned into 0, which makes a connection failure look like "no
        /// row" and leads AddWebSjscjl to insert.
        /// </summary>
        public int GetLastNoOperatePK(int i_type, string v_info)
        {
            int ID = 0;
            try
            {
                using (zenraren_vip_proEntitiesConn con = new zenraren_vip_proEntitiesConn())
                {
                    var GetValue = con.web_sjscjl.Where(w => w.i_type == i_type && w.i_status == 0 && w.v_info == v_info).FirstOrDefault();
                    if (GetValue != null)
                    {
                        ID = GetValue.pk;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
            catch
            {
            }
            return ID;
        }
        #endregion

        #region 根据主键删除一条数据
        public bool DeleteWebSjscjl(int pk)
        {
            bool returnBool = false;
            using (zenraren_vip_proEntitiesConn con = new zenraren_vip_proEntitiesConn())
            {
                // Returns false without touching the database when the key is not found.
                web_sjscjl model = con.web_sjscjl.Where(w => w.pk == pk).FirstOrDefault();
                if (model == null)
                {
                    return false;
                }
                con.web_sjscjl.Remove(model);
                returnBool = con.SaveChanges() > 0;
            }
            return returnBool;
        }
        #endregion

        #region 根据类型删除数据
        public bool DeleteWebSjscjlByType(int i_type,string v_info)
        {
            return false;
        }
        #endregion

        #region 删除30天之前的数据
        public bool DeleteWebSjscjlByTime()
        {
            bool returnBool = false;
            using (zenraren_vip_proEntitiesConn con = new zenraren_vip_proEntitiesConn())
            {
                // Default retention in days, used when the setting is empty or cannot be parsed.
                double time = 30;
                string v_str = GarviTro.BLL.FrontSettingManagement.FrontOfficeParameterSettingManager.Instance.GetParameterValueByKey("websjscjl_delete_time", "本地信息表保存时间");
                if(!string.IsNullOrEmpty(v_str))
                {
                    // A value that cannot be parsed keeps the 30-day default. A value of 0 is
                    // raised to 1.
                    double parsed;
                    if (double.TryParse(v_str, out parsed))
                    {
                        time = parsed;
                    }
                    if(time == 0)
                    {
                        time = 1;
                    }
                }
                string str = "delete from web_sjscjl where t_create_time < {0}";
                DateTime datetime = DateTime.Now;
                // Example: a setting of "7" gives a cutoff seven days before now. A negative
                // setting moves the cutoff into the future, so every row created before that point
                // is deleted.
                datetime = datetime.AddDays(-time);
                // EF turns {0} into a command parameter carrying the cutoff date. The result is
                // the number of rows removed.
                int rs = con.Database.ExecuteSqlCommand(str, datetime);
                // True only when at least one row was deleted; having nothing old enough gives
                // false without any error.
                if (rs > 0)
                {
                    returnBool = true;
                    LogHelper.WriteDebugLog(typeof(WebUploadRecordManager), "根据时间删除"+rs+"条数据。sql："+str+" 成功");
                }
            }
            return returnBool;
        }
        #endregion

        #region 根据pk 操作接口获取web_sjscjl操作成功的集合

        /// <summary>
        /// Loads every type-114 row with status 1, newest key first. For each string in dds it
        /// takes the newest row whose info contains that string as a substring, resets it to status
        /// 0 through UpdateWebSjscjl and records the string in outLists. The return value stays
        /// false, so callers read outLists. The loaded list is not refreshed, so two strings
        /// matching the same row both reset it and both are added.
        /// </summary>
        public bool OperRemoteWebSjscjlNoCheckout(List<string> dds, out List<string> outLists)
        {
            outLists = new List<string>();
            bool returnBool = false;
            using (zenraren_vip_proEntitiesConn con = new zenraren_vip_proEntitiesConn())
            {
                //获取结果集
                var q = con.web_sjscjl.Where(w => w.i_type == 114 && w.i_status == 1).OrderByDescending(o => o.pk).ToList();
                foreach (var item in dds)
                {
                    //根据查询条件的结果集，获取全部内容中，存在dds中的最新的 一条pk数据
                    var getValue = q.Where(w => w.v_info.Contains(item)).FirstOrDefault();
                    if (getValue != null)
                    {
                        getValue.i_status = 0;
                        // The update's result is not checked; the string is added to outLists as
                        // long as no exception is thrown.
                        UpdateWebSjscjl(getValue);
                        Thread.Sleep(50);
                        outLists.Add(item);//存最新的数据
                    }
                }
            }
            return returnBool;
        }

        /// <summary>
        /// 修改数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateWebSjscjl(web_sjscjl model)
        {
            // The first context only checks that the key exists, so a missing row returns false
            // instead of EF throwing a concurrency error when the update affects no rows. A second
            // context is used for the save because the first one already tracks an entity with
            // that key, and attaching the model there would fail.
            if (model == null)
            {
                return false;
            }
            bool returnBool = false;
            using (zenraren_vip_proEntitiesConn con = new zenraren_vip_proEntitiesConn())
            {
                var getValue = con.web_sjscjl.Where(w => w.pk == model.pk).FirstOrDefault();
                if(getValue == null)
                {
                    return false;
                }
            }
            using (zenraren_vip_proEntitiesConn con = new zenraren_vip_proEntitiesConn())
            {
                con.web_sjscjl.Attach(model);
                // Modified marks all properties, so every column is written from the model,
                // including fields left null or default.
                con.Entry(model).State = System.Data.Entity.EntityState.Modified;
                returnBool = con.SaveChanges() > 0;
            }
            return returnBool;
        }

        /// <summary>
        /// Resets every status-2 row to 0 with a MySQL statement. The affected-row count from
        /// ExecuteSqlCommand is not kept. SaveChanges has no tracked changes here, so the method
        /// returns that call's result of 0.
        /// </summary>
        public int UpdateWebSjscjlSql()
        {
            int result = 0;
            using (zenraren_vip_proEntitiesConn con = new zenraren_vip_proEntitiesConn())
            {
                string sql = "UPDATE `veltavia`.`web_sjscjl` SET `i_status` = 0 WHERE `i_status` = 2;";
                con.Database.ExecuteSqlCommand(sql);
                result = con.SaveChanges();
            }
            return result;
        }

        #endregion

        #region 根据主键获取信息
        public web_sjscjl GetWebSjscjlModel(int pk)
        {
            web_sjscjl returnValue = null;
            using (zenraren_vip_proEntitiesConn con = new zenraren_vip_proEntitiesConn())
            {
                // The entity comes back detached once the context is disposed. Changes to it need
                // UpdateWebSjscjl to be saved.
                var getValue = con.web_sjscjl.Where(w => w.pk == pk).FirstOrDefault();
                if (getValue == null)
                {
                    return null;
                }
                returnValue = getValue;
            }
            return returnValue;
        }
        #endregion

        #region 根据状态获取list
        public List<web_sjscjl> GetWebSjscjlList(int status)
        {
            List<web_sjscjl> returnValue = null;
            using (zenraren_vip_proEntitiesConn con = new zenraren_vip_proEntitiesConn())
            {
                // ToList loads every matching row and never returns null, so the null check below
                // never applies. The cap of 5000 is applied in memory with no ordering.
                returnValue = con.web_sjscjl.Where(w => w.i_status == status).ToList();
                if (returnValue == null)
                {
                    return null;
                }
                returnValue = returnValue.Take<web_sjscjl>(5000).ToList();
            }
            return returnValue;
        }

        //获取指定时间之后的数据
        public List<web_sjscjl> GetWebSjscjlListByTime(DateTime dateTime)
        {
            List<web_sjscjl> returnValue = null;
            using (zenraren_vip_proEntitiesConn con = new zenraren_vip_proEntitiesConn())
            {
                // Strictly later than the given time, with no cap on the number of rows.
                returnValue = con.web_sjscjl.Where(w => w.t_create_time > dateTime ).ToList();
                if (returnValue == null)
                {
                    return null;
                }
            }
            return returnValue;
        }
        #endregion
        #endregion

        #region 前置服务账户信息的维护
        #region 添加一个新的模型
        /// <summary>
        /// 添加一个新的模型
        /// </summary>
        /// <param name="model">模型实体类</param>
        /// <returns></returns>
        public bool AddWebFwModel(web_fw model)
        {
            bool returnBool = false;
            using (zenraren_vip_proEntitiesConn con = new zenraren_vip_proEntitiesConn())
            {
                con.web_fw.Add(model);
                returnBool = con.SaveChanges() > 0;
            }
            return returnBool;
        }
        #endregion

        #region 根据主键老删除一个模型
        /// <summary>
        /// 根据主键删除一个模型
        /// </summary>
        /// <param name="pk">主键</param>
        /// <returns></returns>
        public bool DeleteWebFwModel(int pk)
        {
            bool returnBool = false;
            using (zenraren_vip_proEntitiesConn con = new zenraren_vip_proEntitiesConn())
            {
                web_fw model = con.web_fw.Where(w => w.pk == pk).FirstOrDefault();
                if (model == null)
                {
                    return false;
                }
                con.web_fw.Remove(model);
                returnBool = con.SaveChanges() > 0;
            }
            return returnBool;
        }

        /// <summary>
        /// Deletes one row per call: whichever row FirstOrDefault returns with no ordering. Returns
        /// false when the table is empty.
        /// </summary>
        public bool DeleteWebFwModel()
        {
            bool returnBool = false;
            web_fw model = null;
            using (zenraren_vip_proEntitiesConn con = new zenraren_vip_proEntitiesConn())
            {
                model = con.web_fw.FirstOrDefault();
                if (model == null)
                {
                    return false;
                }
                con.web_fw.Remove(model);
                returnBool = con.SaveChanges() > 0;
            }
            return returnBool;
        }

        #endregion

        #region 修改一个模型
        /// <summary>
        /// 修改一个模型
        /// </summary>
        /// <param name="model">模型实体类</param>
        /// <returns></returns>
        public bool UpdateWebFwModel(web_fw model)
        {
            // Unlike UpdateWebSjscjl there is no existence check. A key that is not in the table
            // makes SaveChanges throw instead of returning false.
            if (model == null)
            {
                return false;
            }
            bool returnBool = false;
            using (zenraren_vip_proEntitiesConn con = new zenraren_vip_proEntitiesConn())
            {
                con.web_fw.Attach(model);
                con.Entry(model).State = System.Data.Entity.EntityState.Modified;
                returnBool = con.SaveChanges() > 0;
            }
            return returnBool;
        }
        #endregion

        #region 获取最新的账户的
        /// <summary>
        /// 获取最新的存在前置服务账号
        /// </summary>
        /// <returns></returns>
        public web_fw GetWebFwModel()
        {
            web_fw returnValue = null;
            using (zenraren_vip_proEntitiesConn con = new zenraren_vip_proEntitiesConn())
            {
                // No ordering is applied; with several rows this returns whichever one the
                // database yields first.
                var getValue = con.web_fw.FirstOrDefault();
                if (getValue == null)
                {
                    return null;
                }
                returnValue = getValue;
            }
            return returnValue;
        }
        #endregion

        #region 获取匹配令牌
        /// <summary>
        /// 获取匹配令牌
        /// </summary>
        /// <returns></returns>
        public string GetWebFwToken()
        {
            // Returns an empty string when there is no account row. A stored null token is passed
            // back as null.
            string returnValue = "";
            using (zenraren_vip_proEntitiesConn con = new zenraren_vip_proEntitiesConn())
            {
                var getValue = con.web_fw.FirstOrDefault();
                if (getValue == null)
                {
                    return "";
                }
                returnValue = getValue.v_token;
            }
            return returnValue;
        }
        #endregion
        #endregion

        #region 中台更新审批表
        public bool AddWebUpgradeModel(web_upgrade_record model)
        {
            bool returnBool = false;
            using (zenraren_vip_proEntitiesConn con = new zenraren_vip_proEntitiesConn())
            {
                con.web_upgrade_record.Add(model);
                returnBool = con.SaveChanges() > 0;
            }
            return returnBool;
        }
        #endregion

        #region 删除审批
        /// <summary>
        /// Removes a single row, the first one returned with no ordering, or returns false when the
        /// table is empty.
        /// </summary>
        public bool DeleteWebUpgradeModel()
        {
            bool returnBool = false;
            web_upgrade_record model = null;
            using (zenraren_vip_proEntitiesConn con = new zenraren_vip_proEntitiesConn())
            {
                model = con.web_upgrade_record.FirstOrDefault();
                if (model == null)
                {
                    return false;
                }
                con.web_upgrade_record.Remove(model);
                returnBool = con.SaveChanges() > 0;
            }
            return returnBool;
        }
        #endregion

        #region 修改未审批
        /// <summary>
        /// As with the account update, a key that is not in the table makes SaveChanges throw
        /// instead of returning false.
        /// </summary>
        public bool UpdateWebUpgradeModel(web_upgrade_record model)
        {
            if (model == null)
            {
                return false;
            }
            bool returnBool = false;
            using (zenraren_vip_proEntitiesConn con = new zenraren_vip_proEntitiesConn())
            {
                con.web_upgrade_record.Attach(model);
                con.Entry(model).State = System.Data.Entity.EntityState.Modified;
                returnBool = con.SaveChanges() > 0;
            }
            return returnBool;
        }
        #endregion

        #region 获取需要审批的列表
        /// <summary>
        /// This parameterless overload reads web_upgrade_record, not web_sjscjl. It returns every
        /// status-0 row with no cap, and ToList never yields null.
        /// </summary>
        public List<web_upgrade_record> GetWebSjscjlList()
        {
            List<web_upgrade_record> returnValue = null;
            using (zenraren_vip_proEntitiesConn con = new zenraren_vip_proEntitiesConn())
            {
                returnValue = con.web_upgrade_record.Where(w => w.i_status == 0).ToList();
                if (returnValue == null)
                {
                    return null;
                }
            }
            return returnValue;
        }
        #endregion
    }
}
