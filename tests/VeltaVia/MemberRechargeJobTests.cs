using System;
using System.Linq;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using ObleTra.EvsaNo;
using VeltaVia.Modules.MemberManager;
using Zenraren.Tests.Database;
using static Zenraren.Tests.Database.TestDatabase;
using Xunit;

namespace Zenraren.Tests.VeltaVia
{
    /// <summary>
    /// A card registered the way MemberAddWindow registers one (AddNewCard) and then issued is
    /// recharged with the card type's gift rule (MemberChargeNewWindow: GetYuE, then ChongZhi),
    /// and one use taken from a time package at checkout
    /// (CheckoutTranscationHelper.orderBillsDeductionTimesForTran), through the module calls
    /// those screens make after reading the user and shift from PublicVariables.
    /// </summary>
    public class MemberRechargeJobTests
    {
        public MemberRechargeJobTests()
        {
            TestDatabase.EnsureCreated();
        }

        private static mem_data AddMember(string no, string typeNo, int totalTime)
        {
            var member = new mem_data { v_no = no, v_card_no = no, v_name = "赵六", v_hy_lx_no = typeNo, v_hy_lx_name = "金卡", i_status = 0, i_card_type = 0, i_card_status = 2,
                f_total_money = 100, f_current_qk_money = 0, f_total_jifen = 0, f_zs_money = 0, f_sc_money = 100, i_total_time = totalTime };
            Assert.True(MemberProfileManager.Instance.zlAdd(member));
            return MemberProfileManager.Instance.getZLModelByCardNoModel(no);
        }

        private static void AddOperation(mem_data member, MemberProfileManager.MemberOperationType type)
        {
            using (var conn = new zenraren_vip_proEntitiesConn())
            {
                MemberManager.Instance.addMemberOperatorRecord(member, type, conn, 0m, "", 0m, 0m, 0m, 0m);
                conn.SaveChanges();
            }
        }

        private static mem_data RegisterCard(string cardNo, string typeNo)
        {
            // MemberAddWindow.BtnAdd_Click, AddMember: AddNewCard. A magnetic card is status 0 and,
            // with automatic issue not set (its setting key is hidden here), card status 1 with a
            // make record (written before the number, so it carries the card only); the member
            // number is the shop code and the card number; zero balances; the member, then the
            // card fee's pay record.
            var member = new mem_data { v_card_no = cardNo, v_name = "赵六", v_hy_lx_no = typeNo, v_hy_lx_name = "金卡", i_card_type = 0, f_card_pay_money = 20m };
            member.i_status = 0;
            member.i_card_status = 1;
            AddOperation(member, MemberProfileManager.MemberOperationType.Fissionable);
            member.v_no = WebSystemManager.Instance.getScode() + member.v_card_no;
            member.f_total_money = 0; member.f_current_qk_money = 0; member.f_total_jifen = 0; member.f_zs_money = 0; member.f_sc_money = 0; member.i_total_time = 0;
            Assert.True(MemberProfileManager.Instance.zlAdd(member));
            Assert.True(MemberProfileManager.Instance.AddCardPayRecord(new mem_handlecard_pay_record { f_pay_money = 20m, v_card_no = cardNo, v_hy_no = member.v_no,
                v_hy_name = member.v_name, v_hy_lx_no = typeNo, i_pay_kind = 0, v_pay_kind_name = "现金", t_pay_time = DateTime.Now }));

            // SendCard (AddChargeFeOtherMemCard) issues the made card: card status 2.
            mem_data made = MemberProfileManager.Instance.getZLModelByCardNoModel(cardNo);
            Assert.Equal(member.v_no, made.v_no);
            Assert.Equal(1, made.i_card_status);
            made.i_card_status = 2;
            Assert.True(MemberProfileManager.Instance.UpdateMemInfo(made));
            AddOperation(made, MemberProfileManager.MemberOperationType.MemberOperationTypeSendCard);
            return MemberProfileManager.Instance.getZLModelByCardNoModel(cardNo);
        }

        [Fact]
        public void RegisteredCardIsRechargedWithTheGiftOfItsTypeRule()
        {
            string type = NewNo("LX"), other = NewNo("LX"), no = NewNo("C");
            Assert.True(MemberProfileManager.Instance.lxCzzsgzAdd(new mem_given_rules { v_hy_lx_no = other, f_start_money = 500, f_end_money = 999, f_send_money = 200 }));
            Assert.True(MemberProfileManager.Instance.lxCzzsgzAdd(new mem_given_rules { v_hy_lx_no = type, f_start_money = 100, f_end_money = 499, f_send_money = 20 }));
            Assert.True(MemberProfileManager.Instance.lxCzzsgzAdd(new mem_given_rules { v_hy_lx_no = type, f_start_money = 500, f_end_money = 999, f_send_money = 80 }));
            mem_data member = RegisterCard(no, type);
            Assert.Equal(20m, MemberProfileManager.Instance.GetMemCardPayRecord(member.v_no).f_pay_money);
            decimal paid = 500m;

            // GetYuE, fixed mode: the rule for the member's type and the paid amount gives its send money.
            mem_given_rules rule = MemberProfileManager.Instance.getLxCzzsgzModel(member.v_hy_lx_no, paid);
            decimal gift = rule.f_send_money.Value;

            // ChongZhi (card status 2 only): balances, the record, the cloud sync, the stored money, the record and the operation.
            decimal deltaValue = paid + gift - member.f_current_qk_money.Value;
            member.f_sc_money = member.f_sc_money + (paid - member.f_current_qk_money.Value);
            member.f_zs_money = member.f_zs_money + gift;
            member.f_current_qk_money = 0;
            member.f_total_money = member.f_total_money + deltaValue;
            var record = new mem_recharge_record { v_hy_no = member.v_no, t_pay_time = DateTime.Now, f_benci_money = deltaValue, f_donate_money = gift, f_pay_money = paid,
                f_sc_total_money = member.f_sc_money, f_zs_total_money = member.f_zs_money, f_total_money = member.f_total_money, v_hy_lx_name = member.v_hy_lx_name,
                v_hy_lx_no = member.v_hy_lx_no, v_hy_name = member.v_name, v_card_no = member.v_card_no, i_operation_type = 9, i_pay_kind = 1, v_pay_kind_name = "现金",
                v_dd_no = NewNo("D"), i_delete = 0, i_revocation_type = 0 };
            Assert.True(MemberManager.IsUpdateMemberProfileMoney(member, record, null, null));
            Assert.True(MemberProfileManager.Instance.UpdateMemMoney(member));
            Assert.True(MemberProfileManager.Instance.hyCzjlAdd(record));
            using (var conn = new zenraren_vip_proEntitiesConn())
            {
                MemberManager.Instance.addMemberOperatorRecord(member, MemberProfileManager.MemberOperationType.MemberOperationTypePayment, conn, record.f_benci_money.Value, "充值", record.f_pay_money.Value, record.f_donate_money.Value, record.f_benci_money.Value, 0);
                conn.SaveChanges();
            }

            mem_data stored = MemberProfileManager.Instance.getZLModel(member.pk);
            Assert.Equal(500m, stored.f_sc_money);
            Assert.Equal(80m, stored.f_zs_money);
            Assert.Equal(580m, stored.f_total_money);
            mem_recharge_record saved = MemberProfileManager.Instance.getLastChongZhiModelForMember(member.v_no);
            Assert.Equal(80m, saved.f_donate_money);
            Assert.Equal(580m, saved.f_benci_money);
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                Assert.Equal(80m, db.mem_manage_operation.Single(o => o.v_hy_no == member.v_no && o.i_operation_type == (int)MemberProfileManager.MemberOperationType.MemberOperationTypePayment).f_cz_zc_money);
            }
        }

        [Fact]
        public void CardRegisteredWithAnOpeningAmountHoldsItWithOneRechargeRecord()
        {
            string no = NewNo("C");
            mem_data member = RegisterCard(no, NewNo("LX"));
            decimal opening = 300m;

            // DoSaveAddMember, after AddNewCard saved the card with zero balances: the opening amount
            // onto the card, the recharge record as a card issue, the stored money and the record.
            member.f_sc_money = member.f_sc_money + opening;
            member.f_zs_money = member.f_zs_money + 0m;
            member.f_total_money = member.f_total_money + opening;
            var record = new mem_recharge_record { v_hy_no = member.v_no, t_pay_time = DateTime.Now, f_benci_money = opening, f_donate_money = 0m, f_pay_money = opening,
                f_sc_total_money = member.f_sc_money, f_zs_total_money = member.f_zs_money, f_total_money = member.f_total_money, v_hy_lx_name = member.v_hy_lx_name,
                v_hy_lx_no = member.v_hy_lx_no, v_hy_name = member.v_name, v_card_no = member.v_card_no, i_pay_kind = 1, v_pay_kind_name = "现金", i_type = 0,
                i_operation_type = (int)MemberProfileManager.MemberOperationType.MemberOperationTypeSendCard, v_dd_no = NewNo("D"), i_revocation_type = 0 };
            Assert.True(MemberManager.IsUpdateMemberProfileMoney(member, record));
            Assert.True(MemberProfileManager.Instance.UpdateMemMoney(member));
            Assert.True(MemberProfileManager.Instance.hyCzjlAdd(record));

            Assert.Equal(opening, MemberProfileManager.Instance.getZLModel(member.pk).f_sc_money);
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                mem_recharge_record saved = db.mem_recharge_record.Single(r => r.v_hy_no == member.v_no);
                Assert.Equal(opening, saved.f_pay_money);
                Assert.Equal((int)MemberProfileManager.MemberOperationType.MemberOperationTypeSendCard, saved.i_operation_type);
            }
        }

        [Fact]
        public void ReversedBillsUsageLinesAreDeleted()
        {
            var header = new mem_recharge_time_record { i_type = 1, t_pay_time = DateTime.Now, v_hy_no = NewNo("T"), v_dd_no = NewNo("B") };
            Assert.True(MemberProfileManager.Instance.AddRechargeTimeRecord(header));
            Assert.True(MemberProfileManager.Instance.AddRechargeTimeDetail(new mem_recharge_time_detail_record { v_hy_no = header.v_hy_no, i_good_pk = 601, i_good_time = -1,
                i_correlate_pk = header.pk, t_create_time = DateTime.Now }));

            // ReCheckoutManager.updatePackageInfo: the bill's earlier usage lines are deleted first.
            Assert.True(MemberProfileManager.Instance.DeleteRechargeTimeDetail(MemberProfileManager.Instance.GetModelListRechargeTimeCorrelatePkDetail(header.pk)));
            Assert.Empty(MemberProfileManager.Instance.GetModelListRechargeTimeCorrelatePkDetail(header.pk));
        }

        [Fact]
        public void CheckoutTakesOneUseFromTheTimePackage()
        {
            string no = NewNo("T"), billNo = NewNo("B");
            mem_data member = AddMember(no, "LX01", 5);
            Assert.True(MemberProfileManager.Instance.AddItemsTimeData(new mem_items_time_data { v_hy_no = no, v_card_no = no, v_hy_name = member.v_name, i_good_pk = 601,
                v_good_no = "FW601", v_good_name = "足浴", i_type = 0, i_total_time = 5, f_price = 88m, i_delete = 0, t_create_time = DateTime.Now }));

            // orderBillsDeductionTimesForTran: the member's account for the checked service item
            // takes the item's quantity (-1 is one use), then header, detail and balances are saved.
            mem_items_time_data account = MemberProfileManager.Instance.GetMemModelListItemsTimeData(no).First(o => o.i_good_pk == 601 && o.v_hy_no == no && o.i_type == 0);
            int totalTimes = -1;
            account.i_total_time += totalTimes;
            var header = new mem_recharge_time_record { i_type = 1, t_pay_time = DateTime.Now, v_card_no = member.v_card_no, v_hy_lx_name = member.v_hy_lx_name,
                v_hy_lx_no = member.v_hy_lx_no, v_hy_name = member.v_name, v_hy_no = member.v_no, v_dd_no = billNo };
            var line = new mem_recharge_time_detail_record { v_good_no = account.v_good_no, i_good_pk = 601, i_good_time = totalTimes, t_create_time = DateTime.Now,
                v_card_no = member.v_card_no, v_good_name = "足浴", v_hy_no = member.v_no, v_mem_name = member.v_name, i_type = account.i_type, i_operation_type = 1,
                i_now_total_time = account.i_total_time };
            member.i_total_time += totalTimes;
            Assert.True(MemberManager.IsUpdateMemberProfileTime(member, header, new System.Collections.Generic.List<mem_recharge_time_detail_record> { line }, totalTimes, ""));
            var consumption = new mem_consumption { v_hy_no = member.v_no, v_hy_name = member.v_name, v_card_no = member.v_card_no, f_sc_money = 0, f_total_money = 0,
                f_xiaofei_money = 0, f_zs_money = 0, f_bc_qk_money = 0, t_create_time = DateTime.Now, i_consume_type = 1 };
            Assert.True(MemberProfileManager.Instance.hyXfAdd(consumption));
            Assert.True(MemberProfileManager.Instance.UpdateMemTimes(member));
            Assert.True(MemberProfileManager.Instance.AddRechargeTimeRecord(header));
            line.i_package_pk = consumption.pk;
            line.i_correlate_pk = header.pk;
            Assert.True(MemberProfileManager.Instance.AddRechargeTimeDetail(line));
            using (var trandb = new zenraren_vip_proEntitiesConn())
            {
                MemberManager.Instance.addMemberOperatorRecord(member, MemberProfileManager.MemberOperationType.MemberOperationTypeKCTime, trandb, 0, "商品：足浴*-1次；剩余次数：4次;", 0, 0, 0, totalTimes);
                trandb.SaveChanges();
            }
            Assert.True(MemberProfileManager.Instance.UpdateItemsTimeData(account));

            Assert.Equal(4, Assert.Single(MemberProfileManager.Instance.GetMemModelListItemsTimeData(no)).i_total_time);
            Assert.Equal(4, MemberProfileManager.Instance.getZLModel(member.pk).i_total_time);
            mem_recharge_time_record used = Assert.Single(MemberProfileManager.Instance.GetTimeRechargeModelListByDdno(billNo));
            mem_recharge_time_detail_record detail = Assert.Single(MemberProfileManager.Instance.GetModelListRechargeTimeCorrelatePkDetail(used.pk));
            Assert.Equal(-1, detail.i_good_time);
            Assert.Equal(4, detail.i_now_total_time);
            Assert.Equal(consumption.pk, detail.i_package_pk);
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                var operation = db.mem_manage_operation.Single(o => o.v_hy_no == no);
                Assert.Equal((int)MemberProfileManager.MemberOperationType.MemberOperationTypeKCTime, operation.i_operation_type);
                Assert.Equal(4m, operation.f_sy_time);
            }
        }
    }
}
