/*
 * Writes one system log entry through LoggerAndDataBackupManager, tagged with the current user and
 * a log type taken from the operation code, with content cut to 255 characters; any exception is
 * swallowed so logging never reaches the caller.
 */
using QuaviNex.ConstDefineHelper;
using ElmeVia.Modules.StaticVariables;
using System;
using GarviTro.BLL.SystemManagement;

namespace ElmeVia.Modules.LogManager
{
    /// <summary>
    /// 系统日志记录类
    /// </summary>
    public class SystemLogger
    {
        /// <summary>
        /// 插入系统日志
        /// </summary>
        /// <param name="f_no">操作类型</param>
        /// <param name="content">消息内容</param>
        /// <param name="bills_no">单据号</param>
        public static void InsertLoggerToSystem(string f_no, string content, int bills_no = 0)
        {
            try
            {
                // Empty or null content writes nothing.
                if (string.IsNullOrEmpty(content))
                {
                    return;
                }

                int userId;
                if (PublicVariables.CurrentUser != null)
                {
                    userId = PublicVariables.CurrentUser.pk;
                }
                else
                {
                    // With no logged-in user the entry is attributed to user id 1.
                    userId = 1;
                }

                int log_type = 1;
                // Operation codes beginning with LoggerType.MEMBER_MANAGER are stored as type 2,
                // all others as type 1; a null f_no throws here and ends in the empty catch.
                if (f_no.StartsWith(LoggerType.MEMBER_MANAGER))
                    log_type = 2;
                // For example, a 300-character message is stored as its first 255 characters.
                if (content.Length > 255) content = content.Substring(0, 255);

                bool result = LoggerAndDataBackupManager.Instance.AddSystemLog(log_type, userId, f_no, content, bills_no);
            }
            catch
            {

            }
        }
    }
}
