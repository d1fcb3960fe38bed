/*
 * Reads and writes connection strings and appSettings entries in an executable's .exe.config,
 * either the running application's or one given by path. Every call reopens the configuration from
 * disk, so no state is kept between calls. Updates save the file, then refresh the appSettings
 * section so later reads in this process see the new value.
 */
using System.Configuration;
using System.Windows.Forms;

namespace QuaviNex.Common
{
    public static class CFConfigHelper
    {
        public static string GetConnectionString(string key)
        {
            string filePath = Application.ExecutablePath;
            Configuration cfa = ConfigurationManager.OpenExeConfiguration(filePath);
            // A missing key makes the indexer return null, and reading ConnectionString from it
            // then throws NullReferenceException.
            return cfa.ConnectionStrings.ConnectionStrings[key].ConnectionString;
        }

        /// <summary>
        /// 读取配置文件
        /// </summary>
        /// <param name="strKey"></param>
        public static string GetAppConfig(string strKey)
        {
            string filePath = Application.ExecutablePath;
            Configuration cfa = ConfigurationManager.OpenExeConfiguration(filePath);//读取.exe.config文件
            // Keys match only by exact, case-sensitive comparison.
            foreach (string key in cfa.AppSettings.Settings.AllKeys)
            {
                if (key == strKey)
                {
                    return cfa.AppSettings.Settings[strKey].Value.ToString();
                }
            }
            // A missing key gives null rather than an exception.
            return null;

        }
        /// <summary>
        /// 读取配置文件
        /// </summary>
        /// <param name="strKey"></param>
        public static string GetAppConfig(string strKey, string file)
        {
            // file is the executable's path, not the .config path; OpenExeConfiguration adds the
            // .config suffix itself.
            Configuration cfa = ConfigurationManager.OpenExeConfiguration(file);
            foreach (string key in cfa.AppSettings.Settings.AllKeys)
            {
                if (key == strKey)
                {
                    return cfa.AppSettings.Settings[strKey].Value.ToString();
                }
            }
            return null;

        }
        /// <summary>
        /// 更新配置文件
        /// </summary>
        /// <param name="newKey"></param>
        /// <param name="newValue"></param>
        public static void UpdateAppConfig(string newKey, string newValue)
        {
            string filePath = Application.ExecutablePath;
            Configuration cfa = ConfigurationManager.OpenExeConfiguration(filePath);
            bool exist = false;
            foreach (string key in cfa.AppSettings.Settings.AllKeys)
            {
                if (key == newKey)
                {
                    exist = true;
                }
            }
            // Removing first and then adding replaces the value, because Add on a key that already
            // exists would append to it with a comma instead.
            if (exist)
            {
                cfa.AppSettings.Settings.Remove(newKey);
            }
            cfa.AppSettings.Settings.Add(newKey, newValue);
            // Modified writes back only the settings that changed.
            cfa.Save(ConfigurationSaveMode.Modified);
            // Without the refresh, the cached appSettings section would keep returning the old
            // value.
            ConfigurationManager.RefreshSection("appSettings");
        }
        /// <summary>
        /// 更新配置文件
        /// </summary>
        /// <param name="newKey"></param>
        /// <param name="newValue"></param>
        public static void UpdateAppConfig(string newKey, string newValue, string file)
        {
            // Follows the same remove, add, save and refresh steps as the overload above, but for
            // the named executable.
            Configuration cfa = ConfigurationManager.OpenExeConfiguration(file);
            bool exist = false;
            foreach (string key in cfa.AppSettings.Settings.AllKeys)
            {
                if (key == newKey)
                {
                    exist = true;
                }
            }
            if (exist)
            {
                cfa.AppSettings.Settings.Remove(newKey);
            }
            cfa.AppSettings.Settings.Add(newKey, newValue);
            cfa.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }
    }
}
