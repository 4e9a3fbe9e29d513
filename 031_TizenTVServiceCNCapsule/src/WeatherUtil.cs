using System.Collections.Generic;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// Codes of the lifestyle indexes the weather service reports.
    /// </summary>
    public static class WeatherUtil
    {
        private static readonly Dictionary<string, string> indexCodes = new Dictionary<string, string>()
        {
            { "穿衣", "ct" },
            { "紫外线", "uv" },
            { "洗车", "xc" },
            { "运动", "yd" },
            { "感冒", "gm" },
            { "空气污染扩散", "kq" },
            { "钓鱼", "dy" },
            { "旅游", "ly" },
        };

        /// <summary>
        /// The code of a spoken index name ("穿衣指数" or "穿衣"); "" for a name that is no index.
        /// </summary>
        public static string getIndexCode(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return "";
            }
            string key = name.EndsWith("指数") ? name.Substring(0, name.Length - 2) : name;
            return indexCodes.TryGetValue(key, out string code) ? code : "";
        }
    }
}
