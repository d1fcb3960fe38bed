using System;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.StaticVariables;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using Zenraren.Tests.Database;
using Xunit;

namespace Zenraren.Tests.ElmeVia
{
    public class TechnicianClockTests
    {
        public TechnicianClockTests()
        {
            TestDatabase.EnsureCreated();
            PublicVariables.CurrentUser = new base_user_account { pk = 1, v_no = "001", v_name = "收银员" };
        }

        [Fact]
        public void ClockStartedThenEndedKeepsBothTimes()
        {
            DateTime start = DateTime.Now.AddMinutes(-40);
            var technician = new emp_staff_info { pk = 501, v_no = "J501", v_name = "技师501", i_serve_state = 1, i_service_time = 60, t_alone_time = start };
            var item = new bill_prestore_item { v_dishes_key = Guid.NewGuid().ToString(), i_item_pk = 9, v_item_no = "F01", v_item_name = "足疗", i_item_classify = 0, i_op_status = 0 };

            EmpMcbManager.AddEmpServeItem(technician, item, 1);
            emp_serve_item started = EmployeeManager.Instance.getEmpServeItemModel(technician.pk, item.v_dishes_key);
            Assert.Equal(1, started.i_status);
            Assert.Equal(0, started.i_clock_way);
            Assert.Equal("J501", started.v_emp_no);

            EmpMcbManager.xiaClockEmpServeItem(item.v_dishes_key, technician.pk);
            emp_serve_item ended = EmployeeManager.Instance.getEmpServeItemModel(technician.pk, item.v_dishes_key);
            Assert.Equal(2, ended.i_status);
            Assert.True(ended.t_xz_time >= ended.t_sz_time);
        }
    }
}
