using System;
using System.Linq;
using ElmeVia.Modules.RoomManager;
using ElmeVia.Modules.StaticVariables;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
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

        [Fact]
        public void TableOpenedForAReservationGivesEachItemOnlyItsOwnStaff()
        {
            PublicVariables.CurrentUser = new base_user_account { pk = 1, v_no = "001", v_name = "收银员" };
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6);
            var staff = new[] { "A", "B" }.Select(p =>
            {
                Assert.True(EmployeeManager.Instance.AddEmployeeInfo(new emp_staff_info { v_no = p + tag, v_name = "技师" + p + tag, i_status = 0, i_state_type = 0 }));
                return EmployeeManager.Instance.GetNoEmployeeCaedInfoModel(p + tag);
            }).ToArray();
            var service = new base_server_item_info { v_no = "FW" + tag, v_name = "足浴", i_type_pk = 0, f_retail_price = 98m };
            Assert.True(GoodsManagement.Instance.AddServiceItem(service));
            Assert.True(RoomInfoManager.Instance.AddRoomInfo(new base_room_Info { v_no = "R" + tag, v_name = "台" + tag, i_status = 0, i_delete = 0, i_disable = 0, t_create_time = DateTime.Now }));
            // AppointmentManageWindow saves two lines of the booked service, each with its own
            // assigned staff linked by the line's guid.
            var booking = new base_reservation_info { v_no = "YD" + tag, v_dd_no = "KT" + tag, v_yd_name = "王五", t_yd_time = DateTime.Now, t_create_time = DateTime.Now,
                i_people = 2, i_yd_order_status = 1, i_delete = 0 };
            Assert.True(ReserveManager.Instance.AddReservationInfo(booking));
            string[] guids = { Guid.NewGuid().ToString(), Guid.NewGuid().ToString() };
            for (int i = 0; i < 2; i++)
            {
                Assert.True(ReserveManager.Instance.AddReservationItem(new base_reservation_Item { v_yyh_no = booking.v_no, v_guid = guids[i], i_type = 0, i_good_pk = service.pk,
                    v_good_no = service.v_no, v_good_name = service.v_name, f_price = 98m, f_quantity = 1m, f_integral = 0m, f_discount = 100m, f_afterDiscountPrice = 98m }));
                Assert.True(ReserveManager.Instance.AddReservationCom(new base_reservation_com { v_yyh_no = booking.v_no, v_guid = guids[i], i_type = 1,
                    i_staff_pk = staff[i].pk, v_staff_name = staff[i].v_name, i_commission_type = 0, f_fixed_money = 0m, f_ratio = 0m }));
            }

            // The front desk opens the booked table (RoomTableModelFrontMainWindow), which puts the
            // booked lines on the bill.
            Assert.True(ReservationOpenTableManager.BindReservationToRoom(booking, RoomInfoManager.Instance.getCzzlLbModelByNo("R" + tag)));

            var lines = BillsManager.Instance.GetPrestoreItemsDDModel("KT" + tag);
            Assert.Equal(2, lines.Count);
            for (int i = 0; i < 2; i++)
            {
                bill_prestore_item line = lines.Single(l => l.v_dishes_key == guids[i]);
                Assert.Equal("足浴", line.v_item_name);
                Assert.Equal(staff[i].pk + "|", line.v_specify_guest_pk);
                Assert.Equal(staff[i].v_no + "|", line.v_specify_guest_no);
            }
        }
    }
}
