using System;
using System.Collections.Generic;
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
    }
}
