namespace GarviTro.Common
{
    using System;
    using System.IO;

    /// <summary>
    /// The local log file the system log falls back to when the sys_log table cannot be written:
    /// one text file a day under Log\ in the application folder, one time-stamped line per entry
    /// with its ZenrarenLoaclLogLevel. Before InitLogger, Write writes nothing.
    /// </summary>
    public class LocalLoggerHelper
    {
        private static string logPath = "";

        private static object lockObj = new object();

        public static bool IsInitLogger { get; private set; }

        public static void InitLogger()
        {
            logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
            if (!Directory.Exists(logPath))
            {
                Directory.CreateDirectory(logPath);
            }
            IsInitLogger = true;
        }

        public static void Write(ZenrarenLoaclLogLevel level, string message)
        {
            if (!IsInitLogger)
            {
                return;
            }
            lock (lockObj)
            {
                string fileName = Path.Combine(logPath, "SysLog_" + DateTime.Now.ToString("yyyyMMdd") + ".log");
                File.AppendAllText(fileName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + level + "] " + message + Environment.NewLine);
            }
        }
    }
}
