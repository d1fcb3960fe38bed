using System;

namespace VeltaVia
{
    /// <summary>
    /// 日期计算
    /// </summary>
    public static class DateTimeExtension
    {
        /// <summary>上个月的第一天（零点）</summary>
        public static DateTime FirstDayOfPreviousMonth(this DateTime date)
        {
            return new DateTime(date.Year, date.Month, 1).AddMonths(-1);
        }

        /// <summary>上个月的最后一天（零点）</summary>
        public static DateTime LastDayOfPreviousMonth(this DateTime date)
        {
            return new DateTime(date.Year, date.Month, 1).AddDays(-1);
        }
    }

    /// <summary>
    /// 数值计算
    /// </summary>
    public static class NumberExtension
    {
        /// <summary>两个秒数之差的绝对值（空值仍为空）</summary>
        public static int? Duration(this int? value)
        {
            return value.HasValue ? Math.Abs(value.Value) : (int?)null;
        }
    }

    /// <summary>
    /// 输入格式判断
    /// </summary>
    public static class CommonFormat
    {
        /// <summary>是否为数字（可带小数点和负号）</summary>
        public static bool IsNumber(string text)
        {
            decimal value;
            return !string.IsNullOrEmpty(text) && decimal.TryParse(text, out value);
        }
    }

    /// <summary>
    /// 打印请求（PrintManager.PrintBillCheckInfo 的 JSON）中的键名，与 VallaNia 解析的 CheckOutRequestParameter 对应
    /// </summary>
    public static class JsonFont
    {
        public const string Model = "billCheckPrintModel";
        public const string PrintViewPreSource = "checkOutPrintSource";
        public const string IsPreview = "isPreview";
        public const string IsBankCard = "isBankCard";
        public const string PrintCount = "printCount";
        public const string PrintRewriteDD = "printRewriteDD";
        public const string PrintRemind = "printRemind";
    }

    /// <summary>
    /// 老板端/云端消息已读后通知前台状态栏刷新
    /// </summary>
    public static class WelleNorServerHelper
    {
        public delegate void ReFreshReadBossMessageHandler();

        public static ReFreshReadBossMessageHandler RefreshReadBossMessage;
    }
}
