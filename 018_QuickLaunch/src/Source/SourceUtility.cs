/*
 * Static helpers over the platform source list, the broadcast TV service and vconf that
 * SourceCheckManager uses to classify the current input. Source-list queries first check for a
 * readiness marker file and return nothing while it is absent. Most lookups turn failures into -1
 * or false instead of throwing. GetTVViewerSourceType has no catch of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text.Json;
using Vconf = Tizen.TV.System.Vconf;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Service.SourceList;
using Tizen.TV.Broadcast.TVService.API.Interface;

namespace QuickLaunch.Source
{
    public static class SourceUtility
    {
        /// <summary>
        /// Sentinel meaning no source was read; callers compare against it to skip source-specific
        /// steps.
        /// </summary>
        internal const Tizen.TV.Broadcast.TVService.Types.Source UNKNOWN_SOURCE_TYPE = unchecked((Tizen.TV.Broadcast.TVService.Types.Source)(-1));

        private const string VCONF_SERVICE_PROVIDER = "db/menu/smarthub/setup_provider";

        private static string sourceServiceReadyFilePath = "/run/user/5001/source_service_ready";

        private static string settingsServiceReadyFilePath = "/tmp/settings-service_ready";

        /// <summary>
        /// While the ready file is missing, returns an empty list without calling the source-list
        /// service.
        /// </summary>
        static List<SourceItem> GetSourceListWhenReady()
        {
            List<SourceItem> sourceItemList = new List<SourceItem>();

            if (!isSourceServiceReady())
            {
                Log.E("Source Service not ready");
                return sourceItemList;
            }

            Tizen.TV.Service.SourceList.SourceList.GetSourceList(out sourceItemList);
            return sourceItemList;
        }

        /// <summary>
        /// Finds the first entry whose sourceType equals the enum's integer value and asks the
        /// service for its device type, passing that entry's mbrActivityIndex. Returns -1 when the
        /// service isn't ready, when no entry matches, or when anything throws.
        /// </summary>
        public static int GetDeviceTypeBySourceType(Tizen.TV.Broadcast.TVService.Types.Source type)
        {
            try
            {
                List<SourceItem> sourceItem = GetSourceListWhenReady();
                if (sourceItem?.Count > 0)
                {
                    SourceItem item = sourceItem.Where(source => source.sourceType == (int)type).FirstOrDefault();
                    if (item != null)
                    {
                        int deviceType = -1;
                        Tizen.TV.Service.SourceList.SourceList.GetSourceDeviceType(item.sourceType, out deviceType, item.mbrActivityIndex);

                        return deviceType;
                    }
                }
                Log.E($"GetSourceList error or No item found of type '{type}'");
            }
            catch (Exception e)
            {
                Log.E(e.Message ?? "");
            }
            return -1;
        }

        /// <summary>
        /// Opens a source control for the given viewer id (cast to ushort) and reads its current
        /// source. The sentinel preset is what the caller gets if the call leaves the value
        /// unchanged. The control is disposed on exit; exceptions reach the caller.
        /// </summary>
        public static void GetTVViewerSourceType(int tvviewerId, out Tizen.TV.Broadcast.TVService.Types.Source sourceType)
        {
            sourceType = UNKNOWN_SOURCE_TYPE;

            using (ISourceControl sourceControl = TVServiceAPI.Instance().CreateSourceControl(
                Tizen.TV.Broadcast.TVService.Types.Profile.TV, (ushort)tvviewerId))
            {
                sourceControl.GetCurrentSourceInfo(ref sourceType);
            }
        }

        /// <summary>
        /// Only the marker file's existence is checked; its contents are never read.
        /// </summary>
        public static bool isSourceServiceReady()
        {
            return isFileExist(sourceServiceReadyFilePath);
        }

        public static bool isSettingsServiceReady()
        {
            return isFileExist(settingsServiceReadyFilePath);
        }

        /// <summary>
        /// True only when the vconf JSON has non-empty string values for both keys and strTvSource
        /// exactly matches the name of viewer 0's current source, e.g. "TUNER" against
        /// Source.TUNER. The provider value is only checked for presence. An empty value, malformed
        /// JSON or any exception gives false.
        /// </summary>
        public static bool isServiceProviderSTB()
        {
            //{"strProvider":"console-provider","strTvSource":"TUNER"}
            try
            {
                string strProvider = Vconf.GetString(VCONF_SERVICE_PROVIDER);

                if (string.IsNullOrEmpty(strProvider))
                {
                    Log.E(VCONF_SERVICE_PROVIDER + " is null or empty");
                    return false;
                }
                Log.I($"Service Provider vconf value : {strProvider}");

                JsonElement serviceProvider = JsonSerializer.Deserialize<JsonElement>(strProvider);
                if (!serviceProvider.TryGetProperty("strProvider", out JsonElement setupProvider) ||
                    setupProvider.ValueKind != JsonValueKind.String ||
                    string.IsNullOrEmpty(setupProvider.ToString()))
                {
                    Log.E("Not Valid strProvider key or value");
                    return false;
                }

                if (!serviceProvider.TryGetProperty("strTvSource", out JsonElement tvSource) ||
                    tvSource.ValueKind != JsonValueKind.String ||
                    string.IsNullOrEmpty(tvSource.ToString()))
                {
                    Log.E("Not Valid strTvSource key or value");
                    return false;
                }

                Tizen.TV.Broadcast.TVService.Types.Source type;
                GetTVViewerSourceType(0, out type);
                Log.I($"Vconf strTVSource : {tvSource}, Current source : {type}");
                return tvSource.ToString() == type.ToString();
            }
            catch (Exception e)
            {
                Log.E(e.Message ?? "");
            }

            return false;
        }
            
        /// <summary>
        /// FileInfo reports false for a missing path; an exception from a bad path is logged and
        /// also gives false.
        /// </summary>
        static bool isFileExist(string path)
        {
            try
            {
                FileInfo fileinfo = new FileInfo(path);
                Log.I($"{path} file Exists {fileinfo.Exists}");
                return fileinfo.Exists;
            }
            catch(Exception e)
            {
                Log.E(e.Message);
            }
            return false;
        }
    
        /// <summary>
        /// Logs each entry except those with source type 0 or 67; prints nothing while the service
        /// isn't ready.
        /// </summary>
        public static void PrintSourceList()
        {
            try
            { 
                List<SourceItem> sourceItemList = GetSourceListWhenReady();

                if (sourceItemList?.Count > 0)
                {
                    Log.I("**************************************************");

                    foreach (SourceItem s in sourceItemList.Where(s => s.sourceType != 0 && s.sourceType != 67))
                    {
                        Log.I($"[ Source Type : {s.sourceType} ]");
                        Log.I(" Edit Name : " + s.editName);
                        Log.I(" Detected Name : " + s.detectedName);
                        Log.I(" Unique Key : " + s.uniqueKey);
                        Log.I($" Power State : {s.powerState}");
                        Log.I($" connection state : {s.connectionState}");
                        Log.I($" mbr activity index : {s.mbrActivityIndex}");
                        Log.I("**************************************************");
                    }
                }
            }
            catch (Exception e)
            { 
                Log.E(e.Message ?? "");
            }
        }
    }
}
