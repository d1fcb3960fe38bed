/*
 * Reads and writes named settings in the OtherSetting section of an INI-style file whose path
 * depends on the installed software edition. Every access to Instance rebuilds the file handle
 * through ConfigInit, and the instance methods rely on that handle, so callers go through Instance
 * first. A read falls back to the executable's app settings when the INI value is empty and writes
 * the result back, so later reads come straight from the file.
 */
using System;
using System.Configuration;
using System.IO;
using QuaviNex.Common;
using GarviTro.VersionManager;
namespace VeltaVia.Modules.Common
{
    public class ConfigManager
    {

        /// <summary>
        /// Created once when the type loads; it carries no state of its own, since the file handle
        /// lives in the static FileIni.
        /// </summary>
        private static ConfigManager _Instance = new ConfigManager();
        public static ConfigManager Instance
        {
            get
            {
                ConfigInit();
                return ConfigManager._Instance;
            }
        }

        #region 打印配置
        private static IniFileManager FileIni = null;
        #endregion


        /// <summary>
        /// Returns the INI value when it is non-empty. Otherwise it consults app settings: an empty
        /// key or missing appSettings gives "" without writing, a key absent from app settings is
        /// stored as "0", and a key found there has its value copied into the INI. For example, an
        /// unknown key X returns "0" and leaves X=0 in the file.
        /// </summary>
        public string GetSettingValueByKey(string key)
        {
            string getKey_value = FileIni.iniReadValue("OtherSetting", key);
            if (string.IsNullOrEmpty(getKey_value))
            {
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                if (string.IsNullOrEmpty(key))
                {
                    return "";
                }
                if (config == null || config.AppSettings == null)
                {
                    return "";
                }
                if (config.AppSettings.Settings[key] == null)
                {
                    SetValueString(key, "0");
                    getKey_value = "0";
                }
                else
                {
                    getKey_value = config.AppSettings.Settings[key].Value;
                }
                FileIni.iniWriteValue("OtherSetting", key, getKey_value);
            }
            return getKey_value;
        }
        public void SetSettingValue(string key, string value)
        {
            FileIni.iniWriteValue("OtherSetting", key, value);
        }

        private void SetValueString(string configKey, string configValue)
        {
            FileIni.iniWriteValue("OtherSetting", configKey, configValue);
        }

        /// <summary>
        /// Picks the file location under the user's local application data folder by edition, and
        /// unlisted editions share the SoftLocalPackag folder. Each call replaces the previous
        /// IniFileManager with a new one.
        /// </summary>
        private static void ConfigInit()
        {
            string targetDir = "";


            VersionManage version_manage = new VersionManage();
            //设置打印设置存储路径

            switch (version_manage.CurrentSoftVersion)
            {
                case SoftVersionType.SoftTenPrice:
                    targetDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"ClubStore\CashDesk-Ten", @"POSPrint.config");
                    break;
                case SoftVersionType.SoftTenPriceCrossPlatform:
                    targetDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"ClubStoreCrossPlatform\CashDesk-Ten", @"POSPrint.config");
                    break;
                case SoftVersionType.SoftLittleBiggliePrice:
                    targetDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"ClubStoreNormal\CashDesk-Ten", @"POSPrint.config");
                    break;
                case SoftVersionType.SoftLocalPackag:
                    targetDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"ClubStoreHome\CashDesk-Ten", @"POSPrint.config");
                    break;
                case SoftVersionType.SoftBar:
                    targetDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"ClubStoreBar\CashDesk-Ten", @"POSPrint.config");
                    break;
                default:
                    targetDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"ClubStoreHome\CashDesk-Ten", @"POSPrint.config");
                    break;
            }
            FileIni = new IniFileManager(targetDir);

        }

    }
}
