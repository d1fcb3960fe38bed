/*
 * Provides create, read, update and delete access to the sys_comp_info table through one shared
 * instance. Each method opens its own zenraren_vip_proEntitiesConn context and disposes it before
 * returning, so calls share no state and returned entities are no longer tracked. GetCompanyName
 * and isExistGsxx build on getGsxxLBList and treat the table as holding the company's own record.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarviTro.BLL.SystemManagement
{
    /// <summary>
    ///  公司管理功能类
    /// </summary>
    public class CompanyManager
    {
        /// <summary>
        /// Created once when the type initializes and returned by Instance; the class has no other
        /// fields, so callers share the instance without sharing data.
        /// </summary>
        private static CompanyManager instance = new CompanyManager();
        public static CompanyManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// 添加公司信息
        /// </summary>
        /// <param name="model">公司对象</param>
        /// <returns>成功或失败</returns>
        public bool GsxxAdd(sys_comp_info model)
        {
            bool b = false;
            using (zenraren_vip_proEntitiesConn DB=new zenraren_vip_proEntitiesConn())
            {
                DB.sys_comp_info.Add(model);
                // SaveChanges returns the number of rows written, so one inserted row gives 1 and
                // the method returns true.
                b = DB.SaveChanges() > 0;
            }
            return b;
        }

        /// <summary>
        /// 修改公司信息记录
        /// </summary>
        /// <param name="model">公司信息</param>
        /// <returns>成功或失败</returns>
        public bool GsxxUpdate(sys_comp_info model)
        {
            if (model == null)
                return false;
            bool b = false;
            using (zenraren_vip_proEntitiesConn DB=new zenraren_vip_proEntitiesConn())
            {
                // Attaching and marking the entity Modified makes SaveChanges update every column
                // by the model's key, so the model must carry its pk and all values to keep, not
                // just the changed ones.
                DB.sys_comp_info.Attach(model);
                DB.Entry(model).State =System.Data.Entity.EntityState.Modified;
                b = DB.SaveChanges() > 0;
            }
            return b;
        }

        /// <summary>
        /// 删除公司信息记录
        /// </summary>
        /// <param name="pk">公司信息主键</param>
        /// <returns>成功或失败</returns>
        public bool GsxxDelete(int pk)
        {
            bool b = false;
            sys_comp_info model = null;
            using (zenraren_vip_proEntitiesConn DB=new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded first because Remove needs a tracked entity; when no row has
                // this key the method returns false, and the using block still disposes the
                // context.
                model = (from n in DB.sys_comp_info where n.pk == pk select n).FirstOrDefault<sys_comp_info>();
                if (model == null)
                    return false;
                DB.sys_comp_info.Remove(model);
                b = DB.SaveChanges() > 0;
            }
            return b;
        }

        /// <summary>
        /// 获取公司信息
        /// </summary>
        /// <param name="pk">主键</param>
        /// <returns>公司信息对象或Null</returns>
        public sys_comp_info GetCompanyModel(int pk)
        {
            sys_comp_info model = null;
            using (zenraren_vip_proEntitiesConn DB=new zenraren_vip_proEntitiesConn())
            {
                model = (from n in DB.sys_comp_info where n.pk == pk select n).FirstOrDefault<sys_comp_info>();
                if (model == null)
                    return null;
            }
            return model;
        }

        /// <summary>
        /// 获取公司信息列表
        /// </summary>
        /// <returns>公司列表或Null</returns>
        public List<sys_comp_info> getGsxxLBList()
        {
            List<sys_comp_info> list = null;
            using (zenraren_vip_proEntitiesConn DB=new zenraren_vip_proEntitiesConn()) {
                list = DB.sys_comp_info.ToList();
            }
            return list;
        }

        /// <summary>
        /// 获取本公司的名称
        /// </summary>
        /// <returns></returns>
        public String GetCompanyName()
        {
            // Reads the whole table and takes the first row in the order the database returns it;
            // with no rows the name is the empty string.
            var list = getGsxxLBList();
            if( (list==null)|| (list.Count==0))
            {
                return "";
            }
            return list.FirstOrDefault().v_company;
        }

        /// <summary>
        /// 是否已存在对应公司的记录
        /// </summary>
        /// <returns>已存在或不存在</returns>
        public bool isExistGsxx()
        {
            bool b = false;
            // Returns true once at least one company row exists.
            if ((getGsxxLBList() == null) || (getGsxxLBList().Count == 0))
            {
                b = false;
            }
            else
            {
                b = true;
            }
            return b;
        }

    }
}
