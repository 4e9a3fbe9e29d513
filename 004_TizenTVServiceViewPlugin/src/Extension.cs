namespace Tizen.TV.Service.ViewPlugin
{
   /**
    * @brief The Extension class.
    */
    public class Extension
    {
        /// <summary>
        /// The lock state of an item.
        /// </summary>
        public bool is_lock { get; set; }
        /// <summary>
        /// The source icon URL of an item.
        /// </summary>
        public string source_icon_url { get; set; }
        /// <summary>
        /// The app icon URL of an item.
        /// </summary>
        public string appicon { get; set; }

    }
}
