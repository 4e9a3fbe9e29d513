/*
 * Lazily created helper that asks the TV about its input sources. It reads the current source
 * through a short-lived source control from the TV service. It also checks whether that source is
 * labelled "PC" in the latest source list, and reads viewer-state and USB source-setup values from
 * vconf. Most failures are logged and reported as false or as Source.Error.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Tizen.TV.Broadcast.TVService;
using Types = Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.SourceList;
using Tizen.TV.System;

namespace MultiControlApp.Common
{
    internal class InputSource
    {
        /// <summary>
        /// Static cache of the last source seen, written only by IsCurrentSourceTV; holds Error
        /// until then.
        /// </summary>
        private static Types.Source curSource = Types.Source.Error;
        private static InputSource _instance = null;
        public static InputSource Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new InputSource();
                return _instance;
            }
        }
        /// <summary>
        /// Values compared against the USB source-setup vconf integer; only the hub1 value (1)
        /// counts as USB source changing.
        /// </summary>
        private int USB_SRC_SETUP_AUTO = 0;
        private int USB_SRC_SETUP_HUB1 = 1;

        private const string VCONF_KEY_HDMI_INFO = "memory/tv-viewer/viewer_state";
        private const string VCONF_KEY_USB_SOURCE_SETUP = "db/menu/connection/external_device_manager/usb_source_setup";

        /// <summary>
        /// Queries the source again on every call; a failed query returns Error, which counts as
        /// not TV.
        /// </summary>
        public bool IsCurrentSourceTV()
        {
            curSource = GetCurrentSouceInfo();
            if (curSource == Types.Source.TV)
            {
                Logger.Info($"Current Source is TV");
                return true;
            }

            Logger.Debug($"{curSource.ToString()}");
            Logger.Info($"SourceControl created!!!");
            return false;
        }

        public bool IsCurrentSourceHDMI()
        {
            // The source enum is cast to int so it can be compared with SourceItem.sourceType in
            // checkConnectedSourcePC.
            int curSourceType = (int)GetCurrentSouceInfo();//current source type
            Logger.Info($"Current Source Type : {curSourceType}");

            if (checkConnectedSourcePC(curSourceType))
            {
                Logger.Info($"Current Source is PC");
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only when the viewer state is exactly "resume_focus"; null gives false. Any
        /// exception from Vconf.GetString is not caught here.
        /// </summary>
        public bool IsExternSource()
        {
            var info = Vconf.GetString(VCONF_KEY_HDMI_INFO);
            if (info == null) return false;
            else
            {
                Logger.Info($"info : " + info);
                return info.Equals("resume_focus");
            }
        }

        /// <summary>
        /// Stops at the first list item whose sourceType matches and returns true only if its
        /// editName is exactly "PC"; later items of the same type are not examined. A failed list
        /// fetch gives false.
        /// </summary>
        public bool checkConnectedSourcePC(int sourceType)
        {
            List<SourceItem> Source_List;

            if (!GetLatestSourceList(out Source_List))
            {
                Logger.Error("Failed to fetch latest source list");
                return false;
            }

            foreach (SourceItem source in Source_List)
            {
                Logger.Info($"Detected Name : {source.detectedName}, Source-Type : {source.sourceType}");

                if (source.sourceType == sourceType)
                {
                    if (source.editName == "PC")
                    {
                        Logger.Info($"Source Changed to PC");
                        return true;
                    }
                    break;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates a fresh source control on every call and disposes it through using. A null
        /// control or any exception leaves the result at Source.Error.
        /// </summary>
        public Types.Source GetCurrentSouceInfo()
        {
            
            Types.Source CurrentSource = Types.Source.Error;
            try
            {
                using (var sourceControl = TVServiceAPI.Instance().CreateSourceControl(Types.Profile.Host, 0))
                {
                    if (sourceControl == null)
                    {
                        Logger.Error("Fail to TVServiceAPI::CreateVideoControl() !!!!");
                        return CurrentSource;
                    }
                    // Fills CurrentSource through the ref argument; if the call leaves it
                    // untouched, Error is returned.
                    sourceControl.GetCurrentSourceInfo(ref CurrentSource);
                    return CurrentSource;
                }
                
            }
            catch(Exception e)
            {
                Logger.Error("source exception error : " + e.Message);
            }
            return CurrentSource;
        }

        /// <summary>
        /// The value starts as auto; the method returns true only when vconf reports the hub1
        /// value, and false on exceptions or any other value.
        /// </summary>
        public bool IsUsbSourceChangingOn()
        {
            Logger.Start("START");
            try
            {
                int usb_setup = USB_SRC_SETUP_AUTO;
                int result = Vconf.GetInt(VCONF_KEY_USB_SOURCE_SETUP, out usb_setup);
                Logger.Info("usb_setup : " + usb_setup.ToString());

                if (usb_setup == USB_SRC_SETUP_HUB1)
                {
                    Logger.Info($"USB Source Changing ON Case, MultiControl pre conditions FAIL, Toast msg and Exit");
                    return true;
                }
            }
            catch(Exception e)
            {
                Logger.Error("Exception while IsUsbChangingOn: " + e.Message.ToString());
                return false;
            }
            return false;
        }

        /// <summary>
        /// On success the out list is non-null and the result is true. A null list is turned into
        /// an exception so that it shares the catch path, which sets the out list to null and
        /// returns false.
        /// </summary>
        public static bool GetLatestSourceList(out List<SourceItem> latestSourceList)
        {
            Logger.Start("START");
            List<SourceItem> Source_List = null;

            try
            {
                SourceList.GetSourceList(out Source_List);
                if(Source_List == null)
                {
                    throw new InvalidOperationException("SourceList.GetSourceList returns NULL");
                }

                Logger.Error($"SourceList: [{Source_List.Count}]");
                foreach (SourceItem source in Source_List)
                {
                    Logger.Info($"Edit Name : {source.editName}, Source-Type : {source.sourceType}");
                }
                latestSourceList = Source_List;

                return true;
            }
            catch (Exception e)
            {
                Logger.Error($"Exception: {e}");
                latestSourceList = null;
                return false;
            }
        }
    }
}
