/*
 * Defines log content kinds, business-number constants and message templates, and writes system
 * log rows through LoggerAndDataBackupManager. Both insert methods take the operator from the
 * current user's pk, or 1 when no one is logged in. Both set the log type to 2 when the business
 * number starts with RuleAutoHelper.i_inv_check_type, and to 1 otherwise. The transaction variant
 * hands the caller's open EF context through, so the log row joins that uncommitted transaction.
 */
using System;

namespace VeltaVia.Modules.LogManager
{
    /// <summary>
    /// 按操作写入系统日志时内容的种类
    /// </summary>
    public enum SystemLogEnumType
    {
        AddRoomTypeInfo,
        UpdateRoomTypeInfo
    }

    /// <summary>
    /// 系统日志记录类
    /// </summary>
    public class SystemLogger
    {
        // 日志业务编号（f_no）：原文本不在本程序的源码中，每个常量存放它自己的名字
        public const string EDITINFOR = "EDITINFOR";
        public const string EmpOperate = "EmpOperate";
        public const string OPERATE_TYPE_ACCESS = "OPERATE_TYPE_ACCESS";
        public const string S_SYS_UPDATA_BASE_INS_PARSE = "S_SYS_UPDATA_BASE_INS_PARSE";
        public const string UpdateReservationInfo = "UpdateReservationInfo";
        public const string ZENRAREN_ERROR_CODE_FACE_VIP = "ZENRAREN_ERROR_CODE_FACE_VIP";
        public const string moduleStaffBuy = "moduleStaffBuy";

        public static class SystemLoggerMenu
        {
            public const string GellocTC = "GellocTC";
            public const string H5OrderKey = "H5OrderKey";
            public const string HuiYuanChongZhi = "HuiYuanChongZhi";
        }

        /// <summary>日志级别</summary>
        public enum SystemLoggerType
        {
            Info,
            Warn
        }

        public static class LogEnum
        {
            public const string SalesLog = "SalesLog";
        }

        public static class LoggerType
        {
            public const string 排钟管理 = "排钟管理";
        }

        /// <summary>
        /// 日志内容的格式：{0} 操作员名称，{1} 工号，{2} 名称，{3} 编号
        /// </summary>
        public static string ParseLogMessage(SystemLogEnumType logType)
        {
            // Every branch uses the same four placeholders, so any log type can be formatted with
            // the same four arguments.
            switch (logType)
            {
                case SystemLogEnumType.AddRoomTypeInfo:
                    return "房间类型添加日志<操作员:{0},工号:{1},房间类型名称:{2},编号:{3}>操作";
                case SystemLogEnumType.UpdateRoomTypeInfo:
                    return "房间类型修改日志<操作员:{0},工号:{1},房间类型名称:{2},编号:{3}>操作";
                default:
                    return "<操作员:{0},工号:{1},名称:{2},编号:{3}>";
            }
        }

        /// <summary>
        /// 插入系统日志
        /// </summary>
        /// <param name="f_no">业务编号</param>
        /// <param name="content">操作内容</param>
        /// <param name="bills_no">订单编号</param>
        public static void InsertLoggerToSystem(string f_no, string content, int bills_no = 0)
        {
            // Falls back to operator 1 when no user is logged in.
            int v_user_no = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser == null ? 1
                : VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;

            int i_type = 1;
            // f_no must not be null, because StartsWith is called on it.
            if (f_no.StartsWith(RuleAutoHelper.i_inv_check_type))
            {
                i_type = 2;
            }

            GarviTro.BLL.SystemManagement.LoggerAndDataBackupManager.Instance.AddSystemLog(i_type, v_user_no, f_no, content, bills_no);
        }


        /// <summary>
        /// 插入系统日志(事物)
        /// </summary>
        /// <param name="f_no">业务编号</param>
        /// <param name="content">操作内容</param>
        /// <param name="bills_no">订单编号</param>
        /// <param name="trandb">传入的EF对象，该对象在调用该方法前已经实例化，并存在事物未提交</param>
        public static void InsertLoggerToSystemForTran(string f_no, string content, int bills_no, GarviTro.zenraren_vip_proEntitiesConn trandb)
        {
            int v_user_no = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser == null ? 1
                : VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;

            int i_type = 1;
            if (f_no.StartsWith(RuleAutoHelper.i_inv_check_type))
            {
                i_type = 2;
            }

            // Nothing is committed here; committing or rolling back remains the job of the caller
            // that owns trandb.
            GarviTro.BLL.SystemManagement.LoggerAndDataBackupManager.Instance.AddSystemLogForTran(i_type, v_user_no, f_no, content, bills_no, trandb);
        }

    }


}
