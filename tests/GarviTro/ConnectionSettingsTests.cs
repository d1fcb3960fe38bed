using System;
using System.Data.Entity.Core.EntityClient;
using System.IO;
using GarviTro.Common;
using MySql.Data.MySqlClient;
using QuaviNex.Common;
using Xunit;

namespace Zenraren.Tests.GarviTro
{
    public class ConnectionSettingsTests
    {
        private static readonly string ClientConfig = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "client.config");

        static ConnectionSettingsTests()
        {
            // The per-user settings files go to a scratch folder instead of the user's own.
            string data = Path.Combine(Path.GetTempPath(), "garvitro-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
        }

        [Fact]
        public void SavedHostIsWhereTheEntityConnectionGoes()
        {
            // The database settings of the login: the edition's files are opened at start, the
            // host is saved and the connection rebuilt.
            EfConstantHelper.InitConfigByVersion();
            EfConstantHelper.SetServerHost("127.0.0.1");
            EfConstantHelper.ResetConnection();

            EntityConnectionStringBuilder entity = new EntityConnectionStringBuilder(EfConstantHelper.ConnectionString);
            MySqlConnectionStringBuilder store = new MySqlConnectionStringBuilder(entity.ProviderConnectionString);
            Assert.Equal("MySql.Data.MySqlClient", entity.Provider);
            Assert.Equal("127.0.0.1", store.Server);
            Assert.Equal(6307u, store.Port);
            File.Delete(ClientConfig);
        }

        [Fact]
        public void HostOnlyInTheEditionFileIsDecodedAndCopiedToClientConfig()
        {
            EfConstantHelper.InitConfigByVersion();
            File.Delete(ClientConfig);
            EfConstantHelper.IniConfigFile.iniWriteValue(EfConstantIni.CS_INI_CONN, EfConstantIni.CS_CONN_DB_HOST, CEncoder.Encode("127.0.0.1"));

            Assert.Equal("127.0.0.1", EfConstantHelper.GetServerHost());
            Assert.Equal("127.0.0.1", new IniFileManager(ClientConfig).iniReadValue(EfConstantIni.CS_INI_CONN, EfConstantIni.CS_CONN_DB_HOST));
            File.Delete(ClientConfig);
        }
    }
}
