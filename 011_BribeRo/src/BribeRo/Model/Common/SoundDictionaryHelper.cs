/*
 * Turns a lowercase letter string into a string of tab-prefixed characters by looking up every
 * substring in a shared table of letter-sequence keys. GetSoundChar first makes sure the static
 * table in PublicVariables is filled. It builds it from GetSoundDictionary only when the table is
 * null or empty, so a non-empty table assigned elsewhere beforehand is used instead. It then asks
 * GetSepatare for every contiguous substring of the input, ordered by start position and then by
 * growing length, and keeps those that are keys. Each kept key's numeric value becomes one
 * character, shifted down by one when the shared BellVsrsion setting is zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using BribeRo.Model.Common;
using BribeRo.StaticVariables;

namespace BribeRo.Model.Common
{
    /// <summary>
    /// 返回英文声群对应的字符.运筑声群字典
    /// </summary>
    public class SoundDictionaryHelper
    {
        /// <summary>
        /// 声群字符,获取声群字符.此声群字符就可以调用控件内置方法进行显示了
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static string GetSoundChar(string content)
        {
            // The builder collects one tab plus one character per matched substring, in the order
            // GetSepatare lists them.
            StringBuilder sb = new StringBuilder();
            // Only a null or empty shared table is replaced; a non-empty one, whatever its
            // contents, is used as it stands, so this method fills the table at most once while it
            // stays non-empty.
            if (PublicVariables.JXDBellDeviceSound_Dic == null || PublicVariables.JXDBellDeviceSound_Dic.Count == 0) //建议,声群字典.初始化过后将不为空
            {
                // The freshly built table is stored in the static field, so later calls from
                // anywhere reuse this instance rather than building the table again.
                PublicVariables.JXDBellDeviceSound_Dic = GetSoundDictionary();
            }
            // Every substring is tried, not a longest-match split, so one syllable yields several
            // matches: for "ban" the list is "b","ba","ban","a","an","n", and all six are keys
            // here (2, 27, 69, 1, 91, 23). Null content throws when GetSepatare reads its Length;
            // empty content gives an empty list and therefore an empty result.
            List<string> list = GetSepatare(content);
            // The offset is 1 when BellVsrsion is 0 and 0 for any other value, so the same table
            // yields characters one code lower on version 0.
            int index = PublicVariables.BellVsrsion == 0 ? 1 : 0;
            foreach (var item in list)
            {
                // The dictionary uses its default ordinal, case-sensitive comparer, so uppercase
                // input and substrings that are not keys, such as "zh" or "ng", are skipped
                // without output.
                if (!PublicVariables.JXDBellDeviceSound_Dic.ContainsKey(item))
                {
                    continue;
                }
                // When the value cannot be parsed, TryParse leaves ss at 0, which the following
                // check drops, so the boolean result is not needed.
                int.TryParse(PublicVariables.JXDBellDeviceSound_Dic[item], out int ss); //String to Int
                // Only positive values are emitted; zero, negative or unparsable table values
                // produce nothing for that substring.
                if (ss > 0)
                {
                    // Each emitted character is preceded by a tab, so the result is exactly twice
                    // as long as the number of emitted matches. Example: "ba" with BellVsrsion 0
                    // gives "b"→2, "ba"→27, "a"→1, emitting tab,(char)1, tab,(char)26,
                    // tab,(char)0.
                    sb.Append('\t');
                    // The integer is cast directly to a UTF-16 code unit after subtracting the
                    // version offset; with offset 0, "ban" would give (char)69, shown as 'E'.
                    sb.Append((char)(ss - index));
                }
            }
            // Returns an empty string when no substring matched a key with a positive value.
            return sb.ToString();
        }

        /// <summary>
        /// 获取一段字母的所有升序排列语素
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static List<string> GetSepatare(object str)
        {
            /**
             * 这里的任务：获取所有的按照顺序排序的字母
             * */
            var list = new List<string>();
            // The argument is cast to string, so a non-string object throws InvalidCastException
            // and null throws NullReferenceException when Length is read.
            int iMaxLength = ((string)str).Length;
            // The outer index i is the start position of each substring; every start from 0 to
            // length minus one is visited once.
            for (int i = 0; i < iMaxLength; i++)
            {
                // iRange is the substring length, reset to 1 for each start so the shortest
                // substring at position i is listed first.
                int iRange = 1;
                // The counter m only bounds the iterations; the real stop is the check below,
                // which allows lengths 1 through iMaxLength - i. A string of length n therefore
                // yields n(n+1)/2 substrings, for example 6 for "ban" and 21 for "zhuang".
                for (int m = i; m <= iMaxLength; m++)
                {
                    // When i is the last index, only length 1 passes, so the final letter is
                    // always listed on its own.
                    if (iRange > iMaxLength - i)
                    {
                        break;
                    }
                    // Substring(i, iRange) stays in range because iRange never exceeds iMaxLength
                    // - i when this line runs.
                    var item = ((string)str).Substring(i, iRange);
                    if (!string.IsNullOrEmpty(item))
                    {
                        list.Add(item);
                    }
                    iRange++;
                }
            }

            // Repeated substrings are kept, so in "aba" both "a" entries are returned and each is
            // looked up and emitted separately by GetSoundChar.
            return list;
        }

        /// <summary>
        /// 获取声群字典
        /// </summary>
        /// <returns></returns>
        private static Dictionary<string, string> GetSoundDictionary()
        {
            // Builds a new dictionary on every call. Its keys are lowercase letter sequences of
            // one to six letters, and its values are decimal integer strings. Several keys share a
            // value, for example "chai" and "duan" both map to "155", so different substrings can
            // produce the same character. Because the collection initializer calls Add for each
            // pair, any key listed twice would throw ArgumentException when the dictionary is
            // built.
            return new Dictionary<string, string>()
            {
                {"a","1" },
                { "ai","65"},
                { "an","91"},
                { "ang","92"},
                { "ao","94"},
                { "b","2"  },
                { "ba","27" },
                { "bai","66"},
                { "ban","69"},
                { "bang","71"},
                { "bao","78" },
                { "bei","85" },
                { "ben","87" },
                { "beng","90" },
                { "bi","17" },
                { "bian","44" },
                { "biao","37" },
                { "bie","54"},
                { "bin","64" },
                { "bing","36" },
                { "bo","26" },
                { "bu","29" },
                { "c","36" },
                { "ca","108"},
                { "cai","149"},
                { "can","172"},
                { "cang","175"},
                { "cao","178"},
                { "ce","160"},
                { "cen","182"},
                { "ceng","183"},
                { "ch","20" },
                { "cha","95" },
                { "chai","155"},
                { "chan","176"},
                { "chang","180"},
                { "chao","170"},
                { "che","173"},
                { "chen","184"},
                { "cheng","187"},
                { "chi","7" },
                { "chong","32"},
                { "chou","35" },
                { "chu","24" },
                { "chua","111"},
                { "chuai","168"},
                { "chuan","188"},
                { "chuang","191"},
                { "chui","193"},
                { "chun","195"},
                { "chuo","162"},
                { "ci","43" },
                { "cong","196" },
                { "cou","122" },
                { "cu","57" },
                { "cuan","197" },
                { "cui","179" },
                { "cun","192" },
                { "cuo","167" },
                { "d","3"},
                { "da","13" },
                { "dai","55" },
                { "dan","61" },
                { "dang","63" },
                { "dao","76" },
                { "de","104" },
                { "dei","97" },
                { "deng","84" },
                { "di","22" },
                { "dia","116"},
                { "dian","46" },
                { "diao","49" },
                { "die","59" },
                { "ding","39" },
                { "diu","98" },
                { "dong","31" },
                { "dou","58" },
                { "du","34" },
                { "duan","155" },
                { "dui","119" },
                { "dun","131" },
                { "duo","119" },
                { "e","2" },
                { "eh","104" },
                { "ei","160"},
                { "en","115"},
                { "eng","150"},
                { "er","11" },
                { "f","6"   },
                { "fa","26" },
                { "fan","46" },
                { "fang","48" },
                { "fei","56" },
                { "fen","59" },
                { "feng","33" },
                { "fo","111" },
                { "fou","133"},
                { "fu","25"  },
                { "g","4" },
                { "ga","9" },
                { "gai","40" },
                { "gan","45" },
                { "gang","51" },
                { "gao","70" },
                { "ge","39" },
                { "gei","74" },
                { "gen","80"},
                { "geng","82"},
                { "gong","18" },
                { "gou","40" },
                { "gu","21" },
                { "gua","68"},
                { "guai","88"},
                { "guan","93"},
                { "guang","98"},
                { "gui","62" },
                { "gun","88" },
                { "guo","69" },
                { "h","5"  },
                { "ha","10" },
                { "hai","31" },
                { "han","36" },
                { "hang","42" },
                { "hao","55" },
                { "he","43" },
                { "hei","61"},
                { "hen","68"},
                { "heng","72"},
                { "hong","28"},
                { "hou","52"  },
                { "hu","22" },
                { "hua","49"},
                { "huai","59"},
                { "huan","62"},
                { "huang","66" },
                { "hui","53" },
                { "hun","57" },
                { "huo","52" },
                { "i","51" },
                { "j","8" },
                { "ji","19" },
                { "jia","22"},
                { "jian","23" },
                { "jiang","26" },
                { "jiao","21" },
                { "jie","18" },
                { "jin","10" },
                { "jing","11" },
                { "jiong","45" },
                { "jiu","14" },
                { "ju","31" },
                { "juan","33" },
                { "jue","27" },
                { "jun","29" },
                { "k","9" },
                { "ka","101" },
                { "kai","137" },
                { "kan","156" },
                { "kang","160" },
                { "kao","183" },
                { "ke","154" },
                { "kei","173"},
                { "ken","178"},
                { "keng","180"},
                { "kong","105"},
                { "kou","131"},
                { "ku","97" },
                { "kua","142"},
                { "kuai","158"},
                { "kuan","166"},
                { "kuang","171"},
                { "kui","149"},
                { "kun","158"},
                { "kuo","149"},
                { "l","10" },
                { "la","47" },
                { "lai","83" },
                { "lan","108" },
                { "lang","122" },
                { "lao","148" },
                { "le","125" },
                { "lei","142" },
                { "leng","156"},
                { "li","28" },
                { "lian","71" },
                { "liang","79" },
                { "liao","76" },
                { "lie","100" },
                { "lin","54" },
                { "ling","61" },
                { "liu","62" },
                { "lo","122" },
                { "lou","142" },
                { "lu","58" },
                { "lv","20"   },
                { "luan","147" },
                { "lve","113" },
                { "lue","111" },
                { "lun","127" },
                { "luo","122" },
                { "m","11" },
                { "ma","51" },
                { "mai","83"},
                { "man","104"},
                { "mang","108"},
                { "mao","124" },
                { "me","119" },
                { "mei","124" },
                { "men","133" },
                { "meng","134" },
                { "mi","68" },
                { "mian","111"},
                { "miao","108" },
                { "mie","117"},
                { "min","130" },
                { "ming","132" },
                { "miu","131"},
                { "mo","112" },
                { "mou","153"},
                { "mu","105" },
                { "n","23" },
                { "na","73" },
                { "nai","112" },
                { "nan","133"},
                { "nang","140"},
                { "nao","144" },
                { "ne","141"},
                { "nei","145" },
                { "nen","147"},
                { "neng","148"},
                { "ni","91" },
                { "nian","140" },
                { "niang","147" },
                { "niao","142" },
                { "nie","145" },
                { "nin","154"},
                { "ning","148" },
                { "niu","143" },
                { "nong","152" },
                { "nou","160"},
                { "nu","132" },
                { "nv","114" },
                { "nuan","163"},
                { "nue","152"},
                { "nuo","152" },
                { "o","91" },
                { "ong","96" },
                { "ou","98"},
                { "p","12" },
                { "pa","65" },
                { "pai","107"},
                { "pan","122"},
                { "pang","125"},
                { "pao","138" },
                { "pei","139" },
                { "pen","143"},
                { "peng","144"},
            { "pi","82" },
            { "pian","128"},
            { "piao","129"},
            { "pie","136"},
            { "pin","141"},
            { "ping","142"},
            { "po","133"},
            { "pou","157"},
            { "pu","130"},
            { "q","13"   },
                { "qi","84" },
                { "qia","130"},
                { "qian","132"},
                { "qiang","137"},
                { "qiao","134"},
                { "qie","132"},
                { "qin","137"},
                { "qing","140"},
                { "qiong","165"},
                { "qiu","144" },
                { "qu","153" },
                { "quan","158"},
                { "que","157"},
                { "qun","169"},
                { "r","15"    },
                { "ran","146"},
                { "rang","149"},
            { "rao","150"},
            { "re","151"},
            { "ren","152"},
            { "reng","155"},
            { "ri","76"},
            { "rong","155"},
                { "rou","156"},
                { "ru","142"},
                { "ruan","161" },
                { "rui","156" },
                { "run","160"  },
                { "ruo","155"   },
                { "s","16" },
            { "sa","66"},
                { "sai","112"},
                { "san","129"},
                { "sang","132" },
                { "sao","135"},
                { "se","127"},
                { "sen","139"},
                { "seng","140"},
                { "sha","103" },
                { "shai","130"},
                { "shan","149"},
                { "shang","152" },
                { "shao","149"},
                { "she","152"   },
                { "shei","128"},
                { "shen","156"},
                { "sheng","164"},
            { "shi","57"},
                { "shou","134"},
                { "shu","112"},
                { "shua","141"},
                { "shuai","152" },
                { "shuan","161" },
                { "shuang","162" },
                { "shui","136"},
                { "shun","157"},
                { "shuo","149" },
            { "si","43"},
                { "song","172"},
                { "sou","157"},
                { "su","137" },
                { "suan","157" },
                { "sui","142" },
                { "sun","160"},
                { "suo","148" },
                { "t","17" },
            { "ta","75"},
                { "tai","113"},
                { "tan","138"},
                { "tang","143"},
                { "tao","154"},
            { "te","124" },
                { "ti","103" },
                { "tian","134"},
                { "tiao","137"},
                { "tie","126" },
                { "ting","131"},
                { "tong","137"},
                { "tou","154"},
                { "tu","127"},
                { "tuan","162"},
                { "tui","140"},
                { "tun","157"},
                { "tuo","140"},
                { "u","84"},
                { "v","64"   },
                { "wa","85"},
                { "wai","111"},
                { "wan","136"},
                { "wang","141"},
                { "wei","130"},
                { "wen","135"},
                { "weng","123"},
                { "wo","110"},
                { "wu","89"},
                { "x","14" },
                { "xi","70"},
                { "xia","97"},
                { "xian","127"},
                { "xiang","131" },
                { "xiao","126" },
                { "xie","117"},
                { "xin","133"},
                { "xing","139"},
                { "xiong","157"},
                { "xiu","139" },
                { "xu","136" },
                { "xuan","150" },
                { "xue","142" },
                { "xun","143"},
                { "y","16"   },
                { "ya","62"},
                { "yan","91" },
                { "yang","104" },
                { "yao","107"},
                { "ye","89" },
                { "yi","37"},
                { "yin","86" },
                { "ying","98"},
                { "yo","121"   },
                { "yong","122" },
                { "you","116"},
                { "yu","78"  },
                { "yuan","95" },
                { "yue","100" },
                { "yun","106"},
                { "z","15" },
                { "za","82"},
                { "zai","86"},
                { "zan","92"},
                { "zang","128" },
                { "zao","90"},
                { "ze","108" },
                { "zei","112"},
                { "zen","110"},
                { "zeng","112" },
                { "zha","61"},
                { "zhai","95"},
                { "zhan","117" },
                { "zhang","119"},
                { "zhao","103" },
                { "zhe","100" },
                { "zhei","94"},
                { "zhen","104"},
                { "zheng","106" },
                { "zhi","55"},
                { "zhong","107" },
                { "zhou","97"  },
                { "zhu","80" },
                { "zhua","116" },
                { "zhuai","120"},
                { "zhuan","122"},
                { "zhuang","123"},
                { "zhui","119"},
                { "zhun","117"},
                { "zhuo","118"},
                { "zi","31"},
                { "zon","149"},
                { "zou","120"},
                { "zu","93" },
                { "zuan","148"},
                { "zui","122"},
                { "zun","132"},
                { "zuo","119"}
            };
        }
    }
}
