using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using Xunit;

namespace Zenraren.Tests.GarviTro
{
    public class GuestRoomPriceTests
    {
        private static guest_room_rule_info Rule()
        {
            guest_room_rule_info rule = new guest_room_rule_info();
            rule.f_normal_room_price = 200m;
            rule.f_normal_hour_room_price = 80m;
            rule.f_normal_bed_room_price = 30m;
            rule.f_weekend_room_price = 260m;
            rule.f_weekend_hour_room_price = 100m;
            rule.f_weekend_bed_room_price = 40m;
            rule.f_holidays_room_price = 320m;
            rule.f_holidays_hour_room_price = 120m;
            rule.f_holidays_bed_room_price = 50m;
            return rule;
        }

        [Fact]
        public void WeekdayNightCostsTheNormalRoomPrice()
        {
            // Check-in prices a night on a weekday (rate set 0) from the room's pricing rule.
            Assert.Equal(200m, GuestRoomManager.getRuleInfoRoomPrice(Rule(), 0));
        }

        [Fact]
        public void HourRoomWithExtraBedIsHourPricePlusBed()
        {
            Assert.Equal(140m, GuestRoomManager.getRuleInfoRoomPrice(Rule(), 1, true, true));
        }

        [Fact]
        public void HolidayNightWithExtraBedReadsTheHolidayPrices()
        {
            Assert.Equal(370m, GuestRoomManager.getRuleInfoRoomPrice(Rule(), 2, false, true));
        }

        [Fact]
        public void UnknownRateSetCostsNothing()
        {
            Assert.Equal(0m, GuestRoomManager.getRuleInfoRoomPrice(Rule(), 3, true, true));
        }

        [Fact]
        public void OpenAndExpiredBookingsGetTheirStatusNames()
        {
            // The reservation list shows 1 for a booking just made and 5 for one past its time.
            Assert.Equal("预约", GuestRoomManager.getReserveStatusName(1));
            Assert.Equal("预约结束", GuestRoomManager.getReserveStatusName(5));
        }
    }
}
