using ElmeVia.Modules.ParameterSetting;
using GarviTro.BLL.BaseDataManagement;
using QuaviNex.Common;
using Zenraren.Tests.Database;
using Xunit;

namespace Zenraren.Tests.ElmeVia
{
    public class WorkParameterTests
    {
        public WorkParameterTests()
        {
            TestDatabase.EnsureCreated();
        }

        [Fact]
        public void ClockBoardSettingSavedForThisTerminalIsReadBack()
        {
            WorkParamenterSetting.InitAllSystemParameterSettingToDatabase();

            Assert.True(WorkParamenterSetting.SetSystemParameterSettingForKey(WorkParamenterSetting.i_show_staff_kx, "1"));

            Assert.Equal("1", WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_show_staff_kx));
            string site = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
            Assert.Equal("1", WorkParamenterSetting.GetSystemParameterSettingForKeyFromDB(WorkParamenterSetting.i_show_staff_kx, site));
        }
    }
}
