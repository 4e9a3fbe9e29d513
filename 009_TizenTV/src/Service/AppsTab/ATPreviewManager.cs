/*
 * A singleton wrapper around PreviewManager that pushes apps tab models to it: category, section
 * and tile JSON, plus their child id lists. Most writes are queued on the ATThreadManager worker
 * thread, so these calls return before PreviewManager has the data; Remove, Update, Childs and
 * Data instead call it directly on the caller's thread. It also keeps the child id list for the
 * root "d/apps.tab". ClearContentIdList seeds that list with a bottom entry, AddToContentIDList
 * inserts ids in front of the last entry, and UpdateChildList sends the list as the root's
 * children. Child lists are deduplicated before they reach PreviewManager.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.AppsCommon;

namespace Tizen.TV.Service.AppsTab
{
    /// <summary>
    /// PreviewManager for AppsTab
    /// </summary>
    public class ATPreviewManager : Singleton<ATPreviewManager>
    {
        /// <summary>
        /// AddToContentIDList inserts at Count - 1, so on an empty list the index is -1 and Insert
        /// throws. ClearContentIdList must seed the list before the first add.
        /// </summary>
        List<string> contentIdList = new List<string>();

        /// <summary>
        /// Fetched once, when this singleton is created.
        /// </summary>
        PreviewManager pm = PreviewManager.GetInstance();

        /// <summary>
        /// Apps Tab, constructor
        /// </summary>
        private ATPreviewManager()
        {
            AppsCommonLogger.Error("LPPreviewManager Constructor");
        }

        /// <summary>
        /// set instanceID, key, value in PreviewManager
        /// </summary>
        /// <param name="id">instance ID</param>
        /// <param name="key">key</param>
        /// <param name="value">value</param>
        public void Set(string id, string key, string value)
        {
            // The id check runs inside the worker task, so a blank id is only logged and the
            // caller sees no error. The value is set with save false.
            Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread((object o) =>
            {
                AppsCommonLogger.Error("Send to worker Thread.  Set data to PM, id: " + id + ", key: " + key + " , value: " + value);
                if (string.IsNullOrWhiteSpace(id))
                {
                    AppsCommonLogger.Error("id IsNullOrWhiteSpace");
                    return null;
                }
                pm.Set(id, key, value, false);
                return null;
            });
        }

        /// <summary>
        /// set instanceID, values(use json) in PreviewManager
        /// </summary>
        /// <param name="id">instance id</param>
        /// <param name="values">values(use json)</param>
        public void Set(string id, string values)
        {
            // Same as the key/value form, but stores a whole JSON string for the id, again with
            // save false.
            Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread((object o) =>
            {
                AppsCommonLogger.Error("Send to worker Thread.");
                if (string.IsNullOrWhiteSpace(id))
                {
                    AppsCommonLogger.Error("id IsNullOrWhiteSpace");
                    return null;
                }
                pm.Set(id, values, false);
                return null;
            });
        }

        /// <summary>
        /// Set Childs to preview manager.
        /// </summary>
        public void SetChilds(string id, List<string> childList)
        {
            // The list is read when the task runs, not when it is queued, so changes the caller
            // makes to it before then are included. Exceptions are caught and logged. The children
            // are stored with save true.
            Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(new WorkerTask((o) =>
            {
                try
                {
                    AppsCommonLogger.Debug("childlist.count : " + childList?.Count);
                    if (string.IsNullOrWhiteSpace(id))
                        AppsCommonLogger.Error("id IsNullOrWhiteSpace");
                    else
                    {
                        List<string> nodupList = RemoveDuplicated(childList);
                        AppsCommonLogger.Debug("noDuplicatelist.count : " + nodupList?.Count);
                        if (nodupList != null)
                            pm.SetChilds(id, nodupList, true);
                        else
                            AppsCommonLogger.Error("noDuplicatelist is null.");
                    }
                }
                catch (Exception e)
                {
                    AppsCommonLogger.Error("Exception e = " + e.Message);
                }
                return null;
            }));
        }

        /// <summary>
        /// Keeps the first occurrence of each entry in the original order; for example, [a, b, a,
        /// c] becomes [a, b, c]. A null input returns null. If a null entry is followed by any
        /// other entry, Equals is called on the null entry and throws; the catch then returns null,
        /// so the caller sends nothing.
        /// </summary>
        private List<string> RemoveDuplicated(List<string> childList)
        {
            if (childList == null)
                return null;

            try
            {
                List<string> noDupList = new List<string>();
                foreach (string child in childList)
                {
                    if (!noDupList.Exists(x => x.Equals(child)))
                        noDupList.Add(child);
                }
                AppsCommonLogger.Error("childList.Count = " + childList.Count + ",after remove duplicated, Count = " + noDupList.Count);
                return noDupList;
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// notify event to Preview Manager
        /// </summary>
        /// <param name="id">instance Id</param>
        public void Notify(string id)
        {
            // Queued after any tasks this class queued earlier. A failure inside PreviewManager is
            // only logged.
            Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread((object o) =>
            {
                try
                {
                    AppsCommonLogger.Error("Notify, id : " + id);
                    pm.Notify(id);
                }
                catch (Exception e)
                {
                    AppsCommonLogger.Error("Exception e = " + e.Message);
                }
                return null;
            });
        }

        /// <summary>
        /// Writes the JSON under the element's parent id with save true, then queues a notify for
        /// the same id. A null Parent makes the id null, and the three-argument Set has no blank-id
        /// check, so that null is passed on to pm.Set.
        /// </summary>
        public void UpdateTileItemData(JsonObject uiJson, Tizen.TV.Service.CoBA.BPI.Element element)
        {
            try
            {
                if (uiJson == null || element == null)
                {
                    return;
                }
                Set(element.Parent?.InstanceID, uiJson.ToFullString(), true);
                Notify(element.Parent?.InstanceID);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Does nothing if either argument is null or empty; otherwise it saves with save true and
        /// notifies.
        /// </summary>
        public void UpdateTileItemData(string instanceID, string uiJson)
        {
            try
            {
                if (string.IsNullOrEmpty(instanceID) || string.IsNullOrEmpty(uiJson))
                {
                    return;
                }
                Set(instanceID, uiJson, true);
                Notify(instanceID);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Set Category Data to preview manager.
        /// </summary>
        public void SetCategoryDataToPM(ATBaseModel categoryData, List<string> childList = null)
        {
            // Passes the child ids through unchanged, then records the category's component id for
            // the root child list.
            SetModelDataToPM(categoryData, true, childList);
            AddToContentIDList(Component.ComponentID(categoryData.ClassID, categoryData.InstanceID));
        }

        /// <summary>
        /// Set Category Data to preview manager.
        /// </summary>
        public void SetCategoryDataToPM(ATBaseModel categoryData, List<SectionData> childList)
        {
            // Sections are reduced to their instance ids. An empty list is treated like null, so
            // no child update is queued.
            AppsCommonLogger.Error("SetCategoryDataToPM, childList.Count = " + childList?.Count);

            if (childList != null && childList.Count > 0)
            {
                List<string> childIDList = childList.ConvertAll((x) => x.InstanceID);
                AppsCommonLogger.Error("SetCategoryDataToPM, categoryData.InstanceID = " + categoryData.InstanceID + ",childIDList.Count = " + childIDList.Count);
                SetModelDataToPM(categoryData, true, childIDList);
            }
            else
            {
                SetModelDataToPM(categoryData, true, null);
            }
            AddToContentIDList(Component.ComponentID(categoryData.ClassID, categoryData.InstanceID));
        }

        /// <summary>
        /// Set Json data to preview manager.
        /// </summary>
        public void SetModelDataToPM(ATBaseModel baseModel, bool bInstanceId = true, List<string> childList = null)
        {
            // bInstanceId picks the key for the JSON, InstanceID or ComponentID, but children are
            // always attached under InstanceID.
            AppsCommonLogger.Error("000, Set data to PM , baseModel.InstanceID : " + baseModel.InstanceID);
            Set(bInstanceId ? baseModel.InstanceID : baseModel.ComponentID, baseModel.getUIJson());
            if (childList != null)
            {
                SetChilds(baseModel.InstanceID, childList);
            }
        }

        /// <summary>
        /// Set SectionData to preview manager.
        /// </summary>
        public void SetModelDataToPM(SectionData baseModel, bool bInstanceId = true, List<TileData> childList = null)
        {
            // A SectionData argument resolves to this overload rather than the ATBaseModel one.
            // Tiles become child instance ids, and they are sent only when the list is non-empty.
            AppsCommonLogger.Error("111, Set data to PM , baseModel.InstanceID : " + baseModel.InstanceID + ", childList.Count :" +childList?.Count);
            Set(bInstanceId ? baseModel.InstanceID : baseModel.ComponentID, baseModel.getUIJson());
            if (childList != null && childList.Count > 0)
            {
                List<string> childIDList = childList.ConvertAll((x) => x.InstanceID);
                SetChilds(baseModel.InstanceID, childIDList);
            }
        }

        /// <summary>
        /// Set model data to preview manager.
        /// </summary>
        public void SetModelDataToPM(List<ATBaseModel> baseModelList, bool bInstanceId = true)
        {
            // Sets JSON only and attaches no children. A null list throws in the foreach.
            foreach (var baseModel in baseModelList)
            {
                AppsCommonLogger.Error("222, Set data to PM , baseModel.InstanceID : " + baseModel.InstanceID);
                Set(bInstanceId ? baseModel.InstanceID : baseModel.ComponentID, baseModel.getUIJson());
            }
        }

        /// <summary>
        /// Set Section Data to preview manager.
        /// </summary>
        public void SetModelDataToPM(List<SectionData> sectionDataList, bool bInstanceId = true)
        {
            foreach (var sectionData in sectionDataList)
            {
                AppsCommonLogger.Error("333, Set data to PM , sectionData.InstanceID : " + sectionData.InstanceID);
                Set(bInstanceId ? sectionData.InstanceID : sectionData.ComponentID, sectionData.getUIJson());
            }
        }

        /// <summary>
        /// Set TileData to preview manager.
        /// </summary>
        public void SetModelDataToPM(List<TileData> tileDataList, bool bInstanceId = true)
        {
            foreach (var tileData in tileDataList)
            {
                AppsCommonLogger.Error("444, Set data to PM , tileData.InstanceID : " + tileData.InstanceID);
                Set(bInstanceId ? tileData.InstanceID : tileData.ComponentID, tileData.getUIJson());
            }
        }

        /// <summary>
        /// Add contentID to list.
        /// </summary>
        public void AddToContentIDList(string contentID)
        {
            // Ids already in the list are skipped. Each new id goes in front of the last entry.
            // Starting from [bottom], adding X gives [X, bottom], and then adding Y gives [X, Y,
            // bottom].
            AppsCommonLogger.Error("AddToContentIDList contentID : " + contentID + ", contentIdList.Count : " + contentIdList?.Count);

            if (contentIdList != null && !contentIdList.Contains(contentID))
            {
                contentIdList.Insert(contentIdList.Count - 1, contentID);
            }
        }

        public void ClearContentIdList()
        {
            // Resets the list to the single terra bottom id, which AddToContentIDList then keeps
            // in the last place.
            AppsCommonLogger.Error("");
            contentIdList.Clear();
            string terraBottomId = "s/terra.bottom@d/apps.tab";
            AppsCommonLogger.Error("terraBottomId = " + terraBottomId);
            contentIdList.Add(terraBottomId);
        }

        public void RemoveChildList(string contentID)
        {
            // Changes only the local list; PreviewManager keeps the old children until
            // UpdateChildList sends the new list.
            AppsCommonLogger.Error("");
            if (contentIdList != null && contentIdList.Contains(contentID))
            {
                contentIdList.Remove(contentID);
            }
        }

        public void UpdateChildList()
        {
            // Goes through the two-argument SetChilds, so the root's children are deduplicated and
            // stored with save true.
            AppsCommonLogger.Error("UpdateChildList List Count : " + contentIdList.Count);
            SetChilds("d/apps.tab", contentIdList);
        }

        /// <summary>
        /// set instanceID, values(use json) in PreviewManager
        /// </summary>
        /// <param name="id">instance ID</param>
        /// <param name="values">values(use json)</param>
        /// <param name="save">data will save file system if true</param>
        public void Set(string id, string values, bool save)
        {
            // Unlike the two-argument Set, this one does not check for a blank id and passes the
            // save flag on as given.
            Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread((object o) =>
            {
                AppsCommonLogger.Error("Send to worker Thread.");
                pm.Set(id, values, save);
                return null;
            });
        }

        /// <summary>
        /// set instanceID, list of child instanceIDs into preview-manager
        /// </summary>
        /// <param name="id">instance Id</param>
        /// <param name="childs">list of child instanceIDs</param>
        /// <param name="save">data will save file system if true</param>
        public void SetChilds(string id, List<string> childs, bool save)
        {
            // Unlike the two-argument SetChilds, this one has no id check and no exception
            // handling inside the task.
            Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread((object o) =>
            {
                List<string> noDuplicatelist = RemoveDuplicated(childs);
                if (noDuplicatelist != null)
                    pm.SetChilds(id, noDuplicatelist, save);
                else
                    AppsCommonLogger.Error("noDuplicatelist is null.");
                return null;
            });
        }

        /// <summary>
        /// remove data with instanceID
        /// </summary>
        /// <param name="id">instance Id</param>
        public void Remove(string id, bool save)
        {
            // Runs on the caller's thread and is not ordered with tasks still waiting on the
            // worker thread.
            pm.Remove(id, save);
        }

        /// <summary>
        /// update PreviewManager information
        /// </summary>
        /// <param name="id">instance Id</param>
        public void Update(string id)
        {
            pm.Update(id);
        }

        /// <summary>
        ///  get list of child instance Ids with instanceID
        /// </summary>
        /// <param name="id">instance Id</param>
        public string[] Childs(string id)
        {
            // Reads directly, so values that Set or SetChilds queued may not be visible yet.
            return pm.Childs(id);
        }

        /// <summary>
        /// get data with instance id
        /// </summary>
        /// <param name="id">instance Id</param>
        public string Data(string id)
        {
            return pm.Data(id);
        }

    }
}
