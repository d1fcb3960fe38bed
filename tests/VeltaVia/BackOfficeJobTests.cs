using System;
using System.Collections.Generic;
using System.Linq;
using ElmeVia.Modules.ParameterSetting;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.SystemManagement;
using VeltaVia.Modules.AudioDevice;
using Zenraren.Tests.Database;
using static Zenraren.Tests.Database.TestDatabase;
using Xunit;

namespace Zenraren.Tests.VeltaVia
{
    /// <summary>
    /// Back-office jobs of the base-data and system screens, through the managers those screens
    /// call (EditRoomType / RoomInfoEdit, AddOperatorWindow / AuthorityManagerWindow,
    /// DBManagerWindow, SysParameterSettingWindow).
    /// </summary>
    public class BackOfficeJobTests
    {
        public BackOfficeJobTests()
        {
            TestDatabase.EnsureCreated();
        }

        [Fact]
        public void RoomTypeAndRoomAddedAreListed()
        {
            // EditRoomType saves a new type, RoomInfoEdit a room of that type.
            var type = new base_room_type { v_no = NewNo("T"), v_name = "豪华包间", i_food_prices = 1, t_create_time = DateTime.Now, i_delete = 0 };
            Assert.True(RoomInfoManager.Instance.AddRoomType(type));
            var savedType = RoomInfoManager.Instance.GetRoomTypeModelList().Single(t => t.v_no == type.v_no);

            var room = new base_room_Info { v_no = NewNo("R"), v_name = "888", i_czlx_pk = savedType.pk, t_create_time = DateTime.Now };
            Assert.True(RoomInfoManager.Instance.AddRoomInfo(room));

            var rooms = RoomInfoManager.Instance.GetRoomInfoModelList(savedType.pk);
            Assert.Equal(new[] { "888" }, rooms.Select(r => r.v_name).ToArray());
        }

        [Fact]
        public void DisabledRoomIsNotListedUnderItsType()
        {
            var type = new base_room_type { v_no = NewNo("T"), v_name = "标准间", i_food_prices = 1, t_create_time = DateTime.Now, i_delete = 0 };
            Assert.True(RoomInfoManager.Instance.AddRoomType(type));
            int typePk = RoomInfoManager.Instance.GetRoomTypeModelList().Single(t => t.v_no == type.v_no).pk;
            string roomNo = NewNo("R");
            Assert.True(RoomInfoManager.Instance.AddRoomInfo(new base_room_Info { v_no = roomNo, v_name = "101", i_czlx_pk = typePk, i_disable = 1 }));

            Assert.DoesNotContain(RoomInfoManager.Instance.GetRoomInfoModelList(typePk), r => r.v_no == roomNo);
        }

        [Fact]
        public void OperatorGrantedAPermissionPassesOnlyThatCheck()
        {
            // AddOperatorWindow adds the operator; AuthorityManagerWindow stores one row per right.
            var oper = new sys_oper_info { v_no = NewNo("C"), v_name = "收银员甲", i_state = 0, i_delete = 0, t_create_time = DateTime.Now };
            Assert.True(OperatorManager.Instance.AddOperatorModel(oper));
            int operPk = OperatorManager.Instance.GetOperatorModel(oper.v_no).pk;
            Assert.True(AuthorityManager.Instance.CzyQXAdd(new sys_oper_auth { i_operator_pk = operPk, v_qx_no = "0201", t_create_time = DateTime.Now }));

            Assert.True(AuthorityManager.Instance.CheckCZYQX("0201", operPk));
            Assert.False(AuthorityManager.Instance.CheckCZYQX("0202", operPk));
        }

        [Fact]
        public void RevokedPermissionNoLongerPasses()
        {
            var oper = new sys_oper_info { v_no = NewNo("C"), v_name = "收银员乙", i_state = 0, i_delete = 0, t_create_time = DateTime.Now };
            Assert.True(OperatorManager.Instance.AddOperatorModel(oper));
            int operPk = OperatorManager.Instance.GetOperatorModel(oper.v_no).pk;
            Assert.True(AuthorityManager.Instance.CzyQXAdd(new sys_oper_auth { i_operator_pk = operPk, v_qx_no = "0301", t_create_time = DateTime.Now }));

            var right = AuthorityManager.Instance.GetCzyQXList(operPk).Single();
            Assert.True(AuthorityManager.Instance.CzyQXDel(right.pk));
            Assert.False(AuthorityManager.Instance.CheckCZYQX("0301", operPk));
        }

        [Fact]
        public void ClearingBillsByDateRemovesOnlyBillsPaidInThatRange()
        {
            // DBManagerWindow clears bill data for the chosen dates with DeleteBllDataByDate.
            DateTime day = new DateTime(2021, 3, 10);
            string inside = NewNo("B"), outside = NewNo("B");
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                db.bill_order_data.Add(Bill(inside, day.AddHours(12)));
                db.bill_order_data.Add(Bill(outside, day.AddDays(2)));
                db.bill_order_item.Add(new bill_order_item { v_bill_no = inside, v_goods_name = "茶水", f_amount = 1, f_price = 10, t_create_time = day });
                db.bill_order_item.Add(new bill_order_item { v_bill_no = outside, v_goods_name = "茶水", f_amount = 1, f_price = 10, t_create_time = day });
                db.SaveChanges();
            }

            Assert.True(SystemDataManager.Instance.DeleteBllDataByDate(day, day.AddDays(1), false));

            using (var db = new zenraren_vip_proEntitiesConn())
            {
                Assert.False(db.bill_order_data.Any(b => b.v_no == inside));
                Assert.False(db.bill_order_item.Any(i => i.v_bill_no == inside));
                Assert.True(db.bill_order_data.Any(b => b.v_no == outside));
                Assert.True(db.bill_order_item.Any(i => i.v_bill_no == outside));
            }
        }

        [Fact]
        public void SystemParameterSavedIsReadBackFromTheDatabase()
        {
            // SysParameterSettingWindow saves each changed option with SetSysParamSettingForKey.
            string key = NewNo("k_");
            Assert.True(SystemParameterSetting.SetSysParamSettingForKey(key, "1"));
            Assert.True(SystemParameterSetting.SetSysParamSettingForKey(key, "0"));

            Assert.Equal("0", SystemParameterSettingManager.Instance.jccsGetModel(key).v_value);
            Assert.Equal("0", SystemParameterSetting.GetSystemParameterSettingForKey(key));
        }

        [Fact]
        public void IPSoundManagementOpensOnlyWhenTheDeviceSettingEnablesIt()
        {
            // FrontManagementUCtrl opens the IP speaker window only when HasEnabelAudioDevice is
            // true; the device parameter window saves the switch as i_enable_ip_sound.
            Assert.True(DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_ip_sound, "0"));
            Assert.False(AudioDeviceManager.HasEnabelAudioDevice());

            Assert.True(DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_ip_sound, "1"));
            Assert.True(AudioDeviceManager.HasEnabelAudioDevice());
        }

        [Fact]
        public void GoodsSearchMatchesTheNameAlone()
        {
            // CommodityProject searches the picked type with GetGoodsModelList(type number, key).
            var type = new base_goods_type { v_no = NewNo("GT"), v_name = "茶饮", i_type = 1 };
            Assert.True(GoodsManagement.Instance.AddGoodsType(type));
            Assert.True(GoodsManagement.Instance.AddGoods(new base_goods_info { v_no = NewNo("G"), v_name = "菊花茶", v_short_code = "JHC", i_type_pk = type.pk }));

            Assert.Equal(new[] { "菊花茶" }, GoodsManagement.Instance.GetGoodsModelList(type.v_no, "菊花").Select(g => g.v_name).ToArray());
        }

        [Fact]
        public void InitialisingTablesHandsBackTheClearedOnes()
        {
            // SystemInitializeWindow passes a null list by ref and syncs the tables it gets back.
            string table = NewNo("init_");
            using (var db = new zenraren_vip_proEntitiesConn())
                db.Database.ExecuteSqlCommand("CREATE TABLE `" + table + "` (pk int)");
            List<string> cleared = null;

            Assert.True(SystemDataManager.Instance.InitDataBaseFormTable(new List<string> { table, "no_such_table" }, ref cleared));
            Assert.Equal(new[] { table }, cleared);
        }

        private static bill_order_data Bill(string no, DateTime paid)
        {
            return new bill_order_data { v_no = no, i_status = 1, f_money = 10, t_start_time = paid.AddHours(-1), t_open_room_time = paid.AddHours(-1),
                t_pay_time = paid, i_delete = 0, v_room_name = "888", v_operator_name = "收银员甲" };
        }
    }
}
