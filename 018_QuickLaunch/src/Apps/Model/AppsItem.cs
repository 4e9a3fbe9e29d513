/*
 * Data for one app button: its item name, three icon paths for the unfocused, focused and selected
 * looks, spoken text, and the selection and high-contrast flags that the bridge sets and the item
 * view reads.
 */
using System.Collections.Generic;

namespace QuickLaunch.Apps.Model
{
    class AppsItem
    {
        public AppsItemName ItemName { get; set; }
        /// <summary>
        /// The constructor does not set this, so it stays null until a caller assigns it.
        /// </summary>
        public Dictionary<string, string> Deeplinks { get; set; }
        public string UnFocusedIcon {get; set;} = string.Empty;
        public string FocusedIcon {get; set;} = string.Empty;
        public string SelectedIcon {get; set;} = string.Empty;
        public string TTSText { get; set;} = string.Empty;
        public bool Selected { get; set; }
        public bool IsHighContrast { get; set; }

        public AppsItem(AppsItemName itemName, string unFocusedIcon, string focusedIcon, string selectedIcon, string ttsText)
        {
            ItemName = itemName;
            UnFocusedIcon = unFocusedIcon;
            FocusedIcon = focusedIcon;
            SelectedIcon = selectedIcon;
            TTSText = ttsText;
        }
    }
}
