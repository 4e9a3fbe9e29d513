/*
 * Turns a JSON array of row items into a ListItemCollection of ListItemModel objects. Any input
 * that is not an array gives an empty collection, and array entries that are not objects are
 * skipped.
 */
using LitJson;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The items of a server row (apps, categories or genres), each a ListItemModel.
    /// </summary>
    public class ListItemCollection : BaseCollection
    {
        /// <summary>
        /// Reads the row's items: each item's id, title, icon and thumbnail.
        /// </summary>
        public static ListItemCollection FromJson(JsonData items)
        {
            var collection = new ListItemCollection();
            // A null or non-array payload gives an empty collection rather than null, so callers
            // can always read DataList.
            if (items == null || !items.IsArray)
            {
                return collection;
            }
            foreach (JsonData item in items)
            {
                if (!item.IsObject)
                {
                    continue;
                }
                var model = new ListItemModel
                {
                    Id = Read(item, "id"),
                    MainText = Read(item, "title"),
                    Icon = Read(item, "icon"),
                    Thumbnail = Read(item, "thumbnail"),
                    SubText = Read(item, "category"),
                    ContentId = Read(item, "contentId"),
                    limitedAge = Read(item, "limitAge"),
                    AppWidgeCategory = Read(item, "widgetCategory"),
                };
                collection.DataList.Add(model);
            }
            return collection;
        }

        /// <summary>
        /// Returns the member's text, or an empty string when the key is absent or its value is
        /// null, so no model field is left null. A value that is not a string comes back as its
        /// ToString text.
        /// </summary>
        internal static string Read(JsonData item, string name)
        {
            return item.Keys.Contains(name) && item[name] != null ? item[name].ToString() : "";
        }
    }
}
