/*
 * Reads and writes the client's version.ini beside the program, compares version strings, runs the
 * update or uninstall batch files and kills processes by name. One IniFileManager is created on
 * first use by whichever method runs first and is then shared by the others. GetClientVersionModel
 * supplies the identity values that HttpHelper posts when checking for updates.
 */
using System;
using System.Linq;
using EvlaVan.Model;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using QuaviNex.Common;

namespace EvlaVan.Common
{
    public class VersionHelper
    {
        private static IniFileManager iniFileManager = null;
        /// <summary>
        /// Base directory of the application domain; version.ini and the batch files are looked up
        /// here.
        /// </summary>
        private static string appPath = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// 写内容到Ini文件
        /// </summary>
        /// <param name="sectionname">区域名</param>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        public static void WriteIniFile(string sectionname, string key, string value)
        {
            if (iniFileManager == null)
                iniFileManager = new IniFileManager(System.IO.Path.Combine(appPath, "version.ini"));
            iniFileManager.iniWriteValue(sectionname, key, value);
        }
        /// <summary>
        /// 读取系统本地版本号
        /// </summary>
        /// <returns></returns>
        public static string GetLoaclVersion()
        {
            string ver = "";
            if (iniFileManager == null)
                iniFileManager = new IniFileManager(System.IO.Path.Combine(appPath, "version.ini"));
            ver = iniFileManager.iniReadValue("Info", "version");
            string ignoreversion = iniFileManager.iniReadValue("Other", "ignoreversion");
            if (ignoreversion != ver && !string.IsNullOrEmpty(ignoreversion))
            {
                ver = ignoreversion;
            }
            if (string.IsNullOrEmpty(ver))
            {
                ver = "5.0.0.1";
            }
            return ver;
        }
        /// <summary>
        /// 启动/停止客户端
        /// </summary>
        /// <param name="startSvr"></param>
        public static void OperateWindowsServer(bool startSvr)
        {
            if (startSvr)
            {
                execBatCommand(true);
            }
            else
            {
                execBatCommand(false);
            }
        }

        /// <summary>
        /// 获取客户端信息
        /// </summary>
        /// <returns></returns>
        public static ClientVersionModel GetClientVersionModel()
        {
            ClientVersionModel model = new ClientVersionModel();
            if (iniFileManager == null)
                iniFileManager = new IniFileManager(System.IO.Path.Combine(appPath, "version.ini"));
            // Each field is read as text from its section; nothing is parsed or checked here.
            model.ver = iniFileManager.iniReadValue("Info", "ver");
            model.dogid = iniFileManager.iniReadValue("Info", "dogid");
            model.verid = iniFileManager.iniReadValue("Info", "verid");
            model.sitesnum = iniFileManager.iniReadValue("Info", "sitesnum");
            model.time = iniFileManager.iniReadValue("Info", "time");
            model.updateZipFiles = iniFileManager.iniReadValue("Files", "updateZipFiles");
            model.ignoreversion = iniFileManager.iniReadValue("Other", "ignoreversion");
            return model;
        }
        /// <summary>
        /// 执行批处理命令
        /// </summary>
        /// <param name="startSvr"></param>
        private static void execBatCommand(bool startSvr)
        {
            Process DosProc = null;
            try
            {
                DosProc = new Process();
                DosProc.StartInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
                if (startSvr)
                {
                    // update.bat for true, uninstall.bat for false, both run with the program's
                    // base directory as working directory.
                    DosProc.StartInfo.FileName = "update.bat";
                }
                else
                {
                    DosProc.StartInfo.FileName = "uninstall.bat";
                }
                DosProc.StartInfo.Arguments = string.Format("");

                DosProc.StartInfo.CreateNoWindow = true;
                DosProc.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                DosProc.Start();
                //关闭客户端更新程序
                if (startSvr)
                {
                    // Starting the update ends this process at once with exit code 0 without
                    // waiting for the batch file; only the uninstall path waits for it to finish.
                    System.Environment.Exit(0);
                }
                DosProc.WaitForExit();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 杀死占用文件的进程
        /// </summary>
        public static void KillProcess(string filename)
        {
            try
            {
                // The comparison ignores case, so the running assembly's own file is skipped
                // whatever the spelling of its path.
                if (Assembly.GetExecutingAssembly().Location.ToString().ToLower() == filename.ToLower())
                {
                    return;
                }
                string fullname = Path.GetFileNameWithoutExtension(filename);                
                // Any base name containing "evlavan" in any letter case is skipped as well, so
                // such processes are left running.
                if(fullname.ToLower().Contains("evlavan"))
                {
                    return;
                }

                foreach (Process p in Process.GetProcesses())
                {
                    // Matches the whole process name against the file name without extension:
                    // "tool.exe" stops every process named "tool", and a failure to kill one ends
                    // the loop silently.
                    if (p.ProcessName.ToLower() == fullname.ToLower())
                    {
                        p.Kill();
                    }
                }
            }
            catch
            {               
            }
        }
        
        /// <summary>
        /// 比较版本号
        /// </summary>
        /// <param name="new_version"></param>
        /// <param name="old_version"></param>
        /// <returns></returns>
        public static bool CompareVersion(string new_version,string old_version)
        {
            try
            {
                // Null or empty input on either side returns false before any parsing.
                if (string.IsNullOrEmpty(new_version) || string.IsNullOrEmpty(old_version))
                    return false;


                // A string the Version type cannot parse, such as a single part or one with a
                // letter, makes its constructor throw, and the catch passes that exception on to
                // the caller.
                Version nversion = new Version(new_version);
                Version oversion = new Version(old_version);
                // Equal versions return false, and parts compare numerically: "5.0.10" beats
                // "5.0.9", and "5.0" counts as lower than "5.0.0".
                if (nversion > oversion)//是否需要更新
                {
                    return true;
                }
                return false;
            }
            catch(Exception er)
            {
                throw er;
            }
        }
    }
}
