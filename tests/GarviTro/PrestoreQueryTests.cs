using System;
using System.Linq;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.MemberManagement;
using Zenraren.Tests.Database;
using Xunit;

namespace Zenraren.Tests.GarviTro
{
    public class PrestoreQueryTests
    {
        public PrestoreQueryTests()
        {
            TestDatabase.EnsureCreated();
        }

        private static bill_prestore_item Item(string billNo, int ldpc, int status)
        {
            return new bill_prestore_item { v_bills_no = billNo, v_item_no = "F01", v_item_name = "足疗", i_item_classify = 0, f_amount = 1, f_price = 88, f_total_money = 88,
                i_ldpc = ldpc, i_status = status, i_pay_status = 0, i_op_status = 1, t_create_time = DateTime.Now, t_place_order_time = DateTime.Now };
        }

        [Fact]
        public void NextOrderBatchFollowsTheBillsHighestBatch()
        {
            Assert.Equal(1, BillsManager.Instance.getLDPCBatch("PQ-BATCH"));
            Assert.True(BillsManager.Instance.AddPrestoreItem(Item("PQ-BATCH", 2, 0)));
            Assert.True(BillsManager.Instance.AddPrestoreItem(Item("PQ-BATCH", 1, 0)));
            Assert.Equal(3, BillsManager.Instance.getLDPCBatch("PQ-BATCH"));
        }

        [Fact]
        public void RoomItemsComeFromItsOpenOrdersOnly()
        {
            Assert.True(BillsManager.Instance.AddBillOrderData(new bill_order_data { v_no = "PQ-OPEN", i_room_pk = 9001, i_status = 1 }));
            Assert.True(BillsManager.Instance.AddBillOrderData(new bill_order_data { v_no = "PQ-PAID", i_room_pk = 9001, i_status = 2 }));
            Assert.True(BillsManager.Instance.AddPrestoreItem(Item("PQ-OPEN", 1, 0)));
            Assert.True(BillsManager.Instance.AddPrestoreItem(Item("PQ-OPEN", 1, 1)));
            Assert.True(BillsManager.Instance.AddPrestoreItem(Item("PQ-PAID", 1, 0)));

            Assert.Equal(2, BillsManager.Instance.GetoomHandPrestoreItemModelList(9001, false).Count);
            var kept = Assert.Single(BillsManager.Instance.GetoomHandPrestoreItemModelList(9001, true));
            Assert.Equal(0, kept.i_status);
        }

        [Fact]
        public void MemberConsumptionCountsEachBillOnce()
        {
            Assert.True(MemberProfileManager.Instance.hyXfAdd(new mem_consumption { v_hy_no = "PQ-M1", v_card_no = "PQ-C1", v_hy_name = "李四", v_dd_no = "PQ-XF",
                f_xiaofei_money = 150, t_create_time = DateTime.Now }));
            Assert.True(BillsManager.Instance.AddBillOrderItem(new bill_order_item { v_bill_no = "PQ-XF", v_goods_no = "S01", v_goods_name = "可乐", i_goods_type = 1, f_amount = 2, f_total_money = 30 }));
            Assert.True(BillsManager.Instance.AddBillOrderItem(new bill_order_item { v_bill_no = "PQ-XF", v_goods_no = "F01", v_goods_name = "足疗", i_goods_type = 0, f_amount = 1, f_total_money = 120 }));

            var rows = BillsManager.Instance.GetMemberConsumptionRecord(DateTime.Now.AddHours(-1), DateTime.Now.AddHours(1), "PQ-C1");

            Assert.Equal(2, rows.Count);
            Assert.Equal(1, rows.Count(e => !string.IsNullOrEmpty(e.BillsNo)));
            Assert.Equal(150m, rows.Sum(e => Convert.ToDecimal(e.SKMoney)));
            Assert.Equal(30m, rows.Sum(e => e.SPMoney));
            Assert.Equal(120m, rows.Sum(e => e.FWMoney));
        }
    }
}
