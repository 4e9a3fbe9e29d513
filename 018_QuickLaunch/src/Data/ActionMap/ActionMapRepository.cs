/*
 * Loads QuickLaunchTable.json from the app resource directory on a background task into a
 * two-level map, from mode to menu id to action entry, and serves lookups from it. When a waiting
 * lookup misses and loading has not finished, it blocks for up to a minute on the task. If the
 * task did not complete successfully, the file is parsed again on the calling thread, and the
 * lookup is then retried once without waiting. InitializeAsync must run first, because the waiting
 * path uses the task it creates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace QuickLaunch.Data.ActionMap
{
    internal class ActionMapRepository : Singleton<ActionMapRepository>
    {
        private string actionMapPath = Application.Current.DirectoryInfo.Resource + "QuickLaunchTable.json";
        /// <summary>
        /// Starts empty, so lookups made before the load finishes miss instead of failing.
        /// </summary>
        private Dictionary<string, Dictionary<string, ActionMapData>> actionMap = new();
        private Task asyncTask;
        private const int LOAD_ACTION_MAP_TIME_OUT = 60000; // 1min
        /// <summary>
        /// Set to true even when parsing failed, because ParseActionMap catches its own errors;
        /// lookups then stop waiting and simply miss.
        /// </summary>
        private bool isActionMapLoadDone = false;

        public void InitializeAsync()
        {
            LoadActionMap();
        }

        /// <summary>
        /// With wait true, a miss before loading is done blocks and then makes one recursive call
        /// with wait false. That call returns the entry or null. A miss after loading skips the
        /// wait and returns null from the same single retry.
        /// </summary>
        public ActionMapData GetActionData(string mode, string menuId, bool wait = true)
        {
            Log.E($"{mode}, {menuId}");

            if (actionMap.TryGetValue(mode, out var menu) && menu.TryGetValue(menuId, out var actionMapData))
            {
                Log.E($"{actionMapData}");
                return actionMapData;
            }
            else if (!wait)
            {
                Log.E($"fail to get action map data.");
                return null;
            }
            else
            {
                if (!isActionMapLoadDone)
                {
                    WaitUntilLoadingIsCompleted();
                }
                return GetActionData(mode, menuId, false);
            }
        }

        private void LoadActionMap()
        {
            asyncTask = new Task(() =>
            {
                try
                {
                    ParseActionMap();
                    isActionMapLoadDone = true;
                }
                catch (Exception ex)
                {
                    Log.E(ex.Message);
                }
            });
            // The task is created first and then started explicitly, so asyncTask is assigned
            // before any work runs.
            asyncTask.Start();
        }

        private void WaitUntilLoadingIsCompleted()
        {
            using var ct = new CheckTime("Wait for loading action map");
            try
            {
                // Waits at most LOAD_ACTION_MAP_TIME_OUT milliseconds. A timeout returns without
                // throwing, and is then handled by the completion check below.
                asyncTask.Wait(LOAD_ACTION_MAP_TIME_OUT);
            }
            catch (Exception ex)
            {
                Log.E(ex.Message);
            }

            // This covers a timeout as well as a faulted or canceled task. The parse runs again on
            // the caller's thread so that the lookup can still be answered.
            if (!asyncTask.IsCompletedSuccessfully)
            {
                Log.E("Loading action map async task is incompleted. Retry to load action map.");
                ParseActionMap();
                isActionMapLoadDone = true;
            }
        }

        private void ParseActionMap()
        {
            Log.E();
            try
            {
                var jsonString = File.ReadAllText(actionMapPath);
                // Property names in the JSON are matched to ActionMapData without regard to case.
                var optionIgnoreCase = new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                };
                var loadMap = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, ActionMapData>>>(jsonString, optionIgnoreCase);
                // A JSON null document leaves the previous map in place instead of replacing it
                // with null.
                if (loadMap != null)
                {
                    actionMap = loadMap;
                }
            }
            catch (Exception ex)
            {
                Log.E("Fail to load action map " + ex.Message);
            }
        }
    }
}
