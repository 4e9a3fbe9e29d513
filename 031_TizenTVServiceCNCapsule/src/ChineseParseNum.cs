/*
 * Converts between Arabic numerals and Chinese number words. It also offers two text helpers: an
 * edit distance between strings, and a cleanup that deletes punctuation and lowercases.
 * ParseNumToChinese builds the Chinese form by recursing on the quotient and remainder of the
 * largest unit that fits. ParseChineseToNum walks the characters left to right, accumulating
 * digits and units. Both directions share the static tables, while MinDistance and Strip are
 * instance methods reached through Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TextResources;


namespace Tizen.TV.Service.CNCapsule
{
    public class ChineseParseNum
    {
        /// <summary>
        /// Picks the largest unit in uniteNum that is not above num, writes the quotient
        /// recursively followed by the unit, then writes the remainder recursively. It inserts 零
        /// when the remainder skips the next lower position. Example 1005: unit 千, quotient 一, and
        /// remainder 5 is below uniteLimit 100, giving 一千零五. 12345 gives 一万二千三百四十五, and 10 gives
        /// 一十. Input is parsed with the resource culture and must be a non-negative whole number,
        /// since values under 10 index chnNumChar directly.
        /// </summary>
        public static string ParseNumToChinese(string strNum)
        {
            long num = long.Parse(strNum, TextResources.TextResources.Resources.Culture);
            if (num < 10)
            {
                return chnNumChar[num];
            }
            int iLen = unite.Length;
            string chnString = "";

            for (int i = iLen - 1; i >= 0; --i)
            {
                if (num >= uniteNum[i])
                {
                    long theta = num / uniteNum[i];
                    chnString += ParseNumToChinese(theta.ToString());
                    chnString += unite[i];
                    num %= uniteNum[i];
                    if (num == 0) break;
                    if (num < uniteLimit[i])
                    {
                        chnString += "零";
                    }
                    chnString += ParseNumToChinese(num.ToString());
                    break;
                }
            }
            return chnString;
        }

        /// <summary>
        /// step holds the last digit seen, 1 by default, so a leading 十 reads as 10. 十, 百 and 千 add
        /// step times the unit into part, while 万 and 亿 multiply the pending part and move it into
        /// ans. Traces: 三千零五 gives part 3000, then 3005. 一万二千 gives ans 10000 at 万, then adds 2000.
        /// An empty string gives 0, and a character in neither table makes the chineseValue lookup
        /// throw.
        /// </summary>
        public static string ParseChineseToNum(string strNum)
        {
            int iLen = strNum.Length;
            long part = 0;
            long ans = 0;
            long step = 1;

            for (int i = 0; i < iLen; ++i)
            {
                char ch = strNum[i];
                if (ch == '零')
                    continue;

                if (chineseNum.ContainsKey(ch))
                {
                    int value = chineseNum[ch];
                    step = value;
                    if (i == iLen - 1)
                    {
                        part += value;
                        ans += part;
                        return ans.ToString();
                    }
                    continue;
                }

                int section = chineseValue[ch].Value;
                long unitValue = chineseValue[ch].Key;

                if (section == 1)
                {
                    // When a unit directly precedes 万 or 亿, its value is already in part, so no
                    // extra digit is added: 三百万 is (300 + 0) × 10000.
                    long pending = (i > 0 && chineseValue.ContainsKey(strNum[i - 1])) ? 0 : step;
                    part = (part + pending) * unitValue;
                    ans += part;
                    part = 0;
                }
                else
                {
                    part += step * unitValue;
                }

                step = 1;

                if (i == iLen - 1)
                {
                    ans += part;
                    return ans.ToString();
                }
            }
            return ans.ToString();
        }

        static bool IsVaild(char ch)
        {
            if (chineseNum.ContainsKey(ch) || chineseValue.ContainsKey(ch))
            {
                return true;
            }
            return false;
        }

        static int[] uniteNum = { 1, 10, 100, 1000, 10000, 100000000 };
        static string[] unite = { "", "十", "百", "千", "万", "亿" };
        static int[] uniteLimit = { 0, 1, 10, 100, 1000, 10000000 };
        static string[] chnNumChar = { "零", "一", "二", "三", "四", "五", "六", "七", "八", "九" };

        /// <summary>
        /// Maps each unit character to its value and a section flag. The flag is 1 for 万 and 亿,
        /// which scale the whole pending part, and 0 for units added within a section.
        /// </summary>
        static Dictionary<char, KeyValuePair<int, int>> chineseValue = new Dictionary<char, KeyValuePair<int, int>>()
        {
            {'十',new KeyValuePair<int,int>(10,0)},
            {'百',new KeyValuePair<int,int>(100,0)},
            {'千',new KeyValuePair<int,int>(1000,0)},
            {'万',new KeyValuePair<int,int>(10000,1)},
            {'亿',new KeyValuePair<int,int>(100000000,1)}
        };

        static Dictionary<char, int> chineseNum = new Dictionary<char, int>()
        {
            {'零', 0},
            {'一', 1},
            {'二', 2},
            {'三', 3},
            {'四', 4},
            {'五', 5},
            {'六', 6},
            {'七', 7},
            {'八', 8},
            {'九', 9}
        };

        public static readonly ChineseParseNum Instance = new ChineseParseNum();


        private string[] illegaCharacter = {
            ",",
            "，",
            " ",
            "(",
            ")",
            ":",
            "：",
            "!",
            "！",
            "?",
            "？",
            "“",
            "”",
            "，",
            "（",
            "）",
            "<",
            ">",
            "《",
            "》",
            "。",
            "@",
            "/",
            "\"",
            "、",
            "；",
            ";",
            "`",
            "·",
            "-",
            "_",
            "*",
            "&",
            "#",
            "￥",
            "$",
            "%",
            "^",
            ".",
            "'",
            "[",
            "【",
            "】",
            "]",
            "{",
            "}",
            "+",
            "=",
            "|"};

        /// <summary>
        /// Levenshtein distance over a full (n+1)×(m+1) table, where insert, delete and substitute
        /// each cost 1. When either string is empty the result is the other's length, and "ab"
        /// against "abc" gives 1.
        /// </summary>
        public int MinDistance(string word1, string word2)
        {
            int n = word1.Length;
            int m = word2.Length;

            if (n * m == 0)
            {
                return n + m;
            }

            int[,] D = new int[n + 1, m + 1];

            for (int i = 0; i < n + 1; i++)
            {
                D[i, 0] = i;
            }

            for (int j = 0; j < m + 1; j++)
            {
                D[0, j] = j;
            }

            for (int i = 1; i < n + 1; i++)
            {
                for (int j = 1; j < m + 1; j++)
                {
                    int left = D[i - 1, j] + 1;
                    int down = D[i, j - 1] + 1;
                    int left_down = D[i - 1, j - 1];

                    if (word1[i - 1] != word2[j - 1])
                    {
                        left_down += 1;
                    }
                    D[i, j] = Math.Min(left, Math.Min(down, left_down));

                }
            }
            return D[n, m];
        }

        /// <summary>
        /// Removes each listed string in turn, then lowercases the rest with the resource culture.
        /// </summary>
        public void Strip(String s, out string ans)
        {
            ans = "";
            foreach (var it in illegaCharacter)
            {
                s = s.Replace(it, "");
            }

            ans = s.ToLower(TextResources.TextResources.Resources.Culture);
        }
    }
}
