/*
 * Stores and reads double-screen settings and the advertisement rows linked to them, using an
 * Entity Framework context. Each public method opens its own context in a using block, runs one
 * query or change, and disposes the context before returning. Entities that come back are
 * therefore detached, and calls share no state apart from the singleton. Settings are found by
 * v_mac. Ad rows belong to a setting through i_double_screen_pk and are grouped by i_type, and
 * GetMaxNo reads that same grouping to propose the next ad number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarviTro.BLL.BaseDataManagement
{
    public class DoubleScreenSettingManager
    {
        /// <summary>
        /// Created once, when the class is first used. The class has no other fields, so every
        /// caller shares only this object.
        /// </summary>
        private static DoubleScreenSettingManager instance = new DoubleScreenSettingManager();
        public static DoubleScreenSettingManager Instance
        {
            get
            {
                return instance;
            }
        }

        public bool AddDoubleScreenSet(base_double_screen_setting model)
        {
            bool flag = false;
            using (zenraren_vip_proEntitiesConn zenraren_Vip_ProEntities = new zenraren_vip_proEntitiesConn())
            {
                zenraren_Vip_ProEntities.base_double_screen_setting.Add(model);
                // SaveChanges returns the number of rows written, so the result is true only when
                // at least one row was inserted.
                flag = (zenraren_Vip_ProEntities.SaveChanges() > 0);
            }
            return flag;
        }

        public bool UpdateDoubleScreenSet(base_double_screen_setting model)
        {
            if (model == null)
            {
                return false;
            }
            bool flag = false;
            using (zenraren_vip_proEntitiesConn zenraren_Vip_ProEntities = new zenraren_vip_proEntitiesConn())
            {
                // Attaching and then marking the entity Modified makes EF send an UPDATE for every
                // mapped column, taken from the passed object, without reading the row first. Any
                // property left unset on the object overwrites the stored value. If the pk matches
                // no row, EF6 raises a concurrency exception instead of returning false.
                zenraren_Vip_ProEntities.base_double_screen_setting.Attach(model);
                zenraren_Vip_ProEntities.Entry<base_double_screen_setting>(model).State = System.Data.Entity.EntityState.Modified;
                flag = (zenraren_Vip_ProEntities.SaveChanges() > 0);
            }
            return flag;
        }

        public bool DeleteDoubleScreenSet(int pk)
        {
            bool flag = false;
            base_double_screen_setting model = null;
            using (zenraren_vip_proEntitiesConn zenraren_Vip_ProEntities = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded first because Remove needs a tracked entity. An unknown pk
                // returns false and nothing is saved.
                model = zenraren_Vip_ProEntities.base_double_screen_setting.FirstOrDefault(q => q.pk == pk);
                if (model == null)
                {
                    return false;
                }
                zenraren_Vip_ProEntities.base_double_screen_setting.Remove(model);
                flag = (zenraren_Vip_ProEntities.SaveChanges() > 0);
            }
            return flag;
        }
        /// <summary>
        /// 获取单个双屏对象
        /// </summary>
        public base_double_screen_setting GetDoubleScreenSetModel(string macpath)
        {
            base_double_screen_setting model = null;
            using (zenraren_vip_proEntitiesConn zenraren_Vip_ProEntities = new zenraren_vip_proEntitiesConn())
            {
                // The MAC has to match exactly. If several rows share it, the query takes
                // whichever one the database returns first, since no ordering is applied.
                model = zenraren_Vip_ProEntities.base_double_screen_setting.FirstOrDefault(q => q.v_mac == macpath);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }
        /// <summary>
        /// 添加双屏广告
        /// </summary>
        public bool AddGlDoubleScreenSet(base_gl_double_screen model)
        {
            bool flag = false;
            using (zenraren_vip_proEntitiesConn zenraren_Vip_ProEntities = new zenraren_vip_proEntitiesConn())
            {
                zenraren_Vip_ProEntities.base_gl_double_screen.Add(model);
                flag = (zenraren_Vip_ProEntities.SaveChanges() > 0);
            }
            return flag;
        }
        /// <summary>
        /// 更新双屏广告
        /// </summary>
        public bool UpdateGlDoubleScreenSet(base_gl_double_screen model)
        {
            if (model == null)
            {
                return false;
            }
            bool flag = false;
            using (zenraren_vip_proEntitiesConn zenraren_Vip_ProEntities = new zenraren_vip_proEntitiesConn())
            {
                // Same attach-and-modify pattern as the settings update: the whole ad row is
                // overwritten from the passed object.
                zenraren_Vip_ProEntities.base_gl_double_screen.Attach(model);
                zenraren_Vip_ProEntities.Entry<base_gl_double_screen>(model).State = System.Data.Entity.EntityState.Modified;
                flag = (zenraren_Vip_ProEntities.SaveChanges() > 0);
            }
            return flag;
        }
        /// <summary>
        /// 删除广告
        /// </summary>
        public bool DeleteGlDoubleScreenSet(int pk)
        {
            bool flag = false;
            base_gl_double_screen model = null;
            using (zenraren_vip_proEntitiesConn zenraren_Vip_ProEntities = new zenraren_vip_proEntitiesConn())
            {
                // An unknown pk returns false without calling SaveChanges.
                model = zenraren_Vip_ProEntities.base_gl_double_screen.FirstOrDefault(q => q.pk == pk);
                if (model == null)
                {
                    return false;
                }
                zenraren_Vip_ProEntities.base_gl_double_screen.Remove(model);
                flag = (zenraren_Vip_ProEntities.SaveChanges() > 0);
            }
            return flag;
        }
        /// <summary>
        /// 获取单个广告对象
        /// </summary>
        public base_gl_double_screen GetGlDoubleScreenSetModel(int pk)
        {
            base_gl_double_screen model = null;
            using (zenraren_vip_proEntitiesConn zenraren_Vip_ProEntities = new zenraren_vip_proEntitiesConn())
            {
                model = zenraren_Vip_ProEntities.base_gl_double_screen.FirstOrDefault(q => q.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }
        /// <summary>
        /// 获取集合对象
        /// </summary>
        public List<base_gl_double_screen> GetGlDoubleScreenSetList(int pk,int type)
        {
            List<base_gl_double_screen> list = null;
            using (zenraren_vip_proEntitiesConn zenraren_Vip_ProEntities = new zenraren_vip_proEntitiesConn())
            {
                // Returns every ad for the given setting pk and type, in database order. The list
                // is empty when nothing matches.
                list = zenraren_Vip_ProEntities.base_gl_double_screen.Where(q =>
                    q.i_double_screen_pk == pk &&
                    q.i_type == type
                    ).ToList();

                if (list==null)
                {
                    return null;
                }
            }
            return list;
        }

        /// <summary>
        /// Computes the next ad number for a setting pk and type from the largest v_no already
        /// stored.
        /// </summary>
        public int GetMaxNo(int pk, int type)
        {
            // Stays 1 when the setting and type have no ads yet.
            int returnMaxNo = 1;
            using (zenraren_vip_proEntitiesConn zenraren_Vip_ProEntities = new zenraren_vip_proEntitiesConn())
            {
                var order = zenraren_Vip_ProEntities.base_gl_double_screen.Where(q =>
                    q.i_double_screen_pk == pk &&
                    q.i_type == type
                    ).ToList();

                if (order != null)
                {
                    // v_no is a string, so sorting by length and then by text puts digit strings
                    // without leading zeros in numeric order. For example, with "9", "10" and "2",
                    // "10" sorts first and the result is 11. Null v_no counts as length 0 and
                    // sorts last. A non-numeric top value makes Convert.ToInt32 throw. If every
                    // v_no is null, the conversion gives 0 and the result is 1.
                    var model = order.OrderByDescending(q => q.v_no == null ? 0 : q.v_no.Length).ThenByDescending(q => q.v_no).FirstOrDefault();
                    if(model!=null)
                        returnMaxNo = Convert.ToInt32(model.v_no) + 1;
                }
            }
            return returnMaxNo;
        }

    }
}
