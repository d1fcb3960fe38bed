using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.MemberManager;
using Zenraren.Tests.Database;
using Xunit;

namespace Zenraren.Tests.VeltaVia
{
    public class MemberManagerTests
    {
        public MemberManagerTests()
        {
            TestDatabase.EnsureCreated();
        }

        private static mem_data AddMember(string no)
        {
            var member = new mem_data { v_no = no, v_card_no = no, v_name = "李四", i_status = 0, i_card_type = 0, i_card_status = 1,
                f_total_money = 0, f_current_qk_money = 0, f_total_jifen = 0, f_zs_money = 0, f_sc_money = 0, i_total_time = 0 };
            Assert.True(MemberProfileManager.Instance.zlAdd(member));
            return MemberProfileManager.Instance.getZLModelByCardNoModel(no);
        }

        private static void SaveTimeRecharge(mem_data member, int goodPk, int times, decimal price)
        {
            var detail = new mem_recharge_time_detail_record { v_hy_no = member.v_no, v_card_no = member.v_card_no, i_good_pk = goodPk,
                v_good_no = "FW" + goodPk, v_good_name = "足浴", i_good_time = times, i_type = 0, t_create_time = DateTime.Now };
            bool isExist = false;
            mem_items_time_data account = MemberManager.Instance.GetItemsTimeData(detail, member, price, ref isExist);
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // The recharge windows add a new account and attach an existing one as modified.
                if (isExist)
                {
                    db.mem_items_time_data.Attach(account);
                    db.Entry(account).State = System.Data.Entity.EntityState.Modified;
                }
                else
                {
                    db.mem_items_time_data.Add(account);
                }
                member.i_total_time = (member.i_total_time ?? 0) + times;
                MemberManager.Instance.addMemberOperatorRecord(member, MemberProfileManager.MemberOperationType.MemberOperationTypeCCTime, db, 0, "充次", 0, 0, 0, times);
                db.SaveChanges();
            }
        }

        [Fact]
        public void TimePackageBoughtTwiceAddsToTheSameAccount()
        {
            mem_data member = AddMember("T2001");

            SaveTimeRecharge(member, 501, 5, 88m);
            SaveTimeRecharge(member, 501, 3, 80m);

            mem_items_time_data account = Assert.Single(MemberProfileManager.Instance.GetMemModelListItemsTimeData("T2001"));
            Assert.Equal(8, account.i_total_time);
            Assert.Equal(80m, account.f_price);
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                var operations = db.mem_manage_operation.Where(o => o.v_hy_no == "T2001").OrderBy(o => o.pk).ToList();
                Assert.Equal(2, operations.Count);
                Assert.Equal(3m, operations[1].f_cz_time);
                Assert.Equal(8m, operations[1].f_sy_time);
            }
        }

        [Fact]
        public void SwipeTimeSlotsDecideTheLimit()
        {
            DateTime now = DateTime.Now;
            var noLimit = new mem_type { i_xzfs = 0, i_xzlx = 1 };
            var allDay = new mem_type { i_xzfs = 1, i_xzlx = 1, i_time2 = 1, t_time2_start = now.Date, t_time2_end = now.Date.AddSeconds(86399) };
            var elsewhere = new mem_type { i_xzfs = 1, i_xzlx = 1, i_time1 = 1, t_time1_start = now.AddHours(-2), t_time1_end = now.AddHours(-2) };

            Assert.Equal(0, MemberManager.Instance.swipingCardLimitType(noLimit));
            Assert.Equal(2, MemberManager.Instance.swipingCardLimitType(allDay));
            Assert.Equal(4, MemberManager.Instance.swipingCardLimitType(elsewhere));
        }

        [Fact]
        public void DailySwipeCountRefusesTheSwipeOverTheLimit()
        {
            mem_data member = AddMember("T2002");
            var type = new mem_type { i_day_counts = 1, i_time_counts = 0 };

            Assert.True(MemberManager.Instance.detectMemberSlotCardPayment(member, type));
            Assert.True(MemberProfileManager.Instance.hyXfAdd(new mem_consumption { v_hy_no = member.v_no, v_card_no = member.v_card_no,
                t_create_time = DateTime.Now, f_total_money = 10, f_xiaofei_money = 10, i_consume_type = 0, i_delete = 0 }));
            Assert.False(MemberManager.Instance.detectMemberSlotCardPayment(member, type));
        }

        [Fact]
        public void MemberTypeIsNotLeftBehindWhenALaterRuleFailsToSave()
        {
            string no = TestDatabase.NewNo("LX");
            var type = new mem_type { v_no = no, v_name = "金卡" };
            var pointRule = new mem_integration_rule { v_hy_lx_no = no };

            Assert.False(MemberProfileManager.Instance.AddMemberTran(type, pointRule, new List<mem_goodtype_integration_rule>(), null, null));

            using (var db = new zenraren_vip_proEntitiesConn())
            {
                Assert.False(db.mem_type.Any(t => t.v_no == no));
                Assert.False(db.mem_integration_rule.Any(r => r.v_hy_lx_no == no));
            }
        }

        [Fact]
        public void MemberListFillsAMissingMemberNumberAndKeepsTheBalance()
        {
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                db.mem_data.Add(new mem_data { v_card_no = "T2003", v_name = "王五", i_status = 0, i_card_type = 2, n_blance = 50m, n_jifen = 7m, v_search_code = "ww" });
                db.SaveChanges();
            }

            MemberProfileManager.Instance.getAllZLZhiWenList();

            using (var db = new zenraren_vip_proEntitiesConn())
            {
                mem_data stored = db.mem_data.Single(m => m.v_card_no == "T2003");
                Assert.Equal("T2003", stored.v_no);
                Assert.Equal(50m, stored.n_blance);
                Assert.Equal(7m, stored.n_jifen);
                Assert.Equal("ww", stored.v_search_code);
            }
        }
    }
}
