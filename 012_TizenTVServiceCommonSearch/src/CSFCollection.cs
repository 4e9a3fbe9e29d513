/*
 * Keeps the current media search results in one shared instance, capped at 20 items for each of
 * three media groups. Every item Add accepts goes into allCollection and into the list for its
 * group. Add sorts an item by its itemMediaType and reports where it went. FilterValidData
 * rebuilds all four lists so that only items whose devicePath matches a mount path currently held
 * by CSFStorage remain. Clear empties all four lists together, and all callers share the same
 * public lists.
 */
using System.Collections.Generic;
using Tizen.TV.Multimedia.ContentService;

namespace Tizen.TV.Service.CommonSearch
{
    public class CSFCollection
    {
        /// <summary>
        /// Per-group cap checked in Add. The overall cap at the top of Add is written as the
        /// literal 20 * 3, so changing this constant alters only the per-group checks.
        /// </summary>
        public const int ITEM_COUNT_LIMIT = 20;
        public static CSFCollection Instance = new CSFCollection();

        public int ReqID;
        public List<CSFModel> allCollection = new List<CSFModel>();
        public List<CSFModel> musicCollection = new List<CSFModel>();
        public List<CSFModel> photoCollection = new List<CSFModel>();
        public List<CSFModel> videoCollection = new List<CSFModel>();

        private CSFCollection()
        {
        }

        /// <summary>
        /// Returns -1 when allCollection already holds 60 items, and 1, 2 or 3 when the item went
        /// into the music, video or photo list. Returns 0 when its group is full or its type is not
        /// handled. Add only puts an item in allCollection together with its group list.
        /// </summary>
        public int Add(CSFModel csfModel)
        {
            SearchLogger.Log("allCollection.Count = " + allCollection.Count);
            SearchLogger.Log("musicCollection.Count = " + musicCollection.Count);
            SearchLogger.Log("videoCollection.Count = " + videoCollection.Count);
            SearchLogger.Log("photoCollection.Count = " + photoCollection.Count);

            if (allCollection.Count >= 20 * 3)//3: the multimedia types
            {
                SearchLogger.Log("item count exceed limitation");
                return -1;
            }

            switch (csfModel.itemMediaType)
            {
                case ItemMediaType.Music:
                    if (musicCollection.Count < ITEM_COUNT_LIMIT)
                    {
                        musicCollection.Add(csfModel);
                        allCollection.Add(csfModel);
                        return 1;
                    }
                    break;
                case ItemMediaType.Video:
                    if (videoCollection.Count < ITEM_COUNT_LIMIT)
                    {
                        videoCollection.Add(csfModel);
                        allCollection.Add(csfModel);
                        return 2;
                    }
                    break;
                case ItemMediaType.Image:
                // Flickr items share the photo list and its 20-item cap with local images.
                case ItemMediaType.Flickr:
                    if (photoCollection.Count < ITEM_COUNT_LIMIT)
                    {
                        photoCollection.Add(csfModel);
                        allCollection.Add(csfModel);
                        return 3;
                    }
                    break;
                default:
                    break;
            }

            return 0;
        }

        public void Clear()
        {
            allCollection.Clear();
            musicCollection.Clear();
            photoCollection.Clear();
            videoCollection.Clear();
        }

        public void FilterValidData()
        {
            List<string> USBpaths = new List<string>();

            foreach (var v in CSFStorage.Instance.USBList)
            {
                USBpaths.Add(v.MountPath);
                SearchLogger.Log("MountPath = " + v.MountPath);
            }

            // Copy first, because Clear empties allCollection and re-adding would otherwise change
            // the very list the foreach walks.
            List<CSFModel> originalCollection = new List<CSFModel>(allCollection);
            Clear();

            foreach (var item in originalCollection)
            {
                // Exact match on the whole path string. Kept items are re-added in their original
                // order, so the group caps apply again.
                if (USBpaths.Contains(item.devicePath) == true)
                {
                    Add(item);
                }
            }
        }
    }
}
