/*
 * Loads order-item rows for reporting. Each method opens its own short-lived
 * zenraren_vip_proEntitiesConn and calls ToList before the context is disposed, so callers get
 * fully loaded lists. Two methods filter on t_order_operator_time with both ends inclusive. Their
 * ItemType argument also narrows by v_room_no: 1 keeps rows where it is null, 2 keeps rows where
 * it is not null. The other two return rows with i_goods_type 1, filtered by t_create_time or not
 * filtered by time at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviNex.Common;

namespace GarviTro.BLL.BillsManagement
{
    public partial class BillsManager
    {
        /// <summary>
        /// 获取席单的订单项模型数据
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public List<bill_order_item> GetXiDanBillOrderItemList(DateTime startTime, DateTime endTime,int ItemType=0)
        {
            List<bill_order_item> items = null;
            using (zenraren_vip_proEntitiesConn dbConn = new zenraren_vip_proEntitiesConn())
            {
                // This query always runs first. When ItemType is 1 or 2 its result is replaced by
                // a second query, so the database is hit twice. Any other value keeps this result.
                items = dbConn.bill_order_item.Where(s => s.t_order_operator_time >= startTime && s.t_order_operator_time <= endTime && s.i_goods_type != -1).ToList();
                if (ItemType == 1)
                {
                    items = dbConn.bill_order_item.Where(s => s.t_order_operator_time >= startTime && s.t_order_operator_time <= endTime && s.v_room_no == null && s.i_goods_type != -1).ToList();
                }
                else if (ItemType == 2)
                {
                    items = dbConn.bill_order_item.Where(s => s.t_order_operator_time >= startTime && s.t_order_operator_time <= endTime && s.v_room_no != null && s.i_goods_type != -1).ToList();
                }
                // This step runs only in memory and nothing here saves the change. For example, an
                // item with a null f_discount_price and an f_purchase_price of 12.5 is returned
                // with 0.
                foreach (var item in items.Where(s=>s.f_discount_price==null))
                {
                    item.f_purchase_price = new decimal(0);
                }
                return items;
            }
        }


        /// <summary>
        /// 获取某时间段的点钟单模型数据
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="ItemType"></param>
        /// <returns></returns>
        public List<bill_order_item> GetTimeSinglePointBillOrderItemModelLists(DateTime startTime, DateTime endTime, int ItemType = 0)
        {
            List<bill_order_item> items = null;
            using (zenraren_vip_proEntitiesConn dbConn = new zenraren_vip_proEntitiesConn())
            {
                // Unlike the席单 query, rows with i_goods_type -1 are kept here and purchase prices
                // are left unchanged.
                items = dbConn.bill_order_item.Where(s => s.t_order_operator_time >= startTime && s.t_order_operator_time <= endTime).ToList();
                if (ItemType == 1)
                {
                    items = dbConn.bill_order_item.Where(s => s.t_order_operator_time >= startTime && s.t_order_operator_time <= endTime && s.v_room_no == null).ToList();
                }
                else if (ItemType == 2)
                {
                    items = dbConn.bill_order_item.Where(s => s.t_order_operator_time >= startTime && s.t_order_operator_time <= endTime && s.v_room_no != null).ToList();
                }
                return items;
            }
        }


        public List<bill_order_item> GetGoodsItemList(DateTime startTime,DateTime endTime)
        {
            using (zenraren_vip_proEntitiesConn dbConn = new zenraren_vip_proEntitiesConn())
            {
                // Bounds apply to the creation time, not the operator time used above.
                return dbConn.bill_order_item.Where(s => s.t_create_time >= startTime && s.t_create_time <= endTime && s.i_goods_type == 1).ToList();
            }
        }


        public List<bill_order_item> GetInvGoodsItemList()
        {
            List<bill_order_item> items = new List<bill_order_item>();
            using (zenraren_vip_proEntitiesConn dbConn = new zenraren_vip_proEntitiesConn())
            {
                // There is no time bound, so this loads every goods-type-1 row.
                items = dbConn.bill_order_item.Where(s=>s.i_goods_type==1).ToList();
            }
            return items;
        }
    }
}
