using System;

namespace ElmeVia.Modules.ItemsManager
{
    /// <summary>
    /// 预存项目的列表类型（bill_prestore_item.i_item_list_type）：普通点单行与套餐之一行，
    /// 与结账合并套餐（CheckOutUtilsManager）写入的值相同
    /// </summary>
    internal static class StatusManager
    {
        public static class BillsItemType
        {
            public const string Order = "普通";
            public const string Gift = "之一";
        }
    }

    /// <summary>
    /// 退单用到的日志类别、日志级别和预存项目列表类型
    /// </summary>
    internal static class StaticValues
    {
        public static class LogClass
        {
            public const string LogSys_ItemManager = "项目管理";
        }

        public enum LogLevel
        {
            LogLevel0 = 0
        }

        public static class PrestoreItemType
        {
            /// <summary>套餐主体（其营业品项目的 v_relevance_key 为它的 v_dishes_key）</summary>
            public const string TaoCan = "对应";
            public const string Group = "组合";
            public const string OverNight = "过夜";
        }
    }

    /// <summary>
    /// 账单项目类型：超时加钟流水的 i_item_list_type 为 7（BillsManager.GetPrestoreItemsDDModelForOberTimeItem）
    /// </summary>
    internal enum BillItemType
    {
        加钟 = 7
    }

    internal static class StringHelper
    {
        /// <summary>
        /// null 作空串，去掉首尾空白
        /// </summary>
        public static string TrimNull(string value)
        {
            return value == null ? "" : value.Trim();
        }
    }
}
