/*
 * Adds, updates, deletes and looks up rows of the mem_items_time_data table through the Entity
 * Framework context zenraren_vip_proEntitiesConn. Every method creates and disposes its own
 * context in a using block, so no tracked state is shared between calls, and each entity returned
 * is detached from any context once the method ends. Writes report success only when SaveChanges
 * writes at least one entry, and database errors surface as exceptions rather than false. Lookups
 * return null when nothing matches. Rows are found by primary key pk, by member number v_hy_no
 * together with goods key and type, or by member or card number.
 */
using System.Collections.Generic;
using System.Linq;

namespace GarviTro.BLL.MemberManagement
{
    /// <summary>
    ///     储值、充次、充期限、游泳分段商品设置时间数据库操作
    /// </summary>
    public partial class MemberProfileManager
    {
        /// <summary>
        ///     添加
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddItemsTimeData(mem_items_time_data model)
        {
            var result = false;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                db.mem_items_time_data.Add(model);
                // Adding the caller's entity and saving inserts one row; true means SaveChanges
                // reported at least one written entry.
                result = db.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        ///     更新
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateItemsTimeData(mem_items_time_data model)
        {
            if (model == null) return false;
            var result = false;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // Attaching the entity and then marking it Modified makes SaveChanges update every
                // mapped column of the row with the model's key, so the caller must pass a fully
                // populated entity: any property left at its default overwrites the stored value.
                db.mem_items_time_data.Attach(model);
                db.Entry(model).State = System.Data.Entity.EntityState.Modified;
                result = db.SaveChanges() > 0;
            }

            return result;
        }

        /// <summary>
        ///     删除
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteItemsTimeData(int pk)
        {
            var result = false;
            mem_items_time_data model = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded first because Remove needs an entity tracked by this context;
                // for example, pk 5 with no matching row returns false and SaveChanges is never
                // called.
                model = db.mem_items_time_data.FirstOrDefault(a => a.pk == pk);
                if (model == null) return false;

                db.mem_items_time_data.Remove(model);
                result = db.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        ///     查询一条
        /// </summary>
        /// <param name="i_good_pk"></param>
        /// <param name="v_mem_no"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public mem_items_time_data GetModelItemsTimeData(int i_good_pk, string v_mem_no, int type)
        {
            mem_items_time_data model = null;


            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // All three conditions must hold; if several rows match, no ordering is given, so
                // FirstOrDefault returns whichever row the database yields first.
                model = db.mem_items_time_data.FirstOrDefault(a =>
                 a.i_good_pk == i_good_pk &&
                 a.v_hy_no == v_mem_no &&
                 a.i_type == type);
                if (model == null) return null;
            }
            return model;
        }

        /// <summary>
        ///     查询一条
        /// </summary>
        /// <param name="PK"></param>
        /// <returns></returns>
        public mem_items_time_data GetItemsTimeDataModel(int PK)
        {
            mem_items_time_data model = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                model = db.mem_items_time_data.FirstOrDefault(a => a.pk == PK);
                if (model == null) return null;
            }
            return model;
        }

        /// <summary>
        ///     查找所有
        /// </summary>
        /// <returns></returns>
        public List<mem_items_time_data> GetModelListItemsTimeData()
        {
            List<mem_items_time_data> lst = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // Loads the whole table in one query; the list is empty, not null, when the table
                // has no rows.
                lst = db.mem_items_time_data.ToList();
            }
            return lst;
        }

        /// <summary>
        ///     查询一条
        /// </summary>
        /// <param name="v_hy_no"></param>
        /// <param name="i_good_pk"></param>
        /// <returns></returns>
        public mem_items_time_data GetChagerMemTimeData(string v_hy_no, int i_good_pk)
        {
            mem_items_time_data model = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // Same match as GetModelItemsTimeData, but with the parameters in the opposite
                // order and the type fixed at 0.
                model = db.mem_items_time_data.FirstOrDefault(a =>
                a.v_hy_no == v_hy_no &&
                a.i_good_pk == i_good_pk &&
                a.i_type == 0);
            }
            return model;
        }

        /// <summary>
        ///     会员查询 查询一人
        /// </summary>
        /// <param name="v_no"></param>
        /// <returns></returns>
        public List<mem_items_time_data> GetMemModelListItemsTimeData(string v_no)
        {
            List<mem_items_time_data> lst = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // v_no is compared against both the member number and the card number, so a row
                // whose value appears in either column is returned. A row matching both columns is
                // returned only once.
                lst = db.mem_items_time_data.Where(a =>
                a.v_hy_no == v_no ||
                a.v_card_no == v_no
                ).ToList();
            }
            return lst;
        }

        /// <summary>
        ///     删除这个会员时间数据
        /// </summary>
        /// <param name="membenNo"></param>
        /// <returns></returns>
        public bool hyTimeDataDeleteByMembenNo(string membenNo)
        {
            var result = false;

            List<mem_items_time_data> lst = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // Matches on v_hy_no only, unlike GetMemModelListItemsTimeData, which also checks
                // the card number.
                lst = db.mem_items_time_data.Where(a => a.v_hy_no == membenNo).ToList();
                // A member with no time rows counts as success: true is returned without calling
                // SaveChanges.
                if (lst == null || lst.Count == 0)
                {
                    result = true;
                    return result;
                }
                // All matching rows are removed by a single SaveChanges call, which runs in one
                // transaction, so either they are all deleted or, if saving throws, none are.
                db.mem_items_time_data.RemoveRange(lst);
                result = db.SaveChanges() > 0;
            }
            return result;
        }
    }
}
