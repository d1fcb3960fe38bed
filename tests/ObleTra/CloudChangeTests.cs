using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.Common;
using JalneLio;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObleTra.API;
using ObleTra.Modules;
using ObleTra.ParamManager.MQParam;
using Zenraren.Tests.Database;
using Xunit;
using CloudMQ = ObleTra.ZenrarenMQManager.ZenrarenMQManager;

namespace Zenraren.Tests.ObleTra
{
    /// <summary>
    /// A change made on the cloud side reaches the shop on its BASE queue of the RabbitMQ broker of
    /// tests/services.sh and is applied to the local database. ZenrarenMQManager.MQCreateQueueBASE
    /// first checks the shop's authorisation (i_fw_status 1), which the test shop does not have:
    /// the test does what it does once that check has passed, creates the queue and hands the
    /// queue's messages to the manager, then applies the oldest as the manager's worker thread
    /// (which runs for the life of the program) does.
    /// </summary>
    public class CloudChangeTests
    {
        [Fact]
        public void DutyChangedInTheCloudIsAppliedLocally()
        {
            TestDatabase.EnsureCreated();
            EnvironmentHelper.CurrentEnvironment = EnvironmentType.PRO;
            BaseWebManager.UpdateMQURLAddress("127.0.0.1");
            Assert.True(DutyManager.Instance.AddDutyInfo(new base_duty_info { v_no = "D91", v_name = "技师", i_sort_num = 1, i_version = 1, t_create_time = DateTime.Now }));

            var mq = (FWMQMsgManager)MQParamManager.getFmqManager();
            Assert.True(MQParamManager.MQCreateQueue("C1001", "0002", TZXMQEnum.TZXMQ_BASE));
            mq.delegateMQMsgBASE = CloudMQ.delegateMQMsgBASE;
            try
            {
                // The cloud renames duty D91 and adds D92; the broker side routes by MQMsgType.
                JObject message = JObject.FromObject(new DelegateMQMsg
                {
                    msgId = Guid.NewGuid().ToString("N"),
                    msgType = "ParseDuty",
                    msgTime = 1,
                    msgContent = JsonConvert.SerializeObject(new[]
                    {
                        new { no = "D91", name = "高级技师", sortNum = "1", version = "2" },
                        new { no = "D92", name = "前台", sortNum = "2", version = "1" },
                    })
                });
                message["MQMsgType"] = "BASE";
                Assert.True(mq.SendMessage(string.Format(Config.EXCHANGENAME_, "C1001", "0002"), "BASE", 2, Encoding.UTF8.GetBytes(message.ToString())));
                for (int i = 0; i < 50 && CloudMQ.DelegateMQMsgBASEList.Count == 0; i++)
                    Thread.Sleep(100);
                Assert.Single(CloudMQ.DelegateMQMsgBASEList);

                // What the BASE worker thread does with the oldest queued message.
                CloudMQ.delegateMQMsgDispose(CloudMQ.DelegateMQMsgBASEList[0]);

                var duties = DutyManager.Instance.GetDutyInfoModelList();
                base_duty_info renamed = duties.Single(d => d.v_no == "D91");
                Assert.Equal("高级技师", renamed.v_name);
                Assert.Equal(2, renamed.i_version);
                Assert.Equal("前台", duties.Single(d => d.v_no == "D92").v_name);
            }
            finally
            {
                mq.CloseMQDeleteQueue("C1001", "0002", TZXMQEnum.TZXMQ_BASE);
                // Channels left open block the finalizer at exit, so the manager's own teardown runs.
                mq.delegateMQMsgBASE = null;
                typeof(FWMQMsgManager).GetMethod("DestroyMQiModel", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mq, null);
            }
        }

        [Fact]
        public void DoorSyncKeepsTheGateChargeSettingSetHere()
        {
            TestDatabase.EnsureCreated();
            // A gate with door 3, as the cloud's update reply lists it; the reply has no hours field.
            string reply = "[{webId:'9101',deviceId:'G1',version:'1',doorList:[{id:'9102',doorNo:'3',doorFlag:'1',version:'1'}]}]";
            APIGetUpdateData.parseUpdateDataResultMdzParam(reply);
            base_mdz_device_info door = AccessGateManager.Instance.GetMdzInfoDeviceSetToInfoModelList().Single(d => d.i_web_id == 9102);
            Assert.Equal(0, door.i_binding_hours);

            door.i_binding_hours = 1;
            AccessGateManager.Instance.UpdateMdzInfoDeviceSet(door);
            APIGetUpdateData.parseUpdateDataResultMdzParam(reply);
            Assert.Equal(1, AccessGateManager.Instance.GetMdzInfoDeviceSetModel(door.pk).i_binding_hours);
        }

        [Fact]
        public void ProviderRowTheCloudNoLongerListsIsRemoved()
        {
            TestDatabase.EnsureCreated();
            // The provider rows compared are those of the type the shop's merchant key setting names.
            SystemParameterSettingManager.Instance.jccsAdd(new sys_basic_parameter { v_key = SystemParameterSettingModel.payMerchantKey, v_mac = ZenrarenClientKeyMark.NodeKey, v_value = "13", t_create_time = DateTime.Now });
            ZenrarenPayOtherDataManager.parseUpdateDataResultPayOther("[{id:'9301',ptType:'13',merchantNo:'P9301',terminalId:'T9301',privateKey:'K',version:'1',site:'M9301'}]");
            var stale = ZENRARENPaymentManager.Instance.getOtherModel(13, "M9301");

            ZenrarenPayOtherDataManager.parseUpdateDataVersionPayOtherResult("[{webId:'9302',version:'1'}]");

            Assert.Null(ZENRARENPaymentManager.Instance.GetPayOtherModel(stale.pk));
        }

        [Fact]
        public void SmsSettingAtTheCloudVersionIsNotReportedAsChanged()
        {
            TestDatabase.EnsureCreated();
            MemberDataManager.parseUpdateDataResultSmsReminderParam("{smsAccount:'A9401',smsPassword:'P9401',smsSign:'S9401',version:'4'}");

            Assert.Equal("", MemberDataManager.parseUpdateDataVersionSmsSettingResult("{" + GlobalParam.DB_SAAS_MEMBERCORE_W_VERSION_COLUMN_NAME + ":'4'}"));
            Assert.NotEqual("", MemberDataManager.parseUpdateDataVersionSmsSettingResult("{" + GlobalParam.DB_SAAS_MEMBERCORE_W_VERSION_COLUMN_NAME + ":'5'}"));
        }

        [Fact]
        public void TimePackageSyncKeepsItsGoodsItems()
        {
            TestDatabase.EnsureCreated();
            var type = new base_goods_type { v_no = TestDatabase.NewNo("T"), v_name = "酒水", i_type = 1, t_create_time = DateTime.Now };
            Assert.True(GoodsManagement.Instance.AddGoodsType(type));
            string goodsNo = TestDatabase.NewNo("G");
            Assert.True(GoodsManagement.Instance.AddGoods(new base_goods_info { v_no = goodsNo, v_name = "啤酒", i_type_pk = type.pk, v_type_name = "酒水", f_retail_price = 8m, t_createtime = DateTime.Now }));

            string packageNo = TestDatabase.NewNo("P");
            BaseDataManager.parseUpdateDataResultPackageTime(JsonConvert.SerializeObject(new[]
            {
                new { no = packageNo, name = "欢唱套餐", price = "100", version = "1", timeList = new[] { new { goodNo = goodsNo, type = "1", count = "2", price = "8", required = "1" } } }
            }));

            sale_package_detail detail = MarketingProgramManager.Instance.GetPackageDetailModelListByPackageNo(packageNo).Single();
            Assert.Equal(goodsNo, detail.v_good_no);
            Assert.Equal(type.pk, detail.i_good_type_pk);
        }

        [Fact]
        public void CardRechargeTierSyncLeavesAnotherStaffMembersTiers()
        {
            TestDatabase.EnsureCreated();
            foreach (string no in new[] { "95401", "95402" })
            {
                var staff = new emp_staff_info { v_no = no, v_name = "技师", i_status = 1 };
                Assert.True(EmployeeManager.Instance.AddEmployeeInfo(staff));
                Assert.True(EmployeeManager.Instance.AddEmpMember(new emp_member_commission { i_staff_pk = staff.pk, v_staff_no = no, i_type = 0, i_web_id = int.Parse(no), f_start_money = 0m, f_end_money = 1000m, f_bktc_money = 5m, f_bktc_rate = 0m, f_cztc_money = 5m, f_cztc_rate = 0m, i_version = 1, t_create_time = DateTime.Now }));
            }

            // The second staff member's tier is changed in the cloud; the first one's has the same range.
            EmpDataManager.parseUpdateDataResultCardRechargeCommission(JsonConvert.SerializeObject(new[]
            {
                new { id = "95402", type = "0", startMoney = "0", endMoney = "1000", bktcMoney = "8", bktcRate = "0", cztcMoney = "8", cztcRate = "0", version = "2" }
            }));

            var tiers = EmployeeManager.Instance.GetEmpMemberModelList();
            Assert.Equal(5m, tiers.Single(t => t.v_staff_no == "95401").f_bktc_money);
            Assert.Equal(8m, tiers.Single(t => t.v_staff_no == "95402").f_bktc_money);
        }

        [Fact]
        public void PerformanceTierEndingWhereTheNextStartsKeepsTheNextTier()
        {
            TestDatabase.EnsureCreated();
            string no = TestDatabase.NewNo("E");
            var staff = new emp_staff_info { v_no = no, v_name = "技师", i_status = 1 };
            Assert.True(EmployeeManager.Instance.AddEmployeeInfo(staff));
            Assert.True(EmployeeManager.Instance.AddPerformanceCommission(new emp_performance_commission { i_staff_pk = staff.pk, v_staff_name = "技师", i_type = 1, i_web_id = 96402, i_tc_type = 0, f_tc_money = 20m, f_tc_rate = 0m, f_start_money = 100m, f_end_money = 200m, i_version = 1, t_create_time = DateTime.Now }));

            // The tier below it, 50 to 100, arrives from the cloud.
            EmpDataManager.parseUpdateDataResultAchievementCommission(JsonConvert.SerializeObject(new[]
            {
                new { id = "96401", modelNo = no, type = "1", tcType = "0", tcMoney = "10", tcRate = "0", startMoney = "50", endMoney = "100", version = "1" }
            }));

            var tiers = EmployeeManager.Instance.GetPerformanceCommissionModelList().Where(t => t.i_staff_pk == staff.pk).ToList();
            Assert.Equal(new int?[] { 96401, 96402 }, tiers.Select(t => t.i_web_id).OrderBy(i => i).ToArray());
        }

        [Fact]
        public void TimeRuleSyncedWithoutItsFeeSectionDropsTheStoredFee()
        {
            TestDatabase.EnsureCreated();
            string name = TestDatabase.NewNo("R");
            var fee = new { jfgzType = "1", fwfStart = "0", fwfEnd = "0", fwfLx = "0", fwfMmfz = "60", fwfMmfzMoney = "10", fwfMxsMoney = "10", fwfFzStart = "0", fwfFzEnd = "0", fsdjfType = "0", fzjf = "0" };
            RoomDataManager.parseUpdateDataResultTimeRule(JsonConvert.SerializeObject(new[] { new { name, jfgzType = "1", version = "1", timeRulesFee = fee } }));
            int rulePk = TimeRulesManager.Instance.GetTimeRulesModelList().Single(r => r.v_name == name).pk;
            Assert.Single(TimeRulesManager.Instance.getFwfModelList(rulePk));

            // The rule is saved in the cloud with its service fee taken off.
            RoomDataManager.parseUpdateDataResultTimeRule(JsonConvert.SerializeObject(new[] { new { name, jfgzType = "1", version = "2", timeRulesFee = (object)null } }));
            Assert.Empty(TimeRulesManager.Instance.getFwfModelList(rulePk));
        }

        [Fact]
        public void StaffSyncStoresTheDepartmentAndDutyNames()
        {
            TestDatabase.EnsureCreated();
            string deptNo = TestDatabase.NewNo("B"), dutyNo = TestDatabase.NewNo("D"), staffNo = TestDatabase.NewNo("E");
            Assert.True(DepartmentManager.Instance.AddDepartment(new base_department_info { v_no = deptNo, v_name = "前厅部", i_sort_num = 1, t_create_time = DateTime.Now }));
            Assert.True(DutyManager.Instance.AddDutyInfo(new base_duty_info { v_no = dutyNo, v_name = "服务员", i_sort_num = 1, i_version = 1, t_create_time = DateTime.Now }));

            EmpDataManager.parseUpdateDataResultEmpInfo(JsonConvert.SerializeObject(new[]
            {
                new { no = staffNo, name = "小李", sex = "1", departmentNo = deptNo, dutyNo, basePay = "3000", version = "1" }
            }));

            emp_staff_info staff = EmployeeManager.Instance.GetAllEmployeeInfoModelLists(0).Single(s => s.v_no == staffNo);
            Assert.Equal("前厅部", staff.v_department_name);
            Assert.Equal("服务员", staff.v_duty_name);
        }
    }
}
