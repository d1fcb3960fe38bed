using System;
using ElmeVia.Models.Model.MethodParameterClass;
using ElmeVia.Modules.RoomManager;
using ElmeVia.Modules.StaticVariables;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using Zenraren.Tests.Database;
using Xunit;

namespace Zenraren.Tests.ElmeVia
{
    public class ChangeTableTests
    {
        public ChangeTableTests()
        {
            TestDatabase.EnsureCreated();
            PublicVariables.CurrentUser = new base_user_account { pk = 1, v_no = "001", v_name = "收银员" };
        }

        private static base_room_Info AddRoom(string no)
        {
            var room = new base_room_Info { v_no = no, v_name = "台" + no, i_status = 0, i_delete = 0, i_disable = 0, t_create_time = DateTime.Now };
            Assert.True(RoomInfoManager.Instance.AddRoomInfo(room));
            return RoomInfoManager.Instance.getCzzlLbModelByNo(no);
        }

        [Fact]
        public void OpenTableMovesWithItsBillToTheChosenTable()
        {
            base_room_Info from = AddRoom("C01");
            base_room_Info to = AddRoom("C02");
            TableInfoManager.StartOpenTable(new StartOpenTableClass { roomInfo = from, strBillNo = "KT-C01" });
            from = RoomInfoManager.Instance.GetRoomInfoModel(from.pk);
            string message;
            Assert.True(ChangeRoomManager.ChangeTableMessage(from, out message), message);

            ChangeRoomManager.ChangedUsingSelectTable(from, to, null);

            bill_order_data bill = BillsManager.Instance.GetBillOrderDataModel("KT-C01");
            Assert.Equal(to.pk, bill.i_room_pk);
            Assert.Equal("C02", bill.v_room_no);
            base_room_Info target = RoomInfoManager.Instance.GetRoomInfoModel(to.pk);
            Assert.Equal("KT-C01", target.v_dd_no);
            Assert.Equal(1, target.i_status);
            base_room_Info source = RoomInfoManager.Instance.GetRoomInfoModel(from.pk);
            Assert.Equal(0, source.i_status);
            Assert.Null(source.v_dd_no);
        }

        [Fact]
        public void PausedTableMovedWithItsTimeKeepsItsPauseTime()
        {
            base_room_Info from = AddRoom("C04");
            base_room_Info to = AddRoom("C05");
            TableInfoManager.StartOpenTable(new StartOpenTableClass { roomInfo = from, strBillNo = "KT-C04" });
            // Opened half an hour ago and paused (ReturnRuleTimeWindow) ten minutes ago.
            DateTime openedAt = DateTime.Today.AddHours(DateTime.Now.Hour).AddMinutes(DateTime.Now.Minute).AddMinutes(-30);
            DateTime pausedAt = openedAt.AddMinutes(20);
            Assert.True(RoomInfoManager.Instance.UpdateRoomTimesRuleZtjf(from.pk, 1, pausedAt, openedAt, 0, 0));
            from = RoomInfoManager.Instance.GetRoomInfoModel(from.pk);

            ChangeRoomManager.ChangedUsingSelectTable(from, to, new ChangeTableParam { b_roomTime = false });

            base_room_Info target = RoomInfoManager.Instance.GetRoomInfoModel(to.pk);
            Assert.Equal(openedAt, target.t_kaitai_time);
            Assert.Equal(pausedAt, target.t_zanting_time);
        }

        [Fact]
        public void FreeTableCannotBeChanged()
        {
            base_room_Info room = AddRoom("C03");
            string message;

            Assert.False(ChangeRoomManager.ChangeTableMessage(room, out message));
            Assert.Equal("转台的包厢目前没有开台", message);
        }
    }
}
