/*
 * Handles files that arrive over multi control. When a file's JSON info arrives, it builds the
 * target path in the drag-and-drop or clipboard folder and subscribes to that file's status
 * events. On each status update it places the finished file, shows or closes a download progress
 * popup, and reports the result to FileTransferManager. It also checks whether a viewer app exists
 * for a dragged file's MIME type and, on a monitor, offers to install it through the TV store,
 * tracking install progress in a callback. All popup and toast work is queued through
 * MainthreadInvoker, and appToBeInstalled must be set by IsAppAvailable before the install or
 * cancel methods run.
 */
using MultiControlApp.Common;
using MultiControlApp.Data;
using MultiControlApp.Input;
using MultiControlApp.MultiControl;
using MultiControlApp.Popups;
using MultiControlAppResources.TextResources;
using Quavilor.Tizen.Mcf;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using System.Timers;
using Tizen.Applications;
using Tizen.NUI;
using DeviceType = MultiControlApp.Common.DeviceType;

namespace MultiControlApp.Util
{
    /// <summary>
    /// Handles the status updates of files received over multi control.
    /// </summary>
    public class FileStatusUpdate
    {
        /// <summary>
        /// Progress popup shown while a large drag-and-drop file downloads; its button calls the
        /// action given to the constructor.
        /// </summary>
        private FileDownloadProgressPopup cancelpopup;
        /// <summary>
        /// Supplied by the owner of this object and invoked only from the progress popup's cancel
        /// button.
        /// </summary>
        private System.Action onMcfFileCanceled;
        /// <summary>
        /// Folder prefixes for received files; the trailing slash matters because name, sequence
        /// and extension are appended by plain concatenation.
        /// </summary>
        private const string clipboardDataPath = "/opt/usr/home/owner/share/MultiControl/Clipboard/";
        private const string draggedDataPath = "/opt/usr/home/owner/share/MultiControl/DragAndDrop/";
        private DragAndDropManager dragAndDropManager;
        /// <summary>
        /// Guards every close of cancelpopup so it is deactivated once; each close path resets it
        /// to false.
        /// </summary>
        public bool iscancelpopupshown = false;
        /// <summary>
        /// Created on the main thread when a download starts and set back to null by
        /// InstallCallback when the download ends.
        /// </summary>
        private AppDownloadProgressPopup appDownload = null;
        /// <summary>
        /// Store id sent instead of the document viewer package name when installing or cancelling.
        /// </summary>
        private const string officeViewerNumericAppId = "3202408036463";
        /// <summary>
        /// Last missing app id found by IsAppAvailable; empty until then, and read later by the
        /// install and cancel methods.
        /// </summary>
        private string appToBeInstalled = string.Empty;
        /// <summary>
        /// Stays false until the drag-and-drop toast has been shown once, then stays true for the
        /// life of this object.
        /// </summary>
        private bool isFirstDragAndDrop = false;

        /// <summary>
        /// Takes DragAndDropManager.Instance once here, so every handler below reads the same drag
        /// state.
        /// </summary>
        public FileStatusUpdate(System.Action action)
        {
            onMcfFileCanceled = action;
            dragAndDropManager = DragAndDropManager.Instance;
        }
        public static string GetClipBoardDataPath()
        {
            return clipboardDataPath;
        }
        public static string GetdraggedFileDataPath()
        {
            return draggedDataPath;
        }

        /// <summary>
        /// Reads NAME and MIMETYPE from the file info JSON. A missing property sets that ref to
        /// null, while invalid JSON is only logged and leaves the caller's initial values
        /// unchanged.
        /// </summary>
        private static void Parse(string info, ref string fileName, ref string mimeType)
        {
            try
            {
                using (JsonDocument document = JsonDocument.Parse(info))
                {
                    JsonElement root = document.RootElement;
                    // GetFileName keeps only the last path segment, so "docs/a.pdf" becomes
                    // "a.pdf" and the name is always placed directly in the receive folder.
                    fileName = root.TryGetProperty("NAME", out JsonElement val) ? System.IO.Path.GetFileName(val.GetString()) : null;
                    mimeType = root.TryGetProperty("MIMETYPE", out JsonElement mimeval) ? mimeval.ToString() : null;
                }
            }
            catch (JsonException ex)
            {
                Logger.Error("Exception while parsing: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Decides whether a dragged file can be opened here. On a monitor, image, video and
        /// application types need their viewer; if it is missing, an install popup is queued and
        /// false is returned. On a TV only image and video return true. Every other device or type
        /// returns false.
        /// </summary>
        public bool IsAppAvailable(string fileInfo)
        {
            Logger.Info("Checking if app is available for the file dragged.");

            string fileName = string.Empty;
            string mimeType = string.Empty;
            Parse(fileInfo, ref fileName, ref mimeType);
            // A missing MIMETYPE comes back as null; turning it into an empty string keeps
            // Contains from throwing and leads to false.
            mimeType = mimeType ?? string.Empty;

            if (DeviceProfile.Instance.MyDeviceType == DeviceType.DEVICE_TYPE_MONITOR)
            {
                if (mimeType.Contains("image") || mimeType.Contains("video") ||
                    mimeType.Contains("application"))
                {
                    if (!IsAppInstalled(mimeType, out string appId))
                    {
                        Logger.Info($"This app is not installed {appId}");
                        // Saved so the popup's button, which calls InvokeAppInstallProgressPopup
                        // with no arguments, knows which app to install.
                        appToBeInstalled = appId;
                        MainthreadInvoker.Instance.Invoke(() =>
                        {
                            AppInstallPopup installPopup = new AppInstallPopup(FocusManager.Instance.GetCurrentFocusView());
                            installPopup.ActivateInstallPopup(appId);
                            installPopup.SetButtonAction(InvokeAppInstallProgressPopup);
                        });
                        return false;
                    }
                    return true;
                }
            }
            else if (DeviceProfile.Instance.MyDeviceType == DeviceType.DEVICE_TYPE_TV)
            {
                if (mimeType.Contains("image") || mimeType.Contains("video"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Queues the download progress popup, then requests the install. Both steps go through the
        /// main-thread invoker, and the id mapping below lets the store receive its own id for the
        /// document viewer.
        /// </summary>
        public void InvokeAppInstallProgressPopup()
        {
            MainthreadInvoker.Instance?.Invoke(() =>
            {
                appDownload = new AppDownloadProgressPopup(FocusManager.Instance.GetCurrentFocusView());
                appDownload.ActivateAppDownloadProgressPopup();
                appDownload.SetButtonAction(InvokeAppCancelInstallApp);
            });
            string appToBeInstalledId = appToBeInstalled;
            // Ordinal comparison, so only an exact, case-sensitive match with the viewer package
            // id is replaced.
            if (string.CompareOrdinal(appToBeInstalledId, "com.quavilor.officeviewer") == 0)
            {
                appToBeInstalledId = officeViewerNumericAppId;
            }
            InvokeInstallationOfMissingApplication(appToBeInstalledId);
        }

        /// <summary>
        /// Starts the store install with an AppControl carrying the app id under "id"; progress and
        /// results come back through InstallCallback.
        /// </summary>
        private void InvokeInstallationOfMissingApplication(string appID)
        {
            Logger.Info("App downlaod started");
            MainthreadInvoker.Instance?.Invoke(() =>
            {
                Tizen.TV.DownloadableApplications.AppManager appManager = new Tizen.TV.DownloadableApplications.AppManager();
                AppControl appControl = new AppControl();
                appControl.ExtraData?.Add("id", appID);
                appManager.InstallApp(appControl, InstallCallback, IntPtr.Zero);
            });
        }

        /// <summary>
        /// Cancels the pending download using the same id mapping as the install, so the request
        /// targets the same store entry. The resulting canceled event then closes the popup in
        /// InstallCallback.
        /// </summary>
        public void InvokeAppCancelInstallApp()
        {
            Logger.Info("App Cancel Request");
            MainthreadInvoker.Instance?.Invoke(() =>
            {
                string appToBeInstalledId = appToBeInstalled;
                if (string.CompareOrdinal(appToBeInstalledId, "com.quavilor.officeviewer") == 0)
                {
                    appToBeInstalledId = officeViewerNumericAppId;
                }
                Tizen.TV.DownloadableApplications.AppManager appManager = new Tizen.TV.DownloadableApplications.AppManager();
                Tizen.TV.DownloadableApplications.InstallControl installationAppControl = new Tizen.TV.DownloadableApplications.InstallControl(appToBeInstalledId);
                appManager.CancelDownload(installationAppControl, InstallCallback);
            });
        }

        /// <summary>
        /// Only download failure, download cancel, install success and install failure close the progress popup. The
        /// other events are only logged. Popup and toast work is sent to the main thread.
        /// </summary>
        private void InstallCallback(string storeId, Tizen.TV.DownloadableApplications.AppManager.CallBackEventType type, int progress, Tizen.TV.DownloadableApplications.AppManager.ErrorCodeEnum errorcode, IntPtr userData)
        {
            // Progress values are only logged here and are never passed to the popup.
            Logger.Info($"storeId = {storeId}, type = {type}, progress = {progress}");
            switch (type)
            {
                case Tizen.TV.DownloadableApplications.AppManager.CallBackEventType.WAS_EVENT_DOWNLOAD_PROGRESS:
                    Logger.Info("CallBackEventType.WAS_EVENT_DOWNLOAD_PROGRESS:");
                    break;
                case Tizen.TV.DownloadableApplications.AppManager.CallBackEventType.WAS_EVENT_DOWNLOAD_FAILED:
                    Logger.Info("CallBackEventType.WAS_EVENT_DOWNLOAD_FAILED");
                    MainthreadInvoker.Instance?.Invoke(() =>
                    {
                        appDownload?.DeactivateAppDownloadProgressPopup();
                        // Clearing the field makes later events' null-conditional calls do
                        // nothing, and the next install creates a fresh popup.
                        appDownload = null;
                        ToastPopup.Instance.LaunchAlertSyspopup(Resources.TV_SID_NAGSAM_INSTALLATION_FAILED_TRY_AGAIN);
                    });
                    break;
                case Tizen.TV.DownloadableApplications.AppManager.CallBackEventType.WAS_EVENT_DOWNLOAD_SUCCESS:
                    Logger.Info("CallBackEventType.WAS_EVENT_DOWNLOAD_SUCCESS:");
                    break;
                case Tizen.TV.DownloadableApplications.AppManager.CallBackEventType.WAS_EVENT_DOWNLOAD_CANCELED:
                    Logger.Info("CallBackEventType.WAS_EVENT_DOWNLOAD_CANCELED:");
                    MainthreadInvoker.Instance?.Invoke(() =>
                    {
                        // A cancel closes the popup without any toast, unlike the failure cases.
                        appDownload?.DeactivateAppDownloadProgressPopup();
                        appDownload = null;
                    });
                    break;
                case Tizen.TV.DownloadableApplications.AppManager.CallBackEventType.WAS_EVENT_INSTALL_START:
                    Logger.Info("CallBackEventType.WAS_EVENT_INSTALL_START:");
                    break;
                case Tizen.TV.DownloadableApplications.AppManager.CallBackEventType.WAS_EVENT_INSTALL_PROGRESS:
                    Logger.Info("CallBackEventType.WAS_EVENT_INSTALL_PROGRESS:");
                    break;
                case Tizen.TV.DownloadableApplications.AppManager.CallBackEventType.WAS_EVENT_INSTALL_SUCCESS:
                    Logger.Info("CallBackEventType.WAS_EVENT_INSTALL_SUCCESS");
                    MainthreadInvoker.Instance?.Invoke(() =>
                    {
                        appDownload?.DeactivateAppDownloadProgressPopup();
                        appDownload = null;
                        ToastPopup.Instance.LaunchAlertSyspopup(Resources.TV_SID_MC_CEJUN_TRY_USING_DRAG_AND_DROP_WITH_MULTI_CONTROL);

                    });
                    break;
                case Tizen.TV.DownloadableApplications.AppManager.CallBackEventType.WAS_EVENT_INSTALL_FALIED:
                    Logger.Info("CallBackEventType.WAS_EVENT_INSTALL_FALIED");
                    MainthreadInvoker.Instance?.Invoke(() =>
                    {
                        appDownload?.DeactivateAppDownloadProgressPopup();
                        appDownload = null;
                        ToastPopup.Instance.LaunchAlertSyspopup(Resources.TV_SID_NAGSAM_INSTALLATION_FAILED_TRY_AGAIN);
                    });
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Maps the MIME major type, meaning the text before the first '/', to a viewer package.
        /// "video/mp4" gives "video" and the video player id. An unmapped type such as "text/plain"
        /// sets appId to empty and returns true, so no install is asked for.
        /// </summary>
        public static bool IsAppInstalled(string type, out string appId)
        {
            // Check whether the application packages are installed
            Dictionary<string, string> appIds = new Dictionary<string, string>()
            {
                // Local player package id for image display in TV for images
                { "image", "org.tizen.photo-player-tv"},
                // Local player package id for image display in TV for videos
                { "video" , "org.tizen.video-player-tv"},
                // Document viewer package id
                { "application", "com.quavilor.officeviewer"}
            };
            // A type without '/' yields one element, so the whole string is used as the key.
            string[] mime = type.Split('/');
            string mimeType = mime[0];
            Logger.Info("MimeType: " + type);
            Logger.Info($"MimeType: appIds.ContainsKey(type): {appIds.ContainsKey(mimeType)}");
            if (appIds.TryGetValue(mimeType, out appId))
            {
                return IsApplicationInstalled(appId);
            }
            appId = string.Empty;
            return true;
        }

        /// <summary>
        /// Treats any exception from the lookup as "not installed"; the returned application object
        /// is not used.
        /// </summary>
        private static bool IsApplicationInstalled(string applicationId)
        {
            try
            {
                ApplicationManager.GetInstalledApplication(applicationId);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Subscribed per file in McfFileInfoReceived. The whole body runs on the main thread, and
        /// statuses other than Downloaded, Failed and Downloading are ignored.
        /// </summary>
        internal void FileStatusUpdated(object sender, FileStatusUpdatedEventArgs e)
        {
            MainthreadInvoker.Instance.Invoke(() =>
            {
                // True only for Downloaded until CompleteUnit is about to be called, so an
                // exception before that still reports the unit as failed, and one after it does
                // not report it twice.
                bool unitPending = e.Status == FileStatus.Downloaded;
                try
                {
                    Logger.Info($"File status updated: status - {e.Status}  progress - {e.Progress}");

                    if (e.Status == FileStatus.Downloaded)
                    {
                        if (iscancelpopupshown)
                        {
                            cancelpopup?.DeactivateFileDownloadProgressPopup();
                            iscancelpopupshown = false;
                        }
                        Logger.Info("File is successfully downloaded");
                        // The file info is UTF-8 JSON with the same layout that Parse reads in
                        // McfFileInfoReceived.
                        string info = Encoding.UTF8.GetString(e.File.Info);
                        string fileName = string.Empty;
                        string mimeType = string.Empty;
                        string fileExtention = string.Empty;
                        Parse(info, ref fileName, ref mimeType);
                        if (mimeType.Contains("image"))
                        {
                            fileExtention = FileMimeTypes.GetImageFileExtention(mimeType);
                        }
                        else if (mimeType.Contains("video"))
                        {
                            fileExtention = FileMimeTypes.GetVideoFileExtention(mimeType);
                        }
                        else
                        {
                            // On a TV, a dragged file that is neither image nor video gets no
                            // document extension, so its path ends with the sequence number.
                            if (DeviceProfile.Instance.MyDeviceType == DeviceType.DEVICE_TYPE_MONITOR || !dragAndDropManager.isDraggedFile)
                            {
                                fileExtention = FileMimeTypes.GetPolarishFileExtention(mimeType);
                            }
                        }
                        if (dragAndDropManager.isDraggedFile)
                        {
                            // Same rule as McfFileInfoReceived: folder + name + sequence +
                            // extension. For example, name "photo", sequence 3 and extension E
                            // give the drag folder + "photo3" + E.
                            string filePath = FileStatusUpdate.draggedDataPath + fileName + e.File.Sequence.ToString() + fileExtention;
                            Logger.Info("path --->  " + filePath);
                            // The file is either opened in another app, followed by the one-time
                            // toast, or renamed inside the drag folder to the name held by
                            // DragAndDropManager.
                            if (dragAndDropManager.isNeedToLaunchOtherApp)
                            {
                                AppLauncher.Instance.LaunchOtherApplications(filePath, mimeType);
                                Logger.Info($"isFirstDragAndDrop --->  {isFirstDragAndDrop}");
                                ShowToastPopUp();
                            }
                            else
                            {
                                System.IO.File.Move(filePath, draggedDataPath + dragAndDropManager.localFileName);
                            }
                            // Gets the path built above, even when the file was just moved to a
                            // different name.
                            FileTransferManager.Instance.SetCompletedFilePath(filePath);
                        }
                        else
                        {
                            string filePath = clipboardDataPath + fileName + e.File.Sequence.ToString() + fileExtention;
                            Logger.Info("File path for clipboard file --->  " + filePath);
                            MultiController.Instance.ReceivedFile(filePath);
                            FileTransferManager.Instance.SetCompletedFilePath(filePath);
                        }
                        // Cleared before CompleteUnit so an exception thrown inside it does not
                        // make the catch block complete the unit again.
                        unitPending = false;
                        FileTransferManager.Instance.CompleteUnit();
                    }
                    else if (e.Status == FileStatus.Failed)
                    {
                        if (iscancelpopupshown)
                        {
                            cancelpopup?.DeactivateFileDownloadProgressPopup();
                            iscancelpopupshown = false;
                        }
                        // A failure closes any progress popup, shows a toast and reports an empty
                        // path with the flag set to true before completing the unit.
                        ToastPopup.Instance.Show(Resources.TV_SID_MC_CEJUN_TRANSFER_FAILED + " " + Resources.TV_SID_PLEASE_TRY_AGAIN);
                        FileTransferManager.Instance.SetCompletedFilePath(string.Empty, true);
                        FileTransferManager.Instance.CompleteUnit();
                    }
                    else if (e.Status == FileStatus.Downloading)
                    {
                        if (dragAndDropManager.isNeedToLaunchOtherApp)
                        {
                            // The popup appears only for files above progressSizeLimit that will
                            // open in another app. For example, a 3 MiB file gets it on its first
                            // Downloading event, and the flag stops repeat events from stacking
                            // popups. A 1 MiB file gets none.
                            if (!iscancelpopupshown && dragAndDropManager.downloadFileSize > progressSizeLimit)
                            {
                                Logger.Info("Downloading is in progres...");

                                cancelpopup = new FileDownloadProgressPopup(FocusManager.Instance.GetCurrentFocusView());
                                cancelpopup.ActivateFileDownloadProgressPopup();
                                cancelpopup.SetButtonAction(InvokeCancelButtonFileProgressPopup);
                                iscancelpopupshown = true;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Info("ex = " + ex.Message + " " + ex.StackTrace);
                    // Only a Downloaded update that failed before its normal completion is
                    // reported here; Downloading errors are just logged.
                    if (unitPending)
                    {
                        FileTransferManager.Instance.SetCompletedFilePath(string.Empty, true);
                        FileTransferManager.Instance.CompleteUnit();
                    }
                }
            });
        }
        /// <summary>
        /// Destroy file transfer popup.
        /// </summary>
        public void DestroyFileTransferPopUp()
        {
            try
            {
                Logger.Start("START");
                // Does nothing when no popup is open, so it can be called at any time.
                if (iscancelpopupshown)
                {
                    cancelpopup?.DeactivateFileDownloadProgressPopup();
                    iscancelpopupshown = false;
                }
            }
            catch (Exception e)
            {
                Logger.Info("ex = " + e.Message + " " + e.StackTrace);
            }
        }
        /// <summary>
        /// Only forwards the cancel to the owner; the popup is closed later through the status
        /// events or DestroyFileTransferPopUp.
        /// </summary>
        private void InvokeCancelButtonFileProgressPopup()
        {
            onMcfFileCanceled?.Invoke();
        }
        /// <summary>
        /// Handle the reception of a new MCF file.
        /// </summary>
        /// <param name="e"></param>
        /// <param name="info"></param>
        /// <param name="clone"></param>
        /// <returns></returns>
        public string McfFileInfoReceived(FileInfoReceivedEventArgs e, string info, File clone)
        {
            // The clone is added to the list and subscribed before parsing, so it stays registered
            // even when an empty path is returned for an unsupported format or an exception.
            Logger.Start("START");
            string filePath = string.Empty;
            try
            {
                // Save a reference to the new file in the list of active files
                FileTransferManager.Instance.clonefiles.Add(clone);
                // When the file is downloaded the FileStatusUpdate Event will be triggered
                clone.FileStatusUpdated += FileStatusUpdated;
                Logger.Info("File info received: " + info);
                string fileName = string.Empty;
                string mimeType = string.Empty;
                Parse(info, ref fileName, ref mimeType);
                // A missing MIMETYPE gives null here, which throws inside the lookup; the catch
                // below then returns an empty path.
                string fileExtention = GetFileExtentionFromMimeType(mimeType);
                if (fileExtention.Equals(string.Empty))
                {
                    MainthreadInvoker.Instance.Invoke(() =>
                    {
                        ToastPopup.Instance.Show(Resources.COM_SID_NOT_SUPPORTED_FILE_FORMAT);
                    });
                    return filePath;
                }
                Logger.Info($"fileName ---> {fileName}, mimeType =---->{mimeType}, fileExtention --->{fileExtention}");

                // Must match the path FileStatusUpdated builds later for the same file, because
                // that path is where the finished file is expected.
                if (dragAndDropManager.isDraggedFile)
                {
                    filePath = draggedDataPath + fileName + e.File.Sequence.ToString() + fileExtention;
                    Logger.Info("File path for dragged file --->  " + filePath);
                }
                else
                {
                    filePath = clipboardDataPath + fileName + e.File.Sequence.ToString() + fileExtention;
                    Logger.Info("File path for clipboard file  --->  " + filePath);
                }
            }
            catch (Exception exp)
            {
                Logger.Info("ex = " + exp.Message + " " + exp.StackTrace);
            }
            return filePath;
        }

        /// <summary>
        /// Handle the cancelation of a MCF file.
        /// </summary>
        /// <param name="clone"></param>
        public void McfFileInfoCanceled(File clone)
        {
            // When the file is canceled, FileStatusUpdated event listener is unregistered.
            if (clone != null)
                clone.FileStatusUpdated -= FileStatusUpdated;
        }
        /// <summary>
        /// Get the file extention types based on mimetype of the file.
        /// </summary>
        /// <param name="mimeType"></param>
        /// <returns></returns>
        public static string GetFileExtentionFromMimeType(string mimeType)
        {
            string fileExtention = string.Empty;
            // The checks match substrings, with image tested before video. Unlike
            // FileStatusUpdated, every other type uses the document lookup whatever the device.
            if (mimeType.Contains("image"))
            {
                fileExtention = FileMimeTypes.GetImageFileExtention(mimeType);
            }
            else if (mimeType.Contains("video"))
            {
                fileExtention = FileMimeTypes.GetVideoFileExtention(mimeType);
            }
            else
            {
                fileExtention = FileMimeTypes.GetPolarishFileExtention(mimeType);
            }
            return fileExtention;
        }

        /// <summary>
        /// Starts a 3-second timer while the toast has not yet been shown; each such call creates a
        /// new timer and replaces the one in hbTimer.
        /// </summary>
        public void ShowToastPopUp()
        {
            if (!isFirstDragAndDrop)
            {
                Logger.Start("START");
                hbTimer = new System.Timers.Timer(3000);
                hbTimer.Elapsed += HbTimer_Elapsed;
                hbTimer.Start();
            }
        }

        /// <summary>
        /// The timer raises Elapsed on a pool thread, so the toast is queued to the main thread.
        /// The flag is set there, after the toast is shown.
        /// </summary>
        private void HbTimer_Elapsed(object sender, ElapsedEventArgs e)
        {

            Logger.Info("Show toast popup");
            hbTimer.Stop();
            if (!isFirstDragAndDrop)
            {
                MainthreadInvoker.Instance.Invoke(() =>
                {
                    ToastPopup.Instance.Show(OSDTextHelper.FileWillNotBeCopied());
                    isFirstDragAndDrop = true;
                });
            }
        }
        /// <summary>
        /// Holds only the timer created most recently.
        /// </summary>
        private System.Timers.Timer hbTimer = null;
        /// <summary>
        /// 2 * 1024 * 1024 = 2,097,152 bytes; the cast to long makes the product long.
        /// </summary>
        private static long progressSizeLimit = (long)2 * 1024 * 1024;
    }
}
