using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObleTra.API.APPManager;
using ObleTra.API.BatchUploadManager;
using ObleTra.API.BossUploadManager;
using ObleTra.API.CheckoutManager;
using ObleTra.API.EmpInfoManager.APIEmpComMoney;
using ObleTra.API.MemberManager.MemberData;
using ObleTra.API.SystemManager;
using ObleTra.Common;
using ObleTra.EvsaNo;
using Zenraren.Tests.Database;
using Xunit;

namespace Zenraren.Tests.ObleTra
{
    /// <summary>
    /// The shop's uploads to the cloud web API, against the stand-in cloud of tests/services.sh
    /// (stubs/CloudApi on 127.0.0.1:18731), reached through the setting the program reads: the
    /// sys_basic_parameter row web.api.url.address of the PRO environment. The shop is registered
    /// (codes and token in web_fw) but not authorised (i_fw_status 0), so the upload thread never
    /// starts: the tests call what it calls for a queued record once that check has passed.
    /// </summary>
    public class CloudUploadTests
    {
        private const string Cloud = "127.0.0.1:18731";

        public CloudUploadTests()
        {
            TestDatabase.EnsureCreated();
            EnvironmentHelper.CurrentEnvironment = EnvironmentType.PRO;
            BaseWebManager.UpdateWebURLAddress("http://" + Cloud + "/");
            WebSystemManager.Instance.InitEnvirmentPlat();
            if (WebUploadRecordManager.Instance.GetWebFwModel() == null)
            {
                WebUploadRecordManager.Instance.AddWebFwModel(new web_fw { v_ccode = "C1001", v_scode = "0002", i_fw_status = 0, v_token = "T0", t_create_time = DateTime.Now });
            }
            new WebClient().DownloadString("http://" + Cloud + "/__stub/reset");
        }

        internal static JObject Received(string path)
        {
            JArray requests = JArray.Parse(new WebClient().DownloadString("http://" + Cloud + "/__stub/requests?path=" + Uri.EscapeDataString(path)));
            Assert.Single(requests);
            JObject body = JObject.Parse((string)requests[0]["body"]);
            // The body carries the signature the program's own signing gives for the rest of it.
            Dictionary<string, object> unsigned = JsonConvert.DeserializeObject<Dictionary<string, object>>(body.ToString());
            unsigned.Remove("v_signature");
            Assert.Equal(HttpRequestManager.getSign(unsigned), (string)body["v_signature"]);
            return body;
        }

        [Fact]
        public void CheckedOutBillIsUploadedWithItsNumbers()
        {
            const string billNo = "D202612130077";
            Assert.True(BillsManager.Instance.AddBillOrderData(new bill_order_data
            {
                v_no = billNo, i_status = 2, i_people = 2, i_recheckout = 0, i_jfsc = 60, i_ztjfsc = 0, i_room_pk = 0,
                f_items_money = 300m, f_room_money = 88m, f_fwf_money = 0m, f_kt_room_money = 0m, f_jm_kt_room_money = 0m,
                t_start_time = DateTime.Now, t_open_room_time = DateTime.Now, t_pay_time = DateTime.Now
            }));
            Assert.True(BillsManager.Instance.AddBillCheckoutInfo(new bill_checkout_info
            {
                v_bills_no = billNo, t_create_time = DateTime.Now, i_discount = 100, v_operator_name = "收银员",
                f_receivable_money = 388m, f_actual_income_money = 380m, f_concessions_money = 8m, f_fixed_discount = 0m,
                f_service_money = 0m, f_change_money = 0m, f_discount_money = 0m, f_free_bill_money = 0m, f_give_money = 0m,
                f_moling_money = 0m, f_dxc_money = 0m, f_yhq_discount_money = 0m, f_room_yh_money = 0m,
                f_checkout_room_money = 88m, f_checkout_fwf_money = 0m
            }));
            // 007's WebServiceManager queues a checked-out bill this way.
            web_sjscjl record = WebSystemManager.Instance.GetWebSjscj((int)RCSynEnum.RCSynUploadEnum.RCSynUploadEnum_BossCheckOutBill, "{\"billNo\":\"" + billNo + "\"}");

            bool emptyAnswer;
            APICheckoutBills.CheckoutBills(record, out emptyAnswer);

            JObject bill = (JObject)Received("/api/checkoutBills")["data"]["billinfo"];
            Assert.Equal(billNo, (string)bill["billNo"]);
            Assert.Equal("0077", (string)bill["shortBillNo"]);
            Assert.Equal("388.00", (string)bill["receivableMoney"]);
            Assert.Equal("380.00", (string)bill["actualMoney"]);
            Assert.Equal("300.00", (string)bill["itemsMoney"]);
            Assert.False(emptyAnswer);
            Assert.Equal(1, WebUploadRecordManager.Instance.GetWebSjscjlModel(record.pk).i_status);
        }

        private static mem_data NewMember(string no, string card)
        {
            return new mem_data
            {
                v_no = no, v_card_no = card, v_name = "李四", v_mobile = "13900000000", v_hy_lx_no = "L01", v_hy_lx_name = "金卡",
                i_status = 0, i_sex = 1, i_card_type = 1, i_card_status = 0, f_total_money = 1000m, f_sc_money = 800m, f_zs_money = 200m,
                f_total_jifen = 0m, f_max_qk_money = 0m, f_current_qk_money = 0m, i_pwd_type = 0, i_total_time = 0,
                t_create_time = DateTime.Now, t_faka_time = DateTime.Now, t_youxiao_time = DateTime.Now.AddYears(1)
            };
        }

        [Fact]
        public void MemberAddedIsUploadedAndStoredWithTheCloudVersion()
        {
            mem_data member = NewMember("M7001", "K7001");
            string message = "";

            Assert.True(APIAddMemberProfile.AddUpdateMemProfileData(member, ref message, null, null, null), message);

            JObject sent = Received("/addzl.do");
            Assert.Contains("K7001", sent.ToString());
            mem_data stored = MemberProfileManager.Instance.getZLModelByNo("M7001");
            Assert.NotNull(stored);
            Assert.Equal(1, stored.i_version);
        }

        [Fact]
        public void MemberAlreadyStoredIsUploadedAndKeepsTheCloudVersion()
        {
            Assert.True(MemberProfileManager.Instance.zlAdd(NewMember("M7003", "K7003")));
            mem_data member = MemberProfileManager.Instance.getZLModelByNo("M7003");
            string message = "";

            Assert.True(APIAddMemberProfile.AddUpdateMemProfileData(member, ref message, null, null, null), message);

            Assert.Equal(1, MemberProfileManager.Instance.getZLModelByNo("M7003").i_version);
        }

        [Fact]
        public void MemberTheCloudRefusesIsNotStoredAndItsRecordKeepsTheReason()
        {
            new WebClient().DownloadString("http://" + Cloud + "/__stub/fail?path=addzl.do&code=9");
            mem_data member = NewMember("M7002", "K7002");
            string message = "";

            Assert.False(APIAddMemberProfile.AddUpdateMemProfileData(member, ref message, null, null, null));

            Assert.Equal("refused by the stand-in cloud", message);
            Assert.Null(MemberProfileManager.Instance.getZLModelByNo("M7002"));
            web_sjscjl record = WebUploadRecordManager.Instance.GetWebSjscjlList(2).Single(r => r.v_info == "K7002");
            Assert.Equal("refused by the stand-in cloud", record.v_return);
        }

        [Fact]
        public void OtherSalaryIsPackagedWithItsAmount()
        {
            web_sjscjl record = new web_sjscjl { i_operator_pk = 1, v_operator_name = "收银员" };
            emp_salary_money salary = new emp_salary_money { pk = 1, i_staff_pk = 1, f_else_money = 120.5m, t_create_time = new DateTime(2026, 12, 1) };

            Dictionary<string, object> packaged = APIBatchUploadData.getDictionaryEmpOtherSalaryModel(record, new emp_staff_info { v_no = "E7001" }, salary);

            Assert.Equal("120.50", packaged["money_else"]);
        }

        [Fact]
        public void BillWithoutShiftIsStillSentToHeadOffice()
        {
            string billNo = TestDatabase.NewNo("D");
            Assert.True(BillsManager.Instance.AddBillOrderData(new bill_order_data
            {
                v_no = billNo, i_status = 2, i_people = 1, i_shift_pk = null, f_items_money = 100m,
                t_start_time = DateTime.Now, t_open_room_time = DateTime.Now, t_pay_time = DateTime.Now
            }));
            // 007's WebServiceManager queues a bill for head office this way.
            web_sjscjl record = WebSystemManager.Instance.GetWebSjscj((int)RCSynEnum.RCSynUploadEnum.RCSynUploadEnum_UpdateWebOrderInfo, billNo);

            APIUpdateWebOrderInfo.UpdateWebOrderInfo(record);

            JObject sent = Received("Supplier/UpdateSupplierInfo");
            Assert.Equal(billNo, (string)sent["DBLSH"]);
            Assert.Equal("SHIFT_UNKONWN", (string)sent["ACCOUNT"]);
        }

        [Fact]
        public void CommissionRecordDeleteNamesTheRecord()
        {
            // 007's WebServiceManager queues the delete with the record's pk as v_info.
            web_sjscjl record = WebSystemManager.Instance.GetWebSjscj((int)RCSynEnum.RCSynUploadEnum.RCSynUploadEnum_DeleteEmpCommissionRecord, "7001");

            APIDeleteEmpCommissionRecord.UploadDataInfoWeb(record);

            Received("/" + WebSystemManager.Instance.getScode() + "/7001");
        }

        [Fact]
        public void QueueCancelIsSentUnderTheSiteCode()
        {
            // 007's WebManagerAPP queues a cancelled queue number with the room's fields as v_info.
            APIAppCancelTable.AppCancelTable(new web_sjscjl { v_info = "{\"roomNo\":\"R01\",\"roomName\":\"A1\",\"bizNo\":\"B1\"}" });

            Received("/" + WebSystemManager.Instance.getScode() + "/api/updateInfter");
        }

        [Fact]
        public void DatabaseClearIsSentToItsPath()
        {
            // The upload task hands the clear over with the members' serial numbers as v_info.
            APIDataBaseClearManager.DataBaseClearManager(new web_sjscjl { v_info = "{\"memSerialNoCollection\":[\"M7101\"]}" });

            JObject sent = Received("/api/databaseclear");
            Assert.Equal("M7101", (string)sent["memberInfos"][0]);
        }
    }
}
