using VeltaVia.Modules.LogManager;

namespace VeltaVia
{
    /// <summary>
    /// 设备操作记录：以标题为业务编号写入系统日志
    /// </summary>
    public static class LogRecord
    {
        public static void Info(string text, string title)
        {
            SystemLogger.InsertLoggerToSystem(title, text);
        }
    }
}
