/*
 * Fetches bill_order_data rows that fall in an inclusive start-to-end time window, with each query
 * using a different timestamp and status filter. Every method opens its own entity context, builds
 * a LINQ query, loads it with ToList before the context is disposed, and returns the list. No
 * state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarviTro.BLL.BillsManagement
{
    public partial class BillsManager
    {
        /// <summary>
        /// 获取交易完成工单数据(第一种)
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public List<bill_order_data> GetHandOrderDataModelList(DateTime startTime, DateTime endTime)
        {
            List<bill_order_data> bodList = null;
            // The query must be enumerated inside this block. Deferred execution means enumerating
            // after disposal would run against a disposed context.
            using (var t = new zenraren_vip_proEntitiesConn())
            {

                // The window is tested against the item's creation time, not the order's. An order
                // is kept if its status is 2, -2 or 3. The join emits the order once per matching
                // item.
                var list = from od in t.bill_order_data
                           join ol in t.bill_order_item
                           on od.v_relevance_no equals ol.v_bill_no
                           where ol.t_create_time >= startTime && ol.t_create_time <= endTime
                           && (od.i_status == 2 || od.i_status == -2 || od.i_status == 3)
                           select od;
                // Sorting by pay time is part of the query, so it runs before the rows are loaded.
                bodList = list.OrderBy(x => x.t_pay_time).ToList();
                //删除重复的工单（保证工单的唯一性）
                if (bodList != null)
                {
                    // An order with, say, three items created in the window arrives three times,
                    // and Distinct collapses those repeats in memory.
                    bodList = bodList.Distinct().ToList();
                }
            }
            return bodList;
        }

        /// <summary>
        /// 获取已接单的数据(第二种)
        /// </summary>
        /// <param name="startTime">要查询的开始时间</param>
        /// <param name="endTime">要查询的结束时间</param>
        /// <returns></returns>
        public List<bill_order_data> GetHandOrderDataModelLists(DateTime startTime, DateTime endTime)
        {
            List<bill_order_data> bodList = null;
            using (zenraren_vip_proEntitiesConn t = new zenraren_vip_proEntitiesConn())
            {
                // Unlike the first method, this filters on the order's own pay time and accepts
                // status 2 only, with no join and no ordering.
                var list = from od in t.bill_order_data
                           where od.t_pay_time >= startTime && od.t_pay_time <= endTime && od.i_status == 2
                           select od;
                bodList = list.ToList();
            }
            return bodList;
        }

        /// <summary>
        /// 获取已派单未接单量(第三种)
        /// </summary>
        /// <param name="startTime">要查询的开始时间</param>
        /// <param name="endTime">要查询的结束时间</param>
        /// <returns></returns>
        public List<bill_order_data> GetNoOrderDataList(DateTime startTime, DateTime endTime)
        {
            List<bill_order_data> bodList = null;
            using (zenraren_vip_proEntitiesConn t = new zenraren_vip_proEntitiesConn())
            {
                // Orders are reached through dispatch records whose status is 1, windowed on
                // room-opening time. Several such records for one order would repeat it.
                var list = from hand in t.base_hand_info
                           join bill in t.bill_order_data
                           on hand.v_dd_no equals bill.v_no
                           where hand.i_status == 1
                           && bill.t_open_room_time >= startTime && bill.t_open_room_time <= endTime
                           select bill;

                if (list != null)
                {
                    // Here Distinct is applied to the query itself, so repeats are removed before
                    // the rows are loaded.
                    bodList = list.Distinct().ToList();//删除重复的数据
                }
            }
            return bodList;
        }

        /// <summary>
        /// 获取交易完成工单数据(退房)
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public List<bill_order_data> GetCheckOutOrderDataModelList(DateTime startTime, DateTime endTime)
        {
            List<bill_order_data> bodList = null;

            using (zenraren_vip_proEntitiesConn t = new zenraren_vip_proEntitiesConn())
            {
                // Uses the same pay-time window as the second method but also admits status 3.
                var list = from od in t.bill_order_data
                           where od.t_pay_time >= startTime && od.t_pay_time <= endTime
                           && (od.i_status == 2 || od.i_status == 3)
                           select od;

                bodList = list.ToList();
            }
            return bodList;
        }
    }
}
