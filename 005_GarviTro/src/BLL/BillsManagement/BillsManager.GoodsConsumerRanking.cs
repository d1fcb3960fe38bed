/*
 * Builds a per-goods consumption summary for a time window. It groups order items by goods
 * identity, type and price, and sums each group's quantity and money. The query runs in the
 * database once it is materialized. Each grouped row is then copied into a GoodsConsumerRankModel,
 * with missing keys and price handled separately. The context is disposed before returning, so
 * callers get a list of plain models.
 */
namespace GarviTro.BLL.BillsManagement
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class BillsManager
    {
        /// <summary>
        /// 依据指定时间段获取商品消费汇总
        /// </summary>
        /// <param name="start">开始时间</param>
        /// <param name="end">截止时间</param>
        /// <returns>商品消费汇总</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<GoodsConsumerRankModel> GetGoodsConsumerRankingsModelList(DateTime start, DateTime end)
        {
            var result = new List<GoodsConsumerRankModel>();
            GoodsConsumerRankModel gcrm = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // Both bounds are exclusive, so items created exactly at start or end are left
                // out. Only rows with i_goods_type equal to 1 and i_status other than 1 are
                // counted.
                var groups = from g in db.bill_order_item
                             where g.t_create_time > start
                             && g.t_create_time < end
                             && g.i_goods_type == 1
                             && g.i_status != 1
                             group g by new
                             {
                                 // Price is part of the key, so goods 5 sold at 10 and at 12
                                 // produces two separate rows, each with its own totals.
                                 g.i_goods_pk,
                                 g.v_goods_no,
                                 g.v_goods_name,
                                 g.i_type_pk,
                                 g.v_type_name,
                                 g.f_price
                             } into groupOrders
                             select new
                             {
                                 groupOrders.Key.i_goods_pk,
                                 groupOrders.Key.v_goods_no,
                                 groupOrders.Key.v_goods_name,
                                 groupOrders.Key.i_type_pk,
                                 groupOrders.Key.v_type_name,
                                 groupOrders.Key.f_price,
                                 GoodsConsumerAmount = groupOrders.Sum(m => m.f_amount.Value),
                                 GoodsConsumerMoney = groupOrders.Sum(m => m.f_total_money.Value)
                             };
                // ToList runs the query while the context is still open; enumerating groups after
                // the using block ends would fail.
                foreach(var t in groups.ToList())
                {
                    gcrm = new GoodsConsumerRankModel();
                    // A null goods key leaves GoodsPk at whatever value the model already holds.
                    if (null != t.i_goods_pk)
                    {
                        gcrm.GoodsPk = (int)t.i_goods_pk;
                    }
                    gcrm.GoodsNo = t.v_goods_no;
                    gcrm.GoodsName = t.v_goods_name;
                    if (null != t.i_type_pk)
                    {
                        gcrm.GoodsTypePk = (int)t.i_type_pk;
                    }
                    gcrm.GoodsTypeName = t.v_type_name;
                    // A null price becomes 0 rather than being left unset.
                    gcrm.GoodsPrice = (null != t.f_price) ? (decimal)t.f_price : Decimal.Zero;
                    gcrm.GoodsConsumerAmount = t.GoodsConsumerAmount;
                    gcrm.GoodsConsumerMoney = t.GoodsConsumerMoney;
                    result.Add(gcrm);
                }
            }
            // The list is empty when no items match, and its order is whatever the database
            // returned.
            return result;
        }
    }
}
