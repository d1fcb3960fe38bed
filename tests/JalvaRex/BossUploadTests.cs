using System;
using System.Linq;
using System.Net;
using System.Reflection;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.MemberManagement;
using JalvaRex;
using JalvaRex.API.Checkout;
using JalvaRex.API.Common;
using JalvaRex.API.UploadMember;
using JalvaRex.API.UploadTable;
using Newtonsoft.Json.Linq;
using Zenraren.Tests.Database;
using Xunit;
using EntityBossManager = GarviTro.BLL.BossManagerment.BossManager;

namespace Zenraren.Tests.JalvaRex
{
    /// <summary>
    /// The owner-app upload of a member, against the stand-in cloud of tests/services.sh
    /// (stubs/CloudApi on 127.0.0.1:18731). The upload thread first checks isAllowUpload (a
    /// registered shop with a session): the tests begin behind that check, where addMemberData
    /// builds the message and hands it to uploadAllMemberDataThreadMethod.
    /// </summary>
    public class BossUploadTests
    {
        private const string Cloud = "127.0.0.1:18731";

        public BossUploadTests()
        {
            TestDatabase.EnsureCreated();
            BossManager.ZENRAREN_HTTP_API_ADDRESS = Cloud;
            new WebClient().DownloadString("http://" + Cloud + "/__stub/reset");
        }

        private static HttpRequestParam QueueMember(string no, string card)
        {
            Assert.True(MemberProfileManager.Instance.zlAdd(new mem_data { v_no = no, v_card_no = card, v_name = "张三", v_mobile = "13800000000", i_status = 0, f_total_money = 500, t_create_time = DateTime.Now }));
            var record = new boss_data_update_records { i_type = (int)BossEnum.UploadDataTypeEnum.UploadDataTypeEnum_AddMember, i_op_type = 1, i_status = 0, v_hy_no = no, f_total_money = 500, f_sc_money = 400, f_zs_money = 100, t_create_time = DateTime.Now };
            Assert.True(EntityBossManager.Instance.AddBossRecord(record));

            var param = new HttpRequestParam { jlModel = record, uploadDataType = record.i_type.Value, msgId = BossManager.Instance.getMsgId(record.v_msg_id) };
            MethodInfo build = typeof(AddMember).GetMethod("getAddMemberJson", BindingFlags.NonPublic | BindingFlags.Static);
            param.jsonParam = (string)build.Invoke(null, new object[] { record, param.msgId });
            return param;
        }

        private static JArray Received(string path)
        {
            return JArray.Parse(new WebClient().DownloadString("http://" + Cloud + "/__stub/requests?path=" + Uri.EscapeDataString(path)));
        }

        [Fact]
        public void MemberAddedIsUploadedAndItsRecordDropped()
        {
            var param = QueueMember("M9001", "K9001");

            AddMember.uploadAllMemberDataThreadMethod(param);

            var sent = Received("Upload.action").Single();
            Assert.Equal("/api/manager/clientdo.ashxUpload.action", (string)sent["path"]);
            var member = JObject.Parse((string)sent["body"])["memberInfo"]["data"][0];
            Assert.Equal("K9001", (string)member["cardNo"]);
            Assert.Equal("400", (string)member["scMoney"]);
            Assert.Null(EntityBossManager.Instance.GetBossRecordModel(param.jlModel.pk));
        }

        [Fact]
        public void MemberUploadTheCloudRefusesStaysQueued()
        {
            new WebClient().DownloadString("http://" + Cloud + "/__stub/fail?path=Upload.action&code=0");
            var param = QueueMember("M9002", "K9002");

            AddMember.uploadAllMemberDataThreadMethod(param);

            Assert.Single(Received("Upload.action"));
            Assert.NotNull(EntityBossManager.Instance.GetBossRecordModel(param.jlModel.pk));
        }

        [Fact]
        public void CheckedOutBillIsUploadedWithItsNumbers()
        {
            const string billNo = "D202612130042";
            Assert.True(BillsManager.Instance.AddBillOrderData(new bill_order_data { v_no = billNo, v_room_name = "A08", i_people = 3, i_recheckout = 0 }));
            Assert.True(BillsManager.Instance.AddBillCheckoutInfo(new bill_checkout_info { v_bills_no = billNo, t_create_time = DateTime.Now, f_receivable_money = 388m, f_actual_income_money = 380m }));
            Assert.True(BillsManager.Instance.AddBillPayment(new bill_payment { v_bill_no = billNo, v_cashierway_name = "现金", t_time = DateTime.Now, f_should_income_money = 388m, f_realized_income_money = 380m }));
            var record = new boss_data_update_records { i_type = (int)BossEnum.UploadDataTypeEnum.UploadDataTypeEnum_Checkout, i_status = 0, v_dd_no = billNo, i_jb_pk = 0, t_create_time = DateTime.Now };
            Assert.True(EntityBossManager.Instance.AddBossRecord(record));

            // checkoutBills builds the message this way once isAllowUpload has passed.
            var param = new HttpRequestParam { jlModel = record, uploadDataType = 1, msgId = BossManager.Instance.getMsgId(record.v_msg_id) };
            MethodInfo build = typeof(APICheckoutBills).GetMethod("jsonParamCheckBill", BindingFlags.NonPublic | BindingFlags.Static);
            param.jsonParam = (string)build.Invoke(null, new object[] { billNo, param });
            APICheckoutBills.uploadBillsDataThreadMethod(param);

            var bills = JObject.Parse((string)Received("/cashCollection").Single()["body"])["billsInfo"];
            Assert.Equal(billNo, (string)bills["bills"]["ddNo"]);
            Assert.Equal("0042", (string)bills["bills"]["lsh"]);
            Assert.Equal("388.00", (string)bills["bills"]["ysMoney"]);
            Assert.Equal("380.00", (string)bills["pays"][0]["ssMoney"]);
            Assert.Null(EntityBossManager.Instance.GetBossRecordModel(record.pk));
        }

        [Fact]
        public void UpdatedTableIsUploadedWithItsAreaAndTypeNames()
        {
            var area = new base_room_area { v_no = "QY" + DateTime.Now.Ticks, v_name = "二楼", t_create_time = DateTime.Now };
            Assert.True(RoomInfoManager.Instance.AddRoomArea(area));
            var type = new base_room_type { v_no = "LX" + DateTime.Now.Ticks, v_name = "豪华包间", i_food_prices = 1, t_create_time = DateTime.Now };
            Assert.True(RoomInfoManager.Instance.AddRoomType(type));
            // An update-table record names the area in v_card_no and the type in v_hy_lx_no.
            var record = new boss_data_update_records { i_type = (int)BossEnum.UploadDataTypeEnum.UploadDataTypeEnum_UpdateTable, i_status = 0, v_dd_no = "A08", v_hy_name = "A08", v_card_no = area.pk.ToString(), v_hy_lx_no = type.pk.ToString(), t_create_time = DateTime.Now };
            Assert.True(EntityBossManager.Instance.AddBossRecord(record));

            // uploadAllUpdateTableData builds and sends the message this way once isAllowUpload has passed.
            var param = new HttpRequestParam { jlModel = record, uploadDataType = 10, msgId = BossManager.Instance.getMsgId(record.v_msg_id) };
            param.jsonParam = (string)typeof(APIUploadUpdateTable).GetMethod("updateTableInfo", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { record, param.msgId });
            typeof(APIUploadUpdateTable).GetMethod("sendUploadTableDataByThread", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { param });

            var table = JObject.Parse((string)Received("updateTable").Single()["body"])["tableInfo"];
            Assert.Equal("二楼", (string)table["czqyName"]);
            Assert.Equal("豪华包间", (string)table["czlxName"]);
        }
    }
}
