// Stand-in for the outside pinyin library's ChineseChar: the readings (upper case, tone 1-4, 5 for
// the neutral tone) of the common characters in its table; other characters are not valid.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.International.Converters.PinYinConverter
{
    public class ChineseChar
    {
        private const int MaxPinyins = 8;

        private static readonly Dictionary<char, string[]> table = Load();

        public ChineseChar(char ch)
        {
            if (!table.TryGetValue(ch, out string[] readings)) throw new NotSupportedException("not a character in the table: " + ch);
            ChineseCharacter = ch;
            var list = new string[MaxPinyins];
            Array.Copy(readings, list, readings.Length);
            Pinyins = new ReadOnlyCollection<string>(list);
            PinyinCount = (short)readings.Length;
        }

        public char ChineseCharacter { get; }

        /// <summary>Always eight entries; those past PinyinCount are null.</summary>
        public ReadOnlyCollection<string> Pinyins { get; }

        public short PinyinCount { get; }

        public static bool IsValidChar(char ch) => table.ContainsKey(ch);

        private static Dictionary<char, string[]> Load()
        {
            var result = new Dictionary<char, string[]>();
            foreach (string entry in PinyinTable.Entries.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                int colon = entry.IndexOf(':');
                result[entry[0]] = entry.Substring(colon + 1).Split(',');
            }
            return result;
        }
    }
}
