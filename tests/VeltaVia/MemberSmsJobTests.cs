using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using ElmeVia.Modules.SMSFunction;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using Zenraren.Tests.Database;
using Xunit;
using StaticUser = ElmeVia.Modules.StaticVariables.PublicVariables;

namespace Zenraren.Tests.VeltaVia
{
    /// <summary>
    /// Member group SMS (SmsGroupSendsWindow.tzxButtonExSendGroupSMS_Click): the members' numbers
    /// and the content plus signature go to SMSFunctionManager.SendSMSInfo, whose thread fills the
    /// template for each member and posts it to the SMS gateway (stubs/SmsGateway, started by
    /// tests/services.sh on 127.0.0.1:18741). SMSHttpAPI names the gateway's address itself, so the
    /// HTTP proxy setting points it at the stand-in. The window reads the account and password from
    /// member settings whose key names are hidden strings here, so they are passed as the settings
    /// window's test send passes them, from its text boxes.
    /// </summary>
    public class MemberSmsJobTests : IDisposable
    {
        private const string Gateway = "http://127.0.0.1:18741";
        private readonly IWebProxy _proxy = WebRequest.DefaultWebProxy;

        public MemberSmsJobTests()
        {
            TestDatabase.EnsureCreated();
            StaticUser.CurrentUser = new base_user_account { pk = 1, v_no = "001", v_name = "收银员" };
            WebRequest.DefaultWebProxy = new WebProxy(Gateway);
        }

        public void Dispose()
        {
            WebRequest.DefaultWebProxy = _proxy;
        }

        private static mem_data NewMember(string name, int sex)
        {
            string no = "S" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string mobile = "139" + new Random(Guid.NewGuid().GetHashCode()).Next(10000000, 99999999);
            Assert.True(MemberProfileManager.Instance.zlAdd(new mem_data { v_no = no, v_card_no = no, v_name = name, i_sex = sex, v_mobile = mobile,
                i_status = 0, i_card_status = 1, f_total_money = 0, f_sc_money = 0, f_zs_money = 0, f_current_qk_money = 0, f_total_jifen = 0, i_total_time = 0 }));
            return MemberProfileManager.Instance.getZLModelByNo(no);
        }

        /// <summary>The messages the gateway received for a number.</summary>
        private static List<string> Received(string mobile)
        {
            using (var client = new WebClient { Proxy = null })
            {
                var texts = new List<string>();
                foreach (string body in client.DownloadString(Gateway + "/__stub/messages").Split('\n'))
                {
                    Dictionary<string, string> form = body.Split('&').Where(p => p.Contains('='))
                        .ToDictionary(p => p.Substring(0, p.IndexOf('=')), p => WebUtility.UrlDecode(p.Substring(p.IndexOf('=') + 1)));
                    if (form.ContainsKey("mob") && form["mob"] == mobile)
                        texts.Add(form["msg"]);
                }
                return texts;
            }
        }

        [Fact]
        public void GroupSmsReachesTheGatewayFilledForEachMember()
        {
            // The parameter codes the SMS settings offer for templates.
            foreach (string code in new[] { "[姓名]", "[称谓]" })
                if (SmsGroupSendManager.Instance.getAllSmsCsModelList().All(p => p.v_code != code))
                    Assert.True(SmsGroupSendManager.Instance.smsCsAdd(new mem_sms_parameter { v_code = code, v_name = code.Trim('[', ']'), v_description = code }));
            var members = new List<mem_data> { NewMember("张三", 0), NewMember("李四", 1) };
            var contacts = new SendSMSContactsObject { m_allMemberContacts = members, m_listStrMobile = members.Select(m => m.v_mobile).ToList() };
            var done = new ManualResetEventSlim();
            bool success = false;
            SMSHttpAPI.SmsHttpAPIRespondResult result = default(SMSHttpAPI.SmsHttpAPIRespondResult);

            Assert.True(SMSFunctionManager.SendSMSInfo("zenraren-shop", "secret", contacts, "尊敬的[姓名][称谓]，本周足疗八折。" + "【足道】", "周末活动",
                (ok, batch, answer) => { success = ok; result = answer; done.Set(); }));

            Assert.True(done.Wait(TimeSpan.FromSeconds(60)));
            Assert.True(success);
            Assert.Equal(SMSHttpAPI.Send_Sms_Code.Send_Sms_Code_OK, result.errcode);
            Assert.Equal("99.9", result.strBalanceInquiry);
            Assert.Equal(new[] { "尊敬的张三先生，本周足疗八折。【足道】" }, Received(members[0].v_mobile));
            Assert.Equal(new[] { "尊敬的李四女士，本周足疗八折。【足道】" }, Received(members[1].v_mobile));
        }

        [Fact]
        public void AccountQueryWhoseRequestFailsIsNotReportedAsAnswered()
        {
            // Nothing listens on the discard port, so the request cannot be made.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9");

            SMSHttpAPI.SmsHttpAPIRespondResult result = SMSHttpAPI.zenrarenToJxtGetUserInfo("zenraren-shop", "secret");

            Assert.Equal(SMSHttpAPI.Send_Sms_Code.Send_Sms_Code_Other_Error, result.errcode);
        }

        [Fact]
        public void NoticeSentWhileAnotherIsGoingOutStillReachesTheGateway()
        {
            var random = new Random(Guid.NewGuid().GetHashCode());
            string first = "139" + random.Next(10000000, 99999999), second = "139" + random.Next(10000000, 99999999);

            // Two notices sent right after each other: the second arrives while the first is still
            // being sent.
            Assert.True(SMSFunctionManager.SendSMSInfo("zenraren-shop", "secret", new SendSMSContactsObject { m_listStrMobile = new List<string> { first } },
                "本周足疗八折。【足道】", "周末活动", (ok, batch, answer) => { }));
            Assert.True(SMSFunctionManager.SendSMSInfo("zenraren-shop", "secret", new SendSMSContactsObject { m_listStrMobile = new List<string> { second } },
                "周末茶水免费。【足道】", "周末活动", (ok, batch, answer) => { }));

            DateTime until = DateTime.Now.AddSeconds(60);
            while (DateTime.Now < until && (Received(first).Count == 0 || Received(second).Count == 0))
                Thread.Sleep(200);
            Assert.Equal(new[] { "本周足疗八折。【足道】" }, Received(first));
            Assert.Equal(new[] { "周末茶水免费。【足道】" }, Received(second));
        }

        [Fact]
        public void PhraseIsListedUnderItsTypeAndFoundByItsText()
        {
            var model = new mem_sms_common_text { v_title = "生日", v_content = "祝您生日快乐" + Guid.NewGuid().ToString("N"), i_type = 2, t_create_time = DateTime.Now };
            Assert.True(SmsGroupSendManager.Instance.smsCydyAdd(model));
            Assert.Contains(SmsGroupSendManager.Instance.getAllSmsCydyModelListByType(2, model.v_content.Substring(6)), p => p.pk == model.pk);
            Assert.DoesNotContain(SmsGroupSendManager.Instance.getAllSmsCydyModelListByType(1, ""), p => p.pk == model.pk);
        }
    }
}
