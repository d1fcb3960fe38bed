using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.StaticVariables;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using VeltaVia.Modules.SmartCabinetLock.SDK;
using Zenraren.Tests.Database;
using Xunit;

namespace Zenraren.Tests.VeltaVia
{
    /// <summary>
    /// Front-desk hand-card, guest-room and clock jobs, through the module calls those screens make
    /// (HandSelectInput's grouping and HandBillsControl's group lookup, GuestCheckInWindow's save,
    /// ClockUpControlWindow's clock start, FootTechHelpControl's clock end, HandBathConsumptionWindow's
    /// item return).
    /// </summary>
    public class FrontDeskHandAndRoomJobTests
    {
        public FrontDeskHandAndRoomJobTests()
        {
            TestDatabase.EnsureCreated();
            PublicVariables.CurrentUser = new base_user_account { pk = 1, v_no = "001", v_name = "收银员" };
        }

        [Fact]
        public void HandsJoinedToAGroupAreCollectedTogetherForCheckout()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6);
            string group = HandManager.Instance.GetHandGroup();
            foreach (string no in new[] { "A" + tag, "B" + tag })
            {
                Assert.True(HandManager.Instance.AddHand(new base_hand_info { v_no = no, v_name = no, i_status = 1, i_op_type = 0, i_disable = 0, v_dd_no = "SP" + no }));
                // HandSelectInput (GroupHandCard): check, then write the group number on the hand.
                base_hand_info hand = HandManager.Instance.GetNoHandModel(no);
                string message;
                Assert.True(HandInfoManager.IsGroupHandCardMessage(hand, group, out message), message);
                hand.v_zuhao_no = group;
                Assert.True(HandManager.Instance.UpdateHand(hand));
            }

            // HandBillsControl checks a group out by collecting its hands by group number.
            Assert.Equal(new[] { "A" + tag, "B" + tag }, HandManager.Instance.GetZuHaoNoHandModel(group).Select(h => h.v_no).OrderBy(n => n).ToArray());
        }

        [Fact]
        public void FreeHandOrHandAlreadyInTheGroupIsNotJoined()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6);
            string message;
            Assert.False(HandInfoManager.IsGroupHandCardMessage(new base_hand_info { v_no = "F" + tag, i_status = 0 }, "G" + tag, out message));
            Assert.False(HandInfoManager.IsGroupHandCardMessage(new base_hand_info { v_no = "M" + tag, i_status = 1, v_dd_no = "SPM" + tag, v_zuhao_no = "G" + tag }, "G" + tag, out message));
        }

        [Fact]
        public void ItemReturnedInFullIsNotAcceptedForASecondReturn()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6);
            var item = new bill_prestore_item { v_bills_no = "SP" + tag, v_hand_no = "H" + tag, v_dishes_key = Guid.NewGuid().ToString(), v_item_name = "茶水", f_amount = 2,
                f_modify_price = 10m, f_total_money = 20m, i_item_classify = 1, i_item_emp_serve = 0, i_status = 0, i_op_status = 0, i_pay_status = 0, i_ydc = 0, t_create_time = DateTime.Now };
            Assert.True(BillsManager.Instance.AddPrestoreItem(item));

            // The window checks the line, then returns the whole quantity. The line is written before
            // the return's print step, which names FrontOfficeParameterSetting and cannot load under Mono.
            string message;
            Assert.True(ItemsComManager.IsRefundPrestoreItemMessage(item, out message), message);
            try { ItemsComManager.Instance.tuiPrestoreItem(2, item, null); } catch (BadImageFormatException) { }

            bill_prestore_item returned = Assert.Single(BillsManager.Instance.GetPrestoreItemsDDModel("SP" + tag));
            Assert.Equal(1, returned.i_status);
            Assert.False(ItemsComManager.IsRefundPrestoreItemMessage(returned, out message));
        }

        [Fact]
        public void GuestCheckedInOccupiesTheRoomWithTheGuestAndBothDepositsOnItsBill()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6);
            Assert.True(RoomInfoManager.Instance.AddRoomInfo(new base_room_Info { v_no = "K" + tag, v_name = "客房" + tag, i_status = 0, i_delete = 0, i_disable = 0, t_create_time = DateTime.Now }));
            base_room_Info room = RoomInfoManager.Instance.getCzzlLbModelByNo("K" + tag);
            // A deposit taken with the reservation waits under the reservation number.
            var reserved = new bill_deposit_data { v_dd_no = "YD" + tag, f_deposit_money = 100m, i_type = 0, t_create_time = DateTime.Now };
            Assert.True(BillsManager.Instance.AddBillDeposit(reserved));
            reserved = BillsManager.Instance.GetBillDepositModelList("YD" + tag).Single();

            // GuestCheckInWindow's save: order, room occupied, guest record, deposits moved or added.
            string orderNo = "KF" + tag;
            Assert.True(BillsManager.Instance.AddBillOrderData(new bill_order_data { v_no = orderNo, i_status = 0, f_deposit_money = 300m, i_room_pk = room.pk, t_start_time = DateTime.Now }));
            room.v_dd_no = orderNo;
            room.i_status = 1;
            Assert.True(RoomInfoManager.Instance.UpdateRoomInfo(room));
            Assert.True(GuestRoomManager.Instance.AddGuestRoomInfo(new guest_room_checking_in_info { v_name = "张三", v_mobile_phone = "13900000000", v_dd_no = orderNo, v_yd_dd_no = "YD" + tag, t_create_time = DateTime.Now }));
            reserved.v_dd_no = orderNo;
            Assert.True(BillsManager.Instance.UpdateBillDeposit(reserved));
            Assert.True(BillsManager.Instance.AddBillDeposit(new bill_deposit_data { v_dd_no = orderNo, f_deposit_money = 200m, i_type = 0, t_create_time = DateTime.Now }));

            base_room_Info occupied = RoomInfoManager.Instance.GetRoomInfoModel(room.pk);
            Assert.Equal(1, occupied.i_status);
            Assert.Equal(orderNo, occupied.v_dd_no);
            Assert.Equal("张三", GuestRoomManager.Instance.GetDdNoGuestRoomInfoModelList(orderNo).Single().v_name);
            Assert.Equal(300m, BillsManager.Instance.GetBillDepositModelList(orderNo).Sum(d => d.f_deposit_money));
            Assert.Empty(BillsManager.Instance.GetBillDepositModelList("YD" + tag));
        }

        [Fact]
        public void ClockStartedFromTheClockScreenThenEndedLeavesAClosedClockRowAndAFreeTechnician()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6);
            var item = new bill_prestore_item { v_bills_no = "SZ" + tag, v_dishes_key = Guid.NewGuid().ToString(), i_item_pk = 9, v_item_no = "F01", v_item_name = "足疗",
                i_item_classify = 0, i_op_status = 1, i_add_clock_flag = 0, t_create_time = DateTime.Now };
            Assert.True(BillsManager.Instance.AddPrestoreItem(item));
            Assert.True(EmployeeManager.Instance.AddEmployeeInfo(new emp_staff_info { v_no = "J" + tag, v_name = "技师" + tag, i_status = 1, i_type = 1, i_serve_state = 1,
                i_service_time = 60, v_prestore_item_key = item.v_dishes_key }));
            emp_staff_info technician = EmployeeManager.Instance.GetNoEmployeeCaedInfoModel("J" + tag);

            // ClockUpControlWindow "上钟": the clock starts on the technician's current item.
            EmpMcbManager.empUpClock(technician);
            technician = EmployeeManager.Instance.GetEmployeeInfoModel(technician.pk);
            Assert.NotNull(technician.t_alone_time);
            Assert.Equal(1, EmployeeManager.Instance.getEmpServeItemModel(technician.pk, item.v_dishes_key).i_status);

            // FootTechHelpControl "下钟": the clock row is closed, then the technician is reset.
            EmpMcbManager.AddEmpServeItem(technician, item, 2);
            EmpMcbManager.resetEmpInfo(ref technician);

            emp_serve_item row = EmployeeManager.Instance.getEmpServeItemModel(technician.pk, item.v_dishes_key);
            Assert.Equal(2, row.i_status);
            Assert.True(row.t_xz_time >= row.t_sz_time);
            emp_staff_info freed = EmployeeManager.Instance.GetEmployeeInfoModel(technician.pk);
            Assert.Null(freed.v_prestore_item_key);
            Assert.Null(freed.t_alone_time);
            Assert.Equal(0, freed.i_type);
        }

        [Fact]
        public void TicketCycleDueAtHandCheckoutIsChargedOnTheHandsCurrentTotals()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6);
            var ticket = new base_server_item_info { v_no = "MP" + tag, v_name = "门票", i_type_pk = 1, f_retail_price = 20m };
            Assert.True(GoodsManagement.Instance.AddServiceItem(ticket));
            var type = new base_hand_type { v_no = "ZQ" + tag, v_name = "周期" + tag, i_tickets_server_cycle = 1, i_goods_pk = ticket.pk };
            Assert.True(HandManager.Instance.AddHandType(type));
            Assert.True(HandManager.Instance.AddHand(new base_hand_info { v_no = "T" + tag, v_name = "T" + tag, i_status = 1, i_op_type = 0, i_disable = 0, i_type_pk = type.pk,
                v_dd_no = "SP" + tag, t_deal_time = DateTime.Now.AddMinutes(-70), f_sp_money = 20m, f_dd_money = 20m }));
            // The first cycle was charged when the hand was opened.
            Assert.True(BillsManager.Instance.AddPrestoreItem(new bill_prestore_item { v_bills_no = "SP" + tag, v_dishes_key = Guid.NewGuid().ToString(), i_item_pk = ticket.pk,
                v_item_name = "门票", f_amount = 1, f_total_money = 20m, i_item_classify = 0, i_status = 0, i_pay_status = 0, i_ydc = 1, t_create_time = DateTime.Now }));
            base_hand_info hand = HandManager.Instance.GetNoHandModel("T" + tag);
            // A drink of 15 goes on the hand after the checkout screen loaded it.
            Assert.True(HandManager.Instance.UpdateHandItemMoney(hand.pk, 35m, 35m));

            // CheckoutManager.CheckOutItem first charges the ticket cycles due on the hand it checks out.
            TimeoutItemManager.TicketsCycleAddGood(new List<base_hand_info> { hand }, true);

            Assert.Equal(2, BillsManager.Instance.GetPrestoreItemsDDModel("SP" + tag).Count(i => i.i_ydc == 1));
            base_hand_info charged = HandManager.Instance.GetHandModel(hand.pk);
            Assert.Equal(55m, charged.f_sp_money);
            Assert.Equal(55m, charged.f_dd_money);
        }

        [Fact]
        public void LockerOpenQueuedAfterAHandOutsideEveryServerRangeIsStillSent()
        {
            var lockServer = new TcpListener(IPAddress.Loopback, 0);
            lockServer.Start();
            string config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EnyunSmartLockConfig.json");
            File.WriteAllText(config, "{\"smartLockServerList\":[{\"server\":\"127.0.0.1\",\"port\":\"" + ((IPEndPoint)lockServer.LocalEndpoint).Port + "\",\"minno\":1,\"maxno\":100}]}");
            try
            {
                // InitLock starts the send loop, which runs for the life of the process, so it is
                // started off the test's synchronization context.
                Task.Run(() => DiPaiSocketSDK.InitLock()).Wait();
            }
            finally
            {
                File.Delete(config);
            }

            // OpenHandDoorView queues the hand number itself; hand 500 lies in no server's range.
            DiPaiSocketSDK.OperDoor("500", false, true);
            DiPaiSocketSDK.OperDoor("5", false, true);

            Task<TcpClient> accept = lockServer.AcceptTcpClientAsync();
            Assert.True(accept.Wait(15000), "the open request for hand 5 was never sent");
            using (TcpClient client = accept.Result)
            {
                client.ReceiveTimeout = 5000;
                var frame = new byte[11];
                for (int read = 0; read < frame.Length;)
                {
                    int n = client.GetStream().Read(frame, read, frame.Length - read);
                    Assert.True(n > 0);
                    read += n;
                }
                Assert.Equal(new byte[] { 0, 0, 0, 5 }, frame.Skip(3).Take(4).ToArray());
            }
            lockServer.Stop();
        }
    }
}
