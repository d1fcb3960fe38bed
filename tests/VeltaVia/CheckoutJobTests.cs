using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using ElmeVia.Models.Model.MethodParameterClass;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.RoomManager;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.MemberManagement;
using VallaNia.Models.Model;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.ReductionManager;
using Zenraren.Tests.Database;
using static Zenraren.Tests.Database.TestDatabase;
using Xunit;
using StaticUser = ElmeVia.Modules.StaticVariables.PublicVariables;

namespace Zenraren.Tests.VeltaVia
{
    /// <summary>
    /// Front-desk sales: checkout of an opened table, reverse checkout and recall of a hung bill.
    /// Under Mono 012's own PublicVariables (it holds WPF windows) cannot load, and
    /// CheckOutPaymentWayModel carries a WPF Visibility. So BeginCheckOut's NotRepeatClickAction
    /// (PublicVariables.LastOperdateTime), savePayment (CheckOutPaymentWayModel) and
    /// orderBillsProduct (CommonFunction.PrintMethedRunTimeLog reads PublicVariables.PrintMethedTimeLength)
    /// cannot run; the checkout test runs the other steps NotRepeatClickAction runs, in its order
    /// and in its one transaction, with the payment rows savePayment makes.
    /// </summary>
    public class CheckoutJobTests
    {
        public CheckoutJobTests()
        {
            TestDatabase.EnsureCreated();
            StaticUser.CurrentUser = new base_user_account { pk = 1, v_no = "001", v_name = "收银员" };
            StaticUser.CurrentShiftModel = new emp_shift { pk = 9001, v_jiaoban_name = "早班" };
        }

        internal static object Step(CheckoutManager checkout, string name, object[] args)
        {
            return typeof(CheckoutManager).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(checkout, args);
        }

        private static bill_order_data OpenTable(string roomNo)
        {
            var room = new base_room_Info { v_no = roomNo, v_name = "台" + roomNo, i_status = 0, i_qingsao = 0, i_delete = 0, i_disable = 0, t_create_time = DateTime.Now };
            Assert.True(RoomInfoManager.Instance.AddRoomInfo(room));
            room = RoomInfoManager.Instance.getCzzlLbModelByNo(roomNo);
            TableInfoManager.StartOpenTable(new StartOpenTableClass { roomInfo = room, strBillNo = "KT-" + roomNo });
            return BillsManager.Instance.GetBillOrderDataModel("KT-" + roomNo);
        }

        private static List<SellProductInfoModel> Goods(decimal money)
        {
            var info = new global::VallaNia.Models.Model.AllProductInfoModel { Productinfo = new base_goods_info { v_no = NewNo("SP"), v_name = "果盘", i_type_pk = 1 } };
            info.Type = (int)CommodityType.commodity;
            return new List<SellProductInfoModel> { new SellProductInfoModel { SelectAllProductInfo = info, Price = money, Quantity = 1, AfterDiscountPrice = money,
                Discount = 100, Guid = Guid.NewGuid().ToString(), isChange = true } };
        }

        /// <summary>The bill_payment row savePayment makes for one payment way.</summary>
        private static bill_payment Payment(string billNo, int paymentType, decimal money, mem_data member = null)
        {
            return new bill_payment { v_bill_no = billNo, f_realized_income_money = money, f_should_income_money = money, f_amount = 1, f_change_money = 0,
                v_cashierway_name = global::ElmeVia.Modules.EnumDefinition.PaymentWay.m_strPaymentType[paymentType], i_type = paymentType,
                v_zhifu_type = global::ElmeVia.Modules.EnumDefinition.PaymentWay.m_strPaymentType[paymentType], i_operator_pk = 1, v_operator_name = "收银员",
                t_time = DateTime.Now, v_member_no = member?.v_no, v_member_card_no = member?.v_card_no, v_member_name = member?.v_name };
        }

        /// <summary>
        /// NotRepeatClickAction for a loaded table bill: saveCheckoutInfo, then in one transaction the
        /// member's deduction, the bill, the payments and the checkout info.
        /// </summary>
        private static void CheckOut(bill_order_data order, List<bill_payment> payments, mem_data member, decimal memberPays)
        {
            CheckoutManager checkout = CheckoutManager.Instance();
            CheckoutManager.m_OrderDataModel = order;
            CheckoutManager.m_billOrderDataList = new List<bill_order_data> { order };
            CheckoutManager.checkoutType = CheckoutType.CheckoutTypeNormal;
            OrderBillManager.CurrentBillsNo = order.v_no;
            MemberManager.MemberData = member;
            order.v_relevance_no = order.v_no;
            var checkParam = new CheckoutManager.CheckoutMemberParam { memPayMoney = memberPays, billPayment = payments };
            if (member != null)
            {
                order.v_member_no = member.v_no; order.v_member_name = member.v_name; order.v_member_card = member.v_card_no;
                checkParam.lxModel = MemberProfileManager.Instance.getLxModel(member.v_hy_lx_no);
            }
            object[] infoArgs = { payments, order, 0m, SpecialPayment.SpecialPaymentNormalBills, null, 0 };
            var info = (bill_checkout_info)Step(checkout, "saveCheckoutInfo", infoArgs);
            using (var context = new zenraren_vip_proEntitiesConn())
            using (var trans = context.Database.BeginTransaction())
            {
                if (member != null)
                    Assert.True((bool)Step(checkout, "memberCheckoutThread", new object[] { checkParam, payments.Sum(p => p.f_realized_income_money.Value), context, new Dictionary<string, object>() }));
                context.bill_order_data.Attach(order);
                context.Entry(order).State = System.Data.Entity.EntityState.Modified;
                context.bill_payment.AddRange(payments);
                context.bill_checkout_info.Add(info);
                context.SaveChanges();
                trans.Commit();
            }
            MemberManager.MemberData = null;
        }

        /// <summary>A stored-value member with the given balance, bonus money and card type's reserved amount.</summary>
        private static mem_data NewMember(decimal balance, decimal bonus = 0m, decimal cardMoney = 0m)
        {
            var type = new mem_type { v_no = NewNo("LX"), v_name = "储值卡", f_card_money = cardMoney };
            Assert.True(MemberProfileManager.Instance.lxAdd(type));
            string no = NewNo("M");
            Assert.True(MemberProfileManager.Instance.zlAdd(new mem_data { v_no = no, v_card_no = no, v_name = "赵六", v_hy_lx_no = type.v_no, v_hy_lx_name = type.v_name,
                i_status = 0, i_card_status = 2, f_total_money = balance + bonus, f_sc_money = balance, f_zs_money = bonus, f_current_qk_money = 0m, f_total_jifen = 0m, i_total_time = 0 }));
            return MemberProfileManager.Instance.getZLModelByNo(no);
        }

        [Fact]
        public void TableCheckedOutWithCashAndMemberCardWritesBillPaymentsAndConsumption()
        {
            bill_order_data order = OpenTable(NewNo("J"));
            mem_data member = NewMember(100m);
            string no = member.v_no;
            CommodityManger.CurrentCommodityList = Goods(100m);

            // UnionPayView: 60 in cash and 40 from the member's card.
            CheckOut(order, new List<bill_payment> { Payment(order.v_no, 0, 60m), Payment(order.v_no, 1, 40m, member) }, member, 40m);

            bill_order_data paid = BillsManager.Instance.GetBillOrderDataModel(order.v_no);
            Assert.Equal(2, paid.i_status);
            Assert.Equal(no, paid.v_member_no);
            Assert.Equal(new[] { 40m, 60m }, BillsManager.Instance.GetRelevanceBillPayments(order.v_no).Select(p => p.f_realized_income_money.Value).OrderBy(m => m).ToArray());
            bill_checkout_info info = BillsManager.Instance.GetBillCheckoutInfoModel(order.v_no);
            Assert.Equal(order.v_no, info.v_bills_no);
            Assert.Equal(100m, info.f_actual_income_money);
            Assert.Equal(100m, paid.f_money);
            mem_consumption consumption = MemberProfileManager.Instance.getHyxfModel(order.v_no);
            Assert.Equal(40m, consumption.f_sc_money);
            Assert.Equal(60m, MemberProfileManager.Instance.getZLModelByNo(no).f_sc_money);
        }

        [Fact]
        public void CardPaymentOfAMemberWithLessStoredMoneyThanTheReserveLeavesTheStoredBalanceAsItWas()
        {
            bill_order_data order = OpenTable(NewNo("J"));
            // No stored money, 50 of bonus money, and a card type that reserves 100 of stored money.
            mem_data member = NewMember(0m, 50m, 100m);
            CommodityManger.CurrentCommodityList = Goods(30m);

            CheckOut(order, new List<bill_payment> { Payment(order.v_no, 1, 30m, member) }, member, 30m);

            // The bonus money pays; the reserve holds back only stored money the member has.
            mem_data after = MemberProfileManager.Instance.getZLModelByNo(member.v_no);
            Assert.Equal(0m, after.f_sc_money);
            Assert.Equal(20m, after.f_zs_money);
            Assert.Equal(20m, after.f_total_money);
        }

        /// <summary>The bill_order_item row orderBillsProduct makes for one goods line.</summary>
        private static bill_order_item Line(string billNo, decimal money)
        {
            return new bill_order_item { v_bill_no = billNo, v_order_no = billNo, v_goods_name = "果盘", v_goods_no = NewNo("SP"), i_goods_type = 1, f_amount = 1,
                f_price = money, f_modify_price = money, f_total_money = money, i_status = 0, i_delete = 0, i_order_item_type = 0, i_discount = 100,
                v_guid = Guid.NewGuid().ToString(), t_create_time = DateTime.Now };
        }

        [Fact]
        public void ReversedCheckoutReopensTheBillOnItsTable()
        {
            bill_order_data order = OpenTable(NewNo("F"));
            CommodityManger.CurrentCommodityList = Goods(80m);
            Assert.True(BillsManager.Instance.AddBillOrderItem(Line(order.v_no, 80m)));
            mem_data member = NewMember(100m);
            CheckOut(order, new List<bill_payment> { Payment(order.v_no, 0, 50m), Payment(order.v_no, 1, 30m, member) }, member, 30m);
            base_room_Info room = RoomInfoManager.Instance.GetRoomInfoModel(order.i_room_pk.Value);
            TableInfoManager.InitTableInfo(room, StaticUser.CurrentUser, 1, "");

            // RecheckoutWindow hands the bill number to the room screen, which calls this.
            Assert.True(ReCheckoutManager.Instance.fixedReCheckoutOperation(order.v_no, true));

            bill_order_data reopened = BillsManager.Instance.GetBillOrderDataModel(order.v_no);
            Assert.Equal(0, reopened.i_status);
            Assert.Equal(1, reopened.i_recheckout);
            Assert.Null(BillsManager.Instance.GetBillCheckoutInfoModel(order.v_no));
            Assert.Empty(BillsManager.Instance.GetRelevanceBillPayments(order.v_no));
            Assert.Empty(BillsManager.Instance.GetBillOrderItemModelList(order.v_no));
            // The bill's lines go back on the table as ordered, unpaid items.
            bill_prestore_item back = Assert.Single(BillsManager.Instance.GetPrestoreItemsDDModel(order.v_no));
            Assert.Equal("果盘", back.v_item_name);
            Assert.Equal(80m, back.f_total_money);
            base_room_Info table = RoomInfoManager.Instance.GetRoomInfoModel(room.pk);
            Assert.Equal(1, table.i_status);
            Assert.Equal(order.v_no, table.v_dd_no);
            // The member's card payment goes back to the card.
            Assert.Equal(100m, MemberProfileManager.Instance.getZLModelByNo(member.v_no).f_sc_money);
        }

        [Fact]
        public void ReversedCheckoutOfAWristbandBillWithoutARoomReopensTheBillOnTheWristband()
        {
            string handNo = NewNo("W");
            Assert.True(HandManager.Instance.AddHand(new base_hand_info { v_no = handNo, v_name = handNo, i_status = 0, i_op_type = 0, i_disable = 0 }));
            base_hand_info hand = HandManager.Instance.GetNoHandModel(handNo);
            string billNo = NewNo("SP");
            Assert.True(BillsManager.Instance.AddBillOrderData(new bill_order_data { v_no = billNo, i_status = 1, i_room_pk = null, i_hand_pk = hand.pk, v_hand_no = handNo, v_hand_name = handNo,
                f_money = 40m, t_start_time = DateTime.Now, t_open_room_time = DateTime.Now, t_pay_time = DateTime.Now, t_return_back_time = DateTime.Now, i_operator_pk = 1 }));
            bill_order_data order = BillsManager.Instance.GetBillOrderDataModel(billNo);
            CommodityManger.CurrentCommodityList = Goods(40m);
            Assert.True(BillsManager.Instance.AddBillOrderItem(Line(billNo, 40m)));
            CheckOut(order, new List<bill_payment> { Payment(billNo, 0, 40m) }, null, 0m);

            // HandManagementFrontMainWindow's reverse checkout of the wristband's bill.
            Assert.True(ReCheckoutManager.Instance.fixedReCheckoutOperation(billNo, false));

            bill_order_data reopened = BillsManager.Instance.GetBillOrderDataModel(billNo);
            Assert.Equal(0, reopened.i_status);
            Assert.Equal(1, reopened.i_recheckout);
            Assert.Null(BillsManager.Instance.GetBillCheckoutInfoModel(billNo));
            base_hand_info band = HandManager.Instance.GetHandModel(hand.pk);
            Assert.Equal(1, band.i_status);
            Assert.Equal(billNo, band.v_dd_no);
        }

        [Fact]
        public void HungBillIsRecalledAndLeavesTheList()
        {
            // HangBillOperation's header and lines (its orderBillsProduct step cannot run under Mono).
            string billNo = NewNo("GD");
            Assert.True(BillsManager.Instance.AddBillOrderData(new bill_order_data { v_no = billNo, i_status = 4, v_room_name = "挂账", v_handwork_no = "S01", v_mark = "稍后付",
                f_money = 30m, t_start_time = DateTime.Now, t_open_room_time = DateTime.Now, t_pay_time = DateTime.Now, t_return_back_time = DateTime.Now, i_operator_pk = 1 }));
            Assert.True(BillsManager.Instance.AddBillOrderItem(Line(billNo, 30m)));

            // EntryOrdersBillsListWindow: the list, the selected bill's lines, then btnSave_Click.
            bill_order_data hung = Assert.Single(BillsManager.Instance.GetHangBillOrderDataModelList(), b => b.v_no == billNo);
            List<bill_order_item> items = BillsManager.Instance.GetBillOrderItemModelList(billNo);
            string recalled = null;
            Assert.True(CheckoutManager.GetHangBillOperation((b, l) => recalled = b.v_no + ":" + b.v_mark + ":" + l.Count, hung, items));

            Assert.Equal(billNo + ":稍后付:1", recalled);
            Assert.DoesNotContain(BillsManager.Instance.GetHangBillOrderDataModelList(), b => b.v_no == billNo);
            Assert.Empty(BillsManager.Instance.GetBillOrderItemModelList(billNo));
        }

        /// <summary>An open, unsettled checkout line of one unit with its prestore record.</summary>
        private static SellProductInfoModel SaleLine(string name, int itemType, decimal money)
        {
            return new SellProductInfoModel { Name = name, ItemType = itemType, Price = money, Quantity = 1, AfterDiscountPrice = money, Status = 0,
                Guid = Guid.NewGuid().ToString(), PrestoreItem = new bill_prestore_item { v_item_name = name, f_amount = 1, f_modify_price = money, v_order_no = "KT-R" } };
        }

        [Fact]
        public void RoomFeeReductionCancelsOneRoomPerAttendantAndNoMoreOnRecalculation()
        {
            var lines = new ObservableCollection<SellProductInfoModel> { SaleLine("大床房", 1, 90m), SaleLine("套房", 1, 120m) };
            var attendants = new List<base_hand_info> { new base_hand_info { v_no = "S01" }, new base_hand_info { v_no = "S02" } };

            // The checkout list runs its reductions again on each recalculation.
            BathFundReduction.ReductionHandCorrelationRoom(attendants, lines, null, false);
            BathFundReduction.ReductionHandCorrelationRoom(attendants, lines, null, false);

            Assert.Equal(new[] { "(房)大床房:-90", "(房)套房:-120" }, lines.Where(l => l.Quantity < 0).Select(l => l.Name + ":" + l.AfterDiscountPrice.ToString("0")).ToArray());
        }

        [Fact]
        public void SharedReductionStillOffsetsProductsAfterAFreeOne()
        {
            SellProductInfoModel free = SaleLine("赠品", 2, 0m), paid = SaleLine("搓澡", 2, 30m);
            free.Pk = 1; paid.Pk = 2;
            free.IsDerate = paid.IsDerate = true;
            var lines = new ObservableCollection<SellProductInfoModel> { free, paid };

            BathFundReduction.ReductionBathItemForConsItem(lines);

            SellProductInfoModel offset = Assert.Single(lines, l => l.Quantity < 0);
            Assert.Equal("共搓澡", offset.Name);
            Assert.Equal(-30m, offset.AfterDiscountPrice);
        }
    }
}
