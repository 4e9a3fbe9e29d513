/*
 * Compares Chinese text by pronunciation rather than by characters, using ChineseChar from the
 * imported PinYin converter library. Each character becomes a list of possible pinyin readings
 * with tone digits. In that list, retroflex initials are folded into flat ones and digits are read
 * as their Chinese numbers. Two characters match when any reading of one equals any reading of the
 * other, ignoring the tone. PartialMatch, FullMatch and MinDist build on this per-character test
 * to give a substring check, an equal-length check and an approximate substring edit distance.
 */
using Microsoft.International.Converters.PinYinConverter;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.Service.CNCapsule
{
    public class PinYinConverter
    {
        /// <summary>
        /// 获取单个汉字拼音
        /// </summary>
        /// <param name="ch">汉字或者其他</param>
        /// <returns>若为汉字返回零为无音调拼音，数字拼音由一至四声以及轻声:0，与之相似的拼音最多有4个，
        /// 若为其他则返回ch的字符串值。</returns>
        public string GetPinYin(char ch)
        {
            try
            {
                // Returns only the first of the library's readings, with its tone digit and
                // without the ZH/CH/SH folding that GetPinYinList applies. Exceptions give an
                // empty string.
                if (ChineseChar.IsValidChar(ch))
                {
                    ChineseChar chineseChar = new ChineseChar(ch);
                    return chineseChar.Pinyins[0].ToString();
                }
                else
                {
                    return ch.ToString() ?? "";
                }
            }
            catch (Exception e)
            {
                Logger.Log("Catch Exception : " + e.ToString());
                return "";
            }
        }

        /// <summary>
        /// 获取单个汉字拼音
        /// </summary>
        /// <param name="ch">汉字或者其他</param>
        /// <returns>若为汉字返回第一个拼音（零为无音调，使用数字表示音调如：ZH1 ZH2 ZH3 ZH4），与之相似的拼音最多有4个，
        /// 若为其他则返回ch+”1“。</returns>
        public List<string> GetPinYinList(char ch)
        {
            try
            {
                // Keeps each reading of a polyphonic character, up to PinyinCount, and passes each
                // through UnifyPinyinMap, so ZHI1 becomes ZI1 and SHI4 becomes SI4.
                if (ChineseChar.IsValidChar(ch))
                {
                    ChineseChar chineseChar = new ChineseChar(ch);
                    List<string> res = new List<string>();
                    foreach (var pinyin in chineseChar.Pinyins)
                    {
                        if (res.Count >= chineseChar.PinyinCount)
                        {
                            break;
                        }
                        string uniPinyin = pinyin;
                        foreach (var kvp in UnifyPinyinMap)
                        {
                            uniPinyin = uniPinyin.Replace(kvp.Key, kvp.Value);
                        }
                        res.Add(uniPinyin);
                    }
                    return res;
                }
                else
                {
                    // Digits use their Chinese reading, so 3 matches 三. Any other character gets a
                    // 1 appended, which MatchList strips again, so such characters compare by the
                    // character itself.
                    if (char.IsDigit(ch))
                    {
                        return new List<string>() { UnifyNumberPinyinMap[ch] };
                    }
                    else
                    {
                        return new List<string>() { ch + "1" };
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log("Catch Exception : " + e.ToString());
                return new List<string>() { ch + "1" };
            }
        }

        /// <summary>
        /// Returns true when some reading in l1 and some reading in l2 are equal after dropping
        /// their last character, the tone digit. SI4 matches SI1, and 四 matches 是 once 是's SHI4 has
        /// become SI4. Any exception counts as no match.
        /// </summary>
        private bool MatchList(List<string> l1, List<string> l2)
        {
            try
            {
                foreach (var c1 in l1)
                {
                    foreach (var c2 in l2)
                    {
                        if (c1.Substring(0, c1.Length - 1) == c2.Substring(0, c2.Length - 1))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                Logger.Log("Catch Exception : " + e.ToString());
                return false;
            }
        }

        public static void Swap(ref string a, ref string b)
        {
            (a, b) = (b, a);
        }

        /// <summary>
        /// 部分匹配给定的模式
        /// </summary>
        /// <param name="pattern">搜索命令</param>
        /// <param name="text">列表中的文本</param>
        /// <returns>返回匹配布尔值True or False</returns>
        public bool PartialMatch(string pattern, string text)
        {
            try
            {
                Logger.I(pattern + " try pinyin " + text);
                // Readings are computed once per character up front, and the window loop then
                // reuses them.
                List<List<string>> plist = new List<List<string>>();
                List<List<string>> tlist = new List<List<string>>();
                foreach (var c in pattern)
                {
                    plist.Add(GetPinYinList(c));
                }
                foreach (var c in text)
                {
                    tlist.Add(GetPinYinList(c));
                }
                int plen = pattern.Length;
                int tlen = text.Length;
                Logger.I("plist info");
                foreach (var v in plist)
                {
                    foreach (var pinyin in v)
                        Logger.I(pinyin ?? "");
                }
                Logger.I("tlist info");
                foreach (var v in tlist)
                {
                    foreach (var pinyin in v)
                        Logger.I(pinyin ?? "");
                }
                // Slides a window of plen characters over text and succeeds at the first start
                // where every position matches. A pattern longer than text never enters the loop,
                // and an empty pattern matches at start 0.
                for (int start = 0; start + plen - 1 < tlen; start++)
                {
                    bool matched = true;
                    for (int i = 0; i < plen; i++)
                    {
                        if (!MatchList(plist[i], tlist[start + i]))
                        {
                            matched = false;
                            break;
                        }
                    }
                    if (matched) return true;
                }
                return false;
            }
            catch (Exception e)
            {
                Logger.Log("Catch Exception : " + e.ToString());
                return false;
            }
        }

        /// <summary>
        /// 完全匹配给定的模式
        /// </summary>
        /// <param name="pattern">搜索命令</param>
        /// <param name="text">列表中的文本</param>
        /// <returns>返回匹配布尔值True or False</returns>
        public bool FullMatch(string pattern, string text)
        {
            try
            {
                Logger.I(pattern + " try pinyin " + text);
                int plen = pattern.Length;
                int tlen = text.Length;
                // Lengths must agree before positions are compared pairwise.
                if (plen != tlen) return false;
                for (int i = 0; i < plen; i++)
                {
                    if (!MatchList(GetPinYinList(pattern[i]), GetPinYinList(text[i])))
                        return false;
                }
                return true;
            }
            catch (Exception e)
            {
                Logger.Log("Catch Exception : " + e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Folding ZH, CH and SH into Z, C and S lets retroflex and flat initials compare equal.
        /// </summary>
        Dictionary<string, string> UnifyPinyinMap = new Dictionary<string, string>()
        {
            {"ZH","Z" }, {"CH","C" }, {"SH","S" }
        };

        /// <summary>
        /// Readings for the digits, with tone numbers, so spoken and written numbers compare the
        /// same.
        /// </summary>
        Dictionary<char, string> UnifyNumberPinyinMap = new Dictionary<char, string>()
        {
            {'0',"LING2"},
            {'1',"YI1"},
            {'2',"ER4"},
            {'3',"SAN1"},
            {'4',"SI4"},
            {'5',"WU3"},
            {'6',"LIU4"},
            {'7',"QI1"},
            {'8',"BA1"},
            {'9',"JIU3"}
        };

        /// <summary>
        /// 在word1的末尾任意位置加入任意字符，计算编辑距离，取最小
        /// </summary>
        /// <param name="List1">拼音列表1</param>
        /// <param name="List2">拼音列表2</param>
        /// <param name="pos">起点位置</param>
        /// <returns></returns>
        public int SubMinDist(List<List<string>> List1, List<List<string>> List2, int pos)
        {
            // Computes the edit distance between List1 and the part of List2 starting at pos, with
            // MatchList as the equality test. Taking the minimum over the last row lets List1 end
            // anywhere in that suffix, so trailing entries of List2 cost nothing. For 中国 against
            // 中国人 at pos 0, D[2,2] is 0, and that is returned.
            int n = List1.Count;
            int m = List2.Count - pos;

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

            int lastRowMinDist = inf;

            for (int i = 1; i < n + 1; i++)
            {
                for (int j = 1; j < m + 1; j++)
                {
                    int left = D[i - 1, j] + 1;
                    int down = D[i, j - 1] + 1;
                    int left_down = D[i - 1, j - 1];

                    if (!MatchList(List1[i - 1], List2[j - 1 + pos]))
                    {
                        left_down += 1;
                    }
                    D[i, j] = Math.Min(left, Math.Min(down, left_down));
                    if (i == n)
                    {
                        lastRowMinDist = Math.Min(lastRowMinDist, D[i, j]);
                    }
                }
            }
            return lastRowMinDist;
        }

        /// <summary>
        /// Sentinel larger than any reachable distance. MinDist also returns it for an empty word2
        /// or on an exception.
        /// </summary>
        const int inf = 100000000;

        /// <summary>
        /// 计算word1和word2的最小编辑距离，限制在word2的末尾任意位置加入任意字符，计算编辑距离，取最小
        /// </summary>
        /// <param name="word1">要编辑的单词</param>
        /// <param name="word2">要编辑的单词</param>
        /// <returns>最小编辑距离</returns>
        public int MinDist(string word1, string word2)
        {
            try
            {
                var n = word1.Length;
                var m = word2.Length;
                List<List<string>> List1 = new List<List<string>>();
                List<List<string>> List2 = new List<List<string>>();
                foreach (var c in word1)
                {
                    List1.Add(GetPinYinList(c));
                }
                foreach (var c in word2)
                {
                    List2.Add(GetPinYinList(c));
                }
                int minDist = inf;
                // Tries each start position in word2, so leading entries of word2 are skipped as
                // well as trailing ones. A distance of 0 ends the search early.
                for (int i = 0; i < m; i++)
                {
                    minDist = Math.Min(minDist, SubMinDist(List1, List2, i));
                    if (minDist == 0)
                    {
                        return minDist;
                    }
                }
                return minDist;
            }
            catch (Exception e)
            {
                Console.WriteLine("Catch Exception : " + e.ToString());
                return inf;
            }
        }

        public static readonly PinYinConverter Instance = new PinYinConverter();
    }





}
