using System;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The store's running state: active (window focused), deactivated (focus elsewhere) or
    /// paused (in the background). State changes are announced with EventDefines.EVENT_ON_ACTIVE
    /// and EVENT_ON_DEACTIVE.
    /// </summary>
    public static class AppController
    {
        public enum AppState
        {
            Stat_Active = 0,
            Stat_Deactive = 1,
            Stat_Pause = 2,
            ACTIVE = Stat_Active,
            DEACTIVE = Stat_Deactive,
        }

        /// <summary>The same states as seen by the window: in front while active.</summary>
        public enum APP_STATE
        {
            FOREGROUND = 0,
            DEACTIVE = 1,
            BACKGROUND = 2,
        }

        private static AppState appState = AppState.Stat_Active;

        public static AppstoreUIApplication AppInstant;

        /// <summary>True once the store exits or hides to the background.</summary>
        public static bool IsTerminate = false;

        /// <summary>True until the first thumbnail of the main page is shown.</summary>
        public static bool IsFristThumbnail = true;

        /// <summary>Category id a deep link asked the main page to focus, until it is focused.</summary>
        public static string DeeplinkToMainPublicTVList = null;

        public static AppState GetAppState()
        {
            return appState;
        }

        public static void SetAppState(AppState state)
        {
            AppsLogger.Log("state " + appState + " -> " + state);
            appState = state;
        }

        public static void OnActive()
        {
            SetAppState(AppState.Stat_Active);
            StoreFocusController.IsActive = true;
            EventMediator.Trigger(EventDefines.EVENT_ON_ACTIVE, null);
        }

        public static void OnDeactive()
        {
            SetAppState(AppState.Stat_Deactive);
            StoreFocusController.strDeactiveFocusName = StoreFocusController.GetFocus()?.Name ?? "";
            EventMediator.Trigger(EventDefines.EVENT_ON_DEACTIVE, null);
        }

        public static void OnPause()
        {
            SetAppState(AppState.Stat_Pause);
        }

        public static void OnResume()
        {
            IsTerminate = false;
            SetAppState(AppState.Stat_Active);
        }

        public static void OnExit()
        {
            IsTerminate = true;
        }

        public static void OnTerminate()
        {
            IsTerminate = true;
            AppInstant = null;
        }
    }
}
