using System;
using System.Collections.Generic;
using ElmeVia.Modules.InventoryManagermentMCB;
using GarviTro;
using Zenraren.Tests.Database;
using Xunit;

namespace Zenraren.Tests.ElmeVia
{
    public class GoodsStockTests
    {
        public GoodsStockTests()
        {
            TestDatabase.EnsureCreated();
        }

        [Fact]
        public void StockIsWarehouseBalanceLessGoodsOnUnpaidBills()
        {
            string no = "GS" + Guid.NewGuid().ToString("N").Substring(0, 8);
            int goodsPk;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                var goods = new base_goods_info { v_no = no, v_name = no, v_type_name = "饮品", i_manage_inv = 1 };
                db.base_goods_info.Add(goods);
                var warehouse = new inv_warehouse_info { v_no = no, v_name = no, i_enable = 1, i_default = 1 };
                db.inv_warehouse_info.Add(warehouse);
                db.SaveChanges();
                goodsPk = goods.pk;
                db.inv_warehouse_num_records.Add(new inv_warehouse_num_records { v_no = no, i_goods = goodsPk, i_warehouse = warehouse.pk, f_cost_num = 10m, i_type = 1 });
                // Two on an open bill, one on a paid bill, one returned: only the open two count.
                db.bill_prestore_item.Add(new bill_prestore_item { v_bills_no = no, i_item_classify = 1, i_item_pk = goodsPk, i_pay_status = 0, i_status = 0, f_amount = 2m });
                db.bill_prestore_item.Add(new bill_prestore_item { v_bills_no = no, i_item_classify = 1, i_item_pk = goodsPk, i_pay_status = 1, i_status = 0, f_amount = 1m });
                db.bill_prestore_item.Add(new bill_prestore_item { v_bills_no = no, i_item_classify = 1, i_item_pk = goodsPk, i_pay_status = 0, i_status = 1, f_amount = 1m });
                db.SaveChanges();
            }

            Dictionary<int, decimal> stock = InventoryMcb.GetGoodsInvertoryInfo(new List<int> { goodsPk });

            Assert.Equal(8m, stock[goodsPk]);
        }
    }
}
