using System;
using System.Collections.Generic;
using System.Linq;
using ElmeVia.Models.Model;
using ElmeVia.Modules.GuestRoomMcb;
using ElmeVia.Modules.ParameterSetting;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using QuaviNex.Common;
using Zenraren.Tests.Database;
using Xunit;

namespace Zenraren.Tests.ElmeVia
{
    public class GuestRoomRateTests
    {
        public GuestRoomRateTests()
        {
            TestDatabase.EnsureCreated();
            GuestRoomParameterSetting.InitAllSystemParameterSettingToDatabase();
            // The seeding marks its rows with a hidden terminal name (empty here), while the
            // settings are read and written under this terminal's site number: the rows are filed
            // under that number once, as a terminal's own rows are.
            string site = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
            var filed = GuestRoomManager.Instance.GetjccsModelList(site).Select(p => p.v_key).ToList();
            foreach (guest_room_basic_parameter row in GuestRoomManager.Instance.GetjccsModelList("").Where(p => p.v_mac == "" && !filed.Contains(p.v_key)))
            {
                row.v_mac = site;
                Assert.True(GuestRoomManager.Instance.Updatejccs(row));
            }
            GuestRoomParameterSetting.UpdateSystemParameterSettingFromDatabase();
        }

        [Fact]
        public void SaturdaySwitchedOnAsWeekendTakesTheWeekendRate()
        {
            Assert.True(GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_weekend_room_price, "1"));
            Assert.True(GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.i_weekend_saturday, "1"));

            Assert.Equal(1, GuestRoomClass.RoomType(new DateTime(2026, 12, 12)));
            Assert.Equal(0, GuestRoomClass.RoomType(new DateTime(2026, 12, 14)));
        }

        [Fact]
        public void DayInsideAHolidayTakesTheHolidayRate()
        {
            Assert.True(GuestRoomParameterSetting.SetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_holidays_room_price, "1"));
            Assert.True(GuestRoomManager.Instance.AddHolidaysTime(new guest_room_holidays_time { t_start_time = new DateTime(2026, 10, 1), t_end_time = new DateTime(2026, 10, 7) }));

            Assert.Equal(2, GuestRoomClass.RoomType(new DateTime(2026, 10, 3)));
        }

        [Fact]
        public void CountryListNamesEachCountryWithItsRegionCode()
        {
            GuestRoomClass.m_DicCultures = new Dictionary<string, string> { { "China", "CN" } };
            CountryClass china = GuestRoomClass.getCulturesList()[1];

            Assert.Equal("CN", china.Code);
            Assert.Equal("China", china.CountryName);
        }
    }
}
