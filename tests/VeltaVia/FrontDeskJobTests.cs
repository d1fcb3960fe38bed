using System;
using System.Linq;
using GarviTro;
using GarviTro.BLL.ReserveManagement;
using GarviTro.BLL.StorageServiceManagement;
using Zenraren.Tests.Database;
using Xunit;

namespace Zenraren.Tests.VeltaVia
{
    /// <summary>
    /// Front-desk jobs of the storage and reservation screens, through the managers those screens
    /// call (StorageServiceEditWindow / StorageServiceWindow, AppointmentAllWindow).
    /// </summary>
    public class FrontDeskJobTests
    {
        public FrontDeskJobTests()
        {
            TestDatabase.EnsureCreated();
        }

        [Fact]
        public void StoredItemIsListedAsStoredThenAsCollected()
        {
            // StorageServiceEditWindow saves a new item with status 0 (stored).
            var item = new storage_items { v_wp_no = "JC" + Guid.NewGuid().ToString("N").Substring(0, 8), v_wp_name = "雨伞", v_kh_name = "李四",
                f_amount = 1, i_status = 0, i_delete = 0, t_start_time = DateTime.Now, t_end_time = DateTime.Now.AddDays(7) };
            Assert.True(StorageServiceManager.Instance.AddStorageItems(item));
            Assert.Contains(StorageServiceManager.Instance.getStorageStatesAllGoods(false, 0), s => s.v_wp_no == item.v_wp_no);

            // StorageServiceWindow hands it back: status 1 and the collection time.
            var stored = StorageServiceManager.Instance.getStorageStatesAllGoods(false, 0).Single(s => s.v_wp_no == item.v_wp_no);
            stored.i_status = 1;
            stored.t_lq_time = DateTime.Now;
            Assert.True(StorageServiceManager.Instance.UpdateStorageItems(stored));

            Assert.DoesNotContain(StorageServiceManager.Instance.getStorageStatesAllGoods(false, 0), s => s.v_wp_no == item.v_wp_no);
            Assert.Equal(1, StorageServiceManager.Instance.GetStorageItemsModel(stored.pk).i_status);
        }

        [Fact]
        public void SavedReservationIsListedUntilItIsCancelled()
        {
            var when = DateTime.Today.AddDays(2).AddHours(19);
            var booking = new base_reservation_info { v_no = "YD" + Guid.NewGuid().ToString("N").Substring(0, 10), v_yd_name = "王五", v_yd_mobile = "13800000000",
                t_yd_time = when, t_create_time = DateTime.Now, i_people = 4, i_yd_order_status = 1, i_delete = 0 };
            Assert.True(ReserveManager.Instance.AddReservationInfo(booking));

            // The booking screens list status-1 bookings by booking time.
            Assert.Contains(ReserveManager.Instance.getAllDdxxListByCondition(when.AddHours(-1), when.AddHours(1)), r => r.v_no == booking.v_no);

            // AppointmentAllWindow cancels with status 2; a cancelled booking is no longer listed.
            var saved = ReserveManager.Instance.GetReservationInfoModel(booking.v_no);
            saved.i_yd_order_status = 2;
            Assert.True(ReserveManager.Instance.UpdateReservationInfo(saved));
            Assert.DoesNotContain(ReserveManager.Instance.getAllDdxxListByCondition(when.AddHours(-1), when.AddHours(1)), r => r.v_no == booking.v_no);
        }
    }
}
