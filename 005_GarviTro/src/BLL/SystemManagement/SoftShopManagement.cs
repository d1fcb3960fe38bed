/*
 * Reads and writes rows of the sys_shop_reg_info table through one shared instance, opening a new
 * zenraren_vip_proEntitiesConn context inside each method and disposing it before returning, so
 * entities handed back are no longer tracked and no context is shared between calls. Add, update
 * and delete report success as SaveChanges writing more than zero rows. The parameterless lookup
 * treats the first row as the shop record and turns any database error into null, resetting the
 * MySQL password first when the error reports denied access. getLocalPubIp builds on that lookup
 * by decoding the row's v_reg_code into a JSON dictionary, while modifyShopInfoVersionValue skips
 * the context and sends raw UPDATE statements through MySqlHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.Common;
using QuaviNex.Common;
using System.Runtime.CompilerServices;

namespace GarviTro.BLL.SystemManagement
{
    /// <summary>
    /// The methods keep nothing between calls, so they can be called in any order; only
    /// getLocalPubIp depends on another method of this class.
    /// </summary>
    public class SoftShopManagement
    {
        /// <summary>
        /// Created once when the type is initialized; every read of Instance returns this same
        /// object.
        /// </summary>
        private static SoftShopManagement instance = new SoftShopManagement();

        public static SoftShopManagement Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return SoftShopManagement.instance;
            }
        }

        /// <summary>
        /// add db info
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddShopInfo(sys_shop_reg_info model)
        {
            bool ret = false;
            using (zenraren_vip_proEntitiesConn tEntities = new zenraren_vip_proEntitiesConn())
            {
                tEntities.sys_shop_reg_info.Add(model);
                // SaveChanges returns the number of entries written, so one inserted row gives 1
                // and true.
                ret = (tEntities.SaveChanges() > 0);
            }
            return ret;
        }

        /// <summary>
        /// 修改db info
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateShopInfo(sys_shop_reg_info model)
        {
            if (model == null)
                return false;
            bool ret = false;
            using (zenraren_vip_proEntitiesConn tEntities = new zenraren_vip_proEntitiesConn())
            {
                // Attach adds the detached model as Unchanged, and the row it matches is
                // identified by the model's key pk.
                tEntities.sys_shop_reg_info.Attach(model);
                // Setting Modified makes Entity Framework write every mapped column, so any
                // property left at its default on model replaces the stored value.
                tEntities.Entry(model).State = System.Data.Entity.EntityState.Modified;
                ret = (tEntities.SaveChanges() > 0);
            }
            return ret;
        }

        /// <summary>
        /// 修改门店注册码
        /// </summary>
        /// <param name="resCode">注册码</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateShopInfo(int pk, string resCode)
        {
            bool ret = false;
            using (zenraren_vip_proEntitiesConn tEntities = new zenraren_vip_proEntitiesConn())
            {
                // The loaded entity is already tracked by this context; when no row has this pk
                // nothing is written and the method returns false.
                sys_shop_reg_info model = tEntities.sys_shop_reg_info.FirstOrDefault(n => n.pk == pk);
                if (model != null)
                {
                    model.v_reg_code = resCode;
                    // Stamped with local machine time, not UTC.
                    model.t_last_date = DateTime.Now;
                    tEntities.sys_shop_reg_info.Attach(model);
                    // Marking the whole entity Modified writes all columns, not only the two
                    // assigned above.
                    tEntities.Entry(model).State = System.Data.Entity.EntityState.Modified;
                    ret = (tEntities.SaveChanges() > 0);
                }
            }
            return ret;
        }


        /// <summary>
        /// 删除db info
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteShopInfo(int pk)
        {
            bool ret = false;
            sys_shop_reg_info model = null;
            using (zenraren_vip_proEntitiesConn tEntities = new zenraren_vip_proEntitiesConn())
            {
                model = tEntities.sys_shop_reg_info.FirstOrDefault(n => n.pk == pk);
                // Returning inside the using block still disposes the context.
                if (model == null)
                    return false;
                tEntities.sys_shop_reg_info.Remove(model);
                ret = (tEntities.SaveChanges() > 0);
            }
            return ret;
        }

        /// <summary>
        /// 详情
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public sys_shop_reg_info GetShopInfoModel(int pk)
        {
            sys_shop_reg_info model = null;
            using (zenraren_vip_proEntitiesConn tEntities = new zenraren_vip_proEntitiesConn())
            {
                model = tEntities.sys_shop_reg_info.FirstOrDefault(n => n.pk == pk);
                // An unknown pk gives null; a found entity is returned after its context is
                // disposed.
                if (model == null)
                    return null;
            }
            return model;
        }

        /// <summary>
        /// 判断是否又升级过数据库
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public sys_shop_reg_info GetShopInfoModel()
        {
            sys_shop_reg_info model = null;
            using (zenraren_vip_proEntitiesConn tEntities = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // The query has no ordering, so which row comes first is left to the database;
                    // the code treats the table as holding the single shop record.
                    model = tEntities.sys_shop_reg_info.FirstOrDefault();
                    if (model == null)
                        return null;
                }
                catch (Exception ex)
                {
                    // Matches the lowercased message of the inner exception. After the password
                    // reset there is no retry: control falls through to return model, which is
                    // still null because the query threw.
                    if (ex.InnerException != null && ex.InnerException.Message.ToLower().Contains("access denied for user"))
                    {
                        MySqlHelper helper = new MySqlHelper();
                        helper.ResetMySqlPassword();
                    }
                    else if (ex.InnerException != null && ex.InnerException.Message.ToLower().Contains("unknown column 'v_is_good_use' in 'field list'"))
                    {
                        // A table without the v_is_good_use column gives null, the same result as
                        // an empty table, so callers cannot tell the two apart.
                        return null;
                    }
                    else if (ex.Message.ToLower().Contains("unknown column 'v_is_good_use' in 'field list'"))
                    {
                        // Same message checked on the outer exception for the case where it is not
                        // wrapped in an inner one.
                        return null;
                    }
                }
            }
            // Holds the first row on success, or null after any caught exception, including ones
            // that match none of the checks above and are swallowed silently.
            return model;
        }

        /// <summary>
        /// 返回列表
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<sys_shop_reg_info> getShopInfoList()
        {
            List<sys_shop_reg_info> modelList = null;
            using (zenraren_vip_proEntitiesConn tEntities = new zenraren_vip_proEntitiesConn())
            {
                // ToList runs the query before the context is disposed, so the result is a full
                // list, empty rather than null when the table has no rows.
                modelList = tEntities.sys_shop_reg_info.ToList();
            }
            return modelList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string getLocalPubIp()
        {
            // Every failure path, including exceptions, gives an empty string, never null.
            string ip = "";
            try
            {
                sys_shop_reg_info model = GetShopInfoModel();
                // Uses the parameterless lookup, so the address comes from the first row; a
                // missing row or empty code ends here.
                if (model == null || string.IsNullOrEmpty(model.v_reg_code))
                    return ip;
                // v_reg_code is passed through CEncoder.Decode and the result parsed as a JSON
                // object; an exception from either step is caught below and yields an empty
                // string.
                Dictionary<string, object> regCodeDic = JsonHelper.FromJson<Dictionary<string, object>>(CEncoder.Decode(model.v_reg_code));
                // A dictionary without the exact key IPAddress also gives an empty string.
                if (regCodeDic == null || !regCodeDic.ContainsKey("IPAddress"))
                {
                    return ip;
                }
                else
                {
                    // If the stored value is null, ToString throws and the catch below turns that
                    // into an empty string.
                    ip = regCodeDic["IPAddress"].ToString();
                }
            }
            catch (Exception)
            {
                // Any exception, from the lookup, the decode or the parse, is swallowed here.
                ip = "";
            }
            return ip;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int modifyShopInfoVersionValue()
        {
            // The statements go through MySqlHelper, not the context, and no transaction wraps
            // them, so if one call throws, the updates before it stay applied.
            MySqlHelper helper = new MySqlHelper();
            using (zenraren_vip_proEntitiesConn tEntities = new zenraren_vip_proEntitiesConn())
            {
                // None of the UPDATE statements has a WHERE clause, so each one changes every row
                // of the table. Each group of three writes one value to v_patch_version,
                // v_patch_version2 and v_version in turn.
                string updateString = "update sys_shop_reg_info set v_patch_version = 'Z.EF.4795'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_patch_version2 = 'Z.EF.4795'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_version = 'Z.EF.4795'";
                helper.ExecuteSql(updateString);

                // Each later group overwrites what the earlier groups wrote, so only the last
                // assignment to each column survives once the method ends.
                updateString = "update sys_shop_reg_info set v_patch_version = 'Z.EF.4810'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_patch_version2 = 'Z.EF.4810'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_version = 'Z.EF.4810'";
                helper.ExecuteSql(updateString);

                updateString = "update sys_shop_reg_info set v_patch_version = 'Z.EF.4811'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_patch_version2 = 'Z.EF.4811'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_version = 'Z.EF.4811'";
                helper.ExecuteSql(updateString);

                updateString = "update sys_shop_reg_info set v_patch_version = 'Z.EF.4820'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_patch_version2 = 'Z.EF.4820'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_version = 'Z.EF.4820'";
                helper.ExecuteSql(updateString);

                updateString = "update sys_shop_reg_info set v_patch_version = 'Z.EF.6019'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_patch_version2 = 'Z.EF.6019'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_version = 'Z.EF.6019'";
                helper.ExecuteSql(updateString);

                updateString = "update sys_shop_reg_info set v_patch_version = 'Z.EF.6209'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_patch_version2 = 'Z.EF.6209'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_version = 'Z.EF.6209'";
                helper.ExecuteSql(updateString);

                // Groups run strictly in the order written here, whatever the values they write.
                updateString = "update sys_shop_reg_info set v_patch_version = 'Z.EF.5149'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_patch_version2 = 'Z.EF.5149'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_version = 'Z.EF.5149'";
                helper.ExecuteSql(updateString);

                updateString = "update sys_shop_reg_info set v_patch_version = 'Z.EF.6240'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_patch_version2 = 'Z.EF.6240'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_version = 'Z.EF.6240'";
                helper.ExecuteSql(updateString);

                updateString = "update sys_shop_reg_info set v_patch_version = 'Z.EF.6241'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_patch_version2 = 'Z.EF.6241'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_version = 'Z.EF.6241'";
                helper.ExecuteSql(updateString);

                updateString = "update sys_shop_reg_info set v_patch_version = 'Z.EF.6280'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_patch_version2 = 'Z.EF.6280'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_version = 'Z.EF.6280'";
                helper.ExecuteSql(updateString);

                updateString = "update sys_shop_reg_info set v_patch_version = 'Z.EF.6336'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_patch_version2 = 'Z.EF.6336'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_version = 'Z.EF.6336'";
                helper.ExecuteSql(updateString);

                updateString = "update sys_shop_reg_info set v_patch_version = 'Z.EF.6387'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_patch_version2 = 'Z.EF.6387'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_version = 'Z.EF.6387'";
                helper.ExecuteSql(updateString);

                updateString = "update sys_shop_reg_info set v_patch_version = 'Z.EF.6404'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_patch_version2 = 'Z.EF.6404'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_version = 'Z.EF.6404'";
                helper.ExecuteSql(updateString);

                updateString = "update sys_shop_reg_info set v_patch_version = 'Z.EF.6423'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_patch_version2 = 'Z.EF.6423'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_version = 'Z.EF.6423'";
                helper.ExecuteSql(updateString);

                updateString = "update sys_shop_reg_info set v_patch_version = 'Z.EF.6440'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_patch_version2 = 'Z.EF.6440'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_version = 'Z.EF.6440'";
                helper.ExecuteSql(updateString);

                updateString = "update sys_shop_reg_info set v_patch_version = 'Z.EF.6491'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_patch_version2 = 'Z.EF.6491'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_version = 'Z.EF.6491'";
                helper.ExecuteSql(updateString);

                // Last group that touches v_patch_version2 and v_version, so both columns end the
                // method holding 'Z.EF.6508'.
                updateString = "update sys_shop_reg_info set v_patch_version = 'Z.EF.6508'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_patch_version2 = 'Z.EF.6508'";
                helper.ExecuteSql(updateString);
                updateString = "update sys_shop_reg_info set v_version = 'Z.EF.6508'";
                helper.ExecuteSql(updateString);

                // After the group above only v_patch_version changes again, so it ends holding
                // 'Z.EF.1809' while the other two keep 'Z.EF.6508'.
                updateString = "update sys_shop_reg_info set v_patch_version = 'Z.EF.1809'";
                helper.ExecuteSql(updateString);
                // The same statement runs a second time so that its ExecuteSql result can be
                // returned; the results of all earlier calls are discarded.
                return helper.ExecuteSql(updateString);
            }
        }
    }
}
