/*
 * Turns a string into spelling letters one character at a time. GetSpellCode keeps only the first
 * letter of each character's spelling, while GetAllSpellCode keeps the whole spelling. Both get
 * the spelling from GetCharSpell and then apply the same three fixed replacements. GetCharSpell
 * reads the four static tables, so they must be filled before either public method runs.
 */
using System;
using System.Linq;
using System.Text;
using rx3yOOWEHP65iZQubr8;
using System.Runtime.CompilerServices;

namespace VeltaVia.Modules.Common
{
    public partial class PinYinLogogramToString
    {
        /// <summary>
        /// The lookup reads this as 12 blocks of 33 thresholds (indices 0 to 395), with each
        /// block's first entry as its lower bound; spellCodeNames holds the name at each index.
        /// </summary>
        private static int[] spellCodeValues;
        private static string[] spellCodeNames;
        /// <summary>
        /// Parallel to extraSpellNames: a match at index i here returns extraSpellNames[i].
        /// </summary>
        private static string[] extraLogograms;
        private static string[] extraSpellNames;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetFirstSpellLetter(char ch)
        {
            // An empty spelling stays empty, so that character contributes nothing.
            string text = GetCharSpell(ch);
            if (!string.IsNullOrEmpty(text) && text.Length > 0)
            {
                text = text.Substring(0, 1);
            }
            return text;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetSpellCode(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }
            StringBuilder stringBuilder = new StringBuilder(str.Length + 1);
            char[] array = str.ToCharArray();
            foreach (char ch in array)
            {
                stringBuilder.Append(GetFirstSpellLetter(ch));
            }
            string text = stringBuilder.ToString();
            // The three replacements run in order, so each one sees the output of the previous
            // one.
            text = text.Replace(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(461744), QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(461750));
            text = text.Replace(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(461756), QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(461762));
            return text.Replace(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(461768), QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(461774));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetCharSpell(char ch)
        {
            // Characters up to U+00FF, punctuation and separators come back unchanged.
            if (ch > '\u00ff')
            {
                if (char.IsPunctuation(ch) || char.IsSeparator(ch))
                {
                    return ch.ToString();
                }
                if (ch >= '一' && ch <= '\u9fa5')
                {
                    // The code combines the character's first two encoded bytes into one number
                    // below zero, e.g. bytes 0xB0 and 0xA1 give 176*256+161-65536 = -20319.
                    int num = Encoding.GetEncoding(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(461780)).GetBytes(ch.ToString())[0] * 256 + Encoding.GetEncoding(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(461780)).GetBytes(ch.ToString())[1] - 65536;
                    if (num > 0 && num < 160)
                    {
                        return ch.ToString();
                    }
                    // Codes outside -20319..-2050 have no table entry and are returned as the
                    // character itself.
                    if (num < -20319 || num > -2050)
                    {
                        return ch.ToString();
                    }
                    // Codes above -10247 need an exact match in the extra table; without one, the
                    // method falls through to the empty return.
                    if (num > -10247)
                    {
                        int extraIndex = Array.IndexOf<string>(PinYinLogogramToString.extraLogograms, ch.ToString());
                        if (extraIndex != -1)
                        {
                            return PinYinLogogramToString.extraSpellNames[extraIndex];
                        }
                    }
                    else
                    {
                        // Blocks are scanned from 11 down to the first one whose lower bound is
                        // not above num. Entries in that block are then scanned from last to
                        // first, and the first entry at or below num wins.
                        int block = 11;
                        while (block >= 0)
                        {
                            int blockStart = block * 33;
                            if (num < PinYinLogogramToString.spellCodeValues[blockStart])
                            {
                                block--;
                            }
                            else
                            {
                                int entry = blockStart + 32;
                                do
                                {
                                    if (PinYinLogogramToString.spellCodeValues[entry] <= num)
                                    {
                                        return PinYinLogogramToString.spellCodeNames[entry];
                                    }
                                    entry--;
                                }
                                while (entry >= blockStart);
                                break;
                            }
                        }
                    }
                    // An unmatched character gives an empty string and is dropped from the output.
                    return string.Empty;
                }
                return ch.ToString();
            }
            return ch.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetAllSpellCode(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }
            // The buffer reserves ten characters per input character, since whole spellings are
            // appended.
            StringBuilder stringBuilder = new StringBuilder(str.Length * 10);
            char[] array = str.ToCharArray();
            foreach (char ch in array)
            {
                stringBuilder.Append(GetCharSpell(ch));
            }
            string text = stringBuilder.ToString();
            text = text.Replace(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(461744), QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(461750));
            text = text.Replace(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(461756), QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(461762));
            return text.Replace(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(461768), QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(461774));
        }
    }
}
