/*
 * Builds and refreshes the images that stand for connected devices in the host view's
 * DeviceContainer, and sets up the host template. Icons get a wallpaper chosen by host id and
 * device type, plus a frame overlay chosen by type and rotation. On a wallpaper change event,
 * updateWallpapers runs through InvokeOnMainThread and walks connectedDeviceIcons. For each device
 * with an extracted layout image, it points the icon at a fresh timestamped copy and deletes the
 * copy recorded in deviceid_to_prevurl. CreateMain sets the enable flags, then Initialize builds
 * the template areas and hooks key handling.
 */
using System;
using System.Collections;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System.Threading;
using System.ComponentModel;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.Network.Connection;
using MultiControlApp.Common;
using MultiControlApp;
using MultiControlApp.ExternEvent;
using Tizen.TV.System;
using static MultiControlApp.ExternEvent.EventNotifier;
using System.Diagnostics.CodeAnalysis;
using MultiControlApp.Util;
using Tizen.System;
using Tizen.Network.Bluetooth;
using Tizen.TV.Application;
using Tizen.TV.Service.SourceList;
using Tizen.NUI.WindowSystem;
using DeviceType = MultiControlApp.Common.DeviceType;
namespace MultiControlApp.View
{
    /// <summary>
    /// A wrapper class for Host TView of MC app
    /// </summary>

    internal sealed partial class HostView
    {
        /// <summary>
        /// Sets the wallpaper on the caller's icon, builds a frame overlay for the device type, and
        /// adds the icon to DeviceContainer. device_width and device_height are only logged.
        /// </summary>
        private void UpdateConnectedDeviceIcon_DEMO(DeviceType type, float device_width, float device_height, string deviceID, ref Tizen.TV.FLUX.Component.ImageBox connectedDeviceIcon, string Rotation)
        {
            Logger.Debug(deviceID);
            Logger.Info($"*************************************************************device height is {device_height}");
            Logger.Info($"***************************************************************device width is {device_width}");
            // The host check comes before any type check, so the host always gets the SM wallpaper
            // whatever its type.
            if (deviceID.Equals(hostId))
            {
                connectedDeviceIcon.ResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "images/SM_Wallpaper.jpg";
            }
            else if (type == DeviceType.DEVICE_TYPE_TV)
            {
                // TV and projector wallpapers come from MCResourceManager's ResourcePath, while
                // the other branches use the application's resource directory.
                connectedDeviceIcon.ResourceUrl = MultiControlApp.Common.MCResourceManager.Instance.ResourcePath + "/images/TV_Wallpaper.jpg";
            }
            else if (type == DeviceType.DEVICE_TYPE_PROJECTOR)
            {
                connectedDeviceIcon.ResourceUrl = MultiControlApp.Common.MCResourceManager.Instance.ResourcePath + "/images/Projector_Wallpaper.jpg";
            }
            else
            {
                // Any other type uses the layout image extracted for that device. For deviceID
                // "abc" that is LayoutPath + "abc_1.png", and the Tab wallpaper is used when that
                // file is absent.
                if (System.IO.File.Exists(MultiControlApp.Util.AppDataSerializer.LayoutPath + deviceID + "_1.png"))
                    connectedDeviceIcon.ResourceUrl = MultiControlApp.Util.AppDataSerializer.LayoutPath + deviceID + "_1.png";
                else
                    connectedDeviceIcon.ResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "images/Tab_Wallpaper.png";
            }

            // For a type that matches none of the branches below, the frame gets no ResourceUrl.
            Tizen.TV.FLUX.Component.ImageBox deviceFrameImage = new Tizen.TV.FLUX.Component.ImageBox
            {
                Name = "frame",
                BackgroundColor = Tizen.NUI.Color.Transparent,
                LeaveRequired = true
            };
            if (type == DeviceType.DEVICE_TYPE_PHONE)
            {
                // Rotation is compared as text: "1" or "3" gives the landscape phone frame, and
                // any other value, null included, gives the portrait one.
                if (Rotation == "1" || Rotation == "3")
                    deviceFrameImage.ResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "/thumbnails/Phone_landscape.png";
                else
                    deviceFrameImage.ResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "/thumbnails/Phone.png";
            }
            else if (type == DeviceType.DEVICE_TYPE_TV)
            {
                deviceFrameImage.ResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "/thumbnails/TV.png";
            }

            else if (type == DeviceType.DEVICE_TYPE_PROJECTOR)
            {
                deviceFrameImage.ResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "/thumbnails/Projector.png";
            }
            else if (type == DeviceType.DEVICE_TYPE_TABLET)
            {
                // The tablet test is inverted compared with the phone: only "2" or "0" give
                // portrait, so an unexpected value gives the landscape tablet frame.
                if (Rotation == "2" || Rotation == "0")
                    deviceFrameImage.ResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "/thumbnails/Tab_portrait.png";

                else
                    deviceFrameImage.ResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "/thumbnails/Tab.png";
            }

            else if (type == DeviceType.DEVICE_TYPE_MONITOR)
            {
                // The monitor frame ignores the Rotation argument and asks the event proxy for the
                // current orientation instead.
                OrientationState monitorOrientationState = MultiControlApp.ExternEvent.EventNotifier.Instance.Proxy.GetOrientationState();
                if (monitorOrientationState == MultiControlApp.ExternEvent.OrientationState.Landscape)
                {
                    deviceFrameImage.ResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "/thumbnails/Monitor.png";
                }
                else
                {
                    deviceFrameImage.ResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "/thumbnails/Monitor_Portrait.png";
                }
            }

            // The frame becomes a child of the icon only when isOverLapPossibleHere is set, but
            // RaiseAbove is called either way.
            if (isOverLapPossibleHere)
                connectedDeviceIcon.Add(deviceFrameImage);
            deviceFrameImage.RaiseAbove(connectedDeviceIcon);
            Logger.Debug("connectedDeviceIcon");
            Logger.Debug("ConnectedDeviceIcon add ++");
            // The icon is added to the container after its frame has been attached.
            DeviceContainer.Add(connectedDeviceIcon);

        }

        /// <summary>
        /// connectedDeviceIcons maps a device id to its ImageBox, and each entry's value is cast to
        /// ImageBox here.
        /// </summary>
        private void updateWallpapers()
        {
            Logger.Debug("");
            // One try wraps the whole loop, so an exception on one device skips every device after
            // it in the table. Those devices keep their previous wallpaper. A device with no
            // extracted layout image is passed over and keeps its wallpaper.
            try
            {
                foreach (DictionaryEntry entry in connectedDeviceIcons)
                {
                    string connectedDeviceIconKey = entry.Key.ToString();
                    Logger.Debug("deviceId: " + connectedDeviceIconKey);
                    Logger.Debug("((ImageBox)entry.Value).ResourceUrl: " + ((Tizen.TV.FLUX.Component.ImageBox)entry.Value).ResourceUrl + " BEFORE updating");
                    string extractedImagePath = "";
                    //set host wallpaper
                    if (connectedDeviceIconKey.Equals(hostId))
                    {
                        // The host is reset to the bundled wallpaper on every update, with no copy
                        // or cleanup.
                        extractedImagePath = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "images/SM_Wallpaper.jpg";
                    }
                    else
                    {
                        string extractedImageFilePath = MultiControlApp.Util.AppDataSerializer.LayoutPath + connectedDeviceIconKey + "_1.png";
                        if (!System.IO.File.Exists(extractedImageFilePath))
                            continue;
                        // The copy path becomes LayoutPath + id + "_1.png_" + an 18-digit
                        // timestamp + ".png". Each update therefore gets a path that differs from
                        // the one the icon currently shows.
                        string timeStamp = System.DateTime.Now.ToString("yyyyMMddHHmmssffff");
                        extractedImagePath = extractedImageFilePath + "_" + timeStamp + ".png";
                        // File.Copy without overwrite throws if the destination exists, and that
                        // lands in the outer catch and stops the remaining devices.
                        System.IO.File.Copy(extractedImageFilePath, extractedImagePath);
                        Logger.Debug("moved " + extractedImageFilePath + " to " + extractedImagePath);
                        //new changes for resource leak
                        // Store imageURI, use it to delete the previously extracted image on the next update.
                        string prevExtractedImagePath = "";
                        // deviceid_to_prevurl keeps the last copy made for each device. On a
                        // device's first update there is no entry, so nothing is deleted.
                        if (deviceid_to_prevurl.ContainsKey(connectedDeviceIconKey))
                        {
                            prevExtractedImagePath = deviceid_to_prevurl[connectedDeviceIconKey].ToString();
                        }
                        // The old copy is deleted only after the new copy exists, and the map then
                        // records the new path for the next update.
                        if (System.IO.File.Exists(prevExtractedImagePath))
                        {
                            System.IO.File.Delete(prevExtractedImagePath);
                            Logger.Debug(prevExtractedImagePath + " deleted");
                        }
                        deviceid_to_prevurl[connectedDeviceIconKey] = extractedImagePath;
                    }
                    ((Tizen.TV.FLUX.Component.ImageBox)entry.Value).ResourceUrl = extractedImagePath;
                    Logger.Debug("((ImageBox)entry.Value).ResourceUrl: " + ((Tizen.TV.FLUX.Component.ImageBox)entry.Value).ResourceUrl + " AFTER updating");
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error in updateWallpapers ex = " + ex.Message + "stack " + ex.StackTrace);
            }

        }

        /// <summary>
        /// Handles the wallpaper change event by handing updateWallpapers to InvokeOnMainThread.
        /// updateWallpapers catches its own errors, so this catch only covers the hand-off.
        /// </summary>
        private void Instance_WallpaperChangedEvent()
        {
            Logger.Debug("");
            try
            {
                InvokeOnMainThread(() =>
                {
                    updateWallpapers();
                });
            }
            catch (Exception ex)
            {
                Logger.Error("Error in Instance_WallpaperChangedEvent ex = " + ex.Message + "stack " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Creates a white, centered icon sized by type string. Phone is 7x15, TV 50x30, Tablet
        /// 28x16, and Monitor and Unknown 31x20. Matching is exact and case-sensitive, so any other
        /// string yields an icon with no size or image that is still added.
        /// </summary>
        private void UpdateConnectedDeviceIcon(string type, out Tizen.TV.FLUX.Component.ImageBox connectedDeviceIcon)
        {
            Logger.Debug("");

            connectedDeviceIcon = new Tizen.TV.FLUX.Component.ImageBox()
            {
                BackgroundColor = Tizen.NUI.Color.White,
                CellHorizontalAlignment = HorizontalAlignmentType.Center,
                CellVerticalAlignment = VerticalAlignmentType.Center
            };

            if (type == "Phone")
            {
                connectedDeviceIcon.UnitSize = new UnitSize(7, 15);
                connectedDeviceIcon.ResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "/images/mobile.png";
            }
            else if (type == "TV")
            {
                connectedDeviceIcon.UnitSize = new UnitSize(50, 30);
                connectedDeviceIcon.ResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "/images/TV.png";
            }
            else if (type == "Tablet")
            {
                connectedDeviceIcon.UnitSize = new UnitSize(28, 16);
                connectedDeviceIcon.ResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "/images/tablet.png";
            }
            else if (type == "Monitor")
            {
                connectedDeviceIcon.UnitSize = new UnitSize(31, 20);
                connectedDeviceIcon.ResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "/images/Monitor.png";
            }
            else if (type == "Unknown")
            {
                connectedDeviceIcon.UnitSize = new UnitSize(31, 20);
                connectedDeviceIcon.ResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "/images/Unknown.png";
            }

            Logger.Debug("connectedDeviceIcon");

            if (connectedDeviceIcon != null)
            {
                Logger.Debug("connectedDeviceIcon add");
                DeviceContainer.Add(connectedDeviceIcon);
                // Relayout runs after each add so the new icon is placed.
                ImageContainer.UpdateLayout();
            }

        }

        /// <summary>
        /// ComponentEntry.Initialize must run before Initialize, because Initialize creates the
        /// FLUX template. For enabled = true the flags become isMCEnable 1, vconfValueIs1 true and
        /// vconfValueIs0 false; for false they are the reverse.
        /// </summary>
        public void CreateMain(bool enabled)
        {
            ComponentEntry.Initialize();
            isMCEnable = enabled == true ? 1 : 0;
            vconfValueIs1 = enabled == true ? true : false;
            vconfValueIs0 = enabled == true ? false : true;
            Initialize();
        }

        /// <summary>
        /// The five area methods run in a fixed order before template.Update, and the key handler
        /// and focus are set up only after the template has been updated.
        /// </summary>
        private void Initialize()
        {
            /* Setting up Host Template */
            template = new Template(ConfigurationHandler.Instance.hostLayer, "TType1");
            Tizen.TV.FLUX.Component.Layout rootLayout = template.GetAreaLayout("RootLayout");

            // GetAreaLayout may return no layout, in which case the item gap is left unchanged.
            if (rootLayout != null)
            {
                rootLayout.LayoutParam.ItemGap = 0;
            }
            UpdateTopArea();
            UpdateNeckArea();
            UpdateBodyArea();
            UpdateSkinArea();
            UpdateButtonArea();

            template.Update();

            // Each call adds another handler, so calling CreateMain twice makes InstanceKeyEvent
            // run twice per key.
            Tizen.NUI.Window.Instance.KeyEvent += InstanceKeyEvent;
            FocusManager.Instance.SetCurrentFocusView(textTile);
        }

        /// <summary>
        /// Returning false stops the NUI timer after this tick, so timerTickSubsequentLaunch runs
        /// once each time the timer is started.
        /// </summary>
        private bool TimerToStopBigAnimation_Tick(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            timerTickSubsequentLaunch();
            return false;
        }
    }
}
