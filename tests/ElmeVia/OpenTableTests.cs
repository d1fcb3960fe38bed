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
    public class OpenTableTests
    {
        public OpenTableTests()
        {
            TestDatabase.EnsureCreated();
            PublicVariables.CurrentUser = new base_user_account { pk = 1, v_no = "001", v_name = "收银员" };
        }

        [Fact]
        public void OpenTableWithTimeRuleWritesTheBill()
        {
            var rule = new base_time_rules { v_name = "按小时计费", t_create_time = DateTime.Now };
            TimeRulesManager.Instance.AddTimeRules(rule);
            var room = new base_room_Info { v_no = "K01", v_name = "台K01", i_status = 0, i_delete = 0, i_disable = 0, t_create_time = DateTime.Now };
            Assert.True(RoomInfoManager.Instance.AddRoomInfo(room));
            room = RoomInfoManager.Instance.getCzzlLbModelByNo("K01");

            TableInfoManager.StartOpenTable(new StartOpenTableClass { roomInfo = room, timeRulesModel = rule, strBillNo = "KT-K01" });

            bill_order_data bill = BillsManager.Instance.GetBillOrderDataModel("KT-K01");
            Assert.NotNull(bill);
            Assert.Equal(rule.pk, bill.i_accounting_rules_pk);
            Assert.Equal("按小时计费", bill.v_accounting_rules_name);
            Assert.Equal("K01", bill.v_room_no);
            Assert.Equal("001", bill.v_kt_no);
            base_room_Info opened = RoomInfoManager.Instance.GetRoomInfoModel(room.pk);
            Assert.Equal("KT-K01", opened.v_dd_no);
            Assert.Equal(1, opened.i_status);
            Assert.Equal(rule.pk, opened.i_jfgz_pk);
        }

        [Fact]
        public void RoomTypeThatAddsTheRuleLaterKeepsItWaiting()
        {
            var rule = new base_time_rules { v_name = "等待计费", t_create_time = DateTime.Now };
            TimeRulesManager.Instance.AddTimeRules(rule);
            var type = new base_room_type { v_no = "KW", v_name = "后加计费", i_mr_jfgz_add_way = 1, t_create_time = DateTime.Now };
            Assert.True(RoomInfoManager.Instance.AddRoomType(type));
            var room = new base_room_Info { v_no = "K02", v_name = "台K02", i_czlx_pk = type.pk, i_status = 0, i_delete = 0, i_disable = 0, t_create_time = DateTime.Now };
            Assert.True(RoomInfoManager.Instance.AddRoomInfo(room));
            room = RoomInfoManager.Instance.getCzzlLbModelByNo("K02");

            TableInfoManager.StartOpenTable(new StartOpenTableClass { roomInfo = room, timeRulesModel = rule, strBillNo = "KT-K02" });

            base_room_Info opened = RoomInfoManager.Instance.GetRoomInfoModel(room.pk);
            Assert.Equal(-2, opened.i_jfgz_pk);
            Assert.Equal(rule.pk, opened.i_jfgz_pk_wait);
            Assert.Null(BillsManager.Instance.GetBillOrderDataModel("KT-K02").v_accounting_rules_name);
        }

        [Fact]
        public void CancelledTableIsFreeAndNoLongerNamesItsVoidedBill()
        {
            var room = new base_room_Info { v_no = "K03", v_name = "台K03", i_status = 0, i_delete = 0, i_disable = 0, t_create_time = DateTime.Now };
            Assert.True(RoomInfoManager.Instance.AddRoomInfo(room));
            TableInfoManager.StartOpenTable(new StartOpenTableClass { roomInfo = RoomInfoManager.Instance.getCzzlLbModelByNo("K03"), strBillNo = "KT-K03" });

            TableInfoManager.CancelUsingSelectTable(RoomInfoManager.Instance.GetRoomInfoModel(room.pk));

            Assert.Equal(-1, BillsManager.Instance.GetBillOrderDataModel("KT-K03").i_status);
            base_room_Info freed = RoomInfoManager.Instance.GetRoomInfoModel(room.pk);
            Assert.Equal(0, freed.i_status);
            Assert.Null(freed.v_dd_no);
        }
    }
}
