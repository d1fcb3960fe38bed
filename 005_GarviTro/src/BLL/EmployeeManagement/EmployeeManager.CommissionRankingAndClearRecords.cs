/*
 * Reads and writes employee service items, commission records and clear records through the
 * zenraren_vip_proEntitiesConn context. Each method opens its own context and disposes it before
 * returning, so no state is shared between calls. Reads filter rows by guid or employee key and by
 * creation time. The ranking groups commission records by staff and duty and sums their money in
 * the database, then copies each group into an EmpCommissionRankModel. The clear-record methods
 * add, update or delete one row and report success when SaveChanges writes at least one row.
 */
#region 引用
using System;
using System.Collections.Generic;
using System.Linq;
#endregion



namespace GarviTro.BLL.EmployeeManagement
{
    /// <summary>
    /// 员工管理数据库方法
    /// </summary>
    public partial class EmployeeManager
    {

        /// <summary>
        /// 获取员工服务项目清单
        /// </summary>
        /// <param name="guid">员工guid</param>
        /// <param name="date">时间范围</param>
        /// <returns></returns>
        public List<emp_serve_item> getEmpServeItemListByGuid(string guid, DateTime date)
        {
            List<emp_serve_item> list = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                var query = db.emp_serve_item;
                // date is the start of the range: records made after it are returned.
                list = query.Where(model => model.v_guid == guid && model.t_create_time > date).ToList();
            }
            return list;
        }

        /// <summary>
        /// 获取最新的服务项目
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public emp_serve_item getNewestEmpServeItemByGuid(string guid)
        {
            emp_serve_item model = null;
            // Any exception from the query is swallowed, so null means either that the guid has no
            // items or that the database call failed.
            try
            {
                using (var db = new zenraren_vip_proEntitiesConn())
                {
                    var query = db.emp_serve_item;
                    var item = query.Where(data => data.v_guid == guid);
                    // Sorting newest first makes FirstOrDefault return the row with the latest
                    // t_create_time, or null if there are none.
                    model = item.OrderByDescending(data => data.t_create_time).FirstOrDefault();
                }
            }
            catch
            {
            }
            return model;
        }

        /// <summary>
        /// 获取员工服务项目清单
        /// </summary>
        /// <param name="empPk">员工主键</param>
        /// <param name="Type">项目类型</param>
        /// <param name="start">截止时间</param>
        /// <returns></returns>
        public List<emp_serve_item> getEmpServeItemTimesListByGuid(int empPk, int Type, DateTime start)
        {
            List<emp_serve_item> list = null;
            // The window is the day before start: with start at 10:00, rows created after 10:00
            // the previous day and before 10:00 on start's day are kept.
            var end = start.AddDays(-1);
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                var query = db.emp_serve_item;
                // Both bounds are strict, so rows stamped exactly at end or at start fall outside
                // the window.
                var item= query.Where(model => (model.i_emp_pk == empPk) && (model.i_item_type == Type) && model.t_create_time > end && model.t_create_time < start);
                list = item.OrderByDescending(data => data.t_create_time).ToList();
            }
            return list;
        }


        /// <summary>
        /// 获取员工佣金排行
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public List<EmpCommissionRankModel> GetEmpCommissionRankingsModelList(DateTime start, DateTime end)
        {
            List<EmpCommissionRankModel> list = new List<EmpCommissionRankModel>();
            EmpCommissionRankModel model = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                var query = db.emp_commission_record;
                // The time bounds are exclusive. The grouping uses five columns, so one staff
                // member whose number, name or duty differs between records yields more than one
                // row. No ordering is applied, and rows come back in whatever order the database
                // returns them.
                var result = query.Where(data => data.t_create_time > start && data.t_create_time < end).GroupBy(data => new { data.i_staff_pk, data.v_staff_no, data.v_staff_name, data.i_duty_pk, data.v_duty_name })
                    .Select(data => new
                    {
                        i_staff_pk = data.Key.i_staff_pk,
                        v_staff_no = data.Key.v_staff_no,
                        v_staff_name = data.Key.v_staff_name,
                        i_duty_pk = data.Key.i_duty_pk,
                        v_duty_name = data.Key.v_duty_name,
                        EmpCommissionMoney = data.Sum(x => x.f_money)
                    }).ToList();

                foreach (var item in result)
                {
                    model = new EmpCommissionRankModel();
                    // When the grouped staff or duty key is null, the matching model property
                    // keeps its default value.
                    if (item.i_staff_pk != null)
                    {
                        model.EmpPk = item.i_staff_pk.Value;
                    }
                    model.EmpNo = item.v_staff_no;
                    model.EmpName = item.v_staff_name;
                    if (item.i_duty_pk != null)
                    {
                        model.EmpDutyPk = item.i_duty_pk.Value;
                    }
                    model.EmpDutyName = item.v_duty_name;
                    model.EmpCommissionMoney = item.EmpCommissionMoney.Value;
                    list.Add(model);
                }
            }
            return list;
        }

        /// <summary>
        /// 增加员工清场记录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddEmpClearRecord(emp_clear_record model)
        {
            bool result = false;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                db.emp_clear_record.Add(model);
                // Add marks the entity as new. SaveChanges returns the count of rows written, so
                // true means the insert reached the database.
                result = db.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 修改员工清场记录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateEmpClearRecord(emp_clear_record model)
        {
            if (model == null)
            {
                return false;
            }
            bool result = false;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                db.emp_clear_record.Attach(model);
                // Marking the attached entity Modified makes every mapped column be written from
                // the passed object. The caller must therefore supply the key and all fields,
                // because unset values overwrite the stored ones.
                db.Entry(model).State = System.Data.Entity.EntityState.Modified;
                result = db.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 删除员工清场记录
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteEmpClearRecord(int pk)
        {

            bool result = false;

            emp_clear_record model = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                var query = db.emp_clear_record;
                // The row is loaded first so that Remove gets an entity tracked by this context. A
                // missing pk returns false without calling SaveChanges.
                model = query.Where(data => data.pk == pk).FirstOrDefault();
                if (model == null)
                {
                    return false;
                }
                db.emp_clear_record.Remove(model);
                result = db.SaveChanges() > 0;
            }
            return result;
        }

    }
}
