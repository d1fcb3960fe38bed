/*
 * Splits a delimited string into a list of ints or of strings, dropping empty pieces; both methods
 * return an empty list instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace VeltaVia.Modules.Common
{
    public class Utils
    {
        /// <summary>
        /// 分割内容为整数集合
        /// </summary>
        /// <param name="splitContent"></param>
        /// <param name="splitChar"></param>
        /// <returns></returns>
        public static List<int> GetIntFormStringSplit(string splitContent, char splitChar)
        {
            List<int> ints = new List<int>();
            // A null input, or any piece that int.Parse rejects, makes the whole result empty
            // rather than partial: "1,,2" gives [1,2], but "1,a,2" gives [].
            try
            {
                //分割字符串
                int[] array = Array.ConvertAll(splitContent.Split(new char[] { splitChar }, StringSplitOptions.RemoveEmptyEntries), new Converter<string, int>((a) => { return int.Parse(a); }));
                //生成分割
                if (array != null)
                {
                    ints = array.ToList();
                }
            }
            catch
            {
            }

            return ints;
        }

        /// <summary>
        /// 分割内容为字符串集合
        /// </summary>
        /// <param name="splitContent"></param>
        /// <param name="splitChar"></param>
        /// <returns></returns>
        public static List<string> GetListFormStringSplit(string splitContent, char splitChar)
        {
            List<string> strList = new List<string>();
            // A null input lands in the catch and yields an empty list. Pieces are kept as they
            // are, so "a, b" split on ',' gives "a" and " b".
            try
            {
                //分割字符串
                string[] array = splitContent.Split(new char[] { splitChar }, StringSplitOptions.RemoveEmptyEntries);
                //生成分割
                if (array != null)
                {
                    strList = array.ToList();
                }
            }
            catch
            {
            }
            return strList;
        }
    }
}
