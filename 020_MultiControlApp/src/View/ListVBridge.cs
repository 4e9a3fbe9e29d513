/*
 * Feeds grouped device rows to a FLUX list view. mDatas holds a list of groups, each a list of
 * ItemData. The view asks for counts and sizes, creates one TextTileSingleLine per row, and binds
 * it to the row's icon, name and status. The mutation methods change mDatas and then call the
 * matching Notify method so the view refreshes. Each checks its indices first and does nothing
 * when they are out of range. Single adds keep a group sorted with connected devices first, then
 * by name.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace MultiControlApp.View
{
    /// <summary>
    /// The constructor stores each argument in the property of the same name; itemIndex is not
    /// stored.
    /// </summary>
    class ItemData
    {
        public string Type { get; set; }

        public bool Selected { get; set; } = false;

        public bool Disabled { get; set; } = false;

        public string TextString { get; set; }
        public string DeviceName { get; set; }
        public string Address { get; set; }
        public string DeviceStatus { get; set; }
        public string DeviceType { get; set; }

        public string ResourceURL { get; private set; }

        public ItemData(int itemIndex, string deviceName, string deviceStatus, string deviceType, string address)
        {
            DeviceName = deviceName;
            DeviceStatus = deviceStatus;
            DeviceType = deviceType;
            Address = address;
        }
    }

    class ListVBridge : Bridge
    {
        /// <summary>
        /// The outer list holds groups and the inner lists hold rows. It is null after Clear, when
        /// GetGroupCount reports 0 and every index check fails.
        /// </summary>
        private List<List<ItemData>> mDatas;

        /// <summary>
        /// Read by IsNeedGroupDivider, IsNeedItemDivider and GetItemDividerProperty; only item
        /// dividers are on by default.
        /// </summary>
        internal bool GroupDividerEnabled { get; set; } = false;
        internal bool ItemDividerEnabled { get; set; } = true;
        internal bool CustomDividerEnabled { get; set; } = false;

        public ListVBridge(List<List<ItemData>> datas) : base()
        {
            mDatas = datas;
        }

        public ListVBridge(List<ItemData> datas) : base()
        {
            // Wraps the caller's list as group 0 without copying it, so changes through either
            // reference are seen by both.
            mDatas = new List<List<ItemData>> { datas };
        }

        public void Clear()
        {
            // Empties every inner list without notifying the view, then drops the outer list;
            // ResetData(List<ItemData>) can rebuild it afterwards.
            ClearData(false);
            mDatas = null;
        }

        public override Tizen.TV.FLUX.Component.Component OnCreateItemView(string viewType)
        {
            // viewType is ignored, so every row uses the same tile template.
            Tizen.TV.FLUX.Component.Component itemView 
                = new TextTileSingleLine("C_TextTileSingleLine_03", true);
            return itemView;
        }

        public override void OnBindItemView(Tizen.TV.FLUX.Component.Component itemView, int groupIndex, int itemIndex)
        {
            // Tiles are bound only for valid indices; an out-of-range request leaves the tile as
            // it was.
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                return;
            }
            if (itemView is TextTileSingleLine)
            {
                ItemData data = mDatas[groupIndex][itemIndex];
                ((TextTileSingleLine)itemView).MainImageResourceURL = Common.MCResourceManager.Instance.GetDeviceIconPath(data.DeviceType);
                // Names follow Item<group>-<item>; for example, group 0 row 2 becomes Item0-2.
                itemView.Name = "Item" + groupIndex.ToString() + "-" + itemIndex.ToString();
                itemView.Focusable = true;
                ((TextTileSingleLine)itemView).UnitSizeHeight = 10;
                ((TextTileSingleLine)itemView).LayoutParam.WidthResizePolicy = ResizePolicyTypes.AUTO_FIT;
                ((TextTileSingleLine)itemView).LayoutParam.HeightResizePolicy = ResizePolicyTypes.LIST;
                ((TextTileSingleLine)itemView).MainText = data.DeviceName;
                ((TextTileSingleLine)itemView).SubText1 = data.DeviceStatus;
                // When the tile has a MainImage image box, its icon is tinted with an overlay
                // colour preset.
                if (((TextTileSingleLine)itemView).GetElement("MainImage") is ImageBox)
                {
                    ((ImageBox)((TextTileSingleLine)itemView).GetElement("MainImage")).ThemeOverlayColorPreset = "CP_Info1100";
                    ((ImageBox)((TextTileSingleLine)itemView).GetElement("MainImage")).UseOverlayColor = true;
                }
                // Runs after SubText1 is set, so the colour follows data.DeviceStatus. The connected text
                // gets the point colour, and every other status gets the info colour.
                if (((TextTileSingleLine)itemView).GetElement("SubText1") is TextBox t2Box)
                {
                    if (t2Box.Text == MultiControlAppResources.TextResources.Resources.COM_SID_CONNECTED)
                    {
                        t2Box.ThemeTextColorPreset = "CP_Point3100";
                    }
                    else
                    {
                        t2Box.ThemeTextColorPreset = "CP_Info150";
                    }
                }
            }
        }

        /// <summary>
        /// The tile is disposed when the view releases it, so it must not be reused afterwards.
        /// </summary>
        public override void OnDestroyItemView(Tizen.TV.FLUX.Component.Component tile)
        {
            if (tile != null)
            {
                tile.Dispose();
            }
        }

        public override void OnItemMoved(int groupIndex, int fromIndex, int toIndex)
        {
            if (!IsValidItemIndex(groupIndex, fromIndex)
                || !IsValidItemIndex(groupIndex, toIndex))
            {
                return;
            }

            // Moves by removing and then inserting at toIndex in the shortened list: [A, B, C]
            // from 0 to 2 gives [B, C] and then [B, C, A]. Remove matches the same ItemData
            // instance, since ItemData keeps reference equality.
            ItemData data = mDatas[groupIndex][fromIndex];
            mDatas[groupIndex].Remove(data);
            mDatas[groupIndex].Insert(toIndex, data);
        }

        public override UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            // Every row reports the same size, 11 units high, with -1 passed for the width.
            return new UnitSize(-1, 11);
        }

        public override int GetGroupCount()
        {
            // Zero groups when mDatas is null, which makes every index check below fail.
            return mDatas != null ? mDatas.Count : 0;
        }

        public override int GetItemCount(int groupIndex)
        {
            if (!IsValidGroupIndex(groupIndex))
            {
                return 0;
            }

            return mDatas[groupIndex].Count;
        }

        public string DeviceName { get; private set; }
        public string DeviceStatus { get; private set; }

        public override void GetTitleTextProperty(int groupIndex, Dictionary<string, object> propertyMap)
        {
            // Titles such as Group0 are added only when there is more than one group; with one
            // group, or a null mDatas, the map stays empty.
            if(mDatas?.Count > 1)
            {
                propertyMap.Add("Text", "Group" + groupIndex.ToString());
                propertyMap.Add("UnitSizeHeight", 6);
                propertyMap.Add("PointSize", Constant.T28);
                propertyMap.Add("ThemeTextColorChip", "CC_Basic170");
                propertyMap.Add("TextWeight", "QuavilorOneUI_500");
            }
        }

        public override bool IsNeedGroupDivider(int groupIndex)
        {
            return GroupDividerEnabled;
        }

        public override bool IsNeedItemDivider(int groupIndex, int itemIndex)
        {
            // An invalid group gets no divider whatever the flag says.
            if (!IsValidGroupIndex(groupIndex))
            {
                return false;
            }

            return ItemDividerEnabled;
        }

        public override void GetItemDividerProperty(int groupIndex, int itemIndex,
            Dictionary<string, object> propertyMap)
        {
            // Custom padding and colour chips are added only when CustomDividerEnabled is set;
            // otherwise the map is left unchanged.
            if (CustomDividerEnabled)
            {
                propertyMap.Add("UnitPadding", new Extents(5, 5, 0, 0));              
                propertyMap.Add("MainColorChip", "CC_Point5100");
                propertyMap.Add("SubColorChip", "CC_Point340");
            }
        }

        protected bool IsValidGroupIndex(int groupIndex)
        {
            if (groupIndex >= 0 && groupIndex < GetGroupCount())
            {
                return true;
            }
            return false;
        }

        public bool IsValidItemIndex(int groupIndex, int itemIndex)
        {
            // GetItemCount returns 0 for an invalid group, so a bad group index also fails this
            // check.
            if (itemIndex >= 0 && itemIndex < GetItemCount(groupIndex))
            {
                return true;
            }
            return false;
        }

        internal ItemData GetData(int groupIndex, int itemIndex)
        {
            // Returns null instead of throwing for any out-of-range index.
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                return null;
            }
            return mDatas[groupIndex][itemIndex];
        }

        internal void AddData(int groupIndex, ItemData data)
        {
            if (!IsValidGroupIndex(groupIndex))
            {
                return;
            }
            // Appends and re-sorts the whole group, then sends a full reset because rows may have
            // moved.
            mDatas[groupIndex].Add(data);
            // Orders by name with ordinal, case-sensitive comparison: connected TV, Phone and
            // Laptop give TV, Laptop, Phone. A null name sorts before any other name.
            mDatas[groupIndex].Sort(
                   (ItemData x, ItemData y) =>
                   {
                       // For ordering the item as per connection status, give priority to the connected devices
                       if (x.DeviceStatus == MultiControlAppResources.TextResources.Resources.COM_SID_CONNECTED && y.DeviceStatus != MultiControlAppResources.TextResources.Resources.COM_SID_CONNECTED)
                           return -1;
                       else if (x.DeviceStatus != MultiControlAppResources.TextResources.Resources.COM_SID_CONNECTED && y.DeviceStatus == MultiControlAppResources.TextResources.Resources.COM_SID_CONNECTED)
                           return 1;
                       else
                           return String.CompareOrdinal(x.DeviceName, y.DeviceName);
                   });
            NotifyDataReset();
        }

        internal void AddData(int groupIndex, List<ItemData> datas)
        {
            if (!IsValidGroupIndex(groupIndex))
            {
                return;
            }
          
            // Unlike the single-item overload, the range is appended as given and not sorted, and
            // the view is told only how many rows were added.
            mDatas[groupIndex].AddRange(datas);
            NotifyDataAdded(groupIndex, datas.Count);
        }

        internal void InsertData(int groupIndex, int itemIndex, ItemData data)
        {
            // itemIndex must be an existing row, so inserting at index equal to the count, or into
            // an empty group, is refused; AddData appends instead.
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                return;
            }

            mDatas[groupIndex].Insert(itemIndex, data);
            NotifyDataInserted(groupIndex, itemIndex, true);
        }

        internal void RemoveData(int groupIndex, int fromIndex, int removeNum)
        {
            // The range must fit in the group: with 5 rows, fromIndex 3 and removeNum 2 reach 5
            // and are allowed, while removeNum 3 is refused.
            if (!IsValidItemIndex(groupIndex, fromIndex)
                || fromIndex + removeNum > GetItemCount(groupIndex))
            {
                return;
            }

            mDatas[groupIndex].RemoveRange(fromIndex, removeNum);

            NotifyDataRemoved(groupIndex, fromIndex, removeNum);
        }

        internal void ResetData(List<List<ItemData>> datas)
        {
            // The inner lists held so far are emptied before the new reference is taken; if datas
            // is the very list already held, it ends up empty. The view is reset once at the end.
            ClearData(false);
            mDatas = datas;
            NotifyDataReset();
        }

        internal void ResetData(List<ItemData> datas)
        {
            // After the silent clear, mDatas is empty or recreated, so datas becomes the only
            // group; a list already held as a group is emptied before being added back.
            ClearData(false);
            if (mDatas == null)
            {
                mDatas = new List<List<ItemData>>();
            }
            mDatas.Add(datas);
            NotifyDataReset();
        }

        internal void ClearData()
        {
            // This public form notifies the view; the ResetData overloads use the silent form
            // because they notify after assigning new data.
            ClearData(true);
        }

        private void ClearData(bool notify)
        {
            if (mDatas == null)
            {
                return;
            }

            // Each inner list is emptied, not only the outer one, so lists shared with callers,
            // such as one given to a constructor, lose their items too.
            for (int i = 0; i < mDatas.Count; i++)
            {
                mDatas[i].Clear();
            }

            mDatas.Clear();

            if (notify)
            {
                NotifyDataReset();
            }
        }
    }
}
