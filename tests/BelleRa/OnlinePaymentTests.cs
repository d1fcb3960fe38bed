using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using BelleRa;
using BelleRa.DelegateModel;
using ElmeVia.Modules.ParameterSetting;
using GarviTro;
using Newtonsoft.Json.Linq;
using VeltaVia.Modules.TzxPayManager;
using Xunit;
using Zenraren.Tests.Database;

namespace Zenraren.Tests.BelleRa
{
    /// <summary>
    /// Online payment through OnlinePaymentManager as the pay windows of 012 call it, with the
    /// QianFang provider pointed at the stand-in gateway (stubs/PayGateway, started by
    /// tests/services.sh on 127.0.0.1:18716).
    /// </summary>
    public class OnlinePaymentTests
    {
        private const string Gateway = "127.0.0.1:18716";
        private const string Code = "OP-CODE-1";
        private const string Key = "qf-secret-key";
        private const string MerchantNo = "M10086";

        static OnlinePaymentTests()
        {
            Environment.SetEnvironmentVariable("QIANFANG_API_PROTOCOL", "http://");
            Environment.SetEnvironmentVariable("QIANFANG_API_ADDRESS", Gateway);
        }

        public OnlinePaymentTests()
        {
            OnlinePaymentManager.SetQianFangParameter(Code, Key, MerchantNo);
        }

        private static string NewTrace()
        {
            return "ZR" + DateTime.Now.ToString("yyMMddHHmmss") + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        private static string GatewayGet(string pathAndQuery)
        {
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                return client.DownloadString("http://" + Gateway + pathAndQuery);
            }
        }

        private static BarCodePayResult Wait(ManualResetEvent done, Func<BarCodePayResult> result)
        {
            Assert.True(done.WaitOne(TimeSpan.FromSeconds(40)), "no callback from OnlinePaymentManager");
            // The worker ends right after the callback; let it go before the next request.
            Thread.Sleep(300);
            return result();
        }

        private static BarCodePayResult BarCodePay(string trace, string payCode, string amount, string merchantNo = MerchantNo, string terminalId = "", string storeNum = "")
        {
            BarCodePayResult received = null;
            ManualResetEvent done = new ManualResetEvent(false);
            OnlinePaymentManager.BarCodePay(merchantNo, terminalId, "", trace, payCode, amount,
                r => { received = r; done.Set(); }, false,
                ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang, "", "", storeNum, "");
            return Wait(done, () => received);
        }

        private static BarCodePayResult PayRefund(string platformNo, string amount, string refundNo, string merchantNo = MerchantNo)
        {
            BarCodePayResult received = null;
            ManualResetEvent done = new ManualResetEvent(false);
            OnlinePaymentManager.PayRefund(PayType.PayType_WeChat, merchantNo, "", "", platformNo, amount, refundNo,
                r => { received = r; done.Set(); }, ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang);
            return Wait(done, () => received);
        }

        private static string Md5Upper(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "");
            }
        }

        [Fact]
        public void BarCodePay_ReachesGatewaySignedAndReportsUnpaid()
        {
            string trace = NewTrace();

            BarCodePayResult result = BarCodePay(trace, "134567890123456789", "1800");

            Assert.False(result.is_pay_success);
            Assert.Equal("FAIL", result.result_code);
            Assert.Equal(ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang, result.pay_platform_type);
            Assert.Equal(trace, result.zenraren_order_number);
            Assert.Equal("阿拉丁返回提示信息：订单未支付；", result.return_msg);

            JObject request = JObject.Parse(GatewayGet("/__test/request?out_trade_no=" + trace));
            Assert.Equal("/qr/58/upop", (string)request["path"]);
            Assert.Equal("1800", (string)request["form"]["total_fee"]);
            Assert.Equal(trace, (string)request["form"]["out_trade_no"]);
            Assert.Equal("134567890123456789", (string)request["form"]["auth_no"]);
            Assert.Equal(MerchantNo, (string)request["form"]["merchant_no"]);
            Assert.Equal(Code, (string)request["authorization"]);
            Assert.Equal(Md5Upper((string)request["body"] + Key), (string)request["signature"]);
        }

        [Fact]
        public void BarCodePay_OrderMarkedPaid_ReportsPaidWithGatewayDetails()
        {
            string trace = NewTrace();
            GatewayGet("/__test/paid?out_trade_no=" + trace);

            BarCodePayResult result = BarCodePay(trace, "134567890123456789", "2500");

            Assert.True(result.is_pay_success);
            Assert.Equal("SUCCESS", result.result_code);
            Assert.Equal("返回支付结果：支付成功；", result.return_msg);
            Assert.Equal("2500", result.total_fee);
            Assert.Equal(PayType.PayType_WeChat, result.pay_type);
            Assert.False(string.IsNullOrEmpty(result.pay_platform_no));
            Assert.Equal(trace, result.zenraren_order_number);
        }

        [Fact]
        public void BarCodePay_ShouQianBaGatewayFails_ReportsItsErrorWithoutTimeout()
        {
            // The WoSaiPay stand-in answers every pay and query with FAIL and an error message.
            BarCodePayResult received = null;
            ManualResetEvent done = new ManualResetEvent(false);
            OnlinePaymentManager.BarCodePay("", "T100", "tk", NewTrace(), "134567890123456789", "1800",
                r => { received = r; done.Set(); }, true, ZENRARENPaymentPlatformEnum.ZENRARENPay_ShouQianBa);

            BarCodePayResult result = Wait(done, () => received);

            Assert.False(result.is_pay_success);
            Assert.Equal("FAIL", result.result_code);
            Assert.NotEqual(ZENRARENPaymentErrorCode.ZENRARENPayErrorCode_Timeout, result.pay_error_code);
            Assert.Equal("交易:payment gateway not reachable.", result.return_msg);
        }

        [Fact]
        public void PayRefund_OfPaidOrder_SendsRefundAndReportsSuccess()
        {
            string trace = NewTrace();
            GatewayGet("/__test/paid?out_trade_no=" + trace);
            BarCodePayResult paid = BarCodePay(trace, "134567890123456789", "3000");
            Assert.True(paid.is_pay_success);
            string refundNo = NewTrace();

            BarCodePayResult refund = PayRefund(paid.pay_platform_no, "1000", refundNo);

            Assert.True(refund.is_pay_success);
            Assert.Equal("SUCCESS", refund.result_code);
            Assert.Equal(paid.pay_platform_no, refund.zenraren_order_number);
            JObject request = JObject.Parse(GatewayGet("/__test/request?out_trade_no=" + refundNo));
            Assert.Equal("/txrefund/200", (string)request["path"]);
            Assert.Equal(paid.pay_platform_no, (string)request["form"]["syssn"]);
            Assert.Equal("1000", (string)request["form"]["total_fee"]);
            Assert.Equal(Md5Upper((string)request["body"] + Key), (string)request["signature"]);
        }

        [Fact]
        public void PayRefund_GatewayErrorCode_ReportsFailureWithGatewayMessage()
        {
            BarCodePayResult refund = PayRefund("99999999", "1000", NewTrace());

            Assert.False(refund.is_pay_success);
            Assert.Equal("FAIL", refund.result_code);
            Assert.Equal("阿拉丁返回提示信息：原交易不存在或未支付；", refund.return_msg);
        }

        [Fact]
        public void CheckoutPayWindow_SavedQianFangMerchant_PaysAndRefundsSignedWithItsKey()
        {
            // The start seeds the shared platform setting; OtherPaymentWindow saves QianFang into it
            // and saves the merchant row.
            TestDatabase.EnsureCreated();
            SystemParameterSetting.InitAllSystemParameterSettingToDatabase();
            Assert.True(SystemParameterSetting.SetSystemParameterSettingForKey(SystemParameterSetting.i_enabled_payment_platform_setting, ((int)ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang).ToString()));
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                var row = db.zenraren_pay_other.FirstOrDefault(r => r.i_type == (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang);
                if (row == null)
                    db.zenraren_pay_other.Add(row = new zenraren_pay_other { i_type = (int)ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang, v_mac = "1", t_create_time = DateTime.Now });
                row.v_code = "OP-CODE-SAVED";
                row.v_key = "qf-saved-key";
                row.v_merchant_no = "M20086";
                db.SaveChanges();
            }

            // initTzxPayWindow: the platform, then its parameters (the step that hands 016 the code and key).
            TzxPayManager manager = TzxPayManager.Instance;
            manager.getPaymentType();
            Assert.Equal(ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang, manager.m_PaymentType);
            var ptp = (TzxPaymentPlatformParam)typeof(TzxPayManager).GetMethod("getPaymentTypeValue", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager, null);
            Assert.Equal("M20086", ptp.merchantNo);

            // saveBtn_Click's QianFang case: merchant, access token as terminal, terminal id as store;
            // a scan the gateway has not seen paid is refused, one marked paid is paid.
            string unpaid = NewTrace(), trace = NewTrace();
            Assert.False(BarCodePay(unpaid, "134567890123456789", "1800", ptp.merchantNo, ptp.accessToken, ptp.terminalId).is_pay_success);
            GatewayGet("/__test/paid?out_trade_no=" + trace);
            BarCodePayResult paid = BarCodePay(trace, "134567890123456789", "1800", ptp.merchantNo, ptp.accessToken, ptp.terminalId);
            Assert.True(paid.is_pay_success);
            Assert.Equal(ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang, paid.pay_platform_type);
            JObject request = JObject.Parse(GatewayGet("/__test/request?out_trade_no=" + trace));
            Assert.Equal("OP-CODE-SAVED", (string)request["authorization"]);
            Assert.Equal(Md5Upper((string)request["body"] + "qf-saved-key"), (string)request["signature"]);

            // TZXReturnPayWindow's QianFang case: the saved order (platform number as v_out_trade_no)
            // is refunded through the order's platform.
            string refundNo = NewTrace();
            OnlinePaymentManager.SetQianFangParameter(ptp.terminalId, ptp.accessToken, ptp.merchantNo);
            Assert.True(PayRefund(paid.pay_platform_no, "1800", refundNo, ptp.merchantNo).is_pay_success);
            request = JObject.Parse(GatewayGet("/__test/request?out_trade_no=" + refundNo));
            Assert.Equal("/txrefund/200", (string)request["path"]);
            Assert.Equal(Md5Upper((string)request["body"] + "qf-saved-key"), (string)request["signature"]);
        }
    }
}
