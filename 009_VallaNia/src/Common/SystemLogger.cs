/*
 * Writes a system log entry through LoggerAndDataBackupManager, choosing the user and log type
 * from the login state and the function number. Any exception is swallowed, so logging never
 * interrupts the caller.
 */
using System;
using GarviTro.BLL.SystemManagement;
using GarviTro.BLL.Login;

namespace VallaNia.Common
{
    public class SystemLogger
    {
        /// <summary>
        /// 功能编号前缀（符合时日志类型为2）
        /// </summary>
        private const string FunctionNoPrefix = "FUNCTION_PREFIX_PLACEHOLDER";

        /// <summary>
        /// 插入异常日志
        /// </summary>
        /// <param name="f_no"></param>
        /// <param name="content"></param>
        /// <param name="bills_no">业务ID</param>
        public static void InsertLoggerToSystem(string f_no, string content,int bills_no)
        {
            try
            {
                // Empty or null content is dropped without writing anything.
                if (string.IsNullOrEmpty(content)) return;

                //未登录时使用默认用户
                int user_pk = LoginManager.Instance.getLoginerUserPK();
                // With no logged-in user (pk 0), the entry is attributed to user pk 1.
                if (user_pk == 0)
                {
                    user_pk = 1;
                }
                int type_pk = 1;
                // Function numbers that begin with the prefix are logged as type 2; all others are
                // type 1.
                if (f_no.StartsWith(FunctionNoPrefix))
                {
                    type_pk = 2;
                }

                // Content is cut to its first 255 characters, so a 300-character message loses its
                // last 45.
                if (content.Length > 255)
                {
                    content = content.Substring(0, 255);
                }

                LoggerAndDataBackupManager.Instance.AddSystemLog(type_pk, user_pk, f_no, content, bills_no);

            }
            catch
            {
                return;
            }
        }
    }
}
