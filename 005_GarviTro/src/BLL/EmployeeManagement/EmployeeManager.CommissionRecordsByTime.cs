/*
 * Reads staff commission records through a new zenraren_vip_proEntitiesConn context per call,
 * disposed before the method returns. The first method finds order items of type 0 whose operator
 * time falls in a range, then loads commission records of operation type 2 or 3 that share those
 * items' guids and copies each item's operator time and order number onto them. The other two
 * methods filter commission records directly by creation time. A positive pk limits results to
 * that staff member; zero or negative returns all staff.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using GarviTro;
using System.Runtime.CompilerServices;

namespace GarviTro.BLL.EmployeeManagement
{ 
    public partial class EmployeeManager
    {
        /// <summary>
        /// 根据下单时间段获取分成记录
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="pk"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<emp_commission_record> GetAllOrderTimeEommissionServer(DateTime startTime, DateTime endTime, int pk)
        {
            List<emp_commission_record> models = null;
            using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
            {
                // Bounds are inclusive at both ends here, and only the guid, operator time and
                // order number columns are projected.
                var itemlist = context.bill_order_item.Where(u => u.t_order_operator_time >= startTime && u.t_order_operator_time <= endTime && u.i_order_item_type == 0).Select(p => new { v_guid = p.v_guid, t_order_operator_time = p.t_order_operator_time, v_order_no = p.v_order_no }).ToList();

                // itemkeys collects every non-empty guid, duplicates included, while the two
                // dictionaries keep only the first item seen for each guid.
                List<string> itemkeys = new List<string>();
                Dictionary<string, DateTime> itemsTime = new Dictionary<string, DateTime>();
                Dictionary<string, string> itemsNo = new Dictionary<string, string>();
                if (itemlist != null)
                {
                    foreach (var item in itemlist)
                    {
                        if (!string.IsNullOrEmpty(item.v_guid))
                        {
                            itemkeys.Add(item.v_guid);
                            if (!itemsTime.ContainsKey(item.v_guid))
                            {
                                if (item.t_order_operator_time.HasValue)
                                {
                                    itemsTime.Add(item.v_guid, item.t_order_operator_time.Value);
                                    itemsNo.Add(item.v_guid, item.v_order_no);
                                }
                            }
                        }
                    }
                }

                // Both branches differ only in the staff filter, so each runs exactly one query
                // per call.
                if (pk > 0)
                {
                    if (itemkeys != null)
                    {
                        // itemkeys.Contains is translated into a membership test over the
                        // collected guids; with no guids collected, no record matches and an empty
                        // list results.
                        var result = context.emp_commission_record.Where(u => itemkeys.Contains(u.v_guid) && (u.i_operation_type == 2 || u.i_operation_type == 3) && u.i_staff_pk == pk).ToList();
                        if (result != null)
                        {
                            models = result;
                        }
                    }
                }
                else
                {
                    if (itemkeys != null)
                    {
                        var result = context.emp_commission_record.Where(u => itemkeys.Contains(u.v_guid) && (u.i_operation_type == 2 || u.i_operation_type == 3)).ToList();
                        if (result != null)
                        {
                            models = result;
                        }
                    }
                }

                if (models != null)
                {
                    // Overwrites t_commission_operate and v_order_no on the loaded entities in
                    // memory only, since no save is made here. For example, a record whose guid
                    // matches an item operated at 10:30 gets t_commission_operate 10:30.
                    foreach (emp_commission_record model in models)
                    {
                        if (itemsTime != null && itemsTime.ContainsKey(model.v_guid))
                        {
                            model.t_commission_operate = itemsTime[model.v_guid];
                        }
                        if (itemsNo != null && itemsNo.ContainsKey(model.v_guid))
                        {
                            model.v_order_no = itemsNo[model.v_guid];
                        }
                    }
                }

            }
            // ToList never yields null, so this is a list, empty when nothing matched.
            return models;
        }
        /// <summary>
        /// 根据时间端
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="pks"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<emp_commission_record> GetAllDateTimeEommissionRecordModelList(DateTime startTime, DateTime endTime, List<int> pks)
        {
            List<emp_commission_record> models = null;
            using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
            {
                // The creation-time range is half-open, (startTime, endTime], so a record created
                // exactly at startTime is excluded. Unlike the methods below, this filters by a
                // list of staff keys and applies no operation-type filter.
                models = context.emp_commission_record.Where(u => pks.Contains(u.i_staff_pk.Value) && u.t_create_time.Value > startTime && u.t_create_time.Value <= endTime).ToList();

            }
            return models;
        }
        /// <summary>
        /// 根据时间端
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="pk"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<emp_commission_record> GetAllDateTimeEommissionRecordModelLists(DateTime startTime, DateTime endTime,int pk)
        {
            List<emp_commission_record> models = null;
            using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
            {
                if (pk > 0)
                {
                    // Same half-open range as above, restricted to operation type 6 and the given
                    // staff member.
                    models = context.emp_commission_record.Where(u =>  u.t_create_time.Value > startTime && u.t_create_time.Value <= endTime&&u.i_staff_pk==pk&&u.i_operation_type==6).ToList();

                }
                else
                {
                    // With pk zero or negative, type 6 records for all staff in the range are
                    // returned.
                    models = context.emp_commission_record.Where(u => u.t_create_time.Value > startTime && u.t_create_time.Value <= endTime&&u.i_operation_type==6).ToList();
                }
            }
            return models;
        }
    }
}
