/*
 * Runs a keyword search over each mounted USB storage device through one ContentAgent, one device
 * at a time, and fills the shared CSFCollection with the matches. RequestData resets the
 * collection and starts a device. CSFCallback receives the list events, copies each item into a
 * CSFModel, reports progress through CSFDataCB, and when a device's scan completes it schedules
 * the next device on a background task. A random request id goes to the agent as user data, so
 * callbacks from replaced requests are dropped. RequestThumbnail asks ThumbnailAdapter for a
 * cached JPEG per result, and OnThumbnailCallback attaches it to the model found by its index.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Tizen.TV.Multimedia.ContentService;
using System.Threading.Tasks;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Singleton reached through Instance, since the constructor is private; all requests share its
    /// fields and its single agent.
    /// </summary>
    public class CSFWrapper
    {
        /// <summary>
        /// Thumbnails are written here as &lt;index&gt;.jpg, so results from different searches
        /// that share an index use the same file.
        /// </summary>
        public const string CSFCachePath = "/home/owner/apps_rw/com.quavilor.tv.searchall/shared/trusted/CSFCache/";

        /// <summary>
        /// Receives the shared collection plus one of the DataUpdateType strings; invoked from
        /// CSFCallback and OnUsbRemove.
        /// </summary>
        public delegate void CSFDataDelegate(CSFCollection csfCollection, string updateType);
        /// <summary>
        /// May stay null; the ?.Invoke calls make an unset callback a no-op.
        /// </summary>
        public CSFDataDelegate CSFDataCB;

        /// <summary>
        /// Created when the type loads; the USB listener and thumbnail adapter start only when Init
        /// first runs.
        /// </summary>
        public static CSFWrapper Instance = new CSFWrapper();
        /// <summary>
        /// Values passed as updateType to CSFDataCB, telling listeners whether new results arrived
        /// or a device went away.
        /// </summary>
        public static class DataUpdateType
        {
            public const string REQUEST_DATA_REAY = "REQUEST_DATA_REAY";
            public const string STORAGE_REMOVED = "STORAGE_REMOVED";
        }

        /// <summary>
        /// using USBIndex and itemIndex to record asychronous process progress.
        /// </summary>
        private int reqUSBIndex; // Indicates the USB device index used by the current request.
        /// <summary>
        /// Becomes the index of each accepted model, which names its cache file and is the position
        /// OnThumbnailCallback looks up in allCollection; it counts across all devices of one
        /// request.
        /// </summary>
        private int itemIndex; // Indicates the search results index in all USB device.

        /// <summary>
        /// Starts at -1 until the first request that finds a device; CSFCallback compares it with
        /// the user data value, so a callback carrying any other id returns early.
        /// </summary>
        private int reqID = -1; // Record the current request id. Use this id to determine whether the request is valid.
        /// <summary>
        /// Read by the chained next-device request in CSFCallback, which uses whatever this field
        /// holds when the task runs.
        /// </summary>
        private string keyword = ""; // Search keyword.

        /// <summary>
        /// Lets Init set up listeners and the cache directory once; Clear does not reset it.
        /// </summary>
        private bool initialized = false;

        /// <summary>
        /// Static lock that makes the Disconnect and RequestList pair in RequestDataByUSB run one
        /// call at a time, whether it is called by the caller's thread or a chained task.
        /// </summary>
        private static object requestLocker = new object();

        /// <summary>
        /// Item count seen at the last in-progress EVT_LIST; an EVT_LIST_UPDATE resumes reading
        /// from here. Example: EVT_LIST with nHandle 1 and 12 items stores 12, the next
        /// EVT_LIST_UPDATE reads items from 12 upward and then resets this to 0.
        /// </summary>
        private int lastItemCount = 0;

        /// <summary>
        /// One agent shared by all requests; each device request disconnects the previous listing
        /// first.
        /// </summary>
        private ContentAgent conAgent = new ContentAgent();

        private CSFWrapper()
        {
        }

        public void Init()
        {
            // Repeat calls return here, since RequestData calls Init on every request.
            if(initialized == true)
            {
                SearchLogger.Log("CSFWrapper has been initialized!");
                return;
            }
            SearchLogger.Log();
            // USB listener init.
            CSFStorage.Instance.OnUsbRemove = OnUsbRemove;
            CSFStorage.Instance.Init();

            SearchLogger.Log();
            //Thumbnail init.
            int ret = ThumbnailAdapter.Init();
            // The return code is only logged; initialization goes on even when it reports failure.
            SearchLogger.Log("ThumbnailAdapter init ret = " + ret);

            //Create Cache directory.
            if (!Directory.Exists(CSFCachePath))
            {
                SearchLogger.Log("CSFCachePath is not exist");
                // A failed creation is only logged; Init still marks itself initialized.
                try
                {
                    Directory.CreateDirectory(CSFCachePath);
                } catch(Exception ex)
                {
                    SearchLogger.Log("Create directory failed!!! " + ex.Message);
                }
            }

            initialized = true;
        }

        public void Clear()
        {
            // Disconnects the agent only; the collection, request id and initialized flag are
            // kept.
            conAgent.Disconnect();
        }

        /// <summary>
        /// Request data.
        /// </summary>
        /// <param name="keyword">Keyword to search. Empty means there is no keyword and use star to get all.</param>
        /// <returns>Return request id.</returns>
        public int RequestData(string keyword, bool newRequest = true)
        {
            Init();

            SearchLogger.Log("keyword = " + keyword);

            //Cancel earlier requests.
            ThumbnailAdapter.RequestCancelAll();

            // Clear collection.
            CSFCollection.Instance.Clear();
            // Stamps the cleared collection with the current id; it is replaced below only when a
            // USB device exists, so on the -1 return the collection keeps the earlier id.
            CSFCollection.Instance.ReqID = reqID;

            // Set request data information.
            // When request new data, set USB index to zero.
            if (newRequest)
            {
                // With newRequest false, reqUSBIndex is kept and the search restarts on the
                // current device instead of the first.
                this.reqUSBIndex = 0;
            }
            // Item indexes start again from 0 alongside the cleared collection.
            this.itemIndex = 0;
            SearchLogger.Log("USB Count = " + CSFStorage.Instance.USBList.Count);

            // Return error code when request nothing.
            if (CSFStorage.Instance.USBList.Count == 0)
            {
                // No device mounted: nothing is requested and the request id is left as it was.
                return -1;
            }

            // Renew request information.
            this.reqID = new Random().Next(0, 99999999);
            // Random id in the range 0 to 99999998; it travels as the IntPtr user data and comes
            // back through pUserData for the ToInt32 comparison in CSFCallback.
            CSFCollection.Instance.ReqID = this.reqID;
            SearchLogger.Log("reqID = " + this.reqID);
            this.keyword = keyword;
            // Starts only the device at reqUSBIndex; later devices are chained from CSFCallback
            // once nHandle reports a finished scan.
            RequestDataByUSB(keyword, this.reqID);

            // Return current request id for caller.
            return this.reqID;
        }
        /// <summary>
        /// Request data from one USB.
        /// </summary>
        /// <param name="keyword">Search keyword.</param>
        /// <param name="reqID">Current request Id.</param>
        private void RequestDataByUSB(string keyword, int reqID)
        {
            try
            {
                SearchLogger.Log("USBIndex = " + reqUSBIndex);

                GeneralParam param = new GeneralParam();
                param.SourceName = "SOURCE_MSC";
                SearchLogger.Log("MountPath = " + CSFStorage.Instance.USBList[reqUSBIndex].MountPath);
                // An out-of-range reqUSBIndex throws here, and the catch below logs it, so no
                // request goes out and the device chain ends.
                param.ScanPath = CSFStorage.Instance.USBList[reqUSBIndex].MountPath;
                param.SortCategory = "CATEGORY-KEYWORD-SEARCH1";
                param.KeyWord = keyword;

                lock (requestLocker)
                {
                    SearchLogger.Log("Disconnect last request. ");
                    // Drops the previous listing so only the new request feeds CSFCallback.
                    conAgent.Disconnect();
                    // The request id rides as the pointer value of the user data; the returned
                    // error code is only logged.
                    ErrorCode errorCode = conAgent.RequestList(param, CSFCallback, new IntPtr(reqID));
                    SearchLogger.Log("errorCode = " + errorCode);
                }
            }
            catch (Exception ex)
            {
                SearchLogger.Log("ex.Message = " + ex.Message);
            }
        }

        /// <summary>
        /// Returns true on every path, including stale ids and error events.
        /// </summary>
        public bool CSFCallback(IntPtr pUserData, AgentHandle agent, EventType eventType, int nHandle, string szData)
        {
            // offical documents about param nHandle:
            // NEED TO GUARD RESULTS OF CALLBACK
            // When receive result by CB, you can get information about search result from GetItemValue API.
            // In the CB, scan-in-progress is true when nHandle is '1'. If nHandle is '0', it means scan complete means scan-in-progress in false.
            SearchLogger.Log("eventType:" + eventType);
            SearchLogger.Log("nHandle:" + nHandle + " =====>>>>> " + "nHandle == 1 : scan not complete ; nHandle == 0 : scan complete"  );
            // reqID here is the field, so a callback for a request that RequestData has since
            // replaced is ignored.
            if (reqID != pUserData.ToInt32())
            {
                SearchLogger.Log("reqID not match reqID = " + reqID + ", pUserData = " + pUserData );
                return true;
            }
            if (eventType == EventType.EVT_LIST || eventType == EventType.EVT_LIST_UPDATE)
            {
                /**Notice NEED TO KNOW ABOUT SETPAGESTYLE API
                 MASK parameter 4 Indicates PAGE_MASK_ROW_COLUMN, modify Column/Row can support GhostVeiw feature.
                 ReceivedItemResult.ItemCount may be small then Actual Column/Row setting, for example, you request 
                 100 item, however ReceivedItemResult.ItemCount only return 8 item when using PAGE_MASK_ROW_COLUMN.
                 someone need to notice Column/Row setting.
                */
                PageParam pageParam = new PageParam();
                pageParam.Mask = 4;
                pageParam.Column = 8;
                pageParam.Row = 2;
                pageParam.NeedPadding = false;
                pageParam.GroupIndex = -1;
                pageParam.Order = PageOrder.ASCENDING;
                // The page style is applied again on every list event before ItemCount is read.
                conAgent.SetPageStyle(pageParam);

                SearchLogger.E($"conAgent.ItemCount = {conAgent.ItemCount}");
                int startIndex = 0;
                if (eventType == EventType.EVT_LIST_UPDATE)
                {
                    startIndex = lastItemCount;
                }
                // Only an in-progress EVT_LIST remembers its count; a completed scan or any update
                // clears it.
                if(eventType == EventType.EVT_LIST && nHandle == 1)
                {
                    lastItemCount = conAgent.ItemCount;
                } else
                {
                    lastItemCount = 0;
                }
                SearchLogger.E($"startIndex = {startIndex}");
                // Items are read by moving the agent's cursor, so the GetItemValue calls below
                // refer to the item at index.
                for (int index = startIndex; index < conAgent.ItemCount; index++)
                {
                    conAgent.MoveToIndex(index);

                    // Get media type.
                    int mediaType = 0;
                    conAgent.GetItemValue("MEDIA_TYPE", ref mediaType);
                    ItemMediaType itemMediaType = ConvertMediaType(mediaType);
                    // Music, video and photo each take at most 20 entries here; an item of a full
                    // type is skipped while scanning goes on for other types. ITEM_360IMAGE counts
                    // toward the photo limit; ITEMVR_VIDEO and ITEM_TEXT have no check.
                    if (   (itemMediaType == ItemMediaType.ITEM_MUSIC && CSFCollection.Instance.musicCollection.Count == 20)
                        || (itemMediaType == ItemMediaType.ITEM_VIDEO && CSFCollection.Instance.videoCollection.Count == 20)
                        || ((itemMediaType == ItemMediaType.ITEM_IMAGE || itemMediaType == ItemMediaType.ITEM_360IMAGE) && CSFCollection.Instance.photoCollection.Count == 20)
                       )
                    {
                        SearchLogger.Log("Type " + mediaType + " has " + 20 + " items, skip");
                        continue;
                    }

                    // Get information from search result.
                    CSFModel csfModel = new CSFModel();
                    // mediaType keeps the raw agent value, itemMediaType the converted one.
                    csfModel.mediaType = mediaType;
                    csfModel.itemMediaType = itemMediaType;
                    // Marks the thumbnail as pending; OnThumbnailCallback sets it on success,
                    // cancel or decode failure.
                    csfModel.thumbnailReqDone = false;
                    conAgent.GetItemValue("TITLE", ref csfModel.title);
                    conAgent.GetItemValue("FILE_PATH", ref csfModel.filePath);
                    conAgent.GetItemValue("WIDTH", ref csfModel.width);
                    conAgent.GetItemValue("HEIGHT", ref csfModel.height);
                    conAgent.GetItemValue("ID_CSF", ref csfModel.idCSF);
                    conAgent.GetItemValue("FORMAT", ref csfModel.format);
                    conAgent.GetItemValue("ARTIST", ref csfModel.artist);
                    conAgent.GetItemValue("ALBUM", ref csfModel.album);
                    conAgent.GetItemValue("GENRE", ref csfModel.genre);
                    conAgent.GetItemValue("SIZE", ref csfModel.size);
                    conAgent.GetItemValue("MODIFIED_TIME", ref csfModel.modifiedTime);
                    conAgent.GetItemValue("DURATION", ref csfModel.duration);
                    conAgent.GetItemValue("PLAYED_COUNT", ref csfModel.playedCount);
                    // Device name and path come from reqUSBIndex at callback time, i.e. the device
                    // being scanned.
                    csfModel.deviceName = CSFStorage.Instance.USBList[reqUSBIndex].Name;
                    csfModel.devicePath = CSFStorage.Instance.USBList[reqUSBIndex].MountPath;

                    SearchLogger.E("================start===================");
                    SearchLogger.E("title = " + csfModel.title);
                    SearchLogger.E("filePath = " + csfModel.filePath);
                    SearchLogger.E("width = " + csfModel.width);
                    SearchLogger.E("height = " + csfModel.height);
                    SearchLogger.E("mediaType = " + csfModel.mediaType);
                    SearchLogger.E("itemMediaType = " + csfModel.itemMediaType);
                    SearchLogger.E("idCSF = " + csfModel.idCSF);
                    SearchLogger.E("format = " + csfModel.format);
                    SearchLogger.E("artist = " + csfModel.artist);
                    SearchLogger.E("album = " + csfModel.album);
                    SearchLogger.E("genre = " + csfModel.genre);
                    SearchLogger.E("size = " + csfModel.size);
                    SearchLogger.E("modifiedDate = " + csfModel.modifiedTime);
                    SearchLogger.E("duration = " + csfModel.duration);
                    SearchLogger.E("playedCount = " + csfModel.playedCount);
                    SearchLogger.E("deviceName = " + csfModel.deviceName);
                    SearchLogger.E("devicePath = " + csfModel.devicePath);
                    SearchLogger.E("================end====================");
                    // Set default picture resolution when actual resolution error.
                    // Sometimes search module output wrong  result width and height, the values are zero and -1.
                    if (csfModel.width == 0 || csfModel.height == 0 || csfModel.width == -1 || csfModel.height == -1)
                    {
                        // 240 by 240 asks for a square thumbnail and keeps the height nonzero for
                        // the division in RequestThumbnail.
                        csfModel.width = 240;
                        csfModel.height = 240;
                    }

                    // Add picture model into collection.
                    int addResult = CSFCollection.Instance.Add(csfModel);
                    // Add's result decides the outcome: positive means accepted, -1 means the
                    // total limit is reached, anything else is rejected without stopping.
                    if (addResult > 0)
                    {
                        SearchLogger.Log("Add success itemIndex = " + itemIndex);
                        // Only accepted models get an index here.
                        csfModel.index = itemIndex;
                        this.itemIndex++;
                    }
                    else if (addResult == -1)
                    {
                        SearchLogger.E("Add item count exceed limitation");
                        // break leaves only this event's loop; the steps below, including the
                        // report and the chaining to the next device, still run.
                        break; // Exceed limit count, stop request.
                    }
                    else
                    {
                        SearchLogger.E("Not Add");
                    }

                }

                // Update search result.
                CSFDataCB?.Invoke(CSFCollection.Instance, DataUpdateType.REQUEST_DATA_REAY);

                // nHandle 0 marks this device's scan as complete.
                if (nHandle == 0)
                {
                    // The current USB device search complete, search another device when exsits.
                    if (this.reqUSBIndex + 1 < CSFStorage.Instance.USBList.Count)
                    {
                        // Advanced before scheduling, so the chained request and later callbacks
                        // use the new device.
                        this.reqUSBIndex++;
                        SearchLogger.E("next this.reqUSBIndex = " + this.reqUSBIndex);
                        // Runs on a thread-pool task after a 100 ms pause instead of inside the
                        // callback; keyword and reqID are the fields as read when the task runs,
                        // so a newer RequestData in the meantime changes both.
                        Task.Run(() => {
                            global::System.Threading.Thread.Sleep(100);
                            RequestDataByUSB(keyword, reqID);
                        });
                    }
                }
            }
            else
            {
                //error handle
                SearchLogger.Log("eventType:" + eventType);
                // Any other event type advances reqUSBIndex without starting a request on the next
                // device.
                this.reqUSBIndex++;
            }
            return true;
        }

        public void OnUsbRemove()
        {
            SearchLogger.Log();
            // The collection is pruned before listeners see STORAGE_REMOVED.
            CSFCollection.Instance.FilterValidData();
            CSFDataCB?.Invoke(CSFCollection.Instance, DataUpdateType.STORAGE_REMOVED);
        }
        
        /// <summary>
        /// Request thumbnails of search result.
        /// </summary>
        /// <param name="csfModel">Model need to request thumbnail and cache.</param>
        public void RequestThumbnail(CSFModel csfModel)
        {
            try
            {
                // ThumbnailAdapter takes the save paths as a list; only one is used.
                List<string> savePath = new List<string>();
                // The file is named by the model's index, e.g. index 7 gives 7.jpg in
                // CSFCachePath.
                savePath.Add(CSFCachePath + csfModel.index + ".jpg");
                SearchLogger.E("savePath = " + savePath[0]);

                //Delete old cache.
                if (File.Exists(savePath[0]))
                {
                    // Removes a thumbnail left by an earlier result that had the same index.
                    File.Delete(savePath[0]);
                }

                // Target height is 8 × RESULT_ITEM_UNIT_H and the width is scaled by width/height
                // with integer division. Example: a 1920 × 1080 image gives 1920 × 8H / 1080,
                // truncated; the 240 × 240 default gives a square. The index comes back as
                // UserData. A zero height throws DivideByZeroException, which the catch logs.
                ErrorCode errorCode = ThumbnailAdapter.RequestAsyncCheckJpeg(
                    csfModel.filePath,
                    csfModel.itemMediaType,
                    Orientation.ORIENTATION_0,
                    ExtendDevType.DEVICE_USB,
                    ((csfModel.width * CommonDefine.RESULT_ITEM_UNIT_H * 8) / csfModel.height),
                    CommonDefine.RESULT_ITEM_UNIT_H * 8,
                    (byte)(1),
                    false,
                    false,
                    savePath,
                    OnThumbnailCallback,
                    csfModel.index);
                SearchLogger.E("errorCode = " + errorCode);
            }
            catch (Exception ex)
            {
                SearchLogger.Log("----- error : " + ex);
            }
        }

        private bool OnThumbnailCallback(ThumbnailResult InValue)
        {
            SearchLogger.E("");
            ThumbnailResultType eventCode;

            // Safety check.
            if (InValue == null)
            {
                SearchLogger.E("InValue is null, return");
                // Returns false for a null result or an index past allCollection, and true
                // otherwise, including a path mismatch.
                return false;
            }
            eventCode = InValue.Thumb_error_code;
            SearchLogger.E($"eventCode = [{eventCode}]");

            // Result types other than the three handled reach the final return true with nothing
            // changed.
            switch (eventCode)
            {
                case ThumbnailResultType.THUMBNAIL_SUCCESS:
                    {
                        // UserData is the model index that RequestThumbnail passed.
                        int index = InValue.UserData;
                        string thumbPath = InValue.Save_path[0];
                        String oriPath = InValue.Origin_path;

                        SearchLogger.E($"index = [{index}]");
                        SearchLogger.E($"thumPath = [" + thumbPath + "]");
                        SearchLogger.E($"oriPath = [" + oriPath + "]");

                        try
                        {
                            // An index from an earlier, larger result set can exceed the
                            // now-cleared collection.
                            if (CSFCollection.Instance.allCollection.Count <= index)
                            {
                                SearchLogger.E("CSFCollection.Instance.allCollection.Count == " + CSFCollection.Instance.allCollection.Count + ", index == " + index + " !!!, index out of range !!!, return !!!");
                                return false;
                            }

                            // If file CSF thumbnail saving path not match.
                            CSFModel csfModel = CSFCollection.Instance.allCollection[index];
                            // The index may now belong to a different file after a new search
                            // reused it; the path comparison attaches the thumbnail only to the
                            // model it was made for.
                            if( csfModel.filePath != oriPath)
                            {
                                SearchLogger.E("Path not match!!! filePath = " + csfModel.filePath);
                                return true;
                            }
                            // Set and send back to UI.
                            csfModel.thumbnailPath = thumbPath;
                            csfModel.thumbnailReqDone = true;
                            // Delivers to the model's own callback; CSFDataCB is not called.
                            csfModel.ThumbnailCB?.Invoke(csfModel);
                        } catch(Exception ex)
                        {
                            SearchLogger.Log("----- eerror : " + ex);
                        }
                        break;
                    }
                // Cancel and decode failure mark the request done without a thumbnailPath, so the
                // item is no longer pending.
                case ThumbnailResultType.THUMBNAIL_CANCEL:
                case ThumbnailResultType.THUMBNAIL_DECODE_FAILED:
                    {
                        int index = InValue.UserData;
                        String oriPath = InValue.Origin_path;

                        SearchLogger.E($"index = [{index}]");
                        SearchLogger.E($"oriPath = [" + oriPath + "]");

                        try
                        {
                            if (CSFCollection.Instance.allCollection.Count <= index)
                            {
                                SearchLogger.E("CSFCollection.Instance.allCollection.Count == " + CSFCollection.Instance.allCollection.Count + ", index == " + index + " !!!, index out of range !!!, return !!!");
                                return false;
                            }

                            // If file CSF thumbnail saving path not match.
                            CSFModel csfModel = CSFCollection.Instance.allCollection[index];
                            if (csfModel.filePath != oriPath)
                            {
                                SearchLogger.E("Path not match!!! filePath = " + csfModel.filePath);
                                return true;
                            }
                            // Set and send back to UI.
                            csfModel.thumbnailReqDone = true;
                        }
                        catch (Exception ex)
                        {
                            SearchLogger.Log("----- eerror : " + ex);
                        }
                        break;
                    }
            }
            return true;
        }

        /// <summary>
        /// CSF Type Converter
        /// </summary>
        /// <param name="csfType"></param>
        /// <returns></returns>
        private ItemMediaType ConvertMediaType(int csfType)
        {
            SearchLogger.Log("csfType = " + csfType);
            // Starts as -1 cast to the enum; codes 0, 1 and any code not listed return it
            // unchanged.
            ItemMediaType itemType = (ItemMediaType)(-1);
            switch(csfType)
            {
                case 2:
                    itemType = ItemMediaType.ITEM_IMAGE;
                    break;
                case 3:
                    itemType = ItemMediaType.ITEM_VIDEO;
                    break;
                case 5:
                    itemType = ItemMediaType.ITEM_MUSIC;
                    break;
                case 6:
                    itemType = ItemMediaType.ITEM_TEXT;
                    break;
                case 15:
                    // Codes 15 and 16 map to the 360 and VR types only when the TV reports 360 VR
                    // support, otherwise to plain image and video.
                    if (TVStatusGetter.Instance.IsSystemInfoKey360vrSupport())
                    {
                        itemType = ItemMediaType.ITEM_360IMAGE;
                    }
                    else
                    {
                        itemType = ItemMediaType.ITEM_IMAGE;
                    }
                    break;
                case 16:
                    if (TVStatusGetter.Instance.IsSystemInfoKey360vrSupport())
                    {
                        itemType = ItemMediaType.ITEMVR_VIDEO;
                    }
                    else
                    {
                        itemType = ItemMediaType.ITEM_VIDEO;
                    }
                    break;
                case 0:
                    break;
                case 1:
                    break;
                    
            }
            SearchLogger.Log("itemType = " + itemType);
            return itemType;
        }
    }
}
