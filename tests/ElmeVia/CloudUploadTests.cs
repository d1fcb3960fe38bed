using System;
using ElmeVia.Modules.WebManager;
using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;
using ObleTra.EvsaNo;
using Zenraren.Tests.Database;
using Xunit;

namespace Zenraren.Tests.ElmeVia
{
    public class CloudUploadTests
    {
        public CloudUploadTests()
        {
            TestDatabase.EnsureCreated();
        }

        [Fact]
        public void EmployeeClockChangeIsQueuedForTheCloudOnceTheShopIsBound()
        {
            Assert.True(WebUploadRecordManager.Instance.AddWebFwModel(new web_fw { v_ccode = "C001", v_scode = "S001", i_fw_status = 1, t_create_time = DateTime.Now }));
            Assert.True(WebSystemManager.Instance.getCCodeAndSCode());

            WebServiceManager.Instance.UpdateEmpWorkClock(42);

            Assert.Contains(WebUploadRecordManager.Instance.GetWebSjscjlList(0),
                r => r.i_type == (int)RCSynEnum.RCSynUploadEnum.RCSynUploadEnum_UpdateEmpWorkClock && r.v_info == "42");
        }
    }
}
