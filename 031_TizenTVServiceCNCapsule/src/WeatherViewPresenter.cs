/*
 * Serves weather for the panels from one shared Instance. Request reads the date and place from
 * the iflytek params in DataManager, asks WeatherAdapter, and keeps the reply's "weather" object.
 * Each public Get...Data method then copies that object into its own string and list properties.
 * Every call overwrites the same properties, and fields that one call does not set keep whatever
 * an earlier call left. A panel should therefore read its fields right after its own Get call.
 * Text and Rows read a key or an array defensively, giving "" or an empty list when anything is
 * missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using LitJson;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// Weather data for the weather panels: the spoken place and date come from the capsule's
    /// iflytek params, the data from the weather service (WeatherAdapter). Each Get...Data call
    /// requests and fills the fields its panel reads.
    /// </summary>
    internal class WeatherViewPresenter
    {
        /// <summary>
        /// SUCCESS means the fields were filled. DEFAULT_LOCATION covers the adapter's BAD_REQUEST
        /// and LOCALTION_NEEDED. Every other outcome is FAILED.
        /// </summary>
        public enum ResultType
        {
            SUCCESS,
            DEFAULT_LOCATION,
            FAILED,
        }

        public static readonly WeatherViewPresenter Instance = new WeatherViewPresenter();

        public string response { get; set; }
        public string strLocation { get; set; }
        public string strDate { get; set; }
        public string strWeekDay { get; set; }
        public string strQueryDate { get; set; }
        public string strImageUrl { get; set; }
        public string strTemperatureNow { get; set; }
        public string strTemperatureMax { get; set; }
        public string strTemperatureMin { get; set; }
        public string strPM25Title { get; set; }
        public string strPM25Value { get; set; }
        public string strPM25Desc { get; set; }
        public string strPM25Icon { get; set; }
        public string strSpecialName { get; set; }
        public string strSpecialValue { get; set; }

        /// <summary>
        /// Each list holds Dictionary&lt;string, string&gt; rows built by Rows. A request assigns a
        /// new list instead of clearing the old one, so a caller still holding the old reference
        /// keeps the old rows.
        /// </summary>
        public ArrayList WeekWeather { get; set; } = new ArrayList();
        public ArrayList Future24HWeather { get; set; } = new ArrayList();
        public ArrayList WeatherIndex { get; set; } = new ArrayList();
        public ArrayList LifeIndex { get; set; } = new ArrayList();
        /// <summary>
        /// Points at one row of LifeIndex, the same dictionary object, or is null when
        /// GetLifeIndexData found none.
        /// </summary>
        public Dictionary<string, string> JLifeIndex { get; set; }

        /// <summary>
        /// The "weather" object of the last reply that succeeded. An unsuccessful response returns
        /// before this is assigned, so the previous object stays.
        /// </summary>
        private JsonData weather;

        private WeatherViewPresenter()
        {
        }

        private string Param(string key)
        {
            // Returns "" when there is no iflytek data, no "params" object or no such key. Any
            // value comes back through ToString.
            JsonData iflytek = DataManager.Instance.JIflytekData;
            if (iflytek != null && iflytek.ContainsKey("params") && iflytek["params"].ContainsKey(key))
            {
                return iflytek["params"][key].ToString();
            }
            return "";
        }

        private static string Text(JsonData data, string key)
        {
            // Gives "" for null data, a non-object, a missing key or a key holding JSON null, so
            // callers never test for null.
            return data != null && data.IsObject && data.ContainsKey(key) && data[key] != null ? data[key].ToString() : "";
        }

        private static ArrayList Rows(JsonData data, string key)
        {
            var rows = new ArrayList();
            // A missing key, or one that is not an array, gives an empty list rather than null.
            if (data == null || !data.IsObject || !data.ContainsKey(key) || !data[key].IsArray)
            {
                return rows;
            }
            foreach (JsonData item in data[key])
            {
                var row = new Dictionary<string, string>();
                // Every field of an item is copied as text, and a JSON null field becomes "".
                foreach (string field in item.Keys)
                {
                    row[field] = item[field] == null ? "" : item[field].ToString();
                }
                rows.Add(row);
            }
            return rows;
        }

        /// <summary>
        /// Asks the service for the spoken place (or the TV's place when none was said, or when
        /// ownPlace is set) and reads the common fields. A request the service could not place
        /// gives DEFAULT_LOCATION.
        /// </summary>
        private ResultType Request(bool ownPlace = false)
        {
            // Set before the request, so it holds the spoken date even when the request fails.
            strQueryDate = Param("date");
            string location = ownPlace ? "" : Param("location");
            WeatherAdapter.ResponseType rsp = WeatherAdapter.Instance.RequestWeatherData(location);
            Logger.Log("weather response: " + rsp);
            // Both responses map to DEFAULT_LOCATION. A caller can answer that with
            // GetWeatherTodayData(true) to ask for the TV's own place.
            if (rsp == WeatherAdapter.ResponseType.BAD_REQUEST || rsp == WeatherAdapter.ResponseType.LOCALTION_NEEDED)
            {
                return ResultType.DEFAULT_LOCATION;
            }
            // Any other unsuccessful response leaves every field and the weather object as they
            // were.
            if (rsp != WeatherAdapter.ResponseType.SUCCESS)
            {
                return ResultType.FAILED;
            }
            JsonData data = WeatherAdapter.Instance.JWeatherData;
            weather = data != null && data.IsObject && data.ContainsKey("weather") ? data["weather"] : null;
            if (weather == null)
            {
                return ResultType.FAILED;
            }
            // These common fields and WeekWeather are refilled on every successful request, before
            // any panel-specific fields.
            strLocation = Text(weather, "location");
            strDate = Text(weather, "date");
            strWeekDay = Text(weather, "weekday");
            response = Text(weather, "response");
            WeekWeather = Rows(weather, "week");
            return ResultType.SUCCESS;
        }

        /// <summary>With exception set (the spoken place was not found), today's weather of the TV's own place.</summary>
        public ResultType GetWeatherTodayData(bool exception = false)
        {
            ResultType rs = Request(exception);
            if (rs != ResultType.SUCCESS)
            {
                return rs;
            }
            // A missing "now" or "pm25" object becomes null, which Text turns into empty strings
            // instead of a failure.
            JsonData now = weather.ContainsKey("now") ? weather["now"] : null;
            strImageUrl = Text(now, "image");
            strTemperatureNow = Text(now, "temperature");
            strTemperatureMax = Text(now, "temperature_max");
            strTemperatureMin = Text(now, "temperature_min");
            JsonData pm25 = weather.ContainsKey("pm25") ? weather["pm25"] : null;
            strPM25Title = Text(pm25, "title");
            strPM25Value = Text(pm25, "value");
            strPM25Desc = Text(pm25, "desc");
            strPM25Icon = Text(pm25, "icon");
            WeatherIndex = Rows(weather, "index");
            Future24HWeather = Rows(weather, "hours");
            return ResultType.SUCCESS;
        }

        /// <summary>
        /// The week and future panels read only the common fields and WeekWeather, so both methods
        /// just make the request.
        /// </summary>
        public ResultType GetWeatherWeekData()
        {
            return Request();
        }

        public ResultType GetWeatherFutureData()
        {
            return Request();
        }

        public ResultType GetWeatherSpecialMomentData()
        {
            ResultType rs = Request();
            if (rs != ResultType.SUCCESS)
            {
                return rs;
            }
            // A missing "special" object leaves both strings empty but still returns SUCCESS.
            JsonData special = weather.ContainsKey("special") ? weather["special"] : null;
            strSpecialName = Text(special, "name");
            strSpecialValue = Text(special, "value");
            return ResultType.SUCCESS;
        }

        /// <summary>
        /// Fills LifeIndex, and JLifeIndex with the index the user named (first one otherwise).
        /// </summary>
        public ResultType GetLifeIndexData()
        {
            ResultType rs = Request();
            if (rs != ResultType.SUCCESS)
            {
                return rs;
            }
            LifeIndex = Rows(weather, "life_index");
            JLifeIndex = null;
            string code = WeatherUtil.getIndexCode(Param("value"));
            // Traces as follows. The first row is always taken, because JLifeIndex starts null. A
            // later row replaces it only when its name maps to the same non-empty code, so the
            // last matching row wins. With rows A, B and C, where B and C match, the result is C.
            // With no match, or an empty spoken code, the result stays A. An empty LifeIndex
            // leaves JLifeIndex null and gives FAILED.
            foreach (Dictionary<string, string> item in LifeIndex)
            {
                if (JLifeIndex == null || (item.ContainsKey("name") && WeatherUtil.getIndexCode(item["name"]) == code && code != ""))
                {
                    JLifeIndex = item;
                }
            }
            return JLifeIndex == null ? ResultType.FAILED : ResultType.SUCCESS;
        }

        /// <summary>
        /// "2024-05-01" as the panels show it: "5月1日"; anything else is returned as given.
        /// </summary>
        public string GetFullDate(string date)
        {
            // The format is exact, so "2024-5-1" does not parse and is returned unchanged. A null
            // date gives "".
            if (DateTime.TryParseExact(date, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime day))
            {
                return day.Month + "月" + day.Day + "日";
            }
            return date ?? "";
        }

        /// <summary>
        /// "2024-05-01" as the service writes a day's date: "05-01".
        /// </summary>
        public string GetFormateDate(string date)
        {
            if (DateTime.TryParseExact(date, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime day))
            {
                // Keeps the leading zeros; a null date gives "".
                return day.ToString("MM-dd", CultureInfo.InvariantCulture);
            }
            return date ?? "";
        }
    }
}
