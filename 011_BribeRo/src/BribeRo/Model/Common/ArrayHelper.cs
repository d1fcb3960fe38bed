/*
 * Looks up a value by key in an array of "key:value" strings, and returns an empty string when no
 * entry matches.
 */
using System;

namespace BribeRo.Model.Common
{
    /// <summary>
    /// 数组帮助类
    /// </summary>
    public static class ArrayHelper
    {
        /// <summary>
        /// 从呼叫器的"键:值"字符串数组中按键取值
        /// </summary>
        public static string GetValue(this string[] datas,string key)
        {
            string result = "";
            for (int i = 0; i < datas.Length; i++)
            {
                string[] tempDatas = datas[i].Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                // Entries are skipped if they have no colon, an empty key or value, or a second
                // colon (e.g. "t:1:2" splits into three parts).
                if (tempDatas.Length == 2)
                {
                    if (tempDatas[0] == key)
                    {
                        // The loop does not stop at a match, so when a key repeats, the last
                        // matching entry wins.
                        result = tempDatas[1];
                    }
                }
            }
            return result;
        }
    }
}
