using System;
using System.IO;
using System.Resources;
using GarviTro.Common;
using GarviTro.ConfigManagment;

namespace Zenraren.Tests.Database
{
    /// <summary>
    /// Points the program's database settings at the MariaDB of tests/services.sh and creates the
    /// database once per run, the way the program does: MySqlHelper runs the schema resource.
    /// </summary>
    public static class TestDatabase
    {
        private static readonly object Gate = new object();
        private static bool _created;

        /// <summary>A key no other test's rows use: the prefix and eight hex digits.</summary>
        public static string NewNo(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        public static void EnsureCreated()
        {
            lock (Gate)
            {
                if (!_created)
                    Create();
                // The terminal's site number, as the connection settings save it, set again for
                // every test: a settings test may have removed it, and without one every lookup of
                // this machine's site registers a new site.
                EfConstantHelper.SetClientSiteNum("1");
            }
        }

        private static void Create()
        {
            string data = Path.Combine(Path.GetTempPath(), "zenraren-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            EfConstantHelper.InitConfigByVersion();
            EfConstantHelper.SetServerHost("127.0.0.1");
            EfConstantHelper.ResetConnection();

            var helper = new MySqlHelper();
            string name = DatabaseConfig.STR_DB_NAME.Replace("`", "``");
            if (!helper.CreateDBCommand("DROP DATABASE IF EXISTS `" + name + "`; CREATE DATABASE `" + name + "` DEFAULT CHARSET utf8mb4", false))
                throw new InvalidOperationException("the database could not be created");
            string script = new ResourceManager("GarviTro.Resource.Resource", typeof(MySqlHelper).Assembly).GetString("MySqlScript");
            if (!helper.ExecMysqlCommand(script, false))
                throw new InvalidOperationException("the schema script did not run");
            _created = true;
        }
    }
}
