// Stand-in for the TV UI framework's NScrollView: a vertical scroll view of rows that a scroll-view bridge fills.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.Extension
{
    public class NScrollView : NList
    {
        public NScrollView(string preset = "P_NScrollView_01") : base(preset)
        {
        }

        public event Action<object, IList<(int groupIndex, int itemIndex)>, IList<(int groupIndex, int itemIndex)>> ItemVisibilityChanged;

        /// <summary>The focused row keeps its grown size while focus moves inside it.</summary>
        public bool KeepItemMorphing { get; set; }
        /// <summary>How many tab layouts are kept made.</summary>
        public int TabCacheCount { get; set; }
        /// <summary>The tab layout scrolled to last, or -1.</summary>
        public int ScrolledTabIndex { get; private set; } = -1;

        public void ScrollToWithoutMotion(int groupIndex, int itemIndex) => ScrollTo(groupIndex, itemIndex);

        public void ScrollTabLayout(int tabIndex, bool withMotion = true) => ScrolledTabIndex = tabIndex;

        /// <summary>Sets an item's height; no motion here.</summary>
        public void UpdateItemSizeWithMotion(int groupIndex, int itemIndex, int height)
        {
            if (GetLoadedItemView(groupIndex, itemIndex) is FluxView view) view.UnitSize = new UnitSize(view.UnitSize?.Width ?? 0, height);
        }

        /// <summary>The focused row grows to the height; mode names how (KeepTop); no motion here.</summary>
        public void PlayFocusedItemMorphing(int height, string mode)
        {
            GetFocusedItemIndex(out int group, out int item);
            UpdateItemSizeWithMotion(group, item, height);
        }

        public void UnMorphFocusedItem()
        {
        }
    }
}
