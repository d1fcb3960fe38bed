using System;
using System.Linq;
using System.Threading;
using QuaviNex.Core;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using Xunit;

namespace Zenraren.Tests.LocalService
{
    // tests/services.sh runs the local service stand-in (stubs/LocalService) on 127.0.0.1:8064,
    // the front-desk edition's data-server port, with no client version configured.
    public class LocalServiceTests
    {
        private static ILocalService Connect()
        {
            // As App.OnStartup: "{host}:{HostPort}".
            string err = "";
            Assert.True(DataServerHelper.Connect("127.0.0.1:8064", false, ref err), err);
            return DataServerHelper.IServer;
        }

        [Fact]
        public void StartReadsServerVersionAndTime()
        {
            ILocalService server = Connect();

            // App.AutoUpdateSoftVersionThenOpen: an empty server version launches no updater.
            Assert.Equal("", server.GetSvrClientVersion());
            // ... and a server clock more than 5 s away would reset the local one.
            DateTime serverTime = server.GetServerDateTime();
            Assert.True(Math.Abs((DateTime.Now - serverTime).TotalSeconds) <= 5, serverTime.ToString("o"));
        }

        [Fact]
        public void SiteBillIsNoticedAndReadBack()
        {
            ILocalService server = Connect();
            string mac = Guid.NewGuid().ToString("N");
            string billNo = "T" + mac.Substring(0, 10);

            // As SiteBillManager.NoticeServerBillStatus: no other station holds the bill.
            SiteBillStateModel model = new SiteBillStateModel();
            model.SiteBillIP = "127.0.0.1";
            model.SiteBillMac = mac;
            model.SiteCumputerName = "front-1";
            model.SiteBillNo = billNo;
            model.SiteBillTime = DateTime.Now;
            model.SiteBillStatus = EBillStatus.PlaceOrder;
            Assert.Equal(EBillStatus.NoneBill, server.NoticeSiteOperate(model));

            // As SiteBillManager.GetOrderMonitorModel.
            SiteBillStateModel held = server.GetSiteBills().FirstOrDefault(o => o.SiteBillStatus == EBillStatus.PlaceOrder && o.SiteBillNo == billNo);
            Assert.NotNull(held);
            Assert.Equal(mac, held.SiteBillMac);
            Assert.Equal("front-1", held.SiteCumputerName);

            // As SiteBillManager.DeleteServerBill.
            server.EndDeleteSiteBill(server.BeginDeleteSiteBill(mac, null, null));
            Assert.DoesNotContain(server.GetSiteBills(), o => o.SiteBillMac == mac);
        }

        [Fact]
        public void LicenceIsRefusedAndTheLoginTakesItsRefusalPath()
        {
            ILocalService server = Connect();
            ClientStation station = new ClientStation { ClientGUID = Guid.NewGuid().ToString(), MachineName = "front-1", IpAddress = "127.0.0.1" };

            // As Login.StartDataProcess / LoadingBackWindow: a licence that is not Normal, read
            // without an error, leads to the refusal branch (not the lost-connection branch).
            LicenseData license = null;
            Exception error = null;
            ManualResetEvent done = new ManualResetEvent(false);
            server.BeginLoginServer(station, result =>
            {
                try
                {
                    license = server.EndLoginServer(result);
                    server.GetShopAgentInfo();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                done.Set();
            }, null);
            Assert.True(done.WaitOne(60000));
            Assert.Null(error);
            Assert.NotNull(license);
            Assert.NotEqual(ELicenseStatus.Normal, license.LicenseStatus);

            // The refusal branch asks again, and the keep-alive of a station never let in fails.
            Assert.NotEqual(ELicenseStatus.Normal, server.GetLicense(station).LicenseStatus);
            Assert.False(server.KeepLiveToServer("00:11:22:33:44:55"));
        }
    }
}
