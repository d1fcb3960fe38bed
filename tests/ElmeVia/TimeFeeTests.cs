using System;
using ElmeVia.Models.Model.MethodParameterClass;
using ElmeVia.Modules.RoomManager;
using ElmeVia.Modules.RulesManager;
using ElmeVia.Modules.StaticVariables;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.VersionManager;
using Zenraren.Tests.Database;
using Xunit;

namespace Zenraren.Tests.ElmeVia
{
    /// <summary>
    /// Time billing of an attendant's stay (ladder version): UpdateRoomInfoOpenTimeWindow saves the
    /// changed start and calls PaymentRuleManager.LadderPlayerTimes, which prices every running
    /// attendant row with the rule's CalculateFee and writes the room and bill totals. Past the
    /// opening period CalculateFee converts an empty format (Convert.ToDecimal(string.Format("", ...)))
    /// and throws, so only the opening-period fee can be priced.
    /// </summary>
    public class TimeFeeTests : IDisposable
    {
        private readonly VersionManage _version;

        public TimeFeeTests()
        {
            TestDatabase.EnsureCreated();
            PublicVariables.CurrentUser = new base_user_account { pk = 1, v_no = "001", v_name = "收银员" };
            _version = PublicVariables.CurrentVersion;
            PublicVariables.CurrentVersion = new VersionManage { CurrentSoftVersion = SoftVersionType.LadderMallSoftware };
        }

        public void Dispose()
        {
            PublicVariables.CurrentVersion = _version;
        }

        /// <summary>An opened table with one attendant row on the rule, started the given minutes ago.</summary>
        private static bill_order_emp_time_rules OpenWithAttendant(base_time_rules rule, int minutes, out base_room_Info room)
        {
            TimeRulesManager.Instance.AddTimeRules(rule);
            string no = "L" + Guid.NewGuid().ToString("N").Substring(0, 6);
            Assert.True(RoomInfoManager.Instance.AddRoomInfo(new base_room_Info { v_no = no, v_name = "陪练" + no, i_status = 0, i_delete = 0, i_disable = 0, t_create_time = DateTime.Now }));
            room = RoomInfoManager.Instance.getCzzlLbModelByNo(no);
            TableInfoManager.StartOpenTable(new StartOpenTableClass { roomInfo = room, timeRulesModel = rule, strBillNo = "KT-" + no });
            room = RoomInfoManager.Instance.GetRoomInfoModel(room.pk);
            var attendant = new bill_order_emp_time_rules { v_dd_no = room.v_dd_no, i_jfgz_pk = rule.pk, v_jfgz_name = rule.v_name, i_room_pk = room.pk, i_emp_pk = 7,
                f_fwf_money = 5m, t_create_time = DateTime.Now, t_kaitai_time = DateTime.Now };
            Assert.True(BillOrderEmpTimeRuleManager.Instance.AddBillOrderEmpTimeRule(attendant));

            // UpdateRoomInfoOpenTimeWindow: the new start is saved, then the ladder times are priced.
            attendant.t_create_time = attendant.t_kaitai_time = DateTime.Now.AddMinutes(-minutes);
            Assert.True(BillOrderEmpTimeRuleManager.Instance.UpdateBillOrderEmpTimeRule(attendant));
            PaymentRuleManager.Instance.LadderPlayerTimes();
            return BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleModel(attendant.pk);
        }

        [Fact]
        public void StayWithinTheOpeningPeriodIsChargedTheOpeningFee()
        {
            var rule = new base_time_rules { v_name = "陪练计时", t_create_time = DateTime.Now, i_ktfz = 30, f_ktfz_money = 25m, i_bd_xs = 1, f_bd_xs_money = 60m };

            bill_order_emp_time_rules priced = OpenWithAttendant(rule, 10, out base_room_Info room);

            Assert.Equal(25m, priced.f_room_money);
            Assert.InRange(priced.i_jfsc.Value, 600, 610);
            Assert.Equal(30m, priced.f_checkout_money);
            base_room_Info after = RoomInfoManager.Instance.GetRoomInfoModel(room.pk);
            decimal total = 25m + 5m + room.f_fwf_money.Value + room.f_room_money.Value + room.f_sp_money.Value;
            Assert.Equal(total, after.f_dd_money);
            Assert.Equal(total, BillsManager.Instance.GetBillOrderDataModel(room.v_dd_no).f_money);
        }

        [Fact]
        public void ServiceFeeRowIsTheOneOfTheRulesTypes()
        {
            var rule = new base_time_rules { v_name = "分时段包时", t_create_time = DateTime.Now, i_jfgz_type = 3, i_fsdjf_type = 1, i_xs_fwf = 1 };
            TimeRulesManager.Instance.AddTimeRules(rule);
            Assert.True(TimeRulesManager.Instance.AddTimeRulesFee(new base_time_rules_fee { i_jfgz_pk = rule.pk, i_jfgz_type = 3, i_fsdjf_type = 0, i_fwf_start = 8, i_fwf_end = 12 }));
            Assert.True(TimeRulesManager.Instance.AddTimeRulesFee(new base_time_rules_fee { i_jfgz_pk = rule.pk, i_jfgz_type = 3, i_fsdjf_type = 1, i_fwf_start = 20, i_fwf_end = 26 }));

            base_time_rules_fee fee = TimeRulesManager.Instance.getFwfModel(rule.pk, 3, 1);

            Assert.Equal(20, fee.i_fwf_start);
            Assert.Equal(26, fee.i_fwf_end);
        }

        [Fact]
        public void MinimumFeeRaisesALowerOpeningFee()
        {
            var rule = new base_time_rules { v_name = "陪练保底", t_create_time = DateTime.Now, i_ktfz = 30, f_ktfz_money = 25m, i_bd_xs = 1, f_bd_xs_money = 60m,
                i_fyfd = 1, f_fyfd_money = 40m };

            bill_order_emp_time_rules priced = OpenWithAttendant(rule, 5, out _);

            Assert.Equal(40m, priced.f_room_money);
            Assert.Equal(45m, priced.f_checkout_money);
        }
    }
}
