/*
 * Singleton holding state shared across the launcher: the current partial app ID read from vconf
 * at Initialize, the apps list and last index, the show mode, the nudge type and the return item.
 * It also keeps a reference count of running AI hint animations. OnAIHintAnimationStateChanged
 * fires with Start when the count goes from 0 to 1 and with Finish when it drops back to 0.
 */
using System.Collections.Generic;
using QuickLaunch.Action.ToastPopup;
using QuickLaunch.Apps.Model;
using QuickLaunch.View;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace QuickLaunch.System
{
    internal class QuickLaunchContext : Singleton<QuickLaunchContext>
    {
        public enum AIHintAnimationState
        {
            None,
            Start,
            Finish
        }

        public delegate void DelegateAIHintAnimationStateChanged(AIHintAnimationState state);

        /// <summary>
        /// The event starts with an empty handler, so Invoke can be called without a null check.
        /// </summary>
        public event DelegateAIHintAnimationStateChanged OnAIHintAnimationStateChanged
            = (AIHintAnimationState e) => { };

        public string PartialAppId { get; set; } = string.Empty;
        public int AppsLastIndex { get; set; } = -1;

        public List<AppsItem> AppsItemList { get; set; } = new List<AppsItem>();
        public ShowMode ShowingMode { get; set; }
        public bool IsInitialized { get; set; }

        public ToastPopupConstants.ToastPopupType NudgeType { get; set; }
        public AppsItemName ReturnAppsItem { get; set; }

        private int aiHintAnimationCount;

        public void Initialize()
        {
            IsInitialized = true;
            aiHintAnimationCount = 0;
            SaveCurrentPartialApp();
        }

        public void Terminate()
        {
            IsInitialized = false;
            aiHintAnimationCount = 0;
        }

        /// <summary>
        /// count is a delta, not a new total. Example: +1 from 0 gives 1 and raises Start, a second
        /// +1 gives 2 with no event, and two calls with -1 return to 0 and raise Finish once. A
        /// negative total is clamped to 0 after the check, so an extra -1 at 0 raises nothing.
        /// </summary>
        public void SetAIHintAnimationCount(int count)
        {
            aiHintAnimationCount += count;
            if (count < 0 && aiHintAnimationCount == 0)
            {
                OnAIHintAnimationStateChanged.Invoke(AIHintAnimationState.Finish);
            }
            else if (count > 0 && aiHintAnimationCount == 1)
            {
                OnAIHintAnimationStateChanged.Invoke(AIHintAnimationState.Start);
            }

            if (aiHintAnimationCount < 0)
            {
                aiHintAnimationCount = 0;
            }
        }

        public int GetAIHintAnimationCount()
        {
            return aiHintAnimationCount;
        }

        private void SaveCurrentPartialApp()
        {
            try
            {
                // On failure the error is logged and PartialAppId keeps its previous value.
                PartialAppId = Vconf.GetString("memory/appfw/current_partial_appid");

            }
            catch(global::System.Exception e)
            {
                Log.E(e.ToString());
            }

            Log.E(PartialAppId ?? "");
        }

    }
}
