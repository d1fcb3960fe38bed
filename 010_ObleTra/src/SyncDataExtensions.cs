using System;
using QuaviNex.Common;

namespace ObleTra
{
    /// <summary>
    /// 数据转换扩展方法
    /// </summary>
    public static class SyncDataExtensions
    {
        /// <summary>
        /// 字符串转整数，不能转换时返回默认值
        /// </summary>
        public static int ToInt(this string value, int defaultValue)
        {
            int result;
            return int.TryParse(value, out result) ? result : defaultValue;
        }

        /// <summary>
        /// 实体转为日志文本
        /// </summary>
        public static string modelToString(this object model)
        {
            return model.ToJson();
        }
    }
}

namespace ObleTra.Modules
{
    public partial class BaseDataManager
    {
        /// <summary>
        /// 字符串是否为空或空白
        /// </summary>
        private static bool IsBlankStr(string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }
    }
}
