/*
 * Maintains employee piece-rate commission records, attendance records and employee serve-item
 * records. Each method that builds a context here creates and disposes its own, so no context or
 * tracked entity is shared between calls, and returned entities are detached. Two cleanup routines
 * load commission records for one item type and group duplicates by item number, model pk and
 * model type. In each group they keep at most one record, the first whose item pk matches the
 * catalogue entry for that item number, and delete the rest one at a time. The remaining methods
 * are single-table add, update, delete and query operations, and the write methods report success
 * as whether SaveChanges wrote at least one row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Entity;

using QuaviNex.Common;



namespace GarviTro.BLL.EmployeeManagement
{
    public partial class EmployeeManager
    {
        #region "计件提成"

        /// <summary>
        /// 删除服务计件提成列表（每种类型只保留第一个）
        /// </summary>
        public void deleteServerItemPushMoneyListsByItemType()
        {
            // Loads the commission records for item type 0 through the manager singleton; a null
            // result ends the cleanup with nothing deleted.
            List<emp_goods_push_money> lists = Instance.GetItemPushMoneyListsByItemType(0);
            if (lists == null)
                return;

            // Groups records that share item number, model pk and model type, and keeps only
            // groups with two or more members. A record that stands alone is never touched here,
            // even if its item pk does not match. The query is deferred and runs when the loop
            // below enumerates it.
            var groupLists = from model in lists
                             group model by new
                             {
                                 v_item_no = model.v_item_no,
                                 i_model_pk = model.i_model_pk,
                                 i_model_type = model.i_model_type
                             } into g
                             where g.Count() > 1
                             select g;

            Boolean firstItemFlag = false;          //用于只更新每个组别第一个项目的服务计件
            base_server_item_info serverItemModel = null;
            foreach (var group in groupLists)
            {
                // Reset for each group so every group can keep its own first matching record.
                firstItemFlag = false;

                // The service item found by this item number decides which record survives: its pk
                // is compared with each record's i_item_pk.
                serverItemModel = BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemNoModel(group.Key.v_item_no);

                // Re-filters the full list by the group key, which yields the same records as the
                // group in list order; that order decides which matching record is kept.
                foreach (var model in lists.Where(p => p.v_item_no == group.Key.v_item_no && p.i_model_pk == group.Key.i_model_pk && p.i_model_type == group.Key.i_model_type).ToList())
                {
                    // With no service item found for the number, every record in the group is
                    // deleted, including the first.
                    if (serverItemModel == null)
                    {
                        DeleteItemPushMoney(model.pk);
                    }
                    else
                    {
                        // Example: records with pk 10, 11 and 12 and i_item_pk 5, 7 and 7, with
                        // service item pk 7. Record 10 is deleted for the mismatch, 11 is kept as
                        // the first match, and 12 is deleted as a second match.
                        if (serverItemModel.pk != model.i_item_pk)
                        {
                            DeleteItemPushMoney(model.pk);
                        }
                        else
                        {
                            if (firstItemFlag)
                            {
                                DeleteItemPushMoney(model.pk);
                            }
                            else
                            {
                                firstItemFlag = true;
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// 删除商品计件提成列表（每种类型只保留第一个）
        /// </summary>
        public void deleteGoodsItemPushMoneyListsByItemType()
        {
            // Mirrors the service cleanup above for item type 1, checking each duplicate group
            // against the goods entry found by item number instead of the service item.
            List<emp_goods_push_money> lists = Instance.GetItemPushMoneyListsByItemType(1);
            if (lists == null)
                return;

            var groupLists = from model in lists
                             group model by new
                             {
                                 v_item_no = model.v_item_no,
                                 i_model_pk = model.i_model_pk,
                                 i_model_type = model.i_model_type
                             } into g
                             where g.Count() > 1
                             select g;

            Boolean firstItemFlag = false;          //用于只更新每个组别第一个项目的商品计件
            base_goods_info goodsItemModel;
            foreach (var group in groupLists)
            {
                firstItemFlag = false;

                // A missing goods entry leads to every record in the group being deleted;
                // otherwise only the first record whose i_item_pk equals the goods pk survives.
                goodsItemModel = BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsNoModel(group.Key.v_item_no);

                foreach (var model in lists.Where(p => p.v_item_no == group.Key.v_item_no && p.i_model_pk == group.Key.i_model_pk && p.i_model_type == group.Key.i_model_type).ToList())
                {
                    if (goodsItemModel == null)
                    {
                        DeleteItemPushMoney(model.pk);
                    }
                    else
                    {
                        if (goodsItemModel.pk != model.i_item_pk)
                        {
                            DeleteItemPushMoney(model.pk);
                        }
                        else
                        {
                            if (firstItemFlag)
                            {
                                DeleteItemPushMoney(model.pk);
                            }
                            else
                            {
                                firstItemFlag = true;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 删除项目计件提成 2016-06-08
        /// </summary>
        /// <param name="modelType">模块类型：1--服务顾问，2--技师，3--前台开单</param>
        /// <param name="itemType">项目类型：1--服务、2-- 商品，3--充值，4--开卡，5-店内消费卡项目</param>
        /// <param name="modelPk">模块PK</param>
        public bool DeleteItemPushMoney(int modelType, int itemType, int modelPk)
        {
            bool flag = false;

            List<emp_goods_push_money> PushMoneyList = null;

            using (zenraren_vip_proEntitiesConn conn2 = new zenraren_vip_proEntitiesConn())
            {
                // Collects every commission record for the given module type, item type and module
                // pk, so one call can remove several rows.
                PushMoneyList = (from p in conn2.emp_goods_push_money
                                 where p.i_model_type == modelType &&
                                      p.i_item_type == itemType &&
                                      p.i_model_pk == modelPk
                                 select p).ToList<emp_goods_push_money>();

                // Returns false when nothing matches, without calling SaveChanges.
                if (PushMoneyList == null || PushMoneyList.Count == 0)
                    return false;

                conn2.emp_goods_push_money.RemoveRange(PushMoneyList);

                // True when at least one row was removed; all removals are saved in this one
                // SaveChanges call.
                flag = conn2.SaveChanges() > 0;

            }//END USING

            return flag;
        }


        /// <summary>
        /// 获取项目计件提成列表（Web版获取项目定切数据用） 2016-06-20
        /// </summary>
        /// <param name="itemType">项目类型：</param>
        /// <returns></returns>
        public List<emp_goods_push_money> GetItemPushMoneyListWebVersion(int itemType)
        {
            List<emp_goods_push_money> models = null;

            using (zenraren_vip_proEntitiesConn conn2 = new zenraren_vip_proEntitiesConn())
            {
                // Only three columns are selected in the database query. The records are then
                // built in memory after ToList, because LINQ to Entities does not allow projecting
                // into a mapped entity type. The returned objects are not tracked, and all their
                // other properties keep default values.
                models = (from p in conn2.emp_goods_push_money
                          where p.i_item_type == itemType
                          select new { p.i_version, p.pk, p.i_web_id }).ToList().Select(q => new emp_goods_push_money()
                          {
                              i_version = q.i_version,
                              pk = q.pk,
                              i_web_id = q.i_web_id
                          }).ToList();

            }//END USING

            // An item type with no records yields an empty list.
            return models;
        }
        #endregion

        #region 员工考勤
        /// <summary>
        /// 新增加员工考勤记录 2016年6月24日
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddAttendanceRecord(emp_attendance_record model)
        {
            bool flag = false;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Success means SaveChanges wrote at least one row.
                conn.emp_attendance_record.Add(model);

                flag = conn.SaveChanges() > 0;

            }//END USING

            return flag;
        }

        /// <summary>
        /// 修改员工考勤记录 2016年6月24日
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateAttendanceRecord(emp_attendance_record model)
        {
            if (model == null)
                return false;

            bool flag = false;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Attaching and marking the whole entity Modified writes every column from the
                // passed object. The caller must therefore supply a fully populated record with an
                // existing pk, since properties left at their defaults overwrite the stored
                // values.
                conn.emp_attendance_record.Attach(model);
                conn.Entry(model).State = EntityState.Modified;

                flag = conn.SaveChanges() > 0;

            }//END USING

            return flag;
        }

        /// <summary>
        /// 删除员工考勤记录 2016年6月24日
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteAttendanceRecord(int pk)
        {
            bool flag = false;

            emp_attendance_record model = null;

            using (zenraren_vip_proEntitiesConn conn2 = new zenraren_vip_proEntitiesConn())
            {
                // Loads the record first so Remove has a tracked entity; a pk with no row returns
                // false, and the early return still disposes the context.
                model = conn2.emp_attendance_record.FirstOrDefault(p => p.pk == pk);

                if (model == null)
                    return false;

                conn2.emp_attendance_record.Remove(model);
                flag = conn2.SaveChanges() > 0;

            }//END USING

            return flag;
        }

        /// <summary>
        /// 获取员工在指定时间内的考勤记录 2016年6月24日
        /// </summary>
        /// <param name="pk"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public List<emp_attendance_record> getEmpAttendanceRecord(int pk, DateTime startTime, DateTime endTime)
        {
            List<emp_attendance_record> models = null;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // A pk of zero or below drops the employee filter and returns records for all
                // employees in the range.
                if (pk > 0)
                {
                    // Both bounds are inclusive: with start 09:00 and end 18:00, a record whose
                    // t_dk_time is exactly 18:00 is returned.
                    models = conn.emp_attendance_record.Where(p => p.t_dk_time >= startTime && p.t_dk_time <= endTime && p.i_emp_pk == pk).ToList();
                }
                else
                {
                    models = conn.emp_attendance_record.Where(p => p.t_dk_time >= startTime && p.t_dk_time <= endTime).ToList();
                }
            }

            return models;
        }

        /// <summary>
        /// 获取考勤记录详细信息 2016年6月24日
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public emp_attendance_record getEmpAttendanceRecordModel(int pk)
        {
            emp_attendance_record model = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Returns null when no record has this pk; the entity is detached once the context
                // is disposed.
                model = conn.emp_attendance_record.FirstOrDefault(p => p.pk == pk);
            }

            return model;
        }
        #endregion

        #region "员工服务项目设置 2017/10/09"
        /// <summary>
        /// 新增加员工服务项目
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddEmpServeItem(emp_serve_item model)
        {
            bool flag = false;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Success means SaveChanges wrote at least one row.
                conn.emp_serve_item.Add(model);

                flag = conn.SaveChanges() > 0;

            }//END USING

            return flag;
        }

        /// <summary>
        /// 修改员工服务项目
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateEmpServeItem(emp_serve_item model)
        {
            if (model == null)
                return false;

            bool flag = false;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // As with attendance updates, every column is overwritten from the passed object,
                // so it must be complete and carry an existing pk.
                conn.emp_serve_item.Attach(model);
                conn.Entry(model).State = EntityState.Modified;

                flag = conn.SaveChanges() > 0;

            }//END USING

            return flag;
        }

        /// <summary>
        /// 删除员工服务项目
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteEmpServeItem(int pk)
        {
            bool flag = false;

            emp_serve_item model = null;

            using (zenraren_vip_proEntitiesConn conn2 = new zenraren_vip_proEntitiesConn())
            {
                // Same load-then-remove pattern as attendance deletion; a missing pk returns false
                // without saving.
                model = conn2.emp_serve_item.FirstOrDefault(p => p.pk == pk);

                if (model == null)
                    return false;

                conn2.emp_serve_item.Remove(model);
                flag = conn2.SaveChanges() > 0;

            }//END USING

            return flag;
        }

        #endregion
    }
}
