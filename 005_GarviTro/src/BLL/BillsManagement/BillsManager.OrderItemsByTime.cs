/*
 * Reads bill order items whose operator time falls in a time window, optionally filtered by
 * whether the room number is null. Each method opens its own database context and loads the
 * matching rows with ToList before the context is disposed, so calls share no state.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using MySql.Data.MySqlClient;
using QuaviNex;
using static GarviTro.BLL.BillsManagement.BillsManager;

namespace GarviTro.BLL.BillsManagement
{
    /// <summary>
    /// 账单系统使用的方法类
    /// </summary>
    public partial class BillsManager
    {
        /// <summary>
        /// 通过开台时间获取消费账单,服务项目(包含提成)
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="ItemType">默认为0，为1：查询服务类型的账单  为2：查询消费类型的账单</param>
        /// <returns></returns>
        public List<bill_order_item> GetOrderTimeBillOrderItemModelList(DateTime startTime, DateTime endTime, int ItemType = 0)
        {
            List<bill_order_item> reslut = null;
            using (zenraren_vip_proEntitiesConn CurrentDB = new zenraren_vip_proEntitiesConn())
            {
                // Both bounds are inclusive, so a row stamped exactly at endTime is kept. This
                // unfiltered list is what gets returned when ItemType is 0 or any value other than
                // 1 or 2.
                reslut = CurrentDB.bill_order_item.Where(c => c.t_order_operator_time >= startTime && c.t_order_operator_time <= endTime).ToList();
                // ItemType 1 keeps rows with no room number and 2 keeps rows that have one. Either
                // case replaces the earlier list with a fresh query.
                if (ItemType == 1)
                    reslut = CurrentDB.bill_order_item.Where(c => c.t_order_operator_time >= startTime && c.t_order_operator_time <= endTime && c.v_room_no == null).ToList();
                else if (ItemType == 2)
                    reslut = CurrentDB.bill_order_item.Where(c => c.t_order_operator_time >= startTime && c.t_order_operator_time <= endTime && c.v_room_no != null).ToList();
            }
            // The rows were fully loaded inside the using block, so the list stays readable after
            // the context is disposed.
            return reslut;
        }
        /// <summary>
        /// 通过下单时间获取消费账单,服务项目(包含提成)
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="ItemType">默认为0，为1：查询服务类型的账单  为2：查询消费类型的账单</param>
        /// <returns></returns>
        public List<bill_order_item> GetXiDanBillOrderItemModelList(DateTime startTime, DateTime endTime, int ItemType = 0)
        {
            List<bill_order_item> reslut = null;
            using (zenraren_vip_proEntitiesConn CurrentDB = new zenraren_vip_proEntitiesConn())
            {
                // This filters on t_order_operator_time with inclusive bounds, the same field and
                // ItemType handling as the method above.
                reslut = CurrentDB.bill_order_item.Where(c => c.t_order_operator_time >= startTime && c.t_order_operator_time <= endTime).ToList();
                if (ItemType == 1)
                    reslut = CurrentDB.bill_order_item.Where(c => c.t_order_operator_time >= startTime && c.t_order_operator_time <= endTime && c.v_room_no == null).ToList();
                else if (ItemType == 2)
                    reslut = CurrentDB.bill_order_item.Where(c => c.t_order_operator_time >= startTime && c.t_order_operator_time <= endTime && c.v_room_no != null).ToList();
            }
            return reslut;
        }

    }
}
