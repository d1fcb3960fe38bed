/*
 * Reads and writes the local version record in VersionInfo.ini beside the executable, and drives
 * the helper programs that start or stop the service, kill processes and launch the updater. Three
 * methods lazily create one shared IniFileManager, and whichever of them runs first builds it.
 * GetClientVersionModel supplies the fields that UpdateHttpHelper posts to the version service,
 * and CompareVersion decides whether a returned version is newer than the local one.
 */
using System;
using System.Linq;
using System.IO;
using System.Diagnostics;
using QuaviNex.Common;
using QuaviNex.Log;
using ElmeVia.Models.Model;
using System.Runtime.CompilerServices;

using VeltaVia.Models.Model;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Modules.UpdateManager
{
    public class VersionHelper
    {
        /// <summary>
        /// Created on first use by WriteIniFile, GetLoaclVersion or GetClientVersionModel, then
        /// reused for the rest of the process.
        /// </summary>
        private static IniFileManager iniFileManager;
        private static string baseDirectory;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static VersionHelper()
        {
            baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// 写ini
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteIniFile(string sectionname, string key, string value)
        {
            if (iniFileManager == null)
            {
                var iniFilename = System.IO.Path.Combine(baseDirectory, "VersionInfo.ini");
                iniFileManager = new IniFileManager(iniFilename);
            }
            iniFileManager.iniWriteValue(sectionname, key, value);
        }

        /// <summary>
        /// 获得本地版本信息,读取本地的VersionInfo.ini
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetLoaclVersion()
        {
            var version = "";
            if (iniFileManager == null)
            {

                var iniFilename = System.IO.Path.Combine(baseDirectory, "VersionInfo.ini");
                iniFileManager = new IniFileManager(iniFilename);
            }

            version = iniFileManager.iniReadValue("versionid", "ver");
            var ver2 = iniFileManager.iniReadValue("ini", "ver");
            if (ver2 != version && !string.IsNullOrEmpty(ver2))
            {
                version = ver2;
            }
            if (string.IsNullOrEmpty(version))
            {
                version = "1.0.0.1";
            }

            return version;
        }

        /// <summary>
        /// 操作Windows应用程序
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OperateWindowsServer(bool startSvr)
        {
            if (startSvr)
            {
                StartOrStopWinSvr(true);
            }
            else
            {
                StartOrStopWinSvr(false);
            }
        }

        /// <summary>
        /// 读取本地客户端版本信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ClientVersionModel GetClientVersionModel()
        {
            ClientVersionModel clientVersion = new ClientVersionModel();
            if (iniFileManager == null)
            {
                var iniFilename = System.IO.Path.Combine(baseDirectory, "VersionInfo.ini");
                iniFileManager = new IniFileManager(iniFilename);
            }
            clientVersion.ver = iniFileManager.iniReadValue("versionid", "ver");
            clientVersion.dogid = iniFileManager.iniReadValue("versionid", "dogid");
            clientVersion.verid = iniFileManager.iniReadValue("versionid", "verid");
            clientVersion.sitesnum = iniFileManager.iniReadValue("versionid", "sitesnum");
            clientVersion.time = iniFileManager.iniReadValue("versionid", "time");
            clientVersion.updateZipFiles = iniFileManager.iniReadValue("files", "updateZipFiles");
            // ignoreversion reads the same [ini] ver key that GetLoaclVersion prefers over the
            // [versionid] value.
            clientVersion.ignoreversion = iniFileManager.iniReadValue("ini", "ver");
            return clientVersion;
        }

        #region 开启或关闭Windows服务
        /// <summary>
        /// 开启或关闭Windows服务
        /// </summary>
        /// <param name="sac">sac=true时为开启sac=false时为关闭服务</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void StartOrStopWinSvr(bool sac)
        {
            Process tempProcess = null;
            try
            {
                tempProcess = new Process();
                tempProcess.StartInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
                if (sac)
                {
                    // true runs TzxServerOperate.exe and false runs TzxServerOperateEx.exe, both
                    // from the base directory with empty arguments and no window.
                    tempProcess.StartInfo.FileName = "TzxServerOperate.exe";
                }
                else
                {
                    tempProcess.StartInfo.FileName = "TzxServerOperateEx.exe";
                }
                tempProcess.StartInfo.Arguments = string.Format("{0}", "");
                tempProcess.StartInfo.CreateNoWindow = true;
                tempProcess.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                tempProcess.Start();
                // In the start case the current process exits right after launching the helper, so
                // WaitForExit is reached only in the stop case, where the caller blocks until the
                // helper ends. Every exception is swallowed.
                if (sac == true) Environment.Exit(0);
                tempProcess.WaitForExit();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 根据进程名杀死
        /// </summary>
        /// <param name="filename">包含路径的文件名</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void KillProcess(string filename)
        {
            try
            {
                // Returns at once if filename is this assembly's own path, compared
                // case-insensitively, so the running program is never targeted.
                string AppName = System.Reflection.Assembly.GetExecutingAssembly().Location.ToString().ToLower();
                if (AppName == filename.ToLower()) return;
                string processName = Path.GetFileNameWithoutExtension(filename);
                // Any name containing "sqlservr" is skipped as well.
                if (processName.ToLower().Contains("sqlservr")) return;
                Process[] tpcs = Process.GetProcesses();
                foreach (Process pc in tpcs)
                {
                    // The match is on the file name without its extension, ignoring case, so
                    // "C:\x\Foo.exe" kills every process named "foo". An exception from any Kill
                    // ends the loop silently, and later matches stay running.
                    if (pc.ProcessName.ToLower() == processName.ToLower())
                    {
                        pc.Kill();
                    }
                }
            }
            catch
            {
            }
        }


        #endregion

        #region 自动更新

        #region StartUpdateApp 启动更新程序
        /// <summary>
        /// 启动更新程序
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StartUpdateApp(bool isAutoUpdate = false)
        {
            string ipaddr = GarviTro.ConfigManagment.DatabaseConfig.STR_DB_HOST;
            // The updater runs only when the configured database host is the LocalDb instance or
            // equals this station's IP; any other host only logs and returns.
            if (ipaddr != "(LocalDb)\\v11.0" && ipaddr != PublicVariables.CurrentClientStation.IpAddress)
            {
                LogHelper.WriteLogToFile("特别注意,【TzxAutoUpdate.exe】只能在服务端进行升级!", "ProcUpdate");
                return;
            }
            string updateExeFileName = "TzxAutoUpdate.exe";

            //启动更新程序进程
            string updateFileName = AppDomain.CurrentDomain.BaseDirectory + updateExeFileName;
            if (File.Exists(updateFileName))
            {
                ProcessStartInfo proInfo = new ProcessStartInfo();
                proInfo.FileName = "TzxAutoUpdate.exe";
                // "/cmupdate" is passed for a manual run and "/cmupdateauto" for an automatic one;
                // the process is started without waiting for it.
                if (!isAutoUpdate)
                {
                    proInfo.Arguments = "/cmupdate";
                }
                else
                {
                    proInfo.Arguments = "/cmupdateauto";
                }

                Process.Start(proInfo);

            }
        }
        #endregion

        #region CompareVersion
        /// <summary>
        /// 服务器程序 版本比较
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CompareVersion(string new_version, string old_version)
        {
            try
            {
                // An empty or null version on either side returns false rather than throwing.
                if (string.IsNullOrEmpty(new_version) || string.IsNullOrEmpty(old_version)) return false;
                // System.Version compares component by component, so "1.2.10" beats "1.2.9".
                // "1.0.0" beats "1.0" because the missing build counts as -1. A malformed string
                // such as "1" or "abc" throws, and the catch rethrows it.
                Version new_v = new Version(new_version);
                Version old_v = new Version(old_version);
                if (new_v > old_v) return true;
                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        #endregion


    }
}
