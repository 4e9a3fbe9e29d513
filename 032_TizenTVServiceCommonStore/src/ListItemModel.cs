/*
 * Describes one entry in a store list, with display texts, images, ids and flags. The constructor
 * sets every string except limitedAge to empty, so only that one starts null. AppWidgeCategory
 * starts with a fixed default that callers can overwrite.
 */
using Tizen.TV.Service.Flux.SAF;


namespace Tizen.TV.Service.CommonStore
{
    public class ListItemModel : ModelBase
    {
        public enum ModelType
        {
            ModelType_None,
            ModelType_App
        };

        public ModelType ItemType { get; set; }
        public string Thumbnail { get; set; }
        public string Icon { get; set; }
        public string MainText { get; set; }
        public string SubText { get; set; }
        public string SubText2 { get; set; }
        public string Id { get; set; }
        public string ContentId { get; set; }
        /// <summary>
        /// Defaults to 0 in the constructor.
        /// </summary>
        public int CustomSize { get; set; }
        public bool CustomChecked { get; set; }
        public bool AdminApp { get; set; }
        public string limitedAge { get; set; }
        public string AppWidgeCategory { get; set; }

        public ListItemModel()
        {
            ItemType = ModelType.ModelType_None;
            Thumbnail = "";
            Icon = "";
            MainText = "";
            SubText = "";
            Id = "";
            ContentId = "";
            CustomSize = 0;
            CustomChecked = false;
            SubText2 = "";
            AdminApp = false;
            AppWidgeCategory = "d/media.category";
        }
    }
}
