using System;
using System.IO;
using System.Windows.Forms;
using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using QuaviNex.Common;

namespace QuaviNex.Log
{
    /// <summary>
    /// The program's log. Every entry goes through log4net to a daily file under
    /// &lt;app dir&gt;/Log/&lt;logger type&gt;/yyyy-MM-dd.log. InitLogger picks the logger type once at start;
    /// a write before it logs as ClientLog.
    /// </summary>
    public class LogHelper
    {
        private static readonly object m_initLock = new object();

        private static bool m_isInit;

        private static readonly LogHelper m_instance = new LogHelper();

        private LogHelper()
        {
        }

        /// <summary>
        /// Function numbers that SystemLogger stores with an entry of the system log.
        /// </summary>
        public static class LogModule
        {
            public const string BaseInfo = "基础信息";
        }

        public static LogHelper Instance
        {
            get { return m_instance; }
        }

        /// <summary>
        /// The folder the log files of this run go to.
        /// </summary>
        private static string m_logDirectory;

        /// <summary>
        /// Sets up the log files for one kind of program (client, server host, ...). Only the first
        /// call takes effect.
        /// </summary>
        public static void InitLogger(SoftVersion.LoggerType loggerType)
        {
            lock (m_initLock)
            {
                if (m_isInit)
                {
                    return;
                }
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", loggerType.ToString());
                Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository(typeof(LogHelper).Assembly);
                PatternLayout layout = new PatternLayout("%date [%thread] %-5level %logger - %message%newline%exception");
                layout.ActivateOptions();
                RollingFileAppender appender = new RollingFileAppender();
                appender.File = dir + Path.DirectorySeparatorChar;
                appender.AppendToFile = true;
                appender.RollingStyle = RollingFileAppender.RollingMode.Date;
                appender.DatePattern = "yyyy-MM-dd'.log'";
                appender.StaticLogFileName = false;
                appender.Encoding = System.Text.Encoding.UTF8;
                appender.LockingModel = new FileAppender.MinimalLock();
                appender.Layout = layout;
                appender.ActivateOptions();
                hierarchy.Root.AddAppender(appender);
                hierarchy.Root.Level = log4net.Core.Level.All;
                hierarchy.Configured = true;
                m_logDirectory = dir;
                m_isInit = true;
            }
        }

        public static ILog GetLogger(Type type)
        {
            EnsureInit();
            return LogManager.GetLogger(typeof(LogHelper).Assembly, type);
        }

        private static ILog GetLogger(string name)
        {
            EnsureInit();
            return LogManager.GetLogger(typeof(LogHelper).Assembly, name);
        }

        private static void EnsureInit()
        {
            if (!m_isInit)
            {
                InitLogger(SoftVersion.LoggerType.ClientLog);
            }
        }

        public static void WriteDebugLog(Type type, string msg)
        {
            GetLogger(type).Debug(msg);
        }

        public static void WriteInfoLog(Type type, string msg)
        {
            GetLogger(type).Info(msg);
        }

        public static void WriteInfoLog(string source, string msg, int billsNo)
        {
            GetLogger(source).Info(msg);
        }

        public static void WriteWarningLog(Type type, string msg, Exception ex)
        {
            GetLogger(type).Warn(msg, ex);
        }

        public static void WriteErrorLog(Type type, string msg, Exception ex)
        {
            GetLogger(type).Error(msg, ex);
        }

        public static void WriteErrorLog(Type type, string msg)
        {
            GetLogger(type).Error(msg);
        }

        public static void WriteErrorLog(string source, string msg)
        {
            GetLogger(source).Error(msg);
        }

        public static void WriteErrorLog(Exception ex, string methodInfo)
        {
            GetLogger(methodInfo).Error(ex == null ? "" : ex.Message, ex);
        }

        public static void WriteError(string msg)
        {
            GetLogger(typeof(LogHelper)).Error(msg);
        }

        public void WriteDebug(string msg)
        {
            GetLogger(typeof(LogHelper)).Debug(msg);
        }

        public static void WriteLog(string msg)
        {
            GetLogger(typeof(LogHelper)).Info(msg);
        }

        public static void WriteLog(Exception ex)
        {
            GetLogger(typeof(LogHelper)).Error(ex == null ? "" : ex.Message, ex);
        }

        public static void WriteLog(Type type, string msg)
        {
            GetLogger(type).Info(msg);
        }

        public static void WriteLog(string source, string msg, int billsNo)
        {
            GetLogger(source).Info(msg);
        }

        public static void writeLog(string source, string msg, int billsNo)
        {
            WriteLog(source, msg, billsNo);
        }

        public static void WriteOperateLog(string source, string msg, int billsNo)
        {
            GetLogger("Operate." + source).Info(msg);
        }

        public static void YtLog(string source, string msg, int billsNo)
        {
            GetLogger("Yt." + source).Info(msg);
        }

        public static void WriteUserOperateLog(string msg, int billsNo)
        {
            GetLogger("UserOperate").Info(msg);
        }

        public static void WriteUserErrorLog(string title, string msg)
        {
            GetLogger("UserError").Error(title + ":" + msg);
        }

        public static void writeSystemCustomLog(string msg)
        {
            GetLogger("SystemCustom").Info(msg);
        }

        /// <summary>
        /// Writes one line to its own file &lt;log dir&gt;/&lt;fileName&gt;.log, beside the daily logs.
        /// </summary>
        public static void WriteLogToFile(string msg, string fileName)
        {
            EnsureInit();
            lock (m_initLock)
            {
                Directory.CreateDirectory(m_logDirectory);
                File.AppendAllText(Path.Combine(m_logDirectory, fileName + ".log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + msg + Environment.NewLine);
            }
        }

        /// <summary>
        /// Records that a table's data was changed.
        /// </summary>
        public static void TblObjectIsModifiedSendEamil()
        {
            GetLogger("TblObjectModified").Info("table object is modified");
        }

        public static void ShowMessageBox(string msg, string caption)
        {
            GetLogger("ShowMessage").Info(caption + ":" + msg);
            MessageBox.Show(msg, caption);
        }

        public static void WriteShowLog(string msg, string caption)
        {
            ShowMessageBox(msg, caption);
        }

        /// <summary>
        /// Asks the user to confirm; true when the answer is OK.
        /// </summary>
        public static bool WriteConfirmLog(string msg, string caption)
        {
            GetLogger("ShowMessage").Info(caption + ":" + msg);
            return MessageBox.Show(msg, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK;
        }
    }
}
