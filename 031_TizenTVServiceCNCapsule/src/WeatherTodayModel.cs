namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// Weather Card Data for 24 hours beginning after current time. 
    /// </summary>
    public class WeatherTodayModel : BaseModel
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public WeatherTodayModel()
        {
            // Fields start as null. Time and temperature are kept as received strings and are
            // never parsed.
            time = null;
            image = null;
            temperature = null;
        }

        /// <summary>
        /// Time for today.
        /// </summary>
        public string time { get; set; }

        /// <summary>
        /// Icon url for weather.
        /// </summary>
        public string image { get; set; }

        /// <summary>
        /// Room temperature.
        /// </summary>
        public string temperature { get; set; }
    }
}
