namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// Weather Card data collections from day one to seven.
    /// </summary>
    public class WeatherWeekModel : BaseModel
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public  WeatherWeekModel()
        {
            // All fields start as null rather than empty. Values are plain strings, so
            // temperatures and dates keep the source formatting with no range checked.
            weekday = null;
            date = null;
            image = null;
            temperature_max = null;
            temperature_min = null;
        }
        
        /// <summary>
        ///  Weekday name.
        /// </summary>
        public string weekday { get; set; }

        /// <summary>
        /// Specified date for one day.
        /// </summary>
        public string date { get; set; }

        /// <summary>
        /// Icon url for weather of one day.
        /// </summary>
        public string image { get; set; }

        /// <summary>
        /// Highest Temperate within the one day.
        /// </summary>
        public string temperature_max { get; set; }

        /// <summary>
        /// Lowest Temperate within the one day.
        /// </summary>
        public string temperature_min { get; set; }
    }
}
