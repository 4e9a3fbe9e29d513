/*
 * Queries the TV service for the current input source and the source list, and decides whether a
 * source type belongs to the list entry whose edited name is "PC". A new source list is fetched on
 * every check. When a query fails, the methods fall back to -1 or false instead of throwing, so
 * callers always get a usable value.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.SourceList;

namespace MultiControlService.Common
{
    internal class InputSource
    {

        private static InputSource _instance;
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
        /// Despite its name, this returns true only when the current source maps to a list entry
        /// named "PC".
        /// </summary>
        public bool IsCurrentSourceHDMI()
        {
            int sourceType = (int)GetCurrentSouceInfo();
            Logger.Info($"Current Source Type : {sourceType}");

            if (checkConnectedSourcePC(sourceType))
            {
                Logger.Info("Current Source is PC");
                return true;
            }
            else
                return false;

        }

        public bool checkConnectedSourcePC(int sourceType)
        {
            // If the source list cannot be fetched, the result is false.
            if (!GetLatestSourceList(out List<SourceItem> latestSourceList))
            {
                Logger.Error("Failed to fetch latest source list");
                return false;
            }
            foreach (SourceItem sourceItem in latestSourceList)
            {
                Logger.Info($"Detected Name : {sourceItem.detectedName}, Source-Type : {sourceItem.sourceType}");
                // The first entry with a matching type decides the result. Its editName must equal
                // "PC" exactly, case-sensitively; otherwise the loop stops and returns false
                // without looking at later entries of that type. No match also gives false.
                if (sourceItem.sourceType == sourceType)
                {
                    if (sourceItem.editName == "PC")
                    {
                        Logger.Info("Source Changed to PC");
                        return true;
                    }
                    else
                        break;
                }
            }
            return false;
        }

        public Source GetCurrentSouceInfo()
        {
            // -1 is returned both when the control object is null and when an exception is thrown,
            // so callers cannot tell the two apart.
            Source currentSourceInfo = (Source)(-1);
            try
            {
                // A new source-control object is created and disposed on every call.
                using (ISourceControl sourceControlObj = TVServiceAPI.Instance().CreateSourceControl(Profile.LiveTV))
                {
                    if (sourceControlObj == null)
                    {
                        Logger.Error("Fail to TVServiceAPI::CreateVideoControl() !!!!");
                        return currentSourceInfo;
                    }
                    sourceControlObj.GetCurrentSourceInfo(ref currentSourceInfo);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("source exception error : " + ex.Message);
                //Source-Type exceptions are highly likely under 2 conditions
                //Condition #1. when source is App
                //condition #2. source is HDMI[It could be when "Detect only connected sources" is off in Source settings
                return currentSourceInfo;

            }
            return currentSourceInfo;
        }
        /// <summary>
        /// This method is static, so it can be used without the singleton.
        /// </summary>
        public static bool GetLatestSourceList(out List<SourceItem> latestSourceList)
        {
            Logger.Start();
            List<SourceItem> sourceList = null;
            try
            {
                SourceList.GetSourceList(out sourceList);
                // A null list is turned into an exception so that it takes the same
                // catch-and-return-false path as other failures.
                if (sourceList == null)
                {
                    throw new InvalidOperationException("SourceList.GetSourceList returns NULL");
                }
                // The count is logged at error level, even on success.
                Logger.Error($"SourceList: [{sourceList.Count}]");

                foreach (SourceItem sourceItem in sourceList)
                {
                    Logger.Info($"Edit Name : {sourceItem.editName}, Source-Type : {sourceItem.sourceType}");

                }
                latestSourceList = sourceList;
                return true;
            }
            catch (Exception e)
            {
                Logger.Error($"Exception: {e}");
            }
            // On failure the out value is null, so callers must check the return value before
            // using the list.
            latestSourceList = null;
            return false;
        }
    }
}
