using System;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// Weather Card Data for weather indexes.
    /// </summary>
    public class WeatherIndexModel : BaseModel
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public WeatherIndexModel()
        {
            // All three start as null. value and sign are strings, so no numeric or level range is
            // enforced.
            name = null;
            value = null;
            sign = null;
        }

        /// <summary>
        /// Index name.
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// Index value.
        /// </summary>
        public string value { get; set; }

        /// <summary>
        /// Level.
        /// </summary>
        public string sign { get; set; }
    }
}
