/*
 * Loads bill orders and their line items, opening a new connection in a using block for each
 * method and returning lists that are fully read before it closes. Orders can be found by member,
 * by an open-room time window, or by a list of bill numbers. The list-based methods return null
 * for a null or empty list instead of querying. The cancel-window method loads order items and
 * prestore items in the window, merges their bill numbers without duplicates, then fetches the
 * matching orders on the same connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarviTro.BLL.BillsManagement
{
    public partial class BillsManager
    {
        public List<bill_order_data> getNotMmeberCheckoutBills(int member)
        {
            List<bill_order_data> result = null;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Keeps rows with status 0 or 1 that belong to the given member; rows with no
                // member key are excluded.
                result = conn.bill_order_data.Where(a => (a.i_status == 0 || a.i_status == 1)
                    && a.i_member_pk != null
                    && a.i_member_pk == member).ToList();
            }

            return result;
        }

        /// <summary>
        /// 开台时间段订单数据
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public List<bill_order_data> GetKTTimeBillOrderDataModelList(DateTime startTime,DateTime endTime)
        {
            List<bill_order_data> result = null;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Both bounds are inclusive, so a row opened exactly at endTime is returned.
                result = conn.bill_order_data.Where(a => a.t_open_room_time >= startTime && a.t_open_room_time <= endTime).ToList();
            }

            return result;
        }

        /// <summary>
        /// 获取订单根据提供单号
        /// </summary>
        /// <param name="dds"></param>
        /// <returns></returns>
        public List<bill_order_item> GetModelByDDSList(List<string> dds)
        {
            // Null or empty input gives null rather than an empty list, so callers must check for
            // null.
            if (dds == null || dds.Count == 0)
            {
                return null;
            }
            var ddnos = dds.ToArray();
            List<bill_order_item> result = new List<bill_order_item>();
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // ToList runs the query while the connection is still open; the entities are used
                // after it is disposed.
                result = conn.bill_order_item.Where(a => ddnos.Contains(a.v_bill_no)).ToList();
            }

            if (result != null)
            {
                foreach (bill_order_item item in result)
                {
                    // An item whose order operator key is 0 takes the operator key, e.g. order
                    // operator 0 and operator 7 comes back as 7. This changes only the returned
                    // objects; nothing here saves it.
                    if (item.i_order_operator_pk == 0)
                    {
                        item.i_order_operator_pk = item.i_operator_pk;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 获取订单实体类
        /// </summary>
        /// <param name="dds"></param>
        /// <returns></returns>
        public List<bill_order_data> GetOrderDatasByDDS(List<string> dds)
        {
            if (dds == null || dds.Count == 0)
            {
                return null;
            }
            var ddnos = dds.ToArray();
            List<bill_order_data> result = new List<bill_order_data>();
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Matches the order's own v_no, whereas GetModelByDDSList matches the items'
                // v_bill_no.
                result = conn.bill_order_data.Where(a => ddnos.Contains(a.v_no)).ToList();
            }

            return result;
        }

        public List<EmpOrderMode> GetOrderInfoListByDDS(List<string> dds)
        {
            if (dds == null || dds.Count == 0)
            {
                return null;
            }

            var ddnos = dds.ToArray();
            List<EmpOrderMode> result = new List<EmpOrderMode>();

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Only three fields are read; the table info is room name then room number in
                // parentheses, e.g. "A1(101)".
                var queryableTmp = conn.bill_order_data.Where(a => ddnos.Contains(a.v_no))
                    .Select(a => new
                    {
                        OrderNo = a.v_no,
                        OrderHandNo = a.v_hand_no,
                        OrderTableInfo = a.v_room_name + "(" + a.v_room_no + ")"
                    }
                        );
                if (queryableTmp != null)
                {
                    // Enumerating runs the query, so this loop has to stay inside the using block.
                    foreach (var b in queryableTmp)
                    {
                        EmpOrderMode tmp = new EmpOrderMode();
                        tmp.OrderHandNo = b.OrderHandNo;
                        tmp.OrderNo = b.OrderNo;
                        tmp.OrderTableInfo = b.OrderTableInfo;
                        result.Add(tmp);
                    }
                }
                
            }

            return result;
        }

        /// <summary>
        /// 消单时间段订单数据
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public List<bill_order_data> GetXDTimeBillOrderDataModelList(DateTime startTime, DateTime endTime,
            out List<bill_order_item> orderItems, out List<bill_prestore_item> storeItems)
        {
            List<bill_order_data> result = null;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Both out lists are filled before any order lookup, with inclusive bounds: items
                // by order operator time, prestore items by place order time.
                orderItems = conn.bill_order_item.Where(a => a.t_order_operator_time >= startTime && a.t_order_operator_time <= endTime).ToList();

                storeItems = conn.bill_prestore_item.Where(a => a.t_place_order_time >= startTime && a.t_place_order_time <= endTime).ToList();

                // Items with a null or empty bill number are skipped so they never reach the order
                // filter.
                var tmpArrayOrders = orderItems.Where(a => !String.IsNullOrEmpty(a.v_bill_no)).Select(a=>a.v_bill_no);
                var tmpArrayPre = storeItems.Where(a => !String.IsNullOrEmpty(a.v_bills_no)).Select(a=>a.v_bills_no);

                string[] arrayOrder = new string[] { };
                List<string> orders = new List<string>();

                if (tmpArrayOrders != null)
                {
                    foreach (string a in tmpArrayOrders)
                    {
                        // Keeps each bill number once, e.g. "B1" found in both items and prestore
                        // items is added a single time.
                        if (!orders.Contains(a))
                        {
                            orders.Add(a);
                        }
                    }
                }

                if (tmpArrayPre != null)
                {
                    foreach (string a in tmpArrayPre)
                    {
                        if (!orders.Contains(a))
                        {
                            orders.Add(a);
                        }
                    }
                }
                arrayOrder = orders.ToArray();

                // Returns only orders referenced by items in the window, not orders whose own
                // times fall inside it.
                result = conn.bill_order_data.Where(a => arrayOrder.Contains(a.v_no)).ToList();
            }

            return result;
        }
    }
}
