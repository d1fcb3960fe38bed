using System;
using ElmeVia.Models.Model.MethodParameterClass;
using ElmeVia.Modules.RoomManager;
using ElmeVia.Modules.StaticVariables;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using Zenraren.Tests.Database;
using Xunit;

namespace Zenraren.Tests.ElmeVia
{
    public class RoomResetTests
    {
        public RoomResetTests()
        {
            TestDatabase.EnsureCreated();
            PublicVariables.CurrentUser = new base_user_account { pk = 1, v_no = "001", v_name = "收银员" };
        }

        [Fact]
        public void CheckedOutTableWaitsForCleaningAndItsBillLinesAreCleared()
        {
            var room = new base_room_Info { v_no = "Q61", v_name = "台Q61", i_status = 0, i_qingsao = 1, i_delete = 0, i_disable = 0, t_create_time = DateTime.Now };
            Assert.True(RoomInfoManager.Instance.AddRoomInfo(room));
            room = RoomInfoManager.Instance.getCzzlLbModelByNo("Q61");
            TableInfoManager.StartOpenTable(new StartOpenTableClass { roomInfo = room, strBillNo = "KT-Q61" });
            Assert.True(BillsManager.Instance.AddPrestoreItem(new bill_prestore_item { v_bills_no = "KT-Q61", v_item_name = "茶水", t_create_time = DateTime.Now }));
            room = RoomInfoManager.Instance.GetRoomInfoModel(room.pk);

            TableInfoManager.InitTableInfo(room, PublicVariables.CurrentUser, 0, "");

            base_room_Info freed = RoomInfoManager.Instance.GetRoomInfoModel(room.pk);
            Assert.Equal(3, freed.i_status);
            Assert.Null(freed.v_dd_no);
            Assert.Empty(BillsManager.Instance.GetPrestoreItemsDDModel("KT-Q61"));
            emp_clear_record record = EmployeeManager.Instance.GetEmpClearRecordModel(room.pk);
            Assert.NotNull(record);
            Assert.Equal("Q61", record.v_room_no);
        }

        [Fact]
        public void TechnicianOnEveryLineOfAResetTableIsFreed()
        {
            var room = new base_room_Info { v_no = "Q62", v_name = "台Q62", i_status = 0, i_qingsao = 0, i_delete = 0, i_disable = 0, t_create_time = DateTime.Now };
            Assert.True(RoomInfoManager.Instance.AddRoomInfo(room));
            room = RoomInfoManager.Instance.getCzzlLbModelByNo("Q62");
            TableInfoManager.StartOpenTable(new StartOpenTableClass { roomInfo = room, strBillNo = "KT-Q62" });
            var staff = new emp_staff_info[2];
            for (int i = 0; i < 2; i++)
            {
                string key = Guid.NewGuid().ToString();
                Assert.True(BillsManager.Instance.AddPrestoreItem(new bill_prestore_item { v_bills_no = "KT-Q62", v_item_name = "足疗", v_dishes_key = key, t_create_time = DateTime.Now }));
                staff[i] = new emp_staff_info { v_no = TestDatabase.NewNo("J"), v_name = "技师", i_type = 1, v_prestore_item_key = key };
                Assert.True(EmployeeManager.Instance.AddEmployeeInfo(staff[i]));
            }
            room = RoomInfoManager.Instance.GetRoomInfoModel(room.pk);

            TableInfoManager.InitTableInfo(room, PublicVariables.CurrentUser, 0, "");

            foreach (emp_staff_info technician in staff)
            {
                emp_staff_info freed = EmployeeManager.Instance.GetEmployeeInfoModel(technician.pk);
                Assert.Equal(0, freed.i_type);
                Assert.Equal("", freed.v_prestore_item_key);
            }
        }
    }
}
