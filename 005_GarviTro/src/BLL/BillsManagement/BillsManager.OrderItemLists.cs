/*
 * Reads bill_order_item rows for bill views and reports: a five-slot sales summary of the last 30
 * days, and item lists filtered by bill number, order number, related bill, a set of bill numbers
 * or a creation time range. Each method opens its own context in a using block and runs its query
 * with ToList before the context is disposed. No state is shared between calls, so they can be
 * made in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GarviTro.BLL.BillsManagement
{
    public partial class BillsManager
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<bill_order_item> GetBillOrderItemModelListSum()
        {
            List<bill_order_item> optList = new List<bill_order_item>();
            using (var dbE = new zenraren_vip_proEntitiesConn())
            {
                decimal salenum = 0;
                var lastMonth = DateTime.Now.AddDays(-30);
                // Rows with a null creation time are excluded before the 30-day cutoff is applied.
                List<bill_order_item> findSalenum = (from a in dbE.bill_order_item where (a.t_create_time != null && a.t_create_time > lastMonth) select a).ToList(); ;
                // The grand total stays 0 unless there are at least five rows. With fewer rows
                // there are at most four groups, so the fifth slot that uses this total is never
                // reached.
                if (findSalenum != null && findSalenum.Count >= 5)
                {
                    salenum = findSalenum.Sum(d => d.f_amount).Value;
                }
                // Groups by goods key and name, sums each group's amount, and keeps the five
                // largest sums.
                var resultData = (from a in findSalenum
                                  group a by new { a.i_goods_pk, a.v_goods_name } into g
                                  select new { i_goods_pk = g.Key.i_goods_pk, v_goods_name = g.Key.v_goods_name, salenum = g.Sum(d => d.f_amount).Value })
                           .OrderByDescending(d => d.salenum)
                           .Take(5)
                           .ToList();
                int iNum = 0;decimal totalSaleNum = 0;
                foreach (var item in resultData)
                {
                    bill_order_item model = new bill_order_item() { 
                        i_goods_pk=item.i_goods_pk,
                        v_goods_name=item.v_goods_name,
                    };
                    // The fifth slot does not hold its own sum. It holds the grand total minus the
                    // first four sums, so it stands for all remaining goods. For example, a total
                    // of 1000 with top four sums of 400, 200, 100 and 50 gives 250.
                    if (iNum==4)
                    {
                        model.f_amount = salenum - totalSaleNum;
                    }
                    else
                    {
                        model.f_amount = item.salenum;
                        totalSaleNum = totalSaleNum + item.salenum;
                    }
                    optList.Add(model);
                    iNum = iNum + 1; 
                }
            }
            return optList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<bill_order_item> GetBillOrderItemModelList(string billNo)
        {
            List<bill_order_item> optList = null;
            using (var dbE = new zenraren_vip_proEntitiesConn())
            {
                optList = (from a in dbE.bill_order_item where a.v_bill_no == billNo select a).ToList();
            }
            return optList;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<bill_order_item> GetBillOrderItemModelListByOrderNo(string billNo)
        {
            List<bill_order_item> optList = null;
            using (var dbE = new zenraren_vip_proEntitiesConn())
            {
                // Despite the parameter name, this filters on the order number column, not the
                // bill number.
                optList = (from a in dbE.bill_order_item where a.v_order_no == billNo select a).ToList();
            }
            return optList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<bill_order_item> GetRelevanceItemModelList(string billNo)
        {
            List<bill_order_item> optList = null;
            using (var dbE = new zenraren_vip_proEntitiesConn())
            {
                // Returns the items of every bill whose bill_order_data row has a relevance number
                // equal to the argument. The join links an item's bill number to the data row's
                // number.
                optList = (from a in dbE.bill_order_item
                           join b in dbE.bill_order_data on a.v_bill_no equals b.v_no
                           select new { a, b } into r
                           where r.b.v_relevance_no == billNo
                           select r.a).ToList();
            }
            return optList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<bill_order_item> GetBillOrderGoodItemModelListByJBPk(List<string> strBills)
        {
            // A null or empty list returns null without querying.
            if (strBills == null || strBills.Count == 0)
            {
                return null; 
            }
            List<bill_order_item> optList = null;
            using (var dbE = new zenraren_vip_proEntitiesConn())
            {
                // Contains over the local list becomes a set-membership filter on the bill number.
                optList = (from a in dbE.bill_order_item where strBills.Contains(a.v_bill_no) select a).ToList();
            }
            return optList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<bill_order_item> GetTimeBillOrderItemModelList(DateTime startTime, DateTime endTime, int ItemType = 0)
        {
            List<bill_order_item> optList = null;
            using (var dbE = new zenraren_vip_proEntitiesConn())
            {
                // Both time bounds are inclusive. This list is returned for item type 0 or any
                // other value not handled below.
                optList = (from a in dbE.bill_order_item where a.t_create_time >= startTime && a.t_create_time <= endTime select a).ToList();
                // Type 1 keeps only items without a room number, and type 2 keeps only items with
                // one. Either result replaces the unfiltered list.
                if (ItemType == 1)
                {
                    optList = (from a in dbE.bill_order_item where a.t_create_time >= startTime && a.t_create_time <= endTime && a.v_room_no ==null select a).ToList();
                } else if (ItemType == 2)
                {
                    optList = (from a in dbE.bill_order_item where a.t_create_time >= startTime && a.t_create_time <= endTime && a.v_room_no != null select a).ToList();
                }
            }
            return optList;
        }

    }
}
