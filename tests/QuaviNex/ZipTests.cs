using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using QuaviNex.Common;
using Xunit;

namespace Zenraren.Tests.QuaviNex
{
    public class ZipTests
    {
        [Fact]
        public void ExportedScriptIsZippedAsItsOnlyEntry()
        {
            // The data export zips its SQL script this way before deleting the script.
            string dir = Path.Combine(Path.GetTempPath(), "quavinex-zip-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string sql = Path.Combine(dir, "data_transfer_sql_1.sql");
            File.WriteAllText(sql, "INSERT INTO t VALUES (1);");
            string zip = Path.Combine(dir, "data_transfer_sql_1.zip");

            Assert.True(SharpZipHelper.ZipFile(sql, zip, "", 5, 2048, true));
            Assert.False(SharpZipHelper.ZipFile(sql, zip, "", 5, 2048, false));

            using (ZipFile file = new ZipFile(zip))
            {
                Assert.Equal(1, (int)file.Count);
                ZipEntry entry = file.GetEntry("data_transfer_sql_1.sql");
                using (StreamReader reader = new StreamReader(file.GetInputStream(entry)))
                {
                    Assert.Equal("INSERT INTO t VALUES (1);", reader.ReadToEnd());
                }
            }
            Directory.Delete(dir, true);
        }
    }
}
