using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.DataExportManager;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.InventoryManagement;
using GarviTro.BLL.MemberManagement;
using Zenraren.Tests.Database;
using Xunit;

namespace Zenraren.Tests.GarviTro
{
    public class DatabaseJobTests
    {
        public DatabaseJobTests()
        {
            TestDatabase.EnsureCreated();
        }

        [Fact]
        public void PaymentMethodAddedIsListed()
        {
            var way = new base_cashier_way { v_no = CashierWayManager.Instance.MaxGetCashierNo(), v_payment_way = "微信", i_payment_type = 2 };
            Assert.True(CashierWayManager.Instance.AddCashierWay(way));

            var read = CashierWayManager.Instance.GetCashierWayModelByNo(way.v_no);
            Assert.Equal("微信", read.v_payment_way);
            Assert.Contains(CashierWayManager.Instance.GetCashierWayModelList(), w => w.pk == read.pk);
        }

        [Fact]
        public void MemberRegisteredAndRechargedKeepsBalanceAndRecord()
        {
            var member = new mem_data { v_no = "M1001", v_card_no = "M1001", v_name = "张三", i_status = 0, i_card_type = 0, i_card_status = 1,
                f_total_money = 0, f_current_qk_money = 0, f_total_jifen = 0, f_zs_money = 0, f_sc_money = 0, i_total_time = 0 };
            Assert.True(MemberProfileManager.Instance.zlAdd(member));

            member = MemberProfileManager.Instance.getZLModelByCardNoModel("M1001");
            member.f_sc_money += 300; member.f_zs_money += 50; member.f_total_money += 350;
            Assert.True(MemberProfileManager.Instance.UpdateMemMoney(member));
            Assert.True(MemberProfileManager.Instance.hyCzjlAdd(new mem_recharge_record { v_hy_no = member.v_no, v_card_no = member.v_card_no, v_hy_name = member.v_name,
                t_pay_time = DateTime.Now, f_benci_money = 350, f_pay_money = 300, f_donate_money = 50, f_total_money = member.f_total_money,
                i_operation_type = (int)MemberProfileManager.MemberOperationType.MemberOperationTypePayment, i_pay_kind = 1, v_pay_kind_name = "现金", i_delete = 0, i_revocation_type = 0 }));

            Assert.Equal(350m, MemberProfileManager.Instance.getZLModel(member.pk).f_total_money);
            var record = MemberProfileManager.Instance.getLastChongZhiModelForMember("M1001");
            Assert.Equal(300m, record.f_pay_money);
            Assert.Equal("张三", record.v_hy_name);
        }

        [Fact]
        public void PurchaseIntoWarehouseIsStoredWithItsLines()
        {
            var house = new inv_warehouse_info { v_no = "CK01", v_name = "主仓" };
            Assert.True(InventoryManager.Instance.AddWarehouse(house));

            var stor = InventoryManager.Instance.AddPurchaseStor(Purchase("IN20260101000001", house), new List<inv_purchase_stor_item> { Line(Guid.NewGuid().ToString()) });

            Assert.NotNull(stor);
            Assert.Equal("主仓", InventoryManager.Instance.GetPurchaseStorModel("IN20260101000001").v_warehouse);
            var line = Assert.Single(InventoryManager.Instance.GetPurchaseStorItemModelList(stor.pk));
            Assert.Equal("IN20260101000001", line.v_stor_no);
            Assert.Equal(48m, line.f_input_conv_num);
        }

        [Fact]
        public void PurchaseWithABadLineLeavesNoOrder()
        {
            var house = new inv_warehouse_info { v_no = "CK02", v_name = "副仓" };
            Assert.True(InventoryManager.Instance.AddWarehouse(house));

            Assert.Null(InventoryManager.Instance.AddPurchaseStor(Purchase("IN20260101000002", house), new List<inv_purchase_stor_item> { Line(new string('x', 256)) }));
            Assert.Null(InventoryManager.Instance.GetPurchaseStorModel("IN20260101000002"));
        }

        [Fact]
        public void ShiftOpenedAtLoginIsHandedOver()
        {
            var user = new base_user_account { pk = 7, v_no = "0007", v_name = "收银员" };
            var shift = ShiftManager.Instance.saveJiaoBanData("00:11:22:33:44:55", user);
            Assert.Equal(shift.pk, ShiftManager.Instance.saveJiaoBanData("00:11:22:33:44:55", user).pk);

            var payments = new List<bill_payment> { new bill_payment { i_cashierway_pk = 1, v_cashierway_name = "现金", f_realized_income_money = 100, f_should_income_money = 100, f_change_money = 0 } };
            Assert.True(ShiftManager.Instance.finishedJBOperation(shift, new ShiftDataModel { f_shishou_money = 100, i_consumption_count = 1 }, payments));

            Assert.Null(ShiftManager.Instance.getJBModel(0, "0007"));
            Assert.Equal(100m, ShiftManager.Instance.getJBModel(1, "0007").f_shishou_money);
            var handedOver = Assert.Single(ShiftManager.Instance.GetShiftPaymentModelList(shift.pk));
            Assert.Equal("现金", handedOver.v_shouyin_name);
            Assert.Equal(100m, handedOver.f_shishou_money);
        }

        [Fact]
        public void EmployeeVersionFromTheCloudIsSaved()
        {
            string no = TestDatabase.NewNo("E");
            Assert.True(EmployeeManager.Instance.AddEmployeeInfo(new emp_staff_info { v_no = no, v_name = "技师", i_type = 0, i_status = 0 }));
            emp_staff_info staff = EmployeeManager.Instance.GetEmployeeInfoVNoModel(no);
            staff.i_version = 12;

            Assert.True(EmployeeManager.Instance.UpdateWebEmployeeInfo(staff));
            Assert.Equal(12, EmployeeManager.Instance.GetEmployeeInfoModel(staff.pk).i_version);
        }

        [Fact]
        public void SparringOrderClearedAtCheckoutIsSaved()
        {
            string no = TestDatabase.NewNo("E");
            Assert.True(EmployeeManager.Instance.AddEmployeeInfo(new emp_staff_info { v_no = no, v_name = "陪练", i_type = 2, v_sparring_dd_no = "KT-P01" }));
            emp_staff_info staff = EmployeeManager.Instance.GetEmployeeInfoVNoModel(no);

            Assert.True(EmployeeManager.Instance.UpdateEmployeeSprringDdNO(staff.pk, "", 0));
            staff = EmployeeManager.Instance.GetEmployeeInfoModel(staff.pk);
            Assert.Equal(0, staff.i_type);
            Assert.Equal("", staff.v_sparring_dd_no);
        }

        [Fact]
        public void ExportedDatesAndPhotosLoadBackUnchanged()
        {
            var stay = new guest_room_checking_in_info { v_dd_no = TestDatabase.NewNo("KF"), t_start_time = new DateTime(2026, 1, 2, 3, 4, 5), v_photo_data = new byte[] { 1, 0, 0x27, 0x5C, 0xFF } };
            Assert.True(GuestRoomManager.Instance.AddGuestRoomInfo(stay));

            string script;
            using (ZipFile zip = new ZipFile(DataExportManager.StartExportData().Result))
            using (StreamReader reader = new StreamReader(zip.GetInputStream(zip[0])))
                script = reader.ReadToEnd();
            int start = script.IndexOf("INSERT INTO guest_room_checking_in_info ");
            int end = script.IndexOf(";INSERT INTO ", start);
            string insert = "INSERT INTO export_copy " + script.Substring(start, (end < 0 ? script.TrimEnd().Length : end) - start).Substring("INSERT INTO guest_room_checking_in_info ".Length);

            using (var db = new zenraren_vip_proEntitiesConn())
            {
                db.Database.Connection.Open();
                db.Database.ExecuteSqlCommand("CREATE TEMPORARY TABLE export_copy LIKE guest_room_checking_in_info");
                db.Database.ExecuteSqlCommand(insert);
                var copy = db.Database.SqlQuery<guest_room_checking_in_info>("SELECT * FROM export_copy WHERE pk = " + stay.pk).Single();
                Assert.Equal(stay.t_start_time, copy.t_start_time);
                Assert.Equal(stay.v_photo_data, copy.v_photo_data);
            }
        }

        [Fact]
        public void NewSiteAndServiceItemNumbersFollowTheLargest()
        {
            // As getSiteNoByMac for a machine with no site number configured.
            Assert.True(ClientSiteManager.Instance.AddSiteInfo(new base_client_site_info { v_no = "50", v_mac = TestDatabase.NewNo("MAC") }));
            Assert.Equal("51", ClientSiteManager.Instance.GetZdGLMaxNo(TestDatabase.NewNo("MAC")));

            Assert.True(GoodsManagement.Instance.AddServiceItem(new base_server_item_info { v_no = int.MaxValue.ToString(), v_name = "足浴" }));
            Assert.Equal(int.MaxValue.ToString(), GoodsManagement.Instance.GetServiceItemMaxNo());
        }

        private static inv_purchase_stor Purchase(string no, inv_warehouse_info house)
        {
            return new inv_purchase_stor { v_no = no, i_settleaccounts = 0, t_make = DateTime.Now, i_operator_pk = 1, v_operator = "管理员", i_state = 0,
                i_supplier_pk = 1, v_supplier = "供应商", i_warehouse_pk = house.pk, v_warehouse = house.v_name, v_remark = "", i_document_type = 0 };
        }

        private static inv_purchase_stor_item Line(string guid)
        {
            return new inv_purchase_stor_item { v_no = guid, f_base_onversion = 24, f_purchas_num = 2, f_input_conv_num = 48, f_purchas_price = 5, f_storage_money = 10,
                f_give_num = 0, f_give_money = 0, f_give_conv_num = 0, i_goods_pk = 1, v_goods_no = "G001", v_goods_info = "矿泉水", v_input_unit = "箱",
                i_operator_pk = 1, v_operator = "管理员", t_create_time = DateTime.Now, v_remark = "", i_document_type = 0 };
        }
    }
}
