/*
 * Adapts a list of groups, each a list of item models, to the FLUX Bridge of a horizontal row. The
 * row view asks GetGroupCount and GetItemCount, calls OnCreateItemView for a view picked by the
 * row's linear type, then OnBindItemView to push the model at (group, item) into it, and
 * OnDestroyItemView to release it. The data list is shared by reference with the view that built
 * it. SetAllData, InsertData and RemoveData change it in place or replace it, then send the
 * matching Notify call so the view refreshes.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Bridge of a main-page row: groups of item models, and the item view kind of the row's linear
    /// type. Binding an item view loads the model into it; destroying unloads it.
    /// </summary>
    public class ListHBridge : Bridge
    {
        /// <summary>
        /// Held by reference: the list passed to the constructor is the one read and changed here,
        /// until SetAllData swaps in another.
        /// </summary>
        private List<List<object>> dataList;
        private readonly CommonDefines.LinearType linearType;

        public string Title { get; }
        public int ListIndex { get; }
        public string ListName { get; }

        public ListHBridge(List<List<object>> dataList, CommonDefines.LinearType linearType, string title, int listIndex, string listName)
        {
            this.dataList = dataList ?? new List<List<object>>();
            this.linearType = linearType;
            Title = title;
            ListIndex = listIndex;
            ListName = listName;
        }

        public override int GetGroupCount() => dataList.Count;

        public override int GetItemCount(int groupIndex)
        {
            // A group that is out of range or null counts as empty, so GetData and RemoveData use
            // this as their bounds check. For example, with groups [[a,b]], GetItemCount(1) is 0.
            return groupIndex >= 0 && groupIndex < dataList.Count && dataList[groupIndex] != null ? dataList[groupIndex].Count : 0;
        }

        public object GetData(int groupIndex, int itemIndex)
        {
            // Both indices are checked through GetItemCount, so any bad position returns null
            // instead of throwing.
            if (itemIndex < 0 || itemIndex >= GetItemCount(groupIndex))
            {
                return null;
            }
            return dataList[groupIndex][itemIndex];
        }

        public List<List<object>> GetAllData() => dataList;

        public void SetAllData(List<List<object>> data)
        {
            // A null replacement becomes an empty list so GetGroupCount never dereferences null.
            // NotifyDataReset makes the view rebuild every item.
            dataList = data ?? new List<List<object>>();
            NotifyDataReset();
        }

        public void InsertData(int groupIndex, object data, int itemIndex)
        {
            if (groupIndex < 0 || groupIndex >= dataList.Count)
            {
                return;
            }
            var group = dataList[groupIndex];
            // The position is clamped to the range 0 to group.Count. An index of -3 inserts at the
            // front, and 99 in a three-item group appends at index 3.
            group.Insert(global::System.Math.Min(global::System.Math.Max(itemIndex, 0), group.Count), data);
            NotifyDataAdded(groupIndex, 1);
        }

        public void RemoveData(int groupIndex, int itemIndex, int count)
        {
            if (itemIndex < 0 || itemIndex >= GetItemCount(groupIndex))
            {
                return;
            }
            var group = dataList[groupIndex];
            // The count is cut to what remains after itemIndex. Removing 5 from index 2 of a
            // four-item group removes 2 items.
            group.RemoveRange(itemIndex, global::System.Math.Min(count, group.Count - itemIndex));
            NotifyDataRemoved(groupIndex, itemIndex, count);
        }

        public override Component OnCreateItemView(string viewType)
        {
            // Every view in a row gets the same kind, chosen by the row's linear type; viewType is
            // not consulted. Types with no case, such as eLinearMainDeeplink, get the promoted-app
            // item view.
            switch (linearType)
            {
                case CommonDefines.LinearType.eLinearMainApp:
                    return new MainAppListView.MainAppItemView();
                case CommonDefines.LinearType.eLinearMainCategory:
                    return new MainCategoryListView.MainCategoryListItemView();
                case CommonDefines.LinearType.eLinearMainGenre:
                    return new MainGenreListView.MainGenreListItemView();
                case CommonDefines.LinearType.eLinearMainDownload:
                    return new MainDownloadListView.MainDownloadListItemView();
                case CommonDefines.LinearType.eLinearDetail:
                case CommonDefines.LinearType.eLinearDetailScreenShot:
                    return new ImageTileBasic("C_ImageTileBasic_01") { Focusable = true };
                default:
                    return new MainPromotedAppListView.MainPromotedAppListItemView();
            }
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            // data is null for a position outside the groups, and each view's LoadItem receives it
            // as it is.
            object data = GetData(groupIndex, itemIndex);
            switch (itemView)
            {
                case MainAppListView.MainAppItemView view:
                    view.LoadItem(data);
                    break;
                case MainCategoryListView.MainCategoryListItemView view:
                    view.LoadItem(data);
                    break;
                case MainGenreListView.MainGenreListItemView view:
                    view.LoadItem(data);
                    break;
                case MainDownloadListView.MainDownloadListItemView view:
                    view.LoadItem(data);
                    break;
                case MainPromotedAppListView.MainPromotedAppListItemView view:
                    view.LoadItem(data);
                    break;
                // Detail rows hold either RelatedApps objects or plain image URL strings. The
                // pattern guards pick the binding, and any other data leaves the tile untouched.
                case ImageTileBasic tile when data is RelatedApps app:
                    tile.Name = app.id;
                    tile.MainText = app.title;
                    tile.MainImageResourceURL = app.icon;
                    break;
                case ImageTileBasic tile when data is string url:
                    // A string item has no id, so the tile name is the row name, a dot and the
                    // item index; index 2 gives a name ending in ".2".
                    tile.Name = ListName + "." + itemIndex;
                    tile.MainImageResourceURL = url;
                    break;
            }
        }

        public override void OnDestroyItemView(Component itemView)
        {
            // Only views matching these types are unloaded; any other kind is left as it is.
            switch (itemView)
            {
                case AppItemBaseView view:
                    view.UnloadItem();
                    break;
                case ImageTileBasicView view:
                    view.UnloadItem();
                    break;
                case MainCategoryListView.MainCategoryListItemView view:
                    view.UnloadItem();
                    break;
                case MainGenreListView.MainGenreListItemView view:
                    view.UnloadItem();
                    break;
            }
        }
    }
}
