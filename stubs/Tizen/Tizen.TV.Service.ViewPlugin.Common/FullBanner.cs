// Stand-in for the view-plug-in framework's full-width banner: a row of banner items, one shown and focused at a time.
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class FullBanner : Layout
    {
        private readonly List<View> bannerItems = new List<View>();
        private uint focusedItemIndex;

        public FullBanner(bool autoScroll, string style = null)
        {
            AutoScroll = autoScroll;
            Preset = style;
        }

        public bool AutoScroll { get; }
        /// <summary>The side arrows show (pointer input).</summary>
        public bool ArrowEnabled { get; set; }

        /// <summary>Raised with the new index when the focused item changes.</summary>
        public event EventHandler<int> FocusChangedEvent;

        public uint FocusedItemIndex
        {
            get => focusedItemIndex;
            set
            {
                if (focusedItemIndex == value) return;
                focusedItemIndex = value;
                FocusChangedEvent?.Invoke(this, (int)value);
            }
        }

        public void InsertItem(int index, View item)
        {
            if (item == null) return;
            index = Math.Clamp(index, 0, bannerItems.Count);
            bannerItems.Insert(index, item);
            Add(item);
        }

        public void RemoveItem(View item)
        {
            if (item == null || !bannerItems.Remove(item)) return;
            Remove(item);
        }
    }
}
