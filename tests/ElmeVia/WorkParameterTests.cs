using System.Linq;
using ElmeVia.Modules.ParameterSetting;
using GarviTro;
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

        [Fact]
        public void SharedClockSettingSavedAsTheSettingsWindowSavesIsReadBackAfterAnotherStart()
        {
            // SystemSettingsWindow saves the back-clock hint into the shared row the start seeds;
            // the refund buttons read it through the cached lookup.
            WorkParamenterSetting.InitAllSystemParameterSettingToDatabase();
            Assert.True(WorkParamenterSetting.SetSystemParameterSetForKey(WorkParamenterSetting.i_back_clock_hint, "1"));

            // Another start reloads the cache from the database and adds no second row.
            WorkParamenterSetting.InitAllSystemParameterSettingToDatabase();
            Assert.Equal("1", WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_back_clock_hint));
            using (var db = new zenraren_vip_proEntitiesConn())
                Assert.Equal(1, db.base_work_parameter.Count(p => p.v_key == WorkParamenterSetting.i_back_clock_hint));
        }
    }
}
