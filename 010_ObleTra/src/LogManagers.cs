using QuaviNex.Log;

namespace ObleTra
{
    /// <summary>
    /// Log entry point of the message-queue threads: every message goes to the program's log
    /// (LogHelper), errors as errors and the rest as information.
    /// </summary>
    public class ZENRARENLogManager
    {
        public enum LOGTYPE
        {
            FILE
        }

        public enum LOGLEVEL
        {
            INFO,
            ERROR
        }

        public static void ZENRARENLogMessage(LOGTYPE type, LOGLEVEL level, string message)
        {
            if (level == LOGLEVEL.ERROR)
                LogHelper.WriteErrorLog(typeof(ZENRARENLogManager), message);
            else
                LogHelper.WriteInfoLog(typeof(ZENRARENLogManager), message);
        }
    }

    /// <summary>
    /// Log files the data managers write sync notes to.
    /// </summary>
    public enum LogFile
    {
        System,
        GotScsynInfo
    }

    public class LogManager
    {
        public static void WriteLog(LogFile file, string message)
        {
            LogHelper.WriteLog(file.ToString(), message, 0);
        }
    }

    /// <summary>
    /// Log of the changes applied from the message queue.
    /// </summary>
    public class RabbitMqLog
    {
        public static void Debug(string message)
        {
            LogHelper.WriteDebugLog(typeof(RabbitMqLog), message);
        }
    }
}
