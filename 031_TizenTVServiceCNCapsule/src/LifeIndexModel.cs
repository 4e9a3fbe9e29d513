using System;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// Weather Card Data for life indexes.
    /// </summary>
    public class LifeIndexModel : BaseModel
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public LifeIndexModel()
        {
            // All three start as null. No value or icon path is checked here; readers must handle
            // null.
            name = null;
            value = null;
            icon = null;
        }

        /// <summary>
        /// Index Summary.
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// Index interpretation.
        /// </summary>
        public string value { get; set; }
        /// <summary>
        /// Corresponding icon.
        /// </summary>
        public string icon { get; set; }
    }
}
