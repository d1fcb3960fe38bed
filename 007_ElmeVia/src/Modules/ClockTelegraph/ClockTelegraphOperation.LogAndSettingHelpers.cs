using System.Windows;
using System.Data.SqlClient;
using System.Data.Entity;

using GarviTro;
using QuaviNex;
using ObleTra;
using System.Drawing.Printing;
using ElmeVia.Modules.SchedulingManager;
using QuaviNex.Common;
using ElmeVia.Modules.LogManager;
using QuaviNex.Log;

namespace ElmeVia.Modules.ClockTelegraph
{
    public partial class ClockTelegraphOperation
    {
        /// <summary>
        /// 写钟台操作日志
        /// </summary>
        private void ErrorLog(string log)
        {
            LogHelper.WriteError(log);
        }

        /// <summary>
        /// 写操作记录：模块、操作、房台、内容与操作人写入系统日志
        /// </summary>
        private void AddOperationLog(string module, string operation, object room, string content, string operatorName)
        {
            SystemLogger.InsertLoggerToSystem(operation, string.Format("{0} {1} 房台:{2} {3} 操作人:{4}", module, operation, room, content, operatorName));
        }

        /// <summary>
        /// 读取程序配置项（appSettings），没有时为空
        /// </summary>
        private static string GetConfigValue(string key)
        {
            return CFConfigHelper.GetAppConfig(key) ?? "";
        }

        private static string ReadSettingValue(string key)
        {
            return GetConfigValue(key);
        }

        /// <summary>
        /// 报钟器显示方式：1 排钟结果截取前 15 位、选钟显示“待选钟房间”；其他截取前 3 位、显示“选钟房间”
        /// </summary>
        private static int deviceDisplayMode;

        /// <summary>
        /// 写钟台日志
        /// </summary>
        private static void WriteLog(string log)
        {
            LogHelper.WriteError(log);
        }

        /// <summary>
        /// 布草器/报钟器操作信息写入日志
        /// </summary>
        private void PrintRemoteMessage(string message)
        {
            LogHelper.WriteError(message);
        }

        /// <summary>
        /// 开台账单号（同 StartOpenTable）
        /// </summary>
        private string CreateBillNo()
        {
            return System.Guid.NewGuid().ToString();
        }
    }
}
