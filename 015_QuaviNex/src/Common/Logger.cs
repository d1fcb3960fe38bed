using System;
using System.IO;

namespace QuaviNex.Common
{
    /// <summary>
    /// A separate text log for one kind of device traffic: one file a day,
    /// &lt;app dir&gt;/Log/&lt;name&gt;_yyyyMMdd.log. Before InitLogger nothing is written.
    /// </summary>
    public class Logger
    {
        private static readonly object lockObj = new object();

        private static string logFile = "";

        public static bool IsInitLogger { get; private set; }

        public static void InitLogger(string name)
        {
            lock (lockObj)
            {
                logFile = InitFile(name);
                IsInitLogger = true;
            }
        }

        public static void Write(string message)
        {
            Write(LogLevel.NORMAL, message);
        }

        public static void Write(LogLevel level, string message)
        {
            if (!IsInitLogger)
            {
                return;
            }
            lock (lockObj)
            {
                Append(logFile, level, message);
            }
        }

        internal static string InitFile(string name)
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name + "_");
        }

        internal static void Append(string filePrefix, LogLevel level, string message)
        {
            File.AppendAllText(filePrefix + DateTime.Now.ToString("yyyyMMdd") + ".log",
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + level + "] " + message + Environment.NewLine);
        }
    }

    /// <summary>
    /// The log of the HTTP uploads, kept apart from Logger in the same way.
    /// </summary>
    public class HttpLogerHelper
    {
        private static readonly object lockObj = new object();

        private static string logFile = "";

        public static bool IsInitLogger { get; private set; }

        public static void InitLogger(string name)
        {
            lock (lockObj)
            {
                logFile = Logger.InitFile(name);
                IsInitLogger = true;
            }
        }

        public static void Write(LogLevel level, string message)
        {
            if (!IsInitLogger)
            {
                return;
            }
            lock (lockObj)
            {
                Logger.Append(logFile, level, message);
            }
        }
    }
}
