using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.SourceList;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// This class contain the static methods and properties for getting input source info.
    /// </summary>
    internal sealed class InputSource
    {
        private static Source curSource = (Source)(-1);

        /// <summary>
        /// This is the constant string value for HDMI info
        /// "memory/tv-viewer/viewer_state"
        /// </summary>
        private const string VCONF_KEY_HDMI_INFO = "memory/tv-viewer/viewer_state";

        /// <summary>
        /// Check current source is HDMI1 PC
        /// </summary>
        /// <returns>It returns a boolean value for current source is HDMI-1 PC/Not</returns>
        public static bool IsCurrentSourceHDMIPC()
        {
            // The enum is compared as an int with SourceItem.sourceType; on lookup failure it is
            // -1 and matches only an item whose type is -1.
            int sourceType = (int)GetCurrentSouceInfo();
            FSLogger.Info($"Current Source Type : {sourceType}");
            if (checkConnectedSourcePC(sourceType))
            {
                FSLogger.Info("Current Source is PC");
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only when the first list entry with this source type has the edit name "PC". The
        /// detected name is not consulted. A failed list fetch or no matching entry gives false.
        /// </summary>
        public static bool checkConnectedSourcePC(int sourceType)
        {
            if (!GetLatestSourceList(out List<SourceItem> sourceList))
            {
                FSLogger.Error("Failed to fetch latest source list");
                return false;
            }

            foreach (var input in sourceList)
            {
                FSLogger.Info($"Detected Name : {input.detectedName}, Source-Type : {input.sourceType}");
                if (input.sourceType == sourceType)
                {
                    if (input.editName == "PC")
                    {
                        FSLogger.Info("Source Changed to PC");
                        return true;
                    }
                    // Only the first entry of this type counts; later entries of the same type are
                    // never checked.
                    break;
                    
                }
            } 
            return false;
        }

        /// <summary>
        /// This is the API to get current source
        /// </summary>
        /// <returns>object of source, returns unknown in case or API failure</returns>
        public static Source GetCurrentSouceInfo()
        {
            // -1 is the result for every failure path: null control, exception, or a call that
            // leaves the ref value unwritten.
            Source _curSource = (Source)(-1);
            try
            {
                // The using block disposes the control on every path, including the early return
                // on null.
                using (ISourceControl sourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.Consumer))
                {
                    if (sourceControl == null)
                    {
                        FSLogger.Error("Fail to TVServiceAPI::CreateVideoControl() !!!!");
                        return _curSource;
                    }
                    sourceControl.GetCurrentSourceInfo(ref _curSource);
                }
                return _curSource;
            }
            catch (Exception e)
            {
                FSLogger.Error("source exception error : " + e.Message);
            }
            return _curSource;
        }

        /// <summary>
        /// Get the latest source list
        /// </summary>
        /// <param name="latestSourceList">Source list</param>
        /// <returns>
        /// It returns a boolean value indicating the success/failure
        /// It returns the source list
        /// </returns>
        private static bool GetLatestSourceList(out List<SourceItem> latestSourceList)
        {
            List<SourceItem> sourceList = null;
            try
            {
                SourceList.GetSourceList(out sourceList);
                if (sourceList == null)
                {
                    // A null list is turned into an exception so that it shares the single failure
                    // path below with thrown errors.
                    throw new InvalidOperationException("SourceList.GetSourceList returns NULL");
                }
                FSLogger.Error($"SourceList: [{sourceList.Count}]");
                foreach (var input in sourceList)
                {
                    FSLogger.Info($"Edit Name : {input.editName}, Source-Type : {input.sourceType}");
                }
                latestSourceList = sourceList;
                return true;
            }
            catch (Exception e)
            {
                FSLogger.Error($"Exception: {e}");
            }

            // The out value is null whenever false is returned, so callers must check the result
            // before using the list.
            latestSourceList = null;
            return false;
        }
    }
}
