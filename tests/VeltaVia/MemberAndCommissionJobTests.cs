using System;
using System.Collections.ObjectModel;
using System.Linq;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.DiscountManager;
using GarviTro;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.PointManagement;
using VallaNia.Models.Model;
using VeltaVia.Modules.MemberManager;
using Zenraren.Tests.Database;
using static Zenraren.Tests.Database.TestDatabase;
using Xunit;

namespace Zenraren.Tests.VeltaVia
{
    /// <summary>
    /// Back-office member, marketing and commission jobs, through the managers the screens call
    /// (StatusManagerWindow, MemberActionRevocationReports, PointsForGiftsForm, the discount
    /// scheme screens with the checkout's DiscountManager, the staff commission settings with
    /// CheckOutUtilsManager).
    /// </summary>
    public class MemberAndCommissionJobTests
    {
        public MemberAndCommissionJobTests()
        {
            TestDatabase.EnsureCreated();
        }

        private static mem_data AddMember(string no)
        {
            var member = new mem_data { v_no = no, v_card_no = no, v_name = "王五", v_hy_lx_no = "LX" + no, i_status = 0, i_card_type = 0, i_card_status = 2,
                f_total_money = 0, f_current_qk_money = 0, f_total_jifen = 0, f_zs_money = 0, f_sc_money = 0, i_total_time = 0 };
            Assert.True(MemberProfileManager.Instance.zlAdd(member));
            return MemberProfileManager.Instance.getZLModelByNo(no);
        }

        private static void ChangeStatus(mem_data member, int status, MemberProfileManager.MemberOperationType operation)
        {
            // StatusManagerWindow: cloud status first, then the local row and the operation record.
            member.i_status = status;
            Assert.True(MemberManager.IsUpdateMemberProfileStatus(member, status, "前台操作", "", "", "", 1));
            Assert.True(MemberProfileManager.Instance.UpdateMemInfo(member));
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                MemberManager.Instance.addMemberOperatorRecord(member, operation, db, 0m, "前台操作", 0m, 0m, 0m, 0m);
                db.SaveChanges();
            }
        }

        [Fact]
        public void StoppedCardIsNotFoundUntilRestored()
        {
            string no = NewNo("S");
            mem_data member = AddMember(no);

            ChangeStatus(member, 3, MemberProfileManager.MemberOperationType.MemberOperationTypeStop);
            // The card lookups of the front desk find only members in status 0.
            Assert.Null(MemberProfileManager.Instance.getZLModelByCardNoModel(no));
            Assert.Equal(3, MemberProfileManager.Instance.getZLModel(member.pk).i_status);
            // DataMaintainanceWindow.initMemberInfoTable and the SMS contact picker: the lists by
            // type and the keyword searches with the stopped status selected find it.
            Assert.Equal(member.pk, Assert.Single(MemberProfileManager.Instance.getZLModelListByLxNo(member.v_hy_lx_no, 3)).pk);
            Assert.Equal(member.pk, Assert.Single(MemberProfileManager.Instance.getMemberListByMemberTypeNo(member.v_hy_lx_no)).pk);
            Assert.Equal(member.pk, Assert.Single(MemberProfileManager.Instance.getZLModelListByKey(no, 3)).pk);
            Assert.Equal(member.pk, Assert.Single(MemberProfileManager.Instance.getZLModelListByKeyAndTypeNo(no, 3, member.v_hy_lx_no)).pk);
            Assert.Contains(MemberProfileManager.Instance.getZLModelByFuzzyMobile(no, 3), m => m.pk == member.pk);

            ChangeStatus(member, 0, MemberProfileManager.MemberOperationType.MemberOperationTypeNormal);
            Assert.Equal(member.pk, MemberProfileManager.Instance.getZLModelByCardNoModel(no).pk);
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                var operations = db.mem_manage_operation.Where(o => o.v_hy_no == no).OrderBy(o => o.pk).Select(o => o.i_operation_type).ToList();
                Assert.Equal(new int?[] { 3, 0 }, operations.ToArray());
            }
        }

        [Fact]
        public void RevokedRechargeTakesTheMoneyBackAndLeavesNoCountedRecharge()
        {
            string no = NewNo("R");
            mem_data member = AddMember(no);
            DateTime start = DateTime.Now.AddMinutes(-1);

            // MemberChargeWindow: 100 paid plus 20 given.
            var recharge = new mem_recharge_record { v_hy_no = no, v_card_no = no, v_hy_name = member.v_name, f_pay_money = 100m, f_donate_money = 20m,
                f_benci_money = 120m, i_pay_kind = 0, i_operation_type = (int)MemberProfileManager.MemberOperationType.MemberOperationTypePayment,
                i_revocation_type = 0, i_delete = 0, t_pay_time = DateTime.Now, v_dd_no = NewNo("D") };
            Assert.True(MemberProfileManager.Instance.hyCzjlAdd(recharge));
            member.f_sc_money = 100m; member.f_zs_money = 20m; member.f_total_money = 120m;
            Assert.True(MemberProfileManager.Instance.UpdateMemMoney(member));

            // MemberActionRevocationReports: a reversal row, the original marked revoked, the balance taken back.
            member.f_sc_money -= recharge.f_pay_money; member.f_zs_money -= recharge.f_donate_money; member.f_total_money -= 120m;
            var reversal = new mem_recharge_record { v_hy_no = no, v_card_no = no, f_pay_money = -100m, f_donate_money = -20m, f_benci_money = -120m,
                i_pay_kind = recharge.i_pay_kind, i_operation_type = recharge.i_operation_type, i_revocation_type = 2, i_delete = 0,
                t_pay_time = DateTime.Now, v_dd_no = NewNo("D") };
            Assert.True(MemberManager.IsUpdateMemberProfileMoney(member, reversal, null, null));
            Assert.True(MemberProfileManager.Instance.hyCzjlAdd(reversal));
            recharge.i_revocation_type = 1;
            Assert.True(MemberProfileManager.Instance.hyCzjlUpdate(recharge));
            Assert.True(MemberProfileManager.Instance.UpdateMemMoney(member));

            mem_data stored = MemberProfileManager.Instance.getZLModelByNo(no);
            Assert.Equal(0m, stored.f_total_money);
            Assert.Equal(0m, stored.f_sc_money);
            var records = MemberProfileManager.Instance.getTimeHyczModelList(start, DateTime.Now.AddMinutes(1), no);
            Assert.Equal(2, records.Count);
            // The recharge reports count only records whose revocation type is 0.
            Assert.DoesNotContain(records, r => r.i_revocation_type == 0);
        }

        [Fact]
        public void GiftRedeemedTakesItsPointsAndKeepsARecord()
        {
            string no = NewNo("J");
            mem_data member = AddMember(no);
            member.f_total_jifen = 100m;
            Assert.True(MemberProfileManager.Instance.UpdateMemJiFen(member));
            var gift = new mem_manage_gift { v_no = NewNo("G"), v_name = "浴巾", f_integral = 30m };
            Assert.True(IntegralManager.Instance.AddIntegralGifts(gift));

            // PointsForGiftsForm.tzxButtonSave_Click: kind 6, the gift's points taken off.
            var record = new mem_integral { v_hy_no = no, v_card_no = no, v_hy_name = member.v_name, i_kind = 6, f_value = -gift.f_integral,
                v_lp_no = gift.v_no, v_lp_name = gift.v_name, t_create_time = DateTime.Now };
            member.f_total_jifen = member.f_total_jifen + record.f_value;
            Assert.True(MemberManager.IsUpdateMemberIntegral(member, record));
            Assert.True(IntegralManager.Instance.hyJfAdd(record));
            Assert.True(MemberProfileManager.Instance.UpdateMemJiFen(member));

            Assert.Equal(70m, MemberProfileManager.Instance.getZLModelByNo(no).f_total_jifen);
            var saved = Assert.Single(IntegralManager.Instance.getJfModelListByHyNo(no));
            Assert.Equal(-30m, saved.f_value);
            Assert.Equal("浴巾", saved.v_lp_name);
        }

        private static SellProductInfoModel GoodsLine(int typePk, decimal price, decimal quantity)
        {
            var info = new global::VallaNia.Models.Model.AllProductInfoModel { Productinfo = new base_goods_info { v_no = NewNo("SP"), i_rebate_sale = 1, i_type_pk = typePk } };
            info.Type = (int)CommodityType.commodity;
            return new SellProductInfoModel { SelectAllProductInfo = info, Price = price, Quantity = quantity, AfterDiscountPrice = price * quantity, Discount = 100 };
        }

        [Fact]
        public void DiscountSchemePricesOnlyTheGoodsTypesItLists()
        {
            // The discount scheme screen: a scheme with one line, goods type 9001 at 80%.
            var scheme = new sale_discount_package { v_no = NewNo("FA"), v_name = "酒水八折", i_discount_property_flag = 0, i_delete = 0, t_create_time = DateTime.Now };
            Assert.True(MarketingProgramManager.Instance.FaAdd(scheme));
            Assert.True(MarketingProgramManager.Instance.MxAdd(new sale_discount_package_detail { v_discount_scheme_no = scheme.v_no,
                i_type = (int)CommodityType.commodity, i_type_pk = 9001, i_discount_value = 80, t_create_time = DateTime.Now }));
            int schemePk = MarketingProgramManager.Instance.getFaLBModel(scheme.v_no).pk;
            var lines = new ObservableCollection<SellProductInfoModel> { GoodsLine(9001, 25m, 2m), GoodsLine(9002, 30m, 1m) };

            DiscountManager.Instance.CalDiscountFA(schemePk, ref lines);

            Assert.Equal(80m, lines[0].Discount);
            Assert.Equal(40.00m, lines[0].AfterDiscountPrice);
            Assert.Equal(100m, lines[1].Discount);
            Assert.Equal(30.00m, lines[1].AfterDiscountPrice);
        }

        [Fact]
        public void AssignedClockPaysTheStaffsAssignedCommission()
        {
            var staff = new emp_staff_info { pk = 7101, v_no = "7101", v_name = "技师甲" };
            var service = new base_server_item_info { pk = 7201, v_no = "FW7201", v_name = "足浴", i_zdktc_type = 0, f_zdktc_params = 10m, i_fzdktc_type = 0, f_fzdktc_params = 5m };
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // The staff commission setting screen: per staff (model type 0), service item (item type 0).
                db.emp_goods_push_money.Add(new emp_goods_push_money { i_model_type = 0, i_model_pk = staff.pk, i_item_type = 0, i_item_pk = service.pk,
                    i_enabled = 1, i_zdktc_type = 0, f_zdktc_money = 30m, f_zdktc_rato = 0m, i_fzdktc_type = 1, f_fzdktc_money = 0m, f_fzdktc_rato = 12m });
                db.SaveChanges();
            }
            int type = -1;
            decimal parameter = -1m;

            // guestType 1 is an assigned clock (点钟).
            global::VallaNia.Modules.CheckOutPrintManager.CheckOutPrint.CheckOutUtilsManager.calServeItemCommission(staff, service, 0, 1, null, ref type, ref parameter);

            Assert.Equal(0, type);
            Assert.Equal(30m, parameter);
        }
    }
}
