using System;
using System.IO;
using QuaviNex.Common;
using QuaviNex.Log;
using Xunit;

namespace Zenraren.Tests.QuaviNex
{
    public class ConfigAndLogTests
    {
        private static string TempIni()
        {
            return Path.Combine(Path.GetTempPath(), "quavinex-" + Guid.NewGuid().ToString("N") + ".ini");
        }

        [Fact]
        public void EncodedIniValueReadsBack()
        {
            // The way the cloud check stores the shop's stop flag in local_config.ini.
            string path = TempIni();
            new IniFileManager(path).iniWriteValue("about", CEncoder.Encode("stop"), CEncoder.Encode("1"));

            string stored = new IniFileManager(path).iniReadValue("about", CEncoder.Encode("stop"));

            Assert.NotEqual("1", stored);
            Assert.Equal("1", CEncoder.Decode(stored));
            File.Delete(path);
        }

        [Fact]
        public void EncodedChineseHostSurvivesTheRoundTrip()
        {
            string value = "192.168.0.10:6307 主机";
            Assert.Equal(value, CEncoder.Decode(CEncoder.Encode(value)));
            Assert.Equal("", CEncoder.Decode("not encoded!"));
        }

        [Fact]
        public void RewritingAKeyKeepsTheRestOfTheFile()
        {
            string path = TempIni();
            File.WriteAllLines(path, new[] { "; settings", "[conn]", "host=10.0.0.1", "port=6307", "", "[other]", "host=keep" });
            IniFileManager ini = new IniFileManager(path);

            ini.iniWriteValue("CONN", "Host", "127.0.0.1");
            ini.iniWriteValue("conn", "user", "root");

            Assert.Equal("127.0.0.1", ini.iniReadValue("conn", "host"));
            Assert.Equal("6307", ini.iniReadValue("conn", "port"));
            Assert.Equal("root", ini.iniReadValue("conn", "user"));
            Assert.Equal("keep", ini.iniReadValue("other", "host"));
            Assert.Equal("", ini.iniReadValue("conn", "missing"));
            Assert.Equal("", new IniFileManager(path + ".none").iniReadValue("conn", "host"));
            Assert.Equal("; settings", File.ReadAllLines(path)[0]);
            File.Delete(path);
        }

        [Fact]
        public void ErrorLogEntryLandsInTheDailyFile()
        {
            string mark = "entry-" + Guid.NewGuid().ToString("N");
            LogHelper.WriteErrorLog(typeof(ConfigAndLogTests), mark, new InvalidOperationException("boom"));

            // <app dir>/Log/<logger type>/yyyy-MM-dd.log
            string text = "";
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log"), DateTime.Now.ToString("yyyy-MM-dd") + ".log", SearchOption.AllDirectories))
            {
                text += File.ReadAllText(file);
            }
            string line = text.Substring(text.IndexOf(mark) - 100 < 0 ? 0 : text.IndexOf(mark) - 100);
            Assert.Contains(mark, text);
            Assert.Contains("ERROR", line.Substring(0, line.IndexOf(mark)));
            Assert.Contains("boom", text);
        }
    }
}
