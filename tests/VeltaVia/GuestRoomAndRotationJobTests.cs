using System;
using System.Collections.Generic;
using System.Linq;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.RoomManager;
using ElmeVia.Modules.SchedulingManager;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.MemberManager;
using Zenraren.Tests.Database;
using static Zenraren.Tests.VeltaVia.CheckoutJobTests;
using Xunit;
using StaticUser = ElmeVia.Modules.StaticVariables.PublicVariables;

namespace Zenraren.Tests.VeltaVia
{
    /// <summary>
    /// Guest-room checkout (GuestRoomCheckOut and CheckoutManager.NotRepeatClickAction) and the clock
    /// room's rotation (SchedulingWorkManager's board, as BallManager.ConfirmDownClock moves it).
    /// The checkout runs NotRepeatClickAction's steps that load under Mono (savePayment carries a WPF
    /// Visibility; the room release is clearHandInfo's InitTableInfo call). The board is built the
    /// way GetWorkListData builds it, since LoadAutoSortWorkData first reads FrontOfficeParameterSetting.
    /// </summary>
    public class GuestRoomAndRotationJobTests
    {
        public GuestRoomAndRotationJobTests()
        {
            TestDatabase.EnsureCreated();
            StaticUser.CurrentUser = new base_user_account { pk = 1, v_no = "001", v_name = "收银员" };
            StaticUser.CurrentShiftModel = new emp_shift { pk = 9001, v_jiaoban_name = "早班" };
        }

        /// <summary>The bill_payment row savePayment makes for one payment line of the window.</summary>
        private static bill_payment Payment(string billNo, base_cashier_way way, decimal money, bool isCashPledge)
        {
            return new bill_payment { v_bill_no = billNo, f_realized_income_money = money, f_should_income_money = money, f_amount = 1, f_change_money = 0,
                v_cashierway_name = way.v_payment_way, i_deposit_type = isCashPledge ? 1 : 0, i_fkpc = 0, i_operator_pk = 1, v_operator_name = "收银员", t_time = DateTime.Now,
                v_zhifu_type = global::ElmeVia.Modules.EnumDefinition.PaymentWay.m_strPaymentType[(int)way.i_payment_type], i_type = (int)way.i_payment_type, i_cashierway_pk = way.pk };
        }

        [Fact]
        public void GuestCheckedOutFreesTheRoomForCleaningAndSettlesTheDepositAsAPayment()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6);
            Assert.True(CashierWayManager.Instance.AddCashierWay(new base_cashier_way { v_no = "XJ" + tag, v_payment_way = "现金", i_payment_type = 0, i_disable_flag = 0, t_create_time = DateTime.Now }));
            base_cashier_way cash = CashierWayManager.Instance.GetCashierWayModelByNo("XJ" + tag);
            // An occupied guest room (set up as GuestCheckInWindow leaves it), 300 deposit in cash.
            Assert.True(RoomInfoManager.Instance.AddRoomInfo(new base_room_Info { v_no = "K" + tag, v_name = "客房" + tag, i_status = 0, i_qingsao = 1, i_delete = 0, i_disable = 0, t_create_time = DateTime.Now }));
            base_room_Info room = RoomInfoManager.Instance.getCzzlLbModelByNo("K" + tag);
            string orderNo = "KF" + tag;
            Assert.True(BillsManager.Instance.AddBillOrderData(new bill_order_data { v_no = orderNo, i_status = 0, f_deposit_money = 300m, i_room_pk = room.pk, t_start_time = DateTime.Now }));
            room.v_dd_no = orderNo;
            room.i_status = 1;
            Assert.True(RoomInfoManager.Instance.UpdateRoomInfo(room));
            Assert.True(BillsManager.Instance.AddBillDeposit(new bill_deposit_data { v_dd_no = orderNo, f_deposit_money = 300m, i_type = 0, v_cashier_way_no = cash.v_no, v_cashier_way_name = cash.v_payment_way, t_create_time = DateTime.Now }));
            bill_order_data order = BillsManager.Instance.GetBillOrderDataModel(orderNo);

            // GuestRoomCheckOut: each deposit of the bill becomes a cash-pledge line in its own cashier
            // way; the guest pays the other 200 in cash (room charge 500).
            var payments = new List<bill_payment>();
            foreach (bill_deposit_data deposit in BillsManager.Instance.GetBillDepositModelList(orderNo))
                payments.Add(Payment(orderNo, CashierWayManager.Instance.GetCashierWayModelByNo(deposit.v_cashier_way_no), deposit.f_deposit_money.Value, true));
            payments.Add(Payment(orderNo, cash, 200m, false));

            // NotRepeatClickAction: checkout info, deposit refunds, then one transaction, then the room.
            CheckoutManager checkout = CheckoutManager.Instance();
            CheckoutManager.m_OrderDataModel = order;
            CheckoutManager.m_billOrderDataList = new List<bill_order_data> { order };
            CheckoutManager.m_roomInfoList = new List<base_room_Info> { room };
            CheckoutManager.checkoutType = CheckoutType.CheckoutTypeNormal;
            OrderBillManager.CurrentBillsNo = orderNo;
            MemberManager.MemberData = null;
            CommodityManger.CurrentCommodityList = new List<global::VallaNia.Models.Model.SellProductInfoModel>();
            order.v_relevance_no = orderNo;
            object[] infoArgs = { payments, order, 0m, SpecialPayment.SpecialPaymentNormalBills, null, 0 };
            var info = (bill_checkout_info)Step(checkout, "saveCheckoutInfo", infoArgs);
            var refunds = (List<bill_deposit_data>)Step(checkout, "saveDepositList", new object[] { order });
            using (var context = new zenraren_vip_proEntitiesConn())
            using (var trans = context.Database.BeginTransaction())
            {
                context.bill_order_data.Attach(order);
                context.Entry(order).State = System.Data.Entity.EntityState.Modified;
                context.bill_deposit_data.AddRange(refunds);
                context.bill_payment.AddRange(payments);
                context.bill_checkout_info.Add(info);
                context.SaveChanges();
                trans.Commit();
            }
            TableInfoManager.InitTableInfo(room, StaticUser.CurrentUser, StaticUser.CurrentShiftModel.pk, "");

            Assert.Equal(2, BillsManager.Instance.GetBillOrderDataModel(orderNo).i_status);
            base_room_Info freed = RoomInfoManager.Instance.GetRoomInfoModel(room.pk);
            Assert.Equal(3, freed.i_status);
            Assert.Null(freed.v_dd_no);
            List<bill_payment> paid = BillsManager.Instance.GetRelevanceBillPayments(orderNo);
            Assert.Equal(500m, paid.Sum(p => p.f_realized_income_money.Value));
            Assert.Equal(300m, paid.Single(p => p.i_deposit_type == 1).f_realized_income_money);
            // The deposit is refunded against the bill: the deposits on it now net to nothing.
            List<bill_deposit_data> deposits;
            using (var context = new zenraren_vip_proEntitiesConn())
                deposits = context.bill_deposit_data.Where(d => d.v_dd_no == orderNo).ToList();
            Assert.Equal(-300m, deposits.Single(d => d.i_type == 1).f_deposit_money);
            Assert.Equal(0m, deposits.Sum(d => d.f_deposit_money.Value));
        }

        /// <summary>A technician's card on the board (a base_new_server_work row) as GetWorkListData lists it.</summary>
        private static WordStaffInfo Card(string no, DateTime putUp)
        {
            Assert.True(EmployeeManager.Instance.AddEmployeeInfo(new emp_staff_info { v_no = no, v_name = "技师" + no, i_status = 1, i_type = 0, i_serve_state = 0, i_service_time = 60 }));
            emp_staff_info emp = EmployeeManager.Instance.GetNoEmployeeCaedInfoModel(no);
            var work = new base_new_server_work { i_emp_pk = emp.pk, v_emp_name = emp.v_name, i_bc_pk = 1, i_state = 0, i_class_flag = 1, t_pz_clock_time = putUp, t_create_time = putUp };
            Assert.True(AttendanceShiftManager.Instance.AddServerWork(work));
            return new WordStaffInfo { ItemData = AttendanceShiftManager.Instance.GetEmpPKToServerWorkModel(emp.pk), empData = emp, WorkFlag = 1 };
        }

        [Fact]
        public void TechnicianClockedDownGoesBehindTheCardPutUpAndTheNextOneLeads()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 5);
            // The clock settings the start seeds.
            WorkParamenterSetting.InitAllSystemParameterSettingToDatabase();
            WordStaffInfo a = Card("A" + tag, DateTime.Now.AddMinutes(-30));
            WordStaffInfo b = Card("B" + tag, DateTime.Now.AddMinutes(-20));
            SchedulingWorkManager.m_trueWorkList = new List<WordStaffInfo> { a, b };
            SchedulingWorkManager.UpTrueWorkList(false);
            // A card put up joins at the end of the board.
            WordStaffInfo c = Card("C" + tag, DateTime.Now.AddMinutes(-1));
            SchedulingWorkManager.m_trueWorkList.Add(c);
            SchedulingWorkManager.UpTrueWorkList(false);
            Assert.Equal(new[] { a.empData.pk, b.empData.pk, c.empData.pk }, SchedulingWorkManager.m_trueWorkList.Select(w => w.empData.pk).ToArray());

            // BallManager.ConfirmDownClock: the first technician's card is moved on the board.
            SchedulingWorkManager.EditWorkInfo(a.empData, StaffClockType.plsDownClock, true, true, false);
            // The board is then reloaded from the stored cards and renumbered.
            SchedulingWorkManager.m_trueWorkList = new[] { a, b, c }.Select(w => new WordStaffInfo { ItemData = AttendanceShiftManager.Instance.GetServerWorkModel(w.ItemData.pk), empData = w.empData, WorkFlag = 1 }).ToList();
            SchedulingWorkManager.UpTrueWorkList(false);

            Assert.Equal(new[] { b.empData.pk, c.empData.pk, a.empData.pk }, SchedulingWorkManager.m_trueWorkList.Select(w => w.empData.pk).ToArray());
            Assert.Equal(1, SchedulingWorkManager.m_trueWorkList[0].ItemData.i_now_number);
        }

        [Fact]
        public void HourlyRoomOvertimeAddsTheLeftoverMinutesToTheFullIntervals()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6);
            // 60 minutes minimum at 60 an hour; overtime costs 30 an hour (0.5 a minute), and
            // leftover minutes above 10 and up to 60 are charged as 60 minutes.
            var rule = new guest_room_rule_info { v_no = "GZ" + tag, v_name = "钟点" + tag, i_billing_time = 60, i_longest_time = 600, i_exceed_minute_time = 60, f_exceed_minute_price = 30m,
                i_exceed_minute_start_time = 0, i_exceed_minute_end_time = 10, i_exceed_minute_starts_time = 10, i_exceed_minute_ends_time = 60 };
            Assert.True(GuestRoomManager.Instance.AddGuestRoomRule(rule));
            Assert.True(RoomInfoManager.Instance.AddRoomInfo(new base_room_Info { v_no = "Z" + tag, v_name = "钟点房" + tag, i_status = 1, i_qingsao = 0, i_delete = 0, i_disable = 0, t_create_time = DateTime.Now }));
            base_room_Info room = RoomInfoManager.Instance.getCzzlLbModelByNo("Z" + tag);
            // Checked in 200 minutes ago for an hourly stay that ended 90 minutes ago.
            var item = new global::VeltaVia.Views.FrontDeskViews.RoomInforClass { RoomInfoModel = room, RoomTypeInfo = new base_room_type { i_guest_room_rule_pk = rule.pk },
                RoomCheckInfo = new guest_room_checking_in_info { i_in_type = 1, t_start_time = DateTime.Now.AddMinutes(-200), t_end_time = DateTime.Now.AddMinutes(-90), f_dd_money = 60m } };

            global::VeltaVia.Modules.GuestRoomRuleManager.GuestRoomHourChargingManager.GuestRoomBillInfo(new List<global::VeltaVia.Views.FrontDeskViews.RoomInforClass> { item });

            // 60 for the minimum, 30 for the one full overtime hour, 60 × 0.5 for the 30 minutes left.
            Assert.Equal(120m, RoomInfoManager.Instance.GetRoomInfoModel(room.pk).f_guest_room_money);
        }
    }
}
