using System.Text.RegularExpressions;

namespace VeltaVia
{
    /// <summary>
    /// 字符串扩展：名称输入时的特殊字符判断
    /// </summary>
    public static class StringExtendClass
    {
        /// <summary>
        /// 含有标点或符号（含全角符号）时为 true；汉字、字母、数字、空白、下划线和横线不算特殊字符
        /// </summary>
        public static bool IsSpecialChar(this string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }
            return Regex.IsMatch(str, @"[^\w\s\-]");
        }
    }
}
