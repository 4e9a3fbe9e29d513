// Stand-in for the view-plug-in framework's menu item of a tile: its text, image, state and actions.
using System;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class MenuItemData
    {
        public enum MenuItemState
        {
            NONE,
            CONNECTING,
            CONNECTED,
            DISCONNECTED,
        }

        public string Title { get; set; }
        public string TitleImage { get; set; }
        public bool Enable { get; set; } = true;
        public bool Visible { get; set; } = true;
        public MenuItemState State { get; set; }
        /// <summary>Seconds the loading screen shows after the item is selected.</summary>
        public int SelectLoadingTime { get; set; }
        public bool IsShowLoading { get; set; }
        /// <summary>The menu level of the item (null: the first).</summary>
        public int? MenuDepth { get; set; }
        /// <summary>Selecting the item opens the next menu level.</summary>
        public bool LaunchNextDepth { get; set; }

        public Action Selected { get; set; }
        public Action Show { get; set; }
        public Action Hide { get; set; }
    }
}
