using System;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.StaticVariables;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using Zenraren.Tests.Database;
using Xunit;

namespace Zenraren.Tests.ElmeVia
{
    public class HandClearBillTests
    {
        public HandClearBillTests()
        {
            TestDatabase.EnsureCreated();
            PublicVariables.CurrentUser = new base_user_account { pk = 1, v_no = "001", v_name = "收银员" };
        }

        [Fact]
        public void ClearedHandBillLeavesNoLinesAndFreesItsRoom()
        {
            var room = new base_room_Info { v_no = "Q71", v_name = "台Q71", i_status = 1, i_op_status = 0, v_hand_key = "", v_dd_no = "SP-H71", f_room_money = 30, i_delete = 0, i_disable = 0, t_create_time = DateTime.Now };
            Assert.True(RoomInfoManager.Instance.AddRoomInfo(room));
            room = RoomInfoManager.Instance.getCzzlLbModelByNo("Q71");
            var hand = new base_hand_info { v_no = "H71", v_name = "H71", i_status = 1, i_disable = 0, v_dd_no = "SP-H71", i_room_pk = room.pk };
            var oldHand = new base_hand_info { v_no = "H72", v_name = "H72", i_status = 0, i_disable = 0, i_room_pk = room.pk };
            Assert.True(HandManager.Instance.AddHand(hand));
            Assert.True(HandManager.Instance.AddHand(oldHand));
            hand = HandManager.Instance.GetHandInfoModelByNo("H71");
            Assert.True(BillsManager.Instance.AddBillOrderData(new bill_order_data { v_no = "SP-H71", i_status = 0, f_deposit_money = 0, i_leave_order = 0, t_start_time = DateTime.Now }));
            Assert.True(BillsManager.Instance.AddPrestoreItem(new bill_prestore_item { v_bills_no = "SP-H71", v_hand_no = "H71", v_item_name = "茶水", i_item_classify = 1, i_item_emp_serve = 0, v_dishes_key = Guid.NewGuid().ToString(), t_create_time = DateTime.Now }));

            string message = "";
            Assert.True(HandInfoManager.IsHandClearBillMessage(hand, ref message), message);
            HandInfoManager.ClearHandBillOperate(ref hand);

            Assert.Empty(BillsManager.Instance.GetPrestoreItemsDDModel("SP-H71"));
            base_room_Info freed = RoomInfoManager.Instance.GetRoomInfoModel(room.pk);
            Assert.Null(freed.v_dd_no);
            Assert.Equal(0, freed.i_status);
            Assert.Equal(0m, freed.f_room_money);
            Assert.Equal(0, HandManager.Instance.GetHandInfoModelByNo("H72").i_room_pk);
        }

        [Fact]
        public void HandBillTakesTheItemMoneyOfItsLines()
        {
            Assert.True(HandManager.Instance.AddHand(new base_hand_info { v_no = "H81", v_name = "H81", i_status = 1, i_disable = 0, v_dd_no = "SP-H81" }));
            Assert.True(BillsManager.Instance.AddBillOrderData(new bill_order_data { v_no = "SP-H81", i_status = 0, f_deposit_money = 0, i_leave_order = 0, t_start_time = DateTime.Now }));
            Assert.True(BillsManager.Instance.AddPrestoreItem(new bill_prestore_item { v_bills_no = "SP-H81", v_hand_no = "H81", v_item_name = "茶水", i_item_classify = 1, i_item_emp_serve = 0, i_status = 0, f_total_money = 50, v_dishes_key = Guid.NewGuid().ToString(), t_create_time = DateTime.Now }));

            ItemsComManager.Instance.calculateHandBillMoeny(HandManager.Instance.GetHandInfoModelByNo("H81"));

            bill_order_data order = BillsManager.Instance.GetBillOrderDataModel("SP-H81");
            Assert.Equal(50m, order.f_items_money);
            Assert.Equal(50m, order.f_money);
        }
    }
}
