namespace GarviTro.Common
{
    /// <summary>
    /// 本地日志级别
    /// </summary>
    public enum ZenrarenLoaclLogLevel
    {
        /// <summary>
        /// 调试日志
        /// </summary>
        DEBUG = 0,
        /// <summary>
        /// 普通日志
        /// </summary>
        NORMAL = 1,
        /// <summary>
        /// 异常日志
        /// </summary>
        WARNING = 2,
        /// <summary>
        /// 错误日志
        /// </summary>
        ERROR = 3,
        /// <summary>
        /// 灾难日志
        /// </summary>
        CRITICAL = 4
    }
 }
