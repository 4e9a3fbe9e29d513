/*
 * Supplies the option list with its items, view types, sizes and title from a list of groups of
 * SearchOptionModel objects. The constructor and ResetData each leave exactly one group, the list
 * that was passed in. Only models with view type 30000 get a SearchOptionView, a bound model and a
 * non-zero size; any other item gets no view and a 0 by 0 size.
 */
using System.Collections.Generic;
using System.Globalization;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonSearch
{
    internal class SearchOptionsBridge : Bridge
    {
        /// <summary>
        /// Outer list holds groups and inner lists hold items; the inner list is the caller's own
        /// object, so items the caller adds or removes show up here.
        /// </summary>
        private List<List<object>> mDatas = new List<List<object>>();
        /// <summary>
        /// One title shared by every group, since GetTitleTextProperty ignores groupIndex.
        /// </summary>
        private string titleText = " ";

        public SearchOptionsBridge(List<object> datas)
        {
            mDatas.Add(datas);
        }

        public override string GetItemViewType(int groupIndex, int itemIndex)
        {
            // Indexes are not range-checked here; an item that is not a SearchOptionModel gives an
            // empty view type.
            SearchOptionModel itemModel = mDatas[groupIndex][itemIndex] as SearchOptionModel;
            if (itemModel == null)
            {
                SearchLogger.Log("-----error mDatas[" + groupIndex + "][" + itemIndex + "] == null !!!!!!!!!!!!!!!!!!!!!!!!!!! return !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                return "";
            }

            return itemModel.viewType.ToString();
        }

        public override Component OnCreateItemView(string viewType)
        {
            SearchLogger.Log("viewType = " + viewType);
            int viewTypeInt;
            // A failed parse leaves viewTypeInt at 0, so an empty or unknown type creates no view
            // and returns null.
            int.TryParse(viewType, NumberStyles.Integer, CultureInfo.InvariantCulture, out viewTypeInt);
            Component itemView = null;
            if (viewTypeInt == 30000)//viewOption
            {
                itemView = new SearchOptionView();
            }

            return itemView;
        }

        public override void OnDestroyItemView(Component tile)
        {
            if (tile != null)
            {
                tile.Dispose();
                tile = null;
            }
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            if (itemView == null)
            {
                SearchLogger.Log("-----error itemView == null !!!!!!!!!!!!!!!!!!!!!!!!!!! return !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                return;
            }
            // Binding is skipped without error if the model is missing, has another view type, or
            // the view is not a SearchOptionView.
            SearchOptionModel itemModel = mDatas[groupIndex][itemIndex] as SearchOptionModel;
            if (itemModel != null && itemModel.viewType == 30000)
            {
                SearchOptionView newItemView = itemView as SearchOptionView;
                if (newItemView != null)
                {
                    newItemView.BindData(itemModel);
                }
            }
        }

        public override int GetGroupCount()
        {
            return mDatas.Count;
        }

        public override int GetItemCount(int groupIndex)
        {
            return mDatas[groupIndex].Count;
        }

        public override void GetTitleTextProperty(int groupIndex,
            Dictionary<string, object> propertyMap)
        {
            // Dictionary.Add throws if the map already holds a "Text" key.
            propertyMap.Add("Text", titleText);
        }

        public override UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            SearchOptionModel itemModel = mDatas[groupIndex][itemIndex] as SearchOptionModel;
            if (itemModel != null && itemModel.viewType == 30000)
            {
                return new UnitSize(CommonDefine.SEARCH_OPTION_ITEM_W, CommonDefine.RESULT_ITEM_UNIT_H);
            }

            return new UnitSize(0, 0);
        }

        /// <summary>
        /// Only group 0 is notified, which matches the single group this bridge keeps.
        /// </summary>
        public void SetTitleText(string title)
        {
            titleText = title;
            NotifyTitleChanged(0);
        }

        public void ResetData(List<object> datas)
        {
            // Old lists other than the new one are emptied in place, so the list object passed in
            // earlier by the caller is emptied as well.
            foreach (List<object> i in mDatas) if (i != datas) i.Clear();

            // The reset is announced only after the new group is in place, so the list reads the
            // new data.
            mDatas.Clear();
            mDatas.Add(datas);
            NotifyDataReset(true);
        }
    }
}
