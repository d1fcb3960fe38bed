using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using VallaNia.Models.Model;
using VallaNia.Modules.CheckOutPrintManager.CheckOutPrint;
using Zenraren.Tests.Database;
using Xunit;

namespace Zenraren.Tests.VallaNia
{
    public class CheckoutSlipTests
    {
        public CheckoutSlipTests()
        {
            TestDatabase.EnsureCreated();
        }

        private static bill_prestore_item Stored(string billNo, string name, int classify, decimal amount, decimal price, int status, Action<bill_prestore_item> set = null)
        {
            bill_prestore_item item = new bill_prestore_item();
            item.v_bills_no = billNo;
            item.v_dishes_key = Guid.NewGuid().ToString("N");
            item.v_item_name = name;
            item.i_item_classify = classify;
            item.f_amount = amount;
            item.f_price = price;
            item.f_modify_price = price;
            item.f_total_money = amount * price;
            item.i_status = status;
            item.t_place_order_time = DateTime.Now;
            if (set != null)
                set(item);
            Assert.True(BillsManager.Instance.AddPrestoreItem(item));
            return item;
        }

        private static string NewBillNo()
        {
            return "T" + Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        [Fact]
        public void PreBillLinesHoldTheBillsItemsAndCancelReturnedOnes()
        {
            // The pre-bill slip (PrintBillAdvancePrintGetData) reads the bill's stored items and
            // pairs each returned item with a negated line, so the lines add up to what is owed.
            string billNo = NewBillNo();
            Stored(billNo, "足浴", 0, 1m, 128m, 0, o => o.v_hand_no = "088");
            Stored(billNo, "果盘", 1, 1m, 48m, 1, o => o.v_hand_no = "088");
            Stored(billNo, "啤酒", 1, 3m, 12m, 0, o => o.v_hand_no = "088");
            Stored(NewBillNo(), "茶", 1, 1m, 30m, 0, o => o.v_hand_no = "088");

            List<bill_prestore_item> lines = ItemsComManager.mergeAdvanceAddTuiDishes(BillsManager.Instance.GetPrestoreItemsDDModel(billNo, false));

            Assert.Equal(new[] { "足浴", "果盘", "果盘", "啤酒" }, lines.Select(o => o.v_item_name));
            Assert.Equal(new[] { 1m, 1m, -1m, 3m }, lines.Select(o => o.f_amount.Value));
            Assert.Equal(164m, lines.Sum(o => o.f_total_money.Value));
        }

        [Fact]
        public void ClockOffTicketListsTheStaffsOtherServedItemsOfTheBill()
        {
            // The clock-off ticket (EmpNextBellPrintManage) lists the other items of the bill the
            // staff member served, leaving out returned items and the item being clocked off.
            string billNo = NewBillNo();
            emp_staff_info staff = new emp_staff_info();
            staff.v_no = "A07";
            bill_prestore_item current = Stored(billNo, "足浴", 0, 1m, 128m, 0, o => o.v_specify_guest_no = "A07");
            Stored(billNo, "修脚", 0, 1m, 68m, 0, o => o.v_overtime_no = "B02,A07");
            Stored(billNo, "拔罐", 0, 1m, 38m, 1, o => o.v_specify_guest_no = "A07");
            Stored(billNo, "推拿", 0, 1m, 98m, 0, o => o.v_specify_guest_no = "B02");

            List<bill_prestore_item> ticket = ItemsComManager.getDDEmpServePrestoreItem(billNo, staff, current);

            Assert.Equal(new[] { "修脚" }, ticket.Select(o => o.v_item_name));
            Assert.Equal("加时人", ticket[0].v_mark);
        }

        private static bill_order_item Line(int pk, string name, decimal amount, decimal money, int status, string room)
        {
            bill_order_item item = new bill_order_item();
            item.pk = pk;
            item.v_goods_name = name;
            item.f_amount = amount;
            item.f_total_money = money;
            item.i_status = status;
            item.v_room_no = room;
            item.v_room_name = room;
            return item;
        }

        [Fact]
        public void ReturnedLineIsFollowedByItsCancellingLine()
        {
            // The checkout slip lists a returned dish twice: as ordered, then negated, so the
            // slip's lines add up to what the guest pays.
            List<bill_order_item> lines = new List<bill_order_item>
            {
                Line(1, "茶", 2m, 30m, 0, "A01"),
                Line(2, "果盘", 1m, 48m, 1, "A01"),
                Line(3, "啤酒", 3m, 36m, 0, "A01")
            };

            List<bill_order_item> slip = ItemsComManager.mergeAddTuiDishes(lines);

            Assert.Equal(new[] { "茶", "果盘", "果盘", "啤酒" }, slip.Select(o => o.v_goods_name));
            Assert.Equal(-1m, slip[2].f_amount);
            Assert.Equal(-48m, slip[2].f_total_money);
            Assert.Equal(0, slip[2].pk);
            Assert.Equal(66m, slip.Sum(o => o.f_total_money.Value));
        }

        [Fact]
        public void ReturnedLineWithoutRoomOrStaffIsListedOnce()
        {
            List<bill_order_item> lines = new List<bill_order_item> { Line(1, "果盘", 1m, 48m, 1, null) };

            Assert.Single(ItemsComManager.mergeAddTuiDishes(lines));
        }

        [Fact]
        public void PrestoreItemsKeepSingleAndPackageListTypesOnTheBillLine()
        {
            bill_prestore_item single = new bill_prestore_item();
            ItemsComManager.AddPrestoreItem(single, new base_server_item_info(), null, null);
            bill_prestore_item package = new bill_prestore_item();
            ItemsComManager.AddPrestoreItem(package, null, null, new sale_package_data());

            Assert.Equal(new int?[] { 1, 2 }, new[] { single, package }.Select(o => ItemsComManager.getPrestoreItemTransitionOrderItem(o).i_item_list_type));
        }
    }
}
