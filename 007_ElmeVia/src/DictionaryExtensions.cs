using System.Collections.Generic;
using GarviTro.Common;

namespace ElmeVia
{
    /// <summary>
    /// 字典取值的扩展写法 dic.getDicValue(key)，取值规则见 DataExtensions.getDicValue
    /// </summary>
    public static class DictionaryExtensions
    {
        public static string getDicValue(this Dictionary<string, object> indentDic, string key)
        {
            return DataExtensions.getDicValue(indentDic, key);
        }
    }
}
