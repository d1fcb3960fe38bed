/*
 * Reads an employee's clear records and commission records from the database, filtering by primary
 * key, room, staff and creation time. Each method opens its own short-lived context, runs one
 * query and materialises the result before the context is disposed, so callers get detached
 * entities and no state is shared between calls. The two commission queries share a time window
 * that runs from the first day of yesterday's month to the end of yesterday.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GarviTro.BLL.GoodsManagement;

namespace GarviTro.BLL.EmployeeManagement
{
    /// <summary>
    /// 这里是提成相关的
    /// </summary>
    public partial class EmployeeManager
    {
        /// <summary>
        /// 根据pk主键获取提成记录对象
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public emp_clear_record GetPkEmpClearRecordModel(int pk)
        {
            emp_clear_record res = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // FirstOrDefault yields null when no row has this pk, so callers must handle a
                // null result.
                res = conn.emp_clear_record.Where(a => a.pk == pk).FirstOrDefault();
            }
            return res;
        }
        /// <summary>
        /// 根据房间编号获取最后一条预约
        /// </summary>
        /// <param name="roomPk"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public emp_clear_record GetEmpClearRecordModel(int roomPk)
        {

            emp_clear_record res = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Only rows with i_type 1 for this room count, and the one with the highest pk
                // wins; null if the room has none.
                res = conn.emp_clear_record.Where(a => a.i_room_pk == roomPk && a.i_type == 1).OrderByDescending(a => a.pk).FirstOrDefault();
            }
            return res;
        }
        /// <summary>
        /// 获取提成计算记录
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<emp_clear_record> GetEmpClearRecordList(DateTime startTime, DateTime endTime, int empPk = 0)
        {
            List<emp_clear_record> res = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // An empPk of 0 means no staff filter, so all staff records in the window are
                // returned.
                if (empPk == 0)
                {
                    // Both bounds are inclusive, so a record stamped exactly at endTime is
                    // included.
                    res = conn.emp_clear_record.Where(a => a.t_create_time >= startTime && a.t_create_time <= endTime).ToList();
                }
                else
                {
                    res = conn.emp_clear_record.Where(a => a.t_create_time >= startTime && a.t_create_time <= endTime && a.i_staff_pk == empPk).ToList();
                }
                if (res == null)
                {
                    return null;
                }
            }
            return res;
        }

        #region 固定卡提成

        /// <summary>
        /// 获取服务项目提成
        /// </summary>
        /// <param name="i_server_pk"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<emp_commission_record> GetEmpComsRecordModelList(int i_server_pk)
        {
            List<emp_commission_record> list = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // The window is based on yesterday, not today. Run on 1 March in a non-leap year,
                // yesterday is 28 February, so the window is 1 Feb 00:00:00 to 28 Feb 23:59:59. On
                // the first of a month this covers the whole previous month.
                DateTime startdt = Convert.ToDateTime(DateTime.Now.AddDays(-1).ToString("yyyy-MM-01 00:00:00"));
                DateTime enddt = Convert.ToDateTime(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd 23:59:59"));

                // Only commission rows with operation type 2 and goods type 0 for the given
                // service item fall in the window.
                var List = from commission in conn.emp_commission_record
                           where commission.t_create_time >= startdt && commission.t_create_time <= enddt && commission.i_operation_type == 2
                           && commission.i_goods_pk == i_server_pk && commission.i_good_type == 0
                           select commission;
                if (List != null)
                {
                    // ToList runs the query here, while the context is still open, so the returned
                    // entities stay usable after disposal.
                    list = List.ToList();
                }
                return list;
            }
        }
        /// <summary>
        /// 获取服务项目提成
        /// </summary>
        /// <param name="i_rule_pk"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<emp_commission_record> GetEmpComsRecordServerRuleModelList(int i_rule_pk)
        {
            List<emp_commission_record> list = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                DateTime startdt = Convert.ToDateTime(DateTime.Now.AddDays(-1).ToString("yyyy-MM-01 00:00:00"));
                DateTime enddt = Convert.ToDateTime(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd 23:59:59"));
                // The rule's service items come from the goods manager singleton, outside this
                // context.
                List<base_server_item_info> serverinfo = GoodsManagement.GoodsManagement.Instance.GetServiceItemModelList(i_rule_pk);
                if (serverinfo == null || serverinfo.Count == 0)
                {
                    // With no service items, the result is null rather than an empty list, so
                    // callers cannot treat the two cases alike.
                    return null;
                }
                else
                {
                    List<int> serverPks = new List<int>();
                    serverinfo.ForEach(ser => serverPks.Add(ser.pk));
                    // A plain int array lets the Contains test below become part of the database
                    // query.
                    int[] serverArray = serverPks.ToArray();

                    // The same window, operation-type and goods-type filters as
                    // GetEmpComsRecordModelList apply, but any of the rule's service items may
                    // match.
                    var List = from commission in conn.emp_commission_record
                               where commission.t_create_time >= startdt && commission.t_create_time <= enddt
                          && commission.i_operation_type == 2 && serverArray.Contains(commission.i_goods_pk.Value) && commission.i_good_type == 0
                               select commission;
                    if (List != null)
                    {
                        list = List.ToList();
                    }
                    return list;
                }
            }
        }
        #endregion
    }
}
