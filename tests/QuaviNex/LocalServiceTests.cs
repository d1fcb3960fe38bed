using System;
using QuaviNex.Core;
using QuaviNex.Device;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using Xunit;

namespace Zenraren.Tests.QuaviNex
{
    public class LocalServiceTests
    {
        [Fact]
        public void HostAndPortConnectToTheDataServiceAddress()
        {
            // App.xaml.cs passes "{host}:{HostPort}"; the login settings pass the full address.
            string err = "";
            Assert.True(DataServerHelper.Connect("127.0.0.1:8064", false, ref err));
            Assert.Equal("http://127.0.0.1:8064/DataService", DataServerHelper.strURL);
            Assert.NotNull(DataServerHelper.IServer);

            Assert.True(DataServerHelper.Connect("http://127.0.0.1:8067/DataService", false, ref err));
            Assert.Equal("http://127.0.0.1:8067/DataService", DataServerHelper.strURL);

            Assert.False(DataServerHelper.Connect("no host:x y", false, ref err));
            Assert.NotEqual("", err);
        }

        [Fact]
        public void LicenceServerRefusesTheLicence()
        {
            // tests/services.sh runs the local service stand-in on 127.0.0.1:8064.
            string err = "";
            Assert.True(DataServerHelper.Connect("127.0.0.1:8064", false, ref err));
            ClientStation station = new ClientStation { ClientGUID = Guid.NewGuid().ToString(), MachineName = "test" };

            LicenseData license = DataServerHelper.IServer.GetLicense(station);
            Assert.Equal(ELicenseStatus.Invalid, license.LicenseStatus);

            // The logins ask asynchronously.
            IAsyncResult ar = DataServerHelper.IServer.BeginLoginServer(station, null, null);
            Assert.NotEqual(ELicenseStatus.Normal, DataServerHelper.IServer.EndLoginServer(ar).LicenseStatus);
            Assert.False(DataServerHelper.IServer.KeepLiveToServer("00:11:22:33:44:55"));
            Assert.Equal("", DataServerHelper.IServer.GetSvrClientVersion() ?? "");
        }

        [Fact]
        public void NoLicenceWithoutTheLicenceServer()
        {
            string err = "";
            Assert.True(DataServerHelper.Connect("127.0.0.1:1", false, ref err));
            ClientStation station = new ClientStation { ClientGUID = Guid.NewGuid().ToString(), MachineName = "test" };

            Exception ex = Record.Exception(() => DataServerHelper.IServer.GetLicense(station));
            Assert.NotNull(ex);
            Assert.Equal("System.ServiceModel", ex.GetType().Namespace);
        }

        [Fact]
        public void DongleCheckFindsNoDongle()
        {
            string err;
            Assert.False(SoftDogHelper.InitYT88Drv(out err));
            Assert.Equal("未找到加密锁，请插入加密锁后，再进行操作！", err);
            Assert.False(SoftDogHelper.InitUDrv(out err));
        }
    }
}
