using System;
using System.Timers;
using Tizen.TV.Multimedia.ContentService;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Class StorageWrapper
    /// </summary>
    public class StorageWrapper
    {
        /// <summary>
        /// Instance.
        /// </summary>
        private static StorageWrapper instance = new StorageWrapper();

        /// <summary>
        /// Callback of USB connection.
        /// </summary>
        private static StoragesNotificationCB storageUSBCallback;

        /// <summary>
        /// Number of USB device.
        /// </summary>
        private int usbDeviceCount;

        /// <summary>
        /// Instance of Timer.
        /// </summary>
        private Timer usbTimer;

        /// <summary>
        /// Record if init.
        /// </summary>
        private bool bInit = false;

        /// <summary>
        /// Gets singleton instance of class StorageWrapper.
        /// </summary>
        public static StorageWrapper Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Needs to execute Init() before it calls function of StorageWrapper class.
        /// </summary>
        public void Init()
        {
            if (!bInit)
            {
                AppsCommonLogger.Error(string.Empty);
                // Registration is posted to the worker thread, so it may not be active yet when
                // the count below is taken.
                this.AddListener();
                // The baseline count is -1 if reading fails. Remove events are then ignored until
                // a later recount.
                this.usbDeviceCount = this.GetStoragesCount();
                this.bInit = true;
                AppsCommonLogger.Error("Init end");
            }
        }

        /// <summary>
        /// Adds listeners
        /// </summary>
        private void AddListener()
        {
            AppsCommonLogger.Error(string.Empty);
            // The delegate is kept in a static field so it stays reachable for as long as the
            // storage service may call it.
            storageUSBCallback = new StoragesNotificationCB(UsbEventCB);
            SetUSBEvent(storageUSBCallback);
        }

        /// <summary>
        /// To handle the event of Storage
        /// </summary>
        /// <param name="user_data">user data</param>
        /// <param name="eventtype">Event type</param>
        /// <param name="storages">Storage handle</param>
        private void UsbEventCB(IntPtr user_data, StorageEvent eventtype, ref StorageHandle storages)
        {
            try
            {
                AppsCommonLogger.Error("usbDeviceCount : " + this.usbDeviceCount);
                StorageEvent eType = eventtype;
                // Remove is acted on only when devices were counted before. Add is always acted
                // on.
                if ((this.usbDeviceCount > 0 && eType == StorageEvent.Remove))
                {
                    AppsCommonLogger.Error("StorageEvent.Remove");
                    InstallManager.Instance.bUSBChanged = true;
                    InstallManager.Instance.USBEventType = eType;

                    // Each event restarts the 300 ms timer, so a burst of events leads to a single
                    // recount 300 ms after the last one.
                    this.CreateTimer();
                }

                if (eType == StorageEvent.Add)
                {
                    AppsCommonLogger.Error("StorageEvent.Add");
                    InstallManager.Instance.bUSBChanged = true;
                    InstallManager.Instance.USBEventType = eType;

                    this.CreateTimer();
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("Exception = " + ex.Message);
            }
        }

        /// <summary>
        /// Sets the event of USB
        /// </summary>
        /// <param name="eventCb">Event callback </param>
        public void SetUSBEvent(StoragesNotificationCB eventCb)
        {
            try
            {
                Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread((o) =>
                {
                    AppsCommonLogger.Error("Set USBEvent start ");
                    ErrorCode errorCode = StorageMgr.SetUsbCallBack(eventCb, IntPtr.Zero);
                    if (errorCode != ErrorCode.None)
                    {
                        AppsCommonLogger.Error("errorCode error: " + errorCode);
                    }

                    AppsCommonLogger.Error("Set USBEvent end ");
                    return null;
                });
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("Exception = " + ex.Message);
            }
        }

        /// <summary>
        /// Creates the new timer
        /// </summary>
        private void CreateTimer()
        {
            // The previous timer is disposed first, so at most one recount is pending.
            this.StopTimer();

            AppsCommonLogger.Error("CreateTimer! ");

            // System.Timers.Timer raises Elapsed on a thread-pool thread. TimerTick disposes the
            // timer after the first tick, so it fires once.
            usbTimer = new Timer(300);
            usbTimer.Elapsed += TimerTick;

            usbTimer.Start();
        }

        /// <summary>
        /// Destroys the timer
        /// </summary>
        private void StopTimer()
        {
            AppsCommonLogger.Error("StopTimer! ");
            if (usbTimer != null)
            {
                usbTimer.Stop();
                usbTimer.Elapsed -= TimerTick;

                usbTimer.Dispose();
                usbTimer = null;
            }
        }

        /// <summary>
        /// Timer
        /// </summary>
        /// <param name="source">source</param>
        /// <param name="e">EventArgs as e</param>
        private void TimerTick(object source, EventArgs e)
        {
            AppsCommonLogger.Error(string.Empty);
            //time's up, we should handle a new storage.
            this.usbDeviceCount = this.GetStoragesCount();

            this.StopTimer();
        }

        /// <summary>
        /// Gets the number of storages.
        /// </summary>
        /// <returns>Number of storages</returns>
        private int GetStoragesCount()
        {
            AppsCommonLogger.Error(" to get USB list ");
            // -1 means the count could not be read, either from a null list or an exception.
            int ret = -1;
            try
            {
                /// Gets the list of USB storage.
                StorageList list = new StorageList(StorageDeviceType.Usb);
                AppsCommonLogger.Error("storage list :" + list);
                if (list != null)
                {
                    int count = list.GetListCount();
                    AppsCommonLogger.Error("get USB list count: " + count);
                    ret = count;

                    // The list is disposed as soon as the count has been read.
                    list.Dispose();
                    list = null;
                }
                else
                {
                    AppsCommonLogger.Error(" get storage fail");
                    ret = -1;
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("Exception = " + ex.Message);
            }

            return ret;
        }
    }
}
