/*
 * Feeds a horizontal list with hint phrases. The bridge holds a single group built from the given
 * objects, answers the list's view-type, count and size queries, and writes each entry's string
 * into its button. Plain string entries map to the HintTextBuuton view type, which is the only
 * type OnCreateItemView builds; other entries report the Type of a ListItemDataBase. ResetData
 * swaps the whole group and notifies the list, while Clear empties the lists without sending a
 * notification.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;

namespace Tizen.TV.Service.CommonSearch
{
    internal class ListHBridge : Bridge
    {
        /// <summary>
        /// The data is always wrapped as one group, so group index 0 is the only group this class
        /// creates.
        /// </summary>
        private List<List<object>> mDatas;
        private string titleText = " ";
        public ListHBridge(List<object> datas)
        {
            mDatas = new List<List<object>> { datas };
        }
        public override string GetItemViewType(int groupIndex, int itemIndex)
        {
            if (mDatas[groupIndex][itemIndex] is string)
            {
                return "HintTextBuuton";
            }

            // Non-string entries are expected to be ListItemDataBase; anything else, null
            // included, is logged and yields an empty view type.
            ListItemDataBase item = mDatas[groupIndex][itemIndex] as ListItemDataBase;
            if (item == null)
            {
                SearchLogger.Log($"-----error mDatas[{groupIndex}][{itemIndex}] == null !!!!!!!!!!!!!!!!!!!!!!!!!!! return !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                return "";
            }
            return item.Type;

        }

        public override Component OnCreateItemView(string viewType)
        {
            SearchLogger.Log("viewType = " + viewType);
            Component GroupView = null;
            if (viewType == "HintTextBuuton")
            {
                GroupView = new HintTextButtonBasicText("C_ButtonBasicText_01", "hintTextButton");
            }

            // For any view type other than HintTextBuuton, the result is null.
            return GroupView;
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            if (itemView == null)
            {
                SearchLogger.Log($"-----error itemView == null !!!!!!!!!!!!!!!!!!!!!!!!!!! return !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                return;
            }

            // Only string entries are bound; any other object leaves the button text as it was.
            string str_item = mDatas[groupIndex][itemIndex] as string;
            if (str_item != null)
            {
                HintTextButtonBasicText item = itemView as HintTextButtonBasicText;
                if (item != null)
                {
                    item.Text = str_item;
                }
            }
        }

        public override void OnDestroyItemView(Component tile)
        {
            if (tile != null)
            {
                tile.Dispose();
                tile = null;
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

        public override string GetTitleText(int groupIndex)
        {
            return titleText;
        }

        public override void GetTitleTextProperty(int groupIndex, Dictionary<string, object> propertyMap)
        {
            propertyMap.Add("Text", titleText);
        }

        public override UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            // A string entry, or a HistoryItemBaseModel whose viewType is HintTextBuuton, gets the
            // fixed 35 by 8 unit size; anything else reports 0 by 0.
            HistoryItemBaseModel item = mDatas[groupIndex][itemIndex] as HistoryItemBaseModel;
            if ((item != null && item.viewType == "HintTextBuuton") || mDatas[groupIndex][itemIndex] is string)
            {
                return new UnitSize(HintTextButtonBasicText.ITEM_W, HintTextButtonBasicText.ITEM_H);
            }
            return new UnitSize(0, 0);
        }

        public void SetTitleText(string title)
        {
            titleText = title;
            NotifyTitleChanged(0);
        }

        public object GetData(int itemIndex)
        {
            // Reads from group 0 only, and returns null when the bridge has no group or itemIndex
            // is not below that group's count.
            if (mDatas != null && mDatas.Count > 0 && mDatas[0].Count > itemIndex)
            {
                SearchLogger.Log("--");
                return mDatas[0][itemIndex];
            }

            return null;
        }

        public void ResetData(List<object> datas)
        {
            SearchLogger.Log("----- start");
            mDatas = new List<List<object>> { datas };
            NotifyDataReset();
            SearchLogger.Log("----- end");
        }

        public void Clear()
        {
            if (mDatas == null)
            {
                return;
            }

            // Empties each inner list as well as the outer one. The inner list is the same object
            // passed to the constructor or to ResetData, so the caller's list is emptied too.
            foreach (List<object> item in mDatas)
            {
                item.Clear();
            }
            mDatas.Clear();
        }
    }

    /// <summary>
    /// Base for typed list entries; Type is the view-type string that ListHBridge returns for a
    /// non-string entry.
    /// </summary>
    public class ListItemDataBase
    {
        public ListItemDataBase(string type)
        {
            Type = type;
        }

        public string Type { get; private set; }

        public static class Types
        {
            public const string HintText = "HintTextBuuton";
        }
    }

    /// <summary>
    /// Pairs a view type with a hint phrase held in hintText.
    /// </summary>
    public class HintTextData : ListItemDataBase
    {
        public string hintText;
        public HintTextData(string type, string text) : base(type)
        {
            hintText = text;
        }
    }
}
