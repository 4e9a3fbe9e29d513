/*
 * Adapts a list of AppsItem records to the FLUX list as a single group, creating one AppsItemView
 * per slot and binding each to its record. Callers replace the data with UpdateData and change
 * selection and high-contrast flags on the shared records, and the bridge then asks the list to
 * redraw. New data or a contrast change triggers a full reset, while a selection change refreshes
 * only one item. Lookups by index return None or an empty string when the index is out of range.
 */
using System.Collections.Generic;
using System.Linq;
using QuickLaunch.Apps.Model;
using QuickLaunch.Apps.View.Item;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Component = Tizen.TV.FLUX.Component.Component;

namespace QuickLaunch.Apps.View
{
    class AppsBridge : Bridge
    {
        /// <summary>
        /// The constructor creates this empty and InitData replaces it, so it is not null after
        /// construction.
        /// </summary>
        private List<AppsItem> itemList;

        public AppsBridge()
        {
            InitData();
        }

        public void Terminate()
        {
            // Requests a full reset of the bound views but keeps the item list.
            NotifyDataReset(true);
        }

        public void  UpdateData(List<AppsItem> itemList)
        {
            // A null list is ignored, as is a list holding the same items in the same order;
            // any other list triggers a rebuild.
            if (itemList == null  || itemList.SequenceEqual(this.itemList))
            {
                Log.E("skip to update data becuase it's empty or same list");
                return;
            }

            // AppsItem has no Equals override, so the check above compares item references. A
            // fresh list is built and the caller's references are added to it, so later changes to
            // the caller's list do not reach the bridge.
            InitData();
            this.itemList.AddRange(itemList);
            NotifyDataReset(true);
        }

        public void SetSelected(int index, bool selected, bool enforce)
        {
            if(itemList == null || index > itemList.Count-1 || index < 0)
            {
                return;
            }
            // enforce forces a redraw even when the flag is unchanged. The flag is stored on the
            // shared AppsItem, which the item view reads when it is bound.
            bool needNotify = enforce || (itemList[index].Selected != selected);
            itemList[index].Selected = selected;
            if(needNotify)
            {
                NotifyDataChanged(0, index, 1);
            }
        }
        public AppsItemName GetAppsItemName(int index)
        {
            if (itemList == null || index > itemList.Count-1 || index < 0)
            {
                return AppsItemName.None;
            }

            return itemList[index].ItemName;
        }
        
        void InitData()
        {
            itemList = new List<AppsItem>();
        }

        public int GetItemCount()
        {
            // Group 0 is the only group, since GetGroupCount returns 1.
            return GetItemCount(0);
        }
        public string GetTTSText(int index)
        {
            if (itemList == null || index > itemList.Count-1 || index < 0)
            {
                return string.Empty;
            }
            return itemList[index].TTSText.ToString();
        }

        public void UpdateHighContrast(bool isHighContrast)
        {
            bool isNeedUpdate = false;
            // Every record gets the new flag, and a reset is requested only if at least one record
            // differed. For example, switching high contrast on when all three items already have
            // it on causes no reset.
            for(var i = 0; i < itemList.Count; i++)
            {
                if(itemList[i].IsHighContrast != isHighContrast)
                {
                    isNeedUpdate = true;
                }
                itemList[i].IsHighContrast = isHighContrast;
            }

            if(isNeedUpdate)
            {
                Log.E("Need to update");
                NotifyDataReset(true);
            }
        }

        public override int GetGroupCount()
        {
            return 1;
        }

        public override int GetItemCount(int groupIndex)
        {
            return this.itemList.Count;
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            if (itemView is AppsItemView appsItemView)
            {
                if(itemList[itemIndex] == null)
                {
                    Log.E($"itemList[{itemIndex}] is null");
                    return;
                }
                Log.E($"{itemList[itemIndex].ItemName}");
                appsItemView.SetItemData(itemList[itemIndex], itemIndex);
            }
            else
            {
                Log.E("something wrong");
            }
        }

        public override Component OnCreateItemView(string viewType)
        {
            // viewType is ignored, so every slot uses the same button preset.
            return new AppsItemView("C_ButtonBasicIcon_01", null);
        }

        public override void OnDestroyItemView(Component itemView)
        {
            if (itemView != null)
            {
                itemView.Dispose();
            }
        }
    }
}
