using System;
using System.Linq;
using ElmeVia.Models.Model.MethodParameterClass;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.RoomManager;
using ElmeVia.Modules.StaticVariables;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using Zenraren.Tests.Database;
using Xunit;

namespace Zenraren.Tests.ElmeVia
{
    public class WaitForClockTests
    {
        public WaitForClockTests()
        {
            TestDatabase.EnsureCreated();
            PublicVariables.CurrentUser = new base_user_account { pk = 1, v_no = "001", v_name = "收银员" };
        }

        private static bill_prestore_item AddServiceLine(string billNo, string name, int needStaff)
        {
            var line = new bill_prestore_item
            {
                v_bills_no = billNo, v_item_name = name, i_item_classify = 0, i_status = 0, i_pay_status = 0,
                i_item_emp_serve = needStaff, i_item_emp_serve_gender = 2, f_amount = 1,
                v_room_no = "W01", v_dishes_key = Guid.NewGuid().ToString(), t_create_time = DateTime.Now,
            };
            Assert.True(BillsManager.Instance.AddPrestoreItem(line));
            return line;
        }

        [Fact]
        public void OrderedServiceWithoutTechnicianWaitsForAClockWithItsRoom()
        {
            var room = new base_room_Info { v_no = "W01", v_name = "台W01", i_status = 0, i_delete = 0, i_disable = 0, t_create_time = DateTime.Now };
            Assert.True(RoomInfoManager.Instance.AddRoomInfo(room));
            room = RoomInfoManager.Instance.getCzzlLbModelByNo("W01");
            TableInfoManager.StartOpenTable(new StartOpenTableClass { roomInfo = room, strBillNo = "KT-W01" });
            bill_prestore_item waiting = AddServiceLine("KT-W01", "足疗", 1);
            bill_prestore_item served = AddServiceLine("KT-W01", "按摩", 0);

            DispatchSequenceManager.loeadWaitForClockProject();

            var project = DispatchSequenceManager.WaitForClockProjectList.Single(p => p.ItemModel.pk == waiting.pk);
            Assert.Equal("W01", project.RoomModel.v_no);
            Assert.Equal("女", project.Gender);
            Assert.DoesNotContain(DispatchSequenceManager.WaitForClockProjectList, p => p.ItemModel.pk == served.pk);
        }
    }
}
