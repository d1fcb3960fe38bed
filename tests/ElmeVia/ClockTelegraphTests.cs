using System;
using System.Collections.Generic;
using System.Linq;
using BribeRo;
using BribeRo.Model;
using BribeRo.Model.SelvoDor;
using ElmeVia.Models.Model.MethodParameterClass;
using ElmeVia.Modules.ClockTelegraph;
using ElmeVia.Modules.RoomManager;
using ElmeVia.Modules.StaticVariables;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using WifiBellOcx;
using Zenraren.Tests.Database;
using Xunit;

namespace Zenraren.Tests.ElmeVia
{
    public class ClockTelegraphTests
    {
        public ClockTelegraphTests()
        {
            TestDatabase.EnsureCreated();
            PublicVariables.CurrentUser = new base_user_account { pk = 1, v_no = "001", v_name = "收银员" };
        }

        [Fact]
        public void GoodsFrameFromTheRoomBellBecomesGoodsLinesOnTheRoomBill()
        {
            var type = new base_goods_type { v_no = "BJ", v_name = "酒水", i_type = 1, t_create_time = DateTime.Now };
            Assert.True(GoodsManagement.Instance.AddGoodsType(type));
            Assert.True(GoodsManagement.Instance.AddGoods(new base_goods_info { v_no = "912", v_name = "啤酒", i_type_pk = type.pk, v_type_name = "酒水", f_retail_price = 8m, t_createtime = DateTime.Now }));
            var room = new base_room_Info { v_no = "B01", v_name = "台B01", i_status = 0, i_delete = 0, i_disable = 0, t_create_time = DateTime.Now };
            Assert.True(RoomInfoManager.Instance.AddRoomInfo(room));
            room = RoomInfoManager.Instance.getCzzlLbModelByNo("B01");
            TableInfoManager.StartOpenTable(new StartOpenTableClass { roomInfo = room, strBillNo = "KT-B01" });
            // The WiFi bell reports its id as its address too, so it is registered under its id.
            Assert.True(ClockTelegraphManager.Instance.AddClockTreasure(new base_bzq_info { v_id = "0501", v_ip_address = "0501", i_room_pk = room.pk, t_create_time = DateTime.Now }));
            Assert.True(EmployeeManager.Instance.AddEmployeeInfo(new emp_staff_info { v_no = "B8", v_name = "部长", v_job_card = "8101", i_bz_flag = 1, i_js_flag = 0 }));

            // The front desk answers the bell's goods command with AddGoodsItem, as its bell
            // service registers it.
            MiriRix.SetBellDeviceGoodsBillDelegate((GoodsOrderRes e, out string msg) =>
            {
                string orderNo;
                List<bill_prestore_item> items;
                return ClockTelegraphOperation.Instance.AddGoodsItem(e.bellDeviceInfo.strDeviceID, e.bellDeviceInfo.strDeviceIPAddress, e.strBzCardID, e.strKeRenCardID, e.GoodsInfos, out orderNo, out items, out msg) ? 0 : 238;
            });
            var device = new WifiBellPort();
            var manager = new JXDBellBusinessManager();
            var online = new Dictionary<string, DateTime>();
            device.dataarrival += (frame, length) =>
            {
                string reply;
                manager.JXDBellCommand(frame, null, ref online, out reply);
            };

            device.Arrive("192.168.1.31-0501-6013-cmd=goods;bz=8101;kr=;id=912;count=2;sp=1");

            bill_prestore_item line = Assert.Single(BillsManager.Instance.GetPrestoreItemsDDModel("KT-B01"));
            Assert.Equal("912", line.v_item_no);
            Assert.Equal(2m, line.f_amount);
            Assert.Equal(16m, line.f_total_money);
            Assert.Equal("B01", line.v_room_no);
            Assert.Equal(1, line.i_op_status);
        }

        /// <summary>An open room with a WiFi bell, goods priced 8 and a section lead.</summary>
        private static void OpenRoomWithBell(string roomNo, string bellId, string goodsNo, string jobCard)
        {
            var type = new base_goods_type { v_no = "BJ" + roomNo, v_name = "酒水", i_type = 1, t_create_time = DateTime.Now };
            Assert.True(GoodsManagement.Instance.AddGoodsType(type));
            Assert.True(GoodsManagement.Instance.AddGoods(new base_goods_info { v_no = goodsNo, v_name = "啤酒", i_type_pk = type.pk, v_type_name = "酒水", f_retail_price = 8m, t_createtime = DateTime.Now }));
            var room = new base_room_Info { v_no = roomNo, v_name = "台" + roomNo, i_status = 0, i_delete = 0, i_disable = 0, t_create_time = DateTime.Now };
            Assert.True(RoomInfoManager.Instance.AddRoomInfo(room));
            room = RoomInfoManager.Instance.getCzzlLbModelByNo(roomNo);
            TableInfoManager.StartOpenTable(new StartOpenTableClass { roomInfo = room, strBillNo = "KT-" + roomNo });
            Assert.True(ClockTelegraphManager.Instance.AddClockTreasure(new base_bzq_info { v_id = bellId, v_ip_address = bellId, i_room_pk = room.pk, t_create_time = DateTime.Now }));
            Assert.True(EmployeeManager.Instance.AddEmployeeInfo(new emp_staff_info { v_no = "B" + jobCard, v_name = "部长", v_job_card = jobCard, i_bz_flag = 1, i_js_flag = 0 }));
        }

        private static bool BuyFromBell(string bellId, string jobCard, string goodsNo, uint count)
        {
            string orderNo, msg;
            List<bill_prestore_item> items;
            var goods = new List<GoodsInfo> { new GoodsInfo { nGoodsID = uint.Parse(goodsNo), nGoodsCount = count, strGoodsName = "啤酒" } };
            return ClockTelegraphOperation.Instance.AddGoodsItem(bellId, bellId, jobCard, "", goods, out orderNo, out items, out msg);
        }

        [Fact]
        public void PartReturnOfAZeroTotalLineAddsNoMoneyToTheBill()
        {
            OpenRoomWithBell("B03", "0503", "91303", "8103");
            Assert.True(BuyFromBell("0503", "8103", "91303", 2));
            bill_prestore_item line = Assert.Single(BillsManager.Instance.GetPrestoreItemsDDModel("KT-B03"));
            // A line with status 2 is charged nothing, such as a gift.
            line.i_status = 2;
            line.f_total_money = 0m;
            Assert.True(BillsManager.Instance.UpdatePrestoreItem(line));

            var back = new List<GoodsInfo> { new GoodsInfo { nGoodsID = (uint)line.pk, nGoodsCount = 1, strGoodsName = "啤酒" } };
            Assert.True(ClockTelegraphOperation.Instance.ReturnGoods("0503", "0503", "8103", "", back));

            List<bill_prestore_item> lines = BillsManager.Instance.GetPrestoreItemsDDModel("KT-B03");
            Assert.Equal(2, lines.Count);
            Assert.Equal(0m, lines.Sum(l => l.f_total_money ?? 0m));
        }

        [Fact]
        public void GoodsStillListForReturnAfterAnotherLineWasReturned()
        {
            OpenRoomWithBell("B04", "0504", "91304", "8104");
            Assert.True(BuyFromBell("0504", "8104", "91304", 1));
            Assert.True(BuyFromBell("0504", "8104", "91304", 3));
            List<bill_prestore_item> lines = BillsManager.Instance.GetPrestoreItemsDDModel("KT-B04");
            bill_prestore_item single = lines.Single(l => l.f_amount == 1m);
            var back = new List<GoodsInfo> { new GoodsInfo { nGoodsID = (uint)single.pk, nGoodsCount = 1, strGoodsName = "啤酒" } };
            Assert.True(ClockTelegraphOperation.Instance.ReturnGoods("0504", "0504", "8104", "", back));

            List<GoodsInfo> left;
            Assert.True(ClockTelegraphOperation.Instance.QueryGoodsInfoList("0504", "0504", "", out left));
            GoodsInfo listed = Assert.Single(left);
            Assert.Equal(3u, listed.nGoodsCount);
        }
    }
}
