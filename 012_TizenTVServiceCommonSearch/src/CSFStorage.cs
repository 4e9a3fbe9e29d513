/*
 * Tracks the mounted removable storage devices as mount path and name pairs in one shared
 * instance. Init must run first: it clears the list, fills it from the platform's removable
 * storage list, then registers UsbCallback so that later insert and remove events keep the list
 * current. On removal the callback raises OnUsbRemove after updating the list, so a handler that
 * reads USBList, as FilterValidData does, already sees the drive gone.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Multimedia.ContentService;

namespace Tizen.TV.Service.CommonSearch
{
    public class CSFStorage
    {
        public delegate void OnUsbRemoveDelegate();
        public OnUsbRemoveDelegate OnUsbRemove;

        public static CSFStorage Instance = new CSFStorage();

        public List<USBData> USBList
        {
            // Returns the live list, not a copy, so its contents change as USB events arrive.
            get { return usbList; }
        }

        private List<USBData> usbList = new List<USBData>();

        private CSFStorage()
        {
        }

        public void Init()
        {
            // Clearing first keeps a repeated Init from listing the same drives twice.
            usbList.Clear();

            InitUSBList();
            AddUSBListener();
        }

        public void InitUSBList()
        {
            SearchLogger.Log("Get USB list");

            StorageList storageList = new StorageList(StorageDeviceType.Removable);

            int count = storageList.GetListCount();
            SearchLogger.Log("Get USB list count: " + count);
            for (int i = 0; i < count; i++)
            {
                USBData usb = new USBData();

                // Each StorageItem reads entry i and is disposed once its path and name are
                // copied. The list itself is disposed only after the loop, since the items are
                // built from it.
                StorageItem item = new StorageItem(storageList, i);
                usb.MountPath = item.MountPath;
                usb.Name = item.Name;
                usbList.Add(usb);

                item.Dispose();
            }

            storageList.Dispose();
        }

        private void AddUSBListener()
        {
            // IntPtr.Zero is passed as user data, so UsbCallback receives no context through
            // userData.
            StorageMgr.SetUsbCallBack(new StoragesNotificationCB(UsbCallback), IntPtr.Zero);
        }

        private void UsbCallback(nint userData, StorageEvent eventType, ref StorageHandle storages)
        {
            SearchLogger.Log("eventType = " + eventType);

            StorageItem item = new StorageItem(storages);
            if (item == null)
            {
                SearchLogger.E("item is null!");
                return;
            }

            SearchLogger.Log("MountPath = " + item.MountPath + ", Name = " + item.Name);
            if (eventType == StorageEvent.Removed)
            {
                string path = item.MountPath;

                for (int i = 0; i < usbList.Count; i++)
                {
                    if (usbList[i].MountPath == path)
                    {
                        usbList.RemoveAt(i);
                    }
                }

                // Invoked whenever the event is Removed, even if no entry had that mount path.
                OnUsbRemove?.Invoke();
            }
            else if (eventType == StorageEvent.Inserted)
            {
                USBData usb = new USBData();
                usb.MountPath = item.MountPath;
                usb.Name = item.Name;
                // Appended without checking for an existing entry, so a path already in the list
                // gets a second entry.
                usbList.Add(usb);
            }

            SearchLogger.Log("All USB list count : " + usbList.Count);
            foreach (var v in usbList)
            {
                SearchLogger.Log("MountPath = " + v.MountPath + ", Name = " + v.Name);
            }

            // Reached for Removed, Inserted and any other event type alike.
            item.Dispose();

            SearchLogger.E("end");
        }

        public class USBData
        {
            public string MountPath;
            public string Name;
        }
    }
}
