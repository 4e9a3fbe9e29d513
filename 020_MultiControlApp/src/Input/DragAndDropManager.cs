/*
 * Bridges drag-and-drop between this screen and other devices. ProcessDragInfo turns drag info
 * arriving from another device into a NUI DragData, keeps a copy in storeDraggedData and starts a
 * native drag with a shadow view. For FILE drags, nothing is downloaded until DragEndedInternal or
 * PerformDrop calls RequestFileToStartDownload. Drops and Enter events seen by ListenDnDEvent
 * refill storeDraggedData through OnDragDataReceived, and SendDraggedData forwards it to a target
 * device. The public boolean flags are shared state read across these calls, so the order in which
 * they are set and cleared decides which branch runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using MultiControlApp.Common;
using MultiControlApp.Popups;
using MultiControlApp.MCF;
using MultiControlApp.Util;
using MultiControlApp.Input.Cursor;
using MultiControlApp.Data;
using MultiControlApp.DataAnalytics;
using static MultiControlApp.Util.FileStatusUpdate;

namespace MultiControlApp.Input
{
    /// <summary>
    /// Single shared coordinator reached through Instance; every flag and stored payload below
    /// lives on that one object.
    /// </summary>
    public sealed class DragAndDropManager
    {
        /////////////////////////////////////////////////////////////////////////////////////////////////
        /// Singletone
        /////////////////////////////////////////////////////////////////////////////////////////////////
        private static DragAndDropManager _instance;
        /// <summary>
        /// Size in bytes of the last file checked for free space in ProcessDragInfo.
        /// </summary>
        public long downloadFileSize;
        /// <summary>
        /// Set when a non-file drag from another device has started here. While it is set,
        /// ProcessDragInfo ignores new drag info, and Enter events re-store the payload.
        /// </summary>
        public bool incomingStartDragToMonitor = false;
        /// <summary>
        /// Set by HandleStoredDraggedData. DragStartedInternal reads it only to choose a log line.
        /// </summary>
        public bool outGoingStartDragFromMonitor = false;
        /// <summary>
        /// Set when an incoming FILE drag has started. RequestFileToStartDownload downloads only
        /// while it is true, so clearing it earlier cancels the download.
        /// </summary>
        public bool incomingFileStartDragToMonitor = false;
        /// <summary>
        /// Latest drag payload. ProcessDragInfo and OnDragDataReceived write it; SendDraggedData
        /// and the download path read it.
        /// </summary>
        public DragDropInfo storeDraggedData;
        /// <summary>
        /// Last event reported by the native drag source; it starts as Finish before any drag.
        /// </summary>
        public Tizen.NUI.DragSourceEventType DragSourceEvent { get; private set; } = Tizen.NUI.DragSourceEventType.Finish;
        public bool isDraggedFile = false;
        public bool isNeedToLaunchOtherApp = false;

        /// <summary>
        /// Name of the file requested for an HTML drag. It is used to build the local img tag in
        /// ProcessDragInfo.
        /// </summary>
        public string localFileName=string.Empty;
        /// <summary>
        /// Size of the previously accepted file. The next free-space check adds it to the measured
        /// free space.
        /// </summary>
        public long prevFileSize = 0;
        /// <summary>
        /// Base64 thumbnail that UpdateThumbnailData decodes. It must be set before that call.
        /// </summary>
        public string dragThumbnailString = string.Empty;
        /// <summary>
        /// Callback supplied by ProcessDragInfo and run by PerformDrop; it stays null until
        /// ProcessDragInfo has run once.
        /// </summary>
        Action forcePerformDrop;

        /// <summary>
        /// Public singletone handler
        /// </summary>
        public static DragAndDropManager Instance
        {
            // Creates the instance on first access and returns the same object afterwards.
            get
            {
                if (_instance == null)
                {
                    _instance = new DragAndDropManager();
                }
                return _instance;
            }
        }
        MouseButtonAdjuster _mouseButtonAdjuster;
        private MouseButtonAdjuster MyMouseButtonAdjuster
        {
            // Caches MouseButtonAdjuster.Instance on first use.
            get
            {
                if (_mouseButtonAdjuster == null)
                {
                    _mouseButtonAdjuster = MouseButtonAdjuster.Instance;
                }
                return _mouseButtonAdjuster;
            }
        }
        /// <summary>
        /// Stores a drop received on this screen so it can later be sent on. A raw mime type of
        /// "FILE" shows a toast and returns, leaving storeDraggedData as it was. A null mimeType
        /// throws at the first check; the exception is only logged.
        /// </summary>
        public void OnDragDataReceived(string mimeType, string data)
        {
            try
            {
                Logger.Start();
                if(mimeType.Equals("FILE"))
                {
                    ToastPopup.Instance.Show(MultiControlAppResources.TextResources.Resources.COM_SID_MC_CDNOV_DRAG_AND_DROP_IS_NOT_AVAILABLE_ON_THIS_SCREEN);
                    Logger.Info("MimeType is File so return");
                    return;
                }
                DragData dragData = new DragData();
                dragData.MimeType = mimeType;
                dragData.Data = data;

                Logger.Info("OnDragDataReceived type:" + dragData.MimeType + ", data:" + dragData.Data);

                // TYPE 맞춰줘야함. (ex) "text/plain" to "TEXT")
                string type = FileMimeTypes.GetDataTypeFromMimeType(dragData.MimeType);
                dragData.MimeType = type;

                Logger.Info("Updated TYPE: " + dragData.MimeType + " DRAG DATA: " + dragData.Data);

                // The payload keeps the converted type, with no thumbnail and no file list.
                DragDropInfo storeData = new DragDropInfo(dragData.MimeType.ToString(), dragData.Data.ToString(), null, null);

                storeDraggedData = storeData;
            }
            catch(Exception e)
            {
                Logger.Error("Exception occured in OnDragDataReceived = " + e.Message + " " + e.StackTrace);
            }
        }

        /// <summary>
        /// OnSourceEventHandler receives the source events of this drag.
        /// </summary>
        void StartDragAndDrop(Tizen.NUI.BaseComponents.View sourceView, Tizen.NUI.BaseComponents.View shadowView, DragData dragData)
        {
            Logger.Info("!!!! Start DragAndDrop !!!!");
            DragAndDrop.Instance.StartDragAndDrop(sourceView, shadowView, dragData, OnSourceEventHandler);
        }

        /// <summary>
        /// Does nothing until a payload has been stored. Otherwise it logs a drag KPI with the
        /// stored type and sends the payload over the main channel to toDeviceId, using the
        /// payload's From as the sender.
        /// </summary>
        public void SendDraggedData(string toDeviceId)
        {
            if(storeDraggedData == null) {return;}
            Logger.Info("Send to : " + storeDraggedData.From);
            Logger.Info(storeDraggedData.ToJson());
            CollectDragLog(toDeviceId,storeDraggedData.TYPE);
            McfMultiControlMessage.Instance.SendMainchannelControl(storeDraggedData, toDeviceId, storeDraggedData.From);
        }

        /// <summary>
        /// Runs only while no incoming non-file drag is active. A FILE payload with files is
        /// checked for count and free space, then stored. A FILE payload that arrives while a file
        /// drag is active falls to the else branch, and so does any other type. Each path ends by
        /// building a shadow view and starting the native drag.
        /// </summary>
        public void ProcessDragInfo(DragDropInfo dragInfo, EdgeWindow edgeWindow, Action forcePerformDrop)
        {
            try
            {
                Logger.Start();
                // Kept for PerformDrop, which calls it on a version 2 or later drag.
                this.forcePerformDrop = forcePerformDrop;

                Tizen.NUI.BaseComponents.View sourceView = edgeWindow.windowView;
                dragThumbnailString = string.Empty;
                string gifFilesPath = string.Empty;

                if (!incomingStartDragToMonitor)
                {
                    Logger.Info(" Coming from another device >> MimeType : " + dragInfo.TYPE);
                    Logger.Info(" Data : " + dragInfo.DATA);
                    Logger.Info(" incomingStartFileDragToMonitor : " + incomingFileStartDragToMonitor);

                    DragData dragData = new DragData();
                    if (dragInfo.TYPE.Equals("FILE") && !incomingFileStartDragToMonitor)
                    {
                        Logger.Info("File type data is Dragged");
                        if (dragInfo.FILES != null)
                        {
                            // Only a single file is accepted; two or more show a toast and no drag
                            // starts.
                            if (dragInfo.FILES.Count > 1)
                            {
                                ToastPopup.Instance.Show(MultiControlAppResources.TextResources.Resources.TV_SID_MC_CEJUN_YOU_CAN_ONLY_DRAG_AND_DROP_ONE_FILE_AT_A_TIME);
                                return;
                            }

                            storeDraggedData = new DragDropInfo(dragInfo.TYPE, dragInfo.DATA, dragInfo.THUMBNAIL, dragInfo.FILES);
                            storeDraggedData.From = dragInfo.From;


                            foreach (FileDataContract file in dragInfo.FILES)
                            {
                                dragData.Data = file.PATH;
                                Logger.Info("data ----------->  " + file.PATH);

                                long freeSpace = FileManager.GetDiskSpaceAvailabeToUse();
                                downloadFileSize = file.SIZE;
                                Logger.Info("freeSpace: " + freeSpace);
                                Logger.Info("file size : " + file.SIZE);
                                Logger.Info("previous file size : " + prevFileSize);
                                // Worked example: 100 MB free plus 50 MB from the previous file
                                // gives 150 MB, so a 120 MB file passes, while a 150 MB file fails
                                // because the test uses <=.
                                if (freeSpace + prevFileSize <= file.SIZE)
                                {
                                    // Both values are converted to megabytes with two decimals
                                    // only for the popup text.
                                    double freeSpaceValue = Math.Round((double)freeSpace / (1024 * 1024), 2);
                                    double downloadFileSize = Math.Round((double)file.SIZE / (1024 * 1024), 2);
                                    InsufficientStoragePopup.LaunchInsufficientStoragePopup(OSDTextHelper.InufficientStorageMessageText(freeSpaceValue, downloadFileSize));
                                    CollectExceedCapacityError(dragInfo.From, file.MIMETYPE);
                                    return;
                                }
                                // Records this file's size, set into downloadFileSize above, for
                                // the next check.
                                prevFileSize = downloadFileSize;
                                CollectFileDropLog(dragInfo.From, file.MIMETYPE);
                            }
                            dragData.MimeType = FileMimeTypes.GetMimeTypeFromDataType(dragInfo.TYPE);
                            Logger.Info("FileMimeType ----------->    " + dragData.MimeType);
                            isNeedToLaunchOtherApp = true;
                            // Marks the file drag active so the drag end or PerformDrop starts the
                            // download.
                            incomingFileStartDragToMonitor = true;
                        }
                    }
                    else
                    {
                        dragData.MimeType = FileMimeTypes.GetMimeTypeFromDataType(dragInfo.TYPE);
                        dragData.Data = dragInfo.DATA;
                        Logger.Info(" Updated for Monitor/TV >> MimeType : " + dragData.MimeType);
                        Logger.Info(" Data : " + dragData.Data);

                        // For HTML type data
                        if (dragInfo.TYPE.Equals("HTML"))
                        {
                            // The raw HTML text; an empty value aborts without starting a drag.
                            gifFilesPath = dragData.Data.ToString();
                            if (string.IsNullOrEmpty(gifFilesPath))
                                return;
                            Logger.Info(" Data : " + gifFilesPath);
                            int index = gifFilesPath.IndexOf("<");
                            // Drops any text before the first '<'.
                            dragData.Data = gifFilesPath.Substring(index);

                            // HTML that references a local or clipboard file triggers a download
                            // of that file. The drag data is then replaced by an img tag that
                            // points at the local copy.
                            if ((gifFilesPath.Contains("ms-clipboard-file:///")) || (gifFilesPath.Contains("file:///")))
                            {
                                Logger.Info("Drag Type is HTML with File in it");
                                Logger.Info("Showing toast popup");
                                HandelBase64Data(gifFilesPath, dragInfo);

                                string path = 	FileStatusUpdate.GetdraggedFileDataPath();
                                string gifDragDropHtmlData = "<img src=\"file://" + path +localFileName+ "\">";
                                dragData.Data = gifDragDropHtmlData;
                            }
                        }
                        Logger.Info(" Data : " + dragData.Data);
                        // The stored TYPE here is the mime type, not the data type.
                        // HandleStoredDraggedData passes it back through OnDragDataReceived, which
                        // converts it.
                        DragDropInfo storeData = new DragDropInfo(dragData.MimeType.ToString(), dragData.Data.ToString(), null, null);
                        storeDraggedData = storeData;
                        incomingStartDragToMonitor = true;
                        CollectDropLog(dragInfo.From,dragInfo.TYPE);
                    }

                    // Builds the shadow view from the sender's thumbnail when one is present,
                    // otherwise from a type icon.
                    Tizen.NUI.BaseComponents.View shadowView = SetTheThumbnailData(dragInfo, dragData);
                    StartDragAndDrop(sourceView, shadowView, dragData);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception occured in ProcessDragInfo = " + e.Message + " " + e.StackTrace);
            }   
        }

        /// <summary>
        /// A non-empty THUMBNAIL is copied into dragThumbnailString before UpdateThumbnailData
        /// decodes it. Without one, a 100x100 ImageView shows the icon for dragData's mime type.
        /// </summary>
        private Tizen.NUI.BaseComponents.View SetTheThumbnailData(DragDropInfo dragInfo, DragData dragData)
        {
            Tizen.NUI.BaseComponents.View shadowView;

            if (!string.IsNullOrEmpty(dragInfo.THUMBNAIL))
            {
                dragThumbnailString = dragInfo.THUMBNAIL;
                shadowView = UpdateThumbnailData();
            }
            else
            {
                string fileImageIconPath = MCResourceManager.Instance.GetFileThumbnailIconPath(dragData.MimeType);

                shadowView = new ImageView(fileImageIconPath);
                shadowView.Size = new Size(100, 100);
            }
            return shadowView;
        }

        /// <summary>
        /// Decodes dragThumbnailString from base64 into an encoded image buffer and points a small
        /// rounded ImageBox at the buffer's generated URL. Invalid base64 throws here, and
        /// ProcessDragInfo's catch logs it.
        /// </summary>
        private ImageBox UpdateThumbnailData()
        {
            Logger.Start();
            ImageBox shadowView = new ImageBox();
            ((FluxView)shadowView).UnitPosition = new UnitPosition(10, 10);
            ((FluxView)shadowView).UnitSize = new UnitSize(25, 25);
            ((ComponentBase)shadowView).UnitCornerRadius = 2;
            EncodedImageBuffer bufferImage;
            byte[] encodedBufferBytes = System.Convert.FromBase64String(dragThumbnailString);
            MemoryStream stream = new MemoryStream(encodedBufferBytes);

            bufferImage = new EncodedImageBuffer(stream);
            shadowView.ResourceUrl = bufferImage.GenerateUrl().ToString();
            return shadowView;
        }

        /// <summary>
        /// Called on an Enter event. During an incoming non-file drag, the stored payload is re-run
        /// through OnDragDataReceived so its type is converted before SendDraggedData uses it.
        /// During an incoming file drag, the file flag is cleared, so a later drag end or
        /// PerformDrop requests no download.
        /// </summary>
        public void HandleStoredDraggedData()
        {
            if (incomingStartDragToMonitor)
            {
                Logger.Info("Dragged the data from Monitor to other device without droping it");
                DragDropInfo dragDropInfo = storeDraggedData;
                Logger.Info("dragDropInfo.TYPE --> " + dragDropInfo.TYPE + ", dragDropInfo.DATA  -->" + dragDropInfo.DATA);
                OnDragDataReceived(dragDropInfo.TYPE, dragDropInfo.DATA);
            }
            else if (incomingFileStartDragToMonitor)
            {
                Logger.Info("Dragged the data from Monitor to other device without droping it");
                DragDropInfo dragDropInfo = storeDraggedData;
                Logger.Info("dragDropInfo.TYPE --> " + dragDropInfo.TYPE + ", dragDropInfo.DATA  -->" + dragDropInfo.DATA);
                incomingFileStartDragToMonitor = false;
            }
            Logger.Info("outGoingStartDragFromMonitor = true");
            outGoingStartDragFromMonitor = true;
        }

        /// <summary>
        /// Only records the event in DragSourceEvent and logs it; there is no other action per
        /// type.
        /// </summary>
        private void OnSourceEventHandler(DragSourceEventType e)
        {
            DragSourceEvent = e;
            if (e == DragSourceEventType.Start)
            {
                Logger.Info("Source App SourceEvnetType: Start");
            }
            else if (e == DragSourceEventType.Cancel)
            {
                Logger.Info("Source App SourceEvnetType: Cancel");
            }
            else if (e == DragSourceEventType.Accept)
            {
                Logger.Info("Source App SourceEvnetType: Accept");
            }
            else if (e == DragSourceEventType.Finish)
            {
                Logger.Info("Source App SourceEvnetType: Finish");
            }
        }

        /// <summary>
        /// Splits the HTML at each '&lt;' and extracts src from every fragment containing img or
        /// IMG. The last match wins, and the result is empty if there is none. It then requests the
        /// file download and marks the drag as a file drag that needs no other app.
        /// </summary>
        private void HandelBase64Data(string data, DragDropInfo dragDropInfo)
        {
            List<string> spList = data.Split('<').ToList();
            string attributeValue = string.Empty;

            for (int i = 0; i < spList.Count(); i++)
            {
                if (spList[i].Contains("img") || spList[i].Contains("IMG"))
                {
                    Logger.Info("spList[i] = " + spList[i]);
                    string attributeName = "src=";
                    attributeValue = GetFilePathFromBase64Data(spList[i], attributeName);
                    Logger.Info("attributeValue = " + attributeValue);
                }
            }
            RequestHTMLFileToDownload(dragDropInfo, attributeValue);
			isDraggedFile = true;
            isNeedToLaunchOtherApp = false;
        }

        /// <summary>
        /// Creates the drag-and-drop receive directory and takes localFileName from the payload's
        /// files, the last one winning. The transfer request is posted to the main thread.
        /// </summary>
        private void RequestHTMLFileToDownload(DragDropInfo dragDropInfo, string filePath)
        {
            FileManager.CreateReceivedFileDirectory(FileTransferType.DragAndDrop);
            string dropTargetPath = 	FileStatusUpdate.GetdraggedFileDataPath();

            foreach (FileDataContract file in dragDropInfo.FILES)
            {
                Logger.Info("File Name -->   " + file.NAME);
                Logger.Info("File Path -->   " + file.PATH);
                Logger.Info("File MimeType -->   " + file.MIMETYPE);
                Logger.Info($"File Size -->   {file.SIZE}");

                localFileName = file.NAME.ToString();
                // The extension comes from the extracted src. For example, "x.gif" gives ".gif",
                // and the mime type becomes "image/gif" after the dot is dropped.
                string extension = Path.GetExtension(filePath);
                if (!string.IsNullOrEmpty(extension))
                {
                    file.MIMETYPE = "image/" + extension.Substring(1);
                    Logger.Info("Updated File MimeType -->   " + file.MIMETYPE);
                }
            }
            MainthreadInvoker.Instance.Invoke(() =>
            {
                FileTransferUnit sendingUnit = new FileTransferUnit(FileTransferType.DragAndDrop, dragDropInfo.FILES, null, dropTargetPath, dragDropInfo.From);
                FileTransferManager.Instance.RequestFile(sendingUnit);
            });
        }

        /// <summary>
        /// This function is use to get the value of spacified Attribute.
        /// </summary>
        /// <param name="element">It is html elemnet string.</param>
        /// <param name="attribute">It is HTML attribute name.</param>
        /// <returns></returns>
        public static string GetFilePathFromBase64Data(string element, string attribute)
        {
            // Searches a lower-cased copy for the attribute name but reads characters and the
            // result from the original string, so the value keeps its case. After the attribute,
            // the first quote of either kind opens the value and the next quote closes it. For
            // example, img src="a.png" alt=x returns a.png. An opening quote with no closing one
            // makes Substring throw, the catch logs it, and an empty string is returned.
            string attributeValue = string.Empty;

            try
            {
                var tempElement = element.ToLowerInvariant();
                int beginIndex = -1;
                int lastIndex = -1;
                for (int i = tempElement.IndexOf(attribute) + attribute.Length;
                    i < element.Length;
                    i++)
                {
                    if (element[i] == '"' || element[i] == '\'')
                    {
                        if (beginIndex == -1)
                        {
                            beginIndex = i + 1;
                            continue;
                        }
                        else
                        {
                            lastIndex = i;
                            break;
                        }
                    }
                }
                if (beginIndex != -1)
                    attributeValue = element.Substring(beginIndex, lastIndex - beginIndex);
            }
            catch (Exception ex)
            {
                Logger.Info("ex = " + ex.Message + " " + ex.StackTrace);
            }
            return attributeValue;
        }

        /// <summary>
        /// Only logs which direction the drag took; it changes no state.
        /// </summary>
        public void DragStartedInternal()
        {
            if (incomingStartDragToMonitor)
            {
                Logger.Info("KVM: Drag Started from another device to monitor");
            }
            else if (!outGoingStartDragFromMonitor)
            {
                Logger.Info("KVM: Drag Started from monitor to another device");
            }
        }

        /// <summary>
        /// RequestFileToStartDownload must run before the flags are cleared, because it downloads
        /// only while incomingFileStartDragToMonitor is still true.
        /// </summary>
        public void DragEndedInternal()
        {
            RequestFileToStartDownload();
            incomingStartDragToMonitor = false;
            incomingFileStartDragToMonitor = false;
            MyMouseButtonAdjuster.MouseOnDragEnded();
        }

        /// <summary>
        /// Works only during an incoming file drag with a file list, and uses the first file only.
        /// If its mime type maps to no extension, the type is re-derived from the path's extension,
        /// such as ".mkv". If that also gives an empty type, a toast is shown and nothing is
        /// requested. Otherwise the last playing app is terminated and the transfer is posted to
        /// the main thread.
        /// </summary>
        private void RequestFileToStartDownload()
        {
            Logger.Start();
            if (incomingFileStartDragToMonitor)
            {
                DragDropInfo dragDropInfo = storeDraggedData;
                if (dragDropInfo.FILES != null)
                {
                    string fileMimetype = dragDropInfo.FILES[0].MIMETYPE;
                    Logger.Info("fileMimetype : " + fileMimetype);

                    /// Check the default app support the file or not thats why only need to get file Extention.
                    string pregenie = FileStatusUpdate.GetFileExtentionFromMimeType(fileMimetype);
                    if (pregenie.Equals(string.Empty))
                    {
                        string fileExtention = Path.GetExtension(dragDropInfo.FILES[0].PATH);
                        Logger.Info("Extracted file FileExtention -->   " + fileExtention);
                        string updatedMimeType = FileMimeTypes.GetFileMimeTypeFromFileExtention(fileExtention);
                        dragDropInfo.FILES[0].MIMETYPE = updatedMimeType;
                        Logger.Info("Updated File MimeType -->   " + updatedMimeType);
                        if (updatedMimeType.Equals(string.Empty))
                        {
                            MainthreadInvoker.Instance.Invoke(() =>
                            {
                                ToastPopup.Instance.Show(MultiControlAppResources.TextResources.Resources.COM_SID_NOT_SUPPORTED_FILE_FORMAT);
                            });
                            return;
                        }
                    }

                    AppLauncher.TerminateLastPlayingapp();
                    FileManager.CreateReceivedFileDirectory(FileTransferType.DragAndDrop);
                    Logger.Info(dragDropInfo.ToJson());
                    Logger.Info($"File count is : {dragDropInfo.FILES.Count}");
                    string dropTargetPath = 	FileStatusUpdate.GetdraggedFileDataPath();
					MainthreadInvoker.Instance.Invoke(() =>
					{
                    	FileTransferUnit sendingUnit = new FileTransferUnit(FileTransferType.DragAndDrop, dragDropInfo.FILES, null, dropTargetPath, dragDropInfo.From);
                    	FileTransferManager.Instance.RequestFile(sendingUnit);
					});
                    isDraggedFile = true;
                }
            }
        }

        /// <summary>
        /// An Enter event refreshes the stored payload. A Drop event with both a mime type and data
        /// stores them and notifies the mouse adjuster, but only when no incoming file drag is
        /// active. Any exception is logged.
        /// </summary>
        public void ListenDnDEvent(DragEvent e)
        {
            try
            {
                Logger.Info($"{e.DragType}");
                if (e.DragType == DragType.Enter)
                {
                    HandleStoredDraggedData();
                }

                if (e.DragType == DragType.Drop)
                {
                    Logger.Info("outGoingStartDragFromMonitor not required to check");
                    if(incomingFileStartDragToMonitor == false)
                    {
                        if (e.MimeType != null && e.Data != null)
                        {
                            Logger.Info("[Drop] MimeType: " + e.MimeType + " Data: " + e.Data);
                            MyMouseButtonAdjuster.MouseOnDropEvent();
                            OnDragDataReceived(e.MimeType, e.Data);
                        }
                        else
                        {
                            Logger.Info("[Drop] MimeType Or Drag Data is empty");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Info("ex = " + ex.Message + " " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Only forwards an enter notification to the mouse adjuster.
        /// </summary>
        public void RequestCancelDrag()
        {
            MyMouseButtonAdjuster.MouseOnEnterEvent();
        }
        /// <summary>
        /// Needs a drag-and-drop version of at least 2; lower versions only log an error. Otherwise
        /// it runs the callback saved by ProcessDragInfo, requests the download, then clears both
        /// incoming flags. This is the same order as DragEndedInternal, without the mouse adjuster
        /// call.
        /// </summary>
        public void PerformDrop()
        {

            if (DeviceProfile.Instance.DragAndDropVersion < 2)
            {
                Logger.Error("Not support PerformDrop, check DnD Version. => " + DeviceProfile.Instance.DragAndDropVersion.ToString());
            }
            else
            {
                forcePerformDrop?.Invoke();
                RequestFileToStartDownload();
                incomingStartDragToMonitor = false;
                incomingFileStartDragToMonitor = false;
            }
        }
        /// <summary>
        /// Reports a failed drop due to storage capacity, with the sender's device type and the
        /// file's content type.
        /// </summary>
        private void CollectExceedCapacityError(string deviceId, string fileMimeType)
        {
            KPIAgent.Instance.SendDropFailExceedCapacity(McfProxy.Instance.GetDeviceType(deviceId), AppLauncher.Instance.GetContentType(fileMimeType).ToString());
        }

        /// <summary>
        /// Reports a file drop, using the same device and content-type lookup.
        /// </summary>
        private void CollectFileDropLog(string deviceId, string fileMimeType)
        {
            KPIAgent.Instance.SendDropFile(McfProxy.Instance.GetDeviceType(deviceId), AppLauncher.Instance.GetContentType(fileMimeType).ToString());
        }

        /// <summary>
        /// Reports an outgoing drag by target device type and data type.
        /// </summary>
        private void CollectDragLog(string deviceId,string dragType)
        {
            KPIAgent.Instance.SendDrag(McfProxy.Instance.GetDeviceType(deviceId),dragType);
        }

        /// <summary>
        /// Reports an incoming non-file drop by sender device type and data type.
        /// </summary>
        private void CollectDropLog(string deviceId,string dragType)
        {
            KPIAgent.Instance.SendDrop(McfProxy.Instance.GetDeviceType(deviceId),dragType);
        }
    }
}
