using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The main page's data: its rows (categories).
    /// </summary>
    public class MainViewCollection : BaseCollection
    {
        /// <summary>
        /// One row of the main page: its category id, type (APP, GENRE, ...) and title.
        /// </summary>
        public class CategoryItem
        {
            public string id;
            public string type;
            public string title;
        }
    }
}
