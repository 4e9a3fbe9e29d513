using System.Collections;
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// A main-page row: a horizontal list of one linear type whose groups of models come from
    /// DataList, from a property of a view model (BindProperty) or from a collection (BindCollection).
    /// </summary>
    public class ListHEx : ListH
    {
        public enum BindPropertyType
        {
            DATA_LIST,
        }

        private readonly CommonDefines.LinearType linearType;

        public ListHEx(CommonDefines.LinearType linearType, string preset = "P_ListH_01") : base(preset)
        {
            this.linearType = linearType;
        }

        public List<List<object>> DataList { get; set; }

        public int MainListIndex { get; set; }
        public int LastGroupIndex { get; set; }
        public int LastItemIndex { get; set; }
        public bool AutoFocusEnabled { get; set; } = true;
        public int CacheSize { get; set; }
        public bool PressFeedbackEnabled { get; set; }
        public bool StateSelectEnabled { get; set; }
        public string SubtitleMotionType { get; set; }

        public void CreateBridge(string title, int listIndex, string listName)
        {
            SetBridge(new ListHBridge(DataList, linearType, title, listIndex, listName));
        }

        /// <summary>
        /// Takes the row's data from a property of source: a list of groups, or a flat list that
        /// becomes one group.
        /// </summary>
        public void BindProperty(BindPropertyType type, object source, string propertyName)
        {
            object value = source?.GetType().GetProperty(propertyName)?.GetValue(source)
                ?? source?.GetType().GetField(propertyName)?.GetValue(source);
            DataList = ToGroups(value);
            if (GetBridge() is ListHBridge bridge)
            {
                bridge.SetAllData(DataList);
            }
        }

        private BaseCollection boundCollection;

        /// <summary>
        /// Shows the collection's models as one group, again each time the collection changes.
        /// </summary>
        public void BindCollection(BaseCollection collection)
        {
            if (collection == null)
            {
                return;
            }
            if (boundCollection != null)
            {
                boundCollection.DataChanged -= OnCollectionChanged;
            }
            boundCollection = collection;
            collection.DataChanged += OnCollectionChanged;
            OnCollectionChanged(collection, null);
        }

        private void OnCollectionChanged(object sender, global::System.EventArgs e)
        {
            DataList = ToGroups(boundCollection.GetDataList());
            if (GetBridge() is ListHBridge bridge)
            {
                bridge.SetAllData(DataList);
            }
        }

        public Component GetLoadedItemView(int groupIndex, int itemIndex) => GetItemView(groupIndex, itemIndex);

        public void ScrollTo(int groupIndex, int itemIndex)
        {
            SetFocusTo(groupIndex, itemIndex);
        }

        internal static List<List<object>> ToGroups(object value)
        {
            if (value is List<List<object>> groups)
            {
                return groups;
            }
            var result = new List<List<object>>();
            if (value is IEnumerable items && !(value is string))
            {
                var group = new List<object>();
                foreach (object item in items)
                {
                    group.Add(item);
                }
                result.Add(group);
            }
            return result;
        }
    }
}
