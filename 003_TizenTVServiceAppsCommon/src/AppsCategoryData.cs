using System.Collections.Generic;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// One row of the Apps tab: its id, its place, its kind and up to two sections of tiles.
    /// </summary>
    public class AppsCategoryData
    {
        public string categoryId { get; set; } = "";
        public string categoryIndex { get; set; } = "";
        public string categoryType { get; set; } = "";
        public string sectionTitle0 { get; set; } = "";
        public string sectionTitle1 { get; set; } = "";
        public List<TileData> sectionData0 { get; set; } = new List<TileData>();
        public List<TileData> sectionData1 { get; set; } = new List<TileData>();
    }

    /// <summary>
    /// A category ranked by how many installed apps it holds and how often they were used.
    /// </summary>
    public class CategoryPriority
    {
        public string categoryTitle { get; set; }
        public int appCount { get; set; }
        public uint useCount { get; set; }
    }
}
